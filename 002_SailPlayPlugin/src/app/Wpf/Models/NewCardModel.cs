using System;
using System.Collections.Generic;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Params;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Validators;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Views;
using Serilog;

namespace SailPlayPlugin.App.Wpf.Models
{
    /// <summary>
    /// Модель отображения окна привязки новой карты к гостю.
    /// </summary>
    internal class NewCardModel : BaseModel
    {
        /// <summary>
        /// Идентификатор заказа (нет, если окно открыто не из заказа).
        /// </summary>
        public Guid? _orderId;

        private readonly IViewManager _viewManager;
        private readonly Action<Exception> _onError;
        private readonly IOperationService _operationService;
        private readonly SailPlaySmsHelper _smsHelper;

        private string _phone = string.Empty;
        private string _code = string.Empty;
        private string _cardNumber = string.Empty;
        private int _numberSecondsBeforeSending;
        private string _resendButtonText;

        /// <summary>
        /// Дефолтный текст кнопки отправки смс.
        /// </summary>
        private static string SendSmsButtonDefaultText => CultureHelper.GetCultureString("string_send_sms_code");

        /// <summary>
        /// Возвращает или задает номер телефона.
        /// </summary>
        public string Phone
        {
            get => _phone;
            set
            {
                var phone = (value ?? string.Empty).Replace("+", "");

                if (!string.IsNullOrWhiteSpace(phone) && phone[0] == '8')
                {
                    phone = phone.Remove(0, 1).Insert(0, "7");
                }

                if (phone.Length > 11 && phone[0] == '7' && phone[1] == '9')
                {
                    phone = phone.Substring(0, 11);
                }

                _phone = phone;
                OnPropertyChanged(nameof(Phone));
            }
        }

        /// <summary>
        /// Возвращает или задает код из смс.
        /// </summary>
        public string Code
        {
            get => _code;
            set { _code = value ?? string.Empty; OnPropertyChanged(nameof(Code)); }
        }

        /// <summary>
        /// Возвращает или задает номер карты.
        /// </summary>
        public string CardNumber
        {
            get => _cardNumber;
            set { _cardNumber = value ?? string.Empty; OnPropertyChanged(nameof(CardNumber)); }
        }

        /// <summary>
        /// Количество секунд до повторной отправки.
        /// </summary>
        public int NumberSecondsBeforeSending
        {
            get => _numberSecondsBeforeSending;
            set
            {
                _numberSecondsBeforeSending = value;

                if (_numberSecondsBeforeSending > 0)
                {
                    ResendButtonText = string.Format(CultureHelper.GetCultureString("string_seconds"), _numberSecondsBeforeSending);
                }
                else
                {
                    ResendButtonText = SendSmsButtonDefaultText;
                }

                OnPropertyChanged(nameof(NumberSecondsBeforeSending));
            }
        }

        /// <summary>
        /// Текст кнопки отправки смс.
        /// </summary>
        public string ResendButtonText
        {
            get => _resendButtonText;
            set { _resendButtonText = value; OnPropertyChanged(nameof(ResendButtonText)); }
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="NewCardModel"/>
        /// </summary>
        public NewCardModel()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="NewCardModel"/>
        /// </summary>
        /// <param name="orderId">Идентификатор заказа (нет, если окно открыто не из заказа).</param>
        /// <param name="viewManager">Экземпляр <see cref="IViewManager"/>.</param>
        /// <param name="onError">Вызывается, когда возникает ошибка.</param>
        /// <param name="operationService">Сервис операций.</param>
        public NewCardModel(Guid? orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            _orderId = orderId;
            _viewManager = viewManager;
            _onError = onError;
            _operationService = operationService;
            NumberSecondsBeforeSending = 0;
            _smsHelper = new SailPlaySmsHelper(secondsLeft => NumberSecondsBeforeSending = secondsLeft);
        }

        /// <summary>
        /// Отправить код смс.
        /// </summary>
        public void SendSmsCode()
        {
            try
            {
                _smsHelper?.SendAndGetSmsCode(Phone);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Можно ли привязать карту: верный номер телефона, код из смс и номер карты.
        /// </summary>
        public bool CanNewCardRegistration()
        {
            try
            {
                return new PhoneValidator().Validate(Phone).IsValid &&
                       new CardNumberValidator().Validate(CardNumber).IsValid &&
                       (_smsHelper?.SmsCodeCheck(Code) ?? false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Привязать новую карту к гостю SailPlay.
        /// </summary>
        public void NewCardRegistration()
        {
            RunLoadingOperation(
                () =>
                {
                    SetLoadingMessage(CultureHelper.GetCultureString("string_request_information_about_guest"));

                    var userId = new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, Phone);
                    if (PluginContext.UserClient.GetUserInfo(userId)?.Data?.Status != ResultStatus.Ok)
                    {
                        PluginContext.Operations.AddErrorMessage(
                            string.Format(CultureHelper.GetCultureString("string_failed_get_user_phone_number_info"), Phone));
                        return;
                    }

                    SetLoadingMessage(CultureHelper.GetCultureString("string_binding_card"));

                    var user = PluginContext.UserClient.UpdateUser(userId,
                        new Dictionary<UpdateUserParam, object> { { UpdateUserParam.OriginUserId, CardNumber } })?.Data;
                    if (user?.Status != ResultStatus.Ok)
                    {
                        PluginContext.Operations.AddErrorMessage(
                            string.Format(CultureHelper.GetCultureString("string_failed_to_bind_card"), CardNumber, user?.Message));
                        return;
                    }

                    if (!_orderId.HasValue)
                    {
                        PluginContext.ViewSession.Close();
                        return;
                    }

                    PluginContext.Operations.GetOrderById(_orderId.Value)
                        .SetCheckinData(CheckinData.Parse(user, false), _operationService);
                    ShowOrderGuestInfo();
                });
        }

        /// <summary>
        /// Открыть окно с данными гостя заказа.
        /// </summary>
        private void ShowOrderGuestInfo()
            => PluginContext.ViewSession.ShowView(
                () => OrderGuestInfoView.Generator(_orderId.Value, _viewManager, _onError, _operationService));

        /// <summary>
        /// Ввод номера телефона.
        /// </summary>
        public void ShowPhoneKeyboard()
        {
            try
            {
                Phone = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_phone_number_title"), Phone, 12);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Ввод кода из смс.
        /// </summary>
        public void ShowSmsCodeKeyboard()
        {
            try
            {
                Code = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_code_from_sms"), Code, 4);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Ввод номера карты.
        /// </summary>
        public void ShowCardNumberKeyboard()
        {
            try
            {
                CardNumber = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_card_number_title"), CardNumber, 10);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Очистка всех полей ввода.
        /// </summary>
        public void ClearingInput()
        {
            Phone = string.Empty;
            Code = string.Empty;
            CardNumber = string.Empty;
        }

        /// <summary>
        /// Открыть окно выбора транзакции (только из заказа).
        /// </summary>
        public void GoToBack()
        {
            if (_orderId.HasValue)
            {
                PluginContext.ViewSession.ShowView(
                    () => ActionSelectorView.Generator(_orderId.Value, _viewManager, _onError, _operationService));
            }
        }

        /// <summary>
        /// Закрыть окно.
        /// </summary>
        public void ClosePopUp()
        {
            try
            {
                _onError?.Invoke(new OperationCanceledException());
            }
            finally
            {
                PluginContext.ViewSession.Close();
            }
        }

        /// <summary>
        /// Освобождает ресурсы используемые классом.
        /// </summary>
        /// <param name="disposing">Указывает на вызов из метода Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _smsHelper?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
