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
        /// 基础数据同步上传 (record kind 6), run before the other kinds and waited for: the same
        /// flow as the kind-7 worker, but synchronous. True when the cloud answers the success
        /// code; the reply's data (the versions the cloud now holds) is then applied locally.
        /// </summary>
        private static bool UploadBasicData(HttpRequestParam param)
        {
            createUploadPath(param, "basic");

            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/Upload/dataUpload" + WebSystemManager.Instance.getScode();
            string uploadDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetUploadText(88522), WebSystemManager.Instance.getScode() + GetUploadText(97610));
            string strResult = HttpUploadClient.PostIQ(url, WebSystemManager.Instance.getScode() + GetUploadText(97610), uploadDir);
            LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97658) + url + GetUploadText(88788) + strResult);

            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strResult);
            if (dic == null || dic.Count == 0)
            {
                return false;
            }
            WebSystemManager.Instance.parseResponseData(strResult, param);
            string responseCode = WebSystemManager.getDicValue(dic, GetUploadText(5990));
            if (responseCode == GetUploadText(1856))
            {
                ApplyUploadedVersions(WebSystemManager.getDicValue(dic, GetUploadText(6002)));
                return true;
            }
            string message = WebSystemManager.getDicValue(dic, GetUploadText(6138));
            LogHelper.WriteDebugLog(typeof(APIBatchUploadData), GetUploadText(97758) + responseCode + GetUploadText(6202) + message);
            return false;
        }

        /// <summary>
        /// Applies the data of a successful full-upload reply: for each uploaded section the cloud
        /// returns the versions it now holds, under the section's name, and each list goes to the
        /// version updater of that table. Sections the reply does not carry are left alone.
        /// </summary>
        private static void ApplyUploadedVersions(string data)
        {
            Dictionary<string, object> sections = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(data);
            if (sections == null || sections.Count == 0)
            {
                return;
            }
            Dictionary<string, Action<object>> updaters = new Dictionary<string, Action<object>>
            {
                { FdTableNamesDefind.projectTypeInf, UpdateServiceTypeVersion },
                { FdTableNamesDefind.serverRulesReservation, UpdateServerItemVersion },
                { FdTableNamesDefind.projectServices, UpdateGoodsInfoVersion },
                { FdTableNamesDefind.posts, UpdateDutyInfoVersion },
                { FdTableNamesDefind.roomArea, UpdateRoomAreaVersion },
                { FdTableNamesDefind.ServiceStaffRelations, UpdateRoomTypeVersion },
                { "table_jbfjxx", UpdateRoomInfoVersion },
                { FdTableNamesDefind.goodsType, UpdateGoodsTypeVersion },
            };
            foreach (KeyValuePair<string, Action<object>> updater in updaters)
            {
                string versions = WebSystemManager.getDicValue(sections, updater.Key);
                if (!string.IsNullOrEmpty(versions))
                {
                    updater.Value(versions);
                }
            }
        }

        /// <summary>
        /// After every requested kind of a full upload has finished, the upload request (ztsc)
        /// is served, so the next sync does not upload everything again.
        /// </summary>
        private static void ClearUploadRequest(WebSystemManager manager)
        {
            WebSystemManager.ztsc = 0;
        }
    }
}
