/*
 * Reports a room's checkout bill lock operation to a remote HTTP service. The single static method
 * looks up the bill order by its number and builds a JSON body from its room number, the given
 * operation type and a fixed timeout of 120. It posts that body to a URL made from the
 * WebSystemManager protocol and address constants plus a license code query, then logs the reply.
 * It returns quietly when uploading is not allowed, when the bill or room number is missing, or
 * when the reply is empty. Any exception is swallowed, so callers get no signal of success or
 * failure.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using QuaviNex.Log;
using ObleTra.EvsaNo;

namespace ObleTra.API.CheckoutManager
{
    public class APICheckoutBillsLock
    { 
        public static void uploadCheckoutBillsLock(string ddNo, int opType)
        {
            try
            {
                // 校验当前是否允许上传，不允许时取消上传操作
                WebSystemManager tr = WebSystemManager.Instance;
                if (!tr.isAllowUpload())
                {
                    return;
                }

                // 获取当前的bill_order_data对象
                GarviTro.bill_order_data bill = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(ddNo);

                // 如果没有获取到bill_order_data 取消本次操作
                if (bill == null)
                {
                    return;
                }

                string roomNo = (string)bill.v_room_no;
                if (string.IsNullOrEmpty(roomNo))
                {
                    return;
                }

                // 组建其他参数
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter.Add("RoomNo", bill.v_room_no);
                parameter.Add("Type",opType);
                parameter.Add("Timeout", 120);

                // jlModel stays null, so only the JSON string carries the parameters, for example
                // RoomNo "101", Type 1, Timeout 120.
                HttpRequestParam requestParam = new HttpRequestParam();
                requestParam.jlModel = null;
                requestParam.jsonParam = QuaviNex.Common.JsonHelper.ToJson(parameter);

                // The license code travels in the query string, not in the JSON body.
                string apiPath = (string)String.Format("/api/Share/UploadCheckoutBillsLock?PMS_LicenseCode={0}", WebSystemManager.Instance.getScode());
                string jsonParam = requestParam.jsonParam;
                string url = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + apiPath;
                LogHelper.WriteDebugLog(typeof(APICheckoutBillsLock), "【上传版中单请求】地址=" + url + ",参数=" + jsonParam);

                // 发送请求并获取返回值
                string response = HttpRequestManager.HttpPostRequest(requestParam, url);
                LogHelper.WriteDebugLog(typeof(APICheckoutBillsLock), "【上传版中单请求】地址=" + url + ",返回=" + response);

                Dictionary<string, object> res = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(response);

                // A reply that parses to null or to no keys ends the call without a result log
                // entry.
                if (res == null || res.Count == 0)
                {
                    return;
                }

                string msgTitle = WebSystemManager.getDicValue(res, (string)"MsgTitle");
                // MsgTitle is compared as the text "200". Any other value takes the else branch,
                // which also logs MsgContent.
                if (msgTitle == "200")
                {
                    LogHelper.WriteDebugLog(typeof(APICheckoutBillsLock), "【发送版中单操作结果】" + msgTitle);
                }
                else
                {
                    string msgContent = WebSystemManager.getDicValue(res, (string)"MsgContent");
                    LogHelper.WriteDebugLog(typeof(APICheckoutBillsLock), "【发送版中单操作结果】" + msgTitle + " : " + msgContent);
                }
            }
            catch 
            {

            }
        }

    }
}
