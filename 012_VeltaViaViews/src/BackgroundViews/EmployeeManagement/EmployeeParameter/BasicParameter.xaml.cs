/*
 * Edits the staff-management settings for commission and performance. Four check boxes and three
 * combo boxes each map to one stored key through EmployeeParameterSetting. On load the window
 * fills the combo boxes, refreshes the cached settings, copies each stored value into its matching
 * m_i_ field and control, and then adjusts the view for the running software version. The fields
 * keep the last loaded or written value, so saving compares each control with its field and writes
 * only the keys that changed, handing each one to web sync. Save then refreshes the settings
 * cache, logs the change under the current user and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeParameter
{
    /// <summary>
    /// 基础设置
    /// </summary>
    public partial class BasicParameter : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 员工提成是否区分套餐界面相关 
        /// </summary>
        public int m_i_staff_commission_differentiate_divide_card;

        /// <summary>
        /// 计算工资成本时员工提成是否区分套餐
        /// </summary>
        public int m_i_staff_commission_cost_differentiate_divide_card;

        /// <summary>
        /// 经营业绩计入方式
        /// </summary>
        public int m_i_salary_project_distinguish_product_sales;

        /// <summary>
        /// 营业账目计入绩效
        /// </summary>
        public int m_i_staff_handle_card_prepaid_phone_set_change_performance;

        /// <summary>
        /// 员工服务类型是否记入员工绩效
        /// </summary>
        public int m_i_enabled_commission;

        /// <summary>
        /// 员工是否记入员工提成绩效
        /// </summary>
        public int m_i_enabled_staff_or_Duty_commission;

        /// <summary>
        /// 会员项目指定员工是否记入员工提成绩效
        /// </summary>
        public int m_i_enabled_member_staff_or_Duty_commission;

        /// <summary>
        /// 员工服务业绩是否计提成
        /// </summary>
        public int m_i_enabled_performance_staff_or_Duty_commission;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BasicParameter() 
        {
            // Every field starts at 0, so a key that is missing or unreadable at load compares as
            // 0 on save. A check box left unchecked then writes nothing, while a checked one
            // writes "1".
            this.m_i_staff_commission_differentiate_divide_card = 0;
            this.m_i_staff_commission_cost_differentiate_divide_card = 0;
            this.m_i_salary_project_distinguish_product_sales = 0;
            this.m_i_staff_handle_card_prepaid_phone_set_change_performance = 0;
            this.m_i_enabled_commission = 0;
            this.m_i_enabled_staff_or_Duty_commission = 0;
            this.m_i_enabled_member_staff_or_Duty_commission = 0;
            this.m_i_enabled_performance_staff_or_Duty_commission = 0;
            
            //加载控件
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //员工提成类型
            cmbEmpCommissionType.Items.Add("员工提成");
            // The stored setting is the item's position, so the order of these Add calls fixes
            // what each stored number means: 0, 1 and 2 for this box.
            cmbEmpCommissionType.Items.Add("岗位提成-不关联员工");
            cmbEmpCommissionType.Items.Add("岗位提成-关联员工");
            // Index 2 is what shows when the key is missing or unreadable. Because the field stays
            // 0 in that case, saving without touching this box writes "2" for the key.
            cmbEmpCommissionType.SelectedIndex = 2;

            //员工服务业绩计入
            cmbEmpComPerforType.Items.Add("员工提成");
            cmbEmpComPerforType.Items.Add("岗位提成-不关联员工");
            // This list has two entries, so only stored values 0 and 1 name an item here, and the
            // same holds for cmbEmpComMemberType below.
            cmbEmpComPerforType.SelectedIndex = 0;

            //会员指定项目计入
            cmbEmpComMemberType.Items.Add("员工提成");
            cmbEmpComMemberType.Items.Add("岗位提成-不关联员工");
            // The combo boxes are filled and given defaults before LoadBasicParameter runs. That
            // way a stored index selects an item that exists, and a missing key leaves the default
            // in place. The settings are refreshed before the keys are read so the reads see
            // current values.
            cmbEmpComMemberType.SelectedIndex = 0;

            //加载缓存参数
            ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();
            //初始化基础设置
            LoadBasicParameter();
            //设置基础参数值
            SetBaseParameterView();
        }

        /// <summary>
        /// 设置基础参数内容
        /// </summary>
        private void LoadBasicParameter() {
            // A key whose value is not a number is skipped like a missing key, so it keeps its
            // default on screen and its field stays 0, and the keys after it still load.
            try
            {
                //计算员工提成
                #region 员工提成是否区分套餐
                //员工提成是否区分套餐
                string i_staff_commission_differentiate_divide_card = 
                    ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
                // TryParse writes the field directly through out and sets it to 0 when parsing
                // fails. The int.Parse that follows only repeats the value already parsed.
                if (i_staff_commission_differentiate_divide_card != null && int.TryParse(i_staff_commission_differentiate_divide_card, out m_i_staff_commission_differentiate_divide_card))
                {
                    //数据格式为 true = "1"  false = "0"
                    m_i_staff_commission_differentiate_divide_card = int.Parse(i_staff_commission_differentiate_divide_card);
                    // Only 1 and 0 change the check box. Any other number, say 2, stays in the
                    // field while the box keeps its XAML state, so the next save sees 0 or 1
                    // differ from 2 and rewrites the key.
                    if (m_i_staff_commission_differentiate_divide_card == 1)
                    {
                        checkboxDistinguishCard.IsChecked = true;
                    }
                    else if (m_i_staff_commission_differentiate_divide_card == 0)
                    {
                        checkboxDistinguishCard.IsChecked = false;
                    }
                }
                #endregion

                #region 计算工资成本时员工提成是否区分套餐
                //工资成本
                string i_staff_commission_cost_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.
                    GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card);
                // Same parse and 1/0 mapping as the first key. SetBaseParameterView may hide this
                // box after loading, but it is still filled here and still compared on save.
                if (i_staff_commission_cost_differentiate_divide_card != null && int.TryParse(i_staff_commission_cost_differentiate_divide_card, out m_i_staff_commission_cost_differentiate_divide_card))
                {
                    //数据格式为 true = "1"  false = "0"
                    m_i_staff_commission_cost_differentiate_divide_card = int.Parse(i_staff_commission_cost_differentiate_divide_card);
                    if (m_i_staff_commission_cost_differentiate_divide_card == 1)
                    {
                        checkboxCostDistinguishCard.IsChecked = true;
                    }
                    else if (m_i_staff_commission_cost_differentiate_divide_card == 0)
                    {
                        checkboxCostDistinguishCard.IsChecked = false;
                    }
                }
                #endregion

                //计算部门耗材
                #region 经营业绩计入方式
                //经营业绩
                string i_salary_project_distinguish_product_sales = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.
                    GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_salary_project_distinguish_product_sales);
                // Maps this key onto checkboxSalaryDistinguishGoodsSell with the same 1/0 rule as
                // the boxes above.
                if (i_salary_project_distinguish_product_sales != null && int.TryParse(i_salary_project_distinguish_product_sales, out m_i_salary_project_distinguish_product_sales))
                {
                    //数据格式为 true = "1"  false = "0"
                    m_i_salary_project_distinguish_product_sales = int.Parse(i_salary_project_distinguish_product_sales);
                    if (m_i_salary_project_distinguish_product_sales == 1)
                    {
                        checkboxSalaryDistinguishGoodsSell.IsChecked = true;
                    }
                    else if (m_i_salary_project_distinguish_product_sales == 0)
                    {
                        checkboxSalaryDistinguishGoodsSell.IsChecked = false;
                    }
                }
                #endregion

                #region 营业账目计入绩效
                //预充值卡开卡类项目录入操作是否不记入绩效
                string i_staff_handle_card_prepaid_phone_set_change_performance =
                    ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.
                    GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_handle_card_prepaid_phone_set_change_performance);
                // Maps this key onto checkboxRechargeChangePerformance with the same 1/0 rule.
                if (i_staff_handle_card_prepaid_phone_set_change_performance != null && int.TryParse(i_staff_handle_card_prepaid_phone_set_change_performance, out m_i_staff_handle_card_prepaid_phone_set_change_performance))
                {
                    //数据格式为 true = "1"  false = "0"
                    m_i_staff_handle_card_prepaid_phone_set_change_performance = int.Parse(i_staff_handle_card_prepaid_phone_set_change_performance);
                    if (m_i_staff_handle_card_prepaid_phone_set_change_performance == 1)
                    {
                        checkboxRechargeChangePerformance.IsChecked = true;
                    }
                    else if (m_i_staff_handle_card_prepaid_phone_set_change_performance == 0)
                    {
                        checkboxRechargeChangePerformance.IsChecked = false;
                    }
                }
                #endregion

                #region 员工提成绩效相关
                //员工服务类型是否记入员工绩效(员工提成绩效相关)
                string i_enabled_staff_or_Duty_commission = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.
                    GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
                if (i_enabled_staff_or_Duty_commission != null && int.TryParse(i_enabled_staff_or_Duty_commission, out m_i_enabled_staff_or_Duty_commission))
                {
                    m_i_enabled_staff_or_Duty_commission = int.Parse(i_enabled_staff_or_Duty_commission);
                    // The parsed number becomes the selected index as it is, so 0, 1 and 2 select
                    // the three entries added in Window_Loaded.
                    cmbEmpCommissionType.SelectedIndex = m_i_enabled_staff_or_Duty_commission;
                }
                #endregion

                #region 岗位提成绩效相关
                //员工是否记入员工提成绩效(岗位提成绩效相关)
                string i_enabled_member_staff_or_Duty_commission = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
                // This key also skips an empty string. The other keys skip an empty value through
                // int.TryParse.
                if (!string.IsNullOrEmpty(i_enabled_member_staff_or_Duty_commission) && int.TryParse(i_enabled_member_staff_or_Duty_commission, out m_i_enabled_member_staff_or_Duty_commission))
                {
                    m_i_enabled_member_staff_or_Duty_commission= int.Parse(i_enabled_member_staff_or_Duty_commission);
                    // Indexes 0 and 1 select the two entries of this box.
                    cmbEmpComMemberType.SelectedIndex = m_i_enabled_member_staff_or_Duty_commission;
                }
                #endregion

                #region 员工服务业绩计提成
                //员工服务业绩是否计提成
                string i_enabled_performance_staff_or_Duty_commission = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);
                if (i_enabled_performance_staff_or_Duty_commission != null && int.TryParse(i_enabled_performance_staff_or_Duty_commission, out m_i_enabled_performance_staff_or_Duty_commission))
                {
                    m_i_enabled_performance_staff_or_Duty_commission = int.Parse(i_enabled_performance_staff_or_Duty_commission);
                    // Same index mapping for cmbEmpComPerforType, whose two entries are indexes 0
                    // and 1.
                    cmbEmpComPerforType.SelectedIndex = m_i_enabled_performance_staff_or_Duty_commission;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one. An exception from any key
                // ends the try, so every key after it keeps its on-screen default and its field
                // keeps 0.
                string ex_msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(BasicParameter), "初始化员工基本设置异常：" + ex_msg, ex);
            }
        }

        /// <summary>
        /// 保存按钮绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            //判断录入的值是否为空
            bool bb= IsSettingValueForNull();

            // IsSettingValueForNull writes the changed keys itself. Only after it returns true
            // does the handler refresh the cache, write the system log entry and close.
            if (!bb)
            {
                return;
            }
            else
            {
                //更新缓存
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();
                //设置日志
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(VeltaVia.Modules.LogManager.SystemLogger.S_SYS_UPDATA_BASE_INS_PARSE,
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "修改基础设置参数！", 0);
                
                //关闭窗体
                Close();
            }
        }

        /// <summary>
        /// 保存本窗体
        /// </summary>
        /// <returns></returns>
        private bool IsSettingValueForNull()
        {
            bool binfo = true;

            // The four check box blocks reuse newvalue. Each block sets it to 1 for a checked box
            // and to 0 otherwise, and a null IsChecked counts as 0.
            int newvalue;

            #region 提成是否区分套餐
            //获得录入数据true/false
            if (checkboxDistinguishCard.IsChecked == true)
            {
                //员工提成是否区分套餐界面赋值相关
                newvalue = 1;
            }
            else
            {
                newvalue = 0;
            }
            // Only a changed value is written. The field, the stored key and the web sync call are
            // updated together. For example, loaded 0 and box now checked: newvalue 1 differs, so
            // "1" is stored. Loaded 1 and still checked: nothing is written.
            if (newvalue != m_i_staff_commission_differentiate_divide_card)
            {
                m_i_staff_commission_differentiate_divide_card = newvalue;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card, newvalue.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
            }
            #endregion

            #region 计算成本时提成是否否区分套餐
            //获得录入数据true/false
            if (this.checkboxCostDistinguishCard.IsChecked == true)
            {
                //员工提成是否区分套餐界面赋值相关
                newvalue = 1;
            }
            else
            {
                newvalue = 0;
            }
            // Same compare-and-write for the cost key. A hidden box still takes part with its
            // loaded state.
            if (newvalue != m_i_staff_commission_cost_differentiate_divide_card)
            {
                m_i_staff_commission_cost_differentiate_divide_card = newvalue;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card, newvalue.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card);
            }
            #endregion

            #region 经营业绩部门消耗品是否区分会员卡
            //获得录入数据true/false
            if (this.checkboxSalaryDistinguishGoodsSell.IsChecked == true)
            {
                newvalue = 1;
            }
            else
            {
                newvalue = 0;
            }
            // Same compare-and-write for the business performance key.
            if (newvalue != m_i_salary_project_distinguish_product_sales)
            {
                m_i_salary_project_distinguish_product_sales = newvalue;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_salary_project_distinguish_product_sales, newvalue.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_salary_project_distinguish_product_sales);
            }
            #endregion

            #region 营业账目计入绩效
            //获得录入数据
            if (this.checkboxRechargeChangePerformance.IsChecked == true)
            {
                newvalue = 1;
            }
            else
            {
                newvalue = 0;
            }
            // Same compare-and-write for the account performance key.
            if (newvalue != m_i_staff_handle_card_prepaid_phone_set_change_performance)
            {
                m_i_staff_handle_card_prepaid_phone_set_change_performance = newvalue;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_handle_card_prepaid_phone_set_change_performance, newvalue.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_handle_card_prepaid_phone_set_change_performance);
            }
            #endregion

            #region 员工提成绩效相关
            //计算员工类型提成
            int emp_calStyle = cmbEmpCommissionType.SelectedIndex;
            // The combo box's SelectedIndex is stored as the value. When the key was missing, the
            // field stayed 0 and the default index 2 gets written on the first save. With no item
            // selected, SelectedIndex is -1 and that is the number compared and written.
            if (emp_calStyle != m_i_enabled_staff_or_Duty_commission)
            {
                m_i_enabled_staff_or_Duty_commission = emp_calStyle;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission, emp_calStyle.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            }
            #endregion

            #region 岗位提成绩效
            //指定会员计算员工类型提成
            int emp_calMemberStyle = cmbEmpComMemberType.SelectedIndex;
            // Same index compare-and-write for the member combo box, whose entries are 0 and 1.
            if (emp_calMemberStyle != m_i_enabled_member_staff_or_Duty_commission)
            {
                //设置数据
                m_i_enabled_member_staff_or_Duty_commission = emp_calMemberStyle;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission, emp_calMemberStyle.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            }
            #endregion

            #region 员工提成绩效
            //员工服务业绩计提成
            int emp_calPerforStyle = cmbEmpComPerforType.SelectedIndex;
            // Same index compare-and-write for the service performance combo box.
            if (emp_calPerforStyle != m_i_enabled_performance_staff_or_Duty_commission)
            {
                m_i_enabled_performance_staff_or_Duty_commission = emp_calPerforStyle;
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.SetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission, emp_calPerforStyle.ToString());
                //同步数据到web
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddBaseEmpParams(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);
            }
            #endregion

            return binfo;
        }

        /// <summary>
        /// 界面设置查询条件
        /// </summary>
        private void SetBaseParameterView()
        {
            // Picks the layout by CurrentSoftVersion. Common, HBinOne and HBFinace keep the window
            // as designed, and so does any version not listed.
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.Common:
                case GarviTro.VersionManager.SoftVersionType.HBinOne:
                    break;
                case GarviTro.VersionManager.SoftVersionType.TZXCommonGoldVip:
                case GarviTro.VersionManager.SoftVersionType.Edition:
                case GarviTro.VersionManager.SoftVersionType.CLIPPER:
                case GarviTro.VersionManager.SoftVersionType.TZXCommon:
                    // Collapsing only hides the box. Its loaded state is still compared and saved.
                    // Tab index 1 is the second tab.
                    checkboxCostDistinguishCard.Visibility = Visibility.Collapsed;
                    this.TabControlParameter.SelectedIndex = 1;
                    break;
                case GarviTro.VersionManager.SoftVersionType.HBFinace:
                    break;
            }
        }
    }
}
