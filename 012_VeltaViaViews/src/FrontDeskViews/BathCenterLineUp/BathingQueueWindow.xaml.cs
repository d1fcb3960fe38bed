/*
 * Shows a front-desk queue screen with two lists: staff at their stations and hand line-up rows
 * waiting or being called. Both lists are rebuilt from the manager singletons in four cases: on
 * load, on a five-second timer, on the refresh button and after a row is removed. Device and site
 * parameters decide which staff and which hand types appear. Each reload creates new row objects,
 * so the chosen queue row and the chosen staff row are kept in separate hold fields and
 * re-selected by pk after every rebuild. Buttons dispatch on their Name to dialogs for hand
 * lookup, row removal and assistant selection, or close the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BathCenterLineUpManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using QuaviNex.Common;
using VeltaVia.Modules;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using GarviTro.Common;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using FenteTia.Controls.Buttons;
using StaticVariables = VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BathCenterLineUp
{
    /// <summary>
    /// BathingQueueWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathingQueueWindow : WindowBase
    {
        /// <summary>
        /// Staff rows bound to the grid. Load_StaffListfunc keeps this collection instance and
        /// refills it in place, so the setter only fires when a whole new collection is assigned.
        /// </summary>
        private ObservableCollection<StaffInfoClass> _staffInfoClassesList = new ObservableCollection<StaffInfoClass>();

        public ObservableCollection<StaffInfoClass> StaffInfoClassesList
        {
            get { return _staffInfoClassesList; }
            set
            {
                _staffInfoClassesList = value;
                this.OnPropertyChanged("StaffInfoClassesList");
            }
        }

        private StaffInfoClass _SelectStaffInfo;
        public StaffInfoClass SelectStaffInfo
        {
            get { return _SelectStaffInfo; }
            set
            {
                _SelectStaffInfo = value;
                this.OnPropertyChanged("SelectStaffInfo");
            }
        }

        /// <summary>
        /// Queue rows shown in the panel. Unlike the staff list, LoadBathCenterListfunc replaces
        /// this with a new collection on each load, and the setter's change notification lets the
        /// binding pick up the new instance.
        /// </summary>
        private ObservableCollection<base_hand_line_up> _BathCenterLinesList = new ObservableCollection<base_hand_line_up>();
        public ObservableCollection<base_hand_line_up> BathCenterLinesList
        {
            get { return _BathCenterLinesList; }
            set
            {
                _BathCenterLinesList = value;
                this.OnPropertyChanged("BathCenterLinesList");
            }
        }
        private base_hand_line_up _SelectBathCenterLineModel;
        public base_hand_line_up SelectBathCenterLineModel
        {
            get { return _SelectBathCenterLineModel; }
            set
            {
                _SelectBathCenterLineModel = value;
                this.OnPropertyChanged("SelectBathCenterLineModel");
            }
        }

        /// <summary>
        /// 封装一个临时变量
        /// </summary>
        private base_hand_line_up HoldBathCenterLineModel = null;
        /// <summary>
        /// Last staff row the user picked in the grid. It plays the same role as
        /// HoldBathCenterLineModel does for queue rows: reloads rebuild the rows, and the selection
        /// is restored by matching StaffModel.pk against this copy.
        /// </summary>
        private StaffInfoClass HoldStaffInfoClass = null;
        public BathingQueueWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The staff list loads before the queue list; the timer and the refresh button repeat both
        /// calls in the same order.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //加载工位列表
            this.Load_StaffListfunc();
            //加载排队钟列表
            this.LoadBathCenterListfunc();
            // The timer is a local variable and is stopped when the window closes, so both lists
            // reload every five seconds on the UI thread for as long as the window is open.
            DispatcherTimer ScreenRefreshtimer = new DispatcherTimer();  //定时刷新屏幕
            ScreenRefreshtimer.Interval = TimeSpan.FromMilliseconds(5000);  //五秒刷新一次
            ScreenRefreshtimer.Tick += ScreenRefreshtimer_Tick;
            ScreenRefreshtimer.Start();
            this.Closed += (s, args) => ScreenRefreshtimer.Stop();

        }

        private void ScreenRefreshtimer_Tick(object sender, EventArgs e)
        {
            //刷新工位列表
            this.Load_StaffListfunc();
            //刷新排队钟列表
            this.LoadBathCenterListfunc();
        }

        /// <summary>
        /// 加载排队钟数据
        /// </summary>
        private void LoadBathCenterListfunc()
        {
            // Cleared first, so if the line-up query below returns nothing, the panel is left
            // empty and the previous selection is not restored.
            BathCenterLinesList.Clear();
            // Parameters are looked up per site, and the site number comes from this machine's MAC
            // address.
            string SiteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            string QueryKey = FrontOfficeParameterSetting.i_select_hand_type_show;
            string HandPlayListrule = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(QueryKey, SiteNo);
            string[] holdHandPlayTypePkList = null;
            // When the show-hand-type switch is 1, the comma-separated hand type pks from the
            // second parameter limit which hands are listed. A null switch or an empty type list
            // falls through to all hands.
            if (HandPlayListrule != null)
            {
                if (int.Parse(HandPlayListrule) == 1)
                {
                    QueryKey = FrontOfficeParameterSetting.v_select_hand_type_show;
                    string HandPlayType = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(QueryKey, SiteNo);
                    if (!string.IsNullOrEmpty(HandPlayType))
                    {
                        holdHandPlayTypePkList = HandPlayType.Split(',');
                    }
                }
            }
            List<base_hand_info> holdBathlistcomeRuledata = new List<base_hand_info>();
            var holdHandtypelist = HandManager.Instance.GetHandTypeModelList();
            // Example: switch "1" and type list "3,,5" give the hand lists for types 3 and 5,
            // appended in that order. The empty entry is skipped, and a type that returns null or
            // no hands adds nothing.
            if (HandPlayListrule == "1" && holdHandPlayTypePkList != null && holdHandPlayTypePkList.Length > 0)
            {
                //按照指定生成列表,指定规则
                for (int i = 0; i < holdHandPlayTypePkList.Length; i++)
                {
                    if (!string.IsNullOrEmpty(holdHandPlayTypePkList[i]))
                    {
                        var bathlistcome = HandManager.Instance.GetHandInfoModelList(DataExtensions.ConvertStringToInt(holdHandPlayTypePkList[i]));
                        if (bathlistcome != null && bathlistcome.Count > 0)
                        {
                            holdBathlistcomeRuledata.AddRange(bathlistcome);
                        }
                    }
                }
            }
            else
            {
                // Otherwise every hand from GetHandModelList is eligible.
                holdBathlistcomeRuledata = HandManager.Instance.GetHandModelList();
            }
            //获取排队钟列表
            var linelist = BathCenterLineUpManager.Instance.GetBathCenterLineUpList();
            if (linelist == null || linelist.Count == 0)
            { return; }
            List<base_hand_line_up> LineModelList = new List<base_hand_line_up>();
            //过滤没播放的客人
            //等待的
            var QueueModellist = linelist.Where(x => x.i_state == 0 || x.i_state == 2).ToList();
            //当前播放的客人
            var BathUpRulelist = linelist.Where(x => x.i_state == 1).ToList();
            if (QueueModellist != null && QueueModellist.Count > 0)
            {
                // Waiting rows are ordered oldest first by creation time and placed before the
                // called rows, which are ordered by t_zantin_time.
                QueueModellist = QueueModellist.OrderBy(x => x.t_create_time.Value).ToList();
                // A queue row is kept only when its i_hand_pk matches the pk of some eligible
                // hand, so an empty eligible list hides every row.
                if (holdBathlistcomeRuledata != null && holdBathlistcomeRuledata.Count > 0)
                {

                    foreach (var holdBathCenterLineModel in QueueModellist)
                    {
                        //首先判断是否是自定义播放的手牌类型下面的
                        var BathCenterhandmodel = holdBathlistcomeRuledata.FirstOrDefault(x => x.pk == holdBathCenterLineModel.i_hand_pk);
                        if (BathCenterhandmodel == null)
                        {
                            continue;
                        }
                        LineModelList.Add(holdBathCenterLineModel);
                    }
                }
            }
            //当前叫号的手牌
            if (BathUpRulelist != null && BathUpRulelist.Count > 0)
            {
                BathUpRulelist = BathUpRulelist.OrderBy(x => x.t_zantin_time.Value).ToList();
                if (holdBathlistcomeRuledata != null && holdBathlistcomeRuledata.Count > 0)
                {
                    foreach (var holdBathCenterLineModel in BathUpRulelist)
                    {
                        //首先判断是否是自定义播放的手牌类型下面的
                        var BathCenterhandmodel = holdBathlistcomeRuledata.FirstOrDefault(x => x.pk == holdBathCenterLineModel.i_hand_pk);
                        if (BathCenterhandmodel == null)
                        {
                            continue;
                        }
                        LineModelList.Add(holdBathCenterLineModel);
                    }
                }
            }
            // Assigning a new collection, rather than adding to the cleared one, raises the
            // property change that rebinds the panel.
            BathCenterLinesList = new ObservableCollection<base_hand_line_up>(LineModelList);
            //如果存在选择项
            if (HoldBathCenterLineModel != null)
            {
                // Re-selects by pk because the rows are new objects. If the held row is no longer
                // in the line-up, this sets the selection to null while the held copy remains, so
                // the row is selected again if it comes back.
                SelectBathCenterLineModel = BathCenterLinesList.FirstOrDefault(x => x.pk == HoldBathCenterLineModel.pk);
            }
        }

        /// <summary>
        /// 加载工位布局
        /// </summary>
        private void Load_StaffListfunc()
        {
            // Refilled in place; an empty staff result returns early and leaves the grid empty.
            StaffInfoClassesList.Clear();
            //获取工位数据
            List<emp_staff_info> staffs = null;
            //是(1)关闭(2)开启
            string SelectGenderType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_gender_whole_or_sex_dep);
            string[] selectDepPks = null;
            int SelectGender = 0;
            // A setting of "1" filters by the department pks in the comma-separated
            // v_select_dep_show value, passing null when that value is empty. Any other value
            // loads all staff and then filters by gender.
            if (SelectGenderType == "1")
            {
                //启用了工位部位分类显示
                string holdTreatPart = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_dep_show);
                if (!string.IsNullOrEmpty(holdTreatPart))
                {
                    selectDepPks = holdTreatPart.Split(',');
                }
                staffs = EmployeeManager.Instance.GetEmployeeInfoModelLists(0, selectDepPks);
            }
            else
            {
                staffs = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                var Holdgender = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_gender_whole_or_boy_girl);
                if (Holdgender != null)
                {
                    SelectGender = int.Parse(Holdgender);
                    if (staffs != null)
                    {
                        // Gender setting 1 keeps i_gender 0, setting 2 keeps i_gender 1, and any
                        // other number keeps everyone.
                        if (SelectGender == 1)
                        {
                            staffs = staffs.Where(x => x.i_gender == 0).ToList();
                        }
                        else if (SelectGender == 2)
                        {
                            staffs = staffs.Where(x => x.i_gender == 1).ToList();
                        }
                    }
                }
            }
            if (staffs == null || staffs.Count == 0)
            {
                return;
            }
            // Only staff with i_js_flag 1 get a row.
            staffs = staffs.Where(x => x.i_js_flag == 1).ToList();
            foreach (var item in staffs)
            {
                StaffInfoClass holdinfoclass = new StaffInfoClass();
                //staffname
                holdinfoclass.StaffName = item.v_name + "(" + item.v_no + ")";
                holdinfoclass.StaffModel = item;
                // Appointment details are filled only for i_type 1 staff who have a prestore key.
                // If the prestore item is missing, the name stays blank while the start time may
                // still show.
                if (item.i_type == 1 && !string.IsNullOrEmpty(item.v_prestore_item_key))
                {
                    //显示预约钟信息、时间  预约信息 显示预约项目
                   var PrestorePackModel= BillsManager.Instance.GetPrestoreItemModel(item.v_prestore_item_key);
                    if (PrestorePackModel  != null)
                    {
                        holdinfoclass.PrestoreItem = PrestorePackModel;
                        holdinfoclass.PrestoreName = PrestorePackModel.v_item_name;
                    }
                    //上钟时间
                    if (item.t_alone_time.HasValue)
                    {
                        holdinfoclass.UpClock = item.t_alone_time.Value.ToString("yyyy-MM-dd HH:mm");
                    }
                }
                // Default queue text. It is replaced by the waiting or paused label plus the hand
                // number when this staff member's line-up row has state 2 or 3; other states keep
                // the default.
                holdinfoclass.BathCenterOrder = "无";
                //查询当前员工的排队信息
                var BathCenterBedLine = BathCenterLineUpManager.Instance.GetBathCenterLineUpModelToStaff(item.pk);
                if (BathCenterBedLine  != null)
                {
                    if (BathCenterBedLine.i_state == 2)
                    {
                        holdinfoclass.BathCenterOrder = "等待" + BathCenterBedLine.v_hand_no;
                    }
                    else if (BathCenterBedLine.i_state == 3)
                    {
                        holdinfoclass.BathCenterOrder = "暂停" + BathCenterBedLine.v_hand_no;
                    }
                }
                StaffInfoClassesList.Add(holdinfoclass);
                //恢复之前选择的员工
                if (HoldStaffInfoClass != null)
                {
                    // Runs after each added row, so once the loop finishes the selection rests on
                    // the matching row, or on null if there is no match.
                    SelectStaffInfo = StaffInfoClassesList.FirstOrDefault(x => x.StaffModel.pk == HoldStaffInfoClass.StaffModel.pk);
                }
            }

        }

        /// <summary>
        /// Click
        /// 事件
        /// btnQueue
        /// btnUnqueue
        /// btnAssistantEngineer
        /// btnRefresh
        /// btnSignOut
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        private void TouchButton_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves all the buttons. Dispatch uses the control Name, so a button
            // renamed in XAML falls through to the default case and does nothing.
            ZenrarenButtonEx holdbut = sender as ZenrarenButtonEx;
            if (holdbut == null)
            { return; }
            string holdName = holdbut.Name;
            switch (holdName)
            {
                //手牌查询
                case "btnQueue":
                    // Opens the hand lookup dialog in query mode, owned by the globally tracked
                    // current window rather than this one.
                    HandSelectInput holdwindow = new HandSelectInput(HandInputOperate.QueryHand);
                    holdwindow.Owner = StaticVariables.PublicVariables.CurrentWindow;
                    holdwindow.ShowDialog();
                    break;
                //退牌
                case "btnUnqueue":
                    // Needs a queue row picked in the panel and a yes answer to the confirmation
                    // before the row is deleted by pk.
                    if (SelectBathCenterLineModel == null)
                    {
                        MessageBoxHelper.MessageBoxShow("请先选择一条排队信息", "提示");
                        return;
                    }
                    string OperateDesc = "退牌操作  操作客牌：" + SelectBathCenterLineModel.v_hand_no;
                    if (!MessageBoxHelper.MessageBoxYesOrNo(OperateDesc, "提示"))
                    {
                        return;
                    }
                    BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(SelectBathCenterLineModel.pk);
                    //刷新列表排队中的列表
                    this.Load_StaffListfunc();
                    //刷新排队队列
                    this.LoadBathCenterListfunc();
                    break;

                //选工助
                //选择员工选择工位  
                case "btnAssistantEngineer":
                    bool Result = false;
                    emp_staff_info CurrentEmpModel = null;
                    // The picker opens preseeded with the grid's selected staff member when there
                    // is one.
                    if (SelectStaffInfo == null)
                    {
                        EmpSelectView AssistantEngineerWindow = new EmpSelectView(null);
                        AssistantEngineerWindow.ShowDialog();
                        Result = AssistantEngineerWindow.SelectResult;
                        CurrentEmpModel = AssistantEngineerWindow.CurrentEmpModel;
                    }
                    else
                    {
                        EmpSelectView AssistantEngineerWindow = new EmpSelectView(SelectStaffInfo.StaffModel);
                        AssistantEngineerWindow.ShowDialog();
                        Result = AssistantEngineerWindow.SelectResult;
                        CurrentEmpModel = AssistantEngineerWindow.CurrentEmpModel;
                    }
                    // Continues only when the picker reports a selection and returns an employee.
                    // The global current employee is assigned before the assistant window is
                    // created and shown modally.
                    if (Result && CurrentEmpModel != null)
                    {
                        //框体显示的界面路径，弹出选择技师界限
                        StaticVariables.PublicVariables.CurrentLoginEmp = CurrentEmpModel;
                        AssistantEngineerWindow StaffWindow = new AssistantEngineerWindow();
                        StaffWindow.Owner = this;
                        StaffWindow.ShowDialog();
                    }
                    break;
                //刷新
                case "btnRefresh":
                    this.Load_StaffListfunc();
                    this.LoadBathCenterListfunc();
                    break;
                //退出
                case "btnSignOut":
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        private void SearchTextStaffKey_OnSearch(object sender, SearchEventArgs e)
        {
            // Looks up a single employee by number and shows their details in a modal window owned
            // by this one.
            string staffNo = this.SearchTextStaffKey.Text;
            if (string.IsNullOrEmpty(staffNo))
            {
                MessageBoxHelper.MessageBoxShow("请输入员工编号", "提示");
            }
            else
            {
                emp_staff_info staff = EmployeeManager.Instance.GetEmployeeInfoVNoModel(staffNo);
                if (staff == null)
                {
                    MessageBoxHelper.MessageBoxShow("无当前员工查询信息", "提示");
                    return;
                }
                else
                {
                    InquireStaffWindow staWindow = new InquireStaffWindow();
                    staWindow.staffInfoModel = staff;
                    staWindow.Owner = this;
                    staWindow.ShowDialog();
                }
            }
        }

        private void WrapPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var holdWrapPanel = sender as WrapPanel;
            if (holdWrapPanel != null)
            {
                // Clicking a queue row's panel selects its bound row and stores it for
                // re-selection after the next reload. A panel whose DataContext is not a line-up
                // row sets both to null.
                SelectBathCenterLineModel = holdWrapPanel.DataContext as base_hand_line_up;
                HoldBathCenterLineModel = SelectBathCenterLineModel;
            }
        }

        /// <summary>
        /// 保存选择的工位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridSelectItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only non-null selections are stored, so clearing the grid selection during a reload
            // does not erase the held staff row.
            var holdSelectInfo = dataGridSelectItemList.SelectedItem as StaffInfoClass;
            if (holdSelectInfo != null)
            {
                HoldStaffInfoClass = holdSelectInfo;
            }
        }

    }
}
