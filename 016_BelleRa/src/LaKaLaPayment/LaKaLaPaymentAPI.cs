using System;
using System.Collections.Generic;
using BelleRa.Model.LaKaLa;

namespace BelleRa.LaKaLaPayment
{
    /// <summary>
    /// 拉卡拉支付接口API
    /// </summary>
    class LaKaLaPaymentAPI
    {
        //创建接口请求的协议
        static private string ZENRAREN_HTTP_API_PROTOCOL = "https://";
        //接口的域名地址
        static private string ZENRAREN_HTTP_API_ADDRESS = "lakala.payment.example";
        //接口请求路径
        static private string ZENRAREN_HTTP_API_PATH = "api";

        //服务商名称
        static private string m_companyName = "";

        /// <summary>
        /// 设置拉卡拉支付的服务商名称
        /// </summary>
        static public void SetLaKaLaPayOtherInfo(string strCompanyName)
        {
            m_companyName = strCompanyName;
        }

        /// <summary>
        /// 条码支付(被扫)
        /// </summary>
        static public LKLBarCodePayReturnInfo LaKaLaBarCodePay(string merchant_no, string terminal_id, string out_trade_no,
            string auth_code, string total_amount, string request_ip)
        {
            Dictionary<string, object> reqData = new Dictionary<string, object>();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("term_no", terminal_id);
            reqData.Add("out_trade_no", out_trade_no);
            reqData.Add("auth_code", auth_code);
            reqData.Add("total_amount", total_amount);
            reqData.Add("subject", m_companyName);
            reqData.Add("location_info", new Dictionary<string, string> { { "request_ip", request_ip } });
            return Post<LKLBarCodePayReturnInfo>("trans/micropay", reqData);
        }

        /// <summary>
        /// 交易查询
        /// </summary>
        static public LKLPayQueryReturnInfo LaKaLaPayQuery(string merchant_no, string terminal_id, string out_trade_no)
        {
            Dictionary<string, object> reqData = new Dictionary<string, object>();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("term_no", terminal_id);
            reqData.Add("out_trade_no", out_trade_no);
            return Post<LKLPayQueryReturnInfo>("query/tradequery", reqData);
        }

        /// <summary>
        /// 用户扫码支付(主扫)，返回二维码
        /// </summary>
        static public LKLUserScanQRCodeReturnInfo LaKaLaUserScanQRCodeToPay(string merchant_no, string terminal_id, string out_trade_no,
            string total_amount, string request_ip, PayType userPayType)
        {
            Dictionary<string, object> reqData = new Dictionary<string, object>();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("term_no", terminal_id);
            reqData.Add("out_trade_no", out_trade_no);
            // 账户类型与支付结果中account_type的取值一致
            reqData.Add("account_type", userPayType == PayType.PayType_Alipay ? "ALIPAY" : "WECHAT");
            reqData.Add("trans_type", "41");
            reqData.Add("total_amount", total_amount);
            reqData.Add("subject", m_companyName);
            reqData.Add("location_info", new Dictionary<string, string> { { "request_ip", request_ip } });
            return Post<LKLUserScanQRCodeReturnInfo>("trans/preorder", reqData);
        }

        /// <summary>
        /// 关闭未支付的订单
        /// </summary>
        static public void LaKaLaPayCancel(string merchant_no, string terminal_id, string trade_no)
        {
            Dictionary<string, object> reqData = new Dictionary<string, object>();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("term_no", terminal_id);
            reqData.Add("origin_trade_no", trade_no);
            Post<LKLPayQueryReturnInfo>("trans/close", reqData);
        }

        /// <summary>
        /// 退款
        /// </summary>
        static public LKLPayRefundReturnInfo LaKaLaPayRefund(string merchant_no, string terminal_id, string out_trade_no,
            string origin_out_trade_no, string refund_amount)
        {
            Dictionary<string, object> reqData = new Dictionary<string, object>();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("term_no", terminal_id);
            reqData.Add("out_trade_no", out_trade_no);
            reqData.Add("origin_out_trade_no", origin_out_trade_no);
            reqData.Add("refund_amount", refund_amount);
            return Post<LKLPayRefundReturnInfo>("relation/refund", reqData);
        }

        /// <summary>
        /// 发起请求并把应答反序列化；没有应答或应答不能解析时返回null
        /// </summary>
        static private T Post<T>(string method, Dictionary<string, object> reqData) where T : class
        {
            string localAPI = string.Format("{0}{1}/{2}/{3}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH, method);

            Dictionary<string, object> request = new Dictionary<string, object>();
            request.Add("req_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            request.Add("version", "3.0");
            request.Add("req_data", reqData);
            string requestJson = QuaviNex.Common.JsonHelper.ToJson(request);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LaKaLaPaymentAPI), string.Format("本地调用接口地址:{0},请求json:{1}", localAPI, requestJson));

            string returnString = "";
            try
            {
                returnString = QuaviNex.Core.HttpHelper.PostDataGetHtml(localAPI, requestJson, true, null, 30);
            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LaKaLaPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
            }

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(LaKaLaPaymentAPI), string.Format("返回到接口地址:{0};接口返回:{1}", localAPI, returnString));

            T result = null;
            if (!string.IsNullOrEmpty(returnString))
            {
                result = QuaviNex.Common.JsonHelper.FromJson<T>(returnString);
            }
            return result;
        }
    }
}
