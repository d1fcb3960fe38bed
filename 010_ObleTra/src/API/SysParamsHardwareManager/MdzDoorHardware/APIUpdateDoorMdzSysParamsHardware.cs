/*
 * Uploads one door device's settings to a web endpoint and saves the ids the server sends back.
 * UpdateDoorMdzSysParamsHardware wraps the upload record in an HttpRequestParam.
 * getUpdateDoorMdzSysParamsHardwareParam finds the device row from the record's v_info and the
 * config row from that device, then turns the request fields into JSON. When either lookup fails,
 * the upload record is deleted instead of sent. Otherwise the post runs on the calling thread, and
 * on the success code parseUpdateDataResult writes the returned web id and version into the local
 * device row.
 */
using System.Collections.Generic;
using ObleTra.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.EvsaNo;
using GarviTro.BLL.BaseDataManagement;

namespace ObleTra.API.SysParamsHardwareManager.MdzDoorHardware
{
    public class APIUpdateDoorMdzSysParamsHardware
    {
        public static void UpdateDoorMdzSysParamsHardware(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getUpdateDoorMdzSysParamsHardwareParam(param);

            // Null here comes from a missing device row or a missing config row, so either case
            // removes the record.
            if (param.jsonParam == null)
            {
                //设备信息不存在时删除该上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            UpdateDoorMdzSysParamsHardwareDataThreadMethod(param);
        }

        /// <summary>
        /// Returns null on a null param or record, or when either lookup finds nothing; otherwise
        /// it returns a JSON object with nine fields.
        /// </summary>
        public static string getUpdateDoorMdzSysParamsHardwareParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null)
            {
                return null;
            }
            //根据上传记录中的设备主键获取门磁设备信息
            base_mdz_device_info mdzDeviceinfo = AccessGateManager.Instance.GetMdzInfoDeviceSetModel(DataExtensions.ConvertStringToInt(param.jlModel.v_info));
            if (mdzDeviceinfo == null)
            {
                return null;
            }
            //根据设备信息表中记录的配置id获取配置信息
            base_mdz_info mdzInfo = AccessGateManager.Instance.GetMdzInfoSetModel(mdzDeviceinfo.i_mdz_info_pk.Value);
            if (mdzInfo == null)
            {
                return null;
            }

            // Both ids come from the i_web_id columns of the two rows; the upload record supplies
            // only the operator pk and name.
            Dictionary<string, object> reqParamDictionary = new Dictionary<string, object>();
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_OUTPUTTYPE, WebSystemManager.Instance.getScode());
            //取设备信息表id
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_OUTPUTCONFIGID, mdzDeviceinfo.i_web_id);
            //取配置信息表id
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_MDZINFOID, mdzInfo.i_web_id);
            //取设备编号
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_NO, mdzDeviceinfo.v_no);
            //取设备信息表门禁标志
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_OUTPUTRESULT, mdzDeviceinfo.i_door_flag);
            // Both time fields are sent as empty strings.
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_TIME, "");
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_OUTPUTTIME, "");
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_OUTPUTLINEQUEST, param.jlModel.i_operator_pk);
            reqParamDictionary.Add(WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_DOOR_MD_OPERATORNAME, param.jlModel.v_operator_name);

            var encargoDictionaryJson = JsonHelper.ToJson(reqParamDictionary);
            return encargoDictionaryJson;
        }

        public static void UpdateDoorMdzSysParamsHardwareDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            // Used here only for logging; the post receives the whole param object.
            string jsonParam = param.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                + HttpRequestParam.ZENRAREN_ACCESS_GATE_DOOR_MD;

            LogHelper.WriteDebugLog(typeof(APIUpdateDoorMdzSysParamsHardware), "请求地址：" + url + "，请求参数：" + jsonParam);

            string returnJsonString = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIUpdateDoorMdzSysParamsHardware), "请求地址：" + url + "，返回结果：" + returnJsonString);

            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(returnJsonString);
            // A response that yields no fields ends the call before any response handling, and the
            // upload record stays in place.
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            // Runs for every non-empty response, before the result code is checked.
            WebSystemManager.Instance.parseResponseData(returnJsonString, param);

            string result = WebSystemManager.getDicValue(resultDic, WebAPIParameterManager.ZENRAREN_RCDATA_RESULT_CODE);

            // Only an exact match with the success code writes data back; any other code is logged
            // with its message.
            if (result == WebAPIParameterManager.ZENRAREN_API_RESULT_CODE_SUCCESS)
            {
                parseUpdateDataResult(WebSystemManager.getDicValue(resultDic, WebAPIParameterManager.ZENRAREN_RCDATA_RESULT_DATA));
                return;
            }

            string message = WebSystemManager.getDicValue(resultDic, WebAPIParameterManager.ZENRAREN_RCDATA_RESULT_MESSAGE);
            LogHelper.WriteDebugLog(typeof(APIUpdateDoorMdzSysParamsHardware), "门禁设备参数上传失败，code=" + result + "，message=" + message);
        }

        public static void parseUpdateDataResult(string dataString)
        {
            // The returned data gives the device key under the AREA_WID field, which is used to
            // find the local row to update.
            var resultJson = JsonHelper.FromJson<Dictionary<string, object>>(dataString);
            int mdzInfoPk = DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(resultJson, WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_INFO_MDZ_AREA_WID));

            base_mdz_device_info mdzInfo = AccessGateManager.Instance.GetMdzInfoDeviceSetModel(mdzInfoPk);
            // A key that matches no device row means the returned ids are dropped without saving.
            if (mdzInfo == null)
            {
                return;
            }

            // The web id and version are both taken from the response and saved together in one
            // update.
            mdzInfo.i_web_id = DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(resultJson, WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_INFO_MDZ_DATA_WID));
            mdzInfo.i_version = DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(resultJson, WebAPIParameterManager.ZENRAREN_API_ACCESS_GATE_INFO_MDZ_DATA_VER));
            AccessGateManager.Instance.UpdateMdzInfoDeviceSet(mdzInfo);
        }
    }
}
