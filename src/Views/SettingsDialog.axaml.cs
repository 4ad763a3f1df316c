/*
 * Lets the user pick a comanda for the shared settings in a dialog that is shown and hidden
 * through IsVisible. Items holds the choices and is replaced wholesale by onGetComandas, which
 * then selects the entry whose id matches the saved comanda. Changing the combo box writes the
 * chosen item into SettingManager.Settings. Saving persists it, calls Ticket.SetComanda and hides
 * the dialog.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using GalroTo.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GalroTo.Views;

public partial class SettingsDialog : UserControl, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private ObservableCollection<ComandasModel> _items;
    public ObservableCollection<ComandasModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            OnPropertyChanged(nameof(Items));
        }
    }
    /// <summary>
    /// Set in the constructor, so it holds the most recently constructed dialog.
    /// </summary>
    public static SettingsDialog Instance { get; private set; }

    public SettingsDialog()
    {
        SettingsDialog.Instance = this;
        InitializeComponent();
        Items = new ObservableCollection<ComandasModel>();
        Ticket.GetComandas();
        DataContext = this;
    }

    public async Task Show()
    {
        if (Items == null) { Items = new ObservableCollection<ComandasModel>(); }
        // Fetches again only when the list is empty; a filled list is reused.
        if (Items.Count == 0) { Ticket.GetComandas(); }
        ComandaSelect();
        await Task.Delay(10);
        IsVisible = true;
    }

    private void ComandaSelect()
    {
        // Runs on the UI thread because it sets the combo box; if no id matches, the selection
        // stays as it was.
        Dispatcher.UIThread.Invoke(() =>
        {
            if (Items != null)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].id == SettingManager.Settings.comanda.id)
                    {
                        cmbComandas.SelectedIndex = i;
                        return;
                    }
                }
            }
        });
    }

    private void CmbComandas_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // -1 means nothing is selected, and indexing Items with it would throw.
        if (cmbComandas.SelectedIndex < 0) { return; }
        SettingManager.Settings.comanda = Items[cmbComandas.SelectedIndex];
    }

    public async void Close()
    {
        await Task.Delay(10);
        IsVisible = false;
    }

    private void BtnSave_Click(object? sender, RoutedEventArgs e)
    {
        // The comanda is applied and the dialog closed only if the save succeeds; otherwise the
        // dialog stays open.
        if (SettingManager.Save())
        {
            Ticket.SetComanda();
            Close();
        }
    }

    public void onGetComandas(List<ComandasModel> comandas)
    {
        // Copies the list into a new collection and raises Items so the combo box sees the
        // replacement.
        Items = new ObservableCollection<ComandasModel>(comandas);
        ComandaSelect();
    }
}
