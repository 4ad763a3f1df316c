/*
 * Hosts the main user control and gives it a new MainViewModel as data context.
 */
using Avalonia.Controls;
using GalroTo.ViewModels;

namespace GalroTo.Views
{
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
        }
    }
}
