using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using GalroTo.Models;
using GalroTo.Views;

namespace GalroTo.Tests
{
    public class ServerListTests
    {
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

            TestApp.WriteConfig(new SettingsModel());
            (carousel, empty) = OpenMainWindow();

            Assert.Empty(carousel.Items);
            Assert.False(carousel.IsEffectivelyVisible);
            Assert.True(empty.IsEffectivelyVisible);
        }
    }
}
