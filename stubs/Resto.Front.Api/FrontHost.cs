// Stand-in for iikoFront itself (the host of Resto.Front.Api plug-ins): fills PluginContext with in-memory
// services (log, one terminal and restaurant, orders, menu, external data, buttons, view manager) that
// the example or a test drives. It reads and grants no licence.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// Хост-заглушка iikoFront: службы плагина в памяти.
    /// </summary>
    public sealed class FrontHost : ILog, IOperationService, INotificationService, IPluginIntegrationService,
        IViewManager, IServiceProvider
    {
        private readonly object sync = new object();
        private readonly List<string> logLines = new List<string>();
        private readonly List<string> errorMessages = new List<string>();
        private readonly Dictionary<Guid, Order> orders = new Dictionary<Guid, Order>();
        private readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        private readonly List<Action<IOrder>> orderChanged = new List<Action<IOrder>>();
        private readonly List<(string Caption, Action<Guid> Press)> editScreenButtons = new List<(string, Action<Guid>)>();
        private readonly List<(string Caption, Action Press)> pluginsMenuButtons = new List<(string, Action)>();
        private readonly Place terminal = new Place { Name = "Terminal 1" };
        private readonly Place restaurant = new Place { Name = "Restaurant", DepartmentCode = "1" };

        private FrontHost()
        {
        }

        /// <summary>
        /// Запустить хост и заполнить <see cref="PluginContext"/>.
        /// </summary>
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

        /// <summary>
        /// Ответы экранной клавиатуры по порядку (null или пустая очередь — отмена).
        /// </summary>
        public Queue<string> KeyboardAnswers { get; } = new Queue<string>();

        /// <summary>
        /// Коды прав, которые выдаёт окно запроса прав.
        /// </summary>
        public ISet<string> GrantedPermissions { get; } = new HashSet<string>();

        public IViewManager ViewManager => this;

        public IOrder CreateOrder(int number, decimal sum)
        {
            var order = new Order { Id = Guid.NewGuid(), Number = number, ResultSum = sum };
            Locked(() => orders[order.Id] = order);
            return order;
        }

        /// <summary>
        /// Закрыть заказ (время закрытия — сейчас) и сообщить подписчикам.
        /// </summary>
        public void CloseOrder(Guid orderId)
        {
            var order = FindOrder(orderId);
            Locked(() => order.CloseTime = order.CloseTime == null
                ? DateTime.Now
                : throw new InvalidOperationException($"Order {order.Number} is already closed."));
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

        public void PressOrderEditScreenButton(string caption, Guid orderId) =>
            Locked(() => editScreenButtons.First(b => b.Caption == caption)).Press(orderId);

        public void PressPluginsMenuButton(string caption) =>
            Locked(() => pluginsMenuButtons.First(b => b.Caption == caption)).Press();

        void ILog.Info(string message) => Write("INFO", message);
        void ILog.Warn(string message) => Write("WARN", message);
        void ILog.Error(string message) => Write("ERROR", message);
        void ILog.Error(string message, Exception exception) => Write("ERROR", $"{message} {exception}");

        IDisposable INotificationService.SubscribeOnOrderChanged(Action<IOrder> onOrderChanged) =>
            AddRemovable(orderChanged, onOrderChanged ?? throw new ArgumentNullException(nameof(onOrderChanged)));

        ITerminal IOperationService.GetHostTerminal() => terminal;
        IRestaurant IOperationService.GetHostRestaurant() => restaurant;

        ICredentials IOperationService.AuthenticateByPin(string pinCode) =>
            string.IsNullOrEmpty(pinCode) ? throw new ArgumentException("Empty pin code.", nameof(pinCode)) : new Credentials();

        IOrder IOperationService.GetOrderById(Guid orderId) => FindOrder(orderId);

        void IOperationService.AddErrorMessage(string message) => Locked(() => errorMessages.Add(message));

        string IOperationService.GetOrderExternalData(IOrder order, string key)
        {
            var found = FindOrder(order.Id);
            return Locked(() => found.ExternalData.TryGetValue(key, out var value) ? value : null);
        }

        void IOperationService.AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials)
        {
            var found = Editable(order, credentials, false);
            Locked(() => found.ExternalData[key] = value);
        }

        void IOperationService.DeleteOrderExternalData(string key, IOrder order, ICredentials credentials)
        {
            var found = Editable(order, credentials, false);
            Locked(() => found.ExternalData.Remove(key));
        }

        IProduct IOperationService.GetProductByNumber(string number) =>
            Locked(() => number != null && products.TryGetValue(number, out var product) ? product : null);

        void IOperationService.AddOrderProductItem(decimal amount, IProduct product, IOrder order, ICredentials credentials)
        {
            var found = Editable(order, credentials, true);
            Locked(() =>
            {
                found.ItemList.Add(new OrderProductItem { Product = product, Amount = amount });
                found.ResultSum += amount * product.Price;
            });
        }

        IDisposable IOperationService.AddButtonToOrderEditScreen(string caption,
            Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback) =>
            AddRemovable(editScreenButtons, (caption, (Action<Guid>)(orderId => callback((FindOrder(orderId), this, this)))));

        IDisposable IOperationService.AddButtonToPluginsMenu(string caption, Action<IViewManager> callback) =>
            AddRemovable(pluginsMenuButtons, (caption, (Action)(() => callback(this))));

        ICredentials IViewManager.ShowCheckPermissionPopup(string permissionCode, bool showCancelButton) =>
            Locked(() => GrantedPermissions.Contains(permissionCode)) ? new Credentials() : null;

        string IViewManager.ShowKeyboard(string title, string initialText, int maxLength)
        {
            var answer = Locked(() => KeyboardAnswers.Count > 0 ? KeyboardAnswers.Dequeue() : null);
            return answer != null && maxLength > 0 && answer.Length > maxLength ? answer.Substring(0, maxLength) : answer;
        }

        object IServiceProvider.GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        private void Locked(Action action)
        {
            lock (sync)
            {
                action();
            }
        }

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

        private Order Editable(IOrder order, ICredentials credentials, bool mustBeOpen)
        {
            if (order == null || credentials == null)
            {
                throw new ArgumentNullException(order == null ? nameof(order) : nameof(credentials));
            }
            var found = FindOrder(order.Id);
            return mustBeOpen && found.CloseTime != null
                ? throw new InvalidOperationException($"Order {found.Number} is closed.")
                : found;
        }

        private IDisposable AddRemovable<T>(List<T> list, T item)
        {
            Locked(() => list.Add(item));
            return new Removal(() => Locked(() => list.Remove(item)));
        }

        private sealed class Removal : IDisposable
        {
            private Action remove;

            public Removal(Action remove)
            {
                this.remove = remove;
            }

            public void Dispose() => Interlocked.Exchange(ref remove, null)?.Invoke();
        }

        private sealed class Order : IOrder
        {
            public readonly List<IOrderProductItem> ItemList = new List<IOrderProductItem>();
            public readonly Dictionary<string, string> ExternalData = new Dictionary<string, string>();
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
}
