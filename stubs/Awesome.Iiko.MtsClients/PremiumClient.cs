// Stand-in for the maker's MTS Premium API client (Awesome.Iiko.MtsClients): instead of HTTP it asks the
// in-memory MTS server (MtsServer.cs beside this file) started at config.Server, reading the config on every call.
using System;
using System.Net;
using Awesome.Iiko.MtsClients.Enum;
using Awesome.Iiko.MtsClients.Interfaces;
using Awesome.Iiko.MtsClients.Models;
using Awesome.Iiko.MtsClients.Server;
using LazyCache;
using RestSharp;

namespace Awesome.Iiko.MtsClients.Interfaces
{
    /// <summary>
    /// Клиент МТС Premium.
    /// </summary>
    public interface IPremiumClient
    {
        RestResponse<MtsLocation> GetLocationData(string locationId);
        RestResponse SetHistoryItem(Guid clientId, string locationId, Guid orderId, DateTime closeTime);
        PremiumStatus GetPremiumStatus(Guid clientId);
    }
}

namespace Awesome.Iiko.MtsClients.Clients
{
    public class PremiumClient : IPremiumClient
    {
        private static readonly TimeSpan CacheTime = TimeSpan.FromMinutes(1);

        private readonly IMtsConfig _config;
        private readonly IAppCache _cache;

        public PremiumClient(IMtsConfig config, IAppCache cache = null)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _cache = cache;
        }

        /// <summary>
        /// Данные точки продаж (Data null - неизвестная точка или чужой токен).
        /// </summary>
        public RestResponse<MtsLocation> GetLocationData(string locationId)
        {
            var response = new RestResponse<MtsLocation>(new RestRequest());
            var key = $"MtsLocation|{_config.Server}|{locationId}|{_config.AuthorizationToken}";
            var cached = _cache?.Get<MtsLocation>(key);
            var status = HttpStatusCode.OK;

            if (cached == null)
            {
                var server = MtsServer.Find(_config.Server);
                if (server == null)
                {
                    return Unreachable(response);
                }

                status = server.GetLocation(locationId, _config.AuthorizationToken, out cached);
                if (cached != null)
                {
                    _cache?.Add(key, cached, DateTimeOffset.Now.Add(CacheTime));
                }
            }

            response.Data = cached == null ? null : new MtsLocation { LocationId = cached.LocationId, Address = cached.Address };
            return Completed(response, status);
        }

        /// <summary>
        /// Передать в МТС закрытый заказ клиента.
        /// </summary>
        public RestResponse SetHistoryItem(Guid clientId, string locationId, Guid orderId, DateTime closeTime)
        {
            var response = new RestResponse(new RestRequest());
            var server = MtsServer.Find(_config.Server);

            return server == null
                ? Unreachable(response)
                : Completed(response, server.AddHistoryItem(_config.AuthorizationToken, clientId, locationId, orderId, closeTime));
        }

        /// <summary>
        /// Статус клиента (None - неизвестный клиент или сервер недоступен).
        /// </summary>
        public PremiumStatus GetPremiumStatus(Guid clientId) =>
            MtsServer.Find(_config.Server)?.GetStatus(clientId) ?? PremiumStatus.None;

        private static T Unreachable<T>(T response) where T : RestResponse
        {
            response.ResponseStatus = ResponseStatus.Error;
            response.ErrorMessage = "MTS server is not reachable";
            response.ErrorException = new WebException(response.ErrorMessage);
            return response;
        }

        private static T Completed<T>(T response, HttpStatusCode status) where T : RestResponse
        {
            response.StatusCode = status;
            response.IsSuccessStatusCode = (int)status >= 200 && (int)status <= 299;
            response.ResponseStatus = ResponseStatus.Completed;
            return response;
        }
    }
}
