// Stand-in for the maker's SailPlay clients: they ask the in-memory SailPlayServer started at config.Server, not HTTP.
using System;
using System.Collections.Generic;
using System.Net;
using Awesome.Iiko.SailPlayClients.Interfaces;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;
using Awesome.Iiko.SailPlayClients.Server;
using RestSharp;

namespace Awesome.Iiko.SailPlayClients.Clients;

internal static class SailPlayCall
{
    internal static RestResponse<T> Run<T>(SailPlayConfig config, Func<SailPlayServer, T> request)
    {
        var server = SailPlayServer.Find(config.Server);
        return server == null
            ? new RestResponse<T>(new RestRequest()) { ResponseStatus = ResponseStatus.Error, ErrorMessage = $"SailPlay server '{config.Server}' is not reachable" }
            : new RestResponse<T>(new RestRequest())
            {
                Data = request(server), StatusCode = HttpStatusCode.OK, IsSuccessStatusCode = true, ResponseStatus = ResponseStatus.Completed
            };
    }
}

public class UserClient(SailPlayConfig config) : IUserClient
{
    public RestResponse<UserInfo> GetUserInfo(KeyValuePair<UserIdParam, object> userId) =>
        SailPlayCall.Run(config, server => server.GetUser(userId.Key, userId.Value));

    public RestResponse<UserInfo> UpdateUser(KeyValuePair<UserIdParam, object> userId, Dictionary<UpdateUserParam, object> parameters) =>
        SailPlayCall.Run(config, server => server.UpdateUser(userId.Key, userId.Value, parameters));

    public RestResponse<UserInfo> AddUser(string phone, string originUserId) =>
        SailPlayCall.Run(config, server => server.RegisterUser(phone, originUserId));

    public RestResponse<BaseResult> CheckinStop(string phone) =>
        SailPlayCall.Run(config, server => server.CheckinStop(phone));
}

public class SenderClient(SailPlayConfig config) : ISenderClient
{
    public RestResponse<BaseResult> SendSms(string phone, string text) =>
        SailPlayCall.Run(config, server => server.SendSms(phone, text));
}

public class PromocodeClient(SailPlayConfig config) : IPromocodeClient
{
    public RestResponse<PromocodeInfo> GetPromocode(string code) =>
        SailPlayCall.Run(config, server => server.GetPromocode(code));
}

public class PurchaseClient(SailPlayConfig config) : IPurchaseClient
{
    public RestResponse<PurchaseResult> NewPurchase(string phone, string orderNumber, decimal price, int pointsSpent, string promocode) =>
        SailPlayCall.Run(config, server => server.NewPurchase(phone, orderNumber, price, pointsSpent, promocode));
}
