/*
 * Sends a clock-record deletion from an upload record to the remote BossDeleteStaffClock endpoint.
 * DelStaffClock wraps the record and its v_info payload in an HttpRequestParam. It posts that
 * through delStaffClockRun, or deletes the local record by pk when v_info is null. The JSON reply
 * is turned into a dictionary and passed, with the same request param, to
 * WebSystemManager.parseResponseData. A code other than "0" is written to the debug log.
 */
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;

using ObleTra.EvsaNo;
using QuaviNex.Log; 
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.BossUploadManager
{
    public class APIDelStaffClock
    {
      
        /// <summary>
        /// 同步删除打卡记录
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DelStaffClock(web_sjscjl jlModel)
        {
            if (jlModel != null)
            {
                var param = new HttpRequestParam();
                param.jlModel = jlModel;
                param.jsonParam = param.jlModel.v_info;

                // With no payload nothing is posted; the upload record is removed directly by its
                // pk.
                if (param.jsonParam != null)
                {
                    delStaffClockRun(param);
                }
                else
                {
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }
        
        


        #region 删除打卡记录

        /// <summary>
        /// 删除打卡记录
        /// </summary>
        /// <param name="o"></param>
        private static void delStaffClockRun(object o)
        {
            // The object is cast to HttpRequestParam here and again below; jsonParam carries the
            // v_info set by DelStaffClock.
            string v_info = ((HttpRequestParam)o).jsonParam;

            // The scode query value is fetched from WebSystemManager on every call and appended
            // after the fixed endpoint path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/BossUploadManage/BossDeleteStaffClock?scode=" + WebSystemManager.Instance.getScode();

            LogHelper.WriteDebugLog(typeof(APIDelStaffClock), "url:" + url + "\r\nparam:" + v_info);
          
            string jsonResult = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);

            LogHelper.WriteDebugLog(typeof(APIDelStaffClock), "url:" + url + "\r\nresult:" + jsonResult);

            Dictionary<string, object> dic =
                JsonHelper.FromJson<Dictionary<string, object>>(jsonResult);

            // A null or empty dictionary skips parseResponseData and the code check, leaving only
            // the two debug log entries above.
            if (dic != null && dic.Count > 0)
            {
                //同步数据
                var baseResult =
                    WebSystemManager.Instance.parseResponseData(jsonResult, (HttpRequestParam)o);

                string code = WebSystemManager.getDicValue(dic, "code");

                // parseResponseData has already run by this point, so a code other than "0" is
                // only logged together with the server message.
                if (code != "0")
                {
                    string message = WebSystemManager.getDicValue(dic, "message");

                    LogHelper.WriteDebugLog(typeof(APIDelStaffClock), "code:" + code + ",message:" + message);
                }
            }
        }



        #endregion





    }
}
