/*
 * Stores, clears and reads a guest's CheckinData on an order through the order's external data
 * under one fixed key. The setters pass the optional operation service through and return whatever
 * TrySetExternalData returns.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using SailPlayPlugin.App.Models;

namespace SailPlayPlugin.App.Extensions.Order.SailPlay;

public static class OrderCheckinDataExtensions
{
    private const string CheckinDataKey = "CheckinData";

    public static IOrder? SetCheckinData(this IOrder order, CheckinData checkinData,
        IOperationService? operationService = null)
    {
        return order.TrySetExternalData(CheckinDataKey, checkinData, operationService);
    }

    public static IOrder? ClearCheckinData(this IOrder order, IOperationService? operationService = null)
    {
        // Clearing passes null with the type given explicitly, so the same key is written with no
        // check-in data.
        return order.TrySetExternalData<CheckinData>(CheckinDataKey, null, operationService);
    }

    public static CheckinData GetCheckinData(this IOrder order)
    {
        return order.GetExternalData<CheckinData>(CheckinDataKey);
    }
}
