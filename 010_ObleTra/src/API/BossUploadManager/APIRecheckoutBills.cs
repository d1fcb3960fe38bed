/*
 * Re-sends a stored consumption upload record when no feedback has arrived for a long time.
 * RecheckoutBills takes the record and asks getMerchantReceiptDevice to rebuild the request body
 * from the record's stored JSON plus two timestamps. httpRequestParamHandle then posts that body
 * to the appInterface endpoint and hands any non-empty reply to WebSystemManager for processing.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.BossUploadManager
{
    public class APIRecheckoutBills
    {
        #region 如果长时间没有收到反馈，则重新上传消费信息

        /// <summary>
        /// 如果长时间没有收到反馈，则重新上传消费信息
        /// </summary>
        static public  void RecheckoutBills(web_sjscjl jlModel)
        {
            HttpRequestParam httpRequestParam;
            if (null == jlModel)
            {
                return;
            }

            httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            httpRequestParam.jsonParam = getMerchantReceiptDevice(jlModel);
            // Only a null payload leads to deleting the record by pk; the empty string returned
            // for a v_info that yields no entries still goes to the request.
            if(null != httpRequestParam.jsonParam)
            {
                httpRequestParamHandle(httpRequestParam);
            }
            else
            {
                // 删除已反馈数据
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        #endregion

        #region 消费数据反馈请求处理

        /// <summary>
        /// 消费数据反馈请求处理
        /// </summary>
		private static void httpRequestParamHandle(object o)
        {

            string jsonParam = ((HttpRequestParam)o).jsonParam;

            // The URL is protocol + address + "/appInterface/" + the scode, so the scode picks the
            // endpoint path.
            string uploadUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/appInterface/" + WebSystemManager.Instance.getScode();

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIRecheckoutBills), "httpRequestParamHandle() uploadUrl: " + uploadUrl + ", jsonParam: " + jsonParam);
            /* 发送Web请求 */
            string responseData = HttpRequestManager.HttpPostRequest(((HttpRequestParam)o), uploadUrl);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIRecheckoutBills), "httpRequestParamHandle() uploadUrl: " + uploadUrl + ", responseData: " + responseData);

            Dictionary<string, object> d=QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseData);
            // A null or keyless reply ends here, so parseResponseData only ever sees replies that
            // parsed to at least one key.
            if(d == null || d.Count==0)
            {
                return;
            }

            /* 处理反馈请求返回数据 */
            WebSystemManager.Instance.parseResponseData(responseData, ((HttpRequestParam)o));

            // parseResponseData has already run by this point; status "100" returns quietly, and
            // any other status only logs p_status and p_msg.
            string status = WebSystemManager.getDicValue(d, "p_status");
            if (status == "100")
            {
                return;
            }

            string message = WebSystemManager.getDicValue(d, "p_msg");
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIRecheckoutBills), "httpRequestParamHandle() p_status: " + status + ", p_msg: " + message);
        }

        #region 获取小票设备数数据反馈内容

        /// <summary>
        /// 获取小票设备数数据反馈内容
        /// </summary>
        private static string getMerchantReceiptDevice(object o)
        {
            Dictionary<string, object> sysdata = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(((web_sjscjl)o).v_info);
            string jsonParam = "";
            if (sysdata == null || sysdata.Count == 0)
            {
                return jsonParam;
            }

            // Dictionary.Add throws ArgumentException if v_info already holds operateDate or
            // operateTime. operateDate comes from the record's creation time, operateTime from the
            // current clock.
            sysdata.Add("operateDate", QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(((web_sjscjl)o).t_create_time, true).ToString());
            sysdata.Add("operateTime", HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Now));
            jsonParam = QuaviNex.Common.JsonHelper.ToJson(sysdata);
            return jsonParam;
        }

        #endregion

        #endregion
    }
}
