using Avalonia.Data.Converters;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// Count of found hosts to true when there are none; Inverse gives true when there are some.
    /// </summary>
    public class EscanerStatusConvert : IValueConverter
    {
        public static readonly EscanerStatusConvert Inverse = new() { inverse = true };

        private bool inverse;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is int count && (inverse ? count > 0 : count == 0);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
