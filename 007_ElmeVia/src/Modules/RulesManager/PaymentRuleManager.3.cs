/*
 * Recomputes the running charges of open rooms. A 30-second DispatcherTimer, created once and held
 * in QAv1dKQuWR, calls handlerRoomMoney on each tick. priceCalculate derives an elapsed value from
 * the room's open time. It then prices that value by the bound rule's type and adds service fee,
 * extra room charges and per-employee rule amounts. It writes the results to the room record and
 * its open bill, then refreshes the room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using ElmeVia.Modules.StaticVariables;

using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using QuaviNex;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 计费管理方法
    /// </summary>
    public partial class PaymentRuleManager
    {

        /// <summary>
        /// 添加调度器
        /// </summary>
        public void AddDispatcherTimerRule()
        {
            //初始化方法
            if (QAv1dKQuWR == null)
            {
                // The null guard keeps repeated calls from creating and starting more than one
                // timer.
                QAv1dKQuWR = new DispatcherTimer();
                QAv1dKQuWR.Interval = TimeSpan.FromSeconds(30);
                QAv1dKQuWR.Tick += new EventHandler(dispatcherTimer2_Tick);
                QAv1dKQuWR.Start();
            }
        }

        /// <summary>
        /// 调度执行 
        /// </summary>
        private void dispatcherTimer2_Tick(object sender, EventArgs e)
        {
            handlerRoomMoney();
        }

        /// <summary>
        /// 添加汇总提成
        /// </summary>
        public async void calHandCost()
        {

            // The work runs on a thread-pool thread so the UI thread keeps responding, but callers
            // cannot await completion.
            await Task.Run(() => {


                SetEmpScoreRule(0, null);



            });
        }


        /// <summary>
        /// 计费时长计算方法
        /// </summary>
        private void minuseCalculate(GarviTro.base_room_Info e, ref long o)
        {
            // The clamp below applies only under the AC800 version; every other version keeps the
            // elapsed value unchanged.
            if (ElmeVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.AC800)
            {
                return;
            }

            if (e.i_czkz_type == 0)
            {
                return;
            }

            if (e.i_status == 0 || e.i_status > 2)
            {
                return;
            }

            if (e.i_op_type == 1)
            {
                return;
            }

            if (e.i_tzjf == 0 && e.i_gbdk == 0)
            {
                return;
            }

            //超过设定的计费时长则按设定时长计算
            if (e.i_czkz_type == 1 && e.i_tzjfsc != 0 && e.i_tzjfsc * 60L < o)
            {
                // Example: i_tzjfsc 90 gives a limit of 5400, so an elapsed value of 7200 is cut
                // to 5400.
                o = e.i_tzjfsc.Value * 60L;
            }
        }

        /// <summary>
        /// 计费计算核心方法
        /// </summary>
        private void priceCalculate(GarviTro.base_room_Info e, GarviTro.base_time_rules o)
        {
            // Without an open time there is nothing to price, so the room is left untouched and
            // not refreshed.
            if (e == null || o == null || e.t_kaitai_time == null)
            {
                return;
            }

            decimal money = default;
            decimal fwfMoney = default;
            long interval_minutes = 0;

            // Both times go through the same second-precision format, so fractional seconds never
            // enter the difference.
            string et_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string kt_time = e.t_kaitai_time.Value.ToString("yyyy-MM-dd HH:mm:ss");

            // The paused amount i_ztsc is subtracted. If that goes negative, it is recomputed
            // without the pause. Example: elapsed 600 and pause 900 gives -300, so 600 is used. A
            // still-negative result, from an open time in the future, is set to 0.
            interval_minutes = ConvertDateTimeToSeconds(et_time) - ConvertDateTimeToSeconds(kt_time) - (int)e.i_ztsc;
            if (interval_minutes < 0)
            {
                interval_minutes = ConvertDateTimeToSeconds(et_time) - ConvertDateTimeToSeconds(kt_time);
            }

            if (interval_minutes < 0)
            {
                interval_minutes = 0;
            }
            else
            {
                // The version clamp is only applied to a non-negative value.
                minuseCalculate(e, ref interval_minutes);
            }

            // With no bound rule, money and service fee stay 0, but the elapsed value is still
            // stored.
            if (e.i_jfgz_pk > 0)
            {
                // Rule types 0 to 4 choose the pricing method; any other value leaves money at 0.
                switch (o.i_jfgz_type)
                {
                    case 0:
                        money = CalculateByDuration(interval_minutes, o);
                        break;
                    case 1:
                        money = CalculatePrepaid(interval_minutes, o);
                        break;
                    case 2:
                        money = CalculateByPeriod(interval_minutes, o, e.t_kaitai_time.Value);
                        break;
                    case 3:
                        money = CalculateByWeek(interval_minutes, o, e.t_kaitai_time.Value);
                        // For this sub-type, the stored duration is the raw elapsed time, with
                        // neither the pause deduction nor the clamp; only the price used the
                        // adjusted value.
                        if (o.i_fsdjf_type == 2)
                        {
                            interval_minutes = ConvertDateTimeToSeconds(et_time) - ConvertDateTimeToSeconds(kt_time);
                            if (interval_minutes < 0)
                            {
                                interval_minutes = 0;
                            }
                        }
                        break;
                    case 4:
                        money = CalculateByTime(interval_minutes, o);
                        break;
                }

                //计算服务费
                if (o.i_xs_fwf == 1)
                {
                    fwfMoney = ConvertFwflimitDataToMoney(e.t_kaitai_time.Value, e.i_fwf_ztsc.Value, o);
                }

                //封顶
                if (o.i_fyfd == 1 && money > o.f_fyfd_money)
                {
                    money = o.f_fyfd_money.Value;
                }
            }

            e.f_room_money = money;
            e.i_jfsc = (int)interval_minutes;
            e.f_fwf_money = fwfMoney;

            // Extra charge records for the room number are added on top of both the room money and
            // the service fee.
            List<GarviTro.bill_data_room_money> roomMonies = GarviTro.BLL.BillsManagement.BillsManager.Instance.getAllfjfyModelList(e.v_room_no);
            if (roomMonies != null && roomMonies.Count > 0)
            {
                foreach (GarviTro.bill_data_room_money bill_Data_Room_Money in roomMonies)
                {
                    e.f_room_money = e.f_room_money + bill_Data_Room_Money.f_bj_money;
                    e.f_fwf_money = e.f_fwf_money + bill_Data_Room_Money.f_fwf_money;
                }
            }

            // f_dd_money leaves out the employee rule amounts, which totalMoney below includes.
            e.f_dd_money = e.f_room_money + e.f_sp_money + e.f_fwf_money + e.f_kt_room_money;

            decimal totalMoney = 0;
            decimal empRoomMoney = 0;
            decimal empFwfMoney = 0;

            List<GarviTro.bill_order_emp_time_rules> empTimeRules = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(e.v_room_no);
            if (empTimeRules != null && empTimeRules.Count > 0)
            {
                empRoomMoney = empTimeRules.Sum(r => Convert.ToDecimal(r.f_room_money));
                empFwfMoney = empTimeRules.Sum(r => Convert.ToDecimal(r.f_fwf_money));
            }

            totalMoney = empRoomMoney + empFwfMoney + e.f_room_money.Value + e.f_sp_money.Value + e.f_fwf_money.Value + e.f_kt_room_money.Value;

            // The stored record is read again, and it is written only if time billing is not
            // suspended and the status is still 1 or 2. Its room number must also be empty or
            // match, so a room closed or changed meanwhile is not overwritten.
            GarviTro.base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfo(e.i_id);

            if (roomInfo != null
                && roomInfo.i_ztjf == 0
                && (roomInfo.i_status == 1 || roomInfo.i_status == 2)
                && (roomInfo.v_room_no == "" || roomInfo.v_room_no == e.v_room_no))
            {
                RoomInfoManager.Instance.UpdateRoomMoney(e.i_id, e.f_room_money.Value, totalMoney, e.i_jfsc.Value, e.f_fwf_money.Value);

                GarviTro.bill_order_data bill_order_data =
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBill_orderData(e.v_room_no);

                // Only a bill in status 0 or 1 is updated; its room money and service fee include
                // the employee rule amounts.
                if (bill_order_data != null && (bill_order_data.i_status == 0 || bill_order_data.i_status == 1))
                {
                    bill_order_data.f_room_money = e.f_room_money + empRoomMoney;
                    bill_order_data.f_items_money = e.f_sp_money;
                    bill_order_data.f_money = totalMoney;
                    bill_order_data.i_jfsc = e.i_jfsc;
                    bill_order_data.f_fwf_money = e.f_fwf_money + empFwfMoney;
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.UpDateBill_orderData(bill_order_data);
                }
            }

            // The refresh runs whether or not anything was saved.
            RefreshRoomInfo(e);
        }
    }
}
