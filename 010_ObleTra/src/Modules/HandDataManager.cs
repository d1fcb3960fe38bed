/*
 * Reconciles locally stored hand records, hand types and hand rules with data sent by a remote
 * service, and builds the upload payload for one hand rule. For each of the three kinds, a version
 * method compares remote numbers and versions with local ones, deletes local records the remote
 * list lacks, and returns the numbers whose details must be fetched. An upsert method then parses
 * those details and adds or updates records matched by number, and a delete method removes records
 * named in a list. Hand items whose type or room area is not found locally are skipped, while
 * types with an unknown rule get rule 0. Every add, update and delete also writes a system log
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using QuaviNex.Common;
using ObleTra.API.DataManager.Param;
using ObleTra.Common;
using ObleTra.ParamManager;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.Modules
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state here beyond what
    /// HandManager and the other managers store.
    /// </summary>
    public class HandDataManager
    {
        public HandDataManager()
        {
        }

        //解析同步手牌信息版本数据结果
        public static List<string> parseUpdateDataVersionHandInfoResult(string dataString)
        {
            // Collects the numbers the caller must fetch in detail; it stays empty when the remote
            // list is missing or empty.
            List<string> list = new List<string>();
            // Local hand records with their stored versions, taken from the web-version query; the
            // result may be null.
            List<base_hand_info> modelList = HandManager.Instance.GetHandInfoListWebVersion();
            // A null payload is treated as an empty remote list: local records go to deleteHand
            // and nothing is returned for fetching. An empty string is not caught here and goes on
            // to the parser.
            if (dataString == null) {
                deleteHand(modelList);
                return list;
            }
            List<VersionParam> modelList1 = JsonHelper.FromJson<List<VersionParam>>(dataString);
            // A null or empty parse result is handled the same way as a null payload.
            if (modelList1 == null || modelList1.Count == 0) {
                deleteHand(modelList);
                return list;
            }
            // A null local list becomes empty, so the set operations below treat every remote
            // number as new.
            if (modelList == null) {
                modelList = new List<base_hand_info>();
            }
            // Numbers present on both sides whose remote version, converted with
            // ConvertStringToInt, differs from the stored i_version; these need refetching. If
            // several local records share a number, the join yields that number once per match.
            List<string> replace = modelList1.Join(modelList,m=>m.no, m => m.v_no, (l1, l2) => new { param=l1, model=l2 }).Where(m => m.param.version.ConvertStringToInt() != m.model.i_version).Select(m=>m.param.no).ToList();
            // Despite its name, this holds remote numbers with no local record, which must be
            // fetched and added; Except also drops duplicates.
            List<string> delete = modelList1.Select(m => m.no).Except(modelList.Select(m => m.v_no)).ToList();
            // Local numbers absent from the remote list; their records are the ones passed for
            // deletion below.
            List<string> removed = modelList.Select(m => m.v_no).Except(modelList1.Select(m => m.no)).ToList();
            // Example: remote A version 3 and B version 1, local A version 2 and C version 1 give
            // replace [A], delete [B] and removed [C]; C is deleted and [A, B] is returned.
            modelList = modelList.Where(m => removed.Contains(m.v_no)).ToList();
            list.AddRange(replace);
            list.AddRange(delete);
            // Deletion runs after the return list is built, and only records with i_version above
            // zero are removed.
            deleteHand(modelList);
            return list;
        }

        /// <summary>
        /// Removes local hand records during version reconciliation. Records with i_version of zero
        /// or less are kept. Each deletion is logged after it runs.
        /// </summary>
        private static void deleteHand(List<base_hand_info> modelList)
        {
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            else
            {
                foreach (base_hand_info item in modelList)
                {
                    if (item.i_version > 0)
                    {
                        HandManager.Instance.DeleteHand(item.pk);
                        string logger = string.Format("{0}删除{1}{2}{3}({4})", "APP接口", "手牌", "信息", item.v_name, item.v_no);
                        SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    }
                }
            }
        }

        //解析同步手牌数据结果（信息）
        public static void parseUpdateDataResultHandInfo(string dataString)
        {
            // Nothing happens on a null or empty payload.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            List<HandInfoParam> modelList = JsonHelper.FromJson<List<HandInfoParam>>(dataString);
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            // The full local hand list is loaded once; matches below are by number (v_no), not by
            // primary key.
            List <base_hand_info> hhModelList = HandManager.Instance.GetHandModelList();
            if (hhModelList==null)
            {
                hhModelList = new List<base_hand_info>();
            }
            // Type and room area lists are loaded once and used to resolve the numbers sent with
            // each item.
            List<base_hand_type> htModelList = HandManager.Instance.GetHandTypeModelList();
            if (htModelList == null) {
                htModelList = new List<base_hand_type>();
            }
            List<base_room_area> raModelList = RoomInfoManager.Instance.GetRoomAreaModelList();
            if (raModelList == null)
            {
                raModelList = new List<base_room_area>();
            }
            foreach (var item in modelList)
            {
                // An existing record is edited in place; a new one gets its creation, deal and
                // pause times set to now.
                base_hand_info hhModel =  hhModelList.FirstOrDefault(m => m.v_no == item.no);
                if (hhModel == null)
                {
                    hhModel = new base_hand_info();
                    hhModel.t_create_time = DateTime.Now;
                    hhModel.t_deal_time = DateTime.Now;
                    hhModel.t_zanting_time = DateTime.Now;
                }
                // Number and name are set before the lookups, but if a lookup below fails the item
                // is skipped and nothing is saved for it.
                hhModel.v_no = item.no;
                hhModel.v_name = item.name;
                // A hand whose typeNo matches no local type is skipped entirely.
                base_hand_type htModel = htModelList.FirstOrDefault(m=>m.v_no==item.typeNo);
                if (htModel == null)
                {
                    continue;
                }
                hhModel.i_type_pk = htModel.pk;
                hhModel.v_type_name = htModel.v_name;
                // Likewise an unknown roomAreaNo skips the item.
                base_room_area raModel = raModelList.FirstOrDefault(m => m.v_no == item.roomAreaNo);
                if (raModel == null)
                {
                    continue;
                }
                hhModel.i_room_area_pk = raModel.pk;
                hhModel.v_room_area_name = raModel.v_name;
                hhModel.v_hand_isn = item.handIsn;
                hhModel.v_cabinet_lock_isn = item.cabinetLockIsn;
                // Text fields are converted with ConvertStringToDecimal and ConvertStringToInt;
                // the version comes from item.version, so a later version check finds this number
                // up to date if the remote version is unchanged.
                hhModel.f_mfj_money = item.mfjMoney.ConvertStringToDecimal();
                hhModel.i_disable = item.disable.ConvertStringToInt();
                hhModel.v_remark = item.remark;
                hhModel.i_zdxf = item.zdxf.ConvertStringToInt();
                hhModel.i_zdxf_dz = item.zdxfDz.ConvertStringToInt();
                hhModel.f_zdxf_money = item.zdxfMoney.ConvertStringToDecimal();
                hhModel.i_zdxf_free_min = item.zdxfFreeMin.ConvertStringToInt();
                hhModel.i_sort_num = item.sortNum.ConvertStringToInt();
                hhModel.i_version = item.version.ConvertStringToInt();
                // A positive pk marks a record that already exists locally, which is updated;
                // otherwise it is added. In both branches the log entry is written before the
                // save.
                if (hhModel.pk > 0)
                {
                    string logger = string.Format("{0}{1}{2}{3}({4})", "APP接口", "手牌", "信息", hhModel.v_name, hhModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.UpdateHand(hhModel);
                }
                else
                {
                    string logger = string.Format("{0}{1}{2}{3}({4})", "APP接口", "手牌", "信息", hhModel.v_name, hhModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.AddHand(hhModel);
                }
            }
        }
        //解析删除手牌数据结果（信息）
        public static void deleteHandInfo(string dataString)
        {
            // The payload is not checked for null or empty here; a null or empty parse result ends
            // the call.
            List<VersionParam> modelList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            // Each listed number is matched against the full local hand list by v_no.
            List<base_hand_info> hhModelList = HandManager.Instance.GetHandModelList();
            if (hhModelList == null)
            {
                hhModelList = new List<base_hand_info>();
            }
            base_hand_info hhModel = null;
            foreach (var item in modelList)
            {
                // Only the first local record with that number is found, so other records sharing
                // the number stay.
                hhModel =
                hhModelList.FirstOrDefault(m => m.v_no == item.no);
                // The body runs at most once because hhModel is reset to null. Unlike deleteHand,
                // the record is removed whatever its i_version, and the log is written before the
                // delete.
                while (hhModel != null)
                {
                    string logger = string.Format("{0}删除{1}{2}{3}({4})", "APP接口", "手牌", "信息", hhModel.v_name, hhModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.DeleteHand(hhModel.pk);
                    hhModel = null;
                }
            }
          }
        //解析同步手牌类型版本数据结果
        public static List<string> parseUpdateDataVersionHandTypeResult(string dataString)
        {
            List<string> list = new List<string>();
            // Same reconciliation as parseUpdateDataVersionHandInfoResult, applied to hand types:
            // changed numbers come first in the result, then new ones, and local types missing
            // remotely go to deleteHandTypes.
            List<base_hand_type> modelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeListWebVersion();
            if (dataString == null) {
                deleteHandTypes(modelList);
                return list;
            }
            List<VersionParam> modelList1 = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (modelList1== null || modelList1.Count == 0)
            {
                deleteHandTypes(modelList);
                return list;
            }
            if (modelList == null)
            {
                modelList = new List<base_hand_type>();
            }
            // Example: remote T1 version 2 and local T1 version 2 plus T9 version 4 give no
            // changed or new numbers; T9 is deleted and an empty list is returned.
            List<string> replace = modelList1.Join(modelList, m => m.no, m => m.v_no, (l1, l2) => new { param = l1, model = l2 }).Where(m => m.param.version.ConvertStringToInt() != m.model.i_version).Select(m => m.param.no).ToList();
            List<string> delete = modelList1.Select(m => m.no).Except(modelList.Select(m => m.v_no)).ToList();
            List<string> removed = modelList.Select(m => m.v_no).Except(modelList1.Select(m => m.no)).ToList();
            modelList = modelList.Where(m => removed.Contains(m.v_no)).ToList();
            list.AddRange(replace);
            list.AddRange(delete);
            deleteHandTypes(modelList);
            return list;
        }

        /// <summary>
        /// Deletes hand types with i_version above zero, logging each after its delete.
        /// </summary>
        private static void deleteHandTypes(List<base_hand_type> modelList)
        {
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            else
            {
                foreach (base_hand_type item in modelList)
                {
                    if (item.i_version > 0)
                    {
                        HandManager.Instance.DeleteHandType(item.pk);
                        string logger = string.Format("{0}删除{1}{2}{3}({4})", "APP接口", "手牌", "类型", item.v_name, item.v_no);
                        SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    }
                }
            }
        }

        //解析同步手牌数据结果（类型）
        public static void parseUpdateDataResultHandType(string dataString)
        {
            // Null or empty payloads are ignored.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            List<HandTypeParam> modelList = JsonHelper.FromJson<List<HandTypeParam>>(dataString);
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            // Existing types are matched by v_no; the same list also supplies the candidates whose
            // child flag is cleared below.
            List<base_hand_type> hhModelList = HandManager.Instance.GetHandTypeModelList();
            if (hhModelList == null)
            {
                hhModelList = new List<base_hand_type>();
            }
            // Rules are loaded once so handRoleNo can be resolved to a rule pk.
            List<base_hand_role> htrRoleList = HandManager.Instance.GetHandRolesList();
            if (htrRoleList == null)
            {
                htrRoleList = new List<base_hand_role>();
            }
            foreach (var item in modelList)
            {
                base_hand_type roomModel = hhModelList.FirstOrDefault(m => m.v_no == item.no);
                if (roomModel == null)
                {
                    // New types only get a creation time; existing ones are edited in place.
                    roomModel = new base_hand_type();
                    roomModel.t_create_time = DateTime.Now;
                }
                roomModel.v_no = item.no;
                roomModel.v_name = item.name;
                //服务项目
                if (item.goodsType.ConvertStringToInt() == 0)
                {
                    // goodsType 0 resolves goodsNo as a service item; if nothing matches,
                    // i_goods_pk and v_goods_name keep their previous values, or defaults on a new
                    // type.
                    base_server_item_info serverModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(item.goodsNo);
                    if (serverModel != null)
                    {
                        roomModel.i_goods_pk = serverModel.pk;
                        roomModel.v_goods_name = serverModel.v_name;
                    }
                }
                //商品
                else if (item.goodsType.ConvertStringToInt() == 1)
                {
                    // goodsType 1 resolves goodsNo as goods, with the same keep-on-miss rule.
                    base_goods_info goodsModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsNoModel(item.goodsNo);
                    if (goodsModel != null)
                    {
                        roomModel.i_goods_pk = goodsModel.pk;
                        roomModel.v_goods_name = goodsModel.v_name;
                    }
                }
                //通用套餐
                else if (item.goodsType.ConvertStringToInt() == 2)
                {
                    // goodsType 2 resolves goodsNo as a package through MarketingProgramManager.
                    sale_package_data  packageModel = MarketingProgramManager.Instance.GetPackageDataModel(item.goodsNo);
                    if (packageModel != null)
                    {
                        roomModel.i_goods_pk = packageModel.pk;
                        roomModel.v_goods_name = packageModel.v_name;
                    }
                }
                else
                {
                    // Any other goodsType value clears the linked item.
                    roomModel.i_goods_pk = 0;
                    roomModel.v_goods_name = "";
                }
                roomModel.f_goods_amount = item.goodsAmount.ConvertStringToDecimal();
                roomModel.i_tickets_server_cycle = item.ticketsServerCycle.ConvertStringToInt();
                roomModel.v_remark = item.remark;
                roomModel.i_xf_flag = item.xfFlag.ConvertStringToInt();
                if (item.child.ConvertStringToInt() == 1)//是盒子
                {
                    // When this type has child 1, every other loaded type with i_child 1 is reset
                    // to 0 and saved at once, before this type is saved. Existing types are the
                    // same objects as in hhModelList, so a later item in the batch with child 1
                    // also clears an earlier existing one; a type newly added in this batch is not
                    // in the list and is not cleared.
                    List<base_hand_type> chModelList = hhModelList.Where(m => m.i_child == 1).ToList();
                    foreach (var p in chModelList)
                    {
                        // The type being processed is left out by number, so it is not cleared and
                        // re-saved.
                        if (p.v_no != item.no)
                        {
                            p.i_child = 0;
                            HandManager.Instance.UpdateHandType(p);
                        }
                    }
                }
                roomModel.i_child = item.child.ConvertStringToInt();
                // An unmatched handRoleNo sets the rule to 0 rather than skipping the type.
                base_hand_role role = htrRoleList.FirstOrDefault(m=>m.v_no==item.handRoleNo);
                if (role == null)
                {
                    roomModel.i_hand_role = 0;
                }
                else
                {
                    roomModel.i_hand_role = role.pk;
                }
                // i_child is written again, and goodsType is stored as i_item_type, the same value
                // that chose the branch above.
                roomModel.i_version = item.version.ConvertStringToInt();
                roomModel.i_child = item.child.ConvertStringToInt();
                roomModel.i_item_type = item.goodsType.ConvertStringToInt();
                // Existing types (pk above zero) are updated and new ones added; the log entry
                // comes first.
                if (roomModel.pk > 0)
                {
                    string logger = string.Format("{0}{1}{2}{3}({4})", "APP接口", "手牌", "类型", roomModel.v_name, roomModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.UpdateHandType(roomModel);
                }
                else
                {
                    string logger = string.Format("{0}{1}{2}{3}({4})", "APP接口", "手牌", "类型", roomModel.v_name, roomModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.AddHandType(roomModel);
                }
            }
        }
        //解析删除手牌数据结果（类型）
        public static void deleteHandType(string dataString)
        {
            // Same pattern as deleteHandInfo for types: the first match per number is deleted
            // regardless of version, with the log written first.
            List<VersionParam> modelList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            List<base_hand_type> hhModelList = HandManager.Instance.GetHandTypeModelList();
            if (hhModelList == null)
            {
                hhModelList = new List<base_hand_type>();
            }
            base_hand_type roomModel = null;
            foreach (var item in modelList)
            {
                roomModel =
                hhModelList.FirstOrDefault(m => m.v_no == item.no);
                // Runs at most once, since roomModel is reset to null.
                while (roomModel != null)
                {
                    string logger = string.Format("{0}删除{1}{2}{3}({4})", "APP接口", "手牌", "类型", roomModel.v_name, roomModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.DeleteHandType(roomModel.pk);
                    roomModel = null;
                }
            }
        }
        //解析同步手牌规则版本数据结果
        public static List<string> parseUpdateDataVersionHandRuleResult(string dataString)
        {
            List<string> list = new List<string>();
            // Same reconciliation as for hands and types, applied to hand rules and deleting
            // through deleteHandRoles.
            List<base_hand_role> modelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandRolesListWebVersion();
            if (dataString == null) {
                deleteHandRoles(modelList);
                return list;
            }
            List<VersionParam> modelList1 = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (modelList1 == null || modelList1.Count == 0)
            {
                deleteHandRoles(modelList);
                return list;
            }
            if (modelList == null)
            {
                modelList = new List<base_hand_role>();
            }
            // Example: remote R1 with version "5" and local R1 with i_version 5 convert equal, so
            // R1 is not listed for refetch.
            List<string> replace = modelList1.Join(modelList, m => m.no, m => m.v_no, (l1, l2) => new { param = l1, model = l2 }).Where(m => m.param.version.ConvertStringToInt() != m.model.i_version).Select(m => m.param.no).ToList();
            List<string> delete = modelList1.Select(m => m.no).Except(modelList.Select(m => m.v_no)).ToList();
            List<string> removed = modelList.Select(m => m.v_no).Except(modelList1.Select(m => m.no)).ToList();
            modelList = modelList.Where(m => removed.Contains(m.v_no)).ToList();
            list.AddRange(replace);
            list.AddRange(delete);
            deleteHandRoles(modelList);
            return list;
        }

        /// <summary>
        /// Deletes hand rules with i_version above zero, logging after each delete.
        /// </summary>
        private static void deleteHandRoles(List<base_hand_role> modelList)
        {
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            else
            {
                foreach (base_hand_role item in modelList)
                {
                    if (item.i_version > 0)
                    {
                        HandManager.Instance.DeleteHandRole(item.pk);
                        string logger = string.Format("{0}删除{1}{2}{3}({4})", "APP接口", "手牌", "规则", item.v_name, item.v_no);
                        SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    }
                }
            }
        }

        //解析同步手牌数据结果（规则）
        public static void parseUpdateDataResultHandRule(string dataString)
        {
            // Null or empty payloads are ignored.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            List<HandRuleParam> modelList = JsonHelper.FromJson<List<HandRuleParam>>(dataString);
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            // Rules are matched to local records by v_no, and there is no skip path, so every
            // parsed item ends up added or updated.
            List<base_hand_role> roleList = HandManager.Instance.GetHandRolesList();
            if (roleList == null)
            {
                roleList = new List<base_hand_role>();
            }
            foreach (var item in modelList)
            {
                base_hand_role roleModel;
                roleModel = roleList.FirstOrDefault(m => m.v_no == item.no);
                if (roleModel == null)
                {
                    // New rules get t_create set to now.
                    roleModel = new base_hand_role();
                    roleModel.t_create = DateTime.Now;
                }
                roleModel.v_no = item.no;
                roleModel.v_name = item.name;
                // serverNo is looked up as a service item; when nothing matches, 0 is stored
                // instead of keeping an old link.
                base_server_item_info serverModel =
                GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(item.serverNo);
                if (serverModel != null)
                {
                    roleModel.i_server_pk = serverModel.pk;
                }
                else
                {
                    roleModel.i_server_pk = 0;
                }
                // The remaining text values are converted with ConvertStringToInt and
                // ConvertStringToDecimal; note that overnightCappingMoney maps to
                // f_overtime_capping_money.
                roleModel.i_over_time = item.overTime.ConvertStringToInt();
                roleModel.i_type = item.type.ConvertStringToInt();
                roleModel.f_amount = item.amount.ConvertStringToDecimal();
                roleModel.i_lock = item.lockHand.ConvertStringToInt();
                roleModel.f_consumption_capping_money = item.consumptionCappingMoney.ConvertStringToDecimal();
                roleModel.v_remark = item.remark;
                roleModel.i_enable_overtime_roles = item.enableOvertimeRoles.ConvertStringToInt();
                roleModel.i_gyf_start_time = item.gyfStartTime.ConvertStringToInt();
                roleModel.i_gyf_ent_time = item.gyfEntTime.ConvertStringToInt();
                roleModel.f_overtime_capping_money = item.overnightCappingMoney.ConvertStringToDecimal();
                roleModel.i_add_second = item.addSecond.ConvertStringToInt();
                // consumptionServerNo is resolved the same way and falls back to 0.
                base_server_item_info consumptionServerModel =
                 GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(item.consumptionServerNo);
                roleModel.i_associated_room_failure = item.associatedRoomFailure.ConvertStringToInt();
                if (consumptionServerModel != null)
                {
                    roleModel.i_consumption_server_pk = consumptionServerModel.pk;
                }
                else
                {
                    roleModel.i_consumption_server_pk = 0;
                }
                roleModel.i_enable_consumption_roles = item.enableConsumptionRoles.ConvertStringToInt();
                roleModel.i_enable_coms_roles = item.enableComsRoles.ConvertStringToInt();
                roleModel.i_consumption_exceed_minute = item.consumptionExceedMinute.ConvertStringToInt();
                roleModel.i_consumption_roles_minute = item.consumptionRolesMinute.ConvertStringToInt();
                roleModel.i_version = item.version.ConvertStringToInt();
                // A pk above zero means update, otherwise add; the log entry is written first.
                if (roleModel.pk > 0)
                {
                    string logger = string.Format("{0}{1}{2}{3}({4})", "APP接口", "手牌", "规则", roleModel.v_name, roleModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.UpdateHandRole(roleModel);
                }
                else
                {
                    string logger = string.Format("{0}{1}{2}{3}({4})", "APP接口", "手牌", "规则", roleModel.v_name, roleModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.AddHandRole(roleModel);
                }
            }
        }
        //解析删除手牌数据结果（规则）
        public static void deleteHandRole(string dataString)
        {
            // The first local rule per listed number is deleted regardless of i_version.
            List<VersionParam> modelList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (modelList == null || modelList.Count == 0)
            {
                return;
            }
            List<base_hand_role> roleList = HandManager.Instance.GetHandRolesList();
            if (roleList == null)
            {
                roleList = new List<base_hand_role>();
            }
            base_hand_role roleModel = null;
            foreach (var item in modelList)
            {
                roleModel =
                roleList.FirstOrDefault(m => m.v_no == item.no);
                // Runs at most once, since roomModel is reset to null.
                while (roleModel != null)
                {

                    string logger = string.Format("{0}删除{1}{2}{3}({4})", "APP接口", "手牌", "规则", roleModel.v_name, roleModel.v_no);
                    SystemLogger.InsertLoggerToSystem("日志管理", logger, 0);
                    HandManager.Instance.DeleteHandRole(roleModel.pk);
                    roleModel = null;
                }
            }
        }
        //组装同步手牌规则数据字典
        public static Dictionary<string, object> getHandRuleDictionary(base_hand_role model, web_sjscjl jlModel, string serverNo, string consumptionServerNo)
        {
            // Builds the upload payload for one rule; most keys use the same names
            // parseUpdateDataResultHandRule reads from incoming items.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // scode is fetched from WebSystemManager on each call.
            dictionary.Add("scode", WebSystemManager.Instance.getScode());
            dictionary.Add("no", model.v_no);
            dictionary.Add("name", model.v_name);
            dictionary.Add("enableComsRoles", model.i_enable_coms_roles);
            dictionary.Add("type", model.i_type);
            // f_amount is read through .Value, so it must hold a value; it is sent as text with
            // two decimals, so 12.5 becomes "12.50".
            dictionary.Add("amount", model.f_amount.Value.ToString("f2"));
            dictionary.Add("lockHand", model.i_lock);
            dictionary.Add("remark", model.v_remark);
            dictionary.Add("enableOvertimeRoles", model.i_enable_overtime_roles);
            dictionary.Add("gyfStartTime", model.i_gyf_start_time);
            dictionary.Add("gyfEntTime", model.i_gyf_ent_time);
            dictionary.Add("overTime", model.i_over_time);
            // serverNo and consumptionServerNo come from the caller as numbers rather than from
            // i_server_pk and i_consumption_server_pk.
            dictionary.Add("serverNo", serverNo);
            dictionary.Add("addSecond", model.i_add_second);
            // Operator keys are added only when a record model is supplied; otherwise they are
            // absent rather than null.
            if (jlModel != null)
            {
                dictionary.Add("operatorPK", jlModel.i_operator_pk);
                dictionary.Add("operatorName", jlModel.v_operator_name);
            }

            dictionary.Add("associatedRoomFailure", model.i_associated_room_failure);
            dictionary.Add("enableConsumptionRoles", model.i_enable_consumption_roles);
            dictionary.Add("consumptionExceedMinute", model.i_consumption_exceed_minute);
            dictionary.Add("consumptionRolesMinute", model.i_consumption_roles_minute);
            dictionary.Add("consumptionServerNo", consumptionServerNo);
            // Both capping amounts are also read through .Value and formatted with two decimals;
            // f_overtime_capping_money is sent under overnightCappingMoney, matching the mapping
            // on the incoming side.
            dictionary.Add("consumptionCappingMoney", model.f_consumption_capping_money.Value.ToString("f2"));
            dictionary.Add("overnightCappingMoney", model.f_overtime_capping_money.Value.ToString("f2"));
            return dictionary;
        }
    }
}
