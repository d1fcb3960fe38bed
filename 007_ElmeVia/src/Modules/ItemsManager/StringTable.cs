namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// Resource texts of the item checks and item transfer (ItemsComManager.AssignAndEditChecks.cs), looked up by
    /// their resource names. The texts are not held in this program: the lookup decodes nothing
    /// and returns the resource name as text.
    /// </summary>
    internal static class StringTable
    {
        public static string Get(string name)
        {
            return name;
        }
    }

    /// <summary>
    /// Resource names the item checks look up through StringTable.
    /// </summary>
    internal static class RES
    {
        public const string ResZiXunYeWuLib_Lan0 = "ResZiXunYeWuLib_Lan0";
        public const string ResZiXunYeWuLib_Lan2 = "ResZiXunYeWuLib_Lan2";
        public const string ResZiXunYeWuLib_Lan3 = "ResZiXunYeWuLib_Lan3";
        public const string ResZiXunYeWuLib_Lan4 = "ResZiXunYeWuLib_Lan4";
        public const string ResZiXunYeWuLib_Lan5 = "ResZiXunYeWuLib_Lan5";
        public const string ResZiXunYeWuLib_Lan6 = "ResZiXunYeWuLib_Lan6";
        public const string ResZiXunYeWuLib_Lan8 = "ResZiXunYeWuLib_Lan8";
        public const string ResZiXunYeWuLib_Lan9 = "ResZiXunYeWuLib_Lan9";
        public const string ResZiXunYeWuLib_Lan10 = "ResZiXunYeWuLib_Lan10";
        public const string ResZiXunYeWuLib_Lan12 = "ResZiXunYeWuLib_Lan12";
        public const string ResZiXunYeWuLib_Lan16 = "ResZiXunYeWuLib_Lan16";
        public const string ResZiXunYeWuLib_Lan17 = "ResZiXunYeWuLib_Lan17";
        public const string ResZiXunYeWuLib_Lan18 = "ResZiXunYeWuLib_Lan18";
        public const string ResZiXunYeWuLib_Lan53 = "ResZiXunYeWuLib_Lan53";
        public const string ResZiXunYeWuLib_Lan97 = "ResZiXunYeWuLib_Lan97";
        public const string ResZiXunYeWuLib_Lan99 = "ResZiXunYeWuLib_Lan99";
    }
}
