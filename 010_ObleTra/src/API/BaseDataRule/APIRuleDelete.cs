/*
 * Sends a delete request for one upload record to the web platform. UploadDataInfoWeb wraps the
 * record in an HttpRequestParam. getJsonParamData builds the body from the record's operator pk
 * and v_info plus a fresh scode. initHttpResultData posts that body, logs the request and the
 * reply, and hands the reply to WebSystemManager.parseResponseData. When no body is produced,
 * nothing is sent and the local record is removed by its pk instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.BaseDataRule
{
    public class APIRuleDelete
    {
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            // 组织json格式的data数据
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jlModel must be set on param before this call, because getJsonParamData reads the
            // model through param rather than taking it directly.
            param.jsonParam = getJsonParamData(param);
            if (param.jsonParam != null)
            {
                initHttpResultData(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #region 解析请求结果的初始化函数
        private static void initHttpResultData(object o)
        {
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/deletingwaterprinter/delete";
            LogHelper.WriteDebugLog(typeof(APIRuleDelete), "请求的url = " + url + "，请求参数 = " + jsonParam);
            string result = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIRuleDelete), "请求的url = " + url + "，请求返回的数据= " + result);
            // A null or empty parse result skips both parseResponseData and the status log, so
            // such a reply leaves no trace beyond the debug line above.
            Dictionary<string, Object> data = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(result);
            if (data != null && data.Count > 0)
            {
                // parseResponseData runs on every non-empty reply before the scode check, so it
                // sees failed replies as well as successful ones.
                WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);
                string scode = WebSystemManager.getDicValue(data, "scode");
                // Success is the exact string 200; any other value falls through to the log of
                // scode and wgsbmark, and nothing else is done.
                if (scode == "200")
                {
                    return;
                }
                string wgsbmark = WebSystemManager.getDicValue(data, "wgsbmark");
                LogHelper.WriteDebugLog(typeof(APIRuleDelete), "scode = " + scode + "，wgsbmark = " + wgsbmark);
            }
        }
        #endregion
        #region 上传数据不分模块统一通用格式
        /// <summary>
        /// 上传数据本身是另外定义是Json格式是什么样的
        /// </summary>
        /// <returns></returns>
        private static string getJsonParamData(object o)
        {
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            //操作人的id,用于以后核查。
            dic.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            //“delete”数据删除的操作方式。类似“insert”;“update”等。
            dic.Add("v_operate_type", "delete");
            //验签参数scode 
            dic.Add("scode", WebSystemManager.Instance.getScode());
            //唯一id作为删除的条件
            List<string> list = new List<string>();
            // The record's v_info is the only element of the data array and acts as the delete
            // key, so the server receives a one-element array.
            list.Add(((HttpRequestParam)o).jlModel.v_info);
            //data数据
            dic.Add("data", list.ToArray());
            string json = (string)QuaviNex.Common.JsonHelper.ToJson(dic);
            return json;
        }
        #endregion
    }
}
