/*
 * Turns one upload record into a JSON body made from its operator fields and its single info
 * string, then POSTs that body to a fixed path on the configured API host. One HttpRequestParam
 * carries the record and the JSON between the steps, so paramGetJson must fill jsonParam before
 * the post reads it. A non-empty reply goes to WebSystemManager.parseResponseData, and then its
 * v_webType code decides whether the message is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using ObleTra.Common;
using QuaviNex.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.EmpInfoManager.APIEmployeeInfo
{
    //删除经办人信息
    public class APIDeleteBusinessEmpInfo
    {
        //API主方法
        public static void DeleteBusinessEmpInfo(web_sjscjl jlModel)
        {
            //判断参数模型
            HttpRequestParam reqData = new HttpRequestParam();
            // A null record returns before any JSON is built or any request is sent.
            if (jlModel == null)
            {
                return;
            }
            reqData.jlModel = jlModel;
            //把物理参数转成可交换参数(json)
            reqData.jsonParam = (string)paramGetJson(reqData);
            // When the body comes back null, no request is made and the record's pk is passed to
            // DeleteWebSjscjl instead.
            if (reqData.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            //HTTP(post)请求数据
            postDeleteBusinessEmpInfo(reqData);
        }

        //把物理参数转成可交换参数(json)
        private static string paramGetJson(object s_reqData)
        {
            // Stays null, and is returned as null, when the param or its record is missing.
            string jsonParam = null;
            //组json参数
            if (s_reqData != null && ((HttpRequestParam)s_reqData).jlModel != null)
            {
                string v_info = ((HttpRequestParam)s_reqData).jlModel.v_info;
                List<string> infoList = new List<string>();
                infoList.Add(v_info);
                // Wrapping v_info in a one-element array makes v_info_list serialize as a JSON
                // array with a single entry, e.g. ["abc"].
                Array infos = infoList.ToArray();
                Dictionary<string, object> buildHistoryRecordInfaceParamDir = new Dictionary<string, object>();
                buildHistoryRecordInfaceParamDir.Add("i_operator_pk", ((HttpRequestParam)s_reqData).jlModel.i_operator_pk);
                buildHistoryRecordInfaceParamDir.Add("v_operator_name", ((HttpRequestParam)s_reqData).jlModel.v_operator_name);
                // The serial number is fetched again from getScode on every call.
                buildHistoryRecordInfaceParamDir.Add("br_serial_number", WebSystemManager.Instance.getScode());
                buildHistoryRecordInfaceParamDir.Add("v_info_list", infos);
                //生成调用json字符串//生成默认调用参数json
                jsonParam = JsonHelper.ToJson(buildHistoryRecordInfaceParamDir);
            }
            return jsonParam;
        }

        //调用API接口(post)
        private static void postDeleteBusinessEmpInfo(object s_reqData)
        {
            if (s_reqData == null)
            {
                return;
            }
            // Used here only for logging, because the request itself takes the whole param object.
            string jsonParamReq = ((HttpRequestParam)s_reqData).jsonParam;
            //请求URL地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                "EvsaNo/Active/manageBHInformationActive/InformationActiveBH";
            LogHelper.WriteDebugLog(typeof(APIDeleteBusinessEmpInfo), "DeleteBusinessEmpInfo:url=" + url + ", jsonParam=" + jsonParamReq);
            //获得返回json串
            Dictionary<string, object> dic;
            string JsonResult;
            JsonResult = HttpRequestManager.HttpPostRequest((HttpRequestParam)s_reqData, url);
            LogHelper.WriteDebugLog(typeof(APIDeleteBusinessEmpInfo), "DeleteBusinessEmpInfo:url=" + url + ", result=" + JsonResult);
            dic = JsonHelper.FromJson<Dictionary<string, object>>(JsonResult);// 从json解析
            // An empty or unparsable reply returns early, so parseResponseData is skipped and
            // nothing more is logged.
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            //处理API返回结果
            WebSystemManager.Instance.parseResponseData(JsonResult, (HttpRequestParam)s_reqData);
            string apiResult = WebSystemManager.getDicValue(dic, "v_webType");
            // A W027 code returns without logging; any other code is logged together with
            // v_message.
            if (apiResult == "W027")
            {
                return;
            }
            string apiMessage = WebSystemManager.getDicValue(dic, "v_message");
            LogHelper.WriteDebugLog(typeof(APIDeleteBusinessEmpInfo), "DeleteBusinessEmpInfo:return_result=" + apiResult + ", message=" + apiMessage);
        }

    }
}
