/*
 * Builds and posts a table-update upload for one boss_data_update_records row.
 * uploadAllUpdateTableData checks that BossManager allows uploads, fills an HttpRequestParam with
 * a msgId, the row and the JSON that updateTableInfo builds, and then passes it to
 * sendUploadTableDataByThread. That method posts the JSON to the updateTable endpoint, judges
 * success from the errcode in the reply, and passes the outcome to
 * BossManager.fixedUploadBossDataResponse.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BossManagerment;
using QuaviNex.Common;
using QuaviNex.Log;
using QuaviNex.Core;
using JalvaRex.API;
using JalvaRex.API.Common;

namespace JalvaRex.API.UploadTable
{
    //更新数据
    public class APIUploadUpdateTable
    {
        //上传所有更新桌台记录
        public static void uploadAllUpdateTableData(boss_data_update_records jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            // When uploads are not allowed, the row is left untouched and nothing is logged or
            // sent.
            if (BossManager.Instance.isAllowUpload())
            {
                LogHelper.WriteDebugLog(typeof(APIUploadUpdateTable), "uploadAllUpdateTableData - start");
                var distributeParam = new HttpRequestParam();
                distributeParam.uploadDataType = 10;
                distributeParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
                distributeParam.jlModel = jlModel;
                distributeParam.jsonParam = updateTableInfo(jlModel, distributeParam.msgId);
                sendUploadTableDataByThread(distributeParam);
                LogHelper.WriteDebugLog(typeof(APIUploadUpdateTable), "uploadAllUpdateTableData - end");
            }
        }

        //发送上传数据
        static void sendUploadTableDataByThread(object o)
        {
            LogHelper.WriteDebugLog(typeof(APIUploadUpdateTable), "updateTable - start");
            HttpRequestParam param = (HttpRequestParam)o;
            if (param == null)
            {
                LogHelper.WriteDebugLog(typeof(APIUploadUpdateTable), "updateTable - param is null");
                return;
            }
            string jsonParam = param.jsonParam;
            if (string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(APIUploadUpdateTable), "updateTable - jsonParam is empty");
                // With no JSON to post, the stored record is removed by its pk, no request is made
                // and fixedUploadBossDataResponse is not called.
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(((boss_data_update_records)param.jlModel).pk);
                return;
            }
            // The URL joins BossManager's protocol, address and path constants with "updateTable".
            string rstJson = HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "updateTable", jsonParam, true, (Dictionary<string, string>)null);
            bool isSuccess = false;
            if (!string.IsNullOrEmpty(rstJson))
            {
                Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(rstJson);
                // Success needs a non-empty parsed reply whose errcode passes
                // isHttpResponseSuccess; an empty reply, a null or empty dictionary, or a rejected
                // errcode leaves isSuccess false.
                if (dicResult != null && dicResult.Count > 0 && BossManager.isHttpResponseSuccess(BossManager.getDicValue(dicResult, "errcode")))
                {
                    isSuccess = true;
                }
            }
            // This is called for both outcomes, so BossManager handles the record after a failure
            // as well as after a success.
            BossManager.fixedUploadBossDataResponse(param, isSuccess);
            LogHelper.WriteDebugLog(typeof(APIUploadUpdateTable), "updateTable - end");
        }

        //组织桌台信息数据用于上传
        private static string updateTableInfo(object jlModel, object uploadId)
        {
            if (jlModel == null) return null;
            var distributeParam = new UpdateTable();
            distributeParam.msgId = BossManager.Instance.getMsgId(((boss_data_update_records)jlModel).v_msg_id);
            distributeParam.sessionId = BossManager.Instance.getSessionId();
            // sortNum is the row's t_create_time, turned into a timestamp by TimeStampHelper and
            // sent as a string.
            distributeParam.sortNum = TimeStampHelper.CurrentTimeStamp(((boss_data_update_records)jlModel).t_create_time, true).ToString();

            var tableInfoParam = new UpdateTableParam();
            tableInfoParam.no = ((boss_data_update_records)jlModel).v_dd_no;
            tableInfoParam.name = ((boss_data_update_records)jlModel).v_hy_name;
            tableInfoParam.czlxNo = ((boss_data_update_records)jlModel).v_hy_lx_no;
            tableInfoParam.czqyNo = ((boss_data_update_records)jlModel).v_card_no;
            // v_card_no is converted to an int for the area lookup; a value that Convert.ToInt32
            // cannot parse throws, and nothing in this class catches it.
            var areaModel = RoomInfoManager.Instance.GetRoomAreaModel(System.Convert.ToInt32(((boss_data_update_records)jlModel).v_card_no));
            // If no area or type model is found, czqyName or czlxName is left unset.
            if (areaModel != null)
            {
                tableInfoParam.czqyName = areaModel.v_name;
            }
            var typeModel = RoomInfoManager.Instance.GetRoomTypeModel(System.Convert.ToInt32(((boss_data_update_records)jlModel).v_hy_lx_no));
            if (typeModel != null)
            {
                tableInfoParam.czlxName = typeModel.v_name;
            }
            tableInfoParam.numPeople = ((boss_data_update_records)jlModel).v_phone;
            // Updates always send disable as "0".
            tableInfoParam.disable = "0";
            distributeParam.tableInfo = tableInfoParam;
            return JsonHelper.ToJson(distributeParam);
        }
    }
}
