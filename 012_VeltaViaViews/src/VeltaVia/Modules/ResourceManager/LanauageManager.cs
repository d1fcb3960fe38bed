/*
 * Looks up an application resource by key with TryFindResource and returns it via ToString; if
 * nothing is found it returns defaultStr, or an empty string when that is also empty.
 */
using System.Windows;

namespace VeltaVia.Modules.ResourceManager
{
    public class LanauageManager
    {
        public static string GetStringByKey(string key, string defaultStr = "")
        {
            string retStr = "";
            object obj = Application.Current.TryFindResource(key);
            if (obj == null)
            {
                if (!string.IsNullOrEmpty(defaultStr))
                {
                    retStr = defaultStr;
                }
            }
            else
            {
                retStr = obj.ToString();
            }
            return retStr;
        }
    }
}
