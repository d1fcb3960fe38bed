/*
 * Shows return-visit service records ten per page: either one member's records or, in follow-up
 * mode, a reminder list. Window_Loaded is the single reload path. It fetches all logs from
 * ReturnVisitServiceLog, wraps each in a MemServerRecordModel with a display state, sorts by read
 * flag, computes the page count and publishes the current page through SesrverRecordList. The
 * paging, refresh, mark-processed and dialog handlers change _nowPage or the stored record, then
 * call Window_Loaded(null, null) again, so _nowPage carries over between reloads. Before the
 * window loads, the caller must set either memDataModel or IsFollowUpReminder to true.
 */
using VeltaVia.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.ReturnVisitServiceManager;
using FenteTia.Controls;
using System.Windows;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.ReturnVisitService
{
    /// <summary>
    /// 回访记录窗口
    /// </summary>
    public partial class ReturnVisitRecordWindow
    {
        /// <summary>
        /// One-based current page, kept across reloads; only refresh resets it to 1.
        /// </summary>
        private Int32 _nowPage = 1;
        /// <summary>
        /// Page count from the last reload that found records. It stays 0 until then, so next-page
        /// is refused while nothing has loaded.
        /// </summary>
        private Int32 _pageCount = 0;
        /// <summary>
        /// 是否是跟进窗口
        /// </summary>
        public Boolean IsFollowUpReminder = false;
        /// <summary>
        /// 服务记录
        /// </summary>
        public List<MemServerRecordModel> SesrverRecordList
        {
            get { return _recordList; }
            set
            {
                _recordList = value;
                base.OnPropertyChanged("SesrverRecordList");
            }
        }

        private List<MemServerRecordModel> _recordList;
        /// <summary>
        /// 选中的服务记录
        /// </summary>
        public MemServerRecordModel SelectServerRecordModel
        {
            get { return _selectServerRecordModel; }
            set
            {
                _selectServerRecordModel = value;
                base.OnPropertyChanged("SelectServerRecordModel");
            }
        }

        private MemServerRecordModel _selectServerRecordModel;
        /// <summary>
        /// 会员信息
        /// </summary>
        public mem_data memDataModel;

        public ReturnVisitRecordWindow()
        {
            InitializeComponent();
            // Starts unset; callers assign memDataModel after construction.
            this.memDataModel = null;
        }
        /// <summary>
        /// 新增服务记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AddReturnVisit_Click(object sender, RoutedEventArgs e)
        {
            // Adding needs a member because the new-record dialog is handed memDataModel.
            if (this.memDataModel == null)
            {
                MessageBoxHelper.Show("请选择会员", "提示");
                return;
            }
            AddReturnVisitRecordWindow addReturnVisitRecordWindow = new AddReturnVisitRecordWindow();
            addReturnVisitRecordWindow.Owner = PublicVariables.CurrentWindow;
            addReturnVisitRecordWindow.memModel = this.memDataModel;
            addReturnVisitRecordWindow.ShowDialog();
            // Reloads after the modal dialog closes so a newly saved record appears; the current
            // page is kept.
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<mem_server_record_log> serverRecordLogList = null;
            if (IsFollowUpReminder == true)
            {
                // 回访天数 = 参数中的设置时间 - 1天
                string returnVisitDays = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_return_visit_days);
                Int32 days = DataExtensions.ConvertStringToInt(returnVisitDays);
                // 隐藏按钮
                AddReturnVisit.Visibility = Visibility.Collapsed;
                // Follow-up mode passes 1 and the adjusted day count to the service instead of the
                // member number.
                serverRecordLogList = ReturnVisitServiceLog.Instance.GetReturnVisitServiceList(1, (days - 1));
            }
            else
                serverRecordLogList = ReturnVisitServiceLog.Instance.GetReturnVisitServiceList(this.memDataModel.v_no, 1);
            List<MemServerRecordModel> list = new List<MemServerRecordModel>();
            // When the fetch returns null or no rows, SesrverRecordList and _pageCount keep their
            // previous values.
            if (null != serverRecordLogList && serverRecordLogList.Count > 0)
            {
                foreach (var record in serverRecordLogList)
                {
                    var memModel = new MemServerRecordModel();
                    memModel.ServerModel = record;
                    // Read flag 0 shows as unprocessed; any other value shows as processed.
                    if (record.i_read_flag == 0)
                    {
                        memModel.State = "未处理";
                    }
                    else
                    {
                        memModel.State = "已处理";
                    }
                    list.Add(memModel);
                }
                // OrderBy is stable, so lower read flags (unprocessed, 0) come first and each flag
                // group keeps the service's order.
                list = list.OrderBy(m => m.ServerModel.i_read_flag).ToList();
                // 计算总页数
                if (list.Count % 10 == 0)
                {
                    this._pageCount = list.Count / 10;
                }
                else
                {
                    // Ceiling of Count / 10: 23 records give 23 / 10 + 1 = 3 pages, while 20
                    // records give exactly 2.
                    this._pageCount = (list.Count / 10) + 1;
                }
                // Take then Skip selects the page. For page 3 of 23 records, Take(30) yields all
                // 23 and Skip(20) leaves the last 3.
                List<MemServerRecordModel> sRecord = list.Take(10 * this._nowPage).Skip(10 * (this._nowPage - 1)).ToList();
                SesrverRecordList = sRecord;
            }
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonPreviousPage_Click(object sender, RoutedEventArgs e)
        {
            // Pages start at 1, so the first page cannot go back.
            if (this._nowPage == 1)
            {
                MessageBoxHelper.Show("已经是第一页", "提示");
                return;
            }
            _nowPage -= 1;
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonNextPage_Click(object sender, RoutedEventArgs e)
        {
            // Also stops when _pageCount is 0, since page 1 is then not below it.
            if (_nowPage >= _pageCount)
            {
                MessageBoxHelper.Show("已经是最后一页", "提示");
                return;
            }
            _nowPage += 1;
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh returns to page 1 before reloading, so the view starts again from the top of
            // the newly sorted list.
            this._nowPage = 1;
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 处理状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnProcessed_Click(object sender, RoutedEventArgs e)
        {
            if (SelectServerRecordModel == null)
            {
                MessageBoxHelper.Show("请选择一条服务记录", "提示");
                return;
            }
            // A row without a log has nothing to update, so it is ignored silently.
            if (SelectServerRecordModel.ServerModel == null)
                return;
            if (SelectServerRecordModel.ServerModel != null && SelectServerRecordModel.ServerModel.i_read_flag == 1)
            {
                MessageBoxHelper.Show("该记录已经变为已处理状态", "提示");
                return;
            }

            // The selected log object is changed in place, stamped with the current time as its
            // service time, and that same object is sent to UpdateReturnVisitService.
            SelectServerRecordModel.ServerModel.i_read_flag = 1;
            SelectServerRecordModel.ServerModel.t_server_time = DateTime.Now;
            Boolean success = ReturnVisitServiceLog.Instance.UpdateReturnVisitService(SelectServerRecordModel.ServerModel);
            if (!success)
            {
                MessageBoxHelper.Show("状态修改失败", "提示");
                return;
            }
            MessageBoxHelper.Show("状态修改成功", "提示");
            // The reload re-sorts, so the newly processed record moves behind the unprocessed
            // ones.
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDoubleClicks(object sender, MouseButtonEventArgs e)
        {
            if (SelectServerRecordModel == null)
            {
                MessageBoxHelper.Show("请选择一条服务记录", "提示");
                return;
            }

            // Double-click opens the dialog on the selected existing record in follow-up mode, not
            // for a member; the list reloads once it closes.
            AddReturnVisitRecordWindow addReturnVisitRecordWindow = new AddReturnVisitRecordWindow();
            addReturnVisitRecordWindow.Owner = PublicVariables.CurrentWindow;
            addReturnVisitRecordWindow.recordModel = SelectServerRecordModel.ServerModel;
            addReturnVisitRecordWindow.IsFollowUpReminder = true;
            addReturnVisitRecordWindow.ShowDialog();
            this.Window_Loaded(null, null);
        }
    }

    /// <summary>
    /// Row model for the grid: pairs a stored log with its display state text and raises change
    /// notifications for both.
    /// </summary>
    public class MemServerRecordModel : ViewModelBase
    {
        private mem_server_record_log _serverModel;
        public mem_server_record_log ServerModel
        {
            get { return _serverModel; }
            set
            {
                _serverModel = value;
                OnPropertyChanged("ServerModel");
            }
        }
        private String _state;
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }
    }
}
