/*
 * Runs four data uploads in the background. Each Start method puts the record into a new worker
 * object and runs that worker's Run on a new thread. Run builds an HttpRequestParam from the
 * record and prepares it with createUploadPath. It then posts the upload directory to the server,
 * parses the JSON reply and, on a success code, passes the reply's versions field to
 * ApplyUploadedVersions. The workers share only the static volatile completion flags, which each
 * shown Run sets on every return path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.BatchUploadManager
{

    public partial class APIBatchUploadData
    {
        /// <summary>
        /// Casts the result of the lookup call for id to string. Most URL paths, folder names, log
        /// prefixes and JSON keys below come from it.
        /// </summary>
        private static string GetUploadText(int id)
        {
            return (string)bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(id);
        }

        /// <summary>
        /// Completion flags of the four background uploads (record kinds 7, 8, 9 and 10) that
        /// loadBatchUploadData waits on.
        /// </summary>
        private static volatile bool basicPayUploadDone;
        private static volatile bool businessUploadDone;
        private static volatile bool publicUploadDone;
        private static volatile bool memberUploadDone;

        /// <summary>基本信息同步上传 (kind 7) on its own thread</summary>
        private static void StartBasedataPayUpload(web_sjscjl jlModel)
        {
            // A new worker per call keeps each thread's record separate, so the threads share
            // nothing but their completion flags.
            BasicPayUploadWorker worker = new BasicPayUploadWorker();
            worker.recordModel = jlModel;
            // The thread is neither joined nor marked as background, so it is a foreground thread
            // that keeps the process alive until Run returns. The caller learns that the upload is
            // finished only through the flag.
            new System.Threading.Thread(worker.Run).Start();
        }

        /// <summary>业务信息同步上传 (kind 8) on its own thread</summary>
        private static void StartBusinessUpload(web_sjscjl jlModel)
        {
            BusinessUploadWorker worker = new BusinessUploadWorker();
            worker.recordModel = jlModel;
            new System.Threading.Thread(worker.Run).Start();
        }

        /// <summary>总部信息同步上传 (kind 9) on its own thread</summary>
        private static void StartPublicUpload(web_sjscjl jlModel)
        {
            PublicUploadWorker worker = new PublicUploadWorker();
            worker.recordModel = jlModel;
            new System.Threading.Thread(worker.Run).Start();
        }

        /// <summary>会员信息同步上传 (kind 10) on its own thread</summary>
        private static void StartMemberUpload(web_sjscjl jlModel)
        {
            MemberUploadWorker worker = new MemberUploadWorker();
            worker.recordModel = jlModel;
            new System.Threading.Thread(worker.Run).Start();
        }

        private sealed partial class BasicPayUploadWorker
        {
            /// <summary>
            /// Set by StartBasedataPayUpload before Thread.Start, so the new thread sees the value.
            /// </summary>
            public web_sjscjl recordModel;

            /// <summary>
            /// Uploads one record's data file and handles the reply. Every path ends by setting
            /// basicPayUploadDone to true, so the upload counts as finished even when it fails.
            /// </summary>
            internal void Run()
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = recordModel;
                param.jsonParam = getSaleBasicInfo2(recordModel);
                // Runs before the post so that whatever it prepares for this record exists when
                // PostIQ reads the upload directory.
                createUploadPath(param, "upload");

                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/Upload/dataUpload" + WebSystemManager.Instance.getScode();
                // The folder is base directory, then a fixed folder, then scode plus a suffix.
                // PostIQ receives that same scode-plus-suffix name as its second argument.
                string uploadDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetUploadText(88522), WebSystemManager.Instance.getScode() + GetUploadText(97610));
                string strResult = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + GetUploadText(97610), uploadDir);
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97658) + url + GetUploadText(88788) + strResult);

                Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strResult);
                // An unparsable or empty reply still counts as finished, but parseResponseData is
                // skipped.
                if (dic == null || dic.Count == 0)
                {
                    basicPayUploadDone = true;
                    return;
                }

                // Runs before the code check, so it sees both success and failure replies.
                WebSystemManager.Instance.parseResponseData(strResult, param);
                string responseCode = WebSystemManager.getDicValue(dic, GetUploadText(5990));
                // Versions are applied only when the code equals the fixed success text. Any other
                // code, including a missing one, goes to the failure log below.
                if (responseCode == GetUploadText(1856))
                {
                    ApplyUploadedVersions(WebSystemManager.getDicValue(dic, GetUploadText(6002)));
                    basicPayUploadDone = true;
                    return;
                }

                string message = WebSystemManager.getDicValue(dic, GetUploadText(6138));
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97758) + responseCode + GetUploadText(6202) + message);
                // Set after the log, so a waiting reader sees the flag only once logging is done.
                basicPayUploadDone = true;
            }
        }

        /// <summary>
        /// The full class is here, unlike the partial workers.
        /// </summary>
        private sealed class BusinessUploadWorker
        {
            public web_sjscjl recordModel;

            /// <summary>
            /// Same flow as BasicPayUploadWorker.Run, but it builds the request body with getUploeadBusiness and
            /// marks the upload finished through businessUploadDone.
            /// </summary>
            internal void Run()
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = recordModel;
                param.jsonParam = getUploeadBusiness(recordModel);
                // Uses a looked-up directory name where the basic worker passes "upload".
                createUploadPath(param, GetUploadText(97848));

                // Built the same way as the basic URL, with a looked-up path in place of
                // "/Upload/dataUpload".
                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + GetUploadText(97880) + WebSystemManager.Instance.getScode();
                string uploadDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetUploadText(88522), WebSystemManager.Instance.getScode() + GetUploadText(97952));
                string strResult = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + GetUploadText(97952), uploadDir);
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97994) + url + GetUploadText(88788) + strResult);

                Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strResult);
                if (dic == null || dic.Count == 0)
                {
                    businessUploadDone = true;
                    return;
                }

                // As in the basic worker, this runs for every non-empty reply, whatever its code.
                WebSystemManager.Instance.parseResponseData(strResult, param);
                string responseCode = WebSystemManager.getDicValue(dic, GetUploadText(5990));
                if (responseCode == GetUploadText(1856))
                {
                    ApplyUploadedVersions(WebSystemManager.getDicValue(dic, GetUploadText(6002)));
                    businessUploadDone = true;
                    return;
                }

                string message = WebSystemManager.getDicValue(dic, GetUploadText(6138));
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(98088) + responseCode + GetUploadText(6202) + message);
                // The failure path still marks the upload finished, so waiting on the flag never
                // depends on success.
                businessUploadDone = true;
            }
        }

        private sealed partial class PublicUploadWorker
        {
            /// <summary>
            /// Filled by StartPublicUpload before its thread starts.
            /// </summary>
            public web_sjscjl recordModel;
        }
    }
}
