/*
 * Reads and writes key values in an INI-style file through the Win32 private profile functions,
 * always against the path given to the constructor, so one instance serves one file.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace VeltaVia.Modules.SmartDoorCardLock.SDK
{
    public class Ini
    {
        private string path;
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string value, string filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, StringBuilder retVal, int size, string filePath);
        public Ini(string path)
        {
            this.path = null;
            this.path = path;
        }
        public void Writue(string section, string key, string value)
        {
            // The native call's return value is ignored, so a failed write goes unreported.
            WritePrivateProfileString(section, key, value, this.path);
        }
        public string ReadValue(string section, string key)
        {
            // The buffer holds 255 characters, so a longer stored value comes back truncated; a
            // missing section or key yields the empty default.
            StringBuilder retVal = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", retVal, 255, this.path);
            return retVal.ToString();
        }
    }
}
