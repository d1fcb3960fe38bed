/*
 * Keeps a static snapshot of room states and amounts, and queues upload records whenever a room's
 * status or total amount changes. UpdateRoomInfo reads the current rooms. While the snapshot is
 * empty, it first compares them with a room list from a remote query and records type 119 entries
 * for rooms that differ. It then walks the current rooms, records type 13 entries for rooms that
 * are new to the snapshot or whose status or total has changed, and updates the snapshot in place.
 * httpPost is a separate helper that posts a UTF-8 body and returns either the response text or an
 * error message string.
 */
using System;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using System.Collections.Generic;
using GarviTro.Common;
using QuaviNex.Core;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 更新房间状态
    /// </summary>
    public class UpdateRoomStatesManager
    {
        /// <summary>
        /// Shared across calls: once it holds any room, the remote comparison block is skipped on
        /// later calls. Entries can be the same objects that were in nowRoomList on an earlier
        /// call, and their status and amount are overwritten when a change is recorded.
        /// </summary>
        public static List<base_room_Info> oldRoomList = new List<base_room_Info>();
        /// <summary>
        /// Replaced by the room list read at the start of each UpdateRoomInfo call.
        /// </summary>
        public static List<base_room_Info> nowRoomList = new List<base_room_Info>();
        /// <summary>
        /// 查询当前房间信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateRoomInfo()
        {
            bool isSaveRecord = true;
            nowRoomList = RoomInfoManager.Instance.GetRoomInfoModelList();
            // nowRoomList has already been reassigned at this point, so a null result leaves it
            // null until the next call, while the snapshot stays as it was.
            if (nowRoomList == null)
            {
                return;
            }
            if (nowRoomList.Count == 0)
            {
                return;
            }
            // The remote comparison runs only while the snapshot holds no rooms.
            if (oldRoomList.Count == 0)
            {
                JArray jsonData = null;
                // Only the first boss status row is used. With none, jsonData stays null and the
                // matching block below does nothing.
                boss_data_status data_Status = BossManager.Instance.GetBossStatusModelList().FirstOrDefault();
                if (data_Status != null)
                {
                    string bossAPIKey = data_Status.v_ss_id;
                    // The stored key is decoded before it is sent as the api_key form field.
                    bossAPIKey = QuaviNex.Common.CEncoder.Decode(bossAPIKey);
                    string bossAPIUrl = "http://boss.example:8010/mb-interface.do";
                    string postData = "method=queryHotelRooms&api_key=" + bossAPIKey;
                    string html = QuaviNex.Core.HttpHelper.PostDataGetHtml(bossAPIUrl, postData, true, null, 100);
                    // The reply is parsed only when it is non-empty and, ignoring case, does not
                    // contain the text "state":1. If its data member holds a non-array value, the
                    // cast throws out of this method.
                    if (!string.IsNullOrEmpty(html) && !html.ToLower().Contains("\"state\":1"))
                    {
                        JObject allData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(html);
                        jsonData = (JArray)allData["data"];
                    }
                }
                if (jsonData != null && jsonData.Count > 0)
                {
                    foreach (var item in jsonData)
                    {
                        //判断房间名是否相同
                        base_room_Info hotelRoomInfoModel = nowRoomList.FirstOrDefault(
                            P => P.v_no == item["location"].ToString());
                        // Remote items are matched to local rooms by location equal to v_no. Items
                        // with no matching room are ignored.
                        if (hotelRoomInfoModel != null)
                        {
                            decimal addFee = item["price"].ToString().ConvertStringToDecimal();
                            List<base_hand_info> handInfoModelLists = HandManager.Instance.GetRoomPkHandInfoModelList(hotelRoomInfoModel.pk);

                            if (handInfoModelLists != null && handInfoModelLists.Count > 0)
                            {
                                foreach (base_hand_info handInfoModel in handInfoModelLists)
                                {
                                    // Active hands (i_status 1) are added into the room object's
                                    // own f_dd_money, so the local amount changes even when the
                                    // item is then skipped. For example, a room at 200.00 with
                                    // active hands of 30 and 20 becomes 250.00 and is compared
                                    // with the remote price as a decimal.
                                    if (handInfoModel.i_status == 1)
                                    {
                                        hotelRoomInfoModel.f_dd_money = hotelRoomInfoModel.f_dd_money + handInfoModel.f_dd_money.Value;
                                    }
                                }
                                // An unchanged room is skipped without being added to the
                                // snapshot, so the loop below later records it as new.
                                if (hotelRoomInfoModel.i_status.ToString() == item["roomState"].ToString() && addFee == hotelRoomInfoModel.f_dd_money)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                bill_order_data billOrderModel = BillsManager.Instance.GetBillOrderDataModel(hotelRoomInfoModel.v_dd_no);
                                // Without hands the comparison is textual: an amount of 200
                                // formats as "200.00", so a remote price written as "200" counts
                                // as a change.
                                if (hotelRoomInfoModel.i_status.ToString() == item["roomState"].ToString() && hotelRoomInfoModel.f_dd_money.Value.ToString("0.00") == item["price"].ToString())
                                {
                                    continue;
                                }
                            }
                            if (isSaveRecord)
                            {
                                //保存修改记录
                                web_sjscjl _SjscjlInfo = new web_sjscjl();
                                // The record carries the current operator, status 0, and a JSON
                                // payload holding a message id, the order number and the room key.
                                _SjscjlInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                                _SjscjlInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                                _SjscjlInfo.i_status = 0;
                                Dictionary<string, object> businessParam = new Dictionary<string, object>();
                                businessParam.Add("messageID", BossManager.Instance.getMessageID());
                                businessParam.Add("v_dd_no", hotelRoomInfoModel.v_dd_no);
                                businessParam.Add("i_room_pk", hotelRoomInfoModel.pk);
                                _SjscjlInfo.v_info = JsonHelper.ToJson(businessParam);
                                _SjscjlInfo.i_type = 119;
                                _SjscjlInfo.t_create_time = DateTime.Now;
                                WebUploadRecordManager.Instance.AddWebSjscjl(_SjscjlInfo);
                                // Adding the matched room object itself lets the later loop find
                                // it by reference and skip summing its hands a second time.
                                oldRoomList.Add(hotelRoomInfoModel);
                            }
                        }
                    }
                }
            }
            //oldroomList进行状态 money比较，nowRoomList包含在其中说明没有发生价格变化
            foreach (var x in nowRoomList)
            {
                // Snapshot entries are found by room number, so a duplicate v_no always matches
                // the first entry.
                base_room_Info tempRoom = oldRoomList.FirstOrDefault(P => P.v_no == x.v_no);
                // zPrice starts at the room's stored amount and, if the room has hands, grows by
                // each active hand amount.
                decimal zPrice = x.f_dd_money.Value;
                if (tempRoom == null)
                {
                    if (isSaveRecord)
                    {
                        // A room absent from the snapshot is recorded once with type 13 and then
                        // added, so on later calls it is compared rather than recorded again.
                        boss_data_update_records _outInfo = new boss_data_update_records();
                        _outInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                        _outInfo.i_status = 0;
                        _outInfo.t_create_time = DateTime.Now;
                        _outInfo.v_dd_no = x.v_dd_no;
                        _outInfo.i_zffs_type = x.pk;
                        _outInfo.i_type = 13;
                        BossManager.Instance.AddBossRecord(_outInfo);
                        oldRoomList.Add(x);
                    }
                }
                else
                {
                    // A room added above during this call already holds its summed amount.
                    if (ReferenceEquals(tempRoom, x))
                    {
                        continue;
                    }
                    // Hands are re-read by room key. For example, a stored 180 plus an active hand
                    // of 40 gives zPrice 220, which is compared with the snapshot's total.
                    List<base_hand_info> handInfoModelLists = HandManager.Instance.GetRoomPkHandInfoModelList(x.pk);
                    if (handInfoModelLists != null && handInfoModelLists.Count > 0)
                    {
                        foreach (base_hand_info HandInfoModel in handInfoModelLists)
                        {
                            if (HandInfoModel.i_status == 1)
                            {
                                zPrice = zPrice + (decimal)HandInfoModel.f_dd_money;
                            }
                        }
                        if (tempRoom.i_status == x.i_status && zPrice == tempRoom.f_dd_money)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Without hands the stored nullable amounts are compared directly, so two
                        // null amounts count as equal.
                        if (tempRoom.i_status == x.i_status && tempRoom.f_dd_money == x.f_dd_money)
                        {
                            continue;
                        }
                    }

                    if (isSaveRecord)
                    {
                        boss_data_update_records _outInfo = new boss_data_update_records();
                        _outInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                        _outInfo.i_status = 0;
                        _outInfo.t_create_time = DateTime.Now;
                        _outInfo.v_dd_no = x.v_dd_no;
                        _outInfo.i_zffs_type = x.pk;
                        _outInfo.i_type = 13;
                        BossManager.Instance.AddBossRecord(_outInfo);
                        // The snapshot takes the new status and the recomputed total only after
                        // recording, so the room produces no further record until it changes
                        // again.
                        tempRoom.i_status = x.i_status;
                        tempRoom.f_dd_money = zPrice;
                    }

                }
            }
        }



        #region get data
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="postData">参数信息</param>
        /// <param name="dictHeader">头部设置的 key 跟value </param>
        /// <param name="isJson">是否是json</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string httpPost(string url, string postData,bool isJson, Dictionary<string, string> dictHeader = null)
        {
            // Any exception, including the web error GetResponse raises for a failing status code,
            // becomes a return value with the bracketed failure prefix. Callers must therefore
            // inspect the returned text rather than catch exceptions.
            try
            {
                byte[] bytes = null;
                if (postData != null)
                {
                    // A null postData leaves bytes null, and the write below then throws into the
                    // catch.
                    bytes = System.Text.Encoding.UTF8.GetBytes(postData);
                }
                Uri uri = new Uri(url);
                HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
                //判断是否是https

                if (url.ToLower().Contains("https"))
                {
                    // ServicePointManager's callback applies to every later request in the
                    // process, not only this one. It is set whenever "https" appears anywhere in
                    // the URL, ignoring case.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    // The null check on the request runs only on the https branch.
                    if (request == null)
                    {
                        string strError = "【接口连接故障】" + new ArgumentNullException("request").Message;
                        return strError;
                    }
                }
                request.Method = "POST";
                request.KeepAlive = true;
                // isJson only chooses the content type; the body is sent exactly as given.
                if (isJson)
                {
                    request.ContentType = "application/json";
                }
                else
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                }

                if (dictHeader != null)
                {
                    foreach (var item in dictHeader.Keys)
                    {
                        request.Headers.Add(item, dictHeader[item]);
                    }

                }

                // ContentLength is set only for a non-empty body.
                if (bytes != null && bytes.Length > 0)
                {
                    request.ContentLength = bytes.Length;
                }
                request.AllowAutoRedirect = true;

                // The body must be written and the stream closed before GetResponse sends the
                // request.
                System.IO.Stream writer = request.GetRequestStream();
                writer.Write(bytes, 0, bytes.Length);
                writer.Close();
                string strRet = "";
                // The response body is decoded as UTF-8 without looking at the charset the server
                // declares.
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    if (response == null)
                    {

                        string strError = "【接口连接故障】" + new ArgumentNullException("response").Message;
                        return strError;
                    }

                    System.IO.Stream stream = response.GetResponseStream();
                    System.IO.StreamReader f = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
                    strRet = f.ReadToEnd();
                }
                return strRet;
            }
            catch (Exception ex)
            {
                string ex2 = "【接口连接故障】" + ex.Message;
                return ex2;
            }
        }

        /// <summary>
        /// Accepts a server certificate only when the handshake reported no SSL policy errors.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        #endregion
    }
}
