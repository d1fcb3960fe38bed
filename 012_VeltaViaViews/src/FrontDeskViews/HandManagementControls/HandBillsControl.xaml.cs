/*
 * Shows the bill behind one hand record in labels on a WPF control, along with the linked member's
 * details and that member's balance and time records. getHandBillDataInfo is the entry point. It
 * fills or blanks the bill fields, then looks up the member by the card on the bill order and
 * hands off to loadMemberGrid. loadMemberGrid fetches records on a background task and posts the
 * results back through the dispatcher. Those results apply only if _memberLoadVersion is
 * unchanged, so a hand switch or a clear during the fetch discards them. OperateFormInit runs once
 * at construction and shows panels by software version.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Properties;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using System.Threading.Tasks;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using VersionManager = GarviTro.VersionManager;
namespace VeltaVia.Views.FrontDeskViews.HandManagementControls
{
    /// <summary>
    /// HandBillsControl.xaml 的交互逻辑
    /// </summary>
    public partial class HandBillsControl : UserControl, INotifyPropertyChanged
    {


        #region  属性
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property, which updates the XAML bindings that
        /// resolve against this control because the constructor sets it as its own DataContext.
        /// </summary>
        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        //会员数据
        private mem_data _MemberData = null;
        /// <summary>
        /// Load counter that ClearMemberInfo and loadMemberGrid increment. Each background callback
        /// compares it with the value it captured. Example: a load captures 1, the user picks
        /// another hand and ClearMemberInfo raises it to 2, so the late callbacks holding 1 return
        /// without touching the grids.
        /// </summary>
        private int _memberLoadVersion = 0;
        /// <summary>
        /// The member matched to the current bill, or null. The click handlers read it to decide
        /// whether their dialogs open.
        /// </summary>
        public mem_data MemberData
        {

            get
            {
                return _MemberData;
            }

            set
            {
                _MemberData = value;
                NotifyPropertyChanged("MemberData");
            }
        }

        /// <summary>
        /// 会员时长 消费记录
        /// </summary>
        private List<mem_recharge_time_detail_record> _RechargeTimeList = new List<mem_recharge_time_detail_record>();
        /// <summary>
        /// As a plain List it gives no change notice of its own, so the grid learns of a new set
        /// only when this property is assigned, as ClearMemberInfo and the load callbacks do.
        /// </summary>
        public List<mem_recharge_time_detail_record> RechargeTimeList
        {
            get
            {
                return _RechargeTimeList;
            }
            set
            {
                _RechargeTimeList = value;
                NotifyPropertyChanged("RechargeTimeList");
            }
        }
        /// <summary>
        /// 会员余额 消费记录
        /// </summary>
        private ObservableCollection<MemConsumptionBase> _ConsumptionModelList = new ObservableCollection<MemConsumptionBase>();
        /// <summary>
        /// Replaced as a whole by the load callback with a fully built collection rather than
        /// filled item by item from the background thread.
        /// </summary>
        public ObservableCollection<MemConsumptionBase> ConsumptionModelList
        {
            get
            {
                return _ConsumptionModelList;
            }
            set
            {
                _ConsumptionModelList = value;
                NotifyPropertyChanged("ConsumptionModelList");
            }
        }
        #endregion

        #region  构造方法
        /// <summary>
        /// OperateFormInit must follow InitializeComponent because it sets the visibility of named
        /// XAML elements.
        /// </summary>
        public HandBillsControl()
        {
            InitializeComponent();
            DataContext = this;
            OperateFormInit();
        }
        #endregion

        #region  按钮操作
        /// <summary>
        /// 加载票据信息
        /// </summary>
        /// <param name="handModel">手牌及票据信息</param>
        public void getHandBillDataInfo(base_hand_info handModel)
        {
            // Member text is cleared before any branch, so a hand without a bill or member never
            // keeps the previous hand's member line.
            this.txbMemRemark.Text = "";
            this.textValidTime.Text = "";
            //初始化票据数据
            if (handModel == null || handModel.i_status != 1 || handModel.v_dd_no == null)
            {
                // Only a hand with i_status 1 and an order number has a bill to show; anything
                // else, including null, blanks every field and the member area.
                InItBillInfo();
                return;
            }

            else
            {
                this.txbMemRemark.Text = "";
                //取得账单数据
                bill_order_data billOrderModel = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);
                if (billOrderModel != null)
                {
                    labHandNo.Content = handModel.v_no;
                    labDDno.Content = handModel.v_dd_no;
                    labRoomName.Content = billOrderModel.v_room_name;
                    //隐藏金额
                    string v_hide_consum_Infor = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_consum_Infor);
                    // When the device setting for hiding consumption reads "YES", the bill amount
                    // is masked; any other value shows the hand's f_dd_money.
                    if (v_hide_consum_Infor == "YES")
                        labMoney.Content = "******";
                    else
                        labMoney.Content = handModel.f_dd_money.Value;
                    labStartTime.Content = billOrderModel.t_start_time.ToString("yyyy-MM-dd  HH:mm:ss");
                    labMarkName.Content = handModel.v_zuhao_no;
                    labZuHnad.Content = "";
                    labYJMoney.Content = billOrderModel.f_deposit_money;

                    //库房金额
                    decimal v_room_money = 0.0M;
                    // A guest room key takes precedence and also overrides the room name from the
                    // order. A null key compares false here, so the check falls to i_room_pk,
                    // which is used only for the 广治具ERP version. With neither, the room money
                    // stays 0.
                    if (handModel.i_guest_room_pk > 0)
                    {

                        base_room_Info roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(handModel.i_guest_room_pk.Value);
                        if (roomInfoModel != null)
                        {
                            v_room_money = roomInfoModel.f_dd_money.Value;
                            this.labRoomName.Content = roomInfoModel.v_name;
                        }
                    }
                    else
                    {
                        if (handModel.i_room_pk > 0)
                        {
                            if (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.广治具ERP)
                            {
                                base_room_Info roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(handModel.i_room_pk.Value);
                                if (roomInfoModel != null)
                                {
                                    v_room_money = roomInfoModel.f_dd_money.Value;
                                    this.labRoomName.Content = roomInfoModel.v_name;
                                }
                            }
                        }
                    }
                    labKFMoney.Content = v_room_money;
                    //已用时长
                    var timeSpan = new TimeSpan(DateTime.Now.Ticks - handModel.t_deal_time.Value.Ticks);
                    labSurplusTime.Content = HandInfoManager.Instance.SecondToHour(Convert.ToInt32(timeSpan.TotalSeconds));
                    txbRemarks.Text = billOrderModel.v_mark;


                    //组号手牌
                    List<base_hand_info> handList = HandManager.Instance.GetZuHaoNoHandModel(handModel.v_zuhao_no);
                    // The group label was reset to "" above, so the first hand number is assigned
                    // directly and later ones are appended after a space. Example: hands A1 and A2
                    // give "A1 A2".
                    if (handList != null && handList.Count > 0)
                    {
                        foreach (var entity in handList)
                        {
                            if (!string.IsNullOrEmpty(labZuHnad.Content.ToString()))
                            {
                                labZuHnad.Content += " " + entity.v_no;
                            }
                            else
                            {
                                labZuHnad.Content = entity.v_no;
                            }
                        }
                    }

                    //获取会员信息
                    MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(billOrderModel.v_member_card);
                    // The member is found by the card number stored on the bill order; no match
                    // clears the member area.
                    if (MemberData != null)
                    {
                        txbMemRemark.Text = billOrderModel.v_member_name + "    会员卡号：" + billOrderModel.v_member_card + "    类型：" + MemberData.v_hy_lx_name;
                        //积分总额
                        List<mem_items_time_data> memItemsList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(MemberData.v_no);
                        if (memItemsList != null && memItemsList.Count > 0)
                        {
                            // The member's total is the sum of i_total_time over all their item
                            // records.
                            int totalCons = memItemsList.Sum(t => t.i_total_time.Value);
                            //同步积分
                            if (MemberData.i_total_time != totalCons)
                            {
                                // Writes back only on a mismatch. Example: items of 10 and 5 sum
                                // to 15 while the stored total is 12, so the member is updated to
                                // 15.
                                MemberData.i_total_time = totalCons;
                                MemberProfileManager.Instance.UpdateMemTimes(MemberData);
                            }
                            // The total is shown only for the garrebex and zenlaro versions, but
                            // it is synced for every version.
                            if (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.garrebex || StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.zenlaro)
                            {
                                txbMemRemark.Text += "    积分总额：" + totalCons.ToString();
                            }
                        }
                        // An i_qyyxq of 0 is shown as a permanent member; any other value shows
                        // the t_youxiao_time date.
                        if (MemberData.i_qyyxq == 0)
                        {
                            textValidTime.Text = "永久会员";
                        }
                        else
                        {
                            textValidTime.Text = MemberData.t_youxiao_time.Value.ToString("yyyy-MM-dd");
                        }

                        // Returns at once; the record grids fill later from the background task.
                        loadMemberGrid(MemberData.v_no);
                    }
                    else
                    {
                        this.txbMemRemark.Text = "";
                        ClearMemberInfo();
                    }
                }
                else
                {
                    InItBillInfo();
                }
            }
        }
        /// <summary>
        /// 初始化票据数据
        /// </summary>
        private void InItBillInfo()
        {
            // Blanks every bill field and then the member area, which also invalidates any member
            // load still running.
            labHandNo.Content = "";
            labDDno.Content = "";
            labRoomName.Content = "";
            labMoney.Content = "";
            labStartTime.Content = "";
            labMarkName.Content = "";
            labZuHnad.Content = "";
            labSurplusTime.Content = "";
            labYJMoney.Content = "";
            txbRemarks.Text = "";
            labKFMoney.Content = "";
            ClearMemberInfo();
        }

        private void ClearMemberInfo()
        {
            // Incremented first so callbacks already queued by an earlier loadMemberGrid see a
            // different version and do nothing.
            _memberLoadVersion++;
            MemberData = null;
            // New empty collections are assigned through the properties so the bound grids are
            // notified and show nothing.
            ConsumptionModelList = new ObservableCollection<MemConsumptionBase>();
            RechargeTimeList = new List<mem_recharge_time_detail_record>();
            tbMemMoney.Visibility = Visibility.Collapsed;
            TzxDataGridMoney.Visibility = Visibility.Collapsed;
            tbMemTimes.Visibility = Visibility.Collapsed;
            TzxDataGridTimes.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region  窗体初始化


        #region 窗体初始化
        /// <summary>
        /// 窗体初始化
        /// </summary>
        private void OperateFormInit()
        {
            // Both panels start hidden and each version shows at most one: garrebex the member
            // info, 广治具ERP the room money. zenlaro, quadenix, nordafen and any other version keep
            // both hidden.
            wpMemInfo.Visibility = Visibility.Collapsed;
            WrapPanelRoomMoney.Visibility = Visibility.Collapsed;
            switch (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case VersionManager.SoftVersionType.garrebex:
                    wpMemInfo.Visibility = Visibility.Visible;
                    break;
                case VersionManager.SoftVersionType.zenlaro:
                    break;
                case VersionManager.SoftVersionType.quadenix:
                case VersionManager.SoftVersionType.nordafen:
                    break;
                case VersionManager.SoftVersionType.广治具ERP:
                    WrapPanelRoomMoney.Visibility = Visibility.Visible;
                    break;
            }
        }
        #endregion
        #endregion

        private void messageText_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Setting false first makes the true assignment a real value change, so the popup
            // opens again even when it is already flagged open.
            this.menuMemberPop.IsOpen = false;
            this.menuMemberPop.IsOpen = true;
        }

        private void messageText_Click(object sender, RoutedEventArgs e)
        {
            this.menuMemberPop.IsOpen = false;
            this.menuMemberPop.IsOpen = true;
        }

        /// <summary>
        /// 查看会员次数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hlMemTimesCons_Click(object sender, RoutedEventArgs e)
        {
            // The time dialog opens only for a loaded member with a positive total time, and only
            // while this control sits in a window.
            if (_MemberData == null || _MemberData.i_total_time <= 0)
                return;
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                MemberTimeInfoWindow memTimeInfo = new MemberTimeInfoWindow();
                memTimeInfo.memDataModel = MemberData;
                // The dialog is owned by the globally stored current window, not by the window
                // found above.
                memTimeInfo.Owner = StaticVariables.PublicVariables.CurrentWindow;
                memTimeInfo.ShowDialog();
            }
        }

        private void hlMemTimesCons_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.menuMemberPop.IsOpen = false;
            this.menuMemberPop.IsOpen = true;

        }

        private void hlEditMemInfo_Click(object sender, RoutedEventArgs e)
        {
            // Returns silently unless the authority check passes for this code.
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("211"))
                return;
            Window window = Window.GetWindow(this);
            if (window != null)
            {

                if (MemberData == null)
                    return;
                // The modal edit window gets the member number and card number taken from the
                // current member.
                string vNo = MemberData.v_no;
                string v_card_no = MemberData.v_card_no;
                MemberAddWindow memberAddWindow = new MemberAddWindow(vNo, EMemberOperate.EditorMember, v_card_no);
                memberAddWindow.Owner = window;
                memberAddWindow.isForntEdit = true;
                memberAddWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 加载会员信息
        /// </summary>
        /// <param name="mem_no">会员编码</param>
        private void loadMemberGrid(string mem_no)
        {
            // The visible lists are emptied before the fetch starts, so the previous member's rows
            // are not left showing while the new ones load.
            ConsumptionModelList.Clear();
            RechargeTimeList.Clear();
            ObservableCollection<MemConsumptionBase> memCons = new ObservableCollection<MemConsumptionBase>();
            // This load's version is captured here; any later load or clear makes the callbacks of
            // this one obsolete.
            int loadVersion = ++_memberLoadVersion;
            // The card number is read on the calling thread, so the task queries the member
            // current at call time even if MemberData changes meanwhile.
            string cardNo = MemberData.v_card_no;
            Task.Factory.StartNew(() =>
            {
                List<mem_recharge_time_detail_record> timesRecords = MemberProfileManager.Instance.GetModelListDetailList(1, cardNo);
                var consumptions = MemberProfileManager.Instance.GetMemberConsumptionModelList(mem_no);
                if (consumptions != null && consumptions.Count > 0)
                {
                    // Records are shown newest first, ordered by creation time.
                    consumptions = consumptions.OrderByDescending(t => t.t_create_time).ToList();
                    MemConsumptionBase memConsumptionBase = null;
                    foreach (var item in consumptions)
                    {
                        // Only records with a positive total are kept, each given a running
                        // figure. Example: a total of 50 with a last total of 200 gives
                        // f_last_sc_money 250.
                        if (item.f_total_money > 0)
                        {
                            item.f_last_sc_money = item.f_total_money + item.f_last_total_money;
                            memConsumptionBase = new MemConsumptionBase();
                            memConsumptionBase.MemConsumptionModel = item;
                            memCons.Add(memConsumptionBase);
                        }
                    }
                    //开在页面显示消费记录
                    if (memCons != null && memCons.Count > 0)
                    {
                        // UI elements and bound properties are changed only on the dispatcher
                        // thread, and only if no newer load or clear has happened.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (loadVersion != _memberLoadVersion) return;
                            tbMemMoney.Visibility = System.Windows.Visibility.Visible;
                            TzxDataGridMoney.Visibility = System.Windows.Visibility.Visible;
                            this.ConsumptionModelList = memCons;
                            this.tabMemCons.SelectedItem = this.tbMemMoney;
                        }));
                    }
                }
                else
                {
                    // With no consumption records, the money tab and its grid are hidden.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (loadVersion != _memberLoadVersion) return;
                        tbMemMoney.Visibility = System.Windows.Visibility.Collapsed;
                        TzxDataGridMoney.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                }
                // The time records are posted after the money callback. Dispatcher callbacks of
                // equal priority run in order, so the check below sees this load's money tab
                // state.
                if (timesRecords != null && timesRecords.Count > 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (loadVersion != _memberLoadVersion) return;
                        tbMemTimes.Visibility = System.Windows.Visibility.Visible;
                        TzxDataGridTimes.Visibility = System.Windows.Visibility.Visible;
                        this.RechargeTimeList = timesRecords;
                        // The times tab is selected only when there is no money tab to select;
                        // otherwise the money tab chosen earlier stays selected.
                        if (this.tbMemMoney.Visibility == Visibility.Collapsed)
                        {
                            this.tabMemCons.SelectedItem = this.tbMemTimes;
                        }
                    }));
                }
                else
                {
                    // With no time records, the times tab and its grid are hidden, under the same
                    // version check.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (loadVersion != _memberLoadVersion) return;
                        tbMemTimes.Visibility = System.Windows.Visibility.Collapsed;
                        TzxDataGridTimes.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                }
            });
        }
    }
}
