/*
 * Reconciles four kinds of local records (service categories, service items, goods categories and
 * goods) against lists received as JSON strings, and writes an entry to the system log for each
 * add, change or delete. Each kind has three public steps. A version-check method compares a list
 * of numbers and versions with the local records, deletes local records whose number is absent
 * from it, and returns the numbers that differ or are missing locally. A parse-result method turns
 * full detail records into adds or updates, matched by number. A delete method removes the numbers
 * it is given. The class keeps no state of its own: every method is static and works through the
 * GoodsManagement singleton and SystemLogger.
 */
using System;

using System.Collections.Generic;

using System.Linq;



using ObleTra.ParamManager;

using ObleTra.ParamManager.ResultParam;

using ObleTra.Common;


using ObleTra.API.DataManager.Param;



using GarviTro.Common;

using QuaviNex.Common;

namespace ObleTra.Modules
{
    /// <summary>
    /// The three overloads of deleteNoExitsServerData, chosen by the element type of the list
    /// passed in, and deleteNoExitsServerGoodsTypeData share one rule: a listed record is deleted
    /// only when its version is above zero.
    /// </summary>
    public class ServiceGoodsDataManager
    {
        /// <summary>
        /// Compares the version list in dataString with local service-category records and returns
        /// the numbers whose local copy is missing or out of date. As a side effect it deletes
        /// local service categories whose number is not in the list. If the list is null or empty,
        /// every versioned local service category is deleted and an empty list is returned.
        /// </summary>
        public static List<string> parseUpdateDataVersionServiceTypeResult(string dataString)
        {

            var uploadNoList = new List<string>();
            // The local list is loaded before dataString is checked so that the two early-exit
            // paths below have records to pass to the delete step.
            var localDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelListWebVersion((int)GarviTro.Common.GoodsCategoty.Service);
            // A null payload counts as an empty remote list, so all local service categories with
            // a positive version are removed.
            if (dataString == null)
            {
                deleteNoExitsServerData(localDataList);
                return uploadNoList;
            }


            // Each entry carries a number (no) and a version string. The entries are matched to
            // local rows by no against v_no.
            var serverData = dataString.FromJson<List<VersionParam>>();
            if (serverData == null || serverData.Count == 0)
            {
                deleteNoExitsServerData(localDataList);
                return uploadNoList;
            }

            // This replacement happens only after the early exits, so the null checks inside
            // deleteNoExitsServerData still cover the case where the fetch returned null there.
            if (localDataList == null) localDataList = new List<GarviTro.base_goods_type>();
            // This inner join keeps numbers present on both sides whose versions differ. i_version
            // is nullable, so a local row with a null version always counts as different. For
            // example, remote A v3 and B v1 against local A v2 and C v5 gives ["A"] here, ["B"] as
            // remote-only, and C as local-only.
            var onlyServer = serverData.Join(localDataList, n => n.no, m => m.v_no, (n, m) => new { n, m }).
                Where(q => q.n.version.ConvertStringToInt() != q.m.i_version).Select(q => q.n.no).ToList();
            //求只存在总部的数据，上传
            var onlyHeadquarters = serverData.Select(p => p.no).Except(localDataList.Select(po => po.v_no)).ToList();

            // These are the local numbers absent from the remote list. Except also removes
            // duplicate numbers.
            var onlyLocalNo = localDataList.Select(po => po.v_no).Except(serverData.Select(p => p.no)).ToList();
            // This maps the numbers back to full rows, because the delete step needs pk, name and
            // version. Every local row that shares one of these numbers is picked up.
            var only = localDataList.Where(b => onlyLocalNo.Contains(b.v_no)).ToList();

            // Changed numbers come first, then remote-only ones. The two sets cannot overlap, but
            // onlyServer repeats a number if the remote list repeats it, because the join is not
            // de-duplicated.
            uploadNoList.AddRange(onlyServer);
            uploadNoList.AddRange(onlyHeadquarters);
            // This runs after the return list is built. Deleting rows does not change the numbers
            // being returned.
            deleteNoExitsServerData(only);
            return uploadNoList;
        }

        /// <summary>
        /// 删除总部已被删除的数据
        /// </summary>
        private static void deleteNoExitsServerData(List<GarviTro.base_goods_type> deleteList)
        {
            // A null or empty list is a no-op, which makes the early-exit calls above harmless
            // when nothing is stored locally.
            if (deleteList == null || deleteList.Count == 0) return;
         
            foreach (var item in deleteList)
            {
                // A null version is treated as 0, so that row falls under the skip rule below.
                int ver = item.i_version ?? 0;
              
                // Only rows with a positive version are deleted. Rows whose version is null, zero
                // or negative stay, even though their number is missing from the remote list.
                if (ver > 0)
                {
                    // The row is deleted first and the log entry is written afterwards. The result
                    // of the delete is not checked, so the entry is written either way.
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoodsType(item.pk);
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.DELETE, item.v_name, item.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                }
            }
        }

         /// <summary>
         /// Upserts service categories from a JSON list of detail records, matching each record to
         /// a local row by number. Matched rows are updated in place, and unmatched ones are
         /// created with the service category and the current time. The NoInlining attribute tells
         /// the JIT compiler not to inline this method. A null or empty string, or a payload that
         /// yields no records, leaves local data untouched.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultServiceType(string dataString)
        {
           
            // Unlike the version check, an empty string is rejected here as well as null.
            if (!string.IsNullOrEmpty(dataString))
            {
    
                var dataDetail = dataString.FromJson<List<ServiceTypeParam>>();
                if (dataDetail != null && dataDetail.Count > 0)
                {
                    // The local categories are read once, before the loop. Rows added during the
                    // loop are not put into this list, so a number repeated in the payload that
                    // was not stored locally creates a new row on each occurrence.
                    var localServerTypeData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Service);
                    if (localServerTypeData == null) localServerTypeData = new List<GarviTro.base_goods_type>();
                   
                    foreach (var item in dataDetail)
                    {
                        // The first local row with the same number wins. If several local rows
                        // share a number, the others are never updated.
                        var localData = localServerTypeData.FirstOrDefault(po => po.v_no == item.no);
                       
                        // Only new rows get a category type and a creation time. Existing rows
                        // keep the values they already had.
                        if (localData == null)
                        {
                            localData = new GarviTro.base_goods_type();
                            localData.i_type = (int)GarviTro.Common.GoodsCategoty.Service;
                            localData.t_create_time = DateTime.Now;
                        }
                      
                        // Every remote field overwrites the local one, including the number and
                        // parent number, whether or not it is empty.
                        localData.v_no = item.no;
                        localData.v_name = item.name;
                        localData.v_parent_no = item.parentNode;
                        // The version is stored as an integer so that the next version check can
                        // compare it with the remote value.
                        localData.i_version = item.version.ConvertStringToInt();
                        localData.i_sort_num = item.sortNum.ConvertStringToInt();
                        localData.i_small_items = item.smallItems.ConvertStringToInt();
                        localData.i_support_mem_card = item.supportMemCard.ConvertStringToInt();

                        // A positive pk marks a row loaded from storage, which goes to
                        // UpdateGoodsType. A new object has pk 0 and goes to AddGoodsType.
                        if (localData.pk > 0)
                        {
                            string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.MODIFY, localData.v_name, localData.v_no);
                            SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                            var ret = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoodsType(localData);
                        }
                        else
                        {
                            // For new rows the log entry is written before the add call, and the
                            // add's return value is not used.
                            string mes = string.Format(SYSTEM_LOGGER_MESSAGE.SYN_ADD_DATA_MESSAGE, localData.v_name, localData.v_no);
                            SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                            var ret = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.AddGoodsType(localData);
                        }
                    }
                }
            }
        }
        
       
        /// <summary>
        /// Removes the service categories whose numbers appear in the JSON list. Numbers with no
        /// local match are ignored. This method has no version check: a matched row is deleted
        /// whatever its version is.
        /// </summary>
        public static void deleteServiceType(string dataString)
        {
            var dataDetail = dataString.FromJson<List<VersionParam>>();
            if (dataDetail == null || dataDetail.Count == 0) return;
            var localServerTypeData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Service);
            if (localServerTypeData == null) localServerTypeData = new List<GarviTro.base_goods_type>();
            foreach (var item in dataDetail)
            {
                // Only the first local row with each number is deleted.
                var localData = localServerTypeData.FirstOrDefault(po => po.v_no == item.no);
               
                // Here the log entry is written before the delete.
                if (localData != null)
                {
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.DELETE, localData.v_name, localData.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoodsType(localData.pk);
                }
            
            }
        }

        /// <summary>
        /// This is the same reconciliation as the service-category version check, applied to
        /// service items. It returns the numbers that changed or exist only remotely, and deletes
        /// versioned local items that are missing from the remote list. Because the list type is
        /// base_server_item_info, the calls below resolve to the service-item overload of
        /// deleteNoExitsServerData.
        /// </summary>
        public static List<string> parseUpdateDataVersionServiceInfoResult(string dataString)
        {
           
            var uploadNoList = new List<string>();
            // This fetch takes no category argument. Service items come from their own table.
            var localDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServerItemModelListWebVersion();
            if (dataString == null)
            {
                deleteNoExitsServerData(localDataList);
                return uploadNoList;
            }


            var serverData = dataString.FromJson<List<VersionParam>>();
            if (serverData == null || serverData.Count == 0)
            {
                deleteNoExitsServerData(localDataList);
                return uploadNoList;
            }

            // The same join, Except and delete steps as in the service-category version check
            // follow, but they act on service-item rows.
            if (localDataList == null) localDataList = new List<GarviTro.base_server_item_info>();
            //求版本不一致的数据，上传
            var onlyServer = serverData.Join(localDataList, n => n.no, m => m.v_no, (n, m) => new { n, m })
                .Where(q => q.n.version.ConvertStringToInt() != q.m.i_version).Select(q => q.n.no).ToList();
            //求只存在总部的数据，上传
            var onlyHeadquarters = serverData.Select(p => p.no).Except(localDataList.Select(po => po.v_no)).ToList();

            // Local-only numbers are found with Except, then mapped back to whole rows so that pk
            // and version are available for deletion.
            var onlyLocalNo = localDataList.Select(po => po.v_no).Except(serverData.Select(p => p.no)).ToList();
            var only = localDataList.Where(b => onlyLocalNo.Contains(b.v_no)).ToList();
            uploadNoList.AddRange(onlyServer);
            uploadNoList.AddRange(onlyHeadquarters);
            deleteNoExitsServerData(only);
            return uploadNoList;
        }

        /// <summary>
        /// 删除总部已被删除的数据
        /// </summary>
        private static void deleteNoExitsServerData(List<GarviTro.base_server_item_info> deleteList)
        {
            // A null or empty list does nothing. Otherwise each row with a positive version is
            // removed through DeleteServiceItem and logged under the service-deletion message and
            // tag.
            if (deleteList == null || deleteList.Count == 0) return;
            foreach (var item in deleteList)
            {
                int ver = item.i_version ?? 0;
                if (ver > 0)
                {
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteServiceItem(item.pk);
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_SERVICE_MESSAGE, item.v_name, item.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_DELETE_SERVICE, mes, 0);
                }
            }
        }

        /// <summary>
        /// Upserts service items from a JSON list of detail records. Each record is linked to a
        /// local category and unit by number, then added or updated according to whether a local
        /// row with the same number exists. The NoInlining attribute keeps the JIT compiler from
        /// inlining this method. A null or empty string, or a payload with no records, changes
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultServiceInfo(string dataString)
        {
            

            if (!string.IsNullOrEmpty(dataString))
            {
                // The category and unit lists are fetched only once the payload is known to hold
                // records.
                var dataDetail = dataString.FromJson<List<ServiceInfoParam>>();
                
                
                if (dataDetail != null && dataDetail.Count > 0)
                {
                    //当前服务项目列表
                    var localDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
                    // Null lists are replaced with empty ones so that the FirstOrDefault lookups
                    // below cannot fail.
                    if (localDataList == null) localDataList = new List<GarviTro.base_server_item_info>();
                    //当前服务项目分类列表
                    var localServerTypeData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Service);
                    //当前计量单位列表
                    var localServerUnitData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitModelList();

                    // Only categories of the service kind are searched, so a type number that
                    // belongs to a goods category is not found.
                    if (localServerTypeData == null) localServerTypeData = new List<GarviTro.base_goods_type>();
                    if (localServerUnitData == null) localServerUnitData = new List<GarviTro.base_goods_unit>();
                    foreach (var item in dataDetail)
                    {
                        
                        // A type number with no local match leaves the category fields as they
                        // were: unchanged on an existing row, default on a new one.
                        var type = localServerTypeData.FirstOrDefault(po => po.v_no == item.typeNo);
                        
                        // Units are matched by number in the same way. A miss leaves i_unit_pk and
                        // v_unit_name unchanged.
                        var unit = localServerUnitData.FirstOrDefault(po => po.v_no == item.unitNo);
                        
                        // Matching is by item number against v_no. The list is not refreshed
                        // inside the loop, so a number repeated in the payload that was not stored
                        // locally is added twice.
                        var localData = localDataList.FirstOrDefault(po => po.v_no == item.no);
                       
                        // New items get only a creation time. No other defaults are set before the
                        // remote fields are copied.
                        if (localData == null)
                        {
                            localData = new GarviTro.base_server_item_info();
                            localData.t_createtime = DateTime.Now;
                        }
                        // From here on, every scalar field is copied from the remote record.
                        // Numeric strings are converted with ConvertStringToInt or
                        // ConvertStringToDecimal.
                        localData.v_no = item.no;


                        localData.v_name = item.name;

                        localData.i_version = item.version.ConvertStringToInt();

                        // The unit's pk and name are both stored on the item, so the item carries
                        // its own copy of the unit name.
                        if (unit != null)
                        {
                            localData.i_unit_pk = unit.pk;
                            localData.v_unit_name = unit.v_name;
                        }

                        // v_type_no is written only when the category is found, unlike v_no and
                        // v_name, which are always written.
                        if (type != null)
                        {
                            localData.v_type_no = item.typeNo;
                            localData.i_type_pk = type.pk;
                            localData.v_type_name = type.v_name;
                        }
                        localData.v_remark = item.remark;                       

                        localData.v_short_code = item.shortCode;
                        // Prices and other parameters go through ConvertStringToDecimal, while
                        // flags and durations go through ConvertStringToInt, following the i_ and
                        // f_ prefixes of the target fields.
                        localData.f_retail_price = item.retailPrice.ConvertStringToDecimal();
                        localData.i_pxxh = item.pxxh.ConvertStringToInt();
                        localData.i_duration = item.duration.ConvertStringToInt();
                        localData.i_mem_zsmoney = item.memZsmoney.ConvertStringToInt();
                        localData.i_cost_premise = item.costPremise.ConvertStringToInt();
                        localData.f_mem_price1 = item.memPrice1.ConvertStringToDecimal();
                        localData.f_mem_price2 = item.memPrice2.ConvertStringToDecimal();
                        localData.f_mem_price3 = item.memPrice3.ConvertStringToDecimal();
                        localData.f_addbell_price = item.addbellPrice.ConvertStringToDecimal();
                        localData.f_addbell_params = item.addbellParams.ConvertStringToDecimal();
                        localData.i_call_type = item.callType.ConvertStringToInt();
                        localData.f_call_params = item.callParams.ConvertStringToDecimal();
                        localData.f_select_params = item.selectParams.ConvertStringToDecimal();
                        localData.i_item_in_bells = item.itemInBells.ConvertStringToInt();
                        localData.i_addbell_type = item.addbellType.ConvertStringToInt();
                        localData.i_add_bell_duration = item.addBellDuration.ConvertStringToInt();
                        localData.f_overtime_params = item.overtimeParams.ConvertStringToDecimal();
                        localData.i_overtime_tc_type = item.overtimeTcType.ConvertStringToInt();
                        localData.i_fzdktc_type = item.fzdktcType.ConvertStringToInt();
                        localData.f_fzdktc_params = item.fzdktcParams.ConvertStringToDecimal();
                        localData.i_zdktc_type = item.zdktcType.ConvertStringToInt();
                        localData.f_zdktc_params = item.zdktcParams.ConvertStringToDecimal();
                        localData.i_rebate_sale = item.rebateSale.ConvertStringToInt();
                        localData.i_kq_dstx = item.kqDstx.ConvertStringToInt();
                        localData.i_kq_yybb = item.kqYybb.ConvertStringToInt();
                        localData.i_select_emp = item.selectEmp.ConvertStringToInt();
                        localData.f_txy_tc_money = item.txyTcMoney.ConvertStringToDecimal();
                        localData.i_txy_tc_modify = item.txyTcModify.ConvertStringToInt();
                        localData.i_dstx_time = item.dstxTime.ConvertStringToInt();
                        localData.i_synchronous_bzq = item.synchronousBzq.ConvertStringToInt();
                        localData.i_derate_tickets_flag = item.derateTicketsFlag.ConvertStringToInt();
                        localData.i_zdxf = item.zdxf.ConvertStringToInt();
                        localData.i_select_type = item.selectType.ConvertStringToInt();
                        localData.i_employee_amount = item.employeeAmount.ConvertStringToInt();
                        localData.i_edit_price_sale = item.editPriceSale.ConvertStringToInt();
                        localData.v_barcode = item.barcode;
                        // A positive pk means the row came from the local list and is updated.
                        // Otherwise it is added.
                        if (localData.pk > 0)
                        {
                            var ret = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateServiceItem(localData);
                            string mes = string.Format(SYSTEM_LOGGER_MESSAGE.SYN_MODIFY_SERVICE_MESSAGE, localData.v_name, localData.v_no);
                            SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_SERVICE, mes, 0);
                            // After an existing item is updated, its name and pk are passed on to
                            // modifyDataServerItemValue. New items skip this call.
                            GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.modifyDataServerItemValue(localData.v_name, localData.pk);
                        }
                        else
                        {
                            // For new items the log entry is written before AddServiceItem, and
                            // the add's result is not used.
                            string mes = string.Format(SYSTEM_LOGGER_MESSAGE.SYN_ADD_DATA_MESSAGE, localData.v_name, localData.v_no);
                            SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_SERVICE, mes, 0);
                            var ret = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.AddServiceItem(localData);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the local service items whose numbers appear in the JSON list, matching the
        /// first local row for each number. No version check is applied, and unmatched numbers are
        /// skipped.
        /// </summary>
        public static void deleteServiceInfo(string dataString)
        {
            var dataDetail = dataString.FromJson<List<VersionParam>>();
            if (dataDetail == null || dataDetail.Count == 0) return;
            var localDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            if (localDataList == null) localDataList = new List<GarviTro.base_server_item_info>();
            foreach (var item in dataDetail)
            {
                var localData = localDataList.FirstOrDefault(po => po.v_no == item.no);
               
                if (localData != null)
                {
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteServiceItem(localData.pk);
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_SERVICE_MESSAGE, localData.v_name, localData.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_DELETE_SERVICE, mes, 0);
                }
               
            }
        }

        /// <summary>
        /// This version check works on goods categories. It uses the same join and Except logic as
        /// the service-category check, but loads the goods category and deletes through
        /// deleteNoExitsServerGoodsTypeData.
        /// </summary>
        public static List<string> parseUpdateDataVersionGoodsTypeResult(string dataString)
        {
            var uploadNoList = new List<string>();
            // The goods category is passed here, so only goods-type rows are compared or deleted.
            // Service categories are left alone.
            var localDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelListWebVersion((int)GarviTro.Common.GoodsCategoty.Goods);
            if (dataString == null)
            {
                deleteNoExitsServerGoodsTypeData(localDataList);
                return uploadNoList;
            }


            var serverData = dataString.FromJson<List<VersionParam>>();
            if (serverData == null || serverData.Count == 0)
            {
                deleteNoExitsServerGoodsTypeData(localDataList);
                return uploadNoList;
            }

            if (localDataList == null) localDataList = new List<GarviTro.base_goods_type>();
            var onlyServer = serverData.Join(localDataList, n => n.no, m => m.v_no, (n, m) => new { n, m }).
                Where(q => q.n.version.ConvertStringToInt() != q.m.i_version).Select(q => q.n.no).ToList();
            //求只存在总部的数据，上传
            var onlyHeadquarters = serverData.Select(p => p.no).Except(localDataList.Select(po => po.v_no)).ToList();

            var onlyLocalNo = localDataList.Select(po => po.v_no).Except(serverData.Select(p => p.no)).ToList();
            var only = localDataList.Where(b => onlyLocalNo.Contains(b.v_no)).ToList();
            uploadNoList.AddRange(onlyServer);
            uploadNoList.AddRange(onlyHeadquarters);

            // The local-only goods categories are deleted after the return list is assembled, so
            // the deletions do not affect the numbers returned.
            deleteNoExitsServerGoodsTypeData(only);

            return uploadNoList;
        }

        /// <summary>
        /// 删除总部已被删除的数据
        /// </summary>
        private static void deleteNoExitsServerGoodsTypeData(List<GarviTro.base_goods_type> deleteList)
        {
            // This has the same body as the base_goods_type overload of deleteNoExitsServerData:
            // null or empty input does nothing, and only rows with a positive version are deleted
            // and logged.
            if (deleteList == null || deleteList.Count == 0) return;
            foreach (var item in deleteList)
            {
                int ver = item.i_version ?? 0;
                if (ver > 0)
                {
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoodsType(item.pk);
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.DELETE, item.v_name, item.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                }
            }
        }

        /// <summary>
        /// Upserts goods categories from a JSON list of detail records. New rows are stamped with
        /// the goods category and the current time, while existing rows are matched by number and
        /// updated. The NoInlining attribute stops the JIT compiler from inlining this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultGoodsType(string dataString)
        {
           
           
            if (!string.IsNullOrEmpty(dataString))
            {
                // In this method the local list is read before the payload is checked, so it is
                // fetched even when the payload turns out to hold no records.
                var dataDetail = dataString.FromJson<List<GoodsTypeParam>>();
                var localGoodsTypeData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Goods);
                if (localGoodsTypeData == null) localGoodsTypeData = new List<GarviTro.base_goods_type>();
                         
                if (dataDetail != null && dataDetail.Count > 0)
                {
                    foreach (var item in dataDetail)
                    {
                        var localData = localGoodsTypeData.FirstOrDefault(po => po.v_no == item.no);
                       
                        if (localData == null)
                        {
                            localData = new GarviTro.base_goods_type();
                            // New rows are tagged with the goods category so that later
                            // GetTypeModelList calls for goods return them.
                            localData.i_type = (int)GarviTro.Common.GoodsCategoty.Goods;
                            localData.t_create_time = DateTime.Now;
                        }

                        localData.v_no = item.no;
                        localData.v_name = item.name;
                        // The parent number comes from parentNo here, not from parentNode as in
                        // the service-category records, and no small-items flag is copied.
                        localData.v_parent_no = item.parentNo;
                        localData.i_version = item.version.ConvertStringToInt();
                        localData.i_sort_num = item.sortNum.ConvertStringToInt();
                        localData.i_support_mem_card = item.supportMemCard.ConvertStringToInt();

                        if (localData.pk > 0)
                        {
                            string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.MODIFY, localData.v_name, localData.v_no);
                            SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                            var ret = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoodsType(localData);
                        }
                        else
                        {
                            string mes = string.Format(SYSTEM_LOGGER_MESSAGE.SYN_ADD_DATA_MESSAGE, localData.v_name, localData.v_no);
                            SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                            var ret = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.AddGoodsType(localData);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the goods categories whose numbers appear in the JSON list. Only goods-category
        /// rows are searched, unmatched numbers are ignored, and there is no version check.
        /// </summary>
        public static void deleteGoodsType(string dataString)
        {
            var dataDetail = dataString.FromJson<List<VersionParam>>();
            if (dataDetail == null || dataDetail.Count == 0) return;
            var localGoodsTypeData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Goods);
            if (localGoodsTypeData == null) localGoodsTypeData = new List<GarviTro.base_goods_type>();
            foreach (var item in dataDetail)
            {
                var localData = localGoodsTypeData.FirstOrDefault(po => po.v_no == item.no);
               
                if (localData != null)
                {
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.DELETE, localData.v_name, localData.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoodsType(localData.pk);
                }
               
            }
        }

        /// <summary>
        /// This version check works on goods. It returns changed and remote-only numbers, and
        /// deletes versioned local goods that are absent from the remote list. The base_goods_info
        /// element type selects the goods overload of deleteNoExitsServerData, which calls
        /// DeleteGoods.
        /// </summary>
        public static List<string> parseUpdateDataVersionGoodsInfoResult(string dataString)
        {
            var uploadNoList = new List<string>();
            // Goods come from their own table, so no category argument is passed.
            var localDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsInfoModelListWebVersion();
            if (dataString == null)
            {
                deleteNoExitsServerData(localDataList);
                return uploadNoList;
            }


            var serverData = dataString.FromJson<List<VersionParam>>();
            if (serverData == null || serverData.Count == 0)
            {
                deleteNoExitsServerData(localDataList);
                return uploadNoList;
            }

            if (localDataList == null) localDataList = new List<GarviTro.base_goods_info>();
            var onlyServer = serverData.Join(localDataList, n => n.no, m => m.v_no, (n, m) => new { n, m })
                .Where(q => q.n.version.ConvertStringToInt() != q.m.i_version).Select(q => q.n.no).ToList();
            //求只存在总部的数据，上传
            var onlyHeadquarters = serverData.Select(p => p.no).Except(localDataList.Select(po => po.v_no)).ToList();

            var onlyLocalNo = localDataList.Select(po => po.v_no).Except(serverData.Select(p => p.no)).ToList();
            var only = localDataList.Where(b => onlyLocalNo.Contains(b.v_no)).ToList();
            uploadNoList.AddRange(onlyServer);
            uploadNoList.AddRange(onlyHeadquarters);

            // The goods-only deletion is the last step, after the result list has been filled.
            deleteNoExitsServerData(only);

            return uploadNoList;
        }

        /// <summary>
        /// 删除总部已被删除的数据
        /// </summary>
        private static void deleteNoExitsServerData(List<GarviTro.base_goods_info> deleteList)
        {
            // Null or empty input does nothing. Rows with a positive version are removed with
            // DeleteGoods, then logged.
            if (deleteList == null || deleteList.Count == 0) return;
            foreach (var item in deleteList)
            {
                int ver = item.i_version ?? 0;
                if (ver > 0)
                {
                    // Only the goods row itself is deleted here. Unit relations are not touched in
                    // this method.
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoods(item.pk);
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.DELETE, item.v_name, item.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                }
            }
        }

        /// <summary>
        /// Upserts goods from a JSON list of detail records. For each record it fills a goods row
        /// and adds or updates it, then replaces all of that row's unit relations with the units in
        /// the record. The new-row path needs the pk returned by AddGoodsPk before the relations
        /// can be written. The NoInlining attribute keeps the JIT compiler from inlining this
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultGoodsInfo(string dataString)
        {
            if (dataString == null) return;
            if (!string.IsNullOrEmpty(dataString))
            {
                // If the payload does not yield any records, the method returns before any local
                // list is fetched.
                var dataDetail = dataString.FromJson<List<GoodsInfoParam>>();
                if (dataDetail == null || dataDetail.Count == 0) return;
                //本地商品数据列表
                var localDataList =GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
                if (localDataList == null) localDataList = new List<GarviTro.base_goods_info>();
                //当前计量单位列表
                var localServerUnitData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitModelList();

                var localGoodsTypeData =GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Goods);
                if (localGoodsTypeData == null) localGoodsTypeData = new List<GarviTro.base_goods_type>();
                if (localServerUnitData == null) localServerUnitData = new List<GarviTro.base_goods_unit>();


                foreach (var item in dataDetail)
                {

                    // The first local goods row with the same number is updated. If there is none,
                    // a new row is built.
                    GarviTro.base_goods_info localData = localDataList.FirstOrDefault(po => po.v_no == item.no);

                    if (localData == null)
                    {
                        // New goods get a creation time and a freshly generated GUID string.
                        // Existing rows keep the GUID they already have.
                        localData = new GarviTro.base_goods_info();
                        localData.t_createtime = DateTime.Now;
                        localData.v_guid = Guid.NewGuid().ToString();
                    }

                    localData.v_no = item.no;
                    localData.v_name = item.name;
                    // The code field is set from the item number, so v_code and v_no always match
                    // after a sync.
                    localData.v_code = item.no;

                    // The category is looked up among goods categories only. A miss leaves
                    // i_type_pk and v_type_name unchanged.
                    var type = localGoodsTypeData.FirstOrDefault(po => po.v_no == item.typeNo);
                    if (type != null)
                    {
                        localData.i_type_pk = type.pk;
                        localData.v_type_name = type.v_name;
                    }


                    localData.v_short_code = item.shortCode;

                    var unit = localServerUnitData.FirstOrDefault(po => po.v_no == item.unitNo);
                    if (unit != null)
                    {
                        localData.i_unit_pk = unit.pk;
                        localData.v_unit_name = unit.v_name;
                    }
                    localData.v_specis = item.specis;
                    localData.f_retail_price = item.retailPrice.ConvertStringToDecimal();
                    localData.f_purchase_price = item.purchasePrice.ConvertStringToDecimal();
                    localData.f_mem_price1 = item.memPrice1.ConvertStringToDecimal();
                    localData.f_mem_price2 = item.memPrice2.ConvertStringToDecimal();
                    localData.f_mem_price3 = item.memPrice3.ConvertStringToDecimal();
                    localData.v_barcode = item.barcode;
                    localData.v_output_addr = item.outputAddr;
                    localData.i_deal_style = item.dealStyle.ConvertStringToInt();
                    localData.f_gross_profit = item.grossProfit.ConvertStringToDecimal();
                    localData.i_brokerage_style = item.brokerageStyle.ConvertStringToInt();
                    localData.f_brokerage_params = item.brokerageParams.ConvertStringToDecimal();
                    localData.f_txy_tc_money = item.txyTcMoney.ConvertStringToDecimal();
                    localData.i_pxxh = item.pxxh.ConvertStringToInt();
                    localData.f_inventory_uplimit = item.inventoryUplimit.ConvertStringToDecimal();
                    localData.f_inventory_downlimit = item.inventoryDownlimit.ConvertStringToDecimal();
                    localData.i_manage_inv = item.manageInv.ConvertStringToInt();
                    localData.i_txy_tc_modify = item.txyTcModify.ConvertStringToInt();
                    localData.i_edit_price_sale = item.editPriceSale.ConvertStringToInt();
                    localData.i_rebate_sale = item.rebateSale.ConvertStringToInt();
                    localData.i_synchronous_bzq = item.synchronousBzq.ConvertStringToInt();
                    localData.i_derate_tickets_flag = item.derateTicketsFlag.ConvertStringToInt();
                    localData.i_zdxf = item.zdxf.ConvertStringToInt();
                    localData.i_deactivate = item.deactivate.ConvertStringToInt();
                    localData.i_mem_zsmoney = item.memZsmoney.ConvertStringToInt();
                    localData.i_version = item.version.ConvertStringToInt();
                    localData.i_show_touch = item.showTouch.ConvertStringToInt();
                    // Both log branches use the remote name and number, not the row's own fields.
                    // The two are the same at this point because they were just copied.
                    if (localData.pk > 0)
                    {
                        string mes = string.Format(SYSTEM_LOGGER_MESSAGE.SYN_MODIFY_DATA_MESSAGE, item.name, item.no);
                        SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
       
                        GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoods(localData);
                    }
                    else
                    {                        
                        string mes = string.Format(SYSTEM_LOGGER_MESSAGE.SYN_ADD_DATA_MESSAGE, item.name, item.no);
                        SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                       
                        // AddGoodsPk returns the new key, which is stored back on the row. The
                        // relation lookup and the inserts below depend on it. If it returns 0, the
                        // relations are written against pk 0.
                        localData.pk = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.AddGoodsPk(localData);
                    }

                    // Every existing unit relation for the goods row is deleted one by one, so the
                    // relations end up exactly matching the payload's units.
                    var goodsUnitRelation = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitRelationModelList(localData.pk);
                    if (goodsUnitRelation != null && goodsUnitRelation.Count > 0)
                    {
                        foreach (var _item in goodsUnitRelation)
                        {
                            GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoodsUnitRelation(_item.pk);
                        }
                    }


                    // A null or empty units list leaves the goods row with no unit relations,
                    // because the old ones were already removed.
                    if (item.units != null && item.units.Count > 0)
                    {
                        var n_goodunitsRealtion = new GarviTro.base_goods_unit_relation();


                        foreach (var _item in item.units)
                        {
                            // A fresh relation object is created for each unit, so the inserts
                            // never share one instance.
                            n_goodunitsRealtion = new GarviTro.base_goods_unit_relation();
                            n_goodunitsRealtion.i_info_pk = localData.pk;

                            // baseUnit is stored as an integer flag, and the conversion rate as a
                            // decimal.
                            n_goodunitsRealtion.i_base = _item.baseUnit.ConvertStringToInt();
                            n_goodunitsRealtion.v_unit_name = _item.unitName;
                            n_goodunitsRealtion.f_conversionrate = _item.conversionrate.ConvertStringToDecimal();

                            n_goodunitsRealtion.f_retail_price = _item.retailPrice.ConvertStringToDecimal();
                            n_goodunitsRealtion.f_purchase_price = _item.purchasePrice.ConvertStringToDecimal();
                            n_goodunitsRealtion.f_mem_price1 = _item.memPrice1.ConvertStringToDecimal();
                            // Member prices 2 and 3 on a unit relation are always set to 0. Only
                            // member price 1 comes from the payload.
                            n_goodunitsRealtion.f_mem_price2 = 0;
                            n_goodunitsRealtion.f_mem_price3 = 0;
                            n_goodunitsRealtion.t_create_tiem = DateTime.Now;
                           
                            n_goodunitsRealtion.v_barcode = _item.barcode;

                            // Each unit is inserted separately, and the result of each insert is
                            // not checked.
                            GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.AddGoodsUnitRelation(n_goodunitsRealtion);
                        }

                    }


                }
            }
        }

        /// <summary>
        /// Deletes the local goods whose numbers appear in the JSON list, matching the first row
        /// for each number. There is no version check, and numbers with no local match are skipped.
        /// </summary>
        public static void deleteGoodsInfo(string dataString)
        {
            var dataDetail = dataString.FromJson<List<VersionParam>>();
            if (dataDetail == null || dataDetail.Count == 0) return;
            var localGoodsTypeData = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
            if (localGoodsTypeData == null) localGoodsTypeData = new List<GarviTro.base_goods_info>();
            foreach (var item  in dataDetail)
            {
                var localData = localGoodsTypeData.FirstOrDefault(po => po.v_no == item.no);
                
                if (localData != null)
                {
                    // The goods row is deleted before the log entry is written. Its unit relations
                    // are not removed here.
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoods(localData.pk);
                    string mes = string.Format(SYSTEM_LOGGER_MESSAGE.DELETE_DATA_MESSAGE, COMMON_TAG.BASE_MESSAGE, COMMON_TAG.MODIFY, localData.v_name, localData.v_no);
                    SystemLogger.InsertLoggerToSystem(SYSTEM_LOGGER_MESSAGE.DATA_SYNC_WIRTE_LOG, mes, 0);
                }
              
            }
        }
    }
}
