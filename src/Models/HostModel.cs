/*
 * One entry of the host carousel: the server's address and an optional logo.
 */
using Avalonia.Media.Imaging;

namespace GalroTo.Models
{
    public class HostModel
    {
        public Bitmap? Logo { get; set; }
        public string Address { get; set; } = string.Empty;
    }
}
