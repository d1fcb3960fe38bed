/*
 * Builds a report of members created within a chosen time range who have an introducer, with each
 * member's recharge and gift amounts and totals. On load the date pickers are set and the list is
 * built at once. The search button and the Enter key rebuild it with trimmed filter text.
 * GetDataList loads member profiles and recharge records into fields, then queues BindMemberClick
 * on the UI dispatcher, which fills the bound collection and the two total labels. Export and
 * print both work from the data grid.
 */
using System;
using FenteTia.Template;
using System.Windows;
using System.Windows.Input;
using GarviTro.BLL.MemberManagement;
using System.Collections.Generic;
using GarviTro;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.MarketingTimeHelper;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports {
    /// <summary>
    /// MemberCardReCommendReports.xaml 的交互逻辑;
    /// </summary>
    public partial class MemberCardReCommendReports : WindowBase {
        /// <summary>
        /// Starts Visible; GetDataList sets it Visible again before queuing the bind, and the
        /// queued work sets it Collapsed once the rows are added.
        /// </summary>
        private Visibility isBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility {
            get {
                return this.isBusyVisibility;
            }
            set {
                this.isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Rows shown in the grid; GetDataList clears it each time, and only BindMemberClick adds
        /// to it.
        /// </summary>
        private ObservableCollection<DataGridMemberRevocationSetting> memModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>();
        public ObservableCollection<DataGridMemberRevocationSetting> MemModelDataLists {
            get {
                return this.memModelDataLists;
            }
            set {
                this.memModelDataLists = value;
                this.OnPropertyChanged("MemModelDataLists");
            }
        }
        /// <summary>
        /// Profiles other than status 2, searched by v_no to find each row's introducer; replaced
        /// on every GetDataList.
        /// </summary>
        private List<mem_data> zlList = new List<mem_data>();
        /// <summary>
        /// Recharge records in the selected range, searched for the first record that matches each
        /// listed member.
        /// </summary>
        private List<mem_recharge_record> xfList = new List<mem_recharge_record>();
        public MemberCardReCommendReports() {
            InitializeComponent();
            // Bindings resolve against this window's own properties, whose setters raise
            // OnPropertyChanged.
            this.DataContext = this;
        }

        private void winMemberSummaryReports_Loaded(object sender, RoutedEventArgs e) {
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = System.DateTime.Now;
            // The start picker is first set to midnight today and the end picker to now; both are
            // then passed through GetMarketingTime, with true for the start and false for the end.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            GetDataList(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime,"");
        }

        private void GetDataList(DateTime sTime,DateTime eTime,string txtSearch) {
            try {
                this.MemModelDataLists.Clear();
                // Status 2 profiles are dropped here, and BindMemberClick also skips status 2
                // members.
                this.zlList = MemberProfileManager.Instance.getAllZLList().Where(e => e.i_status != 2).ToList();     //查找所有的资料会员
                this.xfList = MemberProfileManager.Instance.getTimeHyczModelList(sTime, eTime);  //获取会员储值记录
                List<mem_data> memList = MemberProfileManager.Instance.getMemberListByCreateDate(sTime, eTime);//获取会员记录
                if(!string.IsNullOrEmpty(txtSearch))
                {
                    // Contains is case-sensitive; a null field counts as no match.
                    memList = memList.Where(e => (e.v_Introducer_no ?? "").Contains(txtSearch) || (e.v_Introducer_name ?? "").Contains(txtSearch) || (e.v_card_no ?? "").Contains(txtSearch) || (e.v_no ?? "").Contains(txtSearch) || (e.v_name ?? "").Contains(txtSearch)).ToList();
                }
                this.IsBusyVisibility = Visibility.Visible;
                // The task only posts the bind back to the UI dispatcher at Background priority,
                // so rows are added on the UI thread after pending higher-priority work.
                Task.Factory.StartNew(() => {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        BindMemberClick(memList);
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                });
            }
            catch (Exception ex) {
                // Prefers the inner exception's message for the log text.
                var msgs = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(MemberCardReCommendReports), "会员推荐信息统计报表加载异常信息。" + msgs, ex);
            }
        }

        /// <summary>
        /// GridView加载会员推荐数据；
        /// </summary>
        /// <param name="models"></param>
        private void BindMemberClick(List<GarviTro.mem_data> models) {
            // Totals are reset before the empty check, so an empty list shows 0 in both labels.
            this.TotalRechargeAmount.Content = 0m;
            this.TotalAmountGifts.Content = 0m;
            if (models == null || models.Count == 0) {
                return;
            }
            GarviTro.mem_data memdata = null;
            DataGridMemberRevocationSetting model = null;
            GarviTro.mem_recharge_record czRecord = null;
            // A recharge record matches when it belongs to the member, has i_revocation_type 0,
            // and either has i_type 1 or a pay time in the 10 seconds up to the member's creation
            // time. For example, if the member was created at 10:00:05, a payment at 10:00:00
            // matches because 10:00:10 > 10:00:05, but a payment at 09:59:50 does not.
            double pubSeconds = 10;
            var pubNowTime = DateTime.Now;
            foreach (var item in models) {
                if (string.IsNullOrEmpty(item.v_Introducer_no)) continue;
                if(item.i_status==2)continue;
                model = new DataGridMemberRevocationSetting();
                model.No = item.v_card_no;
                model.Name = item.v_name;
                model.LxName = item.v_hy_lx_name;
                // i_card_type and t_create_time must have values; reading .Value on an empty
                // nullable throws.
                model.CardType = MemberProfileManager.Instance.getCardName(item.i_card_type.Value);
                model.IntroducerNo = item.v_Introducer_no;
                model.IntroducerName = item.v_Introducer_name;
                // The introducer's number is used as a default; if the introducer is found in
                // zlList, its card number and name replace these defaults.
                model.CardNo =  item.v_Introducer_no;
                model.TcreateTime = item.t_create_time.Value;
                // This overwrites the DateTime.Now initial value, so the 10-second window is
                // always measured from this member's creation time.
                pubNowTime = item.t_create_time.Value;
                memdata = this.zlList.FirstOrDefault(e => e.v_no == item.v_Introducer_no);
                if(memdata!=null)
                {
                    model.IntroducerName = memdata.v_name;
                    model.CardNo = memdata.v_card_no;
                }
                czRecord = this.xfList.FirstOrDefault(e => e.v_hy_no == item.v_no && e.i_revocation_type==0 && (e.i_type==1 || (e.t_pay_time.Value.AddSeconds(pubSeconds) > pubNowTime && e.t_pay_time.Value <= pubNowTime)));
                if(czRecord!=null)
                {
                    // The "0" format rounds to a whole number (12.6 shows as 13), so the totals
                    // add up rounded values.
                    model.ZsMoney = czRecord.f_donate_money.GetValueOrDefault().ToString("0");
                    model.CzMoney = czRecord.f_pay_money.Value.ToString("0");
                }
                else{
                    model.ZsMoney = "0";
                    model.CzMoney = "0";
                }
                this.MemModelDataLists.Add(model);
            }

            // With no rows the total labels keep the zero set at the start of this method.
            if(this.MemModelDataLists!=null && this.MemModelDataLists.Count>0)
            {
                // Parses back the whole-number strings built above.
                this.TotalRechargeAmount.Content = this.MemModelDataLists.Sum(e => decimal.Parse(e.CzMoney));
                this.TotalAmountGifts.Content = this.MemModelDataLists.Sum(e => decimal.Parse(e.ZsMoney));
            }
        }

        /// <summary>
        /// 导出。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e) {
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, LoadingMask);
            // After export, a system log entry records the current user's name and number.
            string msg = string.Format("导出了会员推荐统计报表数据,操作人:{0},操作人编号:{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.PushReport, msg, 0);
        }

        /// <summary>
        /// 打印。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            var titleName = this.Title;
            // Printing is refused when the grid has no rows.
            if (MemModelDataLists == null || MemModelDataLists.Count == 0) {
                MessageBoxHelper.ShowMessageBoxError("没有数据不允许打印", "1");
                return;
            }
            var conditions = "";
            var startTime = dtpStartDate.SelectedDateTime;
            var endTime = dtpEndDate.SelectedDateTime;
            // The printed condition line shows the pickers' range to the minute.
            conditions = "查询时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日HH:mm");
            conditions += "--" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日HH:mm");
            PrintReportManager.PrintDataTableForA4(this.dataGrid, titleName, conditions, "", false, true);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            // Trimmed text; an empty string means no filter.
            GetDataList(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.txtSearch.Text.Trim());
        }

        private void txtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Enter in the search box runs the same search as the button.
            if (e.Key == Key.Return) {
                GetDataList(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.txtSearch.Text.Trim());
            }
        }
    }
}
