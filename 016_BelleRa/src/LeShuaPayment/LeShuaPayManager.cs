/*
 * Runs LeShua payment, status-query, QR-code and refund requests on worker threads and reports
 * each outcome through static result delegates inherited from OnlinePaymentManager. Each thread
 * entry unpacks its request object and calls one LeShuaPaymentAPI method. When the reply says the
 * trade or refund is still pending, it hands off to a polling helper that re-queries every 5
 * seconds for up to 15 attempts. The final reply, either the first response or the last polled
 * one, is copied into a BarCodePayResult by one of the Parse helpers, and the order's terminal
 * trace is stamped on it as the order number. Apart from those delegates, each thread works only
 * on its own locals.
 */
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.LeShua;
using System.Threading;
using System.Runtime.CompilerServices;

namespace BelleRa.LeShuaPayment
{
	/// <summary>
	/// 乐刷在线支付管理类
	/// </summary>
	internal class LeShuaPayManager : OnlinePaymentManager
	{
		/// <summary>
		/// 当前条码支付线程
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ThreadLeShuaBarCodePayMethod(object threadObject) {
			// These flags carry the outcome to the subscriber block. pay_query picks which Parse
			// helper fills the result, and timeOut is only ever set by the polling helper.
			bool payResult = false;
			bool pay_query = false;
			string return_msg = OnlinePaymentManager.m_emptyString;
			bool timeOut = false;

			PaymentInfo paymentInfo = null;
			LSBarCodePayReturnInfo barCodePayReturnInfo = null;
			LSQueryPaymentResult payQueryResult = null;
			// The exact-type test rejects null and any subclass of PaymentInfo. In that case no
			// API call is made, and subscribers still get a failure result with an empty message.
			if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo)) {
				paymentInfo = (BelleRa.Model.PaymentInfo)threadObject;
			}

			if (paymentInfo != null) {
				barCodePayReturnInfo = LeShuaPaymentAPI.LeShuaBarCodePay(paymentInfo.m_merchant_no, paymentInfo.m_terminal_id, paymentInfo.m_access_token,
					paymentInfo.m_terminal_trace, paymentInfo.m_auth_no, paymentInfo.m_total_fee, paymentInfo.m_subject);
				// Only a reply whose resp_code equals the API success string is read for status; a
				// null reply leaves every flag false.
				if (barCodePayReturnInfo != null && barCodePayReturnInfo.resp_code == LeShuaPaymentAPI.m_succeed_string) {
					string status = barCodePayReturnInfo.status;
					return_msg = barCodePayReturnInfo.error_msg;
					switch (status) {
						// 交易成功
						case LeShuaPaymentAPI.tradesucceed:
							pay_query = false;
							payResult = true;
							break;
						// 交易失败
						case LeShuaPaymentAPI.tradefailed:
						case LeShuaPaymentAPI.tradeclosed:
							pay_query = false;
							payResult = false;
							break;
						// 交易中
						case LeShuaPaymentAPI.m_succeed_string:
							pay_query = true;
							payResult = PollingQueryPaymentResult(paymentInfo, barCodePayReturnInfo.leshua_order_id, out payQueryResult, out return_msg, out timeOut);
							break;
						// Any unlisted status is a final failure without polling, and the first
						// reply is parsed as it is.
						default:
							pay_query = false;
							payResult = false;
							break;
					}
				} else if (barCodePayReturnInfo != null && !string.IsNullOrEmpty(barCodePayReturnInfo.resp_msg)) {
					return_msg = "(httpCode:" + barCodePayReturnInfo.resp_msg + ")";
					// 交易需要轮询查询
					if (IsPaymentQuery(return_msg)) {
						pay_query = true;
						// Polling replaces return_msg, so the wrapped httpCode text is not
						// reported once polling runs.
						payResult = PollingQueryPaymentResult(paymentInfo, barCodePayReturnInfo.leshua_order_id, out payQueryResult, out return_msg, out timeOut);
					}
				}
			}

			// 如果有订阅者
			if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null) {
				// Without a subscriber the outcome is dropped, although the API call has already
				// been made.
				BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
				barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua;
				barCodePayResultInfo.is_pay_success = payResult;
				barCodePayResultInfo.return_msg = return_msg;
				// timeOut is true only when polling used all 15 attempts without reaching a final
				// status.
				if (timeOut)
					barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;

				if (payResult) {
					barCodePayResultInfo.result_code = LeShuaPaymentAPI.m_succeed_string;
				} else {
					barCodePayResultInfo.result_code = LeShuaPaymentAPI.m_failure_string;
				}
				// Non-polled outcomes are parsed from the first reply. Polled ones are parsed from
				// the last query reply, which after a timeout can still hold a pending status.
				if (!pay_query) {
					if (barCodePayReturnInfo != null) {
						// paymentInfo is non-null here because barCodePayReturnInfo is only
						// assigned after the paymentInfo check.
						ParsePaymentResultInfo(barCodePayReturnInfo, ref barCodePayResultInfo, paymentInfo.m_terminal_trace);
					}
				} else if (payQueryResult != null) {
					ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, paymentInfo.m_terminal_trace);
				}
				if (paymentInfo != null) {
					barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
				}
				OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
			}
		}

		/// <summary>
		/// 解析条码支付结果
		/// </summary>
		private static void ParsePaymentResultInfo(LSBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number) {
			// A null reply leaves the result fields as the caller set them.
			if (queryPaymentResult == null) {
				return;
			}

			// Unknown pay_way codes leave pay_type at whatever the BarCodePayResult already holds.
			switch (queryPaymentResult.pay_way) {
				case "01":			// 支付宝
					barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
					break;
				case "02":			// 微信
					barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
					break;
				case "18":			// 数字货币
					barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
					break;
				case "20":			// 云闪付
					barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
					break;
				default:
					break;
			}
			// channel_trade_no gets the local terminal trace, while pay_platform_no gets LeShua's
			// own order id. The amount here comes from settlement_amount.
			barCodePayResultInfo.channel_order_no = queryPaymentResult.out_transaction_id;
			barCodePayResultInfo.channel_trade_no = zenraren_order_number;
			barCodePayResultInfo.pay_platform_no = queryPaymentResult.leshua_order_id;
			barCodePayResultInfo.total_fee = queryPaymentResult.settlement_amount;
			barCodePayResultInfo.terminal_time = queryPaymentResult.pay_time;
		}

		/// <summary>
		/// 解析条码支付查询结果
		/// </summary>
		private static void ParseQueryPaymentResultInfo(LSQueryPaymentResult queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number) {
			if (queryPaymentResult == null) {
				return;
			}

			switch (queryPaymentResult.pay_way) {
				case "01":          // 支付宝
					barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
					break;
				case "02":          // 微信
					barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
					break;
				case "18":
					barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
					break;
				case "20":          // 云闪付
					barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
					break;
				default:
					break;
			}
			barCodePayResultInfo.channel_order_no = queryPaymentResult.out_transaction_id;
			barCodePayResultInfo.channel_trade_no = zenraren_order_number;
			barCodePayResultInfo.pay_platform_no = queryPaymentResult.leshua_order_id;
			// Takes the query reply's amount field rather than the settlement_amount used by
			// ParsePaymentResultInfo.
			barCodePayResultInfo.total_fee = queryPaymentResult.amount;
			barCodePayResultInfo.terminal_time = queryPaymentResult.pay_time;
		}

		/// <summary>
		/// 轮询查询当前支付结果
		/// </summary>
		/// <returns><c>true</c>, if query payment result was polling, <c>false</c> otherwise.</returns>
		/// <param name="barCodePayInfo">Bar code pay info.</param>
		/// <param name="payQueryResult">Pay query result.</param>
		/// <param name="return_msg">Return message.</param>
		/// <param name="timeOut">If set to <c>true</c> time out.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, string leshua_order_id, out LSQueryPaymentResult payQueryResult, out string return_msg, out bool timeOut) {
			// The out values are set before the loop, so callers get null and an empty message
			// even if every query fails.
			payQueryResult = null;
			return_msg = OnlinePaymentManager.m_emptyString;

			bool isRepeat = true;
			bool queryResult = false;
			// 每隔5秒中查询直到支付成功为止，最长轮训时间为75秒
			int resultCodeInt = 0;
			// timeOut starts true and is cleared only when a final success or failure status
			// arrives, so using up the loop reports a timeout.
			timeOut = true;
			do {
				// Each attempt queries by both the terminal trace and the LeShua order id. A null
				// or non-success reply just counts as one attempt.
				payQueryResult = LeShuaPaymentAPI.LeShuaPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace, leshua_order_id);
				if (payQueryResult != null && payQueryResult.resp_code == LeShuaPaymentAPI.m_succeed_string) {
					string status = payQueryResult.status;
					return_msg = payQueryResult.error_msg;
					switch (status) {
						// 交易成功
						case LeShuaPaymentAPI.tradesucceed:
							queryResult = true;
							timeOut = false;
							isRepeat = false;
							break;
						// 交易失败
						case LeShuaPaymentAPI.tradefailed:
						case LeShuaPaymentAPI.tradeclosed:
							queryResult = false;
							timeOut = false;
							isRepeat = false;
							break;
						// 交易中
						case LeShuaPaymentAPI.m_succeed_string:
							isRepeat = true;
							break;
						default:
							// One exact error_msg text keeps polling instead of ending as a
							// failure. Any other unlisted status ends polling with queryResult
							// false and no timeout.
							if (return_msg == "支付失败，您已支付成功，但系统未能及时取成功信息，请稍后查询支付状态是否成功") {
								isRepeat = true;
							} else {
								queryResult = false;
								timeOut = false;
								isRepeat = false;
							}
							break;
					}

					if (!isRepeat) {
						LogHelper.WriteDebugLog(typeof(LeShuaPayManager), "轮训轮训支付结果： ");
						return queryResult;
					}
				} else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.resp_msg)) {
					// A transport-level message replaces return_msg but does not stop polling.
					return_msg = "(httpCode:" + payQueryResult.resp_msg + ")";
				}
				// The sleep follows every non-final attempt, including the last. 15 attempts at 5
				// seconds give about 75 seconds of sleep before returning with timeOut still true.
				Thread.Sleep(5000);
				resultCodeInt++;
			} while (resultCodeInt < 15);
			// Reached only after 15 non-final attempts, so queryResult is still false here.
			return queryResult;
		}

		/// <summary>
		/// 支付查询线程
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ThreadLeShuaPayQueryMethod(object threadObject) {
			// This thread sends a single query with no polling. result_code starts as the failure
			// string, and only a final success status changes it.
			bool payResult = false;
			string result_code = LeShuaPaymentAPI.m_failure_string;
			string return_msg = OnlinePaymentManager.m_emptyString;

			PayQueryInfo payQueryInfo = null;
			LSQueryPaymentResult payQueryResult = null;
			// As in the other threads, a null or differently typed argument skips the query but
			// still notifies subscribers with a failure.
			if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayQueryInfo)) {
				payQueryInfo = (BelleRa.Model.PayQueryInfo)threadObject;
			}

			// An empty m_out_trade_no also skips the query. The request itself uses the nested
			// PaymentInfo's terminal trace with an empty LeShua order id.
			if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no)) {
				payQueryResult = LeShuaPaymentAPI.LeShuaPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_terminal_trace, "");
				if (payQueryResult != null && payQueryResult.resp_code == LeShuaPaymentAPI.m_succeed_string) {
					string status = payQueryResult.status;
					return_msg = payQueryResult.error_msg;
					// Statuses other than success, including in-progress, are reported as
					// unsuccessful, while error_msg is still passed through.
					if (status == LeShuaPaymentAPI.tradesucceed) {
						payResult = true;
						result_code = LeShuaPaymentAPI.m_succeed_string;
					}
				} else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.error_msg)) {
					// For a non-success reply, error_msg takes precedence over resp_msg in the
					// wrapped message.
					return_msg = "(httpCode:" + payQueryResult.error_msg + ")";
				} else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.resp_msg)) {
					return_msg = "(httpCode:" + payQueryResult.resp_msg + ")";
				}
			}

			// 如果有订阅者
			if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null) {
				BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
				barCodePayResultInfo.is_pay_success = payResult;
				barCodePayResultInfo.result_code = result_code;
				barCodePayResultInfo.return_msg = return_msg;
				if (payQueryResult != null) {
					// payQueryInfo is non-null whenever payQueryResult is, because the query only
					// runs after that check. Any reply is parsed, even a non-success one.
					ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, payQueryInfo.m_paymentInfo.m_terminal_trace);
				}
				if(payQueryInfo != null) {
					barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
				}
				OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
			}
		}

		/// <summary>
		/// 用户扫主扫的二维码支付线程
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ThreadLeShuaUserScanQRCodeToPayMethod(object threadObject) {
			// The QR flow sends two notifications. The QR-code delegate gets the jspay_url or the
			// failure message right away, and the bar-code result delegate later gets the final
			// payment outcome.
			bool payResult = false;
			string return_msg = OnlinePaymentManager.m_emptyString;
			bool timeOut = false;

			PaymentInfo paymentInfo = null;
			LSQueryPaymentResult payQueryResult = null;
			LSUserScanQRCodeReturnInfo userScanQRCodeReturnInfo = null;
			if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo)) {
				paymentInfo = (BelleRa.Model.PaymentInfo)threadObject;
			}

			if (paymentInfo != null) {
				userScanQRCodeReturnInfo = LeShuaPaymentAPI.LeShuaUserScanQRCodeToPay(paymentInfo.m_merchant_no, paymentInfo.m_terminal_id, paymentInfo.m_access_token,
					paymentInfo.m_terminal_trace, paymentInfo.m_total_fee);
				// Success here needs result_code, not resp_code, to equal the success string, plus
				// a non-empty jspay_url. The URL is sent before polling starts, so the subscriber
				// gets it up to about 75 seconds ahead of the final result.
				if (userScanQRCodeReturnInfo != null && userScanQRCodeReturnInfo.result_code == LeShuaPaymentAPI.m_succeed_string && !string.IsNullOrEmpty(userScanQRCodeReturnInfo.jspay_url)) {
					if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null) {
						UserScanQRCodePayResult scanQRCodePayResult = new UserScanQRCodePayResult();
						scanQRCodePayResult.is_scan_qrcode_success = true;
						scanQRCodePayResult.return_qrcode = userScanQRCodeReturnInfo.jspay_url;
						scanQRCodePayResult.return_msg = "成功！";
						scanQRCodePayResult.zenraren_order_number = paymentInfo.m_terminal_trace;
						OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(scanQRCodePayResult);
					}
					// Polling blocks this thread for up to 15 attempts spaced 5 seconds apart.
					payResult = PollingQueryPaymentResult(paymentInfo, userScanQRCodeReturnInfo.leshua_order_id, out payQueryResult, out return_msg, out timeOut);
				} else {
					// error_msg is preferred over resp_msg; with a null reply, return_msg stays
					// empty.
					if(userScanQRCodeReturnInfo != null) {
						if (!string.IsNullOrEmpty(userScanQRCodeReturnInfo.error_msg)) {
							return_msg = "(httpCode:" + userScanQRCodeReturnInfo.error_msg + ")";
						} else {
							return_msg = "(httpCode:" + userScanQRCodeReturnInfo.resp_msg + ")";
						}
					}

					if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null) {
						UserScanQRCodePayResult scanQRCodePayResult = new UserScanQRCodePayResult();
						scanQRCodePayResult.is_scan_qrcode_success = false;
						scanQRCodePayResult.return_qrcode = string.Empty;
						scanQRCodePayResult.return_msg = return_msg;
						scanQRCodePayResult.zenraren_order_number = paymentInfo.m_terminal_trace;
						OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(scanQRCodePayResult);
					}
				}
			}

			// 如果有订阅者
			if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null) {
				BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
				barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua;
				barCodePayResultInfo.is_pay_success = payResult;
				barCodePayResultInfo.return_msg = return_msg;
				if (timeOut)
					barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;

				if (payResult) {
					barCodePayResultInfo.result_code = LeShuaPaymentAPI.m_succeed_string;
				} else {
					barCodePayResultInfo.result_code = LeShuaPaymentAPI.m_failure_string;
					// 撤销当前订单的支付
					if (userScanQRCodeReturnInfo != null) {
						// Reached for any failure once a QR reply exists, including a polling
						// timeout or a rejected QR request. The return value of the cancel call is
						// not used, and the failure result is still sent.
						LeShuaPaymentAPI.LeShuaPayCancel(paymentInfo.m_merchant_no, paymentInfo.m_terminal_id, paymentInfo.m_terminal_trace, userScanQRCodeReturnInfo.leshua_order_id);
					}
				}
				// payQueryResult is set only when polling ran, so a failed QR request leaves the
				// result without the platform fields.
				if (payQueryResult != null) {
					ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, paymentInfo.m_terminal_trace);
				}
				if (paymentInfo != null) {
					barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
				}
				OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
			}
		}

		/// <summary>
		/// 支付退款
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ThreadLeShuaPayRefundMethod(object threadObject) {
			bool payResult = false;
			string result_code = LeShuaPaymentAPI.m_failure_string;
			string return_msg = OnlinePaymentManager.m_emptyString;

			PayRefundInfo payRefundInfo = null;
			if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayRefundInfo)) {
				payRefundInfo = (BelleRa.Model.PayRefundInfo)threadObject;
			}

			LSPayRefundReturnInfo payRefundQueryResult = null;
			LSPayRefundQueryInfo payRefundQueryInfo = null;
			// refundResult receives the timeOut out parameter of PollingRefundQueryPaymentResult,
			// so true means the refund poll ran out of attempts. It later sets the timeout error
			// code.
			bool refundResult = false;
			bool isQueryRefund = false;
			if (payRefundInfo != null) {
				// The refund request carries the original payment's merchant, terminal, token and
				// trace, plus the trade number, refund amount and refund request number.
				payRefundQueryResult = LeShuaPaymentAPI.LeShuaPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_access_token,
					payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_fee, payRefundInfo.m_refund_request_no);
				if (payRefundQueryResult != null && payRefundQueryResult.resp_code == LeShuaPaymentAPI.m_succeed_string) {
					string status = payRefundQueryResult.status;
					return_msg = payRefundQueryResult.error_msg;
					bool refundResult_ = false;
					switch (status) {
						// 退款成功
						case LeShuaPaymentAPI.refundsucceed:
							refundResult_ = true;
							isQueryRefund = false;
							break;
						// 退款中
						case LeShuaPaymentAPI.refundprogress:
							// An in-progress refund is polled, and the poll's final message
							// replaces the refund reply's error_msg.
							isQueryRefund = true;
							refundResult_ = PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryInfo, out return_msg, out refundResult);
							break;
						// Any other status is a failure without polling.
						default:
							refundResult_ = false;
							isQueryRefund = false;
							break;
					}
					// Success always overwrites return_msg with a fixed success text, replacing
					// any platform message.
					if (refundResult_) {
						result_code = LeShuaPaymentAPI.m_succeed_string;
						return_msg = "退款成功！";
						payResult = true;
					} else {
						result_code = LeShuaPaymentAPI.m_failure_string;
						payResult = false;
					}
				} else if (payRefundQueryResult != null && !string.IsNullOrEmpty(payRefundQueryResult.resp_msg)) {
					// As in the pay thread, the wrapped resp_msg can still trigger polling through
					// IsPaymentQuery. If polling fails, the poll's last message is reported with
					// the failure code.
					return_msg = "(httpCode:" + payRefundQueryResult.resp_msg + ")";
					if (IsPaymentQuery(return_msg)) {
						isQueryRefund = true;
						if (PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryInfo, out return_msg, out refundResult)) {
							result_code = LeShuaPaymentAPI.m_succeed_string;
							return_msg = "退款成功！";
							payResult = true;
						}
					}
				}
			}

			if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null) {
				BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
				barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua;
				barCodePayResultInfo.is_pay_success = payResult;
				barCodePayResultInfo.return_msg = return_msg;
				barCodePayResultInfo.result_code = result_code;
				if (refundResult)
					barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
				// isQueryRefund picks which reply feeds the result. pay_type is taken from the
				// request rather than from either reply.
				if (!isQueryRefund) {
					if (payRefundQueryResult != null) {
						// payRefundInfo is non-null here because the refund reply only exists
						// after that check.
						ParsePaymentRefundResultInfo(payRefundQueryResult, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
						barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
					}
				} else {
					if (payRefundQueryInfo != null) {
						ParsePaymentRefundResultQueryInfo(payRefundQueryInfo, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
						barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
					}
				}
				if (payRefundInfo != null) {
					barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
				}
				OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
			}
		}

		/// <summary>
		/// 解析退款结果
		/// </summary>
		private static void ParsePaymentRefundResultInfo(LSPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number) {
			if (queryPaymentResult == null) {
				return;
			}

			// For refunds, channel_order_no holds LeShua's payment order id and pay_platform_no
			// holds the LeShua refund id. No terminal_time is set from the direct reply, while the
			// query variant uses refund_time.
			barCodePayResultInfo.channel_order_no = queryPaymentResult.leshua_order_id;
			barCodePayResultInfo.channel_trade_no = zenraren_order_number;
			barCodePayResultInfo.pay_platform_no = queryPaymentResult.leshua_refund_id;
			barCodePayResultInfo.total_fee = queryPaymentResult.refund_amount;
		}

		/// <summary>
		/// 解析退款查询结果
		/// </summary>
		private static void ParsePaymentRefundResultQueryInfo(LSPayRefundQueryInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number) {
			if (queryPaymentResult == null) {
				return;
			}

			barCodePayResultInfo.channel_order_no = queryPaymentResult.leshua_order_id;
			barCodePayResultInfo.channel_trade_no = zenraren_order_number;
			barCodePayResultInfo.pay_platform_no = queryPaymentResult.leshua_refund_id;
			barCodePayResultInfo.total_fee = queryPaymentResult.refund_amount;
			barCodePayResultInfo.terminal_time = queryPaymentResult.refund_time;
		}

		/// <summary>
		/// 轮询查询当前支付退款结果
		/// </summary>
		/// <returns><c>true</c>, if query payment result was polling, <c>false</c> otherwise.</returns>
		/// <param name="barCodePayInfo">Bar code pay info.</param>
		/// <param name="payQueryResult">Pay query result.</param>
		/// <param name="return_msg">Return message.</param>
		/// <param name="timeOut">If set to <c>true</c> time out.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out LSPayRefundQueryInfo payQueryResult, out string return_msg, out bool timeOut) {
			// Same loop shape as PollingQueryPaymentResult: 15 queries, 5-second sleeps, and
			// timeOut cleared only by a final status.
			payQueryResult = null;
			return_msg = OnlinePaymentManager.m_emptyString;

			bool isRepeat = true;
			bool queryResult = false;
			// 每隔5秒中查询直到支付成功为止，最长轮训时间为75秒
			int resultCodeInt = 0;
			timeOut = true;
			do {
				// Each refund query uses m_out_trade_no and the terminal trace, with no LeShua
				// order id.
				payQueryResult = LeShuaPaymentAPI.LeShuaPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_paymentInfo.m_terminal_id, barCodePayInfo.m_out_trade_no, barCodePayInfo.m_paymentInfo.m_terminal_trace);
				if (payQueryResult != null && payQueryResult.resp_code == LeShuaPaymentAPI.m_succeed_string) {
					string status = payQueryResult.status;
					return_msg = payQueryResult.error_msg;
					switch (status) {
						// 退款成功
						case LeShuaPaymentAPI.refundsucceed:
							queryResult = true;
							timeOut = false;
							isRepeat = false;
							break;
						// 退款失败
						case LeShuaPaymentAPI.refundfail:
							queryResult = false;
							timeOut = false;
							isRepeat = false;
							break;
						// 退款中
						case LeShuaPaymentAPI.refundprogress:
							isRepeat = true;
							break;
						// Unlike the payment poll, every unknown status keeps polling, so only
						// refundsucceed or refundfail ends the loop early.
						default:
							isRepeat = true;
							break;
					}

					if (!isRepeat) {
						LogHelper.WriteDebugLog(typeof(LeShuaPayManager), "轮训轮训支付结果： ");
						return queryResult;
					}
				} else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.resp_msg)) {
					return_msg = "(httpCode:" + payQueryResult.resp_msg + ")";
				}
				Thread.Sleep(5000);
				resultCodeInt++;
			} while (resultCodeInt < 15);
			// After 15 non-final attempts this returns false with timeOut left true.
			return queryResult;
		}

	}
}
