/*
 * Lists servers to connect to: saved hosts from SettingManager, plus hosts found by scanning
 * addresses 1 to 254 under the chosen address's prefix. onScanTapped toggles the scan. It either
 * starts OnScan in the background with a new cancellation token or cancels the running scan.
 * OnScan starts one ScanHost probe per address, and each probe's callback, onHostDetect, adds the
 * found host on the UI thread. Tapping a host connects through SocketManager, saves a new address
 * to settings and switches the main content to KitchenView. Deleting asks for confirmation first,
 * then removes the host from the list and from settings.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using GalroTo.Controls;
using GalroTo.Models;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace GalroTo.ViewModels
{
    public class ServerViewModel : ViewModelBase
    {
        /// <summary>
        /// Token of the current scan. It is copied from cancellationTokenSource when a scan starts.
        /// </summary>
        private CancellationToken cancellationToken;

        private ObservableCollection<HostModel> _items;
        private ObservableCollection<string> _hosts;
        private string _host;
        private string _titleScan;
        private int _hostIndex;
        private int _itemIndex;
        /// <summary>
        /// Tracks whether a scan is running. TitleScan switches between "Buscar" and "Detener" in
        /// step with it.
        /// </summary>
        private bool _isScan;

        public ObservableCollection<HostModel> Items { get => _items; set { _items = value; OnPropertyChanged(nameof(Items)); } }
        public ObservableCollection<string> Hosts { get => _hosts; set { _hosts = value; OnPropertyChanged(nameof(Hosts)); } }
        public string Host { get => _host; set { _host = value; OnPropertyChanged(nameof(Host)); } }
        public string TitleScan { get => _titleScan; set { _titleScan = value; OnPropertyChanged(nameof(TitleScan)); } }
        public int HostIndex { get => _hostIndex; set { _hostIndex = value; OnPropertyChanged(nameof(HostIndex)); } }
        public int ItemIndex { get => _itemIndex; set { _itemIndex = value; OnPropertyChanged(nameof(ItemIndex)); } }
        public bool isScan { get => _isScan; set { _isScan = value; OnPropertyChanged(nameof(isScan)); } }

        public string Greeting => "Welcome to Avalonia!";
        public ICommand HostCommand => new RelayCommand<object>(onHostTapped);
        public ICommand PreviousCommand => new RelayCommand(onPreviousTapped);
        public ICommand NextCommand => new RelayCommand(onNextTapped);
        public ICommand ScanCommand => new RelayCommand(onScanTapped);
        public ICommand HostDeleteCommand => new RelayCommand<object>(onHostDeletedTapped);

        /// <summary>
        /// Replaced on every scan start because a cancelled source cannot be reset. Cancel
        /// therefore only ever reaches the current scan.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public ServerViewModel()
        {
            Items = new ObservableCollection<HostModel>();
            Hosts = new ObservableCollection<string>(AddressManager.Get());

            isScan = false;
            TitleScan = "Buscar";

            // Saved hosts are added only when SettingManager.Load returns true. Each one gets the
            // same desktop logo.
            if (SettingManager.Load())
            {
                foreach (var item in SettingManager.Settings.hosts)
                {
                    HostModel model = new HostModel();
                    model.Logo = new Bitmap(AssetLoader.Open(new Uri("avares://GalroTo/Assets/desktop.png"), null));
                    model.Address = item;
                    Items.Add(model);
                }
            }
        }

        public void onScanTapped()
        {
            try
            {
                // Throws when HostIndex is outside Hosts. The exception is swallowed and Host
                // keeps its previous value; if that value is empty, the check below returns.
                Host = Hosts[HostIndex];
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(Host))
            {
                return;
            }

            // cancel scan
            if (isScan)
            {
                isScan = false;
                cancellationTokenSource.Cancel();
                TitleScan = "Buscar";
                return;
            }

            // Results of the previous scan are cleared before a new one starts.
            Items.Clear();

            isScan = true;
            TitleScan = "Detener";
            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;

            // OnScan runs off the UI thread and is not awaited. The scan ends by cancellation or
            // once SocketManager reports a connection.
            _ = Task.Run(() => { _ = OnScan(cancellationToken); }, cancellationToken);
        }

        public async Task OnScan(CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(Host))
            {
                return;
            }

            var address = Host;
            var prefix = address.Substring(0, address.LastIndexOf(".")) + ".";
            var scanTasks = new List<Task>();

            // Probes hosts 1 to 254 of the prefix, one every 10 ms, each in its own task.
            for (int i = 1; i < 255; i++)
            {
                // Stops starting new probes once the scan is cancelled. Probes already running
                // carry on.
                if (cancellationToken.IsCancellationRequested)
                    break;

                var ip = prefix + i.ToString();
                var task = Task.Run(() =>
                {
                    // Checked again because the probe may start running after cancellation.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // onHostDetect takes the found address from e.
                    var scan = new ScanHost(ip);
                    scan.CallBack = onHostDetect;
                    scan.TryConnect();

                }, cancellationToken);

                scanTasks.Add(task);

                // If a connection exists during the scan, the scan is stopped on the UI thread,
                // because isScan and TitleScan are bound to the view.
                if (SocketManager.IsConnected)
                {
                    Dispatcher.UIThread.Invoke(() =>
                    {
                        isScan = false;
                        cancellationTokenSource.Cancel();
                        TitleScan = "Buscar";
                    });
                    break;
                }
                // Cancelling during this delay throws TaskCanceledException out of OnScan, which
                // ends the loop.
                await Task.Delay(10, cancellationToken);
            }

            try
            {
                // Probes that were cancelled before they started make WhenAll throw
                // TaskCanceledException, which is swallowed here.
                await Task.WhenAll(scanTasks);
            }
            catch (TaskCanceledException) { }
        }

        private void onHostDetect(object sender, object e)
        {
            // The callback comes from a background probe, but Items is bound to the view, so the
            // add must run on the UI thread.
            Dispatcher.UIThread.Invoke(() =>
            {
                HostModel model = new HostModel();
                model.Logo = new Bitmap(AssetLoader.Open(new Uri("avares://GalroTo/Assets/desktop.png"), null));
                model.Address = e.ToString();
                Items.Add(model);
            });
        }

        private async void onHostTapped(object obj)
        {
            var item = obj as HostModel;

            // The loading dialog is shown only if it exists. On success the address is saved once
            // and the page is swapped; on failure the dialog is hidden again.
            SocketManager.Init(item.Address);
            LoadingDialog.Instance?.Show();
            
            if (await SocketManager.Connect())
            {
                if (SettingManager.Settings.hosts.Where(x => x == item.Address).FirstOrDefault() == null)
                {
                    SettingManager.Settings.hosts.Add(item.Address);
                    SettingManager.Save();
                }

                MainViewModel.Instance.Content = new KitchenView();
            }
            else
            {
                LoadingDialog.Instance?.Hide();
            }
        }

        private async void onHostDeletedTapped(object obj)
        {
            var item = obj as HostModel;

            var box = MessageBoxManager.GetMessageBoxStandard("Confirmar", "¿Esta seguro que desea eliminar este host?",
                ButtonEnum.YesNo);

            var result = await box.ShowAsPopupAsync(MainViewModel.Instance.Content);

            // Only Yes goes ahead with the deletion.
            if (result != ButtonResult.Yes)
            {
                return;
            }

            // The host is removed from the list first. Settings are saved only if the address was
            // stored there.
            Items.Remove(item);

            if (SettingManager.Settings.hosts.Where(x => x == item.Address).FirstOrDefault() != null)
            {
                SettingManager.Settings.hosts.Remove(item.Address);
                SettingManager.Save();
            }
        }

        /// <summary>
        /// Keeps ItemIndex from going below 0.
        /// </summary>
        private void onPreviousTapped()
        {
            if (ItemIndex > 0)
            {
                ItemIndex--;
            }
        }

        /// <summary>
        /// Keeps ItemIndex at or below Items.Count - 1. With an empty list it does not move.
        /// </summary>
        private void onNextTapped()
        {
            if (ItemIndex < Items.Count - 1)
            {
                ItemIndex++;
            }
        }

        /// <summary>
        /// Only selections after the first entry update Host.
        /// </summary>
        private void HostSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb.SelectedIndex > 0)
            {
                Host = Hosts[cmb.SelectedIndex];
            }
        }
    }
}
