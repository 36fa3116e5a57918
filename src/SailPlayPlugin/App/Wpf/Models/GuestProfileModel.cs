/*
 * Backs the window for filling in a guest's profile, keyed by the phone number given at
 * construction. On construction it loads the guest's current data from the loyalty client into the
 * bound properties. The keyboard methods then edit the names and birth date, and MaleSelect and
 * FemaleSelect set the gender. Save sends all fields as an update for that phone. On success it
 * either closes the view session when no order is attached, or stores the returned data on the
 * order as check-in data and opens the guest info view. The birth date is held as eight digits in
 * day-month-year order and reordered to year-month-day for validation and saving.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Resources;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Views;
using Serilog;

namespace SailPlayPlugin.App.Wpf.Models
{
    using Awesome.Iiko.SailPlayClients.Enums;
    using Awesome.Iiko.SailPlayClients.Params;
    using Extensions;
    using Resto.Front.Api;
    using Resto.Front.Api.UI;
    using PluginContext = SailPlayPlugin.PluginContext;

    /// <summary>
    /// Модель просмотра нового профиля гостя.
    /// </summary>
    internal class GuestProfileModel : BaseModel
    {
        /// <summary>
        /// Номер телефона.
        /// </summary>
        private readonly string _phone;

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        private Guid? _orderId;

        /// <summary>
        /// Экземпляр <see cref="IViewManager"/>.
        /// </summary>
        private readonly IViewManager _viewManager;
        /// <summary>
        /// Passed on to the views opened from here, and called with an OperationCanceledException
        /// by ClosePopUp.
        /// </summary>
        private readonly Action<Exception> _onError;
        private readonly IOperationService _operationService;
        private string _birthDate = string.Empty;
        /// <summary>
        /// Female is the default, and LoadUserInfo also maps an unset gender to Female.
        /// </summary>
        private Gender _gender = Gender.Female;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private string _middleName = string.Empty;

        #region Свойства

        /// <summary>
        /// Возвращает или задает дату рождения гостя.
        /// </summary>
        public string BirthDate
        {
            get => _birthDate;
            set
            {
                if (_birthDate != value)
                {
                    _birthDate = value;
                    OnPropertyChanged(nameof(BirthDate));
                }
            }
        }

        /// <summary>
        /// Возвращает или задает пол гостя.
        /// </summary>
        public Gender Gender
        {
            get => _gender;
            set
            {
                if (_gender != value)
                {
                    _gender = value;
                    OnPropertyChanged(nameof(Gender));
                }
            }
        }

        /// <summary>
        /// Возвращает или задает имя пользователя.
        /// </summary>
        public string FirstName
        {
            get => _firstName;
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged(nameof(FirstName));
                }
            }
        }

        /// <summary>
        /// Возвращает или задает фамилию пользователя.
        /// </summary>
        public string LastName
        {
            get => _lastName;
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged(nameof(LastName));
                }
            }
        }

        /// <summary>
        /// Возвращает или задает отчество пользователя.
        /// </summary>
        public string MiddleName
        {
            get => _middleName;
            set
            {
                if (_middleName != value)
                {
                    _middleName = value;
                    OnPropertyChanged(nameof(MiddleName));
                }
            }
        }

        /// <summary>
        /// Возвращает отформатированную дату рождения. Возможно содержит неверные данные.
        /// </summary>
        public string CorrectBirthDate
        {
            get
            {
                // Expects the eight-digit ddMMyyyy form held in _birthDate; for example "05031990"
                // becomes "1990-03-05". Blank input yields null, which Save then sends as the
                // birth day.
                if (string.IsNullOrWhiteSpace(_birthDate))
                {
                    return null;
                }

                // Fewer than eight characters throw IndexOutOfRangeException here, which
                // IsValidDate catches; characters past the eighth are ignored.
                var day = $"{_birthDate[0]}{_birthDate[1]}";
                var month = $"{_birthDate[2]}{_birthDate[3]}";
                var year = $"{_birthDate[4]}{_birthDate[5]}{_birthDate[6]}{_birthDate[7]}";

                return $"{year}-{month}-{day}";
            }
        }

        /// <summary>
        /// Возвращает признак валидности введенной даты рождения.
        /// </summary>
        public bool IsValidDate
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_birthDate))
                {
                    return false;
                }

                // Longer input is rejected here because CorrectBirthDate would silently drop the
                // extra characters.
                if (_birthDate.Length > 8)
                {
                    return false;
                }

                try
                {
                    // Parsing the reordered string rejects impossible dates such as "1990-13-05"
                    // with FormatException; a date that parses must also lie before the current
                    // moment to count as valid.
                    var parsedDate = DateTime.Parse(CorrectBirthDate);
                    return parsedDate < DateTime.Now;
                }
                catch (IndexOutOfRangeException)
                {
                    return false;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="GuestProfileModel"/>
        /// </summary>
        public GuestProfileModel()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="GuestProfileModel"/>
        /// </summary>
        /// <param name="phone">Номер телефона.</param>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <param name="viewManager">Экземпляр <see cref="IViewManager"/>.</param>
        /// <param name="onError">Вызывается, когда возникает ошибка.</param>
        /// <param name="operationService">Сервис операций.</param>
        public GuestProfileModel(string phone, Guid? orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            _operationService = operationService;
            _viewManager = viewManager;

            // Without a view manager the action selector view is shown instead; this path requires
            // orderId to have a value, since orderId.Value throws otherwise. Construction then
            // continues and still loads the user info.
            if (_viewManager == null)
            {
                PluginContext.ViewSession.ShowView(
                    () => ActionSelectorView.Generator(orderId.Value, viewManager, onError, _operationService));
            }

            _phone = phone;
            _orderId = orderId;
            _onError = onError;

            // The guest's current data is fetched inside the loading operation and fills the
            // properties through their setters, so bindings are notified.
            RunLoadingOperation(
                () =>
                {
                    SetLoadingMessage(CultureHelper.GetCultureString("string_getting_information_about_guest"));
                    LoadUserInfo();
                });
        }

        #endregion

        /// <summary>
        /// Ввод даты рождения.
        /// </summary>
        public void ShowBirthDateKeyboard()
        {
            try
            {
                // Dots are removed from the keyboard result, so "05.03.1990" is stored as
                // "05031990"; a null result keeps the previous value.
                BirthDate = KeyboardHelper
                    .ShowKeyboard(_viewManager, ViewModel.Window, CultureHelper.GetCultureString("string_enter_guest_date_birth"),
                        BirthDate, 10)?.Replace(".", "") ?? BirthDate;
                // An invalid or future date is reported and cleared, so a rejected entry is not
                // kept for Save.
                if (!IsValidDate)
                {
                    PluginContext.Operations.AddErrorMessage(
                        CultureHelper.GetCultureString("string_invalid_date_entered"));
                    BirthDate = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the keyboard or the validation is handled like an invalid date:
                // it is reported, logged and cleared.
                PluginContext.Operations.AddErrorMessage(
                    CultureHelper.GetCultureString("string_invalid_date_entered"));
                Log.Error(ex, ex.Message);
                BirthDate = string.Empty;
            }
        }

        /// <summary>
        /// Ввод имени пользователя.
        /// </summary>
        public void ShowFirstNameKeyboard()
        {
            try
            {
                // Errors are only logged and the name keeps its previous value; the last-name and
                // middle-name methods follow the same pattern.
                FirstName = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_guest_name"),
                    FirstName, 25);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Ввод фамилии пользователя.
        /// </summary>
        public void ShowLastNameKeyboard()
        {
            try
            {
                LastName = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_guest_last_name"),
                    LastName, 25);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Ввод отчества пользователя.
        /// </summary>
        public void ShowMiddleNameKeyboard()
        {
            try
            {
                MiddleName = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_guest_middle_name"),
                    MiddleName, 25);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Пометить как мужской пол.
        /// </summary>
        public void MaleSelect()
        {
            Gender = Gender.Male;
        }

        /// <summary>
        /// Пометить как женский пол.
        /// </summary>
        public void FemaleSelect()
        {
            Gender = Gender.Female;
        }

        /// <summary>
        /// Закрыть окно.
        /// </summary>
        public void ClosePopUp()
        {
            try
            {
                // Cancellation is reported through the error callback; the finally block closes
                // the session even if the callback throws.
                _onError?.Invoke(new OperationCanceledException());
            }
            finally
            {
                PluginContext.ViewSession.Close();
            }
        }

        /// <summary>
        /// Сохранить изменения пользоватлея.
        /// </summary>
        public void Save()
        {
            RunLoadingOperation(
                () =>
                {
                    #region Update User
                    SetLoadingMessage(CultureHelper.GetCultureString("string_saving_information_about_guest"));

                    // All fields are sent together, including empty names and a null birth day
                    // when no date was entered.
                    var updateParams = new Dictionary<UpdateUserParam, object>
                    {
                        { UpdateUserParam.BirthDay, CorrectBirthDate },
                        { UpdateUserParam.LastName, LastName },
                        { UpdateUserParam.FirstName, FirstName },
                        { UpdateUserParam.MiddleName, MiddleName },
                        { UpdateUserParam.Sex, Gender }
                    };

                    var updateResult = PluginContext.UserClient.UpdateUser(
                        new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, _phone), updateParams)?.Data;

                    // A null response fails this check too; the error is posted and the window
                    // stays open so saving can be retried.
                    if (updateResult?.Status != ResultStatus.Ok)
                    {
                        PluginContext.Operations.AddErrorMessage(
                            CultureHelper.GetCultureString("string_failed_to_save_user_data"));

                        return;
                    }
                    #endregion

                    // With no order attached, the profile is saved and the session simply closes.
                    if (!_orderId.HasValue)
                    {
                        PluginContext.ViewSession.Close();
                        return;
                    }

                    // The update response is parsed with SMS verification off and stored as the
                    // order's check-in data before the guest info view is opened.
                    PluginContext.Operations.GetOrderById(_orderId.Value).SetCheckinData(CheckinData.Parse(updateResult, false), _operationService);
                    PluginContext.ViewSession.ShowView(() =>
                        OrderGuestInfoView.Generator(_orderId.Value, _viewManager, _onError, _operationService));
                });
        }

        /// <summary>
        /// Загрузить информацию о пользователе.
        /// </summary>
        private void LoadUserInfo()
        {
            #region Load User Info

            var userResult =
                PluginContext.UserClient.GetUserInfo(
                    new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, _phone)).Data;

            // On failure the properties keep their defaults (empty names, Female, no birth date)
            // and only an error message is posted.
            if (userResult?.Status != ResultStatus.Ok)
            {
                PluginContext.Operations.AddErrorMessage(
                    string.Format(
                        CultureHelper.GetCultureString("string_failed_to_get_information_about_user_number"), _phone));

                return;
            }

            #endregion

            // Gender.None is shown as Female so one of the two gender choices is marked.
            Gender = userResult.Sex == Gender.None ? Gender.Female : userResult.Sex;
            FirstName = userResult.FirstName;
            LastName = userResult.LastName;
            MiddleName = userResult.MiddleName;
            // Formatted as ddMMyyyy, the form CorrectBirthDate expects, so a loaded date is saved
            // back unchanged; a missing date becomes an empty string.
            BirthDate = userResult.BirthDate?.ToString("ddMMyyyy") ?? string.Empty;
        }
    }
}
