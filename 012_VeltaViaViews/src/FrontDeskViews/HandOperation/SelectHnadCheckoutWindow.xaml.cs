/*
 * Runs a batch checkout dialog for several hand records at once. On load, it turns each entry of
 * m_handInfoList into a checked ListHandModel row that carries that hand's sale items.
 * ComputeProduct rebuilds the selected lists and the total labels from the checked rows, and every
 * checkbox click reruns it. The checkout button copies those lists and the label totals into
 * static CheckoutManager and CommodityManger state, then opens UnionPayView modally. The caller
 * must set m_roomInfoList and m_handInfoList before the window loads, or no rows appear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Models.Model;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VallaNia.Models.Model;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    public partial class SelectHnadCheckoutWindow : WindowBase
    {
        /// <summary>
        /// 用于商品列表数据源
        /// </summary>
        ListHandModel selectProductInfoData = null;
        /// <summary>
        /// Raises a change notification so bindings see the row whose Status was last toggled by an
        /// image button.
        /// </summary>
        public ListHandModel SelectProductInfoData
        {
            get { return selectProductInfoData; }
            set
            {
                selectProductInfoData = value;
                this.OnPropertyChanged("SelectProductInfoData");
            }
        }
        private ObservableCollection<ListHandModel> sellProductInfoList = new ObservableCollection<ListHandModel>();
        /// <summary>
        /// Holds one row per hand record; ComputeProduct reads the IsCheckBox flag of each row to
        /// decide what is billed.
        /// </summary>
        public ObservableCollection<ListHandModel> SellProductInfoList { get { return sellProductInfoList; } set { sellProductInfoList = value; this.OnPropertyChanged("SellProductInfoList"); } }

        /// <summary>
        /// Rebuilt by ComputeProduct with one entry per checked row, including rows whose order
        /// lookup returned null.
        /// </summary>
        public List<bill_order_data> m_billDatalist = new List<bill_order_data>();
        /// <summary>
        /// Stays null until a caller sets it; Loaded then shows no rows, and ComputeProduct uses it
        /// to add room-level charges.
        /// </summary>
        public List<base_room_Info> m_roomInfoList = null;
        public List<base_hand_info> m_handInfoList = new List<base_hand_info>();
        public base_hand_info handInfo = null;
        /// <summary>
        /// Overwritten by ComputeProduct each time a room's charges are added, so it ends up
        /// holding the last such room.
        /// </summary>
        public base_room_Info m_roomInfo = null;
        /// <summary>
        /// Rebuilt on every ComputeProduct; its first element decides which order the checkout
        /// uses.
        /// </summary>
        public List<base_hand_info> m_SelectHandInfoList = new List<base_hand_info>();
        public List<SellProductInfoModel> m_SellProductInfoModelList = new List<SellProductInfoModel>();

        public SelectHnadCheckoutWindow()
        {
            InitializeComponent();
        }

        #region 数据绑定
        /// <summary>
        /// ClearInfo and the list clears run before the early returns, so the labels show
        /// placeholders when there is no data to load.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            ClearInfo();
            m_SelectHandInfoList.Clear();
            m_SellProductInfoModelList.Clear();
            SellProductInfoList.Clear();
            ListHandModel data = null;
            if (m_roomInfoList == null)
            {
                return;
            }
            if (m_handInfoList == null || m_handInfoList.Count == 0) { return; }
            foreach (base_hand_info each in m_handInfoList)
            {
                data = new ListHandModel();
                data.IsCheckBox = true;
                data.HandData = each;
                data.RoomId = each.v_no;
                // "0" is the starting state that TzxImageButtonEx_Click flips between "0" and "1".
                data.Status = "0";
                data.UseDuration = HandInfoManager.Instance.SecondToHour(each.i_jfsc.Value);
                data.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutItem(each));
                SellProductInfoList.Add(data);
            }

            // Every row starts checked, so the first totals cover all hands.
            ComputeProduct();
        }

        /// <summary>
        /// Sums the checked rows into the labels and rebuilds the selected hands, products and
        /// orders from scratch.
        /// </summary>
        private void ComputeProduct()
        {
            string m_handNo = "";
            decimal m_sp_money = 0;
            decimal m_room_money = 0;
            decimal m_fwf_money = 0;
            decimal m_cash_money = 0;
            int nHandCountByRoom = 0;
            bill_order_data order = null;
            m_billDatalist.Clear();
            m_SelectHandInfoList.Clear();
            m_SellProductInfoModelList.Clear();
            foreach (var each in SellProductInfoList)
            {
                if (each.IsCheckBox && each.HandData != null)
                {
                    order = BillsManager.Instance.GetBillOrderDataModel(each.HandData.v_dd_no);
                    if(order != null)
                    {
                        // The deposit counts only when an order is found, and the total on the
                        // last label leaves it out.
                        m_cash_money += order.f_deposit_money.Value;
                    }
                    m_billDatalist.Add(order);
                    // The separator follows every number, so hands "A" and "B" show as "A、B、".
                    m_handNo += each.HandData.v_no + "、";
                    m_sp_money += each.HandData.f_sp_money.Value;
                    m_room_money += each.HandData.f_room_money.Value;
                    m_fwf_money += each.HandData.f_fwf_money.Value;
                    // Room charges are added once per room, on the checked hand that completes the
                    // count in m_roomHnadCountDictionary. For example, if the room holds 3 hands
                    // and 2 of them are already in m_SelectHandInfoList, then 2+1 == 3 and the
                    // charges are added. If only some of a room's hands are checked, the room
                    // charges are never added.
                    if (each.HandData.i_room_pk.HasValue && CheckoutManager.m_roomHnadCountDictionary.ContainsKey(each.HandData.i_room_pk.Value))
                    {
                        nHandCountByRoom = this.m_SelectHandInfoList.Where(e => e.i_room_pk == each.HandData.i_room_pk).ToList().Count;
                        if (nHandCountByRoom + 1 == CheckoutManager.m_roomHnadCountDictionary[each.HandData.i_room_pk.Value])
                        {
                            m_roomInfo = m_roomInfoList.FirstOrDefault(e => e.pk == each.HandData.i_room_pk.Value);
                            if (m_roomInfo != null)
                            {
                                m_room_money += m_roomInfo.f_room_money.Value;
                                m_fwf_money += m_roomInfo.f_fwf_money.Value;
                            }
                        }
                    }
                    // This is added after the count check so that the count excludes the current
                    // hand; moving it earlier would shift the match by one.
                    this.m_SelectHandInfoList.Add(each.HandData);
                    this.m_SellProductInfoModelList.AddRange(each.SellProductInfoModelList);
                }
            }
            labHnadNo.Content = m_handNo;
            labXiaoFei.Content = m_sp_money;
            labJiShi.Content = m_room_money;
            labFWF.Content = m_fwf_money;
            labCashPldge.Content = m_cash_money;
            labCount.Content = m_SelectHandInfoList.Count;
            labTotalMoeny.Content = m_sp_money + m_room_money + m_fwf_money;
        }
        #endregion

        #region 按钮事件
        private void TzxButtonChoutOut_Click(object sender, RoutedEventArgs e)
        {
            // The button does nothing when no row is checked.
            if (m_SelectHandInfoList == null || m_SelectHandInfoList.Count == 0) { return; }
            bill_order_data data = BillsManager.Instance.GetBillOrderDataModel(m_SelectHandInfoList[0].v_dd_no);
            if (data == null) { return; }
            // Reads the room and service totals back from the labels. These labels hold numbers
            // here because a non-empty selection means ComputeProduct has run.
            CheckoutManager.roomMoney = Convert.ToDecimal(labJiShi.Content);
            CheckoutManager.fwfMoney = Convert.ToDecimal(labFWF.Content);
            CheckoutManager.m_billOrderDataList = this.m_billDatalist;
            // The first selected hand's order supplies the bill number for the log, the product
            // list and the payment window.
            OrderBillManager.CurrentBillsNo = data.v_no;
            CheckoutManager.m_OrderDataModel = data;
            CheckoutManager.m_handInfoList = this.m_SelectHandInfoList;
            CheckoutManager.m_DataHandInfo = m_SelectHandInfoList[0];
            CommodityManger.CurrentCommodityList = this.m_SellProductInfoModelList;
            string str = string.Concat(String.Format("收银员 {0} ( 工号:{1} ) 「 批量 」结算开台单: ( {2} ) 。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,data.v_no));
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.FrontDesk, str);
            UnionPayView unionPay = new UnionPayView();

            unionPay.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            // Passes a new collection, so later edits in the payment window's list do not change
            // m_SellProductInfoModelList.
            unionPay.Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(this.m_SellProductInfoModelList);
            unionPay.Checkout_ProductListUCtrl.BillNo = data.v_no;
            unionPay.m_UnionPayMode = 1;
            // ShowDialog blocks until the payment window closes, and this window then closes
            // whatever the outcome.
            unionPay.ShowDialog();
            this.Close();
        }
         
        private void TzxCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Each toggle recomputes all totals rather than adjusting them one row at a time.
            this.ComputeProduct();
        }

        /// <summary>
        /// 清除界面信息
        /// </summary>
        private void ClearInfo()
        {
            // Restores the placeholder text that ComputeProduct later replaces with numbers.
            labHnadNo.Content = "";
            labXiaoFei.Content = "--：--";
            labJiShi.Content ="--：--";
            labFWF.Content = "--：--";
            labCashPldge.Content = "--：--";
            labCount.Content = "0";
            labTotalMoeny.Content = "--：--";
        }
        #endregion

        private void TzxImageButtonEx_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null || button.Tag == null) { return; }
            // The button Tag is matched against RoomId, which holds the hand's v_no. If several
            // rows share that value, only the first one is toggled.
            SelectProductInfoData = SellProductInfoList.FirstOrDefault(f => f.RoomId == button.Tag.ToString());
            if (SelectProductInfoData == null)
                return;
            if (SelectProductInfoData.Status == "0")
            {
                SelectProductInfoData.Status = "1";
            }
            else
            {
                SelectProductInfoData.Status = "0";
            }
        }
    }
}
