using System;
using System.Linq;
using FluentValidation;

namespace SailPlayPlugin.App.Validators;

/// <summary>
/// Проверка бонусной ссылки МТС: http(s)-адрес, последний сегмент пути — идентификатор клиента
/// </summary>
public class BonusLinkValidator : StringValidator
{
    public BonusLinkValidator()
    {
        // Valid exactly when GetClientId finds an id, so validation and extraction always agree.
        RuleFor(link => link).Must(link => GetClientId(link).HasValue);
    }

    /// <summary>
    /// Идентификатор клиента МТС из бонусной ссылки
    /// </summary>
    /// <param name="link">Ссылка</param>
    /// <returns>Идентификатор или null</returns>
    public static Guid? GetClientId(string link)
    {
        if (!Uri.TryCreate(link?.Trim(), UriKind.Absolute, out var uri) ||
            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            return null;
        }

        return Guid.TryParse(uri.Segments.LastOrDefault()?.Trim('/'), out var clientId) ? clientId : (Guid?)null;
    }
}
