using Avalonia.Controls;

namespace GalroTo.Controls;

/// <summary>
/// Overlay with the look of TicketLoading, shown over the server list while a connection is made.
/// The last one made is published as Instance.
/// </summary>
public partial class LoadingDialog : UserControl
{
    public static LoadingDialog? Instance { get; private set; }

    public LoadingDialog()
    {
        InitializeComponent();
        Instance = this;
    }

    public void Show()
    {
        IsVisible = true;
    }

    public void Hide()
    {
        IsVisible = false;
    }
}
