/*
 * A window that reports member sign-in activity for one row per card over a date range. On load it
 * sets the default dates, adjusts them through MarketingTime and runs a query. Each query fetches
 * records on a background task, then on the UI dispatcher merges them by card number and sorts
 * them by sign-in count. The merged list, SignINModelList, is the data the grid shows, and export
 * and print work from the dataGridSignIn control. IsBusyVisibility is shown while a query runs and
 * collapsed when it ends.
 */
using System;
using System.Windows;
using FenteTia.Template;
using VeltaVia.Modules.Common;
using static VeltaVia.Modules.LogManager.SystemLogger;
using static VeltaVia.Modules.StaticVariables.PublicVariables;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaVia.Modules.PrintHelper;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro.BLL.PointManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{

    /// <summary>
    /// 会员签到的统计记录报表
    /// </summary>
    public partial class MemberActiveReports : WindowBase
    {
        public MemberActiveReports()
        {
            // Both lists are created before InitializeComponent, so bindings and the first Clear
            // call never meet a null collection.
            _SignInModelList = new List<GarviTro.mem_signin_record>();
            _LocalLaminaSignInModelList = new List<mem_signin_record>();
            InitializeComponent();
        }

        #region 绑定属性
        //正忙属性
        private System.Windows.Visibility _IsBusyVisibility;
        /// <summary>
        /// Made visible before each background query and collapsed when the merge finishes or the
        /// fetch fails.
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }
        //绑定的会员签到记录

        private List<GarviTro.mem_signin_record> _SignInModelList;
        /// <summary>
        /// 签到明细集合
        /// </summary>
        public List<GarviTro.mem_signin_record> SignINModelList
        {
            get
            {
                return _SignInModelList;
            }
            set
            {
                // Only replacing the whole list raises a notification. List<T> raises no
                // collection-change events, so the Clear and Add calls in the query do not refresh
                // the grid by themselves. The sort step's reassignment is what updates the grid.
                _SignInModelList = value;
                base.OnPropertyChanged("SignINModelList");
            }
        }

        //本地签到记录
        private List<mem_signin_record> _LocalLaminaSignInModelList;
        #endregion

        #region 事件方法
        //窗口初始化事件
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //排序方式初始化
            comboBoxActive.SelectedIndex = 0;
            //初始化日期
            dtpStartDate.SelectedDateTime = System.DateTime.Today;
            // The start date is today at midnight and the end is the current moment. Both are then
            // passed through MarketingTime, with true for the start and false for the end.
            dtpEndDate.SelectedDateTime = System.DateTime.Now;
            //将所有签到记录导入本地(便于查询)
            _LocalLaminaSignInModelList = GarviTro.BLL.PointManagement.IntegralManager.Instance.GetSignInRecordModelList();
            // The full record list loaded just above is overwritten by the date-range query that
            // follows.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            //根据当前日期查找相关的数据显示查询数据
            GetSignInRecordByDateTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");
        }

        //根据日期范围和卡号来查找签到记录
        private void GetSignInRecordByDateTime(DateTime dt1, DateTime dt2, string cardId)
        {
            // Set on the UI thread before the task starts, so the busy indicator appears right
            // away.
            IsBusyVisibility = Visibility.Visible;

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // 重置集合
                    this.SignINModelList.Clear();
                    // The fetch runs on the worker thread and is filtered by both dates and the
                    // trimmed search text.
                    this._LocalLaminaSignInModelList = GarviTro.BLL.PointManagement.IntegralManager.Instance.GetSignInRecordModelListByDateTime(dt1, dt2, cardId);
                    // The merge and sort run back on the UI thread at Background priority, where
                    // reading comboBoxActive and changing the bound list are allowed.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        if (_LocalLaminaSignInModelList != null)
                        {
                            //按卡号合并数据

                            foreach (mem_signin_record SignInModel in _LocalLaminaSignInModelList)
                            {
                                // Only the first record of each card is kept, and later records of
                                // the same card are skipped. For example, card A with three
                                // records worth 5, 5 and 10 points gives one row with
                                // i_operator_pk = 3 and i_integral = 20. The kept record object
                                // itself is overwritten with these totals.
                                mem_signin_record signin_Selected = this.SignINModelList.FirstOrDefault(s => s.v_card_no == SignInModel.v_card_no );
                                if (signin_Selected != null)
                                {
                                    continue;
                                }
                                else
                                {
                                    //积分总和,签到总和,只能统计符合条件的签到记录
                                    //取签到次数
                                    SignInModel.i_operator_pk = _LocalLaminaSignInModelList.Where(s =>s.v_card_no ==SignInModel.v_card_no).Count();
                                    //取签到(符合条件)积分作为这近一段时间的总签到积分
                                    SignInModel.i_integral = _LocalLaminaSignInModelList.Where(s => s.v_card_no == SignInModel.v_card_no).Sum(s => s.i_integral);
                                    SignINModelList.Add(SignInModel);
                                }
                            }



                            // Index 0 sorts by sign-in count, highest first, and any other index
                            // sorts lowest first. The sorted copy is assigned back so the grid
                            // refreshes.
                            if (comboBoxActive.SelectedIndex == 0)
                            {
                                //根据签到次数降序排序
                                SignINModelList = SignINModelList.OrderByDescending(s => s.i_operator_pk).ToList();
                            }
                            else
                            {
                                //根据签到次数升序排序
                                SignINModelList = SignINModelList.OrderBy(s => s.i_operator_pk).ToList();
                            }
                        }
                        // Collapsed inside the dispatcher callback, so it stays visible until the
                        // merge is done. It also runs when the fetched list is null.
                        IsBusyVisibility = Visibility.Collapsed;

                    }));
                }
                catch (Exception ex)
                {
                    // The inner exception's message is used when there is one, otherwise the outer
                    // message. Exceptions thrown later inside the dispatcher callback are not
                    // caught by this block.
                    string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "加载会员引入记录明细出错:" + errMsg, ex);
                    IsBusyVisibility = Visibility.Collapsed;
                }
            });
        }
        //导出数据报表
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the data grid shows, using LoadingMask during the save. It then writes
            // a log entry under the member-management module with the current user's name and
            // number.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridSignIn, this.LoadingMask);
            string userLoginName = string.Format(
                    "操作员:{0} [{1}];操作方式:点击[导出签到记录报表按钮]导出会员签到记录信息",
                    VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                    VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            InsertLoggerToSystem("会员管理", userLoginName, 0);
        }
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {

        }
        //执行条件查询
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Both the Search button and the Enter key in txtSearch run the same query with the
            // trimmed search text.
            GetSignInRecordByDateTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, this.txtSearch.Text.Trim());
        }

        private void txtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                GetSignInRecordByDateTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, this.txtSearch.Text.Trim());
            }
        }
        //打印
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing stops with a warning when there are no merged rows to print.
            if (SignINModelList == null || SignINModelList.Count == 0)
            {
                MessageBoxHelper.ShowWarning("打印会员签到信息统计表操作出错", "签到记录集合为空");
                return;
            }
            string headInfo = "";
            // The header shows only the dates in yyyy-MM-dd form, so the times set by
            // MarketingTime do not appear.
            headInfo = "开始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            headInfo += "结束时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(this.dataGridSignIn, title, headInfo, "", false, true);
        }
        #endregion

    }
}
