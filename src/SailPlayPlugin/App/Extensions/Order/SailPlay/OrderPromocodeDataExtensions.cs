/*
 * Keeps the applied promocode string in an order's external data under one key;
 * BarcodeScannedHelper sets it and SendToSailPlay reads it for the purchase.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace SailPlayPlugin.App.Extensions.Order.SailPlay;

public static class OrderPromocodeDataExtensions
{
    private const string PromocodeDataKey = "PromocodeData";

    public static IOrder? SetPromocodeData(this IOrder order, string promocode,
        IOperationService? operationService = null)
    {
        return order.TrySetExternalData(PromocodeDataKey, promocode, operationService);
    }

    public static IOrder? ClearPromocodeData(this IOrder order, IOperationService? operationService = null)
    {
        return order.TrySetExternalData<string>(PromocodeDataKey, null, operationService);
    }

    public static string GetPromocodeData(this IOrder order)
    {
        // Returns the stored string as is, with no fallback like the one the points getter has.
        return order.GetExternalData<string>(PromocodeDataKey);
    }
}
