/*
 * Sends an order-status update built from a queued update record to a remote HTTP endpoint.
 * updateOrderInfo checks the record and upload permission, fills an HttpRequestParam, and deletes
 * records that have no order number. Otherwise it builds the JSON body and posts it synchronously
 * through updateOrderInfoThreadMethod. That method parses the reply as a dictionary and passes a
 * success flag to BossManager.fixedUploadBossDataResponse.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using JalvaRex.API.Common;

namespace JalvaRex.API.UpdateOrder
{
	public class APIUpdateOrder
	{
		/// <summary>
		/// Returns without sending or deleting anything when the record is null or uploads are not
		/// allowed.
		/// </summary>
		public static void updateOrderInfo(boss_data_update_records jlModel)
		{
			if (jlModel == null)
			{
				return;
			}
			if (!BossManager.Instance.isAllowUpload())
			{
				return;
			}
			LogHelper.WriteDebugLog(GetLogType(33554468), GetString(4504));
			HttpRequestParam httpRequestParam = new HttpRequestParam();
			httpRequestParam.uploadDataType = jlModel.i_type.Value;
			httpRequestParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
			httpRequestParam.jlModel = jlModel;
			// A record with no order number cannot be sent, so it is deleted rather than posted.
			if (string.IsNullOrEmpty(jlModel.v_dd_no))
			{
				GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(jlModel.pk);
				return;
			}
			httpRequestParam.jsonParam = getUpdateOrderInfoJson(jlModel.v_dd_no, httpRequestParam);
			// This is a direct call, so the HTTP post runs on the caller's thread.
			updateOrderInfoThreadMethod(httpRequestParam);
			LogHelper.WriteDebugLog(GetLogType(33554468), GetString(4550));
		}

		public static void updateOrderInfoThreadMethod(object obj)
		{
			LogHelper.WriteDebugLog(GetLogType(33554468), GetString(4592));
			// Any object that is not an HttpRequestParam throws InvalidCastException here, so only
			// a null argument reaches the check below.
			HttpRequestParam httpRequestParam = (HttpRequestParam)obj;
			if (httpRequestParam == null)
			{
				LogHelper.WriteDebugLog(GetLogType(33554468), GetString(4662));
				return;
			}
			string jsonParam = httpRequestParam.jsonParam;
			// An empty body means there is nothing to send, so the record is deleted instead of
			// posted.
			if (string.IsNullOrEmpty(jsonParam))
			{
				LogHelper.WriteDebugLog(GetLogType(33554437), GetString(4754));
				GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(httpRequestParam.jlModel.pk);
				return;
			}
			string text = HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + GetString(4854), jsonParam, true, null);
			bool isSuccess = false;
			// An empty reply or a missing success code leaves isSuccess false, and both outcomes
			// still reach fixedUploadBossDataResponse.
			if (!string.IsNullOrEmpty(text))
			{
				Dictionary<string, object> dictionary = JsonHelper.FromJson<Dictionary<string, object>>(text);
				if (dictionary != null && dictionary.Count > 0 && BossManager.isHttpResponseSuccess(BossManager.getDicValue(dictionary, GetString(1166))))
				{
					isSuccess = true;
				}
			}
			BossManager.fixedUploadBossDataResponse(httpRequestParam, isSuccess);
			LogHelper.WriteDebugLog(GetLogType(33554437), GetString(4888));
		}

		private static string getUpdateOrderInfoJson(string ddNo, HttpRequestParam httpRequestParam)
		{
			if (string.IsNullOrEmpty(ddNo))
			{
				return null;
			}
			boss_data_update_records jlModel = httpRequestParam.jlModel;
			UpdateOrderInfoParam updateOrderInfoParam = new UpdateOrderInfoParam();
			updateOrderInfoParam.sessionId = BossManager.Instance.getSessionId();
			// The operation type is sent as text, so op type 1 becomes "1".
			updateOrderInfoParam.status = jlModel.i_op_type.ToString();
			updateOrderInfoParam.ddNo = jlModel.v_dd_no;
			updateOrderInfoParam.baseType = jlModel.i_zffs_type.ToString();
			// Op type 1 sends only the member number in czzlNo and skips the bill and room
			// lookups.
			if (jlModel.i_op_type == 1)
			{
				updateOrderInfoParam.czzlNo = jlModel.v_hy_no;
			}
			else
			{
				bill_order_data billOrderData = BillsManager.Instance.GetBillOrderDataModel(ddNo);
				if (billOrderData != null)
				{
					base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(billOrderData.i_room_pk.Value);
					// The totals start at zero and are added only when the room is found. With no
					// room they go out as zero, while open time and head count are still set.
					decimal ddMoney = default(decimal);
					decimal spMoney = default(decimal);
					decimal roomMoney = default(decimal);
					string roomNo = "";
					if (roomInfo != null)
					{
						ddMoney += billOrderData.f_money.Value;
						spMoney += billOrderData.f_items_money.Value;
						roomMoney += billOrderData.f_room_money.Value;
						roomNo = roomInfo.v_no;
					}
					updateOrderInfoParam.ktTime = ToolsFunction.timeToTimeStamp(billOrderData.t_open_room_time);
					updateOrderInfoParam.people = billOrderData.i_people.ToString();
					updateOrderInfoParam.serverName = jlModel.v_operator_name;
					updateOrderInfoParam.serverNo = jlModel.v_hy_lx_no;
					updateOrderInfoParam.czzlNo = roomNo;
					updateOrderInfoParam.roomMoney = roomMoney.ToString(GetString(4068));
					updateOrderInfoParam.spMoney = spMoney.ToString(GetString(4068));
					updateOrderInfoParam.ddMoney = ddMoney.ToString(GetString(4068));
				}
				// Op type 2 still gets the bill figures, but czzlNo is replaced by the member
				// number instead of the room number.
				if (jlModel.i_op_type == 2)
				{
					updateOrderInfoParam.ddNo = jlModel.v_dd_no;
					updateOrderInfoParam.czzlNo = jlModel.v_hy_no;
				}
			}
			// sortNum comes from the record's creation time, so ordering follows when the record
			// was made, not when it was sent.
			updateOrderInfoParam.sortNum = TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString();
			updateOrderInfoParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
			return JsonHelper.ToJson(updateOrderInfoParam);
		}

		private static Type GetLogType(int token)
		{
			return Type.GetTypeFromHandle(jdbEb0dJZP5PxDbkW0.Jpa88R5wZQgUXQWDEc.XLpgix32Pg9Za(token));
		}

		private static string GetString(int id)
		{
			return XtSwKEIpbWP2aG1SPj.zT58Dx9gql6KYQHZJf.hbfeloZ5Se(id);
		}
	}
}
