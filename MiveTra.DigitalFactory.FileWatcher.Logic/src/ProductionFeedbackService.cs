/*
 * Forwards production feedback calls to the injected production services: it lists the feedback
 * workplaces and sends one workplace feedback request. A missing feedback request is answered with
 * a Failed result instead of a service call.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MiveTra.DigitalFactory.ApiGateway.Client;
    using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
    using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;

    public class ProductionFeedbackService : IProductionFeedbackService
    {
        private readonly IProductionServices _ProductionServices;

        public ProductionFeedbackService(IProductionServices productionServices)
        {
            this._ProductionServices = productionServices;
        }

        /// <inheritdoc/>
        public async Task<ICollection<FeedbackWorkplace>> GetFeedbackWorkplaces()
        {
            GetFeedbackWorkplacesResult workplaces = await this._ProductionServices.PMGetFeedbackWorkplaces().ConfigureAwait(false);
            // A null response gives null, not an empty collection, so callers must check for null.
            return workplaces?.Workplaces;
        }

        /// <inheritdoc/>
        public async Task<FeedbackResult> WorkplaceFeedback(string workplaceId, FeedbackRequest feedbackRequest)
        {
            // An empty feedback list is rejected locally without calling production.
            if ((feedbackRequest == null) || (feedbackRequest.Feedbacks.Count == 0))
            {
                // This local Failed result sets only the state, with no service details.
                return new FeedbackResult
                {
                    State = FeedbackState.Failed,
                };
            }

            // workplaceId is not checked here, so a null or empty id goes to the production
            // service as it is.
            FeedbackResult result = await this._ProductionServices.PMWorkplaceFeedback(workplaceId, feedbackRequest).ConfigureAwait(false);
            // A null service reply is mapped to Failed, so callers always get a result with a
            // State.
            return result ?? new FeedbackResult
            {
                State = FeedbackState.Failed,
            };
        }

    }
}
