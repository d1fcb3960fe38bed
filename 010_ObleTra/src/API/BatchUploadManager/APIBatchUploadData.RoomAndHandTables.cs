/*
 * Converts local room-type, room, consume-rule, hand-type and hand records into arrays of
 * string-keyed dictionaries, one dictionary per uploaded row, each stamped with the value from
 * WebSystemManager.Instance.getScode() and the operator pk and name of the upload record passed as
 * o. Links between records are resolved by matching pk values in the lists passed in, and the
 * linked record's v_no (or v_name) is written instead of its pk. Rooms, consume rules and hands
 * are dropped when a required linked record is not found, while room types and hand types are
 * always emitted, with empty strings for links that fail. The five builders share no state and can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using ObleTra.EvsaNo;
using ObleTra.Common;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// Builds one row per room type, looking up its consume rule by i_mr_jfgz_pk and its room
        /// rule by i_guest_room_rule_pk. Returns an empty array when roomTypes is null or empty; o
        /// must be a web_sjscjl or the cast below throws InvalidCastException.
        /// </summary>
        private static System.Array BuildRoomTypeBatch(object o, List<base_room_type> roomTypes, List<base_room_consume_rule> consumeRules, List<guest_room_rule_info> roomRules)
        {
            List<Dictionary<string, object>> batch_real_rooms = new List<Dictionary<string, object>>();
            if (roomTypes != null && roomTypes.Count > 0)
            {
                // Declared outside the loop: when consumeRules or roomRules is null or empty the
                // lookup is skipped, so the variable stays null and the matching output field is
                // "". Otherwise it is reassigned on every pass, becoming null when no pk matches.
                base_room_consume_rule mr_jfgzm = null;
                guest_room_rule_info mr_fjmm = null;

                foreach (base_room_type roomType in roomTypes)
                {
                    if (consumeRules != null && consumeRules.Count > 0)
                    {
                        // FirstOrDefault takes the first rule with a matching pk, so a duplicate
                        // pk later in the list is ignored.
                        mr_jfgzm = consumeRules.FirstOrDefault(d => d.pk == roomType.i_mr_jfgz_pk);
                    }
                    if (roomRules != null && roomRules.Count > 0)
                    {
                        mr_fjmm = roomRules.FirstOrDefault(d => d.pk == roomType.i_guest_room_rule_pk);
                    }

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("scode", WebSystemManager.Instance.getScode());
                    dic.Add("v_no", roomType.v_no);
                    dic.Add("v_name", roomType.v_name);
                    dic.Add("i_mr_jfgz_pk", roomType.i_mr_jfgz_pk);
                    // An empty or null name is replaced by a fixed placeholder text, so the
                    // uploaded v_mr_jfgz_name is never empty.
                    if (string.IsNullOrEmpty(roomType.v_mr_jfgz_name))
                    {
                        dic.Add("v_mr_jfgz_name", "未选择");
                    }
                    else
                    {
                        dic.Add("v_mr_jfgz_name", roomType.v_mr_jfgz_name);
                    }
                    // The kx branch is chosen by the name field only, yet it splits v_kx_jfgz_pk
                    // as well, so both are expected to be filled together.
                    if (!string.IsNullOrEmpty(roomType.v_kx_jfgz_name))
                    {
                        // The pk string is split on an ASCII comma and the names on a full-width
                        // comma. For example, "0,5,7" gives ["0","5","7"], which becomes ["5","7"]
                        // after the filter below.
                        string[] pkParts = roomType.v_kx_jfgz_pk.Split(',');
                        string[] nameParts = roomType.v_kx_jfgz_name.Split('，');
                        List<string> pkList = new List<string>();
                        List<string> nameList = new List<string>();
                        pkList.AddRange(pkParts);
                        nameList.AddRange(nameParts);
                        // Entries equal to "0" and names equal to the fixed text are removed
                        // separately, so the two lists can end up with different lengths if the
                        // source strings do not line up.
                        pkList.RemoveAll(delegate (string item) { return item == "0"; });
                        nameList.RemoveAll(delegate (string item) { return item == "不免费"; });

                        dic.Add("i_kx_jfgz_pks", pkList);
                        dic.Add("v_kx_jfgz_names", nameList);
                    }
                    else
                    {
                        // When there are no kx rules, both keys hold an empty string rather than
                        // an empty list, so the value type of these keys differs between rows.
                        dic.Add("i_kx_jfgz_pks", "");
                        dic.Add("v_kx_jfgz_names", "");
                    }
                    dic.Add("i_mr_jfgz_add_way", roomType.i_mr_jfgz_add_way);
                    dic.Add("i_mr_jfgz_add_wait_time", roomType.i_mr_jfgz_add_wait_time);
                    if (mr_jfgzm == null)
                    {
                        dic.Add("v_mr_jfgz_jfm_name", "");
                    }
                    else
                    {
                        dic.Add("v_mr_jfgz_jfm_name", mr_jfgzm.v_name);
                    }
                    if (mr_fjmm == null)
                    {
                        dic.Add("v_mr_fjmm_name", "");
                    }
                    else
                    {
                        // Unlike the consume rule, which sends v_name, the room rule is sent by
                        // its v_no.
                        dic.Add("v_mr_fjmm_name", mr_fjmm.v_no);
                    }
                    
                    // The operator fields are read by casting o again for every row; the same
                    // values appear on each row of the batch.
                    dic.Add("operator_pk", ((web_sjscjl)o).i_operator_pk);
                    dic.Add("operator_name", ((web_sjscjl)o).v_operator_name);
                    batch_real_rooms.Add(dic);
                }
            }
            // ToArray copies the rows into an object array of dictionaries; with no input rows the
            // result is a zero-length array.
            return batch_real_rooms.ToArray();
        }
        /// <summary>
        /// Builds one row per room, replacing the room's type pk (i_czlx_pk) and area pk
        /// (i_czqy_pk) with the v_no of the matching room type and room area.
        /// </summary>
        private static System.Array BuildRoomBatch(object o, List<base_room_Info> rooms, List<base_room_type> roomTypes, List<base_room_area> roomAreas)
        {
            List<Dictionary<string, object>> batch_rooms = new List<Dictionary<string, object>>();
            if (rooms != null && rooms.Count > 0)
            {
                foreach (base_room_Info room in rooms)
                {
                    // A room whose type is not found in roomTypes is skipped entirely instead of
                    // being uploaded with a blank type.
                    base_room_type roomType = roomTypes.FirstOrDefault(d => d.pk == room.i_czlx_pk);
                    if (roomType == null)
                    {
                        continue;
                    }
                    // The same rule applies to areas: no matching area pk means no row for this
                    // room.
                    base_room_area roomArea = roomAreas.FirstOrDefault(d => d.pk == room.i_czqy_pk);
                    if (roomArea == null)
                    {
                        continue;
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("scode", WebSystemManager.Instance.getScode());
                    dic.Add("v_no", room.v_no);
                    dic.Add("v_name", room.v_name);
                    // The type and area are sent by their numbers (v_no), so the receiver links
                    // them by number, not by local pk.
                    dic.Add("v_room_type_no", roomType.v_no);
                    dic.Add("v_room_area_no", roomArea.v_no);
                    dic.Add("i_number_people", room.i_number_people);
                    dic.Add("i_mr_jfgz_pk", room.i_mr_jfgz_pk);
                    if (string.IsNullOrEmpty(room.v_mr_jfgz_name))
                    {
                        dic.Add("v_mr_jfgz_name", "未选择");
                    }
                    else
                    {
                        dic.Add("v_mr_jfgz_name", room.v_mr_jfgz_name);
                    }
                    // Amounts are sent as strings with exactly two decimals. For example, 88.5
                    // becomes "88.50" and 3 becomes "3.00".
                    dic.Add("f_mr_kt_room_money", room.f_mr_kt_room_money.Value.ToString("0.00"));
                    dic.Add("f_mfj_money", room.f_mfj_money.Value.ToString("0.00"));
                    dic.Add("i_pxxh", room.i_pxxh);
                    dic.Add("i_kt_fjf_discount", room.i_kt_fjf_discount); 
                    dic.Add("i_disable", room.i_disable);
                    dic.Add("i_qingsao", room.i_qingsao);
                    dic.Add("v_lamp_switch_no", room.v_lamp_switch_no);
                    dic.Add("operator_pk", ((web_sjscjl)o).i_operator_pk);
                    dic.Add("operator_name", ((web_sjscjl)o).v_operator_name);
                    batch_rooms.Add(dic);
                }
            }
            return batch_rooms.ToArray();
        }
        /// <summary>
        /// Builds one row per consume rule, sending its linked server item by v_no and its three
        /// times as values from HttpRequestManager.DateTimeToLongTimeStamp.
        /// </summary>
        private static System.Array BuildConsumeRuleBatch(object o, List<base_room_consume_rule> consumeRules, List<base_server_item_info> serverItems)
        {
            List<Dictionary<string, object>> batch_rul_consumes = new List<Dictionary<string, object>>();
            if (consumeRules != null && consumeRules.Count > 0)
            {
                foreach (base_room_consume_rule consumeRule in consumeRules)
                {
                    // The server item is matched on i_px_pk_bt; a rule without a matching item
                    // produces no row.
                    base_server_item_info serverItemInfo = serverItems.FirstOrDefault(d => d.pk == consumeRule.i_px_pk_bt);
                    if (serverItemInfo == null)
                    {
                        continue;
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("scode", WebSystemManager.Instance.getScode());
                    dic.Add("v_name", consumeRule.v_name);
                    // Each nullable time is unwrapped with .Value before conversion, so all three
                    // must hold a value for the row to be built.
                    dic.Add("t_kf_time", HttpRequestManager.DateTimeToLongTimeStamp(consumeRule.t_kf_time.Value));
                    dic.Add("t_time_bt", HttpRequestManager.DateTimeToLongTimeStamp(consumeRule.t_time_bt.Value));
                    dic.Add("t_time_zt", HttpRequestManager.DateTimeToLongTimeStamp(consumeRule.t_time_zt.Value));
                    dic.Add("i_kx_time", consumeRule.i_kx_time);
                    dic.Add("v_server_item_no", serverItemInfo.v_no);
                    dic.Add("operator_pk", ((web_sjscjl)o).i_operator_pk);
                    dic.Add("operator_name", ((web_sjscjl)o).v_operator_name);
                    batch_rul_consumes.Add(dic);
                }
            }
            return batch_rul_consumes.ToArray();
        }
        /// <summary>
        /// Builds one row per hand type. Unlike the room and hand builders, it never skips a
        /// record: a missing role or server item is sent as an empty string.
        /// </summary>
        private static System.Array BuildHandTypeBatch(object o, List<base_hand_type> handTypes, List<base_hand_role> handRoles, List<base_server_item_info> serverItems)
        {
            List<Dictionary<string, object>> batch_type_hands = new List<Dictionary<string, object>>();
            if (handTypes != null && handTypes.Count > 0)
            {
                foreach (base_hand_type handType in handTypes)
                {
                    // Both lookups run before the dictionary is built; a null result is handled by
                    // the branches below.
                    base_hand_role role = handRoles.FirstOrDefault(d => d.pk == handType.i_hand_role);
                    base_server_item_info serverItemInfo = serverItems.FirstOrDefault(d => d.pk == handType.i_goods_pk);
                    
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("scode", WebSystemManager.Instance.getScode());
                    dic.Add("v_no", handType.v_no);
                    dic.Add("v_name", handType.v_name);
                    if (serverItemInfo != null)
                    {
                        dic.Add("v_server_item_no", serverItemInfo.v_no);
                    }
                    else
                    {
                        dic.Add("v_server_item_no", "");
                    }
                    // The amount is formatted to two decimals, so 12 becomes "12.00".
                    dic.Add("f_goods_amount", handType.f_goods_amount.Value.ToString("0.00"));
                    dic.Add("i_tickets_server_cycle", handType.i_tickets_server_cycle);
                    dic.Add("v_remark", handType.v_remark);
                    if (role == null)
                    {
                        dic.Add("v_kt_hand_no", "");
                    }
                    else
                    {
                        dic.Add("v_kt_hand_no", role.v_no);
                    }
                    
                    dic.Add("i_xf_flag", handType.i_xf_flag);
                    dic.Add("operator_pk", ((web_sjscjl)o).i_operator_pk);
                    dic.Add("operator_name", ((web_sjscjl)o).v_operator_name);
                    dic.Add("i_child", handType.i_child);
                    dic.Add("i_item_type", handType.i_item_type);
                    batch_type_hands.Add(dic);
                }
            }
            return batch_type_hands.ToArray();
        }
        /// <summary>
        /// Builds one row per hand, replacing i_type_pk and i_room_area_pk with the v_no of the
        /// matching hand type and room area.
        /// </summary>
        private static System.Array BuildHandBatch(object o, List<base_hand_info> hands, List<base_hand_type> handTypes, List<base_room_area> roomAreas)
        {
            List<Dictionary<string, object>> batch_hands = new List<Dictionary<string, object>>();
            if (hands != null && hands.Count > 0)
            {
                foreach (base_hand_info hand in hands)
                {
                    // A hand whose type or area pk has no match in the lists passed in is left out
                    // of the batch.
                    base_hand_type handType = handTypes.FirstOrDefault(d => d.pk == hand.i_type_pk);
                    if (handType == null)
                    {
                        continue;
                    }
                    base_room_area roomArea = roomAreas.FirstOrDefault(d => d.pk == hand.i_room_area_pk);
                    if (roomArea == null)
                    {
                        continue;
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("scode", WebSystemManager.Instance.getScode());
                    dic.Add("v_no", hand.v_no);
                    dic.Add("v_name", hand.v_name);
                    dic.Add("v_type_hand_no", handType.v_no);
                    dic.Add("v_room_area_no", roomArea.v_no);
                    dic.Add("v_hand_isn", hand.v_hand_isn);
                    dic.Add("v_cabinet_lock_isn", hand.v_cabinet_lock_isn);
                    // f_mfj_money and f_zdxf_money are both sent as two-decimal strings; the other
                    // numeric fields go as their raw values.
                    dic.Add("f_mfj_money", hand.f_mfj_money.Value.ToString("0.00"));
                    dic.Add("i_sort_num", hand.i_sort_num);
                    dic.Add("i_disable", hand.i_disable);
                    dic.Add("v_remark", hand.v_remark);
                    dic.Add("i_zdxf", hand.i_zdxf);
                    dic.Add("f_zdxf_money", hand.f_zdxf_money.Value.ToString("0.00"));
                    dic.Add("i_zdxf_free_min", hand.i_zdxf_free_min);
                    dic.Add("i_zdxf_dz", hand.i_zdxf_dz);
                    dic.Add("operator_pk", ((web_sjscjl)o).i_operator_pk);
                    dic.Add("operator_name", ((web_sjscjl)o).v_operator_name);
                    batch_hands.Add(dic);
                }
            }
            return batch_hands.ToArray();
        }
    }
}
