using FluentValidation;

namespace SailPlayPlugin.App.Validators;

/// <summary>
/// Проверка номера карты: от 1 до 10 цифр
/// </summary>
public class CardNumberValidator : StringValidator
{
    public CardNumberValidator()
    {
        // The pattern is anchored, so "0123456789" passes, while "" and "12345678901" fail. In
        // .NET, \d also matches non-ASCII Unicode digits.
        RuleFor(cardNumber => cardNumber).Matches(@"^\d{1,10}$");
    }
}
