// Stand-in for the maker's SailPlay API client (Awesome.Iiko.SailPlayClients): configuration, enums,
// request parameters and the data the SailPlay server answers with. Written from the plug-in's callers.
using System;
using System.Collections.Generic;
using Awesome.Iiko.SailPlayClients.Enums;

namespace Awesome.Iiko.SailPlayClients.Enums
{
    public enum Gender { None, Male, Female }

    public enum ResultStatus { Ok, Error }
}

namespace Awesome.Iiko.SailPlayClients.Params
{
    /// <summary>
    /// По чему искать гостя.
    /// </summary>
    public enum UserIdParam { Phone, CardId }

    /// <summary>
    /// Изменяемые поля гостя (OriginUserId - номер карты).
    /// </summary>
    public enum UpdateUserParam { BirthDay, LastName, FirstName, MiddleName, Sex, OriginUserId }
}

namespace Awesome.Iiko.SailPlayClients.Models
{
    /// <summary>
    /// Настройки подключения к SailPlay.
    /// </summary>
    public class SailPlayConfig
    {
        public string Server { get; set; }
        public int PinCode { get; set; }
        public int StoreDepartmentId { get; set; }
        public int StoreDepartmentKey { get; set; }
    }

    public class BaseResult
    {
        public ResultStatus Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Данные гостя (OriginUserId - номер карты).
    /// </summary>
    public class UserInfo : BaseResult
    {
        public string Phone { get; set; }
        public string OriginUserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public DateTime? BirthDate { get; set; }
        public Gender Sex { get; set; }
        public int PointsBalance { get; set; }
        public List<string> Tags { get; set; } = new();
        public List<SailPlayPurchase> Purchases { get; set; } = new();
        public List<SailPlayPointsOperation> PointsHistory { get; set; } = new();
        public List<SailPlayProduct> FavoriteProducts { get; set; } = new();
        public List<SailPlayProduct> BonusProducts { get; set; } = new();
        public List<SailPlayProduct> RecommendedProducts { get; set; } = new();
        public List<SailPlayAction> PersonalActions { get; set; } = new();
        public List<SailPlayPrivilege> Privileges { get; set; } = new();
        public List<SailPlaySubscription> Subscriptions { get; set; } = new();
    }

    /// <summary>
    /// Товар (Sku - номер товара в iiko).
    /// </summary>
    public class SailPlayProduct
    {
        public string Sku { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    public class SailPlayAction
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class SailPlayPurchase
    {
        public string OrderNumber { get; set; }
        public DateTime Date { get; set; }
        public decimal Price { get; set; }
        public int PointsSpent { get; set; }
        public int PointsEarned { get; set; }
        public string Promocode { get; set; }
    }

    public class SailPlayPointsOperation
    {
        public DateTime Date { get; set; }
        public int Points { get; set; }
        public string Description { get; set; }
    }

    public class SailPlayPrivilege
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class SailPlaySubscription
    {
        public string Name { get; set; }
        public bool IsSubscribed { get; set; }
    }

    /// <summary>
    /// Промокод (Status Error - неизвестный код).
    /// </summary>
    public class PromocodeInfo : BaseResult
    {
        public string Code { get; set; }
        public bool IsAvailable { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Итог покупки: баланс баллов после неё.
    /// </summary>
    public class PurchaseResult : BaseResult
    {
        public int PointsBalance { get; set; }
    }
}
