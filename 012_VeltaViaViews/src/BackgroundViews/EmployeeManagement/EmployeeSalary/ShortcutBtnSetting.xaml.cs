/*
 * Lets the user choose which of a fixed list of shortcut names are shown, and stores that choice
 * as one string under an employee parameter key. On load, the window builds the name list, shows
 * the busy state and starts a task that only queues FillCommodityDataLists onto the UI dispatcher.
 * There each name becomes a DataSelectModel row, checked if it appears in the saved comma-split
 * value. Item clicks recompute IsCheckAll from all rows, and a check-all click copies IsCheckAll
 * onto every row. Saving joins the checked names, writes them, logs the change with the current
 * user and closes the window.
 */
namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary
{
    using global::FenteTia.Template;
    using global::QuaviNex.Log;
    using global::ElmeVia.Modules.ParameterSetting;
    using global::VeltaVia.Modules.LogManager;
    using global::VeltaVia.Modules.StaticVariables;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class ShortcutBtnSetting : WindowBase
    {
        /// <summary>
        /// Its enum default is Visible, so the busy state shows until FillCommodityDataLists
        /// collapses it.
        /// </summary>
        private Visibility isBusyVisibility;
        private ObservableCollection<DataSelectModel> commodityDataLists;
        /// <summary>
        /// Holds the candidate names; their order sets the row order in the list.
        /// </summary>
        private List<string> shortcutNames;
        private bool isCheckAll;
        public ObservableCollection<DataSelectModel> CommodityDataLists { get => this.commodityDataLists; set { this.commodityDataLists = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(136060)); } }
        public Visibility IsBusyVisibility { get => this.isBusyVisibility; set { this.isBusyVisibility = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(13532)); } }
        public bool IsCheckAll { get => this.isCheckAll; set { this.isCheckAll = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(141814)); } }

        /// <summary>
        /// Both collections are created before InitializeComponent, so bindings set up during
        /// initialisation find non-null instances.
        /// </summary>
        public ShortcutBtnSetting()
        {
            this.commodityDataLists = new ObservableCollection<DataSelectModel>();
            this.shortcutNames = new List<string>();
            this.InitializeComponent();
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // The names must be filled before LoadData, because the row fill iterates over them.
            this.InitShortcutNames();
            this.LoadData();
        }

        private void InitShortcutNames()
        {
            // Clearing first stops a repeated load from adding the nine names twice.
            this.shortcutNames.Clear();
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361632));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361650));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361668));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361684));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361744));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361760));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361776));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361788));
            shortcutNames.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(361800));
        }

        private void LoadData()
        {
            this.IsBusyVisibility = Visibility.Visible;
            // The task is started and not awaited; all the row work happens later on the
            // dispatcher.
            System.Threading.Tasks.Task.Factory.StartNew(new Action(this.LoadDataWorker));
        }

        private void UpdateCheckAllState()
        {
            // Counts unchecked rows. With nine rows and one unchecked, the count is 1 and
            // IsCheckAll becomes false. An empty list gives 0, so IsCheckAll becomes true.
            int uncheckedCount = this.CommodityDataLists.Where(item => item.IsChecked == false).ToList().Count;
            if (uncheckedCount == 0)
            {
                this.IsCheckAll = true;
                return;
            }
            this.IsCheckAll = false;
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            string checkedNames = "";
            // An empty or null list returns before anything is saved or logged, and the window
            // stays open. If no row is checked, an empty string is stored.
            if (CommodityDataLists == null || CommodityDataLists.Count == 0) return;
            foreach (DataSelectModel item in CommodityDataLists)
            {
                if (item.IsChecked)
                {
                    // Each checked name is followed by the separator. With A and C checked, the
                    // result is A, separator, C, separator, including a trailing separator.
                    checkedNames = checkedNames + item.Name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(15294);
                }
            }
            EmployeeParameterSetting.SetStaffManagerSettingForKey(EmployeeParameterSetting.v_show_shortcut_Line, checkedNames);
            // The log records the current user's name and number together with the stored string.
            string logMessage = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362864), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, checkedNames);
            SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362930), logMessage, 0);
            // The window closes only after the write and the log; an exception in either leaves it
            // open.
            this.Close();
        }

        private void OnItemCheckBoxClick(object sender, RoutedEventArgs e)
        {
            this.UpdateCheckAllState();
        }

        private void OnCheckAllClick(object sender, RoutedEventArgs e)
        {
            // CommodityDataLists is created in the constructor, so it is non-null here. Every row
            // takes the current IsCheckAll value.
            foreach (DataSelectModel item in CommodityDataLists)
            {
                if (this.IsCheckAll)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
        }

        private void LoadDataWorker()
        {
            try
            {
                // BeginInvoke only queues the fill. An exception thrown inside
                // FillCommodityDataLists happens later on the dispatcher and is not caught here;
                // this catch covers only a failure to queue.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.FillCommodityDataLists));
            }
            catch (Exception ex)
            {
                this.IsBusyVisibility = Visibility.Collapsed;
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ShortcutBtnSetting), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(142042) + message, ex);
            }
        }

        private void FillCommodityDataLists()
        {
            // Runs on the UI thread, which a bound ObservableCollection needs. Clearing prevents
            // duplicate rows on reload.
            this.CommodityDataLists.Clear();
            var myItemList = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.v_show_shortcut_Line);
            string[] arrItemList = null;
            if (!string.IsNullOrEmpty(myItemList))
            {
                // Entries are matched exactly against each name. For a stored value of "A,B," the
                // array is A, B and an empty entry, so only names equal to A or B are checked;
                // extra spaces or different case stop a match.
                arrItemList = myItemList.Split(',');
            }
            DataSelectModel select = null;
            foreach (var shortcutName in shortcutNames)
            {
                select = new DataSelectModel();
                // A null or empty stored value leaves every row unchecked.
                if (arrItemList == null)
                {
                    select.IsChecked = false;
                }
                else if (arrItemList.Contains(shortcutName))
                {
                    select.IsChecked = true;
                }
                else
                {
                    select.IsChecked = false;
                }
                select.Name = shortcutName;
                this.CommodityDataLists.Add(select);
            }
            // The check-all state is synced only after all rows exist, and only then is the busy
            // state hidden.
            this.UpdateCheckAllState();
            IsBusyVisibility = Visibility.Collapsed;
        }
    }
}
