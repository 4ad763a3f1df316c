/*
 * Avalonia user control, bound to itself as data context, that Show and Close make visible or
 * hidden on the UI thread after a 10 ms delay.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using System.Threading.Tasks;

namespace GalroTo.Views;

public partial class TicketLoading : UserControl
{
    public TicketLoading()
    {
        InitializeComponent();
        DataContext = this;
    }
    public async Task Show() 
    { 
        // Awaiting the task returned by Invoke waits until the visibility has changed.
        await Dispatcher.UIThread.Invoke(async () => 
        { 
            await Task.Delay(10); 
            IsVisible = true; 
        }); 
    }
    public async Task Close()
    { 
        await Dispatcher.UIThread.Invoke(async () =>
        {
            await Task.Delay(10);
            IsVisible = false;
        });
    }
}
