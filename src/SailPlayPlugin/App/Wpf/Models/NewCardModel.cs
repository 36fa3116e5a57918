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
using SailPlayPlugin.App.Wpf.Views;

namespace SailPlayPlugin.App.Wpf.Models
{
    /// <summary>
    /// Модель отображения окна привязки новой карты к гостю: те же поля ввода, что и при регистрации.
    /// </summary>
    internal class NewCardModel : GuestRegistrationModel
    {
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
            : base(orderId, viewManager, onError, operationService)
        {
        }

        /// <summary>
        /// Можно ли привязать карту: верный номер телефона, код из смс и номер карты.
        /// </summary>
        public bool CanNewCardRegistration() => CanRegistration() && new CardNumberValidator().Validate(CardNumber).IsValid;

        /// <summary>
        /// Привязать новую карту к гостю SailPlay.
        /// </summary>
        public void NewCardRegistration()
        {
            // The guest must already exist under this phone before the card is bound; otherwise
            // nothing is sent to update.
            RunLoadingOperation(
                () =>
                {
                    SetLoadingMessage(CultureHelper.GetCultureString("string_request_information_about_guest"));

                    // The same phone key is used for both the lookup and the update.
                    var userId = new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, Phone);
                    if (PluginContext.UserClient.GetUserInfo(userId)?.Data?.Status != ResultStatus.Ok)
                    {
                        PluginContext.Operations.AddErrorMessage(
                            string.Format(CultureHelper.GetCultureString("string_failed_get_user_phone_number_info"), Phone));
                        return;
                    }

                    SetLoadingMessage(CultureHelper.GetCultureString("string_binding_card"));

                    // Binding means setting OriginUserId to the card number for the user found by
                    // phone.
                    var user = PluginContext.UserClient.UpdateUser(userId,
                        new Dictionary<UpdateUserParam, object> { { UpdateUserParam.OriginUserId, CardNumber } })?.Data;
                    // A null response counts as a failure; the message shows the card number and
                    // the server text.
                    if (user?.Status != ResultStatus.Ok)
                    {
                        PluginContext.Operations.AddErrorMessage(
                            string.Format(CultureHelper.GetCultureString("string_failed_to_bind_card"), CardNumber, user?.Message));
                        return;
                    }

                    // Outside an order, the window just closes after binding.
                    if (!_orderId.HasValue)
                    {
                        PluginContext.ViewSession.Close();
                        return;
                    }

                    // The order's checkin data is replaced with the user returned by the update,
                    // so the guest window shows the bound card.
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
    }
}
