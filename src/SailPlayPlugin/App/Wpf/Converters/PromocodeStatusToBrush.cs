using SailPlayPlugin.App.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SailPlayPlugin.App.Wpf.Converters
{
    /// <summary>
    /// Конвертер из PromocodeStatus в Brush
    /// </summary>
    public class PromocodeStatusToBrush : IValueConverter
    {
        /// <summary>
        /// Цвет, при котором промокод был применен (green)
        /// </summary>
        private const string PromocodeAppliedColor = "#FF89D782";

        /// <summary>
        /// Цвел, при котором промокод недоступен (yellow)
        /// </summary>
        private const string PromocodeNotAvailableColor = "#FFEDE990";

        /// <summary>
        /// Цвет, при котором промокод не найден (red)
        /// </summary>
        private const string PromocodeNotFoundColor = "#FFD78282";

        /// <summary>
        /// Дефолтный цвет (white)
        /// </summary>
        private const string PromocodeDefaultColor = "#FFFFFFFF";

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
            // This is a direct unboxing cast. The value must be a boxed PromocodeStatus; null or
            // any other type throws.
            switch ((PromocodeHelper.PromocodeStatus)value)
            {
                case PromocodeHelper.PromocodeStatus.Applied:
                    {
                        // Each call builds a new brush from the ARGB string, with alpha FF,
                        // meaning fully opaque.
                        return new BrushConverter().ConvertFromString(PromocodeAppliedColor);
                    }
                case PromocodeHelper.PromocodeStatus.NotFound:
                    {
                        return new BrushConverter().ConvertFromString(PromocodeNotFoundColor);
                    }
                case PromocodeHelper.PromocodeStatus.NotAvailable:
                    {
                        return new BrushConverter().ConvertFromString(PromocodeNotAvailableColor);
                    }
                case PromocodeHelper.PromocodeStatus.Default:
                // Default and any undefined enum value both fall back to white.
                default:
                    {
                        return new BrushConverter().ConvertFromString(PromocodeDefaultColor);
                    }
            }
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
            // UnsetValue from ConvertBack means the binding writes nothing back to its source.
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
