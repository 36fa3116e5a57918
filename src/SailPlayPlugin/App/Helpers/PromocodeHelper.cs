/*
 * Checks a promocode in SailPlay and maps the answer to a status. It also maps a status to the
 * localized title of the promocode field.
 */
using Awesome.Iiko.SailPlayClients.Enums;

namespace SailPlayPlugin.App.Helpers;

/// <summary>
/// Помощник по промокодам SailPlay
/// </summary>
public static class PromocodeHelper
{
    /// <summary>
    /// Состояние промокода
    /// </summary>
    public enum PromocodeStatus
    {
        Default,
        Applied,
        NotFound,
        NotAvailable
    }

    /// <summary>
    /// Проверить промокод в SailPlay
    /// </summary>
    /// <param name="promocode">Промокод</param>
    /// <returns>Состояние промокода</returns>
    public static PromocodeStatus CheckPromocode(string promocode)
    {
        // Blank input makes no SailPlay call.
        if (string.IsNullOrWhiteSpace(promocode))
        {
            return PromocodeStatus.Default;
        }

        // Only the lookup uses the trimmed code; callers keep their own untrimmed value.
        var info = PluginContext.PromocodeClient.GetPromocode(promocode.Trim())?.Data;
        // A null response, null data or any non-Ok status all count as NotFound, so a failed
        // request cannot be told apart from an unknown code.
        if (info?.Status != ResultStatus.Ok)
        {
            return PromocodeStatus.NotFound;
        }

        return info.IsAvailable ? PromocodeStatus.Applied : PromocodeStatus.NotAvailable;
    }

    /// <summary>
    /// Заголовок поля промокода для состояния
    /// </summary>
    /// <param name="status">Состояние промокода</param>
    /// <returns>Заголовок</returns>
    public static string GetPromocodeTitle(PromocodeStatus status)
    {
        switch (status)
        {
            case PromocodeStatus.Applied:
                return CultureHelper.GetCultureString("string_promocode_applied");
            case PromocodeStatus.NotFound:
                return CultureHelper.GetCultureString("string_promocode_not_found");
            case PromocodeStatus.NotAvailable:
                return CultureHelper.GetCultureString("string_promocode_not_available");
            // Default, and any value not listed here, gets the plain field title.
            default:
                return CultureHelper.GetCultureString("string_promocode");
        }
    }
}
