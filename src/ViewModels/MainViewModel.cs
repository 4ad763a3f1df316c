/*
 * Holds the page shown in the main window, starting with ServersView. The static Instance lets
 * other view models swap the page, as ServerViewModel does.
 */
using Avalonia.Controls;
using GalroTo.Models;

namespace GalroTo.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private UserControl _content;
        public UserControl Content { get => _content; set { _content = value; OnPropertyChanged(nameof(Content)); } }

        public static MainViewModel Instance { get; private set; }
        public MainViewModel()
        {
            Instance = this;
            Content = new ServersView(); // Set initial page
        }
    }
}
