/*
 * Kitchen ticket, filled from the server's JSON. Only timer and status raise change notifications,
 * so only those two refresh a card that is already bound.
 */
using GalroTo.ViewModels;

namespace GalroTo.Models
{
    /// <summary>
    /// A kitchen ticket. status is 0 while open and 1 once done.
    /// </summary>
    public class ComandaModel : ViewModelBase
    {
        private TimeSpan _timer;
        private int _status;

        public int id { get; set; }
        public int order { get; set; }
        public string name { get; set; } = string.Empty;
        public DateTime date { get; set; }
        /// <summary>
        /// Each set notifies, even when the value is unchanged.
        /// </summary>
        public TimeSpan timer { get => _timer; set { _timer = value; OnPropertyChanged(nameof(timer)); } }
        public int status { get => _status; set { _status = value; OnPropertyChanged(nameof(status)); } }
        public List<InventaryModel> items { get; set; } = [];
    }
}
