using QuaviNex.Common;
using QuaviNex.Log;

namespace BribeRo.Model.Common
{
    /// <summary>
    /// Log entry point of the bell business classes: each line goes to the program's log with
    /// this class as its source.
    /// </summary>
    public class Common
    {
        public static void WriteLog(LogLevel level, string message)
        {
            LogHelper.WriteInfoLog(typeof(Common), message);
        }
    }
}
