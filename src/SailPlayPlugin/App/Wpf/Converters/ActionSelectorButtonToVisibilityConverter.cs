using SailPlayPlugin.App.Wpf.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SailPlayPlugin.App.Wpf.Converters
{
	/// <summary>
	/// Конвертер видимости кнопок
	/// </summary>
	public class ActionSelectorButtonToVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Кнопка
		/// </summary>
		public ActionSelectorViewModel.ActionSelectorButton Button { get; set; }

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
			// A null value counts as no matching button, so the element is hidden unless Not is
			// set.
			if (value == null)
			{
				return Not ? Visibility.Visible : Visibility.Collapsed;
			}

			if (value is ActionSelectorViewModel.ActionSelectorButton)
			{
				var newValue = (ActionSelectorViewModel.ActionSelectorButton)value;

				// Visible only when the bound button equals Button. Not swaps both outcomes, so
				// with Not set every other button shows and this one hides.
				if (Button == newValue)
				{
					return Not ? Visibility.Collapsed : Visibility.Visible;
				}

				return Not ? Visibility.Visible : Visibility.Collapsed;
			}

			// A value of any other type gives UnsetValue, so the binding falls back to its own
			// default.
			return DependencyProperty.UnsetValue;
		}

		/// <summary>
		/// Конвертировать в разрыве
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
