/*
 * Deletes a scanned upload record, either by posting a delete request to the remote HTTP API or,
 * when no request JSON is produced, by removing the row from the local database by its pk.
 * DeleteGoodInfo wraps the record in an HttpRequestParam, fills its jsonParam through
 * getDeleteGoodInfoParam and then picks the path. DeleteGoodInfoDataThreadMethod posts that JSON,
 * logs the request and response, passes the response to WebSystemManager for parsing and logs the
 * explanation when the return code is not "1".
 */
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using ObleTra.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.GoodInfoManager
{
    /// <summary>
    /// 删除条码信息API
    /// </summary>
    public class APIDeleteGoodInfo
    {
        /// <summary>
        /// 删除扫描上传记录【物理删除】
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteGoodInfo(web_sjscjl jlModel)
        {
            // A null record is ignored, so neither the network path nor the database path runs.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jsonParam must be set on param before the request method runs, because the POST
            // takes its body from this same object.
            param.jsonParam = getDeleteGoodInfoParam(param);

            // Only a null JSON string falls back to local deletion; the network branch in this
            // method does not touch the database itself.
            if (param.jsonParam != null)
            {
                //进行网络删除操作
                DeleteGoodInfoDataThreadMethod(param);
            }
            else
            {
                //进行数据库操作
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 获取[删除条码信息]参数JSON  
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getDeleteGoodInfoParam(HttpRequestParam param)
        {
            string ret = null;
            // The do/while(true) runs once, and each break is an early exit that leaves ret null
            // for a null param or record.
            do
            {
                if (null == param)
                {
                    break;
                }

                if (null == param.jlModel)
                {
                    break;
                }

                Dictionary<string, object> dicParam = new Dictionary<string, object>();

                {
                    //用户id
                    dicParam.Add("i_cehckin_id", WebSystemManager.Instance.getScode());

                    //一个或多个删除记录的pk数据如["54688","45444",.....]
                    List<string> pkList1 = new List<string>();
                    // Only this record's v_info goes into the list, so the API receives a
                    // one-element array such as ["54688"].
                    pkList1.Add(param.jlModel.v_info);
                    Array arrPk1 = pkList1.ToArray();
                    dicParam.Add("v_info", arrPk1);

                    //用户pk
                    dicParam.Add("i_operator_pk", param.jlModel.i_operator_pk);

                    //用户名
                    dicParam.Add("v_operator_name", param.jlModel.v_operator_name);
                }

                ret = JsonHelper.ToJson(dicParam);
                break;
            } while (true);

            return ret;
        }

        /// <summary>
        /// [删除条码信息]请求处理方法
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteGoodInfoDataThreadMethod(HttpRequestParam param)
        {
            // Same single-pass loop: every break ends the method, since nothing follows the loop.
            do
            {
                if (null == param)
                {
                    break;
                }

                string jsonParam = param.jsonParam;
                string protocol = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL;
                string url = protocol + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "android/3.1/netCIDelete";

                LogHelper.WriteDebugLog(typeof(APIDeleteGoodInfo), "url:" + url + "jsonPara:" + jsonParam);

                // The POST is made directly on the calling thread, so the caller waits for the
                // response string.
                string responseData = HttpRequestManager.HttpPostRequest(param, url);

                LogHelper.WriteDebugLog(typeof(APIDeleteGoodInfo), "url:" + url + "responseData:" + responseData);

                Dictionary<string, object> returnDic = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
                // A null or empty parsed response ends processing before parseResponseData is
                // called.
                if (null == returnDic)
                {
                    break;
                }

                if (returnDic.Count == 0)
                {
                    break;
                }

                WebSystemManager.Instance.parseResponseData(responseData, param);

                string v_return_code = WebSystemManager.getDicValue(returnDic, "v_return_code");
                // A return code of "1" ends processing quietly; any other value leads to logging
                // the code with v_return_explain.
                if (string.Equals(v_return_code, "1"))
                {
                    break;
                }

                string v_return_explain = WebSystemManager.getDicValue(returnDic, "v_return_explain");

                LogHelper.WriteDebugLog(typeof(APIDeleteGoodInfo), "v_return_code:" + v_return_code + "v_return_explain:" + v_return_explain);
                break;
            } while (true);
        }
    }
}
