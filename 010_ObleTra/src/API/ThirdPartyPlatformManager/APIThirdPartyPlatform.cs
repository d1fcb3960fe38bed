/*
 * Wraps a remote third-party platform service under the /rc/thirdPartyPlatform path. Every public
 * method follows the same sequence. It gets a web_sjscjl record from WebSystemManager.GetWebSjscj
 * and wraps it in an HttpRequestParam. It then builds a URL from the configured protocol, address
 * and the scode, sends a POST or GET, and hands the raw reply to parseResponseData. Finally it
 * reads "status", "data" and "message" from the JSON. A status of "1" is success: the caller gets
 * data as a string or true, and failures report through the ref message. GetThirdPartyCouponRecord
 * also writes returned coupon codes into local verification records through BillsManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BillsManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.ThirdPartyPlatformManager
{
    // 第三方平台管理webapi
    public class APIThirdPartyPlatform
    {
        /// <summary>
        /// 第三方平台开通管理
        /// </summary>
        public static String APIThirdPartyPlatformManager(String platformType, ref String message)
        {
            // Returns "" on every failure path. It returns the server's data only when status is
            // exactly "1" and data is non-empty. On success message is left as the caller passed
            // it, so callers should not rely on it being cleared.
            string res = "";

            // platformType goes into the record rather than straight into the URL. The last URL
            // segment is apiItem.v_info, so the URL carries whatever GetWebSjscj stored there.
            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(152, platformType, 1);

            ObleTra.Common.HttpRequestParam param = new ObleTra.Common.HttpRequestParam();
            param.jlModel = apiItem;
            // No JSON body is built here, so the debug log shows an empty parameter and
            // parseResponseData receives a param whose jsonParam is "".
            param.jsonParam = ""; // 不发送参数

            // With scode S01 and v_info X, the URL ends in
            // "/rc/thirdPartyPlatform/thirdPartyManager/S01/X" after the protocol and address
            // prefix.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/thirdPartyManager/" + WebSystemManager.Instance.getScode() + "/" + apiItem.v_info;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台开通请求地址：" + url + "，请求参数：" + param.jsonParam);

            String returnStr = ObleTra.Common.HttpRequestManager.HttpPostRequest(param, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台开通请求地址：" + url + "，返回结果：" + returnStr);
            // Runs before the null check, so parseResponseData sees every reply, including a null
            // one, together with the record it was sent for.
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            // A null reply is handled as a failed request. The fixed message is set and "" is
            // returned without trying to parse JSON.
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return res;
            }
            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台开通返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            string strResult = WebSystemManager.getDicValue(dicReturn, "status");
            // Only the exact string "1" counts as success. Any other status value goes to the else
            // branch and copies the server's "message".
            if (strResult == "1")
            {
                String data = WebSystemManager.getDicValue(dicReturn, "data");
                // A successful call whose data is null or empty still returns "". The caller
                // cannot tell it from a failure by the return value alone, and message stays
                // unchanged in that case.
                if (!string.IsNullOrEmpty(data))
                {
                    res = data;
                }
            }
            else
            {
                // Hands the server's own explanation back through the ref parameter so the caller
                // can display it.
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台开通失败，状态：" + strResult + "，说明：" + message);
            }

            return res;
        }

        /// <summary>
        /// 第三方平台解绑管理
        /// </summary>
        public static String GetUnbindThirdPartyPlatform(String platformType, ref String message)
        {
            // Unbinds a platform using the same request-and-parse sequence as
            // APIThirdPartyPlatformManager, but sends the request as a GET.
            string res = "";

            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(153, platformType, 1);

            ObleTra.Common.HttpRequestParam param = new HttpRequestParam();
            param.jlModel = apiItem;
            param.jsonParam = ""; // 不发送参数

            // As with opening, the final segment is apiItem.v_info rather than platformType
            // itself.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/unbindThirdPartyPlatform/" + WebSystemManager.Instance.getScode() + "/" + apiItem.v_info;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台解绑请求地址：" + url + "，请求参数：" + param.jsonParam);

            // HttpGetRequest takes only the URL, so param is built here solely for the log line
            // and for parseResponseData.
            String returnStr = HttpRequestManager.HttpGetRequest(url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台解绑请求地址：" + url + "，返回结果：" + returnStr);
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return res;
            }
            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台解绑返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            String strResult = WebSystemManager.getDicValue(dicReturn, "status");
            // Success and failure are decided exactly as in the open call: status "1" returns
            // data, anything else returns "" with the server's message.
            if (strResult == "1")
            {
                String data = WebSystemManager.getDicValue(dicReturn, "data");
                if (!string.IsNullOrEmpty(data))
                {
                    res = data;
                }
            }
            else
            {
                // 获取原返回说明
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台解绑失败，状态：" + strResult + "，说明：" + message);
            }

            return res;
        }

        /// <summary>
        /// 验券接口（验券接口调用）
        /// </summary>
        /// <param name="codeNo">券码</param>
        /// <param name="cashierWayNo">收银交易序号</param>
        /// <param name="ddno">第三方平台单据号</param>
        public static String GetCouponVerificationPrepare(String platformType, String codeNo, String cashierWayNo, String ddno, Int32 couponType, ref String message)
        {
            // First step of coupon verification. Sends the coupon details and returns the server's
            // data string when status is "1", otherwise "".
            string res = "";

            // This dictionary includes platformType as well as the request fields. It is
            // serialized to JSON and given to GetWebSjscj in place of a bare platform type.
            Dictionary<string, string> dicRecord = new Dictionary<string, string>();
            dicRecord.Add("platformType", platformType);
            // The coupon code codeNo is stored under the key "status". The same key is used in the
            // request body below.
            dicRecord.Add("status", codeNo);
            dicRecord.Add("cashierWayNo", cashierWayNo);
            dicRecord.Add("ddno", ddno);
            // couponType is an Int32 here and becomes its decimal text, for example 2 becomes "2",
            // so both dictionaries hold only strings.
            dicRecord.Add("couponType", couponType.ToString());
            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(154, QuaviNex.Common.JsonHelper.ToJson(dicRecord), 1);

            // The body dictionary leaves out platformType because that value travels as the last
            // URL segment instead.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", codeNo);
            dic.Add("cashierWayNo", cashierWayNo);
            dic.Add("ddno", ddno);
            dic.Add("couponType", couponType.ToString());

            ObleTra.Common.HttpRequestParam param = new HttpRequestParam();
            param.jlModel = apiItem;
            // Serialized to a JSON object with four string entries. This text is both the request
            // body and what the debug log prints.
            param.jsonParam = QuaviNex.Common.JsonHelper.ToJson(dic);

            // Unlike the open and unbind calls, this URL ends with the platformType argument
            // directly, not apiItem.v_info.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/getCouponVerificationPrepare/" + WebSystemManager.Instance.getScode() + "/" + platformType;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券（预核销）请求地址：" + url + "，请求参数：" + param.jsonParam);

            String returnStr = HttpRequestManager.HttpPostRequest(param, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券（预核销）请求地址：" + url + "，返回结果：" + returnStr);
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return res;
            }
            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券（预核销）返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            String strResult = WebSystemManager.getDicValue(dicReturn, "status");

            // On status "1" the data string is returned unchanged for the caller to interpret; no
            // parsing of it happens here.
            if (strResult == "1")
            {
                String data = WebSystemManager.getDicValue(dicReturn, "data");
                if (!string.IsNullOrEmpty(data))
                {
                    res = data;
                }
            }
            else
            {
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券（预核销）失败，状态：" + strResult + "，说明：" + message);
            }

            return res;
        }

        /// <summary>
        /// 验券结果上报接口（验券接口调用）
        /// </summary>
        /// <param name="codeNo">券码</param>
        /// <param name="cashierWayNo">收银交易序号</param>
        /// <param name="ddno">第三方平台单据号</param>
        /// <param name="tradeNo">核销交易号</param>
        public static String GetCouponVerificationResult(String platformType, String codeNo, String cashierWayNo, string optAccountId, string optName, String ddno, String tradeNo, String couponType, ref String message)
        {
            // Reports the outcome of a verification. couponType is already a string here, unlike
            // the Int32 taken by GetCouponVerificationPrepare, so it is added without conversion.
            String res = "";

            // Eight entries: the seven body fields plus platformType, serialized for GetWebSjscj
            // as in the prepare step.
            Dictionary<string, string> dicRecord = new Dictionary<string, string>();
            dicRecord.Add("platformType", platformType);
            dicRecord.Add("status", codeNo);
            dicRecord.Add("cashierWayNo", cashierWayNo);
            dicRecord.Add("ddno", ddno);
            dicRecord.Add("optAccountId", optAccountId);
            dicRecord.Add("optName", optName);
            dicRecord.Add("tradeNo", tradeNo);
            dicRecord.Add("couponType", couponType);
            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(155, QuaviNex.Common.JsonHelper.ToJson(dicRecord), 1);

            // Seven entries with fixed, distinct keys, so Dictionary.Add cannot throw on a
            // duplicate key. Null argument values are stored as-is.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", codeNo);
            dic.Add("cashierWayNo", cashierWayNo);
            dic.Add("ddno", ddno);
            dic.Add("optAccountId", optAccountId);
            dic.Add("optName", optName);
            dic.Add("tradeNo", tradeNo);
            dic.Add("couponType", couponType);

            ObleTra.Common.HttpRequestParam param = new ObleTra.Common.HttpRequestParam();
            param.jlModel = apiItem;
            param.jsonParam = QuaviNex.Common.JsonHelper.ToJson(dic);

            // platformType again forms the last URL segment, while the operator and trade details
            // go in the JSON body.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/getCouponVerificationResult/" + WebSystemManager.Instance.getScode() + "/" + platformType;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券结果上报请求地址：" + url + "，请求参数：" + param.jsonParam);

            String returnStr = HttpRequestManager.HttpPostRequest(param, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券结果上报请求地址：" + url + "，返回结果：" + returnStr);
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return res;
            }
            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券结果上报返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            String strResult = WebSystemManager.getDicValue(dicReturn, "status");

            // The outcome rule matches the other string-returning calls: data on status "1", ""
            // plus the server's message otherwise.
            if (strResult == "1")
            {
                String data = WebSystemManager.getDicValue(dicReturn, "data");
                if (!string.IsNullOrEmpty(data))
                {
                    res = data;
                }
            }
            else
            {
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台验券结果上报失败，状态：" + strResult + "，说明：" + message);
            }

            return res;
        }

        /// <summary>
        /// 第三方平台开通绑定状态获取管理（第三方平台开通界面加载时）
        /// </summary>
        public static String GetBindThirdPartyPlatformStatus(String platformType, ref String message)
        {
            // Queries the current bind status, typically when the open screen loads. It uses the
            // GET sequence of GetUnbindThirdPartyPlatform with a different path.
            string res = "";

            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(153, platformType, 1);

            ObleTra.Common.HttpRequestParam param = new HttpRequestParam();
            param.jlModel = apiItem;
            param.jsonParam = ""; // 不发送参数

            // The last URL segment comes from apiItem.v_info, as in the open and unbind calls.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/getBindStatus/" + WebSystemManager.Instance.getScode() + "/" + apiItem.v_info;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台绑定状态查询请求地址：" + url + "，请求参数：" + param.jsonParam);

            // A GET with no body; param is used only for logging and parseResponseData.
            String returnStr = HttpRequestManager.HttpGetRequest(url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台绑定状态查询请求地址：" + url + "，返回结果：" + returnStr);
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return res;
            }

            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台绑定状态查询返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            string strResult = WebSystemManager.getDicValue(dicReturn, "status");
            if (strResult == "1")
            {
                String data = WebSystemManager.getDicValue(dicReturn, "data");
                if (!string.IsNullOrEmpty(data))
                {
                    res = data;
                }
            }
            else
            {
                // 获取原返回说明
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台绑定状态查询失败，状态：" + strResult + "，说明：" + message);
            }

            return res;
        }

        /// <summary>
        /// 第三方平台绑定中券码信息更新（第三方平台卡券回传界面点击回传和备注时）
        /// </summary>
        public static bool UpdateThirdPartyCouponRecord(String tradeNo, string ddno, String remark, ref String message)
        {
            // Returns a bool rather than data: true only when status is "1". The reply's data
            // field is never read.
            bool bolReturn = false;

            // Only remark and ddno are serialized here. tradeNo is sent separately in the URL
            // path.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("remark", remark);
            dic.Add("ddno", ddno);

            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(156, QuaviNex.Common.JsonHelper.ToJson(dic), 1);

            ObleTra.Common.HttpRequestParam param = new HttpRequestParam();
            param.jlModel = apiItem;
            // The body is taken from apiItem.v_info, so the JSON actually sent is whatever
            // GetWebSjscj stored from the serialized dic, rather than a fresh serialization.
            param.jsonParam = apiItem.v_info;

            // With tradeNo T100 the URL ends in "/updateThirdPartyCouponRecord/" followed by the
            // scode, "/" and T100.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/updateThirdPartyCouponRecord/" + WebSystemManager.Instance.getScode() + "/" + tradeNo;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台卡券回传请求地址：" + url + "，请求参数：" + param.jsonParam);

            String returnStr = HttpRequestManager.HttpPostRequest(param, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台卡券回传请求地址：" + url + "，返回结果：" + returnStr);
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return bolReturn;
            }

            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台卡券回传返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            String strResult = WebSystemManager.getDicValue(dicReturn, "status");
            // A failure leaves bolReturn false and fills message. A null reply also returns false,
            // but with the fixed error text.
            if (strResult == "1")
            {
                bolReturn = true;
            }
            else
            {
                // 获取原返回说明
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "第三方平台卡券回传失败，状态：" + strResult + "，说明：" + message);
            }

            return bolReturn;
        }

        /// <summary>
        /// 获取绑定日志信息（第三方平台卡券回传界面加载和刷新时）
        /// </summary>
        public static bool GetThirdPartyCouponRecord(List<String> tradeNoList, ref String message)
        {
            // Fetches coupon records for a set of trade numbers and stores the returned codes
            // locally. It returns true once the save step has run after a status of "1".
            bool bolReturn = false;

            // The list is wrapped in one object. For example, ["A","B"] becomes
            // {"tradeNos":["A","B"]}, which is passed to GetWebSjscj and then read back from
            // v_info as the body.
            GarviTro.web_sjscjl apiItem = WebSystemManager.Instance.GetWebSjscj(157, QuaviNex.Common.JsonHelper.ToJson(new Dictionary<String, Object>() { { "tradeNos", tradeNoList } }), 1);

            ObleTra.Common.HttpRequestParam param = new HttpRequestParam();
            param.jlModel = apiItem;
            param.jsonParam = apiItem.v_info;

            // The URL has no trailing identifier, because all trade numbers travel in the body.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rc/thirdPartyPlatform/getThirdPartyCouponRecord/" + WebSystemManager.Instance.getScode();
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "获取第三方平台卡券记录请求地址：" + url + "，请求参数：" + param.jsonParam);

            String returnStr = HttpRequestManager.HttpPostRequest(param, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "获取第三方平台卡券记录请求地址：" + url + "，返回结果：" + returnStr);
            WebSystemManager.Instance.parseResponseData(returnStr, param);
            if (returnStr == null)
            {
                message = "请求第三方平台接口服务错误！";
                return bolReturn;
            }

            Dictionary<string, Object> dicReturn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(returnStr);

            if (dicReturn == null || dicReturn.Count == 0)
            {
                message = "请求第三方平台接口服务返回结果为空！";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "获取第三方平台卡券记录返回结果为空：" + (dicReturn == null ? null : dicReturn.ToString()) + "。");
            }

            // 返回结果
            String strResult = WebSystemManager.getDicValue(dicReturn, "status");
            if (strResult == "1")
            {
                // The local save runs before bolReturn is set. If it throws, the method does not
                // return true. An empty data string saves nothing but still yields true.
                SaveThirdPartyCouponRecodeReceive(WebSystemManager.getDicValue(dicReturn, "data"));
                bolReturn = true;
            }
            else
            {
                message = WebSystemManager.getDicValue(dicReturn, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIThirdPartyPlatform), "获取第三方平台卡券记录失败，状态：" + strResult + "，说明：" + message);
            }

            return bolReturn;
        }

        /// <summary>
        /// 保存回传第三方平台卡券绑定记录
        /// </summary>
        private static void SaveThirdPartyCouponRecodeReceive(object o)
        {
            // The data value is read as a JSON array of CouponInfo. An input that is not a string
            // becomes null through the as cast before parsing.
            List<CouponInfo> lstCouponInfo = QuaviNex.Common.JsonHelper.FromJson<List<CouponInfo>>(o as string);
            // Stops if the data held no coupons or could not be turned into a list.
            if (lstCouponInfo == null || lstCouponInfo.Count == 0)
            {
                return;
            }

            // 核销记录
            List<String> lstTradeNo = new List<string>();
            // Coupons without a trade number are skipped, since only tradeNo can link a coupon to
            // a local verification record.
            foreach (CouponInfo item in lstCouponInfo)
            {
                if (!string.IsNullOrEmpty(item.tradeNo))
                {
                    lstTradeNo.Add(item.tradeNo);
                }
            }

            // Loads all matching local records in one call, then matches them in memory instead of
            // querying once per coupon.
            List<GarviTro.bill_coupon_verification_record> lstCouponVerification = BillsManager.Instance.GetCouponVerificationList(lstTradeNo);
            if (lstCouponVerification != null && lstCouponVerification.Count > 0)
            {
                foreach (CouponInfo itemNew in lstCouponInfo)
                {
                    // Same skip as above: a coupon without a trade number has nothing to match
                    // against.
                    if (string.IsNullOrEmpty(itemNew.tradeNo))
                    {
                        continue;
                    }

                    // Takes the first record whose v_trade_no equals the coupon's tradeNo. Suppose
                    // the coupons are (T1, C1), ("", C2) and (T2, C3), and local records exist
                    // only for T1. Then only T1's record gets v_coupon_no C1, and T2 is ignored.
                    GarviTro.bill_coupon_verification_record recorditem = lstCouponVerification.FirstOrDefault(r => r.v_trade_no == itemNew.tradeNo);
                    if (recorditem != null)
                    {
                        // 更新券码
                        recorditem.v_coupon_no = itemNew.couponCode;
                        // Each matched record is saved with its own update call. If two coupons
                        // share a tradeNo, both update the same record, and the later coupon's
                        // code is the one left.
                        BillsManager.Instance.UpdateCouponVerification(recorditem);
                    }
                }
            }
        }
    }
}
