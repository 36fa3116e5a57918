// Stand-in for the MTS Premium server behind the maker's client (Awesome.Iiko.MtsClients): an in-memory store of
// locations with their tokens, premium clients and the order history sent to it, registered by address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Awesome.Iiko.MtsClients.Enum;
using Awesome.Iiko.MtsClients.Models;

namespace Awesome.Iiko.MtsClients.Server;

/// <summary>
/// Сервер МТС Premium в памяти.
/// </summary>
public class MtsServer
{
    private static readonly Dictionary<string, MtsServer> Servers = new(StringComparer.OrdinalIgnoreCase);

    private readonly object _sync = new();
    private readonly Dictionary<string, (string Token, string Address)> _locations = new();
    private readonly Dictionary<Guid, PremiumStatus> _clients = new();
    private readonly List<(Guid ClientId, string LocationId, Guid OrderId, DateTime CloseTime)> _history = new();

    /// <summary>
    /// Запустить пустой сервер по адресу (прежний с тем же адресом забывается).
    /// </summary>
    public static MtsServer Start(string address)
    {
        lock (Servers)
            return Servers[Key(address)] = new MtsServer();
    }

    public static void Stop(string address)
    {
        lock (Servers)
            Servers.Remove(Key(address));
    }

    internal static MtsServer Find(string address)
    {
        lock (Servers)
            return Servers.TryGetValue(Key(address), out var server) ? server : null;
    }

    private static string Key(string address) => (address ?? string.Empty).Trim().TrimEnd('/');

    /// <summary>
    /// Заказы, переданные в МТС.
    /// </summary>
    public IReadOnlyList<(Guid ClientId, string LocationId, Guid OrderId, DateTime CloseTime)> History { get { lock (_sync) return _history.ToList(); } }

    /// <summary>
    /// Завести точку продаж с её токеном.
    /// </summary>
    public void AddLocation(string locationId, string token, string address)
    {
        lock (_sync)
            _locations[locationId] = (token, address);
    }

    /// <summary>
    /// Завести клиента (или сменить его статус).
    /// </summary>
    public void AddClient(Guid clientId, PremiumStatus status)
    {
        lock (_sync)
            _clients[clientId] = status;
    }

    internal HttpStatusCode GetLocation(string locationId, string token, out MtsLocation location)
    {
        lock (_sync)
        {
            location = null;
            var status = Authorize(locationId, token);
            if (status == HttpStatusCode.OK)
                location = new MtsLocation { LocationId = locationId, Address = _locations[locationId].Address };
            return status;
        }
    }

    internal HttpStatusCode AddHistoryItem(string token, Guid clientId, string locationId, Guid orderId, DateTime closeTime)
    {
        lock (_sync)
        {
            var status = Authorize(locationId, token);
            if (status != HttpStatusCode.OK)
                return status;
            if (!_clients.ContainsKey(clientId))
                return HttpStatusCode.NotFound;

            _history.Add((clientId, locationId, orderId, closeTime));
            return HttpStatusCode.OK;
        }
    }

    internal PremiumStatus GetStatus(Guid clientId)
    {
        lock (_sync)
            return _clients.TryGetValue(clientId, out var status) ? status : PremiumStatus.None;
    }

    private HttpStatusCode Authorize(string locationId, string token)
    {
        if (locationId == null || !_locations.TryGetValue(locationId, out var location))
            return HttpStatusCode.NotFound;
        return string.IsNullOrEmpty(token) || token != location.Token ? HttpStatusCode.Unauthorized : HttpStatusCode.OK;
    }
}
