/*
 * Converts between Visibility and bool for WPF bindings, in either direction. Inverted picks the
 * direction: false maps Visibility to bool in Convert and bool back in ConvertBack, while true
 * swaps them. Not flips the boolean side in both helpers, and a value of the wrong type yields
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SailPlayPlugin.App.Wpf.Converters
{
    /// <summary>
    /// Конвертер из видимости в bool
    /// </summary>
    public class VisibilityToBoolConverter : IValueConverter
    {
        #region Свойства

        #region Инвертированный
        public bool Inverted
        {
            get;
            set;
        }
        #endregion
        #region Не
        /// <summary>
		/// Инвертировать
		/// </summary>
		public bool Not { get; set; }
		#endregion
		#endregion

		#region Методы

		#region Конвертация видимости в bool
		private object VisibilityToBool(object value)
		{
		  if (value is Visibility)
		  {
			var newValue = (Visibility)value;

			// Only Visible counts as true, so Hidden and Collapsed both give false; with Not set,
			// Collapsed gives true.
			return (newValue == Visibility.Visible) ^ Not;
		  }
		  return DependencyProperty.UnsetValue;
		}
		#endregion
		#region Конвертация bool в видимость
		private object BoolToVisibility(object value)
		{
		  if (value is bool)
		  {
                var newValue = (bool)value;

                // Produces only Visible or Collapsed, never Hidden; for example false with Not set
                // gives Visible.
                return newValue ^ Not ? Visibility.Visible : Visibility.Collapsed;
		  }
		  return DependencyProperty.UnsetValue;
		}
		#endregion
		#region Конвертация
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
      // Inverted decides which helper each direction uses, so ConvertBack is always the reverse of
      // Convert.
      if (!Inverted)
        return VisibilityToBool(value);
      else
        return BoolToVisibility(value);
    }
		#endregion
		#region Конвертация параметров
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
      if (!Inverted)
        return BoolToVisibility(value);
      else
        return VisibilityToBool(value);
    }
		#endregion
		#endregion
	}
}
