/*
 * Swaps the service item on a prestore bill line, and decides whether a line may still change
 * rooms. ReplaceServer works out the new service duration from the old and new items' durations,
 * copies the new item's identity and price onto the line, resets pricing and then applies any
 * member discount, and saves the line. Only after a successful save does it recompute the bill
 * total, update the assigned staff member, send the staff task and write the system log.
 * IsChangeRoomItem is a static guard that checks the line's states in a fixed order and returns
 * the first blocking reason through its out message.
 */
using System;
using System.Windows;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.ItemsManager
{
   public partial class ItemsComManager
    {
        /// <summary>
        /// 更换服务项目
        /// </summary>
        /// <param name="m_prestoreItem"></param>
        /// <param name="SelectedItemsData"></param>
        /// <param name="m_CurrentMember"></param>
        /// <param name="m_staffModel"></param>
        /// <returns></returns>
        public bool ReplaceServer(bill_prestore_item m_prestoreItem, base_server_item_info SelectedItemsData, mem_data m_CurrentMember, emp_staff_info m_staffModel)
        {
            // The log text is built from the old item key before that key is overwritten; staff,
            // sales and guest details are added only after a successful save.
            string logMessage = string.Format("{0}({1}) 单号:{2} 房间:{3} 原项目:{4} 新项目:{5}({6})",
                StaticVariables.PublicVariables.CurrentUser.v_name,
                StaticVariables.PublicVariables.CurrentUser.v_no,
                m_prestoreItem.v_bills_no,
                m_prestoreItem.v_room_name,
                m_prestoreItem.i_item_pk,
                SelectedItemsData.v_name,
                SelectedItemsData.pk);
            // A setting value of "1" restarts the order time here and, after saving, the staff
            // member's alone time; any other value leaves both times as they are.
            string accumulateItemTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_accumulate_item_time);
            if (accumulateItemTime == "1")
            {
                m_prestoreItem.t_place_order_time = DateTime.Now;
            }
            decimal totalMoney = m_prestoreItem.f_total_money.Value;
            m_prestoreItem.i_item_classify = 0;
            if (m_prestoreItem.i_item_classify == 0)
            {
                // The old service is looked up by i_item_pk, so this must run before that key is
                // replaced with the new one further down.
                base_server_item_info oldServerItem = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(m_prestoreItem.i_item_pk.Value);
                if (oldServerItem != null)
                {
                    if (m_prestoreItem.i_add_clock_flag == 0)
                    {
                        // The existing duration is shifted by the per-unit difference times the
                        // quantity; for example, 90 + (45 - 60) * 2 = 60 when the old item lasts
                        // 60, the new one 45, and the quantity is 2. f_amount must have a value,
                        // and Convert.ToInt32 rounds a fractional quantity to the nearest whole
                        // number, with ties going to the even number.
                        m_prestoreItem.i_service_duration = m_prestoreItem.i_service_duration + (SelectedItemsData.i_duration - oldServerItem.i_duration) * Convert.ToInt32(m_prestoreItem.f_amount.Value);
                    }
                    else
                    {
                        // An added-clock line subtracts the old item's add-bell duration instead
                        // of its normal duration, so for example 90 + (45 - 30) * 2 = 120.
                        m_prestoreItem.i_service_duration = m_prestoreItem.i_service_duration + (SelectedItemsData.i_duration - oldServerItem.i_add_bell_duration) * Convert.ToInt32(m_prestoreItem.f_amount.Value);
                    }
                }
                else
                {
                    // When the old item can't be found, the duration is rebuilt from scratch, for
                    // example 45 * 2 = 90.
                    m_prestoreItem.i_service_duration = Convert.ToInt32(SelectedItemsData.i_duration.Value) * Convert.ToInt32(m_prestoreItem.f_amount.Value);
                }
                base_server_item_info result = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(SelectedItemsData.pk);
                if (result != null)
                {
                    // The salesman commission is taken from the freshly loaded new item, not from
                    // the passed-in SelectedItemsData.
                    m_prestoreItem.f_salesman_money = result.f_txy_tc_money;
                }
            }
            else
            {
                m_prestoreItem.i_service_duration = Convert.ToInt32(SelectedItemsData.i_duration.Value) * Convert.ToInt32(m_prestoreItem.f_amount.Value);
            }
            m_prestoreItem.i_kq_dstx = SelectedItemsData.i_kq_dstx;
            m_prestoreItem.i_kq_yybb = SelectedItemsData.i_kq_yybb;
            m_prestoreItem.i_dstx_time = SelectedItemsData.i_dstx_time;
            m_prestoreItem.i_item_pk = SelectedItemsData.pk;
            m_prestoreItem.v_item_name = SelectedItemsData.v_name;
            m_prestoreItem.v_item_no = SelectedItemsData.v_no;
            m_prestoreItem.v_danwei_name = SelectedItemsData.v_unit_name;
            m_prestoreItem.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            m_prestoreItem.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            m_prestoreItem.v_item_type_no = SelectedItemsData.v_type_no;
            m_prestoreItem.v_pinyin_code = SelectedItemsData.v_short_code;
            // Both the list price and the modified price reset to the new item's retail price,
            // which drops any manual price change made on the old item.
            m_prestoreItem.f_price = SelectedItemsData.f_retail_price;
            m_prestoreItem.f_modify_price = SelectedItemsData.f_retail_price;
            // The total is recalculated as, for example, 2 * 128 = 256; with nullable decimals, a
            // missing amount or price makes the total null.
            m_prestoreItem.f_total_money = m_prestoreItem.f_amount * m_prestoreItem.f_modify_price;
            m_prestoreItem.f_item_integral = 0;
            // The discount is reset to 100 and the points to 0, so the member discount below
            // starts from the full price.
            m_prestoreItem.i_discount = 100;
            if (m_CurrentMember != null)
            {
                // SetMemberDiscount returns the line, and its result replaces the local reference,
                // so the member adjustments are what the later steps see.
                m_prestoreItem = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_prestoreItem);
            }
            //保存更换后的项目
            GarviTro.BLL.BillsManagement.BillsManager billItemsManager = GarviTro.BLL.BillsManagement.BillsManager.Instance;
            // The line's fields are already changed at this point, whatever the result. Only a
            // true save refreshes the bill, updates staff, sends notices and writes the log, and
            // the result is returned.
            bool Isok = billItemsManager.UpdatePrestoreItem(m_prestoreItem);
            if (Isok)
            {
                // The bill's total is recomputed from its bill number so that it reflects the
                // line's new money.
                Instance.calculateBillMoeny(m_prestoreItem.v_bills_no);
                if (m_staffModel != null)
                {
                    // The alone time is restarted only when the setting is on and the staff member
                    // already has an alone time.
                    if (accumulateItemTime == "1" && m_staffModel.t_alone_time != null)
                    {
                        m_staffModel.t_alone_time = DateTime.Now;
                    }
                    // The staff member's service time follows the line's recalculated duration.
                    m_staffModel.i_service_time = m_prestoreItem.i_service_duration;
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfo(m_staffModel);
                    // The staff's app gets the item-change task; the clock-sheet log records the new
                    // service time.
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddEmpTask(m_staffModel.v_no, RCSynEmpTask.XMU, m_prestoreItem);
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(m_staffModel, m_prestoreItem, "更换项目");
                    logMessage += string.Format(" 技师:{0}({1})", m_staffModel.v_no, m_staffModel.v_name);
                }
                if (!string.IsNullOrEmpty(m_prestoreItem.v_salesman_name))
                {
                    logMessage += string.Format(" 销售:{0}({1})", m_prestoreItem.v_salesman_no, m_prestoreItem.v_salesman_name);
                }
                if (!string.IsNullOrEmpty(m_prestoreItem.v_specify_guest_name))
                {
                    logMessage += string.Format(" 客人:{0}({1})", m_prestoreItem.v_specify_guest_no, m_prestoreItem.v_specify_guest_name);
                }
                ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("更换项目", logMessage, 0);
            }
            return Isok;
        }

        /// <summary>
        /// The checks run in order and the first one that matches sets the message and returns
        /// false; true means the room may be changed, and the message then stays empty.
        /// </summary>
        public static bool IsChangeRoomItem(bill_prestore_item prestoreItemModel, out string message)
        {
            message = "";
            // A null line returns false before any status is read.
            if (prestoreItemModel == null)
            {
                message = "成功";
                return false;
            }
            // A status of 1 blocks the change because the list has already been printed, and a
            // status of 2 because the line has already been sent out.
            if (prestoreItemModel.i_status == 1)
            {
                message = "当前" + PublicVariables.COMMODITY_NAME + "已经打印清单不容许更换房间!";
                return false;
            }
            if (prestoreItemModel.i_status == 2)
            {
                message = "当前" + PublicVariables.COMMODITY_NAME + "已经走单不容许更换房间!";
                return false;
            }
            // A pay status of 1 blocks the change because the line is already partly paid.
            if (prestoreItemModel.i_pay_status==1)
            {
                message = "当前" + PublicVariables.COMMODITY_NAME + "已经部分付款不容许更换房间!";
                return false;
            }
            // An operation state of "5" is compared as a string and marks the bill as checked out.
            if (prestoreItemModel.v_operation_state == "5")
            {
                message = "当前单对应的" + PublicVariables.COMMODITY_NAME + "已经结账,不允许修改";
                return false;
            }
            // Any non-empty trade number means a checkout bill already exists for the line.
            if (!string.IsNullOrEmpty(prestoreItemModel.v_trade_no))
            {
                message = "当前" + PublicVariables.COMMODITY_NAME + "已经生成结账单不容许更换房间!";
                return false;
            }
            return true;
        }
    }
}
