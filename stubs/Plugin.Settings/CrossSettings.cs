// Stand-in for Xam.Plugins.Settings (not served): the phone's key-value preferences, kept for real
// in a JSON file under the user's local application data, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new PlikUstawien();
    }

    class PlikUstawien : ISettings
    {
        static string Sciezka => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TicketScanner", "settings.json");

        static Dictionary<string, string> Wczytaj() =>
            File.Exists(Sciezka) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Sciezka)) : new Dictionary<string, string>();

        static bool Zapisz(string key, string value)
        {
            var wartosci = Wczytaj();
            wartosci[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Sciezka));
            File.WriteAllText(Sciezka, JsonSerializer.Serialize(wartosci));
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue) => Wczytaj().TryGetValue(key, out var v) ? v : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) => Wczytaj().TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => Zapisz(key, value);

        public bool AddOrUpdateValue(string key, int value) => Zapisz(key, value.ToString());
    }
}
