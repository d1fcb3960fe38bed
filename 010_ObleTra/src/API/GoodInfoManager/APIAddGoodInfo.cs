/*
 * Uploads one locally stored goods record to a remote HTTP API. AddGoodInfo takes an upload-record
 * row and has getAddGoodInfoParam build a JSON body from the goods, type, unit, supplier and
 * unit-relation rows found through GoodsManagement. It then posts that body by calling
 * AddGoodInfoDataThreadMethod directly on the caller's thread. If the body cannot be built, the
 * upload record is deleted instead of being posted. When the response code is "503",
 * parseAddDataResult reads a goods number and a version from the response data and writes that
 * version back to the matching local goods row.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using ObleTra.ParamManager;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.GoodInfoManager
{
    public class APIAddGoodInfo
    {
        /// <summary>
        /// 添加物料
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddGoodInfo(GarviTro.web_sjscjl jlModel)
        {
            // A null record produces no request and deletes nothing.
            if (jlModel == null)
            {
                return;
            }

            // The JSON body is stored on param rather than passed separately, because
            // HttpPostRequest is handed the whole param together with the URL.
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getAddGoodInfoParam(param);
            // A null body means the record was null or the goods, type or unit row was not found,
            // so the upload record is removed rather than posted.
            if (param.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            AddGoodInfoDataThreadMethod(param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getAddGoodInfoParam(HttpRequestParam param)
        {
            // Every early exit below returns null, which AddGoodInfo treats as a signal to delete
            // the upload record.
            GarviTro.base_goods_info model = null;
            Dictionary<string, Object> dic = new Dictionary<string, object>();
            string result = null;

            if (param == null || param.jlModel == null)
            {
                return result;
            }

            // The record's v_info is the key passed to GetGoodsNoModel, the same lookup
            // parseAddDataResult later uses with the number returned by the server.
            model = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsNoModel(param.jlModel.v_info);
            if (model == null)
            {
                return result;
            }

            base_goods_type base_goods_type = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(model.i_type_pk);
            if (base_goods_type == null)
            {
                return result;
            }

            // This assumes i_unit_pk has a value, because .Value throws InvalidOperationException
            // when the nullable is empty.
            base_goods_unit base_goods_unit = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitModel(model.i_unit_pk.Value);
            if (base_goods_unit == null)
            {
                return result;
            }

            // A supplier is optional. With no supplier key, or no row found for it, an empty
            // string is sent as the supplier number.
            inv_supplier_info base_supplier_info = null;
            if (model.i_supplier_pk != null)
            {
                base_supplier_info = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetSupplierInfoModel(model.i_supplier_pk.Value);
            }

            // The callback-URL key is filled with whatever getScode returns.
            dic.Add(Resources.GoodInfoParam_CALLBACKURL, WebSystemManager.Instance.getScode());
            dic.Add(Resources.GoodInfoParam_v_info, model.v_no);
            dic.Add(Resources.GoodInfoParam_v_name, model.v_name);
            dic.Add(Resources.GoodInfoParam_i_typeno, base_goods_type.v_no);
            dic.Add(Resources.GoodInfoParam_v_short_code, model.v_short_code);
            dic.Add(Resources.GoodInfoParam_i_unit, base_goods_unit.v_no);
            dic.Add(Resources.GoodInfoParam_v_spec, model.v_specis);
            // Prices are formatted with four decimals, so 12.5 becomes "12.5000". Each nullable
            // field read with .Value must be set, or the call throws instead of returning null.
            dic.Add(Resources.GoodInfoParam_f_retail_price, model.f_retail_price.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_f_purchase_price, model.f_purchase_price.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_f_mem_price1, model.f_mem_price1.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_f_mem_price2, model.f_mem_price2.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_f_mem_price3, model.f_mem_price3.Value.ToString("0.0000"));
            // The i_wline_degree value is always sent as 0, whatever the goods row holds.
            dic.Add(Resources.GoodInfoParam_i_wline_degree, 0);
            dic.Add(Resources.GoodInfoParam_v_barcode, model.v_barcode);
            dic.Add(Resources.GoodInfoParam_v_supplier_no, base_supplier_info == null ? "" : base_supplier_info.v_no);
            dic.Add(Resources.GoodInfoParam_v_output_addr, model.v_output_addr);
            dic.Add(Resources.GoodInfoParam_i_deal_style, model.i_deal_style);
            dic.Add(Resources.GoodInfoParam_f_gross_profit, model.f_gross_profit.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_i_brokerage_style, model.i_brokerage_style);
            dic.Add(Resources.GoodInfoParam_f_brokerage_params, model.f_brokerage_params.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_f_txy_tc_money, model.f_txy_tc_money.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_i_pxxh, model.i_pxxh);
            dic.Add(Resources.GoodInfoParam_f_inventory_uplimit, model.f_inventory_uplimit.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_f_inventory_downlimit, model.f_inventory_downlimit.Value.ToString("0.0000"));
            dic.Add(Resources.GoodInfoParam_i_manage_inv, model.i_manage_inv);
            dic.Add(Resources.GoodInfoParam_i_txy_tc_modify, model.i_txy_tc_modify);
            dic.Add(Resources.GoodInfoParam_i_edit_price_sale, model.i_edit_price_sale);
            dic.Add(Resources.GoodInfoParam_i_rebate_sale, model.i_rebate_sale);
            dic.Add(Resources.GoodInfoParam_i_synchronous_bzq, model.i_synchronous_bzq);
            dic.Add(Resources.GoodInfoParam_i_derate_tickets_flag, model.i_derate_tickets_flag);
            dic.Add(Resources.GoodInfoParam_i_zdxf, model.i_zdxf);
            dic.Add(Resources.GoodInfoParam_i_deactivate, model.i_deactivate);
            dic.Add(Resources.GoodInfoParam_i_mem_zsmoney, model.i_mem_zsmoney);
            // The operator key and operator name come from the upload record, not from the goods
            // row.
            dic.Add(Resources.GoodInfoParam_v_operator, param.jlModel.i_operator_pk);
            dic.Add(Resources.GoodInfoParam_v_message, param.jlModel.v_operator_name);
            dic.Add(Resources.GoodInfoParam_i_show_touch, model.i_show_touch);

            // The relation list is always added to the body, so a goods row without unit relations
            // sends an empty array.
            List<Dictionary<string, Object>> relationList = new List<Dictionary<string, object>>();
            List<base_goods_unit_relation> goods_unit_relationList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitRelationModelList(model.pk);

            if (goods_unit_relationList != null && goods_unit_relationList.Count > 0)
            {
                foreach (base_goods_unit_relation relaItem in goods_unit_relationList)
                {
                    Dictionary<string, Object> itemDict = new Dictionary<string, object>();
                    itemDict.Add(Resources.GoodInfoParam_v_barcode, relaItem.v_barcode);
                    itemDict.Add(Resources.GoodInfoParam_v_unit_name, relaItem.v_unit_name);
                    // Relation rows follow the same four-decimal formatting, so a conversion rate
                    // of 6 is sent as "6.0000".
                    itemDict.Add(Resources.GoodInfoParam_f_conversionrate, relaItem.f_conversionrate.Value.ToString("0.0000"));
                    itemDict.Add(Resources.GoodInfoParam_f_purchase_price, relaItem.f_purchase_price.Value.ToString("0.0000"));
                    itemDict.Add(Resources.GoodInfoParam_f_retail_price, relaItem.f_retail_price.Value.ToString("0.0000"));
                    itemDict.Add(Resources.GoodInfoParam_f_mem_price1, relaItem.f_mem_price1.Value.ToString("0.0000"));
                    itemDict.Add(Resources.GoodInfoParam_i_base, relaItem.i_base);
                    relationList.Add(itemDict);
                }
            }
            dic.Add(Resources.GoodInfoParam_relation, relationList);
            result = JsonHelper.ToJson(dic);

            return result;
        }

        /// <summary>
        /// 添加物料
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddGoodInfoDataThreadMethod(HttpRequestParam param)
        {
            string jsonParam = null, requestUrl = null, responseData = null;
            Dictionary<string, object> dic = null;

            if (param == null)
            {
                return;
            }

            jsonParam = param.jsonParam;

            // The request URL is the protocol, the address and the AddGoodInfo path joined with no
            // separator added in between.
            string scode = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + Resources.APIURLAddGoodInfo;
            requestUrl = scode;

            // The full request body is written to the debug log before the post, and the raw
            // response after it.
            LogHelper.WriteDebugLog(typeof(APIAddGoodInfo), "AddGoodInfo" + requestUrl + " param:" + jsonParam);
            responseData = HttpRequestManager.HttpPostRequest(param, requestUrl);
            LogHelper.WriteDebugLog(typeof(APIAddGoodInfo), "AddGoodInfo" + requestUrl + " result:" + responseData);

            // If the response deserialises to null or to an empty dictionary, the method returns
            // without calling parseResponseData or logging a code.
            dic = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            // The whole response goes to parseResponseData before the code is examined, so this
            // happens for every non-empty response.
            WebSystemManager.Instance.parseResponseData(responseData, param);
            string code = WebSystemManager.getDicValue(dic, "code");
            // The code is compared as a string. For "503", the data field is handed on as a
            // version payload, and the message log line below is skipped.
            if (code == "503")
            {
                parseAddDataResult(WebSystemManager.getDicValue(dic, "data"));
                return;
            }

            // Any other code is only logged together with its message. The goods row is not
            // changed.
            string message = WebSystemManager.getDicValue(dic, "message");
            LogHelper.WriteDebugLog(typeof(APIAddGoodInfo), "AddGoodInfo code:" + code + " message:" + message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseAddDataResult(string dataString)
        {
            // A null data field leaves the local goods unchanged. The same happens when the
            // payload does not deserialise or no goods row matches its number.
            if (dataString != null)
            {
                VersionParam versionParam = JsonHelper.FromJson<VersionParam>(dataString);
                if (versionParam != null)
                {
                    base_goods_info goodsModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsNoModel(versionParam.no);
                    if (goodsModel != null)
                    {
                        // The version string is converted with ConvertStringToInt and saved
                        // through UpdateGoods, so later reads of this goods row see the server's
                        // version.
                        goodsModel.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(versionParam.version);
                        GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoods(goodsModel);
                    }
                }
            }
        }
    }
}
