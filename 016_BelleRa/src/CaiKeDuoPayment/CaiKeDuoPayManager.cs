/*
 * Runs the CaiKeDuo bar-code pay, single pay query, refund and user-scan QR pay flows as static
 * thread entry points that each take one Object argument, call CaiKeDuoPaymentAPI, and report a
 * BarCodePayResult through static delegates on OnlinePaymentManager. When a pay or refund response
 * is not final, the flow hands off to one of two polling methods. These query every 5 seconds for
 * up to 15 rounds and return the last response through out parameters. The
 * ParseCaiKeDuoPaymentResultInfo overloads copy fields from whichever response was last obtained
 * into the result. The order number is then reset to the request's terminal trace. The class has
 * no fields, so each call keeps its data in locals; only the delegates it reads are shared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.CaiKeDuo;

namespace BelleRa.CaiKeDuoPayment
{
    /// <summary>
    /// Holds only static methods and no fields, so concurrent threads running these flows share
    /// nothing here except what they read from OnlinePaymentManager.
    /// </summary>
    internal class CaiKeDuoPayManager: OnlinePaymentManager
    {
       /// <summary>
       /// Bar-code pay thread entry: sends one pay request and decides the outcome from its status.
       /// It falls back to polling when the payment is still pending or the base-class check judges
       /// the error message to be in progress. The outcome is reported only if
       /// delegateOnlinePaymentBarCodePayResult is set; otherwise the network calls and any polling
       /// still run and the result is dropped.
       /// </summary>
       [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadCaiKeDuoBarCodePayMethod(Object threadObject)
        {
            // IsPayment decides success or failure in the report, and IsPaymentQuery picks whether
            // the pay response or the last query response is parsed into it.
            bool IsPayment = false;
            bool IsPaymentQuery = false;
            string return_msg = "";
            // Set only by the polling call; it stays false when the pay response is final, so no
            // timeout error code is attached then.
            bool IsTimeout = false;

            PaymentInfo barCodePayInfo=null;
            CKDBarCodePayReturnInfo barCodePayReturnInfo =null;
            CKDPayQueryReturnInfo payQueryReturnInfo =null;

            // Exact type check: null, any other type, or a type derived from PaymentInfo leaves
            // barCodePayInfo null. That skips the request, and the report, if sent, is a failure
            // with an empty message and no order number.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo =(PaymentInfo) threadObject;
            }

            if (barCodePayInfo != null)
            {
                //调用彩科多公共条码支付接口
                barCodePayReturnInfo=CaiKeDuoPaymentAPI.CaiKeDuoBarCodePay(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id,
                    barCodePayInfo.m_access_token,
                    barCodePayInfo.m_terminal_trace,
                    barCodePayInfo.m_auth_no,
                    barCodePayInfo.m_total_fee
                );

                // A null response, or any resp_code other than "00" (null and empty included),
                // goes to the branches below; only a "00" response has its status read.
                if (barCodePayReturnInfo != null
                    && !string.IsNullOrEmpty(barCodePayReturnInfo.resp_code)
                    && barCodePayReturnInfo.resp_code == "00")
                {
                    //支付状态值(Success--支付成功;Failure--支付失败;Paying--正在支付中, 需调支付查询接口查具体交易信息)
                    string sPayStatus = barCodePayReturnInfo.status;

                    //解析返回码描述
                    return_msg = "";
                    if (!string.IsNullOrEmpty(barCodePayReturnInfo.error_msg))
                    {
                        return_msg = barCodePayReturnInfo.error_msg;
                    }

                    // Only "Success" without polling is paid. "Failure" and any unlisted status
                    // report Fail with error_msg, if present, as the message.
                    switch (sPayStatus)
                    {
                        case "Success":
                            IsPayment = true;
                            IsPaymentQuery = false;
                            break;
                        case "Failure":
                            IsPayment = false;
                            IsPaymentQuery = false;
                            break;
                        case "Paying":
                            //需要轮询查询支付结果
                            IsPaymentQuery = true;

                            //查询本次交易的支付状态
                            string out_trade_no = barCodePayInfo.m_terminal_trace;
                            // Polls with the terminal trace as out_trade_no. The return value
                            // becomes the outcome, and return_msg, payQueryReturnInfo and
                            // IsTimeout are all replaced by the polling results, so the error_msg
                            // read above no longer appears.
                            IsPayment = PollingQueryCaiKeDuoPaymentResult(barCodePayInfo, out_trade_no, out payQueryReturnInfo, out return_msg, out IsTimeout);
                            break;
                        default:
                            IsPayment = false;
                            IsPaymentQuery = false;
                            break;
                    }

                }
                else if (barCodePayReturnInfo != null)
                {
                    // Built before the check below because OnlinePaymentManager.IsPaymentQuery
                    // judges this composed text, which embeds resp_msg; if the check says no, this
                    // text is the failure message.
                    return_msg = "公共条码支付订单查询链接失败，返回码描述为：" + barCodePayReturnInfo.resp_msg + "！";

                    //如果解析错误描述文件，符合正在支付中查询的错误码的时候，继续轮询查询支付结果
                    bool bIsPaymentQuery = OnlinePaymentManager.IsPaymentQuery(return_msg);

                    if (bIsPaymentQuery == true)
                    {
                        IsPaymentQuery = true;

                        //查询本次交易的支付状态
                        string out_trade_no = barCodePayInfo.m_terminal_trace;
                        // Same polling as the Paying case. Polling overwrites return_msg through
                        // its out parameter, so the composed connection-failure text is discarded.
                        IsPayment = PollingQueryCaiKeDuoPaymentResult(barCodePayInfo, out_trade_no, out payQueryReturnInfo, out return_msg, out IsTimeout);
                    }
                }
            }
            
            //支付结果
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult!=null)
            {
                // A fresh result per call; some fields set here are overwritten by the parse
                // below, and zenraren_order_number is overwritten again after it.
                BarCodePayResult barCodePayResult = new BarCodePayResult();

                barCodePayResult.pay_platform_type= ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo;
                barCodePayResult.is_pay_success = IsPayment;
                barCodePayResult.return_msg = return_msg;

                if (IsTimeout==true)
                {
                    // pay_error_code keeps its default unless polling ended by using up all 15
                    // rounds.
                    barCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (IsPayment == true)
                {
                    barCodePayResult.result_code = OnlinePaymentConstValue.OnlinePayment_Success;
                }
                else
                {
                    barCodePayResult.result_code = OnlinePaymentConstValue.OnlinePayment_Fail;
                }

                //解析返回的结果数据
                if (IsPaymentQuery == false)
                {
                    //解析支付数据
                    if(barCodePayReturnInfo!=null)
                    {
                        // Used only when no polling ran, so the fields come from the pay response
                        // itself.
                        ParseCaiKeDuoPaymentResultInfo(barCodePayReturnInfo, ref barCodePayResult);
                    }
                }
                else
                {
                    if(payQueryReturnInfo!=null)
                    {
                        // When polling ran, the last query response is parsed even if its own
                        // resp_code was not "00", because only null is filtered; the pay response
                        // is ignored in that case.
                        ParseCaiKeDuoPaymentResultInfo(payQueryReturnInfo, ref barCodePayResult);
                    }
                }

                if (barCodePayInfo != null)
                {
                    // Must follow the parse, which sets zenraren_order_number from third_order_id;
                    // this overwrite makes the reported number the request's terminal trace
                    // whenever the input was valid.
                    barCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                // Delegate invocation is synchronous, so the handler runs on this worker thread
                // before the method returns.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResult);
            }

        }

        /// <summary>
        /// 解析返回的支付信息
        /// </summary>
        /// <param name="barCodePayResult"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseCaiKeDuoPaymentResultInfo(CKDBarCodePayReturnInfo barCodePayResult,ref BarCodePayResult barCodePayResultInfo)
        {
            // Null leaves the result untouched, so the fields the caller set earlier stand.
            if (barCodePayResult==null)
            {
                return ;
            }
            // Maps the pay_way code to a PayType value; an unlisted or null code leaves pay_type
            // as it was.
            switch (barCodePayResult.pay_way)
            {
                case "WXZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ZFBZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "YLSMZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "YLKJZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
            }

            // Field pairing to keep in mind: channel_trade_no takes sub_merchant_id and
            // zenraren_order_number takes third_order_id, which every caller here overwrites
            // afterwards.
            barCodePayResultInfo.channel_trade_no = barCodePayResult.sub_merchant_id;
            barCodePayResultInfo.merchant_no = barCodePayResult.merchant_id;
            barCodePayResultInfo.pay_platform_no = barCodePayResult.caikeduo_order_id ;
            barCodePayResultInfo.zenraren_order_number = barCodePayResult.third_order_id;
            barCodePayResultInfo.total_fee = barCodePayResult.settlement_amount;
            barCodePayResultInfo.terminal_time = barCodePayResult.pay_time;
        }

       /// <summary>
       /// Query-response overload with the same mapping as the pay-response one; used both after
       /// polling and by the single-query thread.
       /// </summary>
       [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseCaiKeDuoPaymentResultInfo(CKDPayQueryReturnInfo payQueryResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (payQueryResult == null)
            {
                return;
            }
            switch(payQueryResult.pay_way)
            {
                case "WXZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ZFBZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "YLSMZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "YLKJZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
            }

            barCodePayResultInfo.channel_trade_no = payQueryResult.sub_merchant_id;
            barCodePayResultInfo.merchant_no = payQueryResult.merchant_id;
            barCodePayResultInfo.pay_platform_no = payQueryResult.caikeduo_order_id;
            barCodePayResultInfo.zenraren_order_number = payQueryResult.third_order_id;
            barCodePayResultInfo.total_fee = payQueryResult.settlement_amount;
            barCodePayResultInfo.terminal_time = payQueryResult.pay_time;
        }

     /// <summary>
     /// Refund-response overload: unlike the pay overloads it sets channel_order_no rather than
     /// channel_trade_no and takes total_fee from refund_amount. It leaves pay_type and merchant_no
     /// untouched.
     /// </summary>
     [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseCaiKeDuoPaymentResultInfo(CKDPayRefundReturnInfo payRefundResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (payRefundResult == null)
            {
                return;
            }

            barCodePayResultInfo.channel_order_no = payRefundResult.sub_merchant_id;
            barCodePayResultInfo.pay_platform_no = payRefundResult.caikeduo_order_id;
            barCodePayResultInfo.zenraren_order_number = payRefundResult.third_order_id;
            barCodePayResultInfo.total_fee = payRefundResult.refund_amount;
        }

     /// <summary>
     /// Refund-query overload: sets channel_trade_no and merchant_no like the pay overloads, but
     /// total_fee comes from refund_amount and pay_type is not set.
     /// </summary>
     [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseCaiKeDuoPaymentResultInfo(CKDPayRefundQueryReturnInfo barCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (barCodePayResult == null)
            {
                return;
            }

            barCodePayResultInfo.channel_trade_no = barCodePayResult.sub_merchant_id;
            barCodePayResultInfo.merchant_no = barCodePayResult.merchant_id;
            barCodePayResultInfo.pay_platform_no = barCodePayResult.caikeduo_order_id;
            barCodePayResultInfo.zenraren_order_number = barCodePayResult.third_order_id;
            barCodePayResultInfo.total_fee = barCodePayResult.refund_amount;
        }

       /// <summary>
       /// Blocks the calling thread: with a 5000 ms sleep after each unresolved round, an
       /// unresolved payment takes about 75 seconds plus the time of 15 queries. Returns true only
       /// on "Requested" or "Success"; payQueryResult holds the last response, whichever round it
       /// came from.
       /// </summary>
       [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryCaiKeDuoPaymentResult(PaymentInfo barCodePayInfo,
            string out_trade_no, out CKDPayQueryReturnInfo payQueryResult, out string return_msg,out bool timeOut)
        {
            LogHelper.WriteDebugLog(typeof(CaiKeDuoPayManager), "开始进入彩科多交易轮询查询，一个5s查询一次，总共轮询15次！");

            payQueryResult = null;
            return_msg = "";
            bool IsPoll = true;
            bool IsPayment = false;
            int count = 0;
            // timeOut starts true and is cleared by any "00" response whose status is not Accepted
            // or Paying. It is forced back to true after the 15th round, so every exit through the
            // loop end reports a timeout.
            timeOut = true;
            // count counts queries made; it rises after every round whether the call returned
            // null, failed, or reported a pending status.
            while (count < 15)
            {
                payQueryResult = CaiKeDuoPaymentAPI.CaiKeDuoPayQuery(barCodePayInfo.m_merchant_no,
                barCodePayInfo.m_terminal_id,
                barCodePayInfo.m_access_token,
                out_trade_no);
                

                // A null response or a non-"00" code does not stop polling; it only may change
                // return_msg, and the loop sleeps and retries.
                if (payQueryResult != null
                    && !string.IsNullOrEmpty(payQueryResult.resp_code)
                    && payQueryResult.resp_code == "00")
                {
                    //存在，支付状态值(Success--支付成功; Failure--支付失败; Paying--正在支付中，需要继续查询)
                    string status = payQueryResult.status;

                    //解析返回码描述
                    if (!string.IsNullOrEmpty(payQueryResult.error_msg))
                    {
                        // Kept across later rounds unless a later response brings its own
                        // error_msg or a connection-failure message replaces it.
                        return_msg = payQueryResult.error_msg;
                    }

                    // Accepted and Paying keep polling; Failure and Refused end with false;
                    // Requested and Success end with true. An unlisted status also keeps polling
                    // but clears timeOut until round 15 sets it again.
                    switch (status)
                    {
                        case "Accepted":
                        case "Paying":
                            IsPoll = true;
                            break;
                        case "Failure":
                        case "Refused":
                            IsPayment = false;
                            timeOut = false;
                            IsPoll = false;
                            break;
                        case "Requested":
                        case "Success":
                            IsPayment = true;
                            timeOut = false;
                            IsPoll = false;
                            break;
                        default:
                            IsPayment = false;
                            timeOut = false;
                            IsPoll = true;
                            break;
                    }


                    if (IsPoll == false)
                    {
                        //结束轮询
                        LogHelper.WriteDebugLog(typeof(CaiKeDuoPayManager), "彩科多交易轮询查询，查询到结果，返回交易查询结果！");
                        // The only way this method returns true; the response that ended the loop
                        // stays in payQueryResult.
                        return IsPayment;
                    }
                }
                else if (payQueryResult != null && payQueryResult.resp_msg!=null)
                {
                    // Replaces rather than appends, so after several failed rounds only the latest
                    // resp_msg remains.
                    return_msg = "公共条码支付订单查询链接失败，返回码描述为：" + payQueryResult.resp_msg + "！";
                }

                //5s轮询查询
                Thread.Sleep(5000);
                // Example: if every round answers "Paying", queries run with count 0 through 14,
                // count reaches 15, and the loop exits returning false with timeOut true.
                count++;

                if (count == 15)
                {
                    //已经执行了15次查询，直接超时
                    timeOut = true;
                }
            }

            LogHelper.WriteDebugLog(typeof(CaiKeDuoPayManager), "彩科多交易结果轮询15次，没有查询到交易结果，返回交易结果为失败！");
            // IsPayment is always false here, since every branch that sets it true returns at
            // once.
            return IsPayment;

        }
   /// <summary>
   /// Single pay-status query with no polling, reported through
   /// delegateOnlinePaymentPayQueryResult. Unlike the polling method, only "Success" counts as paid
   /// here, so "Requested" is reported as a failure.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadCaiKeDuoPayQueryMethod(Object threadObject)
        {
            bool IsPayment = false;
            // Starts as the failure code and changes only on "Success", so every other path,
            // invalid input included, reports Fail.
            string result_code = OnlinePaymentConstValue.OnlinePayment_Fail;
            string return_msg = "";

            PayQueryInfo payQueryInfo = null;
            CKDPayQueryReturnInfo payQueryReturnInfo = null;

            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            // A null input or empty m_out_trade_no skips the query and reports a failure with an
            // empty message; the query takes its credentials from m_paymentInfo.
            if (payQueryInfo != null && string.IsNullOrEmpty(payQueryInfo.m_out_trade_no) == false)
            {
                payQueryReturnInfo = CaiKeDuoPaymentAPI.CaiKeDuoPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no,
                    payQueryInfo.m_paymentInfo.m_terminal_id,
                    payQueryInfo.m_paymentInfo.m_access_token,
                    payQueryInfo.m_out_trade_no);

                if (payQueryReturnInfo != null
                    && !string.IsNullOrEmpty(payQueryReturnInfo.resp_code)
                    && payQueryReturnInfo.resp_code == "00")
                {
                    //存在，支付状态值(Success--支付成功; Failure--支付失败; Paying--正在支付中，需要继续查询)
                    string status = payQueryReturnInfo.status;
                    //解析返回码描述
                    if (!string.IsNullOrEmpty(payQueryReturnInfo.error_msg))
                    {
                        return_msg = payQueryReturnInfo.error_msg;
                    }

                    if (status == "Success")
                    {
                        //支付成功
                        IsPayment = true;
                        result_code = OnlinePaymentConstValue.OnlinePayment_Success;

                    }

                }
                else if (payQueryReturnInfo != null && payQueryReturnInfo.resp_code != null)
                {
                    // Reached only when resp_code is non-null but not "00"; a non-null response
                    // with a null resp_code leaves return_msg empty.
                    return_msg = "公共条码支付订单查询链接失败，返回码描述为：" + payQueryReturnInfo.resp_msg + "！";
                }
            }

            //支付结果
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult barCodePayResult = new BarCodePayResult();

                barCodePayResult.is_pay_success = IsPayment;
                barCodePayResult.result_code = result_code;
                barCodePayResult.return_msg = return_msg;
                
                if (payQueryReturnInfo != null)
                {
                    // Parsed even when resp_code was not "00", since only a null response is
                    // skipped.
                    ParseCaiKeDuoPaymentResultInfo(payQueryReturnInfo, ref barCodePayResult);
                }

                if (payQueryInfo!=null && payQueryInfo.m_paymentInfo!=null)
                {
                    // Overwrites the third_order_id value the parse wrote, so the reported number
                    // is the original payment's terminal trace.
                    barCodePayResult.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResult);
            }

        }

        /// <summary>
        /// 执行彩科多退款流程
        /// </summary>
        /// <param name="threadObject"></param>
       [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadCaiKeDuoPayRefundMethod(Object threadObject)
        {
            // Ends true for "Requested" or "Success" on the refund response, or when polling
            // returns true; every other path reports failure.
            bool IsPayment = false;
            string result_code = OnlinePaymentConstValue.OnlinePayment_Fail;
            string return_msg = "";

            PayRefundInfo payRefundInfo = null;
            CKDPayRefundReturnInfo payRefundReturnInfo = null ;

            // Filled only by polling; when polling ran, this response is parsed instead of the
            // refund response.
            CKDPayRefundQueryReturnInfo payQueryReturnInfo = null;
            bool IsTimeout = false;
            bool IsPaymentQuery=false;

            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // Refund request keyed by the original payment's terminal trace, together with
                // m_refund_fee and m_out_trade_no.
                payRefundReturnInfo = CaiKeDuoPaymentAPI.CaiKeDuoPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no,
                    payRefundInfo.m_paymentInfo.m_terminal_id,
                    payRefundInfo.m_paymentInfo.m_access_token,
                    payRefundInfo.m_paymentInfo.m_terminal_trace,
                    payRefundInfo.m_refund_fee,
                    payRefundInfo.m_out_trade_no);

                if (payRefundReturnInfo != null
                    && !string.IsNullOrEmpty(payRefundReturnInfo.resp_code)
                    && payRefundReturnInfo.resp_code == "00")
                {
                    //退款状态(Accepted--已受理;Requested--已请求;Success--退款成功;Failure--退款失败;Refused--已拒绝)
                    string status = payRefundReturnInfo.status;

                    // Statuses not listed leave IsPayment false and so fall into the failure
                    // branch below.
                    switch (status)
                    {
                        // Accepted means the refund was only received, so polling runs with
                        // merchant_refund_id passed as out_trade_no. Its return replaces
                        // IsPayment, and it fills payQueryReturnInfo, return_msg and IsTimeout.
                        case "Accepted":
                            IsPaymentQuery = true;
                            string refundTraceNO = payRefundReturnInfo.merchant_refund_id;
                            IsPayment = PollingQueryCaiKeDuoBankPaymentRefundResult(payRefundInfo, refundTraceNO, out payQueryReturnInfo, out return_msg, out IsTimeout);
                            break;
                        case "Requested":
                        case "Success":
                            IsPayment = true;
                            break;
                        case "Refused":
                            IsPayment = false;
                            break;
                    }

                    // Both outcomes overwrite return_msg, so any polling message is replaced. For
                    // example, Accepted followed by 15 unresolved rounds gives IsTimeout true,
                    // Fail, and a message built from the refund response's resp_msg.
                    if (IsPayment == true)
                    {
                        result_code = OnlinePaymentConstValue.OnlinePayment_Success;
                        return_msg = "彩科多退款成功！";
                        IsPayment = true;
                    }
                    else
                    {
                        result_code = OnlinePaymentConstValue.OnlinePayment_Fail;
                        IsPayment = false;
                        return_msg = "彩科多退款链接失败，返回码描述为：" + payRefundReturnInfo.resp_msg + "！";
                    }

                    
                    
                }
                else if (payRefundReturnInfo != null && payRefundReturnInfo.resp_code != null)
                {
                    // As in the pay flow, this composed text is what
                    // OnlinePaymentManager.IsPaymentQuery judges.
                    return_msg = "彩科多退款链接失败，返回码描述为：" + payRefundReturnInfo.resp_msg + "！";


                    //如果返回的提示信息为处理中，轮询查询退款结果
                    bool bIsPayment = OnlinePaymentManager.IsPaymentQuery(return_msg);
                    if (bIsPayment == true)
                    {
                        IsPaymentQuery = true;

                        //查询退款结果
                        string idRefund = payRefundInfo.m_paymentInfo.m_terminal_trace;
                        // Here the terminal trace is passed as out_trade_no. On true the fixed
                        // success text is set; on false return_msg keeps the polling method's
                        // message, which replaced the composed text, and result_code stays Fail.
                        if (PollingQueryCaiKeDuoBankPaymentRefundResult(payRefundInfo, idRefund, out payQueryReturnInfo, out return_msg, out IsTimeout) == true)
                        {
                            return_msg = "彩科多退款成功！";
                            result_code = OnlinePaymentConstValue.OnlinePayment_Success;
                            IsPayment = true;
                        }
                    }
                }
            }

            

            // Reported only when delegateOnlinePaymentPayRefundResult is set; the refund request
            // and any polling still run otherwise.
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult!=null)
            {
                BarCodePayResult barCodePayResult = new BarCodePayResult();
                barCodePayResult.pay_platform_type= ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo;
                barCodePayResult.is_pay_success = IsPayment;
                barCodePayResult.return_msg = return_msg;
                barCodePayResult.result_code = result_code;
                if (IsTimeout)
                {
                    barCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                //解析返回的订单退款数据
                if (IsPaymentQuery == false)
                {
                    // IsPaymentQuery false means no polling ran, so the refund response fills
                    // channel_order_no. After polling, the refund-query response fills
                    // channel_trade_no and merchant_no instead.
                    if (payRefundReturnInfo != null)
                    {
                        ParseCaiKeDuoPaymentResultInfo(payRefundReturnInfo, ref barCodePayResult);
                    }
                }
                else
                {
                    if (payQueryReturnInfo != null)
                    {
                        ParseCaiKeDuoPaymentResultInfo(payQueryReturnInfo, ref barCodePayResult);
                    }
                }
                if (payRefundInfo != null && payRefundInfo.m_paymentInfo != null)
                {
                    // Overwrites the third_order_id value set by either parse, so the reported
                    // number is the original payment's terminal trace.
                    barCodePayResult.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResult);
            }
        }

        /// <summary>
        /// Polls the refund query up to 15 times, 5 s apart. The query is built from
        /// payRefundInfo's own fields. Only "Requested" or "Success" returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryCaiKeDuoBankPaymentRefundResult(PayRefundInfo payRefundInfo,
            string out_trade_no, out CKDPayRefundQueryReturnInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            LogHelper.WriteDebugLog(typeof(CaiKeDuoPayManager), "开始进入彩科多退款交易轮询查询，一个5s查询一次，总共轮询15次！");
            payQueryResult = null;
            return_msg = "";
            bool IsPoll = true;
            bool IsPayment = false;
            int count = 0;
            // Same timeout rule as the payment polling: cleared by any final or unlisted status on
            // a "00" response, and forced true after the 15th round.
            timeOut = true;
            while (count < 15)
            {
                payQueryResult = CaiKeDuoPaymentAPI.CaiKeDuoPayRefundQuery(payRefundInfo.m_paymentInfo.m_merchant_no,
                    payRefundInfo.m_paymentInfo.m_terminal_id,
                    payRefundInfo.m_paymentInfo.m_access_token,
                    payRefundInfo.m_paymentInfo.m_terminal_trace,
                    payRefundInfo.m_refund_fee,
                    payRefundInfo.m_out_trade_no);


                if (payQueryResult != null
                    && !string.IsNullOrEmpty(payQueryResult.resp_code)
                    && payQueryResult.resp_code == "00")
                {
                    //退款状态(Accepted--已受理;Requested--已请求;Success--退款成功;Failure--退款失败;Refused--已拒绝)
                    string status = payQueryResult.status;

                    //解析返回码描述
                    if (!string.IsNullOrEmpty(payQueryResult.error_msg))
                    {
                        return_msg = payQueryResult.error_msg;
                    }

                    // "Failure" is not listed, so it goes to the default branch.
                    // That branch keeps polling until the 15th round.
                    switch (status)
                    {
                        case "Requested":
                        case "Success":
                            IsPayment = true;
                            timeOut = false;
                            IsPoll = false;
                            break;
                        case "Accepted":
                            IsPoll = true;
                            break;
                        case "Refused":
                            IsPayment = false;

                            timeOut = false;
                            IsPoll = false;
                            break;
                        default:
                            IsPayment = false;

                            timeOut = false;
                            IsPoll = true;
                            break;
                    }

                    // Returns true only for Requested or Success; Refused returns false without
                    // waiting for further rounds.
                    if (IsPoll == false)
                    {
                        //结束轮询
                        LogHelper.WriteDebugLog(typeof(CaiKeDuoPayManager),"彩科多退款交易轮询查询，查询到结果，返回交易查询结果！");
                        return IsPayment;
                    }
                }
                else if (payQueryResult != null&& !string.IsNullOrEmpty( payQueryResult.resp_msg))
                {
                    // Appends instead of replacing, so messages pile up. After three failed rounds
                    // with resp_msg "E", return_msg holds any earlier error_msg followed by the
                    // connection-failure text three times, each ending in E.
                    return_msg = return_msg + "彩科多退款订单查询链接失败，返回码描述为：" + payQueryResult.resp_msg + "！";
                }

                //5s轮询查询
                Thread.Sleep(5000);
                count++;

                if (count == 15)
                {
                    //已经执行了15次查询，直接超时
                    timeOut = true;
                }
            }
            LogHelper.WriteDebugLog(typeof(CaiKeDuoPayManager), "彩科多退款交易结果轮询15次，没有查询到交易结果，返回交易结果为失败！");
            // Always false after the loop, as in the payment polling, with timeOut true.
            return IsPayment;

        }


        /// <summary>
        /// 执行主扫收款流程
        /// </summary>
        /// <param name="threadObject"></param>
       [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadCaiKeDuoUserScanQRCodeToPayMethod(Object threadObject)
        {
            // IsTimeout and payQueryReturnInfo change only when the QR request succeeds and
            // polling runs.
            bool IsPayment = false;
            string return_msg = "";
            bool IsTimeout = false;

            PaymentInfo barCodePayInfo = null;
            CKDUserScanQRCodeToPayReturnInfo userScanQRcodeToPayreturnInfo = null;
            CKDPayQueryReturnInfo payQueryReturnInfo = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                //调用彩科多主扫交易接口
                userScanQRcodeToPayreturnInfo = CaiKeDuoPaymentAPI.CaiKeDuoUserScanQRCodeToPay(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id,
                    barCodePayInfo.m_access_token,
                    barCodePayInfo.m_terminal_trace,
                    barCodePayInfo.m_total_fee
                );

                // Two results go out per call: the QR outcome through
                // delegateOnlinePaymentUserScanQRCodePayResult, then the payment outcome through
                // delegateOnlinePaymentBarCodePayResult.
                if (userScanQRcodeToPayreturnInfo != null
                    && !string.IsNullOrEmpty(userScanQRcodeToPayreturnInfo.resp_code)
                    && userScanQRcodeToPayreturnInfo.resp_code == "00")
                {
                    //业务返回状态(00--成功;30--失败;20--处理中)
                    if (userScanQRcodeToPayreturnInfo.result_code == "00")
                    {

                        // Sent before polling, so the caller gets jspay_url while this thread
                        // blocks in the poll of up to 15 rounds.
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userScanQRCodePayResult=new UserScanQRCodePayResult();
                            userScanQRCodePayResult.is_scan_qrcode_success = true;
                            userScanQRCodePayResult.return_qrcode = userScanQRcodeToPayreturnInfo.jspay_url;
                            userScanQRCodePayResult.return_msg = "彩科多主扫交易，上送消费请求成功！";
                            userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                        }
                    

                        //查询本次交易的支付状态
                        string out_trade_no = userScanQRcodeToPayreturnInfo.third_order_id;
                        // Polls with third_order_id from the QR response, not the terminal trace
                        // sent in the request; afterwards return_msg holds the polling message.
                        IsPayment = PollingQueryCaiKeDuoPaymentResult(barCodePayInfo, out_trade_no, out payQueryReturnInfo, out return_msg, out IsTimeout);

                    }
                    else
                    {
                        // When result_code is not "00" no polling happens, so the payment report
                        // below says Fail with an empty return_msg and no timeout code.
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                            userScanQRCodePayResult.is_scan_qrcode_success = false;
                            userScanQRCodePayResult.return_qrcode = "";
                            userScanQRCodePayResult.return_msg = "彩科多主扫交易，上送消费请求失败，上送消费请求失败，返回码不为成功开始轮训查询！";
                            userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                        }
                    }
                    
                }
                else
                {
                    if (userScanQRcodeToPayreturnInfo != null)
                    {
                        // A null response leaves return_msg empty, and both the QR report and the
                        // payment report then carry that empty message.
                        return_msg = "彩科多主扫交易链接失败，返回码描述为：" + userScanQRcodeToPayreturnInfo.resp_msg + "！";
                    }

                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success = false;
                        userScanQRCodePayResult.return_qrcode = "";
                        userScanQRCodePayResult.return_msg = return_msg;
                        userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                }
            }

            //支付结果
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // Sent whenever this delegate is set, even after a failed QR request, so a caller
                // listening on both delegates gets a QR report and a payment report for a valid
                // input.
                BarCodePayResult barCodePayResult = new BarCodePayResult();

                barCodePayResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo;
                barCodePayResult.is_pay_success = IsPayment;
                barCodePayResult.return_msg = return_msg;


                if (IsTimeout == true)
                {
                    barCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (IsPayment == true)
                {
                    barCodePayResult.result_code = OnlinePaymentConstValue.OnlinePayment_Success;
                }
                else
                {
                    barCodePayResult.result_code = OnlinePaymentConstValue.OnlinePayment_Fail;
                }

                // Only the query response is parsed; fields of the QR response never reach this
                // result.
                if (payQueryReturnInfo != null)
                {
                    ParseCaiKeDuoPaymentResultInfo(payQueryReturnInfo, ref barCodePayResult);
                }


                if (barCodePayInfo != null)
                {
                    // Overwrites the third_order_id value the parse wrote, so the reported number
                    // is the request's terminal trace rather than the identifier used for polling.
                    barCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResult);
            }
        }
    }
}
