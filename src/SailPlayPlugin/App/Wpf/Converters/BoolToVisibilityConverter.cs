using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SailPlayPlugin.App.Wpf.Converters
{
    /// <summary>
    /// Конвертер из bool в видимость
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Инвертировать
        /// </summary>
        public bool Not { get; set; }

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
            if (value is bool)
            {
                var newValue = (bool)value;

                // XOR with Not: true with Not off gives Visible, and true with Not on gives
                // Collapsed. Hidden is never produced.
                return newValue ^ Not ? Visibility.Visible : Visibility.Collapsed;
            }

            // Null and non-bool values give UnsetValue rather than a visibility.
            return DependencyProperty.UnsetValue;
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
            if (value is Visibility)
            {
                var newValue = (Visibility)value;

                // Hidden and Collapsed both read as false before Not is applied, so Hidden
                // round-trips to Collapsed.
                return (newValue == Visibility.Visible) ^ Not;
            }

            // A value that is not a Visibility gives UnsetValue.
            return DependencyProperty.UnsetValue;
        }
    }
}
