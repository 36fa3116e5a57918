/*
 * Saves the order's MTS premium status in its external data and reads it back.
 */
using Awesome.Iiko.MtsClients.Enum;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace SailPlayPlugin.App.Extensions.Order.Mts;

public static class OrderMtsPremiumStatusExtensions
{
    private const string PremiumStatusKey = "PremiumStatusData";

    public static IOrder? SetPremiumStatus(this IOrder order,
        PremiumStatus status,
        IOperationService? operationService = null)
    {
        return order.TrySetExternalData(PremiumStatusKey, status, operationService);
    }


    /// <summary>
    /// The value is read as nullable. A null falls back to default(PremiumStatus), the enum's zero
    /// value.
    /// </summary>
    public static PremiumStatus GetPremiumStatus(this IOrder order)
    {
        return order.GetExternalData<PremiumStatus?>(PremiumStatusKey).GetValueOrDefault();
    }
}
