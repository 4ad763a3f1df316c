/*
 * Maps a ticket's status to its card header brush: a boxed int 1 gets one colour, and any other
 * value, null included, gets the other.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using System.Globalization;

namespace GalroTo.Converters
{
    /// <summary>
    /// Ticket status to the card header's brush: open (0) and done (1) differ.
    /// </summary>
    public class ComandaStatusConvert : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only an int equal to 1 matches, so status 2 or the string "1" also gets the second
            // colour.
            return value is 1 ? new SolidColorBrush(Color.Parse("#FFA5D6A7")) : new SolidColorBrush(Color.Parse("#FFFFE082"));
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
