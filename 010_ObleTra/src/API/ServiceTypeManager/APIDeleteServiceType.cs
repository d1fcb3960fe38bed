/*
 * Asks a remote HTTP API to delete a service-type record and handles its reply. DeleteServiceType
 * wraps the upload record in an HttpRequestParam, has GetRequestJson build the JSON body, and
 * hands it to SendRequestQueueInfo to post. If no JSON is produced, the local upload record is
 * deleted by its pk and nothing is sent.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;

namespace ObleTra.API.ServiceTypeManager
{
    /// <summary>
    /// 删除服务类别数据
    /// </summary>
    public class APIDeleteServiceType
    {
        /// <summary>
        /// 删除服务类别数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteServiceType(web_sjscjl jlModel)
        {
            // A null record returns at once, with no request and no local deletion.
            if(jlModel == null)
            {
                return;
            }
            //构建参数
            var param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = GetRequestJson(param);
            // If no JSON body is produced, nothing is posted and the upload record is removed
            // locally.
            if (param.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            //发送请求
            SendRequestQueueInfo(param);
        }

        /// <summary>
        /// 发送请求队列信息
        /// </summary>
        /// <param name="o"></param>
        private static void SendRequestQueueInfo(HttpRequestParam o)
        {
            var proto = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL;
            var url = WebSystemManager.ZENRAREN_HTTP_API_ADDRESS;
            var uriPath = "/API/Sjscm/BASC_Scfwlb";
            // The URL is plain string concatenation, so any separators must already be in the
            // protocol and address settings.
            var p = proto + url + uriPath;
            var cs = o.jsonParam;
            LogHelper.WriteDebugLog(typeof(APIDeleteServiceType), "p==" + p + ", cs==" + cs);

            string result = HttpRequestManager.HttpPostRequest(o, p);
            LogHelper.WriteDebugLog(typeof(APIDeleteServiceType), "p==" + p + ", result==" + result);

            Dictionary<string, object> dict = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty dictionary skips all response handling, leaving only the debug log
            // of the raw result.
            if (dict != null && dict.Count > 0)
            {
                // This runs before the status check, so failed replies are parsed as well.
                WebSystemManager.Instance.parseResponseData(result, o);
                var scode = WebSystemManager.getDicValue(dict, "scode");
                // Success is only the exact string "200".
                var flag = scode == "200";
                if (!flag)
                {
                    var msg = WebSystemManager.getDicValue(dict, "msg");
                    LogHelper.WriteDebugLog(typeof(APIDeleteServiceType), "scode==" + scode + ", msg==" + msg);
                }
            }
        }

        /// <summary>
        /// 获取请求json信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetRequestJson(HttpRequestParam o)
        {
            var jsonDic = new Dictionary<string, object>();
            jsonDic.Add("v_operator_pk", o.jlModel.i_operator_pk);
            jsonDic.Add("v_operator_name", o.jlModel.v_operator_name);
            // The v_localUUID value comes from getScode, not from the record.
            jsonDic.Add("v_localUUID", WebSystemManager.Instance.getScode());
            var list = new List<string>();
            // v_ListUpload always holds exactly one element, the record's v_info.
            list.Add(o.jlModel.v_info);
            var arry = list.ToArray();
            jsonDic.Add("v_ListUpload", arry);
			var json = JsonHelper.ToJson(jsonDic);
            return json;
        }
    }
}
