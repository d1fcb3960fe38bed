/*
 * Sends one changed member parameter, named by an upload record, to a remote HTTP API and saves
 * the version numbers the server returns. UpdateMemberParams builds the JSON body through
 * SetUpdateHttpParam. If no body can be built, it calls DeleteWebSjscjl with the record's pk and
 * stops; otherwise SendUpdateRequest posts the body. A response whose result field matches the
 * configured true string hands its success payload to UpdateParamVersions, which writes each
 * returned version onto the matching local parameter; any other response is only logged.
 */
using System.Collections.Generic;

using ObleTra.Common;

using Newtonsoft.Json;

using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.MemberManager.MemberParams
{
    public class APIUpdateMemberParams
    {
        /// <summary>
        /// 会员参数更新
        /// </summary>
        public static void UpdateMemberParams(GarviTro.web_sjscjl jlModel)
        {
            // A null record returns at once, so nothing is deleted or sent.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            // The body is stored on the same request object because HttpPostRequest receives the
            // whole object, not just the string.
            httpRequestParam.jsonParam = SetUpdateHttpParam(httpRequestParam);
            // A null body means the record was unusable or its v_info named no local parameter, so
            // the record is removed without any request.
            if (httpRequestParam.jsonParam == null)
            {
                //删除缓存
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            //发送请求
            SendUpdateRequest(httpRequestParam);
        }

        /// <summary>
        /// 发送更新请求并处理返回结果
        /// </summary>
        /// <param name="httpRequestParam"></param>
        private static void SendUpdateRequest(HttpRequestParam httpRequestParam)
        {
            string jsonParam = httpRequestParam.jsonParam;
            string apiAddr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + ConstManageRC.MemberAPI.UpdateMemberParams;
            LogHelper.WriteDebugLog(typeof(WebSystemManager), "request url:" + apiAddr + " param:" + jsonParam);
            //发送请求
            string result = HttpRequestManager.HttpPostRequest(httpRequestParam, apiAddr);
            LogHelper.WriteDebugLog(typeof(WebSystemManager), "request url:" + apiAddr + " result:" + result);

            // If the parsed result is null or has no entries, this returns before
            // parseResponseData runs and before any version is saved.
            Dictionary<string, object>  postRtn = JsonHelper.FromJson<Dictionary<string, object>>(result);
            if (postRtn == null || postRtn.Count == 0)
            {
                return;
            }

            // parseResponseData gets the raw result before the result code is checked, so it runs
            // for both success and failure responses.
            WebSystemManager.Instance.parseResponseData(result, httpRequestParam);
            string resultCode = WebSystemManager.getDicValue(postRtn, ConstManageRC.WebSysXmlConst.URL_RESULT);
            // This is a plain string comparison, so a missing or differently spelled result code
            // falls through to the failure log.
            if (ConstManageRC.WebSysXmlConst.TrueFalseString.sysTrue == resultCode)
            {
                //代表成功保存，上报保存成功
                UpdateParamVersions(WebSystemManager.getDicValue(postRtn, ConstManageRC.WebSysXmlConst.URL_RESULT_SUC));
                return;
            }
            string resultMsg = WebSystemManager.getDicValue(postRtn, "msg");
            LogHelper.WriteDebugLog(typeof(WebSystemManager), "update failed, result:" + resultCode + " message:" + resultMsg);
        }

        /// <summary>
        /// 保存返回的参数版本
        /// </summary>
        /// <param name="sucResultString"></param>
        private static void UpdateParamVersions(string sucResultString)
        {
            // The success payload is read as a JSON list of paramKey and version pairs; a null or
            // empty list changes nothing.
            List<VersionParam> sucResult = JsonHelper.FromJson<List<VersionParam>>(sucResultString);

            if (sucResult != null && sucResult.Count > 0)
            {
                foreach (VersionParam resMod in sucResult)
                {
                    // Returned keys that have no local parameter are skipped without any log
                    // entry.
                    var MemParam = MemberParameterSettingManager.Instance.jccsGetModel(resMod.paramKey);
                    //获取参数的版本
                    if (MemParam != null)
                    {

                        MemParam.i_version = resMod.version.ConvertStringToInt();
                        MemberParameterSettingManager.Instance.jccsUpdate(MemParam);
                    }
                }
            }
        }

        /// <summary>
        /// 设定post传递参数
        /// </summary>
        /// <param name="httpRequestParam"></param>
        /// <returns></returns>
        private static string SetUpdateHttpParam(HttpRequestParam httpRequestParam)
        {
            if (httpRequestParam == null || httpRequestParam.jlModel == null)
            {
                return null;
            }
            //会员参数查询
            MemberParameterSettingManager mpsm = MemberParameterSettingManager.Instance;
            //根据比对记录信息，查询对应的要更新的参数
            GarviTro.mem_basic_parameter mbpValue = mpsm.jccsGetModel(httpRequestParam.jlModel.v_info);
            // Returning null here makes the caller delete the record instead of posting.
            if (mbpValue == null)
            {
                return null;
            }
            //密钥参数解密后重新加密
            if (mbpValue.v_key == ConstManageRC.WebParamConst.SecretKey && !string.IsNullOrEmpty(mbpValue.v_value))
            {
                mbpValue.v_value = QuaviNex.Common.CEncoder.Decode(mbpValue.v_value);
                mbpValue.v_value = ParamsSignUtil.RSAEncrypt(mbpValue.v_value);
            }
            //参数字典
            Dictionary<string, object> paramDic = new Dictionary<string, object>();
            //业务主键
            paramDic.Add(ConstManageRC.WebParamConst.BusinessPK, httpRequestParam.jlModel.i_operator_pk);
            //添加操作人姓名
            paramDic.Add(ConstManageRC.WebParamConst.OperatorName, httpRequestParam.jlModel.v_operator_name);
            //参数添加签名
            var cl = WebSystemManager.Instance.getScode();
            paramDic.Add(ConstManageRC.WebParamConst.ParamSign, cl);
            //参数字典列表
            List<Dictionary<string, string>> listParamDic = new List<Dictionary<string, string>>();
            // The list always holds exactly one entry, which pairs the record's v_info key with
            // the value being sent.
            Dictionary<string, string> valueDic = new Dictionary<string, string>();
            //添加参数键
            valueDic.Add(ConstManageRC.WebParamConst.MemChanneMemebrInfo, httpRequestParam.jlModel.v_info);
            //添加参数值
            valueDic.Add(ConstManageRC.WebParamConst.MemChanneValue, mbpValue.v_value);
            listParamDic.Add(valueDic);
            //添加参数结果
            paramDic.Add(ConstManageRC.WebParamConst.MemChanneValueList, listParamDic);

            // The result is a single object holding the business pk, the operator name, the
            // signature, and the one-entry value list.
            return JsonHelper.ToJson(paramDic);
        }
    }
}
