/*
 * A dialog that creates or edits one commission tier for a staff member or a duty: a start–end
 * amount range paid either as a fixed amount or as a rate. The constructors choose which record
 * drives the dialog. Window_Loaded fills the controls only when editing. Save validates the input
 * and checks the range for overlap against the owner's other tiers through IsInnerUsed. It then
 * adds or updates the tier through EmployeeManager, notifies the web service and writes a system
 * log. After an add the fields clear for the next entry; after an update the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// EditPerformanceCommission.xaml 的交互逻辑
    /// </summary>
    public partial class EditPerformanceCommission : WindowBase
    {
        #region 编辑提成权限模型
        /// <summary>
        /// A non-null m_editModel puts the dialog in edit mode; null means a new tier is being
        /// added.
        /// </summary>
        public GarviTro.emp_performance_commission m_editModel;
        #endregion

        /// <summary>
        /// 员工对象
        /// </summary>
        public GarviTro.emp_staff_info m_staffModel;
        /// <summary>
        /// In add mode, m_uEmp decides whether m_staffModel or m_dutyModel supplies the owner, so
        /// the matching one must be set.
        /// </summary>
        public GarviTro.base_duty_info m_dutyModel;


        /// <summary>
        /// 岗位还是员工
        /// </summary>
        public bool m_uEmp;

        /// <summary>
        /// 编辑提成
        /// </summary>
        /// <param name="cType"></param>
        public EditPerformanceCommission(GarviTro.emp_performance_commission cType)
            : this()
            {
                // Chaining to this() runs first, so fields are reset and InitializeComponent has
                // run before the record is stored.
                m_editModel = cType;
            }


        public EditPerformanceCommission(GarviTro.emp_staff_info bType) : this()
        {
            m_staffModel = bType;
        }
        public EditPerformanceCommission(GarviTro.base_duty_info bType) : this()
        {
            m_dutyModel = bType;
        }

        public EditPerformanceCommission()
        {
            m_editModel = null;
            m_staffModel = null;
            m_dutyModel = null;
            // m_uEmp starts true and no constructor changes it; callers using the duty constructor
            // must set it to false before saving.
            m_uEmp = true;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_editModel != null)
            {
                textboxStartMoney.Text = m_editModel.f_start_money.ToString();
                textboxEndMoney.Text = m_editModel.f_end_money.ToString();
                // The stored type is used directly as the combo index, so an edited record needs a
                // non-null i_tc_type, because .Value throws on null.
                comboxType.SelectedIndex = m_editModel.i_tc_type.Value;
                // Type 0 shows the fixed-money panel; any other value shows the rate panel, the
                // same rule as comboxType_SelectionChanged.
                if (m_editModel.i_tc_type == 0)
                {
                    wrapMoney.Visibility = Visibility.Visible;
                    wrapRato.Visibility = Visibility.Hidden;

                    textboxCommissionMoney.Text = m_editModel.f_tc_money.ToString();

                }
                else
                {
                    wrapMoney.Visibility = Visibility.Hidden;
                    wrapRato.Visibility = Visibility.Visible;
                    textboxCommissionRato.Text = m_editModel.f_tc_rate.ToString();
                }
            }
            textboxStartMoney.Focus();
        }

        private void ClearData()
        {
            textboxStartMoney.Text = "";
            textboxEndMoney.Text = "";
            textboxCommissionMoney.Text = "";
            textboxCommissionRato.Text = "";
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            #region 验证输入值
            // Trim only rejects blank boxes; the numeric checks below use the controls'
            // InputValue.
            if (string.IsNullOrEmpty(textboxStartMoney.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入起步金额！", "提示");
                return;
            }

            if (string.IsNullOrEmpty(textboxEndMoney.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入终止金额！", "提示");
                return;
            }

            // Equal bounds pass, so a range such as 100~100 is accepted.
            if (this.textboxStartMoney.InputValue > this.textboxEndMoney.InputValue)
            {
                MessageBoxHelper.Show("区间金额不合法！", "提示");
                return;
            }

            bool bResult = IsInnerUsed();

            if (!bResult)
            {
                MessageBoxHelper.Show("当前提成方案存在金额区间覆盖！", "提示");
                return;
            }


            #endregion



            GarviTro.emp_performance_commission pcModel = null;


            // New tiers store the owner's pk in i_staff_pk for both owner kinds; i_type (0 staff,
            // 1 duty) tells them apart.
            if (m_editModel == null)//新增提成
            {
                pcModel = new GarviTro.emp_performance_commission();
                if (m_uEmp)
                {
                    pcModel.i_staff_pk = m_staffModel.pk;
                    pcModel.v_staff_name = m_staffModel.v_name;
                    pcModel.i_type = 0;//员工提成
                }
                else
                {
                    pcModel.i_staff_pk = m_dutyModel.pk;
                    pcModel.v_staff_name = m_dutyModel.v_name;
                    pcModel.i_type = 1;//岗位提成
                }
            }
            else
            {
                pcModel = m_editModel;
            }

            pcModel.i_tc_type = this.comboxType.SelectedIndex;

            // Only one of money and rate is kept: the other is zeroed, so switching an edited tier
            // from money to rate clears its old money value.
            if (this.comboxType.SelectedIndex == 0)
            {
                pcModel.f_tc_money = this.textboxCommissionMoney.InputValue;
                pcModel.f_tc_rate = 0;
            }
            else
            {
                pcModel.f_tc_money = 0;
                pcModel.f_tc_rate = this.textboxCommissionRato.InputValue;
            }

            pcModel.f_start_money = this.textboxStartMoney.InputValue;
            pcModel.f_end_money = this.textboxEndMoney.InputValue;

            if (m_editModel == null)
            {
                bResult = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddPerformanceCommission(pcModel);
                if (bResult)
                {
                    // The web service is notified only after the local add reports success.
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.ADDPerformanceCommission(pcModel.pk.ToString());
                    MessageBoxHelper.Show("添加操作已完成", "提示");

                    // The log always records f_tc_money, so for a rate tier it shows 0 as the
                    // commission amount.
                    string SysLog= string.Format("操作人：{0}/工号：{1} --- 添加提成方案 起止金额：{2}~{3},提成金额：{4}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, pcModel.f_start_money, pcModel.f_end_money, pcModel.f_tc_money);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("添加提成方案", SysLog,0);
                    // The window stays open and m_editModel stays null, so the next save adds
                    // another tier for the same owner.
                    ClearData();
                }
                else
                {
                    MessageBoxHelper.Show("数据处理失败，请重新尝试！", "提示");
                }
            }
            else
            {
                bResult = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdatePerformanceCommission(pcModel);
                if (bResult)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdatePerformanceCommission(pcModel.pk.ToString());
                    MessageBoxHelper.Show("修改操作已完成", "提示");

                    string SysLog = string.Format("操作人：{0}/工号：{1} --- 编辑提成方案 起止金额：{2}~{3},提成金额：{4}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, pcModel.f_start_money, pcModel.f_end_money, pcModel.f_tc_money);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("添加提成方案", SysLog,0);
                    // Editing is one-shot: a successful update closes the dialog.
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.Show("数据处理失败，请重新尝试！", "提示");
                }
            }
        }

        /// <summary>
        /// 判断编辑的提成是否冲突
        /// </summary>
        /// <returns></returns>
        private bool IsInnerUsed()
        {
            // True means no overlap was found; the save path treats false as a conflict.
            bool bresult = true;
            decimal dstartMoney = this.textboxStartMoney.InputValue;
            decimal dendMoney = this.textboxEndMoney.InputValue;

            List<GarviTro.emp_performance_commission> pcList = null;

            // In add mode, tiers are looked up by owner pk and type 0 or 1 taken from m_uEmp. In
            // edit mode, the stored i_staff_pk and i_type are used, with a null type read as 0.
            if (m_editModel == null)
            {
                if (m_uEmp)
                    pcList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetPerformanceCommissionModelLists(m_staffModel.pk, 0);
                else
                    pcList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetPerformanceCommissionModelLists(m_dutyModel.pk, 1);
            }
            else
            {
                pcList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetPerformanceCommissionModelLists(m_editModel.i_staff_pk.Value, m_editModel.i_type.GetValueOrDefault());
            }

            foreach (GarviTro.emp_performance_commission item in pcList)
            {
                // When editing, the tier being edited is skipped so it does not count as
                // overlapping itself.
                if (m_editModel != null)//编辑不与自身提成比较
                {
                    if (item.pk == m_editModel.pk)
                    {
                        continue;
                    }
                }


                // Bounds are inclusive. Against an existing 100–200: 150–300 hits this test,
                // 50–150 hits the next one and 50–300 hits the third. 200–300 also conflicts
                // because it shares the boundary 200, while 201–300 passes.
                if (dstartMoney >= item.f_start_money && dstartMoney <= item.f_end_money)
                {
                    bresult = false;
                    break;
                }
                else if (dendMoney >= item.f_start_money && dendMoney <= item.f_end_money)
                {
                    bresult = false;
                    break;
                }
                else if (dstartMoney <= item.f_start_money && dendMoney >= item.f_end_money)
                {
                    bresult = false;
                    break;
                }
            }
            return bresult;
        }

        private void comboxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before wrapRato is
            // assigned, so the handler returns early then.
            if (wrapRato == null)
            {
                return;
            }
            if (comboxType.SelectedIndex == 0)
            {
                wrapMoney.Visibility = Visibility.Visible;
                wrapRato.Visibility = Visibility.Hidden;
            }
            else
            {
                wrapMoney.Visibility = Visibility.Hidden;
                wrapRato.Visibility = Visibility.Visible;
            }
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter is handled here and moves focus to the next control, letting the user step
            // through the fields.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);

                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
            }
            // The base handler still runs for every key, including Enter after focus has moved.
            base.OnKeyDown(e);
        }

    }
}
