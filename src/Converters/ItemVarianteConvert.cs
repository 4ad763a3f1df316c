/*
 * One-way binding converter that joins a dish's variant strings into one comma-separated line.
 */
using Avalonia.Data.Converters;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// A dish's variants as one line.
    /// </summary>
    public class ItemVarianteConvert : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // For example, ["Sin cebolla", "Queso extra"] gives "Sin cebolla, Queso extra". An
            // empty list, null or a non-string value gives an empty string.
            return value is IEnumerable<string> variantes ? string.Join(", ", variantes) : string.Empty;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
