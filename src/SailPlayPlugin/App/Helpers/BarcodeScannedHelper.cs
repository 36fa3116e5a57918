/*
 * Turns one scanned value into order data. A phone or card leads to a SailPlay user lookup, whose
 * result is stored as the order's check-in data, and then the guest window opens. A bonus link
 * stores the MTS client id and its premium status. A value that matches none of these is tried as
 * a promocode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Awesome.Iiko.SailPlayClients.Enums;
using Awesome.Iiko.SailPlayClients.Params;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using SailPlayPlugin.App.Extensions.Order.Mts;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Validators;
using SailPlayPlugin.App.Wpf.Views;

namespace SailPlayPlugin.App.Helpers;

/// <summary>
/// Обработка отсканированных значений
/// </summary>
public static class BarcodeScannedHelper
{
    /// <summary>
    /// Обработать отсканированное значение: бонусная ссылка МТС, телефон или карта гостя, иначе промокод
    /// </summary>
    /// <param name="value">Отсканированное значение</param>
    /// <param name="order">Заказ</param>
    /// <param name="operationService">Сервис операций</param>
    /// <param name="viewManager">Менеджер отображения</param>
    public static void OnBarcodeScanned(string value, IOrder order, IOperationService operationService, IViewManager viewManager)
    {
        if (new BonusLinkValidator().Validate(value).IsValid)
        {
            OnBonusLinkScanned(value, order, operationService);
            return;
        }

        // Normalizes the phone form before it is validated: "+79001234567" and "89001234567" both
        // become "79001234567". A null value stays null and fails every validator, so it reaches
        // the promocode step, which returns Default and stores nothing.
        var phone = value?.Replace("+", "");
        if (phone?.StartsWith("8") == true)
        {
            phone = "7" + phone.Substring(1);
        }

        var isPhone = new PhoneValidator().Validate(phone).IsValid;
        // The card check uses the raw value. "1234567890" is not a phone because it does not start
        // with 7, but it passes as a 10-digit card. An 11-digit number can only match as a phone.
        if (isPhone || new CardNumberValidator().Validate(value).IsValid)
        {
            var userId = isPhone
                ? new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, phone)
                : new KeyValuePair<UserIdParam, object>(UserIdParam.CardId, value);
            var user = PluginContext.UserClient.GetUserInfo(userId)?.Data;
            if (user?.Status != ResultStatus.Ok)
            {
                // The error text shows the normalized phone, or the raw value for a card.
                PluginContext.Operations.AddErrorMessage(string.Format(
                    CultureHelper.GetCultureString(isPhone
                        ? "string_failed_get_user_phone_number_info"
                        : "string_failed_get_user_card_number_info"),
                    isPhone ? phone : value));
                return;
            }

            // SMS verification is required only for phone check-ins and only when the config flag
            // is on; card check-ins never require it.
            order.SetCheckinData(CheckinData.Parse(user, isPhone && PluginContext.Config.IsEnabledPhoneCheckinSmsVerefication),
                operationService);
            ShowGuestInfo(order.Id, viewManager, operationService);
            return;
        }

        if (PromocodeHelper.CheckPromocode(value) == PromocodeHelper.PromocodeStatus.Applied)
        {
            order.SetPromocodeData(value, operationService);
        }
    }

    /// <summary>
    /// Обработать бонусную ссылку МТС: клиент и его премиум-статус в заказ
    /// </summary>
    /// <param name="value">Бонусная ссылка</param>
    /// <param name="order">Заказ</param>
    /// <param name="operationService">Сервис операций</param>
    public static void OnBonusLinkScanned(string value, IOrder order, IOperationService operationService)
    {
        var clientId = BonusLinkValidator.GetClientId(value);
        if (clientId == null)
        {
            return;
        }

        // Because of the null-conditional call, the premium status is fetched and stored only if
        // storing the client id returned an order.
        order.SetPremiumClientId(clientId.Value, operationService)
            ?.SetPremiumStatus(PluginContext.PremiumClient.GetPremiumStatus(clientId.Value), operationService);
    }

    /// <summary>
    /// Открыть окно гостя (отдельный метод: WPF нужен только здесь)
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowGuestInfo(Guid orderId, IViewManager viewManager, IOperationService operationService)
    {
        PluginContext.ViewSession.ShowView(() => OrderGuestInfoView.Generator(orderId, viewManager, null, operationService));
    }
}
