/*
 * Builds a table-status message for one pending update record, posts it as JSON to a remote HTTP
 * endpoint, and then deletes that record. updateTableStatus checks the record and whether uploads
 * are allowed. It fills an HttpRequestParam with upload type 13 and a message id, gets the body
 * from buildJsonParam, and passes everything to postTableStatus. buildJsonParam looks up the room
 * and its linked hands and adds up order and paid amounts. postTableStatus sends the body, or
 * skips the send when the body is empty, and removes the record by its pk in both cases.
 */
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalvaRex.API.Common;

namespace JalvaRex.API.UpdateTableStatus
{
    public class APIUpdateTableStatus
    {
        // 更新台牌状态接口调用
        public static void updateTableStatus(boss_data_update_records jlModel)
        {
            // A null record or a refused upload returns at once, and the record is neither posted
            // nor deleted.
            if (jlModel == null || !BossManager.Instance.isAllowUpload())
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIUpdateTableStatus), "更新台牌状态接口调用:开始");

            HttpRequestParam param = new HttpRequestParam();

            // 消息体参数的特殊定义
            param.uploadDataType = 13;

            // The message id is derived from the record's v_msg_id, and buildJsonParam derives it
            // again the same way for the JSON body.
            param.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            param.jlModel = jlModel;

            // 数据处理
            param.jsonParam = buildJsonParam(jlModel, param);

            // 推送数据
            postTableStatus(param);

            LogHelper.WriteDebugLog(typeof(APIUpdateTableStatus), "更新台牌状态接口调用:结束");
        }

        /// <summary>
        /// The record's i_zffs_type, cast to int, is the key for both the room lookup and the
        /// linked-hand lookup. A null return means no room was found, and postTableStatus then
        /// deletes the record without posting.
        /// </summary>
        private static string buildJsonParam(boss_data_update_records jlModel, HttpRequestParam requestParam)
        {
            // 获取台位信息
            base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel((int)jlModel.i_zffs_type);
            if (roomInfo == null)
            {
                return null;
            }

            // 关联台牌列表
            List<base_hand_info> handList = HandManager.Instance.GetRoomPkHandInfoModelList((int)jlModel.i_zffs_type);

            // The order total starts from the room's own order amount, and amounts from linked
            // hands are added to it.
            decimal dd_pay_total = roomInfo.f_dd_money.Value;
            decimal pay_total = new decimal();

            // Only hands with i_status 1 count. For example, a room of 100 with active hands of 30
            // and 20 gives ddMoney "150.00", and ysMoney is the sum of those hands' paid amounts.
            // If hands exist but none is active, the room's own paid amount is not used and
            // ysMoney is "0.00".
            if (handList != null
                && handList.Count > 0)
            {
                foreach (base_hand_info item in handList)
                {
                    if (item.i_status == 1)
                    {
                        dd_pay_total += item.f_dd_money.Value;

                        bill_order_data tempModel = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                        if (tempModel != null)
                        {
                            pay_total += tempModel.f_payed_money.Value;
                        }
                    }
                }
            }
            else
            {
                // 不存在关联的情况
                // 获取台位订单的已收金额
                bill_order_data billMainModel = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
                // When the room's order is not found, it adds 0 to the paid total.
                pay_total += (billMainModel != null ? billMainModel.f_payed_money.Value : 0);
            }


            APIUpdateTableStatusParam param = new APIUpdateTableStatusParam();

            param.sessionId = BossManager.Instance.getSessionId();
            param.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            // The send sequence number is a timestamp made from the record's creation time, not
            // from the current time.
            param.sortNum = TimeStampHelper.CurrentTimeStamp(requestParam.jlModel.t_create_time, true).ToString();
            param.czzlNo = roomInfo.v_no;
            param.ddNo = roomInfo.v_dd_no;
            // "f2" formats each amount with exactly two decimals.
            param.ddMoney = dd_pay_total.ToString("f2");
            param.spMoney = roomInfo.f_sp_money.Value.ToString("f2");
            param.roomMoney = roomInfo.f_room_money.Value.ToString("f2");
            param.ysMoney = pay_total.ToString("f2");
            param.fwMoney = roomInfo.f_fwf_money.Value.ToString("f2");
            param.status = roomInfo.i_status.Value.ToString();
            param.ktTime = ToolsFunction.timeToTimeStamp(roomInfo.t_kaitai_time.Value);

            return JsonHelper.ToJson(param);
        }

        /// <summary>
        /// The argument is cast to HttpRequestParam, so a null argument reaches the null check
        /// below.
        /// </summary>
        private static void postTableStatus(object jlModel_)
        {
            LogHelper.WriteDebugLog(typeof(APIUpdateTableStatus), "更新台牌状态接口调用:推送数据");

            HttpRequestParam param_ = (HttpRequestParam)jlModel_;
            if (param_ == null)
            {
                LogHelper.WriteDebugLog(typeof(APIUpdateTableStatus), "更新台牌状态接口调用:输入参数为空：");
                return;
            }

            string jsonStr = param_.jsonParam;
            if (string.IsNullOrEmpty(jsonStr))
            {
                LogHelper.WriteDebugLog(typeof(APIUpdateTableStatus), "更新台牌状态接口调用:传输字符串为空：");
                // An empty body, such as the one produced when the room is missing, discards the
                // record without any request.
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(param_.jlModel.pk);
                return;
            }

            // The URL is protocol + address + path + "updateTableStatus". The response is not
            // inspected, so the record is deleted whatever the outcome.
            HttpHelper.PostDataGetHtml(BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS
                + BossManager.ZENRAREN_HTTP_API_PATH + "updateTableStatus", jsonStr, true, (Dictionary<string, string>)null);

            if (param_.jlModel != null)
            {
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(param_.jlModel.pk);
            }

            LogHelper.WriteDebugLog(typeof(APIUpdateTableStatus), "更新台牌状态接口调用:推送完成");
        }
    }

    // 标准通讯协议
    public class APIUpdateTableStatusParam
    {
        public string sessionId;//会话ID
        public string msgId;//消息ID
        public string sortNum;//发送序列号
        public string czzlNo;//操作子类No(台位编号)
        public string ddNo;// 订单编号
        public string ddMoney;// 订单金额
        public string spMoney;// 实结金额
        public string roomMoney; //房费金额
        public string ysMoney; //已收金额
        public string fwMoney; // 服务费金额
        public string status;// 台位状态
        public string ktTime; // 开台时间

        /// <summary>
        /// Every field starts as an empty string, so none is null before buildJsonParam fills it.
        /// </summary>
        public APIUpdateTableStatusParam()
        {
            sessionId = "";
            msgId = "";
            sortNum = "";
            czzlNo = "";
            ddNo = "";
            ddMoney = "";
            spMoney = "";
            roomMoney = "";
            ysMoney = "";
            fwMoney = "";
            status = "";
            ktTime = "";
        }
    }
}
