using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SailPlayPlugin.App.Wpf.Converters
{
  /// <summary>
  /// Преобразует четные числа в светло-серый цвет (#ededed), нечетные в белый (#fefefe)
  /// </summary>
  public class EvenNumbersToColor : IValueConverter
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
	    // This is a direct cast. A null or non-int value such as a long throws. Negative odd
	    // numbers give -1 here, so -3 still counts as odd.
	    var isEven = (int)value % 2 == 0;
	    // Two new brushes are created on every call and nothing is shared between rows.
	    var grayBrush = new SolidColorBrush(Color.FromRgb(237, 237, 237));
	    var whiteBrush = new SolidColorBrush(Color.FromRgb(254, 254, 254));
      return isEven ? grayBrush : whiteBrush;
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
      // One-way only; the returned null is never used as a number.
      return null;
    }
  }
}
