/*
 * Registers the plugin's services with Ninject. Host objects (log, operations, services,
 * notifications, integration) are bound without a scope, so each resolve reads the current value
 * from the host's Resto.Front.Api.PluginContext again. The cache, view session, both configs and
 * the clients are singletons. The clients are built from configs read through the PluginContext
 * written without the host namespace, so the config bindings must be resolvable before any client
 * is first resolved.
 */
using System;
using Awesome.Iiko.MtsClients.Clients;
using Awesome.Iiko.MtsClients.Interfaces;
using Awesome.Iiko.MtsClients.Models;
using Awesome.Iiko.SailPlayClients.Clients;
using Awesome.Iiko.SailPlayClients.Interfaces;
using Awesome.Iiko.ViewSession;
using Awesome.Iiko.ViewSession.Enums;
using LazyCache;
using Ninject;
using Ninject.Modules;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using SailPlayPlugin.App.Helpers.Config;
using SailPlayPlugin.App.Interfaces;
using SailPlayPlugin.App.Models;

namespace SailPlayPlugin.App.DependencyInjection.Modules;

public class PluginContextModule : NinjectModule
{
    public override void Load()
    {
        Bind<IAppCache>()
            .ToMethod(_ => new CachingService())
            .InSingletonScope();

        Bind<ILog>().ToMethod(_ => Resto.Front.Api.PluginContext.Log);
        // Each resolve of ICredentials authenticates again with the constant pin from Consts.
        Bind<ICredentials>().ToMethod(_ => Resto.Front.Api.PluginContext.Operations.AuthenticateByPin(Consts.IikoUserPin));
        Bind<IServiceProvider>().ToMethod(_ => Resto.Front.Api.PluginContext.Services);
        Bind<IOperationService>().ToMethod(_ => Resto.Front.Api.PluginContext.Operations);
        Bind<INotificationService>().ToMethod(_ => Resto.Front.Api.PluginContext.Notifications);
        Bind<IPluginIntegrationService>().ToMethod(_ => Resto.Front.Api.PluginContext.Integration);

        Kernel.Bind<IViewSession>()
            .ToMethod(_ => new ViewSession(ProcessAttachingType.LocalNetworkConnection))
            .InSingletonScope();

        SailPlayClientsLoad();
        MtsClientsLoad();
    }

    private void SailPlayClientsLoad()
    {
        // The config is cached for one minute under the PluginConfig name, but the singleton scope
        // makes the kernel keep the first instance it gets; the expiry affects only code that
        // reads that cache entry directly.
        Kernel.Bind<IPluginConfig>()
            .ToMethod(_ =>
                PluginContext.AppCache.GetOrAdd(
                    nameof(PluginConfig),
                    PluginConfigHelper.Load,
                    DateTimeOffset.Now.AddMinutes(1)
                )
            )
            .InSingletonScope();

        // Each SailPlay client converts the current plugin config once, on its first resolve, and
        // keeps that connection setup for its lifetime.
        Kernel.Bind<IUserClient>()
            .ToMethod(_ => new UserClient(PluginContext.Config.ToSailPlayConfig()))
            .InSingletonScope();

        Kernel.Bind<ISenderClient>()
            .ToMethod(_ => new SenderClient(PluginContext.Config.ToSailPlayConfig()))
            .InSingletonScope();

        Kernel.Bind<IPurchaseClient>()
            .ToMethod(_ => new PurchaseClient(PluginContext.Config.ToSailPlayConfig()))
            .InSingletonScope();

        Kernel.Bind<IPromocodeClient>()
            .ToMethod(_ => new PromocodeClient(PluginContext.Config.ToSailPlayConfig()))
            .InSingletonScope();
    }

    private void MtsClientsLoad()
    {
        Kernel.Bind<IMtsConfig>()
            .ToMethod(_ =>
                PluginContext.AppCache.GetOrAdd(
                    nameof(MtsConfig),
                    MtsConfigHelper.Load,
                    DateTimeOffset.Now.AddMinutes(1)
                )
            )
            .InSingletonScope();
        // The premium client gets the MTS config and the shared application cache.
        Kernel.Bind<IPremiumClient>()
            .ToMethod(_ => new PremiumClient(PluginContext.MtsConfig, PluginContext.AppCache))
            .InSingletonScope();
    }
}
