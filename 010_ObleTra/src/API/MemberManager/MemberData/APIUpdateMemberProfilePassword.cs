/*
 * Sends a member's password change to the remote web service and reports whether it succeeded.
 * UpdateMemberProfilePasswordData has getPostParams build a JSON body from the upload record's
 * operator fields, an scode, the member no, the change type and the RSA-encrypted passwords. It
 * then posts the body and reads the reply's "result" field. Only "1" counts as success; any other
 * outcome leaves a user-facing text in the ref message.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIUpdateMemberProfilePassword
    {
        /// <summary>
        /// 逻辑：1、调用服务端修改密码的接口  2、根据返回结果修改本地库的数据
        /// </summary>
        /// <param name="no"></param>
        /// <param name="oldPassword"></param>
        /// <param name="type"></param>
        /// <param name="newPassword"></param>
        /// <param name="jlModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool UpdateMemberProfilePasswordData(string no, string oldPassword, int type, string newPassword, web_sjscjl jlModel, ref string message)
        {
            // Stays false unless the reply's result is "1"; on success message is left unchanged.
            bool result = false;

            HttpRequestParam httpParam = new HttpRequestParam();
            // jlModel must be set before getPostParams runs, because that method reads the
            // operator pk and name from it.
            httpParam.jlModel = jlModel;
            httpParam.jsonParam = getPostParams(no, oldPassword, type, newPassword, httpParam);

            //http请求的变量
            if (httpParam.jsonParam != null)
            {
                // The endpoint is the configured protocol plus host plus this fixed path.
                string serviceAddress = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/scsywebserver/updatemembernopwd";
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfilePassword), "获取地址: " + serviceAddress + " 请求参数: " + httpParam.jsonParam);
                string result_http = HttpRequestManager.HttpPostRequest(httpParam, serviceAddress);
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfilePassword), "获取地址: " + serviceAddress + " 解析参数: " + result_http);

                // A null reply only sets the no-response message; there is no retry.
                if (result_http != null)
                {
                    Dictionary<string, object> json = JsonHelper.FromJson<Dictionary<string, object>>(result_http);
                    // A reply that parses to null or to an empty dictionary is reported as a
                    // connection error rather than as a rejected change.
                    if (json != null && json.Count != 0)
                    {
                        // The reply goes to parseResponseData before the result code is checked,
                        // so this runs for failed changes as well as successful ones.
                        WebSystemManager.Instance.parseResponseData(result_http, httpParam);
                        string rs = WebSystemManager.getDicValue(json, "result");

                        if (rs == "1")
                        {
                            result = true;
                        }
                        else
                        {
                            // The server's own message is passed back to the caller as is.
                            message = WebSystemManager.getDicValue(json, "message");
                            LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfilePassword), "修改密码失败: " + rs + " 原因: " + message);
                        }
                    }
                    else
                    {
                        message = "与服务器连接异常，请稍后再试！";
                        LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfilePassword), "返回数据异常: " + (json == null ? null : json.ToString()) + "");
                    }
                }
                else
                {
                    message = "服务器无响应，请稍后再试！";
                }

            }
            else
            {
                // When no request body exists, nothing is posted, and the upload record is deleted
                // by its pk.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(httpParam.jlModel.pk);
            }
            return result;
        }

        /// <summary>
        /// 拼接提交的参数
        /// </summary>
        /// <param name="no">会员no</param>
        /// <param name="oldPassword">旧密码</param>
        /// <param name="type">修改密码方式类型</param>
        /// <param name="newPassword">新密码</param>
        /// <param name="httpParam">数据缓存</param>
        /// <returns></returns>
        private static string getPostParams(string no, string oldPassword, int type, string newPassword, HttpRequestParam httpParam)
        {
            string postJson = null;
            Dictionary<string, object> postBaseDatas = new Dictionary<string, object>();
            postBaseDatas.Add("i_operator_pk", httpParam.jlModel.i_operator_pk);
            postBaseDatas.Add("v_operator_name", httpParam.jlModel.v_operator_name);
            postBaseDatas.Add("scode", WebSystemManager.Instance.getScode());
            postBaseDatas.Add("no", no);

            // Non-empty passwords are RSA-encrypted before they are added. If RSAEncrypt throws,
            // the oldPassword key is left out of the payload entirely instead of failing the call.
            if (!string.IsNullOrEmpty(oldPassword))
            {
                try
                {
                    oldPassword = ParamsSignUtil.RSAEncrypt(oldPassword);
                    postBaseDatas.Add("oldPassword", oldPassword);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // A null or empty old password is sent unencrypted as is, for example when the
                // change type does not need one.
                postBaseDatas.Add("oldPassword", oldPassword);
            }

            postBaseDatas.Add("type", type);

            // Same rule as oldPassword: encrypt if non-empty, omit the key if encryption throws,
            // otherwise send the raw empty or null value.
            if (!string.IsNullOrEmpty(newPassword))
            {
                try
                {
                    newPassword = ParamsSignUtil.RSAEncrypt(newPassword);
                    postBaseDatas.Add("newPassword", newPassword);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                postBaseDatas.Add("newPassword", newPassword);
            }

            // Every key except the two password keys is always present in the serialized body.
            postJson = JsonHelper.ToJson(postBaseDatas);
            return postJson;
        }
    }
}
