/*
 * Reverses (returns) quantities of items on a bill and releases the employees and clock
 * assignments tied to them, and attaches third-party coupon verifications to bill items.
 * tuiPrestoreItem either splits a row into a reduced row plus a new negative row (partial return)
 * or turns the row itself negative (full return). It repeats this for the child rows of a package
 * item marked "P", logs the operation and sends the collected rows to tuiPrestoreItemPrint. On the
 * full-return path, tuiPrestoreEmployee first rebuilds the staff list from the row's
 * comma-separated employee-number fields, and updateNewStateEmployees then compares that old list
 * with a selected list to unbind, log and reschedule staff. middleAddDishesPackage tries to bind
 * one coupon record to a matching single-quantity unpaid row and otherwise falls back to
 * openAddDishesPackage, which adds a new row per usable coupon record, prints, and recalculates
 * the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeltaVia.Modules.EmpManage
{
    /// <summary>
    /// 功        能：账单商品管理类
    /// </summary>

    public class ItemsComNewManager
    {
        /// <summary>
        /// Created eagerly and reached through Instance, so every caller works on the same object
        /// and the same m_tuiItemList.
        /// </summary>
        private static ItemsComNewManager _Instance = new ItemsComNewManager();


        /// <summary>
        /// 保存退项的item
        /// </summary>
        List<GarviTro.bill_prestore_item> m_tuiItemList = null;
        /// <summary>
        /// 当前实例
        /// </summary>
        public static ItemsComNewManager Instance { get { return ItemsComNewManager._Instance; } }


        /// <summary>
        /// 退菜（包括员工）
        /// </summary>
        /// <param name="Amount">退菜数量</param>
        /// <param name="prestoreItem">退菜信息</param>
        /// <param name="m_CurrentMemberModel">会员信息</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<GarviTro.bill_prestore_item> tuiPrestoreItem(decimal Amount, GarviTro.bill_prestore_item prestoreItem, GarviTro.mem_data m_CurrentMemberModel)
        {
            // A null row yields null rather than an empty list, and nothing is logged or printed.
            if (prestoreItem == null)
                return null;
            m_tuiItemList = new List<GarviTro.bill_prestore_item>();
            // Only a strictly smaller return amount takes the split path; returning the whole
            // quantity or more goes to the else branch, as does a row whose f_amount is null,
            // because a lifted comparison with null is false. Example: f_amount 5 with Amount 2
            // splits; Amount 5 or 7 returns the whole row.
            if (prestoreItem.f_amount > Amount)
            {
                prestoreItem.f_amount = prestoreItem.f_amount - Amount;
                // Prices the remaining quantity at the modified price, rounded to two decimals.
                // Example: 5 at 30.00 returning 2 leaves 3 and 90.00. .Value throws if either
                // nullable is empty, so both must be set.
                prestoreItem.f_total_money = Math.Round(prestoreItem.f_amount.Value * prestoreItem.f_modify_price.Value, 2);
                // Rows with status 2 carry no charge even after the reduction.
                if (prestoreItem.i_status == 2)
                    prestoreItem.f_total_money = 0;
                if (GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(prestoreItem) == true)
                {

                }


                // The return is recorded as a separate row so the original keeps its remaining
                // quantity; descriptive and price fields are copied from the original.
                GarviTro.bill_prestore_item new_bill_prestore_item = new GarviTro.bill_prestore_item();
                new_bill_prestore_item.i_item_classify = prestoreItem.i_item_classify;
                new_bill_prestore_item.i_item_pk = prestoreItem.i_item_pk;
                new_bill_prestore_item.v_item_no = prestoreItem.v_item_no;
                new_bill_prestore_item.v_item_name = prestoreItem.v_item_name;
                new_bill_prestore_item.v_item_type_no = prestoreItem.v_item_type_no;
                new_bill_prestore_item.v_item_type_name = prestoreItem.v_item_type_name;
                new_bill_prestore_item.f_price = prestoreItem.f_price;
                new_bill_prestore_item.f_modify_price = prestoreItem.f_modify_price;
                new_bill_prestore_item.f_member_price = prestoreItem.f_member_price;
                // A negative quantity marks the row as a return; continuing the example, -2 at
                // 30.00 gives -60.00, matching the 60.00 no longer charged on the original.
                new_bill_prestore_item.f_amount = -Amount;
                new_bill_prestore_item.f_total_money = Math.Round(new_bill_prestore_item.f_amount.Value * new_bill_prestore_item.f_modify_price.Value, 2);
                // The returned quantity earns no points.
                new_bill_prestore_item.f_item_integral = 0;
                if (new_bill_prestore_item.i_status == 2)
                    new_bill_prestore_item.f_total_money = 0;

                //辅助退菜操作人
                new_bill_prestore_item.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                new_bill_prestore_item.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                // The return row is marked operated (1), unpaid (0) and status 1;
                // middleAddDishesPackage skips every row whose i_status is not 0, so a row built
                // here is never given a coupon there.
                new_bill_prestore_item.i_op_status = 1;
                new_bill_prestore_item.i_pay_status = 0;
                new_bill_prestore_item.i_status = 1;
                new_bill_prestore_item.v_sp_no = prestoreItem.v_sp_no;
                new_bill_prestore_item.v_sp_name = prestoreItem.v_sp_name;
                new_bill_prestore_item.v_room_no = prestoreItem.v_room_no;
                new_bill_prestore_item.v_room_name = prestoreItem.v_room_name;
                // Creation, return and order times are set to now; only t_dc_time is kept from the
                // original row.
                new_bill_prestore_item.t_create_time = DateTime.Now;
                new_bill_prestore_item.t_dc_time = prestoreItem.t_dc_time;
                new_bill_prestore_item.t_tc_time = DateTime.Now;
                new_bill_prestore_item.t_place_order_time = DateTime.Now;
                new_bill_prestore_item.v_assistant_code = prestoreItem.v_assistant_code;
                new_bill_prestore_item.v_pinyin_code = prestoreItem.v_pinyin_code;
                // A fresh GUID gives the return row its own key; package children below point at
                // it through v_relevance_key, and updateNewStateEmployees matches staff to rows by
                // keys of this kind.
                new_bill_prestore_item.v_dishes_key = System.Guid.NewGuid().ToString();
                new_bill_prestore_item.v_bills_no = prestoreItem.v_bills_no;
                new_bill_prestore_item.i_item_list_type = prestoreItem.i_item_list_type;

                // The row is handed to AddPrestoreItem before it is listed, logged and printed.
                GarviTro.BLL.BillsManagement.BillsManager.Instance.AddPrestoreItem(new_bill_prestore_item);
                m_tuiItemList.Add(new_bill_prestore_item);

                // The logged quantity is the returned amount, not the remaining one.
                var logdata = string.Format("操作员{0}[no:{1}]账单{2}:删除了【{3}】数量{4}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, new_bill_prestore_item.v_bills_no, new_bill_prestore_item.v_item_name, Amount);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("DeleteItems", logdata, 0);


                // Package rows ("P") have children found by the parent's own v_dishes_key; each
                // child is returned by the same Amount as the parent.
                if (prestoreItem.i_item_list_type == "P")
                {
                    //根据关联批次号查询套餐中的营业品项目，并进行退菜操作
                    List<GarviTro.bill_prestore_item> itemstaocanlist = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsTaoCanModel(prestoreItem.v_dishes_key);
                    // A null or empty child list leaves only the parent return row in the result.
                    if (itemstaocanlist != null && itemstaocanlist.Count > 0)
                        foreach (GarviTro.bill_prestore_item item in itemstaocanlist)
                        {
                            // The child is first passed to UpdatePrestoreItem with its reduced
                            // quantity; the same object is then rewritten below as a return row
                            // (quantity -Amount, status 1, staff fields nulled) and passed to
                            // AddPrestoreItem, and that rewritten object is what goes into the
                            // returned list.
                            item.f_amount = item.f_amount - Amount;
                            if (GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(item) == true)
                            {

                            }


                            // Salesman, staff and clock fields are cleared so the return row names
                            // nobody; this partial path never calls updateNewStateEmployees, so no
                            // employee is released here.
                            item.t_tc_time = DateTime.Now;
                            item.v_salesman_name = null;
                            item.v_salesman_no = null;
                            item.v_no_specify_guest_name = null;
                            item.v_no_specify_guest_no = null;
                            item.v_no_specify_guest_pk = null;
                            item.v_specify_guest_name = null;
                            item.v_specify_guest_no = null;
                            item.v_specify_guest_pk = null;
                            item.v_overtime_name = null;
                            item.v_overtime_no = null;
                            item.v_overtime_pk = null;
                            item.v_call_clock_name = null;
                            item.v_call_clock_no = null;
                            item.v_call_clock_pk = null;
                            item.v_select_clock_name = null;
                            item.v_select_clock_no = null;
                            item.v_select_clock_pk = null;
                            item.v_addbell_clock_name = null;
                            item.v_addbell_clock_no = null;
                            item.v_addbell_clock_pk = null;
                            item.v_waiter_status = null;
                            item.i_salesman_pk = 0;
                            item.f_salesman_money = 0;
                            item.f_amount = -Amount;
                            item.i_status = 1;
                            item.v_item_name = item.v_item_name;
                            // Links the child return row to the parent's new return row, not to
                            // the original package row.
                            item.v_relevance_key = new_bill_prestore_item.v_dishes_key; //营业品关联套餐主体的关联字段
                            item.i_tcry_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                            item.v_tcry_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;


                            GarviTro.BLL.BillsManagement.BillsManager.Instance.AddPrestoreItem(item);
                            m_tuiItemList.Add(item);
                        }
                }
                //item退菜打印
                ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.tuiPrestoreItemPrint(m_tuiItemList);
                // The list holds the new parent return row followed by each child return row.
                return m_tuiItemList;
            }
            else
            {

                // Must run before the employee fields are blanked below, because
                // tuiPrestoreEmployee builds the staff list from those same comma-separated
                // fields.
                List<GarviTro.emp_staff_info> listStaffInfo = tuiPrestoreEmployee(prestoreItem);


                // A full return rewrites the original row in place: status 1 and the whole Amount
                // negated. Example: 5 at 30.00 returning 5 gives -5 and -150.00; if Amount exceeds
                // the stored quantity, the larger Amount is what becomes negative.
                prestoreItem.i_status = 1;
                prestoreItem.f_amount = -Amount;
                prestoreItem.f_total_money = Math.Round(prestoreItem.f_amount.Value * prestoreItem.f_modify_price.Value, 2);
                // All assignment fields are cleared so the returned row no longer names any
                // employee or clock.
                prestoreItem.v_no_specify_guest_name = "";
                prestoreItem.v_no_specify_guest_no = "";
                prestoreItem.v_no_specify_guest_pk = "";
                prestoreItem.v_overtime_name = "";
                prestoreItem.v_overtime_no = "";
                prestoreItem.v_overtime_pk = "";
                prestoreItem.v_specify_guest_name = "";
                prestoreItem.v_specify_guest_no = "";
                prestoreItem.v_specify_guest_pk = "";
                prestoreItem.v_call_clock_name = "";
                prestoreItem.v_call_clock_no = "";
                prestoreItem.v_call_clock_pk = "";
                prestoreItem.v_select_clock_name = "";
                prestoreItem.v_select_clock_no = "";
                prestoreItem.v_select_clock_pk = "";
                prestoreItem.v_addbell_clock_name = "";
                prestoreItem.v_addbell_clock_no = "";
                prestoreItem.v_addbell_clock_pk = "";
                prestoreItem.v_waiter_status = "";

                // The result gates the release at the end: the parent row's staff are released
                // only if this update reports success.
                bool result = GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(prestoreItem);
                // No new row is created on this path; the original object itself becomes the
                // returned row.
                m_tuiItemList.Add(prestoreItem);

                string msg = string.Format("操作员{0}[no:{1}]账单{2}:删除了【{3}】数量{4}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, prestoreItem.v_bills_no, prestoreItem.v_item_name, Amount);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("DeleteItems", msg, 0);

                if (prestoreItem.i_item_list_type == "P")
                {
                    //根据关联批次号查询套餐中的营业品项目，并进行退菜操作
                    List<GarviTro.bill_prestore_item> itemstaocanlist = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsTaoCanModel(prestoreItem.v_dishes_key);
                    // A null or empty child list leaves only the parent row in the result.
                    if (itemstaocanlist != null && itemstaocanlist.Count > 0)
                        foreach (GarviTro.bill_prestore_item item in itemstaocanlist)
                        {
                            // Each child's staff list is captured before its assignment fields are
                            // nulled below, for the same reason as the parent.
                            List<GarviTro.emp_staff_info> item_listStaffInfo = tuiPrestoreEmployee(item);

                            item.t_tc_time = DateTime.Now;
                            item.v_salesman_name = null;
                            item.v_salesman_no = null;
                            item.v_no_specify_guest_name = null;
                            item.v_no_specify_guest_no = null;
                            item.v_no_specify_guest_pk = null;
                            item.v_specify_guest_name = null;
                            item.v_specify_guest_no = null;
                            item.v_specify_guest_pk = null;
                            item.v_overtime_name = null;
                            item.v_overtime_no = null;
                            item.v_overtime_pk = null;
                            item.v_call_clock_name = null;
                            item.v_call_clock_no = null;
                            item.v_call_clock_pk = null;
                            item.v_select_clock_name = null;
                            item.v_select_clock_no = null;
                            item.v_select_clock_pk = null;
                            item.v_addbell_clock_name = null;
                            item.v_addbell_clock_no = null;
                            item.v_addbell_clock_pk = null;
                            item.v_waiter_status = null;
                            item.i_salesman_pk = 0;
                            item.f_salesman_money = 0;
                            // Children are rewritten in place and passed to UpdatePrestoreItem;
                            // unlike the partial path they keep their own keys and get no
                            // v_relevance_key.
                            item.f_amount = -Amount;
                            item.i_status = 1;
                            item.v_item_name = item.v_item_name;
                            item.i_tcry_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                            item.v_tcry_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;


                            GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(item);
                            // Each child's staff are released right after it is listed, whether or
                            // not its update succeeded and before the parent's staff;
                            // i_item_emp_serve.Value throws if the child has no value.
                            m_tuiItemList.Add(item);

                            //prestoreItem表示"主项目"
                            //item表示"套餐"中对应的子项目
                            updateNewStateEmployees(item_listStaffInfo, item, null, item.i_item_emp_serve.Value);
                        }
                }

                // With null as the selected list, updateNewStateEmployees only runs its withdrawal
                // pass and then deleteEmpStatusGuid for this row's key.
                if (result == true)
                {
                    //判断是更新员工服务信息, 退项取消员工服务
                    updateNewStateEmployees(listStaffInfo, prestoreItem, null, prestoreItem.i_item_emp_serve.Value);
                }

                //item退菜打印
                ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.tuiPrestoreItemPrint(m_tuiItemList);

                // The list holds the original row, now negative, followed by the rewritten
                // children.
                return m_tuiItemList;
            }

        }




        #region 退项和退总账单员工处理



        #region 退项员工处理


        /// <summary>
        /// 获取退菜员工信息
        /// </summary>
        /// <param name="SelectedItemsData"></param>
        /// <returns></returns>
        public static List<GarviTro.emp_staff_info> tuiPrestoreEmployee(GarviTro.bill_prestore_item SelectedItemsData)
        {
            // Each non-null number field is split on commas and each number is looked up; numbers
            // with no employee are dropped. Results are tagged with i_serve_state by source field:
            // 1 no-specify, 2 specify, 3 overtime, 4 call clock, 5 select clock, 6 add-bell clock.
            // A null row returns an empty list, not null.
            List<GarviTro.emp_staff_info> l = new List<GarviTro.emp_staff_info>();
            if (SelectedItemsData == null)
                return l;
            GarviTro.emp_staff_info staffInfoModel = null;

            //设置不指定员工
            if (SelectedItemsData.v_no_specify_guest_no != null)
            {
                // Example: "12,15" yields two lookups and, if both exist, two entries with state
                // 1. An employee listed in two fields appears twice with different states, and
                // updateNewStateEmployees handles each as a separate assignment because it matches
                // on pk and state together.
                string[] temp = SelectedItemsData.v_no_specify_guest_no.Split(',');
                foreach (var arr in temp)
                {
                    staffInfoModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(arr);
                    if (staffInfoModel != null)
                    {
                        staffInfoModel.i_serve_state = 1;
                        l.Add(staffInfoModel);
                    }
                }
            }
            //设置指定员工
            if (SelectedItemsData.v_specify_guest_no != null)
            {
                string[] temp = SelectedItemsData.v_specify_guest_no.Split(',');
                foreach (var arr in temp)
                {
                    staffInfoModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(arr);
                    if (staffInfoModel != null)
                    {
                        staffInfoModel.i_serve_state = 2;
                        l.Add(staffInfoModel);
                    }
                }
            }
            //设置超时
            if (SelectedItemsData.v_overtime_no != null)
            {
                string[] temp = SelectedItemsData.v_overtime_no.Split(',');
                foreach (var arr in temp)
                {
                    staffInfoModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(arr);
                    if (staffInfoModel != null)
                    {
                        staffInfoModel.i_serve_state = 3;
                        l.Add(staffInfoModel);
                    }
                }
            }
            //设置呼叫钟
            if (SelectedItemsData.v_call_clock_no != null)
            {
                string[] temp = SelectedItemsData.v_call_clock_no.Split(',');
                foreach (var arr in temp)
                {
                    staffInfoModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(arr);
                    if (staffInfoModel != null)
                    {
                        staffInfoModel.i_serve_state = 4;
                        l.Add(staffInfoModel);
                    }
                }
            }
            //设置迎宾钟
            if (SelectedItemsData.v_select_clock_no != null)
            {
                string[] temp = SelectedItemsData.v_select_clock_no.Split(',');
                foreach (var arr in temp)
                {
                    staffInfoModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(arr);
                    if (staffInfoModel != null)
                    {
                        staffInfoModel.i_serve_state = 5;
                        l.Add(staffInfoModel);
                    }
                }
            }
            //设置加班钟
            if (SelectedItemsData.v_addbell_clock_no != null)
            {
                string[] temp = SelectedItemsData.v_addbell_clock_no.Split(',');
                foreach (var arr in temp)
                {
                    staffInfoModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(arr);
                    if (staffInfoModel != null)
                    {
                        staffInfoModel.i_serve_state = 6;
                        l.Add(staffInfoModel);
                    }
                }
            }

            return l;
        }





        /// <summary>
        /// 更新不同员工的状态
        /// </summary>
        /// <param name="m_oldStaffList">保存原始员工</param>
        /// <param name="m_selectStaffList">选中的员工</param>
        /// <param name="isEmpServe">是否为单项目寻钟</param>
        public static void updateNewStateEmployees(List<GarviTro.emp_staff_info> m_oldStaffList, GarviTro.bill_prestore_item SelectedItemsData, List<GarviTro.emp_staff_info> m_selectStaffList, int isEmpServe = 0)
        {
            // Loaded once and used by both passes; its i_item_in_bells flag decides whether
            // scheduling and item binding happen. i_item_pk.Value throws if the row has no item
            // key.
            GarviTro.base_server_item_info serverItemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(SelectedItemsData.i_item_pk.Value);//根据Item的pk查询获取serverItem
            GarviTro.emp_staff_info temp_staffInfoModel = null;
            #region 计算不选择员工的项目员工状态
            // First pass: each old staff entry that does not also appear in the selected list with
            // the same pk and serve state is withdrawn from this row.
            if (m_oldStaffList != null && m_oldStaffList.Count > 0)
            {
                List<GarviTro.emp_staff_info> l = m_oldStaffList.Where(e => e.v_prestore_item_key == SelectedItemsData.v_dishes_key).ToList();
                // Stays true unless some old entry is bound to this row's key and the row is
                // already flagged i_item_emp_serve 1; when false, the employees unbound below get
                // i_error_state 1.
                bool isUpdateLeaderDiaoPaiTime = true;
                if (l != null && l.Count > 0)
                {
                    if (SelectedItemsData.i_item_emp_serve == 1)
                        isUpdateLeaderDiaoPaiTime = false;
                }
                foreach (var item in m_oldStaffList)
                {
                    if (item == null)
                        continue;
                    //因为不管是否为单项服务寻钟，原本则为上一个项目服务的员工要进行撤回，所以属于一致的处理
                    if (m_selectStaffList != null && m_selectStaffList.Count > 0)
                    {
                        // Unchanged assignments (same employee, same serve state) are left alone;
                        // the second pass applies the same test the other way round.
                        temp_staffInfoModel = m_selectStaffList.FirstOrDefault(e => e.pk == item.pk && e.i_serve_state == item.i_serve_state);
                        if (temp_staffInfoModel != null)
                            continue;

                    }

                    // Work info is edited only for an operated row (i_op_status 1) of an in-bells
                    // service item, and only when isEmpServe is 0.
                    if (SelectedItemsData.i_op_status == 1 && isEmpServe == 0 && serverItemModel != null && serverItemModel.i_item_in_bells == 1)
                    {
                        //判断是否需要清除加钟累积（如果需要则累积减去相应的加钟时间），0表示不需要，1表示需要
                        string isAddClockAmountNoAccumulate = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                        // Skipped only when the parameter is "1" and the row is flagged as an
                        // added clock; any other combination edits the work info.
                        if (isAddClockAmountNoAccumulate != "1" || SelectedItemsData.i_add_clock_flag != 1)
                        {
                            // Restricts the edit to the saved detail when the employee is bound to
                            // this very row.
                            bool isEditOnlySavedDetailPK = item.v_prestore_item_key == SelectedItemsData.v_dishes_key ? true : false;
                            // The return paths set i_status to 1 before calling, so they always
                            // reach waterScheduling here; any other status uses
                            // drawBackScheduling.
                            ElmeVia.Modules.SchedulingManager.StaffClockType clockType = SelectedItemsData.i_status == 1 ? ElmeVia.Modules.SchedulingManager.StaffClockType.waterScheduling : ElmeVia.Modules.SchedulingManager.StaffClockType.drawBackScheduling;
                            ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(item, clockType, false, isEditOnlySavedDetailPK); //员工班次清除加钟时间
                        }
                    }
                    // Serve states 1 to 6 map to indexes 0 to 5; the name is read before the state
                    // is reset to 0 below, so the log shows the state being withdrawn. .Value
                    // throws on a null state.
                    string clockStateName = ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.getClockWayName(item.i_serve_state.Value - 1);   //获取钟种类
                    string msg = string.Format(@"修改员工服务状态：   
操作员:{0}号  {1}
账单号:{2}
Item名称:{3}
员工:{4}号 {5} 服务情况变为{6}
台位:{7} 区域:{8}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, SelectedItemsData.v_bills_no, SelectedItemsData.v_item_name, item.v_name, item.v_no, clockStateName, SelectedItemsData.v_room_no, SelectedItemsData.v_sp_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("ModifyStaffServiceInformation", msg, 0);

                    // Saved because the key is cleared just below, while
                    // eliminateTuiXiangEmployeeTime still needs the row the employee was bound to.
                    string old_dishes_key = item.v_prestore_item_key;
                    // Only employees still bound to this row are unbound and reset; an employee
                    // bound to another row keeps that binding but still goes through the time
                    // elimination and serve-record deletion below.
                    if (item.v_prestore_item_key == SelectedItemsData.v_dishes_key)
                    {
                        if (isUpdateLeaderDiaoPaiTime == false)
                            item.i_error_state = 1;
                        item.i_type = 0;
                        item.v_prestore_item_key = null;
                        item.i_service_time = 0;
                        item.t_alone_time = null;
                        item.i_serve_state = 0;
                        // The reset employee is saved before the log and time elimination, which
                        // then receive the already-reset object.
                        GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(item);
                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(item, null, "取消员工指钟");
                    }
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.eliminateTuiXiangEmployeeTime(SelectedItemsData, item, old_dishes_key);
                    // Removes the serve record pairing this row's key with the employee.
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.deleteEmpServeItem(SelectedItemsData.v_dishes_key, item.pk);

                    // For in-bells items with status 1 the employee's serving bill number is
                    // updated, regardless of i_op_status or isEmpServe.
                    if (SelectedItemsData.i_status == 1 && serverItemModel != null && serverItemModel.i_item_in_bells == 1)
                    {
                        ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.AddEmpNoBillNo(item, SelectedItemsData.v_bills_no); //更改员工服务中账单号
                    }
                }
            }
            #endregion

            // Read once before the second pass; only the value 1 turns on the waiting rule below.
            var i_waitfor_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_waitfor_clock));

            #region 计算新选择的员工状态
            // Second pass: applies selected staff that were not already in the old list with the
            // same state.
            if (m_selectStaffList != null && m_selectStaffList.Count > 0)
            {
                // A row already flagged as served returns here, so neither the new-staff pass nor
                // the cleanup at the end runs.
                if (SelectedItemsData.i_item_emp_serve == 1)
                    return;
                foreach (var item in m_selectStaffList)
                {    //如果id为空则不进行更改
                    if (item == null)
                        continue;
                    if (m_oldStaffList != null && m_oldStaffList.Count > 0)
                    {
                        temp_staffInfoModel = m_oldStaffList.FirstOrDefault(e => e.pk == item.pk && e.i_serve_state == item.i_serve_state);
                        if (temp_staffInfoModel != null)
                            continue;
                    }
                    string clockStateName = ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.getClockWayName(item.i_serve_state.Value - 1);   //获取钟种类
                    string msg = string.Format(@"修改员工服务状态：   
操作员:{0}号  {1}
账单号:{2}
Item名称:{3}
员工:{4}号 {5} 服务情况变为{6}
台位:{7} 区域:{8}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, SelectedItemsData.v_bills_no, SelectedItemsData.v_item_name, item.v_name, item.v_no, clockStateName, SelectedItemsData.v_room_no, SelectedItemsData.v_sp_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("ModifyStaffServiceInformation", msg, 0);
                    // With the waiting rule on, an employee already bound to some row is left
                    // untouched and the row is only flagged; a later employee in the loop that
                    // takes the else branch sets the flag back to 0.
                    if (i_waitfor_clock == 1 && !string.IsNullOrEmpty(item.v_prestore_item_key))
                    {
                        //更新账单为没员工正在服务
                        SelectedItemsData.i_item_emp_serve = 1;
                    }
                    else
                    {
                        SelectedItemsData.i_item_emp_serve = 0;
                        // Type 1 marks a direct assignment to this employee.
                        item.i_type = 1;//1是指定服务给个个性化员工（当前员工）

                        //退菜因为可能存在只退当前一个项目，所以必须根据项目肯定是被某个“员工”或者“钟”指定服务了，才进行添加
                        if (serverItemModel != null && serverItemModel.i_item_in_bells == 1)
                        {
                            // The binding is set before AddEmpServeItem so the serve record sees
                            // the row key and duration.
                            item.v_prestore_item_key = SelectedItemsData.v_dishes_key;
                            item.i_service_time = SelectedItemsData.i_service_duration; //需要服务项目的时长
                        }
                        string placeOrderClockType = GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance.GetParameterValueByKey("PlaceOrderClockType", "");   //服务计算时间方式
                        // A setting of "0", an empty setting, or a row without order time leaves
                        // t_alone_time null; any other value starts the timing now.
                        if (placeOrderClockType == "0" || placeOrderClockType == "" || SelectedItemsData.t_place_order_time == null)                                                                      //获取是否以点钟时间为基准
                        {
                            item.t_alone_time = null;
                        }
                        else
                        {
                            item.t_alone_time = DateTime.Now;                                  //以点钟时间开始计算      
                        }
                        // Passes 1 when timing started now, else 0.
                        int i = item.t_alone_time == null ? 0 : 1;



                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddEmpServeItem(item, SelectedItemsData, i);


                        if (serverItemModel != null && serverItemModel.i_item_in_bells == 1)
                        {
                            // Set again and saved through UpdateEmployeeInfoNoStatus; only
                            // in-bells items save the employee here.
                            item.v_prestore_item_key = SelectedItemsData.v_dishes_key;
                            item.i_service_time = SelectedItemsData.i_service_duration;
                            GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(item);
                            // Employees in serve state 1 additionally get a log entry and their
                            // work record's t_pz_clock_time stamped with now.
                            if (item.i_serve_state == 1)                                                     //个性化服务更改状态为指定服务
                            {
                                //为指定服务的员工，添加记录
                                ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(item, SelectedItemsData, "改变员工排钟数据");
                                //刷新服务记数
                                GarviTro.base_new_server_work serverWorkModel = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(item.pk);
                                //点钟时间
                                if (serverWorkModel != null)
                                {
                                    serverWorkModel.t_pz_clock_time = DateTime.Now;   //指定服务时间
                                    GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.UpdateSendColckNumber(serverWorkModel);
                                }
                            }

                            // Mirrors the first pass but uses StaffClockType.None, always
                            // restricts to the saved detail, and does not look at isEmpServe.
                            if (SelectedItemsData.i_op_status == 1 && serverItemModel != null && serverItemModel.i_item_in_bells == 1)
                            {
                                //判断是否需要清除加钟累积（如果需要则累积减去相应的加钟时间），0表示不需要，1表示需要
                                string isAddClockAmountNoAccumulate = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                                if (isAddClockAmountNoAccumulate != "1" || SelectedItemsData.i_add_clock_flag != 1)
                                {
                                    ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(item, ElmeVia.Modules.SchedulingManager.StaffClockType.None, false, true); //员工班次清除加钟时间
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            //没有选择员工时，清除该项目之前的员工服务状态
            if (m_selectStaffList == null || m_selectStaffList.Count == 0)
            {
                // Runs whenever no staff is selected, which includes every call made from
                // tuiPrestoreItem.
                ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.deleteEmpStatusGuid(SelectedItemsData.v_dishes_key);
            }
        }

        #endregion

        /// <summary>
        /// 结账自动添加套餐规则
        /// </summary>
        /// <param name="ddno">账单主键</param>
        /// <returns></returns>
        public static bool openAddDishesPackage(string ddno)
        {
            // An unknown bill number returns false without recalculating anything.
            GarviTro.bill_order_data Model = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (Model == null)
                return false;
            bool r = false;
            // Coupon verification records for the bill; only those with i_coupon_type 1 are turned
            // into items.
            List<GarviTro.bill_coupon_verification_record> m_list = ElmeVia.Modules.ThirdParty.ThirdPartyCouponVerification.getDishesYqjlList(ddno);
            if (m_list != null && m_list.Count > 0)
            {
                GarviTro.base_goods_info goodsInfo = null;
                GarviTro.base_server_item_info serviceitemInfo = null;
                List<GarviTro.bill_prestore_item> prestoreItemList = new List<GarviTro.bill_prestore_item>();
                foreach (GarviTro.bill_coupon_verification_record Tgd_Yqjl_Model in m_list)
                {
                    if (Tgd_Yqjl_Model.i_coupon_type != 1)
                        continue;
                    goodsInfo = null;
                    serviceitemInfo = null;
                    // i_tg_type 1 looks up a goods item and 2 a service item, both by v_gl_no; a
                    // failed lookup skips the record, and type 3 is skipped outright.
                    if (Tgd_Yqjl_Model.i_tg_type == 1)
                    {
                        goodsInfo = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsNoModel(Tgd_Yqjl_Model.v_gl_no);
                        if (goodsInfo == null)
                            continue;
                    }
                    else if (Tgd_Yqjl_Model.i_tg_type == 2)
                    {
                        serviceitemInfo = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(Tgd_Yqjl_Model.v_gl_no);
                        if (serviceitemInfo == null)
                            continue;
                    }
                    else if (Tgd_Yqjl_Model.i_tg_type == 3)   //第三方暂不支持时间菜
                        continue;
                    GarviTro.bill_prestore_item prestoreItem = new GarviTro.bill_prestore_item();
                    // Fills the new row from the looked-up item; the bill fields below are
                    // assigned afterwards, so they override whatever that call set for the same
                    // fields.
                    ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.AddPrestoreItem(prestoreItem, serviceitemInfo, goodsInfo, null, 1);
                    // 0 marks the row as not yet operated; this selects it for printing below, and
                    // it becomes 1 only after printing.
                    prestoreItem.i_op_status = 0;
                    prestoreItem.v_bills_no = Model.v_no;
                    prestoreItem.v_sp_no = Model.v_hand_no;
                    prestoreItem.v_sp_name = "";
                    prestoreItem.v_room_no = Model.v_room_no;
                    prestoreItem.v_room_name = Model.v_room_name;
                    prestoreItem.v_trade_no = Tgd_Yqjl_Model.v_trade_no;
                    // The coupon's f_sjdk_money becomes both price and total, so the total equals
                    // the price whatever f_amount the row was given.
                    prestoreItem.f_modify_price = Tgd_Yqjl_Model.f_sjdk_money;
                    prestoreItem.f_total_money = Tgd_Yqjl_Model.f_sjdk_money;
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.AddPrestoreItem(prestoreItem);
                    // Becomes true once any row is added and is the method's result.
                    r = true;
                    prestoreItemList.Add(prestoreItem);

                    string msg = string.Format("操作员{0}[no:{1}]账单{2}:使用第三方方式购买【{3}】数量{4}，插入员工{5},消费平台{6},销售金额：{7}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, prestoreItem.v_bills_no, prestoreItem.v_item_name, prestoreItem.f_amount, prestoreItem.v_salesman_name, "", prestoreItem.f_total_money);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("Tgd_Item_Change", msg, 0);
                }

                // Every row added in this call was given i_op_status 0, so this selects all of
                // them.
                var printData = prestoreItemList.Where(p => p.i_op_status == 0).ToList();
                if (printData != null && printData.Count > 0)
                {
                    string billno = ddno;
                    // The first request, with the full list, goes to the standalone and goods-type
                    // prints; the second, with the filtered list and the charge flag set, goes to
                    // the front clock print.
                    Dictionary<string, object> Req = new Dictionary<string, object>();
                    Req.Add("billno", billno);
                    Req.Add("m_list", prestoreItemList);
                    ElmeVia.Modules.PrintManagerHelper.PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(Req));
                    ElmeVia.Modules.PrintManagerHelper.PrintManager.GoodTypePrint(QuaviNex.Common.JsonHelper.ToJson(Req));
                    Dictionary<string, object> Request = new Dictionary<string, object>();
                    Request.Add("billno", billno);
                    Request.Add("m_list", printData);
                    Request.Add("isprintCommon", false);
                    Request.Add("isprintCharge", true);
                    ElmeVia.Modules.PrintManagerHelper.PrintManager.FrontUpClockPrint(QuaviNex.Common.JsonHelper.ToJson(Request));
                }

                // Only after printing are the rows marked operated and passed to
                // UpdatePrestoreItem again.
                foreach (GarviTro.bill_prestore_item item in prestoreItemList)
                {
                    item.i_op_status = 1;
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(item);
                }
            }
            // Bill totals are recalculated whenever the bill exists, even when no record produced
            // a row.
            ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.calculateBillMoeny(ddno);
            return r;
        }



        #endregion

        /// <summary>
        /// 结账后自动添加套餐规则
        /// </summary>
        /// <param name="v_dd_no"></param>
        /// <param name="yqjlModel"></param>
        public void middleAddDishesPackage(string v_dd_no, GarviTro.bill_coupon_verification_record yqjlModel)
        {
            // i is the required quantity; together with the filter below, only rows with quantity
            // exactly 1 can take a coupon.
            int i = 1;
            bool result = false;
            List<GarviTro.bill_prestore_item> list = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsPayDDModel(v_dd_no, 0);
            if (list!=null)
            {
                // Package parents ("P") and rows whose i_ydc is 3 are excluded before matching.
                list = list.Where(e => e.i_item_list_type != "P" && e.i_ydc != 3 && e.f_amount == 1).ToList();
            }
            if (list != null && list.Count > 0)
            {
                foreach (var p in list)
                {
                    // A row qualifies when its status is 0, its item number equals the coupon's
                    // v_gl_no and it has no trade number yet; i_item_classify must then pair with
                    // i_tg_type as 0 with 2, 1 with 1, 2 with 3. Example: a row with classify 0
                    // and a coupon of type 1 is skipped.
                    if (p == null || p.i_status != 0 || p.v_item_no != yqjlModel.v_gl_no || !string.IsNullOrEmpty(p.v_trade_no) || p.f_amount != i)
                        continue;
                    else if (p.i_item_classify == 0 && yqjlModel.i_tg_type != 2)
                        continue;
                    else if (p.i_item_classify == 1 && yqjlModel.i_tg_type != 1)
                        continue;
                    else if (p.i_item_classify == 2 && yqjlModel.i_tg_type != 3)
                        continue;
                    else
                    {
                        //赋值套餐值
                        result = true;
                        // Example: a coupon with f_sjdk_money 68 gives the row price 68, total 68,
                        // member price 0 and discount 100, and the bill is recalculated at once.
                        p.v_trade_no = yqjlModel.v_trade_no; //第三方核销流水号
                        p.f_modify_price = yqjlModel.f_sjdk_money;
                        p.f_member_price = 0;//第三方时，作为会员价处理
                        p.i_discount = 100;
                        p.f_total_money = p.f_modify_price;
                        GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(p);
                        //重新计算账单
                        ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.calculateBillMoeny(v_dd_no);
                        // Only the first matching row takes the coupon.
                        break;
                    }
                }
            }
            if (!result)
            {
                // Without a match, openAddDishesPackage runs for the whole bill; it works from the
                // bill's coupon record list rather than from yqjlModel, and recalculates the bill
                // itself.
                openAddDishesPackage(v_dd_no);
            }
        }
    }
}
