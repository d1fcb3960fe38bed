/*
 * Re-sends one upload record to the web platform, reusing the add rule's body format and result
 * handling. UploadDataInfoWeb builds the body through APIRuleAdd.getJsonParamData. It then either
 * posts the body via initHttpResultData or, when no body results, deletes the local record by pk.
 * initHttpResultData logs the request and the reply and passes any non-empty reply to
 * WebSystemManager.parseResponseData. On scode 200 it forwards the reply's data value to
 * APIRuleAdd.parseDataResult, and other codes are only logged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.BaseDataRule
{
    public class APIRuleUpdate
    {
        /// <summary>
        /// 异常上传信息web物联平台的数据到web服务器端
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            //组织json格式的data数据
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // Unlike the delete rule, the body is built straight from jlModel, so its shape is
            // whatever APIRuleAdd produces for an add.
            param.jsonParam = getJsonParamData(jlModel);
            if (param.jsonParam != null)
            {
                initHttpResultData(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #region 解析上传结果
        /// <summary>
        /// 解析上传结果
        /// </summary>
        /// <param name="o"></param>
        private static void initHttpResultData(object o)
        {
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            // The update is posted to the insert path, with the same body an add would send.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/deletingwaterprinter/insert";
            LogHelper.WriteDebugLog(typeof(APIRuleUpdate), "请求的url = " + url + "，请求参数 = " + jsonParam);
            String result = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIRuleUpdate), "请求的url = " + url + "，请求返回的数据= " + result);
            Dictionary<string, Object> data = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(result);
            if (data != null && data.Count > 0)
            {
                WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);
                string scode = WebSystemManager.getDicValue(data, "scode");
                if (scode == "200")
                {
                    // Only a 200 reply passes its data value on to APIRuleAdd.parseDataResult, so
                    // results are handled as for an add; the return skips the failure log.
                    APIRuleAdd.parseDataResult(WebSystemManager.getDicValue(data, "data"));
                    return;
                }
                string wgsbmark = WebSystemManager.getDicValue(data,"wgsbmark");
                LogHelper.WriteDebugLog(typeof(APIRuleUpdate), "scode = " + scode + "，wgsbmark = " + wgsbmark);
            }
        }
        #endregion
        #region  上传数据不分模块统一通用格式
        /// <summary>
        /// 上传数据本身，是另外定义。Json格式是什么样的
        /// </summary>
        /// <returns></returns>
        private static string getJsonParamData(web_sjscjl jlModel)
        {
            return APIRuleAdd.getJsonParamData(jlModel);
        }
        #endregion
    }
}
