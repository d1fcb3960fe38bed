namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// Numbered texts of the hand consumption rule (log kind, list type, log lines). The texts
    /// are not held in this program: the lookup decodes nothing and returns the number as text.
    /// </summary>
    internal class MultiLanguages
    {
        private static readonly MultiLanguages _instance = new MultiLanguages();

        public static MultiLanguages Instance
        {
            get { return _instance; }
        }

        public string GetLanguageByID(int id, params object[] args)
        {
            return id.ToString();
        }
    }
}
