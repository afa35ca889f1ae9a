// Stand-in for Xamarin.Essentials' device calls: only the members the app calls. The screen,
// the network and the stored values are this machine's; a test may set the screen and network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static Android.App.Activity Activity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            Activity = activity;
        }
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>Ancho en píxeles.</summary>
        public double Width { get; }

        /// <summary>Alto en píxeles.</summary>
        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 1920);
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Internet = 4,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Versión de la app: la del ensamblado de la actividad que inició Platform.Init.
        /// </summary>
        public static string CurrentVersion => Platform.Activity?.GetType().Assembly.GetName().Version?.ToString(3);
    }

    /// <summary>
    /// Keeps its values in a file of the user's local application data folder, so they outlive
    /// the process as on a phone.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object locker = new object();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "TallerRaldevoApp", "securestorage.json");

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static Task<string> GetAsync(string key)
        {
            lock (locker)
            {
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (locker)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return Task.CompletedTask;
            }
        }
    }
}
