/*
 * Gives the rest of the plugin static access to its services. Initialize builds a Ninject kernel
 * from PluginContextModule through NinjectController, and each public property asks that kernel
 * for its interface on every read. Initialize has to run first, because Kernel goes through the
 * controller field, which is null until then.
 */
using Awesome.Iiko.MtsClients.Interfaces;
using Awesome.Iiko.SailPlayClients.Interfaces;
using Awesome.Iiko.ViewSession;
using LazyCache;
using Ninject;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using SailPlayPlugin.App.DependencyInjection.Controllers;
using SailPlayPlugin.App.DependencyInjection.Modules;
using SailPlayPlugin.App.Interfaces;

namespace SailPlayPlugin;

/// <summary>
/// Контекст плагина: службы из контейнера зависимостей
/// </summary>
public static class PluginContext
{
    /// <summary>
    /// Контроллер контейнера
    /// </summary>
    private static NinjectController _controller;

    /// <summary>
    /// Контейнер зависимостей
    /// </summary>
    private static IKernel Kernel => _controller.Kernel;

    /// <summary>
    /// Создать контейнер зависимостей
    /// </summary>
    public static void Initialize()
    {
        // A second call swaps in a new controller, and later reads resolve from its kernel.
        _controller = new NinjectController(new PluginContextModule());
    }

    /// <summary>
    /// Nothing is cached here: each read calls Kernel.Get, and whether two reads give the same
    /// object depends on the bindings in PluginContextModule.
    /// </summary>
    public static IAppCache AppCache => Kernel.Get<IAppCache>();

    public static IPluginConfig Config => Kernel.Get<IPluginConfig>();

    public static IMtsConfig MtsConfig => Kernel.Get<IMtsConfig>();

    public static IOperationService Operations => Kernel.Get<IOperationService>();

    public static INotificationService Notifications => Kernel.Get<INotificationService>();

    public static IViewSession ViewSession => Kernel.Get<IViewSession>();

    public static IUserClient UserClient => Kernel.Get<IUserClient>();

    public static ISenderClient SenderClient => Kernel.Get<ISenderClient>();

    public static IPurchaseClient PurchaseClient => Kernel.Get<IPurchaseClient>();

    public static IPromocodeClient PromocodeClient => Kernel.Get<IPromocodeClient>();

    public static IPremiumClient PremiumClient => Kernel.Get<IPremiumClient>();

    public static ICredentials Credentials => Kernel.Get<ICredentials>();
}
