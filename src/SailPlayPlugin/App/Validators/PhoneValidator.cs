using FluentValidation;

namespace SailPlayPlugin.App.Validators;

/// <summary>
/// Проверка телефона: 11 цифр, начиная с 7
/// </summary>
public class PhoneValidator : StringValidator
{
    public PhoneValidator()
    {
        // Exactly 11 digits with a leading 7. "+7…" and an 11-digit value starting with 8 fail, so
        // callers must normalise first.
        RuleFor(phone => phone).Matches(@"^7\d{10}$");
    }
}
