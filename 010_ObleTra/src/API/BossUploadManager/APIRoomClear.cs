/*
 * Uploads one room-cleaning record to a remote HTTP API. UpdateRoomClear takes an upload-queue
 * entry, and GetRequestParams looks up the cleaning record whose key is stored in the entry's
 * v_info and turns it into a JSON body. SendRoomClearRequestData then posts that body and checks
 * the reply. One HttpRequestParam carries both the queue entry and the JSON between the steps. If
 * no cleaning record matches, the queue entry is deleted instead of sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using NPOI.HSSF.Util;
using NPOI;
using NPOI.HSSF.UserModel;
using ObleTra.EvsaNo;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using GarviTro.BLL.BossManagerment;
using QuaviNex.Log;
using QuaviNex.Common;

namespace ObleTra.API.BossUploadManager
{
    public class APIRoomClear
    {
        /// <summary>
        /// A null entry is ignored, so nothing is deleted or sent.
        /// </summary>
        public static void UpdateRoomClear(web_sjscjl jlModel)
        {

            HttpRequestParam reqParam = new HttpRequestParam();

            if (jlModel == null)
            {
                return;
            }

            reqParam.jlModel = jlModel;

            // jlModel must be set on reqParam before this call, because GetRequestParams reads
            // v_info from it.
            reqParam.jsonParam = GetRequestParams(reqParam);

            if (reqParam.jsonParam == null)
            {
                // Without a matching cleaning record the entry has nothing to send, so it is
                // removed from the queue.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

                return;
            }

            SendRoomClearRequestData(reqParam);
        }


        private static string GetRequestParams(object o)
        {
            HttpRequestParam pm = (HttpRequestParam)o;

            // v_info holds the record key as a string and is converted to int before the lookup.
            emp_clear_record clearRecordModel = EmployeeManager.Instance.GetPkEmpClearRecordModel(GarviTro.Common.DataExtensions.ConvertStringToInt(pm.jlModel.v_info));

            if (clearRecordModel == null)
            {
                return null;
            }

            Dictionary<string, object> reqParams = new Dictionary<string, object>();

            reqParams.Add("request_time", WebSystemManager.Instance.getTimeSpanTicks());

            reqParams.Add("msg_id", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));

            reqParams.Add("room_no", clearRecordModel.v_room_no);

            reqParams.Add("room_name", clearRecordModel.v_room_name);

            reqParams.Add("mobile", clearRecordModel.v_staff_no);

            reqParams.Add("user_name", clearRecordModel.v_staff_name);

            // The check, clean and create times are read with .Value, so each must be set or this
            // line or the next two throw InvalidOperationException.
            reqParams.Add("check_time", HttpRequestManager.DateTimeToLongTimeStamp(clearRecordModel.t_check_time.Value));

            reqParams.Add("clean_time", HttpRequestManager.DateTimeToLongTimeStamp(clearRecordModel.t_clear_time.Value));

            reqParams.Add("call_time", HttpRequestManager.DateTimeToLongTimeStamp(clearRecordModel.t_create_time.Value));

            reqParams.Add("clean_end_time", clearRecordModel.i_clear_time);

            reqParams.Add("type", clearRecordModel.i_type);

            // The keys follow the request format as written: order_no carries the operator key,
            // and mobile (above) carries the staff number.
            reqParams.Add("order_no", clearRecordModel.i_operator_pk);

            reqParams.Add("operator_staff_name", clearRecordModel.v_operator_name);

            reqParams.Add("record_id", clearRecordModel.pk);

            string jsonParam = JsonHelper.ToJson(reqParams);

            return jsonParam;
        }

        private static void SendRoomClearRequestData(object o)
        {
            HttpRequestParam reqParam = (HttpRequestParam)o;

            string jsonParam = reqParam.jsonParam;

            // The real key goes only into the URL that is sent, while logDataUrl shows it as ***
            // so the key never reaches the log.
            string reqDataUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/rc-synchdata/uploadcleanrecord?key=" + WebSystemManager.Instance.getScode();

            string logDataUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/rc-synchdata/uploadcleanrecord?key=***";

            LogHelper.WriteDebugLog(typeof(APIRoomClear), "请求地址：" + logDataUrl + "   请求参数：" + jsonParam);

            string response = HttpRequestManager.HttpPostRequest(reqParam, reqDataUrl);

            LogHelper.WriteDebugLog(typeof(APIRoomClear), "请求地址：" + logDataUrl + "   响应结果：" + response);

            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(response);

            // A reply that yields no dictionary, or an empty one, stops here before
            // parseResponseData sees it.
            if (resultDic == null || resultDic.Count <= 0)
            {

                return;
            }
            WebSystemManager.Instance.parseResponseData(response, reqParam);

            string resCode = WebSystemManager.getDicValue(resultDic, "ResultCode");

            // ResultCode "0" means success; any other code is logged together with ResultMsg
            // below.
            if (resCode == "0")
            {
                return;
            }

            string resMsg = WebSystemManager.getDicValue(resultDic, "ResultMsg");

            LogHelper.WriteDebugLog(typeof(APIRoomClear), "上传失败，错误码：" + resCode + "   错误信息：" + resMsg);
        }
    }
}
