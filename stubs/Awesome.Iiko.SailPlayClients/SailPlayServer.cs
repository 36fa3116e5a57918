// Stand-in for the SailPlay server behind the maker's client (Awesome.Iiko.SailPlayClients): an in-memory store of
// guests, promocodes, purchases, points and sent SMS, registered by address; the host stand-in, example or a test fills it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;

namespace Awesome.Iiko.SailPlayClients.Server;

/// <summary>
/// Сервер SailPlay в памяти.
/// </summary>
public class SailPlayServer
{
    private static readonly Dictionary<string, SailPlayServer> Servers = new(StringComparer.OrdinalIgnoreCase);

    private readonly object _sync = new();
    private readonly List<UserInfo> _users = new();
    private readonly Dictionary<string, PromocodeInfo> _promocodes = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<(string Phone, string Text)> _sentSms = new();
    private readonly List<string> _stoppedCheckins = new();

    /// <summary>
    /// Запустить пустой сервер по адресу (прежний с тем же адресом забывается).
    /// </summary>
    public static SailPlayServer Start(string address)
    {
        lock (Servers)
            return Servers[Key(address)] = new SailPlayServer();
    }

    public static void Stop(string address)
    {
        lock (Servers)
            Servers.Remove(Key(address));
    }

    internal static SailPlayServer Find(string address)
    {
        lock (Servers)
            return Servers.TryGetValue(Key(address), out var server) ? server : null;
    }

    private static string Key(string address) => (address ?? string.Empty).Trim().TrimEnd('/');

    public IReadOnlyList<(string Phone, string Text)> SentSms { get { lock (_sync) return _sentSms.ToList(); } }

    /// <summary>
    /// Телефоны гостей, чей чекин остановлен.
    /// </summary>
    public IReadOnlyList<string> StoppedCheckins { get { lock (_sync) return _stoppedCheckins.ToList(); } }

    /// <summary>
    /// Завести гостя; возвращает хранимый объект, чтобы заполнить его списки.
    /// </summary>
    public UserInfo AddUser(string phone, string originUserId, string firstName, string lastName, int pointsBalance)
    {
        lock (_sync)
        {
            if (Lookup(UserIdParam.Phone, phone) != null || Lookup(UserIdParam.CardId, originUserId) != null)
                throw new InvalidOperationException($"Phone {phone} or card {originUserId} is taken");

            var user = new UserInfo { Phone = phone, OriginUserId = originUserId, FirstName = firstName, LastName = lastName, PointsBalance = pointsBalance };
            _users.Add(user);
            return user;
        }
    }

    public void AddPromocode(string code, bool isAvailable, string title)
    {
        lock (_sync)
            _promocodes[code] = new PromocodeInfo { Code = code, IsAvailable = isAvailable, Title = title };
    }

    /// <summary>
    /// Текущие данные гостя по телефону или карте (копия; null - нет такого).
    /// </summary>
    public UserInfo FindUser(UserIdParam by, object value)
    {
        lock (_sync)
            return Copy(Lookup(by, value));
    }

    internal UserInfo GetUser(UserIdParam by, object value) => FindUser(by, value) ?? Error<UserInfo>($"User {value} not found");

    internal UserInfo UpdateUser(UserIdParam by, object value, Dictionary<UpdateUserParam, object> parameters)
    {
        lock (_sync)
        {
            var user = Lookup(by, value);
            if (user == null)
                return Error<UserInfo>($"User {value} not found");

            var changed = Copy(user);
            foreach (var parameter in parameters ?? new Dictionary<UpdateUserParam, object>())
            {
                var text = parameter.Value == null ? null : Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
                var sex = Gender.None;
                switch (parameter.Key)
                {
                    case UpdateUserParam.BirthDay when string.IsNullOrWhiteSpace(text): changed.BirthDate = null; break;
                    case UpdateUserParam.BirthDay:
                        if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var birthDate))
                            return Error<UserInfo>($"Wrong birth date {text}");
                        changed.BirthDate = birthDate;
                        break;
                    case UpdateUserParam.LastName: changed.LastName = text; break;
                    case UpdateUserParam.FirstName: changed.FirstName = text; break;
                    case UpdateUserParam.MiddleName: changed.MiddleName = text; break;
                    case UpdateUserParam.Sex:
                        if (!string.IsNullOrEmpty(text) && (!Enum.TryParse(text, true, out sex) || !Enum.IsDefined(typeof(Gender), sex)))
                            return Error<UserInfo>($"Wrong sex {text}");
                        changed.Sex = sex;
                        break;
                    case UpdateUserParam.OriginUserId:
                        var owner = Lookup(UserIdParam.CardId, text);
                        if (string.IsNullOrWhiteSpace(text) || owner != null && owner != user)
                            return Error<UserInfo>($"Card {text} is empty or taken");
                        changed.OriginUserId = text;
                        break;
                }
            }

            (user.BirthDate, user.LastName, user.FirstName, user.MiddleName, user.Sex, user.OriginUserId) =
                (changed.BirthDate, changed.LastName, changed.FirstName, changed.MiddleName, changed.Sex, changed.OriginUserId);
            return changed;
        }
    }

    internal UserInfo RegisterUser(string phone, string originUserId)
    {
        lock (_sync)
        {
            var card = string.IsNullOrWhiteSpace(originUserId) ? null : originUserId;
            if (string.IsNullOrWhiteSpace(phone) || Lookup(UserIdParam.Phone, phone) != null || Lookup(UserIdParam.CardId, card) != null)
                return Error<UserInfo>($"Phone {phone} is empty or taken, or card {card} is taken");

            return Copy(AddUser(phone, card, null, null, 0));
        }
    }

    internal BaseResult CheckinStop(string phone)
    {
        lock (_sync)
        {
            var user = Lookup(UserIdParam.Phone, phone);
            if (user == null)
                return Error<BaseResult>($"User {phone} not found");

            _stoppedCheckins.Add(user.Phone);
            return new BaseResult();
        }
    }

    internal BaseResult SendSms(string phone, string text)
    {
        if (string.IsNullOrWhiteSpace(phone) || string.IsNullOrEmpty(text))
            return Error<BaseResult>("Phone and text are required");

        lock (_sync)
            _sentSms.Add((phone, text));
        return new BaseResult();
    }

    internal PromocodeInfo GetPromocode(string code)
    {
        lock (_sync)
        {
            if (code != null && _promocodes.TryGetValue(code, out var known))
                return new PromocodeInfo { Code = known.Code, IsAvailable = known.IsAvailable, Title = known.Title };

            var unknown = Error<PromocodeInfo>($"Promocode {code} not found");
            unknown.Code = code;
            return unknown;
        }
    }

    internal PurchaseResult NewPurchase(string phone, string orderNumber, decimal price, int pointsSpent, string promocode)
    {
        lock (_sync)
        {
            var user = Lookup(UserIdParam.Phone, phone);
            if (user == null)
                return Error<PurchaseResult>($"User {phone} not found");
            if (pointsSpent < 0 || pointsSpent > user.PointsBalance)
                return Error<PurchaseResult>($"Cannot spend {pointsSpent} points, balance is {user.PointsBalance}");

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

    private UserInfo Lookup(UserIdParam by, object value)
    {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture)?.Trim();
        if (by == UserIdParam.Phone)
        {
            var digits = Digits(text);
            return digits.Length == 0 ? null : _users.FirstOrDefault(u => Digits(u.Phone) == digits);
        }

        return string.IsNullOrEmpty(text) ? null : _users.FirstOrDefault(u => string.Equals(u.OriginUserId?.Trim(), text, StringComparison.OrdinalIgnoreCase));
    }

    private static string Digits(string phone) => new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());

    private static T Error<T>(string message) where T : BaseResult, new() => new T { Status = ResultStatus.Error, Message = message };

    private static UserInfo Copy(UserInfo u) => u == null ? null : new UserInfo
    {
        Phone = u.Phone, OriginUserId = u.OriginUserId, FirstName = u.FirstName, LastName = u.LastName, MiddleName = u.MiddleName,
        BirthDate = u.BirthDate, Sex = u.Sex, PointsBalance = u.PointsBalance,
        Tags = u.Tags.ToList(), Purchases = u.Purchases.ToList(), PointsHistory = u.PointsHistory.ToList(),
        FavoriteProducts = u.FavoriteProducts.ToList(), BonusProducts = u.BonusProducts.ToList(), RecommendedProducts = u.RecommendedProducts.ToList(),
        PersonalActions = u.PersonalActions.ToList(), Privileges = u.Privileges.ToList(), Subscriptions = u.Subscriptions.ToList()
    };
}
