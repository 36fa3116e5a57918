// Stand-in for the maker's SailPlay API client (Awesome.Iiko.SailPlayClients): the clients the plug-in calls.
// Instead of HTTP they ask the in-memory SailPlay server (SailPlayServer.cs beside this file) started at config.Server.
using System;
using System.Collections.Generic;
using System.Net;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;
using Awesome.Iiko.SailPlayClients.Server;
using RestSharp;

namespace Awesome.Iiko.SailPlayClients.Interfaces
{
    public interface IUserClient
    {
        RestResponse<UserInfo> GetUserInfo(KeyValuePair<UserIdParam, object> userId);
        RestResponse<UserInfo> UpdateUser(KeyValuePair<UserIdParam, object> userId, Dictionary<UpdateUserParam, object> parameters);
        RestResponse<UserInfo> AddUser(string phone, string originUserId);
        RestResponse<BaseResult> CheckinStop(string phone);
    }

    public interface ISenderClient
    {
        RestResponse<BaseResult> SendSms(string phone, string text);
    }

    public interface IPromocodeClient
    {
        RestResponse<PromocodeInfo> GetPromocode(string code);
    }

    public interface IPurchaseClient
    {
        RestResponse<PurchaseResult> NewPurchase(string phone, string orderNumber, decimal price, int pointsSpent, string promocode);
    }
}

namespace Awesome.Iiko.SailPlayClients.Clients
{
    using Awesome.Iiko.SailPlayClients.Interfaces;

    /// <summary>
    /// Общее для клиентов: поиск сервера по адресу и ответ в виде RestResponse.
    /// </summary>
    internal static class SailPlayCall
    {
        internal static RestResponse<T> Run<T>(SailPlayConfig config, Func<SailPlayServer, T> request)
        {
            var response = new RestResponse<T>(new RestRequest());
            var server = SailPlayServer.Find(config?.Server);

            if (server == null)
            {
                response.ResponseStatus = ResponseStatus.Error;
                response.ErrorMessage = $"SailPlay server '{config?.Server}' is not reachable";
                response.ErrorException = new WebException(response.ErrorMessage);
                return response;
            }

            response.Data = request(server);
            response.StatusCode = HttpStatusCode.OK;
            response.IsSuccessStatusCode = true;
            response.ResponseStatus = ResponseStatus.Completed;
            return response;
        }
    }

    public class UserClient : IUserClient
    {
        private readonly SailPlayConfig _config;

        public UserClient(SailPlayConfig config) => _config = config ?? throw new ArgumentNullException(nameof(config));

        public RestResponse<UserInfo> GetUserInfo(KeyValuePair<UserIdParam, object> userId) =>
            SailPlayCall.Run(_config, server => server.GetUser(userId.Key, userId.Value));

        public RestResponse<UserInfo> UpdateUser(KeyValuePair<UserIdParam, object> userId, Dictionary<UpdateUserParam, object> parameters) =>
            SailPlayCall.Run(_config, server => server.UpdateUser(userId.Key, userId.Value, parameters));

        public RestResponse<UserInfo> AddUser(string phone, string originUserId) =>
            SailPlayCall.Run(_config, server => server.RegisterUser(phone, originUserId));

        public RestResponse<BaseResult> CheckinStop(string phone) =>
            SailPlayCall.Run(_config, server => server.CheckinStop(phone));
    }

    public class SenderClient : ISenderClient
    {
        private readonly SailPlayConfig _config;

        public SenderClient(SailPlayConfig config) => _config = config ?? throw new ArgumentNullException(nameof(config));

        public RestResponse<BaseResult> SendSms(string phone, string text) =>
            SailPlayCall.Run(_config, server => server.SendSms(phone, text));
    }

    public class PromocodeClient : IPromocodeClient
    {
        private readonly SailPlayConfig _config;

        public PromocodeClient(SailPlayConfig config) => _config = config ?? throw new ArgumentNullException(nameof(config));

        public RestResponse<PromocodeInfo> GetPromocode(string code) =>
            SailPlayCall.Run(_config, server => server.GetPromocode(code));
    }

    public class PurchaseClient : IPurchaseClient
    {
        private readonly SailPlayConfig _config;

        public PurchaseClient(SailPlayConfig config) => _config = config ?? throw new ArgumentNullException(nameof(config));

        public RestResponse<PurchaseResult> NewPurchase(string phone, string orderNumber, decimal price, int pointsSpent, string promocode) =>
            SailPlayCall.Run(_config, server => server.NewPurchase(phone, orderNumber, price, pointsSpent, promocode));
    }
}
