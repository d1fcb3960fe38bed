/*
 * Deletes a custom parameter on the server from a pending upload record, then syncs local version
 * numbers. DeleteMdzSysParamsHardware builds an HttpRequestParam that holds the record.
 * getDeleteMdzSysParamsHardwareParam turns the record's v_info into a JSON body together with the
 * sCode, and DeleteMdzSysParamsHardwareDataThreadMethod posts that body and reads the reply. When
 * the reply's code is "200", parseUpdateDataResult walks the returned list and writes each entry's
 * version into whichever of two local parameter stores lists its key. The upload record is deleted
 * here only when no JSON body is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.SysParamsHardwareManager.MdzHardware
{
    /// <summary>
    ///     中央级公共类 - 系统参数配置 - 数码 - 删除自定义参数
    /// </summary>
    public class APIDeleteMdzSysParamsHardware
    {
        /// <summary>
        /// 接收 sjzj端 删除自定义参数 的请求数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteMdzSysParamsHardware(web_sjscjl jlModel)
        {
            // A null record leaves nothing to send or delete, so the call ends silently.
            if (jlModel == null)
            {
                return;
            }

            //获取当前请求的所有必须参数
            HttpRequestParam param;

            // The same param object carries the record and, after the next step, the JSON body
            // into the HTTP call.
            param = new HttpRequestParam();
            param.jlModel = jlModel;

            //组织参数
            param.jsonParam = getDeleteMdzSysParamsHardwareParam(param);

            // With no body there is nothing to send, so the temporary record is dropped instead of
            // being left pending.
            if (param.jsonParam != null)
            {
                //向服务端发送 删除自定义参数 的请求
                DeleteMdzSysParamsHardwareDataThreadMethod(param);
            }
            else
            {
                //删除临时记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }

        }

        /// <summary>
        /// 设置请求服务器的 删除自定义参数 的参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string getDeleteMdzSysParamsHardwareParam(HttpRequestParam param)
        {
            Dictionary<string, Object> keyValues;
            //处理代检参数
            List<string> infolist;
            // Both the request object and its record are needed because v_info is the only
            // payload; otherwise null is returned, which the caller treats as nothing to send.
            if (param != null && param.jlModel != null)
            {
                infolist = new List<string>();

                infolist.Add(param.jlModel.v_info);

                // The single v_info string goes out as a one-element array under infoList, e.g.
                // v_info "abc" becomes infoList ["abc"].
                Array array = infolist.ToArray();

                keyValues = new Dictionary<string, object>();
                keyValues.Add("sCode", WebSystemManager.Instance.getScode());
                keyValues.Add("infoList", array);

            }
            else
            {
                return null;
            }
            return JsonHelper.ToJson(keyValues);
        }

        /// <summary>
        /// 向服务器发送 删除自定义参数 的请求，并解析返回结果
        /// </summary>
        public static void DeleteMdzSysParamsHardwareDataThreadMethod(HttpRequestParam param)
        {
            var requestParam = param;

            if (requestParam == null)
            {
                return;
            }

            string jsonData = requestParam.jsonParam;

            string SysUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                                                                + "/Mdz_API/deleteCustomParam";
            LogHelper.WriteDebugLog(typeof(APIDeleteMdzSysParamsHardware), "SysUrl:" + SysUrl + "?jsonParam:" + jsonData);
            //向服务器 删除自定义参数

            string response = HttpRequestManager.HttpPostRequest(requestParam, SysUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteMdzSysParamsHardware), "SysUrl:" + SysUrl + "?response:" + response);

            //将返回的 字符串 转换为对象
            var dataDictionary = JsonHelper.FromJson<Dictionary<string, Object>>(response);
            // An empty or unparseable reply stops here, before any shared response handling runs.
            if (dataDictionary == null || dataDictionary.Count == 0)
            {
                return;
            }

            // This runs for every non-empty reply, whatever its code, and before the code is
            // checked.
            WebSystemManager.Instance.parseResponseData(response, requestParam); //解析数据

            string code = WebSystemManager.getDicValue(dataDictionary, "code");
            // Only the code "200" leads on to the data list; any other code, or a missing one,
            // just logs the code and msg.
            if (code == "200")
            {
                parseUpdateDataResult(WebSystemManager.getDicValue(dataDictionary, "data"));
                return;
            }

            string msg = WebSystemManager.getDicValue(dataDictionary, "msg");
            LogHelper.WriteDebugLog(typeof(APIDeleteMdzSysParamsHardware), "code:" + code + " msg:" + msg);
        }

        /// <summary>
        /// 解析 从服务器获取到的参数表
        /// </summary>
        public static void parseUpdateDataResult(String dataString)
        {
            //将处理后的 字符串 转换为list对象
            var dataDictionary = JsonHelper.FromJson<List<VersionParam>>(dataString);
            // An empty or unparseable data list means no local versions change.
            if (dataDictionary == null || dataDictionary.Count == 0)
            {
                return;  
            }
            
            foreach (VersionParam param in dataDictionary)
            {
                #region  基础公用参数，查看是否存在此类型参数
                bool isStrBzqParameter;
                // A key found in this first list is handled and then skipped by continue, so a key
                // in both lists only updates the first store; keys in neither list are ignored.
                isStrBzqParameter = Common.ParameterSetting.m_strBzqParameter.Contains(param.paramKey);

                if (isStrBzqParameter)
                {
                    base_bzq_parameter_setting mBzqParamSetting = ClockTelegraphManager.Instance.GetjccsModelByKey(param.paramKey, "parameter_sync");
                    // If the store has no row for this key, no version is written, but the entry
                    // still counts as handled.
                    if (mBzqParamSetting != null)
                    {
                        // The server sends the version as a string, and it is converted to int
                        // before being saved, e.g. "3" becomes 3.
                        mBzqParamSetting.i_version = param.version.ConvertStringToInt();
                        //更新版本号
                        ClockTelegraphManager.Instance.Updatejccs(mBzqParamSetting);
                    }
                    continue;
                }
                #endregion

                #region  基础基础参数表，查看是否存在此类型参数
                bool isStrBasePops;
                isStrBasePops = Common.ParameterSetting.m_strBaseBasicParameter.Contains(param.paramKey);

                if (isStrBasePops)
                {
                    // Same pattern as above, but against the device parameter store, looked up by
                    // the key alone.
                    base_basic_device_parameter pops = DeviceParamenterSettingManager.Instance.jccsGetModel(param.paramKey);
                    if (pops != null)
                    {
                        pops.i_version = param.version.ConvertStringToInt();
                        //更新版本号
                        DeviceParamenterSettingManager.Instance.jccsUpdate(pops);
                    }
                    continue;
                }
                #endregion

            }
        }

    }
}
