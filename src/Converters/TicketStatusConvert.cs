using Avalonia.Data.Converters;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// Ticket status to the text of the card's done button.
    /// </summary>
    public class TicketStatusConvert : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is 1 ? "Reabrir" : "Terminar";
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
