using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using GalroTo.Models;
using GalroTo.ViewModels;
using GalroTo.Views;

namespace GalroTo.Tests
{
    /// <summary>
    /// The kitchen jobs, from Conectar on, against the POS server stand-in.
    /// </summary>
    public class KitchenTests
    {
        /// <summary>
        /// Order numbers of the loaded tickets in list order, for comparing against an expected
        /// card sequence.
        /// </summary>
        private static int[] Orders(KitchenViewModel kitchen) => kitchen.Items.Select(x => x.order).ToArray();

        [AvaloniaFact]
        public void Connect_SavesTheHostAndOpensTheKitchen()
        {
            using var stub = new PosStub();
            PosStub.Connect(out var window);

            // Connect has already waited for the kitchen screen, so the host must be saved in
            // config.json by now.
            Assert.Equal(["127.0.0.1"], TestApp.ReadConfig().hosts);
            window.Close();
        }

        [AvaloniaFact]
        public void Connect_WithNoServer_HidesTheOverlayAndStaysOnTheList()
        {
            TestApp.WriteConfig(new SettingsModel());
            var window = new MainWindow();
            window.Show();
            var list = MainViewModel.Instance.Content;
            ((ServerViewModel)list.DataContext!).HostCommand.Execute(new HostModel { Address = "127.0.0.1" });
            // HostCommand shows the overlay at once, before the failed connect has been handled.
            Assert.True(Controls.LoadingDialog.Instance!.IsVisible);

            PosStub.WaitFor(() => !Controls.LoadingDialog.Instance.IsVisible);
            // Content being the very same view proves that no navigation happened.
            Assert.Same(list, MainViewModel.Instance.Content);
            Assert.Empty(TestApp.ReadConfig().hosts);
            window.Close();
        }

        [AvaloniaFact]
        public void Open_LoadsTheComandasOpenTicketsWithRunningTimers()
        {
            using var stub = new PosStub();
            var kitchen = PosStub.Connect(out var window);

            // Only comanda 1's open tickets load, in this order.
            Assert.Equal([101, 102], Orders(kitchen));
            Assert.False(kitchen.ImgContentVisible);
            Assert.Equal(["Sin cebolla", "Queso extra"], kitchen.Items[0].items[0].variantes);
            // After the timer passes one second, the card's label must show that same value in
            // h:mm:ss form, with no leading zero on the hour; for example, one second gives
            // 0:00:01.
            PosStub.WaitFor(() => kitchen.Items[0].timer >= TimeSpan.FromSeconds(1));
            var timer = kitchen.Items[0].timer;
            Assert.Contains(window.GetVisualDescendants().OfType<Label>(), x => x.DataContext == kitchen.Items[0] && x.Content as string == timer.ToString(@"%h\:mm\:ss"));
            window.Close();
        }

        [AvaloniaFact]
        public void Refresh_ShowsTheOverlayUntilTheTicketsArrive()
        {
            using var stub = new PosStub();
            var kitchen = PosStub.Connect(out var window);

            kitchen.OpenCommand.Execute(null);
            // OpenCommand first shows the TicketLoading overlay. The second wait needs it hidden
            // again with both tickets back, so it stays up until the reply is handled.
            PosStub.WaitFor(() => KitchenView.Instance.FindControl<TicketLoading>("dialogLoading")!.IsVisible);
            PosStub.WaitFor(() => !KitchenView.Instance.FindControl<TicketLoading>("dialogLoading")!.IsVisible && kitchen.Items.Count == 2);
            window.Close();
        }

        [AvaloniaFact]
        public void TickDish_EnablesTheDoneButtonOnlyWithNoOpenDishAndReachesTheServer()
        {
            using var stub = new PosStub();
            var kitchen = PosStub.Connect(out var window);
            var ticket = kitchen.Items[0];
            window.UpdateLayout();
            // One btnDone per card, in display order. The second card's button stays enabled
            // throughout, whatever happens to the first card's dishes.
            var buttons = window.GetVisualDescendants().OfType<Button>().Where(x => x.Name == "btnDone").ToList();

            // Ticking is a toggle. Dish 0 on, then dish 1 on, enables the first button; dish 1
            // again switches it back off and disables the button.
            kitchen.TicketItemCommand.Execute(ticket.items[0]);
            Assert.True(ticket.items[0].status);
            Assert.Equal([false, true], buttons.Select(x => x.IsEnabled));
            kitchen.TicketItemCommand.Execute(ticket.items[1]);
            Assert.Equal([true, true], buttons.Select(x => x.IsEnabled));
            kitchen.TicketItemCommand.Execute(ticket.items[1]);
            Assert.Equal([false, true], buttons.Select(x => x.IsEnabled));

            // Keeping the old collection lets the wait tell a fresh load apart, since the count is
            // 2 both before and after.
            var before = kitchen.Items;
            kitchen.OpenCommand.Execute(null);
            PosStub.WaitFor(() => kitchen.Items != before && kitchen.Items.Count == 2);
            // The reloaded state, dish 0 done and dish 1 open, shows that every toggle reached the
            // server.
            Assert.Equal([true, false], kitchen.Items[0].items.Select(x => x.status));
            window.Close();
        }

        /// <summary>
        /// A plain Fact with no window or server; the view model is driven directly.
        /// </summary>
        [Fact]
        public void Timer_IsTheTimeSinceTheTicketAcrossMidnight()
        {
            SettingManager.Load();
            var kitchen = new KitchenViewModel();
            // Dated ten seconds before today's midnight, so the elapsed time crosses a day
            // boundary and must still count from the full date.
            var ticket = new ComandaModel { date = DateTime.Today.AddSeconds(-10) };
            kitchen.Items.Add(ticket);

            var before = DateTime.Now - ticket.date;
            // isTimer is on for one update only. The returned task is not awaited, so the
            // assertion expects the timer to be set before onTimerUpdate first yields.
            kitchen.isTimer = true;
            _ = kitchen.onTimerUpdate();
            kitchen.isTimer = false;

            // The timer must lie between the elapsed times measured just before and just after the
            // update. For example, that is 10 s plus the time since midnight.
            Assert.InRange(ticket.timer, before, DateTime.Now - ticket.date);
        }

        [AvaloniaFact]
        public void FinishTicket_ChangesItsCardAndTheServerKeepsIt()
        {
            using var stub = new PosStub();
            var kitchen = PosStub.Connect(out var window);
            var ticket = kitchen.Items[0];
            window.UpdateLayout();
            // The only Button whose CommandParameter is this ticket, which is its done button.
            var card = window.GetVisualDescendants().OfType<Button>().Single(x => x.CommandParameter == ticket);
            // The card header is found by its fixed height of 60. Its brush is compared as text
            // before and after finishing.
            var header = window.GetVisualDescendants().OfType<Border>().First(x => x.DataContext == ticket && x.Height == 60);
            var openBrush = header.Background!.ToString();

            // Finishing sets status 1 locally, relabels the button to Reabrir and recolours the
            // header.
            kitchen.TicketDoneCommand.Execute(ticket);

            Assert.Equal(1, ticket.status);
            Assert.Equal("Reabrir", card.Content);
            Assert.NotEqual(openBrush, header.Background!.ToString());
            kitchen.OpenCommand.Execute(null);
            // The finished ticket is no longer among the open tickets, so only 102 is left.
            PosStub.WaitFor(() => kitchen.Items.Count == 1);
            Assert.Equal([102], Orders(kitchen));

            // DoneCommand loads the finished tickets: the new 101 plus 99, which must already be
            // done in the server's data. They are sorted because the order of the reply is not
            // checked.
            kitchen.DoneCommand.Execute(null);
            PosStub.WaitFor(() => kitchen.Items.Count == 2);
            Assert.Equal([99, 101], Orders(kitchen).Order());
            window.Close();
        }

        [AvaloniaFact]
        public void ServerPushes_AddOnceAndRemoveCards()
        {
            using var stub = new PosStub();
            var kitchen = PosStub.Connect(out var window);
            // Ticket 7 belongs to comanda 1 with order 103. The third push copies it to comanda 2
            // with order 203, which this display must never receive.
            var json = """{"id":7,"comanda":1,"order":103,"name":"Mesa 9","status":0,"items":[{"id":71,"name":"Sopa","count":1,"variantes":[],"anotation":"","status":false}]}""";

            stub.Send("new " + json);
            // Sent twice, so the view must keep a single card for one id.
            stub.Send("new " + json);
            stub.Send("new " + json.Replace("\"comanda\":1", "\"comanda\":2").Replace("103", "203"));
            // Three cards: the two loaded tickets plus ticket 7, shown once.
            PosStub.WaitFor(() => kitchen.Items.Count == 3);
            // Deleting ticket 1 removes the card with order 101, which leaves 102 and 103.
            stub.Send("delete 1");
            PosStub.WaitFor(() => kitchen.Items.Count == 2);

            Assert.Equal([102, 103], Orders(kitchen));
            window.Close();
        }

        [AvaloniaFact]
        public void Settings_SavesTheChosenComandaAndShowsItsTickets()
        {
            using var stub = new PosStub();
            var kitchen = PosStub.Connect(out var window);
            var dialog = SettingsDialog.Instance;

            kitchen.SettingsCommand.Execute(null);
            // The dialog lists both of the server's comandas, with the saved comanda 1 preselected
            // at index 0.
            PosStub.WaitFor(() => dialog.IsVisible && dialog.Items.Count == 2);
            var combo = dialog.FindControl<ComboBox>("cmbComandas")!;
            Assert.Equal(0, combo.SelectedIndex);

            // Index 1 is Barra, with id 2. Saving sends it, the server answers SetComanda, and the
            // kitchen takes the new name.
            combo.SelectedIndex = 1;
            dialog.FindControl<Button>("btnSave")!.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            PosStub.WaitFor(() => !dialog.IsVisible && kitchen.Comanda.name == "Barra");
            Assert.Equal(2, TestApp.ReadConfig().comanda.id);

            // Now only comanda 2's open ticket, order 201, comes back.
            kitchen.OpenCommand.Execute(null);
            PosStub.WaitFor(() => kitchen.Items.Count == 1);
            Assert.Equal([201], Orders(kitchen));
            window.Close();
        }
    }
}
