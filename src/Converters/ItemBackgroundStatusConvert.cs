/*
 * One-way binding converter that turns a dish's done flag into the background brush of its row.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// Dish status to its background brush.
    /// </summary>
    public class ItemBackgroundStatusConvert : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only a boxed true picks the first colour. False, null or a value of any other type
            // falls to the second. Each call builds a new brush.
            return value is true ? new SolidColorBrush(Color.Parse("#FFC8E6C9")) : new SolidColorBrush(Color.Parse("#FFFFFFFF"));
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Bindings that use this converter must stay one-way, because a two-way binding would
            // reach this throw.
            throw new NotSupportedException();
        }
    }
}
