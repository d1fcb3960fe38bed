/*
 * A WPF window for viewing and editing performance commission entries, either per employee or per
 * duty. On load it fills the duty grid and a duty filter combo, which starts with an "All" entry,
 * and that combo's selection drives the employee list. Selection changes in either grid or in the
 * tab control call SwitchDataView, which reloads PerformanceDataLists for the selected employee
 * (type 0) or duty (type 1) on the UI dispatcher while the busy indicator is shown. Add, modify
 * and delete open the edit dialog or call the manager, then refresh through SwitchDataView. An
 * employee parameter setting, read in InitView, decides which of the two tabs is visible.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Loadings;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// PerformanceCommission.xaml 的交互逻辑
    /// </summary>
    public partial class PerformanceCommission : WindowBase
    {
        public PerformanceCommission()
        {
            // Set before InitializeComponent, so the combo list already exists when any XAML
            // binding or handler reads it during component loading.
            this.CmbDutyDataLists = new List<base_duty_info>();
            InitializeComponent();

            // The window is its own binding source, and each property setter below raises
            // OnPropertyChanged so bound controls pick up every reassignment.
            this.DataContext = this;

         }

        #region private fields

        #region 
        /// <summary>
        /// 是否繁忙
        /// </summary>
        private Visibility _IsBusyVisibility;//是否繁忙
        #endregion

        #region base_duty_info
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<base_duty_info> _DutyDataLists; // 数据列表

        /// <summary>
        /// 选中数据
        /// </summary>
        public base_duty_info selecedDutyData; // 选中数据
        #endregion

        #region emp_staff_info
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<emp_staff_info> _EmployeeDataLists; // 数据列表

        /// <summary>
        /// 选中数据
        /// </summary>
        public emp_staff_info selecedStaffData; // 选中数据
        #endregion
       
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<emp_performance_commission> _PerformanceDataLists; // 数据列表

        /// <summary>
        /// 选中数据
        /// </summary>
        public emp_performance_commission selecedPerformanceData; // 选中数据

        #region base_duty_info
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<base_duty_info> _CmbDutyDataLists; // 数据列表

        /// <summary>
        /// 选中数据
        /// </summary>
        public base_duty_info cmbSelecedDutyData; // 选中数据
        #endregion
        #endregion

        #region public properties
        /// <summary>
        /// 是否繁忙
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return this._IsBusyVisibility; }
            // Visible while a load or reload is queued or running. LoadView and SwitchDataView set
            // it back to Collapsed on both the success and the failure path.
            set
            {
                this._IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        #region 
        /// <summary>
        /// 数据列表属性
        /// </summary>
        public List<base_duty_info> DutyDataLists
        {
            get { return this._DutyDataLists; }
            set
            {
                this._DutyDataLists = value;
                this.OnPropertyChanged("DutyDataLists");
            }
        }

        /// <summary>
        /// 选中数据
        /// </summary>
        public base_duty_info SelecedDutyData
        {
            get { return this.selecedDutyData; }
            set
            {
                this.selecedDutyData = value;
                this.OnPropertyChanged("SelecedDutyData");
            }
        }

        #endregion

        #region 
        /// <summary>
        /// 数据列表属性
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return this._EmployeeDataLists; }
            set
            {
                this._EmployeeDataLists = value;
                this.OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// 选中数据
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return this.selecedStaffData; }
            set
            {
                this.selecedStaffData = value;
                this.OnPropertyChanged("SelectEmployeeData");
            }
        }

        #endregion

        #region 
        /// <summary>
        /// 数据列表属性
        /// </summary>
        public List<emp_performance_commission> PerformanceDataLists
        {
            get { return this._PerformanceDataLists; }
            set
            {
                this._PerformanceDataLists = value;
                this.OnPropertyChanged("PerformanceDataLists");
            }
        }

        /// <summary>
        /// 选中数据
        /// </summary>
        public emp_performance_commission SelecedPerformanceData
        {
            get { return this.selecedPerformanceData; }
            set
            {
                this.selecedPerformanceData = value;
                this.OnPropertyChanged("SelecedPerformanceData");
            }
        }
        #endregion

        #region base_duty_info
        /// <summary>
        /// 数据列表属性
        /// </summary>
        public List<base_duty_info> CmbDutyDataLists
        {
            get { return this._CmbDutyDataLists; }
            set
            {
                this._CmbDutyDataLists = value;
                this.OnPropertyChanged("CmbDutyDataLists");
            }
        }

        /// <summary>
        /// 选中数据
        /// </summary>
        public base_duty_info CmbSelecedDutyData
        {
            // CmbDutyList_SelectionChanged does nothing while this is null, so the employee list
            // is only queried once an entry, possibly the "All" entry, is selected.
            get { return this.cmbSelecedDutyData; }
            set
            {
                this.cmbSelecedDutyData = value;
                this.OnPropertyChanged("CmbSelecedDutyData");
            }
        }
        #endregion
        #endregion

        #region private events

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The busy indicator is shown before the load is queued. LoadView hides it again once
            // Load returns.
            this.IsBusyVisibility = Visibility.Visible;
            // StartNew only moves LoadWindowHandler onto a pool thread, which then posts LoadView
            // back to the dispatcher. InitView runs synchronously before that queued load, so the
            // tab choice is made first.
            Task.Factory.StartNew(LoadWindowHandler);
            InitView();
        }

        /// <summary>
        /// 加载窗口处理程序
        /// </summary>
        private void LoadWindowHandler()
        {
            // Background priority lets the window finish rendering before LoadView runs. The data
            // queries in Load still run on the UI thread, because BeginInvoke marshals the call
            // there.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(LoadView));
        }

        /// <summary>
        /// 加载窗口
        /// </summary>
        private void LoadView()
        {
            Load();
            // Load catches and logs its own exceptions, so this line runs even when the duty query
            // fails, and the indicator never stays visible.
            this.IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void Load()
        {
            try
            {

                // A fresh list replaces the one from the constructor. The "All" entry with pk 0
                // and number "00" is added first, so it sits at index 0 ahead of the real duties.
                this.CmbDutyDataLists = new List<base_duty_info>();
                base_duty_info ModelAll = new base_duty_info();
                ModelAll.pk = 0;
                ModelAll.v_name = "全部";
                ModelAll.v_no = "00";
                this.CmbDutyDataLists.Add(ModelAll);
                // Index 0 is the "All" entry just added.
                comoboxDutyList.SelectedIndex = 0;

                // The result may be null or empty. In that case the guard below skips both the
                // grid selection and the combo extension, and the combo holds only the "All"
                // entry.
                this.DutyDataLists = DutyManager.Instance.GetDutyInfoModelList();


                if (this.DutyDataLists != null && this.DutyDataLists.Count > 0)
                {
                    // Selecting the first duty row at once gives the duty tab a selection to
                    // query, without a click from the user.
                    this.tzxDataGridDuty.SelectedIndex = 0;
                    this.CmbDutyDataLists.AddRange(DutyDataLists);  //将职务列表加入到 模糊查询下拉框中
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred for the log when one exists, because
                // it is usually the more specific one.
                string strMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "【业绩提成】【加载】" + strMessage, ex);
            }
        }

        /// <summary>
        /// 下拉查询改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbDutyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, for example while the combo's items are being replaced, leaves the
            // employee list unchanged.
            if (this.CmbSelecedDutyData == null)
                return;
            // The chosen duty's pk filters the employees. With the "All" entry selected, pk 0 is
            // passed. Selecting the first row and focusing the grid then drives the employee
            // selection for the commission view.
            this.EmployeeDataLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(this.CmbSelecedDutyData.pk);
            this.tzxDataGrid.SelectedIndex = 0;
            this.tzxDataGrid.Focus();
        }
        #endregion

        /// <summary>
        /// 切换数据视图
        /// </summary>
        private void SwitchDataView()
        {
            // The tab index is captured now, but the selected employee or duty is read later, when
            // the queued action actually runs.
            int tmp_iSelectedIndex = this.TabControlType.SelectedIndex;//0表示员工，1表示部门

            // With nothing selected for the active tab, the method returns before touching the
            // busy flag, and the grid keeps its previous commission list.
            if (SelectEmployeeData == null && tmp_iSelectedIndex ==0)
                return;

            if (SelecedDutyData == null && tmp_iSelectedIndex==1)
                return;

            this.IsBusyVisibility = Visibility.Visible;

            // Same hop as the initial load: a pool task that only posts the work back to the UI
            // dispatcher at Background priority.
            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    try
                    {
                        // Any index other than 0 takes the duty branch.
                        if (tmp_iSelectedIndex == 0)
                        {
                            // The second argument mirrors the tab index: 0 goes with an employee
                            // pk, 1 with a duty pk.
                            this.PerformanceDataLists = EmployeeManager.Instance.GetPerformanceCommissionModelLists(this.SelectEmployeeData.pk,0);
                        }
                        else
                        {
                            this.PerformanceDataLists = EmployeeManager.Instance.GetPerformanceCommissionModelLists(this.SelecedDutyData.pk,1);
                        }
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }
                    catch (Exception er)
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        string strMessage = er.InnerException == null ? er.Message : er.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "【业绩提成】【切换数据视图】" + strMessage, er);
                    }
                }));
            });
        }

        #region  方法

        #region 新建和修改
        #region 新增


        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same selection rules as SwitchDataView, but here the user gets a message instead of
            // a silent return.
            int tmp_iSelectedIndex = this.TabControlType.SelectedIndex;
            if (SelectEmployeeData == null && tmp_iSelectedIndex == 0)
            {
                MessageBoxHelper.ShowMessageBox("请选择一个员工!", "提示");
                return;
            }

            if (SelecedDutyData == null && tmp_iSelectedIndex == 1)
            {
                MessageBoxHelper.ShowMessageBox("请选择一个职务!", "提示");
                return;
            }

            if (tmp_iSelectedIndex == 0)
            {
                EditPerformanceCommission frmEditPerformanceCommission = new EditPerformanceCommission(this.SelectEmployeeData);
                frmEditPerformanceCommission.Owner = this;
                // m_uEmp is set after construction and before ShowDialog: true on the employee
                // tab, false on the duty tab.
                frmEditPerformanceCommission.m_uEmp = true;
                frmEditPerformanceCommission.ShowDialog();
            }
            else
            {
                EditPerformanceCommission frmEditPerformanceCommission = new EditPerformanceCommission(this.SelecedDutyData);
                frmEditPerformanceCommission.Owner = this;
                frmEditPerformanceCommission.m_uEmp = false;
                frmEditPerformanceCommission.ShowDialog();
            }

            // ShowDialog blocks until the dialog closes, so this reload runs after anything saved
            // there. It reloads whether or not the dialog saved.
            SwitchDataView();
           
        }

        #endregion

        #region 修改


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Modify needs a selected commission row. The dialog receives that row itself, and
            // m_uEmp is not set on this path.
            if (this.SelecedPerformanceData == null)
            {
                MessageBoxHelper.ShowMessageBox("请选择一个条目!", "提示");
                return;
            }

            EditPerformanceCommission frmEditPerformanceCommission = new EditPerformanceCommission(this.SelecedPerformanceData);
            frmEditPerformanceCommission.Owner = this;
            frmEditPerformanceCommission.ShowDialog();

            SwitchDataView();
        }


        #endregion


        #region 删除


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelecedPerformanceData == null)
            {
                MessageBoxHelper.ShowMessageBox("请选择一个条目!", "提示");
                return;
            }

            // The message box's bool result serves as the confirmation. bResult is reused below to
            // hold the delete outcome.
            bool bResult = MessageBoxHelper.ShowMessageBox("您确定要删除选中的条目数据吗？", "提示");

            if(bResult)
            {
                // The entry is re-read by pk before deletion. If it is no longer found, the method
                // ends without any message.
                emp_performance_commission Model = EmployeeManager.Instance.GetPerformanceCommissionModel(this.SelecedPerformanceData.pk);

                if (Model != null)
                {
                    // Deletion uses the pk of the freshly read model, not the grid's copy.
                    bResult = EmployeeManager.Instance.DeletePerformanceCommission(Model.pk);
                    if (bResult)
                    {
                        // 同步删除WEB端的数据
                        WebServiceManager.Instance.DeletePerformanceCommission( Model.i_web_id.ToString());

                        MessageBoxHelper.ShowMessageBox("删除成功", "提示");
                        // The log holds the current user's name and number plus the pk, amount and
                        // rate of the deleted entry. These come from Model, which was read before
                        // the delete.
                        string strLog = string.Format("登录用户：{0}（{1}），删除了业绩提成的条目,删除的主键：{2}  金额：{3} 比率：{4} ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, 
                            Model.pk,Model.f_tc_money,Model.f_tc_rate);
                        SystemLogger.InsertLoggerToSystem(Constants.OPERATE_ITEM_EMPLOYEE, strLog, 0);

                        SwitchDataView();
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessageBox("删除失败", "提示");
                    }
                }
            }
        }
        #endregion

        #endregion

        #region 行双击事件

        /// <summary>
        /// 行双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGridMoney_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click point is hit-tested and the visual tree walked upward until a DataGridRow
            // is found. Double clicks on headers or on empty grid space never reach a row, so they
            // do not open the editor.
            Point pt_data = e.GetPosition(this.tzxDataGridMoney);
            IInputElement element = this.tzxDataGridMoney.InputHitTest(pt_data);
            DependencyObject obj = element as DependencyObject;

            bool bIsRow = false;
            while (obj != null)
            {
                if (obj is DataGridRow)
                {
                    bIsRow = true;
                    break;
                }

                obj = VisualTreeHelper.GetParent(obj);
            }

            if (bIsRow)
            {
                // Passing null is harmless because btnModify_Click uses neither argument. It works
                // from SelecedPerformanceData alone.
                btnModify_Click(null, null);
            }
        }
        #endregion

        #region 列表索引改变

        /// <summary>
        /// 列表索引改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_CellSelectionChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // The reload follows the active tab, so a selection change in the employee grid while
            // the duty tab is active reloads for the selected duty.
            SwitchDataView();
        }
        #endregion

        #region DutyList SelectionChanged

        /// <summary>
        /// DutyList SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGridDuty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // As with the employee grid, the refresh uses whichever tab is active, not this grid.
            SwitchDataView();
        }
        #endregion

        private void TabControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching tabs swaps which selection, employee or duty, feeds the commission list.
            SwitchDataView();
        }

        #region 复制
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 copies from the selected employee and tab 1 from the selected duty. Both
            // dialogs get PerformanceCom and item type 0, and any other index opens nothing.
            if (TabControlType.SelectedIndex == 0)
            {
                EmployeeCommissionCopy frmEmployeeCommCopy = new EmployeeCommissionCopy();
                frmEmployeeCommCopy.m_comParameter = EmployeeCommissionCopy.comParameter.PerformanceCom;
                frmEmployeeCommCopy.m_model = SelectEmployeeData;
                frmEmployeeCommCopy.itemType = 0;
                frmEmployeeCommCopy.Owner = this;
                frmEmployeeCommCopy.ShowDialog();
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                DutyCommissionCopy frmDutyCommCopy = new DutyCommissionCopy();
                frmDutyCommCopy.m_comParameter = DutyCommissionCopy.comParameter.PerformanceCom;
                frmDutyCommCopy.m_model = SelecedDutyData;
                frmDutyCommCopy.itemType = 0;
                frmDutyCommCopy.Owner = this;
                frmDutyCommCopy.ShowDialog();
            }
        }
        #endregion

        #region  显示员工提成或职务提成

        private void InitView()
        {
            // A setting of "0" hides the employee tab and selects the duty tab. Any other value,
            // including a missing one, hides the duty tab and selects the employee tab.
            string tmpsetString = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);
            if (tmpsetString == "0")
            {
                this.TabItemEmpComms.Visibility = Visibility.Collapsed;
                this.TabItemDutyComms.IsSelected = true;
            }
            else
            {
                this.TabItemDutyComms.Visibility = Visibility.Collapsed;
                this.TabItemEmpComms.IsSelected = true;
            }
        }

        #endregion

        #endregion
    }
}
