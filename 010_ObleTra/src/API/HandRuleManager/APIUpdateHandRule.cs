/*
 * Builds a shift rule update for one upload record, posts it to the remote HTTP API and stores the
 * version the server sends back. UpdateHandRule wraps the record in an HttpRequestParam and asks
 * getUpdateHandRuleParam for a JSON body. If a body is built, UpdateHandRuleDataThreadMethod posts
 * it; otherwise the record is deleted. A body is built only when the role is found and, where
 * overtime or consumption roles are enabled, the matching service items carry codes. A response
 * with code "1" has its data handed to parseUpdateDataResult, which writes the returned version
 * onto the local role.
 */
using ObleTra.Common;
using ObleTra.Modules;
using ObleTra.EvsaNo;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.ParamManager;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.GoodsManagement;
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;

namespace ObleTra.API.HandRuleManager
{
    public class APIUpdateHandRule
    {
        /// <summary>
        /// 更新班次
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateHandRule(web_sjscjl jlModel)
        {
            // A null record makes no request and deletes nothing.
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                // The JSON is stored on the same param object that is later passed to
                // HttpPostRequest, so it must be set before the post.
                param.jsonParam = getUpdateHandRuleParam(param);
                if (param.jsonParam != null)
                {
                    UpdateHandRuleDataThreadMethod(param);
                }
                else
                {
                    // A null body means the role was not found, a required service code was empty,
                    // or param was incomplete, and the upload record is removed by its pk.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }


        public static string getUpdateHandRuleParam(HttpRequestParam param)
        {
            base_hand_role roleModel;
            int? isOverTime = null;
            int? isConsumption = null;
            string serverNo = "";
            string v = "";
            base_server_item_info serviceModel;
            //- `i_enable_consumption_roles` 是否支持抽成动态角色更换（1是0 不支持）
            //- `i_enable_overtime_roles`    是否支持超时角色（1是0 不支持）

            if (param == null || param.jlModel == null)
            {
                return null;
            }

            // The record's v_info is the key used to find the role; an unknown key ends the update
            // with null.
            roleModel = HandManager.Instance.GetHandRoleNoModel(param.jlModel.v_info);
            if (roleModel == null)
            {
                return null;
            }

            // A role without a service item key leaves serviceModel null and serverNo empty.
            serviceModel = roleModel.i_server_pk.HasValue ? GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(roleModel.i_server_pk.Value) : null;
            if (serviceModel != null)
            {
                serverNo = serviceModel.v_no;
            }

            // Same lookup for i_consumption_server_pk, skipped when it is null. Reusing serviceModel means a missing
            // consumption item leaves v empty rather than keeping the first item's code.
            serviceModel = roleModel.i_consumption_server_pk.HasValue ? GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(roleModel.i_consumption_server_pk.Value) : null;
            if (serviceModel != null)
            {
                v = serviceModel.v_no;
            }

            isOverTime = roleModel.i_enable_overtime_roles;
            // An empty service code blocks the update only when overtime roles are enabled with
            // the value 1. With 0 or null, an empty code is sent as it is.
            if (string.IsNullOrEmpty(serverNo) && isOverTime == 1)
            {
                string errorMsg = string.Format("更新班次失败：班次{0}({1})的服务项目{2}未设置编号", roleModel.v_name, roleModel.v_no, roleModel.i_server_pk.Value);
                SystemLogger.InsertLoggerToSystem(ResourceService.GetResourceString("api.error"), errorMsg, 0);
                return null;
            }

            isConsumption = roleModel.i_enable_consumption_roles;
            // The same rule applies to the consumption code: it is required only when
            // i_enable_consumption_roles is 1.
            if (string.IsNullOrEmpty(v) && isConsumption == 1)
            {
                string errorMsg = string.Format("更新班次失败：班次{0}({1})的抽成服务项目未设置编号，服务项目{2}", roleModel.v_name, roleModel.v_no, roleModel.i_server_pk.Value);
                SystemLogger.InsertLoggerToSystem(ResourceService.GetResourceString("api.error"), errorMsg, 0);
                return null;
            }

            // serverNo and v may still be empty strings here when their role flags are off.
            Dictionary<string, object> jsonParam = HandDataManager.getHandRuleDictionary(roleModel, param.jlModel, serverNo, v);

            string jsonValu = JsonHelper.ToJson(jsonParam);

            return jsonValu;
        }

        /// <summary>
        /// 推送班次更新请求
        /// </summary>
        /// <param name="param"></param>
        public static void UpdateHandRuleDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string jsonData = param.jsonParam;
            // The target URL is the configured protocol, then the address, then the resource path
            // for the hand rule endpoint.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + ResourceService.GetResourceString("api.hand_rule.index");

            LogHelper.WriteDebugLog(typeof(WebSystemManager), "更新班次：" + url + "推送更新班次：jsonData=" + jsonData);

            string result = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(WebSystemManager), "更新班次：" + url + "推送更新班次返回：result=" + result);

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // An empty or unparseable response stops here, before parseResponseData, and only the
            // debug log above records it.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            // Every non-empty response reaches this call, before its code is checked.
            WebSystemManager.Instance.parseResponseData(result, param);

            string code = WebSystemManager.getDicValue(dic, ResourceService.GetResourceString("api.code"));

            // Only the exact string "1" counts as success. Any other code, including a missing
            // one, falls through to the failure log.
            if (code == "1")
            {
                string data = WebSystemManager.getDicValue(dic, ResourceService.GetResourceString("api.data"));
                parseUpdateDataResult(data);
                return;
            }

            string msg = WebSystemManager.getDicValue(dic, ResourceService.GetResourceString("api.msg"));
            LogHelper.WriteDebugLog(typeof(WebSystemManager), "推送更新班次失败：code=" + code + " msg=" + msg);
        }

        /// <summary>
        /// 解析班次更新返回数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResult(string dataString)
        {
            // The data is read as a VersionParam. The role is found by the no field the server
            // returns, not by the record that was sent.
            VersionParam param = JsonHelper.FromJson<VersionParam>(dataString);

            base_hand_role model = HandManager.Instance.GetHandRoleNoModel(param.no);
            // An unknown number leaves local roles unchanged. Otherwise the version string is
            // converted to an int and saved on the role.
            if (model != null)
            {
                model.i_version = DataExtensions.ConvertStringToInt(param.version);
                HandManager.Instance.UpdateHandRole(model);
            }
        }
    }
}
