/*
 * Tracks employees' service clocks against pre-settled bill items. It works out how many serve
 * minutes an employee has left, and it creates and updates clock records (emp_serve_item) keyed by
 * employee and item guid. It rolls those records back, resets employees or deletes the records
 * when items are returned or voided. Most write paths run in the same order: change the employee
 * or clock entity in memory, store it through EmployeeManager or BillsManager, mirror it through
 * WebServiceManager, log it through EmpSystemLoggerMessage, then push a staff-app task through
 * AddEmpTask. The operator comes from the shared PublicVariables.CurrentUser, which only the
 * second AddEmpTask overload checks for null.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Log;
using ElmeVia.Modules.StaticVariables;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro;
using ObleTra.EvsaNo;
using GarviTro.Common;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 员工管理表相关业务逻辑
    /// </summary>
    public class EmpMcbManager
    {
        /// <summary>
        /// 获取员工可服务的时间
        /// </summary>
        /// <param name="empModel"></param>
        /// <returns></returns>
        public static int getEmployeeServeMinuteTime(emp_staff_info empModel)
        {
            //计算服务时间
            int serveMinute = 0;
            // Each guard returns 0: no employee, zero stored service time, an i_type other than 1,
            // or no current pre-settled item key.
            if (empModel == null)
            {
                return serveMinute;
            }
            if (empModel.i_service_time == 0)
            {
                return serveMinute;
            }
            if (empModel.i_type != 1)
            {
                return serveMinute;
            }
            if (string.IsNullOrEmpty(empModel.v_prestore_item_key))
            {
                return serveMinute;
            }

            // The remaining time starts from the full stored total and is reduced by the whole
            // minutes elapsed since the clock started. For example, 60 stored minutes with a start
            // 25.6 minutes ago truncates to 25 and gives 35; a start 70 minutes ago gives -10,
            // which is clamped to 0 below.
            serveMinute = (int)empModel.i_service_time;

            //计算单独钟剩余时间
            if (!string.IsNullOrEmpty(empModel.t_alone_time.ToString()))
            {
                // This block runs only once t_alone_time has a value, because a null nullable
                // DateTime formats as an empty string.
                DateTime nowTime = DateTime.Now;
                DateTime lastTime = Convert.ToDateTime(empModel.t_alone_time);
                TimeSpan runTime1 = nowTime - lastTime;
                // A start time in the future gives a negative span, which is ignored, so the
                // result never exceeds the stored total.
                if (runTime1.TotalMinutes > 0)
                {
                    serveMinute -= (int)runTime1.TotalMinutes;
                }
            }

            //记录员工服务时间详情
            string strLoggerMsg = string.Format("员工计算可服务时间时:操作员：{0} 明细：{1} 员工:{2} 工号:{3},单独时钟时间{4},当前时间{5},行动中时间{6},员工状态{7}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empModel.v_name, empModel.v_no, empModel.t_alone_time, DateTime.Now, serveMinute, empModel.v_prestore_item_key);
            // The log is written before the clamp, so it can show negative remaining minutes.
            SystemLogger.InsertLoggerToSystem("员工钟单时间修改报告", strLoggerMsg, 0);

            if (serveMinute < 0)
            {
                serveMinute = 0;
            }
            return serveMinute;
        }

        /// <summary>
        /// 增加员工服务项目
        /// </summary>
        /// <param name="empModel">员工model</param>
        /// <param name="itemModel">预结单项目model</param>
        /// <param name="status">钟单类型：0派工，1上钟，2下钟，3换钟</param>
        public static void AddEmpServeItem(emp_staff_info empModel, bill_prestore_item itemModel, int status)
        {
            // 钟单任务推送参数
            RCSynEmpTask closeType = RCSynEmpTask.UpClock;

            // 数据库实体
            emp_serve_item serveItem;

            // With a null employee or item, nothing is stored, synced or pushed.
            if (empModel == null || itemModel == null)
            {
                return;
            }

            //查找原来的钟单
            serveItem = (emp_serve_item)EmployeeManager.Instance.getEmpServeItemModel(empModel.pk,
                itemModel.v_dishes_key);
            // The lookup by employee pk and item guid lets repeated calls for the same pair update
            // the found record instead of adding a new one.
            if (serveItem == null)
            {
                //新增钟单
                serveItem = new emp_serve_item();
                // A new record gets every timestamp set to now, so fields the status switch does
                // not touch are still filled. A record first created with status 2 therefore has
                // dispatch and up-clock times equal to its down-clock time.
                serveItem.t_pg_time = DateTime.Now;
                serveItem.t_sz_time = DateTime.Now;
                serveItem.t_xz_time = DateTime.Now;
                serveItem.t_create_time = DateTime.Now;
            }

            //修改钟单状态
            serveItem.i_status = status;
            // The status picks which timestamp is refreshed and which task is pushed. A status
            // outside 0–3 changes no timestamp and keeps the default UpClock task.
            switch (status)
            {
                case 0:
                    closeType = RCSynEmpTask.DispatchClock;
                    serveItem.t_pg_time = DateTime.Now;
                    // i_clock_way is stored as serve state minus one. RestorePreviousServeItem
                    // adds the one back when it restores the employee.
                    serveItem.i_clock_way = empModel.i_serve_state - 1;
                    break;
                case 1:
                case 3:
                    // The up-clock time comes from the employee's running clock start when there
                    // is one, so a record written after the clock started keeps the real start
                    // rather than the write time.
                    if (empModel.t_alone_time != null)
                    {
                        serveItem.t_sz_time = empModel.t_alone_time;
                    }
                    else
                    {
                        serveItem.t_sz_time = DateTime.Now;
                    }
                    serveItem.i_clock_way = empModel.i_serve_state - 1;
                    closeType = RCSynEmpTask.UpClock;
                    //如果是3换钟
                    if (status == 3)
                    {
                        // Change-clock shares the up-clock timing and clock way but pushes its own
                        // task type.
                        closeType = RCSynEmpTask.ChangeClock;
                    }
                    break;
                case 2:
                    // Only the down time is stamped here. t_sz_time keeps its earlier value, so
                    // the two times bracket the served interval.
                    serveItem.t_xz_time = DateTime.Now;
                    closeType = RCSynEmpTask.CloseClock;
                    serveItem.i_clock_way = empModel.i_serve_state - 1;
                    break;
            }

            //设置员工编号
            serveItem.v_emp_no = empModel.v_no;
            //设置员工姓名
            serveItem.v_emp_name = empModel.v_name;
            //设置员工ID
            serveItem.i_emp_pk = empModel.pk;
            //设置服务时间
            serveItem.i_item_serve_time = empModel.i_service_time;
            //设置操作员ID
            serveItem.i_operater_pk = PublicVariables.CurrentUser.pk;
            //设置操作员姓名
            serveItem.v_operater = PublicVariables.CurrentUser.v_name;
            //设置项目的ID
            serveItem.i_item_pk = itemModel.i_item_pk;
            // The item fields are copied from the pre-settled item. v_guid takes the item key,
            // which is what the guid-based lookups and deletions in this class match on.
            serveItem.v_item_no = itemModel.v_item_no;
            //设置项目名称
            serveItem.v_item_name = itemModel.v_item_name;
            serveItem.i_item_type = itemModel.i_item_classify;
            serveItem.v_guid = itemModel.v_dishes_key;

            //增加或修改钟单记录
            if (serveItem.pk <= 0)
            {
                // A pk of zero or less means the record was built above and not yet stored, so it
                // is added; otherwise the found record is updated.
                EmployeeManager.Instance.AddEmpServeItem(serveItem);
            }
            else
            {
                EmployeeManager.Instance.UpdateEmpServeItem(serveItem);
            }
            //同步更新钟单
            WebServiceManager.Instance.UpdateEmpWorkClock(serveItem.pk);

            //当前服务项目施工中 推送钟单任务
            if (itemModel.v_dishes_key == empModel.v_prestore_item_key && itemModel.i_op_status == 1)
            {
                // The task is pushed only when this item is the employee's current item and its
                // i_op_status is 1. Records for other items of the employee are stored and synced
                // without a push.
                AddEmpTask(serveItem.v_emp_no, closeType, itemModel);
            }
        }

        /// <summary>
        /// 该员工 重新修改该员钟单的属性
        /// </summary>
        /// <param name="guid"></param>
        public static void modifyBelongClockEmpServeItem(string guid)
        {
            // An empty guid does nothing.
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // Every clock record tied to this item guid, for any employee, is set to status 2 with
            // the current time, then stored and synced one by one. Unlike xiaClockEmpServeItem,
            // already-closed records are not skipped, so they get a new down time.
            List<emp_serve_item> currItems = EmployeeManager.Instance.getEmpServeItemListByGuid(guid);

            if (currItems != null && currItems.Count > 0)
            {
                foreach (emp_serve_item emp in currItems)
                {
                    emp.i_status = 2;
                    emp.t_xz_time = DateTime.Now;
                    EmployeeManager.Instance.UpdateEmpServeItem(emp);
                    WebServiceManager.Instance.UpdateEmpWorkClock(emp.pk);
                }
            }
        }

        /// <summary>
        /// 删除员工钟单项目记录
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="empPk"></param>
        public static void deleteEmpServeItem(string guid, int empPk)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // Only this employee's record for the guid is removed. The web side receives the whole
            // entity, and the staff app gets an EmpDelete task without a bill item.
            emp_serve_item serveItem = (emp_serve_item)EmployeeManager.Instance.getEmpServeItemModel(empPk, guid);
            if (serveItem != null)
            {
                //删除
                EmployeeManager.Instance.DeleteEmpServeItem(serveItem.pk);
                WebServiceManager.Instance.DeleteEmpWorkClock(serveItem);
                //上传到任务列表
                AddEmpTask(serveItem.v_emp_no, RCSynEmpTask.EmpDelete, null);
            }
        }

        /// <summary>
        /// 修改员工钟单项目为下钟
        /// </summary>
        public static void xiaClockEmpServeItem(string guid, int empPk)
        {
            // There is no guid check here; the lookup result alone decides whether anything
            // happens.
            emp_serve_item serveItems = (emp_serve_item)EmployeeManager.Instance.getEmpServeItemModel(empPk, guid);
            if (serveItems != null)
            {
                const int status = 2;
                // A record already at status 2 is left untouched, so its first down-clock time is
                // kept and no second sync is sent.
                if (serveItems.i_status != status)
                {
                    serveItems.i_status = 2;
                    serveItems.t_xz_time = DateTime.Now;
                    //修改
                    EmployeeManager.Instance.UpdateEmpServeItem(serveItems);
                    WebServiceManager.Instance.UpdateEmpWorkClock(serveItems.pk);
                }
            }
        }

        /// <summary>
        /// 删除预结项目关联的全部钟单记录
        /// </summary>
        /// <param name="guid"></param>
        public static void deleteServeItem(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // Records for all employees on this guid are deleted and synced, but unlike
            // deleteEmpServeItem no staff-app task is pushed.
            var itemLists = EmployeeManager.Instance.getEmpServeItemListByGuid(guid);
            if (itemLists != null && itemLists.Count > 0)
            {
                foreach (var node in itemLists)
                {
                    //删除
                    EmployeeManager.Instance.DeleteEmpServeItem(node.pk);
                    WebServiceManager.Instance.DeleteEmpWorkClock(node);
                }
            }
        }

        /// <summary>
        /// 员工扣除闲置时间
        /// </summary>
        /// <param name="prestoreItem"></param>
        /// <param name="empModel"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static void eliminateTuiXiangEmployeeTime(bill_prestore_item prestoreItem, emp_staff_info empModel, string guid)
        {
            bill_prestore_item preBillItem;

            if (empModel == null)
            {
                return;
            }
            if (prestoreItem == null)
            {
                return;
            }

            // preBillItem defaults to the returned item itself and is reloaded only when guid
            // names a different item.
            preBillItem = prestoreItem;
            if (guid != prestoreItem.v_dishes_key)
            {
                preBillItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(guid);
            }

            if (preBillItem == null)
            {
                return;
            }
            // Items with i_item_emp_serve of 1 are skipped, as are pairs whose items sit on
            // different bills.
            if (prestoreItem.i_item_emp_serve == 1)
            {
                return;
            }
            if (preBillItem.v_bills_no != prestoreItem.v_bills_no)
            {
                return;
            }

            // When guid resolves to the returned item itself, the employee is restored to an
            // earlier clock. When it names another item on the same bill, Handletuixiangesety
            // recomputes that item's time.
            if (preBillItem.v_dishes_key == prestoreItem.v_dishes_key)
            {
                RestorePreviousServeItem(prestoreItem, empModel);
                return;
            }

            Handletuixiangesety(prestoreItem, empModel, preBillItem);
        }

        /// <summary>
        /// 重置加钟项目的时间
        /// </summary>
        private static int rsutTime(bill_prestore_item prestoreItem, base_server_item_info serItem = null)
        {
            //获取项目资料
            if (serItem == null)
            {
                // The service item is looked up by the pre-settled item's pk when the caller
                // passes none. Without one the result is 0.
                serItem = (base_server_item_info)GoodsManagement.Instance.GetServiceItemModel((int)prestoreItem.i_item_pk);
            }
            int time = 0;
            if (serItem == null)
            {
                return time;
            }

            // Only the magnitude of the quantity is used, so a negative, returned quantity yields
            // the same minutes as a positive one. For example, i_duration 60 with amount -1.5
            // gives 90.
            decimal amount = prestoreItem.f_amount.Value;
            if (amount < 0)
            {
                amount = -amount;
            }

            //按项目服务时间计算
            time = (int)(serItem.i_duration * amount);

            //加钟项目按增加钟时间计算
            if (prestoreItem.i_add_clock_flag == 1)
            {
                // Add-clock items use the add-bell duration instead, truncated toward zero by the
                // int cast. For example, 45 × 1.5 = 67.5 becomes 67.
                time = (int)(serItem.i_add_bell_duration * amount);
            }
            return time;
        }

        /// <summary>
        /// 程序退项时，退项扣钟
        /// 通过退项记录与退项前记录的项目时间，扣除员工的服务时间，并更新员工服务时间和项目服务时长
        /// </summary>
        /// <param name="prestoreItem"></param>
        /// <param name="empModel"></param>
        /// <param name="preBillItem"></param>
        private static void Handletuixiangesety(bill_prestore_item prestoreItem, emp_staff_info empModel, bill_prestore_item preBillItem)
        {
            // If the other item's stored duration still equals what its own quantity gives,
            // nothing is adjusted. For example, i_duration 60 × amount 2 with 120 stored returns
            // here.
            int time1 = rsutTime(preBillItem, null);
            if (time1 == preBillItem.i_service_duration)
            {
                return;
            }
            // A returned item with zero duration has nothing to deduct.
            if (prestoreItem.i_service_duration == 0)
            {
                return;
            }

            bool isChange = true;
            // The employee's clock records are walked in the order returned, up to the returned
            // item's own record. If any earlier record that counts in bells (i_item_in_bells not 0
            // and i_item_emp_serve not 1) belongs to another bill, the deduction is abandoned.
            List<emp_serve_item> emp = EmployeeManager.Instance.getEmpServeItemTimesListByGuid(empModel.pk, 0, DateTime.Now);
            foreach (emp_serve_item empserve in emp)
            {
                if (empserve.v_guid == prestoreItem.v_dishes_key)
                {
                    break;
                }
                bill_prestore_item billItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(empserve.v_guid);
                base_server_item_info serItem1 = (base_server_item_info)GoodsManagement.Instance.GetServiceItemModel(empserve.i_item_pk.Value);
                if (billItem == null || serItem1 == null)
                {
                    continue;
                }
                if (billItem.i_item_emp_serve == 1 || serItem1.i_item_in_bells == 0)
                {
                    continue;
                }
                if (billItem.v_bills_no != preBillItem.v_bills_no)
                {
                    isChange = false;
                    break;
                }
            }

            if (!isChange)
            {
                return;
            }

            // The returned item's computed minutes are taken off the employee's total. For
            // example, 150 - 60 = 90, which is written to both the employee and the other item. A
            // result below zero changes nothing.
            int time = rsutTime(prestoreItem, null);
            time = empModel.i_service_time.Value - time;
            if (time < 0)
            {
                return;
            }

            empModel.i_service_time = time;
            preBillItem.i_service_duration = time;
            BillsManager.Instance.UpdatePrestoreItem(preBillItem);
            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
            EmpSystemLoggerMessage(empModel, preBillItem, "退项扣除员工服务时间");
            // The staff app is refreshed through a ResetEmployee task.
            ClockAddEmpTask(empModel.v_no);
        }

        /// <summary>
        /// 退项时 恢复员工上一个服务项目的钟单时间
        /// </summary>
        /// <param name="prestoreItem"></param>
        /// <param name="empModel"></param>
        /// <returns></returns>
        private static void RestorePreviousServeItem(bill_prestore_item prestoreItem, emp_staff_info empModel)
        {
            bill_prestore_item preBillItem = null;
            emp_serve_item serveItem = null;

            // The loop skips the returned item's own record and stops at the first record that
            // loads and counts in bells. That record becomes the restore target only when it is on
            // the same bill; otherwise the loop ends with no target.
            List<emp_serve_item> emp = EmployeeManager.Instance.getEmpServeItemTimesListByGuid(empModel.pk, 0, DateTime.Now);
            foreach (emp_serve_item empserve in emp)
            {
                if (empserve.v_guid == prestoreItem.v_dishes_key)
                {
                    continue;
                }
                preBillItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(empserve.v_guid);
                base_server_item_info serItem1 = (base_server_item_info)GoodsManagement.Instance.GetServiceItemModel(empserve.i_item_pk.Value);
                if (preBillItem == null || serItem1 == null)
                {
                    continue;
                }
                if (preBillItem.i_item_emp_serve == 1 || serItem1.i_item_in_bells == 0)
                {
                    continue;
                }
                if (preBillItem.v_bills_no == prestoreItem.v_bills_no)
                {
                    serveItem = empserve;
                }
                break;
            }

            if (serveItem == null)
            {
                return;
            }

            // The previous clock is restored only if it still has time left, measured from its
            // up-clock time plus its stored duration. For example, a clock started 40 minutes ago
            // with 90 minutes ends 50 minutes from now and is restored; one started 100 minutes
            // ago is not.
            var sevTime1 = serveItem.t_sz_time.Value.AddMinutes((int)preBillItem.i_service_duration);
            if (sevTime1 > DateTime.Now)
            {
                empModel.i_type = 1;
                empModel.v_prestore_item_key = preBillItem.v_dishes_key;
                empModel.i_service_time = preBillItem.i_service_duration;
                // Adding one to i_clock_way reverses how AddEmpServeItem stores the serve state.
                // Reusing t_sz_time as t_alone_time makes getEmployeeServeMinuteTime count elapsed
                // time from the original start.
                empModel.i_serve_state = serveItem.i_clock_way + 1;
                empModel.t_alone_time = serveItem.t_sz_time;
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
                EmpSystemLoggerMessage(empModel, prestoreItem, "退项恢复员工服务项目");
                ClockAddEmpTask(empModel.v_no);
            }
        }

        /// <summary>
        /// 获取钟单名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getClockWayName(int key)
        {
            string value = "闲置中";
            // Keys 2 and 3 share one label, and any key outside 0–5 falls back to the same label
            // as 0.
            switch (key)
            {
                case 0: value = "闲置中"; break;
                case 1: value = "服务中"; break;
                case 2: value = "暂时离开"; break;
                case 3: value = "暂时离开"; break;
                case 4: value = "事假"; break;
                case 5: value = "休钟"; break;
            }
            return value;
        }

        /// <summary>
        /// 获取员工已服务时间
        /// </summary>
        /// <param name="empPk"></param>
        /// <returns></returns>
        public static int GetStaffServerTimeInfo(int empPk)
        {
            int time = 0;

            // Sums i_service_duration over each item from GetPrestoreItemModelList(1) whose
            // employee list contains this pk. Items of 60 and 90 minutes give 150, and an item
            // that lists the employee twice counts twice.
            List<bill_prestore_item> billItems = BillsManager.Instance.GetPrestoreItemModelList(1);
            if (billItems != null && billItems.Count > 0)
            {
                foreach (bill_prestore_item billitem in billItems)
                {
                    List<emp_staff_info> lstemp = ItemsComManager.tuiPrestoreEmployee(billitem);
                    if (lstemp != null && lstemp.Count > 0)
                    {
                        foreach (emp_staff_info emp in lstemp)
                        {
                            if (emp.pk != empPk)
                            {
                                continue;
                            }
                            time += (int)billitem.i_service_duration;
                        }
                    }
                }
            }
            return time;
        }

        /// <summary>
        /// 初始化加钟时加钟属性
        /// </summary>
        public static void InitializeAddClockInfo()
        {
            emp_basic_parameter basePara = null;
            List<base_server_item_info> serverItemsList = null;
            List<emp_goods_push_money> pushItemList = null;

            // The parameter i_initialize_add_clock acts as a one-time flag; once its value is "1",
            // later calls return at once.
            bool isExist = EmployeeManager.Instance.jccsIsExistDataByKey("i_initialize_add_clock");
            if (isExist)
            {
                basePara = (emp_basic_parameter)EmployeeManager.Instance.GetJccsModel("i_initialize_add_clock", "");
            }
            //已经初始化过
            if (basePara != null && basePara.v_value == "1")
            {
                return;
            }

            serverItemsList = GoodsManagement.Instance.GetServiceItemModelList();
            if (serverItemsList != null && serverItemsList.Count > 0)
            {
                foreach (base_server_item_info serviceItem in serverItemsList)
                {
                    decimal money = 0;
                    // Only service items whose add-bell parameter is still zero get the type and
                    // parameter copied from the zdktc fields, and each copied item is also synced
                    // by its number. Items already configured are left alone.
                    if (serviceItem.f_addbell_params == money)
                    {
                        serviceItem.i_addbell_type = serviceItem.i_zdktc_type;
                        serviceItem.f_addbell_params = serviceItem.f_zdktc_params;
                        GoodsManagement.Instance.UpdateServiceItem(serviceItem);
                        WebServiceManager.Instance.UpdateServiceInfo(serviceItem.v_no);
                    }
                }
            }

            pushItemList = EmployeeManager.Instance.GetItemPushMoneyModelList();
            if (pushItemList != null && pushItemList.Count > 0)
            {
                foreach (emp_goods_push_money pushItem in pushItemList)
                {
                    decimal money = 0;
                    // A push-money row is copied only when both its add-bell rate and money are
                    // zero.
                    if (pushItem.f_addbell_rato == money && pushItem.f_addbell_money == money)
                    {
                        pushItem.i_addbell_type = pushItem.i_zdktc_type;
                        pushItem.f_addbell_money = pushItem.f_zdktc_money;
                        pushItem.f_addbell_rato = pushItem.f_zdktc_rato;
                        EmployeeManager.Instance.UpdateItemPushMoney(pushItem);
                    }
                }
            }

            //记录已初始化
            if (basePara == null)
            {
                // The flag is created, with v_mac "ALL", or updated only after both loops. If
                // either loop throws, the next call runs again, and rows already copied are
                // skipped because they are no longer zero.
                basePara = new emp_basic_parameter();
                basePara.v_key = "i_initialize_add_clock";
                basePara.v_value = "1";
                basePara.v_mac = "ALL";
                EmployeeManager.Instance.Addjccs(basePara);
            }
            else
            {
                basePara.v_value = "1";
                EmployeeManager.Instance.Updatejccs(basePara);
            }
        }

        /// <summary>
        /// 添加员工钟单任务
        /// </summary>
        public static void AddEmpTask(string empNo, RCSynEmpTask empTask, bill_prestore_item billItem)
        {
            // Failures are swallowed, so push errors never reach callers whose clock changes are
            // already stored. Without a current user this overload skips the push silently,
            // whereas the overload below sends pk 0 and an empty name.
            try
            {
                LogHelper.WriteInfoLog(typeof(EmpMcbManager), $"[员工钟单任务通知],工号-{empNo}，推送任务-{empTask}");

                int userpk = PublicVariables.CurrentUser.pk;
                string username = PublicVariables.CurrentUser.v_name;
                WebSystemStaffAppManager.PushStaffAppMainScreen(empNo, billItem, username, userpk, empTask, true, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 重载 添加员工钟单任务
        /// </summary>
        public static void AddEmpTask(string empNo, RCSynEmpTask empTask, bill_prestore_item billItem, bool result, string resMsg)
        {
            try
            {
                LogHelper.WriteInfoLog(typeof(EmpMcbManager), $"[员工钟单任务通知],工号-{empNo}，推送任务-{empTask}");

                int userpk = 0;
                string username = "";
                if (PublicVariables.CurrentUser != null)
                {
                    userpk = PublicVariables.CurrentUser.pk;
                    username = PublicVariables.CurrentUser.v_name;
                }
                WebSystemStaffAppManager.PushStaffAppMainScreen(empNo, billItem, username, userpk, empTask, result, resMsg);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 员工考勤记录添加
        /// </summary>
        /// <param name="empModel">员工INFO</param>
        /// <param name="i_status">当前状态</param>
        /// <param name="minutes">事假-休钟时长</param>
        /// <param name="remark">名牌备注</param>
        /// <param name="webFlag">是否上传考勤记录</param>
        public static void AddAttendanceRecord(emp_staff_info empModel, int i_status, decimal minutes = 0, string remark = "", bool webFlag = true)
        {
            if (empModel == null)
            {
                return;
            }
            emp_attendance_record record = new emp_attendance_record();
            record.i_emp_pk = empModel.pk;
            record.v_emp_name = empModel.v_name;
            record.v_emp_no = empModel.v_no;
            record.v_operater_name = PublicVariables.CurrentUser.v_name;
            record.i_operater_pk = PublicVariables.CurrentUser.pk;
            record.i_status = i_status;
            record.t_create_time = DateTime.Now;
            record.t_dk_time = DateTime.Now;
            record.v_remark = remark;
            record.f_qj_time = minutes;
            //请假记录请假起止时间
            if (i_status == 3)
            {
                record.t_qj_js_time = empModel.t_qj_js_time;
                record.t_qj_ks_time = empModel.t_qj_ks_time;
            }

            // The upload below passes record.pk as a string once the record has been added.
            EmployeeManager.Instance.AddAttendanceRecord(record);
            if (webFlag)
            {
                WebServiceManager.Instance.UpdateEmpTechnicianClockIn(record.pk.ToString());
            }
            WebServiceManager.Instance.UpdateBusinessEmpInfo(record.v_emp_no);

            // Every attendance record, whatever its status, pushes an EmpAskLeave task with a
            // success flag and message.
            AddEmpTask(empModel.v_no, RCSynEmpTask.EmpAskLeave, null, true, "员工请假计时");
        }

        /// <summary> 
        ///  工种重置员工为初始化状态【特殊情况下使用】
        /// </summary>
        /// <param name="empModel"></param>
        /// <param name="empTask"></param>
        public static void resetEmpInfo(ref emp_staff_info empModel
            , RCSynEmpTask empTask = RCSynEmpTask.ResetEmployee)
        {
            // Clears the current item, service total, clock start, type and serve state, then
            // stores them without a status change.
            empModel.v_prestore_item_key = null;
            empModel.i_service_time = 0;
            empModel.t_alone_time = null;
            empModel.i_type = 0;
            empModel.i_serve_state = 0;
            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
            EmpSystemLoggerMessage(empModel, null, "员工初始化状态");

            //员工处于休息状态 结束休息并记录考勤
            if (empModel.i_xz_xx_flag == 1)
            {
                // An employee flagged as resting has the rest ended: t_xx_time becomes now plus
                // the stored rest minutes (30 gives 30 minutes ahead), and both rest fields are
                // cleared. The log and the status-2 attendance record are written only when
                // UpdateEmployeeInfo returns true.
                int times = empModel.i_xz_xx_time.Value;
                empModel.i_type = 2;
                empModel.i_status = 2;
                empModel.t_xx_time = DateTime.Now.AddMinutes(times);
                empModel.i_xz_xx_flag = 0;
                empModel.i_xz_xx_time = 0;
                if (EmployeeManager.Instance.UpdateEmployeeInfo(empModel))
                {
                    string logger = string.Format("修改操作：操作员：{0} {1}，员工姓名:({2}),员工工号{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empModel.v_name, empModel.v_no);
                    SystemLogger.InsertLoggerToSystem("员工钟单服务状态修改", logger, 0);
                    EmpSystemLoggerMessage(empModel, null, "清除员工请假休息");
                    AddAttendanceRecord(empModel, 2, (decimal)times, "", true);
                }
            }

            //员工推送任务
            AddEmpTask(empModel.v_no, empTask, null);
        }

        /// <summary> 
        ///  工种重置员工为初始化状态【特殊情况下使用】
        /// </summary>
        /// <param name="empModel"></param>
        /// <param name="empTask"></param>
        public static void resetEmpInfos(emp_staff_info empModel
            , RCSynEmpTask empTask = RCSynEmpTask.ResetEmployee)
        {
            // Runs the same sequence as resetEmpInfo, taking the model without ref and writing one
            // extra log line before the reset log.
            empModel.v_prestore_item_key = null;
            empModel.i_service_time = 0;
            empModel.t_alone_time = null;
            empModel.i_type = 0;
            empModel.i_serve_state = 0;
            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
            EmpSystemLoggerMessage(empModel, null, "开始初始化员工");
            EmpSystemLoggerMessage(empModel, null, "员工初始化状态");

            //员工处于休息状态 结束休息并记录考勤
            if (empModel.i_xz_xx_flag == 1)
            {
                int times = empModel.i_xz_xx_time.Value;
                empModel.i_type = 2;
                empModel.i_status = 2;
                empModel.t_xx_time = DateTime.Now.AddMinutes(times);
                empModel.i_xz_xx_flag = 0;
                empModel.i_xz_xx_time = 0;
                if (EmployeeManager.Instance.UpdateEmployeeInfo(empModel))
                {
                    string logger = string.Format("修改操作：操作员：{0} {1}，员工姓名:({2}),员工工号{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empModel.v_name, empModel.v_no);
                    SystemLogger.InsertLoggerToSystem("员工钟单服务状态修改", logger, 0);
                    EmpSystemLoggerMessage(empModel, null, "清除员工请假休息");
                    AddAttendanceRecord(empModel, 2, (decimal)times, "", true);
                }
            }

            //员工推送任务
            AddEmpTask(empModel.v_no, empTask, null);
        }

        /// <summary>
        /// 推送员工钟单任务 - 直接推送钟单任务
        /// </summary>
        /// <param name="empNo"></param>
        public static void ClockAddEmpTask(string empNo)
        {
            // Always pushes a ResetEmployee task without a bill item.
            AddEmpTask(empNo, RCSynEmpTask.ResetEmployee, null);
        }

        /// <summary>
        /// 上钟下钟记录日志
        /// </summary>
        /// <param name="empModel"></param>
        /// <param name="prestoreItem"></param>
        /// <param name="LogMessage"></param>
        public static void EmpSystemLoggerMessage(emp_staff_info empModel, bill_prestore_item prestoreItem, string LogMessage)
        {
            // Logging failures go to the error log and never propagate to the clock operation that
            // called this.
            try
            {
                if (empModel == null)
                {
                    return;
                }
                LogMessage += string.Format(" 工号{0}", empModel.v_no);
                string prestorevName = "", prestorevNo = "";

                if (prestoreItem != null)
                {
                    // The item and bill come from the given item when there is one; otherwise they
                    // come from loading the employee's current item, which adds nothing if it
                    // cannot be found.
                    LogMessage += string.Format(" 当前项目:{0} 预结单{1}", prestoreItem.v_item_name, prestoreItem.v_bills_no);
                }
                else
                {
                    string prestoreGuid = empModel.v_prestore_item_key;
                    if (!string.IsNullOrEmpty(prestoreGuid))
                    {
                        //获取预结项目资料
                        bill_prestore_item preBillItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(prestoreGuid);
                        if (preBillItem != null)
                        {
                            prestorevName = preBillItem.v_item_name + "(" + preBillItem.v_item_no + ")";
                            prestorevNo = preBillItem.v_bills_no;
                            LogMessage += string.Format(" 当前项目:{0} 预结单{1}", prestorevName, prestorevNo);
                        }
                    }
                }

                //钟单时间
                LogMessage += string.Format(" 预结项目:{0} 服务总时间:{1}", empModel.v_prestore_item_key, empModel.i_service_time);

                //记录员工服务类型
                if (empModel.i_type != null && empModel.i_status != null)
                {
                    // The type and status labels are added only when both values are set.
                    LogMessage += string.Format(" 员工类型:{0}={1}", EmployeeManager.Instance.GetEmpType(empModel.i_type.Value),
                        EmployeeManager.Instance.GetEmpStatus(empModel.i_status.Value));
                }

                SystemLogger.InsertLoggerToSystem("员工钟单服务状态修改", LogMessage, 0);
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(EmpMcbManager), "员工钟单记录日志失败", e);
            }
        }

        /// <summary>
        /// 手动修改钟单时间
        /// </summary>
        /// <param name="empModel"></param>
        public static void modifyAddClickEmp(emp_staff_info empModel)
        {
            // The method runs in two phases. If the clock is not running, it starts now, an
            // up-clock record is written and scheduling may be credited. The closing EditWorkInfo
            // and a down-clock record then always follow, so an employee with no running clock
            // gets both up and down in one call.
            bill_prestore_item prestoreItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(empModel.v_prestore_item_key);

            if (empModel.t_alone_time == null)
            {
                empModel.t_alone_time = DateTime.Now;
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);

                if (prestoreItem != null)
                {
                    AddEmpServeItem(empModel, prestoreItem, 1);
                }

                //判断是否累加
                string noaccumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                // The scheduling add is skipped only when the no-accumulate setting is "1" and the
                // current item is an add-clock item.
                if (noaccumulate != "1" || prestoreItem == null || prestoreItem.i_add_clock_flag != 1)
                {
                    ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(empModel,
                    ElmeVia.Modules.SchedulingManager.StaffClockType.addStaffClockType, false, true, true);
                }
                EmpSystemLoggerMessage(empModel, null, "手动修改钟单时间");
            }

            ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(empModel,
            ElmeVia.Modules.SchedulingManager.StaffClockType.addStaffClockType, true, true, false);

            if (prestoreItem != null)
            {
                AddEmpServeItem(empModel, prestoreItem, 2);
            }
        }

        /// <summary>
        /// 根据预结GUID初始化关联员工并删除钟单
        /// </summary>
        /// <param name="guid"></param>
        public static void deleteEmpStatusGuid(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // Each employee linked to the guid is reset like resetEmpInfos, without rest handling
            // or a reset task. Their clock record for the guid is then removed, and each removal
            // pushes EmpDelete.
            List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelsListByGuid(guid);
            if (empList != null && empList.Count > 0)
            {
                foreach (emp_staff_info emp in empList)
                {
                    emp.i_type = 0;
                    emp.v_prestore_item_key = null;
                    emp.i_service_time = 0;
                    emp.t_alone_time = null;
                    emp.i_serve_state = 0;
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(emp);
                    EmpSystemLoggerMessage(emp, null, "删除预结项目初始化员工");
                    deleteEmpServeItem(guid, emp.pk);
                }
            }
        }

        /// <summary>
        /// 员工上钟：员工当前预结项目开始计时（已在计时的员工不变），记录上钟并推送上钟任务
        /// </summary>
        /// <param name="empModel">员工</param>
        public static void empUpClock(emp_staff_info empModel)
        {
            if (empModel == null || string.IsNullOrEmpty(empModel.v_prestore_item_key))
            {
                return;
            }
            bill_prestore_item prestoreItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(empModel.v_prestore_item_key);
            // A missing item or a clock that is already running makes this a no-op, so repeated
            // calls never restart the timing.
            if (prestoreItem == null || empModel.t_alone_time != null)
            {
                return;
            }
            empModel.t_alone_time = DateTime.Now;
            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
            AddEmpServeItem(empModel, prestoreItem, 1);

            //判断是否累加
            string noaccumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
            // Uses the same accumulate rule as modifyAddClickEmp, with the item known to exist
            // here.
            if (noaccumulate != "1" || prestoreItem.i_add_clock_flag != 1)
            {
                ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(empModel,
                ElmeVia.Modules.SchedulingManager.StaffClockType.addStaffClockType, false, true, true);
            }
            EmpSystemLoggerMessage(empModel, prestoreItem, "员工上钟");
            AddEmpTask(empModel.v_no, RCSynEmpTask.UpClock, prestoreItem);
        }

        /// <summary>
        /// 员工加钟：按员工当前预结项目的服务项目，在同一账单（手牌或房台）上为该员工加一钟（同报钟器加钟）
        /// </summary>
        /// <param name="empModel">员工</param>
        public static void empPlusClock(emp_staff_info empModel)
        {
            if (empModel == null || string.IsNullOrEmpty(empModel.v_prestore_item_key))
            {
                return;
            }
            bill_prestore_item prestoreItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(empModel.v_prestore_item_key);
            if (prestoreItem == null || prestoreItem.i_item_pk == null)
            {
                return;
            }
            base_server_item_info serverModel = GoodsManagement.Instance.GetServiceItemModel(prestoreItem.i_item_pk.Value);
            if (serverModel == null)
            {
                return;
            }
            base_hand_info handModel = null;
            // The hand is looked up by hand number when there is one, and the room by bill number;
            // at least one must be found.
            if (!string.IsNullOrEmpty(prestoreItem.v_hand_no))
            {
                handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelByNo(prestoreItem.v_hand_no);
            }
            base_room_Info roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelByddno(prestoreItem.v_bills_no);
            if (handModel == null && roomModel == null)
            {
                return;
            }
            string message = "";
            // Adds one unit of the same service item as an add-clock entry. The message the callee
            // fills through ref is appended to the log.
            ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.Instance.AddServerPrestoreItem(serverModel, empModel, roomModel, handModel, 1,
                (int)ElmeVia.Modules.ClockTelegraph.TechnicianType.DISP_TYPE_JIA_ZHONG, ref message, null, 0, false);
            EmpSystemLoggerMessage(empModel, null, "员工加钟 " + message);
        }

        /// <summary>
        /// 员工服务中强制原单作废：删除员工当前未结账的预结项目，重置关联员工并删除钟单，重算账单金额
        /// </summary>
        /// <param name="empModel">员工</param>
        public static void billZN(emp_staff_info empModel)
        {
            if (empModel == null || string.IsNullOrEmpty(empModel.v_prestore_item_key))
            {
                return;
            }
            string guid = empModel.v_prestore_item_key;
            bill_prestore_item prestoreItem = (bill_prestore_item)BillsManager.Instance.GetPrestoreItemModel(guid);
            // 已结账的项目不作废
            if (prestoreItem != null && prestoreItem.i_pay_status == 1)
            {
                return;
            }
            EmpSystemLoggerMessage(empModel, prestoreItem, "员工服务中强制原单作废");
            // Employees and clock records are reset even when the item cannot be loaded; only the
            // delete and the recalculation need it.
            deleteEmpStatusGuid(guid);
            if (prestoreItem == null)
            {
                return;
            }
            BillsManager.Instance.DeletePrestoreItem(prestoreItem.pk);
            string logger = string.Format("作废操作：操作员：{0} {1}，员工:({2}){3}，项目:{4}，预结单:{5}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empModel.v_no, empModel.v_name, prestoreItem.v_item_name, prestoreItem.v_bills_no);
            SystemLogger.InsertLoggerToSystem("员工服务原单作废", logger, 0);
            // The bill total is recalculated on the hand if one is found, otherwise on the room
            // found by bill number, never both.
            if (!string.IsNullOrEmpty(prestoreItem.v_hand_no))
            {
                base_hand_info handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelByNo(prestoreItem.v_hand_no);
                if (handModel != null)
                {
                    ItemsComManager.Instance.calculateHandBillMoeny(handModel);
                    return;
                }
            }
            base_room_Info roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelByddno(prestoreItem.v_bills_no);
            if (roomModel != null)
            {
                ItemsComManager.Instance.calculateRoomBillMoeny(roomModel);
            }
        }
    }
}
