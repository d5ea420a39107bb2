/*
 * Contract for database connection setup: list the servers, list the databases for a given Config,
 * and test a connection given as name-value parts.
 */
using System.Collections.Generic;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IWoodStoreDatabaseConfiguration
    {
        IEnumerable<string> GetDatabaseNames(Config config);


        IEnumerable<string> GetDbServers { get; }


        bool TestDatabaseConnection(IDictionary<string, object> connectionStringDict);
    }
}
