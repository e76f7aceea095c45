// Stand-in for the Tizen platform's .NET API (Tizen, Tizen.Applications, Tizen.System): plain
// behaviour on standard output and environment variables, with only the members the programs call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Tizen
{
    public static class Log
    {
        public static void Debug(string tag, string message) => Console.WriteLine($"D/{tag}: {message}");
        public static void Info(string tag, string message) => Console.WriteLine($"I/{tag}: {message}");
        public static void Error(string tag, string message) => Console.WriteLine($"E/{tag}: {message}");
    }
}

namespace Tizen.Applications
{
    /// <summary>
    /// Key and value pairs, encoded as base64 of "key=value" lines.
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        public void AddItem(string key, string value) => items[key] = value;

        public string Encode() => Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString()));

        public static Bundle Decode(string encoded)
        {
            var bundle = new Bundle();
            foreach (string item in Encoding.UTF8.GetString(Convert.FromBase64String(encoded)).Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = item.Split('=', 2);
                bundle.AddItem(pair[0], pair[1]);
            }
            return bundle;
        }

        public override string ToString() => string.Join("\n", items.Select(item => item.Key + "=" + item.Value));
    }
}

namespace Tizen.System
{
    public class WallpaperHomeScreenChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The home-screen wallpaper setting starts from TIZEN_WALLPAPER_HOME_SCREEN; the input line
    /// "wallpaper PATH" changes it.
    /// </summary>
    public static class SystemSettings
    {
        private static string wallpaperHomeScreen = Environment.GetEnvironmentVariable("TIZEN_WALLPAPER_HOME_SCREEN");

        public static string WallpaperHomeScreen => wallpaperHomeScreen ?? throw new InvalidOperationException("the home-screen wallpaper setting can't be read");

        public static event EventHandler<WallpaperHomeScreenChangedEventArgs> WallpaperHomeScreenChanged;

        internal static void SetWallpaperHomeScreen(string path)
        {
            wallpaperHomeScreen = path;
            WallpaperHomeScreenChanged?.Invoke(null, new WallpaperHomeScreenChangedEventArgs());
        }
    }
}
