/*
 * Lets the user assign time rules to one employee: a default rule, a set of additional checked
 * rules, and an amount-or-ratio setting, which it then writes back through EmployeeManager. When
 * empModel is set before the window loads, only that employee is edited and its stored rule codes
 * are pre-checked. Otherwise the employee combo lists candidates from EmployeeManager. The Loaded
 * handler fills CheckedItemCodes and then calls BindDataGrid, which turns TimeRulesManager's rules
 * into checkable rows. The check-box handlers keep IsCheckedAllItem in step with those rows, and
 * the save handler joins the checked rows into comma-separated pk and name strings on the employee
 * record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.SparringFunction
{
    /// <summary>
    /// EditSparringTimeRuleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditSparringTimeRuleWindow : WindowBase
    {
        /// <summary>
        /// When set before loading, the window edits this employee: the combo holds only it and is
        /// disabled, its rule codes are pre-checked and its i_mr_jfgz_pk is preselected as the
        /// default rule; when null, a choice list is loaded instead.
        /// </summary>
        public emp_staff_info empModel;
        /// <summary>
        /// 绑定人员下拉
        /// </summary>
        private List<emp_staff_info> _EmpDataLists;

        public List<emp_staff_info> EmpDataLists {
            get { return _EmpDataLists; }
            set
            {
                _EmpDataLists = value;
                this.OnPropertyChanged("EmpDataLists");
            }
        }

        /// <summary>
        /// 绑定时间规则下拉
        /// </summary>
        private List<base_time_rules> _TimeRuleDataLists;

        public List<base_time_rules> TimeRuleDataLists
        {
            get { return _TimeRuleDataLists; }
            set
            {
                _TimeRuleDataLists = value;
                this.OnPropertyChanged("TimeRuleDataLists");
            }

        }

        /// <summary>
        /// 绑定时间规则选择下拉
        /// </summary>
        private ObservableCollection<DataGridSelectModel> _TimeRuleSelectDataLists;

        public ObservableCollection<DataGridSelectModel> TimeRuleSelectDataLists
        {
            get { return _TimeRuleSelectDataLists; }
            set
            {
                _TimeRuleSelectDataLists = value;
                this.OnPropertyChanged("TimeRuleSelectDataLists");
            }

        }
        
        /// <summary>
        /// Rule pks to tick when the grid rows are built; filled only in the Loaded handler from
        /// empModel.v_kx_jfgz_pk.
        /// </summary>
        List<int> CheckedItemCodes; 
        #region 构造

		public EditSparringTimeRuleWindow()
        {
            InitializeComponent();
            _EmpDataLists = new List<emp_staff_info>();
            _TimeRuleSelectDataLists = new ObservableCollection<DataGridSelectModel>();
            CheckedItemCodes = new List<int>();
            IsCheckedAllItem = false;
            // XAML bindings resolve against this window's own properties, so the notifying setters
            // above drive the combos, grid and header check box.
            this.DataContext = this;
        }

        private bool _isCheckedAllItem;

        public bool IsCheckedAllItem
        {
            get { return _isCheckedAllItem; }
            set
            {
                _isCheckedAllItem = value;
                this.OnPropertyChanged("IsCheckedAllItem");
            }
        }

        public EditSparringTimeRuleWindow(string Name)
            : this()
        {
            this.Title = "编辑人员积分计量规则";
        }

        #endregion

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Item order matters: index 0 is amount and 1 is ratio, and SelectedIndex is saved as
            // i_tc_type and read back from it in cmbEmpInfo_SelectionChanged.
            this.cmbTcSetting.Items.Add("金额");
            this.cmbTcSetting.Items.Add("比例");
            this.cmbTcSetting.SelectedIndex = 0;
            // The handler is attached after index 0 is set, so it fires later when
            // cmbEmpInfo_SelectionChanged switches the type to an employee's stored i_tc_type.
            this.cmbTcSetting.SelectionChanged += cmbTcSetting_SelectionChanged;
            //初始化复选规则
            CheckedItemCodes.Clear();

            if (empModel != null)
            {
                textBoxNo.IsReadOnly = true;
                EmpDataLists.Add(empModel);
                cmbEmpInfo.SelectedIndex = 0;
                cmbEmpInfo.IsEnabled = false;
                //获取
                string[] str = empModel.v_kx_jfgz_pk.Split(',');
                if (str != null && str.Length > 0)
                {
                    for (int i = 0; i < str.Length; i++)
                    {
                        CheckedItemCodes.Add(str[i].ConvertStringToInt());
                    }
                }
            }
            else
            {
                // Candidates are employees whose i_mr_jfgz_pk is 0 and whose v_mr_jfgz_name is not
                // "尚未设置"; the argument 0 is passed as is.
                EmpDataLists = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0).Where(e1=>e1.i_mr_jfgz_pk==0 && e1.v_mr_jfgz_name !="尚未设置").ToList();
                if (EmpDataLists == null || EmpDataLists.Count == 0)
                {
                    MessageBoxHelper.Instance.Show("没有可选的人员", "提示");
                    // With no candidates the rule grid is never bound.
                    return;
                }
                // Selecting the first employee raises cmbEmpInfo_SelectionChanged, which fills the
                // number, gender and amount/ratio fields.
                this.cmbEmpInfo.SelectedIndex = 0;
            }
            BindDataGrid();

        }

        #region 绑定纪时规则
        /// <summary>
        /// 绑定规则
        /// </summary>
        private void BindDataGrid()
        {
            // Reloads all rules each call, so it also serves to refresh after a rule is added.
            this.TimeRuleDataLists = TimeRulesManager.Instance.GetTimeRulesModelList();
            //默认开始规则
            if (TimeRuleDataLists != null && TimeRuleDataLists.Count > 0)
            {
                if (empModel != null)
                {
                    // In edit mode the employee's current default rule is chosen by value rather
                    // than the first item.
                    this.cmbTimeRule.SelectedValue = empModel.i_mr_jfgz_pk;
                }
                else
                {
                    this.cmbTimeRule.SelectedIndex = 0;
                }
            }

            // Rows are rebuilt from scratch; a row is ticked only if its pk appears in
            // CheckedItemCodes.
            TimeRuleSelectDataLists.Clear();
            DataGridSelectModel model = null;
            foreach (var item in TimeRuleDataLists)
            {
                model = new DataGridSelectModel();
                if (CheckedItemCodes.Contains(item.pk))
                {
                    model.IsChecked = true;
                }
                else
                {
                    model.IsChecked = false;
                }
                model.RulesModel = item;
                TimeRuleSelectDataLists.Add(model);
            }
            if (TimeRuleSelectDataLists.Count > 0)
            {
                // Selecting the first row raises tzxDataGrid_SelectionChanged, so the detail
                // labels show that rule at once.
                tzxDataGrid.SelectedIndex = 0;
                // The header box is ticked only when no row is left unchecked; e.g. 3 rows all
                // ticked gives true, 2 of 3 gives false.
                DataGridSelectModel model2= TimeRuleSelectDataLists.FirstOrDefault(e => !e.IsChecked);
                if (model2 == null)
                {
                    IsCheckedAllItem = true;
                }
                else
                {
                    IsCheckedAllItem = false;
                }
            }
            
        }
        #endregion

        #region 全选
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxAll_Click(object sender, RoutedEventArgs e)
        {
            if (TimeRuleSelectDataLists == null || TimeRuleSelectDataLists.Count == 0)
                return;
            foreach (var item in TimeRuleSelectDataLists)
            {
                // Copies the header box's current value onto every row.
                item.IsChecked = IsCheckedAllItem;
            }
        }
        #endregion


        #region 新增规则

        /// <summary>
        /// 新增规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            TimingRulesInfo rulesInfoWindow = new TimingRulesInfo();
            rulesInfoWindow.Owner = this;
            rulesInfoWindow.ShowDialog();
            // After the modal dialog closes the rules are reloaded so a new rule appears; check
            // marks come again from CheckedItemCodes, not from the ticks made since loading.
            BindDataGrid();
        }

        #endregion

        #region 选择快速规则触发
        /// <summary>
        /// 选择快速规则触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindDataText();
        }

        private void BindDataText()
        {
            // Labels are reset to their prefixes first because the values below are appended with
            // +=; without this the text would pile up across selections.
            labTimingName.Content = "时间纪时规则:";
            labCreateTime.Content = "创建时间:";
            labCap.Content = "单次消费金额上限:";
            labelDiscount.Content = "会员充值折扣:";
            labelhyjf.Content = "返佣积分:";
            labelKimsVolume.Content = "快速入会余额:";
            labMinimum.Content = string.Empty;
            DataGridSelectModel model = tzxDataGrid.SelectedItem as DataGridSelectModel;
            if (model == null)
            {
                return;
            }

            labTimingName.Content += model.RulesModel.v_name;
            // A null t_create_time gives an empty string from ToString, so the date is only
            // appended when a value exists.
            if (!string.IsNullOrEmpty(model.RulesModel.t_create_time.ToString()))
            {
                labCreateTime.Content += model.RulesModel.t_create_time.Value.ToString("yyyy-MM-dd");
            }
            // Each of these flags shows the first phrase only when it equals 1; any other value
            // shows the second.
            labelDiscount.Content += (model.RulesModel.i_jfgz_discount == 1 ? "享受会员专属折扣" : "不享受会员折扣");
            labelhyjf.Content += (model.RulesModel.i_hy_jf == 1 ? "享受会员返佣积分" : "不返会员佣金积分");
            labelKimsVolume.Content += (model.RulesModel.i_djj == 1 ? "赠送会员余额" : "不赠送会员余额");
            // i_fyfd 0 means no cap is shown; otherwise the cap is f_fyfd_money.
            if (model.RulesModel.i_fyfd == 0)
            {
                labCap.Content += "无上限";
            }
            else
            {
                labCap.Content += model.RulesModel.f_fyfd_money.ToString();
            }
            if (model.RulesModel.i_xs_zdxf == 0)
            {
                labMinimum.Content += "最低消费:会员专属消费价";
            }
            else
            {
                labMinimum.Content += "最低消费:会员门槛消费有老会员规则限制";
            }
        }

        #endregion
       
        private void CheckBoxItem_Click(object sender, RoutedEventArgs e)
        {
            if (TimeRuleSelectDataLists == null || TimeRuleSelectDataLists.Count == 0)
                return;
            // Recomputes the header box after a single row is toggled, with the same rule used in
            // BindDataGrid.
            DataGridSelectModel model = TimeRuleSelectDataLists.FirstOrDefault(e1 => !e1.IsChecked);
            if (model == null)
            {
                IsCheckedAllItem = true;
            }
            else
            {
                IsCheckedAllItem = false;
            }
        }

        // 保存
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            emp_staff_info empItem = this.cmbEmpInfo.SelectedItem as emp_staff_info;
            if (empItem == null)
            {
                MessageBoxHelper.Instance.Show("请选择要设置的人员", "提示");
                return;
            }
            // The employee is looked up again by pk and the changes are written onto that result;
            // a null result stops the save.
            empItem = EmployeeManager.Instance.GetEmployeeInfoModel(empItem.pk);
            if (empItem == null)
            {
                MessageBoxHelper.Instance.Show("未知的人员信息", "提示");
                return;
            }
            base_time_rules sltRule = this.cmbTimeRule.SelectedItem as base_time_rules;
            if (sltRule == null)
            {
                MessageBoxHelper.Instance.Show("请选择人员使用的默认时间规则", "提示");
                return;
            }
            empItem.i_mr_jfgz_pk = sltRule.pk;
            empItem.v_mr_jfgz_name = sltRule.v_name;
            // Both lists are cleared before they are rebuilt from the checked rows.
            empItem.v_kx_jfgz_pk = "";
            empItem.v_kx_jfgz_name = "";
            int count = TimeRuleSelectDataLists.Where(e1 => e1.IsChecked).Count();
            // The limit counts all checked rows, including one matching the default rule that is
            // left out of the saved list below.
            if (count > 20)
            {
                MessageBoxHelper.Instance.Show("选择可使用的时间规则不能超过20个", "提示");
                return;
            }
            foreach (var item in TimeRuleSelectDataLists)
            {
                if (item.IsChecked)
                {
                    // The default rule is skipped so it is never stored in the additional lists as
                    // well.
                    if (item.RulesModel.pk == sltRule.pk)
                    {
                        //与默认选中项不能重复选择
                    }
                    else
                    {
                        empItem.v_kx_jfgz_pk += item.RulesModel.pk + ",";
                        empItem.v_kx_jfgz_name += item.RulesModel.v_name + ",";
                    }
                }
            }
            if (!string.IsNullOrEmpty(empItem.v_kx_jfgz_pk))
            {
                // Drops the trailing comma, e.g. checked pks 3, 5 and 7 with default 5 give
                // "3,7,", which becomes "3,7".
                empItem.v_kx_jfgz_pk = empItem.v_kx_jfgz_pk.Substring(0, empItem.v_kx_jfgz_pk.Length - 1);
                empItem.v_kx_jfgz_name = empItem.v_kx_jfgz_name.Substring(0, empItem.v_kx_jfgz_name.Length - 1);
            }
            //保存
            empItem.i_tc_type = this.cmbTcSetting.SelectedIndex;
            // Only the field for the chosen type keeps a value; the other is zeroed.
            if (this.cmbTcSetting.SelectedIndex == 0)
            {
                empItem.f_tc_money = this.textBoxTcMoneyOrTcBl.InputValue;
                empItem.i_tc_bl = 0;
            }
            else if (this.cmbTcSetting.SelectedIndex == 1)
            {
                empItem.f_tc_money= 0;
                // The cast drops any fraction of the entered ratio.
                empItem.i_tc_bl = (int)this.textBoxTcMoneyOrTcBl.InputValue;
            }
            // The record is updated before the log entry is written, and the window closes only
            // once both calls have returned.
            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empItem);
            //记录日志
            EmpMcbManager.EmpSystemLoggerMessage(empItem, null, "编辑员工时间规则");
            this.Close();
        }

        private void cmbEmpInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            emp_staff_info empItem = this.cmbEmpInfo.SelectedItem as emp_staff_info;
            if (empItem == null)
            {
                return;
            }
            this.textBoxNo.Text = empItem.v_no;
            this.textBoxSex.Text = (empItem.i_gender == 0 ? "男" : "女");
            // Setting the type index here raises cmbTcSetting_SelectionChanged when it differs,
            // which switches labels and input limits before the value is shown.
            this.cmbTcSetting.SelectedIndex = empItem.i_tc_type.Value;
            if (empItem.i_tc_type == 0)
            {
                this.textBoxTcMoneyOrTcBl.Text = empItem.f_tc_money.Value.ToString();
            }
            else if (empItem.i_tc_type == 1)
            {
                this.textBoxTcMoneyOrTcBl.Text = empItem.i_tc_bl.Value.ToString();
            }
        }

        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers, e.g. the row at index 0 is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// Upper limit applied to the input when ratio mode is chosen, paired with the "%" unit.
        /// </summary>
        int oneMax = 100;
        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbTcSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Amount mode takes decimals with no maximum; ratio mode takes whole numbers up to
            // oneMax.
            if (this.cmbTcSetting.SelectedIndex == 0)
            {
                this.labMoneyOrBl.Content = "请输入计量金额:";
                this.labUnit.Content = "铂特币";
                this.textBoxTcMoneyOrTcBl.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
                this.textBoxTcMoneyOrTcBl.Max = null;
            }
            else if (this.cmbTcSetting.SelectedIndex == 1)
            {
                this.labMoneyOrBl.Content = "请输入计量比例:";
                this.labUnit.Content = "%";
                this.textBoxTcMoneyOrTcBl.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Integer;
                this.textBoxTcMoneyOrTcBl.Max = oneMax;
            }
        }
    }
}
