/*
 * Sends a web upload record's bill information to the remote supplier-info endpoint.
 * UpdateWebOrderInfo builds a JSON body with getJsonParam from the bill order matched by the
 * record's v_info and that bill's shift. When no bill matches, the record is removed from the
 * upload cache instead of being sent. Otherwise sendUpdateOrderInfoRequest posts the body, logs
 * the request and response, and passes any non-empty reply to WebSystemManager.parseResponseData
 * before it reads the status code.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.CheckoutManager
{
	public class APIUpdateWebOrderInfo
	{

		public static void UpdateWebOrderInfo(web_sjscjl jlModel)
		{
			// A null record is ignored without logging or cache changes.
			if (jlModel == null)
			{
				return;
			}

			HttpRequestParam param = new HttpRequestParam();
			param.jlModel = jlModel;
			param.jsonParam = getJsonParam(jlModel);
			// getJsonParam returns null only when no bill order matches the record's v_info, so
			// such a record is never posted.
			if (param.jsonParam == null)
			{
				//删除缓存中的
				WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
				return;
			}
			sendUpdateOrderInfoRequest(param);
		}
		/// <summary>
		/// 发送账单信息数据
		/// </summary>
		/// <param name="o"></param>
		private static void sendUpdateOrderInfoRequest(HttpRequestParam o)
		{
			string jsonData = o.jsonParam;
			string requestURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "Supplier/UpdateSupplierInfo";
			QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateWebOrderInfo), "UpdateSupplierInfo:url:" + requestURL + ",jsonData:" + jsonData);
			string responseString = HttpRequestManager.HttpPostRequest(o, requestURL);
			QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateWebOrderInfo), "UpdateSupplierInfo:url:" + requestURL + ",HttpPostRequest responseString:" + responseString);
			System.Collections.Generic.Dictionary<string, object> dicObj = QuaviNex.Common.JsonHelper.FromJson<System.Collections.Generic.Dictionary<string, object>>(responseString);
			// An empty reply dictionary returns here, so parseResponseData is not called and no
			// status is logged.
			if (dicObj == null || dicObj.Count == 0)
			{
				return;
			}
			WebSystemManager.Instance.parseResponseData(responseString, o);
			string code = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicObj, "code");
			// The code is compared as a string; "200" ends quietly, and any other value is logged
			// together with msg.
			if (code == "200")
			{
				return;
			}
			string msg = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicObj, "msg");
			QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateWebOrderInfo), "UpdateSupplierInfo,StatusCode:" + code + ",msg:" + msg);
		}

		/*
        先查询班次Pk和营业员账户信息
        */
		private static string getJsonParam(object paramObject)
		{
			string jsonString = null;
			Dictionary<string, object> req = new Dictionary<string, object>();
			bill_order_data billOrderModel = BillsManager.Instance.GetBillOrderDataModel(((web_sjscjl)paramObject).v_info);
			if (billOrderModel == null)
			{
				return null;
			}
			// A bill without a shift has no shift model and is sent with the placeholder account.
			emp_shift empShiftModel = billOrderModel.i_shift_pk.HasValue ? ShiftManager.Instance.GetShiftModelJBPk(billOrderModel.i_shift_pk.Value) : null;
			req.Add("SHOPNO", WebSystemManager.Instance.getScode());
			req.Add("DBLSH", billOrderModel.v_no);
			// The nullable shift pk is added as is, so C_SHIFT is null for a bill without a shift.
			req.Add("C_SHIFT", billOrderModel.i_shift_pk);
			req.Add("V_SHIFT_NAME", billOrderModel.v_shift_name);
			if (empShiftModel != null)
			{
				req.Add("ACCOUNT", empShiftModel.v_account);
			}
			else
			{
				req.Add("ACCOUNT", "SHIFT_UNKONWN");
			}
			// Operator fields come from the upload record rather than from the bill order.
			req.Add("C_OPERATOR", ((web_sjscjl)paramObject).i_operator_pk);
			req.Add("V_OPERATOR_NAME", ((web_sjscjl)paramObject).v_operator_name);

			jsonString = QuaviNex.Common.JsonHelper.ToJson(req);
			return jsonString;
		}
	}
}
