/*
 * Shows a report of member point records: every record is loaded once when the window opens, and
 * later searches filter it in memory. The Loaded handler fills the type combo box, sets the
 * default date range, converts each point record into a grid row (type name, payment methods,
 * voucher or gift details), and keeps the full set in m_memberIntegralLists. Searching filters
 * that set by type, time and text on a worker task, then replaces MemberIntegralDataLists and the
 * total-points label. Export, print and double-click act on the rows currently shown.
 */
#region Using namespace
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Documents;

using QuaviNex;
using QuaviNex.Log;

using FenteTia;
using FenteTia.Controls;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using VeltaVia.Modules.PrintHelper;

using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.SystemManagement;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using FenteTia.Controls.ComboBoxs;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro.BLL.PointManagement;
using GarviTro.BLL.BillsManagement;
using System.Windows.Threading;

#endregion

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms
{
    /// <summary>
    /// IntegralDetailReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IntegralDetailReportWindow : WindowBase
    {
        /// <summary>
        /// Bound visibility of the busy mask. Its field's default is Visibility.Visible, so the
        /// mask shows from construction until loading finishes.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        //忙碌状态可见性
        private Visibility isBusyVisibility;
       
        /// <summary>
        /// Rows currently shown in the grid. Each search replaces the whole collection rather than
        /// editing it, and raises the change notification.
        /// </summary>
        public ObservableCollection<DataGridIntegralReport> MemberIntegralDataLists
        {
            get { return memberIntegralDataLists; }
            set
            {
                memberIntegralDataLists = value;
                this.OnPropertyChanged("MemberIntegralDataLists");
            }
        }
        /// <summary>
        /// 会员信息显示集合类
        /// </summary>
        public ObservableCollection<DataGridIntegralReport> memberIntegralDataLists;
        /// <summary>
        /// 所有数据
        /// </summary>
        public ObservableCollection<DataGridIntegralReport> m_memberIntegralLists;
        /// <summary>
        /// 构造函数
        /// </summary>
        public IntegralDetailReportWindow()
        {
            // Both collections are created before InitializeComponent, so bindings set up there
            // never find null lists.
            memberIntegralDataLists = new ObservableCollection<DataGridIntegralReport>();
            m_memberIntegralLists = new ObservableCollection<DataGridIntegralReport>();
            InitializeComponent();
            // The window is its own binding source, so XAML bindings resolve against these
            // properties.
            this.DataContext = this;
        }
      
       /// <summary> 
       /// 界面加载事件
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void TzxWindowExLoaded( object sender, RoutedEventArgs e )
        {
                 // Must run first: the search handler relies on the order of the combo entries
                 // added here.
                 LoadMemIntegralType();
                // The default range runs from today's midnight to now; both ends are then passed
                // through MarketingTime.GetMarketingTime, with true for the start and false for
                // the end.
                dtpStartDate.SelectedDateTime = DateTime.Today;
                dtpEndDate.SelectedDateTime = DateTime.Now;
                this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
                this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

                List<mem_integral> listmodels = IntegralManager.Instance.GetIntegralModelList();

                DataGridIntegralReport jiFenMod = null;
                // Records with i_kind 0 are skipped and never reach the report or any later
                // search.
                foreach (mem_integral integralModel in listmodels)
                {
                    jiFenMod = new DataGridIntegralReport();
                    jiFenMod.IntegralModels = integralModel;
                    if (integralModel.i_kind != 0)
                    {
                        jiFenMod.IntegralWay = getMemberJifenTypeName((int)integralModel.i_kind);
                        // Payment lookup by order number v_dd_no is done only for kinds 1 to 3.
                        if (jiFenMod.IntegralModels.i_kind < 4)
                        {
                            List<bill_payment> pays = BillsManager.Instance.GetBillPaymentModelList(integralModel.v_dd_no);
                            if (pays != null && pays.Count > 0)
                            {
                                foreach (bill_payment pay in pays)
                                {
                                    // Concatenating onto a null PayTypeName yields just the text.
                                    // For payments A and B the value becomes "A,B," and the trim
                                    // below leaves "A,B".
                                    jiFenMod.PayTypeName += pay.v_cashierway_name + ",";
                                }
                                jiFenMod.PayTypeName = jiFenMod.PayTypeName.TrimEnd(',');
                            }
                        }
                        if (jiFenMod.IntegralModels.i_kind == 10) // 代金券兑换积分
                        {
                            jiFenMod.DjjName = jiFenMod.IntegralModels.v_djj_name;
                            jiFenMod.Amount = jiFenMod.IntegralModels.i_djj_amount.ToString();
                        }
                        else if (jiFenMod.IntegralModels.i_kind == 6) // 礼品兑换积分
                        {
                            jiFenMod.DjjName = jiFenMod.IntegralModels.v_lp_name;
                            // A gift exchange always counts as one item.
                            jiFenMod.Amount = "1";
                        }
                        m_memberIntegralLists.Add(jiFenMod);
                    }
                }
                // Both ends of the range are exclusive, so a record stamped exactly at the start
                // or end time is left out.
                this.MemberIntegralDataLists = new ObservableCollection<DataGridIntegralReport>(m_memberIntegralLists.Where(item => item.IntegralModels.t_create_time > dtpStartDate.SelectedDateTime &&
                    item.IntegralModels.t_create_time < dtpEndDate.SelectedDateTime));
                // The total label is set only when rows exist; otherwise it keeps its design-time
                // content.
                if (MemberIntegralDataLists != null && MemberIntegralDataLists.Count > 0)
                {
                    this.TotalPoints.Content = MemberIntegralDataLists.Sum(item => item.IntegralModels.f_value);
                }
         
                this.IsBusyVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 加载查询条件
        /// </summary>
        public void LoadMemIntegralType()
        {
            // Entry order matters: BtnSearch_Click turns the selected index into an i_kind value
            // by position.
            try
            {
                TzxComboBoxMemType.Items.Add("所有积分");
                TzxComboBoxMemType.Items.Add("会员储值");
                TzxComboBoxMemType.Items.Add("人工积分");
                TzxComboBoxMemType.Items.Add("续费");
                TzxComboBoxMemType.Items.Add("补卡");
                TzxComboBoxMemType.Items.Add("礼品积分");
                TzxComboBoxMemType.Items.Add("消费积分");
                TzxComboBoxMemType.Items.Add("订金积分");
                TzxComboBoxMemType.Items.Add("积分抵现");
                TzxComboBoxMemType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "Load memberJifen SelectedIndex error!" + errMsg, ex);
            }
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click( object sender, RoutedEventArgs e )
        {            
            ExportDataHelper.ExportDataGridSaveAs(true, this.TzxDataGrid, this.LoadingMask);
            string logText = string.Format("[{0}]操作员[{1}]导出查询记录(查询积分明细报表)", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("积分明细报表", logText);
        }
     
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click( object sender, RoutedEventArgs e )
        {
          
            // Nothing happens if no records were loaded at start-up. Searches never query the data
            // source again, so records created after the window opened do not appear.
            if ( m_memberIntegralLists==null||m_memberIntegralLists.Count ==0)
            {
                return;
            }
            // Control values are read here on the UI thread, because WPF controls cannot be read
            // from inside the worker task.
            int index = TzxComboBoxMemType.SelectedIndex;
            DateTime btime = dtpStartDate.SelectedDateTime;
            DateTime etime = dtpEndDate.SelectedDateTime;
            string text = this.txtSearch.Text.Trim();
            this.IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() => {
                ObservableCollection<DataGridIntegralReport> MemIntegralDataLists=null;
                // Index 0 means all kinds. The other entries skip kinds 3 and 8, which can only be
                // seen under "all". Traced mapping: 1→1, 2→2, 3→4, 4→5, 5→6, 6→7, 7→8→9, 8→9→10.
                if (index > 0)
                {
                    if (index > 2)
                    {
                        index++;
                        if (index > 7)
                        {
                            index++;
                        }
                    }
                    MemIntegralDataLists = new ObservableCollection<DataGridIntegralReport>(this.m_memberIntegralLists.Where(item => item.IntegralModels.i_kind == index));
                }
                else
                {
                    // This is the master collection itself, but the next step copies it into a new
                    // collection before anything is assigned.
                    MemIntegralDataLists = m_memberIntegralLists;
                }
                MemIntegralDataLists = new ObservableCollection<DataGridIntegralReport>(MemIntegralDataLists.Where(item => item.IntegralModels.t_create_time > btime &&
                item.IntegralModels.t_create_time < etime));
                // Null name, member number and card number fields are treated as empty. An empty
                // search text matches every string, so a blank box keeps all rows in the range.
                var temp= MemIntegralDataLists.Where(item => 
                (item.IntegralModels.v_hy_name ?? string.Empty).Contains( text) ||
                (item.IntegralModels.v_hy_no ?? string.Empty).Contains(text)
                || (item.IntegralModels.v_card_no ?? string.Empty).Contains(text));

                this.MemberIntegralDataLists = new ObservableCollection<DataGridIntegralReport>(temp);
                if (MemberIntegralDataLists != null)
                {
                    // The label belongs to the UI thread, so the sum is set through its
                    // dispatcher. An empty result sums to 0.
                    this.TotalPoints.Dispatcher.Invoke(()=>this.TotalPoints.Content = MemberIntegralDataLists.Sum(item => item.IntegralModels.f_value));
                }

                // The busy mask is hidden at background priority, after the pending UI work queued
                // above.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }
        /// <summary>
        /// 获取会员积分类型名称
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public string getMemberJifenTypeName( int status )
        {
            // Any kind outside 1 to 10 falls back to the same name as kind 1; for example, 11
            // shows as member stored value.
            string statusTypeName = "会员储值";
            switch ( status )
            {
                case 1:
                    statusTypeName = "会员储值";
                    break;
                case 2:
                    statusTypeName = "人工积分";
                    break;
                case 3:
                    statusTypeName = "开卡";
                    break;
                case 4:
                    statusTypeName = "续费";
                    break;
                case 5:
                    statusTypeName = "补卡";
                    break;
                case 6:
                    statusTypeName = "礼品积分";
                    break;
                case 7:
                    statusTypeName = "消费积分";
                    break;
                case 8:
                    statusTypeName = "批量消费积分";
                    break;
                case 9:
                    statusTypeName = "订金积分";
                    break;
                case 10:
                    statusTypeName = "积分抵现";
                    break;
            }
            return statusTypeName;
        }
       
        private void txtSearch_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Return )
            {
                // Enter runs the same search as the button. The handler ignores its arguments, so
                // nulls are fine.
                BtnSearch_Click( null,null );
            }
        }

        private void btnPrint_Click( object sender, RoutedEventArgs e )
        {
            string title = this.Title;
            string subTitle = "";           
            // The subtitle uses the date range currently in the pickers, which may differ from the
            // range of the rows if the pickers changed after the last search.
            subTitle = "开始日期：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日");
            subTitle = subTitle + "结束日期：" + this.dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日");            
            if (this.MemberIntegralDataLists==null ||this.MemberIntegralDataLists.Count == 0)
            {
                MessageBoxHelper.Warning("无可打印的数据！");
                return;
            }
            // Prints the grid as displayed on A4 under the window title and the date subtitle.
            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(this.TzxDataGrid, title, subTitle, "", false, true);
        }

        private void TzxDataGrid_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            // SelectedItem is null when the double-click lands on no row, for example on a header
            // or empty space.
            var model = this.TzxDataGrid.SelectedItem as DataGridIntegralReport;
            if ( model == null )
            {
                MessageBoxHelper.Warning("查看会员信息失败！");
                return;
            }
            MemberDetailReports member = new MemberDetailReports();
            member.Owner = PublicVariables.CurrentWindow;
            // The detail window receives only the member number from the clicked record and is
            // shown modally over the current main window.
            member.memNo = model.IntegralModels.v_hy_no;
            member.ShowDialog();
        }
    }
}
