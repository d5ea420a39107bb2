/*
 * Contract for storage inventory import: build a request, send it, and start or stop the storage
 * import.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using System.Threading.Tasks;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IStorageImportManager
    {
        ImportInventoryRequest CreateImportRequest();


        Task<ImportResult> ImportInventoryAsync(ImportInventoryRequest importInventoryRequest);


        void InitializeStorageImport();


        void StopStorageImport();
    }
}
