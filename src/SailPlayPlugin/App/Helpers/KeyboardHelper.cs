using System.Windows;
using Resto.Front.Api.UI;

namespace SailPlayPlugin.App.Helpers;

/// <summary>
/// Помощник по экранной клавиатуре iikoFront
/// </summary>
public static class KeyboardHelper
{
    /// <summary>
    /// Показать клавиатуру
    /// </summary>
    /// <param name="viewManager">Менеджер отображения</param>
    /// <param name="window">Окно плагина</param>
    /// <param name="title">Заголовок</param>
    /// <param name="text">Текущий текст</param>
    /// <param name="maxLength">Максимальная длина</param>
    /// <returns>Введённый текст или прежний, если ввод отменён (никогда null)</returns>
    public static string ShowKeyboard(IViewManager viewManager, Window window, string title, string text, int maxLength)
    {
        // Normalised first so the fallback below never returns null.
        text ??= string.Empty;

        // With no view manager, or when the keyboard returns null, the current text is kept.
        return viewManager?.ShowKeyboard(title, text, maxLength) ?? text;
    }
}
