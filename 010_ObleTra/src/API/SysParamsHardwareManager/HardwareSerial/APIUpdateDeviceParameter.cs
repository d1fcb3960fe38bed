/*
 * Synchronizes device parameter records between the local store, a web server and serial-port
 * devices; each record is a base_basic_device_parameter found by parameter key and site (MAC). One
 * path takes an upload record and builds a JSON "list" from the matching local parameter. It posts
 * that list to the server and, when the response is accepted, writes the returned versions back to
 * the matching local records. The public serial-port methods work on JSON arrays of
 * SerialPortBatchParam: they export local parameters for the keys in
 * ParameterSetting.m_strMacParameter, record versions, list key/site pairs whose versions differ,
 * and insert or update values. Parameter records are read and written through
 * DeviceParamenterSettingManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.SysParamsHardwareManager.HardwareSerial
{
    /// <summary>
    /// 参数相关API(串口)
    /// </summary>
    public class APIUpdateDeviceParameter
    {

        /// <summary>
        /// 指示灯板 端口号查询
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void updateDeviceParamData(web_sjscjl jlModel)
        {
            // A null record ends the call with nothing sent and nothing deleted.
            if (jlModel == null) return;
            HttpRequestParam model = new HttpRequestParam();
            model.jlModel = jlModel;
            // makeReqData casts its argument back to HttpRequestParam, so jlModel must be set
            // before this call. The record's v_info is used as the parameter key and v_mark as the
            // site in the lookup.
            model.jsonParam = makeReqData(model);
            if (model.jsonParam == null)
            {
                // When no matching local parameter exists, the upload record is removed by its pk
                // and no request is made.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            // sendUpdateRequest reads both jlModel and jsonParam from this same model.
            sendUpdateRequest(model);
        }
        /// <summary>
        /// 反向推送修改参数
        /// </summary>
        /// <param name="requestParam"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string makeReqData(object requestParam)
        {
            // Either null input yields null, which updateDeviceParamData treats as nothing to
            // send.
            if (requestParam == null || ((HttpRequestParam)requestParam).jlModel == null) return null;
            base_basic_device_parameter model = DeviceParamenterSettingManager.Instance.jccsGetModel(
                ((HttpRequestParam)requestParam).jlModel.v_info, ((HttpRequestParam)requestParam).jlModel.v_mark);
            if (model == null) return null;
            // Builds {"list":[{"tps":<v_info>,"content":<v_value>}]}, a single-item list that
            // pairs the record's key with the stored value of the matching local parameter.
            Dictionary<string, object> dicMap = new Dictionary<string, object>();
            List<Dictionary<string, object>> dataList = new List<Dictionary<string, object>>();
            Dictionary<string, object> itemMap = new Dictionary<string, object>();
            itemMap.Add("tps", ((HttpRequestParam)requestParam).jlModel.v_info);
            itemMap.Add("content", model.v_value);
            dataList.Add(itemMap);
            dicMap.Add("list", dataList);
            var json = JsonHelper.ToJson(dicMap);
            return json;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void sendUpdateRequest(object requestParam)
        {
            // This is a direct cast, so an argument that is not an HttpRequestParam throws here
            // and never reaches the null check.
            var model = (HttpRequestParam)requestParam;
            if (model == null)
            {
                LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "获取服务器反向推送设备数据 ");
                return;
            }

            string json = model.jsonParam;
            // The URL is protocol + address + a descriptor holding the C and S codes from
            // WebSystemManager and the record's v_mark as Mac. For example, codes A and B with
            // mark M give "...Device:ParamUpdate[CCode=A,SCode=B,Mac=M]".
            string urlStr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                               + string.Format("Device:ParamUpdate[CCode={0},SCode={1},Mac={2}]", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode(), model.jlModel.v_mark);
            LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "/api_analysis/interface.php?jdata=" + urlStr + "STR_5838" + json);
            // The whole model is passed to HttpPostRequest, which gets jsonParam through it; the
            // URL itself carries no JSON.
            string resultJson = HttpRequestManager.HttpPostRequest(model, urlStr);
            LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "/api_analysis/interface.php?jdata=" + urlStr + "STR_7586" + resultJson);
            // parseResponseData returns an object that is cast to string. Only the single code
            // compared below lets the response be applied locally.
            string resultCode = (string)WebSystemManager.Instance.parseResponseData(resultJson, model);
            if (resultCode != "STR_1856") return;
            // The boolean returned by parseUpdateResult is not used here.
            parseUpdateResult(resultJson, model);
        }
        /// <summary>
        /// 指示灯板 端口号解析结果数据包
        /// </summary>
        /// <param name="response"></param>
        /// <param name="requestParam"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool parseUpdateResult(object response, object requestParam)
        {
            bool result = false;
            string data = "";
            // Both parameters are typed object, and response must be a string for the casts to
            // succeed.
            if (string.IsNullOrEmpty((string)response) || requestParam == null) return result;
            var dicMap = JsonHelper.FromJson<Dictionary<string, object>>((string)response);
            // The response must be a JSON object with a "content" key. That value is turned back
            // into text with ToString and parsed again as a list of UpdateDeviceParams.
            if (dicMap == null || !dicMap.ContainsKey("content")) return result;
            if (dicMap["content"] != null)
            {
                data = dicMap["content"].ToString();
            }
            var resultObj = JsonHelper.FromJson<List<UpdateDeviceParams>>(data);

            if (resultObj == null) return result;
            foreach (UpdateDeviceParams info in resultObj)
            {
                // Each returned entry is matched by paramKey and site. Entries with no local
                // record are skipped, not created.
                base_basic_device_parameter md = DeviceParamenterSettingManager.Instance.jccsGetModel(info.paramKey, info.site);
                if (md == null) continue;
                // Only the version changes here; the stored value is left as it is.
                md.i_version = DataExtensions.ConvertStringToInt(info.version);
                DeviceParamenterSettingManager.Instance.jccsUpdate(md);
            }
            return result;
        }

        /// <summary>
        /// 获取播放设备的全部播放信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SerialPortBatchParam> getBatchAllSerialPortList(web_sjscjl jlxqModel = null)
        {
            // Exceptions are caught and logged, so the caller gets whatever entries were collected
            // before the failure, possibly an empty list.
            List<SerialPortBatchParam> list = new List<SerialPortBatchParam>();
            try
            {
                SerialPortBatchParam resultInfo = null;
                // Only keys listed in ParameterSetting.m_strMacParameter are exported, in that
                // order. Within a key, records keep the order that jccsGetModelListByKey returns.
                foreach (string key in ParameterSetting.m_strMacParameter)
                {
                    List<base_basic_device_parameter> paramEntity = DeviceParamenterSettingManager.Instance.jccsGetModelListByKey(key);
                    if (paramEntity == null || paramEntity.Count == 0) continue;
                    foreach (base_basic_device_parameter basicsParam in paramEntity)
                    {
                        // Entries with this v_mac are left out of the exported list.
                        if (basicsParam.v_mac == "04030201") continue;//不存与对应的排除设备
                        resultInfo = new SerialPortBatchParam();
                        resultInfo.paramKey = basicsParam.v_key;
                        resultInfo.paramValue = basicsParam.v_value;
                        // The version goes out as the decimal string of i_version, the same form
                        // the parse methods below compare against and convert back.
                        resultInfo.version = basicsParam.i_version.ToString();
                        resultInfo.site = basicsParam.v_mac.ToString();
                        list.Add(resultInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "组装数据异常:" + ex.Message);
            }
            return list;
        }
        /// <summary>
        /// 批量上传参数(解析串口设备返回的数据)
        /// </summary>
        /// <param name="serialPort"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseBatchUploadDataResultSerialPort(string serialPort)
        {
            try
            {
                if (string.IsNullOrEmpty(serialPort))
                {
                    return;
                }
                // The input is a JSON array of SerialPortBatchParam, the same shape that
                // getBatchAllSerialPortList produces.
                List<SerialPortBatchParam> parmList = JsonHelper.FromJson<List<SerialPortBatchParam>>(serialPort);
                if (parmList == null || parmList.Count == 0)
                {
                    LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "STR_48946" + serialPort + "STR_5978");
                    return;
                }
                foreach (SerialPortBatchParam parm in parmList)
                {
                    // Keys outside m_strMacParameter are ignored, which keeps writes to the same
                    // key set that is exported.
                    if (ParameterSetting.m_strMacParameter.Contains(parm.paramKey) == false)
                    {
                        continue;
                    }
                    base_basic_device_parameter data = DeviceParamenterSettingManager.Instance.jccsGetModel(parm.paramKey, parm.site);

                    #region 应该更新本地数据库

                    // Unknown key/site pairs are not added here, unlike in
                    // parseUpdateDataResultSerialPort.
                    if (data == null)
                    {
                        continue;
                    }
                    // Only the version is stored; the device's paramValue is not applied.
                    data.i_version = (Int32)DataExtensions.ConvertStringToInt(parm.version);
                    //更新数据库
                    DeviceParamenterSettingManager.Instance.jccsUpdate(data);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the loop, so entries before the failure stay updated and
                // later ones are skipped.
                LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "STR_49060" + ex.Message);
            }
        }

        /// <summary>
        /// 获取8个设备组的版本 与 本地数据库版本比较
        /// </summary>
        /// <param name="basicsParam"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DataVerParamSite> parseUpdateDataVersionResultSerialPort(string basicsParam)
        {
            List<DataVerParamSite> data = new List<DataVerParamSite>();
            try
            {
                if (string.IsNullOrEmpty(basicsParam))
                {
                    return data;
                }
                List<SerialPortBatchParam> parmList = JsonHelper.FromJson<List<SerialPortBatchParam>>(basicsParam);
                if (parmList == null || parmList.Count == 0)
                {
                    return data;
                }
                // Loaded once before the loop, so each incoming entry is compared in memory
                // instead of with a lookup per entry.
                List<base_basic_device_parameter> dataTotaList = new List<base_basic_device_parameter>();//本地所有的数据(服务更新接口、下传、修改参数后执行此方法，这样每次加载参数的时候本地数据都为最新
                base_basic_device_parameter dataTota = null;
                foreach (string key in ParameterSetting.m_strMacParameter)
                {
                    List<base_basic_device_parameter> basicTotaList = DeviceParamenterSettingManager.Instance.jccsGetModelListByKey(key);
                    if (basicTotaList != null) dataTotaList.AddRange(basicTotaList);
                }

                DataVerParamSite dataInfo = null;
                foreach (SerialPortBatchParam parm in parmList)
                {
                    // Entries without a version are left out entirely, even when no local record
                    // exists.
                    if (string.IsNullOrEmpty(parm.version)) continue;
                    dataTota = null;
                    // For keys outside m_strMacParameter, dataTota stays null, so such entries are
                    // always reported as differing.
                    if (ParameterSetting.m_strMacParameter.Contains(parm.paramKey))
                    {
                        // If several records share the same key and site, FirstOrDefault takes the
                        // first one.
                        dataTota = dataTotaList.FirstOrDefault(m => m.v_key == parm.paramKey && m.v_mac == parm.site);
                    }
                    dataInfo = new DataVerParamSite();
                    dataInfo.paramKey = parm.paramKey;
                    dataInfo.site = parm.site;
                    // An entry is reported when no local record matches or when the versions
                    // differ as strings. For example, local i_version 3 with incoming "3" is
                    // skipped, but incoming "03" is reported because "3" != "03".
                    if (dataTota == null)
                    {
                        data.Add(dataInfo);
                    }
                    else if (dataTota.i_version.ToString() != parm.version)
                    {
                        data.Add(dataInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "组装数据异常:" + ex.Message);
            }
            return data;
        }
        /// <summary>
        /// 上传数据(解析串口设备)
        /// </summary>
        /// <param name="SerialPort"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultSerialPort(string SerialPort)
        {
            // Null or empty input returns before the try, so nothing is logged.
            if (string.IsNullOrEmpty(SerialPort))
            {
                return;
            }
            try
            {
                List<SerialPortBatchParam> parm = JsonHelper.FromJson<List<SerialPortBatchParam>>(SerialPort);
                if (parm == null || parm.Count == 0) return;
                foreach (SerialPortBatchParam inof in parm)
                {
                    if (!ParameterSetting.m_strMacParameter.Contains(inof.paramKey))
                    {
                        continue;
                    }
                    base_basic_device_parameter jcInfo = DeviceParamenterSettingManager.Instance.jccsGetModel(inof.paramKey, inof.site);
                    // Unknown key/site pairs become new records with the device's value and
                    // version; known pairs are overwritten in place.
                    if (jcInfo == null)
                    {
                        jcInfo = new base_basic_device_parameter();
                        jcInfo.i_version = DataExtensions.ConvertStringToInt(inof.version);
                        jcInfo.v_key = inof.paramKey;
                        jcInfo.v_value = inof.paramValue;
                        jcInfo.v_mac = inof.site;
                        ///更新数据库
                        DeviceParamenterSettingManager.Instance.jccsAdd(jcInfo);
                    }
                    else
                    {
                        jcInfo.v_value = inof.paramValue;
                        jcInfo.i_version = DataExtensions.ConvertStringToInt(inof.version);//版本必须每次更新
                        ///更新数据库
                        DeviceParamenterSettingManager.Instance.jccsUpdate(jcInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() logs the full exception including its stack trace, unlike the
                // Message-only logs above.
                LogHelper.WriteInfoLog(typeof(APIUpdateDeviceParameter), "获取反向推送设备数据 error: " + ex.ToString());
            }
        }
    }
}
