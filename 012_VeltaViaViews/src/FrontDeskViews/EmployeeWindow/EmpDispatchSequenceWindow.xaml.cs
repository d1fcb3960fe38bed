/*
 * Keeps two bound lists current in a window: staff rows built from employee, card status, bill
 * item and shift data, and a queue of waiting service items copied from DispatchSequenceManager.
 * On load and then on every tick of a 15-second timer, LoadEmployeeInfo rebuilds the staff rows
 * and the queue is reloaded. Each reload assigns a new collection through a property setter that
 * raises a change notification. Four buttons reorder the selected waiting item by rewriting
 * i_sort_num values, saving each changed item through BillsManager and then reloading the queue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.EmployeeManagerMCB;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow
{
    /// <summary>
    /// EmpDispatchSequenceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpDispatchSequenceWindow : WindowBase
    {
        #region 属性
        /// <summary>
        /// Backing field for the waiting queue; reloads replace this collection rather than editing
        /// it.
        /// </summary>
        private ObservableCollection<WaitForClockProject> _WaitForClockProjectList;
        /// <summary>
        /// 技师信息
        /// </summary>
        private ObservableCollection<EmpStaffModelInfo> _EmpStaffModelInfoList;
        /// <summary>
        /// 等待接待项目列表
        /// </summary>
        public ObservableCollection<WaitForClockProject> WaitForClockProjectList
        {
            get { return this._WaitForClockProjectList; }
            set
            {
                this._WaitForClockProjectList = value;
                // Reloads assign a new collection each time, so this notification is what tells
                // bindings to switch to the new list.
                base.OnPropertyChanged("WaitForClockProjectList");
            }
        }
        /// <summary>
        /// 技师信息
        /// </summary>
        public ObservableCollection<EmpStaffModelInfo> EmpStaffModelInfoList
        {
            get { return this._EmpStaffModelInfoList; }
            set
            {
                this._EmpStaffModelInfoList = value;
                base.OnPropertyChanged("EmpStaffModelInfoList");
            }
        }
        /// <summary>
        /// 选中的等待接待项目
        /// </summary>
        private WaitForClockProject _SelectWaitForClock;

        /// <summary>
        /// The waiting item that BtnContent moves; while it is null every reorder button only shows
        /// an error.
        /// </summary>
        public WaitForClockProject SelectWaitForClock
        {
            get { return _SelectWaitForClock; }
            set
            {
                _SelectWaitForClock = value;
                this.OnPropertyChanged("SelectWaitForClock");
            }
        }
        #endregion 属性

        #region 变量
        private List<bill_prestore_item> _waitClockService;//等待接待服务 

        /// <summary>
        /// Created and started in WindowBase_Loaded and stopped in btnClose_Click.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dt;
        #endregion 变量
        #region 方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public EmpDispatchSequenceWindow()
        {
            // Both collections exist before InitializeComponent, so the list properties are not
            // null before the first load.
            this.WaitForClockProjectList = new ObservableCollection<WaitForClockProject>();
            this.EmpStaffModelInfoList = new ObservableCollection<EmpStaffModelInfo>();
            this.InitializeComponent();
        }
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            LoadEmployeeInfo();
            // Refreshes DispatchSequenceManager.WaitForClockProjectList, which has to happen
            // before the next lines copy it.
            DispatchSequenceManager.loeadWaitForClockProject();
            this.WaitForClockProjectList.Clear();
            this.WaitForClockProjectList = new ObservableCollection<WaitForClockProject>(DispatchSequenceManager.WaitForClockProjectList);

            dt=new System.Windows.Threading.DispatcherTimer();
            // 15000 ms, so both lists reload every 15 seconds while the timer runs.
            dt.Interval=TimeSpan.FromMilliseconds(15000);
            dt.Tick+=new EventHandler(Dt_Tick);
            dt.Start();
        }

        /// <summary>
        /// Repeats the load steps, but replaces the queue without clearing the old collection
        /// first.
        /// </summary>
        void Dt_Tick(object sender, EventArgs e)
        {
            LoadEmployeeInfo();
            DispatchSequenceManager.loeadWaitForClockProject();
            this.WaitForClockProjectList = new ObservableCollection<WaitForClockProject>(DispatchSequenceManager.WaitForClockProjectList);
        }
        #region 加载技师信息
        private void LoadEmployeeInfo()
        {
            try
            {
                List<EmpStaffModelInfo> list = new List<EmpStaffModelInfo>();
                // Staff records come from GetJSEmployeeInfoModelLists(0); the shift records are
                // matched to them later by employee pk.
                List<emp_staff_info> infoList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
                List<base_new_server_work> workList = AttendanceShiftManager.Instance.GetServerWorkModelList();
                // With no staff records the method returns before touching EmpStaffModelInfoList,
                // so the rows from the previous load stay shown.
                if (infoList == null || infoList.Count==0)
                {
                    return;
                }
                int i = 1;
                foreach (emp_staff_info var in infoList)
                {
                    // Every row starts with green idle defaults and zero counters; the checks
                    // below overwrite only what applies.
                    EmpStaffModelInfo infoModel = new EmpStaffModelInfo();
                    infoModel.StaffModel = var;
                    infoModel.Gender = var.i_gender == 0 ? "男" : "女";
                    infoModel.State = "空闲";
                    infoModel.ServerName = "";
                    infoModel.StateColor = "Green";
                    infoModel.OClock = "0";
                    infoModel.WheelClock = "0";
                    infoModel.ServerTimes = 0;
                    // An i_status of 0 turns the row red, but a card status of 6 or 7 below
                    // overrides that color.
                    if (var.i_status == 0)
                    {
                        infoModel.StateColor = "Red";
                        infoModel.State = "下钟";
                    }
                    // Card status 6 gives a blue row with remaining time and item name; otherwise
                    // a second status call tests for 7.
                    if (EmployeeManager.Instance.GetEmployeeCaedInfoModelStatus(var.pk) == 6)
                    {
                        infoModel.StateColor = "Blue";
                        // Serving end time is the start time plus the service minutes. For a start
                        // at 10:00 with 60 minutes at 10:45, result1 is 15 minutes. A null start
                        // time or service time skips the time calculation for this row.
                        if (var.t_alone_time.HasValue && var.i_service_time.HasValue)
                        {
                        var endTime = (var.t_alone_time.Value).AddMinutes(var.i_service_time.Value).Ticks;
                        var result1 = new TimeSpan(endTime - System.DateTime.Now.Ticks);
                        var leftMins = ClockRoomManageMainWindow.remainingServeiceTime(var.t_alone_time.Value, var.i_service_time.Value);
                        // Either a remaining-minutes string other than "---" or a positive time
                        // difference shows the remaining text; otherwise the time-up text is used.
                        if (leftMins!="---" || result1.TotalMinutes>0)
                        {
                            infoModel.ServerTimes = result1.TotalMinutes;
                            infoModel.State = "剩" + leftMins + "分钟";
                        }
                        else
                        {
                            infoModel.State = "钟到";
                        }
                        }
                        
                        // The row's service item is looked up by v_prestore_item_key; a null
                        // result leaves ServerName empty.
                        bill_prestore_item item = BillsManager.Instance.GetPrestoreItemModel(var.v_prestore_item_key);
                        if (item != null)
                        {
                            infoModel.ServerName = item.v_item_name;
                        }
                    }
                    else if (EmployeeManager.Instance.GetEmployeeCaedInfoModelStatus(var.pk) == 7)
                    {
                        // A null service time becomes 0, so this row sorts among the idle rows.
                        infoModel.ServerTimes = var.i_service_time.GetValueOrDefault();
                        infoModel.StateColor = "Gray";
                        infoModel.State = "已预约";
                    }

                    // Only the first shift record for this employee is used; with none,
                    // AttendanceName stays unset and both clock counters stay "0".
                    base_new_server_work serverwork = workList.Where(e => e.i_emp_pk == var.pk).FirstOrDefault();
                    if (serverwork!=null)
	                {
                        infoModel.AttendanceName = serverwork.v_bc_name;
                        infoModel.OClock = "包钟：" + serverwork.i_oclock_number.GetValueOrDefault().ToString();
                        infoModel.WheelClock = "点钟：" + serverwork.i_clock_number.GetValueOrDefault().ToString();
	                }
                    list.Add(infoModel);
                }
                // Rows are ordered by ServerTimes ascending. Idle rows at 0, a serving row at 12.5
                // and a status-7 row at 60 come out in that order, and equal values keep their
                // input order.
                list = list.OrderBy(e => e.ServerTimes).ToList();
                foreach (EmpStaffModelInfo infoModel in list)
                {
                    // Display numbers run 1..n in the sorted order.
                    infoModel.No = i;
                    i++;
                }
                this.EmpStaffModelInfoList.Clear();
                // The new collection replaces the old one through the property setter, which
                // raises the change notification.
                this.EmpStaffModelInfoList = new ObservableCollection<EmpStaffModelInfo>(list);
            }
            catch (Exception err)
            {
            }
        }

        /// <summary>
        /// 计算时间差
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public TimeSpan timespan(DateTime startTime, DateTime endTime)
        {
            // Returns startTime minus endTime. A startTime of 10:30 and an endTime of 10:00 give
            // plus 30 minutes, and the reverse gives minus 30.
            TimeSpan result = new TimeSpan(startTime.Ticks - endTime.Ticks);
            return result;
        }
        #endregion
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Stopping the timer first keeps ticks from reloading the lists after the window
            // closes.
            dt.Stop();
            this.Close();
        }

        private void DataGridMemInfo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// 按键点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only the four ZenrarenButtonSave buttons share this handler. Their x:Name values choose
            // the action.
            ZenrarenButtonSave btn = sender as ZenrarenButtonSave;
            // A sender of any other type is ignored.
            if (btn == null) return;
            string name = btn.Name;
            // A name that matches none of the four cases does nothing.
            switch (name)
            {
                case "btnToRaise":
                    BtnContent(0);
                    break;
                case "btnCut":
                    BtnContent(1);
                    break;
                case "btnAdjustFist":
                    BtnContent(2);
                    break;
                case "btnAdjustEnd":
                    BtnContent(3);
                    break;
            }
        }
        /// <summary>
        /// 按键内容
        /// </summary>
        /// <param name="i"></param>
        private void BtnContent(int i)
        {
            // i is 0 to move up one, 1 to move down one, 2 to move to the top and 3 to move to the
            // bottom.
            if (this.SelectWaitForClock == null)
            {
                MessageBoxHelper.ShowError("请先选择一个项目","提示");
                return;
            }
            // A move needs at least two waiting items.
            if (this.WaitForClockProjectList.Count<=1)
            {
                MessageBoxHelper.ShowError("项目列表不够两个 没法进行操作。", "提示");
                return;
            }
            // Number 1 is treated as the top, so moving up or to the top is refused there.
            if (this.SelectWaitForClock.ItemModel.i_sort_num==1 && (i ==0||i==2))
            {
                MessageBoxHelper.ShowError("选择的是第一个等待接待项目已经是最高优先级。", "提示");
                return;
            }
            // The queue count is treated as the last number, so moving down or to the bottom is
            // refused there.
            if (this.SelectWaitForClock.ItemModel.i_sort_num == this.WaitForClockProjectList.Count && (i == 1 || i == 3))
            {
                MessageBoxHelper.ShowError("选择的是最后一个等待接待项目已经是最低优先级。", "提示");
                return;
            }
            if (i==0)
            {
                // The item one place ahead and the selected item swap numbers. A selected 3
                // becomes 2, and the item at 2 becomes 3.
                var frontModel = this.WaitForClockProjectList.FirstOrDefault(e => e.ItemModel.i_sort_num == this.SelectWaitForClock.ItemModel.i_sort_num - 1);
                // If no item holds the adjacent number, the method returns before saving anything,
                // so nothing changes.
                if (frontModel == null)
	            {
		            return;
	            }
                frontModel.ItemModel.i_sort_num = this.SelectWaitForClock.ItemModel.i_sort_num;
                BillsManager.Instance.UpdatePrestoreItem(frontModel.ItemModel);

                this.SelectWaitForClock.ItemModel.i_sort_num = this.SelectWaitForClock.ItemModel.i_sort_num-1;
                BillsManager.Instance.UpdatePrestoreItem(this.SelectWaitForClock.ItemModel);
            }else if (i==1)
            {
               // The selected item swaps numbers with the item one place behind. A selected 2
               // takes 3, and the item at 3 drops to 2.
               var nextModel = this.WaitForClockProjectList.FirstOrDefault(e => e.ItemModel.i_sort_num == this.SelectWaitForClock.ItemModel.i_sort_num + 1);
               if (nextModel == null)
	           {
		            return;
	            }
               this.SelectWaitForClock.ItemModel.i_sort_num = nextModel.ItemModel.i_sort_num;
                BillsManager.Instance.UpdatePrestoreItem(this.SelectWaitForClock.ItemModel);

                nextModel.ItemModel.i_sort_num = nextModel.ItemModel.i_sort_num - 1;
                BillsManager.Instance.UpdatePrestoreItem(nextModel.ItemModel);
            }
            else if (i == 2)
            {
                // Items ahead of the selected one shift back by one, and the selected item takes
                // number 1, keeping the 1..Count sequence.
                var oldNum = this.SelectWaitForClock.ItemModel.i_sort_num;
                // With four items and 3 selected, items 1 and 2 become 2 and 3, and the selected
                // item becomes 1.
                foreach (var model in this.WaitForClockProjectList.Where(e => e.ItemModel.i_sort_num < oldNum).ToList())
                {
                    model.ItemModel.i_sort_num = model.ItemModel.i_sort_num + 1;
                    BillsManager.Instance.UpdatePrestoreItem(model.ItemModel);
                }
                this.SelectWaitForClock.ItemModel.i_sort_num =1;
                BillsManager.Instance.UpdatePrestoreItem(this.SelectWaitForClock.ItemModel);
            }
            else if (i == 3)
            {
                // Items after the selected one move up by one, and the selected item takes
                // number Count, keeping the 1..Count sequence.
                var oldNum = this.SelectWaitForClock.ItemModel.i_sort_num;
                // With four items and 2 selected, items 3 and 4 become 2 and 3, and the selected
                // item becomes 4.
                foreach (var model in this.WaitForClockProjectList.Where(e => e.ItemModel.i_sort_num > oldNum).ToList())
                {
                    model.ItemModel.i_sort_num = model.ItemModel.i_sort_num - 1;
                    BillsManager.Instance.UpdatePrestoreItem(model.ItemModel);
                }
                this.SelectWaitForClock.ItemModel.i_sort_num = this.WaitForClockProjectList.Count;
                BillsManager.Instance.UpdatePrestoreItem(this.SelectWaitForClock.ItemModel);
            }
            // The queue is reloaded from DispatchSequenceManager, so the grid shows the saved
            // numbers after every move.
            DispatchSequenceManager.loeadWaitForClockProject();
            this.WaitForClockProjectList = new ObservableCollection<WaitForClockProject>(DispatchSequenceManager.WaitForClockProjectList);
        }
        #endregion 方法
    }
}
