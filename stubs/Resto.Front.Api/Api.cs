// Stand-in for iikoFront's plug-in API (Resto.Front.Api): the services a plug-in gets from iikoFront.
// Only the members the plug-in calls; FrontHost.cs (same folder) is the in-memory iikoFront that fills them.
using System;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// Плагин iikoFront: создаётся при загрузке, освобождается при выгрузке.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// Службы iikoFront, доступные плагину (заполняет хост).
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
        public static IServiceProvider Services { get; set; }
    }

    /// <summary>
    /// Журнал iikoFront.
    /// </summary>
    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    /// <summary>
    /// Интеграция плагина с iikoFront.
    /// </summary>
    public interface IPluginIntegrationService
    {
    }

    /// <summary>
    /// Подписки на события iikoFront.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Подписаться на изменения заказов; освобождение подписки отписывает.
        /// </summary>
        IDisposable SubscribeOnOrderChanged(Action<IOrder> onOrderChanged);
    }

    /// <summary>
    /// Операции iikoFront.
    /// </summary>
    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();

        /// <summary>
        /// Войти по пин-коду; пустой пин-код — исключение.
        /// </summary>
        ICredentials AuthenticateByPin(string pinCode);

        /// <summary>
        /// Заказ по идентификатору; неизвестный — <see cref="InvalidOperationException"/>.
        /// </summary>
        IOrder GetOrderById(Guid orderId);

        void AddErrorMessage(string message);

        /// <summary>
        /// Внешние данные заказа по ключу; null, если их нет.
        /// </summary>
        string GetOrderExternalData(IOrder order, string key);
        void AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials);
        void DeleteOrderExternalData(string key, IOrder order, ICredentials credentials);

        /// <summary>
        /// Продукт меню по номеру; null, если его нет.
        /// </summary>
        IProduct GetProductByNumber(string number);
        void AddOrderProductItem(decimal amount, IProduct product, IOrder order, ICredentials credentials);

        /// <summary>
        /// Кнопка на экране редактирования заказа; освобождение убирает её.
        /// </summary>
        IDisposable AddButtonToOrderEditScreen(string caption,
            Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback);

        /// <summary>
        /// Кнопка в меню плагинов; освобождение убирает её.
        /// </summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
    }
}

namespace Resto.Front.Api.Data.Organization
{
    /// <summary>
    /// Терминал iikoFront.
    /// </summary>
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    /// <summary>
    /// Ресторан (подразделение) терминала.
    /// </summary>
    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    /// <summary>
    /// Продукт меню.
    /// </summary>
    public interface IProduct
    {
        Guid Id { get; }
        string Number { get; }
        string Name { get; }
        decimal Price { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    using System.Collections.Generic;

    /// <summary>
    /// Заказ.
    /// </summary>
    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        DateTime? CloseTime { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IOrderProductItem> Items { get; }
    }

    /// <summary>
    /// Позиция заказа.
    /// </summary>
    public interface IOrderProductItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    /// <summary>
    /// Права пользователя, от имени которого выполняются операции.
    /// </summary>
    public interface ICredentials
    {
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Модуль лицензии плагина (проверяет iikoFront, не хост-заглушка).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.UI
{
    /// <summary>
    /// Диалоги iikoFront.
    /// </summary>
    public interface IViewManager
    {
        /// <summary>
        /// Запрос права; null, если в нём отказано.
        /// </summary>
        ICredentials ShowCheckPermissionPopup(string permissionCode, bool showCancelButton);

        /// <summary>
        /// Экранная клавиатура; null, если ввод отменён.
        /// </summary>
        string ShowKeyboard(string title, string initialText, int maxLength);
    }
}
