/*
 * Lets the operator choose a staff member and a billing time rule for a table, then either just
 * hands the choice back or records it against the table's order. Window_Loaded fills EmpStaffList
 * from the employee manager's list, filtered using the public fields set on the window. Choosing
 * an employee rebuilds TimeRulesList from that employee's default and optional rule keys, and
 * choosing a rule shows its details. The save handler checks both selections, acts on playerType,
 * and leaves the outcome in isFlag and, for openTable, in selectStaffModel and selectTimeModel.
 * The public fields are read only at load and save, so they have to be set before the window
 * loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// AddLaddderPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddLaddderPlayerWindow : WindowBase
    {

        /// <summary>
        /// 扶梯员
        /// </summary>
        public List<emp_staff_info> selectLadderPlayer = null;

        /// <summary>
        /// 是否保存
        /// </summary>
        public bool isFlag = false;

        /// <summary>
        /// 扶梯员工
        /// </summary>
        public emp_staff_info selectStaffModel = null;

        /// <summary>
        /// 选择的客户扶梯员
        /// </summary>
        public emp_staff_info selectStaffInfoModel = null;

        /// <summary>
        /// 计费规则
        /// </summary>
        public base_time_rules selectTimeModel = null;

        /// <summary>
        /// 员工列表数据绑定
        /// </summary>
        public List<emp_staff_info> EmpStaffList { get { return empStaffList; } set { empStaffList = value; OnPropertyChanged("EmpStaffList"); } }
        /// <summary>
        /// Only assigning EmpStaffList as a whole raises the change notification; editing this list
        /// in place does not.
        /// </summary>
        private List<emp_staff_info> empStaffList = new List<emp_staff_info>();
        /// <summary>
        /// The chosen employee. comboBoxLadderPlayer_SelectionChanged builds the rule list from it
        /// and the save handler writes it. It stays null when EmpStaffList is empty.
        /// </summary>
        public emp_staff_info SelectEmpStaffModel { get { return selectEmpStaffModel; } set { selectEmpStaffModel = value; OnPropertyChanged("SelectEmpStaffModel"); } }
        private emp_staff_info selectEmpStaffModel = null;

        /// <summary>
        /// 时间规则
        /// </summary>
        public List<base_time_rules> TimeRulesList { get { return timeRulesList; } set { timeRulesList = value; OnPropertyChanged("TimeRulesList"); } }
        /// <summary>
        /// Replaced as a whole in comboBoxLadderPlayer_SelectionChanged; when no rules exist at all
        /// it keeps the previous employee's list.
        /// </summary>
        private List<base_time_rules> timeRulesList = new List<base_time_rules>();
        /// <summary>
        /// The chosen rule. Its pk drives the detail panel, and its pk and v_name are stored with
        /// the saved record.
        /// </summary>
        public base_time_rules SelectTimeRuleModel { get { return selectTimeRuleModel; } set { selectTimeRuleModel = value; OnPropertyChanged("SelectTimeRuleModel"); } }
        private base_time_rules selectTimeRuleModel = null;

        /// <summary>
        /// 类型
        /// </summary>
        public AddLadderPlayerType playerType = AddLadderPlayerType.openTable;
        /// <summary>
        /// openTable only hands the choice back through the public fields; addLadderPlayer writes a
        /// bill_order_emp_time_rules record and changes the employee's i_type.
        /// </summary>
        public enum AddLadderPlayerType
        {
            openTable,//开台
            addLadderPlayer//扶梯
        }

        /// <summary>
        /// 选中的台桌
        /// </summary>
        public ListBoxsModel selectModel = null;


        /// <summary>
        /// 扶梯管理员
        /// </summary>
        public bool IsPlayerManager = false;


        /// <summary>
        /// 构造方法
        /// </summary>
        public AddLaddderPlayerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载时候加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Built locally and assigned once at the end, so the change notification for
            // EmpStaffList is raised only once.
            var staffList = new List<emp_staff_info>();
            List<emp_staff_info> empStaffInfoList = EmployeeManager.Instance.GetKongXianModelsList();
            // Read once for the whole loop; it only affects employees whose i_type is not fire.
            string setting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_allow_multiple_tables);
            if (empStaffInfoList != null && empStaffInfoList.Count > 0)
            {
                foreach (var item in empStaffInfoList)
                {
                    // Staff of type fire are kept unless they are already in selectLadderPlayer;
                    // the setting, manager flag and existing-record checks below do not apply to
                    // them.
                    if (item.i_type == (int)EmpStaffType.fire)
                    {
                        if (selectLadderPlayer != null && selectLadderPlayer.Count > 0)
                        {
                            var model = selectLadderPlayer.FirstOrDefault(p => p.pk == item.pk);
                            if (model != null)
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // When the setting is "1" and IsPlayerManager is false, every non-fire
                        // employee is dropped, so the list then holds fire staff only.
                        if (setting == "1")
                        {
                            if (!IsPlayerManager)
                            {
                                continue;
                            }
                        }
                        // An existing record for this employee on the selected table's order
                        // v_dd_no drops the employee. With no selected table, no Data or no order
                        // number, the check is skipped.
                        bill_order_emp_time_rules rules = null;
                        if (selectModel != null && selectModel.Data != null && selectModel.Data.v_dd_no != null)
                        {
                            rules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpStatusTimeRuleModel(item.pk, selectModel.Data.v_dd_no);
                        }
                        if (rules != null)
                        {
                            continue;
                        }
                        // Matching is by pk, so an employee already in selectLadderPlayer is left
                        // out even when it is a different object.
                        if (selectLadderPlayer != null && selectLadderPlayer.Count > 0)
                        {
                            var model = selectLadderPlayer.FirstOrDefault(p => p.pk == item.pk);
                            if (model != null)
                            {
                                continue;
                            }
                        }
                    }
                    staffList.Add(item);
                }
            }
            // An empty result leaves SelectEmpStaffModel null, and the save handler reports that.
            this.EmpStaffList = staffList;
            if (this.EmpStaffList != null && this.EmpStaffList.Count>0)
            {
                // If the preset employee was filtered out above, FirstOrDefault gives null and
                // nothing is selected; there is no fallback to the first entry.
                if (selectStaffInfoModel != null)
                {
                    this.SelectEmpStaffModel = this.EmpStaffList.FirstOrDefault(p => p.pk == selectStaffInfoModel.pk);
                }
                else
                {
                    this.SelectEmpStaffModel = this.EmpStaffList.FirstOrDefault();
                }
                
            }


        }

        /// <summary>
        /// 选择员工后加载信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxLadderPlayer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectEmpStaffModel == null) return;
            List<base_time_rules> rulesList = TimeRulesManager.Instance.GetTimeRulesModelList();
            List<base_time_rules> rules = new List<base_time_rules>();
            // When no rules exist at all, TimeRulesList and SelectTimeRuleModel keep their earlier
            // values.
            if (rulesList != null && rulesList.Count > 0)
            {
                // The employee's default rule, found by i_mr_jfgz_pk, goes first, so it is the one
                // preselected below.
                var m = rulesList.FirstOrDefault(r => r.pk == SelectEmpStaffModel.i_mr_jfgz_pk);
                if (m != null)
                {
                    rules.Add(m);
                }
                // v_kx_jfgz_pk holds comma-separated rule keys. For "3,,7", the empty middle entry
                // is skipped and rules 3 and 7 follow the default in that order. Keys with no
                // matching rule are ignored, a non-numeric entry makes int.Parse throw, and a key
                // equal to the default is added a second time.
                var ids = (SelectEmpStaffModel.v_kx_jfgz_pk ?? string.Empty).Split(',');
                if (ids != null && ids.Length > 0)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (string.IsNullOrEmpty(ids[i])) continue;
                        var model = rulesList.FirstOrDefault(r => r.pk == int.Parse(ids[i]));
                        if (model != null)
                        {
                            rules.Add(model);
                        }
                    }
                }

                this.TimeRulesList = rules;
                if (this.TimeRulesList != null && this.TimeRulesList.Count > 0)
                {
                    SelectTimeRuleModel = this.TimeRulesList.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 选择时间规则后加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The detail panel is left unchanged while no rule is selected.
            if (SelectTimeRuleModel == null) return;
            timingRulesInfoCtrl.LoadInfo(SelectTimeRuleModel.pk);
        }

        /// <summary>
        /// 确定添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Both selections are required before either mode proceeds; a missing one shows a
            // message and keeps the window open.
            if (SelectEmpStaffModel == null)
            {
                MessageBoxHelper.ShowAndAutoHide("可点扶梯员不能为空", "提示");
                return;
            }
            if (SelectTimeRuleModel == null)
            {
                MessageBoxHelper.ShowAndAutoHide("计费规则不能为空", "提示");
                return;
            }
            switch (playerType)
            {
                case AddLadderPlayerType.openTable:
                    // openTable persists nothing; the choice is only copied into the public result
                    // fields.
                    selectStaffModel = SelectEmpStaffModel;
                    selectTimeModel = SelectTimeRuleModel;
                    isFlag = true;
                    this.Close();
                    break;
                case AddLadderPlayerType.addLadderPlayer:
                    // Without a selected table there is no order to attach to, so the window
                    // closes with isFlag false.
                    if (selectModel == null)
                    {
                        isFlag = false;
                        this.Close();
                        return;
                    }
                    bill_order_emp_time_rules model = new bill_order_emp_time_rules();
                    model.v_dd_no = selectModel.Data.v_dd_no;
                    // Creation time and kaitai time hold the same instant.
                    model.t_create_time = DateTime.Now;
                    model.t_kaitai_time = model.t_create_time;
                    model.v_jfgz_name = SelectTimeRuleModel.v_name;
                    model.v_operator = PublicVariables.CurrentUser.v_name;
                    model.i_operator_pk = PublicVariables.CurrentUser.pk;
                    model.i_room_pk = selectModel.Data.pk;
                    model.i_jfgz_pk = SelectTimeRuleModel.pk;
                    model.i_emp_pk = SelectEmpStaffModel.pk;
                    // v_guid gets a fresh value for every saved record.
                    model.v_guid = Guid.NewGuid().ToString();
                    // The record is added first. The employee's i_type is then set to
                    // makeAppointment and saved, and the two log entries are written last.
                    BillOrderEmpTimeRuleManager.Instance.AddBillOrderEmpTimeRule(model);
                    SelectEmpStaffModel.i_type = (int)EmpStaffType.makeAppointment;
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(SelectEmpStaffModel);
                    EmpMcbManager.EmpSystemLoggerMessage(SelectEmpStaffModel, null, "开台，直接扶梯扣取单台");
                    string log = string.Format("操作人：{0}【{1}】开台由{2},扶梯。单台编号【{3}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectEmpStaffModel.v_name, selectModel.Data.v_dd_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("开台扶梯扣取时长", log, 0);
                    // isFlag ends true only after a successful save, in either mode.
                    isFlag = true;
                    this.Close();
                    break;
                default:
                    break;
            }
        }
    }
}
