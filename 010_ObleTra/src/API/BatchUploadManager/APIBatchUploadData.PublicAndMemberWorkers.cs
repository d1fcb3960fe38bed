/*
 * Uploads two full data sets, public and member, to a web service through two worker classes that
 * follow the same sequence: build an HttpRequestParam from the worker's record, prepare the
 * upload, post a JSON file named after the service code, then read the reply. A reply whose error
 * code is "000000" hands its data section to ApplyUploadedVersions. Each worker sets its own done
 * flag on every path that returns normally, including an empty reply and an error reply, so the
 * flag marks that the attempt finished, not that it succeeded. Three small filter classes each
 * hold one parameter and expose an IsMatch predicate over goods types or basic parameters.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.ParamManager;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.EvsaNo;
using System.IO;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 全量上传公共数据
        /// </summary>
        private sealed partial class PublicUploadWorker
        {
            /// <summary>
            /// Runs one public-data upload. createUploadPath is called after jlModel and jsonParam
            /// are set and before the post, so the request param it receives is already filled.
            /// </summary>
            internal void Run()
            {
                HttpRequestParam httpParam = new HttpRequestParam();
                Dictionary<string, object> outDic = null;
                string responseContent = null;
                //字典
                httpParam.jlModel = recordModel;
                //返回的json字符串
                httpParam.jsonParam = getUploeadPublic(recordModel);
                //记本地日志
                createUploadPath(httpParam, EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PATH_UPLOAD_PUBLIC_DATA);

                // The URL ends with the service code from getScode; the member worker builds an
                // identical URL.
                string url = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                    + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PATH + WebSystemManager.Instance.getScode();
                // Full local path of the JSON file to post, joined from three parts: the base
                // directory, the API file folder, and scode plus the data JSON suffix.
                string dataParams = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    WebSystemManager.ZENRAREN_HTTP_API_FILE_PATH,
                    WebSystemManager.Instance.getScode() + WebSystemManager.ZENRAREN_HTTP_API_SUFFIX_DATA_JSON);

                // The file name and its full path are passed separately; the name is rebuilt from
                // the same two parts used at the end of dataParams.
                responseContent = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + WebSystemManager.ZENRAREN_HTTP_API_SUFFIX_DATA_JSON, dataParams);
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), "全量上传公共数据请求：" + url + "，返回：" + responseContent);

                // A null or empty dictionary ends the run with the flag set, and skips both
                // parseResponseData and the error-code check.
                outDic = JsonHelper.FromJson<Dictionary<string, object>>(responseContent);
                if (outDic == null || outDic.Count == 0)
                {
                    publicUploadDone = true;
                    return;
                }

                // The full response text is parsed together with the request param before the
                // error code is read, so this runs on both success and error replies.
                WebSystemManager.Instance.parseResponseData(responseContent, httpParam);

                string error_code = WebSystemManager.getDicValue(outDic, WebSystemManager.RESULT_PARAM_ERROR_CODE);
                // Only "000000" passes the data section on; any other code, including a missing
                // one, falls to the logging branch.
                if (error_code == "000000")
                {
                    ApplyUploadedVersions(WebSystemManager.getDicValue(outDic, WebSystemManager.RESULT_PARAM_DATA));
                    publicUploadDone = true;
                }
                else
                {
                    string error_msg = WebSystemManager.getDicValue(outDic, "error_msg");
                    LogHelper.WriteDebugLog(typeof(APIBatchUploadData), "全量上传公共数据返回失败：" + error_code + "，" + error_msg);
                    publicUploadDone = true;
                }
            }
        }

        /// <summary>
        /// 全量上传会员数据
        /// </summary>
        private sealed class MemberUploadWorker
        {
            /// <summary>
            /// Record the upload is built from. It must be set before Run, since it becomes jlModel
            /// and is the input to getUploeadMember.
            /// </summary>
            public web_sjscjl recordModel;

            /// <summary>
            /// Same steps as the public worker. It differs only in the JSON builder, the path
            /// constant given to createUploadPath, the log text and the flag it sets.
            /// </summary>
            internal void Run()
            {
                HttpRequestParam httpParam = new HttpRequestParam();
                Dictionary<string, object> outDic=null;
                //字典
                httpParam.jlModel = recordModel;
                //返回的json字符串
                httpParam.jsonParam = getUploeadMember(recordModel);
                //记本地日志
                createUploadPath(httpParam, EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PATH_UPLOAD_MEMBER_DATA);


                string url = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PATH
                    + WebSystemManager.Instance.getScode();
                string dataParams = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    WebSystemManager.ZENRAREN_HTTP_API_FILE_PATH,
                    WebSystemManager.Instance.getScode() + WebSystemManager.ZENRAREN_HTTP_API_SUFFIX_DATA_JSON);

                var responseContent = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + WebSystemManager.ZENRAREN_HTTP_API_SUFFIX_DATA_JSON, dataParams);
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), "全量上传会员数据请求：" + url + "，返回：" + responseContent);

                outDic = JsonHelper.FromJson<Dictionary<string, object>>(responseContent);
                // As in the public worker, a reply with no content still marks the member upload
                // as done.
                if (outDic == null || outDic.Count == 0)
                {
                    memberUploadDone = true;
                    return;
                }

                WebSystemManager.Instance.parseResponseData(responseContent, httpParam);

                string error_code = WebSystemManager.getDicValue(outDic, WebSystemManager.RESULT_PARAM_ERROR_CODE);
                if (error_code == "000000")
                {
                    ApplyUploadedVersions(WebSystemManager.getDicValue(outDic, WebSystemManager.RESULT_PARAM_DATA));
                    memberUploadDone = true;
                }
                else
                {
                    string error_msg = WebSystemManager.getDicValue(outDic, "error_msg");
                    LogHelper.WriteDebugLog(typeof(APIBatchUploadData), "全量上传会员数据返回失败：" + error_code + "，" + error_msg);
                    memberUploadDone = true;
                }
            }
        }

        /// <summary>
        /// Holds a VersionParam so IsMatch can serve as a predicate. versionParam must be assigned
        /// first, or IsMatch throws a NullReferenceException.
        /// </summary>
        private sealed class FirstVersionNoFilter
        {
            public VersionParam versionParam;

            /// <summary>
            /// Matches a goods type whose v_no equals the version number held in versionParam.
            /// </summary>
            internal bool IsMatch(base_goods_type o)
            {
                return o.v_no == versionParam.no;
            }
        }

        /// <summary>
        /// Same test as FirstVersionNoFilter, kept as a separate class with its own versionParam.
        /// </summary>
        private sealed class SecondVersionNoFilter
        {
            public VersionParam versionParam;

            internal bool IsMatch(base_goods_type o)
            {
                return o.v_no == versionParam.no;
            }
        }

        private sealed partial class SettingKeyFilter
        {
            public SettingParam settingParam;

            /// <summary>
            /// Matches a basic parameter whose v_key equals the paramKey of settingParam, which
            /// must be set before use.
            /// </summary>
            internal bool IsMatch(sys_basic_parameter o)
            {
                return o.v_key == settingParam.paramKey;
            }
        }
    }
}
