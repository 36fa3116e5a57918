using System.Windows;
using SailPlayPlugin.App.Resources;

namespace SailPlayPlugin.App.Helpers;

/// <summary>
/// Помощник по строкам интерфейса
/// </summary>
public static class CultureHelper
{
    /// <summary>
    /// Получить строку по ключу (для неизвестного ключа — сам ключ)
    /// </summary>
    /// <param name="key">Ключ строки</param>
    /// <returns>Строка</returns>
    public static string GetCultureString(string key)
    {
        // An unknown key returns the key itself, so an untranslated string shows its key. A null
        // key returns null.
        return key != null && Strings.Values.TryGetValue(key, out var value) ? value : key;
    }

    /// <summary>
    /// Добавить строки в ресурсы окна, чтобы XAML читал их по ключу
    /// </summary>
    /// <param name="window">Окно</param>
    public static void SetLanguageDictionary(Window window)
    {
        var dictionary = new ResourceDictionary();
        foreach (var item in Strings.Values)
        {
            dictionary.Add(item.Key, item.Value);
        }

        // Merged rather than assigned, so the window keeps its own resources.
        window.Resources.MergedDictionaries.Add(dictionary);
    }
}
