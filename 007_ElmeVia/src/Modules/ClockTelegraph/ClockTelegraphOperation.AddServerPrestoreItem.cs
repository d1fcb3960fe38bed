/*
 * Builds one bill_prestore_item for a service item, saves it, and updates the technician, the hand
 * or room, and any listener to match. The item is filled from serverModel first, then given bill,
 * hand and room numbers, an optional salesman, and the technician fields chosen by the clock type
 * in TeType. The bill number taken from the hand or room drives both the salesman lookup and the
 * same-bill check on the employee's last item. After BillsManager stores the item, a record is
 * added, the hand or room is persisted, and the employee's serve state and work info are updated
 * when the item is served directly. ItemListDataDalegateMothod is then told of the new item, while
 * the ref message collects the duration lines for the caller.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ElmeVia.Modules;
using Newtonsoft.Json;
using QuaviNex;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.SchedulingManager;
using static ElmeVia.Modules.ItemsManager.ItemsComManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 点钟系统功能操作类
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        #region 添加预存信息
        /// <summary>
        /// amount is the quantity: it is rounded to an int for the base fill but used as a decimal
        /// for the 加钟 price and duration. message is only appended to, never cleared. BzEmpModel is
        /// used as the salesman when bzqFlag is false; when it is true, the order's salesman may
        /// replace it. sex only matters for 排钟 without an employee.
        /// </summary>
        public void AddServerPrestoreItem(base_server_item_info serverModel, emp_staff_info empModel, base_room_Info roomModel, base_hand_info handModel, decimal amount, int TeType, ref string message, emp_staff_info BzEmpModel = null, Int32 sex = 0, bool bzqFlag = true)
        {
            bill_prestore_item prestoreItem = null;
            base_bzq_parameter_setting bzqParameter = null;
            // Minutes already served on the same bill; stays 0 unless the employee continues on
            // that bill and 独钟时长累计 is 是.
            int serveDuration = 0;

            TechnicianType technicianType;

            List<bill_prestore_item> listPitems = null;

            bill_order_data orderModel = null;

            prestoreItem = new bill_prestore_item();
            // Fills name, price, duration and key from serverModel; Convert.ToInt32 rounds a .5 to
            // the nearest even integer, so an amount of 2.5 becomes 2 here.
            new ItemsComManager().AddPrestoreItem(prestoreItem, serverModel, null, null, Convert.ToInt32(amount));

            //手牌及供座信息
            if (handModel != null)
            {
                prestoreItem.v_bills_no = handModel.v_dd_no;
                prestoreItem.v_hand_no = handModel.v_no;
                prestoreItem.v_room_no = handModel.v_room_no;
                // A given room overrides the room number taken from the hand and adds its name.
                if (roomModel != null)
                {
                    prestoreItem.v_room_no = roomModel.v_no;
                    prestoreItem.v_room_name = roomModel.v_name;
                }
            }
            else if (roomModel != null)
            {
                prestoreItem.v_bills_no = roomModel.v_dd_no;
                prestoreItem.v_room_no = roomModel.v_no;
                prestoreItem.v_room_name = roomModel.v_name;
            }

            //获取当前订单的服务员
            bzqParameter = ClockTelegraphManager.Instance.GetjccsModelByKey("读取订单营销员");
            // Reading the order's salesperson only happens when bzqFlag is set; it replaces any
            // BzEmpModel passed in. The bill number is read from the item as filled from the hand
            // or room above.
            if (bzqParameter != null && bzqParameter.v_value == "是" && bzqFlag)
            {
                orderModel = BillsManager.Instance.GetBillOrderDataModel(prestoreItem.v_bills_no);
                if (orderModel != null && orderModel.i_yx_pk.HasValue)
                {
                    // Skipped when the order has no salesperson key.
                    BzEmpModel = EmployeeManager.Instance.GetEmployeeInfoModel(orderModel.i_yx_pk.Value);
                }
            }

            //营销员信息
            bzqParameter = ClockTelegraphManager.Instance.GetjccsModelByKey("营销员提成");
            // When bzqFlag is false, the caller's BzEmpModel is used as the salesman without
            // checking the 营销员提成 parameter; when it is true, that parameter must be 是.
            if (BzEmpModel != null && (!bzqFlag || (bzqParameter != null && bzqParameter.v_value == "是")))
            {
                prestoreItem.i_salesman_pk = BzEmpModel.pk;
                prestoreItem.v_salesman_no = BzEmpModel.v_no;
                prestoreItem.v_salesman_name = BzEmpModel.v_name;
                prestoreItem.f_salesman_money = serverModel.f_txy_tc_money; //营销提成
            }

            // An int with no matching member still casts, and then falls to the default branch,
            // which only runs the common steps after the switch.
            technicianType = (TechnicianType)TeType;

            if (empModel != null)
            {
                //判断是否是项目提成
                bool waitforClockFlag = ItemsComManager.getWaitforClockFlag(empModel);
                // i_item_emp_serve = 1 marks the item as not served by this employee right now; it
                // suppresses the employee updates guarded by i_item_emp_serve == 0 further down.
                if (GetStaffClockStatus(empModel.pk) != 5 && waitforClockFlag)
                {
                    prestoreItem.i_item_emp_serve = 1;
                }

                //同一订单连续服务时，累计已服务时长
                bill_prestore_item lastPrestoreItem = BillsManager.Instance.GetPrestoreItemModel(empModel.v_prestore_item_key);
                // Continuing on the same bill always counts as direct service, overriding the flag
                // set just above.
                if (lastPrestoreItem != null && lastPrestoreItem.v_bills_no == prestoreItem.v_bills_no)
                {
                    prestoreItem.i_item_emp_serve = 0;

                    business_parameter_setting businessParameter = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey("独钟时长累计");
                    if (businessParameter != null && businessParameter.v_value == "是")
                    {
                        serveDuration = EmpMcbManager.getEmployeeServeMinuteTime(empModel);
                    }

                    // Cleared so that the alone-time check before AddEmpServeItem yields 0, unless
                    // the 加钟 case sets it again.
                    empModel.t_alone_time = null;
                }
                else
                {
                    serveDuration = 0;
                }
            }

            // 加钟 writes its own duration text after replacing the duration, so it is skipped here.
            // Example: an item of 60 minutes with 20 already served gives 60分钟, 服务时长:20分钟 and
            // 总计服务:80分钟, and the item duration becomes 80.
            if (technicianType != TechnicianType.DISP_TYPE_JIA_ZHONG)
            {
                message += string.Format("{0}:{1}分钟\r\n", prestoreItem.v_item_name, prestoreItem.i_service_duration);
                if (serveDuration > 0)
                {
                    message += string.Format("服务时长:{0}分钟\r\n", serveDuration);
                }
                prestoreItem.i_service_duration = prestoreItem.i_service_duration + serveDuration;
                message += string.Format("总计服务:{0}分钟\r\n", prestoreItem.i_service_duration);
            }

            switch (technicianType)
            {
                case TechnicianType.DISP_TYPE_PAI_ZHONG:
                    {
                        if (empModel != null)
                        {
                            // i_overtime_flag chooses between the non-specified guest fields with
                            // serve state 1 and the overtime fields with serve state 3.
                            if (empModel.i_overtime_flag == 0)
                            {
                                prestoreItem.v_no_specify_guest_pk = empModel.pk.ToString();
                                prestoreItem.v_no_specify_guest_no = empModel.v_no;
                                prestoreItem.v_no_specify_guest_name = empModel.v_name;
                                prestoreItem.v_clock_type = "排钟";
                                empModel.i_serve_state = 1;
                            }
                            else
                            {
                                prestoreItem.v_overtime_pk = empModel.pk.ToString();
                                prestoreItem.v_overtime_no = empModel.v_no;
                                prestoreItem.v_overtime_name = empModel.v_name;
                                prestoreItem.v_clock_type = "加班钟";
                                empModel.i_serve_state = 3;
                            }

                            empModel.i_type = 1;
                            empModel.v_prestore_item_key = prestoreItem.v_dishes_key;
                            empModel.i_service_time = prestoreItem.i_service_duration;
                        }
                        else
                        {
                            // With no employee, the item is left for a pre-scheduled technician of
                            // the given gender. The one returned by ServeUpYuPaiJiShi is written
                            // with a (预) suffix and becomes empModel for the record step, but the
                            // 1 set here keeps the employee updates at the end from running.
                            prestoreItem.i_item_emp_serve = 1;
                            prestoreItem.i_item_emp_serve_gender = sex;

                            //调用系统缓存中的信息
                            empModel = SchedulingWorkManager.ServeUpYuPaiJiShi((int)prestoreItem.i_item_pk, prestoreItem.v_bills_no, sex);
                            if (empModel != null)
                            {
                                prestoreItem.v_no_specify_guest_name = empModel.v_name + "(预)";
                                prestoreItem.v_no_specify_guest_no = empModel.v_no + "(预)";
                                prestoreItem.v_no_specify_guest_pk = empModel.pk.ToString() + "(预)";
                                prestoreItem.v_clock_type = "预排钟";
                            }
                        }
                        // This assignment runs after both branches, so the stored clock type in
                        // this case is 排钟 whatever the branch above set.
                        prestoreItem.v_clock_type = "排钟";
                        break;
                    }
                case TechnicianType.DISP_TYPE_DIAN_ZHONG:
                    {
                        if (empModel != null)
                        {
                            prestoreItem.v_specify_guest_pk = empModel.pk.ToString();
                            prestoreItem.v_specify_guest_no = empModel.v_no;
                            prestoreItem.v_specify_guest_name = empModel.v_name;
                            prestoreItem.v_clock_type = "点钟";

                            // The employee is put on this item only for direct service; the serve
                            // state written here is 2, and the sibling cases use 5 for 选钟 and 4
                            // for Call钟.
                            if (prestoreItem.i_item_emp_serve == 0)
                            {
                                empModel.i_type = 1;
                                empModel.v_prestore_item_key = prestoreItem.v_dishes_key;
                                empModel.i_service_time = prestoreItem.i_service_duration;
                                empModel.i_serve_state = 2;
                            }
                        }
                        prestoreItem.v_clock_type = "点钟";
                        break;
                    }
                case TechnicianType.DISP_TYPE_XUAN_ZHONG:
                    {
                        if (empModel != null)
                        {
                            prestoreItem.v_select_clock_pk = empModel.pk.ToString();
                            prestoreItem.v_select_clock_no = empModel.v_no;
                            prestoreItem.v_select_clock_name = empModel.v_name;
                            prestoreItem.v_clock_type = "选钟";

                            if (prestoreItem.i_item_emp_serve == 0)
                            {
                                empModel.i_type = 1;
                                empModel.v_prestore_item_key = prestoreItem.v_dishes_key;
                                empModel.i_service_time = prestoreItem.i_service_duration;
                                empModel.i_serve_state = 5;
                            }
                        }
                        prestoreItem.v_clock_type = "选钟";
                        break;
                    }
                case TechnicianType.DISP_TYPE_CALL_ZHONG:
                    {
                        if (empModel != null)
                        {
                            prestoreItem.v_call_clock_pk = empModel.pk.ToString();
                            prestoreItem.v_call_clock_no = empModel.v_no;
                            prestoreItem.v_call_clock_name = empModel.v_name;
                            prestoreItem.v_clock_type = "Call钟";

                            if (prestoreItem.i_item_emp_serve == 0)
                            {
                                empModel.i_type = 1;
                                empModel.v_prestore_item_key = prestoreItem.v_dishes_key;
                                empModel.i_service_time = prestoreItem.i_service_duration;
                                empModel.i_serve_state = 4;
                            }
                        }
                        prestoreItem.v_clock_type = "Call钟";
                        break;
                    }
                // Nothing is assigned, so the item is still saved and reported with only the
                // common fields.
                case TechnicianType.DISP_TYPE_CANCEL_ZHONG:
                    {
                        break;
                    }
                case TechnicianType.DISP_TYPE_JIA_ZHONG:
                    {
                        // With no employee, the item keeps the base price and duration from the
                        // fill, and no duration lines are added to message.
                        if (empModel != null)
                        {
                            prestoreItem.v_addbell_clock_pk = empModel.pk.ToString();
                            prestoreItem.v_addbell_clock_no = empModel.v_no;
                            prestoreItem.v_addbell_clock_name = empModel.v_name;
                            prestoreItem.v_clock_type = "加钟";

                            //添加加钟设置
                            prestoreItem.i_add_clock_flag = 1;

                            // 加钟 replaces the base price and duration with the add-bell values
                            // multiplied by the decimal amount. Example: an f_addbell_price of
                            // 100, an i_add_bell_duration of 30 and an amount of 2 give a total of
                            // 200 and a duration of 60, plus any minutes already served.
                            prestoreItem.f_price = serverModel.f_addbell_price;
                            prestoreItem.f_modify_price = serverModel.f_addbell_price;  //单项价格
                            prestoreItem.f_total_money = prestoreItem.f_modify_price * amount;  //总金额
                            prestoreItem.i_service_duration = Convert.ToInt32(serverModel.i_add_bell_duration * amount);  //总时长

                            message += string.Format("{0}:{1}分钟\r\n", prestoreItem.v_item_name, prestoreItem.i_service_duration);
                            if (serveDuration > 0)
                            {
                                message += string.Format("服务时长:{0}分钟\r\n", serveDuration);
                            }
                            prestoreItem.i_service_duration = prestoreItem.i_service_duration + serveDuration;
                            message += string.Format("总计服务:{0}分钟\r\n", prestoreItem.i_service_duration);

                            // Unlike the cases above, these employee fields are set regardless of
                            // i_item_emp_serve, and t_alone_time is set so that the alone type
                            // below becomes 3.
                            empModel.i_type = 1;
                            empModel.v_prestore_item_key = prestoreItem.v_dishes_key;
                            empModel.i_service_time = prestoreItem.i_service_duration;
                            empModel.i_serve_state = 6;
                            empModel.t_alone_time = DateTime.Now;
                        }
                        prestoreItem.v_clock_type = "加钟";
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Set after the switch, so every type, including cancel and default, is saved with
            // status 1, the current time, and the bill number as the order number.
            prestoreItem.i_op_status = 1;
            prestoreItem.t_place_order_time = DateTime.Now;
            prestoreItem.v_order_no = prestoreItem.v_bills_no;
            BillsManager.Instance.AddPrestoreItem(prestoreItem);

            //记点明细
            if (empModel != null)
            {
                // The record carries the employee's serve state as set above, or 1 when there is
                // no employee; for 排钟 without a given employee, it uses the state on the model
                // returned by ServeUpYuPaiJiShi.
                AddEmpBzRecord(BzEmpModel, roomModel, handModel, 1, prestoreItem, (int)empModel.i_serve_state);
            }
            else
            {
                AddEmpBzRecord(BzEmpModel, roomModel, handModel, 1, prestoreItem, 1);
            }

            //更新手牌或供座信息
            if (handModel != null)
            {
                // Only one of them is persisted: the hand when present, otherwise the room.
                HandManager.Instance.UpdateHand(handModel);
            }
            else if (roomModel != null)
            {
                RoomInfoManager.Instance.UpdateRoomInfo(roomModel);
            }

            //更新服务员上钟信息
            if (empModel != null && prestoreItem.i_item_emp_serve == 0)
            {
                // Reached only for items served directly, so not for 排钟 without a given employee.
                // aloneType is 3 when t_alone_time is set, as the 加钟 case does, and 0 otherwise.
                int aloneType = empModel.t_alone_time.HasValue ? 3 : 0;

                // Employee saving, the 上钟 log and the work info change only for items that count
                // in bells; AddEmpServeItem runs either way.
                if (serverModel.i_item_in_bells == 1)
                {
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
                    EmpMcbManager.EmpSystemLoggerMessage(empModel, prestoreItem, "上钟");

                    if (prestoreItem.i_op_status == 1)
                    {
                        // Work info is edited for every non-add-clock item, and for add-clock
                        // items only when the system parameter is 是.
                        if (WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate) == "是" || prestoreItem.i_add_clock_flag != 1)
                        {
                            SchedulingWorkManager.EditWorkInfo(empModel, StaffClockType.addStaffClockType, false, true, false);
                        }
                    }
                }

                EmpMcbManager.AddEmpServeItem(empModel, prestoreItem, aloneType);
            }

            listPitems = new List<bill_prestore_item>();
            listPitems.Add(prestoreItem);

            // A TeType of 6 sends mode 3 to the listener and every other value sends mode 0; the
            // call is skipped when no handler is set.
            if (TeType == 6)
            {
                if (ItemListDataDalegateMothod != null)
                {
                    ItemListDataDalegateMothod(3, roomModel, handModel, listPitems, null);
                }
            }
            else
            {
                if (ItemListDataDalegateMothod != null)
                {
                    ItemListDataDalegateMothod(0, roomModel, handModel, listPitems, null);
                }
            }
        }
        #endregion
    }
}
