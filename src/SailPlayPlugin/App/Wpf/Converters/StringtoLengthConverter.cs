using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SailPlayPlugin.App.Wpf.Converters
{
    /// <summary>
    /// Конвертер из строки в длину
    /// </summary>
    public class StringtoLengthConverter : IValueConverter
    {
        /// <summary>
        /// Конвертировать
        /// </summary>
        /// <param name="value">Входящее значение</param>
        /// <param name="targetType">Тип</param>
        /// <param name="parameter">Параметры</param>
        /// <param name="culture">Культура</param>
        /// <returns>Выходящее значение</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only non-whitespace UTF-16 chars are counted, so "a b " gives 2. Null or a
            // non-string gives 0, and a surrogate pair counts as 2.
            return (value as string ?? string.Empty).Count(i => !char.IsWhiteSpace(i));
        }

        /// <summary>
        /// Конвертировать в разрыве
        /// </summary>
        /// <param name="value">Входящее значение</param>
        /// <param name="targetType">Тип</param>
        /// <param name="parameter">Параметры</param>
        /// <param name="culture">Культура</param>
        /// <returns>Выходящее значение</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: the count cannot be turned back into text.
            return string.Empty;
        }
    }
}
