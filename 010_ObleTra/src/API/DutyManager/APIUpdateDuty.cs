/*
 * Sends one duty record to a remote HTTP API and saves the version the API returns. UpdateDuty
 * wraps the upload record in an HttpRequestParam. CreateJson looks up the duty named by the
 * record's v_info and builds a JSON dictionary from the operator, the scode and the duty's number,
 * name and sort order. HandleDutyUpdate posts that JSON, logs the request and the response, and
 * passes the response to WebSystemManager. On a success code it hands a nested value to
 * UpdateDutyVersion, which writes the parsed version back to the duty; any other code is only
 * logged.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using DutyInfoManager = GarviTro.BLL.BaseDataManagement.DutyManager;

namespace ObleTra.API.DutyManager
{
    public class APIUpdateDuty
    {
        /// <summary>
        /// 上传值班信息,把字段和值封装到集合里传入
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateDuty(web_sjscjl jlModel)
        {
            // A null record returns at once, with nothing sent and nothing deleted.
            if (null == jlModel)
            {
                return;
            }

            var paramValue = new HttpRequestParam();
            paramValue.jlModel = jlModel;

            //生成Json
            paramValue.jsonParam = CreateJson(paramValue);

            // CreateJson returns null only when no duty matches v_info, so the upload record is
            // deleted by its pk and no request is made.
            if (null == paramValue.jsonParam)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            HandleDutyUpdate(paramValue);
        }

        /// <summary>
        /// The parameter is typed as object, but every access casts it to HttpRequestParam, so any
        /// other argument throws InvalidCastException.
        /// </summary>
        private static string CreateJson(object o)
        {
            //获取值
            base_duty_info model = (base_duty_info)DutyInfoManager.Instance.GetDutyInfoModel(((HttpRequestParam)o).jlModel.v_info);
            if (null == model)
            {
                return null;
            }
            var dic = new Dictionary<string, object>();
            dic.Add(GetString(7358), ((HttpRequestParam)o).jlModel.i_operator_pk);
            dic.Add(GetString(7386), ((HttpRequestParam)o).jlModel.v_operator_name);
            dic.Add(GetString(14870), WebSystemManager.Instance.getScode());
            dic.Add(GetString(6828), model.v_no);
            dic.Add(GetString(6836), model.v_name);
            dic.Add(GetString(36386), model.i_sort_num);
            return JsonHelper.ToJson(dic);
        }

        private static void HandleDutyUpdate(object o)
        {
            var paramValue = (HttpRequestParam)o;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + GetString(75294);
            LogHelper.WriteDebugLog(GetLogType(), GetString(75350) + url + GetString(5838) + paramValue.jsonParam);
            // The whole param object is passed, not only jsonParam.
            string result = (string)HttpRequestManager.HttpPostRequest(paramValue, url);
            LogHelper.WriteDebugLog(GetLogType(), GetString(75350) + url + GetString(7586) + result);
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty dictionary ends here, with no parseResponseData call, no version
            // update and no error log.
            if (null == dic || dic.Count == 0)
            {
                return;
            }
            WebSystemManager.Instance.parseResponseData(result, paramValue);
            string code = WebSystemManager.getDicValue(dic, GetString(5990));
            // Only this one code counts as success; any other code is logged together with the
            // message field.
            if (code == GetString(1856))
            {
                //回馈成功
                UpdateDutyVersion(WebSystemManager.getDicValue(dic, GetString(6002)));
                return;
            }
            string message = WebSystemManager.getDicValue(dic, GetString(6138));
            LogHelper.WriteDebugLog(GetLogType(), GetString(75412) + code + GetString(6202) + message); //写入日志
        }

        private static void UpdateDutyVersion(object o)
        {
            //执行业务逻辑
            VersionParam p = JsonHelper.FromJson<VersionParam>((string)o);
            // The parsed p.no selects the duty; if no duty matches, nothing is saved.
            base_duty_info bdu = (base_duty_info)DutyInfoManager.Instance.GetDutyInfoModel(p.no); //值班工号
            if (null == bdu) return;
            // The version string is converted to int and stored as a nullable int before the duty
            // is saved.
            bdu.i_version = new int?(DataExtensions.ConvertStringToInt(p.version));
            DutyInfoManager.Instance.UpdateDutyInfo(bdu); //不为空则更新数据
        }

        /// <summary>
        /// Resolves an id to a string at runtime; every dictionary key, the URL suffix and the log
        /// text here come from it.
        /// </summary>
        private static string GetString(int id)
        {
            return (string)bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(id);
        }

        /// <summary>
        /// The returned type is used as the log category for every message in this class.
        /// </summary>
        private static Type GetLogType()
        {
            return Type.GetTypeFromHandle(e35O2MdyeL6QqNQD5cc.P0eJV5dThiRLnm7HOfB.ehbNRPEBjljXN(33554855));
        }
    }
}
