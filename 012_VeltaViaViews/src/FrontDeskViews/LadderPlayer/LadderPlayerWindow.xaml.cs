/*
 * A front-desk window that lists the per-employee timing records of one order, identified by
 * selectModel.Data.v_dd_no, and lets the operator add staff, pause and resume billing, end or
 * force-remove a record, and open dialogs that edit start time, commission or amount. Timer_Tick
 * is the one refresh path: it rebuilds OrderEmpTimeRulesList from BillOrderEmpTimeRuleManager and
 * restores the selection. A DispatcherTimer started in Window_Loaded calls it every five seconds,
 * and every action handler calls it again when it finishes. The handlers work on the record held
 * in SelectOrderEmpTimeRules: they change its i_state, i_ztjf, t_zanting_time and accumulated
 * pause seconds, save it, and adjust the employee's status through EmployeeManager. The caller
 * must set selectModel before the window loads.
 */
namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using FenteTia.Template;
    using FenteTia.Controls.Buttons;
    using FenteTia.Controls.DataGrids;
    using CalneZa.UI;
    using GarviTro;
    using GarviTro.BLL;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.EmployeeManagement;
    using ElmeVia.Models.Model;
    using VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation;
    using VeltaVia.Modules.StaticVariables;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using VeltaVia.Modules.LogManager;
    using QuaviNex.Common;

    /// <summary>
    /// 陪练增减列表
    /// </summary>
    public partial class LadderPlayerWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 点钟列表
        /// </summary>
        public ListBoxsModel selectModel = null;

        /// <summary>
        /// 员工信息列表
        /// </summary>
        private ObservableCollection<OrderEmpTimeRuleModel> orderEmpTimeRulesList = new ObservableCollection<OrderEmpTimeRuleModel>();
        /// <summary>
        /// Raises a change notification only when the whole collection is replaced; Timer_Tick
        /// clears and refills the same instance, so per-row updates reach listeners through the
        /// collection's own CollectionChanged events.
        /// </summary>
        public ObservableCollection<OrderEmpTimeRuleModel> OrderEmpTimeRulesList
        {
            get { return orderEmpTimeRulesList; }
            set
            {
                orderEmpTimeRulesList = value;
                OnPropertyChanged("OrderEmpTimeRulesList");
            }
        }

        /// <summary>
        /// 当前选择的模型
        /// </summary>
        private OrderEmpTimeRuleModel selectOrderEmpTimeRules = null;
        /// <summary>
        /// The record every button handler acts on. Timer_Tick assigns it after each rebuild, and
        /// tzxDataGrid_SelectionChanged copies it into lastSelectOrderEmpTimeRules so the choice
        /// survives the next rebuild.
        /// </summary>
        public OrderEmpTimeRuleModel SelectOrderEmpTimeRules
        {
            get { return selectOrderEmpTimeRules; }
            set
            {
                selectOrderEmpTimeRules = value;
                OnPropertyChanged("SelectOrderEmpTimeRules");
            }
        }

        /// <summary>
        /// 列表中最后选中的模型
        /// </summary>
        private OrderEmpTimeRuleModel lastSelectOrderEmpTimeRules = null;

        /// <summary>
        /// 时钟更新
        /// </summary>
        DispatcherTimer timer = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LadderPlayerWindow()
        {
            this.InitializeComponent();
        }

        #region 页面载入

        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Looks up the order for the selected clock; when i_recheckout is 1 the window asks to
            // close and starts no refresh timer.
            bill_order_data billOrderData = BillsManager.Instance.GetBillOrderDataModel(selectModel.Data.v_dd_no);
            if (billOrderData != null && billOrderData.i_recheckout == 1)//已结账
            {
                MessageBoxHelper.ShowTipMessageBox("该房间已经结账，无法操作!", MessageBoxButton.OK);
                this.Close();

                btnAdd.IsEnabled = false;
                btnStart.IsEnabled = false;
                btnEndServer.IsEnabled = false;
                btnDelete.IsEnabled = false;
                btnUpData.IsEnabled = false;
            }
            else
            {
                // Fills the list right away so it is not empty for the first five seconds; the
                // timer is created once and only restarted if it already exists.
                Timer_Tick(null, null);
                if (timer == null)
                {
                    timer = new DispatcherTimer();
                    // The list is rebuilt from the database every 5000 ms while the window is
                    // open, so changes made elsewhere show up without a manual refresh.
                    timer.Interval = TimeSpan.FromMilliseconds(5000);
                    timer.Tick += new EventHandler(Timer_Tick);
                    timer.Start();
                }
                else
                {
                    timer.Start();
                }

            }
        }

        /// <summary>
        /// 数据刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Cleared first, so when selectModel is null or the query returns no rows the grid
            // ends up empty and the selection is left unchanged.
            OrderEmpTimeRulesList.Clear();
            if (selectModel != null)
            {
                List<bill_order_emp_time_rules> billOrderEmpTimeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(selectModel.Data.v_dd_no);
                if (billOrderEmpTimeRules != null && billOrderEmpTimeRules.Count > 0)
                {
                    foreach (bill_order_emp_time_rules item in billOrderEmpTimeRules)
                    {
                        OrderEmpTimeRuleModel orderEmpTimeRuleModel = new OrderEmpTimeRuleModel();
                        orderEmpTimeRuleModel.OrderEmpTimeModel = item;
                        orderEmpTimeRuleModel.States = "";
                        // i_state 1 takes priority and shows 暂停; otherwise i_ztjf 1 shows 暂停计费;
                        // any other combination leaves the status text blank.
                        if (item.i_state == 1)
                        {
                            orderEmpTimeRuleModel.States = "暂停";
                        }
                        else
                        {
                            if (item.i_ztjf == 1)
                            {
                                orderEmpTimeRuleModel.States = "暂停计费";
                            }
                        }
                        // Records whose employee cannot be found are skipped entirely, so they
                        // never appear in the list and cannot be selected or acted on.
                        emp_staff_info staffInfo = EmployeeManager.Instance.GetEmployeeInfoModel(item.i_emp_pk.Value);
                        if (staffInfo == null)
                        {
                            continue;
                        }
                        // Splits the billed seconds into whole hours and minutes and drops
                        // leftover seconds; for example i_jfsc 5430 gives 5430/3600 = 1 hour and
                        // (5430 % 3600)/60 = 1830/60 = 30 minutes, shown as "1小时 30分钟".
                        int jfhour = item.i_jfsc.Value / 3600;
                        int miintue = (item.i_jfsc.Value % 3600) / 60;
                        orderEmpTimeRuleModel.JfscTimes = string.Format("{0}小时 {1}分钟", jfhour, miintue);
                        orderEmpTimeRuleModel.StaffInfoModel = staffInfo;
                        OrderEmpTimeRulesList.Add(orderEmpTimeRuleModel);

                    }

                    // Each tick creates new model objects, so the old selection is matched by pk;
                    // if that record no longer exists, SelectOrderEmpTimeRules keeps pointing at
                    // the old object from the previous list.
                    if (lastSelectOrderEmpTimeRules != null)
                    {
                        OrderEmpTimeRuleModel model = OrderEmpTimeRulesList.FirstOrDefault(m => m.OrderEmpTimeModel.pk == lastSelectOrderEmpTimeRules.OrderEmpTimeModel.pk);
                        if (model != null)
                        {
                            SelectOrderEmpTimeRules = model;
                        }
                    }
                    else
                    {
                        // With no remembered selection, the first row is chosen, or null when the
                        // list is empty.
                        SelectOrderEmpTimeRules = OrderEmpTimeRulesList.FirstOrDefault();
                    }


                }
            }
        }

        #endregion

        #region 添加监视
        /// <summary>
        /// 增减监视
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // i_op_type 1 on the selected clock blocks adding staff and closes the window.
            if (selectModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("当前点钟已结账，无法添加模特!", MessageBoxButton.OK);
                this.Close();
            }
            else
            {

                // Collects the employees of records whose i_state is not 1 and hands them to the
                // add dialog; records with i_state 1 are left out.
                List<emp_staff_info> selectLadderPlayer = new List<emp_staff_info>();
                foreach (OrderEmpTimeRuleModel item in OrderEmpTimeRulesList)
                {
                    if (item.OrderEmpTimeModel.i_state == 1)
                    {
                        continue;
                    }
                    selectLadderPlayer.Add(item.StaffInfoModel);
                }

                AddLaddderPlayerWindow window = new AddLaddderPlayerWindow();
                window.selectLadderPlayer = selectLadderPlayer;
                window.playerType = AddLaddderPlayerWindow.AddLadderPlayerType.addLadderPlayer;
                window.selectModel = this.selectModel;
                window.IsPlayerManager = true;
                window.Owner = this;
                window.ShowDialog();
                // ShowDialog blocks until the add dialog closes, so the refresh shows whatever it
                // saved.
                Timer_Tick(null, null);
            }
        }

        #endregion

        #region 开钟计时
        /// <summary>
        /// 开钟计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }
            if (selectModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("当前点钟已结账， 开启无效!", MessageBoxButton.OK);
                this.Close();
                return;
            }

            // Checked in order: i_state 1 refuses; i_ztjf 0 takes the pause branch and stamps the
            // pause start; only i_ztjf 1 with i_state 0 reaches the resume branch that adds up
            // paused time.
            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("模特已经结束计费， 开启无效!", MessageBoxButton.OK);
            }
            else if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf == 0)
            {
                //暂停计费
                SelectOrderEmpTimeRules.OrderEmpTimeModel.t_zanting_time = DateTime.Now;
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf = 1;
                BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectOrderEmpTimeRules.OrderEmpTimeModel);
            }
            else
            {
                //开始计费
                string endTime = ToolsFunction.timeToTimeStamp(DateTime.Now);
                // The pause interval runs from t_zanting_time, stamped when billing was paused, to
                // now; both ends go through timeToTimeStamp as strings and are parsed back to long
                // below.
                string startTime = ToolsFunction.timeToTimeStamp(SelectOrderEmpTimeRules.OrderEmpTimeModel.t_zanting_time.Value);

                base_time_rules jfgzModel = TimeRulesManager.Instance.getJfgzModel(SelectOrderEmpTimeRules.OrderEmpTimeModel.i_jfgz_pk.Value);
                // Without a time rule the handler returns before any flag changes, so the record
                // stays paused and nothing is saved.
                if (jfgzModel == null) return;
                //计算服务费
                if (jfgzModel.i_xs_fwf == 1)
                {
                    long total = 0;
                    // Service-fee pause time is computed by getFWTimeInDay only when a fee row
                    // exists for the rule's type pair; otherwise 0 is added to i_fwf_ztsc.
                    base_time_rules_fee fwfModel = TimeRulesManager.Instance.getFwfModel(jfgzModel.pk, jfgzModel.i_jfgz_type.Value, jfgzModel.i_fsdjf_type.Value);
                    if (fwfModel != null)
                    {
                        total = ElmeVia.Modules.RulesManager.PaymentRuleManager.Instance.getFWTimeInDay(SelectOrderEmpTimeRules.OrderEmpTimeModel.t_zanting_time.Value, DateTime.Now, jfgzModel);
                    }
                    SelectOrderEmpTimeRules.OrderEmpTimeModel.i_fwf_ztsc = SelectOrderEmpTimeRules.OrderEmpTimeModel.i_fwf_ztsc + (int)total;
                }




                // Pause length is the difference of the two stamps; for example a pause stamped
                // 1000 and resumed at 1600 adds 600 to i_ztsc, cast to int.
                long totalTime = (long.Parse(endTime) - long.Parse(startTime));
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztsc = SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztsc + (int)totalTime;

                //替换数据库的状态
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf = 0;
                // Clearing both flags returns the record to running billing before it is saved
                // below.
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state = 0;

                //员工状态转换
                emp_staff_info stInfo = EmployeeManager.Instance.GetEmployeeInfoModel(SelectOrderEmpTimeRules.OrderEmpTimeModel.i_emp_pk.Value);
                // Only an employee whose i_type is 0 is switched to 工作中 and logged; employees in
                // any other state keep their status.
                if (stInfo != null && stInfo.i_type == 0)
                {
                    stInfo.i_type = (int)SYS_EMP_STYPE_Enum.工作中;
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(stInfo);

                    //写员工日志
                    EmpMcbManager.EmpSystemLoggerMessage(stInfo, null, "员工状态转换成  [工作中]！");

                    //写操作日志
                    string logMessage = string.Format("{0}(工号:{1}) 给员工{2}打开了点钟{3}：", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, stInfo.v_name, SelectOrderEmpTimeRules.OrderEmpTimeModel.v_dd_no);
                    // Logged only when the employee's status changed; the record itself is saved
                    // whether or not this branch runs.
                    SystemLogger.InsertLoggerToSystem(SYS_SYSLOG_TYPE.操作统计, logMessage, 0);

                }
                //写数据库
                BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectOrderEmpTimeRules.OrderEmpTimeModel);

                //刷新页面
                Timer_Tick(null, null);
            }


        }

        #endregion

        #region 暂停计时
        /// <summary>
        /// 暂停计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }

            // Unlike the start handler, a checked-out clock only shows a message here and leaves
            // the window open.
            if (selectModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("当前点钟已结账， 开启无效!", MessageBoxButton.OK);
                return;
            }

            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("该模特已经服务完毕，无法终止计时!", MessageBoxButton.OK);

            }
            else if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("该模特已经暂停计时， 无法终止计时!", MessageBoxButton.OK);
            }
            else
            {
                if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf == 0)
                {
                    // This stamp is the pause start that btnStart_Click later subtracts from the
                    // current time to measure the pause.
                    SelectOrderEmpTimeRules.OrderEmpTimeModel.t_zanting_time = DateTime.Now;
                    SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf = 1;
                    BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectOrderEmpTimeRules.OrderEmpTimeModel);
                }

                // The pause is already saved at this point; if the employee is missing, only the
                // log entry and the refresh are skipped.
                emp_staff_info stInfo = EmployeeManager.Instance.GetEmployeeInfoModel(SelectOrderEmpTimeRules.OrderEmpTimeModel.i_emp_pk.Value);
                if (stInfo == null)
                {
                    MessageBoxHelper.ShowTipMessageBox("没有找到该员工信息!", MessageBoxButton.OK);
                    return;
                }

                //写操作日志
                string logMessage = string.Format("{0}(工号:{1}) 给员工{2}暂停了点钟{3}！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, stInfo.v_name, SelectOrderEmpTimeRules.OrderEmpTimeModel.v_dd_no);
                SystemLogger.InsertLoggerToSystem(SYS_SYSLOG_TYPE.操作统计, logMessage, 0);

                //刷新页面
                Timer_Tick(null, null);

            }
        }

        #endregion

        #region 终止服务
        /// <summary>
        /// 终止服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEndServer_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }

            if (selectModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("当前点钟已结账， 终止无效!", MessageBoxButton.OK);
                return;
            }
            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("您已经终止服务了!", MessageBoxButton.OK);
            }
            else
            {
                // Ending sets both flags and stamps the end time, and saves the record before
                // looking up the employee.
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf = 1;
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state = 1;
                SelectOrderEmpTimeRules.OrderEmpTimeModel.t_zanting_time = DateTime.Now;
                BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectOrderEmpTimeRules.OrderEmpTimeModel);


                emp_staff_info stInfo = EmployeeManager.Instance.GetEmployeeInfoModel(SelectOrderEmpTimeRules.OrderEmpTimeModel.i_emp_pk.Value);
                // The employee is set back to 空闲, with the order number on the employee cleared,
                // only when the manager returns no records for that employee's pk.
                List<bill_order_emp_time_rules> spList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpStatusTimeRuleLists(SelectOrderEmpTimeRules.OrderEmpTimeModel.i_emp_pk.Value);
                if ((spList == null || spList.Count == 0) && stInfo != null)
                {
                    stInfo.i_type = (int)SYS_EMP_STYPE_Enum.空闲;
                    stInfo.v_sparring_dd_no = "";
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(stInfo);
                }

                // The 空闲 log entry is written whether or not the status update above ran.
                EmpMcbManager.EmpSystemLoggerMessage(stInfo, null, "员工状态转换成  [空闲]！");

                // Shown before the refresh, so the list is updated only after the operator closes
                // the message.
                MessageBoxHelper.ShowTipMessageBox("终止服务成功!", MessageBoxButton.OK);

                //刷新页面
                Timer_Tick(null, null);
            }
        }

        #endregion

        #region 修改计时时间
        /// <summary>
        /// 修改计时时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyTime_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }
            if (selectModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("当前点钟已结账， 开启无效!", MessageBoxButton.OK);
                this.Close();
                return;
            }

            //判断是否选择的用户是暂停计费，如果是提示先开启计时，再修改时间

            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("该模特已经暂停计费， 请点击[开启计时]后再次修改 !", MessageBoxButton.OK);
                return;
            }

            // Accumulated pause seconds are discarded before the start time is edited; the
            // operator must confirm, and the old value is written to the log before it is reset.
            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztsc > 0)
            {
                if (MessageBoxHelper.ShowTipMessageBox("模特部分时间为暂停时间， 如修改，计费时间将会被清零! 你是否确定要修改时间?", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    return;
                }
                //写操作日志

                try
                {
                    // Any failure while building or writing this log entry is swallowed, so the
                    // reset below still goes ahead.
                    string logMessage = string.Format("{0}(工号:{1}) 修改了服务员工:{2}的的暂停时间{3}秒：订单号:{4}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectOrderEmpTimeRules.StaffInfoModel.v_name, SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztsc, SelectOrderEmpTimeRules.OrderEmpTimeModel.v_dd_no);
                    SystemLogger.InsertLoggerToSystem(SYS_SYSLOG_TYPE.操作统计, logMessage, 0);
                }
                catch (Exception)
                {

                }
                // The zero is saved before the dialog opens, so cancelling the dialog still leaves
                // i_ztsc at 0.
                SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztsc = 0;
                BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectOrderEmpTimeRules.OrderEmpTimeModel);
            }

            // The dialog receives the record and staff objects themselves; the refresh after it
            // closes reloads whatever the dialog saved.
            UpdateRoomInfoOpenTimeWindow window = new UpdateRoomInfoOpenTimeWindow();
            window.orderEmpTimeModel = SelectOrderEmpTimeRules.OrderEmpTimeModel;
            window.staffInfoModel = SelectOrderEmpTimeRules.StaffInfoModel;
            window.updateRoom = UpdateRoomInfo.UpdateEmpStartTime;
            window.Owner = this;
            window.ShowDialog();
            Timer_Tick(null, null);

        }
        #endregion

        #region 修改提成
        /// <summary>
        /// 修改提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyTipping_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }

            // Opens without the checkout and state checks the other handlers apply; any record can
            // have its commission edited.
            UpdateTippingMoney window = new UpdateTippingMoney();
            window.SelectTimeMoneyModel = SelectOrderEmpTimeRules;
            window.Owner = this;
            window.ShowDialog();
            Timer_Tick(null, null);
        }
        #endregion

        #region 修改金额

        /// <summary>
        /// 修改订单金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyMoney_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }
            // Amounts can be edited only on ended records (i_state 1); there is no check on the
            // clock's checkout state here.
            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state != 1)
            {
                MessageBoxHelper.ShowTipMessageBox("该模特还没有完成服务， 请点击终止服务后再修改金额!", MessageBoxButton.OK);
            }
            else
            {
                UpdateTimeMoneyWindow salaryWindow = new UpdateTimeMoneyWindow();
                salaryWindow.SelectTimeMoneyModel = SelectOrderEmpTimeRules;
                salaryWindow.Owner = this;
                salaryWindow.ShowDialog();
                Timer_Tick(null, null);
            }
          
        }
        #endregion

        #region 终止计时

        /// <summary>
        ///强制退钟
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowTipMessageBox("您没有选择模特点钟!", MessageBoxButton.OK);
                return;
            }

            if (selectModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowTipMessageBox("当前点钟已结账， 终止无效!", MessageBoxButton.OK);
                return;
            }

            if (MessageBoxHelper.ShowTipMessageBox("你是否确定要退出钟信息!", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            //员工信息计算
            bill_order_data orderDada = BillsManager.Instance.GetBillOrderDataModel(selectModel.Data.v_dd_no);
            // A missing order or room ends the handler silently, after confirmation, with nothing
            // deleted.
            if (orderDada == null) return;

            // The room is looked up by selectModel.Data.pk; its f_dd_money is kept equal to the
            // order total below.
            base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(selectModel.Data.pk);
            if (roomInfo == null) return;

            //删除信息
            orderDada.f_fwf_money = orderDada.f_fwf_money - SelectOrderEmpTimeRules.OrderEmpTimeModel.f_fwf_money;
            // The record's amounts are taken off the order totals; for example f_money 300 with a
            // record fee of 20 and room money of 80 leaves 200.
            orderDada.f_room_money = orderDada.f_room_money - SelectOrderEmpTimeRules.OrderEmpTimeModel.f_room_money;
            orderDada.i_jfsc = orderDada.i_jfsc - SelectOrderEmpTimeRules.OrderEmpTimeModel.i_jfsc;
            orderDada.f_money = orderDada.f_money - SelectOrderEmpTimeRules.OrderEmpTimeModel.f_fwf_money - SelectOrderEmpTimeRules.OrderEmpTimeModel.f_room_money;

            // The order is saved first, then the room copies the new order total, and only after
            // that is the record deleted.
            BillsManager.Instance.UpdateBillOrderData(orderDada);
            roomInfo.f_dd_money = orderDada.f_money;
            RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);

            BillOrderEmpTimeRuleManager.Instance.DelBillOrderEmpTimeRule(SelectOrderEmpTimeRules.OrderEmpTimeModel.pk);



            // Looked up by StaffInfoModel.pk, where btnEndServer_Click uses the record's i_emp_pk;
            // the employee is freed only when no records come back.
            List<bill_order_emp_time_rules> spList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpStatusTimeRuleLists(SelectOrderEmpTimeRules.StaffInfoModel.pk);
            if ((spList == null || spList.Count == 0))
            {
                // Changes the cached StaffInfoModel object from the list and saves it without
                // reloading the employee.
                SelectOrderEmpTimeRules.StaffInfoModel.i_type = (int)SYS_EMP_STYPE_Enum.空闲;
                SelectOrderEmpTimeRules.StaffInfoModel.v_sparring_dd_no = "";
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(SelectOrderEmpTimeRules.StaffInfoModel);
            }


            EmpMcbManager.EmpSystemLoggerMessage(SelectOrderEmpTimeRules.StaffInfoModel, null, "员工状态转换成  [空闲]！");

            //写操作日志
            string logMessage = string.Format("{0}(工号:{1}) 给员工:{2}强退了点钟{3}！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectOrderEmpTimeRules.StaffInfoModel.v_name, orderDada.v_no);
            // The log names the order by orderDada.v_no, not by the record's v_dd_no used in the
            // other handlers.
            SystemLogger.InsertLoggerToSystem(SYS_SYSLOG_TYPE.操作统计, logMessage, 0);


            MessageBoxHelper.ShowTipMessageBox("退钟成功!", MessageBoxButton.OK);

            //刷新页面
            Timer_Tick(null, null);
        }

        #endregion

        #region 数据刷新

        /// <summary>
        /// 数据刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpData_Click(object sender, RoutedEventArgs e)
        {
            // Manual refresh runs the same rebuild as the five-second timer.
            Timer_Tick(null, null);
        }

        #endregion

        #region 列表选中
        /// <summary>
        /// 列表选中改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, as happens while the list is cleared, returns early so
            // lastSelectOrderEmpTimeRules keeps the previous choice.
            if (SelectOrderEmpTimeRules == null)
            {
                return;
            }

            // Remembered so Timer_Tick can find the same record by pk in the next rebuild.
            lastSelectOrderEmpTimeRules = SelectOrderEmpTimeRules;
            //显示隐藏
            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_ztjf == 0)
            {
                // Only one of start and stop is visible: i_ztjf 0 shows stop, any other value
                // shows start.
                btnStart.Visibility = Visibility.Collapsed;
                btnStop.Visibility = Visibility.Visible;
            }
            else
            {
                btnStart.Visibility = Visibility.Visible;
                btnStop.Visibility = Visibility.Collapsed;
            }


            // The end-service button shows only while i_state is 0, so a record that is already
            // ended cannot be ended again from here.
            if (SelectOrderEmpTimeRules.OrderEmpTimeModel.i_state == 0)
            {
                btnEndServer.Visibility = Visibility.Visible;
            }
            else
            {
                btnEndServer.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
