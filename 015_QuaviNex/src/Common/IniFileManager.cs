using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuaviNex.Common
{
    /// <summary>
    /// Reads and writes one INI file ("[section]" lines, then "key=value" lines). Section and key
    /// names match without regard to case; a missing file, section or key reads as an empty
    /// string. Writing keeps the other lines of the file as they were, replaces the key's value in
    /// place, or adds the key (and its section) at the end.
    /// </summary>
    public class IniFileManager
    {
        private static readonly object m_fileLock = new object();

        private readonly string path;

        public IniFileManager(string INIPath)
        {
            path = INIPath;
        }

        public string iniReadValue(string Section, string Key)
        {
            lock (m_fileLock)
            {
                List<string> lines = ReadLines();
                int keyLine = FindKey(lines, Section, Key, out int sectionLine, out int sectionEnd);
                if (keyLine < 0)
                {
                    return "";
                }
                string line = lines[keyLine];
                return line.Substring(line.IndexOf('=') + 1).Trim();
            }
        }

        public void iniWriteValue(string Section, string Key, string Value)
        {
            lock (m_fileLock)
            {
                List<string> lines = ReadLines();
                int keyLine = FindKey(lines, Section, Key, out int sectionLine, out int sectionEnd);
                string entry = Key + "=" + (Value ?? "");
                if (keyLine >= 0)
                {
                    lines[keyLine] = entry;
                }
                else if (sectionLine >= 0)
                {
                    lines.Insert(sectionEnd, entry);
                }
                else
                {
                    lines.Add("[" + Section + "]");
                    lines.Add(entry);
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllLines(path, lines.ToArray(), new UTF8Encoding(false));
            }
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(path, Encoding.UTF8));
        }

        /// <summary>
        /// Index of the key's line, or -1. sectionLine is the index of the section header (-1 when
        /// the section is missing) and sectionEnd the index just after its last non-empty line.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionLine, out int sectionEnd)
        {
            sectionLine = -1;
            sectionEnd = -1;
            int keyLine = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (inSection)
                    {
                        break;
                    }
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionLine = i;
                        sectionEnd = i + 1;
                    }
                    continue;
                }
                if (!inSection || line.Length == 0)
                {
                    continue;
                }
                sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                if (keyLine < 0 && eq > 0 && line[0] != ';' && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    keyLine = i;
                }
            }
            return keyLine;
        }
    }
}
