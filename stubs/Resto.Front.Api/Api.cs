// Stand-in for iikoFront's plug-in API (Resto.Front.Api): only what the plug-in calls; FrontHost.cs fills it.
using System;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
        public static IServiceProvider Services { get; set; }
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IPluginIntegrationService
    {
    }

    public interface INotificationService
    {
        IDisposable SubscribeOnOrderChanged(Action<IOrder> onOrderChanged);
    }

    // Unknown order id or empty pin code: exception; absent external data or product: null.
    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
        ICredentials AuthenticateByPin(string pinCode);
        IOrder GetOrderById(Guid orderId);
        void AddErrorMessage(string message);
        string GetOrderExternalData(IOrder order, string key);
        void AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials);
        void DeleteOrderExternalData(string key, IOrder order, ICredentials credentials);
        IProduct GetProductByNumber(string number);
        void AddOrderProductItem(decimal amount, IProduct product, IOrder order, ICredentials credentials);
        IDisposable AddButtonToOrderEditScreen(string caption,
            Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback);
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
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

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        DateTime? CloseTime { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IOrderProductItem> Items { get; }
    }

    public interface IOrderProductItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials
    {
    }
}

namespace Resto.Front.Api.Attributes
{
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
    // Both return null when refused or cancelled.
    public interface IViewManager
    {
        ICredentials ShowCheckPermissionPopup(string permissionCode, bool showCancelButton);
        string ShowKeyboard(string title, string initialText, int maxLength);
    }
}
