// Stand-in for the maker's SailPlay client (Awesome.Iiko.SailPlayClients): config, enums, parameters, answers, interfaces.
using System;
using System.Collections.Generic;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;
using RestSharp;

namespace Awesome.Iiko.SailPlayClients.Enums
{
    public enum Gender { None, Male, Female }

    public enum ResultStatus { Ok, Error }
}

namespace Awesome.Iiko.SailPlayClients.Params
{
    public enum UserIdParam { Phone, CardId }

    public enum UpdateUserParam { BirthDay, LastName, FirstName, MiddleName, Sex, OriginUserId }
}

namespace Awesome.Iiko.SailPlayClients.Models
{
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

    public class UserInfo : BaseResult
    {
        public string Phone { get; set; }
        public string OriginUserId { get; set; } // card number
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

    public class SailPlayProduct
    {
        public string Sku { get; set; } // iiko product number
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

    // Status Error: unknown code.
    public class PromocodeInfo : BaseResult
    {
        public string Code { get; set; }
        public bool IsAvailable { get; set; }
        public string Title { get; set; }
    }

    public class PurchaseResult : BaseResult
    {
        public int PointsBalance { get; set; }
    }
}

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
