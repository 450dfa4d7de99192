/*
 * Maps true to Visible and anything else to Collapsed, and maps back Visible to true and
 * everything else to false.
 */
using System;
using System.Globalization;
using Noesis;

namespace NoesisExtensions.Converters
{
  public class BoolToVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Null or non-bool values fail the as-cast and count as false, so they collapse.
      return (value as bool?) == true ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if ((Visibility) value == Visibility.Visible)
      {
        return true;
      }

      return false;
    }
  }
}
