/*
 * Saves a flag in the order's external data that marks whether it was sent to MTS. SendToMts
 * checks this flag and sets it.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace SailPlayPlugin.App.Extensions.Order.Mts
{
    public static class OrderSendedToMtsDataExtensions
    {
        private const string SendedToMtsKey = "SendedToMtsData";

        public static bool IsSendedToMts(this IOrder order)
        {
            // A missing or null flag counts as not sent.
            return order.GetExternalData<bool?>(SendedToMtsKey) ?? false;
        }

        public static IOrder? AsSendedToMts(this IOrder order, IOperationService? operationService = null)
        {
            return order.TrySetExternalData(SendedToMtsKey, true, operationService);
        }

        /// <summary>
        /// Stores false instead of removing the key. IsSendedToMts treats this the same as no flag,
        /// so SendToMts sends the order again.
        /// </summary>
        public static IOrder? AsUnsendedToMts(this IOrder order, IOperationService? operationService = null)
        {
            return order.TrySetExternalData(SendedToMtsKey, false, operationService);
        }
    }


}
