using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using GarviTro.BLL;
using GarviTro;
using GarviTro.BLL.BillsManagement;
namespace ElmeVia.Modules.ItemsManager
{
    public partial class ItemsComManager
    {
        public void calculateHandBillMoeny(base_hand_info handModel)  //计算账单消费金额
        {
            if (handModel.i_room_pk != null)
                handModel.f_fwf_money = 0;
            //房费
            handModel.f_room_money = handModel.f_sp_money + handModel.f_fwf_money;
            //总金额=房费+商品金额
            handModel.f_dd_money = handModel.f_room_money + handModel.f_sp_money;
            // The total must have a value here; a null f_dd_money throws on .Value.
            BillsManager.Instance.CalculatePrestoreConsume(handModel.i_hand_pk, handModel.f_dd_money.Value);
            var dataList = BillsManager.Instance.GetPrestoreItemsDDModel(handModel.v_no, false);
            if (dataList == null || dataList.Count <= 0)
            {
                // The record is reloaded here too. The order is updated from stored values, with
                // item and total amounts forced to 0 for room-linked records.
                handModel = BillHandManager.Instance.GetHandFormByPK(handModel.pk);
                if (handModel.i_room_pk != null)
                {
                    handModel.f_sp_money = 0;
                    handModel.f_dd_money = 0;
                }
                //handModel 实时更新账单。储值卡，销账记录，订单数据表，以及所有商品总和，找出来赋值
                var data = BillOrderManager.Instance.GetOrderModelByDdNo(handModel.v_no);//管理账单表订单数据表，订单结账完成修改相应数据
                if (data != null)
                {
                    data.f_items_money = handModel.f_sp_money;
                    data.f_money = handModel.f_dd_money; //所有缴纳账款的时候，包括储值卡，这里面对应的金额，都是实际要缴纳的金额，数据表的实时金额，对应都是需要改变，不然二次开启下单，就会错误。
                    BillOrderManager.Instance.UpdateEntity(data);
                }
                return;
            }
            // Service fee items match class "98" exactly.
            var fwf = dataList.Where(p => p.v_consume_class_no != null && p.v_consume_class_no.Equals("98")).Sum(p => p.f_ss_money);//服务费
            decimal spMoney = 0;
            if (dataList != null)
            {
                // Item money takes any item whose comma list of classes contains "8". A class of
                // "8,98" is counted here and is not counted as a service fee.
                spMoney = dataList.Where(p => p.v_consume_class_no != null && p.v_consume_class_no.Split(',').Contains("8")).Sum(p => p.f_ss_money);
            }
            handModel.f_sp_money = spMoney;
            if (handModel.i_room_pk != null)
            {
                handModel.f_fwf_money = 0;
            }
            //房费
            handModel.f_room_money = spMoney + fwf;
            //总金额=房费+商品金额
            handModel.f_dd_money = handModel.f_room_money + spMoney;
            // The record is reloaded from the store, so the order below is written from stored
            // amounts. The spMoney and fwf values computed above are not what gets saved.
            handModel = BillHandManager.Instance.GetHandFormByPK(handModel.pk);

            //handModel 实时更新账单。储值卡，销账记录，订单数据表，以及所有商品总和，找出来赋值
            var orderModel = BillOrderManager.Instance.GetOrderModelByDdNo(handModel.v_no);//管理账单表订单数据表，订单结账完成修改相应数据
            if (orderModel != null)
            {
                orderModel.f_items_money = handModel.f_sp_money;
                orderModel.f_money = handModel.f_dd_money; //所有缴纳账款的时候，包括储值卡，这里面对应的金额，都是实际要缴纳的金额，数据表的实时金额，对应都是需要改变，不然二次开启下单，就会错误。
                BillOrderManager.Instance.UpdateEntity(orderModel);
            }
        }

        //计算账单金额
        public void calculateBillMoeny(string ddno)
        {
            var billModel = BillsManager.Instance.SelectBillDataModel(ddno);
            if (billModel == null)
                return;
            // A bill linked to a hand record is settled by the hand path and returns. Otherwise
            // the room path runs.
            if (billModel.i_hand_pk != null && billModel.i_hand_pk > 0)
            {
                var handModel = BillHandManager.Instance.GetHandFormByPK(billModel.i_hand_pk.Value);//手持消费计算
                calculateHandBillMoeny(handModel);
                if (handModel != null)
                    return;
            }

            if (billModel.i_room_pk != null && billModel.i_room_pk > 0)
            {
                var roomModel = BillRoomManager.Instance.GetRoomFormByPK(billModel.i_room_pk.Value);
                calculateRoomBillMoeny(roomModel);
            }
        }

        //计算来钟数据
        public static bool JudgeEmpWhetherTheClock(emp_staff_info empModel, ref string message, bool isClock = false)
        {
            bool flag = true;

            string temp = "";
            // Any exception leaves flag as last set, which is true unless a check above already
            // cleared it.
            try
            {
                // Default buffer of 10 minutes. It is replaced only where the cached tuning
                // setting is read.
                double it_buffer_time = 10;
                base_bzq_parameter_setting model = null;
                if (isClock == true)
                {
                    model = PublicQueryBaseClassManager.Instance.GetCurrentBzqParamterSettlingModelByWhere(" (SELECT distinct v_bzq_no FROM dbo.base_emp_bzq eb WHERE eb.i_emp_pk = " + empModel.pk + ") v_bzq_no and i_hide = 0");
                }
                else
                {
                    model = PublicQueryBaseClassManager.Instance.GetCurrentBzqParamterSettlingModelByWhere(" v_no = (SELECT distinct v_bzq_no FROM dbo.base_emp_bzq eb WHERE eb.i_emp_pk = " + empModel.pk + ") and i_hide = 0");

                }
                if (model != null)
                {
                    temp = model.v_the_clock;
                }
                else
                {
                    Modules.ParameterSetting.Model.param_business_parameter_setting_tuning_up_the_clock_fen_zhong modelAge = (Modules.ParameterSetting.Model.param_business_parameter_setting_tuning_up_the_clock_fen_zhong)ZenrarenGlobalConfig.Cache.CacheDBContext.Instance.GetDbCache(Modules.ParameterSetting.Common.BusinessParamenterSettingCommon.ClassForSavingBusinessParamenterSetting,
                        Modules.ParameterSetting.WorkParamenterSetting.i_the_clock_tuning_time);
                    if (modelAge != null)
                        it_buffer_time = modelAge.i_the_clock_tuning_time;
                }
                // The message shows the shift's call minutes added to the local clock. The checks
                // below use the time from DateTimeQueryManager instead.
                message = DateTime.Now.AddMinutes(Convert.ToDouble(temp)).ToString() + "(" + temp + "分钟内" + ")";

                Modules.ParameterSetting.Model.param_business_parameter_setting_clock_early_pianyi model1 = (Modules.ParameterSetting.Model.param_business_parameter_setting_clock_early_pianyi)Modules.ParameterSetting.WorkParamenterSetting.instance.getbussiness(Modules.ParameterSetting.WorkParamenterSetting.i_clock_early);

                if (model1 != null)
                {
                    if (empModel.t_alone_time != null)
                    {
                        // The therapist is blocked once now passes (free-since time + early
                        // minutes − buffer). For example, free since 14:00 with 30 early minutes
                        // and a 10 minute buffer blocks from 14:20.
                        DateTime dt = empModel.t_alone_time.Value.AddMinutes(model1.i_early_time);

                        if (DateTimeQueryManager.Instance.GetCurrentDateTimeFormCmd() > dt.AddMinutes(-it_buffer_time))
                        {
                            flag = false;
                        }
                    }
                }
                else if (ZenrarenGlobalConfig.ZenrarenServerClientNet.Instance.IsRun)//增加缓冲条件 为兼容老版本的服务器等使用
                {//客户端

                    if (empModel.t_alone_time != null)
                    { 
                        // Default of 5 call minutes, used when the employee's shift has no visible
                        // setting.
                        int it = 5;
                        base_bzq_parameter_setting model2 = (base_bzq_parameter_setting)BaseBzqParameterSettingManager.Instance.GetEntityByWhere(" v_no = (SELECT distinct v_bzq_no FROM dbo.base_emp_bzq eb WHERE eb.i_emp_pk = " + empModel.pk + ") and i_hide = 0");
                        if (model2 != null)
                        {
                            it = model2.i_the_clock;
                        }
                        DateTime dt = empModel.t_alone_time.Value.AddMinutes(it);
                        if (DateTimeQueryManager.Instance.GetCurrentDateTimeFormCmd() > dt.AddMinutes(-it_buffer_time))
                        {
                            flag = false;
                        }
                    }
                }
                else
                {
                    Modules.ParameterSetting.Model.param_business_parameter_setting_clock_early_pianyi earlyModel = (Modules.ParameterSetting.Model.param_business_parameter_setting_clock_early_pianyi)ZenrarenGlobalConfig.Cache.CacheDBContext.Instance.GetDbCache(Modules.ParameterSetting.Common.BusinessParamenterSettingCommon.ClassForSavingBusinessParamenterSetting,
                        Modules.ParameterSetting.WorkParamenterSetting.i_clock_early);

                    if (earlyModel != null)
                    {
                        if (empModel.t_alone_time != null)
                        {
                            DateTime dt = empModel.t_alone_time.Value.AddMinutes(earlyModel.i_early_time);

                            if (DateTimeQueryManager.Instance.GetCurrentDateTimeFormCmd() > dt.AddMinutes(-it_buffer_time))
                            {
                                flag = false;
                            }
                        }

                    }
                    else
                    {
                        int it = 5;
                        base_bzq_parameter_setting model2 = (base_bzq_parameter_setting)BaseBzqParameterSettingManager.Instance.GetEntityByWhere(" v_no = (SELECT distinct v_bzq_no FROM dbo.base_emp_bzq eb WHERE eb.i_emp_pk = " + empModel.pk + ") and i_hide = 0");
                        if (model2 != null)
                        {
                            it = model2.i_the_clock;
                        }
                        else
                        {
                            Modules.ParameterSetting.Model.param_business_parameter_setting_tuning_up_the_clock_fen_zhong modelAge = (Modules.ParameterSetting.Model.param_business_parameter_setting_tuning_up_the_clock_fen_zhong)ZenrarenGlobalConfig.Cache.CacheDBContext.Instance.GetDbCache(Modules.ParameterSetting.Common.BusinessParamenterSettingCommon.ClassForSavingBusinessParamenterSetting,
                        Modules.ParameterSetting.WorkParamenterSetting.i_the_clock_tuning_time);
                            if (modelAge != null)
                                it_buffer_time = modelAge.i_the_clock_tuning_time;
                        }
                        if (empModel.t_alone_time != null)
                        {
                            DateTime dt = empModel.t_alone_time.Value.AddMinutes(it);

                            if (DateTimeQueryManager.Instance.GetCurrentDateTimeFormCmd() > dt.AddMinutes(-it_buffer_time))
                            {
                                flag = false;
                            }
                        }
                    }

                }

                Modules.ParameterSetting.Model.param_business_parameter_setting_coming_to_another_queue_fen_zhong queueModel = (Modules.ParameterSetting.Model.param_business_parameter_setting_coming_to_another_queue_fen_zhong)Modules.ParameterSetting.WorkParamenterSetting.instance.getbussiness(Modules.ParameterSetting.WorkParamenterSetting.i_coming_to_another_queue);

                // Only states 2, 4 and 9 get the cut-off check below. State 10 enters this block
                // but is skipped by the inner test, so it keeps the flag from the buffer checks.
                if (empModel.i_service_state.Value == 2 || empModel.i_service_state.Value == 4 || empModel.i_service_state.Value == 9 || empModel.i_service_state == 10)
                {
                    if (empModel.i_service_state.Value != 10)
                    {
                        int iis = 0;

                        if (queueModel != null)
                        {
                            iis = queueModel.i_coming_to_another_queue;
                        }
                        else
                        {
                            Modules.ParameterSetting.Model.param_business_parameter_setting_coming_to_another_queue_fen_zhong modelMore = (Modules.ParameterSetting.Model.param_business_parameter_setting_coming_to_another_queue_fen_zhong)ZenrarenGlobalConfig.Cache.CacheDBContext.Instance.GetDbCache(Modules.ParameterSetting.Common.BusinessParamenterSettingCommon.ClassForSavingBusinessParamenterSetting,
                     Modules.ParameterSetting.WorkParamenterSetting.i_coming_to_another_queue);
                            if (modelMore != null)
                                iis = modelMore.i_coming_to_another_queue;

                        }
                        // The cut-off is free-since time + service minutes + queue minutes. For
                        // example, 14:00 with 60 service minutes and a 5 minute queue setting
                        // blocks until 15:05. A null time or service length throws, and the catch
                        // returns the flag as it stands.
                        DateTime dtd = empModel.t_alone_time.Value.AddMinutes(empModel.i_service_time.Value + iis);
                        if (DateTimeQueryManager.Instance.GetCurrentDateTimeFormCmd() < dtd)//优化:切钟内不显示出来点按钮回头---两个时间是否存在区间内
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
            List<bill_prestore_item> tempList = new List<bill_prestore_item>();

            List<bill_prestore_item> list = BillsManager.Instance.GetPrestoreItemsDDModel(ddNo, false);

            if (list != null && list.Count > 0)
            {
                foreach (bill_prestore_item model in list)
                {

                    // Items with status 1 are never listed.
                    if (model.i_status == 1)
                    {
                        continue;
                    }
                    // The item passed in is left out, matched by pk.
                    if (prestoreModel != null)
                    {
                        if (prestoreModel.pk == model.pk)
                        {
                            continue;
                        }
                    }

                    // One item can be added once per role list that holds the employee's number.
                    // v_mark is set on the same object each time, so every copy shows the last
                    // matching tag, and 加钟 outranks the rest. The tag also stays on the loaded
                    // item.
                    if (model.v_no_specify_guest_no != null)
                    {
                        string[] splnugol = model.v_no_specify_guest_no.Split(',');

                        // Matching is by exact token after splitting on commas, with no trimming
                        // of spaces.
                        if (splnugol.Contains(empData.v_no))
                        {
                            model.v_mark = "通客";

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
            bool flag = false;
            //上钟等待时间参数，开启时给出点钟提示
            int iVal = 0;
            // The setting value is parsed as text. Only 1 turns the wait prompt on, and anything
            // unparsable counts as off.
            int.TryParse(Convert.ToString(Modules.ParameterSetting.WorkParamenterSetting.
               instance.getbussiness(Modules.ParameterSetting.WorkParamenterSetting.i_waitfor_clock)), out iVal);
            if (iVal == 1)
            {
                flag = true;
            }
            if (empMdoel == null)
            {
                return flag;
            }
            // Normal service and countermeasure-completed states keep the setting as is.
            if (
                GarviTro.BLL.BillsManagement.EmpStaffManager.Instance.JudgmentEmpCurrentQueuingState(empMdoel.pk) ==
             ZenrarenDataSql.BLL.Emp.empStaffManager.QueueConditionOrderType.NormalOperation)//正常上钟的员工
            {
                return flag;
            }
            if (
                GarviTro.BLL.BillsManagement.EmpStaffManager.Instance.JudgmentEmpCurrentQueuingState(empMdoel.pk) ==
             ZenrarenDataSql.BLL.Emp.empStaffManager.QueueConditionOrderType.CountermeasureCompleted)
            {
                return flag;
            }
            // Every other state except a completed application order clears the flag. The queue
            // state is queried again for each test.
            if (
                GarviTro.BLL.BillsManagement.EmpStaffManager.Instance.JudgmentEmpCurrentQueuingState(empMdoel.pk) !=
             ZenrarenDataSql.BLL.Emp.empStaffManager.QueueConditionOrderType.ApplicationOrderCompleted)
            {
                flag = false;
            }
            return flag;
        }



    }
}
