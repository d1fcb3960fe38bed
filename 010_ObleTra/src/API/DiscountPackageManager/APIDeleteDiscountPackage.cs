/*
 * Deletes an upload record, either by posting a JSON request to a remote HTTP endpoint or, when no
 * JSON is produced, by calling the local record manager with the record's key. The public entry
 * point wraps the record in an HttpRequestParam, builds the JSON body from it, and then picks the
 * path. The HTTP path runs on the calling thread, logs the request and the response, and hands the
 * response to WebSystemManager.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObleTra.Common;
using ObleTra.EvsaNo;
using System.Runtime.CompilerServices;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using NPOI.SS.Formula.Functions;

namespace ObleTra.API.DiscountPackageManager
{
    /// <summary>
    /// 删除网办服务费接口
    /// </summary>
    public class APIDeleteDiscountPackage
    {
        #region 删除服务费
        /// <summary>
        /// 删除服务费
        /// </summary>
        /// <param name="jlModel">实体</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteDiscountPackage(GarviTro.web_sjscjl jlModel)
        {
            HttpRequestParam httpRequestParam = null;
            // A null record returns silently, with no deletion and no log entry.
            if (jlModel == null)
            {
                return;
            }
            httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            // jsonParam must be set here because runThread reads it and HttpPostRequest receives
            // the whole param object.
            httpRequestParam.jsonParam = getParam(httpRequestParam);
            if (httpRequestParam.jsonParam != null)//API方式调用
            {
                runThread(httpRequestParam);
            }
            else//直连方式调用
            {
                // The direct path uses only pk; the operator fields and v_info are not sent
                // anywhere.
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #endregion
        /// <summary>
        /// 生成参数JSON
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        #region 获得请求参数JSON
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getParam(object o)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // Casts o to HttpRequestParam, so any other argument type throws InvalidCastException;
            // the body takes the form
            // {"i_operator_pk":…,"v_operator":…,"scode":…,"param":[v_info]}.
            dic.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dic.Add("v_operator", ((HttpRequestParam)o).jlModel.v_operator_name);

            dic.Add("scode", WebSystemManager.Instance.getScode());

            List<string> listStr = new List<string>();
            // v_info is sent as a one-element array, so a null v_info becomes [null].
            listStr.Add(((HttpRequestParam)o).jlModel.v_info);

            string[] param = listStr.ToArray();
            dic.Add("param", param);

            return JsonHelper.ToJson(dic);
        }
        #endregion
        #region HTTP API调用服务费结算警示接口

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void runThread(object o)
        {
            string json = ((HttpRequestParam)o).jsonParam;
            string baseAddr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/Zenraren/Scsyn/DeleteWebSjscjl";
            LogHelper.WriteDebugLog(typeof(APIDeleteDiscountPackage), "请求地址：" + baseAddr + "，请求参数：" + json);
            string responseData = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, baseAddr);
            LogHelper.WriteDebugLog(typeof(APIDeleteDiscountPackage), "请求地址：" + baseAddr + "，响应结果：" + responseData);
            // A null or empty response dictionary ends the call with no failure logged.
            Dictionary<string, object> rs = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
            if (rs != null)
            {
                if (rs.Count != 0)
                {
                    // The response is parsed before the code check, so this runs for failures too.
                    WebSystemManager.Instance.parseResponseData(responseData, (HttpRequestParam)o);
                    string result = WebSystemManager.getDicValue(rs, "code");
                    // Only the string "1" counts as success; any other code is logged with its
                    // message.
                    if (result != "1")
                    {
                        string msg = WebSystemManager.getDicValue(rs, "message");
                        LogHelper.WriteDebugLog(typeof(APIDeleteDiscountPackage), "操作失败，错误代码：" + result + ", 错误信息：" + msg);
                    }
                }
            }
        }
        #endregion
    }
}
