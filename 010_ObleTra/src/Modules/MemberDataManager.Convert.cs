using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class MemberDataManager
    {
        // The cloud sends a record's version as text; empty or unreadable text gives version 0.
        private static int ChangeVersionStringToInt(string version)
        {
            return version.ConvertStringToInt();
        }

        /// <summary>
        /// Raised with the name of a parameter table after synced values were written to it, so
        /// the settings read from that table can be loaded again.
        /// </summary>
        public static event System.Action<string> ParameterChanged;

        private static void notifyParameterChanged(string tableChanged)
        {
            ParameterChanged?.Invoke(tableChanged);
        }
    }
}
