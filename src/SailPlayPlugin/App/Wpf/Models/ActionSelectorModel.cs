namespace SailPlayPlugin.App.Wpf.Models
{
    using System;
    using System.Windows;
    using Base;
    using Extensions;
    using Extensions.Order.SailPlay;
    using App.Helpers;
    using Resources;
    using Resto.Front.Api;
    using Resto.Front.Api.UI;
    using Views;
    using PluginContext = SailPlayPlugin.PluginContext;

    /// <summary>
    /// Модель отображения окна выбора транзакции.
    /// </summary>
    public class ActionSelectorModel : BaseModel
    {
        #region Fields

        /// <summary>
        /// These fields are filled only by the four-argument constructor. After the parameterless
        /// one they keep their defaults.
        /// </summary>
        private readonly IOperationService _operationService;

        private Guid _orderId;

        private Action<Exception> _onError;

        #endregion

        #region Свойства

        /// <summary>
        /// Получить или задать объект <see cref="IViewManager"/>.
        /// </summary>
        public IViewManager ViewManager { get; private set; }

        /// <summary>
        /// Возвращает данные о заказе.
        /// </summary>
        public App.Models.CheckinData OrderCheckinData => PluginContext.Operations.GetOrderById(_orderId).GetCheckinData();

        /// <summary>
        /// Возвращает данные о заказе.
        /// </summary>
        public string OrderPromocode
            => PluginContext.Operations.GetOrderById(_orderId).GetPromocodeData();

        /// <summary>
        /// Возвращает идентификатор заказа, на котором производится работа в данный момент.
        /// </summary>
        public Guid OrderId => _orderId;

        #endregion

        #region Ctors

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ActionSelectorModel"/>
        /// </summary>
        public ActionSelectorModel()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ActionSelectorModel"/>
        /// </summary>
        /// <param name="orderId">Идентификатор заказа, на котором производится работа в данный момент.</param>
        /// <param name="viewManager">Экземпляр <see cref="IViewManager" />.</param>
        /// <param name="onError">Вызывается когда возникает ошибка.</param>
        /// <param name="operationService">Сервис операций.</param>
        public ActionSelectorModel(
            Guid orderId,
            IViewManager viewManager,
            Action<Exception> onError,
            IOperationService operationService)
        {
            ViewManager = viewManager;
            _operationService = operationService;
            _orderId = orderId;
            _onError = onError;
        }

        #endregion

        #region Methods

        #region Transaction Methods

        /// <summary>
        /// Показать выбор регистрации гостя.
        /// </summary>
        public void GoToRegistrationPopUp()
        {
            RunLoadingOperation(
                () =>
                {
                    // ShowView gets a factory, and the next window is built from the same order,
                    // view manager, error callback and operation service.
                    PluginContext.ViewSession.ShowView(
                        () => GuestRegistrationView.Generator(_orderId, ViewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Показать окно создания карты гостя.
        /// </summary>
        public void GoToNewCardPopUp()
        {
            RunLoadingOperation(
                () =>
                {
                    PluginContext.ViewSession.ShowView(
                        () => NewCardView.Generator(_orderId, ViewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Показать окно чекина гостя.
        /// </summary>
        public void GoToCheckInPopUp()
        {
            RunLoadingOperation(
                () =>
                {
                    PluginContext.ViewSession.ShowView(
                        () => GuestCheckinView.Generator(_orderId, ViewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Показать окно применения промокода.
        /// </summary>
        public void GoToPromocodePopUp()
        {
            RunLoadingOperation(
                () =>
                {
                    // Any active checkin is stopped, and promocode and checkin data are removed
                    // from the order, before the promocode window opens.
                    ClearOrderData();

                    PluginContext.ViewSession.ShowView(
                        () => OrderPromocodeView.Generator(_orderId, ViewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Показать окно применения бонусной карты МТС.
        /// </summary>
        public void GoToMtsBonusPopUp()
        {
            RunLoadingOperation(
                () =>
                {
                    PluginContext.ViewSession.ShowView(
                        () => OrderMtsBonusView.Generator(_orderId, ViewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Обработать просканированное уникальное значение.
        /// </summary>
        /// <param name="value">Просканированное значение.</param>
        public void OnBarcodeScanned(string value)
        {
            // The scanned value is handled on a pool thread against the order as read at that
            // moment.
            RunLoadingOperation(
                () => { BarcodeScannedHelper.OnBarcodeScanned(value, PluginContext.Operations.GetOrderById(_orderId), _operationService, ViewManager); });
        }

        /// <summary>
        /// Назад.
        /// </summary>
        public void ToOrder()
        {
            RunLoadingOperation(
                () =>
                {
                    // Leaving to the order also stops the checkin and clears the attached
                    // promocode and checkin data.
                    ClearOrderData();

                    // The window must be closed on its Dispatcher, because this body runs on a
                    // pool thread.
                    ViewModel.Window.Dispatcher.Invoke(() => ViewModel.Window.Close());
                });
        }

        /// <summary>
        /// Очистка данных заказа.
        /// </summary>
        private void ClearOrderData()
        {
            #region Checkin Data

            // OrderCheckinData reloads the order on each read, so the check and the phone lookup
            // below each fetch it.
            if (OrderCheckinData != null)
            {
                PluginContext.UserClient.CheckinStop(OrderCheckinData?.UserPhone);
            }

            // Promocode data is cleared first, then checkin data, in one chain starting from the
            // freshly loaded order.
            PluginContext.Operations.GetOrderById(_orderId)
                .ClearPromocodeData(_operationService)
                .ClearCheckinData(_operationService);

            #endregion
        }

        #endregion

        /// <summary>
        /// Закрыть окно.
        /// </summary>
        public void Close() => ViewModel.Window.Dispatcher.Invoke(() => ViewModel.Window.Close());

        /// <summary>
        /// Освобождает ресурсы используемые классом.
        /// </summary>
        /// <param name="disposing">Указывает на вызов листенера из метода Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // These references are dropped when the window closes. Work still running
                // afterwards sees null for both.
                ViewManager = null;
                _onError = null;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
