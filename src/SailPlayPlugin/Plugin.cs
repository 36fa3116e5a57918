using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using SailPlayPlugin.App.Extensions.Order.Mts;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Views;
using SailPlayPlugin.App.Wpf.Views.Config;
using Serilog;

namespace SailPlayPlugin;

/// <summary>
/// Запуск и остановка плагина в iikoFront
/// </summary>
public static class Plugin
{
    /// <summary>
    /// Подключить кнопки и подписки плагина
    /// </summary>
    /// <param name="subscriptions">Стек подписок, которые освобождаются при выгрузке</param>
    /// <param name="projectName">Проект</param>
    /// <param name="releaseType">Тип выпуска</param>
    /// <param name="releaseVersion">Версия</param>
    public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
    {
        Log.Information("Running {ProjectName} {ReleaseVersion} ({ReleaseType})", projectName, releaseVersion, releaseType);

        // Every registration is pushed onto subscriptions, so disposing the stack removes it on
        // unload. The order screen passes its own operationService, not the global one.
        subscriptions.Push(PluginContext.Operations.AddButtonToOrderEditScreen(
            CultureHelper.GetCultureString("string_sailplay"),
            x => Show(() => PluginContext.ViewSession.ShowView(
                () => ActionSelectorView.Generator(x.order.Id, x.viewManager, OnError, x.operationService)))));

        // Menu buttons have no order, so null is passed for it and the global operations service
        // is used.
        subscriptions.Push(PluginContext.Operations.AddButtonToPluginsMenu(
            CultureHelper.GetCultureString("string_guest_registration"),
            viewManager => Show(() => PluginContext.ViewSession.ShowView(
                () => GuestRegistrationView.Generator(null, viewManager, OnError, PluginContext.Operations)))));

        subscriptions.Push(PluginContext.Operations.AddButtonToPluginsMenu(
            CultureHelper.GetCultureString("string_new_card"),
            viewManager => Show(() => PluginContext.ViewSession.ShowView(
                () => NewCardView.Generator(null, viewManager, OnError, PluginContext.Operations)))));

        // Read only once here, so changing EnabledMtsPremium adds or removes the settings button
        // only on the next Run.
        if (PluginContext.Config.EnabledMtsPremium)
        {
            subscriptions.Push(PluginContext.Operations.AddButtonToPluginsMenu(
                CultureHelper.GetCultureString("string_mts_premium_settings"),
                viewManager => Show(() => PluginContext.ViewSession.ShowView(
                    () => MtsPremiumConfiguratorView.Generator(viewManager)))));
        }

        subscriptions.Push(PluginContext.Notifications.SubscribeOnOrderChanged(OnOrderChanged));
    }

    /// <summary>
    /// Закрыть открытое окно плагина
    /// </summary>
    public static void Stop()
    {
        PluginContext.ViewSession.Close();
    }

    /// <summary>
    /// Закрытый заказ: в МТС и покупкой в SailPlay
    /// </summary>
    /// <param name="order">Изменённый заказ</param>
    private static void OnOrderChanged(IOrder order)
    {
        try
        {
            // Both flags are read again on every order change. MTS goes first; if SendToMts
            // throws, SendToSailPlay is skipped for that change.
            if (PluginContext.Config.EnabledMtsPremium)
            {
                order.SendToMts();
            }

            if (PluginContext.Config.EnabledChequeProcessor)
            {
                order.SendToSailPlay();
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown, so it does not propagate back to the
            // notification source.
            Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Показать окно (действие с WPF вызывается отдельно, ошибки в журнал)
    /// </summary>
    /// <param name="show">Показ окна</param>
    private static void Show(Action show)
    {
        try
        {
            show();
        }
        catch (Exception ex)
        {
            // Errors from opening a window go through OnError, so cancellations are not logged.
            OnError(ex);
        }
    }

    /// <summary>
    /// Ошибка окна: в журнал, кроме отмены
    /// </summary>
    /// <param name="ex">Исключение</param>
    private static void OnError(Exception ex)
    {
        // OperationCanceledException and its subclasses, such as TaskCanceledException, are
        // dropped silently. Everything else is logged.
        if (ex is OperationCanceledException)
        {
            return;
        }

        Log.Error(ex, ex.Message);
    }
}
