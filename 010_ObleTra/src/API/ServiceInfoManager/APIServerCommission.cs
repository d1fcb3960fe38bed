/*
 * Sends a commission rule to a remote server whenever a web call record is uploaded, then writes
 * the server's identifiers back onto the local rule. UploadDataInfoWeb wraps the record in an
 * HttpRequestParam. GetWebUploadParam resolves the rule that the record refers to and serialises
 * it, with its employee or duty number, into JSON. RequestCommissionForServer posts that JSON and
 * checks the reply. On result code 2000, UpdateSugarLocalHandleInfo stores the returned web id and
 * version on each matching local rule, so later uploads carry them. When no JSON can be built, the
 * cached web record is deleted instead of being sent.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.ServiceInfoManager {
    /// <summary> 服务器提成 </summary>
    public class APIServerCommission {
        /// <summary> 上传web呼叫提成数据信息 </summary>
        /// <param name="jlModel">要上传的呼叫记录(web_sjscjl)</param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel) {
            // A null record returns without sending a request or deleting anything.
            if (jlModel == null) return;

            HttpRequestParam o = new HttpRequestParam();

            // The same param object carries both the record and the JSON into the post, so both
            // fields must be set before RequestCommissionForServer runs.
            o.jlModel = jlModel;

            /* 上传参数 */
            o.jsonParam = GetWebUploadParam(o);

            // A null JSON means the rule or its employee or duty could not be found, and only then
            // is the cached record removed; this method does not delete a record that it sends.
            if (o.jsonParam != null) {
                RequestCommissionForServer(o);
                return;
            }

            /* 无提成数据，删除缓存的web数据 */
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary> 获取上传参数 </summary>
        private static string GetWebUploadParam(object o) {
            web_sjscjl jlModel = ((HttpRequestParam)o).jlModel;

            // The record's v_info holds the rule key as a string, which is converted to int for
            // the lookup; a missing rule ends the build with null.
            emp_goods_push_money pushModel = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModel(jlModel.v_info.ConvertStringToInt());
            if (pushModel == null) return null;

            string v_no = "";

            // i_model_type 0 means the rule belongs to an employee, and any other value means a
            // duty; either way only the owner's v_no is sent, and a missing owner yields null.
            // i_model_pk must have a value, or .Value throws.
            if (pushModel.i_model_type == 0) {
                /* 员工数据 */
                emp_staff_info empModel = (emp_staff_info)EmployeeManager.Instance.GetEmployeeInfoModel(pushModel.i_model_pk.Value);
                if (empModel == null) return null;

                v_no = empModel.v_no;
            }
            else {
                /* 职务数据 */
                base_duty_info dutyModel = (base_duty_info)GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(pushModel.i_model_pk.Value);
                if (dutyModel == null) return null;

                v_no = dutyModel.v_no;
            }

            // The payload puts the operator and store code at the top level and nests this single
            // rule inside a one-element data list.
            var data = new Dictionary<string, object>();

            data.Add("i_operator_pk", jlModel.i_operator_pk);
            data.Add("v_operator_name", jlModel.v_operator_name);
            data.Add("i_scode", WebSystemManager.Instance.getScode());/* 门店库编码 */

            var itemList = new List<Dictionary<string, object>>();
            var item = new Dictionary<string, object>();

            // Each f_ field is nullable and read through .Value, so all of them must be set.
            // Amounts and rates go out as two-decimal strings, so 12.5 becomes "12.50", while the
            // type fields stay numeric.
            item.Add("f_addbell_money", pushModel.f_addbell_money.Value.ToString("F2"));
            item.Add("f_addbell_rato", pushModel.f_addbell_rato.Value.ToString("F2"));
            item.Add("i_addbell_type", pushModel.i_addbell_type);
            item.Add("f_call_money", pushModel.f_call_money.Value.ToString("F2"));
            item.Add("f_call_rato", pushModel.f_call_rato.Value.ToString("F2"));
            item.Add("i_call_type", pushModel.i_call_type); /* 点钟提成模式 */
            item.Add("f_cbqtc_money", pushModel.f_cbqtc_money.Value.ToString("F2"));  /* 串编钟数，提成金额 */
            item.Add("i_cbqtc_type", pushModel.i_cbqtc_type); /* 串编钟数，提成模式 */
            item.Add("f_cbqtc_rato", pushModel.f_cbqtc_rato.Value.ToString("F2")); /* 串编钟数，提成点数 */
            item.Add("i_ccode", WebSystemManager.Instance.getCcode());/* 操作台ID */
            item.Add("i_enabled", pushModel.i_enabled);
            item.Add("f_fzdktc_money", pushModel.f_fzdktc_money.Value.ToString("F2"));
            item.Add("f_fzdktc_rato", pushModel.f_fzdktc_rato.Value.ToString("F2"));
            item.Add("i_fzdktc_type", pushModel.i_fzdktc_type);
            item.Add("f_hk_addbell_money", pushModel.f_hk_addbell_money.Value.ToString("F2"));
            item.Add("f_hk_addbell_rato", pushModel.f_hk_addbell_rato.Value.ToString("F2"));
            item.Add("i_hk_addbell_type", pushModel.i_hk_addbell_type);
            item.Add("f_hk_call_money", pushModel.f_hk_call_money.Value.ToString("F2"));
            item.Add("f_hk_call_rato", pushModel.f_hk_call_rato.Value.ToString("F2"));
            item.Add("i_hk_call_type", pushModel.i_hk_call_type); /* 点钟提成模式 */
            item.Add("f_hk_cbqtc_money", pushModel.f_hk_cbqtc_money.Value.ToString("F2"));
            item.Add("f_hk_cbqtc_rato", pushModel.f_hk_cbqtc_rato.Value.ToString("F2"));
            item.Add("i_hk_cbqtc_type", pushModel.i_hk_cbqtc_type); /* 串编钟数，提成模式 */
            item.Add("f_hk_fzdktc_money", pushModel.f_hk_fzdktc_money.Value.ToString("F2"));
            item.Add("f_hk_fzdktc_rato", pushModel.f_hk_fzdktc_rato.Value.ToString("F2"));
            item.Add("i_hk_fzdktc_type", pushModel.i_hk_fzdktc_type);
            item.Add("f_hk_jbtc_money", pushModel.f_hk_jbtc_money.Value.ToString("F2")); /* 加班提成金额 */
            item.Add("f_hk_jbtc_rato", pushModel.f_hk_jbtc_rato.Value.ToString("F2")); /* 加班提成点数 */
            item.Add("i_hk_jbtc_type", pushModel.i_hk_jbtc_type); /* 加班提成模式 */
            item.Add("f_hk_select_money", pushModel.f_hk_select_money.Value.ToString("F2"));
            item.Add("f_hk_select_rato", pushModel.f_hk_select_rato.Value.ToString("F2"));
            item.Add("i_hk_select_type", pushModel.i_hk_select_type); /* 选钟提成模式 */
            item.Add("f_hk_zdktc_money", pushModel.f_hk_zdktc_money.Value.ToString("F2")); /* 折钟折扣-上钟提成金额 */
            item.Add("f_hk_zdktc_rato", pushModel.f_hk_zdktc_rato.Value.ToString("F2")); /* 折钟折扣-上钟提成点数 */
            item.Add("i_hk_zdktc_type", pushModel.i_hk_zdktc_type); /* 折钟折扣-上钟提成模式 */

            // i_web_id is left out while it is 0, that is, until UpdateSugarLocalHandleInfo has
            // stored an id returned by the server; after that, every upload of this rule includes
            // it.
            if (pushModel.i_web_id != 0) {
                item.Add("i_web_id", pushModel.i_web_id);
            }

            item.Add("f_jbtc_money", pushModel.f_jbtc_money.Value.ToString("F2")); /* 加班提成金额 */
            item.Add("f_jbtc_rato", pushModel.f_jbtc_rato.Value.ToString("F2")); /* 加班提成点数 */
            item.Add("i_jbtc_type", pushModel.i_jbtc_type); /* 加班提成模式 */
            item.Add("v_no", v_no);
            item.Add("i_model_type", pushModel.i_model_type);
            item.Add("i_scode", WebSystemManager.Instance.getScode());/* 门店库编码 */
            item.Add("f_select_money", pushModel.f_select_money.Value.ToString("F2"));
            item.Add("f_select_rato", pushModel.f_select_rato.Value.ToString("F2"));
            item.Add("i_select_type", pushModel.i_select_type); /* 选钟提成模式 */
            // The timestamp is taken when the JSON is built, not from the call record.
            item.Add("v_call_time", HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Now));/* 时间戳 */
            item.Add("i_version", pushModel.i_version);
            item.Add("f_zdktc_money", pushModel.f_zdktc_money.Value.ToString("F2")); /* 折钟折扣-上钟提成金额 */
            item.Add("f_zdktc_rato", pushModel.f_zdktc_rato.Value.ToString("F2")); /* 折钟折扣-上钟提成点数 */
            item.Add("i_zdktc_type", pushModel.i_zdktc_type); /* 折钟折扣-上钟提成模式 */
            item.Add("v_item_no", pushModel.v_item_no);
            // The clientId values returned later are looked up with the same GetItemPushMoneyModel
            // call used for this rule's key.
            item.Add("i_push_model_pk", pushModel.pk);

            itemList.Add(item);

            data.Add("data", itemList);

            return JsonHelper.ToJson(data);
        }

        /// <summary> 请求提成服务器数据 </summary>
        /// <param name="o">HttpRequestParam类参数</param>
        private static void RequestCommissionForServer(object o) {
            HttpRequestParam param = (HttpRequestParam)o;
            string jsonParam = param.jsonParam;

            // The endpoint is the configured protocol and address with api_server_commission
            // appended.
            string webApiServerCommission = (WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + /* 通讯协议名 + 服务器地址 */
                                               "api_server_commission");/* 调用接口地址 */

            LogHelper.WriteDebugLog(typeof(APIServerCommission), "提成服务器请求地址：" + webApiServerCommission + "，请求参数：" + jsonParam);

            // The request URL and JSON, and then the raw reply, are written to the debug log
            // around the post.
            string result = HttpRequestManager.HttpPostRequest(param, webApiServerCommission);

            LogHelper.WriteDebugLog(typeof(APIServerCommission), "提成服务器请求地址：" + webApiServerCommission + "，返回结果：" + result);

            Dictionary<string, object> dictionary = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty reply dictionary returns quietly, with no response parsing and no
            // local update.
            if (dictionary == null || dictionary.Count == 0) return;

            // parseResponseData receives every non-empty reply, whether or not the result code
            // means success.
            WebSystemManager.Instance.parseResponseData(result, param);

            string resultCode = WebSystemManager.getDicValue(dictionary, "resultCode");
            // Only the exact string 2000 counts as success; any other code is logged with its
            // message and changes nothing locally.
            if (resultCode == "2000") {/* 请求成功，更新本地数据 */
                // clientId holds a JSON array in string form, not a single id, and is parsed again
                // by UpdateSugarLocalHandleInfo.
                UpdateSugarLocalHandleInfo(WebSystemManager.getDicValue(dictionary, "clientId"));
                return;
            }

            string resultMsg = WebSystemManager.getDicValue(dictionary, "resultMsg");
            LogHelper.WriteDebugLog(typeof(APIServerCommission), "提成服务器返回码：" + resultCode + "，返回信息：" + resultMsg);
        }

        /// <summary> 更新本地数据 </summary>
        /// <param name="clientId">服务器返回的数据</param>
        private static void UpdateSugarLocalHandleInfo(string clientId) {
            /* JSON-Object转List<T>集合 */
            var tempList = JsonHelper.FromJson<List<DataClientIdParam>>(clientId);
            // A null or empty list leaves all local rules unchanged.
            if (tempList == null || tempList.Count <= 0) return;

            foreach (var item in tempList) {
                int _clientId = item.clientId.ConvertStringToInt();
                var _item = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModel(_clientId);
                // Entries whose id matches no local rule are skipped, so one unknown id does not
                // stop the remaining entries.
                if (_item == null) continue;

                // Storing webId makes later uploads of this rule include i_web_id, and version is
                // sent back as i_version.
                _item.i_web_id = item.webId.ConvertStringToInt();
                _item.i_version = item.version.ConvertStringToInt();

                // Each matching rule is saved on its own as soon as it has been updated.
                EmployeeManager.Instance.UpdateItemPushMoney(_item);
            }
        }
    }
}
