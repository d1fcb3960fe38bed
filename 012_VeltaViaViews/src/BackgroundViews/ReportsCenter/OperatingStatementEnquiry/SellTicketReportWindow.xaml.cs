/*
 * Builds a ticket sales report window. On load it fetches every ticket definition from
 * TicketInfoManager, wraps each with a readable payment-method label and selects the first one.
 * Each selection change fetches that ticket's sale records by its pk and labels them as checked or
 * not checked. Search filters the raw list cached at load by name or number, and export passes the
 * data grid to a shared helper. The ticketInfoList field is the state shared between loading and
 * searching, so search only works after Window_Loaded has filled it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Data;
using FenteTia.Template;
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// SellTicketReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellTicketReportWindow : WindowBase
    {
        /// <summary>
        /// 当前窗体忙碌时的显示的遮罩信息
        /// </summary>
        private System.Windows.Visibility _IsBusyVisibility;
        /// <summary>
        /// 当前窗体忙碌时的显示的遮罩信息
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                // Raising the notification lets the bound loading mask show or hide whenever a
                // handler changes this value.
                this.OnPropertyChanged("IsBusyVisibility");

            }
        }

        /// <summary>
        /// 门票信息
        /// </summary>
        private List<TicketInfoClass> _TicketInfoList;

        /// <summary>
        /// Handlers replace this list with a new one, because only the setter raises change
        /// notification.
        /// </summary>
        public List<TicketInfoClass> TicketInfoList
        {
            get { return _TicketInfoList; }
            set { _TicketInfoList=value; this.OnPropertyChanged("TicketInfoList"); }
        }

        /// <summary>
        /// 选中的门票信息
        /// </summary>
        private TicketInfoClass _SelecTicketInfo;

        /// <summary>
        /// Window_Loaded sets this to the first ticket, and SelecTicketInfo_Changed reads it to
        /// decide which records to fetch.
        /// </summary>
        public TicketInfoClass SelecTicketInfo
        {
            get { return _SelecTicketInfo; }
            set { _SelecTicketInfo = value; this.OnPropertyChanged("SelecTicketInfo"); }
        }

        /// <summary>
        /// 门票记录
        /// </summary>
        private List<TicketRecordClass> _TicketRecordList;

        /// <summary>
        /// 门票记录
        /// </summary>
        public List<TicketRecordClass> TicketRecordList
        {
            get { return _TicketRecordList; }
            set { _TicketRecordList = value; this.OnPropertyChanged("TicketRecordList"); }
        }

        /// <summary>
        /// The properties are set before InitializeComponent, so the markup loads with empty lists
        /// and a hidden mask rather than null values.
        /// </summary>
        public SellTicketReportWindow()
        {
            this.TicketInfoList = new List<TicketInfoClass>();
            this.TicketRecordList = new List<TicketRecordClass>();
            this.IsBusyVisibility = System.Windows.Visibility.Collapsed;

            this.InitializeComponent();


        }

        /// <summary>
        /// Holds the raw ticket rows from the last load; BtnSearch_Click filters this cache and
        /// does not query the manager again.
        /// </summary>
        List<GarviTro.ticket_infor_surface> ticketInfoList;

        /// <summary>
        /// Runs the load synchronously between showing and hiding the mask.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;
            ticketInfoList = GarviTro.BLL.TicketManagement.TicketInfoManager.Instance.GetTicketInforList();
            List<TicketInfoClass> ticketInfoClassList = new List<TicketInfoClass>();
            // If the manager returns null or an empty list, TicketInfoList keeps its empty list
            // from the constructor.
            if (ticketInfoList != null && ticketInfoList.Count>0)
            {
                foreach (GarviTro.ticket_infor_surface item in ticketInfoList)
                {
                    TicketInfoClass ticketInfoClass = new TicketInfoClass();
                    ticketInfoClass.TicketMdoel = item;
                    // Maps payment codes 0 to 4 to labels for cash, WeChat, Alipay, bank and
                    // points; any other code leaves PayType null, so that column shows blank.
                    switch (item.i_payment_type)
                    {
                        case 0:
                            ticketInfoClass.PayType = "现金";
                            break;
                        case 1:
                            ticketInfoClass.PayType = "微信";
                            break;
                        case 2:
                            ticketInfoClass.PayType = "支付宝";
                            break;
                        case 3:
                            ticketInfoClass.PayType = "银行";
                            break;
                        case 4:
                            ticketInfoClass.PayType = "积分";
                            break;
                        default:
                            break;
                    }
                    ticketInfoClassList.Add(ticketInfoClass);
                }
                this.TicketInfoList = ticketInfoClassList;
            }
            // FirstOrDefault is reached only with a non-empty list, so it never yields null here.
            if (this.TicketInfoList != null && this.TicketInfoList.Count > 0)
            {
                this.SelecTicketInfo = this.TicketInfoList.FirstOrDefault();
            }
            this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Reads the SelecTicketInfo property rather than the event args and returns early when
        /// nothing is selected, for example after a search with no matches.
        /// </summary>
        private void SelecTicketInfo_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelecTicketInfo == null)
                return;
            this.IsBusyVisibility = System.Windows.Visibility.Visible;
            List<TicketRecordClass> ticketRecordClassList = new List<TicketRecordClass>();
            // Records are fetched per ticket using the primary key of the wrapped
            // ticket_infor_surface.
            List<GarviTro.ticket_record_surface> recordrsList = GarviTro.BLL.TicketManagement.TicketInfoManager.Instance.GetTicketRecordList(SelecTicketInfo.TicketMdoel.pk);

            if (recordrsList != null && recordrsList.Count > 0)
            {
                foreach (GarviTro.ticket_record_surface item in recordrsList)
                {
                    TicketRecordClass ticketRecordClass = new TicketRecordClass();
                    ticketRecordClass.TicketRecordModel = item;
                    // Only status 0 counts as not checked; any other value, such as 1 or 2, is
                    // shown as checked.
                    ticketRecordClass.State = item.i_status == 0 ? "未检票" : "已检票";
                    ticketRecordClassList.Add(ticketRecordClass);
                }
            }
            // Assigned even when empty, so records from the previously selected ticket are cleared
            // from the grid.
            this.TicketRecordList = ticketRecordClassList;
            this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// An empty keyword shows a prompt and leaves the list unchanged. Otherwise the cached rows
        /// are filtered by the keyword and wrapped again with the same payment labels used on load.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            string keyWord = txtSearch.Text;

            if (string.IsNullOrEmpty(keyWord))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入检索内容!", "");
                return;
            }

            // With no cached rows there is nothing to filter, so the current list is left as it
            // is.
            if (ticketInfoList == null || !(ticketInfoList.Count > 0))
            {
                return;
            }

            // Clearing in place raises no notification; the list becomes visible as new only when
            // it is reassigned at the end.
            this.TicketInfoList.Clear();

            // string.Contains is an ordinal, case-sensitive match, so "ab" matches a name
            // containing "ab" but not one containing "AB".
            List<GarviTro.ticket_infor_surface>ticketRecordrsListSearches =
                ticketInfoList.Where(c => c.v_name.Contains(keyWord) || c.v_no.Contains(keyWord)).ToList();

            List<TicketInfoClass> ticketInfoClassList = new List<TicketInfoClass>();

            if (ticketRecordrsListSearches!=null&&ticketRecordrsListSearches.Count>0)
            {
                foreach (GarviTro.ticket_infor_surface item in ticketRecordrsListSearches)
                {
                    TicketInfoClass ticketInfoClass = new TicketInfoClass();
                    ticketInfoClass.TicketMdoel = item;
                    switch (item.i_payment_type)
                    {
                        case 0:
                            ticketInfoClass.PayType = "现金";
                            break;
                        case 1:
                            ticketInfoClass.PayType = "微信";
                            break;
                        case 2:
                            ticketInfoClass.PayType = "支付宝";
                            break;
                        case 3:
                            ticketInfoClass.PayType = "银行";
                            break;
                        case 4:
                            ticketInfoClass.PayType = "积分";
                            break;
                        default:
                            break;
                    }
                    ticketInfoClassList.Add(ticketInfoClass);
                }
                
            }
            // Replaced even when nothing matched, which leaves the ticket grid empty.
            this.TicketInfoList = ticketInfoClassList;
        }

        private void txtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Pressing Enter runs the same search as the button; the search handler does not use
            // its sender or args, so passing null is acceptable.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                BtnSearch_Click(null, null);
            }
        }



        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Passes the visible grid and the LoadingMask element to the export helper, so the
            // exported data follows whatever the grid currently shows.
            Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
        }
    }

    /// <summary>
    /// 门票信息
    /// </summary>
    public class TicketInfoClass : ViewModelBase
    {
        /// <summary>
        /// 门票信息
        /// </summary>
        private GarviTro.ticket_infor_surface ticketMdoel;

        /// <summary>
        /// 门票信息
        /// </summary>
        public GarviTro.ticket_infor_surface TicketMdoel
        {
            get { return ticketMdoel; }
            // Holds the raw row, whose pk SelecTicketInfo_Changed uses to fetch records.
            set { ticketMdoel = value; OnPropertyChanged("TicketMdoel"); }
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        private string payType;

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayType
        {
            get { return payType; }
            // Stays null when the payment code has no mapping in the window's switch.
            set { payType = value; OnPropertyChanged("PayType"); }
        }
    }

    /// <summary>
    /// 门票记录
    /// </summary>
    public class TicketRecordClass : ViewModelBase
    {
        /// <summary>
        /// 门票记录
        /// </summary>
        private GarviTro.ticket_record_surface ticketRecordModel;

        /// <summary>
        /// 门票记录
        /// </summary>
        public GarviTro.ticket_record_surface TicketRecordModel
        {
            get { return ticketRecordModel; }
            // Wraps one raw sale record returned by GetTicketRecordList.
            set { ticketRecordModel = value; OnPropertyChanged("TicketRecordModel"); }
        }

        /// <summary>
        /// 门票记录状态:未检票/已检票
        /// </summary>
        private string state;

        /// <summary>
        /// 门票记录状态:未检票/已检票
        /// </summary>
        public string State
        {
            get { return state; }
            // Holds one of the two labels set from i_status in SelecTicketInfo_Changed.
            set { state = value; OnPropertyChanged("State"); }
        }
    }

}
