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
        /// Looks up a text by numeric id. The cast holds only if the lookup returns a string for
        /// every id used here.
        /// </summary>
        private static string GetUploadText(int id)
        {
            return (string)bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(id);
        }

        /// <summary>
        /// Completion flags of the four background uploads (record kinds 7, 8, 9 and 10) that
        /// loadBatchUploadData waits on.
        /// </summary>
        private static volatile bool poII0S5EI2;
        private static volatile bool s24I7OgTwj;
        private static volatile bool OdEItHK20h;
        private static volatile bool T71IX4VLPN;

        /// <summary>基本信息同步上传 (kind 7) on its own thread</summary>
        private static void StartBasedataPayUpload(web_sjscjl jlModel)
        {
            f4CNiAgAIewait8S8DD worker = new f4CNiAgAIewait8S8DD();
            worker.rwbxU4SnWT = jlModel;
            new System.Threading.Thread(worker.COfxfNjPYy).Start();
        }

        /// <summary>业务信息同步上传 (kind 8) on its own thread</summary>
        private static void StartBusinessUpload(web_sjscjl jlModel)
        {
            jFrbV0gmCBvGFeaPSla worker = new jFrbV0gmCBvGFeaPSla();
            worker.eo5x7rbLA0 = jlModel;
            new System.Threading.Thread(worker.dtjx0kjCFn).Start();
        }

        /// <summary>总部信息同步上传 (kind 9) on its own thread</summary>
        private static void StartPublicUpload(web_sjscjl jlModel)
        {
            PublicUploadWorker worker = new PublicUploadWorker();
            worker.gjfxXYsuJh = jlModel;
            new System.Threading.Thread(worker.Run).Start();
        }

        /// <summary>会员信息同步上传 (kind 10) on its own thread</summary>
        private static void StartMemberUpload(web_sjscjl jlModel)
        {
            MemberUploadWorker worker = new MemberUploadWorker();
            worker.recordModel = jlModel;
            new System.Threading.Thread(worker.Run).Start();
        }

        private sealed partial class f4CNiAgAIewait8S8DD
        {
            public web_sjscjl rwbxU4SnWT;

            /// <summary>
            /// Uploads one record's data file and handles the reply. Every path ends by setting
            /// poII0S5EI2 to true, so the upload counts as finished even when it fails.
            /// </summary>
            internal void COfxfNjPYy()
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = rwbxU4SnWT;
                param.jsonParam = getSaleBasicInfo2(rwbxU4SnWT);
                createUploadPath(param, "upload");

                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/Upload/dataUpload" + WebSystemManager.Instance.getScode();
                // The local folder and the file name passed in the next call are both built from
                // the same store code, so the two must stay in step.
                string uploadDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetUploadText(88522), WebSystemManager.Instance.getScode() + GetUploadText(97610));
                string strResult = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + GetUploadText(97610), uploadDir);
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97658) + url + GetUploadText(88788) + strResult);

                Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strResult);
                // A null or empty reply is not treated as an error here: it marks the upload
                // finished and logs no code or message.
                if (dic == null || dic.Count == 0)
                {
                    poII0S5EI2 = true;
                    return;
                }

                // The full reply goes to parseResponseData before the code is checked, so it runs
                // for both successful and failed codes.
                WebSystemManager.Instance.parseResponseData(strResult, param);
                string responseCode = WebSystemManager.getDicValue(dic, GetUploadText(5990));
                // Only this one code counts as success. Any other code, including null, falls
                // through to the failure log.
                if (responseCode == GetUploadText(1856))
                {
                    ApplyUploadedVersions(WebSystemManager.getDicValue(dic, GetUploadText(6002)));
                    poII0S5EI2 = true;
                    return;
                }

                string message = WebSystemManager.getDicValue(dic, GetUploadText(6138));
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97758) + responseCode + GetUploadText(6202) + message);
                poII0S5EI2 = true;
            }
        }

        private sealed class jFrbV0gmCBvGFeaPSla
        {
            public web_sjscjl eo5x7rbLA0;

            /// <summary>
            /// Same flow as COfxfNjPYy, but it builds the request body with getUploeadBusiness and
            /// marks the upload finished through s24I7OgTwj.
            /// </summary>
            internal void dtjx0kjCFn()
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = eo5x7rbLA0;
                param.jsonParam = getUploeadBusiness(eo5x7rbLA0);
                createUploadPath(param, GetUploadText(97848));

                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + GetUploadText(97880) + WebSystemManager.Instance.getScode();
                string uploadDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetUploadText(88522), WebSystemManager.Instance.getScode() + GetUploadText(97952));
                string strResult = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + GetUploadText(97952), uploadDir);
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97994) + url + GetUploadText(88788) + strResult);

                Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strResult);
                if (dic == null || dic.Count == 0)
                {
                    s24I7OgTwj = true;
                    return;
                }

                WebSystemManager.Instance.parseResponseData(strResult, param);
                string responseCode = WebSystemManager.getDicValue(dic, GetUploadText(5990));
                // Only this one code is treated as success.
                if (responseCode == GetUploadText(1856))
                {
                    ApplyUploadedVersions(WebSystemManager.getDicValue(dic, GetUploadText(6002)));
                    s24I7OgTwj = true;
                    return;
                }

                string message = WebSystemManager.getDicValue(dic, GetUploadText(6138));
                LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(98088) + responseCode + GetUploadText(6202) + message);
                s24I7OgTwj = true;
            }
        }

        private sealed partial class PublicUploadWorker
        {
            public web_sjscjl gjfxXYsuJh;
        }
    }
}
