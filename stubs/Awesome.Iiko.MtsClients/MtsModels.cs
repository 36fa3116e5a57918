// Stand-in for the maker's MTS Premium API client (Awesome.Iiko.MtsClients): configuration, premium status and
// the point-of-sale (location) data. Written from the plug-in's callers.
using Awesome.Iiko.MtsClients.Interfaces;

namespace Awesome.Iiko.MtsClients.Interfaces
{
    /// <summary>
    /// Настройки подключения к МТС Premium.
    /// </summary>
    public interface IMtsConfig
    {
        string Server { get; set; }
        string AuthorizationToken { get; set; }
        string LocationId { get; set; }
    }
}

namespace Awesome.Iiko.MtsClients.Enum
{
    /// <summary>
    /// Статус подписки МТС Premium.
    /// </summary>
    public enum PremiumStatus { None, Active, Expired }
}

namespace Awesome.Iiko.MtsClients.Models
{
    /// <summary>
    /// Настройки подключения к МТС Premium.
    /// </summary>
    public class MtsConfig : IMtsConfig
    {
        public string Server { get; set; }
        public string AuthorizationToken { get; set; }
        public string LocationId { get; set; }
    }

    /// <summary>
    /// Точка продаж в МТС.
    /// </summary>
    public class MtsLocation
    {
        public string LocationId { get; set; }
        public string Address { get; set; }
    }
}
