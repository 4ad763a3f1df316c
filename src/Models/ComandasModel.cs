namespace GalroTo.Models
{
    /// <summary>
    /// A comanda of the server: the kitchen station whose tickets a display shows.
    /// </summary>
    public class ComandasModel
    {
        public int id { get; set; }
        public string name { get; set; } = string.Empty;
    }
}
