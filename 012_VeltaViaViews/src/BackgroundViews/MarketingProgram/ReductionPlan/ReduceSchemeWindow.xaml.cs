/*
 * Lists price-reduction schemes in a master grid and shows the detail rows of the selected scheme
 * in a second grid, with buttons to add, edit or delete schemes. Each loaded sale_plan_breaks
 * record is wrapped in a SalePlanBreakModelClass, whose label properties are filled from the
 * record's take-effect, type and mode numbers. Adding, editing and deleting all finish by calling
 * AsyncSalePlanBreakData, which rebuilds the master list from MarketingProgramManager. The detail
 * grid is reloaded from the selected scheme's pk whenever the master selection changes.
 * IsBusyVisibility is shown while that reload runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ReductionPlan
{
    /// <summary>
    /// 减价方案窗口
    /// </summary>
    public partial class ReduceSchemeWindow : WindowBase
    {
        #region 属性
        /// <summary>
        /// 数据加载
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts as Collapsed. The selection handler sets it to Visible before the detail query
        /// and sets it back to Collapsed on each path that finishes normally.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// This one collection instance is cleared and refilled on every reload rather than
        /// replaced, so anything bound to it receives the Clear and Add notifications.
        /// </summary>
        private ObservableCollection<SalePlanBreakModelClass> salePlanBreakModelClassList = new ObservableCollection<SalePlanBreakModelClass>();
        /// <summary>
        /// 主表实体类集合
        /// </summary>
        public ObservableCollection<SalePlanBreakModelClass> SalePlanBreakModelClassList
        {
            get
            {
                return salePlanBreakModelClassList;
            }
            set
            {
                salePlanBreakModelClassList = value;
                this.OnPropertyChanged("SalePlanBreakModelClassList");
            }
        }

        /// <summary>
        /// The edit and delete handlers return early when this, or its PlanBreakModel, is null. The
        /// selection handler clears the detail grid when this is null.
        /// </summary>
        private SalePlanBreakModelClass selectSalePlanBreakModel = null;
        /// <summary>
        /// 选择编辑主表实体类
        /// </summary>
        public SalePlanBreakModelClass SelectSalePlanBreakModel
        {
            get
            {
                return selectSalePlanBreakModel;
            }
            set
            {
                selectSalePlanBreakModel = value;
                this.OnPropertyChanged("SelectSalePlanBreakModel");
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ReduceSchemeWindow()
        {
            InitializeComponent();
        }

        #region 按钮事件
        /// <summary>
        /// 添加方案
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the edit handler, no IsEdit flag or record is passed to the dialog.
            // ShowDialog blocks until the dialog closes, and the list is then reloaded whatever
            // the dialog's result.
            EditSchemeWindow editScheme = new EditSchemeWindow();
            editScheme.Owner = this;
            editScheme.ShowDialog();

            //刷新
            AsyncSalePlanBreakData();
        }

        /// <summary>
        /// 加载主表数据
        /// </summary>
        private void AsyncSalePlanBreakData()
        {
            // The list is cleared before the try block. If the query or the mapping throws, the
            // grid is left empty or holds only the rows added before the failure.
            SalePlanBreakModelClassList.Clear();
            try
            {
                // A null or empty result leaves the list empty with no row selected.
                List<sale_plan_breaks> salePlanBreakModelList = MarketingProgramManager.Instance.GetPlanBreakModelList();
                if (salePlanBreakModelList != null && salePlanBreakModelList.Count > 0)
                {
                    SalePlanBreakModelClass salePlanBreakModelClass;
                    foreach (var item in salePlanBreakModelList)
                    {
                        // Each record gets a fresh wrapper, and the labels below are a plain
                        // lookup: for example, i_break_type 2 yields the third type label and
                        // i_break_mode 3 yields the fourth mode label. A type outside 0–4 or a
                        // mode outside 0–3 matches no branch and leaves that label null.
                        salePlanBreakModelClass = new SalePlanBreakModelClass();
                        salePlanBreakModelClass.PlanBreakModel = item;

                        // Only an i_take_effect of exactly 1 gives the first label; any other
                        // value, such as 0 or 2, gives the second.
                        salePlanBreakModelClass.IsTakeEffect = item.i_take_effect == 1 ? "是" : "否";

                        //活动类型
                        if (item.i_break_type == 0)//满减
                        {
                            salePlanBreakModelClass.BreakType = "满减";
                        }
                        else if (item.i_break_type == 1)//折扣
                        {
                            salePlanBreakModelClass.BreakType = "折扣";
                        }
                        else if (item.i_break_type == 2)//换购
                        {
                            salePlanBreakModelClass.BreakType = "换购";
                        }
                        else if (item.i_break_type == 3)//返券
                        {
                            salePlanBreakModelClass.BreakType = "返券";
                        }
                        else if (item.i_break_type == 4)//买一送一
                        {
                            salePlanBreakModelClass.BreakType = "买一送一";
                        }

                        //减价方式
                        if (item.i_break_mode == 0)
                        {
                            salePlanBreakModelClass.BreakModel = "满减";
                        }
                        else if (item.i_break_mode == 1)
                        {
                            salePlanBreakModelClass.BreakModel = "指定金额";
                        }
                        else if (item.i_break_mode == 2)
                        {
                            salePlanBreakModelClass.BreakModel = "比例";
                        }
                        else if (item.i_break_mode == 3)
                        {
                            salePlanBreakModelClass.BreakModel = "固定价格";
                        }
                        SalePlanBreakModelClassList.Add(salePlanBreakModelClass);
                    }

                    if (SalePlanBreakModelClassList.Count > 0)
                    {
                        // This runs only when at least one row was added, and it selects the first
                        // scheme.
                        dataGridPlanBreak.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log gets the inner exception's message when there is one, otherwise the
                // outer message, together with the full exception. No message is shown to the
                // user.
                string exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载减价方案发生异常：" + exMessage, ex);
            }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This is the initial fill of the master grid; the same method is the refresh step
            // after each add, edit and delete.
            AsyncSalePlanBreakData();
        }

        /// <summary>
        /// 主表切换选中行时
        /// </summary>
        private void dataGridPlanBreak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //加载详细数据
            IsBusyVisibility = Visibility.Visible;
            // The task only posts a delegate back to the dispatcher. The detail query and grid
            // update therefore run on the UI thread at Background priority, after any
            // higher-priority dispatcher work already queued.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    // The check runs inside the delegate, so it reads the selection as it is when
                    // the delegate runs, not as it was when the event fired.
                    if (SelectSalePlanBreakModel == null)
                    {
                        dataGridPlanBreakDetail.ItemsSource = null;
                        IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                    List<sale_plan_breaks_detail> salePlanBreakDetailList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(this.SelectSalePlanBreakModel.PlanBreakModel.pk);
                    // A null result leaves the previous detail rows in the grid; only the busy
                    // indicator is hidden.
                    if (salePlanBreakDetailList == null)
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        dataGridPlanBreakDetail.ItemsSource = salePlanBreakDetailList;
                        IsBusyVisibility = Visibility.Collapsed;
                    }
                }));
            });
        }

        /// <summary>
        /// 编辑方案
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // This method is also reached from the double-click handler with null arguments, which
            // it never reads.
            if (SelectSalePlanBreakModel == null || SelectSalePlanBreakModel.PlanBreakModel == null)
            {
                return;
            }
            // The selected record itself is handed to the dialog with IsEdit set. After the dialog
            // closes, the whole list is rebuilt, so the wrappers are new and the selection returns
            // to the first row.
            EditSchemeWindow editScheme = new EditSchemeWindow();
            editScheme.IsEdit = true;
            editScheme.m_salePlanBreaks = SelectSalePlanBreakModel.PlanBreakModel;
            editScheme.Owner = this;
            editScheme.ShowDialog();

            //刷新
            AsyncSalePlanBreakData();
        }

        /// <summary>
        /// 删除方案
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (SelectSalePlanBreakModel == null || SelectSalePlanBreakModel.PlanBreakModel == null)
            {
                return;
            }

            // Nothing is deleted unless the user confirms.
            if (!MessageBoxHelper.Confirm("确定是否要删除该方案?", "提示"))
            {
                return;
            }

            //删除明细
            List<sale_plan_breaks_detail> salePlanBreakDetailList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(this.SelectSalePlanBreakModel.PlanBreakModel.pk);
            // Detail rows are deleted one at a time, each by its own pk, before the master record
            // is deleted.
            if (salePlanBreakDetailList != null && salePlanBreakDetailList.Count > 0)
            {
                foreach (var item in salePlanBreakDetailList)
                {
                    MarketingProgramManager.Instance.DeletePlanBreakDetail(item.pk);
                }
            }

            //删除主表
            bool isSuccess = MarketingProgramManager.Instance.DeletePlanBreak(this.SelectSalePlanBreakModel.PlanBreakModel.pk);
            // The success message and the system log entry happen only on a true result. The log
            // text holds the current user's name and number and the scheme's name.
            if (isSuccess)
            {
                MessageBoxHelper.Success("删除成功!", "提示");
                string descriptString = string.Format("操作人:{0},编号:{1},删除减价方案:{2}",
                         PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectSalePlanBreakModel.PlanBreakModel.v_name);
                SystemLogger.InsertLoggerToSystem("[减价方案管理]", descriptString, 0);
            }

            //刷新
            AsyncSalePlanBreakData();
        }

        /// <summary>
        /// 编辑方案（双击行时）
        /// </summary>
        private void dataGridPlanBreak_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This reuses the edit button logic, so a double-click with no selection does nothing.
            btnUpdate_Click(null, null);
        }
        #endregion
    }
}
