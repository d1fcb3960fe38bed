/*
 * Runs KaiDianBao payment operations (bar-code pay, customer-scanned dynamic QR pay, pay query and
 * refund) through four blocking worker methods that each take one object argument, call
 * KaiDianBaoPaymentAPI, and report back only through the static result delegates inherited from
 * OnlinePaymentManager. When the platform answers a pay or refund with result "2" or "3", or with
 * an error message that the inherited IsPaymentQuery check accepts, the worker enters a polling
 * loop. That loop re-queries the order up to 15 times and sleeps 5 seconds after each reply that
 * is not final. The Parse helpers copy channel, trade and amount fields from the last reply
 * obtained into a BarCodePayResult, which is passed to the delegate if one is registered.
 */
using System;
using System.Threading;
using BelleRa.DelegateModel;
using BelleRa.KaiDianBaoPayment;
using BelleRa.Model;
using BelleRa.Model.KaiDianBao;

namespace BelleRa.KaiDianBaoPayment
{
    /// <summary>
    /// 点点宝支付方式管理器【新大陆统一聚合支付平台】
    /// </summary>
    class KaiDianBaoPayManager : OnlinePaymentManager
    {
		#region 统一入口========================================

        #region ==============点点宝被扫支付
        /// <summary>
        /// 线程处理方法【点点宝被扫支付】
        /// </summary>
        /// <param name="threadObject">线程的传入参数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadKaiDianBaoBarCodePayMethod(object threadObject)
        {
            // Defaults describe a failed, unqueried, non-timed-out payment with the message 未知错误.
            // They reach the delegate unchanged when the argument is not a PaymentInfo or the
            // platform returns nothing.
            Boolean bFlag = false;
            Boolean bIfPaymentQuery = false;
            String strReturnMsg = "未知错误";
            Boolean bIsTimeOut = false;
            PaymentInfo barCodePayInfo = null;
            KDBBarCodePayReturnInfo kdbBarCodePayRetInfo = null;
            KDBQueryPaymentResult kdbQueryPaymentResult = null;

            // GetType() == typeof compares exact runtime types, so an instance of a PaymentInfo
            // subclass is rejected here and the method goes straight to reporting a failure.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // One synchronous call to the platform. The scanned code m_auth_no and the amount
                // m_total_fee are passed exactly as received; this method does not check them.
                kdbBarCodePayRetInfo = KaiDianBaoPaymentAPI.KaiDianBaoBarCodePay(barCodePayInfo.m_merchant_no,//商户号
                                                                                 barCodePayInfo.m_terminal_id,//终端号
                                                                                 barCodePayInfo.m_terminal_trace,//终端订单号
                                                                                 barCodePayInfo.m_auth_no,//付款条码
                                                                                 barCodePayInfo.m_total_fee);//支付金额
                // A structured reply needs both data and data.result. The top-level msg becomes
                // the default message, and only result "1" counts as paid without a query.
                if (kdbBarCodePayRetInfo != null && kdbBarCodePayRetInfo.data != null && kdbBarCodePayRetInfo.data.result != null)
                {
                    String strResult = kdbBarCodePayRetInfo.data.result;

                    strReturnMsg = kdbBarCodePayRetInfo.msg;
                    switch (strResult)
                    {
                        //支付成功
                        case "1":
                            bIfPaymentQuery = false;
                            bFlag = true;
                            // A fixed success text replaces the platform msg, so listeners see the
                            // same wording on every direct success.
                            strReturnMsg = "交易支付成功";
                            break;
                        //点点宝：2-交易支付失败、3-交易超时；此时仍然需要轮询支付结果
                        case "2":
                        case "3":
                            // Results 2 and 3 are not final, so polling decides the outcome and
                            // also overwrites strReturnMsg and may set bIsTimeOut. Example: pay
                            // returns "3", then the queries return "3" and "1"; after one 5 s
                            // sleep bFlag is true and bIsTimeOut is false.
                            bIfPaymentQuery = true;
                            bFlag = PollingQueryPaymentResult(barCodePayInfo,//被扫信息，支付请求参数
                                                              out kdbQueryPaymentResult,//点点宝支付查询返回值
                                                              out strReturnMsg,//返回信息说明
                                                              out bIsTimeOut);//是否轮询超时
                            break;
                        default:
                            // Any other result code is a final failure, and the platform msg is
                            // kept as the reason.
                            bIfPaymentQuery = false;
                            bFlag = false;
                            break;
                    }
                }
                else if (kdbBarCodePayRetInfo != null && !String.IsNullOrEmpty(kdbBarCodePayRetInfo.msg))
                {
                    // This branch handles a reply without data.result but with a msg. The msg is
                    // wrapped in a hint about the PARAM_COMM platform parameter, and
                    // IsPaymentQuery inspects this composed string, not the raw msg.
                    strReturnMsg = "点点宝返回错误提示：" + kdbBarCodePayRetInfo.msg + "，平台参数PARAM_COMM请检查";

                    //如果是需要支付查询的错误，要延时等待，查询支付结果
                    if (IsPaymentQuery(strReturnMsg))
                    {
                        // If the error calls for a query, polling decides the outcome and replaces
                        // the composed message with the query's own text.
                        bIfPaymentQuery = true;
                        bFlag = PollingQueryPaymentResult(barCodePayInfo,//被扫信息，支付请求参数
                                                          out kdbQueryPaymentResult,//点点宝支付查询返回值
                                                          out strReturnMsg,//返回信息说明
                                                          out bIsTimeOut);//是否轮询超时
                    }
                }
            }

            //返回支付交易的结果
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // The result object is built only when a listener is registered; otherwise nothing
                // is reported, even after a full polling run.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();

                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao;
                barCodePayResultInfo.is_pay_success = bFlag;
                barCodePayResultInfo.return_msg = strReturnMsg;
                if (bIsTimeOut)
                {
                    // pay_error_code is set only for a polling timeout. In every other case it
                    // keeps the default value of BarCodePayResult.
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (bFlag)
                {
                    barCodePayResultInfo.result_code = "0";//交易结果代码，0»»»»交易成功
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";//交易结果代码，FAIL»»»»交易失败
                }
                if (!bIfPaymentQuery)//如果不是支付查询，则可能没有支付查询的参数
                {
                    // Without polling, details come from the original pay reply. A non-null
                    // kdbBarCodePayRetInfo implies barCodePayInfo is non-null, so the
                    // m_terminal_trace read below cannot meet a null.
                    if (kdbBarCodePayRetInfo != null)
                    {
                        ParsePaymentResultInfo(kdbBarCodePayRetInfo, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                else //如果是支付查询，则返回支付查询的结果
                {
                    if (kdbQueryPaymentResult != null)
                    {
                        // After polling, details come from the last query reply. If polling ran
                        // out of attempts, that reply may still show a pending state, or it may be
                        // null, in which case nothing is parsed.
                        ParseQueryPaymentResultInfo(kdbQueryPaymentResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }

                if (barCodePayInfo != null)
                {
                    // zenraren_order_number is the terminal trace sent with the request, which
                    // lets the listener match the callback to its order. It stays unset when the
                    // argument was rejected.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 处理【点点宝被扫支付】的结果
        /// </summary>
        /// <param name="queryPaymentResult">点点宝被扫支付返回值</param>
        /// <param name="barCodePayResultInfo">返回给调用方的支付结果</param>
        /// <param name="zenraren_order_number">终端订单号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(BelleRa.Model.KaiDianBao.KDBBarCodePayReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Returns without touching the result when the reply or its data is missing, so fields
            // set earlier by the caller stay as they are.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            // payWay values 1 to 4 map to WeChat, Alipay, UnionPay QR and cash. Any other value,
            // including null, falls to default and leaves pay_type unchanged.
            switch (queryPaymentResult.data.payWay)
            {
                case "1":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "2":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "3":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "4":
                    barCodePayResultInfo.pay_type = PayType.PayType_Cash;
                    break;

                default:
                    break;
            }

            // Channel number, trade number, amount and pay time are copied from the reply as they
            // are. pay_platform_no receives the caller's terminal trace, not a number issued by
            // the platform.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.data.channelId;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.tradeNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.orderAmt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.data.payTime;
        }

        /// <summary>
        /// 处理【点点宝支付查询】的结果
        /// </summary>
        /// <param name="queryPaymentResult">点点宝支付查询返回值</param>
        /// <param name="barCodePayResultInfo">返回给调用方的支付结果</param>
        /// <param name="zenraren_order_number">终端订单号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParseQueryPaymentResultInfo(BelleRa.Model.KaiDianBao.KDBQueryPaymentResult queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // The body matches ParsePaymentResultInfo but reads the query reply type, so a change
            // to the payWay mapping has to be made in both.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            switch (queryPaymentResult.data.payWay)
            {
                case "1":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "2":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "3":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "4":
                    barCodePayResultInfo.pay_type = PayType.PayType_Cash;
                    break;

                default:
                    break;
            }

            // Values are assigned even when the platform left them null, so a null here replaces
            // whatever the result held before.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.data.channelId;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.tradeNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.orderAmt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.data.payTime;
        }

        /// <summary>
        /// 轮询查询点点宝支付结果【被扫支付】
        /// </summary>
        /// <param name="barCodePayInfo">查询需要的参数</param>
        /// <param name="payQueryResult">返回的查询结果对象</param>
        /// <param name="return_msg">返回的查询结果文本信息，用于查询支付失败的原因信息</param>
        /// <param name="timeOut">查询是否超时的标志</param>
        /// <returns>点点宝返回支付成功返回true，其它信息返回false</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out KDBQueryPaymentResult payQueryResult, out String return_msg, out bool timeOut)
        {
            //点点宝支付查询返回值
            payQueryResult = null;
			
			Boolean bFlag = false;//支付结果，true -- 支付成功；false -- 其它信息交易
			String strQueryRetMsg = "未知错误";//点点宝支付查询返回信息
			Boolean bContinue = true;//是否继续轮询标志
			Int32 intlPollingTimes = 0;//已轮询的次数
			// bIfTimeOut starts true and only a final result clears it. Running out of attempts,
			// or receiving only null or error replies, is therefore reported as a timeout.
			Boolean bIfTimeOut = true;//是否轮询超时

			//最多轮询15次
			while (intlPollingTimes < 15)
			{
			    //点点宝支付查询
			    payQueryResult = KaiDianBaoPaymentAPI.KaiDianBaoPayQuery(barCodePayInfo.m_merchant_no,//商户号
																 barCodePayInfo.m_terminal_id,//终端号
																 barCodePayInfo.m_terminal_trace//终端订单号
																 );
			    //解析点点宝支付查询返回值
			    if (payQueryResult != null && payQueryResult.data != null && payQueryResult.data.result != null)
			    {
			        // Only result "1" (paid) or a code other than 2 or 3 ends the loop early.
			        // Codes 2 and 3 mean still pending and fall through to the sleep.
			        String strResult = payQueryResult.data.result;

			        // Each structured reply replaces the message, so the returned text comes from
			        // the last reply seen.
			        strQueryRetMsg = payQueryResult.msg;
			        switch (strResult)
			        {
						case "1":
							bFlag = true;
							bIfTimeOut = false;
							bContinue = false;
							// The fixed text replaces the platform msg on success; callers such as
							// the refund worker may replace it again.
							strQueryRetMsg = "交易支付成功";
							break;
						case "2":
						case "3":
							bContinue = true;
							break;
						default:
			                // Any other code is final: the loop stops with a failure, and it is
			                // not reported as a timeout.
			                bFlag = false;
			                bIfTimeOut = false;
			                bContinue = false;
			                break;
			        }

			        if (bContinue == false)
			        {
			            // Breaking here skips the sleep, so a final answer on the first query
			            // returns with no delay.
			            break;
			        }
			    }
			    else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.msg))
			    {
			        // An error reply does not stop polling. Its wrapped msg becomes the return
			        // text unless a later structured reply replaces it. A null reply changes
			        // nothing and polling also continues.
			        strQueryRetMsg = "点点宝返回错误提示：" + payQueryResult.msg + "，平台参数PARAM_COMM请检查";
			    }

			    //等待一定的时间后进行轮训
			    Thread.Sleep(5000);
			    // The sleep comes before the counter increment and also follows the 15th query. An
			    // order that stays pending therefore blocks this thread for 15 × 5 s = 75 s plus
			    // the time of 15 API calls.
			    intlPollingTimes++;
			}

			// The out values are assigned only here. payQueryResult already holds the last reply,
			// which may be null.
			return_msg = strQueryRetMsg;
			timeOut = bIfTimeOut;

			return bFlag;
        }
        #endregion ==============/点点宝被扫支付

        #region ==============点点宝支付查询
        /// <summary>
        /// 线程处理方法【点点宝支付查询】
        /// </summary>
        /// <param name="threadObject">线程的传入参数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadKaiDianBaoPayQueryMethod(object threadObject)
        {
            // strResultCode starts as FAIL and becomes "0" only when the single query returns
            // result 1. This method does not poll, so the pending codes 2 and 3 are reported as
            // not paid.
            Boolean bFlag = false;
            String strResultCode = "FAIL";
            String strReturnMsg = "未知错误";
            PayQueryInfo payQueryInfo = null;
            KDBQueryPaymentResult kdbQueryPaymentResult = null;

            // Exact-type match again: any other argument leaves payQueryInfo null, and a failure
            // with 未知错误 is reported.
            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            // A non-empty m_out_trade_no is required to proceed, but the query is keyed by the
            // merchant, terminal and terminal trace in m_paymentInfo. m_paymentInfo is
            // dereferenced with no null check.
            if (payQueryInfo != null && !String.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                //点点宝支付查询
                kdbQueryPaymentResult = KaiDianBaoPaymentAPI.KaiDianBaoPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no,//商户号
                                                                                payQueryInfo.m_paymentInfo.m_terminal_id,//终端号
                                                                                payQueryInfo.m_paymentInfo.m_terminal_trace//终端订单号
                                                                                );

                if (kdbQueryPaymentResult != null && kdbQueryPaymentResult.data != null && kdbQueryPaymentResult.data.result != null)
                {
                    String strResult = kdbQueryPaymentResult.data.result;

                    // The platform msg is used as the message for every structured reply,
                    // including a success.
                    strReturnMsg = kdbQueryPaymentResult.msg;
                    switch (strResult)
                    {
                        case "1": //交易成功
                            bFlag = true;
                            strResultCode = "0";
                            break;

                        default:
                            break;
                    }
                }
                else if (kdbQueryPaymentResult != null && !String.IsNullOrEmpty(kdbQueryPaymentResult.msg))
                {
                    // An error reply is wrapped with the PARAM_COMM hint but never triggers a
                    // retry here.
                    strReturnMsg = "点点宝返回错误提示：" + kdbQueryPaymentResult.msg + "，平台参数PARAM_COMM请检查";
                }
            }

            //委托处理【点点宝支付查询】
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                // Unlike the pay and refund results, pay_platform_type and pay_error_code are not
                // set here, so they keep the defaults of BarCodePayResult.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();

                barCodePayResultInfo.is_pay_success = bFlag;
                barCodePayResultInfo.result_code = strResultCode;//0»»»»交易成功，FAIL»»»»交易失败
                barCodePayResultInfo.return_msg = strReturnMsg;
                if (kdbQueryPaymentResult != null)
                {
                    // A non-null reply implies payQueryInfo was non-null. Details are parsed even
                    // when the order is not paid.
                    ParseQueryPaymentResultInfo(kdbQueryPaymentResult, ref barCodePayResultInfo, payQueryInfo.m_paymentInfo.m_terminal_trace);
                }

                if (payQueryInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }
        #endregion ==============/点点宝支付查询

        #region ==============点点宝生成特约商户动态二维码
        /// <summary>
        /// 线程处理方法【点点宝生成特约商户动态二维码】
        /// </summary>
        /// <param name="threadObject">线程的传入参数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadKaiDianBaoUserScanQRCodeToPayMethod(object threadObject)
        {
            // The method reports twice: first the QR outcome through the QR delegate, then the
            // payment outcome through the bar-code pay delegate.
            Boolean bFlag = false;
            String strReturnMsg = "未知错误";
            Boolean bIsTimeOut = false;
            PaymentInfo paymentInfo = null;
            KDBQueryPaymentResult kdbQueryPaymentResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                paymentInfo = (PaymentInfo)threadObject;
            }

            if (paymentInfo != null)
            {
                // Asks the platform for a dynamic code for the customer to scan. Merchant,
                // terminal and trace are the same values the polling query uses later.
                KDBUserScanQRCodeReturnInfo kdbUserScanQRCodeRetInfo = KaiDianBaoPaymentAPI.KaiDianBaoUserScanQRCodeToPay(paymentInfo.m_merchant_no,//商户号
                                                                                                                            paymentInfo.m_terminal_id,//终端号
                                                                                                                            paymentInfo.m_terminal_trace,//终端订单号
                                                                                                                            paymentInfo.m_total_fee);//支付金额
                // Success needs a result and an issued payCode; a reply without a code is a failure.
                if (kdbUserScanQRCodeRetInfo != null && kdbUserScanQRCodeRetInfo.data != null && kdbUserScanQRCodeRetInfo.data.result != null && !string.IsNullOrEmpty(kdbUserScanQRCodeRetInfo.data.payCode))
                {
                    //返回生成动态二维码成功的信息
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        // The QR callback is sent before polling starts, so the listener receives
                        // payCode while this thread waits up to about 75 s for the payment result.
                        UserScanQRCodePayResult userScanQrCodePayRetInfo = new UserScanQRCodePayResult();

                        userScanQrCodePayRetInfo.is_scan_qrcode_success = true;
                        userScanQrCodePayRetInfo.return_qrcode = kdbUserScanQRCodeRetInfo.data.payCode;
                        userScanQrCodePayRetInfo.return_msg = "生成二维码成功";
                        userScanQrCodePayRetInfo.zenraren_order_number = paymentInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQrCodePayRetInfo);
                    }

					//查询支付结果
					bFlag = PollingQueryPaymentResult(paymentInfo, //被扫信息，支付请求参数
                                                 out kdbQueryPaymentResult, //点点宝支付查询返回值
                                                 out strReturnMsg, //返回信息说明
                                                 out bIsTimeOut); //是否轮询超时
                }
                else
                {
                    // When the reply is null, the message stays 未知错误. When the reply has no
                    // payCode, its msg, possibly null or empty, is placed in the wrapped text.
                    if (kdbUserScanQRCodeRetInfo != null)
                    {
                        strReturnMsg = "点点宝返回错误提示：" + kdbUserScanQRCodeRetInfo.msg + "，平台参数PARAM_COMM请检查";
                    }

                    //返回生成动态二维码失败的信息
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        // Failure is reported with an empty QR string. No polling happens, so the
                        // final pay callback below reports a failure without a timeout.
                        UserScanQRCodePayResult userScanQrCodePayRetInfo = new UserScanQRCodePayResult();

                        userScanQrCodePayRetInfo.is_scan_qrcode_success = false;
                        userScanQrCodePayRetInfo.return_qrcode = "";
                        userScanQrCodePayRetInfo.return_msg = strReturnMsg;
                        userScanQrCodePayRetInfo.zenraren_order_number = paymentInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQrCodePayRetInfo);
                    }
                }
            }

            //返回支付交易的结果
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // The final callback is sent whether or not the QR step succeeded. After a QR
                // failure it carries the same message as the QR failure callback.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();

                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao;
                barCodePayResultInfo.is_pay_success = bFlag;
                barCodePayResultInfo.return_msg = strReturnMsg;
                if (bIsTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (bFlag)
                {
                    barCodePayResultInfo.result_code = "0";//交易结果代码，0»»»»交易成功
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";//交易结果代码，FAIL»»»»交易失败
                }
                // Only the polling reply is parsed here; the fields of the QR-generation reply are
                // not copied into the pay result.
                if (kdbQueryPaymentResult != null)
                {
                    ParseQueryPaymentResultInfo(kdbQueryPaymentResult, ref barCodePayResultInfo, paymentInfo.m_terminal_trace);
                }

                if (paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        #endregion ==============//点点宝生成特约商户动态二维码
		
		#region ==============点点宝退款
        /// <summary>
        /// 线程处理方法【点点宝支付码退款】
        /// </summary>
        /// <param name="threadObject">线程的传入参数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadKaiDianBaoPayRefundMethod(object threadObject)
        {
            // Refund follows the same pattern as bar-code pay: a direct result of 1 is success; 2,
            // 3, or an error message that calls for a query triggers polling; anything else is a
            // failure.
            Boolean bFlag = false;
            String strResultCode = "FAIL";
            String strReturnMsg = "未知错误";

            PayRefundInfo payRefundInfo = null;
            KDBPayRefundReturnInfo kdbPayRefundReturnInfo = null;
            KDBQueryPaymentResult kdbQueryPaymentResult = null;

            Boolean bIsTimeOut = false;
            Boolean bIfPaymentQuery = false;

            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // m_out_trade_no is sent as the original order number and m_refund_fee as the
                // amount. The terminal trace in m_paymentInfo identifies this request and is also
                // what polling queries.
                kdbPayRefundReturnInfo = KaiDianBaoPaymentAPI.KaiDianBaoPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no,//商户号
                                                                                     payRefundInfo.m_paymentInfo.m_terminal_id,//终端号
                                                                                     payRefundInfo.m_paymentInfo.m_terminal_trace,//终端订单号
                                                                                     payRefundInfo.m_out_trade_no,//原始订单号
                                                                                     payRefundInfo.m_refund_fee);//退款金额
                if (kdbPayRefundReturnInfo != null && kdbPayRefundReturnInfo.data != null && kdbPayRefundReturnInfo.data.result != null)
                {
                    String strResult = kdbPayRefundReturnInfo.data.result;

                    // The refund msg becomes the default reason, and it is kept if the result code
                    // is final and unknown.
                    strReturnMsg = kdbPayRefundReturnInfo.msg;
                    switch (strResult)
                    {
                        //退款成功
                        case "1":
                            bFlag = true;
                            bIfPaymentQuery = false;
                            strResultCode = "0";//0»»»»交易成功
                            strReturnMsg = "交易退款成功";
                            break;
                        //点点宝：2-交易退款失败、3-交易超时；此时仍然需要轮询支付结果
                        case "2":
                        case "3":
                            bIfPaymentQuery = true;
                            // Polling queries the same terminal trace and treats its result 1 as
                            // success. On success the loop's 交易支付成功 text is replaced with the
                            // refund wording; on failure the query's last message is kept.
                            bFlag = PollingRefundQueryPaymentResult(payRefundInfo,//退款信息，退款请求参数
                                                                    out kdbQueryPaymentResult,//点点宝支付查询返回值
                                                                    out strReturnMsg,//返回信息说明
                                                                    out bIsTimeOut);//是否轮询超时
                            if (bFlag == true)
                            {
                                strResultCode = "0";//0»»»»交易成功
                                strReturnMsg = "交易退款成功";
                            }
                            else
                            {
                                strResultCode = "FAIL";//FAIL»»»»交易失败
                            }
                            break;
                        default:
                            // Final failure: strResultCode stays FAIL from its initial value and
                            // the refund msg is kept.
                            bIfPaymentQuery = false;
                            bFlag = false;
                            break;
                    }
                }
                else if (kdbPayRefundReturnInfo != null && !String.IsNullOrEmpty(kdbPayRefundReturnInfo.msg))
                {
                    // The wrapped message is what IsPaymentQuery inspects, just as in the bar-code
                    // pay worker.
                    strReturnMsg = "点点宝返回错误提示：" + kdbPayRefundReturnInfo.msg + "，平台参数PARAM_COMM请检查";

                    //如果是需要支付查询的错误，要延时等待，查询支付结果
                    if (IsPaymentQuery(strReturnMsg))
                    {
                        // From here the outcome is handled as for results 2 and 3: polling decides
                        // bFlag, and the code and message are set to match.
                        bIfPaymentQuery = true;
                        bFlag = PollingRefundQueryPaymentResult(payRefundInfo,//退款信息，退款请求参数
                                                                out kdbQueryPaymentResult,//点点宝支付查询返回值
                                                                out strReturnMsg,//返回信息说明
                                                                out bIsTimeOut);//是否轮询超时
                        if (bFlag == true)
                        {
                            strResultCode = "0";//0»»»»交易成功
                            strReturnMsg = "交易退款成功";
                        }
                        else
                        {
                            strResultCode = "FAIL";//FAIL»»»»交易失败
                        }
                    }
                }
            }

            //返回退款交易的结果
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                // Refund results go through the refund delegate but reuse BarCodePayResult.
                // result_code was decided above rather than derived from bFlag here.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();

                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao;
                barCodePayResultInfo.is_pay_success = bFlag;
                barCodePayResultInfo.return_msg = strReturnMsg;
                barCodePayResultInfo.result_code = strResultCode;
                if (bIsTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (!bIfPaymentQuery)//如果不是支付查询，则可能没有支付查询的参数
                {
                    if (kdbPayRefundReturnInfo != null)
                    {
                        // Direct replies go through the refund parser. A non-null
                        // kdbPayRefundReturnInfo implies payRefundInfo is non-null, so this
                        // dereference cannot meet a null.
                        ParsePaymentRefundResultInfo(kdbPayRefundReturnInfo, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                    }
                }
                else //如果是支付查询，则返回支付查询的结果
                {
                    if (kdbQueryPaymentResult != null)
                    {
                        // After polling, the query reply is read with the refund-specific parser
                        // rather than ParseQueryPaymentResultInfo, so total_fee is taken from
                        // refAmt.
                        ParsePaymentRefundResultQueryInfo(kdbQueryPaymentResult, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                    }
                }


                if (payRefundInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 处理【点点宝退款】的结果
        /// </summary>
        /// <param name="queryPaymentResult">点点宝退款返回值</param>
        /// <param name="barCodePayResultInfo">返回给调用方的退款结果</param>
        /// <param name="zenraren_order_number">终端订单号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultInfo(BelleRa.Model.KaiDianBao.KDBPayRefundReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // For every refund reply that has data, pay_type is set to WeChat, because no pay-way
            // field is read. total_fee takes the refund amount refAmt, and channel_order_no and
            // terminal_time are left untouched.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;

            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.tradeNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.refAmt;
        }

        /// <summary>
        /// 处理【点点宝退款查询】的结果
        /// </summary>
        /// <param name="queryPaymentResult">点点宝支付查询返回值</param>
        /// <param name="barCodePayResultInfo">返回给调用方的退款结果</param>
        /// <param name="zenraren_order_number">终端订单号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultQueryInfo(BelleRa.Model.KaiDianBao.KDBQueryPaymentResult queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Copies the same fields as the direct refund parser but reads them from the query
            // reply, so total_fee takes that reply's refAmt.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;

            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.tradeNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.refAmt;
        }

        /// <summary>
        /// 轮询查询点点宝退款结果
        /// </summary>
        /// <param name="barCodePayInfo">查询需要的参数</param>
        /// <param name="payQueryResult">返回的查询结果对象</param>
        /// <param name="return_msg">返回的查询结果文本信息，用于查询失败的原因信息</param>
        /// <param name="timeOut">查询是否超时的标志</param>
        /// <returns>点点宝返回成功返回true，其它信息返回false</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo,
                                                            out KDBQueryPaymentResult payQueryResult,
                                                            out String return_msg,
                                                            out Boolean timeOut)
        {
			//点点宝支付查询返回值
			payQueryResult = null;
			
			// The body matches PollingQueryPaymentResult, except that request fields come from
			// m_paymentInfo of the refund. The same rules apply: at most 15 attempts, a 5 s sleep
			// after each pending reply, and a timeout unless a final result arrives.
			Boolean bFlag = false;//支付结果，true -- 支付成功；false -- 其它信息交易
			String strQueryRetMsg = "未知错误";//点点宝支付查询返回信息
			Boolean bContinue = true;//是否继续轮询标志
			Int32 intlPollingTimes = 0;//已轮询的次数
			Boolean bIfTimeOut = true;//是否轮询超时

			//最多轮询15次
			while (intlPollingTimes < 15)
			{
			    //点点宝支付查询
			    payQueryResult = KaiDianBaoPaymentAPI.KaiDianBaoPayQuery(barCodePayInfo.m_paymentInfo.m_merchant_no,//商户号
			                                                            barCodePayInfo.m_paymentInfo.m_terminal_id,//终端号
			                                                            barCodePayInfo.m_paymentInfo.m_terminal_trace//终端订单号
			                                                            );
			    //解析点点宝支付查询返回值
			    if (payQueryResult != null && payQueryResult.data != null && payQueryResult.data.result != null)
			    {
			        String strResult = payQueryResult.data.result;

			        strQueryRetMsg = payQueryResult.msg;
			        switch (strResult)
			        {
						// Result 1 from the payment query stops the loop as a success; the refund
						// worker then replaces the message with its own wording.
						case "1":
							bFlag = true;
							bIfTimeOut = false;
							bContinue = false;
							strQueryRetMsg = "交易支付成功";
							break;
						case "2":
						case "3":
							bContinue = true;
							break;
			            default:
			                // Any code other than 1, 2 or 3 is final: the loop stops with a
			                // failure, and it is not reported as a timeout.
			                bFlag = false;
			                bIfTimeOut = false;
			                bContinue = false;
			                break;
			        }

			        if (bContinue == false)
			        {
			            break;
			        }
			    }
			    else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.msg))
			    {
			        // An error reply keeps polling and only updates the message. A null reply
			        // changes nothing.
			        strQueryRetMsg = "点点宝返回错误提示：" + payQueryResult.msg + "，平台参数PARAM_COMM请检查";
			    }

			    //等待一定的时间后进行轮训
			    Thread.Sleep(5000);
			    // As in the payment loop, the sleep also follows the last attempt, so a refund
			    // that stays pending holds the thread for about 75 s.
			    intlPollingTimes++;
			}

			// payQueryResult holds the last reply, possibly null, and the caller parses it only
			// when it is non-null.
			return_msg = strQueryRetMsg;
			timeOut = bIfTimeOut;

			return bFlag;
        }
        #endregion ==============/点点宝支付码退款
		
		#endregion 统一入口========================================
    }
}
