/*
 * Appends automatic charge lines to the open bills of active hand records in two ways. The first
 * is an overtime charge priced from the service item of the hand's role. The second is a periodic
 * ticket charge priced from the service item of the hand's type. TimeoutItemAddGood and
 * TicketsCycleAddGood walk the hand list read from HandManager. They work out how many charge
 * periods have passed since the hand's deal time, compare that with the lines already on the bill,
 * and call AddOvertimeItem or AddTicketsCycleItem for each missing line, with 20 ms pauses
 * between. Both adders re-read the hand and the bill order before writing, then save the line
 * through BillsManager and the new money totals through HandManager. Both entry points are async
 * void, so callers cannot await them or catch their exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Data;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using ElmeVia.Modules.StaticVariables;
using QuaviNex.Log;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.LogManager;
using Newtonsoft.Json;

/// <summary>
/// 加钟计时
/// </summary>
namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// Static helpers only. No state is kept between calls; every read goes to the HandManager,
    /// GoodsManagement and BillsManager singletons.
    /// </summary>
    public class TimeoutItemManager
    {
        /// <summary>
        /// 超时加钟
        /// </summary>
        public static async void TimeoutItemAddGood(List<base_hand_info> handCheckList)
        {
            // Roles, hand records and hand types: a hand links to its type through i_type_pk, and
            // the type links to its role through i_hand_role.
            List<base_hand_role> httlist = null;
            List<base_hand_info> hotDataList = null;
            List<base_hand_type> httList = null;
            // Without any role no hand can be charged, so the method returns before the other
            // lists are read.
            httlist = HandManager.Instance.GetHandRolesList();
            if (httlist == null || httlist.Count == 0)
            {

                return;
            }
            else
            {
                hotDataList = HandManager.Instance.GetHandModelList();
                httList = HandManager.Instance.GetHandTypeModelList();
                if (httList == null)
                {
                    return;
                }
                if (httList.Count == 0)
                {
                    return;
                }
                List<base_server_item_info> seriList = GoodsManagement.Instance.GetServiceItemModelList();
                // Each hand is handled on its own. Hands whose pk appears in handCheckList are
                // left out; a null or empty handCheckList leaves out none.
                foreach (var handOne in hotDataList)
                {
                    if (handCheckList != null)
                    {
                        if (handCheckList.Count > 0)
                        {
                            var hl = handCheckList.FirstOrDefault(m => m.pk == handOne.pk);
                            if (hl!=null)
                            {
                                continue;
                            }
                        }

                    }

              
                    // Only hands with status 1 are charged. The type, the role, the enabled
                    // overtime flag and the service item must all resolve, and any missing link
                    // skips the hand without logging.
                    if (handOne.i_status == 1)
                    {
                        var handTypeModel = httList.Where(m => m.pk == handOne.i_type_pk).FirstOrDefault();
                        if (handTypeModel == null)
                        {
                            continue;
                        }
                        var handRolesModel = httlist.Where(m => m.pk == handTypeModel.i_hand_role).FirstOrDefault();
                        if (handRolesModel == null)
                        {
                            continue;
                        }

                        if (handRolesModel.i_enable_overtime_roles != 1)
                        {
                            continue;
                        }

                        var seri = seriList.Where(m => m.pk == handRolesModel.i_server_pk).FirstOrDefault();

                        if (seri == null)
                        {
                            continue;
                        }

                        double tempStart = 0;
                        if (handRolesModel.i_over_time > 0)
                        {
                            tempStart = (int)handRolesModel.i_over_time / 60.0;
                        }

                        // A missing deal time, or one later than now, produces no charge.
                        if (handOne.t_deal_time == null || handOne.t_deal_time > DateTime.Now)
                        {
                            continue;
                        }
                        //官员房关联包房不计算
                        if (handRolesModel.i_associated_room_failure == 1 && handOne.i_room_pk > 0)
                        {
                            continue;
                        }
                        // s and e are whole hours of the session window, and s > e means the
                        // window crosses midnight. endOverTime is the moment overtime starts to
                        // count: i_over_time minutes after either the deal time or a session
                        // start.
                        int s = (int)handRolesModel.i_gyf_start_time;
                        int e = (int)handRolesModel.i_gyf_ent_time;
                        DateTime endOverTime;

                        int discSta = handOne.t_deal_time.Value.Hour;

                        // The deal hour is later than the end hour, so the hand was dealt after
                        // the window closed, or inside a window that crosses midnight.
                        if (discSta > e)
                        {
                            DateTime tempTime = Convert.ToDateTime(handOne.t_deal_time.Value.ToString("yyyy-MM-dd"));
                            //如果小于场起始时间
                            if (discSta < s)
                            {
                                // The deal hour falls between the end and start hours, before the
                                // session opens. Free time runs from today's start hour. For
                                // example, with s=10, e=2, a 09:00 deal and i_over_time 120,
                                // counting begins at 12:00.
                                endOverTime = tempTime.AddHours(s).AddMinutes((int)handRolesModel.i_over_time);
                            }
                            //跨天场继续使用之后不计算超时
                            else if (s > e)
                            {
                                // In a window that crosses midnight, a deal at or after the start
                                // hour counts from the deal time. For example, with s=20, e=4, a
                                // 23:30 deal and i_over_time 120, counting begins at 01:30 the
                                // next day.
                                endOverTime = handOne.t_deal_time.Value.AddMinutes((int)handRolesModel.i_over_time);
                            }
                            //养生场继续使用之后 下一场才收费
                            else
                            {
                                // A daytime window dealt after it closed starts counting at the
                                // next day's session. For example, with s=10, e=22, a 23:10 deal
                                // and i_over_time 120, counting begins at 12:00 the next day.
                                endOverTime = tempTime.AddDays(1).AddHours(s).AddMinutes((int)handRolesModel.i_over_time);
                            }
                        }
                        else if (discSta < s)
                        {
                            DateTime tempTime = Convert.ToDateTime(handOne.t_deal_time.Value.ToString("yyyy-MM-dd"));
                            //跨天场
                            if (s > e)
                            {
                                // Because the hour is at most e here, this holds only when the
                                // deal falls inside hour e itself. For example, with s=20, e=4, a
                                // 04:30 deal gives 4.5 >= 4, so counting begins at 20:00 plus the
                                // over time. A 01:00 deal counts from the deal time.
                                if ((handOne.t_deal_time.Value.Hour + (handOne.t_deal_time.Value.Minute / 60.0)) >= e)
                                {
                                    endOverTime = tempTime.AddHours(s).AddMinutes((int)handRolesModel.i_over_time);
                                }
                                else
                                {
                                    endOverTime = handOne.t_deal_time.Value.AddMinutes((int)handRolesModel.i_over_time); ;
                                }
                            }
                            else
                            {
                                // A daytime window dealt before it opens starts counting at
                                // today's start. For example, with s=10, e=22, an 08:15 deal and
                                // i_over_time 120, counting begins at 12:00.
                                endOverTime = tempTime.AddHours(s).AddMinutes((int)handRolesModel.i_over_time);
                            }
                        }
                        else
                        {
                            // The deal hour lies within the window from s to e, so free time
                            // counts from the deal time itself.
                            endOverTime = handOne.t_deal_time.Value.AddMinutes((int)handRolesModel.i_over_time); ;
                        }
                        // The count of lines returned for the bill is treated as the periods
                        // already charged, and their money is summed into totalMoney. A null list
                        // means the lookup failed; it is logged and the hand is skipped.
                        var priList = BillsManager.Instance.GetPrestoreItemsDDModelForOberTimeItem(handOne.v_dd_no);
                        if (priList == null)
                        {
                            LogHelper.WriteInfoLog(typeof(TimeoutItemManager), "获取账单信息有误！账单：" + handOne.v_dd_no + "，手牌：" + handOne.v_no);
                            continue;
                        }

                        decimal totalMoney = priList.Sum(m => m.f_total_money.Value);
                        // A positive f_overtime_capping_money that totalMoney has already reached
                        // stops all further charges for this hand. A cap of zero or null means no
                        // cap.
                        if (((handRolesModel.f_overtime_capping_money.GetValueOrDefault() > 0) && (handRolesModel.f_overtime_capping_money.GetValueOrDefault() <= totalMoney)))
                        {
                            continue;
                        }

                        // tts is the number of minutes past endOverTime. A negative value means
                        // the hand is still within its free time.
                        var tts = (DateTime.Now - endOverTime).TotalMinutes;

                        if (tts > 0)
                        {
                            if (handRolesModel.i_add_second > 0)
                            {
                                // times is fractional, and both loops below run while i is below
                                // times minus the existing lines, so the number of lines added is
                                // the ceiling of times minus existing lines. For example, tts 95
                                // with i_add_second 30 gives times 3.17. With 2 existing lines the
                                // loop runs for i = 0 and 1, adding 2 lines for 4 in total.
                                var times = tts / (int)handRolesModel.i_add_second;
                                if (priList != null && priList.Count > 0)
                                {
                                    for (int i = 0; i < times - priList.Count; i++)
                                    {
                                        // The cap is checked again on each pass against the
                                        // running totalMoney, which earlier passes may have
                                        // raised. Once the cap is reached, the remaining passes
                                        // add nothing.
                                        if (
                                     (handRolesModel.f_overtime_capping_money.GetValueOrDefault() > 0) && 
                                     (handRolesModel.f_overtime_capping_money.GetValueOrDefault() <= totalMoney))
                                        {
                                            continue;
                                        }

                                        else
                                        {

                                            // AddOvertimeItem returns the price it actually wrote,
                                            // or 0 when it declined, so totalMoney grows only by
                                            // real charges.
                                            totalMoney += AddOvertimeItem(seri, handOne, handRolesModel, totalMoney);

                                            LogHelper.WriteInfoLog(typeof(TimeoutItemManager), "总状态累计加钟：" + DateTime.Now.ToString());
                                        }
                                    }
                                }

                                else
                                {
                                    // With no lines yet, the ceiling of times is written in one
                                    // go. For example, times 2.5 gives 3 lines.
                                    for (int i = 0; i < times; i++)
                                    {
                                        if (
                                     (handRolesModel.f_overtime_capping_money.GetValueOrDefault() > 0) &&
                                     (handRolesModel.f_overtime_capping_money.GetValueOrDefault() <= totalMoney))
                                        {
                                            continue;
                                        }

                                        totalMoney += AddOvertimeItem(seri, handOne, handRolesModel, totalMoney);

                                        LogHelper.WriteInfoLog(typeof(TimeoutItemManager), "首次累计加钟：" + DateTime.Now.ToString());
                                    }
                                }
                            }
                            else if (priList == null || priList.Count == 0)
                            {
                                totalMoney += AddOvertimeItem(seri, handOne, handRolesModel, totalMoney);

                                string a = "";
                                // The list is serialized only for the log message; a serialization
                                // failure leaves the text empty.
                                try
                                {
                                    a = JsonConvert.SerializeObject(priList);
                                }
                                catch
                                {
                                    a = "";
                                }

                                LogHelper.WriteInfoLog(typeof(TimeoutItemManager), "第一次加钟：" + DateTime.Now.ToString() + "账单列表：" + a);
                            }
                        }
                        else if (tts == 0 && (priList == null || priList.Count == 0))
                        {
                            totalMoney += AddOvertimeItem(seri, handOne, handRolesModel, totalMoney);
                            LogHelper.WriteInfoLog(typeof(TimeoutItemManager), "加钟周期为0：" + DateTime.Now.ToString());
                        }

                        // This pause follows every hand that gets past the bill lookup. Since the
                        // method is async void, the rest of the loop runs as a continuation after
                        // the delay.
                        await DelayAsync();

                    }

                }


            }


        }

        /// <summary>
        /// Awaits a 20 ms delay, giving the pauses between writes in both scan loops.
        /// </summary>
        private static async Task DelayAsync()
        {
            await Task.Delay(20);
        }

        /// <summary>
        /// 加钟 每周期判断是否进行加钟
        /// </summary>
        /// <param name="seri"></param>
        /// <param name="handOne"></param>
        /// <param name="rolesModel"></param>
        /// <param name="totalMoney"></param>
        private static decimal AddOvertimeItem(base_server_item_info seri, base_hand_info handOne, base_hand_role rolesModel, decimal totalMoney)
        {
            // The hand is read again because its status may have changed since the list was taken.
            // A missing or inactive hand returns 0, meaning nothing was written.
            var handModel = HandManager.Instance.GetHandModel(handOne.pk);
            if (handModel == null)
            {
                return 0;
            }
            if (handModel.i_status != 1)
            {
                return 0;
            }

            // The price is trimmed so the running total does not pass the cap. For example, with
            // cap 100, total 80 and retail 30, the total would be 110 > 100, so the price becomes
            // 20. f_retail_price must have a value.
            decimal price = seri.f_retail_price.Value;
            decimal afterMoney = seri.f_retail_price.Value + totalMoney;
            if (afterMoney > rolesModel.f_overtime_capping_money.GetValueOrDefault() && rolesModel.f_overtime_capping_money.GetValueOrDefault() > 0)
            {
                price = rolesModel.f_overtime_capping_money.Value - totalMoney;
            }
            // The price is zero or less when the total has already reached the cap.
            if (price <= 0)
            {
                return 0;
            }

            // Order statuses -2 and 2 block the charge. A missing order record does not block it.
            bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(handOne.v_dd_no);
            if (orderData != null)
            {
                if (orderData.i_status == -2 || orderData.i_status == 2)
                {
                    return 0;
                }
            }

            // The line is a single unit at discount 100, and its price, total and modified price
            // all equal the trimmed price. The current user from PublicVariables is recorded as
            // operator, and each line gets a new GUID as v_dishes_key.
            bill_prestore_item temPreOne = new bill_prestore_item();

            #region 基本信息
            temPreOne.v_bills_no = handOne.v_dd_no;
            temPreOne.i_item_classify = 0;
            temPreOne.i_item_pk = seri.pk;
            temPreOne.v_item_no = seri.v_no;
            temPreOne.v_item_name = seri.v_name;
            temPreOne.v_item_type_no = seri.v_type_no;
            temPreOne.v_item_type_name = seri.v_type_name;
            temPreOne.i_status = 0;
            temPreOne.f_price = price;
            temPreOne.f_amount = 1;
            temPreOne.i_discount = 100;
            // The period text and the system log entry are produced only when a period is
            // configured.
            if (rolesModel.i_add_second == 0)
            {
                temPreOne.v_mark = "自动添加加钟";
            }
            else
            {
                string mark = string.Format("自动添加加钟，周期{0}分钟", rolesModel.i_add_second);
                SystemLogger.InsertLoggerToSystem("超时加钟", mark, 0);
                temPreOne.v_mark = mark;
            }
            temPreOne.t_create_time = DateTime.Now;
            temPreOne.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
            temPreOne.v_operator_name = PublicVariables.CurrentUser.v_name;
            temPreOne.v_specs = null;
            temPreOne.f_total_money = price;
            temPreOne.v_danwei_name = seri.v_unit_name;
            temPreOne.f_modify_price = price;
            // The enum value is stored as a string to mark the line as an overtime item.
            temPreOne.i_item_list_type = ((int)BillItemType.加钟).ToString();
            temPreOne.i_chuda = null;
            temPreOne.i_op_status = 1;
            temPreOne.i_cpzs_type = 0;
            temPreOne.v_dishes_key = System.Guid.NewGuid().ToString();
            temPreOne.i_czqy_pk = handOne.i_room_area_pk.ToString();
            temPreOne.i_chuda_type = 0;
            #endregion

            #region 房间信息
            temPreOne.v_room_no = handOne.v_room_no;
            temPreOne.v_room_name = handOne.v_room_name;
            #endregion

            temPreOne.i_pay_status = 0;

            #region 客房
            temPreOne.v_zz_dd_no = null;
            temPreOne.v_zc_info = null;
            temPreOne.t_dc_time = DateTime.Now;
            temPreOne.t_tc_time = DateTime.Now;
            temPreOne.i_tcry_pk = null;
            temPreOne.v_tcry_name = null;
            temPreOne.v_tcyy = null;
            #endregion

            #region 翻钟标识
            temPreOne.i_jfjz = null;
            #endregion
            #region 附费标识
            temPreOne.i_fkpc = null;
            #endregion
            #region 是否连单
            temPreOne.i_ldpc = null;
            #endregion

            temPreOne.v_salesman_no = null;
            temPreOne.v_salesman_name = null;

            #region 会客厅
            temPreOne.v_specify_guest_pk = null;
            temPreOne.v_specify_guest_no = null;
            temPreOne.v_specify_guest_name = null;
            temPreOne.v_no_specify_guest_pk = null;
            temPreOne.v_no_specify_guest_no = null;
            temPreOne.v_no_specify_guest_name = null;
            #endregion
            #region 加钟相关
            temPreOne.v_overtime_pk = null;
            temPreOne.v_overtime_no = null;
            temPreOne.v_overtime_name = null;
            #endregion

            #region 叫钟
            temPreOne.v_call_clock_pk = null;
            temPreOne.v_call_clock_no = null;
            temPreOne.v_call_clock_name = null;
            #endregion

            #region 起钟
            temPreOne.v_select_clock_pk = null;
            temPreOne.v_select_clock_no = null;
            temPreOne.v_select_clock_name = null;
            #endregion
            #region 添铃
            temPreOne.v_addbell_clock_pk = null;
            temPreOne.v_addbell_clock_no = null;
            temPreOne.v_addbell_clock_name = null;
            #endregion

            #region 提成前端标记
            temPreOne.v_waiter_status = null;
            #endregion

            #region 添加补充信息
            temPreOne.v_hand_no = handOne.v_dd_no;
            temPreOne.f_return_amount = 0;
            temPreOne.i_service_duration = 0;
            temPreOne.t_place_order_time = System.DateTime.Now;
            #endregion

            #region 管理费
            temPreOne.f_item_integral = 0;
            #endregion

            temPreOne.v_sp_no = handOne.v_no;
            temPreOne.v_sp_name = handOne.v_name;
            temPreOne.i_salesman_pk = 0;
            temPreOne.f_salesman_money = 0;
            temPreOne.f_member_price = 0;
            temPreOne.i_dstx_time = null;
            temPreOne.i_kq_dstx = null;
            temPreOne.i_kq_yybb = null;

            // Raises the hand's running totals, taken from a fresh read, by the item price before
            // the bill-number check below.
            var handAcc = HandManager.Instance.GetHandModel(handOne.pk);
            handOne.f_sp_money = handAcc.f_sp_money + temPreOne.f_price;
            handOne.f_dd_money = handAcc.f_dd_money + temPreOne.f_price;
            if (handOne.v_dd_no != handAcc.v_dd_no)
            {
                string msg = string.Format("账单号不一致，未加钟：{0}-{1}", handOne.v_dd_no, handAcc.v_dd_no);
                SystemLogger.InsertLoggerToSystem("超时加钟", msg, 0);
                return 0;
            }
            // The line is written first and the hand totals second. Returning the price lets the
            // caller raise its totalMoney.
            BillsManager.Instance.AddPrestoreItem(temPreOne);
            HandManager.Instance.UpdateHandItemMoney(handOne.pk, handOne.f_sp_money.Value, handOne.f_dd_money.Value);
            string info = string.Format("加钟成功：{0} {1}", temPreOne.v_bills_no, DateTime.Now);
            SystemLogger.InsertLoggerToSystem("超时加钟", info, 0);
            return price;


        }


        /// <summary>
        /// 超时
        /// </summary>
        public static async void TicketsCycleAddGood(List<base_hand_info> handCheckList,bool isCheck)
        {
            // Without the hand type list no cycle can be read, so nothing runs.
            List<base_hand_type> httList = null;
            httList = HandManager.Instance.GetHandTypeModelList();
            if (httList == null)
            {
                return;
            }

            List<base_hand_info> hotDataList = null;
            // When isCheck is true, handCheckList is the set to process. Otherwise all hands are
            // processed except those listed in handCheckList.
            if (isCheck)
            {
                hotDataList = handCheckList;
            }
            else
            {
                hotDataList = HandManager.Instance.GetHandModelList();
            }


            // Acts only as a gate: if no type has a nonzero ticket cycle, the scan is skipped
            // entirely.
            var handTypeList = httList.FirstOrDefault(e => e.i_tickets_server_cycle != 0);

            if (handTypeList==null)
            {
                return;
            }

            foreach (var handOne in hotDataList)
            {
                if (!isCheck && handCheckList != null && handCheckList.Count > 0)
                {
                    var hl = handCheckList.FirstOrDefault(e => e.pk == handOne.pk);
                    if (hl != null)
                    {
                        continue;
                    }
                }

                if (handOne.i_status != 1)
                {
                    continue;
                }

                if (handOne.t_deal_time == null)
                {
                    continue;
                }

                DateTime CulcnTime = handOne.t_deal_time.Value;
                // Hands dealt within the last 30 minutes are left for a later pass.
                if (CulcnTime.AddMinutes(30) >= DateTime.Now)
                {
                    continue;
                }

                var handCyc = httList.Where(e => e.pk == handOne.i_type_pk).FirstOrDefault();

                if (handCyc == null)
                {
                    continue;
                }
                if (handCyc.i_tickets_server_cycle == 0)
                {
                    continue;
                }

                // The ticket service item comes from the hand type's i_goods_pk, which must have a
                // value.
                var seri = GoodsManagement.Instance.GetServiceItemModel(handCyc.i_goods_pk.Value);

                List<bill_prestore_item> priList = BillsManager.Instance.GetPrestoreItemsDDModel(handOne.v_dd_no);

                List<bill_prestore_item> serList = null;
                if (priList != null && priList.Count > 0)
                {
                    // Ticket lines are recognized by i_ydc == 1, the flag AddTicketsCycleItem sets
                    // on each line it writes.
                    serList = priList.Where(e => e.i_ydc == 1).ToList();
                }

                // Only bills that already carry at least one ticket line are topped up; the first
                // line is not created here. A negative cycle is also skipped.
                if (handCyc.i_tickets_server_cycle > 0 && serList != null && serList.Count > 0)
                {
                    TimeSpan ts = (DateTime.Now - handOne.t_deal_time.Value);

                    // Elapsed whole minutes since the deal time, converted by
                    // DataExtensions.ConvertObjectToInt.
                    int totalW = DataExtensions.ConvertObjectToInt(ts.TotalMinutes);

                    if (totalW == 0)
                    {
                        continue;
                    }

                    // The cycle is stored in hours and converted to minutes here.
                    int totalMinite = handCyc.i_tickets_server_cycle.Value * 60;

                    // Integer division happens before the conversion to decimal, so times is
                    // already whole and the Math.Floor below does not change it.
                    decimal times = totalW / totalMinite;

                    // The number of completed cycles plus one, covering the cycle in progress. For
                    // example, with a 3-hour cycle and 400 minutes elapsed, 400 / 180 = 2, so 3
                    // lines are needed; with 1 existing line, 2 are added.
                    int needCount = DataExtensions.ConvertObjectToInt(Math.Floor(times)) + 1;

                    if (serList.Count < needCount)
                    {
                        // serList is a local snapshot, so its Count stays fixed while the loop
                        // adds lines.
                        for (int i = 0; i < needCount - serList.Count; i++)
                        {
                            AddTicketsCycleItem(seri, handOne, handCyc);

                            await DelayAsync();
                        }
                    }
                }

            }

        }

        /// <summary>
        /// 门票周期加收
        /// </summary>
        private static void AddTicketsCycleItem(base_server_item_info seri, base_hand_info handOne, base_hand_type handType)
        {
            // The hand is read again and must still be active, and the passed type must still
            // carry a cycle.
            var handModel = HandManager.Instance.GetHandModel(handOne.pk);
            if (handModel == null)
            {
                return;
            }
            if (handModel.i_status != 1)
            {
                return;
            }
            if (handType.i_tickets_server_cycle == 0)
            {
                return;
            }

            // The same rule as overtime applies: order statuses -2 and 2 block the charge, and a
            // missing order does not.
            bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(handOne.v_dd_no);
            if (orderData != null)
            {
                if (orderData.i_status == -2 || orderData.i_status == 2)
                {
                    return;
                }
            }

            // The line is charged at the full retail price with no cap, and no i_item_list_type is
            // set. i_ydc = 1 lets later passes count it as a ticket line.
            bill_prestore_item pr = new bill_prestore_item();

            #region 基本信息
            pr.v_bills_no = handOne.v_dd_no;
            pr.i_item_classify = 0;
            pr.i_item_pk = seri.pk;
            pr.v_item_no = seri.v_no;
            pr.v_item_name = seri.v_name;
            pr.v_item_type_no = seri.v_type_no;
            pr.v_item_type_name = seri.v_type_name;
            pr.i_status = 0;
            pr.f_price = seri.f_retail_price;
            pr.f_amount = 1;
            pr.i_discount = 100;
            pr.i_ydc = 1;
            pr.v_mark = string.Format("自动添加门票周期，周期{0}小时", handType.i_tickets_server_cycle);
            pr.t_create_time = DateTime.Now;
            pr.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
            pr.v_operator_name = PublicVariables.CurrentUser.v_name;
            pr.v_specs = null;
            pr.f_total_money = seri.f_retail_price;
            pr.v_danwei_name = seri.v_unit_name;
            pr.f_modify_price = seri.f_retail_price;
            pr.i_chuda = null;
            pr.i_op_status = 1;
            pr.i_cpzs_type = 0;
            pr.v_dishes_key = System.Guid.NewGuid().ToString();
            pr.i_czqy_pk = handOne.i_room_area_pk.ToString();
            pr.i_chuda_type = 0;
            #endregion

            #region 房间信息
            pr.v_room_no = handOne.v_room_no;
            pr.v_room_name = handOne.v_room_name;
            #endregion

            pr.i_pay_status = 0;

            #region 客房
            pr.v_zz_dd_no = null;
            pr.v_zc_info = null;
            pr.t_dc_time = DateTime.Now;
            pr.t_tc_time = DateTime.Now;
            pr.i_tcry_pk = null;
            pr.v_tcry_name = null;
            pr.v_tcyy = null;
            #endregion

            #region 翻钟标识
            pr.i_jfjz = null;
            #endregion
            #region 附费标识
            pr.i_fkpc = null;
            #endregion
            #region 是否连单
            pr.i_ldpc = null;
            #endregion

            pr.v_salesman_no = null;
            pr.v_salesman_name = null;

            #region 会客厅
            pr.v_specify_guest_pk = null;
            pr.v_specify_guest_no = null;
            pr.v_specify_guest_name = null;
            pr.v_no_specify_guest_pk = null;
            pr.v_no_specify_guest_no = null;
            pr.v_no_specify_guest_name = null;
            #endregion

            #region 加钟相关
            pr.v_overtime_pk = null;
            pr.v_overtime_no = null;
            pr.v_overtime_name = null;
            #endregion

            #region 叫钟
            pr.v_call_clock_pk = null;
            pr.v_call_clock_no = null;
            pr.v_call_clock_name = null;
            #endregion

            #region 起钟
            pr.v_select_clock_pk = null;
            pr.v_select_clock_no = null;
            pr.v_select_clock_name = null;
            #endregion
            #region 添铃
            pr.v_addbell_clock_pk = null;
            pr.v_addbell_clock_no = null;
            pr.v_addbell_clock_name = null;
            #endregion

            #region 提成前端标记
            pr.v_waiter_status = null;
            #endregion

            #region 添加补充信息
            pr.v_hand_no = handOne.v_dd_no;
            pr.f_return_amount = 0;
            pr.i_service_duration = 0;
            pr.t_place_order_time = System.DateTime.Now;
            #endregion

            #region 管理费
            pr.f_item_integral = 0;
            #endregion

            pr.v_sp_no = handOne.v_no;
            pr.v_sp_name = handOne.v_name;
            pr.i_salesman_pk = 0;
            pr.f_salesman_money = 0;
            pr.f_member_price = 0;
            pr.i_dstx_time = null;
            pr.i_kq_dstx = null;
            pr.i_kq_yybb = null;

            // As in AddOvertimeItem, handOne's totals are rewritten from the fresh read before the
            // bill numbers are compared. A mismatch therefore leaves them changed in memory, while
            // nothing is saved.
            var handAcc = HandManager.Instance.GetHandModel(handOne.pk);
            handOne.f_sp_money = handAcc.f_sp_money + pr.f_price;
            handOne.f_dd_money = handAcc.f_dd_money + pr.f_price;
            if (handOne.v_dd_no != handAcc.v_dd_no)
            {
                string msg = string.Format("账单号不一致，未加收门票：{0}-{1}", handOne.v_dd_no, handAcc.v_dd_no);
                SystemLogger.InsertLoggerToSystem("超时加钟", msg, 0);
                return;
            }

            // The type of the freshly read hand is checked, so a hand whose type no longer has a
            // ticket cycle is not charged.
            var accType = HandManager.Instance.GetHandTypeModel(handAcc.i_type_pk);
            if (accType == null)
            {
                return;
            }
            if (accType.i_tickets_server_cycle == 0)
            {
                return;
            }

            // The line is written first, then the hand totals. No value is returned, so the
            // caller's count does not track lines that were declined.
            BillsManager.Instance.AddPrestoreItem(pr);
            HandManager.Instance.UpdateHandItemMoney(handOne.pk, handOne.f_sp_money.Value, handOne.f_dd_money.Value);
            string info = string.Format("门票周期加收成功：{0} {1}", pr.v_bills_no, DateTime.Now);
            SystemLogger.InsertLoggerToSystem("超时加钟", info, 0);
        }
    }
}
