using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Global
{
    /// <summary>
    /// Reads and writes INI text: "[Section]" lines, "key=value" lines under them, and comment lines
    /// starting with ; or #. It is opened from a file (Close writes any changes back to it) or from a
    /// string (PerformFlush rebuilds the text that ToString returns). Comments are not kept when the
    /// text is rebuilt.
    /// </summary>
    public class INIParser
    {
        private string iniPath;
        private string iniString = string.Empty;
        private bool changed;
        private readonly OrderedDictionary<string, OrderedDictionary<string, string>> sections =
            new OrderedDictionary<string, OrderedDictionary<string, string>>();

        /// <summary>
        /// A missing file opens as empty; it is created by the first Close after a write.
        /// </summary>
        public void Open(string path)
        {
            iniPath = path;
            Parse(File.Exists(path) ? File.ReadAllText(path) : string.Empty);
        }

        /// <summary>
        /// Null or empty text opens as empty.
        /// </summary>
        public void OpenFromString(string ini)
        {
            iniPath = null;
            Parse(ini ?? string.Empty);
        }

        public void Close()
        {
            PerformFlush();
            iniPath = null;
            Parse(string.Empty);
        }

        public bool IsSectionExists(string section)
        {
            return sections.ContainsKey(section);
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            if (sections.TryGetValue(section, out var keys) && keys.TryGetValue(key, out var value))
            {
                return value;
            }
            return defaultValue;
        }

        public int ReadValue(string section, string key, int defaultValue)
        {
            return int.TryParse(ReadValue(section, key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        public bool ReadValue(string section, string key, bool defaultValue)
        {
            return bool.TryParse(ReadValue(section, key, string.Empty), out bool value) ? value : defaultValue;
        }

        /// <summary>
        /// Adds the section and key when missing.
        /// </summary>
        public void WriteValue(string section, string key, string value)
        {
            if (!sections.TryGetValue(section, out var keys))
            {
                keys = new OrderedDictionary<string, string>();
                sections.Add(section, keys);
            }
            if (!keys.TryGetValue(key, out var old) || old != value)
            {
                keys[key] = value;
                changed = true;
            }
        }

        public void WriteValue(string section, string key, int value)
        {
            WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteValue(string section, string key, bool value)
        {
            WriteValue(section, key, value.ToString());
        }

        /// <summary>
        /// After a change, rebuilds the text and, when opened from a file, writes it there.
        /// </summary>
        public void PerformFlush()
        {
            if (!changed)
            {
                return;
            }
            var text = new StringBuilder();
            foreach (var section in sections)
            {
                if (text.Length > 0)
                {
                    text.AppendLine();
                }
                text.Append('[').Append(section.Key).AppendLine("]");
                foreach (var pair in section.Value)
                {
                    text.Append(pair.Key).Append('=').AppendLine(pair.Value);
                }
            }
            iniString = text.ToString();
            if (iniPath != null)
            {
                File.WriteAllText(iniPath, iniString);
            }
            changed = false;
        }

        /// <summary>
        /// The text as opened, or as last rebuilt by PerformFlush.
        /// </summary>
        public override string ToString()
        {
            return iniString;
        }

        /// <summary>
        /// Key lines before the first section are ignored; a later duplicate key wins.
        /// </summary>
        private void Parse(string ini)
        {
            iniString = ini;
            changed = false;
            sections.Clear();
            OrderedDictionary<string, string> keys = null;
            foreach (var rawLine in ini.Split('\n'))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!sections.TryGetValue(name, out keys))
                    {
                        keys = new OrderedDictionary<string, string>();
                        sections.Add(name, keys);
                    }
                    continue;
                }
                int equals = line.IndexOf('=');
                if (keys != null && equals > 0)
                {
                    keys[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }
    }
}
