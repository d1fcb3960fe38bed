/*
 * Recomputes a hand's service-fee, item and total money from its open bill lines and copies the
 * result onto the bill's order record. It also sends a bill number to either the hand or the room
 * calculation. It decides whether an employee may be offered the clock by comparing the current
 * time with the employee's alone time plus early, clock and queue minutes taken from system and
 * per-employee settings. It also gathers the bill lines an employee serves and tags each with its
 * service kind. In the money path the hand is saved before it is reloaded, so the order record is
 * written from stored amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using GarviTro.BLL;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
namespace ElmeVia.Modules.ItemsManager
{
    public partial class ItemsComManager
    {
        /// <summary>
        /// Hands with a room key carry no service fee, so their room money is 0 and their total
        /// equals item money. The hand is saved first with a total built from the items money
        /// already on it, then saved again with item money summed from its bill lines if any lines
        /// exist.
        /// </summary>
        public void calculateHandBillMoeny(base_hand_info handModel)  //计算账单消费金额
        {
            // Any room key, whatever its value, zeroes the fee, and this is saved with the first
            // update.
            if (handModel.i_room_pk != null)
                handModel.f_fwf_money = 0;
            //房费
            handModel.f_room_money = handModel.f_fwf_money;
            //总金额=房费+商品金额
            handModel.f_dd_money = handModel.f_room_money + handModel.f_sp_money;
            // The computed amounts are saved before the lines are read.
            HandManager.Instance.UpdateHand(handModel);
            // With no lines for the hand's order number, the order record is synced from the hand
            // just saved and the method ends without touching item money.
            var dataList = BillsManager.Instance.GetPrestoreItemsDDModel(handModel.v_dd_no, false);
            if (dataList == null || dataList.Count <= 0)
            {
                // Reloaded so the order record gets the stored amounts; the zeroing below for room
                // hands changes only this copy and is not saved back to the hand.
                handModel = HandManager.Instance.GetHandModel(handModel.pk);
                if (handModel.i_room_pk != null)
                {
                    handModel.f_sp_money = 0;
                    handModel.f_dd_money = 0;
                }
                //handModel 实时更新账单。储值卡，销账记录，订单数据表，以及所有商品总和，找出来赋值
                var data = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);//管理账单表订单数据表，订单结账完成修改相应数据
                // Nothing is written when the bill has no order record.
                if (data != null)
                {
                    data.f_items_money = handModel.f_sp_money;
                    data.f_money = handModel.f_dd_money; //所有缴纳账款的时候，包括储值卡，这里面对应的金额，都是实际要缴纳的金额，数据表的实时金额，对应都是需要改变，不然二次开启下单，就会错误。
                    BillsManager.Instance.UpdateBillOrderData(data);
                }
                return;
            }
            // Bill lines carry no service fee; the fee is the hand's own service fee money.
            var fwf = handModel.f_fwf_money ?? 0;//服务费
            decimal spMoney = 0;
            if (dataList != null)
            {
                // Item money takes every line that is not cancelled (i_status 1).
                spMoney = dataList.Where(p => p.i_status != 1).Sum(p => p.f_total_money ?? 0);
            }
            handModel.f_sp_money = spMoney;
            if (handModel.i_room_pk != null)
            {
                handModel.f_fwf_money = 0;
            }
            //房费
            handModel.f_room_money = fwf;
            //总金额=房费+商品金额
            handModel.f_dd_money = handModel.f_room_money + spMoney;
            // The amounts computed above are saved before the record is reloaded, so the order
            // below is written from them.
            HandManager.Instance.UpdateHand(handModel);
            handModel = HandManager.Instance.GetHandModel(handModel.pk);

            //handModel 实时更新账单。储值卡，销账记录，订单数据表，以及所有商品总和，找出来赋值
            var orderModel = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);//管理账单表订单数据表，订单结账完成修改相应数据
            if (orderModel != null)
            {
                orderModel.f_items_money = handModel.f_sp_money;
                orderModel.f_money = handModel.f_dd_money; //所有缴纳账款的时候，包括储值卡，这里面对应的金额，都是实际要缴纳的金额，数据表的实时金额，对应都是需要改变，不然二次开启下单，就会错误。
                BillsManager.Instance.UpdateBillOrderData(orderModel);
            }
        }

        //计算账单金额
        public void calculateBillMoeny(string ddno)
        {
            var billModel = BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (billModel == null)
                return;
            // A positive hand key sends the bill through the hand calculation and ends once the
            // hand is loaded, so the room calculation runs only for bills without a positive hand
            // key and with a positive room key.
            if (billModel.i_hand_pk != null && billModel.i_hand_pk > 0)
            {
                var handModel = HandManager.Instance.GetHandModel(billModel.i_hand_pk.Value);//手持消费计算
                calculateHandBillMoeny(handModel);
                if (handModel != null)
                    return;
            }

            if (billModel.i_room_pk != null && billModel.i_room_pk > 0)
            {
                var roomModel = RoomInfoManager.Instance.GetRoomInfoModel(billModel.i_room_pk.Value);
                calculateRoomBillMoeny(roomModel);
            }
        }

        //计算来钟数据
        public static bool JudgeEmpWhetherTheClock(emp_staff_info empModel, ref string message, bool isClock = false)
        {
            // Starts true, meaning the employee may come to the clock; each rule below can only
            // clear it, and any exception falls into the empty catch, which returns the flag as it
            // stood when the exception was thrown.
            bool flag = true;

            string temp = "";
            try
            {
                // Buffer in minutes, subtracted from each deadline so the flag clears that much
                // earlier; the tuning-time setting replaces it only when no v_the_clock setting is
                // found.
                double it_buffer_time = 10;
                base_bzq_parameter_setting model = null;
                // isClock reads v_the_clock without an employee number; otherwise the setting
                // keyed to the employee's number is read.
                if (isClock == true)
                {
                    model = ClockTelegraphManager.Instance.GetjccsModelByKey("v_the_clock");
                }
                else
                {
                    model = ClockTelegraphManager.Instance.GetjccsModelByKey("v_the_clock", empModel.v_no);

                }
                if (model != null)
                {
                    temp = model.v_value;
                }
                else
                {
                    string modelAge = WorkParamenterSetting.GetSystemParameterSettingForKey(
                        "i_the_clock_tuning_time");
                    if (!string.IsNullOrEmpty(modelAge))
                        it_buffer_time = Convert.ToDouble(modelAge);
                }
                // The message is the current time plus the v_the_clock minutes, followed by those
                // minutes in brackets; a value of 15 gives the time 15 minutes ahead and
                // "(15分钟内)".
                message = DateTime.Now.AddMinutes(Convert.ToDouble(temp)).ToString() + "(" + temp + "分钟内" + ")";

                string model1 = WorkParamenterSetting.GetSystemParameterSettingForKey("i_clock_early");

                // With i_clock_early set, the deadline is alone time plus those minutes minus the
                // buffer: alone 10:00, early 20 and buffer 10 give 10:10, so from just after 10:10
                // the flag is false. An employee with no alone time keeps the flag.
                if (!string.IsNullOrEmpty(model1))
                {
                    if (empModel.t_alone_time != null)
                    {
                        DateTime dt = empModel.t_alone_time.Value.AddMinutes(Convert.ToDouble(model1));

                        if (DateTime.Now > dt.AddMinutes(-it_buffer_time))
                        {
                            flag = false;
                        }
                    }
                }
                else if (false)//增加缓冲条件 为兼容老版本的服务器等使用 (this program runs no server/client link)
                {//客户端

                    if (empModel.t_alone_time != null)
                    { 
                        int it = 5;
                        base_bzq_parameter_setting model2 = ClockTelegraphManager.Instance.GetjccsModelByKey("i_the_clock", empModel.v_no);
                        if (model2 != null)
                        {
                            it = Convert.ToInt32(model2.v_value);
                        }
                        DateTime dt = empModel.t_alone_time.Value.AddMinutes(it);
                        if (DateTime.Now > dt.AddMinutes(-it_buffer_time))
                        {
                            flag = false;
                        }
                    }
                }
                else
                {
                    string earlyModel = WorkParamenterSetting.GetSystemParameterSettingForKey("i_clock_early");

                    if (!string.IsNullOrEmpty(earlyModel))
                    {
                        if (empModel.t_alone_time != null)
                        {
                            DateTime dt = empModel.t_alone_time.Value.AddMinutes(Convert.ToDouble(earlyModel));

                            if (DateTime.Now > dt.AddMinutes(-it_buffer_time))
                            {
                                flag = false;
                            }
                        }

                    }
                    else
                    {
                        // Without i_clock_early, the per-employee i_the_clock minutes (5 by
                        // default) set the deadline, and the tuning-time setting replaces the
                        // buffer only when that per-employee value is missing. With 5 minutes and
                        // the default buffer of 10, the flag clears from 5 minutes before the
                        // alone time.
                        int it = 5;
                        base_bzq_parameter_setting model2 = ClockTelegraphManager.Instance.GetjccsModelByKey("i_the_clock", empModel.v_no);
                        if (model2 != null)
                        {
                            it = Convert.ToInt32(model2.v_value);
                        }
                        else
                        {
                            string modelAge = WorkParamenterSetting.GetSystemParameterSettingForKey(
                        "i_the_clock_tuning_time");
                            if (!string.IsNullOrEmpty(modelAge))
                                it_buffer_time = Convert.ToDouble(modelAge);
                        }
                        if (empModel.t_alone_time != null)
                        {
                            DateTime dt = empModel.t_alone_time.Value.AddMinutes(it);

                            if (DateTime.Now > dt.AddMinutes(-it_buffer_time))
                            {
                                flag = false;
                            }
                        }
                    }

                }

                string queueModel = WorkParamenterSetting.GetSystemParameterSettingForKey("i_coming_to_another_queue");

                // States 2, 4 and 9 get the queue check; state 10 passes this test but is excluded
                // inside, and every other state skips it. Reading .Value on a null state throws
                // into the catch.
                if (empModel.i_serve_state.Value == 2 || empModel.i_serve_state.Value == 4 || empModel.i_serve_state.Value == 9 || empModel.i_serve_state == 10)
                {
                    if (empModel.i_serve_state.Value != 10)
                    {
                        int iis = 0;

                        if (!string.IsNullOrEmpty(queueModel))
                        {
                            iis = Convert.ToInt32(queueModel);
                        }
                        else
                        {
                            string modelMore = WorkParamenterSetting.GetSystemParameterSettingForKey("i_coming_to_another_queue");
                            if (!string.IsNullOrEmpty(modelMore))
                                iis = Convert.ToInt32(modelMore);

                        }
                        // The flag clears while now is before alone time plus service time plus
                        // queue minutes: alone 10:00, service 60 and queue 5 give 11:05, so at
                        // 11:00 the flag is false. Missing queue settings leave the extra minutes
                        // at 0.
                        DateTime dtd = empModel.t_alone_time.Value.AddMinutes(empModel.i_service_time.Value + iis);
                        if (DateTime.Now < dtd)//优化:切钟内不显示出来点按钮回头---两个时间是否存在区间内
                        {
                            flag = false;
                        }
                    }
                }

            }
            catch
            {
            }
            return flag;

        }



        //根据员工获得员工服务商品
        public static List<bill_prestore_item> getDDEmpServePrestoreItem(string ddNo, emp_staff_info empData, bill_prestore_item prestoreModel = null)
        {
            // Collects the bill's lines that name the employee in any of the six employee-number
            // lists; a bill with no lines yields an empty list.
            List<bill_prestore_item> tempList = new List<bill_prestore_item>();

            List<bill_prestore_item> list = BillsManager.Instance.GetPrestoreItemsDDModel(ddNo, false);

            if (list != null && list.Count > 0)
            {
                foreach (bill_prestore_item model in list)
                {

                    // Lines with status 1 are skipped, as is the line whose pk equals that of
                    // prestoreModel when one is given.
                    if (model.i_status == 1)
                    {
                        continue;
                    }
                    if (prestoreModel != null)
                    {
                        if (prestoreModel.pk == model.pk)
                        {
                            continue;
                        }
                    }

                    // Each list is split on commas with no trimming, so the employee number must
                    // equal an entry exactly, and " A02" does not match "A02". v_mark is written
                    // on the line object itself.
                    if (model.v_no_specify_guest_no != null)
                    {
                        string[] splnugol = model.v_no_specify_guest_no.Split(',');

                        if (splnugol.Contains(empData.v_no))
                        {
                            model.v_mark = "通客";

                            // A line found in several lists is added once per list; the same
                            // object is added each time and v_mark is overwritten, so every copy
                            // shows the last matching label in the order 通客, 点钟, 超时, 快点, 选钟, 加钟.
                            tempList.Add(model);
                        }
                    }
                    if (model.v_specify_guest_no != null)
                    {
                        string[] splugol = model.v_specify_guest_no.Split(',');

                        if (splugol.Contains(empData.v_no))
                        {
                            model.v_mark = "点钟";

                            tempList.Add(model);
                        }
                    }
                    if (model.v_overtime_no != null)
                    {
                        string[] splugolw = model.v_overtime_no.Split(',');

                        if (splugolw.Contains(empData.v_no))
                        {
                            model.v_mark = "超时";

                            tempList.Add(model);
                        }
                    }
                    if (model.v_call_clock_no != null)
                    {
                        string[] splugolke = model.v_call_clock_no.Split(',');

                        if (splugolke.Contains(empData.v_no))
                        {
                            model.v_mark = "快点";

                            tempList.Add(model);
                        }
                    }
                    if (model.v_select_clock_no != null)
                    {
                        string[] splugolss = model.v_select_clock_no.Split(',');

                        if (splugolss.Contains(empData.v_no))
                        {
                            model.v_mark = "选钟";

                            tempList.Add(model);
                        }
                    }
                    if (model.v_addbell_clock_no != null)
                    { 
                        string[] splugolsss = model.v_addbell_clock_no.Split(',');

                        if (splugolsss.Contains(empData.v_no))
                        {
                            model.v_mark = "加钟";

                            tempList.Add(model);
                        }
                    }
                }
            } 
            return tempList;
        }

        //判断员工来钟信号是否等待钟上小凳或者休息时间是否符合
        public static bool getWaitforClockFlag(emp_staff_info empMdoel = null)
        {
            // Only an i_waitfor_clock value of exactly 1 turns the flag on; a missing or
            // non-numeric value fails TryParse and leaves it false.
            bool flag = false;
            //上钟等待时间参数，开启时给出点钟提示
            int iVal = 0;
            int.TryParse(Convert.ToString(WorkParamenterSetting.
               GetSystemParameterSettingForKey(WorkParamenterSetting.i_waitfor_clock)), out iVal);
            if (iVal == 1)
            {
                flag = true;
            }
            // Without an employee, the setting alone decides the result.
            if (empMdoel == null)
            {
                return flag;
            }
            // The setting's flag is kept for the NormalOperation, CountermeasureCompleted and
            // ApplicationOrderCompleted queue states and cleared for any other state; the queue
            // state is queried again for each comparison.
            if (
                GarviTro.BLL.BillsManagement.EmpStaffManager.Instance.JudgmentEmpCurrentQueuingState(empMdoel.pk) ==
             GarviTro.BLL.BillsManagement.EmpStaffManager.QueueConditionOrderType.NormalOperation)//正常上钟的员工
            {
                return flag;
            }
            if (
                GarviTro.BLL.BillsManagement.EmpStaffManager.Instance.JudgmentEmpCurrentQueuingState(empMdoel.pk) ==
             GarviTro.BLL.BillsManagement.EmpStaffManager.QueueConditionOrderType.CountermeasureCompleted)
            {
                return flag;
            }
            if (
                GarviTro.BLL.BillsManagement.EmpStaffManager.Instance.JudgmentEmpCurrentQueuingState(empMdoel.pk) !=
             GarviTro.BLL.BillsManagement.EmpStaffManager.QueueConditionOrderType.ApplicationOrderCompleted)
            {
                flag = false;
            }
            return flag;
        }



    }
}
