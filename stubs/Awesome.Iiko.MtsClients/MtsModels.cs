// Stand-in for the maker's MTS Premium client (Awesome.Iiko.MtsClients): config, interfaces, premium status, location.
using System;
using Awesome.Iiko.MtsClients.Enum;
using Awesome.Iiko.MtsClients.Interfaces;
using Awesome.Iiko.MtsClients.Models;
using RestSharp;

namespace Awesome.Iiko.MtsClients.Interfaces
{
    public interface IMtsConfig
    {
        string Server { get; set; }
        string AuthorizationToken { get; set; }
        string LocationId { get; set; }
    }

    public interface IPremiumClient
    {
        RestResponse<MtsLocation> GetLocationData(string locationId);
        RestResponse SetHistoryItem(Guid clientId, string locationId, Guid orderId, DateTime closeTime);
        PremiumStatus GetPremiumStatus(Guid clientId);
    }
}

namespace Awesome.Iiko.MtsClients.Enum
{
    public enum PremiumStatus { None, Active, Expired }
}

namespace Awesome.Iiko.MtsClients.Models
{
    public class MtsConfig : IMtsConfig
    {
        public string Server { get; set; }
        public string AuthorizationToken { get; set; }
        public string LocationId { get; set; }
    }

    public class MtsLocation
    {
        public string LocationId { get; set; }
        public string Address { get; set; }
    }
}
