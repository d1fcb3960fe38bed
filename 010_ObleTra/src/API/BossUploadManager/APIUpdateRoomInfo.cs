/*
 * Builds and sends one upload of a hand's or a room's current billing state, taken from a pending
 * upload record whose v_info JSON names the target through boxid, handid or roomid. UpdateRoomInfo
 * drives the flow: parseRoomInfoRequestDataParams loads the hand or room and its orders and turns
 * them into a JSON payload, and sendPostHttpsDataParams posts that payload and hands the reply to
 * WebSystemManager. If no payload can be built because the hand or room is not found, the record
 * is deleted as though it had been uploaded. The v_info JSON is parsed once in each of
 * UpdateRoomInfo and the payload builder, and both read boxid from it.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// Holds no state, and every member is static, so calls for different records do not share data
    /// here.
    /// </summary>
    public class APIUpdateRoomInfo
    {
        #region//-----发送包间情况接口
        /// <summary>
        /// 发送包间情况接口
        /// </summary>
        /// <param name="jlModel">包间上传记录</param>
        public static void UpdateRoomInfo(web_sjscjl jlModel)
        {
            // A null record returns without sending anything and without deleting anything.
            if (jlModel == null)
            {
                //没有数据上传
                return;
            }

            // The record goes inside requestParam, which is passed both to HttpPostRequest and to
            // parseResponseData, so the reply is handled against the same record.
            HttpRequestParam requestParam = new HttpRequestParam();
            requestParam.jlModel = jlModel;
            //1.获取请求 参数字符串
            requestParam.jsonParam = parseRoomInfoRequestDataParams(jlModel);
            //2.发送post请求
            if (requestParam.jsonParam != null)
            {
                // boxid is read again here because the payload builder returns only the JSON
                // string, and the sender needs boxid to choose the endpoint.
                Dictionary<string, object> infoDict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
                string boxid = WebSystemManager.getDicValue(infoDict, "boxid");
                //发送Http Post请求
                sendPostHttpsDataParams(requestParam, boxid);
            }
            else
            {
                //如果上传参数为空，视为上传成功
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 发送Post，Https请求
        /// </summary>
        /// <param name="requestParam">请求参数</param>
        /// <param name="boxid">上传类型</param>
        private static void sendPostHttpsDataParams(HttpRequestParam requestParam, string boxid)
        {
            string sendData = requestParam.jsonParam;
            // The room endpoint is the default. Only boxid "1" switches to the hand endpoint, and
            // every other boxid value posts to updateRoomInfo.
            string sendJsonString = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                                     WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                                     "scsy/Business/updateRoomInfo";
            if (boxid == "1")
            {
                sendJsonString = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                                 WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                                 "scsy/Business/updateHandInfo";
            }
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomInfo), "[API]-UpdateRoomInfo(BossUploadManager) url=" + sendJsonString + " 发送的数据=" + sendData);
            string resData = HttpRequestManager.HttpPostRequest(requestParam, sendJsonString);
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomInfo), "[API]-UpdateRoomInfo(BossUploadManager) url=" + sendJsonString + " 返回的数据=" + resData);

            // A reply that parses to null or to an empty dictionary returns here, before
            // parseResponseData runs, and this method neither logs an error nor deletes the
            // record.
            Dictionary<string, object> dict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(resData);
            if (dict == null || dict.Count == 0)
            {
                return;
            }

            //处理服务器返回的数据
            WebSystemManager.Instance.parseResponseData(resData, requestParam);
            // parseResponseData has already run by this point whatever the result code is. A
            // result of "0" returns quietly, and any other code is logged together with the
            // server's msg.
            string posRestate = WebSystemManager.getDicValue(dict, "result");
            if (posRestate == "0")
            {
                return;
            }

            string msg = WebSystemManager.getDicValue(dict, "msg");
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomInfo), "***[API]-UpdateRoomInfo(BossUploadManager) 发送包间情况接口返回错误码 errorCode=" + posRestate + ",msg=" + msg);
        }
        #endregion

        /// <summary>
        /// 获取 发送包间情况接口 json请求字符串。
        /// </summary>
        /// <returns></returns>
        private static string parseRoomInfoRequestDataParams(web_sjscjl jlModel)
        {
            //字典对象转化为数据对象
            Dictionary<string, object> roomInfoDict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
            string boxid = WebSystemManager.getDicValue(roomInfoDict, "boxid");

            // These defaults go out unchanged for fields that a branch does not set. For example,
            // the hand branch leaves ktRoomMoney at 0 and leaves opStatus, opType, glNo and ztTime
            // empty.
            string busid = "";
            decimal ddMoney = 0;
            decimal payedMoney = 0;
            string ddNo = "";
            decimal spMoney = 0;
            decimal roomMoney = 0;
            decimal fwfMoney = 0;
            decimal status = 0;
            decimal ktRoomMoney = 0;
            string ktTime = "";
            string people = "1";
            string roomNo = "";
            string zuhaoNo = "";
            string remark = WebSystemManager.getDicValue(roomInfoDict, "remark");
            //暂停计费总时长
            int ztjfsc = 0;
            string ztTime = "";
            string ztjf = "0";
            string opStatus = "";
            string opType = "";
            string glNo = "";

            // boxid "1" selects a hand, and any other value selects a room. If the hand or room is
            // not found, the method returns null, which UpdateRoomInfo treats as nothing to
            // upload.
            if (boxid == "1")
            {
                //手牌信息
                string handid = WebSystemManager.getDicValue(roomInfoDict, "handid");
                base_hand_info handInfoModel = HandManager.Instance.GetHandModel(DataExtensions.ConvertStringToInt(handid));
                if (handInfoModel == null)
                {
                    return null;
                }

                // These nullable money and status fields are read with .Value, so each must hold a
                // value, or an InvalidOperationException is thrown.
                busid = handInfoModel.v_no;
                ddNo = handInfoModel.v_dd_no;
                spMoney = handInfoModel.f_sp_money.Value;
                roomMoney = handInfoModel.f_room_money.Value;
                fwfMoney = handInfoModel.f_fwf_money.Value;
                status = handInfoModel.i_status.Value;
                ddMoney = handInfoModel.f_dd_money.Value;
                people = "1";
                roomNo = handInfoModel.v_room_no;
                zuhaoNo = handInfoModel.v_zuhao_no;
                if (handInfoModel.i_ztjf.HasValue)
                {
                    ztjf = handInfoModel.i_ztjf.Value.ToString();
                }
                if (handInfoModel.t_deal_time.HasValue)
                {
                    ktTime = HttpRequestManager.DateTimeToLongTimeStamp(handInfoModel.t_deal_time.Value);
                }
                // For a hand, the paid amount comes only from that hand's own order. The amount
                // stays 0 when no order is found for v_dd_no.
                bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(handInfoModel.v_dd_no);
                if (orderModel != null)
                {
                    payedMoney = payedMoney + orderModel.f_payed_money.Value;
                }
            }
            else
            {
                //包间信息
                string roomid = WebSystemManager.getDicValue(roomInfoDict, "roomid");
                base_room_Info roomInfoModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(DataExtensions.ConvertStringToInt(roomid));
                if (roomInfoModel == null)
                {
                    return null;
                }

                // The pause flag and the pause timestamp are filled only while the room has a
                // pause start time. Without one, ztjf stays "0" and zttime stays empty.
                if (roomInfoModel.t_zanting_time.HasValue)
                {
                    if (roomInfoModel.i_ztjf.HasValue)
                    {
                        ztjf = roomInfoModel.i_ztjf.Value.ToString();
                    }
                    ztTime = HttpRequestManager.DateTimeToLongTimeStamp(roomInfoModel.t_zanting_time.Value);
                }
                busid = roomInfoModel.v_no;
                ddNo = roomInfoModel.v_dd_no;
                spMoney = roomInfoModel.f_sp_money.Value;
                roomMoney = roomInfoModel.f_room_money.Value;
                fwfMoney = roomInfoModel.f_fwf_money.Value;
                status = roomInfoModel.i_status.Value;
                people = roomInfoModel.i_people.Value.ToString();
                opStatus = roomInfoModel.i_op_status.Value.ToString();
                opType = roomInfoModel.i_op_type.Value.ToString();
                glNo = roomInfoModel.v_gl_no;
                ktRoomMoney = roomInfoModel.f_kt_room_money.Value;
                if (roomInfoModel.t_kaitai_time.HasValue)
                {
                    ktTime = HttpRequestManager.DateTimeToLongTimeStamp(roomInfoModel.t_kaitai_time.Value);
                }

                //获取开台当前的流水消费信息
                List<base_hand_info> roomPkHandInfoModelList = ((HandManager)HandManager.Instance).GetRoomPkHandInfoModelList(DataExtensions.ConvertStringToInt(roomid));
                // The order total starts from the room's own order money, and the loop below adds
                // the money of each hand with status 1. For example, a room with 100 and two
                // active hands with 30 and 20 gives 150.
                ddMoney = roomInfoModel.f_dd_money.Value;
                // With no hands attached, the paid amount and the stored pause duration come from
                // the room's own order. While the room is paused (i_ztjf 1 with a start time), the
                // elapsed time from GetZtjfsc is added on top of the stored duration.
                if (roomPkHandInfoModelList == null || roomPkHandInfoModelList.Count == 0)
                {
                    bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(roomInfoModel.v_dd_no);
                    if (orderModel != null)
                    {
                        payedMoney = payedMoney + orderModel.f_payed_money.Value;
                        if (orderModel.i_ztjfsc.HasValue)
                        {
                            ztjfsc = orderModel.i_ztjfsc.Value;
                        }
                        //判断是否已暂停消费
                        if (roomInfoModel.i_ztjf == 1 && roomInfoModel.t_zanting_time.HasValue)
                        {
                            ztjfsc = ztjfsc + TimeHepler.GetZtjfsc(roomInfoModel.t_zanting_time.Value);
                        }
                    }
                }
                else
                {
                    // With hands attached, the paid amount is the sum over active hands' orders
                    // only, and the room's own order payment is not added. ztjfsc is assigned, not
                    // summed, from each hand's order that has a value, and the live pause time is
                    // added after each such hand. For example, hands with 10 and 5 and a live
                    // pause of 3 give 13 after the first hand and 8 at the end.
                    foreach (base_hand_info item in roomPkHandInfoModelList)
                    {
                        // Hands whose status is not 1 add nothing to the money or to the pause
                        // time.
                        if (item.i_status != 1)
                        {
                            continue;
                        }
                        ddMoney = ddMoney + item.f_dd_money.Value;
                        bill_order_data handInfoModelItem = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                        if (handInfoModelItem == null)
                        {
                            continue;
                        }
                        payedMoney = payedMoney + handInfoModelItem.f_payed_money.Value;
                        if (handInfoModelItem.i_ztjfsc.HasValue)
                        {
                            ztjfsc = handInfoModelItem.i_ztjfsc.Value;
                        }
                        //判断是否已暂停消费
                        if (roomInfoModel.i_ztjf != 1 || !roomInfoModel.t_zanting_time.HasValue)
                        {
                            continue;
                        }
                        ztjfsc = ztjfsc + TimeHepler.GetZtjfsc(roomInfoModel.t_zanting_time.Value);
                        ztTime = HttpRequestManager.DateTimeToLongTimeStamp(roomInfoModel.t_zanting_time.Value);
                    }
                }
            }

            // Despite its name, this dictionary is the request payload. Money values are formatted
            // to two decimals, so 12.5 becomes "12.50", and ztjfsc is the only value added as a
            // number rather than a string.
            Dictionary<string, object> responseDict = new Dictionary<string, object>();
            // The scode, timestamp and message id come from the shared managers on every call, so
            // two payloads for the same record differ in these fields.
            responseDict.Add("scode", WebSystemManager.Instance.getScode());
            responseDict.Add("timestamp", WebSystemManager.Instance.getTimeSpanTicks());
            responseDict.Add("messageid", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));
            responseDict.Add("busid", busid);
            responseDict.Add("ddno", ddNo);
            responseDict.Add("ddmoney", ddMoney.ToString("0.00"));
            responseDict.Add("spmoney", spMoney.ToString("0.00"));
            responseDict.Add("roommoney", roomMoney.ToString("0.00"));
            responseDict.Add("ktroommoney", ktRoomMoney.ToString("0.00"));
            responseDict.Add("payedmoney", payedMoney.ToString("0.00"));
            responseDict.Add("fwfmoney", fwfMoney.ToString("0.00"));
            responseDict.Add("status", status.ToString());
            responseDict.Add("kttime", ktTime);
            responseDict.Add("ztjfsc", ztjfsc);
            responseDict.Add("zttime", ztTime);
            responseDict.Add("ztjf", ztjf);
            responseDict.Add("people", people);
            responseDict.Add("roomno", roomNo);
            responseDict.Add("zuhaono", zuhaoNo);
            responseDict.Add("opstatus", opStatus);
            // The operation type is sent under the key "cztype", not under a key named after
            // opType.
            responseDict.Add("cztype", opType);
            responseDict.Add("glno", glNo);
            // The remark key is sent only when getDicValue returned a non-null value for "remark"
            // in v_info.
            if (remark != null)
                responseDict.Add("remark", remark);

            // The returned string is what UpdateRoomInfo checks for null before posting.
            string requestParamsString = QuaviNex.Common.JsonHelper.ToJson(responseDict);
            return requestParamsString;
        }
    }
}
