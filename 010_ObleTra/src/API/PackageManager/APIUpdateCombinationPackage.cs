/*
 * Pushes one combination package (a bundle of goods with its prices and flags) to a remote HTTP
 * API and stores the version the server returns. UpdateCombinationPackage takes an upload record
 * whose v_info is the package number and builds a JSON body from the locally stored package and
 * its detail rows. If the package is missing, it deletes the upload record instead of sending.
 * Otherwise it posts the body and parses the response. On a success code, the returned data
 * supplies a package number and version, which are written back to the local package row; other
 * codes are only logged.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.GoodsManagement;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using ObleTra.Common;
using QuaviNex.Log;
using GarviTro.Common;

namespace ObleTra.API.PackageManager
{
    public class APIUpdateCombinationPackage
    {
        public static void UpdateCombinationPackage(web_sjscjl jlModel)
        {
            /******************************************同步组合商品*************************************/
            var request = new HttpRequestParam();
            string jsonParam = "";

            // A null record returns before any lookup or request is made.
            if (jlModel == null) return;

            //参数
            request.jlModel = jlModel;

            jsonParam = getCombinationPackageParam(request);
            request.jsonParam = jsonParam;
            // getCombinationPackageParam returns null only when no package row matches v_info, so
            // the pending upload record is removed and nothing is sent.
            if (jsonParam == null)
            {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

                return;
            }

            //发送请求
            SendCombinationPackage(request);
        }


        /// <summary>
        /// The argument is cast to HttpRequestParam at each use, so passing any other type throws
        /// at the first cast.
        /// </summary>
        private static void SendCombinationPackage(object o)
        {
            string result = null;
            string jsonParam;
            string url;

            if (o == null) return;

            jsonParam = ((ObleTra.Common.HttpRequestParam)o).jsonParam;
            // The endpoint is the configured protocol and address joined with a fixed
            // add-or-update path.
            url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/v4.0/sale/package/packagedata/addorupdate";
            LogHelper.WriteDebugLog(typeof(APIUpdateCombinationPackage), "同步组合商品，url：" + url + "，request：" + jsonParam);

            result = HttpRequestManager.HttpPostRequest((ObleTra.Common.HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateCombinationPackage), "同步组合商品，url：" + url + "，result：" + result);

            //解析返回参数
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(result);  //转换为Json对象
            // An empty or unparseable response returns silently, skipping both parseResponseData
            // and the version update.
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            // This runs before the code is checked, so it sees error responses as well as
            // successful ones.
            WebSystemManager.Instance.parseResponseData(result, (ObleTra.Common.HttpRequestParam)o);

            string errorcode = WebSystemManager.getDicValue(resultDic, "code");
            // The code is compared as a string against SyncDataErrorCode.NonError.
            if (errorcode == SyncDataErrorCode.NonError)
            {
                //同步成功，更新同步数据-销售版本
                VersionUpdate(WebSystemManager.getDicValue(resultDic, "data"));
            }
            else
            {
                // On failure, the server's message is logged along with the code, and the local
                // package row keeps its old version.
                string errormsg = WebSystemManager.getDicValue(resultDic, "message");
                //同步失败，输出同步失败错误提示
                LogHelper.WriteDebugLog(typeof(APIUpdateCombinationPackage), "HttpRequest提交HTTP请求，同步公用商品联动返回json数据异常。捕捉到错误码:" + errorcode + ",错误信息：" + errormsg);
            }
        }


        /// <summary>
        /// Builds the request body as a dictionary and serializes it. Money and points fields are
        /// formatted with "0.00", so 12.5 becomes "12.50", while flags and counts are passed
        /// through as stored.
        /// </summary>
        private static string getCombinationPackageParam(object o)
        {
            GarviTro.sale_package_data handleResult = null;
            List<Dictionary<string, object>> paramChildArray = new List<Dictionary<string, object>>();
            Dictionary<string, object> paramChild;
            List<sale_package_detail> detailLists = null;
            List<base_goods_type> typeModelList;
            Dictionary<string, object> param = null;
            string s;

            // The package is looked up by the upload record's v_info; a miss makes the caller
            // delete the record.
            handleResult = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(((ObleTra.Common.HttpRequestParam)o).jlModel.v_info);
            if (handleResult == null)
            {
                return null;
            }

            //业务参数
            param = new Dictionary<string, object>();
            param.Add("no", handleResult.v_no);
            param.Add("name", handleResult.v_name);
            param.Add("short_name", handleResult.v_shortcodes);
            param.Add("price", handleResult.f_price.ToString("0.00"));
            param.Add("mem_price", handleResult.f_mem_price.ToString("0.00"));
            param.Add("mem_price2", handleResult.f_mem_price2.ToString("0.00"));
            param.Add("mem_price3", handleResult.f_mem_price3.ToString("0.00"));
            param.Add("cost_price", handleResult.f_cost_price.ToString("0.00"));
            param.Add("integral_number", handleResult.f_integral_number.ToString("0.00"));
            param.Add("combo_flag", handleResult.i_enabled_item_auto_combination_combo_flag);
            param.Add("combo_number", handleResult.i_auto_combination_combo_number);
            param.Add("enabled_checkout_combo_flag", handleResult.i_enabled_item_auto_combination_combo_amount);
            param.Add("enabled_integral_flag", handleResult.i_enable_integral);
            param.Add("qt_tickets", handleResult.i_jm_tickets);
            param.Add("checkout_modif_price_flag", handleResult.i_checkout_modif_price_flag);
            param.Add("checkout_free_flag", handleResult.i_zengsong_flag);
            param.Add("zdxf", handleResult.i_zdxf);
            param.Add("checkout_combination_type", handleResult.i_checkout_combination_type);
            param.Add("checkout_combination_flag", handleResult.i_checkout_combination_flag);
            param.Add("checkout_coupons_flag", handleResult.i_checkout_coupons_flag);
            // The operator fields come from the upload record, not from the package row.
            param.Add("operator_pk", ((ObleTra.Common.HttpRequestParam)o).jlModel.i_operator_pk);
            param.Add("operator_name", ((ObleTra.Common.HttpRequestParam)o).jlModel.v_operator_name);
            param.Add("scode", WebSystemManager.Instance.getScode());

            // Details are fetched by the same package number, and the goods type list is loaded
            // once and searched for each detail.
            detailLists = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(((ObleTra.Common.HttpRequestParam)o).jlModel.v_info);
            typeModelList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList();
            // With no detail rows, the body still carries an empty detailLists array.
            if (detailLists != null && detailLists.Count > 0)
            {
                foreach (var item in detailLists)
                {
                    paramChild = new Dictionary<string, object>();
                    paramChild.Add("good_no", item.v_good_no);
                    paramChild.Add("good_name", item.v_good_name);
                    paramChild.Add("count", item.i_count);
                    paramChild.Add("good_type_name", item.v_good_type_name);
                    paramChild.Add("type", item.i_type);
                    // The detail's i_good_type_pk is matched against each type's pk; the type's
                    // v_no is what the server receives as good_type.
                    base_goods_type goodsType = typeModelList.FirstOrDefault(t => t.pk == item.i_good_type_pk);
                    // A detail whose type pk matches no goods type is left out of the array
                    // entirely, even though its first fields were already filled.
                    if (goodsType == null)
                    {
                        continue;
                    }
                    paramChild.Add("good_type", goodsType.v_no);
                    // The nullable price is read with .Value, so a detail row that has a goods
                    // type but a null price throws here and aborts the whole upload; an unset
                    // surcharge is sent as 0.00.
                    paramChild.Add("price", item.f_price.Value.ToString("0.00"));
                    paramChild.Add("fzdk", item.f_fzdk_tc.GetValueOrDefault().ToString("0.00"));
                    paramChild.Add("zdk", item.f_zdk_tc.GetValueOrDefault().ToString("0.00"));
                    paramChild.Add("jb", item.f_jb_tc.GetValueOrDefault().ToString("0.00"));
                    paramChild.Add("call", item.f_call_tc.GetValueOrDefault().ToString("0.00"));
                    paramChild.Add("select", item.f_select_tc.GetValueOrDefault().ToString("0.00"));
                    paramChild.Add("addBell", item.f_addBell_tc.GetValueOrDefault().ToString("0.00"));
                    paramChild.Add("default", item.i_default);
                    paramChildArray.Add(paramChild);
                };
            }

            param.Add("detailLists", paramChildArray);
            // param is always non-null at this point, so the body is always serialized.
            s = param == null ? null : JsonHelper.ToJson(param);

            return s;
        }


        /// <summary>
        /// Receives the response's data value and applies the returned version to the local
        /// package.
        /// </summary>
        private static void VersionUpdate(object result)
        {
            // A data value that is not a string makes this cast throw.
            var value = (string)result;


            var values = JsonHelper.FromJson<ObleTra.ParamManager.ResultParam.VersionParam>(value);


            // The package is reloaded by the number the server returned, so the version lands on
            // whichever local row carries that number.
            sale_package_data db = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(values.no);


            // If no local row has that number, the version is dropped without logging.
            if (null == db)
            {
                return;
            }

            // The version arrives as a string and is converted to an int before being stored in
            // i_version.
            db.i_version = DataExtensions.ConvertStringToInt(values.version);

            // The whole reloaded row is saved, not just the version field.
            GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.UpdatePackageData(db);
        }
    }
}
