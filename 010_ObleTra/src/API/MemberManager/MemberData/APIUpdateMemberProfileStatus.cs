/*
 * Sends a member profile status change to a remote HTTP service and reports whether the service
 * accepted it. UpdateMemberProfileStatus first fetches an upload record for the member's card.
 * packHttpRequestParam then builds the JSON body from that record's operator fields plus the
 * member and card arguments. The body is posted, and the raw reply is logged, parsed into a
 * dictionary and passed to WebSystemManager for further handling. Its errorCode decides the
 * result. Failures put a reason into the ref message parameter, while success leaves message
 * untouched.
 */
using System.Collections.Generic;

using ObleTra.Common;
using ObleTra.EvsaNo;

using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;

using QuaviNex.Log;
using QuaviNex.Common;

namespace ObleTra.API.MemberManager.MemberData {

    /// <summary>
    /// 会员管理—会员档案—更新会员档案状态
    /// </summary>
    public class APIUpdateMemberProfileStatus {

        /// <summary>
        /// 更新会员档案状态
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="status"></param>
        /// <param name="remark"></param>
        /// <param name="newNo"></param>
        /// <param name="newCard"></param>
        /// <param name="inlayNo"></param>
        /// <param name="oldCardDeposit"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool UpdateMemberProfileStatus(mem_data zlModel, int status, string remark, string newNo, string newCard, string inlayNo, int oldCardDeposit, ref string message) {
            //
            bool bln = false;
            //
            // HttpResponse { int errorCode, string errorMessage, bool success }
            //

            // 打包 Http 请求参数
            HttpRequestParam httpRequestParam = new HttpRequestParam();

            // 获取上传记录
            httpRequestParam.jlModel = WebSystemManager.Instance.GetWebSjscj(82, zlModel.v_card_no, 1);

            // This must run after jlModel is assigned, because the packer reads the operator pk
            // and name from that record.
            httpRequestParam.jsonParam = packHttpRequestParam(zlModel, status, remark, newNo, newCard, inlayNo, oldCardDeposit, httpRequestParam);

            //
            // 更新会员档案状态
            //
            if (httpRequestParam.jsonParam != null) {

                // 请求地址
                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/member/updateMemberStatus";

                // Logs the target address and the full request body before the post, so a failed
                // call can be matched to what was sent.
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileStatus), "MemberArchive.updateMemberStatus.url:" + url + ",jsonParam:" + httpRequestParam.jsonParam);

                //
                // 获取远程处理结果
                string errorResponseJosnString = HttpRequestManager.HttpPostRequest(httpRequestParam, url);

                // The reply is logged raw, null included, before any parsing takes place.
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileStatus), "MemberArchive.updateMemberStatus.url:" + url + ",response:" + errorResponseJosnString);

                //
                // 解析错误信息
                if (errorResponseJosnString == null) {

                    //
                    // 程序异常
                    message = "远程处理失败,请检查天智慧掌后台是否正常";

                    // A null reply means nothing came back to parse, so the method returns false
                    // at once and keeps the upload record.
                    return false;
                }

                // response 解析结果
                Dictionary<string, object> errorResponseDictionary = null;

                // 解析 response errorMessage
                errorResponseDictionary = JsonHelper.FromJson<Dictionary<string, object>>(errorResponseJosnString);

                // 检查 response 是否为空
                if (errorResponseDictionary == null || errorResponseDictionary.Count == 0) {

                    //
                    // 程序异常
                    message = "远程处理失败,请检查天智慧掌后台异常消息";

                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileStatus), "MemberArchive.syncMemberArchive.response:" + errorResponseDictionary + ",response is empty");

                    // An empty or unparseable reply also fails here, before parseResponseData is
                    // ever reached.
                    return false;
                }

                // 处理返回数据
                WebSystemManager.Instance.parseResponseData(errorResponseJosnString, httpRequestParam);

                string errorCode = WebSystemManager.getDicValue(errorResponseDictionary, "errorCode");

                // Only the exact string "00" counts as success. Any other code, for example "01",
                // leaves bln false and copies the service's errorMessage into message.
                if (errorCode == "00") {

                    //
                    // 返回调用结果
                    bln = true;

                } else {

                    // 解析 errorMessage
                    message = WebSystemManager.getDicValue(errorResponseDictionary, "errorMessage");

                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileStatus), "MemberArchive.syncMemberArchive.errorCode:" + errorCode + ",errorMessage:" + message);
                }

            } else {

                // 清除之前上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(httpRequestParam.jlModel.pk);
            }

            // This is true only for a "00" reply. It is false after the record cleanup branch and
            // after any other error code.
            return bln;
        }

        /// <summary>
        /// 打包 Http 请求参数
        /// </summary>
        private static string packHttpRequestParam(mem_data zlModel, int status, string remark, string newNo, string newCard, string inlayNo, int oldCardDeposit, HttpRequestParam httpRequestParam) {

            // Each key is a distinct literal, so Add never meets a duplicate here. remark, newNo,
            // newCard and inlayNo are added exactly as passed in, nulls included.
            Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

            paramDictionary.Add("operatorPk", httpRequestParam.jlModel.i_operator_pk);
            paramDictionary.Add("operatorName", httpRequestParam.jlModel.v_operator_name);
            paramDictionary.Add("scode", WebSystemManager.Instance.getScode());
            paramDictionary.Add("memberNo", zlModel.v_no);
            paramDictionary.Add("memberName", zlModel.v_name);
            paramDictionary.Add("status", status);
            paramDictionary.Add("remark", remark);
            paramDictionary.Add("cardNo", zlModel.v_card_no);
            paramDictionary.Add("newNo", newNo);
            paramDictionary.Add("newCard", newCard);
            paramDictionary.Add("inlayNo", inlayNo);
            paramDictionary.Add("oldCardDeposit", oldCardDeposit);

            // The whole dictionary is serialised into the JSON body that the caller posts, or
            // checks for null before posting.
            string jsonParam = JsonHelper.ToJson(paramDictionary);

            return jsonParam;
        }
    }
}
