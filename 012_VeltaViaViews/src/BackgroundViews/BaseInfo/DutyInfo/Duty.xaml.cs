/*
 * Shows the duty records in a grid sorted by i_sort_num, and lets the user add, edit or delete
 * them. Every change goes through the modal EditDuty window or the delete handler, and the grid is
 * reloaded from DutyManager afterwards. The m_dutyModel field carries the selected row from the
 * selection check into the edit or delete steps. A delete is refused while employees still
 * reference the duty. When the local delete succeeds, the record is also removed through the web
 * service and the action is written to the system log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.DutyInfo
{
    /// <summary>
    /// Duty.xaml 的交互逻辑
    /// </summary>
    public partial class Duty : WindowBase
    {
        #region [ Fields ]

        /// <summary>
        /// Starts as Visible in the constructor and is collapsed only after a successful load, so a
        /// failed load leaves the busy indicator showing.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// The list is replaced as a whole rather than changed in place, and the property setter
        /// raises the notification that rebinds the grid.
        /// </summary>
        private List<base_duty_info> _dataList;

        /// <summary>
        /// Holds the most recently selected row for the modify and delete handlers, and stays null
        /// until one of them runs.
        /// </summary>
        public base_duty_info m_dutyModel;
        #endregion

        #region [ Properties ]

        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 展示列表
        /// </summary>
        public List<base_duty_info> DutyDataLists
        {
            get
            {
                return this._dataList;
            }
            set
            {
                this._dataList = value;
                this.OnPropertyChanged("DutyDataLists");
            }
        }
        #endregion

        #region 构造函数

        public Duty()
        {
            m_dutyModel = null;
            InitializeComponent();
            // XAML bindings such as DutyDataLists and IsBusyVisibility resolve against this
            // window.
            this.DataContext = this;
            // Setting the field directly raises no change notification, which is acceptable
            // because the first load has not happened yet.
            _isBusyVisibility = Visibility.Visible;
        }
        #endregion

        #region [ Events ]

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDataGrid();
        }
        private void LoadDataGrid()
        {
            try
            {
                this.DutyDataLists = DutyManager.Instance.GetDutyInfoModelList();
                // The list is sorted after it is fetched, so the grid binds twice. For example,
                // sort numbers 3, 1, 2 end up shown as 1, 2, 3.
                this.DutyDataLists = this.DutyDataLists.OrderBy(e => e.i_sort_num).ToList();
                this.IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one, so the log shows the
                // underlying cause.
                string message = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(typeof(Duty), "岗位界面加载过程出现问题。原因:" + message, ex);
            }
        }

        private void ZenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 事件

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            EditDuty editWindow = new EditDuty();
            editWindow.Owner = this;
            // ShowDialog blocks until the editor closes, so the reload below runs only afterwards,
            // even if the dialog was cancelled.
            editWindow.ShowDialog();
            LoadDataGrid();
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            m_dutyModel = zenrarenDataGrid.SelectedItem as base_duty_info;
            if (m_dutyModel == null)
            {
                MessageBoxHelper.Show("请选择你要操作的部门信息！");
                return;
            }
            EditDuty editWindow = new EditDuty(m_dutyModel);
            editWindow.Owner = this;
            editWindow.ShowDialog();
            LoadDataGrid();
        }
      
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            m_dutyModel = zenrarenDataGrid.SelectedItem as base_duty_info;
            if (m_dutyModel == null)
            {
                MessageBoxHelper.Show("请选择你要删除的睡眠组信息！");
                return;
            }
            // Looks up employees by the duty's pk, and any match blocks the delete.
            var inforModel = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(m_dutyModel.pk);
            if (inforModel != null && inforModel.Count > 0)
            {
                MessageBoxHelper.Show("该班次下存在职工信息，请先删除职工信息。");
                return;
            }
            bool flag = MessageBoxHelper.Show("确认要删除此岗位？");
            if (flag)
            {
                // The record is fetched again by pk, and if it is no longer found the handler ends
                // without a message.
                var model = DutyManager.Instance.GetDutyInfoModel(m_dutyModel.pk);
                if (model != null)
                {
                    flag = DutyManager.Instance.DeleteDutyInfo(model.pk);
                    if (flag)
                    {
                        // Remote removal uses v_no and runs only after the local delete succeeds,
                        // and its result is not checked.
                        WebServiceManager.Instance.DeleteDuty(model.v_no);
                        MessageBoxHelper.Show("岗位信息删除成功！");

                        string content = string.Format("操作人[{0}],编号[{1}],删除岗位【{2}-{3}】",
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_dutyModel.v_name, m_dutyModel.v_no);
                        SystemLogger.InsertLoggerToSystem("日志", content, 0);
                        LoadDataGrid();
                    }
                    else
                    {
                        MessageBoxHelper.Show("部门信息删除失败！");
                    }
                }
            }
        }
        #endregion

        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking reuses the modify handler, which ignores its sender and event
            // arguments.
            btnModify_Click(null, null);
        }
    }
}
