/*
 * Contract for listing feedback workplaces and posting a feedback request to one workplace by its
 * id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveTra.DigitalFactory.ApiGateway.Client;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IProductionFeedbackService
    {
        Task<ICollection<FeedbackWorkplace>> GetFeedbackWorkplaces();


        Task<FeedbackResult> WorkplaceFeedback(string workplaceId, FeedbackRequest feedbackRequest);
    }
}
