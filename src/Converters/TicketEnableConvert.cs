using Avalonia.Data.Converters;
using GalroTo.Models;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// A ticket to true when none of its dishes is still open.
    /// </summary>
    public class TicketEnableConvert : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is ComandaModel ticket && ticket.items.All(x => x.status);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
