// Stand-in for the Unity Localization package, written from this project's calls. String tables are
// tab-separated files, Localization/<table>.tsv beside the game: a header "key", then one column per
// locale code, then a row per entry. The locales are the columns; the first is selected at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public string Code { get; }
        public LocaleIdentifier(string code) { Code = code; }
        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);
    }

    public sealed class Locale
    {
        public LocaleIdentifier Identifier { get; }
        /// <summary>
        /// Here a Locale is a plain class made from a column code and compared by reference, while
        /// in the Localization package Locale is a ScriptableObject asset.
        /// </summary>
        internal Locale(string code) { Identifier = code; }
    }

    [Serializable]
    public class LocalizedString
    {
        public string TableReference;
        public string TableEntryReference;
    }
}

namespace UnityEngine.Localization.Settings
{
    public sealed class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
        public Locale GetLocale(LocaleIdentifier id) => Locales.FirstOrDefault(l => l.Identifier.Code == id.Code);
    }

    public static class LocalizationSettings
    {
        private static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables =
            new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        private static LocalesProvider available;
        private static Locale selected;

        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Localization");

        public static event Action<Locale> SelectedLocaleChanged;

        public static LocalesProvider AvailableLocales
        {
            get
            {
                if (available != null) return available;
                available = new LocalesProvider();
                var files = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.tsv") : new string[0];
                foreach (string code in files.SelectMany(f => File.ReadLines(f).First().Split('\t').Skip(1)).Distinct())
                    available.Locales.Add(new Locale(code));
                return available;
            }
        }

        /// <summary>Selecting another locale refreshes every enabled LocalizeStringEvent.</summary>
        public static Locale SelectedLocale
        {
            // With nothing selected, this stub takes the first locale column it finds. The package
            // instead asks its startup locale selectors, such as the system language, to choose
            // one.
            get => selected ??= AvailableLocales.Locales.FirstOrDefault();
            set
            {
                if (value == null || value == SelectedLocale) return;
                selected = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        internal static string GetString(string table, string entry)
        {
            if (!tables.TryGetValue(table, out var rows))
            {
                rows = new Dictionary<string, Dictionary<string, string>>();
                string file = Path.Combine(Folder, table + ".tsv");
                if (File.Exists(file))
                {
                    string[] lines = File.ReadAllLines(file);
                    string[] codes = lines[0].Split('\t');
                    foreach (string[] cells in lines.Skip(1).Where(l => l.Length > 0).Select(l => l.Split('\t')))
                    {
                        rows[cells[0]] = Enumerable.Range(1, Math.Min(codes.Length, cells.Length) - 1).ToDictionary(i => codes[i], i => cells[i]);
                    }
                }
                tables[table] = rows;
            }
            string code = SelectedLocale?.Identifier.Code ?? "";
            return rows.TryGetValue(entry, out var row) && row.TryGetValue(code, out string text)
                ? text
                : $"No translation found for '{entry}' in {table}";
        }

        internal static void Reset()
        {
            selected = null;
            SelectedLocaleChanged = null;
        }
    }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        public LocalizedString StringReference = new LocalizedString();
        public UnityEvent<string> OnUpdateString = new UnityEvent<string>();

        /// <summary>Sends the entry's text in the selected locale to OnUpdateString; with no entry set, nothing.</summary>
        public void RefreshString()
        {
            if (string.IsNullOrEmpty(StringReference.TableReference) || string.IsNullOrEmpty(StringReference.TableEntryReference)) return;
            OnUpdateString.Invoke(LocalizationSettings.GetString(StringReference.TableReference, StringReference.TableEntryReference));
        }

        private void OnEnable()
        {
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
            RefreshString();
        }

        private void OnDisable() => LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;

        private void OnLocaleChanged(Locale locale) => RefreshString();
    }
}
