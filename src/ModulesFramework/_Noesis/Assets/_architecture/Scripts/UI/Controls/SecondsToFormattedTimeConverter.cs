/*
 * Converts a number of seconds into "m:ss" text, for example 125.7 to "2:05". NaN becomes an empty
 * string, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using Noesis;

namespace NoesisExtensions.Converters
{
  public class SecondsToFormattedTimeConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The value must be a boxed double; anything else makes this cast throw.
      double timeInSeconds = (double) value;

      if (double.IsNaN(timeInSeconds))
      {
        return "";
      }

      TimeSpan timeInSpans = TimeSpan.FromSeconds(timeInSeconds);

      return string.Format("{0:D1}:{1:D2}", timeInSpans.Minutes, timeInSpans.Seconds);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
