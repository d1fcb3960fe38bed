/*
 * Sends a locally stored discount package and its detail rows to a remote platform, then saves the
 * version number the platform returns. AddDiscountPackage wraps the operation record in an
 * HttpRequestParam. InitParam builds the JSON body from the package and detail list found by the
 * record's v_info, and ParseResult posts that body and reads the reply. If no package is found,
 * the operation record is deleted and nothing is sent. On a "success" reply, ParseResult01 reloads
 * the package by the returned number and stores the returned version on it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GarviTro.BLL;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.ParamManager.ResultParam;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.DiscountPackageManager
{
    public class APIAddDiscountPackage
    {
        /// <summary>
        /// 添加守旧门市营销方案
        /// </summary>
        /// <param name="jlModel">操作记录</param>
        public static void AddDiscountPackage(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // InitParam reads jlModel from this same object, so jlModel must be set first; a null
            // result means no package was found for v_info.
            param.jsonParam = InitParam(param);

            if (param.jsonParam == null)
            {
                // There is no package for this record's v_info, so the record is removed and no
                // request is made.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            ParseResult(param);
        }

        #region 初始化调用参数
        /// <summary>
        /// 初始化调用参数
        /// </summary>
        /// <param name="o">请求参数</param>
        /// <returns>返回初始化后参数</returns>
        private static string InitParam(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            string param1 = null;

            sale_discount_package model = (sale_discount_package)MarketingProgramManager.Instance.getFaLBModel(param.jlModel.v_info);
            if (model == null)
            {
                return null;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("i_operator_pk", param.jlModel.i_operator_pk);
            dic.Add("v_operator_pk", param.jlModel.v_operator_name);
            dic.Add("v_scode", WebSystemManager.Instance.getScode());
            dic.Add("v_no", model.v_no);
            dic.Add("v_name", model.v_name);
            dic.Add("i_discount_property_flag", model.i_discount_property_flag);
            dic.Add("i_discount_service_charge", model.i_discount_service_charge);
            dic.Add("i_discount_use_flag", model.i_discount_use_flag);
            dic.Add("i_discount_room_charge", model.i_discount_room_charge);
            dic.Add("i_room_money_discount", model.i_room_money_discount);
            dic.Add("i_discount_equipment_charge", model.i_discount_equipment_charge);
            dic.Add("i_aging_type", model.i_aging_type);
            if (model.t_start_time != null)
            {
                // For aging type 2, only the time of day of the stored value is kept and moved
                // onto today's date; a stored start whose time is 09:30:00 is sent as today at
                // 09:30:00.
                if (model.i_aging_type == 2)
                {
                    model.t_start_time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, model.t_start_time.Value.Hour, model.t_start_time.Value.Minute, model.t_start_time.Value.Second);
                }
                // The timestamp keys are added only when the time is set, so an unset start or end
                // time is left out of the body rather than sent as null.
                dic.Add("t_start_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_start_time.Value));
            }

            if (model.t_end_time != null)
            {
                if (model.i_aging_type == 2)
                {
                    model.t_end_time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, model.t_end_time.Value.Hour, model.t_end_time.Value.Minute, model.t_end_time.Value.Second);
                }
                dic.Add("t_end_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_end_time.Value));
            }

            List<Dictionary<string, object>> dicList = new List<Dictionary<string, object>>();

            List<sale_discount_package_detail> list = MarketingProgramManager.Instance.getMxLBList(param.jlModel.v_info);
            
            // Each detail row becomes a five-field dictionary; a null or empty list leaves dicList
            // empty.
            if (list != null && list.Count > 0)
            {
                Dictionary<string, object> dicList1 = null;

                foreach (var mx in list)
                {
                    dicList1 = new Dictionary<string, object>();

                    dicList1.Add("v_discount_scheme_no", mx.v_discount_scheme_no);

                    dicList1.Add("v_type_no", mx.v_type_no);

                    dicList1.Add("i_discount_value", mx.i_discount_value);

                    dicList1.Add("i_type", mx.i_type);

                    dicList1.Add("v_type_name", mx.v_type_name);

                    dicList.Add(dicList1);
                }
            }

            // This key is always present, holding an empty array when there are no detail rows.
            dic.Add("i_changed_position_dic", dicList);

            param1 = JsonHelper.ToJson(dic);

            return param1;
        }
        #endregion

        #region 解析平台返回数据
        /// <summary>
        /// 解析平台返回数据
        /// </summary>
        /// <param name="o">请求参数</param>
        private static void ParseResult(object o)
        {
            if (o == null)
            {
                return;
            }

            Dictionary<string, object> dic = null;

            string param = ((HttpRequestParam)o).jsonParam;

            // The endpoint is built from the platform protocol and address settings plus a fixed
            // path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rs/sale_discount_package_add";

            LogHelper.WriteDebugLog(typeof(APIAddDiscountPackage), "--请求报文：--" + url + "参数：" + param);

            // The whole param object is passed along, so the request has both jsonParam and the
            // operation record.
            string responseValue = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);

            LogHelper.WriteDebugLog(typeof(APIAddDiscountPackage), "--请求报文：--" + url + "返回报文：" + responseValue);

            dic = JsonHelper.FromJson<Dictionary<string, object>>(responseValue);
            // A null or empty reply ends processing here, before parseResponseData and the version
            // update.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            // This runs for every non-empty reply, whether or not v_result reports success.
            WebSystemManager.Instance.parseResponseData(responseValue, (HttpRequestParam)o);

            string v_result = WebSystemManager.getDicValue(dic, "v_result");
            // Only the exact, case-sensitive string "success" counts as success; any other value
            // is just logged with e_msg.
            if (v_result == "success")
            {
                string result = WebSystemManager.getDicValue(dic, "result");
                ParseResult01(result);
            }
            else
            {
                string e_msg = WebSystemManager.getDicValue(dic, "e_msg");
                LogHelper.WriteDebugLog(typeof(APIAddDiscountPackage), "--接口调用失败--接口结果：" + v_result + "，msg：" + e_msg);
            }
        }

        /// <summary>
        /// 解析平台返回数据
        /// </summary>
        /// <param name="o"></param>
        private static void ParseResult01(object o)
        {
            // The result string is parsed into a number and a version, and the package is looked
            // up by the returned number, not by the original record.
            VersionParam param = JsonHelper.FromJson<VersionParam>((string)o);
            sale_discount_package model = (sale_discount_package)MarketingProgramManager.Instance.getFaLBModel(param.no);
            if (model != null)
            {
                // The version arrives as a string and is turned into an int before the package is
                // saved with FaUpdate.
                model.i_version = DataExtensions.ConvertStringToInt(param.version);
                MarketingProgramManager.Instance.FaUpdate(model);
            }
        }
        #endregion
    }
}
