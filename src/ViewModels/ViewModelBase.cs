/*
 * Shared base giving every view model ObservableObject's change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace GalroTo.ViewModels
{

    public class ViewModelBase : ObservableObject
    {
    }
}
