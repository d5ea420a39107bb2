/*
 * Builds API gateway service objects for a given token. Each Create method asks IHttpClientFactory
 * for the client named "ApiGatewayClient", sets Basic authorization from the stored username and
 * the token, and adds the current thread's culture as Accept-Language. It then wraps that client
 * in the matching service type. Nothing is cached, so every call returns a new client and service.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
using MiveTra.DigitalFactory.ApiGateway.Client.Services;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using API = MiveTra.DigitalFactory.ApiGateway.Client.Services;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class ClientServicesFactory
    {
        private readonly IHttpClientFactory _ClientFactory;
        private readonly string _Username;

        /// <summary>
        /// Mandatory for testing purpose
        /// </summary>
        public ClientServicesFactory()
        { }

        public ClientServicesFactory(IHttpClientFactory clientFactory, string username)
        {
            _ClientFactory = clientFactory;
            _Username = username;
        }

        public API.ICommonServices CreateCommonServices(string token)
        {
            // This repeats the setup in GetHttpClient inline and passes the client straight to
            // CommonServices.
            var httpClient = _ClientFactory.CreateClient("ApiGatewayClient");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetToken(token));
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Thread.CurrentThread.CurrentCulture.Name));

            return new API.CommonServices(httpClient);
        }

        public virtual IProductionImportService CreateProductionImportService(string token)
        {
            return new ProductionImportService(CreateProductionServices(token));
        }

        public IProductionFeedbackService CreateProductionFeedbackService(string token)
        {
            return new ProductionFeedbackService(CreateProductionServices(token));
        }

        public virtual IOptimizationImportService CreateOptimizationImportService(string token)
        {
            return new OptimizationImportService(CreateOptimizationServices(token));
        }

        private IProductionServices CreateProductionServices(string token)
        {
            return new API.ProductionServices(GetHttpClient(token));
        }

        private IOptimizationServices CreateOptimizationServices(string token)
        {
            return new API.OptimizationServices(GetHttpClient(token));
        }

        private HttpClient GetHttpClient(string token)
        {
            var httpClient = _ClientFactory.CreateClient("ApiGatewayClient");
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetToken(token));
            // The culture is read from the calling thread when the client is created, so later
            // culture changes do not alter this client's header.
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Thread.CurrentThread.CurrentCulture.Name));

            return httpClient;
        }

        private string GetToken(string token)
        {
            // Basic credentials are the base64 of UTF-8 "username:token". For username 'u' and
            // token 't', "u:t" encodes to 'dTp0'.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_Username}:{token}"));
        }

        public IMaterialsService CreateMaterialsService(string token)
        {
            return new MaterialsService(GetHttpClient(token));
        }
    }
}
