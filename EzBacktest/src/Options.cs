/*
 * Keeps the program's settings in memory as sections of key/value pairs, loaded once from a file
 * and written back whole on every change. SettingsFile parses and saves the file and hands out
 * sections, creating each one on first use, and every SettingsSection writes through its file's
 * Save. Options holds the one shared SettingsFile and a few typed simulation settings read through
 * it. All access locks the SettingsFile object, so sections and values change under a single lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EzBacktest
{
    /// <summary>
    /// The program's settings, kept in one plain text file in the user's application-data folder
    /// as "[section]" lines followed by "key=value" lines.
    /// </summary>
    class SettingsFile
    {
        readonly string path;
        /// <summary>
        /// Section names ignore case, and sorting means Save writes the sections alphabetically
        /// whatever order the file had.
        /// </summary>
        readonly SortedDictionary<string, SettingsSection> sections = new SortedDictionary<string, SettingsSection>(StringComparer.InvariantCultureIgnoreCase);

        public SettingsFile(string path)
        {
            this.path = path;
            if (!File.Exists(path))
                return;

            SettingsSection section = null;
            // Lines before the first header and lines with no '=' are skipped. The key is the text
            // before the first '=', so "a=b=c" gives key "a" and value "b=c", and a repeated key
            // keeps its last value.
            foreach (var line in File.ReadAllLines(path))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = this[line.Substring(1, line.Length - 2)];
                else if (section != null && line.Contains("="))
                    section.Values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
        }

        public SettingsSection this[string section]
        {
            get
            {
                // This is the same lock that SettingsSection takes through lock(file), so the
                // section list and its values share one guard.
                lock (this)
                {
                    if (!sections.ContainsKey(section))
                        sections.Add(section, new SettingsSection(this));
                    return sections[section];
                }
            }
        }

        public IEnumerable<KeyValuePair<string, SettingsSection>> Sections
        {
            // Returns a copied list, so callers can loop over it while other code adds sections.
            get { lock (this) return sections.ToList(); }
        }

        public string Get(string section, string key, string defaultValue)
        {
            return this[section].Get(key, defaultValue);
        }

        internal void Save()
        {
            lock (this)
            {
                // Creates the folder on first save, when the application-data subfolder may not
                // exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // CreateText overwrites the file, so every save rewrites every section in full.
                using (var writer = File.CreateText(path))
                    foreach (var section in sections)
                    {
                        writer.WriteLine("[" + section.Key + "]");
                        foreach (var pair in section.Value.Values)
                            writer.WriteLine(pair.Key + "=" + pair.Value);
                    }
            }
        }
    }

    class SettingsSection
    {
        readonly SettingsFile file;
        internal readonly SortedDictionary<string, string> Values = new SortedDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        public SettingsSection(SettingsFile file)
        {
            this.file = file;
        }

        public bool Has(string key)
        {
            lock (file) return Values.ContainsKey(key);
        }

        /// <summary>
        /// A missing key keeps the default, so that the options window lists every setting read.
        /// </summary>
        public string Get(string key, string defaultValue)
        {
            lock (file)
            {
                // Storing the default also saves the file, so the first read of any key writes it
                // to disk.
                if (!Values.ContainsKey(key))
                    Put(key, defaultValue);
                return Values[key];
            }
        }

        public void Put(string key, string value)
        {
            lock (file)
            {
                // A null value is stored as "", and every Put rewrites the whole file.
                Values[key] = value ?? "";
                file.Save();
            }
        }

        public bool GetFlag(string key, bool defaultValue)
        {
            bool flag;
            // The default is stored as "True" or "False". A stored value that does not parse
            // returns the default and leaves the stored text unchanged.
            return bool.TryParse(Get(key, defaultValue.ToString()), out flag) ? flag : defaultValue;
        }

        public void PutFlag(string key, bool value)
        {
            Put(key, value.ToString());
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(Get(key, defaultValue.ToString()), out value) ? value : defaultValue;
        }

        public void PutInt(string key, int value)
        {
            Put(key, value.ToString());
        }
    }

    static class Options
    {
        /// <summary>
        /// Built on the first use of Options, which reads the file; every later access in the
        /// program shares this one instance.
        /// </summary>
        public static SettingsFile Settings = new SettingsFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EzBacktest", "settings.ini"));

        /// <summary>
        /// The end of portfolio simulations: today unless the settings hold a date.
        /// </summary>
        public static DateTime SimulateToDate
        {
            get
            {
                DateTime d;
                // An empty or unparsable stored date falls back to today. Because Get stores the
                // "" default, the key still shows in the options window.
                return DateTime.TryParse(Settings.Get("Simulation", "Simulate to date", ""), out d) ? d : DateTime.Today;
            }
        }

        public static bool ReinvestDividends
        {
            get { return Settings["Simulation"].GetFlag("Reinvest dividends", true); }
        }
    }
}
