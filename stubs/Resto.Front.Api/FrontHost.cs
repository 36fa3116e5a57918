// Stand-in for iikoFront itself: fills PluginContext with in-memory services a test or the example drives (no licence).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api;

public sealed class FrontHost : ILog, IOperationService, INotificationService, IPluginIntegrationService,
    IViewManager, IServiceProvider
{
    private readonly object sync = new();
    private readonly List<string> logLines = new();
    private readonly List<string> errorMessages = new();
    private readonly Dictionary<Guid, Order> orders = new();
    private readonly Dictionary<string, Product> products = new();
    private readonly List<Action<IOrder>> orderChanged = new();
    private readonly List<(string Caption, Action<Guid> Press)> editScreenButtons = new();
    private readonly List<(string Caption, Action<Guid> Press)> pluginsMenuButtons = new();
    private readonly Place terminal = new() { Name = "Terminal 1" };
    private readonly Place restaurant = new() { Name = "Restaurant", DepartmentCode = "1" };

    private FrontHost()
    {
    }

    public static FrontHost Start()
    {
        var host = new FrontHost();
        PluginContext.Log = host;
        PluginContext.Operations = host;
        PluginContext.Notifications = host;
        PluginContext.Integration = host;
        PluginContext.Services = host;
        return host;
    }

    public IReadOnlyList<string> LogLines => Locked(() => logLines.ToArray());
    public IReadOnlyList<string> ErrorMessages => Locked(() => errorMessages.ToArray());
    public IReadOnlyList<string> OrderEditScreenButtons => Locked(() => editScreenButtons.Select(b => b.Caption).ToArray());
    public IReadOnlyList<string> PluginsMenuButtons => Locked(() => pluginsMenuButtons.Select(b => b.Caption).ToArray());
    public int OrderChangedSubscriptions => Locked(() => orderChanged.Count);
    // Keyboard answers in turn: a null entry or an empty queue means cancelled.
    public Queue<string> KeyboardAnswers { get; } = new();
    public ISet<string> GrantedPermissions { get; } = new HashSet<string>();
    public IViewManager ViewManager => this;

    public IOrder CreateOrder(int number, decimal sum)
    {
        var order = new Order { Id = Guid.NewGuid(), Number = number, ResultSum = sum };
        return Locked(() => orders[order.Id] = order);
    }

    public void CloseOrder(Guid orderId)
    {
        var order = FindOrder(orderId);
        Locked(() => order.CloseTime = DateTime.Now);
        foreach (var subscriber in Locked(() => orderChanged.ToArray()))
        {
            try
            {
                subscriber(order);
            }
            catch (Exception ex)
            {
                Write("ERROR", $"Order changed handler failed: {ex}");
            }
        }
    }

    public void AddProduct(string number, string name, decimal price) =>
        Locked(() => products[number] = new Product { Id = Guid.NewGuid(), Number = number, Name = name, Price = price });

    public void PressOrderEditScreenButton(string caption, Guid orderId) => Press(editScreenButtons, caption, orderId);

    public void PressPluginsMenuButton(string caption) => Press(pluginsMenuButtons, caption, Guid.Empty);

    void ILog.Info(string message) => Write("INFO", message);
    void ILog.Warn(string message) => Write("WARN", message);
    void ILog.Error(string message) => Write("ERROR", message);
    void ILog.Error(string message, Exception exception) => Write("ERROR", $"{message} {exception}");

    IDisposable INotificationService.SubscribeOnOrderChanged(Action<IOrder> onOrderChanged) =>
        AddRemovable(orderChanged, onOrderChanged);

    ITerminal IOperationService.GetHostTerminal() => terminal;
    IRestaurant IOperationService.GetHostRestaurant() => restaurant;

    /// <summary>
    /// Any non-empty pin gives credentials here, with no lookup of a user, unlike iikoFront, which
    /// authenticates the pin against its users.
    /// </summary>
    ICredentials IOperationService.AuthenticateByPin(string pinCode) =>
        string.IsNullOrEmpty(pinCode) ? throw new ArgumentException("Empty pin code.", nameof(pinCode)) : new Credentials();

    IOrder IOperationService.GetOrderById(Guid orderId) => FindOrder(orderId);

    void IOperationService.AddErrorMessage(string message) => Locked(() => errorMessages.Add(message));

    string IOperationService.GetOrderExternalData(IOrder order, string key) =>
        Locked(() => FindOrder(order.Id).ExternalData.TryGetValue(key, out var value) ? value : null);

    void IOperationService.AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials) =>
        Locked(() => Editable(order, credentials).ExternalData[key] = value);

    void IOperationService.DeleteOrderExternalData(string key, IOrder order, ICredentials credentials) =>
        Locked(() => Editable(order, credentials).ExternalData.Remove(key));

    IProduct IOperationService.GetProductByNumber(string number) =>
        Locked(() => number != null && products.TryGetValue(number, out var product) ? product : null);

    void IOperationService.AddOrderProductItem(decimal amount, IProduct product, IOrder order, ICredentials credentials) =>
        Locked(() =>
        {
            var found = Editable(order, credentials);
            found.ItemList.Add(new OrderProductItem { Product = product, Amount = amount });
            found.ResultSum += amount * product.Price;
        });

    IDisposable IOperationService.AddButtonToOrderEditScreen(string caption,
        Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback) =>
        AddRemovable(editScreenButtons, (caption, orderId => callback((FindOrder(orderId), this, this))));

    IDisposable IOperationService.AddButtonToPluginsMenu(string caption, Action<IViewManager> callback) =>
        AddRemovable(pluginsMenuButtons, (caption, _ => callback(this)));

    /// <summary>
    /// No popup is shown here and showCancelButton is ignored: credentials come only when the
    /// permission code is in GrantedPermissions, unlike iikoFront, which asks a user at the
    /// terminal to confirm the permission.
    /// </summary>
    ICredentials IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showCancelButton) =>
        Locked(() => GrantedPermissions.Contains(permissionCode)) ? new Credentials() : null;

    string IViewManager.ShowKeyboard(string title, string initialText, int maxLength)
    {
        var answer = Locked(() => KeyboardAnswers.Count > 0 ? KeyboardAnswers.Dequeue() : null);
        return answer != null && maxLength > 0 && answer.Length > maxLength ? answer.Substring(0, maxLength) : answer;
    }

    object IServiceProvider.GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

    private void Locked(Action action) => Locked(() => { action(); return 0; });

    private T Locked<T>(Func<T> func)
    {
        lock (sync)
        {
            return func();
        }
    }

    private void Write(string level, string message)
    {
        var line = $"{level} {message}";
        Locked(() => logLines.Add(line));
        Console.WriteLine(line);
    }

    private Order FindOrder(Guid orderId) =>
        Locked(() => orders.TryGetValue(orderId, out var order) ? order : null)
        ?? throw new InvalidOperationException($"Order {orderId} not found.");

    private Order Editable(IOrder order, ICredentials credentials) =>
        credentials == null ? throw new ArgumentNullException(nameof(credentials)) : FindOrder(order.Id);

    private void Press(List<(string Caption, Action<Guid> Press)> buttons, string caption, Guid orderId) =>
        Locked(() => buttons.First(b => b.Caption == caption)).Press(orderId);

    private IDisposable AddRemovable<T>(List<T> list, T item)
    {
        Locked(() => list.Add(item));
        return new Removal(() => Locked(() => list.Remove(item)));
    }

    private sealed class Removal(Action remove) : IDisposable
    {
        public void Dispose() => Interlocked.Exchange(ref remove, null)?.Invoke();
    }

    private sealed class Order : IOrder
    {
        public readonly List<IOrderProductItem> ItemList = new();
        public readonly Dictionary<string, string> ExternalData = new();
        public Guid Id { get; set; }
        public int Number { get; set; }
        public DateTime? CloseTime { get; set; }
        public decimal ResultSum { get; set; }
        public IReadOnlyList<IOrderProductItem> Items => ItemList.ToArray();
    }

    private sealed class OrderProductItem : IOrderProductItem
    {
        public IProduct Product { get; set; }
        public decimal Amount { get; set; }
    }

    private sealed class Product : IProduct
    {
        public Guid Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    private sealed class Credentials : ICredentials
    {
    }

    private sealed class Place : ITerminal, IRestaurant
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public string DepartmentCode { get; set; }
    }
}
