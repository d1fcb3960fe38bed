/*
 * Uploads one mdz module record to the server's upload endpoint as JSON and writes the server's
 * returned id and version back into the local module record. The module is found through the
 * v_info of the upload record. AddMdzSysParamsHardware is the entry point and calls
 * getAddMdzSysParamsHardwareParam to build the JSON. If that returns null, the upload record is
 * deleted instead of sent. Otherwise AddMdzSysParamsHardwareDataThreadMethod posts the JSON
 * synchronously and passes the data_info part of a successful reply to parseUpdateDataResult,
 * which updates the module.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;

namespace ObleTra.API.SysParamsHardwareManager.MdzHardware
{
    /// <summary>
    /// 将门禁模组信息上传到后端，并回写服务端返回的编号与版本
    /// </summary>
    public class APIAddMdzSysParamsHardware
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMdzSysParamsHardware(web_sjscjl jlModel)
        {
            // A null record returns at once, so nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The JSON is null only when the record or its module cannot be found, and in that
            // case control falls through to the deletion below.
            param.jsonParam = getAddMdzSysParamsHardwareParam(param);
            if (param.jsonParam != null)
            {
                AddMdzSysParamsHardwareDataThreadMethod(param);
                return;
            }
            int v_web_id = jlModel.pk;
            // This removes the upload record by its pk when no module could be resolved; the
            // boolean result is not checked.
            bool bResult = WebUploadRecordManager.Instance.DeleteWebSjscjl(v_web_id);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getAddMdzSysParamsHardwareParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null)
            {
                return null;
            }
            // The module is looked up by the record's v_info through GetMdzInfoSetModelByID, which
            // is a different lookup from the int-based one used in parseUpdateDataResult.
            base_mdz_info mdz_info = AccessGateManager.Instance.GetMdzInfoSetModelByID(param.jlModel.v_info);
            if (mdz_info == null)
            {
                return null;
            }
            // Keys are enum member names; mdz_info carries the module pk, v_info carries its v_id,
            // and data_info is always sent empty.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            dicParam.Add(BaseParamEnum.protocol_code.ToString(), WebSystemManager.Instance.getScode());
            dicParam.Add(BaseParamEnum.mdz_info.ToString(), mdz_info.pk);
            dicParam.Add(BaseParamEnum.v_info.ToString(), mdz_info.v_id);
            dicParam.Add(BaseParamEnum.data_info.ToString(), "");
            dicParam.Add(BaseParamEnum.v_remark.ToString(), mdz_info.v_remark);
            dicParam.Add(BaseParamEnum.ID.ToString(), param.jlModel.i_operator_pk);
            dicParam.Add(BaseParamEnum.Operator.ToString(), param.jlModel.v_operator_name);

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(dicParam);
            return jsonParam;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMdzSysParamsHardwareDataThreadMethod(HttpRequestParam param)
        {
            string dicParam;
            if (param != null)
            {
                dicParam = param.jsonParam;
            }
            else
            {
                return;
            }

            string request_url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + HttpUrlEnum.upload_data.ToString();
            LogHelper.WriteDebugLog(typeof(APIAddMdzSysParamsHardware),"AddMdzSysParamsHardwareDataThreadMethod Data request url:" + request_url + " param:" + dicParam);


            // The whole param object is passed rather than only the JSON string.
            string responseString = HttpRequestManager.HttpPostRequest(param,request_url);
            LogHelper.WriteDebugLog(typeof(APIAddMdzSysParamsHardware),"AddMdzSysParamsHardwareDataThreadMethod Data request url:" + request_url + " response:" + responseString);

            Dictionary<string, Object> dicReturnData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(responseString);
            // An empty or unparseable reply returns here, before parseResponseData, so no local
            // data changes.
            if (dicReturnData == null || dicReturnData.Count == 0)
            {
                return;
            }
            // This runs for every non-empty reply, whether err reports success or not.
            WebSystemManager.Instance.parseResponseData(responseString, param);
            string error = WebSystemManager.getDicValue(dicReturnData, BaseParamEnum.err.ToString());

            // Success means err equals the literal name of BaseParamEnum.success.
            if (error == BaseParamEnum.success.ToString())
            {
                string data = WebSystemManager.getDicValue(dicReturnData, BaseParamEnum.data_info.ToString());
                parseUpdateDataResult(data);
            }
            else
            {
                string msg = WebSystemManager.getDicValue(dicReturnData, BaseParamEnum.msg.ToString());
                LogHelper.WriteDebugLog(typeof(APIAddMdzSysParamsHardware),"AddMdzSysParamsHardwareDataThreadMethod Data error:" + error + " msg:" + msg);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResult(string dataString)
        {
            // data_info is read as a string and parsed again as its own JSON object.
            Dictionary<string, Object> dicReturnData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(dataString);
            string v_mdz_gate = WebSystemManager.getDicValue(dicReturnData, BaseParamEnum.mdz_info.ToString());
            int nMdzPlace = v_mdz_gate.ConvertStringToInt();
            // The returned mdz_info value is converted to int and passed to GetMdzInfoSetModel; if
            // no module matches, the reply is ignored.
            base_mdz_info mdz_info = AccessGateManager.Instance.GetMdzInfoSetModel(nMdzPlace);
            if (mdz_info != null)
            {
                // For example, data {"mdz_info":"7","web_id":"120","version":"3"} gives module 7
                // an i_web_id of 120 and an i_version of 3, which are then saved.
                mdz_info.i_web_id = WebSystemManager.getDicValue(dicReturnData, BaseParamEnum.web_id.ToString()).ConvertStringToInt();
                mdz_info.i_version = WebSystemManager.getDicValue(dicReturnData, BaseParamEnum.version.ToString()).ConvertStringToInt();
                AccessGateManager.Instance.UpdateMdzInfoSet(mdz_info);
            }
        }

    }
}
