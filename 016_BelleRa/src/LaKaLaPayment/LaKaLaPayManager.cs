/*
 * Handles LaKaLa barcode payment, QR-code pre-order, single payment query and refund, each from a
 * static method that takes one Object argument so it can serve as a thread start routine. Each
 * entry method casts its argument to the expected model type and calls LaKaLaPaymentAPI. When the
 * platform reports a pending state, the entry method hands over to PollingQueryPaymentResult,
 * which blocks the calling thread while it queries again. The outcome is copied into a
 * BarCodePayResult by a Parse helper and delivered through a static delegate held by
 * OnlinePaymentManager. If that delegate is null, the result is dropped after the remote calls
 * have already run.
 */
using System.Runtime.CompilerServices;
using BelleRa.Model;
using BelleRa.Model.LaKaLa;
using BelleRa.DelegateModel;
using System;
using System.Threading;

namespace BelleRa.LaKaLaPayment
{
    /// <summary>
    /// 拉卡拉支付管理类
    /// </summary>
    internal class LaKaLaPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// Pays by scanned barcode for a PaymentInfo passed as threadObject and reports through
        /// delegateOnlinePaymentBarCodePayResult. A null or differently typed argument skips the
        /// API call, but a failure result with result_code "999" is still reported when the
        /// delegate is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLaKaLaBarCodePayMethod(Object threadObject)
        {
            // isPaySuccess and bQueryPayResult later decide which response fills the report: the
            // direct pay response, or the last polled query response.
            bool isPaySuccess = false;
            bool bQueryPayResult = false;
            string returnMsg = "";
            // Set only by PollingQueryPaymentResult, so it stays false whenever no polling
            // happens.
            bool payTimeOut = false;

            //下单信息
			Model.PaymentInfo payInfo = null;
			LKLBarCodePayReturnInfo barCodePayResult = null;
			LKLPayQueryReturnInfo payQueryResult = null;

            //解析参数对象
            if (null != threadObject && threadObject.GetType() == typeof(Model.PaymentInfo))
            {
                // The exact type comparison rejects subclasses of PaymentInfo as well as null, and
                // in both cases payInfo stays null.
                payInfo = (Model.PaymentInfo)threadObject;
            }

            if (null != payInfo)
            {
                //条码支付参数说明
				barCodePayResult = LaKaLaPaymentAPI.LaKaLaBarCodePay(payInfo.m_merchant_no, payInfo.m_terminal_id, payInfo.m_terminal_trace, payInfo.m_auth_no, payInfo.m_total_fee,payInfo.m_terminalIP);
				// A response without resp_data goes to the else branch, which only records the
				// platform message; isPaySuccess stays false.
				if (null != barCodePayResult && null != barCodePayResult.resp_data)
                {
                    // The switch reads the response's top-level code, not a trade state. "000000"
                    // is final success, three codes mean the order is still pending, and any other
                    // code is a failure.
                    string tradeStatus = barCodePayResult.code;
                    returnMsg = barCodePayResult.msg;

                    switch (tradeStatus)
                    {
                        case "000000"://支付成功
                            bQueryPayResult = false;
                            isPaySuccess = true;
                            break;

                        case "111112"://订单已受理待付款，可等待结果，也可发起退款
                        case "111113"://正在输入密码，可等待结果，也可发起退款
                        case "111115"://订单待打款(O+1)，可等待结果，也可发起退款

                            // A pending order is polled by its platform trade number. The polling
                            // outcome, not this response, becomes the result, and polling also
                            // replaces returnMsg.
                            bQueryPayResult = true;
                            //发起查询
                            string toutTradeNo = barCodePayResult.resp_data.trade_no;
                            // Blocks this thread for up to 15 queries five seconds apart, about 75
                            // seconds in the worst case.
                            isPaySuccess = PollingQueryPaymentResult(payInfo, toutTradeNo, out payQueryResult, out returnMsg, out payTimeOut);
                            break;

                        default:
                            {
                                bQueryPayResult = false;
                                isPaySuccess = false;
								// Prefixes the platform message so the report text reads as a
								// payment failure.
								returnMsg = "支付失败:" + barCodePayResult.msg + "。";
                            }
                            break;
                    }
                }
				else if (null != barCodePayResult && !string.IsNullOrEmpty(barCodePayResult.msg))
                {
					// Reached when the pay call returned an object without resp_data; a null
					// response leaves returnMsg empty.
					returnMsg = "支付失败:" + barCodePayResult.msg + "。";
                }
            }

            // Without a subscriber nothing is reported, although the payment call has already run.
            if (null != OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = returnMsg;
                // The timeout is flagged separately from result_code, so a receiver can tell an
                // unresolved pending order from a declined one.
                if (payTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // result_code uses a fixed two-value mapping: "000" for success and "999" for
                // every other outcome, timeout included.
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = "000";
                }
                else
                {
                    barCodePayResultInfo.result_code = "999";
                }

                // Picks the response whose details fill channel numbers, amount and pay type. That
                // is the pay response when no polling took place; otherwise it is the last query
                // response, which is null if the last query returned null.
                if(!bQueryPayResult)
                {
					if (null != barCodePayResult)
					{
						ParsePaymentResultInfo(barCodePayResult, ref barCodePayResultInfo);
					}
                }
                else
                {
					if (null != payQueryResult)
					{
						ParsePaymentQueryResultInfo(payQueryResult, ref barCodePayResultInfo);
					}
                }

                if (null != payInfo)
                {
                    // The terminal trace sent in the pay request is returned as
                    // zenraren_order_number in the report.
                    barCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;
                }

				OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }

        }

        /// <summary>
        /// 解析条码支付结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(LKLBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // Copies fields from a pay response into the result. With no resp_data, the result
            // keeps whatever the caller already set, and an account_type outside the six listed
            // leaves pay_type unchanged.
            if (null == queryPaymentResult || null == queryPaymentResult.resp_data)
            {
                return;
            }

            //支付方式
            switch (queryPaymentResult.resp_data.account_type)
            {
                case "WECHAT":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "UQRCODEPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "BESTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;
                case "SUNING":
                    barCodePayResultInfo.pay_type = PayType.PayType_SUNING;
                    break;
                case "DCPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
            }

            barCodePayResultInfo.channel_order_no = queryPaymentResult.resp_data.acc_trade_no;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.resp_data.log_no;
            barCodePayResultInfo.merchant_no = queryPaymentResult.resp_data.merchant_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.resp_data.trade_no;
            // total_fee takes the amount the platform reports, not the amount requested in
            // PaymentInfo.
            barCodePayResultInfo.total_fee = queryPaymentResult.resp_data.total_amount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.resp_data.trade_time;
        }

        /// <summary>
        /// 解析查询支付结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentQueryResultInfo(LKLPayQueryReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // Applies the same mapping as the pay-response parser to a query response. The
            // barcode, query and QR-code flows use it, and so do refunds that were polled.
            if (null == queryPaymentResult || null == queryPaymentResult.resp_data)
            {
                return;
            }

            //支付方式
            switch (queryPaymentResult.resp_data.account_type)
            {
                case "WECHAT":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "UQRCODEPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "BESTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;
                case "SUNING":
                    barCodePayResultInfo.pay_type = PayType.PayType_SUNING;
                    break;
                case "DCPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
            }

            barCodePayResultInfo.channel_order_no = queryPaymentResult.resp_data.acc_trade_no;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.resp_data.log_no;
            barCodePayResultInfo.merchant_no = queryPaymentResult.resp_data.merchant_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.resp_data.trade_no;
            barCodePayResultInfo.total_fee = queryPaymentResult.resp_data.total_amount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.resp_data.trade_time;
        }


    	/// <summary>
    	/// Queries out_trade_no repeatedly until the trade state is SUCCESS or some state outside
    	/// the waiting list, or until 15 attempts are used. It returns true only on SUCCESS.
    	/// payQueryResult holds the last response received, and return_msg holds the last state
    	/// description or query error.
    	/// </summary>
    	[MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(Model.PaymentInfo barCodePayInfo,string out_trade_no, out LKLPayQueryReturnInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";

            // Within this method isPaySuccess is the keep-polling flag: true means the last state
            // read was still a waiting one and the loop continues.
            bool isPaySuccess = true;
            bool qeuryPaySuccess = false;
            //发起查支付结果接口，最多循环15次，每次间隔5秒
            int queryCount = 0;
            // timeOut starts true and is cleared only when a final state is read. Running out of
            // attempts therefore reports a timeout, including when every query call itself failed.
            timeOut = true;
            // Example: if every attempt reads USER_PAYING, the loop makes 15 queries with a
            // five-second sleep after each, roughly 75 seconds in all, then returns false with
            // timeOut true.
            while (queryCount < 15)
            {
                payQueryResult = LaKaLaPaymentAPI.LaKaLaPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, out_trade_no);
                // A response counts only when code is "000000" and resp_data is present. Otherwise
                // the attempt is used up without changing any flag.
                if (payQueryResult != null && null != payQueryResult.resp_data && "000000" == payQueryResult.code)
                {
                    string tradeStatus = payQueryResult.resp_data.trade_state;
                    return_msg = payQueryResult.resp_data.trade_state_desc;
                    switch (tradeStatus)
                    {
                        //正常完成
                        case "SUCCESS"://支付成功

                            // SUCCESS ends polling with a true return and no timeout.
                            qeuryPaySuccess = true;
                            timeOut = false;
                            isPaySuccess = false;
                            break;

                        // These states, ERROR included, leave the flag true so the loop goes on to
                        // the next query.
                        case "ERROR"://错误订单
                        case "WAIT_BUYER_PAY"://等待用户付款
                        case "USER_PAYING"://订单已受理
                        case "WAIT_PAYMENT_ARRIVAL"://待打款(0+1)

                            isPaySuccess = true;
                            break;

                        // Any other trade state ends polling at once as a failure that is not a
                        // timeout.
                        default:
                            qeuryPaySuccess = false;
                            timeOut = false;//不是支付超时引起的未支付成功
                            isPaySuccess = false;
                            break;
                    }

                    // Breaking here skips the sleep, so a final state returns without the
                    // five-second wait.
                    if (!isPaySuccess)
                    {
                        break;
                    }
                }
				else if (null != payQueryResult && !string.IsNullOrEmpty(payQueryResult.msg))
                {
					// A failed query's message is kept, so it is what the caller sees if the
					// remaining attempts also fail.
					return_msg = "查询失败:" + payQueryResult.msg + "。";
                }

                // The sleep also follows the fifteenth attempt, so a timeout returns five seconds
                // after the last query.
                Thread.Sleep(5 * 1000);
                queryCount++;
                // This check ends the loop at the same count the while condition would.
                if (queryCount >= 15)
                {
                    break;
                }
            }

            return qeuryPaySuccess;
        }

        //支付过程中启线程查询支付结果
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLaKaLaPayQueryMethod(Object threadObject)
        {
            // Performs one query for a PayQueryInfo and reports through
            // delegateOnlinePaymentPayQueryResult. Success here means only that the query call
            // returned code "000000" with resp_data; trade_state is not read, so a trade still
            // waiting for payment is reported with is_pay_success true.
            bool payQuerySuccess = false;
            string resultCode = "999";
			string returnMsg = "";

			//查询信息
			Model.PayQueryInfo payQueryInfo = null;
			LKLPayQueryReturnInfo payQueryResult = null;

			//解析参数对象
			if (null != threadObject && threadObject.GetType() == typeof(Model.PayQueryInfo))
			{
				// The same exact type test as the other entry methods applies; any other argument
				// leaves payQueryInfo null and reports "999" with an empty message.
				payQueryInfo = (Model.PayQueryInfo)threadObject;
			}

			if(null != payQueryInfo)
			{
				// An empty m_out_trade_no skips the query, and the report then carries only the
				// default failure values.
				if (!string.IsNullOrEmpty(payQueryInfo.m_out_trade_no)){
					//查询支付结果
					payQueryResult = LaKaLaPaymentAPI.LaKaLaPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_out_trade_no);
					if (payQueryResult != null && null != payQueryResult.resp_data)
					{
						string tradeStatus = payQueryResult.code;
						returnMsg = payQueryResult.msg;

						// Here the top-level response code decides the result, not the trade state
						// inside resp_data.
						if ("000000" == tradeStatus)
						{
							payQuerySuccess = true;
							resultCode = "000";
						}
					}
					else if (null != payQueryResult && !string.IsNullOrEmpty(payQueryResult.msg))
					{
						returnMsg = "查询失败:" + payQueryResult.msg + "。";
					}
				}
			}

			if (null != OnlinePaymentManager.delegateOnlinePaymentPayQueryResult)
			{
				// This report does not set pay_platform_type, unlike the pay and refund reports.
				BarCodePayResult barCodePayResult = new BarCodePayResult();
				barCodePayResult.is_pay_success = payQuerySuccess;
				barCodePayResult.result_code = resultCode;
				barCodePayResult.return_msg = returnMsg;

				if (null != payQueryResult)
				{
					// Details are copied whenever a response exists, even when the code was not
					// "000000"; the parser itself still requires resp_data.
					ParsePaymentQueryResultInfo(payQueryResult, ref barCodePayResult);
				}

				if (null != payQueryInfo && null != payQueryInfo.m_paymentInfo)
				{
					barCodePayResult.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
				}

				OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResult);
			}
        }

        /// <summary>
        /// 用户扫码下单线程
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLaKaLaUserScanQRCodeToPayMethod(Object threadObject)
        {
            // Creates a QR-code order for the customer to scan and reports the code through
            // delegateOnlinePaymentUserScanQRCodePayResult. It then polls for payment and reports
            // the final outcome through delegateOnlinePaymentBarCodePayResult. When the pre-order
            // fails, the scan report is flagged as failed and the final report still follows with
            // isPaySuccess false.
            bool isPaySuccess = false;
            string returnMsg = "";
            bool payTimeOut = false;
			LKLPayQueryReturnInfo payQueryResult = null;
			LKLUserScanQRCodeReturnInfo userScanQRCodeResult = null;

            //下单信息
			Model.PaymentInfo payInfo = null;

            //解析参数对象
            if (null != threadObject && threadObject.GetType() == typeof(Model.PaymentInfo))
            {
                payInfo = (Model.PaymentInfo)threadObject;
            }

            if (null != payInfo)
            {
                //用户扫码预下单
				userScanQRCodeResult = LaKaLaPaymentAPI.LaKaLaUserScanQRCodeToPay(payInfo.m_merchant_no, payInfo.m_terminal_id, payInfo.m_terminal_trace, payInfo.m_total_fee,payInfo.m_terminalIP,payInfo.m_userPayType);
				// A response with resp_data is judged by its code. One without resp_data goes to
				// the else branch, which reports a failed scan with the platform message.
				if (null != userScanQRCodeResult && null != userScanQRCodeResult.resp_data)
                {
					string tradeStatus = userScanQRCodeResult.code;
					returnMsg = userScanQRCodeResult.msg;

                    bool resultSuccess = false;
                    // Any of these four codes counts as a created order, "000000" included,
                    // because payment itself is confirmed later by polling.
                    switch (tradeStatus)
                    {
                        case "000000"://支付成功
                        case "111112"://订单已受理待付款，可等待结果，也可发起退款
                        case "111113"://正在输入密码，可等待结果，也可发起退款
                        case "111115"://订单待打款(O+1)，可等待结果，也可发起退款
                            resultSuccess = true;    
                            break;
                    }

                    //扫码下单成功，如何处理
                    if (resultSuccess)
                    {
                        // The scan report is sent before polling starts, so the receiver can
                        // display the code while this thread waits.
                        if(null != delegateOnlinePaymentUserScanQRCodePayResult)
                        {
                            UserScanQRCodePayResult userScanQRCodePayResultInfo = new UserScanQRCodePayResult();
                            // The QR content is read from acc_resp_fields.code inside resp_data
                            // and goes out as return_qrcode.
                            userScanQRCodePayResultInfo.is_scan_qrcode_success = true;

                            //返回扫码结果
                            userScanQRCodePayResultInfo.return_qrcode = userScanQRCodeResult.resp_data.acc_resp_fields.code;
                            userScanQRCodePayResultInfo.return_msg = "请先让用户扫码支付下方二维码!!!";
                            userScanQRCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                        }

                        //发起查询,循环查询支付结果
                        string toutTradeNo = userScanQRCodeResult.resp_data.trade_no;
                        // Polling replaces returnMsg with the last trade state description or
                        // query error.
                        isPaySuccess = PollingQueryPaymentResult(payInfo, toutTradeNo, out payQueryResult, out returnMsg,out payTimeOut);

                    }
                    else
                    {
                        if (null != delegateOnlinePaymentUserScanQRCodePayResult)
                        {
                            UserScanQRCodePayResult userScanQRCodePayResultInfo = new UserScanQRCodePayResult();
                            userScanQRCodePayResultInfo.is_scan_qrcode_success = false;

                            //返回扫码结果
                            userScanQRCodePayResultInfo.return_qrcode = "";
                            // Every other code lands here. returnMsg still holds the platform
                            // message for the final report.
                            userScanQRCodePayResultInfo.return_msg = "T2预下单失败,支付失败。";
                            userScanQRCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                        }
                    }
                }
                else
                {
					if(null != userScanQRCodeResult)
					{
						// A null response leaves returnMsg empty, so the failed scan report
						// carries no text.
						returnMsg = "二维码支付失败:" + userScanQRCodeResult.msg + "。";
					}

                    if (null != delegateOnlinePaymentUserScanQRCodePayResult)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResultInfo = new UserScanQRCodePayResult();
                        userScanQRCodePayResultInfo.is_scan_qrcode_success = false;

                        //返回扫码结果
                        userScanQRCodePayResultInfo.return_qrcode = "";
                        userScanQRCodePayResultInfo.return_msg = returnMsg;
                        userScanQRCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }
                }
            }

            //用户扫码支付完成处理查询结果返回
            if (null != delegateOnlinePaymentBarCodePayResult)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = returnMsg;

                // On timeout the pre-order is cancelled by its platform trade number through
                // LaKaLaPayCancel, and the cancel result is not checked. The cancel sits inside
                // this block, so it runs only when a final-result delegate is set.
                if (payTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;

                    //查询支付结果超时，需要关闭当前订单
                    if (null != userScanQRCodeResult && null != userScanQRCodeResult.resp_data)
                    {
                        LaKaLaPaymentAPI.LaKaLaPayCancel(payInfo.m_merchant_no, payInfo.m_terminal_id, userScanQRCodeResult.resp_data.trade_no);
                    }
                }

                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = "000";
                }
                else
                {
                    barCodePayResultInfo.result_code = "999";
                }

				// Only a polled query response fills the detail fields. The pre-order response is
				// not parsed, so without polling the channel fields stay unset.
				if (null != payQueryResult)
				{
					ParsePaymentQueryResultInfo(payQueryResult, ref barCodePayResultInfo);
				}

                if (null != payInfo)
                {
                    barCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 线程退款处理
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLaKaLaPayRefundMethod(Object threadObject)
        {
            // Requests a refund for a PayRefundInfo and reports through
            // delegateOnlinePaymentPayRefundResult. "000000" is immediate success, "111115" means
            // the refund is still processing and triggers polling, and any other code is a failure
            // carrying the platform message.
            bool isPaySuccess = false;
            string responseCode = "999";
            string returnMsg = "";
			LKLPayRefundReturnInfo payRefundResult = null;
			LKLPayQueryReturnInfo payQueryResult = null;

            bool payTimeOut=false;
            bool queryPayResult = false;

            Model.PayRefundInfo refundInfo = null;

            //解析参数对象
            if (null != threadObject && threadObject.GetType() == typeof(Model.PayRefundInfo))
            {
                refundInfo = (Model.PayRefundInfo)threadObject;
            }

            if (null != refundInfo)
            {
				// The call passes merchant, terminal and trace from the original PaymentInfo, plus
				// m_out_trade_no and m_refund_fee.
				payRefundResult = LaKaLaPaymentAPI.LaKaLaPayRefund(refundInfo.m_paymentInfo.m_merchant_no, refundInfo.m_paymentInfo.m_terminal_id, refundInfo.m_paymentInfo.m_terminal_trace, refundInfo.m_out_trade_no, refundInfo.m_refund_fee);
				if (null != payRefundResult && null != payRefundResult.resp_data)
				{
					string tradeStatus = payRefundResult.code;
					returnMsg = payRefundResult.msg;

                    queryPayResult = false;
                    payTimeOut = false;
                    switch (tradeStatus)
                    {
                        case "000000"://退款成功
                            isPaySuccess = true;
                            break;

                        case "111115"://交易逆向处理中
                            // Polling reuses the payment query with the refund response's trade
                            // number, so the refund counts as done when that query reports
                            // SUCCESS.
                            queryPayResult = true;

                            string refundTradeNo = payRefundResult.resp_data.trade_no;
                            isPaySuccess = PollingQueryPaymentResult(refundInfo.m_paymentInfo, refundTradeNo, out payQueryResult, out returnMsg, out payTimeOut);
                            break;

                        default:
                            isPaySuccess = false;
                            break;
                    }

                    // On success the platform message is replaced by a fixed text. On failure
                    // returnMsg keeps the refund message or the last description from polling.
                    if (isPaySuccess)
                    {
                        responseCode = "000";
                        returnMsg = "退款成功!";
                    }
                    else
                    {
                        responseCode = "999";
                    }
                }
				else if (null != payRefundResult &&  !string.IsNullOrEmpty(payRefundResult.msg))
                {
					returnMsg = "退款失败:" + payRefundResult.msg + "。";
                }
            }

            if (null != OnlinePaymentManager.delegateOnlinePaymentPayRefundResult)
            {
                BarCodePayResult barCodePayResult = new BarCodePayResult();
                barCodePayResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa;

                barCodePayResult.is_pay_success = isPaySuccess;
                barCodePayResult.return_msg = returnMsg;
                barCodePayResult.result_code = responseCode;
                if (payTimeOut)
                {
                    barCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // As in the barcode flow, the polled query response supplies the details when
                // polling ran; otherwise the refund response does.
                if (!queryPayResult)
                {
					if (null != payRefundResult)
					{
						ParsePaymentRefundResultInfo(payRefundResult, ref barCodePayResult);
					}
                }
                else
                {
					if (null != payQueryResult)
					{
						ParsePaymentQueryResultInfo(payQueryResult, ref barCodePayResult);
					}
                }

                if (null != refundInfo && null != refundInfo.m_paymentInfo)
                {
                    barCodePayResult.zenraren_order_number = refundInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResult);
            }

        }

        /// <summary>
        /// 解析退款结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultInfo(LKLPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // Uses the same field mapping as the other parsers, except that total_fee takes
            // refund_amount, so refund reports carry the refunded sum.
            if (null == queryPaymentResult || null == queryPaymentResult.resp_data)
            {
                return;
            }

            //支付方式
            switch (queryPaymentResult.resp_data.account_type)
            {
                case "WECHAT":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "UQRCODEPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "BESTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;
                case "SUNING":
                    barCodePayResultInfo.pay_type = PayType.PayType_SUNING;
                    break;
                case "DCPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
            }

            barCodePayResultInfo.channel_order_no = queryPaymentResult.resp_data.acc_trade_no;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.resp_data.log_no;
            barCodePayResultInfo.merchant_no = queryPaymentResult.resp_data.merchant_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.resp_data.trade_no;
            barCodePayResultInfo.total_fee = queryPaymentResult.resp_data.refund_amount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.resp_data.trade_time;
        }

    }
}
