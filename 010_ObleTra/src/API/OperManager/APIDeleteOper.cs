/*
 * Sends an operator-deletion request for one upload record to a remote collection service.
 * DeleteOper wraps the record in an HttpRequestParam and builds a JSON payload from the record's
 * operator pk, name, the current check code and the record's info. It then posts that payload,
 * logs the request and reply, and hands the reply to the shared response parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using QuaviNex.Log;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.OperManager
{
    /// <summary>
    /// 删除机构
    /// </summary>
    public class APIDeleteOper
    {
        /// <summary>
        /// 删除机构
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteOper(web_sjscjl jlModel)
        {
            // A null record ends the call with nothing sent and nothing deleted.
            if (jlModel == null)
            {
                return;
            }

            // One instance carries both the record and the payload, because the helpers take
            // object and cast it back; the same instance reaches the HTTP post and the response
            // parser.
            HttpRequestParam hrp = new HttpRequestParam();
            hrp.jlModel = jlModel;
            hrp.jsonParam = CreateDeleteOperJsonParam(hrp);

            //将数据发送到采集服务器
            if (hrp.jsonParam != null)
            {
                SendJsonDataToURL(hrp);
                return;
            }

            //删除本地数据
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 创建删除机构的Json请求参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string CreateDeleteOperJsonParam(object o)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);  //机构pk
            dic.Add("v_operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
            dic.Add("v_check_code", WebSystemManager.Instance.getScode());
            // "records" always holds exactly one entry, this record's v_info, serialized as a
            // one-element array.
            List<string> array = new List<string>();
            array.Add(((HttpRequestParam)o).jlModel.v_info);
            dic.Add("records", array.ToArray());

            string jsonParam = JsonHelper.ToJson(dic);
            return jsonParam;
        }

        /// <summary>
        /// 将数据发送到URL
        /// </summary>
        /// <param name="o"></param>
        private static void SendJsonDataToURL(object o)
        {
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            String v_API_address = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
                + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                + "/tzxApi/JxjxApi/jgsc";
            LogHelper.WriteDebugLog(typeof(APIDeleteOper), "v_API_address:" + v_API_address
                           + "\r\n jsonParam:" + jsonParam);
            string st = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, v_API_address);
            LogHelper.WriteDebugLog(typeof(APIDeleteOper), "v_API_address:" + v_API_address
                           + "\r\n st:" + st);

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(st);
            // A reply that deserializes to null or to an empty dictionary stops here, before the
            // shared parser sees it.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(st, (HttpRequestParam)o);

            string v_type = WebSystemManager.getDicValue(dic, WebSystemManager.TZX_ERROR_TYPE);
            // Type "1" returns quietly; any other value, including a missing one, falls through to
            // log the type and info.
            if (v_type == "1")
            {
                return;
            }

            string v_info = WebSystemManager.getDicValue(dic, WebSystemManager.TZX_ERROR_INFO);   //错误信息
            LogHelper.WriteDebugLog(typeof(APIDeleteOper), "type:" + v_type
                           + "\r\n info:" + v_info);
        }
    }
}
