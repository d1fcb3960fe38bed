/*
 * Uploads one technician clock-rule record to a remote HTTP API and writes the returned version
 * number back to the matching hand role. AddHandRule is the entry point: it has
 * getAddHandRuleParam build a JSON body, then either posts it through AddHandRuleDataThreadMethod
 * or, when no body comes back, deletes the record from the clock record table. getAddHandRuleParam
 * resolves the hand role and its two service item numbers before asking HandDataManager for the
 * rule dictionary. The post's response is checked for a result code, and on a match
 * parseAddDataResult stores the version.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObleTra.Common;

using QuaviNex.Log;
using QuaviNex.Common;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;

using ObleTra.Modules;
using ObleTra.ParamManager;
using ObleTra.EvsaNo;

using GarviTro.BLL.WebUploadRecordManagement;

/*
 * 出勤和点钟类服务技师上传到手牌系统
 */
namespace ObleTra.API.HandRuleManager
{
    public class APIAddHandRule
    {

        /// <summary>
        /// 上传服务技师
        /// </summary>
        /// 传入参数：GarviTro.web_sjscjl jlModel 技师数据库算钟记录model
        /// 传出参数：无 
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddHandRule(GarviTro.web_sjscjl jlModel)
        {
            HttpRequestParam param = null;

            // A null record returns before anything is uploaded or deleted, so no row is touched.
            if (jlModel == null)
            {
                return;
            }

            // 整理上传数据
            param = new HttpRequestParam();
            // 模块参数：传入了记录
            param.jlModel = jlModel;

            // A null result covers three cases: no hand role found, overtime billing enabled
            // without a service item number, and clock counting enabled without a counting item
            // number. All three lead to the record being deleted below rather than kept for
            // another attempt.
            param.jsonParam = getAddHandRuleParam(param);
            
            // 数据非空：上传数据
            if (param.jsonParam != null)
            {
                // Called directly, so the post and all response handling finish before AddHandRule
                // returns.
                AddHandRuleDataThreadMethod(param);
            }
            else
            {
                // 没有需要上传的数据，删除算钟记录表中的该条数据
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }


        /// <summary>
        /// 获取上传将上传的数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getAddHandRuleParam(HttpRequestParam param)
        {
            string jsonReturn = null;

            base_hand_role currentHandRole = null;

            string serverNo = "";             // 服务项目编码
            string consumptionServerNo = "";  // 算钟服务项目编码
            base_server_item_info serverInfo = null; // 对应的服务项目

            int? enable_consumption_roles = null;  // 是否启用算钟
            int? enable_overtime_roles = null;     // 是否启用超时计费

            string logMessage = null;

            if (param == null || param.jlModel == null)
            {
                return null;
            }

            // 技师算钟接口
            currentHandRole = HandManager.Instance.GetHandRoleNoModel(param.jlModel.v_info);
            // The role is looked up by the record's v_info value; without a role there is nothing
            // to build, and the caller deletes the record.
            if (currentHandRole == null)
            {
                return null;
            }

            // A role without a service item key leaves serverInfo null; the consumption key below
            // behaves the same way. serverInfo is reused for both lookups, so each result is read
            // before the next call.
            serverInfo = currentHandRole.i_server_pk.HasValue ? GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(currentHandRole.i_server_pk.Value) : null;

            // 查到了对应的服务项目信息
            if (serverInfo != null)
            {
                serverNo = serverInfo.v_no;
            }

            serverInfo = currentHandRole.i_consumption_server_pk.HasValue ? GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(currentHandRole.i_consumption_server_pk.Value) : null;

            // 查到了对应的算钟服务项目信息
            if (serverInfo != null)
            {
                consumptionServerNo = serverInfo.v_no;
            }

            // 判断是否启用超时计费------手牌系统设置的
            if (String.IsNullOrEmpty(serverNo))
            {
                enable_overtime_roles = currentHandRole.i_enable_overtime_roles;
                if (1 == enable_overtime_roles)
                {
                    logMessage = string.Format(LangMsg.getMsg(63762), currentHandRole.v_name, currentHandRole.v_no, currentHandRole.i_server_pk.Value);

                    // 保存到数据库：操作记录系统日志
                    SystemLogger.InsertLoggerToSystem(LangMsg.getMsg(14166), logMessage, 0);
                    return null;
                }
            }

            // 判断是否启用算钟------手牌系统设置的
            if (String.IsNullOrEmpty(consumptionServerNo))
            {
                enable_consumption_roles = currentHandRole.i_enable_consumption_roles;
                if (1 == enable_consumption_roles)
                {
                    logMessage = string.Format(LangMsg.getMsg(63862), currentHandRole.v_name, currentHandRole.v_no, currentHandRole.i_server_pk.Value);

                    // 保存到数据库：操作记录系统日志
                    SystemLogger.InsertLoggerToSystem(LangMsg.getMsg(14166), logMessage, 0);
                    return null;
                }
            }

            // 获取手牌数据的算钟规则等
            Dictionary<string, object> dic = HandDataManager.getHandRuleDictionary(currentHandRole, param.jlModel, serverNo, consumptionServerNo);

            // The dictionary is serialized to JSON; this string is what AddHandRule checks for
            // null before posting.
            jsonReturn = JsonHelper.ToJson(dic);

            // 返回数据
            return jsonReturn;
        }

        /// <summary>
        /// 真正上传数据来上传
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddHandRuleDataThreadMethod(HttpRequestParam param)
        {
            // Reads param.jsonParam, so the caller must have filled it first, as AddHandRule does.
            if (param == null)
            {
                return;
            }

            // The URL is the configured protocol and address plus a path taken from the message
            // table.
            string jsonParam = param.jsonParam;

            // API地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                         WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                         LangMsg.getMsg(63962);

            // 显示在日志中
            LogHelper.WriteDebugLog(typeof(APIAddHandRule), LangMsg.getMsg(64022) + url + LangMsg.getMsg(5838) + jsonParam);

            // 上传数据 代码段，比较重要
            string returnString = HttpRequestManager.HttpPostRequest(param, url);

            // 显示在日志中
            LogHelper.WriteDebugLog(typeof(APIAddHandRule), LangMsg.getMsg(64022) + url + LangMsg.getMsg(5862) + returnString);

            // 进行数据的解析
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(returnString);
            // An empty or unparsable response stops here, before the shared response handler and
            // before any version update.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            // The shared handler receives the raw response and the request for every non-empty
            // response, whatever its result code.
            WebSystemManager.Instance.parseResponseData(returnString, param);

            string code = WebSystemManager.getDicValue(dic, LangMsg.getMsg(5990));
            // Only a code equal to the expected value leads to the version update; any other code
            // is just written to the debug log with the returned message.
            if (code == LangMsg.getMsg(1856))
            {
                // 解析数据
                parseAddDataResult(WebSystemManager.getDicValue(dic, LangMsg.getMsg(6002)));
            }
            else
            {
                string msg = WebSystemManager.getDicValue(dic, LangMsg.getMsg(6138));
                LogHelper.WriteDebugLog(typeof(APIAddHandRule), LangMsg.getMsg(64094) + code + LangMsg.getMsg(6202) + msg);
            }
        }

        /// <summary>
        /// 请求返回结果中返回的字符串数据
        /// </summary>
        /// 传入参数：dataString 返回字符串
        /// 描述：将返回的版本号保存到数据库中去
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseAddDataResult(string dataString)
        {
            ParamManager.ResultParam.VersionParam version = null;
            base_hand_role data = null;

            // 解析返回结果
            version = JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>(dataString);
            // The returned data is expected to carry the role number and its new version; the
            // version string is converted to an int and saved to that role's i_version.
            data = HandManager.Instance.GetHandRoleNoModel(version.no);
            if (data != null)
            {
                data.i_version = DataExtensions.ConvertStringToInt(version.version);
                HandManager.Instance.UpdateHandRole(data);
            }
        }
    }
}
