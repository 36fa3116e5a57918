using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.ViewModels;
using SailPlayPlugin.App.Wpf.Views;
using Serilog;

namespace SailPlayPlugin.App.Wpf.Models
{
    /// <summary>
    /// Модель отображения окна с данными гостя заказа.
    /// </summary>
    public class OrderGuestInfoModel : BaseModel
    {
        /// <summary>
        /// Вкладки окна.
        /// </summary>
        private enum Tab { GuestInfo, OrdersHistory, PointsHistory, Privilege }

        /// <summary>
        /// Количество строк истории на одной странице.
        /// </summary>
        private const int PageSize = 5;

        /// <summary>
        /// Fixed for the model's lifetime; every order operation looks the order up again by this
        /// id.
        /// </summary>
        private readonly Guid _orderId;
        private readonly IViewManager _viewManager;
        private readonly Action<Exception> _onError;
        private readonly IOperationService _operationService;
        /// <summary>
        /// The guest data tab is shown first.
        /// </summary>
        private Tab _selectedTab = Tab.GuestInfo;
        /// <summary>
        /// Empty lists let the paging properties work before loading finishes or when it fails.
        /// </summary>
        private List<OrderHistory> _ordersHistory = new List<OrderHistory>();
        private List<PointsHistory> _pointsHistory = new List<PointsHistory>();
        private string _phone;
        private string _name;
        private string _tags;
        private string _promocode = string.Empty;
        private int _points;
        private int _balance;
        private bool _isPointsActivated;
        private bool _isPromocodeActivated;
        private PromocodeHelper.PromocodeStatus _promocodeStatus;
        private string _promocodeTitle;
        private ObservableCollection<Product> _favoriteProducts;
        private ObservableCollection<Product> _bonusProducts;
        private ObservableCollection<Product> _recommendationProducts;
        private ObservableCollection<MarketingAction> _personalActions;

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        public Guid OrderId => _orderId;

        /// <summary>
        /// Номер телефона гостя.
        /// </summary>
        public string Phone { get => _phone; set { _phone = value; OnPropertyChanged(nameof(Phone)); } }

        /// <summary>
        /// Имя и фамилия гостя.
        /// </summary>
        public string Name { get => _name; set { _name = value; OnPropertyChanged(nameof(Name)); } }

        /// <summary>
        /// Теги гостя.
        /// </summary>
        public string Tags { get => _tags; set { _tags = value; OnPropertyChanged(nameof(Tags)); } }

        /// <summary>
        /// Промокод заказа.
        /// </summary>
        public string Promocode { get => _promocode; set { _promocode = value ?? string.Empty; OnPropertyChanged(nameof(Promocode)); } }

        /// <summary>
        /// Количество баллов к списанию.
        /// </summary>
        public int Points { get => _points; set { _points = value; OnPropertyChanged(nameof(Points)); } }

        /// <summary>
        /// Баланс баллов гостя.
        /// </summary>
        public int Balance { get => _balance; set { _balance = value; OnPropertyChanged(nameof(Balance)); } }

        /// <summary>
        /// Признак применения баллов к заказу.
        /// </summary>
        public bool IsPointsActivated
        {
            get => _isPointsActivated;
            set { _isPointsActivated = value; OnPropertyChanged(nameof(IsPointsActivated)); }
        }

        /// <summary>
        /// Признак применения промокода к заказу.
        /// </summary>
        public bool IsPromocodeActivated
        {
            get => _isPromocodeActivated;
            set { _isPromocodeActivated = value; OnPropertyChanged(nameof(IsPromocodeActivated)); }
        }

        /// <summary>
        /// Состояние промокода.
        /// </summary>
        public PromocodeHelper.PromocodeStatus PromocodeStatus
        {
            get => _promocodeStatus;
            set { _promocodeStatus = value; OnPropertyChanged(nameof(PromocodeStatus)); }
        }

        /// <summary>
        /// Заголовок поля промокода.
        /// </summary>
        public string PromocodeTitle
        {
            get => _promocodeTitle;
            set { _promocodeTitle = value; OnPropertyChanged(nameof(PromocodeTitle)); }
        }

        /// <summary>
        /// Видимость списания баллов (берется из настроек плагина).
        /// </summary>
        public Visibility EnabledBonusWriteOff
        {
            // A missing config or an unset flag hides points write-off. The setter ignores the
            // value and only asks the view to read it again.
            get => PluginContext.Config?.EnabledBonusWriteOff == true ? Visibility.Visible : Visibility.Collapsed;
            set => OnPropertyChanged(nameof(EnabledBonusWriteOff));
        }

        /// <summary>
        /// Видимость вкладки данных гостя.
        /// </summary>
        public Visibility GuestInfoVisibility
        {
            get => TabVisibility(Tab.GuestInfo);
            // Setting Collapsed is ignored; setting Visible selects this tab.
            set => SelectTab(Tab.GuestInfo, value == Visibility.Visible);
        }

        /// <summary>
        /// Видимость вкладки истории заказов.
        /// </summary>
        public Visibility OrdersHistoryVisibility
        {
            get => TabVisibility(Tab.OrdersHistory);
            set => SelectTab(Tab.OrdersHistory, value == Visibility.Visible);
        }

        /// <summary>
        /// Видимость вкладки истории баллов.
        /// </summary>
        public Visibility PointsHistoryVisibility
        {
            get => TabVisibility(Tab.PointsHistory);
            set => SelectTab(Tab.PointsHistory, value == Visibility.Visible);
        }

        /// <summary>
        /// Видимость вкладки привилегий.
        /// </summary>
        public Visibility PrivilegeVisibility
        {
            get => TabVisibility(Tab.Privilege);
            set => SelectTab(Tab.Privilege, value == Visibility.Visible);
        }

        /// <summary>
        /// Любимые продукты гостя.
        /// </summary>
        public ObservableCollection<Product> FavoriteProductCollection
        {
            get => _favoriteProducts;
            // OnCollectionChanged also notifies the matching Is…Empty property.
            set { _favoriteProducts = value; OnCollectionChanged(nameof(FavoriteProductCollection)); }
        }

        /// <summary>
        /// Бонусные продукты гостя.
        /// </summary>
        public ObservableCollection<Product> BonusProductCollection
        {
            get => _bonusProducts;
            set { _bonusProducts = value; OnCollectionChanged(nameof(BonusProductCollection)); }
        }

        /// <summary>
        /// Рекомендованные гостю продукты.
        /// </summary>
        public ObservableCollection<Product> RecommendationProductCollection
        {
            get => _recommendationProducts;
            set { _recommendationProducts = value; OnCollectionChanged(nameof(RecommendationProductCollection)); }
        }

        /// <summary>
        /// Персональные акции гостя.
        /// </summary>
        public ObservableCollection<MarketingAction> PersonalActionCollection
        {
            get => _personalActions;
            set { _personalActions = value; OnCollectionChanged(nameof(PersonalActionCollection)); }
        }

        /// <summary>
        /// Привилегии гостя.
        /// </summary>
        public ObservableCollection<PrivilegeItem> PrivilegeItemCollection { get; private set; }

        /// <summary>
        /// Подписки гостя.
        /// </summary>
        public ObservableCollection<SubscriptionItem> SubscriptionItemCollection { get; private set; }

        /// <summary>
        /// Текущая страница истории заказов.
        /// </summary>
        public ObservableCollection<OrderHistory> OrdersHistoryView { get; private set; } = new ObservableCollection<OrderHistory>();

        /// <summary>
        /// Текущая страница истории баллов.
        /// </summary>
        public ObservableCollection<PointsHistory> PointsHistoryView { get; private set; } = new ObservableCollection<PointsHistory>();

        /// <summary>
        /// Номер текущей страницы истории заказов (с нуля).
        /// </summary>
        public int OrdersHistoryIndexView { get; private set; }

        /// <summary>
        /// Номер текущей страницы истории баллов (с нуля).
        /// </summary>
        public int PointsHistoryIndexView { get; private set; }

        /// <summary>
        /// Есть ли следующая страница истории заказов.
        /// </summary>
        public bool IsLastOrdersHistoryView => (OrdersHistoryIndexView + 1) * PageSize < _ordersHistory.Count;

        /// <summary>
        /// Есть ли предыдущая страница истории заказов.
        /// </summary>
        public bool IsFirstOrdersHistoryView => OrdersHistoryIndexView > 0;

        /// <summary>
        /// Есть ли следующая страница истории баллов.
        /// </summary>
        public bool IsLastPointsHistoryView => (PointsHistoryIndexView + 1) * PageSize < _pointsHistory.Count;

        /// <summary>
        /// Есть ли предыдущая страница истории баллов.
        /// </summary>
        public bool IsFirstPointsHistoryView => PointsHistoryIndexView > 0;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="OrderGuestInfoModel"/>
        /// </summary>
        public OrderGuestInfoModel()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="OrderGuestInfoModel"/>
        /// </summary>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <param name="viewManager">Экземпляр <see cref="IViewManager"/>.</param>
        /// <param name="onError">Вызывается, когда возникает ошибка.</param>
        /// <param name="operationService">Сервис операций.</param>
        public OrderGuestInfoModel(Guid orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            _orderId = orderId;
            _viewManager = viewManager;
            _onError = onError;
            _operationService = operationService;
            // Sets the promocode title before loading, so the field has a title even if loading
            // fails.
            SetPromocodeStatus(PromocodeHelper.PromocodeStatus.Default);

            // Loading runs inside the loading operation, not in the constructor body.
            RunLoadingOperation(LoadGuestInfo);
        }

        /// <summary>
        /// Загрузить данные гостя заказа из SailPlay.
        /// </summary>
        private void LoadGuestInfo()
        {
            SetLoadingMessage(CultureHelper.GetCultureString("string_getting_information_about_guest"));

            var order = PluginContext.Operations.GetOrderById(_orderId);
            var checkinData = order.GetCheckinData();
            // Without checkin data the window stays open with empty fields after the message.
            if (checkinData == null)
            {
                PluginContext.Operations.AddErrorMessage(CultureHelper.GetCultureString("string_order_has_no_guest"));
                return;
            }

            // The phone is preferred; the card id is used only when the checkin has no phone.
            var byPhone = !string.IsNullOrWhiteSpace(checkinData.UserPhone);
            var user = PluginContext.UserClient.GetUserInfo(byPhone
                ? new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, checkinData.UserPhone)
                : new KeyValuePair<UserIdParam, object>(UserIdParam.CardId, checkinData.OriginId))?.Data;
            if (user?.Status != ResultStatus.Ok)
            {
                PluginContext.Operations.AddErrorMessage(byPhone
                    ? string.Format(CultureHelper.GetCultureString("string_failed_get_user_phone_number_info"), checkinData.UserPhone)
                    : string.Format(CultureHelper.GetCultureString("string_failed_get_user_card_number_info"), checkinData.OriginId));
                return;
            }

            // Falls back to the checkin phone when the server returns none.
            Phone = string.IsNullOrWhiteSpace(user.Phone) ? checkinData.UserPhone : user.Phone;
            // Blank parts are skipped, so a guest with only a first name gets no trailing space.
            Name = string.Join(" ", new[] { user.FirstName, user.LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));
            Tags = string.Join(", ", user.Tags ?? new List<string>());
            Balance = user.PointsBalance;
            // Points already stored in the order count as applied if they are positive.
            Points = order.GetPointsData();
            IsPointsActivated = Points > 0;
            // A promocode already in the order is shown as applied without being checked again.
            Promocode = order.GetPromocodeData();
            if (!string.IsNullOrWhiteSpace(Promocode))
            {
                SetPromocodeStatus(PromocodeHelper.PromocodeStatus.Applied);
                IsPromocodeActivated = true;
            }

            FavoriteProductCollection = ToCollection(user.FavoriteProducts, ToProduct);
            BonusProductCollection = ToCollection(user.BonusProducts, ToProduct);
            RecommendationProductCollection = ToCollection(user.RecommendedProducts, ToProduct);
            PersonalActionCollection = ToCollection(user.PersonalActions,
                x => new MarketingAction { Name = x.Name, Description = x.Description });
            PrivilegeItemCollection = ToCollection(user.Privileges,
                x => new PrivilegeItem { Name = x.Name, Description = x.Description });
            SubscriptionItemCollection = ToCollection(user.Subscriptions,
                x => new SubscriptionItem { Name = x.Name, IsSubscribed = x.IsSubscribed });
            // These two have private setters without notification, so the change is raised here.
            OnPropertyChanged(nameof(PrivilegeItemCollection));
            OnPropertyChanged(nameof(SubscriptionItemCollection));

            // Newest first. Index counts from 1 after sorting, so it is the position across all
            // pages. A null list gives an empty history.
            _ordersHistory = (user.Purchases ?? new List<SailPlayPurchase>()).OrderByDescending(x => x.Date)
                .Select((x, i) => new OrderHistory
                {
                    Index = i + 1, Date = x.Date, OrderNumber = x.OrderNumber, Price = x.Price,
                    PointsSpent = x.PointsSpent, PointsEarned = x.PointsEarned
                }).ToList();
            _pointsHistory = (user.PointsHistory ?? new List<SailPlayPointsOperation>()).OrderByDescending(x => x.Date)
                .Select((x, i) => new PointsHistory { Index = i + 1, Date = x.Date, Points = x.Points, Description = x.Description })
                .ToList();
            // Both histories start again from the first page after every load.
            ShowOrdersHistoryPage(0);
            ShowPointsHistoryPage(0);
        }

        /// <summary>
        /// Преобразовать продукт SailPlay в продукт плагина.
        /// </summary>
        private static Product ToProduct(SailPlayProduct product)
            => new Product { Number = product.Sku, Name = product.Name, Price = product.Price };

        /// <summary>
        /// Преобразовать список SailPlay в коллекцию для отображения.
        /// </summary>
        private static ObservableCollection<T> ToCollection<TSource, T>(IEnumerable<TSource> source, Func<TSource, T> selector)
            => new ObservableCollection<T>((source ?? Enumerable.Empty<TSource>()).Select(selector));

        /// <summary>
        /// Оповестить об изменении коллекции и признака её пустоты (Is…Empty модели представления).
        /// </summary>
        private void OnCollectionChanged(string name)
        {
            OnPropertyChanged(name);
            // The view model must have a property named Is<name>Empty, e.g.
            // IsFavoriteProductCollectionEmpty; renaming a collection property means renaming that
            // one too.
            OnPropertyChanged($"Is{name}Empty");
        }

        /// <summary>
        /// Видимость вкладки.
        /// </summary>
        private Visibility TabVisibility(Tab tab) => _selectedTab == tab ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Выбрать вкладку (скрыть вкладку нельзя, можно только выбрать другую).
        /// </summary>
        private void SelectTab(Tab tab, bool select = true)
        {
            // A tab cannot be hidden directly, and selecting the current tab raises nothing.
            if (!select || _selectedTab == tab)
            {
                return;
            }

            // All four visibilities are raised because both the old and the new tab change.
            _selectedTab = tab;
            OnPropertyChanged(nameof(GuestInfoVisibility));
            OnPropertyChanged(nameof(OrdersHistoryVisibility));
            OnPropertyChanged(nameof(PointsHistoryVisibility));
            OnPropertyChanged(nameof(PrivilegeVisibility));
        }

        /// <summary>
        /// Показать данные гостя.
        /// </summary>
        public void GuestInfoSelect() => SelectTab(Tab.GuestInfo);

        /// <summary>
        /// Показать историю заказов.
        /// </summary>
        public void OrdersHistorySelect() => SelectTab(Tab.OrdersHistory);

        /// <summary>
        /// Показать историю баллов.
        /// </summary>
        public void PointsHistorySelect() => SelectTab(Tab.PointsHistory);

        /// <summary>
        /// Показать привилегии.
        /// </summary>
        public void PrivilegeSelect() => SelectTab(Tab.Privilege);

        /// <summary>
        /// Показать страницу истории заказов и оповестить кнопки листания модели представления.
        /// </summary>
        private void ShowOrdersHistoryPage(int index)
        {
            // Up and Down pass the same index when there is no page beyond, which redraws the
            // current page.
            OrdersHistoryIndexView = index;
            // Page index times PageSize items are skipped. With 12 entries, index 2 skips 10 and
            // shows the last 2.
            OrdersHistoryView = new ObservableCollection<OrderHistory>(_ordersHistory.Skip(index * PageSize).Take(PageSize));
            OnPropertyChanged(nameof(OrdersHistoryIndexView));
            OnPropertyChanged(nameof(OrdersHistoryView));
            // Raised under the view model's command names so it re-evaluates whether the paging
            // buttons are enabled.
            OnPropertyChanged(nameof(OrderGuestInfoViewModel.UpOrdersHistoryIndexViewCommand));
            OnPropertyChanged(nameof(OrderGuestInfoViewModel.DownOrdersHistoryIndexViewCommand));
        }

        /// <summary>
        /// Показать страницу истории баллов и оповестить кнопки листания модели представления.
        /// </summary>
        private void ShowPointsHistoryPage(int index)
        {
            PointsHistoryIndexView = index;
            PointsHistoryView = new ObservableCollection<PointsHistory>(_pointsHistory.Skip(index * PageSize).Take(PageSize));
            OnPropertyChanged(nameof(PointsHistoryIndexView));
            OnPropertyChanged(nameof(PointsHistoryView));
            // Raised under the view model's command names so it re-evaluates whether the paging
            // buttons are enabled.
            OnPropertyChanged(nameof(OrderGuestInfoViewModel.UpPointsHistoryIndexViewCommand));
            OnPropertyChanged(nameof(OrderGuestInfoViewModel.DownPointsHistoryIndexViewCommand));
        }

        /// <summary>
        /// Следующая страница истории заказов (если есть).
        /// </summary>
        public void UpOrdersHistoryIndexView() => ShowOrdersHistoryPage(OrdersHistoryIndexView + (IsLastOrdersHistoryView ? 1 : 0));

        /// <summary>
        /// Предыдущая страница истории заказов (если есть).
        /// </summary>
        public void DownOrdersHistoryIndexView() => ShowOrdersHistoryPage(OrdersHistoryIndexView - (IsFirstOrdersHistoryView ? 1 : 0));

        /// <summary>
        /// Следующая страница истории баллов (если есть).
        /// </summary>
        public void UpPointsHistoryIndexView() => ShowPointsHistoryPage(PointsHistoryIndexView + (IsLastPointsHistoryView ? 1 : 0));

        /// <summary>
        /// Предыдущая страница истории баллов (если есть).
        /// </summary>
        public void DownPointsHistoryIndexView() => ShowPointsHistoryPage(PointsHistoryIndexView - (IsFirstPointsHistoryView ? 1 : 0));

        /// <summary>
        /// Ввод количества баллов к списанию.
        /// </summary>
        public void ShowPointsKeyboard()
        {
            try
            {
                // At most 6 characters, so the parsed value always fits in an int.
                var text = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_points_title"), Points.ToString(), 6);
                // Non-digits are dropped, so "1 50" becomes 150 and an empty result becomes 0. A
                // null result throws inside the try, which is logged, and Points stays unchanged.
                Points = int.TryParse(new string(text.Where(char.IsDigit).ToArray()), out var points) ? points : 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Применить баллы к заказу: не больше баланса, при необходимости — после проверки кода из смс.
        /// </summary>
        public void PointsActivate()
        {
            try
            {
                // Zero or fewer points does nothing and shows no message.
                if (Points <= 0)
                {
                    return;
                }

                // Compared with the balance loaded when the window opened.
                if (Points > Balance)
                {
                    PluginContext.Operations.AddErrorMessage(
                        string.Format(CultureHelper.GetCultureString("string_points_exceed_balance"), Balance));
                    return;
                }

                // The SMS check applies only when the order's checkin requires it; points are then
                // stored only after the code is confirmed.
                if (PluginContext.Operations.GetOrderById(_orderId).GetCheckinData()?.IsSmsVerificationRequired == true)
                {
                    // ShowSmsKeyboard blocks on a dialog, so the callback runs before
                    // PointsActivate returns.
                    ShowSmsKeyboard(ok => { if (ok) StorePoints(); });
                }
                else
                {
                    StorePoints();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An attempt to apply points to order {OrderId} failed: {ErrorMessage}", _orderId, ex.Message);
            }
        }

        /// <summary>
        /// Показать окно ввода кода из смс.
        /// </summary>
        /// <param name="onValueChange">Вызывается с результатом проверки кода.</param>
        private void ShowSmsKeyboard(Action<bool> onValueChange)
            => ViewModel.Window.Dispatcher.Invoke(() => SmsKeyboardView.Generator(Phone, _viewManager, onValueChange).ShowDialog());

        /// <summary>
        /// Сохранить баллы к списанию в заказе (не удалось — сообщение об ошибке).
        /// </summary>
        private void StorePoints()
        {
            // A null result from the order means the points were not stored; IsPointsActivated
            // keeps its previous value.
            if (PluginContext.Operations.GetOrderById(_orderId).SetPointsData(Points, _operationService) == null)
            {
                PluginContext.Operations.AddErrorMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));
                return;
            }

            IsPointsActivated = true;
        }

        /// <summary>
        /// Отменить списание баллов.
        /// </summary>
        public void ClearPoints()
        {
            try
            {
                // The fields are reset only after the order has been cleared; if that throws, they
                // stay as they were.
                PluginContext.Operations.GetOrderById(_orderId).ClearPointsData(_operationService);
                Points = 0;
                IsPointsActivated = false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Ввод промокода.
        /// </summary>
        public void ShowPromocodeKeyboard()
        {
            try
            {
                // The promocode is limited to 12 characters. Only typing does not apply it.
                Promocode = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_promo_code"), Promocode, 12);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Обработать просканированный промокод.
        /// </summary>
        /// <param name="value">Просканированное значение.</param>
        public void OnBarcodeScanned(string value)
        {
            RunLoadingOperation(
                () =>
                {
                    // The scanned value replaces any typed one and is checked and applied inside
                    // the loading operation.
                    Promocode = value;
                    PromocodeActivate();
                });
        }

        /// <summary>
        /// Проверить промокод в SailPlay и применить его к заказу.
        /// </summary>
        public void PromocodeActivate()
        {
            try
            {
                // The status and title are always updated from the check. Only an Applied status
                // writes the promocode to the order.
                SetPromocodeStatus(PromocodeHelper.CheckPromocode(Promocode));
                if (PromocodeStatus == PromocodeHelper.PromocodeStatus.Applied)
                {
                    if (PluginContext.Operations.GetOrderById(_orderId).SetPromocodeData(Promocode, _operationService) == null)
                    {
                        // If the order rejects it, the status goes back to Default so the field
                        // does not show it as applied.
                        SetPromocodeStatus(PromocodeHelper.PromocodeStatus.Default);
                        PluginContext.Operations.AddErrorMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));
                        return;
                    }

                    IsPromocodeActivated = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An attempt to apply the promocode failed with an error: {ErrorMessage}", ex.Message);
            }
        }

        /// <summary>
        /// Удалить промокод из заказа.
        /// </summary>
        public void RemovePromocode()
        {
            try
            {
                // The fields are reset only after the order has been cleared; if that throws, they
                // stay as they were.
                PluginContext.Operations.GetOrderById(_orderId).ClearPromocodeData(_operationService);
                Promocode = string.Empty;
                SetPromocodeStatus(PromocodeHelper.PromocodeStatus.Default);
                IsPromocodeActivated = false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Задать состояние и заголовок промокода.
        /// </summary>
        private void SetPromocodeStatus(PromocodeHelper.PromocodeStatus status)
        {
            // Keeps the title in step with every status change.
            PromocodeStatus = status;
            PromocodeTitle = PromocodeHelper.GetPromocodeTitle(status);
        }

        /// <summary>
        /// Добавить продукт в заказ.
        /// </summary>
        /// <param name="number">Номер (артикул) продукта.</param>
        public void AddProduct(string number)
        {
            try
            {
                var product = PluginContext.Operations.GetProductByNumber(number);
                if (product == null)
                {
                    PluginContext.Operations.AddErrorMessage(
                        string.Format(CultureHelper.GetCultureString("string_product_not_found"), number));
                    return;
                }

                // Adds exactly one item to the order using the plugin credentials.
                _operationService.AddOrderProductItem(1, product, PluginContext.Operations.GetOrderById(_orderId),
                    PluginContext.Credentials);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An attempt to add product {ProductNumber} to order {OrderId} failed: {ErrorMessage}",
                    number, _orderId, ex.Message);
            }
        }

        /// <summary>
        /// Можно ли добавить продукт в заказ (есть ли он в меню).
        /// </summary>
        /// <param name="number">Номер (артикул) продукта.</param>
        public bool CanAddProduct(string number)
        {
            try
            {
                // A blank number gives false without a menu lookup. A lookup error also gives
                // false.
                return !string.IsNullOrWhiteSpace(number) && PluginContext.Operations.GetProductByNumber(number) != null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Открыть окно выбора транзакции.
        /// </summary>
        public void GoToBack()
            => PluginContext.ViewSession.ShowView(
                () => ActionSelectorView.Generator(_orderId, _viewManager, _onError, _operationService));

        /// <summary>
        /// Вернуться к заказу.
        /// </summary>
        public void ToOrder() => ViewModel.Window.Dispatcher.Invoke(() => ViewModel.Window.Close());
    }
}
