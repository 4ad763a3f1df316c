namespace GalroTo.Models
{
    /// <summary>
    /// A dish of a ticket. status is true once the dish is done.
    /// </summary>
    public class InventaryModel
    {
        public int id { get; set; }
        public string name { get; set; } = string.Empty;
        public int count { get; set; }
        public List<string> variantes { get; set; } = [];
        public string anotation { get; set; } = string.Empty;
        public bool status { get; set; }
    }
}
