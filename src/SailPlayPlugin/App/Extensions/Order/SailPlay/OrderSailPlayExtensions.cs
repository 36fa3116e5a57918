/*
 * Reports a closed order to SailPlay as a purchase once, then marks it as sent in its external
 * data. Four guards run before the network call. A refusal is logged as a warning and an exception
 * as an error. In every case the same order is returned, so callers can chain the call.
 */
using System;
using Awesome.Iiko.SailPlayClients.Enums;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace SailPlayPlugin.App.Extensions.Order.SailPlay;

public static class OrderSailPlayExtensions
{
    private const string SendedToSailPlayKey = "SendedToSailPlayData";

    public static IOrder? SendToSailPlay(this IOrder? order)
    {
        if (order == null)
        {
            return order;
        }

        if (order.CloseTime == null)
        {
            return order;
        }

        // The sent flag stops a second purchase for the same order. It is written only on an Ok
        // status, so a refused or failed send is tried again on the next call.
        if (order.GetExternalData<bool?>(SendedToSailPlayKey) ?? false)
        {
            return order;
        }

        var checkinData = order.GetCheckinData();

        if (string.IsNullOrWhiteSpace(checkinData?.UserPhone))
        {
            return order;
        }

        try
        {
            var result = PluginContext.PurchaseClient.NewPurchase(
                checkinData.UserPhone,
                order.Number.ToString(),
                order.ResultSum,
                order.GetPointsData(),
                order.GetPromocodeData());

            if (result?.Data?.Status == ResultStatus.Ok)
            {
                order.TrySetExternalData(SendedToSailPlayKey, true);
            }
            else
            {
                Log.Warning("SailPlay refused the purchase of order {OrderNum}:{OrderId}: {ErrorMessage}",
                    order.Number,
                    order.Id,
                    result?.Data?.Message ?? result?.ErrorMessage);
            }
        }
        catch (Exception exception)
        {
            Log.Error(exception,
                "An error occurred while creating order {OrderNum}:{OrderId} in SailPlay: {ErrorMessage}",
                order.Number,
                order.Id,
                exception.Message);
        }

        return order;
    }
}
