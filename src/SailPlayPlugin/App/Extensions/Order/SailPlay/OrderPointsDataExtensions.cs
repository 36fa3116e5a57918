/*
 * Keeps an order's points count in its external data under one key; SendToSailPlay reads it when
 * reporting the purchase.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace SailPlayPlugin.App.Extensions.Order.SailPlay;

public static class OrderPointsDataExtensions
{
    private const string PointsDataKey = "PointsData";

    public static IOrder? SetPointsData(this IOrder order, int points,
        IOperationService? operationService = null)
    {
        return order.TrySetExternalData(PointsDataKey, points, operationService);
    }

    public static IOrder? ClearPointsData(this IOrder order, IOperationService? operationService = null)
    {
        return order.TrySetExternalData<int?>(PointsDataKey, null, operationService);
    }

    public static int GetPointsData(this IOrder order)
    {
        // A value that is missing or was cleared reads as 0, so callers never get null.
        return order.GetExternalData<int?>(PointsDataKey) ?? 0;
    }
}
