/*
 * Sends a request to the remote HTTP API to delete one door-permit device, driven by an upload
 * record whose v_info identifies the device. The entry method builds the JSON body first. It posts
 * only when that body exists; otherwise it deletes the upload record locally. The record and the
 * JSON string travel together in one HttpRequestParam. The sender logs the request and the reply,
 * hands any non-empty reply to WebSystemManager, and treats code "000" as success.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.SysParamsHardwareManager.MdzDoorHardware
{
    public class APIDeleteDoorMdzSysParamsHardware
    {
        /// <summary>
        /// 删除门证设备
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteDoorMdzSysParamsHardware(web_sjscjl jlModel)
        {
            if (jlModel == null) return;
            else
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                string jsonParam = getDeleteDoorMdzSysParamsHardwareParam(param);
                param.jsonParam = jsonParam;
                // A null body means the device lookup failed, so the upload record is removed by
                // its pk instead of being posted.
                if (null != jsonParam)
                {
                    // Called directly, so the caller waits for the whole HTTP round trip before
                    // returning.
                    DeleteDoorMdzSysParamsHardwareDataThreadMethod(param);
                }
                else
                {
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getDeleteDoorMdzSysParamsHardwareParam(HttpRequestParam param)
        {
            string resultParams = null;
            Dictionary<string, object> m_dicParam = null;
            List<string> m_strInfo = null;
            base_mdz_info m_mdzInfo = null;

            if ((param == null) || (param.jlModel == null))
            {
                return null;
            }

            // The device must still be known locally; if no info matches v_info, null goes back
            // and the caller deletes the record without posting.
            m_mdzInfo = AccessGateManager.Instance.GetMdzInfoSetModelByID(param.jlModel.v_info);
            if (m_mdzInfo == null)
            {
                return null;
            }

            m_dicParam = new Dictionary<string, object>();
            m_dicParam.Add("msgType", WebSystemManager.Instance.getScode());

            // The id is wrapped in an array, so v_info "D1" yields {"msgType": <scode>, "v_info":
            // ["D1"]}.
            m_strInfo = new List<string>();
            m_strInfo.Add(param.jlModel.v_info);

            string[] infos = m_strInfo.ToArray();
            m_dicParam.Add("v_info", infos);
            resultParams = JsonHelper.ToJson(m_dicParam);

            return resultParams;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteDoorMdzSysParamsHardwareDataThreadMethod(HttpRequestParam param)
        {
            string jsonParam = null, strResult = null, strCode = null, strMessage = null;
            Dictionary<string, object> dicData = null;
            bool isSuccess = false;
            HttpRequestParam newParam = param;
            if (newParam == null) return;
            else
            {
                jsonParam = newParam.jsonParam;
                string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "api/params/delete/mdz";
                LogHelper.WriteDebugLog(typeof(APIDeleteDoorMdzSysParamsHardware), "请求地址：" + strUrl + "，请求参数：" + jsonParam);
                strResult = HttpRequestManager.HttpPostRequest(newParam, strUrl);
                LogHelper.WriteDebugLog(typeof(APIDeleteDoorMdzSysParamsHardware), "请求地址：" + strUrl + "，返回结果：" + strResult);
                dicData = JsonHelper.FromJson<Dictionary<string, object>>(strResult);
                // A null or empty dictionary gets no further handling and no failure log beyond
                // the response line above.
                if ((dicData != null) && (dicData.Count > 0))
                {
                    WebSystemManager.Instance.parseResponseData(strResult, newParam);
                    strCode = WebSystemManager.getDicValue(dicData, "code");
                    //3.当成功（code值为000）
                    isSuccess = (strCode == "000");
                    // On success this method does nothing more; it never deletes the upload record
                    // itself.
                    if (isSuccess)
                    {
                        return;
                    }
                    else
                    {
                        strMessage = WebSystemManager.getDicValue(dicData, "message");
                        LogHelper.WriteDebugLog(typeof(APIDeleteDoorMdzSysParamsHardware), "删除门证设备失败，code：" + strCode + "，message：" + strMessage);
                    }
                }
            }
        }
    }
}
