/*
 * Builds, signs and posts JSON requests to one remote payment endpoint for barcode payment,
 * customer-scanned QR payment, payment query, refund and refund query. Each public method fills a
 * string dictionary with fixed service and version fields, its own method name and its parameters,
 * then stamps the request with the local time. It signs a concatenation of chosen fields plus "&"
 * and the access token with an MD5 helper, then serializes and posts the request. The reply
 * becomes a model object, and network or parse failures are logged rather than thrown. All methods
 * build their URL from the three static fields at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.DataAlgorithm;
using QuaviNex.Log;
using BelleRa.Model.LiMaFu;

namespace BelleRa.LiMaFuPayment
{
	/// <summary>
	/// Stateless static wrapper: every call builds its own dictionary and timestamp, so calls share
	/// only the three read-only-in-practice URL fields.
	/// </summary>
	internal class LiMaFuPaymentAPI
	{
		/// <summary>
		/// Sends a merchant-scanned barcode payment and returns the parsed reply. It returns null
		/// if the JSON is empty or parsing throws. If the post fails or the body does not
		/// deserialize, it returns an empty reply object whose return_msg holds the raw response
		/// text.
		/// </summary>
		public static LMFBarCodePayReturnInfo LiMaFuBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
		{
			string url = string.Format("{0}://{1}/{2}", LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PROTOCOL, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_ADDRESS, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PATH);
			LMFBarCodePayReturnInfo result = null;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// Local clock formatted as 14 digits; the same string goes into terminal_time and the
			// signature, so the two must come from this one variable or the server-side check will
			// not match.
			string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
			dictionary.Add("service", "allinpay.data.zenraren.creditApply");
			dictionary.Add("method", "allinpay.data.zenraren.bscan");
			dictionary.Add("version", "v1.2");
			dictionary.Add("merchant_no", merchant_no);
			dictionary.Add("terminal_id", terminal_id);
			// A loopback terminal IP is swapped for a fixed private-range address before it is
			// sent; only the exact loopback string is matched, and other values pass through
			// unchanged.
			if (terminal_ip == "127.0.0.1")
			{
				terminal_ip = "192.168.1.1";
			}
			dictionary.Add("terminal_ip", terminal_ip);
			dictionary.Add("terminal_trace", terminal_trace);
			dictionary.Add("terminal_time", terminalTime);
			dictionary.Add("auth_no", auth_no);
			dictionary.Add("total_fee", total_fee);
			// Signature input is the six fields joined with no separator, then "&" and the token;
			// for merchant "M", terminal "T", trace "R", time t, auth "A", fee "100" the hashed
			// text is "MTR" + t + "A100&" + token. The terminal IP is sent but not signed.
			string md5_ = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}{5}", new object[]
			{
				merchant_no,
				terminal_id,
				terminal_trace,
				terminalTime,
				auth_no,
				total_fee
			}) + "&" + access_token);
			dictionary.Add("sign_value", md5_);
			string json = JsonHelper.ToJson(dictionary);
			// Dictionary.Add above throws on a repeated key, but every key here is distinct, so
			// only serialization can leave json empty and skip the post.
			if (json != null && json.Length > 0)
			{
				string logText = string.Format("LiMaFu BarCodePay请求-> {0}, postDataStr = {1}", url, json);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
				string response = "";
				// A failed post is logged and leaves response as "", so the parse step below still
				// runs and yields an empty reply object instead of null.
				try
				{
					response = HttpHelper.PostDataGetHtml(url, json, true, null, 30);
				}
				catch (Exception e)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "PostDataGetHtml Exception:" + e.Message, e);
				}
				try
				{
					if (response != null && response.Length > 0)
					{
						result = JsonHelper.FromJson<LMFBarCodePayReturnInfo>(response);
					}
					// Covers both an empty response and a body that deserializes to null; the raw
					// text is kept in return_msg so callers can see what came back.
					if (result == null)
					{
						result = new LMFBarCodePayReturnInfo();
						result.return_msg = response;
					}
				}
				catch (Exception e2)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "解析Json Exception:" + e2.Message, e2);
				}
				// Second debug log records request and raw response together, including when the
				// post failed and the response is empty.
				logText = string.Format("LiMaFu BarCodePay请求-> {0}, postDataStr = {1}, HttpSending = {2}", url, json, response);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
			}
			return result;
		}

		/// <summary>
		/// Requests a payment that the customer completes by scanning, using the active.pay method.
		/// The request carries no auth code, and its signature covers five fields rather than six.
		/// </summary>
		public static LMFUserScanQRCodeToPayReturnInfo LiMaFuUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee, out string strSystemTime)
		{
			string url = string.Format("{0}://{1}/{2}", LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PROTOCOL, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_ADDRESS, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PATH);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			LMFUserScanQRCodeToPayReturnInfo result = null;
			// Assigned before anything can fail, so the caller always gets the exact terminal_time
			// that was sent and signed, even when the method returns null.
			strSystemTime = DateTime.Now.ToString("yyyyMMddHHmmss");
			dictionary.Add("service", "allinpay.data.zenraren.creditApply");
			dictionary.Add("method", "allinpay.data.zenraren.active.pay");
			dictionary.Add("version", "v1.2");
			dictionary.Add("merchant_no", merchant_no);
			dictionary.Add("terminal_id", terminal_id);
			dictionary.Add("terminal_trace", terminal_trace);
			dictionary.Add("terminal_time", strSystemTime);
			dictionary.Add("total_fee", total_fee);
			string md5_ = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}", new object[]
			{
				merchant_no,
				terminal_id,
				terminal_trace,
				strSystemTime,
				total_fee
			}) + "&" + access_token);
			dictionary.Add("sign_value", md5_);
			string json = JsonHelper.ToJson(dictionary);
			if (json != null && json.Length > 0)
			{
				string logText = string.Format("LiMaFu Active Scan请求-> {0}, postDataStr = {1}", url, json);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
				string response = "";
				try
				{
					response = HttpHelper.PostDataGetHtml(url, json, true, null, 30);
				}
				catch (Exception e)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "PostDataGetHtml Exception:" + e.Message, e);
				}
				try
				{
					if (response != null && response.Length > 0)
					{
						result = JsonHelper.FromJson<LMFUserScanQRCodeToPayReturnInfo>(response);
					}
					if (result == null)
					{
						result = new LMFUserScanQRCodeToPayReturnInfo();
						result.return_msg = response;
					}
				}
				catch (Exception e2)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "解析Json Exception:" + e2.Message, e2);
				}
				logText = string.Format("LiMaFu Active Scan请求-> {0}, postDataStr = {1}, HttpSending = {2}", url, json, response);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
			}
			return result;
		}

		/// <summary>
		/// Queries the state of an earlier payment and reuses the barcode-pay reply type. Its
		/// signature covers merchant, terminal, trace, time and out_trade_no, whether or not the
		/// optional fields below are added.
		/// </summary>
		public static LMFBarCodePayReturnInfo LiMaFuPayQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string terminal_trace_time)
		{
			string url = string.Format("{0}://{1}/{2}", LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PROTOCOL, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_ADDRESS, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PATH);
			LMFBarCodePayReturnInfo result = null;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
			dictionary.Add("service", "allinpay.data.zenraren.creditApply");
			dictionary.Add("method", "allinpay.data.zenraren.paySearch");
			dictionary.Add("version", "v1.2");
			dictionary.Add("merchant_no", merchant_no);
			dictionary.Add("terminal_id", terminal_id);
			dictionary.Add("terminal_trace", terminal_trace);
			dictionary.Add("terminal_time", terminalTime);
			// The out_trade_no and out_trade_time fields are added only when terminal_trace_time
			// is non-empty; out_trade_no then carries terminal_trace and pairs it with that time.
			// trade_no below is always sent, even when null.
			if (terminal_trace_time != null && terminal_trace_time.Length > 0)
			{
				dictionary.Add("out_trade_no", terminal_trace);
				dictionary.Add("out_trade_time", terminal_trace_time);
			}
			dictionary.Add("trade_no", out_trade_no);
			string md5_ = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}", new object[]
			{
				merchant_no,
				terminal_id,
				terminal_trace,
				terminalTime,
				out_trade_no
			}) + "&" + access_token);
			dictionary.Add("sign_value", md5_);
			string json = JsonHelper.ToJson(dictionary);
			if (json != null && json.Length > 0)
			{
				string logText = string.Format("LiMaFu PayQuery请求-> {0}, postDataStr = {1}", url, json);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
				string response = "";
				try
				{
					response = HttpHelper.PostDataGetHtml(url, json, true, null, 30);
				}
				catch (Exception e)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "PostDataGetHtml Exception:" + e.Message, e);
				}
				try
				{
					if (response != null && response.Length > 0)
					{
						result = JsonHelper.FromJson<LMFBarCodePayReturnInfo>(response);
					}
					if (result == null)
					{
						result = new LMFBarCodePayReturnInfo();
						result.return_msg = response;
					}
				}
				catch (Exception e2)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "解析Json Exception:" + e2.Message, e2);
				}
				logText = string.Format("LiMaFuPayment PayQuery请求-> {0}, postDataStr = {1}, HttpSending = {2}", url, json, response);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
			}
			return result;
		}

		/// <summary>
		/// Refunds a past trade. The remote method name is chosen from the pay type, and refund_fee
		/// is sent in the total_fee field while the original trade number goes in old_trade_no.
		/// </summary>
		public static LMFPayRefundReturnInfo LiMaFuPayRefund(PayType pay_type, string merchant_no, string terminal_id, string access_token, string terminal_trace, string refund_fee, string out_trade_no)
		{
			string url = string.Format("{0}://{1}/{2}", LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PROTOCOL, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_ADDRESS, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PATH);
			LMFPayRefundReturnInfo result = null;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// Initial value is the cash method, so any PayType not listed in the switch falls back
			// to the cash refund method.
			string method = "allinpay.data.zenraren.cash";
			switch (pay_type)
			{
			case PayType.PayType_WeChat:
				method = "allinpay.data.zenraren.wxpay";
				break;
			case PayType.PayType_Alipay:
				method = "allinpay.data.zenraren.zfbpay";
				break;
			case PayType.PayType_Cash:
				method = "allinpay.data.zenraren.cash";
				break;
			case PayType.PayType_QQWallet:
				method = "allinpay.data.zenraren.qqpay";
				break;
			case PayType.PayType_JDWallet:
				method = "allinpay.data.zenraren.jdpay";
				break;
			case PayType.PayType_PublicPraise:
				method = "allinpay.data.zenraren.yluepay";
				break;
			case PayType.PayType_UnionpayQRCode:
				method = "allinpay.data.zenraren.unionpayqrcode";
				break;
			}
			string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
			dictionary.Add("service", "allinpay.data.zenraren.creditApply");
			dictionary.Add("method", method);
			dictionary.Add("version", "v1.2");
			dictionary.Add("merchant_no", merchant_no);
			dictionary.Add("terminal_id", terminal_id);
			dictionary.Add("terminal_trace", terminal_trace);
			dictionary.Add("terminal_time", terminalTime);
			dictionary.Add("total_fee", refund_fee);
			dictionary.Add("old_trade_no", out_trade_no);
			// Unlike the other calls, this signature starts with the selected method name, so
			// changing the switch also changes the signed text. For example, a WeChat refund
			// hashes the wxpay method, then merchant, terminal, trace, time, refund_fee and
			// out_trade_no, followed by "&" and the token.
			string md5_ = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}{5}{6}", new object[]
			{
				method,
				merchant_no,
				terminal_id,
				terminal_trace,
				terminalTime,
				refund_fee,
				out_trade_no
			}) + "&" + access_token);
			dictionary.Add("sign_value", md5_);
			string json = JsonHelper.ToJson(dictionary);
			if (json != null && json.Length > 0)
			{
				string logText = string.Format("LiMaFu PayRefund请求-> {0}, postDataStr = {1}", url, json);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
				string response = "";
				try
				{
					response = HttpHelper.PostDataGetHtml(url, json, true, null, 30);
				}
				catch (Exception e)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "PostDataGetHtml Exception:" + e.Message, e);
				}
				try
				{
					if (response != null && response.Length > 0)
					{
						result = JsonHelper.FromJson<LMFPayRefundReturnInfo>(response);
					}
					if (result == null)
					{
						result = new LMFPayRefundReturnInfo();
						result.return_msg = response;
					}
				}
				catch (Exception e2)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "解析Json Exception:" + e2.Message, e2);
				}
				logText = string.Format("LiMaFuPayment PayRefund请求-> {0}, postDataStr = {1}, HttpSending = {2}", url, json, response);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
			}
			return result;
		}

		/// <summary>
		/// Queries refund status for a trade number with the refundSearch method. It accepts
		/// terminal_trace_time but never adds it to the request or the signature.
		/// </summary>
		public static LMFPayRefundReturnInfo LiMaFuPayRefundQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string terminal_trace_time)
		{
			string url = string.Format("{0}://{1}/{2}", LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PROTOCOL, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_ADDRESS, LiMaFuPaymentAPI.ZENRAREN_HTTP_API_PATH);
			LMFPayRefundReturnInfo result = null;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
			dictionary.Add("service", "allinpay.data.zenraren.creditApply");
			dictionary.Add("method", "allinpay.data.zenraren.refundSearch");
			dictionary.Add("version", "v1.2");
			dictionary.Add("merchant_no", merchant_no);
			dictionary.Add("terminal_id", terminal_id);
			dictionary.Add("terminal_trace", terminal_trace);
			dictionary.Add("terminal_time", terminalTime);
			dictionary.Add("trade_no", out_trade_no);
			// Same five-field signature layout as the payment query: merchant, terminal, trace,
			// time and trade number, then "&" and the token.
			string md5_ = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}", new object[]
			{
				merchant_no,
				terminal_id,
				terminal_trace,
				terminalTime,
				out_trade_no
			}) + "&" + access_token);
			dictionary.Add("sign_value", md5_);
			string json = JsonHelper.ToJson(dictionary);
			if (json != null && json.Length > 0)
			{
				string logText = string.Format("LiMaFu RefundSearch请求-> {0}, postDataStr = {1}", url, json);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
				string response = "";
				try
				{
					response = HttpHelper.PostDataGetHtml(url, json, true, null, 30);
				}
				catch (Exception e)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "PostDataGetHtml Exception:" + e.Message, e);
				}
				try
				{
					if (response != null && response.Length > 0)
					{
						result = JsonHelper.FromJson<LMFPayRefundReturnInfo>(response);
					}
					if (result == null)
					{
						result = new LMFPayRefundReturnInfo();
						result.return_msg = response;
					}
				}
				catch (Exception e2)
				{
					LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "解析Json Exception:" + e2.Message, e2);
				}
				// Logs request and raw response together after parsing, matching the pattern of
				// the other four calls.
				logText = string.Format("LiMaFu RefundSearch请求-> {0}, postDataStr = {1}, HttpSending = {2}", url, json, response);
				LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logText);
			}
			return result;
		}

		private static string ZENRAREN_HTTP_API_PROTOCOL = "https";

		private static string ZENRAREN_HTTP_API_ADDRESS = "www.allinpaygd.com";

		private static string ZENRAREN_HTTP_API_PATH = "tzxpay/services/service";
	}
}
