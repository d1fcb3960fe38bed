/*
 * Uploads one locally stored service item to a remote HTTP API and records the version the server
 * sends back. AddServiceInfo takes an upload record, has getParamString look up the service item
 * named by the record's v_info and turn it into a JSON body, then has sendRequest post it. When
 * the server answers with code "0", SaveInfoVersion writes the returned version number into the
 * local item. When no local item matches, no request is made and the upload record is deleted
 * instead.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.ServerRulesManagment;
using QuaviNex.Log;

namespace ObleTra.API.ServiceInfoManager
{
    public class APIAddServiceInfo
    {
        /// <summary>
        /// 添加或更新项目
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddServiceInfo(web_sjscjl jlModel)
        {
            // The same param object carries the record into getParamString and then carries the
            // JSON body into the POST.
            var param = new HttpRequestParam();

            // A null record returns before anything else, so nothing is sent and nothing is
            // deleted.
            if (jlModel == null)
                return;
            param.jlModel = jlModel;
            // This is null only when no local service item matches jlModel.v_info.
            param.jsonParam = getParamString(param);

            if (param.jsonParam != null)
            {
                //解析数据
                sendRequest(param);
                // After a send attempt the method returns here, so the upload record is not
                // deleted on this path, whatever the response.
                return;
            }

            // This is reached only when getParamString returned null, meaning the record names an
            // item that no longer exists locally.
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);//删除临时表记录
        }

        /// <summary>
        /// 发送请求并解析API结果
        /// </summary>
        /// <param name="param"></param>
        private static void sendRequest(HttpRequestParam param)
        {
            var jsonParam = param.jsonParam;
            // The endpoint is the configured protocol plus the configured address plus a fixed
            // path.
            var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/EvsaNo/AddServiceItem";
            LogHelper.WriteDebugLog(typeof(APIAddServiceInfo), "request :: " + url + " param :: " + jsonParam);

            // The whole param object is passed, not just the JSON string.
            var reslut = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAddServiceInfo), "request :: " + url + " response :: " + reslut);

            Dictionary<string, object> resultDic = null;
            resultDic = JsonHelper.FromJson<Dictionary<string, object>>(reslut);

            // A null or empty dictionary ends the call silently: there is no parseResponseData
            // call and no failure log.
            if (resultDic == null || resultDic.Count == 0)
                return;
            // This is called with the raw response before the code is checked, so it runs for
            // failed uploads as well as successful ones.
            WebSystemManager.Instance.parseResponseData(reslut, param);

            string code = WebSystemManager.getDicValue(resultDic, "code");
            // The code is compared as the string "0". Any other value, including a missing code,
            // falls through to the failure log.
            if (code == "0")
            {
                // The data value is passed on untyped, and SaveInfoVersion casts it to string.
                SaveInfoVersion(WebSystemManager.getDicValue(resultDic, WebSystemManager.KEY_DATA));
                return;
            }

            string msg = WebSystemManager.getDicValue(resultDic, "msg");
            LogHelper.WriteDebugLog(typeof(APIAddServiceInfo), "upload failed, code :: " + code + " msg :: " + msg);
        }

        /// <summary>
        /// 保存版本号到本地标记
        /// </summary>
        /// <param name="data"></param>
        private static void SaveInfoVersion(object data)
        {
            VersionParam result = null;

            // The data is expected to be a JSON string holding the item's no and version.
            result = JsonHelper.FromJson<VersionParam>((string)data);
            // The item is looked up by the number the server returned, using the same lookup
            // getParamString uses for v_info.
            var item_info = (base_server_item_info)GoodsManagement.Instance.GetServiceItemNoModel(result.no);

            if (item_info == null)
                return;
            // The version text is converted to an int and stored in i_version, and
            // UpdateServiceItem then saves the changed item.
            item_info.i_version = DataExtensions.ConvertStringToInt(result.version);
            GoodsManagement.Instance.UpdateServiceItem(item_info);
        }

        /// <summary>
        /// 返回添加服务项目实体数据字符串
        /// </summary>
        /// <param name="o"></param>
        private static string getParamString(object o)
        {
            var jlModel = ((HttpRequestParam)o).jlModel;
            base_server_item_info service_info = (base_server_item_info)GoodsManagement.Instance.GetServiceItemNoModel(jlModel.v_info);

            if (service_info == null)
                return null;

            // The keys are the field names sent in the request body. Each key is added exactly
            // once, because Dictionary.Add throws on a duplicate key.
            var dictionary = new Dictionary<string, object>();
            dictionary.Add("oper_pk", jlModel.i_operator_pk);
            dictionary.Add("operator_id", jlModel.v_operator_name);
            dictionary.Add("uuid", WebSystemManager.Instance.getScode());
            dictionary.Add("v_no", service_info.v_no);
            dictionary.Add("v_name", service_info.v_name);
            dictionary.Add("v_short_code", service_info.v_short_code);
            dictionary.Add("v_barcode", service_info.v_barcode);
            dictionary.Add("v_type_no", service_info.v_type_no);

            // The unit's v_no is sent under i_unit_pk in place of the local key. The key is left
            // out entirely when no unit is found.
            var unit = (base_goods_unit)GoodsManagement.Instance.GetGoodsUnitModel(service_info.i_unit_pk.Value);
            if (unit != null)
                dictionary.Add("i_unit_pk", unit.v_no);

            // Money and parameter values are formatted with two decimals, so a price of 12.5 is
            // sent as "12.50".
            dictionary.Add("f_retail_price", service_info.f_retail_price.Value.ToString("f2"));
            dictionary.Add("f_mem_price1", service_info.f_mem_price1.Value.ToString("f2"));
            dictionary.Add("f_mem_price2", service_info.f_mem_price2.Value.ToString("f2"));
            dictionary.Add("f_mem_price3", service_info.f_mem_price3.Value.ToString("f2"));
            dictionary.Add("f_txy_tc_money", service_info.f_txy_tc_money.Value.ToString("f2"));
            dictionary.Add("i_pxxh", service_info.i_pxxh);
            dictionary.Add("v_remark", service_info.v_remark);
            dictionary.Add("i_employee_amount", service_info.i_employee_amount);

            // The work role is resolved through GetReservationInfoModel, and its number and name
            // are sent. If no role matches, "0" and an empty name are sent instead.
            var work_role = (base_server_work_role)RulesManager.Instance.GetReservationInfoModel(service_info.i_work_role.Value);
            if (work_role != null)
            {
                dictionary.Add("i_work_role", work_role.v_no);
                dictionary.Add("v_work_role_name", work_role.v_nmae);
            }
            else
            {
                dictionary.Add("i_work_role", "0");
                dictionary.Add("v_work_role_name", "");
            }

            dictionary.Add("i_add_bell_duration", service_info.i_add_bell_duration);
            dictionary.Add("f_addbell_price", service_info.f_addbell_price.Value.ToString("f2"));
            dictionary.Add("i_edit_price_sale", service_info.i_edit_price_sale);
            dictionary.Add("i_rebate_sale", service_info.i_rebate_sale);
            dictionary.Add("i_select_emp", service_info.i_select_emp);
            dictionary.Add("i_txy_tc_modify", service_info.i_txy_tc_modify.Value);
            dictionary.Add("i_mem_zsmoney", service_info.i_mem_zsmoney);
            dictionary.Add("i_derate_tickets_flag", service_info.i_derate_tickets_flag);
            dictionary.Add("i_item_in_bells", service_info.i_item_in_bells);
            dictionary.Add("i_synchronous_bzq", service_info.i_synchronous_bzq);
            dictionary.Add("i_zdxf", service_info.i_zdxf);
            dictionary.Add("i_cost_premise", service_info.i_cost_premise);
            dictionary.Add("i_kq_dstx", service_info.i_kq_dstx);
            dictionary.Add("i_dstx_time", service_info.i_dstx_time);
            dictionary.Add("i_kq_yybb", service_info.i_kq_yybb);
            dictionary.Add("i_fzdktc_type", service_info.i_fzdktc_type);
            dictionary.Add("f_fzdktc_params", service_info.f_fzdktc_params.Value.ToString("f2"));
            dictionary.Add("i_call_type", service_info.i_call_type);
            dictionary.Add("f_call_params", service_info.f_call_params.Value.ToString("f2"));
            dictionary.Add("i_zdktc_type", service_info.i_zdktc_type);
            dictionary.Add("f_zdktc_params", service_info.f_zdktc_params.Value.ToString("f2"));
            dictionary.Add("i_select_type", service_info.i_select_type);
            dictionary.Add("f_select_params", service_info.f_select_params.Value.ToString("f2"));
            dictionary.Add("i_addbell_type", service_info.i_addbell_type);
            dictionary.Add("f_addbell_params", service_info.f_addbell_params.Value.ToString("f2"));
            dictionary.Add("i_overtime_tc_type", service_info.i_overtime_tc_type);
            dictionary.Add("f_overtime_params", service_info.f_overtime_params.Value.ToString("f2"));
            dictionary.Add("i_duration", service_info.i_duration);

            // The JSON text built here becomes param.jsonParam in AddServiceInfo.
            var jsonString = JsonHelper.ToJson(dictionary);
            return jsonString;
        }

    }
}
