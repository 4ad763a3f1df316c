/*
 * Avalonia control that loads its XAML layout and binds it to its own new ServerViewModel.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using GalroTo.ViewModels;

namespace GalroTo
{
    public partial class ServersView : UserControl
    {
        ServerViewModel model;

        public ServersView()
        {
            InitializeComponent();
            model = new ServerViewModel();
            // Bindings in the XAML resolve against this model.
            DataContext = model;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
