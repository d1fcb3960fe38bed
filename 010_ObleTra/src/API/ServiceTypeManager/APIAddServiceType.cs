/*
 * Sends a newly added service type to a remote HTTP API and stores the version the server assigns.
 * AddServiceType looks up the local goods type named by the upload record's v_info and builds a
 * JSON payload from it with jsonParam. SendRequest then posts that payload. On code "100",
 * UpdateServiceTypeVersion writes the returned version back onto the local goods type. If the type
 * cannot be found, nothing is sent and the upload record is deleted instead.
 */
using System.Collections.Generic;
using ObleTra.Common;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.EvsaNo;
using Newtonsoft.Json.Linq;
using GarviTro.BLL.GoodsManagement;
using GarviTro;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.ServiceTypeManager
{
    /// <summary>
    /// 添加服务类型与云服务器同步
    /// </summary>
    public class APIAddServiceType
    {
        /// <summary>
        /// 添加服务类型
        /// </summary>
        /// <param name="jlModel">上传记录</param>
        public static void AddServiceType(web_sjscjl jlModel)
        {
            HttpRequestParam param = null;

            if (jlModel == null) return;

            //获取参数
            param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jsonParam returns null only when no local goods type matches the record's v_info, so
            // a null here means there is nothing to send.
            param.jsonParam = jsonParam(param);
            if (param.jsonParam != null)
            {
                SendRequest(param);
                // After a send, this method does not delete the upload record, whatever the reply.
                return;
            }

            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        private static void SendRequest(object o)
        {
            string url = null;
            string returnJson = null;
            Dictionary<string, object> jsonDic = null;
            string code = null;
            bool isSuccess = false;
            string errorMsg = null;
            HttpRequestParam param = (HttpRequestParam)o;

            url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/artsyndata_gets/service_type_list";
            LogHelper.WriteDebugLog(typeof(APIAddServiceType), "请求地址:" + url + " 参数:" + param.jsonParam);

            returnJson = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAddServiceType), "请求地址:" + url + " 返回:" + returnJson);

            jsonDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(returnJson);
            // A reply that parses to nothing or to an empty object ends here, so no error code or
            // description is logged.
            if (jsonDic == null || jsonDic.Count == 0) return;

            // This runs before the code is checked, so it receives failed replies as well as
            // successful ones.
            WebSystemManager.Instance.parseResponseData(returnJson, param);

            code = WebSystemManager.getDicValue(jsonDic, "code");
            // Only the exact string "100" counts as success; any other value, or a missing code,
            // falls through to the error log.
            isSuccess = (code == "100");
            if (isSuccess)
            {
                UpdateServiceTypeVersion(WebSystemManager.getDicValue(jsonDic, "response"));
                return;
            }

            errorMsg = WebSystemManager.getDicValue(jsonDic, "description");
            LogHelper.WriteDebugLog(typeof(APIAddServiceType), "错误码:" + code + " 描述:" + errorMsg);
        }

        /// <summary>
        /// 更新服务类型版本
        /// </summary>
        private static void UpdateServiceTypeVersion(object o)
        {
            // The "response" value must be a JSON string carrying the type's no and version.
            VersionParam versionModel = QuaviNex.Common.JsonHelper.FromJson<VersionParam>((string)o);
            // The lookup uses the same second argument, 0, as the lookup in jsonParam, so it
            // reaches the same record that was sent.
            base_goods_type service_type = GoodsManagement.Instance.GetGoodsTypeModel(versionModel.no, 0);
            if (service_type != null)
            {
                service_type.i_version = versionModel.version.ConvertStringToInt();
                GoodsManagement.Instance.UpdateGoodsType(service_type);
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        private static string jsonParam(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            base_goods_type parent = null;
            string jsonstr = null;

            parent = GoodsManagement.Instance.GetGoodsTypeModel(param.jlModel.v_info, 0);
            if (parent == null) return null;

            Dictionary<string, object> jsonParams = new Dictionary<string, object>(); //建立字典表
            // Operator fields come from the upload record; the remaining fields come from the
            // goods type that was found.
            jsonParams.Add("operator_pk", param.jlModel.i_operator_pk);
            jsonParams.Add("operator_name", param.jlModel.v_operator_name);
            jsonParams.Add("scode", WebSystemManager.Instance.getScode());
            jsonParams.Add("no", parent.v_no);
            jsonParams.Add("name", parent.v_name); //名称
            jsonParams.Add("parent_no", parent.v_parent_no);
            jsonParams.Add("sort_num", parent.i_sort_num);
            jsonParams.Add("support_mem_card", parent.i_support_mem_card);
            jsonParams.Add("small_items", parent.i_small_items);

            //转为JSON格式并返回
            jsonstr = QuaviNex.Common.JsonHelper.ToJson(jsonParams);
            return jsonstr;
        }
    }
}
