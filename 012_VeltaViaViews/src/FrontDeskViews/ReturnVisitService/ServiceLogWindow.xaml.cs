/*
 * Lists one member's service record logs ten per page and opens AddServiceLogWindow to view a
 * selected record or add a new one. Window_Loaded fetches the full list by memDataModel.v_no into
 * _recordLogList, recalculates the page count and publishes the current page through
 * SesrverRecordList. Refresh, paging and adding all call it again. memDataModel must be assigned
 * before the window loads, because the load reads its v_no with no null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.ReturnVisitServiceManager;
using FenteTia.Controls;
using System.Windows;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.ReturnVisitService
{
    /// <summary>
    /// 服务记录窗口
    /// </summary>
    public partial class ServiceLogWindow
    {
        /// <summary>
        /// One-based current page, kept across reloads; refresh resets it to 1.
        /// </summary>
        private Int32 _nowPage = 1;
        private Int32 _pageCount = 0;
        /// <summary>
        /// 服务记录
        /// </summary>
        public List<mem_server_record_log> SesrverRecordList
        {
            get { return _recordList; }
            set
            {
                _recordList = value;
                base.OnPropertyChanged("SesrverRecordList");
            }
        }

        private List<mem_server_record_log> _recordList;

        /// <summary>
        /// 选中的当前服务记录
        /// </summary>
        public mem_server_record_log SelectSesrverRecord
        {
            get { return _selectSesrverRecord; }
            set
            {
                _selectSesrverRecord = value;
                base.OnPropertyChanged("SelectSesrverRecord");
            }
        }

        private mem_server_record_log _selectSesrverRecord;

        /// <summary>
        /// 会员信息
        /// </summary>
        public mem_data memDataModel;
        /// <summary>
        /// Full list from the last load. The paging handlers do nothing while it is null, that is,
        /// before a load or when the service returned null.
        /// </summary>
        private List<mem_server_record_log> _recordLogList;

        public ServiceLogWindow()
        {
            InitializeComponent();
            this.memDataModel = null;
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fetches every log for the member on each call; paging is then done in memory.
            _recordLogList = ReturnVisitServiceLog.Instance.GetReturnVisitServiceList(this.memDataModel.v_no);
            // A null or empty result leaves the displayed page and page count as they were.
            if (null != _recordLogList && _recordLogList.Count > 0)
            {
                // 计算总页数
                if (_recordLogList.Count % 10 == 0)
                {
                    this._pageCount = _recordLogList.Count / 10;
                }
                else
                {
                    // Ceiling division: 15 records give 15 / 10 + 1 = 2 pages, while 10 records
                    // give exactly 1.
                    this._pageCount = (_recordLogList.Count / 10) + 1;
                }

                // For page 2 of 15 records, Take(20) yields all 15 and Skip(10) leaves the last 5.
                List<mem_server_record_log> sRecord =
                    _recordLogList.Take(10 * this._nowPage).Skip(10 * (this._nowPage - 1)).ToList();
                SesrverRecordList = sRecord;
            }
        }
        /// <summary>
        /// 查看服务记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // With no selected row there is nothing to show, so the click is ignored.
            if (SelectSesrverRecord == null)
                return;
            AddServiceLogWindow addServiceLogWindow = new AddServiceLogWindow();
            addServiceLogWindow.Owner = PublicVariables.CurrentWindow;
            // Passing recordModel rather than memModel opens the dialog on an existing record; the
            // list is not reloaded afterwards.
            addServiceLogWindow.recordModel = SelectSesrverRecord;
            addServiceLogWindow.ShowDialog();
        }
        /// <summary>
        /// 新增服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            AddServiceLogWindow addServiceLogWindow = new AddServiceLogWindow();
            addServiceLogWindow.Owner = PublicVariables.CurrentWindow;
            // Passing memModel opens the dialog for a new record of this member, and the reload
            // afterwards shows it.
            addServiceLogWindow.memModel = this.memDataModel;
            addServiceLogWindow.ShowDialog();
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this._nowPage = 1;
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonPreviousPage_Click(object sender, RoutedEventArgs e)
        {
            if (_recordLogList == null)
                return;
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
            if (_recordLogList == null)
                return;
            // Stops on the last page, and also when _pageCount is 0.
            if (_nowPage >= _pageCount)
            {
                MessageBoxHelper.Show("已经是最后一页", "提示");
                return;
            }
            _nowPage += 1;
            // Keeps _nowPage within _pageCount after the increment.
            if (_nowPage > _pageCount)
            {
                _nowPage = _pageCount;
            }
            this.Window_Loaded(null, null);
        }
        /// <summary>
        /// 双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDoubleClicks(object sender, MouseButtonEventArgs e)
        {
            // Double-click acts like the view link, opening the selected record.
            this.Hyperlink_Click(null, null);
        }
    }
}
