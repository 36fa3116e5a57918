/*
 * Saves the MTS premium client id in the order's external data and reads it back.
 */
using System;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace SailPlayPlugin.App.Extensions.Order.Mts;

public static class OrderMtsPremiumClientIdExtensions
{
    /// <summary>
    /// Orders that are already saved keep their data under this key, so changing it loses stored
    /// ids.
    /// </summary>
    private const string PremiumClientIdKey = "PremiumClientIdData";

    /// <summary>
    /// Returns the result of TrySetExternalData. operationService is passed through and may be
    /// null.
    /// </summary>
    public static IOrder? SetPremiumClientId(this IOrder order, Guid clientId,
        IOperationService? operationService = null)
    {
        return order.TrySetExternalData(PremiumClientIdKey, clientId,
            operationService);
    }


    public static Guid? GetPremiumClientId(this IOrder order)
    {
        return order.GetExternalData<Guid?>(PremiumClientIdKey);
    }
}
