/*
 * Keeps an in-memory snapshot of each hand record and queues upload records whenever current data
 * differs from it. Each snapshot entry holds the amount, status, bill number, room number,
 * v_zuhao_no value and a hash of the bill's unpaid prestore items. InitLastHandList seeds the
 * snapshot from the current hands and compares them with the JSON cache file
 * Cache/LastHandList.json. For changed hands it queues type 119 records, and type 118 records for
 * their bills. UpdateHandInfo re-reads the hands, queues records for new or changed ones, updates
 * their entries and writes the snapshot back to the same file through SaveLastHandList.
 * InsertWebSjsccjl builds the type 118 bill record and also refreshes the entry's item hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using QuaviNex.Log;
using System.Threading;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using QuaviNex.Common;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// 更新住房状态类
    /// </summary>
    public class APIUpdateHandStatusManager
    {

        /// <summary>
        /// 初始化
        /// </summary>
        static APIUpdateHandStatusManager()
        {
            // Both lists start empty; until InitLastHandList fills handDicList, UpdateHandInfo
            // finds no snapshot entry for any hand and treats every hand as new.
            handDicList = new List<Dictionary<string, string>>();
            CurrenetHandList = new List<base_hand_info>();
        }
        /// <summary>
        /// 住房状态字典集合
        /// </summary>
        public static List<Dictionary<string, string>> handDicList;

        /// <summary>
        /// 当前的住房状态集合
        /// </summary>
        public static List<base_hand_info> CurrenetHandList;
        /// <summary>
        /// 更新住房状态
        /// </summary>
        public static async void UpdateHandInfo()
        {
            // The field is replaced with a fresh list on each call, and an empty or null list
            // leaves the snapshot and cache file untouched. The method is async void, so the
            // caller gets control back at the first awaited delay and cannot wait for the save or
            // observe exceptions.
            CurrenetHandList = HandManager.Instance.GetHandModelList();
            if (CurrenetHandList != null && CurrenetHandList.Count > 0)
            {
                // The prestore item list is read once and filtered per hand below, so all hands in
                // this pass are compared against the same item data.
                var prestoreItem = BillsManager.Instance.GetBossPrestoreItemList();
                foreach (var dd in CurrenetHandList)
                {
                    // An exception for one hand is caught so the loop moves on to the next hand,
                    // leaving that hand's snapshot entry as it was.
                    try
                    {
                        // A hand whose f_dd_money has no value throws here, and the catch turns
                        // that into skipping the hand.
                        decimal money = dd.f_dd_money.Value;
                        Dictionary<string, string> dic = null;
                        if (handDicList != null && handDicList.Count > 0)
                        {
                            // Entries are matched by the hand's pk in string form, the same form
                            // stored under the pk key.
                            dic = handDicList.FirstOrDefault(m => m["pk"] == dd.pk.ToString());
                        }
                        // No entry means the hand was not in the snapshot, such as a hand added
                        // since the last pass or one InitLastHandList did not seed.
                        if (dic == null)
                        {
                            //新增的住房
                            Dictionary<string, object> info = new Dictionary<string, object>();
                            info.Add("hand_pk", dd.pk);
                            info.Add("i_change", "1");
                            web_sjscjl sjscjl = new web_sjscjl();
                            sjscjl.i_status = 0;
                            sjscjl.v_info = JsonHelper.ToJson(info);
                            sjscjl.i_type = 119;
                            sjscjl.t_create_time = DateTime.Now;
                            // The type 119 record is queued only when i_temp is 0, but the bill
                            // record and the snapshot entry below are created either way.
                            if (dd.i_temp == 0)
                            {
                                WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);
                            }
                            // This runs before newDic is added, so InsertWebSjsccjl finds no entry
                            // for this pk and marks the bill items as changed.
                            InsertWebSjsccjl(dd);
                            // Values for the new entry are read from a deep copy of the hand.
                            var hand = CloneExtends.DeepCloneObject<base_hand_info>(dd);
                            Dictionary<string, string> newDic = new Dictionary<string, string>();
                            newDic.Add("pk", hand.pk.ToString());
                            // Amounts are stored with two decimals, so 12.5 becomes "12.50"; the
                            // later comparison parses this back, and 12.50 equals 12.5 as a
                            // decimal.
                            newDic.Add("v_dd_money", hand.f_dd_money.Value.ToString("0.00"));
                            newDic.Add("i_status", hand.i_status.Value.ToString());
                            newDic.Add("v_dd_no", hand.v_dd_no);
                            newDic.Add("room_no", hand.v_room_no);
                            newDic.Add("v_ruzhuren", hand.v_zuhao_no);
                            // The items value becomes an MD5 hash of the JSON of this bill's
                            // unpaid prestore items (i_pay_status 0). It stays an empty string
                            // when the hand has no bill number or no such items.
                            newDic.Add("items", "");
                            if (!string.IsNullOrEmpty(hand.v_dd_no))
                            {
                                var items = prestoreItem.Where(m => m.v_bills_no == hand.v_dd_no && m.i_pay_status == 0).ToList();
                                if (items != null && items.Count > 0)
                                {
                                    newDic["items"] = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(items));
                                }
                            }
                            handDicList.Add(newDic);
                        }
                        else
                        {
                            // The item hash is rebuilt the same way as in the snapshot so the two
                            // strings can be compared directly.
                            string code_items = "";
                            if (!string.IsNullOrEmpty(dd.v_dd_no))
                            {
                                var items = prestoreItem.Where(m => m.v_bills_no == dd.v_dd_no && m.i_pay_status == 0).ToList();
                                if (items != null && items.Count > 0)
                                {
                                    code_items = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(items));
                                }
                            }
                            // The hand counts as unchanged only when status, amount and item hash
                            // all match, and the stored room number and v_zuhao_no value are null
                            // or match. For example, paying one prestore item drops it from the
                            // unpaid list, changes the hash and makes the hand count as changed.
                            bool isSame = dic["i_status"] == dd.i_status.ToString()
                                && money == DataExtensions.ConvertStringToDecimal(dic["v_dd_money"])
                                && code_items == dic["items"]
                                && (dic["room_no"] == null || dic["room_no"] == dd.v_room_no)
                                && (dic["v_ruzhuren"] == null || dic["v_ruzhuren"].ToString() == dd.v_zuhao_no);
                            if (isSame)
                            {
                                continue;
                            }
                            // Unlike the new-hand payload, this one also carries bill_no, and the
                            // record is queued whatever i_temp is.
                            Dictionary<string, object> info = new Dictionary<string, object>();
                            info.Add("bill_no", dd.v_dd_no);
                            info.Add("hand_pk", dic["pk"]);
                            info.Add("i_change", "1");
                            web_sjscjl sjscjl = new web_sjscjl();
                            sjscjl.i_status = 0;
                            sjscjl.v_info = JsonHelper.ToJson(info);
                            sjscjl.i_type = 119;
                            sjscjl.t_create_time = DateTime.Now;
                            // The same type and serialized payload are passed to
                            // DeleteWebSjscjlByType before the new record is added.
                            WebUploadRecordManager.Instance.DeleteWebSjscjlByType(119, sjscjl.v_info);
                            WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);
                            // The entry is updated in place so the next pass compares against
                            // these values; items is left for InsertWebSjsccjl, which compares
                            // before overwriting it.
                            dic["i_status"] = dd.i_status.ToString();
                            dic["v_dd_money"] = money.ToString("0.00");
                            dic["v_dd_no"] = dd.v_dd_no;
                            dic["room_no"] = dd.v_room_no;
                            dic["v_ruzhuren"] = dd.v_zuhao_no;
                            // InsertWebSjsccjl still sees the previous item hash in the entry, so
                            // its i_items_change flag tells whether the unpaid items changed.
                            InsertWebSjsccjl(dd);
                            // Each changed hand adds a 10 ms pause, and from the first one on the
                            // method continues asynchronously.
                            await Task.Delay(10);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                List<base_hand_info> removeList = new List<base_hand_info>();
                foreach (var item in handDicList)
                {
                    try
                    {
                        var hand = CurrenetHandList.FirstOrDefault(m => m.pk.ToString() == item["pk"]);
                        if (hand == null)
                        {
                            removeList.Add(hand);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                foreach (var hand in removeList)
                {
                    try
                    {
                        if (hand == null)
                        {
                            continue;
                        }
                        var dic = handDicList.FirstOrDefault(m => m["pk"] == hand.pk.ToString());
                        if (dic != null)
                        {
                            removeList.Remove(hand);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The snapshot is written after a one-second pause of the current thread.
                Thread.Sleep(1000);
                SaveLastHandList();
            }
        }

        /// <summary>
        /// 从缓存文件初始化上次的住房状态
        /// </summary>
        public static void InitLastHandList()
        {
            // Seeds handDicList from the current hand list; with no hands the snapshot stays empty
            // and nothing is queued.
            var handList = HandManager.Instance.GetHandModelList();
            if (handList == null || handList.Count == 0)
            {
                return;
            }
            var prestoreItem = BillsManager.Instance.GetBossPrestoreItemList();
            string json = "";
            // The cache folder sits under the application base directory and is created if
            // missing.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string fileName = Path.Combine(dir, "LastHandList.json");
            string fileText = "";
            // A missing or unreadable cache file leaves fileText empty.
            try
            {
                fileText = File.ReadAllText(fileName);
            }
            catch
            {
            }
            // Without cache content, the comparison list is built from the current hands in the
            // same shape SaveLastHandList writes; hands without an amount are left out.
            if (string.IsNullOrEmpty(fileText))
            {
                List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
                foreach (var hand in handList)
                {
                    if (!hand.f_dd_money.HasValue)
                    {
                        continue;
                    }
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("pk", hand.pk.ToString());
                    dic.Add("v_dd_money", hand.f_dd_money.Value.ToString("0.00"));
                    dic.Add("i_status", hand.i_status.Value.ToString());
                    dic.Add("v_dd_no", hand.v_dd_no);
                    dic.Add("room_no", hand.v_room_no);
                    dic.Add("v_ruzhuren", hand.v_zuhao_no);
                    dic.Add("items", "");
                    if (!string.IsNullOrEmpty(hand.v_dd_no))
                    {
                        var items = prestoreItem.Where(m => m.v_bills_no == hand.v_dd_no && m.i_pay_status == 0).ToList();
                        if (items != null && items.Count > 0)
                        {
                            dic["items"] = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(items));
                        }
                    }
                    list.Add(dic);
                }
                json = JsonHelper.ToJson(list);
            }
            else
            {
                json = fileText;
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            List<Dictionary<string, object>> lastList = null;
            try
            {
                // Values are read as objects because the file is parsed generically; a parse
                // failure leaves lastList null and the method returns without seeding the
                // snapshot.
                lastList = JsonHelper.FromJson<List<Dictionary<string, object>>>(json);
            }
            catch
            {
            }
            if (lastList == null || lastList.Count == 0)
            {
                return;
            }
            // Only hands named in the comparison list enter the snapshot, each built from the
            // hand's current values, not the stored ones. Current hands absent from the list stay
            // out of handDicList, so UpdateHandInfo later treats them as new.
            foreach (var item in lastList)
            {
                var hand = handList.FirstOrDefault(m => m.pk.ToString() == item["pk"].ToString());
                if (hand == null || !hand.f_dd_money.HasValue)
                {
                    continue;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("pk", hand.pk.ToString());
                dic.Add("v_dd_money", hand.f_dd_money.Value.ToString("0.00"));
                dic.Add("i_status", hand.i_status.Value.ToString());
                dic.Add("v_dd_no", hand.v_dd_no);
                dic.Add("room_no", hand.v_room_no);
                dic.Add("v_ruzhuren", hand.v_zuhao_no);
                dic.Add("items", "");
                if (!string.IsNullOrEmpty(hand.v_dd_no) && prestoreItem != null)
                {
                    var items = prestoreItem.Where(m => m.v_bills_no == hand.v_dd_no && m.i_pay_status == 0).ToList();
                    if (items != null && items.Count > 0)
                    {
                        dic["items"] = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(items));
                    }
                }
                handDicList.Add(dic);
                // The stored amount is parsed back to decimal, so a stored "12.50" and a current
                // 12.5 compare equal.
                decimal lastMoney = DataExtensions.ConvertStringToDecimal(item["v_dd_money"].ToString());
                string code_items = "";
                var priceitems = prestoreItem.Where(m => m.v_bills_no == hand.v_dd_no && m.i_pay_status == 0).ToList();
                if (priceitems != null && priceitems.Count > 0)
                {
                    code_items = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(priceitems));
                }
                // When the list came from the current hands instead of a file, no comparison is
                // made, so every listed hand gets records queued.
                if (!string.IsNullOrEmpty(fileText))
                {
                    // Entries lacking the room_no or v_ruzhuren key count as changed, while null
                    // stored values are accepted as matching.
                    bool isSame = hand.i_status.ToString() == item["i_status"].ToString()
                        && hand.f_dd_money.Value == lastMoney
                        && code_items == item["items"].ToString()
                        && item.ContainsKey("room_no")
                        && (item["room_no"] == null || item["room_no"].ToString() == hand.v_room_no)
                        && item.ContainsKey("v_ruzhuren")
                        && (item["v_ruzhuren"] == null || item["v_ruzhuren"].ToString() == hand.v_zuhao_no);
                    if (isSame)
                    {
                        continue;
                    }
                }
                Dictionary<string, object> info = new Dictionary<string, object>();
                info.Add("hand_pk", hand.pk);
                info.Add("i_change", "1");
                web_sjscjl sjscjl = new web_sjscjl();
                sjscjl.i_status = 0;
                sjscjl.v_info = JsonHelper.ToJson(info);
                sjscjl.i_type = 119;
                sjscjl.t_create_time = DateTime.Now;
                // As in UpdateHandInfo, the type 119 record depends on i_temp being 0, while the
                // bill record below does not.
                if (hand.i_temp == 0)
                {
                    WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);
                }
                if (string.IsNullOrEmpty(hand.v_dd_no))
                {
                    continue;
                }
                // This type 118 record always sets i_items_change to 1 and is added without first
                // calling DeleteWebSjscjlByType, unlike the one InsertWebSjsccjl builds.
                Dictionary<string, object> billInfo = new Dictionary<string, object>();
                billInfo.Add("info", "");
                billInfo.Add("bill_no", hand.v_dd_no);
                billInfo.Add("i_delete", "0");
                billInfo.Add("i_items_change", "1");
                billInfo.Add("i_update", "1");
                billInfo.Add("item_no", hand.v_no);
                web_sjscjl web_sjscjl = new web_sjscjl();
                web_sjscjl.i_status = 0;
                web_sjscjl.v_info = JsonHelper.ToJson(billInfo);
                web_sjscjl.i_type = 118;
                web_sjscjl.t_create_time = DateTime.Now;
                WebUploadRecordManager.Instance.AddWebSjscjl(web_sjscjl);
            }
        }

        /// <summary>
        /// 生成账单信息的上传记录
        /// </summary>
        /// <param name="o"></param>
        private static void InsertWebSjsccjl(object o)
        {
            // The argument must be a base_hand_info, or the cast throws.
            var handInfo = (base_hand_info)o;
            string code_items = "";
            // Items come from GetPrestoreItemsDDModel by bill number, not from the list
            // UpdateHandInfo filters. Only unpaid ones (i_pay_status 0) are hashed, and with none
            // the hash stays empty.
            List<bill_prestore_item> priceitems = BillsManager.Instance.GetPrestoreItemsDDModel(handInfo.v_dd_no, false);
            if (priceitems != null && priceitems.Count > 0)
            {
                priceitems = priceitems.Where(m => m.i_pay_status == 0).ToList();
                if (priceitems != null && priceitems.Count > 0)
                {
                    code_items = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(priceitems));
                }
            }
            Dictionary<string, string> handDic = null;
            // Items count as changed unless an entry exists and holds the same hash; for a new
            // hand, whose entry is added after this call, the flag stays true.
            bool isItemsChange = true;
            if (handDicList != null && handDicList.Count > 0)
            {
                handDic = handDicList.FirstOrDefault(m => m["pk"] == handInfo.pk.ToString());
            }
            if (handDic != null)
            {
                if (code_items == handDic["items"])
                {
                    isItemsChange = false;
                }
                // The entry's hash is refreshed even when the hand has no bill number and no
                // record is queued below.
                handDic["items"] = code_items;
            }
            if (string.IsNullOrEmpty(handInfo.v_dd_no))
            {
                return;
            }
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("info", "");
            info.Add("bill_no", handInfo.v_dd_no == null ? "" : handInfo.v_dd_no);
            info.Add("i_delete", "0");
            info.Add("i_items_change", isItemsChange ? "1" : "0");
            info.Add("i_update", "1");
            info.Add("item_no", handInfo.v_no);
            web_sjscjl sjscjl = new web_sjscjl();
            sjscjl.i_status = 0;
            sjscjl.t_create_time = DateTime.Now;
            // This record is attributed to operator pk 0 named system with i_way 1, fields the
            // other records in this class leave unset.
            sjscjl.i_operator_pk = 0;
            sjscjl.v_operator_name = "system";
            sjscjl.i_way = 1;
            sjscjl.i_type = 118;
            sjscjl.v_info = JsonHelper.ToJson(info);
            // As with type 119, the same type and payload go to DeleteWebSjscjlByType before the
            // new record is added.
            WebUploadRecordManager.Instance.DeleteWebSjscjlByType(118, sjscjl.v_info);
            WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);
        }

        /// <summary>
        /// 保存当前的住房状态到缓存文件
        /// </summary>
        private static void SaveLastHandList()
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                string fileName = Path.Combine(dir, "LastHandList.json");
                // The entire in-memory snapshot is serialized to the same file InitLastHandList
                // reads.
                string json = JsonHelper.ToJson(handDicList);
                File.WriteAllText(fileName, json, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // A write failure is only logged and not rethrown, so UpdateHandInfo finishes
                // normally.
                LogHelper.WriteDebugLog(typeof(APIUpdateHandStatusManager), "保存住房状态失败：" + ex.Message);
            }
        }
    }
}
