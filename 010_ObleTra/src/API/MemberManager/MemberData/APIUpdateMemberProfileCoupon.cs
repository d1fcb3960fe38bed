/*
 * Sends a member's gifted discount coupons to a remote HTTP API and reports whether the server
 * accepted them. UpdateMemberProfileCoupon fetches an upload record when none is passed and wraps
 * it in an HttpRequestParam. CreateParamJson reads that record's operator fields and matches each
 * coupon against the coupon cashier ways to build the JSON body. The body is posted to one of two
 * endpoints chosen by type. The reply is parsed into a dictionary, passed to parseResponseData,
 * and its ResultCode is compared with the success code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIUpdateMemberProfileCoupon
    {
        /// <summary>
        /// 修改會員優惠
        /// </summary>
        /// <param name="zlModel">會員資料</param>
        /// <param name="giveDiscountList">會員獲贈優惠</param>
        /// <param name="type">1:開卡</param>
        /// <param name="jlModel">數據上傳記錄</param>
        /// <param name="message">交易資訊</param>
        /// <returns>是否成功</returns>
        public static bool UpdateMemberProfileCoupon(GarviTro.mem_data zlModel, List<GarviTro.mem_discount_coupon> giveDiscountList, int type, GarviTro.web_sjscjl jlModel, ref string message)
        {
            bool bolAns = false;
            //获取数据库数据上传记录（为空则创建）
            if (jlModel == null)
            {
                jlModel = WebSystemManager.Instance.GetWebSjscj(144, zlModel.v_card_no, 1);
            }
            //生成Json数据对象
            HttpRequestParam httpReqParm = new HttpRequestParam();
            httpReqParm.jlModel = jlModel;
            // jlModel must be assigned first, because CreateParamJson reads the operator and
            // remark fields from httpReqParm.jlModel.
            httpReqParm.jsonParam = CreateParamJson(httpReqParm, giveDiscountList);
            if (httpReqParm.jsonParam != null)
            {
                string json = httpReqParm.jsonParam;
                string webApiURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + WebSystemManager.ZENRAREN_HTTP_API_MEMBER_URL_UpdateMemberProfileCoupon + WebSystemManager.Instance.getScode();
                // Only type 1 switches to the open-card endpoint; any other value keeps the
                // update-coupon endpoint, and both URLs end with the same source code.
                if (type == 1)//1:开卡
                {
                    webApiURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + WebSystemManager.ZENRAREN_HTTP_API_MEMBER_URL_SjscOpenCard + WebSystemManager.Instance.getScode();
                }
                //上报的服务器请求地址
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCoupon), "commonServerUrl =" + webApiURL + " Json = " + json);
                //上报数据获取返回数据封装数据流对象
                string result = HttpRequestManager.HttpPostRequest(httpReqParm, webApiURL);
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCoupon), "commonServerUrl =" + webApiURL + " 返回数据 = " + result);
                Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
                // A null or empty reply dictionary sets message and returns false before
                // parseResponseData runs.
                if (dic == null || dic.Count == 0)
                {
                    message = "网络请求失败";
                    return false;
                }
                //解析返回数据
                WebSystemManager.Instance.parseResponseData(result, httpReqParm);
                string resultCode = WebSystemManager.getDicValue(dic, "ResultCode");
                // Success requires an exact string match with ZENRAREN_UP_SUCCESS_CODE; any other
                // code copies ResultMsg into message and returns false.
                if (resultCode == WebSystemManager.ZENRAREN_UP_SUCCESS_CODE)
                {
                    return true;
                }
                else
                {
                    message = WebSystemManager.getDicValue(dic, "ResultMsg");
                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileCoupon), "api = " + resultCode + "errMsg" + message);
                    return false;
                }
            }
            else
            {
                // Reached when CreateParamJson returns null, that is, when there are no coupons or
                // no coupon cashier ways; the upload record is removed and false is returned
                // without contacting the server.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return bolAns;
            }
        }

        /// <summary>
        /// 生成上报的Json参数
        /// </summary>
        /// <param name="o">请求参数对象</param>
        /// <param name="s">会员获赠优惠</param>
        /// <returns>Json字符串，无数据时为null</returns>
        private static string CreateParamJson(Object o, List<GarviTro.mem_discount_coupon> s)
        {
            // A null result tells the caller there is nothing to send.
            if (s == null || s.Count == 0) return null;
            List<GarviTro.base_cashier_way> cws = CashierWayManager.Instance.GetAllCouponsModelList();
            if (cws == null || cws.Count == 0) return null;
            Dictionary<string, object> paramDicti = new Dictionary<string, object>();
            // The cast requires o to be an HttpRequestParam whose jlModel is already set.
            paramDicti.Add("operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            paramDicti.Add("operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
            paramDicti.Add("source_code", WebSystemManager.Instance.getScode());
            paramDicti.Add("Remarks", ((HttpRequestParam)o).jlModel.v_info);

            List<Dictionary<string, object>> pewws = new List<Dictionary<string, object>>();
            Dictionary<string, object> pewwsOne = null;
            foreach (GarviTro.mem_discount_coupon s1 in s)
            {
                pewwsOne = new Dictionary<string, object>();
                // A coupon is linked to a cashier way when its i_discount_coupon_pk equals the
                // way's pk, and the first match wins.
                GarviTro.base_cashier_way cw = cws.FirstOrDefault(c => c.pk == s1.i_discount_coupon_pk);
                // Unmatched coupons are dropped, so discount_list can be empty while a JSON string
                // is still returned and posted.
                if (cw == null) continue;
                pewwsOne.Add("payment_way_no", cw.v_no);
                pewwsOne.Add("payment_way_name", cw.v_payment_way);
                // The format gives two decimals and at least one integer digit: 5 becomes "5.00"
                // and 0.5 becomes "0.50".
                pewwsOne.Add("amount", s1.f_amount.Value.ToString("#0.00"));
                pewws.Add(pewwsOne);
            }
            paramDicti.Add("discount_list", pewws);


            string json = JsonHelper.ToJson(paramDicti);
            return json;
        }
    }
}
