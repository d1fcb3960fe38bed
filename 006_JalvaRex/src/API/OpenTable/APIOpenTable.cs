/*
 * Builds an open-table message for an order and posts it to a remote HTTP API. openTable checks
 * the order number and upload permission, then packs upload type 12, a pending record (or a new
 * unsaved one), its message id and the JSON body into one HttpRequestParam. openTableThreadMethod
 * posts that body and then deletes the pending record by its key. LogMsgParam reads the order and
 * then either room or hand data, chosen by i_zffs_type, and serializes the result.
 */
using System;
using System.Threading;
using QuaviNex;
using GarviTro;
using QuaviNex.Core;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using JalvaRex.API.Common;
using GarviTro.BLL.BossManagerment;

namespace JalvaRex.API.OpenTable
{
    public class APIOpenTable
    {
        /// <summary>
        /// Returns silently when the order number is empty or uploads are not allowed. With a
        /// caller-supplied record the post runs on the calling thread and blocks; without one a new
        /// thread sends it and this method returns at once.
        /// </summary>
        public static void openTable(string ddNo, boss_data_update_records jlModel)
        {
            if (string.IsNullOrEmpty(ddNo))
                return;
            if (!BossManager.Instance.isAllowUpload())
                return;

            LogHelper.WriteDebugLog(typeof(APIOpenTable), "****************接口暂停使用********************");
            HttpRequestParam o = new HttpRequestParam();
            o.uploadDataType = 12;
            // Without a pending record an unsaved one stands in, with a new message id, the room
            // type and the current time, so the message can be built; nothing is deleted for it.
            o.jlModel = jlModel ?? new boss_data_update_records { v_dd_no = ddNo, t_create_time = DateTime.Now, v_msg_id = GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID() };
            // The same getMsgId call fills p.msgId inside LogMsgParam, so the parameter object and
            // the JSON body carry the same id.
            o.msgId = BossManager.Instance.getMsgId(o.jlModel.v_msg_id);
            // LogMsgParam returns null whenever a lookup fails, and openTableThreadMethod then
            // treats the request as having nothing to send.
            o.jsonParam = LogMsgParam(ddNo, o);
            if (jlModel != null)
            {
                openTableThreadMethod(o);
            }
            else
            {
                // No reference to the thread is kept and it is never joined.
                Thread thr = new Thread(new ParameterizedThreadStart(openTableThreadMethod));
                thr.Start(o);
            }
            LogHelper.WriteDebugLog(typeof(APIOpenTable), "****************无可启用接口********************");
        }
        /// <summary>
        /// 开台操作
        /// </summary>
        public static void openTableThreadMethod(object obj)
        {
            LogHelper.WriteDebugLog(typeof(APIOpenTable), "*****************开台数据上传开始*************");
            // A null obj passes the cast and is caught below; an object of another type makes the
            // cast throw.
            HttpRequestParam o = (HttpRequestParam)obj;
            if (o == null)
            {
                LogHelper.WriteDebugLog(typeof(APIOpenTable), "*****************开台参数对象为空*************");
                return;
            }

            string jsonParam = o.jsonParam;
            if(string.IsNullOrEmpty(jsonParam))
            {
                LogHelper.WriteDebugLog(typeof(APIOpenTable), "*****************接口参数为空*************");
                // The pending record is deleted even though nothing was posted.
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(o.jlModel.pk);
                return;
            }

            // The URL joins protocol, address and path from BossManager with the OPEN_TABLE
            // endpoint. The response is discarded, and if the post throws, the deletion below is
            // skipped.
            HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + APIDefined.OPEN_TABLE, jsonParam, true, null);
            if (o.jlModel != null)
            {
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(o.jlModel.pk);
            }
            LogHelper.WriteDebugLog(typeof(APIOpenTable), "*****************开台数据上传结束*************");
        }
        /// <summary>
        /// s must be an HttpRequestParam with a non-null jlModel, because its fields are read
        /// through casts below.
        /// </summary>
        private static string LogMsgParam(String ddNo,object s)
        {
            if (string.IsNullOrEmpty(ddNo))
                return null;
            OpenTableParam p = new OpenTableParam();
            bill_order_data billModel = BillsManager.Instance.GetBillOrderDataModel(ddNo);
            if (billModel == null)
                return null;
            base_room_Info roomInfoModel = null;
            base_room_type czlxModel = null;
            base_room_area czqyModel = null;
            base_hand_info handModel = null;
            base_hand_type handType = null;
            // A value of 0 reads room data and 1 reads hand data; any other value, including null,
            // skips both lookups and leaves the czzl, czlx and czqy fields unset.
            int? zffsType = ((HttpRequestParam)s).jlModel.i_zffs_type;
            if (zffsType == 0)
            {
                roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(billModel.i_room_pk.Value);
                if (roomInfoModel == null)
                    return null;
                czlxModel = RoomInfoManager.Instance.GetRoomTypeModel(roomInfoModel.i_czlx_pk.Value);
                if (czlxModel == null)
                    return null;
                czqyModel = RoomInfoManager.Instance.GetRoomAreaModel(roomInfoModel.i_czqy_pk.Value);
                if (czqyModel == null)
                    return null;
            }
            else if (zffsType == 1)
            {
                handModel = HandManager.Instance.GetHandModel(billModel.i_hand_pk.Value);
                if (handModel == null)
                    return null;
                handType = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
                if (handType == null)
                    return null;
                // For a hand, the area comes from the hand's own area key rather than from a room.
                czqyModel = RoomInfoManager.Instance.GetRoomAreaModel(handModel.i_room_area_pk);
                if (czqyModel == null)
                    return null;
            }
            p.sessionId = BossManager.Instance.getSessionId();
            if (zffsType == 0)
            {
                p.czzlNo = roomInfoModel.v_no;
                p.czzlName = billModel.v_room_name;
                p.czlxNo = czlxModel.v_no;
                p.czlxName = czlxModel.v_name;
                p.czqyNo = czqyModel.v_no;
                p.czqyName = czqyModel.v_name;
            }
            else if (zffsType == 1)
            {
                p.czzlNo = handModel.v_no;
                p.czzlName = handModel.v_name;
                p.czlxNo = handType.v_no;
                p.czlxName = handType.v_name;
                p.czqyNo = czqyModel.v_no;
                p.czqyName = czqyModel.v_name;
            }
            p.baseType = zffsType.Value.ToString();
            p.ddNo = billModel.v_no;
            // people and numPeople both come from i_people.
            p.people = billModel.i_people.ToString();
            p.numPeople = billModel.i_people.ToString();
            p.ktTime = ToolsFunction.timeToTimeStamp(billModel.t_open_room_time);
            p.serverNo = billModel.i_yx_pk.ToString();
            // A null name becomes an empty string, while v_operator_name is passed on as it is.
            p.serverName = (billModel.v_yx_name == null ? "" : billModel.v_yx_name);
            p.operatorNo = BossManager.getOperatorNo(billModel.i_operator_pk.Value);
            p.operatorName = billModel.v_operator_name;
            // sortNum is taken from the record's creation time, not the send time, so a record
            // sent late keeps its original position in the order.
            p.sortNum = TimeStampHelper.CurrentTimeStamp(((HttpRequestParam)s).jlModel.t_create_time, true).ToString();
            p.msgId = BossManager.Instance.getMsgId(((HttpRequestParam)s).jlModel.v_msg_id);
            return JsonHelper.ToJson(p);
        } 
    }
}
