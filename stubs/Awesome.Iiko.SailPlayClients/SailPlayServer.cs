// Stand-in for the SailPlay server: in-memory guests, promocodes, purchases, points and sent SMS, by address.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;

namespace Awesome.Iiko.SailPlayClients.Server;

public class SailPlayServer
{
    private static readonly ConcurrentDictionary<string, SailPlayServer> Servers = new(StringComparer.OrdinalIgnoreCase);

    private readonly List<UserInfo> _users = new();
    private readonly ConcurrentDictionary<string, PromocodeInfo> _promocodes = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<(string Phone, string Text)> _sentSms = new();
    private readonly List<string> _stoppedCheckins = new();

    public static SailPlayServer Start(string address) => Servers[Key(address)] = new SailPlayServer();

    public static void Stop(string address) => Servers.TryRemove(Key(address), out _);

    internal static SailPlayServer Find(string address) => Servers.TryGetValue(Key(address), out var server) ? server : null;

    private static string Key(string address) => (address ?? "").Trim().TrimEnd('/');

    public IReadOnlyList<(string Phone, string Text)> SentSms { get { lock (_sentSms) return _sentSms.ToList(); } }

    public IReadOnlyList<string> StoppedCheckins { get { lock (_users) return _stoppedCheckins.ToList(); } }

    public UserInfo AddUser(string phone, string originUserId, string firstName, string lastName, int pointsBalance)
    {
        var user = new UserInfo { Phone = phone, OriginUserId = originUserId, FirstName = firstName, LastName = lastName, PointsBalance = pointsBalance };
        lock (_users)
            _users.Add(user);
        return user;
    }

    public void AddPromocode(string code, bool isAvailable, string title) =>
        _promocodes[code] = new PromocodeInfo { Code = code, IsAvailable = isAvailable, Title = title };

    // Phones are compared by digits.
    public UserInfo FindUser(UserIdParam by, object value)
    {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture)?.Trim();
        lock (_users)
            return string.IsNullOrEmpty(text) ? null
                : by == UserIdParam.Phone ? _users.FirstOrDefault(u => Digits(u.Phone) == Digits(text))
                : _users.FirstOrDefault(u => string.Equals(u.OriginUserId, text, StringComparison.OrdinalIgnoreCase));
    }

    internal UserInfo GetUser(UserIdParam by, object value) => FindUser(by, value) ?? Error<UserInfo>($"User {value} not found");

    internal UserInfo UpdateUser(UserIdParam by, object value, Dictionary<UpdateUserParam, object> parameters)
    {
        lock (_users)
        {
            var user = FindUser(by, value);
            if (user == null)
                return Error<UserInfo>($"User {value} not found");

            foreach (var parameter in parameters)
            {
                var text = parameter.Value?.ToString();
                switch (parameter.Key)
                {
                    case UpdateUserParam.BirthDay when string.IsNullOrWhiteSpace(text): user.BirthDate = null; break;
                    case UpdateUserParam.BirthDay when DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day):
                        user.BirthDate = day;
                        break;
                    case UpdateUserParam.BirthDay: return Error<UserInfo>($"Wrong birth date {text}");
                    case UpdateUserParam.LastName: user.LastName = text; break;
                    case UpdateUserParam.FirstName: user.FirstName = text; break;
                    case UpdateUserParam.MiddleName: user.MiddleName = text; break;
                    case UpdateUserParam.Sex: user.Sex = parameter.Value as Gender? ?? Gender.None; break;
                    case UpdateUserParam.OriginUserId when string.IsNullOrWhiteSpace(text) || FindUser(UserIdParam.CardId, text) is { } owner && owner != user:
                        return Error<UserInfo>($"Card {text} is empty or taken");
                    case UpdateUserParam.OriginUserId: user.OriginUserId = text; break;
                }
            }
            return user;
        }
    }

    internal UserInfo RegisterUser(string phone, string originUserId)
    {
        lock (_users)
        {
            var card = string.IsNullOrWhiteSpace(originUserId) ? null : originUserId;
            return string.IsNullOrWhiteSpace(phone) || FindUser(UserIdParam.Phone, phone) != null || FindUser(UserIdParam.CardId, card) != null
                ? Error<UserInfo>($"Phone {phone} is empty or taken, or card {card} is taken")
                : AddUser(phone, card, null, null, 0);
        }
    }

    internal BaseResult CheckinStop(string phone)
    {
        lock (_users)
        {
            var user = FindUser(UserIdParam.Phone, phone);
            if (user == null)
                return Error<BaseResult>($"User {phone} not found");
            _stoppedCheckins.Add(user.Phone);
            return new BaseResult();
        }
    }

    internal BaseResult SendSms(string phone, string text)
    {
        lock (_sentSms)
            _sentSms.Add((phone, text));
        return new BaseResult();
    }

    internal PromocodeInfo GetPromocode(string code) =>
        code != null && _promocodes.TryGetValue(code, out var known) ? known : Error<PromocodeInfo>($"Promocode {code} not found");

    // 5% of the price is earned.
    internal PurchaseResult NewPurchase(string phone, string orderNumber, decimal price, int pointsSpent, string promocode)
    {
        lock (_users)
        {
            var user = FindUser(UserIdParam.Phone, phone);
            if (user == null || pointsSpent < 0 || pointsSpent > user.PointsBalance)
                return Error<PurchaseResult>(user == null ? $"User {phone} not found" : $"Cannot spend {pointsSpent} points, balance is {user.PointsBalance}");

            var now = DateTime.Now;
            var earned = (int)Math.Floor(Math.Max(price, 0) * 0.05m);
            user.PointsBalance += earned - pointsSpent;
            user.Purchases.Add(new SailPlayPurchase
            {
                OrderNumber = orderNumber, Date = now, Price = price, PointsSpent = pointsSpent, PointsEarned = earned, Promocode = promocode
            });
            if (pointsSpent > 0)
                user.PointsHistory.Add(new SailPlayPointsOperation { Date = now, Points = -pointsSpent, Description = $"Списание по заказу {orderNumber}" });
            if (earned > 0)
                user.PointsHistory.Add(new SailPlayPointsOperation { Date = now, Points = earned, Description = $"Начисление по заказу {orderNumber}" });
            return new PurchaseResult { PointsBalance = user.PointsBalance };
        }
    }

    private static string Digits(string phone) => new((phone ?? "").Where(char.IsDigit).ToArray());

    private static T Error<T>(string message) where T : BaseResult, new() => new T { Status = ResultStatus.Error, Message = message };
}
