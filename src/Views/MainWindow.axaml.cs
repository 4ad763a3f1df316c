/*
 * Top-level window that only loads its markup-defined layout when constructed.
 */
using Avalonia.Controls;

namespace GalroTo.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
