// Stand-in for NoesisGUI (the UI library is not available here): value converters (no data binding calls them here).
using System;
using System.Globalization;

namespace Noesis
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
