/*
 * Recomputes ladder charges for open rooms when the current version is LadderMallSoftware. For
 * each room that has a bill and is not op_type 1, it loads the bill's bill_order_emp_time_rules
 * rows. It recomputes each row with i_ztjf not 1 through MoneyCalculatedOperation, which saves
 * that row. If at least one row was recomputed, it sums room and service money over all the rows
 * and fetches the room again. When that room is still status 1 or 2 on the same bill, it writes
 * the new total to the room info and to bill types 0 and 1. RoomMoneyModel carries the two sums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.VersionManager;
using ElmeVia.Modules.StaticVariables;
using QuaviNex.Log;
using GarviTro;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 支付规则管理,用来提供对支付过程的相关动作的支持
    /// </summary>
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 阶梯式收费
        /// </summary>
        /// <remarks>
        /// 处理类型:房间计费公式中存在阶梯收费项,进行阶梯收费处理。
        /// 处理规则:当包房持续计费时,进行阶梯收费的危险计算方式处理.
        /// 房间公式+服务项目费用之和
        /// 1.获取存客包房下 全部账单主表数据:status状态不为0（正在开房）且op_type状态不为１（未点台）的房间全部账单主表数据
        /// 2.计时到期且持续计费
        ///   a.获取时间公式表所有数据基础以及明细
        ///   b.计算房台开始时间至当前时间时长Ａ
        ///   c.判断长Ａ在时间公式中对应的ｉnd＿pk
        ///   d.use_time1＝Ｍin（开房时长减去上段公式开房时长+服务时长,计费公式对应的时长）
        ///   e.f_room_money1=计费公式对应的金额
        ///   f.use_time2=use_time1减去计费公式对应时长
        ///   f.最终应付金额＝房间金额合计和＋服务金额合计
        /// 3.计时费随服务费提升更改到房台billmain的checkout_money
        /// </remarks>
        public void LadderPlayerTimes()
        {
            // Other versions return at once, leaving every room and bill unchanged.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.LadderMallSoftware)
            {
                return;
            }

            //房台数据
            List<base_room_Info> roomList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if(roomList == null || roomList.Count == 0)
            {
                return;
            }

            //房间数据
            foreach (var room in roomList)            
            {
                // Rooms are skipped when closed (status 0), when they hold no bill, or when
                // op_type is 1, which marks them as not opened as a table.
                if (room.i_status != 0 && !string.IsNullOrEmpty(room.v_dd_no))
                {
                    if (room.i_op_type != 1)
                    {
                        //将员工账单时间表中，需要计算阶梯式收费的数据获取
                        List<bill_order_emp_time_rules> billOrderEmpTimeRuleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(room.v_dd_no);

                        //没有阶梯式收费，退出
                        if (billOrderEmpTimeRuleList == null || billOrderEmpTimeRuleList.Count == 0)
                        {
                            // A bill with no rows leaves its room and bill untouched.
                            continue;
                        }

                        RoomMoneyModel roomMon = new RoomMoneyModel();
                        // enterFlag becomes true only after MoneyCalculatedOperation returns
                        // without throwing for at least one row; otherwise no room or bill total
                        // is written.
                        bool enterFlag = false;

                        foreach (var item in billOrderEmpTimeRuleList)
                        {
                            try
                            {
                                // Rows with i_ztjf equal to 1 are not recomputed, but their stored
                                // amounts still count in the sums below.
                                if (item.i_ztjf != 1)
                                {
                                    // If i_jfgz_pk is null, .Value throws; the catch below logs it
                                    // and continues with the next row.
                                    var timeRules = TimeRulesManager.Instance.GetTimeRulesModel(item.i_jfgz_pk.Value);
                                    
                                    if (timeRules == null)
                                    {
                                        // A missing time rule skips the row without setting
                                        // enterFlag.
                                        continue;
                                    }

                                    MoneyCalculatedOperation(item, timeRules);
                                    enterFlag = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                // The log line carries the bill number, employee key and
                                // exception; one failing row does not stop the others.
                                string loginfo = $"员工账单计时计费关联错误记录 :账单{item.v_dd_no} : 员工{item.i_emp_pk} ：{ex.ToString()}";

                                LogHelper.WriteInfoLog(typeof(PaymentRuleManager), loginfo);
                            }
                        }
                        if (enterFlag)
                        {
                            // Both sums cover every row of the bill, including skipped ones, with
                            // null amounts counted as zero.
                            roomMon.roomMonney = billOrderEmpTimeRuleList.Sum(f => f.f_room_money ?? 0);
                            roomMon.fwfMoney = billOrderEmpTimeRuleList.Sum(f => f.f_fwf_money ?? 0);

                            // The checks below use this fresh copy by pk rather than the list
                            // entry read before the loop.
                            var roomSq = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
                            if (roomSq != null)
                            {
                                // Only rooms with status 1 or 2 receive the new totals.
                                if ((roomSq.i_status == 1 || roomSq.i_status == 2))
                                {
                                    // The bill check stops the totals from one opening being
                                    // written onto a room that has since been reopened under a
                                    // different bill.
                                    if (roomSq.v_dd_no == room.v_dd_no)
                                    {
                                        // The room's f_fwf_money, f_room_money and f_sp_money must
                                        // have values. Example: row sums of 100 room and 20
                                        // service, with the room holding 10 service, 50 room and
                                        // 30 goods, give 100+20+10+50+30 = 210.
                                        decimal totalMoney = roomMon.roomMonney + roomMon.fwfMoney + roomSq.f_fwf_money.Value + roomSq.f_room_money.Value + roomSq.f_sp_money.Value;

                                        // The room's own f_room_money, i_jfsc and f_fwf_money are
                                        // passed back as read; only the total is new.
                                        RoomInfoManager.Instance.UpdateRoomTimesRuleInfo(room.pk,  roomSq.f_room_money.Value, totalMoney, roomSq.i_jfsc.Value, roomSq.f_fwf_money.Value);

                                        bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(roomSq.v_dd_no);
                                        if (order != null)
                                        {
                                            // Only bill types 0 and 1 have f_money overwritten
                                            // with the room total.
                                            if (order.i_type == 0 || order.i_type == 1)
                                            {
                                                order.f_money = totalMoney;
                                                BillsManager.Instance.UpdateBillOrderData(order);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 进行阶梯式数据计算并处理
        /// </summary>
        /// <param name="billOrderEmpTime"></param>
        /// <param name="empRule"></param>
        private void MoneyCalculatedOperation(bill_order_emp_time_rules billOrderEmpTime, base_time_rules empRule)
        {
            if (billOrderEmpTime == null || empRule == null)
            {
                return;
            }

            decimal roomMon = 0;
            decimal fwMon = 0;

            // useTimes is getZtjfsc of the open time minus i_ztsc, so both must have values; for
            // example 95 minus 5 gives 90.
            long useTimes = getZtjfsc(billOrderEmpTime.t_kaitai_time.Value) - billOrderEmpTime.i_ztsc.Value;
            
            // Every rule type is priced by this model's fee calculation (CalculateFee); the
            // per-type player-room pricing of the ladder version does not exist here.
            roomMon = CalculateFee(useTimes, empRule);

            // This model's rules carry no service-fee price, so the bill keeps its stored service fee.
            fwMon = billOrderEmpTime.f_fwf_money ?? 0;

            // When i_fyfd is 1 and f_fyfd_money is set, the room charge is raised to at least that
            // amount. A charge of 30 with 50 set becomes 50, while 80 stays 80.
            if (empRule.i_fyfd == 1 && empRule.f_fyfd_money.HasValue)
            {
                if (roomMon < empRule.f_fyfd_money.Value)
                {
                    roomMon = empRule.f_fyfd_money.Value;
                }
            }

            billOrderEmpTime.f_room_money = roomMon ;
            // The long duration is narrowed to int for storage.
            billOrderEmpTime.i_jfsc = (int)useTimes;
            billOrderEmpTime.f_fwf_money = fwMon;
            // With lifted nullable addition, a null f_tipping_money makes f_checkout_money null.
            billOrderEmpTime.f_checkout_money = billOrderEmpTime.f_room_money + billOrderEmpTime.f_fwf_money + billOrderEmpTime.f_tipping_money;


            // Each row is saved here, before LadderPlayerTimes sums the same updated objects from
            // its list.
            BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(billOrderEmpTime);
        }

    }

    /// <summary>
    /// 包厢的赠送，消费详情信息
    /// </summary>
    public class RoomMoneyModel
    {
        /// <summary>
        /// 赠送
        /// </summary>
        public decimal fwfMoney { get; set; }

        /// <summary>
        /// 消费
        /// </summary>
        public decimal roomMonney { get; set; }
    }
}
