/*
 * Keeps one shared SettingsModel, loaded from and saved to config.json in the local application
 * data folder, which is created if missing.
 */
using GalroTo.Models;
using Newtonsoft.Json;

namespace GalroTo
{
    public static class SettingManager
    {
        static string Root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        public static SettingsModel? Settings { get; private set; }


        public static bool Load()
        {
            try
            {
                if (File.Exists(Path.Combine(Root, "config.json")))
                {
                    Settings = JsonConvert.DeserializeObject<SettingsModel>(File.ReadAllText(Path.Combine(Root, "config.json")));
                }

                // Defaults are created and written only when nothing was loaded, for example when
                // no file exists on first run. Save's result is ignored, so Load still returns
                // true.
                if (Settings == null)
                {
                    Settings = new();
                    Save();
                }

                return true;
            }
            catch (Exception ex)
            {
                // A file that cannot be read or parsed leaves defaults in memory and the file
                // untouched, and Load returns false.
                Settings = new();
                return false;
            }
        }

        public static bool Save()
        {
            try
            {
                File.WriteAllText(Path.Combine(Root, "config.json"), JsonConvert.SerializeObject(Settings, Newtonsoft.Json.Formatting.Indented));
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
