// The start: does iikoFront's part for the plug-in. iikoFront itself cannot be had here, so the host stand-in
// (stubs/Resto.Front.Api/FrontHost) fills its plug-in API; this program loads the plug-in as iikoFront would,
// shows what it registered, opens and closes an order, then unloads it.
using System;
using Resto.Front.Api;

namespace Example
{
    internal static class Program
    {
        private static void Main()
        {
            var host = FrontHost.Start();

            var plugin = new Plugin.EntryPoint();
            Console.WriteLine("Order edit screen buttons: " + string.Join(", ", host.OrderEditScreenButtons));
            Console.WriteLine("Plug-ins menu buttons: " + string.Join(", ", host.PluginsMenuButtons));
            Console.WriteLine("Order change subscriptions: " + host.OrderChangedSubscriptions);

            var order = host.CreateOrder(1, 1500m);
            host.CloseOrder(order.Id);
            Console.WriteLine($"Order {order.Number} closed at {PluginContext.Operations.GetOrderById(order.Id).CloseTime}");

            plugin.Dispose();
            Console.WriteLine("After Dispose: buttons " + (host.OrderEditScreenButtons.Count + host.PluginsMenuButtons.Count)
                + ", order change subscriptions " + host.OrderChangedSubscriptions);
        }
    }
}
