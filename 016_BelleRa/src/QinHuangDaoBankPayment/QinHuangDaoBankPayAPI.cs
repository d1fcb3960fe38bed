/*
 * Sends barcode payment, order query, refund and refund query requests to one HTTP service and
 * turns the JSON replies into typed result objects. Each public request method builds its URL from
 * the shared protocol, address and path fields, serializes its fields to a JSON body, signs that
 * body with QinHuangDaoBankPayPublicParameters, posts both through RequestClient.Post, then
 * unwraps and deserializes the reply. The channel ID, key and company name are static state
 * written by SetQinHuangDaoBankPayChannelIDAndWlkjKey and read by the request methods, so that
 * setter should run before any request. Network and parse failures are logged, not thrown, so
 * callers see them as a null result or as a result whose respDesc holds the raw reply text.
 */
using System;
using System.Collections.Generic;
using System.Web;

using System.Xml.Serialization;

using QuaviNex;
using QuaviNex.Log;
using QuaviNex.Common;
using QuaviNex.DataAlgorithm;

using BelleRa.Model.SuiXingFu;

using Newtonsoft.Json;
using System.Runtime.CompilerServices;

using vJiGl01UUJfXfNWas3;

namespace BelleRa.QinHuangDaoBankPayment
{
    // 秦皇岛银联支付接口API
    class QinHuangDaoBankPayAPI
    {
        /// <summary>
        /// Protocol, address and path are the three arguments every request method passes, in this
        /// order, to its own URL format string; only that format string differs between the four
        /// endpoints.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = DyyVDbaRvM1YfIq9il.KX0HrYNeb(3706);
        private static string ZENRAREN_HTTP_API_ADDRESS = DyyVDbaRvM1YfIq9il.KX0HrYNeb(39042);
        /// <summary>
        /// These stay empty until the setter runs. All four request methods read m_strChannelId and
        /// m_strWlkjKey, but only the barcode payment reads m_companyName.
        /// </summary>
        private static string m_strChannelId = "";
        private static string m_strWlkjKey = "";
        private static string m_companyName = "";
        private static string ZENRAREN_HTTP_API_PATH = DyyVDbaRvM1YfIq9il.KX0HrYNeb(39082);
        /// <summary>
        /// Sent in the barcode payment body only; none of the query or refund requests include it.
        /// </summary>
        private static string m_strZenrarenCallback_Url = DyyVDbaRvM1YfIq9il.KX0HrYNeb(13870);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetQinHuangDaoBankPayChannelIDAndWlkjKey(string strChannelId,string strWlkjKey,string strCompanyName)
        {
            // The values are static, so a call from any caller replaces them for every later
            // request in the process, not just for that caller's requests.
            QinHuangDaoBankPayAPI.m_strChannelId = strChannelId;
            QinHuangDaoBankPayAPI.m_strWlkjKey = strWlkjKey;
            QinHuangDaoBankPayAPI.m_companyName = strCompanyName;
        }

        /// <summary>
        /// Starts a barcode payment. It signs and posts the body, unwraps the reply and
        /// deserializes it into QHDBankBarcodePayReturnInfo. It returns null if the serialized body
        /// is empty or if parsing the reply throws. If the post fails, it returns an empty result
        /// whose respDesc is null. If the reply cannot be mapped to the result type, the empty
        /// result's respDesc holds the reply text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Model.QinHuangDaoBank.QHDBankBarcodePayReturnInfo QinHuangDaoBankBarCodePay(
            string merchant_no,
            string terminal_id,
            string access_token,
            string out_trade_no,
            string auth_no,
            string total_fee)
        {
            // The same three shared fields fill this endpoint's format string, so moving the
            // service only needs those fields changed. The endpoint itself is chosen by the format
            // string.
            string strRequestUrl = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37146), QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PROTOCOL, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_ADDRESS, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PATH);

            // Stays null unless the reply-handling block below assigns it. A caller must therefore
            // handle a null return as well as an empty result object.
            Model.QinHuangDaoBank.QHDBankBarcodePayReturnInfo entityLPRI = null;
            //调用合作商户的处理流程开始
            string strJSONBarCodePayData = JsonHelper.ToJson(new Dictionary<string, Object>
                                                                {   
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37196),merchant_no}, 
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37214),terminal_id},
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37232),QinHuangDaoBankPayAPI.m_strChannelId},
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(14436),QinHuangDaoBankPayAPI.m_companyName},
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(7744),out_trade_no}, 
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(13336),total_fee}, 
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(7724),auth_no},
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(30676),DyyVDbaRvM1YfIq9il.KX0HrYNeb(7342)},
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(36532),QinHuangDaoBankPayAPI.m_strZenrarenCallback_Url}
                                                                });
            // Skips the whole request and returns null if serialization gives nothing. The
            // signature, post and logging all depend on a non-empty body.
            if (strJSONBarCodePayData != null && strJSONBarCodePayData.Length > 0)
            {
                // 对商户的扫码支付接口数据进行签名处理
                Dictionary<String, String> dts = QinHuangDaoBankPayPublicParameters(QinHuangDaoBankPayAPI.m_strWlkjKey, strJSONBarCodePayData, strRequestUrl);
                // Serialized only for the log lines. The dictionary object itself, not this text,
                // is what goes to RequestClient.Post.
                string strJSONBarCodePayPublicParams = JsonHelper.ToJson(dts);
                string strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37254), strRequestUrl, strJSONBarCodePayPublicParams, strJSONBarCodePayData);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);

                // Left null if the post throws. The second try block then skips both parse steps
                // and builds an empty result with a null respDesc.
                string strPostResult = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14608) + strRequestUrl);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14624) + strJSONBarCodePayData);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(37448) + strJSONBarCodePayPublicParams);
                    // The posted body must be the exact string that was signed. Re-serializing the
                    // dictionary here could change its text and make the signature no longer
                    // match.
                    strPostResult = RequestClient.Post(strRequestUrl, strJSONBarCodePayData, dts);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14650) + strPostResult);
                }
                catch (Exception ex)
                {
                    // Post failures are logged and swallowed so that control still reaches the
                    // reply handling, which turns the null reply into an empty result.
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                try
                {
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        // The reply may wrap its payload under one key. When that key is present,
                        // its value replaces the whole reply text before the typed parse. For
                        // example, a reply of the form {key: {...}} is parsed from the inner
                        // {...}. A reply without the key is parsed as it stands.
                        Dictionary<String, Object> dict = JsonHelper.FromJson<Dictionary<String, Object>>(strPostResult);
                        if (dict != null && dict.ContainsKey(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)) != false)
                        {
                            strPostResult = dict[DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)].ToString();
                        }
                    }
                    // Checked again because the unwrap can replace the reply with a shorter or
                    // empty string. Only a non-empty payload is handed to the typed parse.
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        entityLPRI = JsonHelper.FromJson<Model.QinHuangDaoBank.QHDBankBarcodePayReturnInfo>(strPostResult);
                    }
                    // Reached when there was no reply or the parse produced nothing. The caller
                    // then gets an object whose respDesc carries the raw text, or null, for
                    // inspection.
                    if (entityLPRI == null)
                    {
                        entityLPRI = new Model.QinHuangDaoBank.QHDBankBarcodePayReturnInfo();
                        entityLPRI.respDesc = strPostResult;
                    }
                }
                catch (Exception ex)
                {
                    // If the first parse throws, for example on a reply that is not JSON,
                    // entityLPRI is still null here. The method then returns null rather than an
                    // empty result.
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                // Logs the reply after unwrapping, so this line can show only the inner payload
                // while the earlier response log shows the full text.
                strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37474), strRequestUrl, strJSONBarCodePayData, strPostResult);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);
            }
            //调用合作商户的处理流程结束

            return entityLPRI;
        }

        /// <summary>
        /// Queries an order by out_trade_no. Its flow and its null and empty-result cases match the
        /// barcode payment. The body holds only merchant, terminal, channel and order number, and
        /// the reply is mapped to QHDBankOrderQueryDataInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo QinHuangDaoBankPayQuery(
            string merchant_no,
            string terminal_id,
            string access_token,
            string out_trade_no)
        {
            string strRequestUrl = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37672), QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PROTOCOL, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_ADDRESS, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PATH);

            Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo entityLPRI = null;
            // Built as a string-to-string dictionary with Add. A null parameter would be sent as a
            // null JSON value rather than rejected here.
            Dictionary<String, String> dict1 = new Dictionary<String, String>();
            dict1.Add(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37196), merchant_no);
            dict1.Add(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37214), terminal_id);
            dict1.Add(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37232), QinHuangDaoBankPayAPI.m_strChannelId);
            dict1.Add(DyyVDbaRvM1YfIq9il.KX0HrYNeb(7744), out_trade_no);
            //调用合作商户的处理流程开始
            string strJSONBarCodePayData = JsonHelper.ToJson(dict1);
            if (strJSONBarCodePayData != null && strJSONBarCodePayData.Length > 0)
            {
                // 对商户的扫码支付接口数据进行签名处理
                Dictionary<String, String> dts = QinHuangDaoBankPayPublicParameters(QinHuangDaoBankPayAPI.m_strWlkjKey, strJSONBarCodePayData, strRequestUrl);
                string strJSONBarCodePayPublicParams = JsonHelper.ToJson(dts);
                string strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37720), strRequestUrl, strJSONBarCodePayPublicParams, strJSONBarCodePayData);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);

                string strPostResult = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14608) + strRequestUrl);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14624) + strJSONBarCodePayData);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(37448) + strJSONBarCodePayPublicParams);
                    // As in the barcode payment, the signed string is posted unchanged together
                    // with the signature dictionary.
                    strPostResult = RequestClient.Post(strRequestUrl, strJSONBarCodePayData, dts);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14650) + strPostResult);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                try
                {
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        Dictionary<String, Object> dict = JsonHelper.FromJson<Dictionary<String, Object>>(strPostResult);
                        if (dict != null && dict.ContainsKey(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)) != false)
                        {
                            // Same unwrap rule as the other requests. Changing the wrapper key
                            // must be done in all four methods, which each repeat it.
                            strPostResult = dict[DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)].ToString();
                        }
                    }
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        // The typed parse runs on the unwrapped payload. When the key was absent,
                        // it runs on the full reply.
                        entityLPRI = JsonHelper.FromJson<Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo>(strPostResult);
                    }
                    if (entityLPRI == null)
                    {
                        entityLPRI = new Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo();
                        // The fallback keeps the raw reply text, or null if the post failed, in
                        // respDesc.
                        entityLPRI.respDesc = strPostResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37910), strRequestUrl, strJSONBarCodePayData, strPostResult);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);
            }
            //调用合作商户的处理流程结束

            return entityLPRI;
        }

        /// <summary>
        /// Requests a refund of refund_fee against an earlier order, identified by
        /// out_refund_trade_no. Signing, posting, unwrapping and the fallback rules are the same as
        /// in the barcode payment. The reply is mapped to QHDBankPayRefundReturnInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Model.QinHuangDaoBank.QHDBankPayRefundReturnInfo QinHuangDaoBankPayRefund(
            string merchant_no,
            string terminal_id,
            string access_token,
            string out_order_no,
            string refund_fee,
            string out_refund_trade_no)
        {
            string strRequestUrl = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(38104), QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PROTOCOL, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_ADDRESS, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PATH);

            // The body sends out_order_no under the same field key the payment and query use for
            // out_trade_no, so the refund names the original order by its trade number.
            Model.QinHuangDaoBank.QHDBankPayRefundReturnInfo entityLPRI = null;
            //调用合作商户的处理流程开始
            string strJSONBarCodePayData = JsonHelper.ToJson(new Dictionary<string, string>
                                                                {   
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37196),merchant_no}, 
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37232),QinHuangDaoBankPayAPI.m_strChannelId},
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37214),terminal_id},
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(7744),out_order_no}, 
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(8854),out_refund_trade_no}, 
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(38148),refund_fee}
                                                                });
            if (strJSONBarCodePayData != null && strJSONBarCodePayData.Length > 0)
            {
                // 对商户的扫码支付接口数据进行签名处理
                Dictionary<String, String> dts = QinHuangDaoBankPayPublicParameters(QinHuangDaoBankPayAPI.m_strWlkjKey, strJSONBarCodePayData, strRequestUrl);
                string strJSONBarCodePayPublicParams = JsonHelper.ToJson(dts);
                string strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(38170), strRequestUrl, strJSONBarCodePayPublicParams, strJSONBarCodePayData);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);

                string strPostResult = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14608) + strRequestUrl);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14624) + strJSONBarCodePayData);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(37448) + strJSONBarCodePayPublicParams);
                    // The refund body is signed with the refund URL, so the signature is only
                    // valid for this endpoint.
                    strPostResult = RequestClient.Post(strRequestUrl, strJSONBarCodePayData, dts);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14650) + strPostResult);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                try
                {
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        Dictionary<String, Object> dict = JsonHelper.FromJson<Dictionary<String, Object>>(strPostResult);
                        if (dict != null && dict.ContainsKey(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)) != false)
                        {
                            strPostResult = dict[DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)].ToString();
                        }
                    }
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        // A reply that deserializes but lacks the expected fields still yields a
                        // non-null object, not the respDesc fallback.
                        entityLPRI = JsonHelper.FromJson<Model.QinHuangDaoBank.QHDBankPayRefundReturnInfo>(strPostResult);
                    }
                    if (entityLPRI == null)
                    {
                        entityLPRI = new Model.QinHuangDaoBank.QHDBankPayRefundReturnInfo();
                        entityLPRI.respDesc = strPostResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(38362), strRequestUrl, strJSONBarCodePayData, strPostResult);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);
            }
            //调用合作商户的处理流程结束

            return entityLPRI;
        }

        /// <summary>
        /// Queries a refund. The body names it only by out_refund_trade_no, sent under the same key
        /// the refund request used, alongside merchant, channel and terminal. The reply is mapped
        /// to the same QHDBankOrderQueryDataInfo type as the order query, and the null and
        /// empty-result cases match the other requests.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo QinHuangDaoBankPayRefundQuery(
            string merchant_no,
            string terminal_id,
            string access_token,
            string out_order_no,
            string refund_fee,
            string out_refund_trade_no)
        {
            string strRequestUrl = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(38558), QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PROTOCOL, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_ADDRESS, QinHuangDaoBankPayAPI.ZENRAREN_HTTP_API_PATH);

            // Shares its result type with the order query, so code reading the result must know
            // which request produced it.
            Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo entityLPRI = null;
            //调用合作商户的处理流程开始
            string strJSONBarCodePayData = JsonHelper.ToJson(new Dictionary<string, string>
                                                                {   
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37196),merchant_no}, 
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37232),QinHuangDaoBankPayAPI.m_strChannelId},
                                                                    { DyyVDbaRvM1YfIq9il.KX0HrYNeb(37214),terminal_id},
                                                                    {DyyVDbaRvM1YfIq9il.KX0HrYNeb(8854),out_refund_trade_no}
                                                                });
            if (strJSONBarCodePayData != null && strJSONBarCodePayData.Length > 0)
            {
                // 对商户的扫码支付接口数据进行签名处理
                Dictionary<String, String> dts = QinHuangDaoBankPayPublicParameters(QinHuangDaoBankPayAPI.m_strWlkjKey, strJSONBarCodePayData, strRequestUrl);
                string strJSONBarCodePayPublicParams = JsonHelper.ToJson(dts);
                string strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(38612), strRequestUrl, strJSONBarCodePayPublicParams, strJSONBarCodePayData);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);

                string strPostResult = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14608) + strRequestUrl);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14624) + strJSONBarCodePayData);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(37448) + strJSONBarCodePayPublicParams);
                    // Posted to its own endpoint, and the signature covers that URL, as in the
                    // other three methods.
                    strPostResult = RequestClient.Post(strRequestUrl, strJSONBarCodePayData, dts);
                    LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(14650) + strPostResult);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                try
                {
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        Dictionary<String, Object> dict = JsonHelper.FromJson<Dictionary<String, Object>>(strPostResult);
                        if (dict != null && dict.ContainsKey(DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)) != false)
                        {
                            strPostResult = dict[DyyVDbaRvM1YfIq9il.KX0HrYNeb(37462)].ToString();
                        }
                    }
                    if (strPostResult != null && strPostResult.Length > 0)
                    {
                        // Same unwrap-then-parse sequence as the other three methods. The respDesc
                        // fallback below applies when the parse returns null.
                        entityLPRI = JsonHelper.FromJson<Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo>(strPostResult);
                    }
                    if (entityLPRI == null)
                    {
                        entityLPRI = new Model.QinHuangDaoBank.QHDBankOrderQueryDataInfo();
                        entityLPRI.respDesc = strPostResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(QinHuangDaoBankPayAPI), DyyVDbaRvM1YfIq9il.KX0HrYNeb(1526) + ex.Message, ex);
                }

                strLog = String.Format(DyyVDbaRvM1YfIq9il.KX0HrYNeb(38814), strRequestUrl, strJSONBarCodePayData, strPostResult);
                LogHelper.WriteDebugLog(typeof(QinHuangDaoBankPayAPI), strLog);
            }
            //调用合作商户的处理流程结束

            return entityLPRI;
        }

        /// <summary>
        /// Builds the signature map that travels with each request. It hashes the request URL, the
        /// key and the JSON body, concatenated in that order with no separators, and stores the
        /// lowercase 32-character MD5 text under a single fixed key. For example, URL "U", key "K"
        /// and body "{...}" are hashed as "UK{...}". Any change to the order, the URL or the body
        /// text yields a different signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<String, String> QinHuangDaoBankPayPublicParameters(string strWlkjKey, string strJSONBarCodePayData,string strUrl)
        {
            Dictionary<String, String> dts = new Dictionary<string, string>();
            //1. 获取 md5值
            string strMD5PostResult = MessageDigestAlgorithm5.GetMd5_32(strUrl + strWlkjKey + strJSONBarCodePayData).ToLower();
            dts.Add(DyyVDbaRvM1YfIq9il.KX0HrYNeb(39020), strMD5PostResult);

            // A new dictionary is returned on each call, so one request's signature map is never
            // shared with another request.
            return dts;
        }
    }
}
