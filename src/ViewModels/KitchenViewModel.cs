/*
 * Holds the kitchen screen's ticket list, its open or done view, and whether the empty-state image
 * shows. The constructor publishes the static Instance, takes the comanda from settings and calls
 * Ticket.SetComanda and then Ticket.Get(0), discarding the list that call returns. Other code
 * pushes tickets in through Instance with newTicket, setTicket, setTickets, setDone and
 * onTicketDelete. The commands swap Items for what Ticket.Get returns and toggle ticket or item
 * status, reporting each change through Ticket.Done or Ticket.ItemStatus. While isTimer is true,
 * onTimerUpdate refreshes the elapsed time of status-0 tickets once a second.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Media.Imaging;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.VisualTree;
using Avalonia;
using CommunityToolkit.Mvvm.Input;
using GalroTo.Controls;
using GalroTo.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace GalroTo.ViewModels
{
    public class KitchenViewModel : ViewModelBase
    {
        /// <summary>
        /// setTickets, onDoneTapped and onOpenTapped replace this collection outright, so code must
        /// read Items again instead of keeping a reference to it.
        /// </summary>
        private ObservableCollection<ComandaModel> _items;
        private int _done;
        private int _open;
        private bool _imgContentVisible;
        private ComandasModel _comanda;

        /// <summary>
        /// onTimerUpdate keeps looping only while this is true, and stops at its next one-second
        /// check after it turns false.
        /// </summary>
        public bool isTimer = false;

        /// <summary>
        /// Set by the constructor to the latest instance, so other code can reach this view model.
        /// </summary>
        public static KitchenViewModel Instance { get; private set; }
        public ObservableCollection<ComandaModel> Items { get => _items; set { _items = value; OnPropertyChanged(nameof(Items)); } }
        /// <summary>
        /// Each read of a command property builds a new RelayCommand over the same handler.
        /// </summary>
        public ICommand DoneCommand => new RelayCommand(onDoneTapped);
        public ICommand OpenCommand => new RelayCommand(onOpenTapped);
        public ICommand SettingsCommand => new RelayCommand(onSettingsTapped);
        public ICommand TicketDoneCommand => new RelayCommand<ComandaModel>(onTicketDoneTapped);
        public ICommand TicketItemCommand => new RelayCommand<InventaryModel>(onTicketItemTapped);
        public int Done { get => _done; set { _done = value; OnPropertyChanged(nameof(Done)); } }
        public int Open { get => _open; set { _open = value; OnPropertyChanged(nameof(Open)); } }
        public bool ImgContentVisible { get => _imgContentVisible; set { _imgContentVisible = value; OnPropertyChanged(nameof(ImgContentVisible)); } }
        public ComandasModel Comanda { get => _comanda; set { _comanda = value; OnPropertyChanged(nameof(Comanda)); } }

        public KitchenViewModel()
        {
            Instance = this;
            Items = new ObservableCollection<ComandaModel>();
            Comanda = SettingManager.Settings.comanda;

            Ticket.SetComanda();
            Ticket.Get(0);
        }

        /// <summary>
        /// A ticket whose order matches one already in Items is ignored. For example, if order 12
        /// arrives twice, the first copy stays. After that, ImgContentVisible is true only when the
        /// list is empty.
        /// </summary>
        public async void newTicket(ComandaModel item)
        {
            if (Items.Where(x => x.order == item.order).FirstOrDefault() == null)
            {
                Items.Add(item);
            }

            await Task.Delay(10);

            if (Items.Count == 0)
            {
                ImgContentVisible = true;
            }
            else
            {
                ImgContentVisible = false;
            }
        }

        /// <summary>
        /// Unlike newTicket, this appends with no duplicate check and leaves ImgContentVisible as
        /// it is. It creates the collection only if none exists.
        /// </summary>
        public void setTicket(ComandaModel ticket)
        {
            if (Items == null)
            {
                Items = new ObservableCollection<ComandaModel>();
            }

            Items.Add(ticket);
        }

        /// <summary>
        /// Replaces the whole list, so bindings see a new Items. It then updates the empty state
        /// and closes the loading dialog that onOpenTapped opened.
        /// </summary>
        public async void setTickets(List<ComandaModel> items)
        {
            Items = new ObservableCollection<ComandaModel>(items);

            await Task.Delay(10);

            if (Items.Count == 0)
            {
                ImgContentVisible = true;
            }
            else
            {
                ImgContentVisible = false;
            }

            await KitchenView.Instance.dialogLoading.Close();
        }

        /// <summary>
        /// Leaves Items as it is. It only re-evaluates the empty state and closes the loading
        /// dialog.
        /// </summary>
        public async void setDone()
        {
            if (Items.Count == 0)
            {
                ImgContentVisible = true;
            }
            else
            {
                ImgContentVisible = false;
            }

            await KitchenView.Instance.dialogLoading.Close();
        }

        /// <summary>
        /// Items is read again on every pass, so a collection swapped in between ticks is picked
        /// up. Tickets with any status other than 0 keep their last timer value.
        /// </summary>
        public async Task onTimerUpdate()
        {
            while (isTimer)
            {

                for (int i = 0; i < Items.Count; i++)
                {
                    var x = Items[i];
                    if (x.status == 0)
                    {
                        // Time elapsed since the ticket was made, across midnight too. Example:
                        // now 10:00:05, ticket 10:00:00 gives 00:00:05.
                        x.timer = DateTime.Now - x.date;
                    }
                }
                await Task.Delay(1000); // Esperar 1 segundo
            }
        }

        //
        // commands 
        private void onDoneTapped()
        {
            // Shows tickets with status 1. Unlike onOpenTapped, this opens no loading dialog.
            var items = Ticket.Get(1);
            Items = new ObservableCollection<ComandaModel>(items);
        }

        private async void onOpenTapped()
        {
            // This method does not close the dialog. setTickets or setDone close it.
            await KitchenView.Instance.dialogLoading.Show();

            var items = Ticket.Get(0);
            Items = new ObservableCollection<ComandaModel>(items);
        }

        private async void onSettingsTapped()
        {
            await KitchenView.Instance.dialogSettings.Show();
        }

        /// <summary>
        /// Toggles status between 0 and 1, so a done ticket (1) goes back to open (0). Any other
        /// status is sent to Ticket.Done unchanged.
        /// </summary>
        private async void onTicketDoneTapped(ComandaModel model)
        {
            if (model.status == 0)
            {
                model.status = 1;
            }
            else if (model.status == 1)
            {
                model.status = 0;
            }

            Ticket.Done(model);
        }

        private async void onTicketItemTapped(InventaryModel item)
        {
            // The flip happens first, so the count of unfinished items below already includes this
            // change.
            item.status = !item.status;

            // Walks the visual tree of the ticket list down to each ticket's btnDone, through
            // mainBorder and subBorder and three more levels. The button is enabled only when
            // every item of its ticket has status true. For example, a ticket with 3 items and 2
            // done gives a count of 1, so its button stays disabled.
            foreach (var child in KitchenView.Instance.mainItems.GetTemplateChildren())
            {
                foreach (var visual in child.GetVisualChildren())
                {
                    // find parent border
                    foreach (var item1 in visual.GetVisualChildren())
                    {
                        if (item1 is not Control control1) { continue; }
                        if (control1.Name != "mainBorder") { continue; }

                        // find sub border
                        foreach (var item2 in control1.GetVisualChildren())
                        {
                            if (item2 is not Control control2 || control2.Name != "subBorder") { continue; }

                            foreach (var item3 in item2.GetVisualChildren())
                            {
                                foreach (var item4 in item3.GetVisualChildren())
                                {
                                    foreach (var control in item4.GetVisualChildren())
                                    {
                                        if (control is not Control control3 || control3.Name != "btnDone") { continue; }

                                        var button = control3 as Button;

                                        var items = ((ComandaModel)button.CommandParameter).items.ToList();
                                        var count = ((ComandaModel)button.CommandParameter).items.Where(x => x.status == false).Count();

                                        // Tickets that don't contain the tapped item are skipped.
                                        // In both cases break leaves the innermost loop once
                                        // btnDone has been found.
                                        if (items.Where(x => x == item).FirstOrDefault() == null) { break; }

                                        if (count > 0)
                                        {
                                            button.IsEnabled = false;
                                        }
                                        else
                                        {
                                            button.IsEnabled = true;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reported only after the buttons have been updated.
            Ticket.ItemStatus(item);
        }

        public void onTicketDelete(ComandaModel item)
        {
            // Matches by id, not by reference, so a different instance with the same id removes
            // the listed ticket. The empty state is not updated here.
            var tk = Items.Where(x => x.id == item.id).FirstOrDefault();

            if (tk != null)
            {
                Items.Remove(tk);
            }
        }

        /// <summary>
        /// Updates only the bound value and does not call Ticket.SetComanda.
        /// </summary>
        public void onSetComanda(ComandasModel comanda)
        {
            Comanda = comanda;
        }
    }
}
