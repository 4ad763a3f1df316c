/*
 * One-way binding converter that shows a dish's done flag as the label Listo or Pendiente.
 */
using Avalonia.Data.Converters;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// Dish status to its text.
    /// </summary>
    public class ItemStatusConvert : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Anything but a boxed true, including null or a non-bool, reads as Pendiente.
            return value is true ? "Listo" : "Pendiente";
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
