/*
 * Sends one changed system parameter, named by a queued upload record, to the remote HTTP API and
 * then stores the version numbers the server hands back. AddSysParams builds the JSON body through
 * getAddSysParamsParam, which looks the key up first among back-office basic parameters and then
 * among front-office parameters. If no body results, AddSysParamsDataThreadMethod is not called
 * and the upload record is deleted instead. AddSysParamsDataThreadMethod posts the body, logs both
 * request and response, passes the raw response to WebSystemManager, and on the success code calls
 * parseUpdateDataResult, which writes each returned version into the matching basic parameter row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.SysParamsManager
{
    /// <summary>
    /// APIAddSysParams 系统参数同步
    /// </summary>
    public partial class APIAddSysParams
    {

        /// <summary>
        ///系统参数：后台参数接口，前置参数接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSysParams(web_sjscjl jlModel)
        {
            // When jlModel is null, nothing is built, sent or deleted.
            HttpRequestParam param = null;
            if (jlModel != null)
            {
                param = new HttpRequestParam();
                param.jlModel = jlModel;
                // The body must be stored on param before posting, because
                // AddSysParamsDataThreadMethod reads it from param.jsonParam rather than taking it
                // as an argument.
                param.jsonParam = getAddSysParamsParam(param);

                if (param.jsonParam != null)
                {
                    AddSysParamsDataThreadMethod(param);
                }
                else
                {
                    // A null body means the key is in neither parameter list or its row is
                    // missing; the record is removed by its pk without any request being made.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }

        /// <summary>
        /// getAddSysParamsParam
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getAddSysParamsParam(HttpRequestParam param)
        {
            string returnString;
            Dictionary<string, object> m_dicJsonParam;
            List<Dictionary<string, string>> m_listParam;
            Dictionary<string, string> m_dicOneParam;
            string strValue;
            bool isSysParam;
            sys_basic_parameter sysBasicParameterModel;
            bool isFrontSysParam;
            business_parameter_setting frontSysParameterModel;

            Dictionary<string, object> m_dicParam = new Dictionary<string, object>();

            if (param != null && param.jlModel != null)
            {
                // v_info is parsed as a JSON object, and the parameter key entry is read with the
                // dictionary indexer, so a record without that entry throws KeyNotFoundException.
                m_dicJsonParam = JsonHelper.FromJson<Dictionary<string, object>>(param.jlModel.v_info);

                // Basic parameters are checked first; a key found here never reaches the
                // front-office check below because this branch always returns.
                isSysParam = ParameterSetting.m_strSysBasicParameter.Contains(m_dicJsonParam[ApiConstants.CS_KEY_SYSPARAM_KEY]);
                if (isSysParam)
                {
                    sysBasicParameterModel = SystemParameterSettingManager.Instance.jccsGetModel(m_dicJsonParam[ApiConstants.CS_KEY_SYSPARAM_KEY].ToString());
                    if (sysBasicParameterModel == null)
                    {
                        // A listed key whose row is missing yields null, which makes AddSysParams
                        // delete the record.
                        return null;
                    }
                    else
                    {
                        strValue = sysBasicParameterModel.v_value;
                    }

                    //字典2个，kv，params 是个list
                    m_dicParam.Add(ApiConstants.CS_KEY_SCODE, WebSystemManager.Instance.getScode());
                    m_dicParam.Add(ApiConstants.CS_KEY_CCODE, WebSystemManager.Instance.getCcode());
                    m_dicParam.Add(ApiConstants.CS_KEY_OPERATOR_PK, param.jlModel.i_operator_pk);
                    m_dicParam.Add(ApiConstants.CS_KEY_OPERATOR_NAME, param.jlModel.v_operator_name);

                    // The body is an outer map of scode, ccode, operator pk and operator name plus
                    // a params list that holds exactly one key/value map, e.g. a stored value of
                    // "1" gives one entry pairing the key with "1".
                    m_listParam = new List<Dictionary<string, string>>();
                    m_dicOneParam = new Dictionary<string, string>();
                    m_dicOneParam.Add(CS_KEY_KEY, m_dicJsonParam[ApiConstants.CS_KEY_SYSPARAM_KEY].ToString());
                    m_dicOneParam.Add(CS_KEY_VALUE, strValue);
                    m_listParam.Add(m_dicOneParam);

                    m_dicParam.Add(ApiConstants.CS_KEY_PARAMS, m_listParam);

                    returnString = JsonHelper.ToJson(m_dicParam);
                    return returnString;
                }

                // Front-office rows are looked up by the key together with the CS_KEY_F_LOGIN
                // constant, and the body is built exactly as in the basic branch.
                isFrontSysParam = ParameterSetting.m_strSysFrontParameter.Contains(m_dicJsonParam[ApiConstants.CS_KEY_SYSPARAM_KEY]);
                if (isFrontSysParam)
                {
                    frontSysParameterModel = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(m_dicJsonParam[ApiConstants.CS_KEY_SYSPARAM_KEY].ToString(), ApiConstants.CS_KEY_F_LOGIN);

                    if (frontSysParameterModel == null)
                    {
                        return null;
                    }
                    else
                    {
                        strValue = frontSysParameterModel.v_value;
                    }

                    //字典2个，kv，params 是个list
                    m_dicParam.Add(ApiConstants.CS_KEY_SCODE, WebSystemManager.Instance.getScode());
                    m_dicParam.Add(ApiConstants.CS_KEY_CCODE, WebSystemManager.Instance.getCcode());
                    m_dicParam.Add(ApiConstants.CS_KEY_OPERATOR_PK, param.jlModel.i_operator_pk);
                    m_dicParam.Add(ApiConstants.CS_KEY_OPERATOR_NAME, param.jlModel.v_operator_name);

                    m_listParam = new List<Dictionary<string, string>>();
                    m_dicOneParam = new Dictionary<string, string>();
                    m_dicOneParam.Add(CS_KEY_KEY, m_dicJsonParam[ApiConstants.CS_KEY_SYSPARAM_KEY].ToString());
                    m_dicOneParam.Add(CS_KEY_VALUE, strValue);
                    m_listParam.Add(m_dicOneParam);

                    m_dicParam.Add(ApiConstants.CS_KEY_PARAMS, m_listParam);

                    returnString = JsonHelper.ToJson(m_dicParam);
                    return returnString;
                }
            }

            // Reached when param or jlModel is null, or when the key is in neither list.
            return null;

        }

        /// <summary>
        /// AddSysParamsDataThreadMethod
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSysParamsDataThreadMethod(HttpRequestParam param)
        {
            string jsonParam;

            String url;
            String result;
            string ccode;
            string message;
            Dictionary<string, Object> responseDataMap;


            if (param == null)
            {
                return;
            }

            jsonParam = param.jsonParam;

            // The URL joins protocol, address, the auth path, the scode and the add-params path,
            // so the scode is sent both in the path and in the body.
            url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                ApiConstants.CS_URL_PATH_AUTH_EDITION +
                WebSystemManager.Instance.getScode() +
                ApiConstants.CS_URL_PATH_ADD_PARAMS;


            LogHelper.WriteDebugLog(typeof(APIAddSysParams), url + "<=uploadparam: " + jsonParam);
            result = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAddSysParams), url + "<=uploadresult: " + result);

            // A null or empty response map ends the call here, before parseResponseData and before
            // any version update.
            responseDataMap = JsonHelper.FromJson<Dictionary<string, Object>>(result);
            if (responseDataMap == null || responseDataMap.Count == 0)
            {
                return;
            }

            // The raw response is handed over before the error code is checked, so this runs for
            // failed uploads as well.
            WebSystemManager.Instance.parseResponseData(result, param);

            ccode = WebSystemManager.getDicValue(responseDataMap, ZENRAREN_HTTP_API_FIELD_ERRORCODE);
            if (ccode == ZENRAREN_HTTP_API_STATUS_VALUE_SUCCESS)
            {
                // Only on the success code is the value under the ccode field parsed as a list of
                // parameter keys with versions.
                parseUpdateDataResult(WebSystemManager.getDicValue(responseDataMap, ApiConstants.ZENRAREN_HTTP_API_FIELD_CCODE));
            }
            else
            {
                message = WebSystemManager.getDicValue(responseDataMap, ApiConstants.ZENRAREN_HTTP_API_FIELD_MESSAGE);
                // Failures are only logged with their code and message; the versions are left
                // unchanged.
                LogHelper.WriteDebugLog(typeof(APIAddSysParams), "upload<param : " + ccode + " " + message);

            }


        }



        /// <summary>
        /// 解析add服务器返回的数据结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResult(string dataString)
        {
            List<VersionParam> updateData;

            // An empty or null list means there are no versions to store.
            updateData = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (updateData == null || updateData.Count == 0)
            {
                return;
            }

            foreach (VersionParam resultParam in updateData)
            {
                sys_basic_parameter _sys_basic_parameter;
                //系统参数表
                _sys_basic_parameter = SystemParameterSettingManager
                    .Instance
                    .jccsGetModel(resultParam.paramKey);

                // Keys with no basic parameter row are skipped, so front-office keys never get a
                // version written here.
                if (_sys_basic_parameter == null)
                {
                    continue;
                }
                // The version arrives as a string and is converted to int before it replaces
                // i_version.
                _sys_basic_parameter.i_version = DataExtensions.ConvertStringToInt(resultParam.version);

                // Each row is saved on its own, one update per returned entry.
                SystemParameterSettingManager.Instance.jccsUpdate(_sys_basic_parameter);
            }




        }




    }
}
