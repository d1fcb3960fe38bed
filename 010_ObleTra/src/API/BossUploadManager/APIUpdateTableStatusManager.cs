/*
 * Keeps an in-memory snapshot of each room's status, bill amount and order hashes. Whenever a
 * room's current state differs from that snapshot, it queues upload records of types 119 and 118
 * through WebUploadRecordManager. InitLastRoomList seeds roomDicList by comparing the current
 * rooms against the list saved in RoomCache/RoomStatusList.json, or against a baseline built from
 * current data when that file is missing or empty. UpdateRoomInfo compares each room against its
 * roomDicList entry, queues records for changes, refreshes the entry and writes the whole list
 * back to the same file through SaveRoomList. CheckRefreshRoomStauts is the shared step that
 * compares and rewrites one room's two order hashes and queues its type-118 record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.API.BossUploadManager;
using ObleTra.Common;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// All state here is static, so every caller in the process shares the one snapshot list and
    /// room list, and nothing in this class locks them.
    /// </summary>
    public class APIUpdateTableStatusManager
    {
        /// <summary>
        /// One string map per room, keyed by UIPlusNewAPIKeys constants: Pk, Money as "0.00" text,
        /// RoomStatus, BillsNo, OpStatus, OpType, GlNo, ZtJf, OrderPks and HandOrderPks. The two
        /// Pks keys hold an MD5 of the JSON of the matching lists, or "" when there are none. If
        /// this list is empty when UpdateRoomInfo runs, every room takes the new-entry path.
        /// </summary>
        public static List<Dictionary<string, string>> roomDicList = new List<Dictionary<string, string>>();
        /// <summary>
        /// Replaced wholesale on each UpdateRoomInfo call and then used to find snapshot entries
        /// whose pk no longer matches a room.
        /// </summary>
        public static List<base_room_Info> CurrenetRoomList = new List<base_room_Info>();

        /// <summary>
        /// Reads all rooms, prestore items, hands and time rules once up front. The per-room loop
        /// filters these lists in memory; only CheckRefreshRoomStauts queries per room.
        /// </summary>
        public static void UpdateRoomInfo()
        {
            CurrenetRoomList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
            // With no rooms, the call returns before touching roomDicList or the cache file.
            if (CurrenetRoomList == null || CurrenetRoomList.Count == 0)
                return;

            var currentOrderList = BillsManager.Instance.GetBossPrestoreItemList();
            var handList = HandManager.Instance.GetHandModelList();
            var cotimeRelsList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList();

            //检查更新记录 以预结单的元素为基础
            foreach (var room in CurrenetRoomList)
            {
                // An exception for one room, such as .Value on a null f_dd_money, is swallowed,
                // and only that room is skipped.
                try
                {
                    // Running total that starts at the room's own amount and gains each active
                    // hand's amount below. For example, room 120, an active hand worth 30 and a
                    // hand with i_status 2 worth 50 give 150.
                    decimal hand_handle_money = room.f_dd_money.Value;
                    Dictionary<string, string> roomDic = null;
                    if (roomDicList != null && roomDicList.Count > 0)
                    {
                        // Snapshots are matched to rooms by the pk's string form.
                        roomDic = roomDicList.FirstOrDefault(p => p[UIPlusNewAPIKeys.Pk] == room.pk.ToString());
                    }
                    // No snapshot yet: a type-119 record carrying only the pk is queued, but only
                    // for rooms whose i_temp is 0.
                    if (roomDic == null)
                    {
                        Dictionary<string, object> dd = new Dictionary<string, object>();
                        dd.Add(GameConfigKeys.Pk, room.pk);
                        dd.Add(GameConfigKeys.AttrName, "");
                        web_sjscjl sjsMod = new web_sjscjl();
                        sjsMod.i_status = 0;
                        sjsMod.v_info = dd.ToJson();
                        sjsMod.i_type = 119;
                        sjsMod.t_create_time = DateTime.Now;
                        if (room.i_temp == 0)
                            WebUploadRecordManager.Instance.AddWebSjscjl(sjsMod);
                        // Runs before the new entry is added, so CheckRefreshRoomStauts finds no
                        // snapshot and treats both hashes as changed. For a room with a bill
                        // number, it therefore queues a type-118 record with HasPrint and Bukuan
                        // set to "false".
                        CheckRefreshRoomStauts(room);
                        // The new snapshot is filled from a deep copy of the room. Its Money is
                        // the room's own amount, without any hand totals.
                        var roomCopy = CloneExtends.DeepCloneObject(room);
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add(UIPlusNewAPIKeys.Pk, roomCopy.pk.ToString());
                        dic.Add(UIPlusNewAPIKeys.Money, roomCopy.f_dd_money.Value.ToString("0.00"));
                        dic.Add(UIPlusNewAPIKeys.RoomStatus, roomCopy.i_status.Value.ToString());
                        dic.Add(UIPlusNewAPIKeys.BillsNo, roomCopy.v_dd_no);
                        dic.Add(UIPlusNewAPIKeys.OpStatus, roomCopy.i_op_status.ToString());
                        dic.Add(UIPlusNewAPIKeys.OpType, roomCopy.i_op_type.ToString());
                        dic.Add(UIPlusNewAPIKeys.GlNo, roomCopy.v_gl_no);
                        dic.Add(UIPlusNewAPIKeys.OrderPks, "");
                        dic.Add(UIPlusNewAPIKeys.HandOrderPks, "");
                        dic.Add(UIPlusNewAPIKeys.ZtJf, roomCopy.i_ztjf.ToString());
                        // Without a bill number, both hashes stay "", which is also what the
                        // change check below computes for such a room.
                        if (!string.IsNullOrEmpty(roomCopy.v_dd_no))
                        {
                            // Only unpaid items (i_pay_status 0) of this bill feed the hash, so
                            // paying or adding an item changes OrderPks.
                            var cOrderList = currentOrderList.Where(p => p.v_bills_no == roomCopy.v_dd_no && p.i_pay_status == 0).ToList();
                            if (cOrderList != null && cOrderList.Count > 0)
                            {
                                dic[UIPlusNewAPIKeys.OrderPks] = cOrderList.ToJson().MD5ToString();
                            }
                            var cotimeRelListByDd = cotimeRelsList.Where(p => p.v_dd_no == roomCopy.v_dd_no).ToList();
                            if (cotimeRelListByDd != null && cotimeRelListByDd.Count > 0)
                            {
                                dic[UIPlusNewAPIKeys.HandOrderPks] = cotimeRelListByDd.ToJson().MD5ToString();
                            }
                        }
                        roomDicList.Add(dic);
                        continue;
                    }

                    // Any missing comparison key is added as "" so the indexers in the checks
                    // below do not throw.
                    if (!roomDic.ContainsKey(UIPlusNewAPIKeys.ZtJf))
                        roomDic.Add(UIPlusNewAPIKeys.ZtJf, "");
                    if (!roomDic.ContainsKey(UIPlusNewAPIKeys.HandOrderPks))
                        roomDic.Add(UIPlusNewAPIKeys.HandOrderPks, "");
                    if (!roomDic.ContainsKey(UIPlusNewAPIKeys.OpStatus))
                        roomDic.Add(UIPlusNewAPIKeys.OpStatus, "");
                    if (!roomDic.ContainsKey(UIPlusNewAPIKeys.OpType))
                        roomDic.Add(UIPlusNewAPIKeys.OpType, "");
                    if (!roomDic.ContainsKey(UIPlusNewAPIKeys.GlNo))
                        roomDic.Add(UIPlusNewAPIKeys.GlNo, "");

                    // Hashes are recomputed exactly as in the new-entry path, so an unchanged bill
                    // yields the same strings as the stored ones.
                    string cOrderPks = "";
                    string ddOrderPks = "";
                    if (!string.IsNullOrEmpty(room.v_dd_no))
                    {  //预结单账单
                        var cOrderList = currentOrderList.Where(p => p.v_bills_no == room.v_dd_no && p.i_pay_status == 0).ToList();
                        if (cOrderList != null && cOrderList.Count > 0)
                        {
                            cOrderPks = cOrderList.ToJson().MD5ToString();
                        }
                        var cotimeRelListByDd = cotimeRelsList.Where(p => p.v_dd_no == room.v_dd_no).ToList();
                        if (cotimeRelListByDd != null && cotimeRelListByDd.Count > 0)
                        {
                            ddOrderPks = cotimeRelListByDd.ToJson().MD5ToString();
                        }
                    }

                    // Only hands with i_status 1 add to the total. Both branches below run the
                    // same eight-field check, so hands affect the outcome only through
                    // hand_handle_money.
                    var cotimeRelHandList = handList.Where(p => p.i_room_pk == room.pk).ToList();
                    if (cotimeRelHandList != null && cotimeRelHandList.Count > 0)
                    {
                        foreach (var handHane in cotimeRelHandList)
                        {
                            if (handHane.i_status != 1)
                                continue;
                            hand_handle_money = hand_handle_money + handHane.f_dd_money.Value;
                        }
                        // The room is skipped only when all eight fields match. Money is compared
                        // as decimals, so "150.00" equals 150. The other fields are compared as
                        // strings, so a null GlNo matches a stored null but not "".
                        if ((roomDic[UIPlusNewAPIKeys.RoomStatus] == room.i_status.ToString())
                            && (hand_handle_money == roomDic[UIPlusNewAPIKeys.Money].ConvertStringToDecimal())
                            && (cOrderPks == roomDic[UIPlusNewAPIKeys.OrderPks])
                            && (roomDic[UIPlusNewAPIKeys.ZtJf] == room.i_ztjf.ToString())
                            && (ddOrderPks == roomDic[UIPlusNewAPIKeys.HandOrderPks])
                            && (roomDic[UIPlusNewAPIKeys.OpStatus] == room.i_op_status.ToString())
                            && (roomDic[UIPlusNewAPIKeys.OpType] == room.i_op_type.ToString())
                            && (roomDic[UIPlusNewAPIKeys.GlNo] == room.v_gl_no))
                            continue;
                    }
                    else
                    {
                        if ((roomDic[UIPlusNewAPIKeys.RoomStatus] == room.i_status.ToString())
                            && (hand_handle_money == roomDic[UIPlusNewAPIKeys.Money].ConvertStringToDecimal())
                            && (cOrderPks == roomDic[UIPlusNewAPIKeys.OrderPks])
                            && (roomDic[UIPlusNewAPIKeys.ZtJf] == room.i_ztjf.ToString())
                            && (ddOrderPks == roomDic[UIPlusNewAPIKeys.HandOrderPks])
                            && (roomDic[UIPlusNewAPIKeys.OpStatus] == room.i_op_status.ToString())
                            && (roomDic[UIPlusNewAPIKeys.OpType] == room.i_op_type.ToString())
                            && (roomDic[UIPlusNewAPIKeys.GlNo] == room.v_gl_no))
                            continue;
                    }

                    // A change was found: a type-119 record with the bill number and pk is queued.
                    // Unlike the new-entry path, this does not check i_temp.
                    Dictionary<string, object> changeDic = new Dictionary<string, object>();
                    changeDic.Add(UIPlusNewAPIKeys.DdNo, room.v_dd_no);
                    changeDic.Add(GameConfigKeys.Pk, roomDic[UIPlusNewAPIKeys.Pk]);
                    changeDic.Add(GameConfigKeys.AttrName, "");
                    web_sjscjl changeMod = new web_sjscjl();
                    changeMod.i_status = 0;
                    changeMod.v_info = changeDic.ToJson();
                    changeMod.i_type = 119;
                    changeMod.t_create_time = DateTime.Now;
                    WebUploadRecordManager.Instance.AddWebSjscjl(changeMod);
                    // Money now stores the hand-inclusive total. OrderPks and HandOrderPks are
                    // left to CheckRefreshRoomStauts, which must compare the old hashes before
                    // overwriting them; writing them here first would make it always report no
                    // change.
                    roomDic[UIPlusNewAPIKeys.RoomStatus] = room.i_status.ToString();
                    roomDic[UIPlusNewAPIKeys.Money] = hand_handle_money.ToString("0.00");
                    roomDic[UIPlusNewAPIKeys.BillsNo] = room.v_dd_no;
                    roomDic[UIPlusNewAPIKeys.ZtJf] = room.i_ztjf.ToString();
                    roomDic[UIPlusNewAPIKeys.OpStatus] = room.i_op_status.ToString();
                    roomDic[UIPlusNewAPIKeys.OpType] = room.i_op_type.ToString();
                    roomDic[UIPlusNewAPIKeys.GlNo] = room.v_gl_no;
                    CheckRefreshRoomStauts(room);
                }
                catch { }
            }

            //检查关台记录
            var invalidRooms = new List<base_room_Info>();
            // Looks up each snapshot's pk in the room list fetched at the start of this call. When
            // nothing matches, the result of that lookup is what goes into invalidRooms.
            foreach (var room in roomDicList)
            {
                try
                {
                    var checkRoom = CurrenetRoomList.FirstOrDefault(p => p.pk.ToString() == room[UIPlusNewAPIKeys.Pk]);
                    if (checkRoom == null)
                    {
                        invalidRooms.Add(checkRoom);
                    }
                }
                catch { }
            }
            // Null entries are skipped before any snapshot lookup.
            foreach (var room in invalidRooms)
            {
                try
                {
                    if (room == null)
                        continue;
                    var roomDic = roomDicList.FirstOrDefault(p => p[UIPlusNewAPIKeys.Pk] == room.pk.ToString());
                    if (roomDic != null)
                    {
                        invalidRooms.Remove(room);
                    }
                }
                catch { }
            }
            // Blocks the calling thread for one second before the snapshot list is written to
            // disk.
            Thread.Sleep(1000);
            SaveRoomList();
        }

        /// <summary>
        /// Takes an object and casts it, so passing anything other than a base_room_Info throws
        /// InvalidCastException. The hashes come from per-bill lookups, not from the lists
        /// UpdateRoomInfo preloads.
        /// </summary>
        static void CheckRefreshRoomStauts(object o)
        {
            var roomModel = (base_room_Info)o;
            string cOrderPks = "";
            var cOrderList = BillsManager.Instance.GetPrestoreItemsDDModel(roomModel.v_dd_no, false);
            if (cOrderList != null && cOrderList.Count > 0)
            {
                // When the bill has items but none is unpaid, the hash stays "", the same as when
                // there are no items at all.
                cOrderList = cOrderList.Where(p => p.i_pay_status == 0).ToList();
                if (cOrderList != null && cOrderList.Count > 0)
                {
                    cOrderPks = cOrderList.ToJson().MD5ToString();
                }
            }
            string ddOrderPks = "";
            var cotimeRelListByDd = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(roomModel.v_dd_no);
            if (cotimeRelListByDd != null && cotimeRelListByDd.Count > 0)
            {
                ddOrderPks = cotimeRelListByDd.ToJson().MD5ToString();
            }
            Dictionary<string, string> roomDic = null;
            if (roomDicList != null && roomDicList.Count > 0)
            {
                roomDic = roomDicList.FirstOrDefault(p => p[UIPlusNewAPIKeys.Pk] == roomModel.pk.ToString());
            }
            // Both flags start true, so a room with no snapshot always reports both hashes as
            // changed.
            bool orderChanged = true;
            bool handOrderChanged = true;
            if (roomDic != null)
            {
                if (cOrderPks == roomDic[UIPlusNewAPIKeys.OrderPks])
                    orderChanged = false;
                // The stored hashes are overwritten whether or not they matched, so the next call
                // compares against this call's values.
                roomDic[UIPlusNewAPIKeys.OrderPks] = cOrderPks;
                if (ddOrderPks == roomDic[UIPlusNewAPIKeys.HandOrderPks])
                    handOrderChanged = false;
                roomDic[UIPlusNewAPIKeys.HandOrderPks] = ddOrderPks;
            }
            // A room without a bill number still has its stored hashes reset above, but it queues
            // no record.
            if (string.IsNullOrEmpty(roomModel.v_dd_no))
                return;

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add(UIPlusNewAPIKeys.Remark, "");
            dic.Add(UIPlusNewAPIKeys.DdNo, roomModel.v_dd_no);
            dic.Add(UIPlusNewAPIKeys.AttrName, "");
            // HasPrint and Bukuan are "false" when the matching hash changed and "" otherwise, and
            // Continue is always "false". For example, a new unpaid item changes OrderPks and
            // gives HasPrint "false", while unchanged time rules give Bukuan "".
            dic.Add(UIPlusNewAPIKeys.HasPrint, orderChanged ? "false" : "");
            dic.Add(UIPlusNewAPIKeys.Bukuan, handOrderChanged ? "false" : "");
            dic.Add(UIPlusNewAPIKeys.Continue, "false");
            dic.Add(UIPlusNewAPIKeys.Name, roomModel.v_no);
            var sjsMod = new GarviTro.web_sjscjl();
            sjsMod.i_status = 0;
            sjsMod.t_create_time = DateTime.Now;
            // Type-118 records from this method carry operator pk 0, the fixed operator name and
            // i_way 1.
            sjsMod.i_operator_pk = 0;
            sjsMod.v_operator_name = "系统";
            sjsMod.i_way = 1;
            sjsMod.i_type = 118;
            sjsMod.v_info = dic.ToJson();
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.AddWebSjscjl(sjsMod);
        }

        /// <summary>
        /// 初始化房台
        /// </summary>
        public static void InitLastRoomList()
        {
            // invalidRooms holds the full current room list here. With no rooms, the cache is
            // neither read nor rebuilt.
            var invalidRooms = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
            if (invalidRooms == null || invalidRooms.Count == 0) return;
            var prestoreItemList = BillsManager.Instance.GetBossPrestoreItemList();
            var cotimeRelsList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList();
            string roomJson = "";
            // Same folder and file name as SaveRoomList, under the application base directory.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RoomCache");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            string fileName = "RoomStatusList.json";
            string filePath = Path.Combine(folder, fileName);
            string fileText = "";
            try
            {
                // A missing or unreadable file leaves fileText empty, which switches to building a
                // baseline from current data.
                fileText = File.ReadAllText(filePath);
            }
            catch { }
            if (string.IsNullOrEmpty(fileText))
            {
                // Baseline entries reflect the current state, with ZtJf left as "". Because
                // fileText stays empty, the comparisons further down are skipped, and every
                // matched room queues records.
                var rooms = new List<Dictionary<string, string>>();
                foreach (var room in invalidRooms)
                {
                    Dictionary<string, string> dd = new Dictionary<string, string>();
                    dd.Add(UIPlusNewAPIKeys.Pk, room.pk.ToString());
                    dd.Add(UIPlusNewAPIKeys.Money, room.f_dd_money.Value.ToString("0.00"));
                    dd.Add(UIPlusNewAPIKeys.RoomStatus, room.i_status.Value.ToString());
                    dd.Add(UIPlusNewAPIKeys.BillsNo, room.v_dd_no);
                    dd.Add(UIPlusNewAPIKeys.OrderPks, "");
                    dd.Add(UIPlusNewAPIKeys.HandOrderPks, "");
                    dd.Add(UIPlusNewAPIKeys.ZtJf, "");
                    dd.Add(UIPlusNewAPIKeys.OpStatus, room.i_op_status.ToString());
                    dd.Add(UIPlusNewAPIKeys.OpType, room.i_op_type.ToString());
                    dd.Add(UIPlusNewAPIKeys.GlNo, room.v_gl_no);
                    if (!string.IsNullOrEmpty(room.v_dd_no))
                    {
                        var cOrderList = prestoreItemList.Where(p => p.v_bills_no == room.v_dd_no && p.i_pay_status == 0).ToList();
                        if (cOrderList != null && cOrderList.Count > 0)
                        {
                            dd[UIPlusNewAPIKeys.OrderPks] = cOrderList.ToJson().MD5ToString();
                        }
                        var cotimeRelList = cotimeRelsList.Where(p => p.v_dd_no == room.v_dd_no).ToList();
                        if (cotimeRelList != null && cotimeRelList.Count > 0)
                        {
                            dd[UIPlusNewAPIKeys.HandOrderPks] = cotimeRelList.ToJson().MD5ToString();
                        }
                    }
                    rooms.Add(dd);
                }
                roomJson = rooms.ToJson();
            }
            else
            {
                roomJson = fileText;
            }
            if (string.IsNullOrEmpty(roomJson)) return;

            List<Dictionary<string, object>> lastRooms = null;
            try
            {
                // If the JSON fails to parse or gives an empty list, the method ends without
                // seeding roomDicList.
                lastRooms = JsonHelper.FromJson<List<Dictionary<string, object>>>(roomJson);
            }
            catch { }
            if (lastRooms == null || lastRooms.Count == 0) return;

            foreach (var lastRoom in lastRooms)
            {
                // Cached entries whose pk matches no current room are dropped. Rooms missing from
                // the cache get no entry here, so UpdateRoomInfo later treats them as new.
                var room = invalidRooms.FirstOrDefault(p => p.pk.ToString() == lastRoom[UIPlusNewAPIKeys.Pk].ToString());
                if (room == null)
                    continue;
                // Entries from older cache files may lack these keys; adding them as "" lets the
                // comparison below index them.
                if (!lastRoom.ContainsKey(UIPlusNewAPIKeys.ZtJf))
                    lastRoom.Add(UIPlusNewAPIKeys.ZtJf, "");
                if (!lastRoom.ContainsKey(UIPlusNewAPIKeys.HandOrderPks))
                    lastRoom.Add(UIPlusNewAPIKeys.HandOrderPks, "");

                // The new snapshot is built from the current room, not the cached values, and is
                // appended without clearing roomDicList. Its Money is read before hand amounts are
                // added to the room below.
                Dictionary<string, string> dd = new Dictionary<string, string>();
                dd.Add(UIPlusNewAPIKeys.Pk, room.pk.ToString());
                dd.Add(UIPlusNewAPIKeys.Money, room.f_dd_money.Value.ToString("0.00"));
                dd.Add(UIPlusNewAPIKeys.RoomStatus, room.i_status.Value.ToString());
                dd.Add(UIPlusNewAPIKeys.BillsNo, room.v_dd_no);
                dd.Add(UIPlusNewAPIKeys.OrderPks, "");
                dd.Add(UIPlusNewAPIKeys.HandOrderPks, "");
                dd.Add(UIPlusNewAPIKeys.ZtJf, room.i_ztjf.ToString());
                dd.Add(UIPlusNewAPIKeys.OpStatus, room.i_op_status.ToString());
                dd.Add(UIPlusNewAPIKeys.OpType, room.i_op_type.ToString());
                dd.Add(UIPlusNewAPIKeys.GlNo, room.v_gl_no);
                if (!string.IsNullOrEmpty(room.v_dd_no))
                {
                    var prestoreList = prestoreItemList.Where(p => p.v_bills_no == room.v_dd_no && p.i_pay_status == 0).ToList();
                    if (prestoreList != null && prestoreList.Count > 0)
                    {
                        dd[UIPlusNewAPIKeys.OrderPks] = prestoreList.ToJson().MD5ToString();
                    }
                    var ruleList = cotimeRelsList.Where(p => p.v_dd_no == room.v_dd_no).ToList();
                    if (ruleList != null && ruleList.Count > 0)
                    {
                        dd[UIPlusNewAPIKeys.HandOrderPks] = ruleList.ToJson().MD5ToString();
                    }
                }
                roomDicList.Add(dd);

                // The cached money is read back from its "0.00" text form.
                decimal ddOrderMoney = lastRoom[UIPlusNewAPIKeys.Money].ToString().ConvertStringToDecimal();
                string cOrderPks = "";
                // When the bill has items, the filtered list is hashed even if no unpaid item
                // remains. In that case OrderPks is the hash of an empty list's JSON rather than
                // "" as in CheckRefreshRoomStauts.
                var cOrderList = BillsManager.Instance.GetPrestoreItemsDDModel(room.v_dd_no, false);
                if (cOrderList != null && cOrderList.Count > 0)
                {
                    cOrderList = cOrderList.Where(p => p.i_pay_status == 0).ToList();
                    cOrderPks = cOrderList.ToJson().MD5ToString();
                }
                string handOrderPks = "";
                var cotimeRelListByDd = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(room.v_dd_no);
                if (cotimeRelListByDd != null && cotimeRelListByDd.Count > 0)
                {
                    handOrderPks = cotimeRelListByDd.ToJson().MD5ToString();
                }
                // Active hands (i_status 1) are added onto room.f_dd_money itself, which changes
                // the room object in the fetched list.
                var cotimeRelHandList = HandManager.Instance.GetRoomPkHandInfoModelList(room.pk);
                if (cotimeRelHandList != null && cotimeRelHandList.Count > 0)
                {
                    foreach (var cotimeRelHand in cotimeRelHandList)
                    {
                        if (cotimeRelHand.i_status != 1)
                            continue;
                        room.f_dd_money += cotimeRelHand.f_dd_money.Value;
                    }
                    // Comparison happens only against a real cache file. Five fields decide it:
                    // status, money, order hash, ZtJf and hand-order hash; OpStatus, OpType and
                    // GlNo are not checked.
                    if (!string.IsNullOrEmpty(fileText))
                    {
                        if ((room.i_status.ToString() == lastRoom[UIPlusNewAPIKeys.RoomStatus].ToString()) && (ddOrderMoney == room.f_dd_money) && (cOrderPks == lastRoom[UIPlusNewAPIKeys.OrderPks].ToString()) && (room.i_ztjf.ToString() == lastRoom[UIPlusNewAPIKeys.ZtJf].ToString()) && (handOrderPks == lastRoom[UIPlusNewAPIKeys.HandOrderPks].ToString()))
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(fileText))
                    {
                        if ((room.i_status.ToString() == lastRoom[UIPlusNewAPIKeys.RoomStatus].ToString()) && (room.f_dd_money.Value == ddOrderMoney) && (cOrderPks == lastRoom[UIPlusNewAPIKeys.OrderPks].ToString()) && (room.i_ztjf.ToString() == lastRoom[UIPlusNewAPIKeys.ZtJf].ToString()) && (handOrderPks == lastRoom[UIPlusNewAPIKeys.HandOrderPks].ToString()))
                        {
                            continue;
                        }
                    }
                }

                // A difference, or the absence of a cache file, queues a type-119 record for rooms
                // with i_temp 0. Rooms with a bill also get a type-118 record with every flag set
                // to "false".
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add(GameConfigKeys.Pk, room.pk);
                dic.Add(GameConfigKeys.AttrName, "");
                GarviTro.web_sjscjl sjsMod = new GarviTro.web_sjscjl();
                sjsMod.i_status = 0;
                sjsMod.v_info = dic.ToJson();
                sjsMod.i_type = 119;
                sjsMod.t_create_time = DateTime.Now;
                if (room.i_temp == 0)
                    GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.AddWebSjscjl(sjsMod);
                if (!string.IsNullOrEmpty(room.v_dd_no))
                {
                    Dictionary<string, object> dicJl = new Dictionary<string, object>();
                    dicJl.Add(UIPlusNewAPIKeys.DdNo, room.v_dd_no);
                    dicJl.Add(UIPlusNewAPIKeys.Name, room.v_no);
                    dicJl.Add(UIPlusNewAPIKeys.AttrName, "");
                    dicJl.Add(UIPlusNewAPIKeys.HasPrint, "false");
                    dicJl.Add(UIPlusNewAPIKeys.Continue, "false");
                    dicJl.Add(UIPlusNewAPIKeys.Bukuan, "false");
                    GarviTro.web_sjscjl sjsModJl = new GarviTro.web_sjscjl();
                    sjsModJl.i_status = 0;
                    sjsModJl.i_way = 1;
                    sjsModJl.v_info = dicJl.ToJson();
                    sjsModJl.i_type = 118;
                    sjsModJl.t_create_time = DateTime.Now;
                    GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.AddWebSjscjl(sjsModJl);
                }
            }
        }

        /// <summary>
        /// Serializes the whole roomDicList to RoomCache/RoomStatusList.json as UTF-8, replacing
        /// the file. Errors are logged, not rethrown, so after a failed write the next
        /// InitLastRoomList reads whatever file is left.
        /// </summary>
        static void SaveRoomList()
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RoomCache");
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                string fileName = "RoomStatusList.json";
                string filePath = Path.Combine(folder, fileName);
                string roomJson = roomDicList.ToJson();
                File.WriteAllText(filePath, roomJson, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(APIUpdateTableStatusManager), "保存房台列表异常：" + ex.Message);
            }
        }
    }
}
