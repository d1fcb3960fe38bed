/*
 * Detects changes in each room's status or order money and writes an update record for each
 * change. UpdateRoomInfo compares the room table with LastRoomList, a shared in-memory snapshot
 * keyed by v_no. It writes a type-13 record through BossManager.AddBossRecord for every new or
 * changed room, drops rooms no longer listed, then saves the snapshot as JSON through
 * UpdateTableStatus. InitLastRoomList seeds the snapshot from the room table and checks it against
 * a stored JSON snapshot or, when none is stored, the remote GetBossData response, recording rooms
 * that differ. A room's compared money is its own f_dd_money plus the f_dd_money of its hands
 * whose i_status is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvaRex.API.UpdateTableStatus
{
    public class UpdateTableStatusManager
    {
        /// <summary>
        /// Snapshot of each room's last recorded status and money, matched to current rooms by
        /// v_no. It starts empty, so if InitLastRoomList has not filled it, the first
        /// UpdateRoomInfo pass records every room as new.
        /// </summary>
        public static List<GarviTro.base_room_Info> LastRoomList;

        /// <summary>
        /// Room list read on the latest UpdateRoomInfo pass; it is replaced on every call and used
        /// to find rooms that have left the snapshot.
        /// </summary>
        public static List<GarviTro.base_room_Info> CurrenetRoomList;


        static UpdateTableStatusManager()
        {
            LastRoomList = new List<GarviTro.base_room_Info>();

            CurrenetRoomList = new List<GarviTro.base_room_Info>();
        }

        /// <summary>
        /// Changes are detected only against LastRoomList, and only changed entries in it are
        /// updated, so each change yields one record until the values change again.
        /// </summary>
        public static void UpdateRoomInfo()
        {
            CurrenetRoomList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();

            // An empty or null read returns before pruning and saving, so the snapshot and the
            // stored JSON keep their previous contents.
            if (CurrenetRoomList == null || CurrenetRoomList.Count == 0)
            {
                return;
            }

            foreach (GarviTro.base_room_Info item in CurrenetRoomList)
            {
                try
                {
                    // If f_dd_money is null, .Value throws; the empty catch below then skips this
                    // room for this pass.
                    decimal finalddmoney = item.f_dd_money.Value;

                    GarviTro.base_room_Info lastRoomInfo = LastRoomList.FirstOrDefault(o => o.v_no == item.v_no);

                    // A room not yet in the snapshot is always recorded, whatever its values.
                    if (lastRoomInfo == null)
                    {
                        GarviTro.boss_data_update_records newRecord = new GarviTro.boss_data_update_records();

                        newRecord.i_operator_pk = 0;

                        newRecord.i_status = 0;

                        newRecord.t_create_time = DateTime.Now;

                        newRecord.v_dd_no = item.v_dd_no;

                        newRecord.i_zffs_type = item.pk;

                        newRecord.i_type = 13;

                        GarviTro.BLL.BossManagerment.BossManager.Instance.AddBossRecord(newRecord);

                        // A deep copy keeps later edits to the snapshot apart from the list the
                        // room manager returned. The copy holds the room's own f_dd_money without
                        // hand totals, so the next pass compares against that raw figure.
                        GarviTro.base_room_Info cloneRoomInfo = GarviTro.Common.CloneExtends.DeepCloneObject<GarviTro.base_room_Info>(item);

                        LastRoomList.Add(cloneRoomInfo);

                        continue;
                    }

                    List<GarviTro.base_hand_info> lstHandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(item.pk);

                    if (lstHandInfo != null && lstHandInfo.Count > 0)
                    {

                        foreach (GarviTro.base_hand_info handInfo in lstHandInfo)
                        {
                            if (handInfo.i_status != 1)
                            {
                                continue;
                            }

                            // Example: room money 100 with active hands of 20 and 30 and a hand of
                            // 40 whose i_status is 2 gives 100 + 20 + 30 = 150.
                            finalddmoney = finalddmoney + handInfo.f_dd_money.Value;
                        }

                        // With hands, the total including active hands is compared with the stored
                        // money, which a previous change saved as such a total.
                        if (lastRoomInfo.i_status == item.i_status && finalddmoney == lastRoomInfo.f_dd_money)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // With no hands, the room's raw money is compared directly.
                        if (lastRoomInfo.i_status == item.i_status && lastRoomInfo.f_dd_money == item.f_dd_money)
                        {
                            continue;
                        }

                    }

                    GarviTro.boss_data_update_records record = new GarviTro.boss_data_update_records();

                    record.i_operator_pk = 0;

                    record.i_status = 0;

                    record.t_create_time = DateTime.Now;

                    record.v_dd_no = item.v_dd_no;

                    record.i_zffs_type = item.pk;

                    record.i_type = 13;

                    GarviTro.BLL.BossManagerment.BossManager.Instance.AddBossRecord(record);

                    lastRoomInfo.i_status = item.i_status;

                    // The stored money becomes the hand-inclusive total, matching the figure
                    // compared on the next pass.
                    lastRoomInfo.f_dd_money = finalddmoney;

                }
                catch (Exception e)
                {

                }
            }

            // Rooms to drop are collected first and removed in a second loop, because removing
            // from LastRoomList while it is enumerated would throw.
            List<GarviTro.base_room_Info> removeList = new List<GarviTro.base_room_Info>();

            foreach (GarviTro.base_room_Info lastRoomInfoItem in LastRoomList)
            {
                try
                {
                    GarviTro.base_room_Info currentItem = CurrenetRoomList.FirstOrDefault(o => o.v_no == lastRoomInfoItem.v_no);

                    if (currentItem == null)
                    {
                        removeList.Add(lastRoomInfoItem);
                    }
                }
                catch (Exception e)
                {

                }
            }

            foreach (GarviTro.base_room_Info removeItem in removeList)
            {
                try
                {
                    if (removeItem != null)
                    {
                        GarviTro.base_room_Info RoomListItem = LastRoomList.FirstOrDefault(o => o.v_no == removeItem.v_no);

                        if (RoomListItem != null)
                        {
                            // removeItem was taken from LastRoomList, so Remove finds that same
                            // entry.
                            LastRoomList.Remove(removeItem);
                        }
                    }
                }
                catch (Exception e)
                {

                }
            }

            // The snapshot is saved one second after the change checks, on every pass that reached
            // this point.
            Thread.Sleep(1000);

            UpdateTableStatus();
        }

        /// <summary>
        /// Rebuilds LastRoomList from the room table and records rooms whose status or money
        /// differs from earlier saved data. It records changes but does not write the stored values
        /// back into the snapshot entries.
        /// </summary>
        public static void InitLastRoomList()
        {
            string resultJson = "";

            // The snapshot becomes the manager's list itself, not deep copies as in
            // UpdateRoomInfo.
            LastRoomList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();

            if (LastRoomList == null)
            {
                return;
            }

            if (LastRoomList.Count == 0)
            {
                return;
            }

            // The stored snapshot comes first; the remote API is called only when nothing is
            // stored.
            string localJson = GarviTro.Common.EfConstantHelper.GetBossRoomInfoStatus();

            if (!string.IsNullOrEmpty(localJson))
            {
                resultJson = localJson;
            }
            else
            {
                // The remote request posts the session id and asks for the RoomInfo data type.
                string fullbossDataApiAddress = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "Boss/GetBossData";

                string sessionId = BossManager.Instance.getSessionId();

                string postData = "sessionId=" + sessionId + "&dataType=RoomInfo";

                resultJson = QuaviNex.Core.HttpHelper.PostDataGetHtml(fullbossDataApiAddress, postData, true, null);
            }

            if (string.IsNullOrEmpty(resultJson))
            {
                return;
            }

            JArray roomInfoStatuslist = null;

            try
            {
                object parsedResult = JsonConvert.DeserializeObject(resultJson);

                // A saved snapshot is a bare array of room entries.
                roomInfoStatuslist = parsedResult as JArray;

                JObject jsonResult = parsedResult as JObject;

                if (roomInfoStatuslist == null && jsonResult == null)
                {
                    return;
                }

                // Otherwise expects an object with a "data" array; a parse failure or wrong shape
                // leaves the list null and the method returns.
                if (roomInfoStatuslist == null)
                {
                    roomInfoStatuslist = (JArray)jsonResult["data"];
                }
            }
            catch (Exception e)
            {

            }

            if (roomInfoStatuslist == null)
            {
                return;
            }

            if (roomInfoStatuslist.Count == 0)
            {
                return;
            }

            foreach (JToken jtokenRoomInfo in roomInfoStatuslist)
            {
                // Throws if an entry lacks both "v_no" and "czzlNo"; the exception is not caught
                // here and ends the whole method.
                GarviTro.base_room_Info lastRoomInfo = LastRoomList.FirstOrDefault(o => o.v_no == (jtokenRoomInfo["v_no"] ?? jtokenRoomInfo["czzlNo"]).ToString());
                if (lastRoomInfo != null)
                {
                    // ddMoney is read as text, as UpdateTableStatus writes it with two decimals,
                    // and converted back to decimal.
                    decimal ddmoney = GarviTro.Common.DataExtensions.ConvertStringToDecimal(jtokenRoomInfo["ddMoney"].ToString());

                    List<GarviTro.base_hand_info> lstHandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(lastRoomInfo.pk);

                    if (lstHandInfo != null && lstHandInfo.Count > 0)
                    {
                        foreach (GarviTro.base_hand_info handInfo in lstHandInfo)
                        {
                            if (handInfo.i_status != 1)
                            {
                                continue;
                            }

                            // Active hand amounts are added straight onto the snapshot entry, so
                            // from here on it holds the same hand-inclusive total that
                            // UpdateRoomInfo stores. Example: 100 plus active hands of 20 and 30
                            // gives 150.
                            lastRoomInfo.f_dd_money = lastRoomInfo.f_dd_money + handInfo.f_dd_money.Value;
                        }

                        // Status is compared as text because the JSON holds it as a string.
                        if (lastRoomInfo.i_status.ToString() == jtokenRoomInfo["status"].ToString() && ddmoney == lastRoomInfo.f_dd_money)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (lastRoomInfo.i_status.ToString() == jtokenRoomInfo["status"].ToString() && lastRoomInfo.f_dd_money.Value == ddmoney)
                        {
                            continue;
                        }
                    }

                    // The record takes its order number and pk from the snapshot entry, since the
                    // JSON entry supplies only status, money and number.
                    GarviTro.boss_data_update_records record = new GarviTro.boss_data_update_records();

                    record.i_operator_pk = 0;

                    record.i_status = 0;

                    record.t_create_time = DateTime.Now;

                    record.v_dd_no = lastRoomInfo.v_dd_no;

                    record.i_zffs_type = lastRoomInfo.pk;

                    record.i_type = 13;

                    GarviTro.BLL.BossManagerment.BossManager.Instance.AddBossRecord(record);

                }
            }
        }

        /// <summary>
        /// Serializes every snapshot entry into BossRoomStatusInfo rows and stores the result as
        /// the local JSON snapshot that InitLastRoomList reads first.
        /// </summary>
        private static void UpdateTableStatus()
        {
            List<BossRoomStatusInfo> lstBossRoomInfo = new List<BossRoomStatusInfo>();

            foreach (GarviTro.base_room_Info item in LastRoomList)
            {
                BossRoomStatusInfo bossTableInfo = new BossRoomStatusInfo();

                // Money is written with two decimals, so 150 becomes "150.00".
                bossTableInfo.ddMoney = item.f_dd_money.Value.ToString("0.00");

                bossTableInfo.ddNo = item.v_dd_no;

                // The room number goes under czzlNo, which is why InitLastRoomList falls back to
                // that key when v_no is absent.
                bossTableInfo.czzlNo = item.v_no;

                bossTableInfo.status = item.i_status.Value.ToString();

                lstBossRoomInfo.Add(bossTableInfo);
            }

            GarviTro.Common.EfConstantHelper.SetBossRoomInfoStatus(QuaviNex.Common.JsonHelper.ToJson(lstBossRoomInfo));
        }
    }
}
