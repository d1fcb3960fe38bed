/*
 * Sends a cashier way's coupon restriction settings to the remote basedata service and saves the
 * version number that comes back. UpdateCouponsAstrict builds the JSON body through
 * GetCouponsAstrictParam and then posts it through SendCouponsAstrictReq. On a "0" resultCode,
 * parseResponseData writes the returned version into the local cashier way record. One
 * HttpRequestParam carries the upload record and the JSON body through these steps. If no cashier
 * way matches the upload record, nothing is sent and the upload record is deleted.
 */
using System.Collections.Generic;
using ObleTra.Common;
using QuaviNex.Common;
using ObleTra.EvsaNo;
using ObleTra.ParamManager.ResultParam;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using QuaviNex.Log;

namespace ObleTra.API.CouponsAstrictManager
{
    /// <summary>
    /// 发送更新提货券数据
    /// </summary>
    public class APIUpdateCouponsAstrict
    {
        /// <summary>
        /// Entry point for one upload record; a null record does nothing.
        /// </summary>
        public static void UpdateCouponsAstrict(web_sjscjl jlModel)
        {
            if (jlModel != null)
            {
                //添加请求参数
                HttpRequestParam p = new HttpRequestParam();
                p.jlModel = jlModel;
                // jsonParam must be set before sending, because SendCouponsAstrictReq logs
                // p.jsonParam and hands p to the HTTP post.
                p.jsonParam = GetCouponsAstrictParam(p);
                
                if (p.jsonParam != null)
                {
                    SendCouponsAstrictReq(p);
                }
                else            
                {
                    // A null body only comes from a failed cashier way lookup, so the record could
                    // never be sent and is removed by its pk.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);//参数为空，则删除该上传记录
                }
            }
        }

        /// <summary>
        /// 【发送网络请求】
        /// </summary>
        private static void SendCouponsAstrictReq(object o)
        {
            if (o != null)
            {
                // The argument is typed object but cast straight to HttpRequestParam, so any other
                // type throws here.
                HttpRequestParam p = (HttpRequestParam)o;
                string postData = p.jsonParam;//发送携带的数据

                // The endpoint is built from WebSystemManager's protocol and address values; the
                // scode itself travels in the JSON body.
                string scoreSynUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/tccZenrarenBasedataSynchronizationController/basedataCouponsAstrict.do?sCode=";
                LogHelper.WriteDebugLog(typeof(APIUpdateCouponsAstrict), "【请求地址】" + scoreSynUrl + "【发送数据】" + postData);

                string result = HttpRequestManager.HttpPostRequest(p, scoreSynUrl);
                LogHelper.WriteDebugLog(typeof(APIUpdateCouponsAstrict), "【请求地址】" + scoreSynUrl + "【返回结果】" + result);

                // If the response does not parse to a non-empty dictionary, nothing else happens
                // beyond the debug log above.
                Dictionary<string, object> resultParam = JsonHelper.FromJson<Dictionary<string, object>>(result);
                if (resultParam != null && resultParam.Count > 0)
                {
                    // The whole response goes to WebSystemManager together with p before
                    // resultCode is checked, so this runs for every non-empty response, failed
                    // ones included.
                    WebSystemManager.Instance.parseResponseData(result, p);

                    string returnCode = WebSystemManager.getDicValue(resultParam, "resultCode");

                    // Success is the string "0"; any other code is only logged with resultMsg.
                    if (returnCode == "0")
                    {
                        //【逻辑处理】
                        parseResponseData(WebSystemManager.getDicValue(resultParam, "resultInfo"));
                    }
                    else
                    {
                        /*
                         【处理失败】
                         */
                        string returnInfo = WebSystemManager.getDicValue(resultParam, "resultMsg");
                        LogHelper.WriteDebugLog(typeof(APIUpdateCouponsAstrict), "【返回码】" + returnCode + "，【信息】" + returnInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 【处理返回数据】
        /// </summary>
        private static void parseResponseData(object param)
        {
            // resultInfo is expected to be a JSON string holding no and version.
            VersionParam sparam = JsonHelper.FromJson<VersionParam>((string)param);

            base_cashier_way cashiewWay = CashierWayManager.Instance.GetCashierWayModelByNo(sparam.no);
            if (cashiewWay != null)
            {
                // The version string is converted to an int and stored as i_yhq_version before the
                // record is saved.
                cashiewWay.i_yhq_version = DataExtensions.ConvertStringToInt(sparam.version);
                CashierWayManager.Instance.UpdateCashierWay(cashiewWay);//更新数据
            }
        }

        /// <summary>
        /// 【参数拼接】
        /// </summary>
        private static string GetCouponsAstrictParam(object o)
        {
            web_sjscjl jlModel = ((HttpRequestParam)o).jlModel;
            
            // The upload record's v_info holds the cashier way number used for the lookup.
            base_cashier_way cashiewWay = CashierWayManager.Instance.GetCashierWayModelByNo(jlModel.v_info);
            if (cashiewWay == null)
            {
                return null;
            }
                        
            Dictionary<string, object> dTotal = new Dictionary<string, object>();
            dTotal.Add("operatorId", jlModel.i_operator_pk);
            dTotal.Add("sName", jlModel.v_operator_name);
            dTotal.Add("scode", WebSystemManager.Instance.getScode());
            dTotal.Add("no", cashiewWay.v_no);
            dTotal.Add("type", cashiewWay.i_djq_type);
            dTotal.Add("memIntegralExchange", cashiewWay.i_mem_integral_exchange);
            // The exchange value is sent as text with two decimals, so 5 becomes "5.00".
            dTotal.Add("integralExchange", cashiewWay.f_integral_exchange.Value.ToString("0.00"));

            #region 生成子列表
            List<Dictionary<string, object>> DicItemList = new List<Dictionary<string, object>>();

            // Restriction rows are fetched by the cashier way pk; a null or empty result still
            // produces an empty rec list.
            List<sale_coupons_astrict> couponsAstrictModelList=MarketingProgramManager.Instance.GetCouponsAstrictModelList(cashiewWay.pk);
            if (couponsAstrictModelList != null && couponsAstrictModelList.Count > 0)
            {
                foreach (sale_coupons_astrict model in couponsAstrictModelList)
                {
                    Dictionary<string, object> dItem = new Dictionary<string, object>();
                    dItem.Add("typeNo", model.v_type_no);
                    dItem.Add("typeName", model.v_type_name);
                    dItem.Add("goodsNo", model.v_goods_no);
                    dItem.Add("goodsName", model.v_goods_name);
                    dItem.Add("goodType", model.i_good_type);
                    dItem.Add("mark", model.i_type);
                    dItem.Add("serverMark", model.i_enable_server_comm);
                    dItem.Add("markScore", model.i_enable_mark_comm);
                    dItem.Add("disCount", model.i_enable_mem_discount);
                    // Category is remapped: i_category 1 is sent as type 2, and any other value, 0
                    // for example, is sent as 1.
                    dItem.Add("type", model.i_category == 1 ? 2 : 1);
                    DicItemList.Add(dItem);
                }
            }

            #endregion


            // rec is always present in the body, even when it holds no items.
            dTotal.Add("rec", DicItemList);
            string strJsonParamJson = JsonHelper.ToJson(dTotal);

            return strJsonParamJson;
        }
    }
}
