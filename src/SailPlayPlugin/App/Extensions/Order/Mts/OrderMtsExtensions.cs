/*
 * Sends a closed order to the MTS premium service's history once, then flags the order so later
 * calls skip it.
 */
using System;
using System.Net;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace SailPlayPlugin.App.Extensions.Order.Mts;

public static class OrderMtsExtensions
{
    /// <summary>
    /// Always returns the order it was given. Null, still-open and already-flagged orders pass
    /// straight through. An order with no stored premium client id is neither sent nor flagged. Any
    /// status other than OK also leaves the flag unset, so a later call tries again.
    /// </summary>
    public static IOrder? SendToMts(this IOrder? order)
    {
        if (order == null)
        {
            return order;
        }

        if (order.CloseTime == null)
        {
            return order;
        }

        if (order.IsSendedToMts())
        {
            return order;
        }

        try
        {
            var clientId = order.GetPremiumClientId();

            if (clientId.HasValue)
            {
                var result = PluginContext.PremiumClient.SetHistoryItem(
                    clientId.Value,
                    PluginContext.MtsConfig.LocationId,
                    order.Id,
                    order.CloseTime.Value);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    order.AsSendedToMts();
                }
            }
        }
        catch (Exception exception)
        {
            // Errors are logged and not rethrown, so callers still get the order back.
            Log.Error(exception,
                "An error occurred while creating order {OrderNum}:{OrderId} in MTS: {ErrorMessage}", 
                order.Number, 
                order.Id, 
                exception.Message);
        }

        return order;
    }
}
