using System.Diagnostics;
using Avalonia.Threading;
using GalroTo.Models;
using GalroTo.ViewModels;
using GalroTo.Views;

namespace GalroTo.Tests
{
    /// <summary>
    /// The POS server stand-in of stubs/, started on a loopback address (127.0.0.1 unless told) with
    /// its own data.json.
    /// </summary>
    internal sealed class PosStub : IDisposable
    {
        private readonly Process process;

        public PosStub(string address = "127.0.0.1")
        {
            process = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "PosServer.dll"), address])
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            })!;

            while (process.StandardOutput.ReadLine() is string line && !line.StartsWith("listening")) { }
        }

        public void Send(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }

        /// <summary>
        /// Runs the UI thread's jobs until the condition holds, for ten seconds at the most, then
        /// for a tenth of a second more, so that what the last reply started is done too.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                RunJobs();
            }

            var settled = DateTime.Now.AddMilliseconds(100);
            while (DateTime.Now < settled)
            {
                RunJobs();
            }
        }

        public static void RunJobs()
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(20);
        }

        /// <summary>
        /// Opens the main window with comanda 1 saved and connects to the stand-in as Conectar does.
        /// </summary>
        public static KitchenViewModel Connect(out MainWindow window)
        {
            TestApp.WriteConfig(new SettingsModel { comanda = new ComandasModel { id = 1, name = "Cocina" } });
            window = new MainWindow();
            window.Show();
            var servers = (ServerViewModel)MainViewModel.Instance.Content.DataContext!;
            servers.HostCommand.Execute(new HostModel { Address = "127.0.0.1" });

            WaitFor(() => MainViewModel.Instance.Content is KitchenView view && view.DataContext == KitchenViewModel.Instance && KitchenViewModel.Instance.Items.Count > 0);
            return KitchenViewModel.Instance;
        }
    }
}
