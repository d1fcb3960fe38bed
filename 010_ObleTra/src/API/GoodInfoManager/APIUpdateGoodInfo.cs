/*
 * Sends a locally changed goods record to a remote web API and writes the version the server
 * returns back into the local goods table. UpdateGoodInfo takes an upload-record row and builds a
 * JSON body from the goods row, its type, its base unit, an optional supplier and its unit
 * relations. It then posts that body synchronously. If no body can be built, it calls
 * DeleteWebSjscjl with the record's pk instead of posting. On an "issuccess" of "0", the
 * response's "parameter" payload is decoded and the matching goods row gets the new version.
 */
#region

using System.Collections.Generic;
using Newtonsoft.Json;
using ObleTra.Common;
using GarviTro;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using GarviTro.Common;
using QuaviNex.Common;
using ObleTra.ParamManager.ResultParam;

#endregion

namespace ObleTra.API.GoodInfoManager
{
    public class APIUpdateGoodInfo
    {
        public static void UpdateGoodInfo(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            // The request object carries both the upload record and the JSON, because
            // HttpPostRequest and parseResponseData later receive this same object.
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getUpdateGoodInfoParam(param);

            if (param.jsonParam != null)
            {
                UpdateGoodInfoDataThreadMethod(param);
            }
            else
            {
                // A null body means the record was null or the goods, type or unit lookup failed,
                // so this record is removed by pk rather than posted.
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance
                    .DeleteWebSjscjl(jlModel.pk);
            }
        }

        // 生成商品更新的 JSON 参数
        public static string getUpdateGoodInfoParam(HttpRequestParam param)
        {
            base_goods_info model = null;
            base_goods_type goodType = null;
            base_goods_unit baseUnit = null;
            inv_supplier_info supplierModel = null;
            Dictionary<string, object> na = null;
            List<Dictionary<string, object>> list = null;
            List<base_goods_unit_relation> listGURelation = null;
            string jsonString = null;
            // Every failure path returns null, which UpdateGoodInfo reads as "cannot be sent".
            if (param == null || param.jlModel == null)
            {
                return jsonString;
            }
            // The upload record's v_info is used as the goods number for the lookup.
            model = (base_goods_info)GarviTro.BLL.GoodsManagement.GoodsManagement.Instance
                .GetGoodsNoModel(param.jlModel.v_info);
            if (model == null)
            {
                return jsonString;
            }
            goodType = (base_goods_type)GarviTro.BLL.GoodsManagement.GoodsManagement.Instance
                .GetGoodsTypeModel(model.i_type_pk);
            if (goodType == null)
            {
                return jsonString;
            }
            baseUnit = (base_goods_unit)GarviTro.BLL.GoodsManagement.GoodsManagement.Instance
                .GetGoodsUnitModel((int)model.i_unit_pk);
            if (baseUnit == null)
            {
                return jsonString;
            }
            // The supplier is optional; without one, vUnifiedPurCode is sent as an empty string.
            if (model.i_supplier_pk != null)
            {
                supplierModel = (inv_supplier_info)GarviTro.BLL.GoodsManagement
                    .GoodsManagement.Instance.GetSupplierInfoModel((int)model.i_supplier_pk);
            }

            na = new Dictionary<string, object>();
            na.Add("sCode", WebSystemManager.Instance.getScode());
            na.Add("vNo", model.v_no);
            na.Add("vName", model.v_name);
            na.Add("typeNo", goodType.v_no);
            na.Add("vShortCode", model.v_short_code);
            na.Add("baseUnitNo", baseUnit.v_no);
            na.Add("vSpecis", model.v_specis);
            // Each .Value read requires the nullable field to be set. Amounts are sent as strings
            // with two decimals, so 12.5 becomes "12.50".
            na.Add("fRetailPrice", model.f_retail_price.Value.ToString("0.00"));
            na.Add("fPurchasePrice", model.f_purchase_price.Value.ToString("0.00"));
            na.Add("fMemPrice1", model.f_mem_price1.Value.ToString("0.00"));
            na.Add("fMemPrice2", model.f_mem_price2.Value.ToString("0.00"));
            na.Add("fMemPrice3", model.f_mem_price3.Value.ToString("0.00"));
            // iSynData is always sent as 0, whatever the goods row holds.
            na.Add("iSynData", 0);
            na.Add("vBarcode", model.v_barcode);
            na.Add("vUnifiedPurCode", supplierModel == null ? "" : supplierModel.v_no);
            na.Add("vOutputAddr", model.v_output_addr);
            na.Add("iDealStyle", model.i_deal_style);
            na.Add("fGrossProfit", model.f_gross_profit.Value.ToString("0.00"));
            na.Add("iBrokerageStyle", model.i_brokerage_style);
            na.Add("fBrokerageParams", model.f_brokerage_params.Value.ToString("0.00"));
            na.Add("fTxyTcMoney", model.f_txy_tc_money.Value.ToString("0.00"));
            na.Add("pxxh", model.i_pxxh);
            na.Add("fInventoryUplimit", model.f_inventory_uplimit.Value.ToString("0.00"));
            na.Add("fInventoryDownlimit", model.f_inventory_downlimit.Value.ToString("0.00"));
            na.Add("iManageInv", model.i_manage_inv);
            na.Add("cTxyTcModify", model.i_txy_tc_modify);
            na.Add("iEditPriceSale", model.i_edit_price_sale);
            na.Add("iRebateSale", model.i_rebate_sale);
            na.Add("iSynchronousBZQ", model.i_synchronous_bzq);
            na.Add("iDerateTicketsFlag", model.i_derate_tickets_flag);
            na.Add("fZdxf", model.i_zdxf);
            na.Add("iDeactivate", model.i_deactivate);
            na.Add("cZjzkxs", model.i_mem_zsmoney);
            // The operator fields come from the upload record, not from the goods row.
            na.Add("OperateTypeApi", param.jlModel.i_operator_pk);
            na.Add("vOperatorName", param.jlModel.v_operator_name);
            na.Add("iShowTouch", model.i_show_touch);

            list = new List<Dictionary<string, object>>();
            listGURelation = ((GarviTro.BLL.GoodsManagement.GoodsManagement)GarviTro.BLL.GoodsManagement.GoodsManagement.Instance).GetGoodsUnitRelationModelList(model.pk);
            if (listGURelation != null && listGURelation.Count > 0)
            {
                foreach (base_goods_unit_relation unit in listGURelation)
                {
                    // The dictionary is created before the unit-name check. A relation with an
                    // empty unit name is skipped, and its partly filled dictionary is discarded.
                    Dictionary<string, object> Ta = new Dictionary<string, object>();
                    Ta.Add("vBarcode", unit.v_barcode);
                    if (string.IsNullOrEmpty(unit.v_unit_name))
                        continue;
                    Ta.Add("vUnitName", unit.v_unit_name);
                    Ta.Add("fConversionrate", unit.f_conversionrate.Value.ToString("0.00"));
                    Ta.Add("fPurchasePrice", unit.f_purchase_price.Value.ToString("0.00"));
                    Ta.Add("fRetailPrice", unit.f_retail_price.Value.ToString("0.00"));
                    Ta.Add("fMemPrice1", unit.f_mem_price1.Value.ToString("0.00"));
                    Ta.Add("iBase", unit.i_base);
                    list.Add(Ta);
                }
            }
            // relationUnit is always present in the body; it is an empty list when the goods has
            // no usable relations.
            na.Add("relationUnit", list);
            jsonString = JsonHelper.ToJson(na);
            return jsonString;
        }

        // 同步方法：上传商品信息并处理返回结果
        public static void UpdateGoodInfoDataThreadMethod(HttpRequestParam param)
        {
            string url = null, url2 = null, ys = null;
            Dictionary<string, object> dataDic = null;

            if (param == null)
            {
                return;
            }
            string jsonParam = param.jsonParam;
            // The endpoint is the configured protocol and address followed by the fixed SaveGoods
            // path.
            url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/BaseInfoAPI/SaveGoods";

            LogHelper.WriteDebugLog(typeof(APIUpdateGoodInfo), "地址url:" + url + ", 参数: " + jsonParam);

            // The call blocks until the server answers; url2 holds the response body, not an
            // address.
            url2 = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIUpdateGoodInfo), "地址url:" + url + ", 结果: " + url2);

            dataDic = JsonHelper.FromJson<Dictionary<string, object>>(url2);

            // An empty or unparseable response ends here silently, so parseResponseData is not
            // called and nothing is logged as a failure.
            if (dataDic == null || dataDic.Count == 0)
            {
                return;
            }

            // The whole raw response and the request are handed over before the success flag is
            // checked, so this runs for failed results too.
            WebSystemManager.Instance.parseResponseData(url2, param);

            var isSuccess = WebSystemManager.getDicValue(dataDic, "issuccess");

            // "0" is the success value here; any other value logs the server's msg with the
            // status.
            if (isSuccess == "0")
            {
                parseAddDataResult(WebSystemManager.getDicValue(dataDic, "parameter"));
            }
            else
            {
                ys = WebSystemManager.getDicValue(dataDic, "msg");
                LogHelper.WriteDebugLog(typeof(APIUpdateGoodInfo), "同步商品上传单据失败! 状态:" + isSuccess + ", 信息: " + ys);
            }
        }

        // 解析返回数据并保存到数据库
        public static void parseAddDataResult(string dataString)
        {
            VersionParam messageContent = null;
            base_goods_info model = null;
            bool isEditSuccess = false;

            // The parameter payload is read as a VersionParam, which carries the goods number and
            // its new version.
            messageContent = JsonHelper.FromJson<VersionParam>(dataString);

            if (messageContent == null)
                return;
            model = (base_goods_info)GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsNoModel(messageContent.no);

            // If no local goods row matches the returned number, the result is ignored.
            isEditSuccess = model != null;
            if (!isEditSuccess)
            {
                return;
            }
            // The version string is converted to an int, and the whole goods model is then saved
            // through UpdateGoods.
            model.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(messageContent.version);
            GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoods(model);
        }
    }
}
