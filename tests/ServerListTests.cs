using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using GalroTo.Models;
using GalroTo.ViewModels;
using GalroTo.Views;

namespace GalroTo.Tests
{
    public class ServerListTests
    {
        /// <summary>
        /// Single makes the lookup fail if the window holds no carousel or empty label, or more
        /// than one.
        /// </summary>
        private static (Carousel carousel, Label empty) OpenMainWindow()
        {
            var window = new MainWindow();
            window.Show();
            var carousel = window.GetVisualDescendants().OfType<Carousel>().Single();
            var empty = window.GetVisualDescendants().OfType<Label>().Single(x => x.Content as string == "No se encontraron servidores");
            return (carousel, empty);
        }

        [AvaloniaFact]
        public void Start_ShowsTheSavedHostsOrTheEmptyPicture()
        {
            TestApp.WriteConfig(new SettingsModel { hosts = ["10.1.1.1", "10.1.1.2"] });
            var (carousel, empty) = OpenMainWindow();

            Assert.Equal(["10.1.1.1", "10.1.1.2"], carousel.Items.Cast<HostModel>().Select(x => x.Address));
            Assert.True(carousel.IsEffectivelyVisible);
            Assert.False(empty.IsEffectivelyVisible);

            // A second window with no hosts saved: the carousel must hide and the empty label must
            // show.
            TestApp.WriteConfig(new SettingsModel());
            (carousel, empty) = OpenMainWindow();

            Assert.Empty(carousel.Items);
            Assert.False(carousel.IsEffectivelyVisible);
            Assert.True(empty.IsEffectivelyVisible);
        }

        [AvaloniaFact]
        public void Browse_MovesThroughTheHostsAndStaysInsideTheList()
        {
            TestApp.WriteConfig(new SettingsModel { hosts = ["10.1.1.1", "10.1.1.2", "10.1.1.3"] });
            var (carousel, _) = OpenMainWindow();
            var servers = (ServerViewModel)carousel.DataContext!;

            // Previous at the first host stays at 0. Three Nexts over three hosts stop at the last
            // index, 2, instead of wrapping.
            servers.PreviousCommand.Execute(null);
            Assert.Equal(0, carousel.SelectedIndex);
            for (int i = 0; i < 3; i++) { servers.NextCommand.Execute(null); }
            Assert.Equal(2, carousel.SelectedIndex);
            servers.PreviousCommand.Execute(null);
            Assert.Equal("10.1.1.2", ((HostModel)carousel.SelectedItem!).Address);
        }

        [AvaloniaFact]
        public void Scan_FindsTheServerOfTheNetworkAndDetenerStopsIt()
        {
            using var stub = new PosStub("127.0.0.254");
            TestApp.WriteConfig(new SettingsModel { hosts = ["10.1.1.1"] });
            var (carousel, _) = OpenMainWindow();
            var servers = (ServerViewModel)carousel.DataContext!;
            servers.Hosts = ["127.0.0.1"];
            servers.HostIndex = 0;

            servers.ScanCommand.Execute(null);
            // While a scan runs, the button title reads Detener.
            Assert.Equal("Detener", servers.TitleScan);
            PosStub.WaitFor(() => servers.Items.Count == 1);
            Assert.Equal("127.0.0.254", servers.Items[0].Address);

            // The second execute stops the scan, the third starts it again and the fourth stops it
            // at once. Afterwards, no host may appear and isScan must be false.
            servers.ScanCommand.Execute(null);
            Assert.Equal("Buscar", servers.TitleScan);
            servers.ScanCommand.Execute(null);
            servers.ScanCommand.Execute(null);
            // Four seconds of dispatcher jobs give any pending probe time to report late.
            var end = DateTime.Now.AddSeconds(4);
            while (DateTime.Now < end) { PosStub.RunJobs(); }
            Assert.Empty(servers.Items);
            Assert.False(servers.isScan);
        }

        [AvaloniaFact]
        public void Delete_AnsweredYes_RemovesTheHostFromTheListAndConfig()
        {
            TestApp.WriteConfig(new SettingsModel { hosts = ["10.1.1.1", "10.1.1.2"] });
            var (carousel, _) = OpenMainWindow();
            var servers = (ServerViewModel)carousel.DataContext!;
            var window = (Window)TopLevel.GetTopLevel(carousel)!;

            // Deleting asks for confirmation first; the test finds the dialog by its Yes button.
            servers.HostDeleteCommand.Execute(servers.Items[0]);
            Button? yes = null;
            PosStub.WaitFor(() => (yes = window.GetVisualDescendants().OfType<Button>().FirstOrDefault(x => x.Content as string == "Yes")) != null);
            // Runs the Yes button's command directly instead of clicking it.
            yes!.Command!.Execute(yes.CommandParameter);

            PosStub.WaitFor(() => servers.Items.Count == 1);
            Assert.Equal("10.1.1.2", servers.Items[0].Address);
            // The removal must be saved to config.json as well.
            Assert.Equal(["10.1.1.2"], TestApp.ReadConfig().hosts);
        }
    }
}
