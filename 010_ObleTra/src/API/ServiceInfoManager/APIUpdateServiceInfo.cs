/*
 * Sends a service item's current settings to a remote HTTP API and saves the version number the
 * API sends back. UpdateServiceInfo takes an upload record, looks up the service item whose number
 * is in the record's v_info, and builds a JSON body from it. If that item no longer exists, the
 * record is deleted instead of sent. The HttpRequestParam object carries the record and the JSON
 * between the steps. When the reply has retCode "0", its data part gives a number and a version,
 * and the local item with that number gets the new version and is saved.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.ServerRulesManagment;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using static QuaviNex.Log.LogHelper;
using static ObleTra.EvsaNo.WebSystemManager;

namespace ObleTra.API.ServiceInfoManager
{
    /// <summary>
    /// 更新服务项目
    /// </summary>
    public class APIUpdateServiceInfo
    {
        /// <summary>
        /// 更新服务项目信息
        /// </summary>
        public static void UpdateServiceInfo(web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam p = new HttpRequestParam();
            p.jlModel = jlModel;
            // GenerateServiceInfoParam returns null only when no service item matches the record's
            // v_info, so null here means the item is gone.
            p.jsonParam = GenerateServiceInfoParam(p);
            if (p.jsonParam != null)
            {
                SendServiceInfoRequest(p);
            }
            else
            {
                // With no item to describe, the upload record is removed by its pk instead of
                // being posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 根据参数对象生成json字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GenerateServiceInfoParam(object o)
        {
            // The parameter is typed object but must be an HttpRequestParam, or this cast throws.
            var jlModel = ((HttpRequestParam)o).jlModel;
            var info = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(jlModel.v_info);
            if (info == null)
            {
                return null;
            }

            // The keys are the field names sent to the remote endpoint; Dictionary.Add throws on a
            // duplicate key, so each name may appear only once.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("i_create_user_pk", jlModel.i_operator_pk);
            dic.Add("v_create_user_name", jlModel.v_operator_name);
            // v_operator comes from the system's scode, not from the upload record.
            dic.Add("v_operator", WebSystemManager.Instance.getScode());
            dic.Add("v_v_no", info.v_no);
            dic.Add("v_v_name", info.v_name);
            dic.Add("v_short_code", info.v_short_code);
            dic.Add("v_v_barcode", info.v_barcode);
            dic.Add("v_lb_no", info.v_type_no);
            // The unit number is added only when the unit row is found; otherwise the v_unit_no
            // key is left out of the JSON.
            var unitModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitModel(info.i_unit_pk.Value);
            if (unitModel != null)
            {
                dic.Add("v_unit_no", unitModel.v_no);
            }
            // Money values are sent as strings with two decimals, for example 12.5 becomes
            // "12.50", using the current culture's decimal separator.
            dic.Add("f_retail_price", info.f_retail_price.Value.ToString("0.00"));
            dic.Add("f_mem_price1", info.f_mem_price1.Value.ToString("0.00"));
            dic.Add("f_mem_price2", info.f_mem_price2.Value.ToString("0.00"));
            dic.Add("f_mem_price3", info.f_mem_price3.Value.ToString("0.00"));
            dic.Add("f_txy_tc_money", info.f_txy_tc_money.Value.ToString("0.00"));
            dic.Add("v_pxxh", info.i_pxxh);
            dic.Add("v_remark", info.v_remark);
            dic.Add("i_employee_amount", info.i_employee_amount);
            //角色信息表
            var roleInfoModel = RulesManager.Instance.GetReservationInfoModel(info.i_work_role.Value);
            // If no role row matches, v_gw_no is sent as "0" and v_gw_name as empty, so both keys
            // are present either way.
            if (roleInfoModel != null)
            {
                dic.Add("v_gw_no", roleInfoModel.v_no);
                dic.Add("v_gw_name", roleInfoModel.v_nmae);
            }
            else
            {
                dic.Add("v_gw_no", "0");
                dic.Add("v_gw_name", "");
            }
            dic.Add("v_add_bell_duration", info.i_add_bell_duration);
            dic.Add("f_addbell_price", info.f_addbell_price.Value.ToString("0.00"));
            dic.Add("i_edit_price_sale", info.i_edit_price_sale);
            dic.Add("v_rebate_sale", info.i_rebate_sale);
            dic.Add("v_select_emp", info.i_select_emp);
            dic.Add("v_txy_tc_modify", info.i_txy_tc_modify.Value);
            dic.Add("i_mem_zsmoney", info.i_mem_zsmoney);
            dic.Add("i_derate_tickets_flag", info.i_derate_tickets_flag);
            dic.Add("i_item_in_bells", info.i_item_in_bells);
            dic.Add("i_synchronous_bzq", info.i_synchronous_bzq);
            dic.Add("v_zdxf", info.i_zdxf);
            dic.Add("i_cost_premise", info.i_cost_premise);
            dic.Add("i_kq_dstx", info.i_kq_dstx);
            dic.Add("i_dstx_time", info.i_dstx_time);
            dic.Add("v_kq_yybb", info.i_kq_yybb);
            dic.Add("v_fzdktc_type", info.i_fzdktc_type);
            dic.Add("f_fzdktc_params", info.f_fzdktc_params.Value.ToString("0.00"));
            dic.Add("v_call_type", info.i_call_type);
            dic.Add("f_call_params", info.f_call_params.Value.ToString("0.00"));
            dic.Add("v_zdktc_type", info.i_zdktc_type);
            dic.Add("f_zdktc_params", info.f_zdktc_params.Value.ToString("0.00"));
            dic.Add("v_select_type", info.i_select_type);
            dic.Add("f_select_params", info.f_select_params.Value.ToString("0.00"));
            dic.Add("v_addbell_type", info.i_addbell_type);
            dic.Add("f_addbell_params", info.f_addbell_params.Value.ToString("0.00"));
            dic.Add("v_overtime_tc_type", info.i_overtime_tc_type);
            dic.Add("f_overtime_params", info.f_overtime_params.Value.ToString("0.00"));
            dic.Add("v_duration", info.i_duration);

            // The dictionary is serialized as one JSON object and stored in jsonParam for the
            // POST.
            return QuaviNex.Common.JsonHelper.ToJson(dic);
        }

        /// <summary>
        /// 发送服务项目信息
        /// </summary>
        /// <param name="o"></param>
        private static void SendServiceInfoRequest(object o)
        {
            var param = ((HttpRequestParam)o).jsonParam;
            // The endpoint is the configured protocol and address followed by the
            // updateServiceItem path.
            var url = ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS + "/serviceItem/updateServiceItem";
            WriteDebugLog(typeof(APIUpdateServiceInfo), $"发送服务项目请求:POST:{url}\n参数:{param}");
            // The request body is the jsonParam set by UpdateServiceInfo; the raw reply text is
            // returned.
            var s = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            WriteDebugLog(typeof(APIUpdateServiceInfo), $"发送服务项目请求:POST:{url}\n返回:{s}");
            var resultDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(s);
            // A reply that does not parse into a non-empty dictionary is dropped after the debug
            // log, with no version change.
            if (resultDic != null && resultDic.Count > 0)
            {
                // The whole reply goes to parseResponseData before retCode is checked, so this
                // runs for failures as well.
                WebSystemManager.Instance.parseResponseData(s, (HttpRequestParam)o);
                //成功标识
                string retCode = WebSystemManager.getDicValue(resultDic, "retCode");
                // Only retCode "0" counts as success; any other code is logged with its retMsg and
                // the local item keeps its old version.
                if (retCode == "0")
                {
                    UpdateServiceInfoVersion(WebSystemManager.getDicValue(resultDic, "data"));
                }
                else
                {
                    string retMsg = WebSystemManager.getDicValue(resultDic, "retMsg");
                    WriteDebugLog(typeof(APIUpdateServiceInfo), $"服务项目更新失败:retCode:{retCode},retMsg:{retMsg}");
                }
            }
        }

        /// <summary>
        /// 修改服务项目版本号
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static void UpdateServiceInfoVersion(object o)
        {
            // The data value is cast to string and parsed as JSON holding the item number and its
            // new version.
            ParamManager.ResultParam.VersionParam param = QuaviNex.Common.JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>((string)o);
            base_server_item_info info = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(param.no);
            // If the item was removed locally in the meantime, the returned version is discarded.
            if (info == null)
            {
                return;
            }

            // The version arrives as a string and is turned into an int with ConvertStringToInt
            // before the item is saved.
            info.i_version = param.version.ConvertStringToInt();
            GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateServiceItem(info);
        }
    }
}
