/*
 * Answers device queries about the technician clock queue, a technician's business-day totals, and
 * the technicians tied to a room. GetEmpSchedulingSort reads the scheduling result held in
 * SchedulingWorkManager.m_trueWorkList and flattens the head of that queue into one delimited
 * string. QueryUpperBell sums today's commission records and open unassigned prestore items per
 * goods key into a string. QueryDispatchedTech and QueryReservationTech resolve a room from the
 * device IP, collect staff from prestore items or today's reservations, drop duplicates through a
 * dictionary, and return staff objects. The last three build a strDescribe log text, pass it by
 * ref to helpers that may append to it, and write it with WriteLog before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MySql;
using MySql.Data.MySqlClient;
using GarviTro;

using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.ReserveManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro.BLL.BillsManagement;
using System.Windows;
using GarviTro.BLL.MemberManagement;
using BelleRa;
using ObleTra;
using IxdaVio;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Sockets;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 获得员工排钟排序 只读取排班最终结果
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strBuZhangCardID"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool GetEmpSchedulingSort(string strDeviceID, string strDeviceIPAddress, string strBuZhangCardID, out string result)
        {
            // Only becomes true after the loop below, and this method has no exception handling of
            // its own.
            bool bSuccess = false;
            result = "";

            // Shared scheduling result owned by SchedulingWorkManager. Take(...).ToList() below
            // builds a new list, so cutting workList never changes the shared list.
            var workList = ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_trueWorkList;

            //****************输出信息****************
            StringBuilder sb = new StringBuilder();

            //无排钟结果
            if (workList == null || workList.Count == 0)
            {
                // On an empty queue the caller gets explanatory text in result but a false return.
                result = "无排钟数据";
                Console.WriteLine("排钟结果为空");
                return false;
            }

            //截取排钟结果
            if (deviceDisplayMode == 1)
            {
                // When deviceDisplayMode is 1 the queue is cut to its first 15 entries; any other value
                // cuts it to the first 3. A shorter list is passed through whole, so 2 entries
                // stay 2 in either mode.
                if (workList.Count >= 15)
                    workList = workList.Take(15).ToList();
            }
            else if (workList.Count >= 3)
            {
                // Example: with 10 queued entries, mode 1 keeps all 10 and any other mode keeps
                // the first 3.
                workList = workList.Take(3).ToList();
            }

            // Entries with null ItemData are skipped after the cut. A null entry therefore
            // shortens the output rather than letting a later entry take its place.
            foreach (var temp in workList)
            {
                if (temp.ItemData == null)
                {
                    continue;
                }
                // Gender 0 maps to the first marker and any other value maps to the second.
                var gender = temp.ItemData.i_gender == 0 ? "女" : "¿";
                // Record layout: now-number, "|", staff number, Separator, gender marker,
                // Separator, then "###". Example: i_now_number 5, v_no "A12", gender 0 gives
                // "5|A12", Separator, marker, Separator, "###". When empData is null, ?. yields
                // null and the concatenation inserts nothing.
                sb.Append(temp.ItemData.i_now_number + "|" + temp.empData?.v_no + WTMSGLib.WTMSGPacket.Separator + gender + WTMSGLib.WTMSGPacket.Separator);
                sb.Append("###");
            }
            // Reports success even when every entry was skipped, in which case result is an empty
            // string.
            bSuccess = true;
            result = sb.ToString();
            return bSuccess;
        }

        #region 客人\钟点工查询地音结果信息

        /// <summary>
        /// 客人\钟点工查询地音结果信息
        /// </summary>
        /// <param name="strDeviceID">设备号</param>
        /// <param name="strDeviceIPAddress">设备IP</param>
        /// <param name="strJiShiNumber">技师工号(非必传)</param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool QueryUpperBell(string strDeviceID, string strDeviceIPAddress, string strJiShiNumber, out string result)
        {
            //输出结果
            result = "";
            // Set true only in step 3, once at least one key with a total and a description is
            // written to result.
            bool bSuccess = false;

            //操作描述
            string strDescribe = string.Format("zkey设备#{0}#{1}#从中台获取地牌上钟信息", strDeviceIPAddress, strDeviceID);
            // Any exception in the block, including .Value on a null nullable field, is caught
            // below. The caller then receives whatever text was appended to result before the
            // failure.
            try
            {
                //获取员工信息
                var model = getEmployeeInfo(strJiShiNumber, ref strDescribe, 1, false, true);
                if (model == null)
                {
                    //记录操作日志
                    WriteLog(strDescribe);

                    return bSuccess;
                }

                //构造结果数据对象
                Dictionary<int, decimal> resultDicd = new Dictionary<int, decimal>();
                // Both dictionaries use the same goods/item key. resultDicd holds the running
                // amount sum and resultDesc holds the JSON of the first record seen for that key.
                Dictionary<int, string> resultDesc = new Dictionary<int, string>();

                //获取当前营业日的起始、结束时间
                DateTime dtToday = DateTime.Now;
                DateTime dtTomo = DateTime.Now;
                // The true/false flag picks the business-day start or end from MarketingTime. The
                // same window is passed to the commission and prestore queries, so both totals
                // cover one business day.
                dtToday = MarketingTime.GetMarketingTime(dtToday, true);
                dtTomo = MarketingTime.GetMarketingTime(dtTomo, false);

                //读取当天与技师相关的点钟、点项等信息数据
                decimal jsJieSuanPriceValue;
                // Deleted commission records (i_delete 1) are left out of today's totals.
                var emInfoExtList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(dtToday, dtTomo, model.pk).
                    Where(p => p.i_delete != 1).ToList();
                
                //获取购物类预付款(任意老师能接受的)
                List<GarviTro.bill_prestore_item> allPresotre = BillsManager.Instance.GetXDPrestoreServerItemModelList(dtToday, dtTomo);
                // Only items still waiting for a technician with none named (no select or call
                // clock) are kept. These are not tied to one technician, so they are added to every
                // technician's totals.
                List<GarviTro.bill_prestore_item> allPresotre2 = allPresotre.Where(p => p.i_item_emp_serve != null && p.i_item_emp_serve != 0 && string.IsNullOrEmpty(p.v_select_clock_no) && string.IsNullOrEmpty(p.v_call_clock_no)).ToList();

                #region 统计任务信息
                // The header is written before any data. Every later exit, including the exception
                // path, still carries it, for example "jishiN#jishiNo08" for name N and number 08.
                result += string.Format("jishi{0}#jishiNo{1}", model.v_name, model.v_no);
                if (emInfoExtList != null && emInfoExtList.Count() > 0)
                {
                    //1.统计数据
                    foreach(var perItem in emInfoExtList)
                    {
                        //产值信息
                        if(!resultDicd.ContainsKey(perItem.i_goods_pk.Value))
                        {
                            // The first record for a goods key sets the total, and later ones add
                            // to it. Example: records of 100 and 50 for goods 7 give 150.
                            resultDicd.Add(perItem.i_goods_pk.Value, perItem.f_goods_amount.Value);
                        }
                        else
                        {
                            jsJieSuanPriceValue = resultDicd[perItem.i_goods_pk.Value];
                            resultDicd[perItem.i_goods_pk.Value] =
                                jsJieSuanPriceValue + perItem.f_goods_amount.Value;
                        }

                        //描述信息
                        if (!resultDesc.ContainsKey(perItem.i_goods_pk.Value))
                        {
                            // Only the first record per key supplies the description. Later
                            // records with the same key change only the total.
                            resultDesc.Add(perItem.i_goods_pk.Value, JsonConvert.SerializeObject(perItem));
                        }
                    }
                }

                //2.判断余额是否够点项足够
                if(allPresotre2 != null && allPresotre2.Count() > 0)
                {
                    // Prestore items merge into the same dictionaries keyed by item pk. Example:
                    // goods 7 already totals 150 and a prestore item 7 of 80 raises it to 230,
                    // while keeping the commission record's JSON as the description.
                    foreach(var perItem in allPresotre2)
                    {
                        //产值信息
                        if(!resultDicd.ContainsKey(perItem.i_item_pk.Value))
                        {
                            resultDicd.Add(perItem.i_item_pk.Value, perItem.f_amount.Value);
                        }
                        else
                        {
                            jsJieSuanPriceValue = resultDicd[perItem.i_item_pk.Value];
                            resultDicd[perItem.i_item_pk.Value] = jsJieSuanPriceValue + perItem.f_amount.Value;
                        }

                        //描述信息
                        if (!resultDesc.ContainsKey(perItem.i_item_pk.Value))
                        {
                            // As in the commission loop, an existing description for the key is
                            // never replaced.
                            resultDesc.Add(perItem.i_item_pk.Value, JsonConvert.SerializeObject(perItem));
                        }
                    }
                }

                //3.构造串结果
                foreach (var tempKey in resultDicd.Keys)
                {
                    // Both loops add a key to resultDesc whenever they add it to resultDicd, so
                    // every key here has a description.
                    if (!resultDesc.ContainsKey(tempKey))
                        continue;
                    bSuccess = true;
                    // Records are appended straight after the header with no delimiter before the
                    // first JSON. Each record is JSON, Separator, total, then "|", in the
                    // dictionary's key enumeration order.
                    result += resultDesc[tempKey];
                    result += WTMSGLib.WTMSGPacket.Separator + resultDicd[tempKey].ToString() + "|";
                    // One "#UP#" is logged per record emitted.
                    strDescribe += "#UP#";
                }

                #endregion
                
            }
            catch (Exception)
            {
                // The log is marked, and bSuccess keeps whatever value it had when the exception
                // was thrown.
                strDescribe += "#Exception#";
            }

            //记录操作日志
            WriteLog(strDescribe + result);
            // Both the description and the produced result text go to the log.
            return bSuccess;
        }
        
        #endregion

        #region 客人\钟点工查询本单已点技师
        /// <summary>
        /// 查询本单已点技师
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strKeRenCardID"></param>
        /// <returns></returns>
        public List<GarviTro.emp_staff_info> QueryDispatchedTech(string strDeviceID, string strDeviceIPAddress, string strKeRenCardID)
        {
            //结果对象
            List<GarviTro.emp_staff_info> result = new List<GarviTro.emp_staff_info>();

            //操作信息描述
            string strDescribe = string.Format("zkey设备#{0}#{1}#获取房间本单已点技师信息", strDeviceIPAddress, strDeviceID);

            //获取点单已选消费项目
            string strShareDD = "";
            // An exception makes the method return null instead of a list. Callers must tell null
            // (failure) apart from empty (room found, no technicians).
            try
            {
                //综合员工列表
                List<GarviTro.emp_staff_info> allEmpList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList();
                // Keyed by staff number, so a number named in several fields or items is looked up
                // once. A value may be null when no employee has that number, and those entries
                // are dropped at the end.
                Dictionary<string, GarviTro.emp_staff_info> allRecord = new Dictionary<string, GarviTro.emp_staff_info>();

                //取出房间信息对象
                var roomModel = getBzqRoomInfo(strDeviceIPAddress, ref strDescribe);

                //为空直接返回
                if (roomModel == null)
                {
                    //记录操作日志
                    WriteLog(strDescribe);

                    return result;
                }

                //例行工查询
                if (isHnadInfo(strKeRenCardID))
                {
                    // When the hand-card lookup yields nothing, strShareDD stays empty and the
                    // room-based prestore query below is used instead.
                    var handModel = getHandInfo(strKeRenCardID, roomModel, ref strDescribe, null);
                    if (handModel != null)
                        strShareDD = handModel.v_dd_no;
                }
                else
                {
                    //设备或者客人绑定的房间信息
                    strShareDD = roomModel.v_dd_no;
                }

                List<GarviTro.bill_prestore_item> prestoreModelList = new List<GarviTro.bill_prestore_item>();
                if (!string.IsNullOrEmpty(strShareDD))
                {
                    strDescribe += string.Format("#ddno{0}#", strShareDD);
                    // With an order number, items are loaded by that number. Otherwise they are
                    // loaded by room pk, with different boolean flags passed to each query.
                    prestoreModelList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(strShareDD, false);
                }
                else
                {
                    prestoreModelList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetoomHandPrestoreItemModelList(roomModel.pk, true);
                }
                #region 提取技师串
                if (prestoreModelList != null && prestoreModelList.Count > 0)
                {
                    string[] tempArray = null;

                    // Six comma-separated staff-number fields of each item are scanned into the
                    // same dictionary. A number listed in several fields or items is stored once.
                    foreach (var tempItem in prestoreModelList)
                    {
                        //非点钟
                        if (tempItem.v_no_specify_guest_pk != null)
                        {
                            //解析
                            tempArray = tempItem.v_no_specify_guest_pk.Split(new[] { ',' });

                            foreach (string tInnerNo in tempArray)
                            {
                                if (!allRecord.ContainsKey(tInnerNo))
                                {
                                    // FirstOrDefault yields null when no employee has that number.
                                    // The null is still stored so the number is not searched
                                    // again.
                                    allRecord.Add(tInnerNo, allEmpList.FirstOrDefault(p => p.v_no == tInnerNo));
                                }
                            }
                        }

                        //点钟
                        if (tempItem.v_specify_guest_pk != null)
                        {
                            //解析
                            tempArray = tempItem.v_specify_guest_pk.Split(new[] { ',' });

                            foreach (string tInnerNo in tempArray)
                            {
                                if (!allRecord.ContainsKey(tInnerNo))
                                {
                                    allRecord.Add(tInnerNo, allEmpList.FirstOrDefault(p => p.v_no == tInnerNo));
                                }
                            }
                        }
                        //加钟
                        if (tempItem.v_overtime_pk != null)
                        {
                            //解析
                            tempArray = tempItem.v_overtime_pk.Split(new[] { ',' });

                            foreach (string tInnerNo in tempArray)
                            {
                                if (!allRecord.ContainsKey(tInnerNo))
                                {
                                    allRecord.Add(tInnerNo, allEmpList.FirstOrDefault(p => p.v_no == tInnerNo));
                                }
                            }
                        }
                        //到点
                        if (tempItem.v_call_clock_pk != null)
                        {
                            //解析
                            tempArray = tempItem.v_call_clock_pk.Split(new[] { ',' });

                            foreach (string tInnerNo in tempArray)
                            {
                                if (!allRecord.ContainsKey(tInnerNo))
                                {
                                    allRecord.Add(tInnerNo, allEmpList.FirstOrDefault(p => p.v_no == tInnerNo));
                                }
                            }
                        }
                        //点钟顺序
                        if (tempItem.v_select_clock_pk != null)
                        {
                            //解析
                            tempArray = tempItem.v_select_clock_pk.Split(new[] { ',' });

                            foreach (string tInnerNo in tempArray)
                            {
                                if (!allRecord.ContainsKey(tInnerNo))
                                {
                                    allRecord.Add(tInnerNo, allEmpList.FirstOrDefault(p => p.v_no == tInnerNo));
                                }
                            }
                        }
                        //加钟顺序
                        if (tempItem.v_addbell_clock_pk != null)
                        {
                            //解析
                            tempArray = tempItem.v_addbell_clock_pk.Split(new[] { ',' });

                            foreach (string tInnerNo in tempArray)
                            {
                                if (!allRecord.ContainsKey(tInnerNo))
                                {
                                    allRecord.Add(tInnerNo, allEmpList.FirstOrDefault(p => p.v_no == tInnerNo));
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 串结果
                // Only numbers that resolved to an employee are returned, and each is logged with
                // a "#YES#" marker.
                foreach (var tInnerValue in allRecord.Values)
                {
                    if (tInnerValue != null)
                    {
                        strDescribe += string.Format("#YES#{0}{1}#", tInnerValue.v_name, tInnerValue.v_no);
                        result.Add(tInnerValue);
                    }
                }

                #endregion
            }
            catch (Exception tempException)
            {
                // The partly built list is discarded so the caller sees null.
                result = null;
                strDescribe += "#Exception#";
            }

            //记录操作日志
            WriteLog(strDescribe);

            return result;
        }

        #endregion


        #region 客人\钟点工查询预约技师
        /// <summary>
        /// 查询预约技师
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strKeRenCardID"></param>
        /// <returns></returns>
        public List<GarviTro.emp_staff_info> QueryReservationTech(string strDeviceID, string strDeviceIPAddress, string strKeRenCardID)
        {
            //结果对象
            List<GarviTro.emp_staff_info> result = new List<GarviTro.emp_staff_info>();

            //操作信息描述
            string strDescribe = string.Format("zkey设备#{0}#{1}#获取房间本单已点技师信息", strDeviceIPAddress, strDeviceID);
            // Failures inside are handled as in QueryDispatchedTech: the log gets "#Exception#"
            // and the method returns null.
            try
            {
                //取出房间信息对象
                var roomModel = getBzqRoomInfo(strDeviceIPAddress, ref strDescribe);

                //为空直接返回
                if (roomModel == null)
                {
                    //记录操作日志
                    WriteLog(strDescribe);

                    return result;
                }

                //员工列表
                List<GarviTro.emp_staff_info> allEmpList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList();
                // Keyed by staff pk, so a technician assigned in several reservations or lines
                // appears once.
                Dictionary<int, GarviTro.emp_staff_info> allRecord = new Dictionary<int, GarviTro.emp_staff_info>();

                //获取时间信息
                DateTime dtToday = DateTime.Today;
                DateTime endTime = DateTime.Now;
                endTime = MarketingTime.GetMarketingTime(endTime, false);

                //读取允许进入的预约单列表
                List<base_reservation_info> basereservationinfo = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetTimeAllReservationInfoModelList(dtToday);

                //过滤屏幕预约相关的记录
                basereservationinfo = basereservationinfo.Where(p => p.i_delete != 1 &&
                        p.t_yd_time.Value <= endTime &&
                        p.i_room_pk == roomModel.pk
                    ).ToList();

                List<GarviTro.base_reservation_Item> reservationItemInfoModeList = null;
                List<GarviTro.base_reservation_com> reservationComInfoModeList = null;
                List<GarviTro.base_reservation_com> reservationInfoModeList2 = null;
                if (basereservationinfo != null && basereservationinfo.Count > 0)
                {
                    foreach (GarviTro.base_reservation_info tempResInfo in basereservationinfo)
                    {
                        //添加预约单查询后续信息
                        strDescribe += string.Format("#查询预约单{0}的技师分配情况#", tempResInfo.v_no);

                        // Two queries per reservation by its number: its items, and the staff
                        // lines that the loop below matches to items by v_guid.
                        reservationItemInfoModeList = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetNoReservationItemModelList(tempResInfo.v_no);
                        reservationComInfoModeList = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetNoReservationComModelList(tempResInfo.v_no);

                        if (reservationItemInfoModeList != null && reservationItemInfoModeList.Count > 0)
                        {
                            foreach (GarviTro.base_reservation_Item tempItem in reservationItemInfoModeList)
                            {
                                // Staff are taken only from reservation lines that belong to
                                // one of the reservation's items (same v_guid). If the item list is
                                // non-empty while the line list is null, this throws.
                                reservationInfoModeList2 = reservationComInfoModeList.Where(p => p.v_guid == tempItem.v_guid).ToList();
                                if (reservationInfoModeList2 != null && reservationInfoModeList2.Count > 0)
                                {
                                    foreach (GarviTro.base_reservation_com tinnerItem in reservationInfoModeList2)
                                    {
                                        //先确认员工是否已经存在
                                        if (!allRecord.ContainsKey(tinnerItem.i_staff_pk.Value))
                                        {
                                            // Staff whose pk matches no employee are stored as
                                            // null, so they are skipped in the result but not
                                            // looked up again.
                                            allRecord.Add(tinnerItem.i_staff_pk.Value, allEmpList.FirstOrDefault(p => p.pk == tinnerItem.i_staff_pk.Value));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //结果数据整合
                foreach (var tInnerValue in allRecord.Values)
                {
                    if (tInnerValue != null)
                    {
                        // Each returned reservation technician is logged with a "#RES#" marker
                        // followed by name and number.
                        strDescribe += string.Format("#RES#{0}{1}#", tInnerValue.v_name, tInnerValue.v_no);
                        result.Add(tInnerValue);
                    }
                }
            }
            catch (Exception tempException)
            {
                // As in QueryDispatchedTech, null signals failure to the caller, unlike an empty
                // list.
                result = null;
                strDescribe += "#Exception#";
            }

            //记录操作日志
            WriteLog(strDescribe);

            // The log is written on every path that reaches here, whether or not technicians were
            // found.
            return result;
        }
        #endregion


    }
}
