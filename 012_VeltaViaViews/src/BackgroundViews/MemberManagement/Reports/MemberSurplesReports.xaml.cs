/*
 * A WPF window lists member rows and the total of their i_total_time, filtered by creation-time
 * range, search text, card status and member type. On load it seeds the date pickers, fills the
 * status and type choices, and loads every member row once into fillterMemModel. It then moves the
 * start date back to the earliest creation time. Each search re-filters that cached list on a
 * worker task, then returns to the dispatcher to select the first row and write the total.
 * Choosing a member loads its detail rows into the second grid, and export and print both work
 * from the main grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Controls.Buttons;
using CalneZa.UI;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.DataGrids;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberSurplesReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSurplesReports : WindowBase
    {
        #region 属性

        /// <summary>
        /// Set to Visible when a filter pass starts and to Collapsed once the dispatcher callback
        /// runs, on both the success and the error path.
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// 获取或设置忙碌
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
        /// Replaced with a new list at each filter stage rather than changed in place, so each
        /// stage raises its own change notification.
        /// </summary>
        private List<mem_data> _MemModelList;
        /// <summary>
        /// 会员基础信息
        /// </summary>
        public List<mem_data> MemModelList
        {
            get
            {
                return _MemModelList;
            }
            set
            {
                _MemModelList = value;
                this.OnPropertyChanged("MemModelList");
            }
        }

        /// <summary>
        /// The first entry is always the synthetic "全部" item with pk 0, added in the Loaded handler
        /// before the real types.
        /// </summary>
        private List<mem_type> _MemTypeList;
        /// <summary>
        /// 会员种类
        /// </summary>
        public List<mem_type> MemTypeList
        {
            get
            {
                return _MemTypeList;
            }
            set
            {
                _MemTypeList = value;
                this.OnPropertyChanged("MemTypeList");
            }
        }

        private mem_data _SelectMemModel;
        /// <summary>
        /// 选择的会员基础信息
        /// </summary>
        public mem_data SelectMemModel
        {
            get
            {
                return _SelectMemModel;
            }
            set
            {
                _SelectMemModel = value;
                this.OnPropertyChanged("SelectMemModel");
            }
        }

        /// <summary>
        /// Null, or an entry with pk 0, turns the type filter off; otherwise rows must have
        /// v_hy_lx_no equal to this entry's v_no.
        /// </summary>
        private mem_type _SelectMemTypeModel;
        /// <summary>
        /// 选择的会员种类
        /// </summary>
        public mem_type SelectMemTypeModel
        {
            get
            {
                return _SelectMemTypeModel;
            }
            set
            {
                _SelectMemTypeModel = value;
                this.OnPropertyChanged("SelectMemTypeModel");
            }
        }
        #endregion

        #region 变量
        /// <summary>
        /// Holds every member row loaded once in the Loaded handler; all searches filter this in
        /// memory instead of querying again.
        /// </summary>
        List<mem_data> fillterMemModel = new List<mem_data>();


        #endregion
        #region 函数
        public MemberSurplesReports()
        {
            MemModelList = new List<mem_data>();
            MemTypeList = new List<mem_type>();
            fillterMemModel = new List<mem_data>();
            InitializeComponent();
        }
        #endregion

        #region 事件





        private void winMemberSummaryReports_Loaded(object sender, RoutedEventArgs e)
        {
            // Both pickers are seeded and then passed through MarketingTime; the start date is
            // overwritten below whenever member rows exist.
            this.dtpStartDate.SelectedDateTime = DateTime.Today;

            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            //  获取营业时间
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);

            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);


            // Order matters: a filter pass receives SelectedIndex - 1, so "全部" gives -1 (any
            // status) and, for example, "挂失" at index 2 gives 1, which is compared with i_status.
            List<string> listItem = new List<string>() { "全部", "正常", "挂失", "挂失换卡", "换卡" };

            foreach (string item in listItem)
            {
                this.cmbCardStatus.Items.Add(item);

            }
            if (this.cmbCardStatus.Items.Count > 0)
            {
                this.cmbCardStatus.SelectedIndex = 0;
            }

            // Adds the pk 0 "全部" entry first, so the FirstOrDefault below selects it and the type
            // filter starts off.
            mem_type typeAll = new mem_type();
            typeAll.pk = 0;
            typeAll.v_name = "全部";
            this.MemTypeList.Add(typeAll);
            //  获取所有会员类型
            List<mem_type> memTypeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (memTypeList != null)
            {
                this.MemTypeList.AddRange(memTypeList);
            }
            this.SelectMemTypeModel = this.MemTypeList.FirstOrDefault();


            //  获取会员最近办的会员卡类型
            fillterMemModel = MemberProfileManager.Instance.getAllZLList();

            //  会员开始时间设置为最早办卡时间
            if (fillterMemModel != null && fillterMemModel.Count > 0)
            {
                // Reads .Value on every row, so each cached row must have a creation time.
                DateTime minTime = fillterMemModel.Min(e1 => e1.t_create_time.Value);
                // With the end date at the current time, the default range covers every cached
                // member.
                this.dtpStartDate.SelectedDateTime = minTime;
            }


            // The first pass uses an empty search string, which matches all rows, and the default
            // status "全部".
            fillter(this.cmbCardStatus.SelectedIndex - 1, "");
        }

        /// <summary>
        /// tempcode is a card status, or -1 for any status; tempstr is matched as a substring of
        /// card number, member number or name.
        /// </summary>
        private void fillter(int tempcode, string tempstr)
        {
            timeTotal.Content = "计算中.....";
            this.IsBusyVisibility = Visibility.Visible;
            //  录入时间段
            DateTime startDate = dtpStartDate.SelectedDateTime;
            DateTime endDate = dtpEndDate.SelectedDateTime;
            // The picker dates are read above on the UI thread, because the task body must not
            // touch controls.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    this.MemModelList = fillterMemModel.Where(e =>
                    {
                        // An empty tempstr matches every row, because string.Contains("") is true.
                        // Both bounds are inclusive. A null card number, member number or name is
                        // treated as empty.
                        return e.t_create_time >= startDate && e.t_create_time <= endDate && ((e.v_card_no ?? "").Contains(tempstr) || (e.v_no ?? "").Contains(tempstr) || (e.v_name ?? "").Contains(tempstr));
                    }).ToList();

                    //  卡状态筛选
                    if (tempcode >= 0)
                    {
                        // Second stage: runs only when a specific status was chosen.
                        this.MemModelList = this.MemModelList.Where(e =>
                        {
                            return e.i_status == tempcode;
                        }).ToList();
                    }
                    //  会员类别筛选
                    if (this.SelectMemTypeModel != null && this.SelectMemTypeModel.pk > 0)
                    {
                        // Third stage: reads SelectMemTypeModel from the worker thread and
                        // compares the member's type number with the type's v_no.
                        this.MemModelList = this.MemModelList.Where(e =>
                        {
                            return e.v_hy_lx_no == this.SelectMemTypeModel.v_no;
                        }).ToList();
                    }

                    // Grid selection and the total label are UI objects, so they are updated
                    // through the dispatcher at Background priority.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        if (this.MemModelList != null && this.MemModelList.Count > 0)
                        {
                            this.dataGrid.SelectedIndex = 0;
                            // Selects the first row; the total on the next line reads
                            // i_total_time.Value for every row, so rows with 30 and 45 show 75.
                            this.SelectMemModel = this.MemModelList.FirstOrDefault();

                            //  计算剩余会员时间
                            this.timeTotal.Content = this.MemModelList.Sum(e => e.i_total_time.Value);
                        }
                        else
                        {
                            // An empty result shows 0 rather than leaving the "计算中....." text.
                            this.timeTotal.Content = 0;
                        }
                        this.IsBusyVisibility = Visibility.Collapsed;

                    }));
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's message when there is one, since it usually
                    // carries the underlying cause.
                    string innerMessage = ex.InnerException!=null ? ex.InnerException.Message : ex.Message;
                    LogHelper.WriteErrorLog(typeof(MemberSurplesReports), "会员余额一览表错误信息" + innerMessage, ex);
                    // Resets the total and hides the busy mask; MemModelList keeps whatever stage
                    // was reached before the exception.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.timeTotal.Content = 0;
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as currently shown, then records the operator's name and number in
            // the system log.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, this.LoadingMask);
            string logContent = string.Format("{0}操作员【{1}】导出会员余额一览表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("会员模块", logContent, 0);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Same status mapping as on load, with the search text trimmed.
            fillter(this.cmbCardStatus.SelectedIndex - 1, this.txtSearch.Text.Trim());
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the same search as the button.
            if (e.Key == Key.Return)
            {
                fillter(this.cmbCardStatus.SelectedIndex - 1, this.txtSearch.Text.Trim());
            }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses SelectMemModel instead of the event arguments, so it depends on the grid
            // binding having updated that property first.
            if (this.SelectMemModel == null)
            {
                this.ZenrarenDataGridDataLists.ItemsSource = null;
                return;
            }
            mem_data tempItem = this.SelectMemModel;
            if (tempItem != null)
            {
                // Detail rows are fetched by member number synchronously on the UI thread at each
                // selection change.
                this.ZenrarenDataGridDataLists.ItemsSource = MemberProfileManager.Instance.GetMemModelListItemsTimeData(tempItem.v_no).ToList();
            }
            else
            {
                this.ZenrarenDataGridDataLists.ItemsSource = null;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing is refused when the filtered list is empty.
            if (this.MemModelList == null || this.MemModelList.Count == 0)
            {
                MessageBox.Show("没有数据请重新选择", "提示");
                return;
            }
            string condition = "";
            if (true)
            {
                DateTime startTime = this.dtpStartDate.SelectedDateTime;
                DateTime endTime = this.dtpEndDate.SelectedDateTime;
                // The "D" long date format drops the time part, so the printed condition shows
                // only the dates of the range.
                condition = "开始时间为：" + this.dtpStartDate.SelectedDateTime.ToString("D");
                condition = condition + " 结束时间为：" + this.dtpEndDate.SelectedDateTime.ToString("D");
            }

            // Prints the main grid on A4, using the window title as the report title.
            PrintReportManager.PrintDataTableForA4(dataGrid, title, condition, "", false, true);

        }
        #endregion

    }
}
