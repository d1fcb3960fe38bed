/*
 * Posts a member checkout to a remote HTTP API and turns the reply into a true/false result, with
 * a message returned through the ref parameter. MemberCheckout first creates an upload record for
 * the payload. It then builds the endpoint from WebSystemManager settings, WebApiConst segments
 * and a new GUID, and posts with HttpRequestManager. Only a reply whose type equals WebApiConst.OK
 * yields true. A not-found type queues a follow-up lookup keyed by the same GUID, or saves a
 * bill_checkout_request if that fails; every other outcome returns false.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberData {

    public class ApiMemberCheckout {

        /// <summary>
        /// Once the request has been sent, each false return sets message, either to a local
        /// failure text or to the server's message field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool MemberCheckout(string data, mem_data memData, string ddno, ref string message) {
            bool result = false;
            // The same GUID ends the request URI and becomes the request id saved on the not-found
            // path, so both carry one identifier.
            Guid key = Guid.NewGuid();
            string id = key.ToString();

            HttpRequestParam param = new HttpRequestParam();
            web_sjscjl jlModel = WebSystemManager.Instance.GetWebSjscj(167, data, 1);
            param.jlModel = jlModel;
            param.jsonParam = data;

            // The upload record is created before this check, so with null data it is deleted
            // again and false is returned with message unchanged.
            if (param.jsonParam == null) {
                // 无上传数据，删除创建纪录.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(param.jlModel.pk);
                return result;
            }

            // 地址和API
            string uri = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/" +
                         WebApiConst.SYNCLASS + "/" + WebSystemManager.Instance.getScode() + "/" + WebApiConst.APP_IRDI_METHOD + "/" + id;

            LogHelper.WriteDebugLog(typeof(ApiMemberCheckout),
                "API-Request [" + uri + "] " + "PostData = " + param.jsonParam);
            string requestJson = HttpRequestManager.HttpPostAutoRequest(param, uri);
            LogHelper.WriteDebugLog(typeof(ApiMemberCheckout),
                "API-Request [" + uri + "] " + "ReceiveData = " + requestJson);

            // A null reply returns false, and the upload record is not deleted here.
            if (requestJson == null)
            {
                message = "会员结账请求未能正确响应。";
                return false;
            }

            // 先解析Json数据.
            Dictionary<string, object> responseDic = JsonHelper.FromJson<Dictionary<string, object>>(requestJson);

            // 解析出错数据.
            if (responseDic == null || responseDic.Count == 0) {
                message = "会员结账响应数据解析失败。";
                LogHelper.WriteDebugLog(typeof(ApiMemberCheckout),
                    "API-Response [" + (responseDic == null ? null : responseDic.ToString()) + "] 解析失败.");
                return false;
            }

            // 正常响应处理.
            WebSystemManager.Instance.parseResponseData(requestJson, param);

            string type = WebSystemManager.getDicValue(responseDic, WebApiConst.TYPE);

            if (WebApiConst.OK.Equals(type)) {
                result = true;
                return result;
            }

            if (WebApiConst.NO_FIND_SJS.Equals(type)) {
                // If registering the follow-up lookup for this card number returns false, the
                // order number and request id are stored as a bill_checkout_request instead.
                if (!APISelectMemeberCheckOut.AddSelectMemCheckOutData(memData.v_card_no, 1, id, ref message)) {
                    // 会员订单请求数据
                    bill_checkout_request requestData = new bill_checkout_request();
                    requestData.t_create_time = DateTime.Now;
                    requestData.v_dd_no = ddno;
                    requestData.v_request_id = id;

                    // 保存会员订单请求数据
                    BillsManager.Instance.AddBillRequest(requestData);
                }
                // The result on this path stays false even after the follow-up is recorded.
                message = WebSystemManager.getDicValue(responseDic, WebApiConst.MESSAGE);
                LogHelper.WriteDebugLog(typeof(ApiMemberCheckout), "会员结账未找到数据,Code=" + type + ",Message=" + message);
                return result;
            }

            message = WebSystemManager.getDicValue(responseDic, WebApiConst.MESSAGE);
            LogHelper.WriteDebugLog(typeof(ApiMemberCheckout), "会员-会员结账：同步失败,Code=" + type + ",Message=" + message);
            return result;
        }
    }
}
