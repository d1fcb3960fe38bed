/*
 * Shows every time rule with a checkbox and lets the user pick between 1 and 20 of them. Rules
 * whose pk appears in the list passed to the constructor start checked. Loading fetches the rules
 * on a background task and builds the grid rows on the dispatcher thread, showing a busy indicator
 * in between. Selecting a row loads that rule's details into timingRulesInfoCtrl, and the caller
 * reads the checked rows from m_SelectItemInfo after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using System.Collections.ObjectModel;
using VeltaVia.ViewModel;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using FenteTia;
using QuaviNex.Log;
using VeltaVia.Modules.StaticVariables;
using System.Threading.Tasks;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>  
    /// TimingRulesSelect.xaml 的交互逻辑
    /// </summary>  
    public partial class TimingRulesSelect : WindowBase
    {
        /// <summary>
        /// Rows bound to the grid; the property setters raise change notifications so bindings pick
        /// up a replaced collection.
        /// </summary>
        private ObservableCollection<DataGridSelectModel> _TimeRuleSelectDataLists = new ObservableCollection<DataGridSelectModel>();
        public ObservableCollection<DataGridSelectModel> TimeRuleSelectDataLists
        {
            get { return _TimeRuleSelectDataLists; }
            set
            {
                _TimeRuleSelectDataLists = value;
                OnPropertyChanged("TimeRuleSelectDataLists");
            }
        }
        private List<base_time_rules> _TimeRuleDataLists;
        public List<base_time_rules> TimeRuleDataLists
        {
            get { return _TimeRuleDataLists; }
            set
            {
                _TimeRuleDataLists = value;
                OnPropertyChanged("TimeRuleDataLists");
            }
        }
        /// <summary>
        /// Checked rows for the caller. This is reassigned on every save click, including clicks
        /// rejected by the count checks.
        /// </summary>
        public List<DataGridSelectModel> m_SelectItemInfo = new List<DataGridSelectModel>();
        /// <summary>
        /// Keys of rules to pre-check. The constructor stores the caller's list itself, not a copy,
        /// so the Clear in saveBtn_Click empties the caller's list too.
        /// </summary>
        List<int> m_TempSelectItem = new List<int>();
        private Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>   
        /// 构造函数
        /// </summary>  
        public TimingRulesSelect()
        {
            InitializeComponent();
        }

        public TimingRulesSelect(List<int> sList)
            : this()
        {
            // A null list leaves the empty default, so no row starts checked.
            if (sList != null)
            {
                m_TempSelectItem = sList;
            }
        }

        private void winTimingRulesSelect_Loaded(object sender, RoutedEventArgs e)
        {
            OptinViewData();
        }

        /// <summary>  
        /// 获取数据
        /// </summary>  
        private void OptinViewData()
        {
            // The old rows are cleared on the UI thread before the background load starts, so a
            // reload never duplicates rows.
            TimeRuleSelectDataLists.Clear();
            IsBusyVisibility = Visibility.Visible;
            // LoadData runs on a thread-pool thread, keeping the rule fetch off the UI thread.
            Task.Factory.StartNew(LoadData);
        }

        private void LoadData()
        {
            try
            {
                List<base_time_rules> temp = TimeRulesManager.Instance.GetTimeRulesModelList();
                // With no rules the busy indicator is hidden and the grid stays empty.
                if (temp == null || temp.Count == 0)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    return;
                }
                // Rows are added inside BeginInvoke because the bound ObservableCollection has to
                // be changed on the dispatcher thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DataGridSelectModel ceconnectModel = null;
                    foreach (base_time_rules item in temp)
                    {
                        ceconnectModel = new DataGridSelectModel();
                        // A row is checked when its rule's pk is in the pre-selection, e.g. keys
                        // {3, 7} check the rules with pk 3 and 7.
                        if (m_TempSelectItem.Contains(item.pk))
                        {
                            ceconnectModel.IsChecked = true;
                        }
                        else
                        {
                            ceconnectModel.IsChecked = false;
                        }
                        ceconnectModel.RulesModel = item;
                        TimeRuleSelectDataLists.Add(ceconnectModel);
                    }
                    if (TimeRuleSelectDataLists.Count > 0)
                    {
                        // Selecting the first row raises SelectionChanged, which loads that rule's
                        // details.
                        tzxDataGrid.SelectedIndex = 0;
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }), null);
            }
            catch (Exception ex)
            {
                // This catch covers only the fetch and the posting of the callback; exceptions
                // inside the dispatcher callback are raised later on the UI thread.
                IsBusyVisibility = Visibility.Collapsed;
                string errormessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "获取数据出错  详情：" + errormessage, ex);
            }
        }
        /// <summary>
        /// Select-all overwrites every row's checkbox; the change notification on IsChecked updates
        /// the grid.
        /// </summary>
        private void TzxCheckBoxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (DataGridSelectModel item in TimeRuleSelectDataLists)
            {
                item.IsChecked = true;
            }
        }
        private void TzxCheckBoxSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (DataGridSelectModel item in TimeRuleSelectDataLists)
            {
                item.IsChecked = false;
            }
        }
        private void TzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions, e.g. GetIndex 0 is shown as 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The pre-selection is cleared on every save click, including clicks that are then
            // rejected.
            m_TempSelectItem.Clear();
            m_SelectItemInfo = TimeRuleSelectDataLists.Where(q => q.IsChecked == true).ToList();
            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.Instance.ShowInformationMsg("请选择点钟规则", "提示");
                return;
            }
            // The limit is inclusive, so exactly 20 checked rules are accepted and 21 are rejected
            // with the window left open.
            if (m_SelectItemInfo.Count > 20)
            {
                MessageBoxHelper.Instance.ShowInformationMsg("最多只能选择20个", "提示");
                return;
            }
            this.Close();
        }

        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGridSelectModel temp = tzxDataGrid.SelectedItem as DataGridSelectModel;
            if (temp == null)
            {
                return;
            }
            // The detail control is given only the rule's pk and loads the rest itself.
            timingRulesInfoCtrl.LoadInfo(temp.RulesModel.pk);
        }
    }
    /// <summary>
    /// Grid row pairing a time rule with its checkbox state; both setters raise notifications so
    /// the bound cells follow code changes such as select-all.
    /// </summary>
    public class DataGridSelectModel : ViewModelBase
    {
        private bool m_IsChecked;
        private base_time_rules m_RuleModel;
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public base_time_rules RulesModel
        {
            get
            {
                return m_RuleModel;
            }
            set
            {
                m_RuleModel = value;
                OnPropertyChanged("RulesModel");
            }
        }
    }
}
