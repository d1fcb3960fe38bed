/*
 * Lists time rules in a WPF window, shows the details of the selected rule, and lets the user add,
 * edit, refresh or delete rules. On load it first adjusts a grid column by software version, then
 * fetches the list on a background task and restores the saved row selection on the UI thread.
 * Each selection change passes the selected rule's pk to a detail control. Deletion is refused for
 * pk 0 and for rules still referenced by rooms, base_hand_info records or employees; otherwise the
 * rule and its related records are removed, then logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using System.Threading.Tasks;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;
using FenteTia.Template;
using System.Windows.Input;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// TimingRulesInfo.xaml 的交互逻辑
    /// </summary>
    public partial class TimingRulesInfo : WindowBase
    {
        /// <summary>
        /// Backing list for the grid. The setter raises change notification so bindings refresh,
        /// and it is assigned from the background loader thread.
        /// </summary>
        private List<base_time_rules> _timeRulesDataLists;
        public List<base_time_rules> TimeRulesDataLists
        {
            get => _timeRulesDataLists;
            set
            {
                _timeRulesDataLists = value;
                OnPropertyChanged("TimeRulesDataLists");
            }
        }

        /// <summary>
        /// Row index to reselect after a reload. It starts at 0 so the first load selects the first
        /// row, the edit path sets it to the edited row, and delete resets it to 0.
        /// </summary>
        private int m_selectedSave = 0;
        private Visibility _isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }


        public TimingRulesInfo()
        {
            InitializeComponent();
            // Makes the XAML bindings to TimeRulesDataLists and IsBusyVisibility resolve against
            // this window's own properties.
            DataContext = this;
        }

        private void Loaded_Window(object sender, RoutedEventArgs e)
        {
            SetColumnsVisibility();
            LoadTimeRulesInfo();
        }

        /// <summary>
        ///  加载时间规则信息列表
        /// </summary>
        private void LoadTimeRulesInfo()
        {
            IsBusyVisibility = Visibility.Visible;
            // The fetch runs off the UI thread so the window stays responsive while
            // IsBusyVisibility shows the busy indicator.
            Task.Factory.StartNew(()=> {
                try
                {
                    TimeRulesDataLists = TimeRulesManager.Instance.GetTimeRulesModelList();
                    // Setting SelectedIndex touches a control, so this work is queued to the
                    // dispatcher instead of running on the worker thread.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        // With an empty list nothing is selected, and the detail control keeps
                        // whatever it last showed.
                        if (TimeRulesDataLists.Count > 0)
                        {
                            dataGridData.SelectedIndex = m_selectedSave;
                        }
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    // Prefers the inner exception's message because it usually carries the
                    // underlying cause.
                    var message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "加载时间规则出错：" + message, ex);
                }
            });
        }

        /// <summary>
        ///  添加时间规则
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var win = new TimingRulesInfoEdit();
            win.Owner = this;
            // ShowDialog blocks until the edit window closes, so m_IsRefresh is read only after
            // the user has finished.
            win.ShowDialog();
            if (win.m_IsRefresh)
            {
                LoadTimeRulesInfo();
            }
        }

        /// <summary>
        ///  修改时间规则
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            var model = dataGridData.SelectedItem as base_time_rules;
            if (model == null)
            {
                MessageBoxHelper.ShowMessage("请选择要修改的记录", "提示");
            }
            else if (model.pk == 0)
            {
                MessageBoxHelper.ShowMessage("系统默认时间规则不允许修改", "提示");
            }
            else
            {
                // Saved before the dialog opens so that the reload reselects the same row. For
                // example, editing row 3 makes the reload set SelectedIndex to 3.
                m_selectedSave = dataGridData.SelectedIndex;
                var win = new TimingRulesInfoEdit();
                // Unlike the add path, the dialog receives the selected model and m_flag set to
                // false.
                win.m_jfgzModel = model;
                win.m_flag = false;
                win.ShowDialog();
                if (win.m_IsRefresh)
                {
                    LoadTimeRulesInfo();
                }
            }
        }

        /// <summary>
        ///  删除时间规则
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            var model = dataGridData.SelectedItem as base_time_rules;
            if (model == null)
            {
                MessageBoxHelper.ShowMessage("请选择要修改的记录", "提示");
                return;
            }

            // The confirmation comes before the pk 0 check, so deleting the default rule first
            // asks and then refuses.
            if (!MessageBoxHelper.ShowYesNoAndTips("确定要删除时间规则吗？", "提示"))
                return;

            if (model.pk == 0)
            {
                MessageBoxHelper.ShowMessage("系统默认时间规则不允许删除", "提示");
                return;
            }

            #region 是否有房间已经使用了
            // The usage checks run in order: rooms, then hand records, then employees. The first
            // match shows a message and cancels the delete.
            if (RoomInfoManager.Instance.IsUseTimeRules(model.pk))
            {
                MessageBoxHelper.ShowMessage("请先把房间的时间规则更改为其他的", "提示");
                return;
            }
            #endregion
            #region 是否有自助机已经使用了
            var list = HandManager.Instance.GetHandModelList();
            if (list != null && list.Count > 0)
            {
                List<base_hand_info> db = list.Where(s => s.i_jfgz_pk == model.pk).ToList();
                if (db != null && db.Count > 0)
                {
                    MessageBoxHelper.ShowMessage("请先把自助机的时间规则更改为其他的", "提示");
                    return;
                }
            }
            #endregion
            #region 是否已有员工在使用
            var employees = EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (employees != null && employees.Count > 0)
            {
                foreach (var student in employees)
                {
                    // Each employee is checked against both the single i_mr_jfgz_pk and the
                    // comma-separated v_kx_jfgz_pk list.
                    if (student.i_mr_jfgz_pk == model.pk)
                    {
                        MessageBoxHelper.ShowMessage("请先把员工实际使用的时间规则更改为其他的", "提示");
                        return;
                    }
                    if (string.IsNullOrEmpty(student.v_kx_jfgz_pk))
                    {
                        continue;
                    }
                    var temp = student.v_kx_jfgz_pk.Split(',');
                    // Elements are matched exactly. For "3,12" and pk 12, Split gives ["3","12"]
                    // and IndexOf returns 1, so the delete is blocked. Pk 1 does not match "12". "
                    // 12" with a leading space would not match 12 either.
                    if (Array.IndexOf(temp, model.pk.ToString()) > -1)
                    {
                        MessageBoxHelper.ShowMessage("请先把员工实际使用的时间规则更改为其他的", "提示");
                        return;
                    }
                 }
            }
            #endregion

            // Removes the rule and its session, exceed-billing and fee records, all keyed by the
            // same pk.
            TimeRulesManager.Instance.DeleteTimeRules(model.pk);
            TimeRulesManager.Instance.DeleteTimeSession(model.pk);
            TimeRulesManager.Instance.DeleteTimeExceedBilling(model.pk);
            TimeRulesManager.Instance.DeleteTimeRulesFee(model.pk);

            #region 记录日志
            // The web service is told the rule's name. The success tip and the system log entry
            // follow.
            WebServiceManager.Instance.DeleteRulesInfo(model.v_name);
            MessageBoxHelper.ShowTips("删除成功", "提示");
            string doSomething = string.Format("{0}({1}) 删除了时间规则:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
            SystemLogger.InsertLoggerToSystem("修改时间规则", doSomething, 0);
            #endregion
            // Resets the selection because the deleted row's index may no longer exist after the
            // reload.
            m_selectedSave = 0;
            LoadTimeRulesInfo();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadTimeRulesInfo();
        }

        /// <summary>
        ///  双击修改
        /// </summary>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the update handler, which does not read its sender or event
            // arguments.
            btnUpdate_Click(null, null);
        }

        /// <summary>
        ///  根据选择的时间规则，加载明细
        /// </summary>
        private void dataGridData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = dataGridData.SelectedItem as base_time_rules;
            if (model == null)
            {
                // The selection can be empty, for example while the list is replaced. In that case
                // the detail control keeps its current content.
                return;
            }
            timingRulesInfoCtrl.LoadInfo(model.pk);
        }

        /// <summary>
        /// 根据软件版本设置列
        /// </summary>
        private void SetColumnsVisibility()
        {
            // Only KTVGo and KTVStar hide checkColumn. Every other listed version leaves it as
            // defined in the XAML.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.School:
                    break;
                case SoftVersionType.KTVGo:
                case SoftVersionType.KTVStar:
                    checkColumn.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.KTVGo2:
                case SoftVersionType.Vip:
                case SoftVersionType.KTVGoBIZ:
                    break;
            }
        }
    }
}
