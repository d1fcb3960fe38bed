/*
 * Pushes one sale package's data to the remote update-package interface for an upload record, then
 * stores the version number the server returns on the local package row. UpdateTimePackage has
 * requestUpdateTimePackage build the JSON body from the package and its detail rows, using the
 * record's v_info as the package number. If no body can be built, the upload record is deleted.
 * Otherwise parseResponseUpdateTimePackage posts the body and hands the raw response to
 * WebSystemManager. On result_code "0" it passes v_version_info to parseVersionPackage. A single
 * HttpRequestParam carries the record and the JSON between these steps.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.PackageManager
{
    /// <summary>
    /// 请求更新套餐信息
    /// </summary>
    public class APIUpdateTimePackage
    {
        /// <summary>
        /// 请求更新套餐信息
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateTimePackage(web_sjscjl jlModel)
        {
            // A null record ends the call with nothing posted and nothing deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            httpRequestParam.jsonParam = requestUpdateTimePackage(httpRequestParam);

            // A null body means the package named by v_info was not found, so the record is
            // removed instead of being posted.
            if (httpRequestParam.jsonParam != null)
            {
                parseResponseUpdateTimePackage(httpRequestParam);
            }
            else
            {
                //删除原数据
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 发送更新套餐信息请求并解析结果
        /// </summary>
        /// <param name="o"></param>
        private static void parseResponseUpdateTimePackage(object o)
        {
            if (o == null)
            {
                return;
            }

            // The cast assumes the HttpRequestParam built in UpdateTimePackage; any other object
            // type would throw here.
            HttpRequestParam httpRequestParam = (HttpRequestParam)o;
            string jsonParam = httpRequestParam.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/datainterface/updatepackage.ashx";
            LogHelper.WriteDebugLog(typeof(APIUpdateTimePackage), "更新套餐时间表-地址：" + url + "，参数：" + jsonParam);
            string text = HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateTimePackage), "更新套餐时间表-地址：" + url + "，结果：" + text);
            // A null or empty dictionary stops processing before the response is handed on or any
            // result code is logged.
            var result = JsonHelper.FromJson<Dictionary<string, object>>(text);

            if (result == null || result.Count == 0)
            {
                return;
            }

            // This call receives the raw text before result_code is checked, so it runs for failed
            // results too.
            WebSystemManager.Instance.parseResponseData(text, httpRequestParam);
            string result_code = WebSystemManager.getDicValue(result, "result_code");
            // The code is compared as a string, so only the exact text "0" counts as success.
            if (result_code == "0")
            {
                parseVersionPackage(WebSystemManager.getDicValue(result, "v_version_info"));
            }
            else
            {
                string result_desc = WebSystemManager.getDicValue(result, "result_desc");
                LogHelper.WriteDebugLog(typeof(APIUpdateTimePackage), "更新套餐时间表-结果：result_code：[" + result_code + "]，result_desc：" + result_desc);
            }
        }

        /// <summary>
        /// 请求更新套餐信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string requestUpdateTimePackage(object o)
        {
            // Staying null when the package is missing is the signal UpdateTimePackage uses to
            // delete the record.
            string result = null;

            //套餐信息
            sale_package_data saleModel = (sale_package_data)MarketingProgramManager.Instance.GetPackageDataModel(((HttpRequestParam)o).jlModel.v_info);
            if (saleModel == null)
            {
                return result;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dic.Add("v_operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
            // The operator number comes from the local system code, not from the upload record.
            dic.Add("v_operator_no", WebSystemManager.Instance.getScode());
            dic.Add("v_no", saleModel.v_no);
            dic.Add("v_name", saleModel.v_name);
            dic.Add("v_shortcodes", saleModel.v_shortcodes);
            // Amounts are sent as two-decimal strings, e.g. 12.5 becomes "12.50".
            dic.Add("f_price", saleModel.f_price.ToString("f2"));
            dic.Add("f_mem_price", saleModel.f_mem_price.ToString("f2"));
            dic.Add("f_cost_price", saleModel.f_cost_price.ToString("f2"));
            dic.Add("f_integral_number", saleModel.f_integral_number.ToString("f2"));
            dic.Add("i_enable_integral", saleModel.i_enable_integral);

            List<Dictionary<string, object>> goodsTypeInfoList = new List<Dictionary<string, object>>();
            List<sale_package_detail> saleList =
                (List<sale_package_detail>)MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(((HttpRequestParam)o).jlModel.v_info);
            List<base_goods_type> goodsTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();
            // With no detail rows, package_details is still sent as an empty list.
            if (saleList != null && saleList.Count > 0)
            {
                foreach (var item in saleList)
                {
                    Dictionary<string, object> dicGoodsTypeInfo = new Dictionary<string, object>();
                    dicGoodsTypeInfo.Add("v_good_no", item.v_good_no);
                    dicGoodsTypeInfo.Add("v_good_name", item.v_good_name);
                    dicGoodsTypeInfo.Add("i_count", item.i_count);
                    dicGoodsTypeInfo.Add("v_good_type_name", item.v_good_type_name);
                    dicGoodsTypeInfo.Add("i_type", item.i_type);
                    // A detail row whose i_good_type_pk matches no goods type is skipped, and the
                    // fields already filled for it are discarded.
                    var goodType = goodsTypeList.FirstOrDefault(c => c.pk == item.i_good_type_pk);

                    if (goodType == null)
                    {
                        continue;
                    }

                    dicGoodsTypeInfo.Add("v_good_type_no", goodType.v_no);
                    // The per-row price is read through the nullable's Value and formatted with
                    // two decimals like the package prices.
                    dicGoodsTypeInfo.Add("f_price", item.f_price.Value.ToString("f2"));
                    goodsTypeInfoList.Add(dicGoodsTypeInfo);
                }
            }

            dic.Add("package_details", goodsTypeInfoList);

            result = JsonHelper.ToJson(dic);
            return result;
        }

        private static void parseVersionPackage(object o)
        {
            // v_version_info is read as a JSON string holding the package number (no) and its
            // version.
            VersionParam param = JsonHelper.FromJson<VersionParam>((string)o);
            sale_package_data model = MarketingProgramManager.Instance.GetPackageDataModel(
                param.no);
            // Only a package found locally by that number gets the new version; an unknown number
            // is ignored.
            if (model != null)
            {
                model.i_version = DataExtensions.ConvertStringToInt(param.version);
                MarketingProgramManager.Instance.UpdatePackageData(model);
            }
        }
    }
}
