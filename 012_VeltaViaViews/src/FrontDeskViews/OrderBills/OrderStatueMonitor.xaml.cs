/*
 * Asks the data server for the bill state of every client site and shows those still being ordered
 * or checked out as SiteModelInfo rows. Bills that BillsManager reports in the BillsStatusJieZhang
 * state are dropped. The hand number and room number of each row are looked up locally. loadData
 * rebuilds SiteBillsDatas on every call, and the load and refresh paths both reach it. Deleting
 * sends the selected row's MAC address to the server, writes a system log entry and reloads.
 * SiteModelInfo is the bindable row type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using QuaviNex.Core;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using TzxMemLocalServiceProxy = QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.FrontDeskViews.OrderBills
{
    /// <summary>
    /// OrderStatueMonitor.xaml 的交互逻辑
    /// </summary>
    public partial class OrderStatueMonitor : WindowBase
    {
        /// <summary>
        /// 站点账单数据
        /// </summary>
        private ObservableCollection<SiteModelInfo> _SiteBillsDatas;
        public ObservableCollection<SiteModelInfo> SiteBillsDatas
        {
            get { return _SiteBillsDatas; }
            set
            {
                _SiteBillsDatas = value;
                OnPropertyChanged("SiteBillsDatas");
            }
        }

        /// <summary>
        /// 选中数据行
        /// </summary>
        private SiteModelInfo _SelectedBillItem;
        public SiteModelInfo SelectedBillItem
        {
            get { return _SelectedBillItem; }
            set
            {
                this._SelectedBillItem = value;
                this.OnPropertyChanged("SelectedBillItem");
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public OrderStatueMonitor()
        {
            InitializeComponent();

            SiteBillsDatas = new ObservableCollection<SiteModelInfo>();

            this.SelectedBillItem = new SiteModelInfo();
        }

        /// <summary>
        /// Clears the existing collection in place rather than replacing it, so the same
        /// ObservableCollection instance stays bound and no change is raised for SiteBillsDatas
        /// itself.
        /// </summary>
        public void loadData()
        {
            //清空列表
            SiteBillsDatas.Clear();

            //获取所有站点账单数据
            TzxMemLocalServiceProxy.SiteBillStateModel[] siteData = DataServerHelper.IServer.GetSiteBills();

            // A null or empty server result leaves the grid empty after the clear above.
            if (siteData == null || siteData.Count() == 0) return;

            // Room areas are fetched once per load and reused for every site bill in the loop.
            List<base_room_area> roomdata = RoomInfoManager.Instance.GetRoomAreaModelList();

            //筛选未结账账单
            foreach (TzxMemLocalServiceProxy.SiteBillStateModel model in siteData)
            {
                // The site's bill number is the key for the local bill record, which supplies the
                // status, hand number and room pk.
                bill_order_data billData = BillsManager.Instance.GetBillOrderDataModel(model.SiteBillNo);
                if (billData.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusJieZhang)
                {
                    continue;
                }

                SiteModelInfo siteModel = new SiteModelInfo();
                siteModel.OrderNo = model.SiteBillNo;
                siteModel.ComputerName = model.SiteCumputerName;
                siteModel.ComputerMAC = model.SiteBillMac;
                siteModel.ComputerIp = model.SiteBillIP;
                siteModel.OrderHand = billData.v_hand_no;
                if (roomdata!= null && roomdata.Count >0 && billData.i_room_pk.GetValueOrDefault() != 0)
                {
                    // Matches the bill's room pk against each area's pk, and OrderRoom stays null
                    // when nothing matches. A bill whose room pk is null or 0 skips this lookup
                    // entirely.
                    var aa = roomdata.FirstOrDefault(e => e.pk == billData.i_room_pk.Value);
                    if (aa != null)
                    {
                        siteModel.OrderRoom = aa.v_no;
                    }
                }
                // Formatted with the standard "G" format string, so the displayed text follows the
                // current culture.
                siteModel.OrderOperateTime = model.SiteBillTime.ToString("G");
                // Only PlaceOrder and CheckoutBill produce a label. NoneBill sets an empty string,
                // and any other value leaves OrderState null.
                switch (model.SiteBillStatus)
                {
                    case TzxMemLocalServiceProxy.EBillStatus.NoneBill: siteModel.OrderState = ""; break;
                    case TzxMemLocalServiceProxy.EBillStatus.PlaceOrder: siteModel.OrderState = "正在点单"; break;
                    case TzxMemLocalServiceProxy.EBillStatus.CheckoutBill: siteModel.OrderState = "正在结账"; break;
                }

                // Rows without a label are not shown. For example, a site reporting NoneBill is
                // filtered out here even if its bill is not in the BillsStatusJieZhang state.
                if (!string.IsNullOrEmpty(siteModel.OrderState))
                {
                    SiteBillsDatas.Add(siteModel);
                }
            }
        }
        /// <summary>
        /// 加载站点账单数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winBusinessDocuments_Loaded(object sender, RoutedEventArgs e)
        {
            loadData();
        }

        /// <summary>
        /// 设置数据行序号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1 and the tenth shows 10.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 删除选中账单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Stops before any server call when no row is bound as the selection.
            if (this.SelectedBillItem == null)
            {
                MessageBox.Show("请先选择要删除的账号", "提示");
                return;
            }

            //选中账单的mac
            string siteMac = this.SelectedBillItem.ComputerMAC;

            //删除账单
            DataServerHelper.IServer.DeleteSiteBill(siteMac);
            //删除账单成功，插入系统日志
            SystemLogger.InsertLoggerToSystem(Constants.SITE_ORDER_DATA, "【员工：" + PublicVariables.CurrentUser.v_name + "】删除了账单数据,【账单中心账单号：" + SelectedBillItem.OrderNo + "】【站点名称：" + SelectedBillItem.ComputerIp + "，MAC地址：" + SelectedBillItem.ComputerMAC + "】【账单状态：" + SelectedBillItem.OrderState + "】");

            // The server delete is keyed by MAC address, not bill number. The log entry is built
            // from the still-selected row before this reload rebuilds the list.
            this.loadData();
        }

        /// <summary>
        /// 刷新当前账单数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the Loaded handler with null arguments, which it ignores, so refresh and
            // first load run the same code.
            this.winBusinessDocuments_Loaded(null, null);
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnESC_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not touch any site bill. Only the delete button removes data.
            this.Close();
        }
    }

    /// <summary>
    /// 站点账单执行类
    /// </summary>
    public class SiteModelInfo : ViewModelBase
    {
        /// <summary>
        /// 账单编号
        /// </summary>
        private string _OrderNo;
        /// <summary>
        /// Every property in this row type stores its field and raises PropertyChanged with the
        /// property's own name, so grid cells bound to a row update whenever a value is set.
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set
            {
                _OrderNo = value;
                this.OnPropertyChanged("OrderNo");
            }
        }

        /// <summary>
        /// 账单状态
        /// </summary>
        private string _OrderState;
        public string OrderState
        {
            get { return _OrderState; }
            set
            {
                this._OrderState = value;
                this.OnPropertyChanged("OrderState");
            }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        private string _OrderOperateTime;
        public string OrderOperateTime
        {
            get { return _OrderOperateTime; }
            set
            {
                this._OrderOperateTime = value;
                this.OnPropertyChanged("OrderOperateTime");
            }
        }

        /// <summary>
        /// 计算机名称
        /// </summary>
        private string _ComputerName;
        public string ComputerName
        {
            get { return _ComputerName; }
            set
            {
                this._ComputerName = value;
                this.OnPropertyChanged("ComputerName");
            }
        }

        /// <summary>
        /// 计算机Ip
        /// </summary>
        private string _ComputerIp;
        public string ComputerIp
        {
            get { return _ComputerIp; }
            set
            {
                this._ComputerIp = value;
                this.OnPropertyChanged("ComputerIp");
            }
        }

        /// <summary>
        /// 手牌号
        /// </summary>
        private string _OrderHand;
        public string OrderHand
        {
            get { return _OrderHand; }
            set
            {
                this._OrderHand = value;
                this.OnPropertyChanged("OrderHand");
            }
        }

        /// <summary>
        /// 包厢号
        /// </summary>
        private string _OrderRoom;
        public string OrderRoom
        {
            get { return _OrderRoom; }
            set
            {
                this._OrderRoom = value;
                this.OnPropertyChanged("OrderRoom");
            }
        }

        /// <summary>
        /// 电脑MAC地址
        /// </summary>
        private string _ComputerMac;
        /// <summary>
        /// The backing field is named _ComputerMac, but the notification uses the property name
        /// ComputerMAC, which is the name bindings must use.
        /// </summary>
        public string ComputerMAC
        {
            get { return _ComputerMac; }
            set
            {
                this._ComputerMac = value;
                this.OnPropertyChanged("ComputerMAC");
            }
        }
    }
}
