namespace GalroTo.Models
{
    /// <summary>
    /// One WebSocket message of the POS protocol.
    /// </summary>
    public class WebMessage
    {
        public POSType Type { get; set; }
        public object? Data { get; set; }
    }
}
