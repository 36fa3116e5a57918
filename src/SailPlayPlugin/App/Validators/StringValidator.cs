/*
 * Base for the string validators. A null value fails with one error and skips all rules, so
 * callers such as BarcodeScannedHelper can pass a null scan and get IsValid false.
 */
using FluentValidation;
using FluentValidation.Results;

namespace SailPlayPlugin.App.Validators;

/// <summary>
/// Проверка строки: null — ошибка проверки, а не исключение
/// </summary>
public abstract class StringValidator : AbstractValidator<string>
{
    protected override bool PreValidate(ValidationContext<string> context, ValidationResult result)
    {
        if (context.InstanceToValidate != null)
        {
            return true;
        }

        result.Errors.Add(new ValidationFailure(string.Empty, "Value is null"));
        return false;
    }
}
