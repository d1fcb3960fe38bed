/*
 * Shows a report of member recharge time records for a chosen date range and optional keyword,
 * with a total, export, print and quick date-range presets. Loading and each search replace
 * RechargeTimeList with a fresh query result, then negate every record's i_good_time in place and
 * write their sum to the total label. The preset combo box and the load path both pass the start
 * date through MarketingTime.GetMarketingTime with true and the end date with false. Print and
 * export work from the grid, and print refuses to run while RechargeTimeList is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    public partial class MemFillingTimesWindow
    {
        /// <summary>
        /// Holds the latest query result; it stays null until the first query and can become null
        /// again if a query returns null.
        /// </summary>
        private List<mem_recharge_time_detail_record> _rechargeTimeList;

        public List<mem_recharge_time_detail_record> RechargeTimeList
        {
            get => _rechargeTimeList;
            set
            {
                _rechargeTimeList = value;
                // The notification uses a literal name, so renaming the property means updating
                // this string too.
                OnPropertyChanged("RechargeTimeList");
            }
        }

        public MemFillingTimesWindow()
        {
            InitializeComponent();
        }

        private void MemFillingTimesWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadControlDefaultValue();
        }

        /// <summary>
        /// The combo box is filled first, then the dates are set to today's midnight through the
        /// current moment before any adjustment.
        /// </summary>
        private void LoadControlDefaultValue()
        {
            InitComboBox();
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            // Start and end go through GetMarketingTime with the same flags as the preset handler,
            // so both paths produce their ranges in the same way.
            dtpStartDate.SelectedDateTime =
                MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // The startup query uses an empty keyword but otherwise the same arguments as a
            // search.
            RechargeTimeList =
                MemberProfileManager.Instance.GetModelListRechargeTimeDetailList(dtpStartDate.SelectedDateTime,
                    dtpEndDate.SelectedDateTime, 1, "");
            if (RechargeTimeList != null && RechargeTimeList.Count > 0)
            {
                ShowRechargeTimesPositive();
            }
        }

        /// <summary>
        /// Flips the sign of the loaded records and shows their total.
        /// </summary>
        private void ShowRechargeTimesPositive()
        {
            // The negation mutates the records in place, so a stored -30 becomes 30. Calling this
            // twice on the same list restores the stored sign, which is why each caller runs it
            // only right after assigning a fresh query result.
            foreach (var r in RechargeTimeList)
            {
                r.i_good_time = -r.i_good_time;
            }

            // Self-assignment re-raises the change notification, because only the items changed
            // and the list instance did not.
            RechargeTimeList = RechargeTimeList;
            // The total is summed after the flip, so stored values -10 and -5 give a total of 15.
            TotalConsumptionTimes.Content =
                RechargeTimeList.Sum(r => r.i_good_time);
        }

        /// <summary>
        /// 初始化日期的选择信息
        /// </summary>
        private void InitComboBox()
        {
            // The switch in ComboBoxSelectData_OnSelectionChanged matches these exact strings, so
            // any text change here must be made there as well.
            TzxComboBoxSelectData.Items.Add("今天");
            TzxComboBoxSelectData.Items.Add("昨天");
            TzxComboBoxSelectData.Items.Add("前天");
            TzxComboBoxSelectData.Items.Add("本周");
            TzxComboBoxSelectData.Items.Add("上周");
            TzxComboBoxSelectData.Items.Add("本月");
            TzxComboBoxSelectData.Items.Add("上月");
            TzxComboBoxSelectData.SelectedIndex = 0;
        }

        private void BtnExport_OnClick(object sender, RoutedEventArgs e)
        {
            // The export is taken from the grid's contents, and the log entry records the current
            // user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid);
            SystemLogger.InsertLoggerToSystem("报表统计",
                PublicVariables.CurrentUser.v_name + "-操作了充值时间记录导出", 0);
        }

        private void BtnSelect_OnClick(object sender, RoutedEventArgs e)
        {
            // Control values are read into locals here on the UI thread, and the task's lambda
            // captures these locals.
            var startTime = dtpStartDate.SelectedDateTime;
            var endTime = dtpEndDate.SelectedDateTime;
            var keyWord = tbKeyWord.Text.Trim();
            Task.Factory.StartNew(() =>
            {
                // The lambda posts the query back to the dispatcher at Background priority, so the
                // query and the label update run on the UI thread, while only the log call below
                // runs on the task's thread.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() =>
                    {
                        RechargeTimeList =
                            MemberProfileManager.Instance.GetModelListRechargeTimeDetailList(
                                startTime, endTime, 1, keyWord);
                        // As in the load path, the stored sign is flipped so results are shown and
                        // summed as positive amounts. When the query returns null or an empty list,
                        // the total label is reset to zero.
                        if (RechargeTimeList != null && RechargeTimeList.Count > 0)
                        {
                            ShowRechargeTimesPositive();
                        }
                        else
                        {
                            TotalConsumptionTimes.Content = 0;
                        }
                    }));
                // This log entry is written from the task and may be written before the posted
                // query has run.
                SystemLogger.InsertLoggerToSystem("报表统计",
                    PublicVariables.CurrentUser.v_name + "-操作了充值时间记录查询", 0);
            });
        }

        private void ComboBoxSelectData_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sunday maps to 7, and Monday through Saturday map to 1 through 6, so weeks start on
            // Monday. On a Wednesday the value is 3.
            int dayOfWeek = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : Convert.ToInt32(DateTime.Now.DayOfWeek);
            // A null selection falls back to the first preset.
            switch (TzxComboBoxSelectData.SelectedItem == null ? "今天" : TzxComboBoxSelectData.SelectedItem.ToString())
            {
                case "今天":
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // The end of a day is built by parsing the date text with 23:59:59 appended.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "昨天":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "前天":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "本周":
                    // With dayOfWeek 3 on a Wednesday, AddDays(-2) lands on this week's Monday.
                    dtpStartDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now
                            .AddDays(1 - dayOfWeek).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上周":
                    // On a Wednesday, 1 - 3 - 7 gives -9, which is the previous Monday, and
                    // AddDays(-3) below gives the previous Sunday, ending at 23:59:59.
                    dtpStartDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now.AddDays(1 - dayOfWeek - 7)
                            .ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime =
                        DateTime.Parse(
                            DateTime.Now.AddDays(0 - dayOfWeek).ToString("yyyy-MM-dd") +
                            " 23:59:59");
                    break;
                case "本月":
                    // The range runs from the first of the current month through the end of today.
                    dtpStartDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now.ToString("yyyy-MM") + "-01");
                    dtpEndDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上月":
                    dtpStartDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01");
                    // This end date is the last second of the previous month, so the range covers
                    // only last month.
                    dtpEndDate.SelectedDateTime =
                        DateTime.Parse(DateTime.Now.ToString("yyyy-MM") + "-01").AddSeconds(-1);
                    break;
            }

            // This runs after every case, and an item that matches no case keeps the current dates
            // but still adjusts them.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
        }

        private void BtnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            // The window title is used as the printed report title.
            string title = Title;
            if (RechargeTimeList == null || RechargeTimeList.Count == 0)
            {
                MessageBoxHelper.Show("您当前列表中无数据请重新查询后打印!", MessageBoxHelper.MsgType.Warn);
            }
            else
            {
                string subTitle = "";
                var startDate = dtpStartDate.SelectedDateTime;
                var endDate = dtpEndDate.SelectedDateTime;

                subTitle = "起始日期:" + startDate.ToString("yyyy-MM-dd HH:mm:ss");

                subTitle = subTitle + "终止日期:" +
                           endDate.ToString("yyyy-MM-dd HH:mm:ss");

                PrintReportManager.PrintDataTableForA4(TzxDataGrid, title, subTitle, "", false, true);
            }
        }

        /// <summary>
        /// Keyword search reuses the select handler, which ignores its sender and event arguments,
        /// so passing nulls is harmless.
        /// </summary>
        private void TbKeyWord_OnOnSearch(object sender, SearchEventArgs e)
        {
            BtnSelect_OnClick(null, null);
        }
    }
}
