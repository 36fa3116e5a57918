// Stand-in for the MTS Premium server: in-memory locations with tokens, clients and sent history, by address.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Awesome.Iiko.MtsClients.Enum;

namespace Awesome.Iiko.MtsClients.Server;

public class MtsServer
{
    private static readonly ConcurrentDictionary<string, MtsServer> Servers = new(StringComparer.OrdinalIgnoreCase);

    private readonly ConcurrentDictionary<string, (string Token, string Address)> _locations = new();
    private readonly ConcurrentDictionary<Guid, PremiumStatus> _clients = new();
    private readonly List<(Guid ClientId, string LocationId, Guid OrderId, DateTime CloseTime)> _history = new();

    public static MtsServer Start(string address) => Servers[Key(address)] = new MtsServer();

    public static void Stop(string address) => Servers.TryRemove(Key(address), out _);

    internal static MtsServer Find(string address) => Servers.TryGetValue(Key(address), out var server) ? server : null;

    private static string Key(string address) => (address ?? "").Trim().TrimEnd('/');

    public IReadOnlyList<(Guid ClientId, string LocationId, Guid OrderId, DateTime CloseTime)> History { get { lock (_history) return _history.ToList(); } }

    public void AddLocation(string locationId, string token, string address) => _locations[locationId] = (token, address);

    public void AddClient(Guid clientId, PremiumStatus status) => _clients[clientId] = status;

    internal HttpStatusCode GetLocation(string locationId, string token, out string address)
    {
        address = null;
        if (locationId == null || !_locations.TryGetValue(locationId, out var location))
            return HttpStatusCode.NotFound;
        if (string.IsNullOrEmpty(token) || token != location.Token)
            return HttpStatusCode.Unauthorized;
        address = location.Address;
        return HttpStatusCode.OK;
    }

    internal HttpStatusCode AddHistoryItem(string token, Guid clientId, string locationId, Guid orderId, DateTime closeTime)
    {
        var status = GetLocation(locationId, token, out _);
        if (status == HttpStatusCode.OK && !_clients.ContainsKey(clientId))
            return HttpStatusCode.NotFound;
        if (status == HttpStatusCode.OK)
            lock (_history)
                _history.Add((clientId, locationId, orderId, closeTime));
        return status;
    }

    internal PremiumStatus GetStatus(Guid clientId) => _clients.TryGetValue(clientId, out var status) ? status : PremiumStatus.None;
}
