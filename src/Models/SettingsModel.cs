namespace GalroTo.Models
{
    /// <summary>
    /// Contents of config.json: the saved hosts and the comanda this display shows.
    /// </summary>
    public class SettingsModel
    {
        public List<string> hosts { get; set; } = [];
        public ComandasModel comanda { get; set; } = new();
    }
}
