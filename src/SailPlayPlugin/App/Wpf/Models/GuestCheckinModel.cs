/*
 * Backs the check-in window, where a guest is identified by either a phone number or a card
 * number. The two inputs are kept mutually exclusive: changing one locks the other until it is
 * cleared. On construction the inputs are prefilled from check-in data already attached to the
 * order; after that, keyboard entry or a scanned barcode fills them. GoToUserInfo looks the guest
 * up in the loyalty client using whichever input is set, stores the parsed result on the order as
 * check-in data and opens the guest info view; on failure it only posts an error message.
 * Cancellation closes the shared view session and is reported to the caller through the error
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Params;
using SailPlayPlugin.App.Extensions;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Resources;
using SailPlayPlugin.App.Validators;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.ViewModels;
using SailPlayPlugin.App.Wpf.Views;
using Serilog;

namespace SailPlayPlugin.App.Wpf.Models
{
    using Resto.Front.Api;
    using Resto.Front.Api.Data.Orders;
    using Resto.Front.Api.UI;
    using PluginContext = SailPlayPlugin.PluginContext;

    /// <summary>
    /// Модель отображения окна начало чекина.
    /// </summary>
    internal class GuestCheckinModel : BaseModel
    {
        #region Поля

        /// <summary>
        /// Номер телефона.
        /// </summary>
        private string _phone = string.Empty;

        /// <summary>
        /// Номер карты.
        /// </summary>
        private string _cardNumber = string.Empty;

        /// <summary>
        /// Признак доступности номера телефона.
        /// </summary>
        private bool _isPhoneEnabled = true;

        /// <summary>
        /// Описывает признак доступности номера карты.
        /// </summary>
        private bool _isCardNumberEnabled = true;

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        private Guid _orderId;

        /// <summary>
        /// Callback passed on to the views opened from here; ClosePopUp also calls it with an
        /// OperationCanceledException to tell the caller the flow was cancelled.
        /// </summary>
        private readonly Action<Exception> _onError;
        private readonly IOperationService _operationService;

        #endregion

        #region Свойства

        /// <summary>
        /// Получить или задать объект <see cref="IViewManager"/>.
        /// </summary>
        public IViewManager ViewManager { get; private set; }

        /// <summary>
        /// Возвращает или задает номер телефона.
        /// </summary>
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                // Normalises the input: '+' is dropped and a leading 8 becomes 7, so
                // "+89161234567" and "89161234567" are both stored as "79161234567". The value
                // must not be null, since Replace is called on it directly.
                var phone = value.Replace("+", "");

                if (!string.IsNullOrWhiteSpace(phone) &&
                    phone[0] == '8')
                {
                    phone = phone.Remove(0, 1).Insert(0, "7");
                }

                // The comparison uses the normalised value, so re-entering the same number in
                // another form raises no notification and leaves the card field's state alone.
                if (!_phone.Equals(phone))
                {
                    _phone = phone;

                    // Only numbers starting with 79 are cut to 11 characters, so "791612345678" is
                    // stored as "79161234567"; numbers with other prefixes keep their full length.
                    if (!string.IsNullOrWhiteSpace(phone) &&
                        _phone.Length > 11 &&
                        _phone[0] == '7' &&
                        _phone[1] == '9')
                    {
                        _phone = _phone.Substring(0, 11);
                    }

                    // Any real change, including clearing to empty, locks the card field;
                    // unlocking is left to ClearingInputs and to the keyboard methods when their
                    // result is blank.
                    IsCardNumberEnabled = false;
                    OnPropertyChanged(nameof(Phone));
                }
            }
        }

        /// <summary>
        /// Возвращает или задает номер карты.
        /// </summary>
        public string CardNumber
        {
            get { return _cardNumber; }
            set
            {
                if (!_cardNumber.Equals(value))
                {
                    _cardNumber = value;

                    // Mirrors the Phone setter: a changed card number locks the phone field.
                    // Unlike Phone, no normalisation or length limit is applied here.
                    IsPhoneEnabled = false;
                    OnPropertyChanged(nameof(CardNumber));
                }
            }
        }

        /// <summary>
        /// Состояние активности поля Номер телефона.
        /// </summary>
        public bool IsPhoneEnabled
        {
            get { return _isPhoneEnabled; }
            set
            {
                if (!_isPhoneEnabled.Equals(value))
                {
                    _isPhoneEnabled = value;
                    OnPropertyChanged(nameof(IsPhoneEnabled));
                }
            }
        }

        /// <summary>
        /// Состояние активности поля Номер карты.
        /// </summary>
        public bool IsCardNumberEnabled
        {
            get { return _isCardNumberEnabled; }
            set
            {
                if (!_isCardNumberEnabled.Equals(value))
                {
                    _isCardNumberEnabled = value;
                    OnPropertyChanged(nameof(IsCardNumberEnabled));
                }
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="GuestCheckinModel"/>
        /// </summary>
        public GuestCheckinModel()
        {
        }

        public GuestCheckinModel(Guid orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            _operationService = operationService;

            #region Load Data

            _orderId = orderId;
            ViewManager = viewManager;
            _onError = onError;

            // Prefill goes through the property setters, so a restored value locks the opposite
            // input exactly as user entry would.
            RunLoadingOperation(LoadCheckinData);

            #endregion
        }

        #endregion

        #region Методы

        /// <summary>
        /// Загрузка данных чекина.
        /// </summary>
        public void LoadCheckinData()
        {
            // Declared outside the try so the log line can report the order number and id when
            // reading check-in data fails; it is still null if the order lookup itself failed.
            IOrder order = null;
            try
            {
                order = PluginContext.Operations.GetOrderById(_orderId);
                var orderCheckinData = order.GetCheckinData();
                if (orderCheckinData != null)
                {
                    // Phone takes priority: the card number is used only when the stored phone is
                    // blank, so at most one field is prefilled and the other is locked.
                    if (!string.IsNullOrWhiteSpace(orderCheckinData.UserPhone))
                    {
                        Phone = orderCheckinData.UserPhone;
                    }
                    else if (!string.IsNullOrWhiteSpace(orderCheckinData.OriginId))
                    {
                        CardNumber = orderCheckinData.OriginId;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the window still opens, with empty inputs.
                Log.Error(ex,
                    "An error occurred while loading user data attached to order {OrderNum}:{OrderId}: {ErrorMessage}",
                    order?.Number, order?.Id, ex.Message);
            }
        }

        /// <summary>
        /// Ввод номера телефона.
        /// </summary>
        public void ShowPhoneKeyboard()
        {
            try
            {
                // The current phone, without '+', is offered for editing, and the result goes back
                // through the Phone setter, so it is normalised again.
                Phone = KeyboardHelper.ShowKeyboard(ViewManager,
                    ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_phone_number_title"),
                    Phone.Replace("+", ""), 12);
                // A blank result means the field was cleared, so both inputs are unlocked and card
                // entry can be chosen instead.
                if (string.IsNullOrWhiteSpace(Phone))
                {
                    IsPhoneEnabled = true;
                    IsCardNumberEnabled = true;
                }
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
                CardNumber = KeyboardHelper.ShowKeyboard(ViewManager,
                    ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_card_number_title"),
                    CardNumber, 10);
                // Same unlock rule as for the phone: emptying the card number frees both inputs.
                if (string.IsNullOrWhiteSpace(CardNumber))
                {
                    IsPhoneEnabled = true;
                    IsCardNumberEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Очистка всех полей ввода, взодных данных.
        /// </summary>
        public void ClearingInputs()
        {
            // The values are cleared first because each setter locks the opposite field when its
            // value changes; only afterwards are both flags set back to true.
            Phone = string.Empty;
            CardNumber = string.Empty;

            IsPhoneEnabled = true;
            IsCardNumberEnabled = true;
        }

        /// <summary>
        /// Открыть окно выбора транзакции.
        /// </summary>
        public void GoToBackPopUp()
        {
            PluginContext.ViewSession.ShowView(
                () => ActionSelectorView.Generator(_orderId, ViewManager, _onError, _operationService));
        }

        /// <summary>
        /// Закрыть окно выбора транзакции.
        /// </summary>
        public void ClosePopUp()
        {
            try
            {
                // Cancellation is reported through the error callback; the finally block closes
                // the view session even if the callback throws.
                _onError?.Invoke(new OperationCanceledException());
            }
            finally
            {
                PluginContext.ViewSession.Close();
            }
        }

        /// <summary>
        /// Перейти к окну с данными гостя.
        /// </summary>
        public void GoToUserInfo()
        {
            RunLoadingOperation(
                () =>
                {
                    var order = PluginContext.Operations.GetOrderById(_orderId);

                    SetLoadingMessage(CultureHelper.GetCultureString("string_request_information_about_guest"));

                    // Phone wins over card when both are filled, which matches the prefill order
                    // in LoadCheckinData.
                    if (!string.IsNullOrWhiteSpace(Phone))
                    {
                        var userResult = PluginContext.UserClient
                                                      .GetUserInfo(
                                                          new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, Phone))
                                                      ?.Data;
                        // A null response or null data also fails this check, because null?.Status
                        // does not equal Ok. The method then posts an error and stays on this
                        // window without touching the order.
                        if (userResult?.Status != ResultStatus.Ok)
                        {
                            PluginContext.Operations.AddErrorMessage(
                                string.Format(CultureHelper.GetCultureString("string_failed_get_user_phone_number_info"),
                                    Phone));
                            return;
                        }

                        // The configured SMS verification setting is passed to CheckinData.Parse
                        // only for phone check-in; card check-in always passes false.
                        order.SetCheckinData(CheckinData.Parse(userResult,
                            PluginContext.Config.IsEnabledPhoneCheckinSmsVerefication), _operationService);
                    }
                    else if (!string.IsNullOrWhiteSpace(CardNumber))
                    {
                        var userResult = PluginContext.UserClient
                                                      .GetUserInfo(
                                                          new KeyValuePair<UserIdParam, object>(UserIdParam.CardId,
                                                              CardNumber))?.Data;
                        if (userResult?.Status != ResultStatus.Ok)
                        {
                            PluginContext.Operations.AddErrorMessage(
                                string.Format(
                                    CultureHelper.GetCultureString("string_failed_get_user_card_number_info"),
                                    CardNumber));
                            return;
                        }

                        order.SetCheckinData(CheckinData.Parse(userResult, false), _operationService);
                    }
                    else
                    {
                        // Neither input is filled, so no lookup is made and the user is asked for
                        // a phone or card number.
                        PluginContext.Operations.AddErrorMessage(
                                CultureHelper.GetCultureString("string_you_must_enter_phone_or_card_number"));

                        return;
                    }

                    SetLoadingMessage(CultureHelper.GetCultureString("string_opening_information_about_guest"));
                    // The guest info view opens only after the check-in data has been stored on
                    // the order.
                    PluginContext.ViewSession.ShowView(
                        () => OrderGuestInfoView.Generator(_orderId, ViewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Обработать просканированное уникальное значение.
        /// </summary>
        /// <param name="value">Просканированное значение.</param>
        public void OnBarcodeScanned(string value)
        {
            RunLoadingOperation(
                () =>
                {
                    try
                    {
                        ClearingInputs();

                        // ClearingInputs runs first, so a scan replaces whatever was typed. The
                        // phone validator is tried before the card validator, so a value valid for
                        // both is taken as a phone; a value valid for neither leaves both fields
                        // empty and unlocked.
                        if (new PhoneValidator().Validate(value).IsValid)
                            Phone = value;
                        else if (new CardNumberValidator().Validate(value).IsValid)
                            CardNumber = value;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "An attempt to process the scanned value failed with an error: {ErrorMessage}", ex.Message);
                    }
                    finally
                    {
                        // Runs even when processing fails. RaiseCanExecuteChanged is marshalled to
                        // the window's dispatcher so the go-to-user-info command re-evaluates
                        // whether it can run with the new inputs.
                        ClearLoadingMessage();
                        ViewModel.Window.Dispatcher.Invoke(() => (ViewModel as GuestCheckinViewModel).GoToUserInfoCommand.RaiseCanExecuteChanged());
                    }
                });
        }

        #endregion
    }
}
