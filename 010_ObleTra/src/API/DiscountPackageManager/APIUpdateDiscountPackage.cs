/*
 * Pushes a locally stored discount package to a remote HTTP API and saves the version number the
 * server sends back. UpdateDiscountPackage takes an upload record, and getJson looks up the
 * package by the record's v_info and builds a JSON body that includes the package's detail rows.
 * talkWithScode posts that body and reads the reply. When RETURNCODE is "0", prehandle parses DATA
 * as a version object and writes that version onto the matching package through FaUpdate. If no
 * package is found, the upload record is deleted and nothing is sent.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using QuaviNex.Log;
using System.Runtime.CompilerServices;

namespace ObleTra.API.DiscountPackageManager
{
    public class APIUpdateDiscountPackage
    {
        /// <summary>
        /// 推送优惠套餐
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDiscountPackage(web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }
            ObleTra.Common.HttpRequestParam param = new Common.HttpRequestParam();
            param.jlModel = jlModel;
            // getJson reads param.jlModel, so jlModel must be set before this call.
            param.jsonParam = getJson(param);
            if (param.jsonParam != null)
            {
                talkWithScode(param);
            }
            else
            {
                // A null body means getFaLBModel found no package for the record's v_info, so the
                // pending record is removed by its pk rather than kept.
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 网络通信
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void talkWithScode(object o)
        {
            if (o == null)
            {
                return;
            }
            ObleTra.Common.HttpRequestParam param = (ObleTra.Common.HttpRequestParam)o;
            // The endpoint is the configured protocol and address followed by a fixed path.
            string url = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/discount-package-update-path";
            LogHelper.WriteDebugLog(typeof(APIUpdateDiscountPackage), "推送网上 URL : " + url + " 请求参数 : " + param.jsonParam);
            string result = Common.HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateDiscountPackage), "推送网上 URL : " + url + " 结果 : " + result);
            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result);
            // Only a reply that parses into a non-empty dictionary is handled further; otherwise
            // the method ends after the two debug logs.
            if ((dic != null) && (dic.Count > 0))
            {
                // parseResponseData gets the raw reply before the return code is checked, so it
                // runs for failure replies as well as successful ones.
                EvsaNo.WebSystemManager.Instance.parseResponseData(result, param);
                string returnCode = EvsaNo.WebSystemManager.getDicValue(dic, "RETURNCODE");
                // The code is compared as text, so only the exact string "0" counts as success.
                if (returnCode == "0")
                {
                    string jsonData = EvsaNo.WebSystemManager.getDicValue(dic, "DATA");
                    // DATA is handed over as a string, and prehandle casts it back to string
                    // before parsing.
                    prehandle(jsonData);
                }
                else
                {
                    string returnMsg = EvsaNo.WebSystemManager.getDicValue(dic, "RETURNMSG");
                    LogHelper.WriteDebugLog(typeof(APIUpdateDiscountPackage), "推送网上 失败 RETURNCODE : " + returnCode + " MSG : " + returnMsg);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void prehandle(object o)
        {
            // DATA must be JSON carrying no and version, because vParam is used without a null
            // check.
            ObleTra.ParamManager.ResultParam.VersionParam vParam = QuaviNex.Common.JsonHelper.FromJson<ObleTra.ParamManager.ResultParam.VersionParam>((string)o);
            // The package is found by the no the server returned, not by the record's v_info.
            sale_discount_package model = (sale_discount_package)GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.getFaLBModel(vParam.no);
            if (model != null)
            {
                // The version text is converted to an int and stored as i_version before the model
                // is saved.
                model.i_version = new Nullable<int>(GarviTro.Common.DataExtensions.ConvertStringToInt(vParam.version));
                GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.FaUpdate(model);
            };
        }

        /// <summary>
        /// 获取请求Json值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getJson(object o)
        {
            // The record's v_info is the package key, and the same key is used below to load the
            // detail rows.
            sale_discount_package model = (sale_discount_package)GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.getFaLBModel(((Common.HttpRequestParam)o).jlModel.v_info);
            if (model != null)
            {
                #region 密钥

                // The value from getScode is sent as the "scode" field of the body.
                string encryptInfo = EvsaNo.WebSystemManager.Instance.getScode();
                #endregion

                string json = string.Empty;
                Dictionary<string, object> processRecord = new Dictionary<string, object>();
                processRecord.Add("operator", ((Common.HttpRequestParam)o).jlModel.i_operator_pk);
                processRecord.Add("operator_name", ((Common.HttpRequestParam)o).jlModel.v_operator_name);
                processRecord.Add("scode", encryptInfo);
                processRecord.Add("no", model.v_no);
                processRecord.Add("name", model.v_name);
                processRecord.Add("module_discount_property", model.i_discount_property_flag);
                processRecord.Add("module_discount_service", model.i_discount_service_charge);
                processRecord.Add("status", model.i_discount_use_flag);
                processRecord.Add("module_discount_room", model.i_discount_room_charge);
                processRecord.Add("room_money_discount", model.i_room_money_discount);
                processRecord.Add("module_discount_equipment", model.i_discount_equipment_charge);
                processRecord.Add("aging_type", model.i_aging_type);
                // date_start and date_end are added only when the times are set; otherwise those
                // keys are left out of the body.
                if (model.t_start_time.HasValue)
                {
                    //促销限定类型
                    if (model.i_aging_type == 2)
                    {
                        // For aging type 2 only the time of day is kept and moved onto today, so a
                        // stored start of 08:30:00 on any day is sent as today at 08:30:00; this
                        // changes the model object itself.
                        var dateNow = DateTime.Now;
                        model.t_start_time = new DateTime(dateNow.Year, dateNow.Month, dateNow.Day, model.t_start_time.Value.Hour, model.t_start_time.Value.Minute, model.t_start_time.Value.Second);
                    }
                    // The start time is sent as a numeric timestamp from DateTimeToLongTimeStamp.
                    processRecord.Add("date_start", Common.HttpRequestManager.DateTimeToLongTimeStamp(model.t_start_time.Value));
                }
                if (model.t_end_time.HasValue)
                {
                    if (model.i_aging_type == 2)
                    {
                        var dateNow = DateTime.Now;
                        // The end time gets the same move onto today's date for aging type 2.
                        model.t_end_time = new DateTime(dateNow.Year, dateNow.Month, dateNow.Day, model.t_end_time.Value.Hour, model.t_end_time.Value.Minute, model.t_end_time.Value.Second);
                    }
                    processRecord.Add("date_end", Common.HttpRequestManager.DateTimeToLongTimeStamp(model.t_end_time.Value));
                }
                List<Dictionary<string, object>> dicHasList = new List<Dictionary<string, object>>();
                var mxList = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.getMxLBList(((Common.HttpRequestParam)o).jlModel.v_info);
                if (mxList != null && mxList.Count > 0)
                {
                    foreach (GarviTro.sale_discount_package_detail tmpModel in mxList)
                    {
                        Dictionary<string, object> dicHas = new Dictionary<string, object>();
                        dicHas.Add("no", tmpModel.v_discount_scheme_no);
                        dicHas.Add("type_no", tmpModel.v_type_no);
                        dicHas.Add("discount", tmpModel.i_discount_value);
                        dicHas.Add("type", tmpModel.i_type);
                        dicHas.Add("type_name", tmpModel.v_type_name);
                        dicHasList.Add(dicHas);
                    }
                }
                // The list is always added, so discount_packageDetail is sent as an empty array
                // when the package has no detail rows.
                processRecord.Add("discount_packageDetail", dicHasList);
                json = QuaviNex.Common.JsonHelper.ToJson(processRecord);
                return json;
            }
            // Returning null tells the caller that no package exists for this record.
            return null;
        }
    }
}
