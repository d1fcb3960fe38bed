/*
 * Sends a delete request for one upload record to the remote HTTP API. DeleteServiceInfo wraps the
 * record in an HttpRequestParam, and getJsonParam turns it into JSON carrying the operator fields,
 * the platform code and a one-item fids array. DeleteServiceInfoTask then posts that JSON to
 * /api/deleteData. A non-empty response is handed to parseResponseData, and any code other than
 * "1001" is logged.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.ServiceInfoManager
{
    public class APIDeleteServiceInfo
    {
        /// <summary>
        /// 删除服务端数据任务
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteServiceInfo(web_sjscjl jlModel)
        {
            // A null record returns at once: nothing is sent and no local record is deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam p = new HttpRequestParam();
            p.jlModel = jlModel;
            // jlModel must be set first, because getJsonParam reads it from p.
            p.jsonParam = getJsonParam(p);
            if (p.jsonParam == null)
            {
                // With no JSON to send, the local record is removed by its pk and the request is
                // skipped.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            DeleteServiceInfoTask(p);
        }

        /// <summary>
        /// 获取删除数据参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string getJsonParam(object o)
        {
            Dictionary<string, object> p = new Dictionary<string, object>();
            // Each access casts o to HttpRequestParam, so passing any other type throws
            // InvalidCastException.
            p.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            p.Add("v_info", ((HttpRequestParam)o).jlModel.v_operator_name);
            p.Add("i_plat_customer_pk", WebSystemManager.Instance.getScode());
            List<string> fids = new List<string>();
            fids.Add(((HttpRequestParam)o).jlModel.v_info);
            // Converting the list to an array makes fids serialize as a JSON array, for example
            // ["<v_info>"].
            object d = fids.ToArray();
            p.Add("fids", d);
            return QuaviNex.Common.JsonHelper.ToJson(p);
        }

        /// <summary>
        ///发送数据
        /// </summary>
        /// <param name="o"></param>
        private static void DeleteServiceInfoTask(object o)
        {
            string addr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + @"/api/deleteData";

            LogHelper.WriteDebugLog(typeof(APIDeleteServiceInfo), "[APIDeleteServiceInfo][DeleteServiceInfoTask][" + addr + "][" + ((HttpRequestParam)o).jsonParam);

            string responseStr = HttpRequestManager.HttpPostRequest(((HttpRequestParam)o), addr);

            LogHelper.WriteDebugLog(typeof(APIDeleteServiceInfo), "[APIDeleteServiceInfo][DeleteServiceInfoTask][" + addr + "][" + responseStr);

            //错误解析
            Dictionary<string, object> rspDic;
            rspDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseStr);
            // A null or empty reply skips both parseResponseData and error logging, so such a
            // failure leaves only the debug log above.
            if (rspDic != null && rspDic.Count > 0)
            {
                WebSystemManager.Instance.parseResponseData(responseStr, (HttpRequestParam)o);
                string code = WebSystemManager.getDicValue(rspDic, "code");
                if (code != "1001")
                {
                    //错误处理
                    string message = WebSystemManager.getDicValue(rspDic, "message");
                    LogHelper.WriteDebugLog(typeof(APIDeleteServiceInfo), "发送删除指令失败[" + code + "][" + message);
                }
            }
        }
    }
}
