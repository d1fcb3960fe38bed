/*
 * Shows a shift-handover report window. On load it sets a default date range, fills two pickers
 * (handover staff and handover type), puts an all-entry with pk -1 at the head of each, and runs a
 * first query. Typing in either picker filters that picker's master list by name or number, and
 * the placeholder text counts as no filter. A query empties the results, shows a busy indicator,
 * and goes through a worker task back onto the UI dispatcher. There, records for the date range
 * are fetched and narrowed by the selected staff member and type before being bound to the grid.
 * Export and print then act on that grid and the chosen date range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenteTia.Template;

using GarviTro;
using CalneZa.UI;
using FenteTia.Controls.ComboBoxs;
using System.Threading.Tasks;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Controls.DataGrids;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.Common;
using QuaviNex.Log;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell
{
    /// <summary>
    /// 交班报表
    /// </summary>
    public partial class HandOperateReportsWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator. It is set Visible when a query starts and
        /// Collapsed when it ends.
        /// </summary>
        Visibility busyVisibility;

        public Visibility IsBusyVisibility
        {
            get
            {
                return busyVisibility;
            }
            set
            {
                busyVisibility = value;

                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Staff entries currently shown in the picker; either the master list itself or a filtered
        /// copy of it.
        /// </summary>
        List<base_hand_info> handInfoList;

        public List<base_hand_info> HandInfoList
        {
            get
            {
                return handInfoList;
            }
            set
            {
                handInfoList = value;

                OnPropertyChanged("HandInfoList");
            }
        }

        /// <summary>
        /// Text the staff picker shows when nothing is typed. A search string equal to it is
        /// treated as empty, so every entry matches.
        /// </summary>
        public string placeHolderHandString;

        public string PlaceHolderHandString
        {
            get
            {
                return placeHolderHandString;
            }
            set
            {
                placeHolderHandString = value;

                OnPropertyChanged("PlaceHolderHandString");
            }
        }
        string searchHandString;

        public string SearchHandString
        {
            get
            {
                return searchHandString;
            }
            set
            {
                searchHandString = value;

                //搜索内容
                string text = "";
                // The getter returns the field just assigned, so this compares the new value with
                // the placeholder.
                if (SearchHandString != placeHolderHandString)
                {
                    text = searchHandString;
                }

                // Contains with an empty string is true, so the placeholder yields the whole
                // master list, the all-entry included. For example, typing "01" keeps every entry
                // whose name or number contains "01".
                List<base_hand_info> SearchStudent = allHandInfoList.Where(delegate (base_hand_info e)
                {
                    return e.v_name.Contains(text) || e.v_no.Contains(text);
                }).ToList();

                //刷新界面显示
                if (HandInfoList != null)
                {
                    // A new list is built so the master list stays whole for later searches. The
                    // assignment raises the HandInfoList change so the picker refreshes. Nothing
                    // is replaced while HandInfoList is still null, that is, before the window has
                    // loaded.
                    HandInfoList = new List<base_hand_info>(SearchStudent);

                }
                OnPropertyChanged("SearchHandString");
            }
        }
        /// <summary>
        /// Selected staff entry, read by FetchSearchData. A null entry or a pk of -1 (the
        /// all-entry) means no staff filter.
        /// </summary>
        base_hand_info selectHandInfoModel;

        public base_hand_info SelectHandInfoModel
        {
            get
            {
                return selectHandInfoModel;
            }
            set
            {
                selectHandInfoModel = value;

                OnPropertyChanged("SelectHandInfoModel");
            }
        }

        List<base_hand_type> handTypeList;

        public List<base_hand_type> HandTypeList
        {
            get
            {
                return handTypeList;
            }
            set
            {
                handTypeList = value;

                OnPropertyChanged("HandTypeList");
            }
        }

        public string placeHolderHandTypeString;

        public string PlaceHolderHandTypeString
        {
            get
            {
                return placeHolderHandTypeString;
            }
            set
            {
                placeHolderHandTypeString = value;

                OnPropertyChanged("PlaceHolderHandTypeString");
            }
        }
        string searchHandTypeString;

        public string SearchHandTypeString
        {
            get
            {
                return searchHandTypeString;
            }
            set
            {
                searchHandTypeString = value;

                //搜索内容
                string text = "";
                // Same placeholder rule as the staff search: the placeholder becomes an empty
                // filter that matches every type entry.
                if (SearchHandTypeString != PlaceHolderHandTypeString)
                {
                    text = searchHandTypeString;
                }

                List<base_hand_type> SearchStudent2 = allHandTypeList.Where(delegate (base_hand_type e)
                {
                    return e.v_name.Contains(text) || e.v_no.Contains(text);
                }).ToList();

                //刷新界面显示
                if (HandTypeList != null)
                {
                    // Copies the matches so allHandTypeList is never narrowed by a search.
                    HandTypeList = new List<base_hand_type>(SearchStudent2);

                }
                OnPropertyChanged("SearchHandTypeString");
            }
        }
        /// <summary>
        /// Selected type entry; its pk is compared with each record's i_out_hand_type.
        /// </summary>
        base_hand_type selectHandTypeModel;

        public base_hand_type SelectHandTypeModel
        {
            get
            {
                return selectHandTypeModel;
            }
            set
            {
                selectHandTypeModel = value;

                OnPropertyChanged("SelectHandTypeModel");
            }
        }
        /// <summary>
        /// Result rows bound to the report grid; FetchSearchData replaces the whole list.
        /// </summary>
        List<base_hand_operate> handOperateList;

        public List<base_hand_operate> HandOperateList
        {
            get
            {
                return handOperateList;
            }
            set
            {
                handOperateList = value;

                OnPropertyChanged("HandOperateList");
            }
        }

        /// <summary>
        /// Master lists, loaded once when the window loads. Both search filters always start from
        /// these, not from the displayed lists.
        /// </summary>
        List<base_hand_info> allHandInfoList;

        List<base_hand_type> allHandTypeList;

        /// <summary>
        /// Placeholders and lists are set before InitializeComponent, so the bindings it creates
        /// find non-null values.
        /// </summary>
        public HandOperateReportsWindow()
        {
            placeHolderHandString = "全部";
            placeHolderHandTypeString = "全部";
            handOperateList = new List<base_hand_operate>();
            allHandInfoList = new List<base_hand_info>();
            allHandTypeList = new List<base_hand_type>();
            InitializeComponent();

        }


        #region 1.页面操作

        //初始化数据
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化时间
            this.dtpStartDate.SelectedDateTime = Convert.ToDateTime(System.DateTime.Now.ToString("yyyy/MM/dd 00:00:00"));
            this.dtpEndDate.SelectedDateTime = System.DateTime.Now;
            // GetMarketingTime adjusts both ends of the default range (today at midnight to now),
            // with true for the start and false for the end.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            //交班人员
            base_hand_info hand = new base_hand_info();
            // A pk of -1 marks the all-entry. FetchSearchData filters only when pk is above 0, so
            // choosing this entry drops the staff filter.
            hand.pk = -1;
            hand.v_no = "0";
            hand.v_name = "全部";
            allHandInfoList.Add(hand);
            // A chosen staff entry later matches records whose v_out_hand_no equals its v_no.
            allHandInfoList.AddRange(HandManager.Instance.GetHandDisableModelList());
            // The displayed list is the same object as the master list until the first search
            // assigns a copy.
            HandInfoList = allHandInfoList;

            //交班类型
            base_hand_type hand_type = new base_hand_type();
            hand_type.pk = -1;
            hand_type.v_no = "0";
            hand_type.v_name = "全部";
            allHandTypeList.Add(hand_type);
            allHandTypeList.AddRange(HandManager.Instance.GetHandTypeModelList());
            HandTypeList = allHandTypeList;

            
            //开始搜索
            SearchMethod();
        }

        #region 搜索

        /// <summary>
        /// 搜索
        /// </summary>
        private void SearchMethod()
        {
            // Empties the current result list in place. The grid gets its new rows when
            // FetchSearchData assigns a fresh list.
            HandOperateList.Clear();

            //显示忙碌方式
            IsBusyVisibility = Visibility.Visible;

            // The task only posts work back to the UI dispatcher through DispatchSearch. So the
            // fetch itself runs on the UI thread at Background priority, after the busy indicator
            // has had a chance to render.
            Task.Factory.StartNew(() =>
            {
                DispatchSearch();
            });
        }


        /// <summary>
        /// 搜索数据
        /// </summary>
        private void FetchSearchData()
        {
            try
            {
                // Reading the date pickers here works because FetchSearchData is only reached
                // through the dispatcher, on the UI thread.
                System.DateTime dateTime = this.dtpStartDate.SelectedDateTime;
                System.DateTime dateTime2 = this.dtpEndDate.SelectedDateTime;

                List<base_hand_operate> SearchStudent = HandOperateManager.Instance.GetHandOperateToTimeList(dateTime, dateTime2);

                // Casting to object makes this a plain reference null test. The staff and type
                // filters apply one after the other, so a record must match both when both are
                // chosen.
                if ((object)this.SelectHandInfoModel != null && this.SelectHandInfoModel.pk > 0)
                {
                    SearchStudent = SearchStudent.Where((base_hand_operate e) => e.v_out_hand_no == this.SelectHandInfoModel.v_no).ToList();
                }
                if ((object)this.SelectHandTypeModel != null && this.SelectHandTypeModel.pk > 0)
                {
                    // The record's type is compared, as a nullable int, with the selected type's
                    // pk.
                    SearchStudent = SearchStudent.Where((base_hand_operate e) => (int?)e.i_out_hand_type == this.SelectHandTypeModel.pk).ToList();
                }
                // Assigning through the property raises the change notice that refreshes the grid.
                this.HandOperateList = SearchStudent;
            }
            catch (Exception ex)
            {
                //写日志
                string exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                // The inner exception's message is preferred when present. The error is logged and
                // not rethrown, so the result list stays as SearchMethod left it, emptied.
                LogHelper.WriteErrorLog(typeof(HandOperateReportsWindow), "查询数据库发生错误:\r\n" + exMessage, ex);
            }
        }
        #endregion

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Each click starts a new query with the current dates and selections.
            SearchMethod();
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //导出
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);

            //记录日志
            SystemLogger.InsertLoggerToSystem("导出报表", "【" + PublicVariables.CurrentUser.v_name + "】导出【交班报表】", 0);
        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //标题
            string title = this.Title;

            // An empty or null result shows a message and stops before anything is printed.
            if (HandOperateList == null
                || HandOperateList.Count == 0)
            {
                //提示框
                MessageBoxHelper.ShowDialog("没有内容!", "您查询内容为空无法打印!");
                return;
            }
            //开始日期
            string queryDate = "";
            System.DateTime dateTime = this.dtpStartDate.SelectedDateTime;
            System.DateTime dateTime2 = this.dtpEndDate.SelectedDateTime;

            // The printed header gives the start and end, each formatted yyyy-MM-dd HH:mm, joined
            // by " - ".
            queryDate = "时间区间:" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");

            queryDate = queryDate + " - " + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");
            //打印
            PrintReportManager.PrintDataTableForA4(this.dataGrid, title, queryDate, "", false, true);
        }


        #endregion
        /// <summary>
        /// Runs the fetch on the UI dispatcher and hides the busy indicator afterwards.
        /// </summary>
        private void DispatchSearch()
        {
            // Background priority queues the fetch behind pending rendering and input work.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
         {
             //搜索
             try
             {
                 FetchSearchData();//搜索数据
                 IsBusyVisibility = System.Windows.Visibility.Collapsed;
             }
             catch (Exception ex)
             {
                 IsBusyVisibility = System.Windows.Visibility.Collapsed;
                 //写日志
                 string exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                 LogHelper.WriteErrorLog(typeof(HandOperateReportsWindow), "查询数据库发生错误:\r\n" + exMessage, ex);
             }
             // The indicator is collapsed on the success path, in the catch, and again here, so it
             // is hidden whichever path runs.
             IsBusyVisibility = System.Windows.Visibility.Collapsed;
         }));
        }
    }
}
