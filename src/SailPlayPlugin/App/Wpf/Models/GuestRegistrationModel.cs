using System;
using Awesome.Iiko.SailPlayClients.Enums;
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
    /// Модель отображения окна регистрации гостя.
    /// </summary>
    internal class GuestRegistrationModel : BaseModel
    {
        /// <summary>
        /// Идентификатор заказа (нет, если окно открыто не из заказа).
        /// </summary>
        public Guid? _orderId;

        /// <summary>
        /// Protected so that NewCardModel can reuse them.
        /// </summary>
        protected readonly IViewManager _viewManager;
        protected readonly Action<Exception> _onError;
        protected readonly IOperationService _operationService;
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
                // The "+" is removed, and a leading 8 becomes 7, so 8 followed by ten digits turns
                // into 7 followed by the same ten.
                var phone = (value ?? string.Empty).Replace("+", "");

                if (!string.IsNullOrWhiteSpace(phone) && phone[0] == '8')
                {
                    phone = phone.Remove(0, 1).Insert(0, "7");
                }

                // Only numbers starting with "79" that are longer than 11 characters are cut to
                // 11. Other lengths are left for the validator to judge.
                if (phone.Length > 11 && phone[0] == '7' && phone[1] == '9')
                {
                    phone = phone.Substring(0, 11);
                }

                // Notifies even when the value is unchanged, so the binding shows the normalised
                // value rather than what was typed.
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

                // A positive value shows the countdown; zero or a negative value restores the
                // default button text.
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
        /// Инициализирует экземпляр класса <see cref="GuestRegistrationModel"/>
        /// </summary>
        public GuestRegistrationModel()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="GuestRegistrationModel"/>
        /// </summary>
        /// <param name="orderId">Идентификатор заказа (нет, если окно открыто не из заказа).</param>
        /// <param name="viewManager">Экземпляр <see cref="IViewManager"/>.</param>
        /// <param name="onError">Вызывается, когда возникает ошибка.</param>
        /// <param name="operationService">Сервис операций.</param>
        public GuestRegistrationModel(Guid? orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            _orderId = orderId;
            _viewManager = viewManager;
            _onError = onError;
            _operationService = operationService;
            // Set through the property so ResendButtonText has its default text before the first
            // countdown.
            NumberSecondsBeforeSending = 0;
            // The helper reports the seconds left through this callback. It is disposed in
            // Dispose.
            _smsHelper = new SailPlaySmsHelper(secondsLeft => NumberSecondsBeforeSending = secondsLeft);
        }

        /// <summary>
        /// Отправить код смс.
        /// </summary>
        public void SendSmsCode()
        {
            try
            {
                // Errors are only logged; the countdown changes only when the helper calls back.
                _smsHelper?.SendAndGetSmsCode(Phone);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Можно ли зарегистрировать гостя: верный номер телефона и код из смс.
        /// </summary>
        public bool CanRegistration()
        {
            try
            {
                // The code is checked only when the phone is valid. Any exception gives false, so
                // the button is disabled instead of the call failing.
                return new PhoneValidator().Validate(Phone).IsValid && (_smsHelper?.SmsCodeCheck(Code) ?? false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Зарегистрировать гостя в SailPlay и открыть его профиль.
        /// </summary>
        public void Registration()
        {
            RunLoadingOperation(
                () =>
                {
                    SetLoadingMessage(CultureHelper.GetCultureString("string_registering_guest"));

                    // A blank card number is sent as null, which registers the guest by phone
                    // alone.
                    var user = PluginContext.UserClient
                        .AddUser(Phone, string.IsNullOrWhiteSpace(CardNumber) ? null : CardNumber)?.Data;
                    if (user?.Status != ResultStatus.Ok)
                    {
                        // The server message is added to the text; with no response it is null.
                        PluginContext.Operations.AddErrorMessage(
                            string.Format(CultureHelper.GetCultureString("string_failed_to_register_guest"), Phone, user?.Message));
                        return;
                    }

                    // Outside an order, registration still goes on to the profile without touching
                    // any order.
                    if (_orderId.HasValue)
                    {
                        PluginContext.Operations.GetOrderById(_orderId.Value)
                            .SetCheckinData(CheckinData.Parse(user, false), _operationService);
                    }

                    // The profile is opened with the same phone, so it loads the user just
                    // created.
                    ShowGuestProfile();
                });
        }

        /// <summary>
        /// Открыть профиль гостя.
        /// </summary>
        private void ShowGuestProfile()
            => PluginContext.ViewSession.ShowView(
                () => GuestProfileView.Generator(Phone, _orderId, _viewManager, _onError, _operationService));

        /// <summary>
        /// Ввод номера телефона.
        /// </summary>
        public void ShowPhoneKeyboard()
        {
            try
            {
                // Twelve characters allow a "+" and 11 digits; the Phone setter normalises the
                // result.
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
                // The SMS code is limited to 4 characters.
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
                // The card number is limited to 10 characters.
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
            // Goes through the setters, so the view is notified for each field.
            Phone = string.Empty;
            Code = string.Empty;
            CardNumber = string.Empty;
        }

        /// <summary>
        /// Открыть окно выбора транзакции (только из заказа).
        /// </summary>
        public void GoToBack()
        {
            // Outside an order there is nothing to go back to, and the call does nothing.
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
                // The caller is told the flow was cancelled. The finally block closes the session
                // even if the callback throws.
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
            // The SMS helper is disposed only on an explicit Dispose; the base class is always
            // called afterwards.
            if (disposing)
            {
                _smsHelper?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
