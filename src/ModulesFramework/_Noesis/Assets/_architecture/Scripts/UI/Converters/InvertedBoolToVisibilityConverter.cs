/*
 * Maps false to Visible and true to Collapsed, and reverses this in ConvertBack.
 */
using System;
using System.Globalization;
using Noesis;

namespace NoesisExtensions.Converters
{
  public class InvertedBoolToVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Convert.ToBoolean turns null into false, so null shows the element; strings such as "True"
      // are parsed.
      return !System.Convert.ToBoolean(value) ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if ((Visibility) value == Visibility.Visible)
      {
        return false;
      }

      return true;
    }
  }
}
