/*
 * Gives every test a freshly started front host, a re-initialised plug-in context, and SailPlay
 * and MTS servers listening at the addresses in the context's settings, then seeds the SailPlay
 * side. xUnit builds a new instance for each test, so this setup reruns every time. Parallel runs
 * are switched off because the context and its cache are shared by the whole process.
 */
using System.Threading;
using Awesome.Iiko.MtsClients.Server;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Server;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using SailPlayPlugin.App.Wpf.Base;
using Xunit;
using Ctx = SailPlayPlugin.PluginContext;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SailPlayPlugin.Tests
{
    // Fresh host, plug-in context and stores per test; one guest (card 123, 100 points), promocodes GOOD and USED (not available).
    public abstract class TestBase
    {
        protected const string Phone = "79001234567";
        /// <summary>
        /// Field initialisers run before the constructor body, so the host already exists when the
        /// context is initialised.
        /// </summary>
        protected readonly FrontHost Host = FrontHost.Start();
        protected readonly SailPlayServer Sp;
        protected readonly MtsServer Mts;
        protected readonly UserInfo User;

        protected TestBase()
        {
            Ctx.Initialize();
            Ctx.AppCache.Remove("PluginConfig"); // LazyCache keeps one cache per process: reload the shipped settings
            Ctx.AppCache.Remove("MtsConfig");
            // The settings are read only after both cache entries are dropped, so the servers
            // start where the shipped settings point.
            Sp = SailPlayServer.Start(Ctx.Config.SailPlayServer);
            Mts = MtsServer.Start(Ctx.MtsConfig.Server);
            User = Sp.AddUser(Phone, "123", "Ivan", "Petrov", 100);
            Sp.AddPromocode("GOOD", true, "Good");
            Sp.AddPromocode("USED", false, "Used");
        }

        protected IOperationService Os => Host;
        protected IOrder NewOrder() => Host.CreateOrder(1, 1000);
        protected IOrder Get(IOrder o) => Os.GetOrderById(o.Id);
        /// <summary>
        /// SpinUntil gives up after 5000 ms and returns false, which fails the assert instead of
        /// hanging the run.
        /// </summary>
        protected static void Wait(BaseModel m) => Assert.True(SpinWait.SpinUntil(() => !m.IsLoading, 5000));
    }
}
