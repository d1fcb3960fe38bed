/*
 * Uploads one locally stored combination package to the web API and stores the version number the
 * server returns. AddCombinationPackage takes an upload record and uses its v_info as the package
 * number. It builds a JSON body from that package's header and detail rows and posts it. If no
 * package matches, the upload record is deleted instead. On a successful response, the "msg" field
 * is read as a version object, and its version is written to the package it names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.EvsaNo;
using ObleTra;
using ObleTra.Common;
using QuaviNex.Common;
using GarviTro.Common;
using QuaviNex.Log;

namespace ObleTra.API.PackageManager
{
    /// <summary>
    /// 搭配编辑 - 新增
    /// </summary>
    public class APIAddCombinationPackage
    {
        /// <summary>
        /// 新增-搭配编辑
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddCombinationPackage(GarviTro.web_sjscjl jlModel)
        {
            // A null record does nothing: nothing is sent and nothing is deleted.
            if (jlModel == null) return;

            var httpParam = new HttpRequestParam();
            httpParam.jlModel = jlModel;
            // BuildJsonParam reads jlModel back out of the same HttpRequestParam, so jlModel must
            // be assigned before this call.
            httpParam.jsonParam = BuildJsonParam(httpParam);

            if (httpParam.jsonParam != null)
            {
                // On this path the upload record is not deleted here, whether the server accepts
                // the package or not.
                SendPostRequest(httpParam);
                return;
            }

            // Reached only when BuildJsonParam returned null, which happens only when no package
            // matches v_info. The record's pk is used to remove an upload that has nothing to
            // send.
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 构建新增-搭配编辑 json参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        static string BuildJsonParam(object o)
        {
            string strJsonParam = null;
            // v_info is the package-number key for the header here and for the detail rows below.
            // Without a header, the method returns null and no request is made.
            GarviTro.sale_package_data package_data = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(((HttpRequestParam)o).jlModel.v_info);
            if (package_data == null)
            {
                return strJsonParam;
            }
            Dictionary<string, object> jsonDic = new Dictionary<string, object>();
            // "id" carries the operator's pk, not a package key.
            jsonDic.Add("id", ((HttpRequestParam)o).jlModel.i_operator_pk);
            jsonDic.Add("operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
            jsonDic.Add("no", package_data.v_no);
            jsonDic.Add("shortcodes", package_data.v_shortcodes);
            jsonDic.Add("name", package_data.v_name);
            // The "#0.00" format always gives two decimals, so 5 becomes "5.00" and 0.5 becomes
            // "0.50". The decimal separator follows the current culture.
            jsonDic.Add("price", package_data.f_price.ToString("#0.00"));
            jsonDic.Add("mem_price", package_data.f_mem_price.ToString("#0.00"));
            jsonDic.Add("mem_price2", package_data.f_mem_price2.ToString("#0.00"));
            jsonDic.Add("mem_price3", package_data.f_mem_price3.ToString("#0.00"));
            jsonDic.Add("cost_price", package_data.f_cost_price.ToString("#0.00"));
            jsonDic.Add("integral_number", package_data.f_integral_number.ToString("#0.00"));
            jsonDic.Add("enable_integral", package_data.i_enable_integral);
            jsonDic.Add("auto_combination_combo_number", package_data.i_auto_combination_combo_number);
            jsonDic.Add("enabled_item_auto_combination_combo_flag", package_data.i_enabled_item_auto_combination_combo_flag);
            jsonDic.Add("enabled_item_auto_combination_combo_amount", package_data.i_enabled_item_auto_combination_combo_amount);
            jsonDic.Add("jm_tickets", package_data.i_jm_tickets);
            jsonDic.Add("checkout_coupons_flag", package_data.i_checkout_coupons_flag);
            jsonDic.Add("zengsong_flag", package_data.i_zengsong_flag);
            jsonDic.Add("checkout_modif_price_flag", package_data.i_checkout_modif_price_flag);
            jsonDic.Add("checkout_combination_flag", package_data.i_checkout_combination_flag);
            jsonDic.Add("checkout_combination_type", package_data.i_checkout_combination_type);
            // dt_code comes from the web system settings rather than from the package.
            jsonDic.Add("dt_code", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            jsonDic.Add("zdxf", package_data.i_zdxf);
            //销售编辑-新增-搭配编辑 - 明细
            List<Dictionary<string, object>> zhdpDetailDic = new List<Dictionary<string, object>>();

            // The detail rows are fetched with the same v_info key as the header.
            var package_details_list = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(((HttpRequestParam)o).jlModel.v_info);

            //获取商品类型全部数据
            var goodsTypeModelList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList();

            // When there are no detail rows, packageDetails is still sent, as an empty list.
            if (package_details_list != null && package_details_list.Count > 0)
            {
                foreach (var item in package_details_list)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("goods_no", item.v_good_no);
                    dic.Add("goods_name", item.v_good_name);
                    dic.Add("count", item.i_count);
                    dic.Add("good_type_name", item.v_good_type_name);
                    dic.Add("type", item.i_type);
                    var goodsNoInfo = goodsTypeModelList.FirstOrDefault(a => a.pk == item.i_good_type_pk);
                    if (goodsNoInfo == null)
                    {
                        // A row whose i_good_type_pk matches no goods type is left out of
                        // packageDetails, even though its first fields were already filled. The
                        // package itself is still uploaded.
                        continue;
                    }
                    dic.Add("good_type_no", goodsNoInfo.v_no);

                    // These amounts are nullable; .Value throws if the price is null, which aborts
                    // the whole upload for this package; an unset surcharge is sent as 0.00.
                    dic.Add("price", item.f_price.Value.ToString("#0.00"));
                    dic.Add("fzdk_tc", item.f_fzdk_tc.GetValueOrDefault().ToString("#0.00"));
                    dic.Add("zdk_tc", item.f_zdk_tc.GetValueOrDefault().ToString("#0.00"));
                    dic.Add("jb_tc", item.f_jb_tc.GetValueOrDefault().ToString("#0.00"));
                    dic.Add("call_tc", item.f_call_tc.GetValueOrDefault().ToString("#0.00"));
                    dic.Add("select_tc", item.f_select_tc.GetValueOrDefault().ToString("#0.00"));
                    dic.Add("addBell_tc", item.f_addBell_tc.GetValueOrDefault().ToString("#0.00"));
                    dic.Add("default", item.i_default);

                    zhdpDetailDic.Add(dic);
                }
            }
            // packageDetails is nested as a list of dictionaries, so it serialises as a JSON array
            // of objects.
            jsonDic.Add("packageDetails", zhdpDetailDic);

            strJsonParam = QuaviNex.Common.JsonHelper.ToJson(jsonDic);
            return strJsonParam;
        }

        /// <summary>
        /// 发送post请求并处理返回
        /// </summary>
        /// <param name="o"></param>
        static void SendPostRequest(object o)
        {
            if (o == null)
            {
                return;
            }

            string param = ((HttpRequestParam)o).jsonParam;
            // The endpoint is the configured protocol and address plus the fixed
            // "/combinationPackage/add" path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/combinationPackage/add";
            LogHelper.WriteDebugLog(typeof(APIAddCombinationPackage), $"新增-搭配编辑--{url}--参数:{param}");

            // The request object goes to HttpPostRequest as a whole, and its result is cast to
            // string for logging and parsing.
            string result = (string)HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIAddCombinationPackage), $"新增-搭配编辑--{url}--返回:{result}");

            var returnJson = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(result);
            // A null or empty reply stops here, before parseResponseData runs and before any
            // version is stored.
            if (returnJson == null || returnJson.Count == 0)
            {
                return;
            }

            // Every non-empty reply is handed to parseResponseData before success is checked.
            WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);

            string success = WebSystemManager.getDicValue(returnJson, "success");
            // Only the exact string "true" counts as success. A missing or different value falls
            // through to the log below.
            if (success == "true")
            {
                Start_updateMarketingProgramFlag(WebSystemManager.getDicValue(returnJson, "msg"));
                return;
            }

            string logContent;
            // Failure is only written to the debug log together with the "data" field. No retry
            // happens here, and nothing is changed locally.
            logContent = $"新增搭配：{success}--内容:{WebSystemManager.getDicValue(returnJson, "data")}";
            LogHelper.WriteDebugLog(typeof(APIAddCombinationPackage), logContent);
        }

        /// <summary>
        /// 修改 营销方案.版本号
        /// </summary>
        /// <param name="versionJson"></param>
        private static void Start_updateMarketingProgramFlag(object versionJson)
        {
            // The "msg" value must be a JSON string holding the package number and version.
            ObleTra.ParamManager.ResultParam.VersionParam versionParam = QuaviNex.Common.JsonHelper.FromJson<ObleTra.ParamManager.ResultParam.VersionParam>((string)versionJson);

            // The package is found by the number the server returned, not by the record that was
            // uploaded.
            GarviTro.sale_package_data package_data = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(versionParam.no);
            if (package_data == null)
            {
                return;
            }

            // The version comes back as a string and is converted to int before it is stored on
            // the package.
            package_data.i_version = ((string)versionParam.version).ConvertStringToInt();

            //更新数据库方法
            GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.UpdatePackageData(package_data);
        }
    }
}
