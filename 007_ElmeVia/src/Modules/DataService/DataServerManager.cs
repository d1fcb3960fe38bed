/*
 * Turns DataServerHelper.Connect into a plain success flag for the data server connection, and
 * passes back any error text that the connect call writes through its ref argument.
 */
using QuaviNex.Core;
using System.Windows;
using Newtonsoft.Json;


namespace ElmeVia.Modules.DataService
{
    /// <summary>
    /// 数据服务器管理器
    /// </summary>
    public class DataServerManager
    {

        #region 数据服务器连接
        /// <summary>
        /// 初始化数据服务器连接
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="errLoginReturnInfo"></param>
        public static bool InitDataServiceHepler(string serverUrl,out string errLoginReturnInfo)
        {
            bool isInitSuccess = false;
            // Must be assigned before the ref call; starting empty means a successful connect
            // leaves no message behind.
            errLoginReturnInfo = "";
            // Both branches break, so the loop body runs once and the result is just Connect's
            // return value.
            do
            {
                if (!DataServerHelper.Connect(serverUrl, false,ref errLoginReturnInfo))
                {
                    isInitSuccess = false;
                    break;
                }
                else
                {
                    isInitSuccess = true;
                    break;
                }               
     
            } while (true);
            return isInitSuccess;

        }
        #endregion
    }
}
