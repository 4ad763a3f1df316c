/*
 * Avalonia user control that builds its own KitchenViewModel as data context and publishes itself
 * through the static Instance property. On load it sets the model's isTimer flag and calls
 * onTimerUpdate; on unload it clears Instance and the flag.
 */
using System.Text.Json;

using GalroTo.ViewModels;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;

namespace GalroTo
{
    public partial class KitchenView : UserControl
    {
        private KitchenViewModel model;
        public static KitchenView Instance { get; private set; }

        public KitchenView()
        {
            InitializeComponent();
            // Instance always refers to the most recently constructed view until OnUnloaded sets
            // it to null.
            Instance = this;

            model = new KitchenViewModel();
            this.DataContext = model;
        }

        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);
            
            // The flag is set before onTimerUpdate is called.
            model.isTimer = true;
            model.onTimerUpdate();
        }

        protected override void OnUnloaded(RoutedEventArgs e)
        {
            base.OnUnloaded(e);

            Instance = null;
            model.isTimer = false;
        }
    }
}
