// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which this machine
// cannot have. It keeps only the members the program calls: WshShell.CreateShortcut and the
// IWshShortcut properties with Save. Save writes the shortcut's fields to its file as
// "name=value" lines, and CreateShortcut reads an existing file back.
using System;
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string WorkingDirectory { get; set; }
        string Hotkey { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        int WindowStyle { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        private class Shortcut : IWshShortcut
        {
            private readonly string path;
            private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

            public Shortcut(string path)
            {
                this.path = path;
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) fields[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                }
            }

            private string Get(string name)
            {
                string value;
                return fields.TryGetValue(name, out value) ? value : "";
            }

            public string TargetPath { get { return Get("TargetPath"); } set { fields["TargetPath"] = value; } }
            public string Arguments { get { return Get("Arguments"); } set { fields["Arguments"] = value; } }
            public string WorkingDirectory { get { return Get("WorkingDirectory"); } set { fields["WorkingDirectory"] = value; } }
            public string Hotkey { get { return Get("Hotkey"); } set { fields["Hotkey"] = value; } }
            public string Description { get { return Get("Description"); } set { fields["Description"] = value; } }
            public string IconLocation { get { return Get("IconLocation"); } set { fields["IconLocation"] = value; } }
            public int WindowStyle
            {
                get { int style; return int.TryParse(Get("WindowStyle"), out style) ? style : 1; }
                set { fields["WindowStyle"] = value.ToString(); }
            }

            /// <summary>
            /// The real IWshShortcut.Save writes a binary Windows shell link (.lnk) file, while
            /// this stub writes plain text lines that only its own constructor reads back, so a
            /// file saved here is not a working shortcut.
            /// </summary>
            public void Save()
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> field in fields)
                {
                    lines.Add(field.Key + "=" + (field.Value ?? "").Replace("\r", " ").Replace("\n", " "));
                }
                File.WriteAllLines(path, lines.ToArray());
            }
        }
    }
}
