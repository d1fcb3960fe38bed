namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// Numbered log texts of the bell / intercom records (log kind, call kind, record outcome).
    /// The texts are not held in this program: these lookups decode nothing and return the
    /// number as text.
    /// </summary>
    internal static class BLTransLanguage
    {
        public static string LogType(int id)
        {
            return id.ToString();
        }

        public static string ZxComRecordType2(int id)
        {
            return id.ToString();
        }

        public static string ZxBellRecord(int id)
        {
            return id.ToString();
        }
    }
}
