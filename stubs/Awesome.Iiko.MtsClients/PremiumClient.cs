// Stand-in for the maker's MTS Premium client: asks the in-memory MtsServer started at config.Server, not HTTP.
using System;
using System.Net;
using Awesome.Iiko.MtsClients.Enum;
using Awesome.Iiko.MtsClients.Interfaces;
using Awesome.Iiko.MtsClients.Models;
using Awesome.Iiko.MtsClients.Server;
using LazyCache;
using RestSharp;

namespace Awesome.Iiko.MtsClients.Clients;

public class PremiumClient(IMtsConfig config, IAppCache cache = null) : IPremiumClient
{
    // A found location is cached for a minute.
    public RestResponse<MtsLocation> GetLocationData(string locationId)
    {
        var key = $"MtsLocation|{config.Server}|{locationId}|{config.AuthorizationToken}";
        var address = cache?.Get<string>(key);
        var status = HttpStatusCode.OK;
        var server = MtsServer.Find(config.Server);
        if (address == null && server != null)
        {
            status = server.GetLocation(locationId, config.AuthorizationToken, out address);
            if (address != null)
                cache?.Add(key, address, DateTimeOffset.Now.AddMinutes(1));
        }
        return Respond(new RestResponse<MtsLocation>(new RestRequest())
        {
            Data = address == null ? null : new MtsLocation { LocationId = locationId, Address = address }
        }, address != null || server != null ? status : null);
    }

    public RestResponse SetHistoryItem(Guid clientId, string locationId, Guid orderId, DateTime closeTime) =>
        Respond(new RestResponse(new RestRequest()),
            MtsServer.Find(config.Server)?.AddHistoryItem(config.AuthorizationToken, clientId, locationId, orderId, closeTime));

    public PremiumStatus GetPremiumStatus(Guid clientId) =>
        MtsServer.Find(config.Server)?.GetStatus(clientId) ?? PremiumStatus.None;

    private static T Respond<T>(T response, HttpStatusCode? status) where T : RestResponse
    {
        response.StatusCode = status ?? 0;
        response.IsSuccessStatusCode = status == HttpStatusCode.OK;
        response.ResponseStatus = status == null ? ResponseStatus.Error : ResponseStatus.Completed;
        response.ErrorMessage = status == null ? "MTS server is not reachable" : null;
        return response;
    }
}
