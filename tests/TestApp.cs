/*
 * Redirects XDG_DATA_HOME to a per-process temporary folder before any test code runs, and starts
 * the program's App on Avalonia's headless platform. Tests then seed and inspect config.json in
 * that folder through the write and read helpers, with parallel runs turned off.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Headless;
using GalroTo;
using GalroTo.Models;
using Newtonsoft.Json;

[assembly: AvaloniaTestApplication(typeof(GalroTo.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalroTo.Tests
{
    /// <summary>
    /// Runs the tests on the program's own App, headless, with config.json in a temporary folder.
    /// </summary>
    public static class TestApp
    {
        /// <summary>
        /// The process id keeps test runs happening at the same time from sharing one folder.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "galroto-tests-" + Environment.ProcessId);

        /// <summary>
        /// Runs when this assembly loads, before any test touches the environment.
        /// </summary>
        [ModuleInitializer]
        internal static void PointSettingsAtTemp()
        {
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
        }

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

        public static void WriteConfig(SettingsModel settings)
        {
            // Replaces the whole file each time.
            File.WriteAllText(Path.Combine(DataFolder, "config.json"), JsonConvert.SerializeObject(settings));
        }

        public static SettingsModel ReadConfig()
        {
            // The null-forgiving operator hides a null result if the file contains the JSON
            // literal null.
            return JsonConvert.DeserializeObject<SettingsModel>(File.ReadAllText(Path.Combine(DataFolder, "config.json")))!;
        }
    }
}
