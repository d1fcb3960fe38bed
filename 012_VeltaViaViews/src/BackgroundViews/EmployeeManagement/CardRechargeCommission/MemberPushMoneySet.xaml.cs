/*
 * Lets the user view and maintain card-sale and recharge commission settings, either per employee
 * or per duty (shift), in one window bound to itself. On load, duties are fetched on the UI thread
 * at Background priority and fill both a duty grid and a duty combo box, and a parameter setting
 * decides which of the two commission tabs is shown. Picking a duty in the combo box loads that
 * duty's employees. Changing the employee, the duty or the tab re-runs the commission query. The
 * add, edit, delete and copy actions open modal dialogs or call the business layer, and most of
 * them then run the query again so the commission grid stays current.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using FenteTia.Template;
using FenteTia.Controls.Buttons;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Log;
using System.Threading.Tasks;
using System.Windows.Threading;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CardRechargeCommission
{
    /// <summary>
    /// MemberPushMoneySet.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPushMoneySet : WindowBase
    {
        #region 属性

        /// <summary>
        /// Starts as Visible so the busy indicator shows from the moment the window opens until the
        /// first load finishes and sets it to Collapsed.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; this.OnPropertyChanged("IsBusyVisibility"); }
        }

        private List<base_duty_info> _dutyDataLists;
        /// <summary>
        /// Full duty list from the business layer, bound to the duty grid; its selection drives
        /// duty-based commission queries.
        /// </summary>
        public List<base_duty_info> DutyDataLists
        {
            get { return _dutyDataLists; }
            set { _dutyDataLists = value; this.OnPropertyChanged("DutyDataLists"); }
        }

        public base_duty_info selecedDutyData;
        public base_duty_info SelecedDutyData
        {
            get { return selecedDutyData; }
            set { selecedDutyData = value; this.OnPropertyChanged("SelecedDutyData"); }

        }

        /// <summary>
        /// Combo box source, built in LoadData as a placeholder entry followed by every loaded
        /// duty, so its index 0 is never a real duty.
        /// </summary>
        private List<base_duty_info> _cmbDutyDataLists = new List<base_duty_info>();
        public List<base_duty_info> CmbDutyDataLists
        {
            get { return _cmbDutyDataLists; }
            set { _cmbDutyDataLists = value; this.OnPropertyChanged("CmbDutyDataLists"); }
        }

        /// <summary>
        /// Bound combo selection; when the placeholder is chosen it holds the entry with pk 0.
        /// </summary>
        public base_duty_info cmbSelecedDutyData;
        public base_duty_info CmbSelecedDutyData
        {
            get { return cmbSelecedDutyData; }
            set { cmbSelecedDutyData = value; this.OnPropertyChanged("CmbSelecedDutyData"); }
        }

        private List<emp_staff_info> _employeeDataLists;
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return _employeeDataLists; }
            set { _employeeDataLists = value; this.OnPropertyChanged("EmployeeDataLists"); }
        }

        /// <summary>
        /// Selected employee; on tab index 0 this is the key for querying and adding commissions.
        /// </summary>
        public emp_staff_info selecedStaffData;
        public emp_staff_info SelectEmployeeData
        {
            get { return selecedStaffData; }
            set { selecedStaffData = value; this.OnPropertyChanged("SelectEmployeeData"); }

        }

        private List<emp_member_commission> _memberCardPushMoneyDataLists;
        public List<emp_member_commission> MemberCardPushMoneyDataLists
        {
            get { return _memberCardPushMoneyDataLists; }
            set { _memberCardPushMoneyDataLists = value; this.OnPropertyChanged("MemberCardPushMoneyDataLists"); }
        }

        /// <summary>
        /// Selected row in the commission grid; edit and delete both require it.
        /// </summary>
        public emp_member_commission selecedcardData;
        public emp_member_commission SelecedcardData
        {
            get { return selecedcardData; }
            set { selecedcardData = value; this.OnPropertyChanged("SelecedcardData"); }
        }

        #endregion

        #region 构造函数

        public MemberPushMoneySet()
        {
            InitializeComponent();
            // Binding paths in the markup resolve against this window's own properties.
            this.DataContext = this;
        }

        #endregion



        #region 窗体加载

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsBusyVisibility = Visibility.Visible;

                // BeginLoadWind marshals the actual work back to the dispatcher at Background
                // priority, so SetTabControl below runs first and the data arrives later.
                Task.Factory.StartNew(BeginLoadWind);

                #region NEW修改
                //判断是否存在,存在否显示相应界面
                SetTabControl();
                #endregion
            }
            catch (Exception ex)
            {
                string errorMesg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                LogHelper.WriteErrorLog(typeof(MemberPushMoneySet), "售卡充值员工提成加载失败：" + errorMesg, ex);
            }
        }

        /// <summary>
        /// 判断界面显示内容
        /// </summary>
        private void SetTabControl()
        {
            // Both branches hide one tab and select the other, so only one commission mode is
            // visible at a time.
            string staffOrDuty = EmployeeParameterSetting.
                GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            // Only the exact value "T" picks duty mode; a null, empty or any other value falls
            // through to employee mode.
            if (!string.IsNullOrEmpty(staffOrDuty) && staffOrDuty == "T")
            { 
                TabItemEmpComms.Visibility = Visibility.Collapsed;
                TabItemDutyComms.IsSelected = true;
            }
            else
            { 
                TabItemDutyComms.Visibility = Visibility.Collapsed;
                TabItemEmpComms.IsSelected = true;
            }
        }
        #endregion

        #region 加载相关数据

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Clearing first keeps a second load from stacking another placeholder and a
                // duplicate set of duties.
                CmbDutyDataLists.Clear();
                // Placeholder with pk 0 placed at index 0 so the combo box opens on a prompt
                // rather than on a real duty.
                var model = new base_duty_info() { pk = 0, v_name = "请选择班别", v_no = "99999" };
                CmbDutyDataLists.Add(model);
                comoboxDutyList.SelectedIndex = 0;

                // Duties are appended to the combo list only when at least one exists; with none,
                // the combo box holds just the placeholder.
                DutyDataLists = DutyManager.Instance.GetDutyInfoModelList();
                if (DutyDataLists != null && DutyDataLists.Count > 0)
                {
                    // Preselecting the first duty gives duty mode a selection to query
                    // immediately.
                    zenrarenDataGridDuty.SelectedIndex = 0;
                    CmbDutyDataLists.AddRange(DutyDataLists);
                }
            }
            catch (Exception ex)
            {
                string errorMesg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                LogHelper.WriteErrorLog(typeof(MemberPushMoneySet), "员工提成加载失败：" + errorMesg, ex);
            }
        }

        #region 查询数据

        /// <summary>
        /// 班别查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comoboxDutyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when the combo selection is cleared; the placeholder is not null, so
            // choosing it still reaches the lookup with pk 0.
            if (CmbSelecedDutyData == null)
                return;

            // Replaces the employee list for the chosen duty, then selects the first row, which in
            // turn triggers the commission query through the grid's selection events.
            EmployeeDataLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(CmbSelecedDutyData.pk);
            zenrarenDataGrid.SelectedIndex = 0;
            zenrarenDataGrid.Focus();
        }

        /// <summary>
        /// 查询售卡提成
        /// </summary>
        private void QueryMemberCardPushMoney()
        {
            // Tab index 0 means employee mode and 1 means duty mode; the index is captured here
            // and also passed to the business layer to tell the two kinds of key apart.
            var TabIndex = TabControlType.SelectedIndex;
            if (SelectEmployeeData == null && TabIndex == 0)
                return;

            if (SelecedDutyData == null && TabIndex == 1)
                return;

            // Set only after both guards pass, so an early return leaves the busy indicator as it
            // was.
            this.IsBusyVisibility = Visibility.Visible;

            // The task only schedules work back onto the dispatcher, so the query itself runs on
            // the UI thread; the outer catch covers scheduling failures only.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        try
                        {
                        // SelectEmployeeData and SelecedDutyData are read when this action runs,
                        // not when it was queued, so a selection change in between is what gets
                        // queried.
                        if (TabIndex == 0)
                        {
                            MemberCardPushMoneyDataLists = EmployeeManager.Instance.
                                GetEmpMemberCommissionModelLists(SelectEmployeeData.pk, TabIndex);
                        }
                        else
                        {
                            MemberCardPushMoneyDataLists = EmployeeManager.Instance.
                                GetEmpMemberCommissionModelLists(SelecedDutyData.pk,TabIndex);
                        }
                        this.IsBusyVisibility = Visibility.Collapsed;
                        }
                        catch (Exception innerEx)
                        {
                            this.IsBusyVisibility = Visibility.Collapsed;
                            string innerMesg = innerEx.InnerException != null ? innerEx.InnerException.Message : innerEx.Message;
                            LogHelper.WriteErrorLog(typeof(MemberPushMoneySet), "售卡充值员工或班次提成查询失败：" + innerMesg, innerEx);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // Clears the busy indicator here as well so a scheduling failure does not
                    // leave the window looking busy.
                    this.IsBusyVisibility = Visibility.Collapsed;
                    string errorMesg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    LogHelper.WriteErrorLog(typeof(MemberPushMoneySet), "售卡充值员工或班次提成查询失败：" + errorMesg, ex);
                }
            });

        }
        #endregion

        /// <summary>
        /// 增加售卡提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same index convention as the query: 0 requires an employee and 1 requires a duty
            // before the editor opens.
            var TabIndex = TabControlType.SelectedIndex;
            if (SelectEmployeeData == null && TabIndex == 0)
            {
                MessageBoxHelper.ShowErrorDialog("请您先选择员工后再增加售卡充值提成设置！", "确定");
                return;
            }

            if (SelecedDutyData == null && TabIndex == 1)
            {
                MessageBoxHelper.ShowErrorDialog("请您先选择班次后再增加售卡充值提成设置！", "确定");
                return;
            }

            // The editor receives the employee or the duty, and m_uEmp tells it which of the two
            // it was given.
            if (TabIndex == 0)
            {
                EditEmployeeMemberCommisson sendr = new EditEmployeeMemberCommisson(SelectEmployeeData)
                {
                    Owner = this,
                    m_uEmp = true
                };
                sendr.ShowDialog();
            }
            else
            {
                EditEmployeeMemberCommisson sendr = new EditEmployeeMemberCommisson(SelecedDutyData)
                {
                    Owner = this,
                    m_uEmp = false
                };
                sendr.ShowDialog();
            }

            // Runs after the modal dialog closes, whether or not anything was saved, so the grid
            // reflects any change.
            QueryMemberCardPushMoney();
            
        }

        /// <summary>
        /// 修改售卡提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Editing targets an existing commission row, so a selected row in the commission grid
            // is required.
            if (SelecedcardData == null)
            {
                MessageBoxHelper.ShowErrorDialog("请您在右侧选择会员卡，然后再进行编辑！", "确定");
                return;
            }
            // This constructor takes the commission row itself, so m_uEmp is left at its default.
            EditEmployeeMemberCommisson sendr = new EditEmployeeMemberCommisson(SelecedcardData)
            {
                Owner=this
            };
            sendr.ShowDialog();
            
            // Refreshes the grid after the modal editor closes.
            QueryMemberCardPushMoney();

        }
        /// <summary>
        /// 删除售卡提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelecedcardData == null)
            {
                MessageBoxHelper.ShowErrorDialog("请您在右侧选择会员卡，然后再进行删除！", "确定");
                return;
            }
            // Nothing is deleted unless the user confirms.
            if (MessageBoxHelper.ShowSureCancelDialog("您确定删除该会员卡提成到员工的设置吗？", "确定"))
            {
                // Reloads the record by pk; if it no longer exists the method ends without any
                // message.
                var memberCardmodel=EmployeeManager.Instance.GetEmpMemberModel(SelecedcardData.pk);
                if (memberCardmodel != null)
                {
                    // The local delete must succeed before the web-side delete runs, so a failed
                    // local delete leaves both sides untouched.
                    var result = EmployeeManager.Instance.DeleteEmpMember(memberCardmodel.pk);
                    if (result)
                    {
                        // The web-side delete uses the record's i_web_id, not its local pk, and
                        // its return value is not checked.
                        WebServiceManager.Instance.DeleteEmpMemCardRechargeCommission(memberCardmodel.i_web_id.ToString());
                        MessageBoxHelper.ShowErrorDialog("删除会员卡提成到员工成功。", "确定");
                        // Audit entry holds the current user's name and number and the deleted
                        // record's pk, for example "Name 删除了... 编号:001,主键:42".
                        string msgContent = string.Format(@"{0} 删除了卡充值提成员工或值班设置: 编号:{1},主键:{2}"
                                        , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memberCardmodel.pk
                                        );
                        SystemLogger.InsertLoggerToSystem("销售提成", msgContent);

                        // Refreshes so the deleted row disappears from the grid.
                        QueryMemberCardPushMoney();
                    }
                    else
                    {
                        MessageBoxHelper.ShowErrorDialog("删除会员卡提成到员工失败！", "确定");
                    }
                }                
            }
        }

        /// <summary>
        /// 双击编辑会员卡提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGridMoney_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the double-click point to find out what element lies under the cursor.
            System.Windows.Point pt = e.GetPosition(zenrarenDataGridMoney);
            var tempParent = zenrarenDataGridMoney.InputHitTest(pt);

            var dependencyObj = tempParent as DependencyObject;
            bool clickInDataRow = false;
            // Walks up the visual tree from the hit element; reaching a DataGridRow means the
            // click was on a data row rather than a header, empty space or scroll bar.
            while (dependencyObj != null)
            {
                if (dependencyObj is DataGridRow)
                {
                    clickInDataRow = true;
                    break;
                }
                dependencyObj = VisualTreeHelper.GetParent(dependencyObj);
            }

            // Only a double-click on a row opens the editor, reusing the edit handler with null
            // sender and arguments.
            if (clickInDataRow)
            {
                btnModify_Click(null, null);
            }
        }

        #region 员工会员卡充值提成操作
        /// <summary>
        /// 售卡选中项修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void emp_prod_menu_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            QueryMemberCardPushMoney();
        }
        #endregion
        #region 员工菜品提成操作

        /// <summary>
        /// 员工或班次改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tcType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QueryMemberCardPushMoney();
        }

        private void tabEmployeeOrDuty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QueryMemberCardPushMoney();
        }

        #endregion

        #region 复制员工或班次提成设置
        /// <summary>
        /// 复制按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Opens the copy dialog that matches the active tab, passing the current employee or
            // duty as the source; the grid is not queried again after it closes.
            if (TabControlType.SelectedIndex == 0)
            {
                // memberCom and itemType 0 select member-card commission settings as the data to
                // copy.
                EmployeeCommissionCopy wind = new EmployeeCommissionCopy()
                {
                    m_comParameter = EmployeeCommissionCopy.comParameter.memberCom,
                    m_model=SelectEmployeeData,
                    itemType=0,
                    Owner = this
                };
                wind.ShowDialog(); 
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                DutyCommissionCopy wind = new DutyCommissionCopy()
                {
                    m_comParameter = DutyCommissionCopy.comParameter.memberCom,
                    m_model=SelecedDutyData,
                    itemType=0,
                    Owner = this
                };
                wind.ShowDialog();
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs on a thread-pool thread only to queue LoadData on the dispatcher, because LoadData
        /// touches controls and bound lists that belong to the UI thread.
        /// </summary>
        private void BeginLoadWind()
        {
            // The busy indicator is cleared after LoadData returns, including when LoadData
            // catches and logs an error.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                LoadData();     //加载相关数据
                this.IsBusyVisibility = Visibility.Collapsed;
            }));
        }




    }
}
