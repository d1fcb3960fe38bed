/*
 * Uploads one terminal parameter item to the web API and saves the version numbers it returns.
 * AddSysParamsHardware takes an upload record. getAddSysParamsHardwareParam turns the record's
 * v_info key into a JSON body, using the stored value from one of two local parameter stores.
 * AddSysParamsHardwareDataThreadMethod posts that body to /terminal_parameter/add. On status 1000,
 * parseUpdateDataResult writes each returned version back into the matching store; when no body
 * can be built, the upload record is deleted instead of sent.
 */
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using System;
using System.Linq;
using ObleTra.Common;
using System.Collections.Generic;
using QuaviNex.Common;
using ObleTra.EvsaNo;
using GarviTro.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.SysParamsHardwareManager {
    /// <summary>
    /// 新增终端-数据项
    /// </summary>
    public class APIAddSysParamsHardware {
        /// <summary>
        /// 新增终端-数据项
        /// </summary>
        public static void AddSysParamsHardware(GarviTro.web_sjscjl jlModel) {
            // A null record has nothing to send or delete, so it is ignored.
            if (jlModel == null)
                return;

            var param = new HttpRequestParam() {
                jlModel = jlModel
            };
            // The request object carries both the record and its JSON body, and jsonParam is
            // filled here before the send method reads it.
            param.jsonParam = getAddSysParamsHardwareParam(param);
            // A null body means the key is in neither parameter list or has no stored row, so the
            // record is removed rather than kept for another attempt.
            if (param.jsonParam != null) {
                AddSysParamsHardwareDataThreadMethod(param);
            }
            else {
                //删除记录表中的同条记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 生成 新增终端-数据项 请求参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string getAddSysParamsHardwareParam(HttpRequestParam param) {
            if (param == null || param.jlModel == null) {
                return null;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("scode", WebSystemManager.Instance.getScode());
            parameters.Add("ccode", WebSystemManager.Instance.getCcode());
            parameters.Add("operatorPk", param.jlModel.i_operator_pk);
            parameters.Add("att", param.jlModel.v_operator_name);

            List<Dictionary<string, string>> paramList = new List<Dictionary<string, string>>();
            Dictionary<string, string> itemDic = new Dictionary<string, string>();
            // The first list is checked before the second, so a key present in both takes its
            // value from ClockTelegraphManager.
            if (ParameterSetting.m_strBzqParameter.Contains(param.jlModel.v_info)) {
                var baseBzqParam = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetjccsModelByKey(param.jlModel.v_info, "11042");
                if (baseBzqParam == null) {
                    return null;
                }

                itemDic.Add("key", param.jlModel.v_info);
                itemDic.Add("value", baseBzqParam.v_value);
            }
            else if (ParameterSetting.m_strBaseBasicParameter.Contains(param.jlModel.v_info)) {
                // 基本参数中取值
                var baseBasicParam = DeviceParamenterSettingManager.Instance.jccsGetModel(param.jlModel.v_info);
                if (baseBasicParam == null) {
                    return null;
                }

                itemDic.Add("key", param.jlModel.v_info);
                itemDic.Add("value", baseBasicParam.v_value);
            }
            else {
                // Keys found in neither list produce no body, which makes the caller delete the
                // record.
                return null;
            }

            paramList.Add(itemDic);
            // Each call sends exactly one item; for example, v_info "A" with stored value "5"
            // gives equip = [{"key":"A","value":"5"}] next to scode, ccode, operatorPk and att.
            parameters.Add("equip", paramList);

            string jsonString = parameters.ToJson();

            return jsonString;
        }

        /// <summary>
        /// 发送 新增终端-数据项 请求
        /// </summary>
        /// <param name="param"></param>
        public static void AddSysParamsHardwareDataThreadMethod(HttpRequestParam param) {
            if (param == null) {
                return;
            }

            string jsonParam = param.jsonParam;
            // The URL joins the protocol and address constants from WebSystemManager with the
            // fixed endpoint path.
            string postUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/terminal_parameter/add";
            LogHelper.WriteDebugLog(typeof(APIAddSysParamsHardware),
                "新增终端-数据项请求：" + postUrl + " 参数：" + jsonParam);

            // 请求API
            var responseString = ObleTra.Common.HttpRequestManager.HttpPostRequest(param, postUrl);
            LogHelper.WriteDebugLog(typeof(APIAddSysParamsHardware),
                "新增终端-数据项请求：" + postUrl + " 返回值：" + responseString);

            // 解析返回值
            var dic = responseString.FromJson<Dictionary<string, object>>();
            // A null or empty parsed response ends the call here, without a status log and without
            // touching the record.
            if (dic == null) {
                return;
            }
            else if (dic.Count == 0) {
                return;
            }

            // 更新终端参数信息
            WebSystemManager.Instance.parseResponseData(responseString, param);

            // parseResponseData has already run for every non-empty response; only status 1000
            // goes on to update versions, and any other status is just logged with its msg.
            string stateCode = WebSystemManager.getDicValue(dic, "statusCode");
            if (stateCode == "1000") {
                var versionString = WebSystemManager.getDicValue(dic, "version");
                parseUpdateDataResult(versionString);
            }
            else {
                string message = WebSystemManager.getDicValue(dic, "msg");
                LogHelper.WriteDebugLog(typeof(APIAddSysParamsHardware),
                    "新增终端-数据项返回值：" +
                    "stateCode=" + stateCode + "、" +
                    "message=" + message);
            }
        }

        public static void parseUpdateDataResult(string dataString) {
            // The version field is itself a JSON string holding a list of items, each with a
            // paramKey and a version.
            var paramList = dataString.FromJson<List<VersionParam>>();
            if (paramList == null) {
                return;
            }
            else if (paramList.Count == 0) {
                return;
            }

            foreach (var item in paramList) {
                // Returned keys are matched in the same list order used when the request was
                // built, so each version lands in the store that supplied the value.
                if (ParameterSetting.m_strBzqParameter.Contains(item.paramKey)) {
                    var bzqParam = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetjccsModelByKey(item.paramKey, "11042");
                    if (bzqParam != null) {
                        // The version string is converted to an int before the row is saved with
                        // Updatejccs.
                        bzqParam.i_version = item.version.ConvertStringToInt();

                        GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.Updatejccs(bzqParam);
                    }
                }
                else {
                    // Keys in neither list are skipped, as are keys whose stored row is missing.
                    if (ParameterSetting.m_strBaseBasicParameter.Contains(item.paramKey)) {
                        var item2 = GarviTro.BLL.BaseDataManagement.DeviceParamenterSettingManager.Instance.jccsGetModel(item.paramKey);
                        if (item2 != null) {
                            item2.i_version = item.version.ConvertStringToInt();
                            GarviTro.BLL.BaseDataManagement.DeviceParamenterSettingManager.Instance.jccsUpdate(item2);
                        }
                    }
                }
            }
        }
    }
}
