/*
 * Runs the front-desk check-in window. It builds a tree of room nodes (ItemType 0), each holding
 * guest nodes (ItemType 1), and lets the operator edit stay and guest details in one shared form.
 * On save it turns each room into a bill order, guest records and deposits. The tree is filled on
 * load from the room or reservation passed in SelectRoomInfo, or else from the add-room dialog.
 * The form shows one node at a time, so most button handlers and the selection handler first call
 * FocusMethod, which copies the form back into the previously selected guest (preTreeModel); the
 * selection handler then loads the new node into the form. Saving validates every room, may open
 * door-card making, then calls generateBill per room, which uses confirmValue to build the order
 * before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using QuaviNex.Common;
using FenteTia.Template;
using FenteTia.Controls.ComboBoxs;
using ElmeVia.Modules;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.DeviceManager;
using VeltaVia.Modules.Common;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.GuestRoomMcb;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Modules.ZenrarenPayManager;
using GarviTro.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.GuestRoomPrint;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// GuestCheckInWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuestCheckInWindow : WindowBase
    {
        /// <summary>
        /// Creates every bound collection and the guest model before InitializeComponent, so
        /// bindings evaluated while the XAML loads find non-null sources. DataContext is the window
        /// itself, so the XAML binds straight to the properties below. The four isAble flags start
        /// at 0 and are read from settings only in initInterfaceInfo; isAlreadyDoorCard starts
        /// false so saving may offer door-card making.
        /// </summary>
        public GuestCheckInWindow()
        {
            RoomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>();
            OccupancyTypeList = new ObservableCollection<OccupancyTypeClass>();
            CountryClassList = new ObservableCollection<CountryClass>();
            // The SearchString setter compares the search text with this same string. While the
            // search box still shows it, the filter matches every country.
            placeHolderString = "请输入英文国名称/中英文名称/国名简码";
            CheckGuestInfoModel = new CheckGuestInfoClass();
            StaffList = new List<emp_staff_info>();
            isAbleYuXuan = 0;
            isAbleSanXuan = 0;
            isAbleLongXuan = 0;
            IsAbleMorningXuan = 0;
            QuoteList = new ObservableCollection<CountryClass>();
            isInitValue = false;
            m_depositList = new List<bill_deposit_data>();
            isAlreadyDoorCard = false;
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Room nodes (ItemType 0) sit at the top level, with their guest nodes (ItemType 1) in
        /// ChildList. Guest nodes carry the same Pk as their room, which is how handlers find a
        /// guest's room with FirstOrDefault(p =&gt; p.Pk == ...).
        /// </summary>
        public ObservableCollection<GuestTreeViewModel> RoomInfoTreeLists
        {
            get { return roomInfoTreeLists; }
            set { this.roomInfoTreeLists = value; OnPropertyChanged("RoomInfoTreeLists"); }
        }

        /// <summary>
        /// Occupancy types offered for the selected room. Room models built by loadGuestRoomUnModel
        /// keep a reference to this collection, and loadOccupancyTypeData clears and refills it in
        /// place on each selection, so those models see the rebuilt list too.
        /// </summary>
        public ObservableCollection<OccupancyTypeClass> OccupancyTypeList
        {
            get { return occupancyTypeList; }
            set { this.occupancyTypeList = value; OnPropertyChanged("OccupancyTypeList"); }
        }

        /// <summary>
        /// Window-level selected type bound to the occupancy combo box. ComboBox_Click copies it
        /// into the room model, and the save log reads its Name.
        /// </summary>
        public OccupancyTypeClass SelectOccupancyType
        {
            get { return selectOccupancyType; }
            set { this.selectOccupancyType = value; OnPropertyChanged("SelectOccupancyType"); }
        }

        public ObservableCollection<CountryClass> CountryClassList
        {
            get { return countryClassList; }
            set { this.countryClassList = value; OnPropertyChanged("CountryClassList"); }
        }

        /// <summary>
        /// Country chosen in the form. loadCheckInfo stores only its CountryName on the guest
        /// record, and loadCheckInfoToViewInfo restores the selection by matching that name.
        /// </summary>
        public CountryClass SelectCountryData
        {
            get { return selectCountryData; }
            set { this.selectCountryData = value; OnPropertyChanged("SelectCountryData"); }
        }

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { this.placeHolderString = value; OnPropertyChanged("PlaceHolderString"); }
        }

        public string SearchString
        {
            get { return this.searchString; }
            set
            {
                this.searchString = value;
                string searchText = "";
                // While the box shows the placeholder, the search text is treated as empty. Every
                // string contains the empty string, so all of QuoteList is kept.
                if (SearchString != placeHolderString)
                {
                    searchText = searchString;
                }
                // Matches case-sensitively against either the code or the country name. For input
                // "Ch", an entry is kept if either field contains "Ch". The full list stays in
                // QuoteList, so clearing the text brings every entry back.
                List<CountryClass> list = QuoteList.Where(p => p.Code.Contains(searchText)||p.CountryName.Contains(searchText)).ToList();
                if (this.CountryClassList != null)
                {
                    // A new collection is assigned rather than the old one edited, so the property
                    // setter raises a change notification for CountryClassList.
                    this.CountryClassList = new ObservableCollection<CountryClass>(list);
                }
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// Bound guest model that loadCheckInfoFromCard reads. The other guest paths in this window
        /// read and write the controls directly instead.
        /// </summary>
        public CheckGuestInfoClass CheckGuestInfoModel
        {
            get { return checkGuestInfoModel; }
            set { this.checkGuestInfoModel = value; OnPropertyChanged("CheckGuestInfoModel"); }
        }

        /// <summary>
        /// The first entry is a placeholder with an empty v_no, added in initInterfaceInfo. Room
        /// models hold this same list as StaffModelList.
        /// </summary>
        public List<emp_staff_info> StaffList
        {
            get { return staffList; }
            set { this.staffList = value; OnPropertyChanged("StaffList"); }
        }


        /// <summary>
        /// Runs when the window has loaded. The opener must set SelectRoomInfo before then, because
        /// it chooses between building the tree from a given room or reservation and asking the
        /// operator for rooms.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the hour, minute and second of this setting are used later, to pin computed
            // leave times to the checkout clock time. If the setting is empty, the field keeps
            // DateTime's default, so those leave times fall at 00:00:00.
            string defaultCheckOutTime = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time);
            if (!string.IsNullOrEmpty(defaultCheckOutTime))
            {
                defaultCkeckOutTime = Convert.ToDateTime(defaultCheckOutTime);
            }
            this.textBoxRoomPrice.IsEnabled = true;
            // Must run before either load method. loadGuestRoomUnModel copies OccupancyTypeList
            // and StaffList into each room model, and those lists are filled here.
            initInterfaceInfo();
            if (SelectRoomInfo != null)
            {
                loadSelectRoomInfo();
            }
            else
            {
                loadUnSelectRoomInfo();
            }
        }

        /// <summary>
        /// Fills the lookup lists once per window. Calling it again would append a second No 0
        /// entry and another copy of the staff list.
        /// </summary>
        public void initInterfaceInfo()
        {
            // Type No 0 is the only entry until a room is selected; loadOccupancyTypeData then
            // rebuilds the list for that room.
            OccupancyTypeClass occupancyModel = new OccupancyTypeClass();
            occupancyModel.No = 0;
            occupancyModel.Name = "正常房";
            OccupancyTypeList.Add(occupancyModel);

            //可选小时房--入住时，可选小时房
            this.isAbleYuXuan = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_hour_room).ConvertStringToInt();
            //可选钟点房--入住时，可选钟点房
            this.isAbleSanXuan = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_free_room).ConvertStringToInt();
            //可选长包房--入住时，可选长包房
            this.isAbleLongXuan = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_long_booking_room).ConvertStringToInt();
            //可选早餐房 - - 入住时，可选早餐房
            this.IsAbleMorningXuan = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_morning_room).ConvertStringToInt();

            // Loads the country data before getCulturesList reads it. QuoteList keeps the full
            // list for the search filter, and CountryClassList starts out as the same collection.
            GuestRoomClass.loadGetCultures();
            this.QuoteList = GuestRoomClass.getCulturesList();
            this.CountryClassList = QuoteList;

            // A placeholder staff entry heads the list. Whatever cmbStaff shows becomes
            // SelectStaffModel, and confirmValue writes its pk and name to the order whenever it
            // is not null.
            emp_staff_info staffModel = new emp_staff_info();
            staffModel.v_name = "请选择";
            staffModel.v_no = "";
            this.StaffList.Add(staffModel);
            StaffList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            // loadCheckInfo stores the document combo's SelectedIndex as i_id_type, so the order
            // of this source fixes the stored numbers. The ID scanner writes 0 for an ID card and
            // 1 for other cards.
            this.cmbDocumentType.ItemsSource = GuestRoomParameterSetting.m_CertificateSour;
        }

        /// <summary>
        /// Used when no room was passed in. The operator picks rooms in GuestAddRoomWindow, and
        /// this window closes itself if the dialog is cancelled or returns no rooms.
        /// </summary>
        public void loadUnSelectRoomInfo()
        {
            GuestAddRoomWindow addRoomWindow = new GuestAddRoomWindow();
            addRoomWindow.Owner = this;
            addRoomWindow.selectedRoomList = this.RoomInfoTreeLists;
            addRoomWindow.ShowDialog();
            // If dialogResult is true but RoomDataLists is null, the first operand is already
            // true. Evaluation stops there, so Count is never read on a null list.
            if (!(addRoomWindow.dialogResult && addRoomWindow.RoomDataLists != null) || addRoomWindow.RoomDataLists.Count == 0)
            {
                this.Close();
            }
            else
            {
                // isInitValue is true only while the first room is built and is reset at the end
                // of every pass. As a result, only the first room's guest node starts selected.
                this.isInitValue = true;
                foreach (var model in addRoomWindow.RoomDataLists)
                {
                    GuestTreeViewModel guestTreeModel = new GuestTreeViewModel();
                    guestTreeModel.Name = model.RoomInfoModel.v_name;
                    guestTreeModel.No = model.RoomInfoModel.v_no;
                    guestTreeModel.Pk = model.RoomInfoModel.pk;
                    guestTreeModel.ItemType = 0;

                    // The room node and its guest node start out sharing one GuestRoomInfoClass
                    // instance. Stay details edited through either node therefore land in the same
                    // object until FocusMethod replaces the room's model.
                    guestTreeModel.GuestRoomInfoClassModel = loadGuestRoomUnModel(guestTreeModel.Pk);
                    guestTreeModel.ChildList = new ObservableCollection<GuestTreeViewModel>();
                    GuestTreeViewModel itemModel = new GuestTreeViewModel();
                    itemModel.Name = "今日入住";
                    itemModel.No = "";
                    itemModel.Pk = guestTreeModel.Pk;
                    itemModel.ItemType = 1;
                    itemModel.GuestRoomInfoClassModel = guestTreeModel.GuestRoomInfoClassModel;
                    // A placeholder guest record named 今日入住 stands in until real details are
                    // typed. YanZhengOtherTreeModel blanks this name when saving.
                    guest_room_checking_in_info roomCheck = new guest_room_checking_in_info();
                    roomCheck.v_name = "今日入住";
                    roomCheck.t_birth_time = DateTime.Now;
                    itemModel.RoomCheckInfo = roomCheck;

                    itemModel.IsSelected = isInitValue;
                    guestTreeModel.ChildList.Add(itemModel);
                    RoomInfoTreeLists.Add(guestTreeModel);
                    this.isInitValue = false;
                }
            }
        }

        /// <summary>
        /// Builds the tree from the room or reservation passed in SelectRoomInfo. A reservation
        /// brings its agreed prices, its deposits and its guest details onto every free room it
        /// lists.
        /// </summary>
        public void loadSelectRoomInfo()
        {
            List<base_room_Info> roomInfoList = null;
            this.isInitValue = true;
            // A missing check-in record, or i_type 0, means a plain room was passed. Any other
            // i_type is handled as a reservation whose rooms are looked up by room number.
            if (SelectRoomInfo.RoomCheckInfo == null || SelectRoomInfo.RoomCheckInfo.i_type == 0)
            {
                // The room is reloaded by pk. If it no longer exists, the tree stays empty and no
                // dialog is shown.
                base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel(SelectRoomInfo.RoomInfoModel.pk);
                if (roomModel != null)
                {
                    GuestTreeViewModel guestTreeModel = new GuestTreeViewModel();
                    guestTreeModel.Name = roomModel.v_name;
                    guestTreeModel.No = roomModel.v_no;
                    guestTreeModel.Pk = roomModel.pk;
                    guestTreeModel.ItemType = 0;

                    guestTreeModel.GuestRoomInfoClassModel = loadGuestRoomUnModel(guestTreeModel.Pk);
                    guestTreeModel.ChildList = new ObservableCollection<GuestTreeViewModel>();
                    GuestTreeViewModel itemModel = new GuestTreeViewModel();
                    itemModel.Name = "今日入住";
                    itemModel.No = "";
                    itemModel.Pk = guestTreeModel.Pk;
                    itemModel.ItemType = 1;
                    itemModel.GuestRoomInfoClassModel = guestTreeModel.GuestRoomInfoClassModel;
                    guest_room_checking_in_info roomCheck = new guest_room_checking_in_info();
                    roomCheck.v_name = "今日入住";
                    roomCheck.t_birth_time = DateTime.Now;
                    itemModel.RoomCheckInfo = roomCheck;

                    itemModel.IsSelected = isInitValue;
                    guestTreeModel.ChildList.Add(itemModel);
                    RoomInfoTreeLists.Add(guestTreeModel);
                    this.isInitValue = false;
                }

            }
            else
            {
                // The reservation record is reloaded by pk, so the steps below use its stored
                // values rather than the copy the opener held.
                SelectRoomInfo.RoomCheckInfo = GuestRoomManager.Instance.GetGuestRoomInfoModel(SelectRoomInfo.RoomCheckInfo.pk);
                roomInfoList = ReserveGuestRoomManager.getRoomInfoListThroughNo(SelectRoomInfo.RoomCheckInfo.v_room_no);
                // Maps room number to the price agreed in the reservation. Rooms missing from the
                // map keep the price set by loadGuestRoomUnModel.
                Dictionary<string, string> roomNoPriceDic = ReserveGuestRoomManager.getYdRoomInfoPrice(SelectRoomInfo.RoomCheckInfo.v_room_no, SelectRoomInfo.RoomCheckInfo.v_room_price);
                if (roomInfoList == null || roomInfoList.Count == 0)
                {
                    return;
                }
                // Deposits already paid against the reservation number. confirmValue attaches all
                // of them to the order of the room that carries the deposit, when that deposit has
                // a pk above 0.
                m_depositList = BillsManager.Instance.GetBillDepositModelList(SelectRoomInfo.RoomCheckInfo.v_yd_dd_no);
                foreach (var item in roomInfoList)
                {
                    // Only rooms whose i_status is 0 or 4 are offered, the same two values
                    // YanZhengRoomInfoTreeList accepts at save.
                    if (item.i_status != 0 && item.i_status != 4)
                    {
                        continue;
                    }
                    GuestTreeViewModel guestTreeModel = new GuestTreeViewModel();
                    guestTreeModel.Name = item.v_name;
                    guestTreeModel.No = item.v_no;
                    guestTreeModel.Pk = item.pk;
                    guestTreeModel.ItemType = 0;
                    guestTreeModel.IsSelected = false;
                    guestTreeModel.GuestRoomInfoClassModel = loadGuestRoomUnModel(item.pk);
                    if (roomNoPriceDic != null)
                    {
                        if (roomNoPriceDic.ContainsKey(item.v_no))
                        {
                            // With a reserved price of "288" and ReserveCollectMoney 0, RoomPrice
                            // and RemainingAmount become 288, and Balance becomes 0 − 288 =
                            // −288.00.
                            guestTreeModel.GuestRoomInfoClassModel.RoomPrice = roomNoPriceDic[item.v_no].ConvertStringToDecimal();
                            guestTreeModel.GuestRoomInfoClassModel.RemainingAmount = guestTreeModel.GuestRoomInfoClassModel.RoomPrice;
                            guestTreeModel.GuestRoomInfoClassModel.Balance = Math.Round(guestTreeModel.GuestRoomInfoClassModel.ReserveCollectMoney - guestTreeModel.GuestRoomInfoClassModel.RemainingAmount, 2);
                        }
                    }

                    // The deposit goes only to the first room added, detected by the tree still
                    // being empty. loadGuestRoomUnModel uses the same test to give that room the
                    // reservation amount as ReserveCollectMoney.
                    if ((RoomInfoTreeLists == null || RoomInfoTreeLists.Count == 0) && m_depositList != null && m_depositList.Count > 0)
                    {
                        DepositDataClass depositData = new DepositDataClass();
                        depositData.DepositModel = m_depositList[0];
                        depositData.RoomPk = item.pk;
                        guestTreeModel.DepositData = depositData;
                    }
                    guestTreeModel.ChildList = new ObservableCollection<GuestTreeViewModel>();
                    GuestTreeViewModel itemModel = new GuestTreeViewModel();
                    itemModel.Name = SelectRoomInfo.RoomCheckInfo.v_name;
                    itemModel.No = SelectRoomInfo.RoomCheckInfo.v_id_no;
                    itemModel.Pk = item.pk;
                    itemModel.ItemType = 1;
                    itemModel.IsSelected = isInitValue;
                    itemModel.GuestRoomInfoClassModel = guestTreeModel.GuestRoomInfoClassModel;
                    // Every room of the reservation gets a guest record copied from the
                    // reservation's guest by loadRoomCheckInfoModel.
                    itemModel.RoomCheckInfo = loadRoomCheckInfoModel(guestTreeModel.Pk);

                    guestTreeModel.ChildList.Add(itemModel);
                    RoomInfoTreeLists.Add(guestTreeModel);
                    this.isInitValue = false;
                }

                // When no listed room is free, the operator picks rooms instead, and cancelling
                // closes the window. Guest records still come from loadRoomCheckInfoModel, so the
                // reservation's guest details are kept.
                if (RoomInfoTreeLists == null || RoomInfoTreeLists.Count == 0)
                {
                    GuestAddRoomWindow addRoomWindow = new GuestAddRoomWindow();
                    addRoomWindow.Owner = this;
                    addRoomWindow.selectedRoomList = this.RoomInfoTreeLists;
                    addRoomWindow.ShowDialog();
                    if (!(addRoomWindow.dialogResult && addRoomWindow.RoomDataLists != null) || addRoomWindow.RoomDataLists.Count == 0)
                    {
                        this.Close();
                        return;
                    }
                    else
                    {
                        this.isInitValue = true;
                        foreach (var model in addRoomWindow.RoomDataLists)
                        {
                            GuestTreeViewModel guestTreeModel = new GuestTreeViewModel();
                            guestTreeModel.Name = model.RoomInfoModel.v_name;
                            guestTreeModel.No = model.RoomInfoModel.v_no;
                            guestTreeModel.Pk = model.RoomInfoModel.pk;
                            guestTreeModel.ItemType = 0;

                            guestTreeModel.GuestRoomInfoClassModel = loadGuestRoomUnModel(guestTreeModel.Pk);
                            guestTreeModel.ChildList = new ObservableCollection<GuestTreeViewModel>();
                            GuestTreeViewModel itemModel = new GuestTreeViewModel();
                            itemModel.Name = "今日入住";
                            itemModel.No = "";
                            itemModel.Pk = guestTreeModel.Pk;
                            itemModel.ItemType = 1;
                            itemModel.GuestRoomInfoClassModel = guestTreeModel.GuestRoomInfoClassModel;
                            itemModel.RoomCheckInfo = loadRoomCheckInfoModel(guestTreeModel.Pk);
                            itemModel.IsSelected = isInitValue;

                            guestTreeModel.ChildList.Add(itemModel);
                            RoomInfoTreeLists.Add(guestTreeModel);
                            this.isInitValue = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches off the guest and stay inputs listed here. The room price box is not among
        /// them; Window_Loaded enables it explicitly.
        /// </summary>
        private void DisableGuestInfoControls()
        {
            this.textBoxGuestName.IsEnabled = false;
            this.textBoxGuestTelephone.IsEnabled = false;
            this.cmbCasherBill.IsEnabled = false;
            this.cmbDocumentType.IsEnabled = false;
            this.textBoxCertificateNo.IsEnabled = false;
            this.dtpBirthday.IsEnabled = false;
            this.ComboBoxAssign.IsEnabled = false;
            this.textBoxGuestAddress.IsEnabled = false;
            this.cmbPortOfEntry.IsEnabled = false;
            this.textBoxCertificateAddress.IsEnabled = false;
            this.textBoxOccupancyDay.IsEnabled = false;
            this.dtpLeaveTime.IsEnabled = false;
            this.textBoxZhekou.IsEnabled = false;
            this.checkBoxHourRoom.IsEnabled = false;
            this.textBoxBreakfastNum.IsEnabled = false;
            this.checkAddBed.IsEnabled = false;
            this.textBoxAddBedMoney.IsEnabled = false;
            this.cmbGuestSource.IsEnabled = false;
            this.cmbStaff.IsEnabled = false;
            this.cmbIndividualGuest.IsEnabled = false;
            this.textBoxRemarks.IsEnabled = false;
        }

        /// <summary>
        /// Resets the guest part of the form to empty text and first combo entries. The photo,
        /// country selection and stay fields are left as they are.
        /// </summary>
        private void ClearCheckGuestInfo()
        {
            this.textBoxGuestName.Text = "";
            this.textBoxGuestTelephone.Text = "";
            this.cmbCasherBill.SelectedIndex = 0;
            this.cmbDocumentType.SelectedIndex = 0;
            this.textBoxCertificateNo.Text = "";
            this.dtpBirthday.SelectedDateTime = DateTime.Now;
            this.textBoxGuestAddress.Text = "";
            this.cmbPortOfEntry.Text = "";
            this.textBoxCertificateAddress.Text = "";
        }

        /// <summary>
        /// 房卡制作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDoorCardMaking_Click(object sender, RoutedEventArgs e)
        {
            // Saves the form into the tree first, because the card window receives the tree's
            // nodes.
            FocusMethod();
            // Set before the feature check. Once this button has been pressed, saving no longer
            // opens the door-card window on its own, even when only the warning was shown.
            isAlreadyDoorCard = true;
            int isEnableDoorLock = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock).ConvertStringToInt();
            if (isEnableDoorLock == 0)
            {
                MessageBoxHelper.ShowMsgWindow("请在设置模块启用智能门锁功能！");
            }
            else
            {
                DoorCardMaking doorCard = new DoorCardMaking();
                doorCard.Owner = PublicVariables.CurrentWindow;
                // A new collection holding the same node objects. The card window cannot add or
                // remove rooms in this tree, but it sees the current data of each node.
                doorCard.m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>(RoomInfoTreeLists);
                doorCard.ShowDialog();
            }
        }

        private void btnLiveTogether_Click(object sender, RoutedEventArgs e)
        {
            // The selection is read before FocusMethod runs; FocusMethod writes into nodes but
            // leaves the selection alone.
            GuestTreeViewModel itemModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            FocusMethod();
            if (itemModel == null)
            {
                MessageBoxHelper.ShowMsgWindow("请先选择客人！");
            }
            else
            {
                // Guest nodes carry their room's Pk, so this finds the room whether a room or a
                // guest is selected.
                GuestTreeViewModel guestModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == itemModel.Pk);
                if (guestModel == null)
                {
                    return;
                }

                LiveTogetherWindow window = new LiveTogetherWindow();
                window.Owner = this;
                window.ShowDialog();
                if (window.dialogResult)
                {
                    // The new guest node shares the selected node's room model and starts
                    // selected. Because it joins the room's ChildList, generateBill saves one more
                    // guest record under the same order.
                    GuestTreeViewModel treeModel = new GuestTreeViewModel();
                    treeModel.Name = window.roomCheck.v_name;
                    treeModel.Pk = itemModel.Pk;
                    treeModel.No = window.roomCheck.v_id_no;
                    treeModel.ItemType = 1;
                    treeModel.GuestRoomInfoClassModel = itemModel.GuestRoomInfoClassModel;
                    treeModel.RoomCheckInfo = window.roomCheck;
                    treeModel.IsSelected = true;
                    guestModel.ChildList.Add(treeModel);
                    string logText = string.Format("操作员【{0}】【{1}】将【{2}】与【{3}】同住", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, guestModel.No, window.roomCheck.v_name);
                    SystemLogger.InsertLoggerToSystem("客房管理", logText, 0);
                }
            }
        }

        private void btnAddRoom_Click(object sender, RoutedEventArgs e)
        {
            FocusMethod();
            GuestAddRoomWindow addRoomWindow = new GuestAddRoomWindow();
            addRoomWindow.Owner = this;
            addRoomWindow.selectedRoomList = this.RoomInfoTreeLists;
            addRoomWindow.ShowDialog();
            // Rooms already in the tree are passed in as selectedRoomList. Each returned room gets
            // a node with one placeholder guest, built the same way as in loadUnSelectRoomInfo.
            if (addRoomWindow.dialogResult && addRoomWindow.RoomDataLists.Count > 0)
            {
                foreach (var model in addRoomWindow.RoomDataLists)
                {
                    GuestTreeViewModel guestTreeModel = new GuestTreeViewModel();
                    guestTreeModel.Name = model.RoomInfoModel.v_name;
                    guestTreeModel.No = model.RoomInfoModel.v_no;
                    guestTreeModel.Pk = model.RoomInfoModel.pk;
                    guestTreeModel.ItemType = 0;

                    guestTreeModel.GuestRoomInfoClassModel = loadGuestRoomUnModel(guestTreeModel.Pk);
                    guestTreeModel.ChildList = new ObservableCollection<GuestTreeViewModel>();
                    GuestTreeViewModel itemModel = new GuestTreeViewModel();
                    itemModel.Name = "今日入住";
                    itemModel.No = "";
                    itemModel.Pk = guestTreeModel.Pk;
                    itemModel.ItemType = 1;
                    itemModel.GuestRoomInfoClassModel = guestTreeModel.GuestRoomInfoClassModel;
                    guest_room_checking_in_info roomCheck = new guest_room_checking_in_info();
                    roomCheck.v_name = "今日入住";
                    roomCheck.t_birth_time = DateTime.Now;
                    itemModel.RoomCheckInfo = roomCheck;
                    // Only if the tree was empty before this room is its guest selected. After the
                    // first Add the count is no longer 0, so later rooms start unselected.
                    if (RoomInfoTreeLists.Count == 0)
                    {
                        itemModel.IsSelected = true;
                    }
                    guestTreeModel.ChildList.Add(itemModel);
                    RoomInfoTreeLists.Add(guestTreeModel);
                    string logText = string.Format("操作员【{0}】【{1}】【增加了新的客房【{2}】】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, guestTreeModel.No);
                    SystemLogger.InsertLoggerToSystem("客房管理", logText, 0);
                }
            }
        }

        /// <summary>
        /// 换房
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExchangeHouses_Click(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel itemModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            FocusMethod();
            // Requires a guest node, since ItemType 0 is a room.
            if (itemModel == null || itemModel.ItemType == 0)
            {
                MessageBoxHelper.ShowMsgWindow("请先选中要换房的客户！");
            }
            else
            {
                GuestTreeViewModel guestModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == itemModel.Pk);
                if (guestModel == null)
                {
                    return;
                }
                ExchangeHousesWindow window = new ExchangeHousesWindow();
                window.TreeModel = itemModel;
                window.m_RoomInfoTreeLists = RoomInfoTreeLists.ToList();
                window.SelectTreeModel = guestModel;
                window.Owner = this;
                window.ShowDialog();
                // Acts only when the dialog returned both a room type and a room, and that room
                // differs from the current one.
                if (window.dialogResult && window.SelectRoomType != null && window.SelectRoomInfo != null && window.SelectRoomInfo.RoomModel.pk != guestModel.Pk)
                {
                    // The old room node leaves the tree before the target room is searched for.
                    RoomInfoTreeLists.Remove(guestModel);
                    GuestTreeViewModel isEx = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == window.SelectRoomInfo.RoomModel.pk);
                    if (isEx == null)
                    {
                        GuestTreeViewModel exGuestModel = new GuestTreeViewModel();
                        exGuestModel.Name = window.SelectRoomInfo.RoomModel.v_name;
                        exGuestModel.No = window.SelectRoomInfo.RoomModel.v_no;
                        exGuestModel.Pk = window.SelectRoomInfo.RoomModel.pk;
                        exGuestModel.ItemType = 0;
                        // The deposit follows the guests to the new room.
                        exGuestModel.DepositData = guestModel.DepositData;
                        exGuestModel.GuestRoomInfoClassModel = loadGuestRoomUnModel(exGuestModel.Pk);
                        // The whole ChildList moves, not only the selected guest. Every guest's
                        // record is rewritten with the new room, room type, price and discount
                        // chosen in the dialog.
                        ObservableCollection<GuestTreeViewModel> items = guestModel.ChildList;
                        foreach (var itemData in items)
                        {
                            itemData.Pk = window.SelectRoomInfo.RoomModel.pk;
                            itemData.RoomCheckInfo.i_room_pk = window.SelectRoomInfo.RoomModel.pk;
                            itemData.RoomCheckInfo.v_room_no = window.SelectRoomInfo.RoomModel.v_no;
                            itemData.RoomCheckInfo.v_room_type_name = window.SelectRoomType.v_name;
                            itemData.RoomCheckInfo.i_room_type_pk = window.SelectRoomType.pk;
                            itemData.RoomCheckInfo.f_dd_money = window.f_dd_money;
                            itemData.RoomCheckInfo.i_zhekou = window.i_zhekou;
                        }
                        exGuestModel.ChildList = items;
                        RoomInfoTreeLists.Add(exGuestModel);
                        string logText = "";
                        if (exGuestModel.GuestRoomInfoClassModel != null)
                        {
                            exGuestModel.GuestRoomInfoClassModel.Discount = Convert.ToInt32(window.i_zhekou);
                            // Pushes the new room model to the form first, because
                            // calculateFinanceInfo reads price and days from the form. It then
                            // writes RemainingAmount and Balance back into this model.
                            loadGuestRoomInfoModel(exGuestModel.GuestRoomInfoClassModel);
                            calculateFinanceInfo(exGuestModel);
                            logText = exGuestModel.GuestRoomInfoClassModel.BillNo;
                        }
                        string log = string.Format("操作员【{0}】【{1}】将客户从【{2}】更换到【{3}】的房内，房单编号为【{4}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, guestModel.No, exGuestModel.No, logText);
                        SystemLogger.InsertLoggerToSystem("客房管理", log, 0);
                    }
                }
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel itemModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            FocusMethod();
            if (itemModel == null)
            {
                return;
            }
            GuestTreeViewModel guestModel = RoomInfoTreeLists.Where(p => p.Pk == itemModel.Pk).FirstOrDefault();
            if (guestModel != null && guestModel.ChildList != null)
            {
                // With zero or one guest, the whole room node is removed, whichever of its nodes
                // is selected. With more guests, only the selected guest is removed.
                if (guestModel.ChildList.Count == 0 || guestModel.ChildList.Count == 1)
                {
                    if (MessageBoxHelper.ShowConfirmWindow("你确定删除" + guestModel.Name + "房号吗？"))
                    {
                        string log = string.Format("操作员【{0}】【{1}】将客房【{2}】删除了，客人与房号都删除了！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, guestModel.No);
                        SystemLogger.InsertLoggerToSystem("房间管理", log, 0);
                        RoomInfoTreeLists.Remove(guestModel);
                    }
                }
                else
                {
                    if (MessageBoxHelper.ShowConfirmWindow("你确定删除" + guestModel.Name + "房号中的【" + itemModel.Name))
                    {
                        string log = string.Format("操作员【{0}】【{1}】，在客房【{2}】删除了【{3},只删除了客人信息】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, guestModel.No, itemModel.Name);
                        SystemLogger.InsertLoggerToSystem("房间管理", log, 0);
                        guestModel.ChildList.Remove(itemModel);
                    }
                }
            }
        }

        /// <summary>
        /// 修改客人押金
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeposit_Click(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel itemModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            FocusMethod();
            // The deposit is started from a guest selection but stored on the room node. A room
            // that already has DepositData is refused.
            if (itemModel == null || itemModel.ItemType == 0)
            {
                MessageBoxHelper.ShowMsgWindow("请先选中客人！");
                return;
            }
            GuestTreeViewModel guestModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == itemModel.Pk);
            if (guestModel == null)
            {
                MessageBoxHelper.ShowMsgWindow("请先选中客户！");
            }
            else if (guestModel.DepositData != null)
            {
                MessageBoxHelper.ShowMsgWindow("已经交了押金了！");
            }
            else
            {
                DepositWindow window = new DepositWindow();
                window.TreeModel = itemModel;
                window.Owner = this;
                window.ShowDialog();
                if (window.dialogResult)
                {
                    guestModel.DepositData = window.depositModel;
                    // ReserveCollectMoney becomes the deposit amount, so the balance shown
                    // afterwards is deposit minus amount due. For example, 500 against 288 shows
                    // 212.
                    guestModel.GuestRoomInfoClassModel.ReserveCollectMoney = window.depositModel.DepositModel.f_deposit_money.Value;

                    string billNO = guestModel.GuestRoomInfoClassModel.BillNo;
                    string logText = string.Format("操作员【{0}】【{1}】入住登记房间【{2}】的客人【{3}】交押金【{4}】 并且用押金开房，开房单号为【{5}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, itemModel.No, itemModel.RoomCheckInfo.v_name, guestModel.DepositData.DepositModel.f_deposit_money, billNO);
                    SystemLogger.InsertLoggerToSystem("房间管理", logText, 0);
                }

                // Runs even when the dialog was cancelled, refreshing the form from the room
                // model.
                loadGuestRoomInfoModel(guestModel.GuestRoomInfoClassModel);
            }
        }

        private void btnScanIDCard_Click(object sender, RoutedEventArgs e)
        {
            Boolean success = GuestRoomInfoManager.getIdentityCardScanFlag();
            if (!success)
            {
                MessageBoxHelper.ShowMsgWindow("请先在基础设置模块中启用身份证识别！");
            }
            else
            {
                GuestTreeViewModel itemModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
                FocusMethod();
                if (itemModel == null)
                {
                    MessageBoxHelper.ShowMsgWindow("请先选中要编辑的客户！");
                }
                else
                {
                    string msg = string.Empty;
                    // A non-empty msg means the reader reported a problem; it is shown instead of
                    // any data. A null model with no message does nothing.
                    IDCardModel model = IDCardManager.GetIDCardModel(out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        MessageBoxHelper.ShowMsgWindow(msg);
                    }
                    else if (model != null)
                    {
                        string log = string.Format("在入住登记中\n操作员【{0}】【{1}】，使用身份证识别客人信息成功了", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("入住登记", log, 0);
                        guest_room_checking_in_info checkInfo = new guest_room_checking_in_info();
                        // An ID card sets document type 0 and the country whose Code equals
                        // CApiSpecialRegionCodeChinaMainland. Other cards set type 1 and look the
                        // country up by PeopleNationCode. With no match, v_state_name stays null,
                        // and loadCheckInfoToViewInfo then leaves the country selection unchanged.
                        if (model.IsIdCard)
                        {
                            checkInfo.v_name = model.Name;
                            checkInfo.i_id_type = 0;
                            var countryModel = this.QuoteList.FirstOrDefault(p => p.Code == PublicCodeHelper.CApiSpecialRegionCodeChinaMainland);
                            checkInfo.v_state_name = countryModel != null ? countryModel.CountryName : null;
                        }
                        else
                        {
                            checkInfo.v_name = model.CnName;
                            checkInfo.i_id_type = 1;
                            var countryModel = this.QuoteList.FirstOrDefault(p => p.Code == model.PeopleNationCode);
                            checkInfo.v_state_name = countryModel != null ? countryModel.CountryName : null;
                        }
                        // Sex is stored as the cmbCasherBill index: 0 when the card reads 男, 1 for
                        // any other value.
                        checkInfo.i_sex = model.Sex == "男" ? 0 : 1;
                        checkInfo.v_id_no = model.Number;
                        checkInfo.t_birth_time = model.Birthday.ConvertStringToDateTime();
                        checkInfo.v_id_address = model.Address;
                        // The card's address fills both the guest address and the certificate
                        // address.
                        checkInfo.v_district = model.Address;
                        checkInfo.v_photo_data = model.PhotoSnapshotByte;

                        itemModel.Name = checkInfo.v_name;
                        // The scanned record replaces the node's record outright, so a phone
                        // number typed earlier for this guest is not carried over. The node's
                        // display name changes to the name on the card.
                        itemModel.RoomCheckInfo = checkInfo;
                        loadCheckInfoToViewInfo(itemModel.RoomCheckInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 把界面上的客人与客房信息写回到上一次选中的节点
        /// </summary>
        private void FocusMethod()
        {
            // Nothing is saved when there was no previous selection or it was a room node, because
            // the guest fields on the form then belong to no guest.
            if (preTreeModel == null || preTreeModel.ItemType == 0)
            {
                return;
            }
            // Guest fields are rebuilt from the form. The photo cannot be edited on the form, so
            // loadCheckInfo keeps it from the old record.
            preTreeModel.RoomCheckInfo = loadCheckInfo(preTreeModel.RoomCheckInfo);
            GuestTreeViewModel guestModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == preTreeModel.Pk);
            if (guestModel != null)
            {
                // The room's stay details are replaced by a fresh model read from the form. The
                // guest node still holds the room model it was given earlier, so its staff list
                // and room type, which the form-built model lacks, are copied from there.
                guestModel.GuestRoomInfoClassModel = loadGuestRoomInfoModel();
                guestModel.GuestRoomInfoClassModel.StaffModelList = preTreeModel.GuestRoomInfoClassModel.StaffModelList;
                guestModel.GuestRoomInfoClassModel.RoomTypeModel = preTreeModel.GuestRoomInfoClassModel.RoomTypeModel;
            }
        }

        private void btnCheckRecord_Click(object sender, RoutedEventArgs e)
        {
            FocusMethod();
            string logText = string.Format("操作员【{0}】【{1}】查看入住记录", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("入住登记", logText, 0);
            CheckRecordWindow window = new CheckRecordWindow();
            window.Owner = this;
            window.ShowDialog();
        }


        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved while the tree is empty.
            if (RoomInfoTreeLists == null || RoomInfoTreeLists.Count == 0)
            {
                MessageBoxHelper.ShowMsgWindow("请先选中要入住的房间！");
            }
            else
            {
                // The form is written back first, so edits to the last selected guest reach the
                // tree before validation.
                FocusMethod();
                List<base_room_Info> roomInfoList = new List<base_room_Info>();
                // Validation also blanks placeholder names and fills missing ID numbers in the
                // guest records it checks.
                Boolean isSuccess = YanZhengRoomInfoTreeList();
                if (isSuccess)
                {
                    // The door-card window opens here only if no card was started in this window
                    // and both the door-lock setting and the check-in popup setting are 1.
                    if (!this.isAlreadyDoorCard)
                    {
                        int isDoorCard = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock).ConvertStringToInt();
                        int isJianSongSuo = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_in_popup_system_door_card).ConvertStringToInt();
                        if (isJianSongSuo == 1 && isDoorCard == 1)
                        {
                            DoorCardMaking doorCard = new DoorCardMaking();
                            doorCard.IsKaiTable = true;
                            doorCard.Owner = PublicVariables.CurrentWindow;
                            doorCard.m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>(RoomInfoTreeLists);
                            doorCard.ShowDialog();
                        }
                    }
                    guest_room_checking_in_info fromCheckIn = null;
                    // Only a reservation record (i_type 1) is passed on. generateBill marks it as
                    // used and copies its contact fields onto the guests.
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.i_type == 1)
                    {
                        fromCheckIn = SelectRoomInfo.RoomCheckInfo;
                    }
                    foreach (var treeItem in RoomInfoTreeLists)
                    {
                        // Each room is reloaded, so status fields are set on current data. A room
                        // that no longer exists is skipped without failing the save.
                        base_room_Info hotelInfo = RoomInfoManager.Instance.GetRoomInfoModel(treeItem.Pk);
                        if (hotelInfo == null)
                        {
                            continue;
                        }
                        // With rooms 101, 102 and 103 in the tree, 101 gets op status 1 and type
                        // 4, while 102 and 103 get status 2 and type 4 with v_gl_no "101". A
                        // single room gets 0 and 0.
                        if (RoomInfoTreeLists.FirstOrDefault().Pk == hotelInfo.pk)
                        {
                            hotelInfo.i_op_status = 1;
                            hotelInfo.i_op_type = 4;
                            if (RoomInfoTreeLists.Count == 1)
                            {
                                hotelInfo.i_op_status = 0;
                                hotelInfo.i_op_type = 0;
                            }
                        }
                        else
                        {
                            hotelInfo.i_op_status = 2;
                            hotelInfo.i_op_type = 4;
                            hotelInfo.v_gl_no = RoomInfoTreeLists.FirstOrDefault().No;
                        }

                        // A failed room stops the loop and is not added to roomInfoList, so the
                        // print and close step below runs only when every room succeeded.
                        isSuccess = generateBill(hotelInfo, treeItem, fromCheckIn);
                        if (!isSuccess)
                        {
                            break;
                        }
                        roomInfoList.Add(hotelInfo);

                        if (isSuccess)
                        {
                            if (treeItem.GuestRoomInfoClassModel != null)
                            {
                                //记录日志
                                string logText = string.Format("操作员【{0}】【{1}】办理入住，入住类型【{2}】，离店时间【{3}】，入住天数【{4}】，房单号【{5}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectOccupancyType.Name, treeItem.GuestRoomInfoClassModel.LeaveTime, treeItem.GuestRoomInfoClassModel.OccupancyDay, treeItem.GuestRoomInfoClassModel.BillNo);
                                // The log reads the window-level SelectOccupancyType rather than
                                // the room model's own type.
                                SystemLogger.InsertLoggerToSystem("客房管理", logText, 0);
                            }
                        }
                    }
                }

                // isSuccess is false when validation failed or a room failed, and the window then
                // stays open. Otherwise the saved rooms are printed and the window closes.
                if (isSuccess)
                {
                    GuestRoomPrintManager.CheckInPrint(roomInfoList);
                    MessageBoxHelper.ShowMsgWindow("操作成功！");
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Opens rooms for a given tree without validation, door cards, logging or printing, using
        /// the same first-room marking as the save button. Unlike the save loop, it does not stop
        /// at a failed room. The returned flag is the result of the last room that reached
        /// generateBill, and an empty list returns true.
        /// </summary>
        public bool StartOpenRoom(ObservableCollection<GuestTreeViewModel> guestTreeList, guest_room_checking_in_info RoomCheckInfo = null)
        {
            bool isSuccess = true;
            foreach (var treeItem in guestTreeList)
            {
                base_room_Info hotelInfo = RoomInfoManager.Instance.GetRoomInfoModel(treeItem.Pk);
                if (hotelInfo == null)
                {
                    continue;
                }
                if (guestTreeList.FirstOrDefault().Pk == hotelInfo.pk)
                {
                    hotelInfo.i_op_status = 1;
                    hotelInfo.i_op_type = 4;
                    if (guestTreeList.Count == 1)
                    {
                        hotelInfo.i_op_status = 0;
                        hotelInfo.i_op_type = 0;
                    }
                }
                else
                {
                    hotelInfo.i_op_status = 2;
                    hotelInfo.i_op_type = 4;
                    hotelInfo.v_gl_no = guestTreeList.FirstOrDefault().No;
                }
                isSuccess = generateBill(hotelInfo, treeItem, RoomCheckInfo);
            }

            return isSuccess;
        }

        /// <summary>
        /// 操作开房的逻辑
        /// </summary>
        /// <param name="hotelInfo"></param>
        /// <param name="treeItem"></param>
        /// <param name="fromCheckIn"></param>
        /// <returns></returns>
        private bool generateBill(base_room_Info hotelInfo, GuestTreeViewModel treeItem, guest_room_checking_in_info fromCheckIn)
        {
            // A room without guest nodes cannot be billed.
            if (treeItem.ChildList == null || treeItem.ChildList.Count == 0)
            {
                return false;
            }
            var guestItem = treeItem.ChildList.FirstOrDefault();
            if (guestItem == null)
            {
                return false;
            }

            List<bill_deposit_data> deplist = new List<bill_deposit_data>();
            List<guest_room_checking_in_info> newguestlist = new List<guest_room_checking_in_info>();
            // If an order already exists under the room's current v_dd_no, the room fails with no
            // changes. confirmValue runs only when no order is found, so no payment is taken for
            // such a room.
            bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(hotelInfo.v_dd_no);
            if (orderData == null)
            {
                // confirmValue creates orderData, may take a payment, and fills deplist and
                // newguestlist. The order, room, deposit and guest writes below happen only after
                // it returns true.
                var isSuccess = confirmValue(treeItem, fromCheckIn, ref orderData, ref hotelInfo, ref deplist, ref newguestlist);
                if (!isSuccess)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            try
            {

                // confirmValue set f_dd_money and f_guest_room_money from the room model's
                // RemainingAmount, so the order total equals the amount due shown on the form.
                orderData.f_money = hotelInfo.f_dd_money;
                orderData.f_guest_room_money = hotelInfo.f_guest_room_money;
                orderData.i_kt_type = 0;
                orderData.v_kt_no = PublicVariables.CurrentUser.v_no;
                orderData.v_kt_name = PublicVariables.CurrentUser.v_name;
                BillsManager.Instance.AddBillOrderData(orderData);
                // The room gets i_status 1 after its order is added. YanZhengRoomInfoTreeList
                // accepts only 0 or 4, so the room cannot be checked in again from this window.
                hotelInfo.i_status = 1;
                RoomInfoManager.Instance.UpdateRoomInfo(hotelInfo);

                // For a reservation, its record gets i_yd_order_status 2 and the reservation table
                // check is run again.
                if (fromCheckIn != null)
                {
                    fromCheckIn.i_yd_order_status = 2;
                    GuestRoomManager.Instance.UpdateGuestRoomInfo(fromCheckIn);
                    ReserveGuestRoomManager.CheckCurrentReserveTableInfo(null);
                }


                foreach (var model in newguestlist)
                {
                    GuestRoomManager.Instance.AddGuestRoomInfo(model);
                }

                sys_shop_reg_info shopModel = SoftShopManagement.Instance.GetShopInfoModel();

                foreach (bill_deposit_data item in deplist)
                {
                    // Deposits with a pk came from the reservation and are updated to point at the
                    // new order. New deposits already received the order number in confirmValue
                    // and are inserted.
                    if (item.pk > 0)
                    {
                        item.v_dd_no = orderData.v_no;
                        BillsManager.Instance.UpdateBillDeposit(item);
                    }
                    else
                    {
                        BillsManager.Instance.AddBillDeposit(item);
                    }
                }

                // A receipt is printed only when the deposits sum above zero. The print data is
                // the room, shop, order and deposits, serialized to JSON under the keys shown.
                if (deplist.Sum(p => p.f_deposit_money.Value) > 0)
                {
                    Dictionary<string, object> modelDic = new Dictionary<string, object>();
                    modelDic.Add("room", hotelInfo);
                    modelDic.Add("depositType", 1);
                    modelDic.Add("shopModel", shopModel);
                    modelDic.Add("BillOrderData", orderData);
                    modelDic.Add("Deposit", deplist);
                    PrintManager.MakeUpForPrint(JsonHelper.ToJson(modelDic)); 
                }
            }
            catch (Exception ex)
            {
                // Any exception from the writes or from printing is shown, and this room fails;
                // the save loop then stops before later rooms.
                MessageBoxHelper.ShowMsgWindow("操作失败：" + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 校验客房的信息是否完整
        /// </summary>
        /// <param name="treeItem"></param>
        /// <param name="fromCheckIn"></param>
        /// <param name="orderData"></param>
        /// <param name="hotelInfo"></param>
        /// <param name="deplist"></param>
        /// <param name="isNewGuestRoomList"></param>
        /// <returns></returns>
        private bool confirmValue(GuestTreeViewModel treeItem, guest_room_checking_in_info fromCheckIn, ref bill_order_data orderData, ref base_room_Info hotelInfo,
            ref List<bill_deposit_data> deplist, ref List<guest_room_checking_in_info> isNewGuestRoomList)
        {
            GuestTreeViewModel subModel = treeItem.ChildList.FirstOrDefault();
            // orderData is passed by ref because it arrives null from generateBill and is created
            // here from the room. Its v_no becomes the order number stamped on the room, the
            // deposits and every guest record.
            orderData = GuestRoomInfoManager.getOrderData(hotelInfo);
            orderData.v_operator_name = PublicVariables.CurrentUser.v_name;
            orderData.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Shift fields are filled only when a shift is open; otherwise they keep whatever
            // getOrderData set.
            if (PublicVariables.CurrentShiftModel != null)
            {
                orderData.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                orderData.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            if (treeItem.GuestRoomInfoClassModel.SelectStaffModel != null)
            {
                orderData.i_yx_pk = treeItem.GuestRoomInfoClassModel.SelectStaffModel.pk;
                orderData.v_yx_name = treeItem.GuestRoomInfoClassModel.SelectStaffModel.v_name;
            }
            // Money totals start at zero; generateBill sets f_money after this method returns.
            orderData.f_oper_money = 0;
            orderData.i_wm_type = 0;
            orderData.i_type = 1;
            orderData.f_deposit_money = 0;
            orderData.f_money = 0;
            orderData.f_payed_money = 0;
            orderData.i_jfsc = 0;
            // Links the room to its new order; generateBill saves the room with this value.
            hotelInfo.v_dd_no = orderData.v_no;
            if (treeItem.DepositData != null && treeItem.DepositData.DepositModel != null)
            {
                // A pk above 0 marks a deposit loaded from the reservation. Every deposit in
                // m_depositList is attached, and the order's deposit total is their sum, for
                // example 300 + 200 = 500.
                if (treeItem.DepositData.DepositModel.pk > 0)
                {
                    deplist.AddRange(m_depositList);
                    orderData.f_deposit_money = m_depositList.Sum(p => p.f_deposit_money.Value);
                }
                else
                {
                    // A new deposit. If its cashier way has i_payment_type 15, a payment window
                    // must be created and must report success; otherwise the method returns false
                    // and generateBill writes nothing.
                    base_cashier_way payWay = CashierWayManager.Instance.GetCashierWayModelByNo(treeItem.DepositData.DepositModel.v_cashier_way_no);
                    if (payWay != null && payWay.i_payment_type == 15)
                    {
                        Checkout.TZXPayWindow window = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
                        if (window == null)
                        {
                            return false;
                        }
                        window.m_payMoney = treeItem.DepositData.DepositModel.f_deposit_money.Value;
                        window.m_InCheckout = false;
                        window.currentBillsNo = orderData.v_no;
                        window.Owner = PublicVariables.CurrentWindow;
                        window.ShowDialog();
                        if (!window.isPaySuccess)
                        {
                            return false;
                        }
                    }
                    // The deposit is dated to the room's kaitai time and stamped with the order
                    // number and the open shift before it is queued for insert.
                    treeItem.DepositData.DepositModel.v_dd_no = orderData.v_no;
                    treeItem.DepositData.DepositModel.t_create_time = hotelInfo.t_kaitai_time;
                    if (PublicVariables.CurrentShiftModel != null)
                    {
                        treeItem.DepositData.DepositModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                        treeItem.DepositData.DepositModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                    }
                    orderData.f_deposit_money = treeItem.DepositData.DepositModel.f_deposit_money;
                    deplist.Add(treeItem.DepositData.DepositModel);
                }
            }
            // Both room amounts take the room model's RemainingAmount, as last computed by
            // calculateFinanceInfo.
            hotelInfo.f_dd_money = treeItem.GuestRoomInfoClassModel.RemainingAmount;
            hotelInfo.f_guest_room_money = treeItem.GuestRoomInfoClassModel.RemainingAmount;
            // Every guest node of the room gets the same stay, staff, option and price fields, so
            // co-residents share one order and one set of stay details.
            foreach (GuestTreeViewModel nodeModel in treeItem.ChildList)
            {
                nodeModel.RoomCheckInfo.t_create_time = treeItem.GuestRoomInfoClassModel.RegistrationTime;
                nodeModel.RoomCheckInfo.t_end_time = treeItem.GuestRoomInfoClassModel.LeaveTime;
                nodeModel.RoomCheckInfo.t_start_time = treeItem.GuestRoomInfoClassModel.OccupancyTime;
                nodeModel.RoomCheckInfo.v_dd_no = orderData.v_no;
                nodeModel.RoomCheckInfo.v_operater = treeItem.GuestRoomInfoClassModel.OperatorName;
                nodeModel.RoomCheckInfo.v_remark = treeItem.GuestRoomInfoClassModel.Remarks;
                nodeModel.RoomCheckInfo.v_room_no = treeItem.GuestRoomInfoClassModel.RoomNo;
                nodeModel.RoomCheckInfo.v_room_type_name = treeItem.GuestRoomInfoClassModel.RoomType;
                // Guests checked in from a reservation keep its number, mobile and name.
                if (fromCheckIn != null)
                {
                    nodeModel.RoomCheckInfo.v_yd_dd_no = fromCheckIn.v_yd_dd_no;
                    nodeModel.RoomCheckInfo.v_yd_mobile = fromCheckIn.v_yd_mobile;
                    nodeModel.RoomCheckInfo.v_yd_name = fromCheckIn.v_yd_name;
                }
                // Without a selected staff member, the fields are reset to an empty name and 0.
                if (treeItem.GuestRoomInfoClassModel.SelectStaffModel != null)
                {
                    nodeModel.RoomCheckInfo.v_yx_name = treeItem.GuestRoomInfoClassModel.SelectStaffModel.v_name;
                    nodeModel.RoomCheckInfo.i_yx_pk = treeItem.GuestRoomInfoClassModel.SelectStaffModel.pk;
                }
                else
                {
                    nodeModel.RoomCheckInfo.v_yx_name = "";
                    nodeModel.RoomCheckInfo.i_yx_pk = 0;
                }
                nodeModel.RoomCheckInfo.i_add_cot_flag = treeItem.GuestRoomInfoClassModel.IsAddBed ? 1 : 0;
                nodeModel.RoomCheckInfo.i_breakfast_flag = treeItem.GuestRoomInfoClassModel.IsBreakfast ? 1 : 0;
                nodeModel.RoomCheckInfo.i_breakfast_number = treeItem.GuestRoomInfoClassModel.BreakfastNum;
                nodeModel.RoomCheckInfo.i_guest_source_type = treeItem.GuestRoomInfoClassModel.GuestSource;
                nodeModel.RoomCheckInfo.i_Individual_type = treeItem.GuestRoomInfoClassModel.IndividualGuest;
                // A room model with no occupancy type is saved as type 0.
                if (treeItem.GuestRoomInfoClassModel.SelectOccupancyType != null)
                {
                    nodeModel.RoomCheckInfo.i_in_type = treeItem.GuestRoomInfoClassModel.SelectOccupancyType.No;
                }
                else
                {
                    nodeModel.RoomCheckInfo.i_in_type = 0;
                }
                nodeModel.RoomCheckInfo.i_room_pk = treeItem.Pk;
                // Saved records get i_type 0 and order status 0. The reservation record itself
                // keeps i_type 1 and is updated separately in generateBill.
                nodeModel.RoomCheckInfo.i_type = 0;
                nodeModel.RoomCheckInfo.i_yd_order_status = 0;
                nodeModel.RoomCheckInfo.i_zhekou = treeItem.GuestRoomInfoClassModel.Discount;
                nodeModel.RoomCheckInfo.f_add_cot_money = treeItem.GuestRoomInfoClassModel.AddBedMoney;
                nodeModel.RoomCheckInfo.f_dd_money = treeItem.GuestRoomInfoClassModel.RoomPrice;
                nodeModel.RoomCheckInfo.f_In_number_days = treeItem.GuestRoomInfoClassModel.OccupancyDay;
                string logText = string.Format("操作员【{0}】，【{1}】，添加房间【{2},房费 = {3}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, treeItem.GuestRoomInfoClassModel.RoomNo, treeItem.GuestRoomInfoClassModel.RoomPrice);
                SystemLogger.InsertLoggerToSystem("入住登记", logText, 0);
                nodeModel.RoomCheckInfo.v_dd_no = orderData.v_no;
                // Records are only collected here; generateBill inserts them after the order has
                // been added.
                isNewGuestRoomList.Add(nodeModel.RoomCheckInfo);
            }
            return true;
        }


        /// <summary>
        /// 验证所有要入住的房间
        /// </summary>
        /// <returns></returns>
        private Boolean YanZhengRoomInfoTreeList()
        {
            // Stops at the first room that fails and shows a single message. Each room is checked
            // against its stored status first, then its stay fields, then its guests and
            // overlapping reservations.
            foreach (var treeItem in RoomInfoTreeLists)
            {
                String msg = "";
                base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(treeItem.Pk);
                if (roomInfo == null)
                {
                    msg = string.Format("{0}号房所属的房间类型错误！", treeItem.Name);
                    MessageBoxHelper.ShowMsgWindow(msg);
                    return false;
                }
                // Only stored status 0 or 4 allows check-in, matching the filter in
                // loadSelectRoomInfo.
                if (roomInfo.i_status != 0 && roomInfo.i_status != 4)
                {
                    msg = string.Format("{0}号房已被占用，无法入住！", treeItem.Name);
                    MessageBoxHelper.ShowMsgWindow(msg);
                    return false;
                }
                Boolean isSuccess = YanZhengTreeModel(treeItem);
                if (!isSuccess)
                {
                    return false;
                }
                isSuccess = YanZhengOtherTreeModel(treeItem, roomInfo);
                if (!isSuccess)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证 - 房间 - 的字段
        /// </summary>
        private Boolean YanZhengTreeModel(GuestTreeViewModel treeModel)
        {
            // Zero or negative days are refused, except for occupancy type No 1, whose amount
            // calculateFinanceInfo bases on billing time instead of days.
            if (treeModel == null || treeModel.GuestRoomInfoClassModel == null)
            {
                MessageBoxHelper.ShowMsgWindow("请您确认客房有信息填写！");
                return false;
            }
            else if (treeModel.GuestRoomInfoClassModel.OccupancyDay <= 0 && treeModel.GuestRoomInfoClassModel.SelectOccupancyType.No != 1)
            {
                String msg = string.Format("【{0}】的占用天数为【0】 天！", treeModel.Name);
                MessageBoxHelper.ShowMsgWindow(msg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 验证其他
        /// </summary>
        private Boolean YanZhengOtherTreeModel(GuestTreeViewModel guestModel, base_room_Info roomInfo)
        {
            String msg = "";
            if (guestModel.ChildList == null || guestModel.ChildList.Count == 0)
            {
                msg = string.Format("【{0}】的客人为空所有的客人都没有填写基本信息！", guestModel.Name);
                MessageBoxHelper.ShowMsgWindow(msg);
                return false;
            }

            // Fetches the records whose times overlap this room's stay window, once per room.
            List<guest_room_checking_in_info> roomTimeList = GuestRoomManager.Instance.GetTimeGuestRoomInfoModel(guestModel.GuestRoomInfoClassModel.OccupancyTime, guestModel.GuestRoomInfoClassModel.LeaveTime);
            if (roomTimeList != null && roomTimeList.Count > 0)
            {
                List<base_room_Info> ReserveRoomList = null;
                foreach (var room in roomTimeList)
                {
                    //单独操作一个预定房
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.v_yd_dd_no == room.v_yd_dd_no)
                    {
                        // Records of the reservation being checked in are skipped, so its own
                        // booking does not block it.
                        continue;
                    }
                    ReserveRoomList = ReserveGuestRoomManager.getRoomInfoListThroughNo(room.v_room_no);
                    if (ReserveRoomList == null)
                    {
                        continue;
                    }
                    // The room is refused if it appears among the rooms of another overlapping
                    // booking. The message names that booking's number and times.
                    base_room_Info bModel = ReserveRoomList.FirstOrDefault(p => p.pk == roomInfo.pk);
                    if (bModel != null)
                    {
                        msg = string.Format("房号:【{0}】在该时间段被预定，已经在【{1}】占用了,时间在【{2}】到【{3}】！", guestModel.Name, room.v_yd_dd_no, room.t_start_time, room.t_end_time);
                        MessageBoxHelper.ShowMsgWindow(msg);
                        return false;
                    }
                }
            }
            foreach (var checkInfo in guestModel.ChildList)
            {
                if (checkInfo.RoomCheckInfo == null)
                {
                    msg = string.Format("房号:【{0}】的客人信息的客人信息里面没有房间信息！", checkInfo.Name);
                    MessageBoxHelper.ShowMsgWindow(msg);
                    return false;
                }
                // A blank or placeholder name is stored as an empty string.
                if (String.IsNullOrEmpty(checkInfo.RoomCheckInfo.v_name) || checkInfo.RoomCheckInfo.v_name == "今日入住")
                {
                    msg = string.Format("房号:【{0}】的客人名称为空，已经自动更新了住客名称！", roomInfo.v_name);
                    checkInfo.RoomCheckInfo.v_name = "";
                }
                if (string.IsNullOrEmpty(checkInfo.RoomCheckInfo.v_id_no))
                {
                    // A missing ID number is filled with a timestamp. The 10 ms pause puts the
                    // next guest's timestamp at a later time.
                    checkInfo.RoomCheckInfo.v_id_no = TimeStampHelper.GetTimeStamp(DateTime.Now, 13);
                    System.Threading.Thread.Sleep(10);
                    msg = string.Format("房号:【{0}】的客人没有添加身份证号，已经自动更新了自身唯一的身份证号！", roomInfo.v_name);
                }

            }

            return true;
        }

        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void treeRoomInfo_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The previous node is saved from the form before the form is overwritten with the new
            // selection.
            FocusMethod();
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            // The occupancy type list is rebuilt for the room of the new selection, whether a room
            // or a guest node was picked.
            loadOccupancyTypeData(treeModel.Pk);

            if (treeModel.ItemType == 0)
            {
                // With a room node remembered, FocusMethod skips saving until a guest node is
                // selected, so guest fields are never written into a room.
                preTreeModel = treeModel;

                // Room nodes are not edited directly. The room is marked unselected and its first
                // guest selected, and data reaches the form through the guest branch below.
                treeModel.IsSelected = false;
                if (treeModel.ChildList != null && treeModel.ChildList.Count > 0)
                {
                    // ChildList 默认带一个元素
                    var childModel = treeModel.ChildList[0];
                    childModel.IsSelected = true;
                }
                else
                {
                    // A room without guests gets a placeholder guest that shares the room's Pk.
                    // Unlike the other placeholders, it has no room model set.
                    GuestTreeViewModel itemModel = new GuestTreeViewModel();
                    itemModel.Name = "今日入住";
                    itemModel.Pk = treeModel.Pk;
                    itemModel.ItemType = 1;
                    guest_room_checking_in_info roomCheck = new guest_room_checking_in_info();
                    roomCheck.v_name = "今日入住";
                    roomCheck.t_birth_time = DateTime.Now;
                    itemModel.RoomCheckInfo = roomCheck;
                    itemModel.IsSelected = true;
                    treeModel.ChildList.Add(itemModel);
                }
            }
            else
            {
                var guestModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == treeModel.Pk);

                if (guestModel != null)
                {
                    // The room's stay details are loaded before the guest's, and preTreeModel is
                    // set only after both loads, so the next FocusMethod saves into this guest.
                    loadGuestRoomInfoModel(guestModel.GuestRoomInfoClassModel);
                }
                loadCheckInfoToViewInfo(treeModel.RoomCheckInfo);
                preTreeModel = treeModel;
            }
        }


        /// <summary>
        /// Builds default stay details for one room, or returns null if the room no longer exists.
        /// When a reservation (i_type 1) was passed, its dates, options, remarks and staff override
        /// the defaults.
        /// </summary>
        private GuestRoomInfoClass loadGuestRoomUnModel(int roomPk)
        {
            GuestRoomInfoClass model = new GuestRoomInfoClass();
            base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel(roomPk);
            if (roomModel == null)
            {
                return null;
            }
            model.RoomNo = roomModel.v_no;

            // If the room type is missing, RoomTypeModel and RoomType stay unset.
            base_room_type typeModel = RoomInfoManager.Instance.GetRoomTypeModel(roomModel.i_czlx_pk.Value);
            if (typeModel != null)
            {
                model.RoomTypeModel = typeModel;
                model.RoomType = typeModel.v_name;
            }
            // OccupancyTypeClassList references the window's list. The default type is its first
            // entry, which is No 0 when built after initInterfaceInfo.
            model.OccupancyTypeClassList = OccupancyTypeList;
            model.SelectOccupancyType = OccupancyTypeList.FirstOrDefault();
            model.RoomPrice = GuestRoomClass.decimalRoomMoney(typeModel, roomModel, -1);
            // Discount 100 leaves the price whole, because calculateFinanceInfo multiplies by
            // Discount / 100.
            model.Discount = 100;
            model.OccupancyTime = DateTime.Now;
            // Computed after OccupancyTime and the occupancy type are set, because the helper
            // reads them from this model.
            model.LeaveTime = GuestRoomClass.getGuestRoomLeaveTime(model);
            model.OccupancyDay = 1;
            model.IsBreakfast = false;
            model.IsAddBed = false;
            model.BreakfastNum = 0;

            // Breakfast count comes from the room type's rule, truncated to a whole number, and
            // stays 0 when no rule is found.
            guest_room_rule_info rule = GuestRoomManager.Instance.GetGuestRoomRuleModel(typeModel.i_guest_room_rule_pk.Value);
            if (rule != null)
            {
                model.BreakfastNum = (int)rule.f_breakfast_amount.Value;
            }

            model.AddBedMoney = GuestRoomClass.decimalAddBedMoney(roomPk);
            model.GuestSource = 0;
            model.IndividualGuest = 0;
            model.BillNo = "";
            model.OperatorName = PublicVariables.CurrentUser.v_name;
            model.RegistrationTime = DateTime.Now;
            model.Remarks = "";
            model.RemainingAmount = model.RoomPrice;
            model.ReserveCollectMoney = 0;
            model.StaffModelList = this.StaffList;

            // Nothing has been collected yet, so Balance is minus the price; a price of 198 gives
            // −198.00.
            model.Balance = Math.Round(model.ReserveCollectMoney - model.RemainingAmount, 2);

            if (SelectRoomInfo != null && SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.i_type == 1)
            {
                model.OccupancyTime = SelectRoomInfo.RoomCheckInfo.t_start_time.Value;
                // Keeps the reservation's end date but moves the time to the default checkout
                // clock. With a 12:00:00 setting, an end at 18:30 becomes 12:00:00 on the same
                // day.
                model.LeaveTime = new DateTime(SelectRoomInfo.RoomCheckInfo.t_end_time.Value.Year, SelectRoomInfo.RoomCheckInfo.t_end_time.Value.Month, SelectRoomInfo.RoomCheckInfo.t_end_time.Value.Day, defaultCkeckOutTime.Hour, defaultCkeckOutTime.Minute, defaultCkeckOutTime.Second);
                model.OccupancyDay = SelectRoomInfo.RoomCheckInfo.f_In_number_days.Value;
                model.IsBreakfast = SelectRoomInfo.RoomCheckInfo.i_breakfast_flag == 1 ? true : false;
                model.BreakfastNum = SelectRoomInfo.RoomCheckInfo.i_breakfast_number.Value;
                model.IsAddBed = SelectRoomInfo.RoomCheckInfo.i_add_cot_flag == 1 ? true : false;
                model.GuestSource = SelectRoomInfo.RoomCheckInfo.i_guest_source_type.Value;
                model.IndividualGuest = SelectRoomInfo.RoomCheckInfo.i_Individual_type.Value;
                model.BillNo = SelectRoomInfo.RoomCheckInfo.v_dd_no;
                model.OperatorName = PublicVariables.CurrentUser.v_name;
                model.RegistrationTime = DateTime.Now;
                model.Remarks = SelectRoomInfo.RoomCheckInfo.v_remark;
                model.RemainingAmount = model.RoomPrice;
                model.ReserveCollectMoney = 0;
                // Only the first room, and only when deposits exist, starts with the reservation
                // amount collected; other rooms keep 0.
                if ((this.RoomInfoTreeLists == null || this.RoomInfoTreeLists.Count == 0) && m_depositList != null && m_depositList.Count > 0)
                {
                    model.ReserveCollectMoney = SelectRoomInfo.RoomCheckInfo.f_dd_money.Value;
                }
                model.StaffModelList = this.StaffList;
                // Preselects the staff member recorded on the reservation; with no match,
                // SelectStaffModel stays null.
                model.SelectStaffModel = model.StaffModelList.FirstOrDefault(p => p.pk == SelectRoomInfo.RoomCheckInfo.i_yx_pk);
                model.Balance = Math.Round(model.ReserveCollectMoney - model.RemainingAmount, 2);
            }
            return model;
        }

        /// <summary>
        /// Reads the form's stay fields into a new model. StaffModelList and RoomTypeModel are not
        /// on the form, so FocusMethod fills them in afterwards.
        /// </summary>
        private GuestRoomInfoClass loadGuestRoomInfoModel()
        {
            GuestRoomInfoClass model = new GuestRoomInfoClass();
            model.RoomType = this.textBoxRoomType.Text;
            model.RoomNo = this.textBoxRoomNo.Text;
            model.OccupancyTypeClassList = this.OccupancyTypeList;
            model.SelectOccupancyType = this.SelectOccupancyType;
            model.OccupancyDay = this.textBoxOccupancyDay.InputValue;
            model.OccupancyTime = this.dtpOccupancyTime.SelectedDateTime;
            model.LeaveTime = this.dtpLeaveTime.SelectedDateTime;
            model.RoomPrice = this.textBoxRoomPrice.InputValue;
            model.Discount = this.textBoxZhekou.Text.ConvertStringToInt();
            // checkBoxHourRoom carries IsBreakfast, both here and in the overload that writes the
            // form.
            model.IsBreakfast = this.checkBoxHourRoom.IsChecked.Value;
            model.BreakfastNum = this.textBoxBreakfastNum.Text.ConvertStringToInt();
            model.IsAddBed = this.checkAddBed.IsChecked.Value;
            model.AddBedMoney = this.textBoxAddBedMoney.InputValue;
            model.GuestSource = this.cmbGuestSource.SelectedIndex;
            model.SelectStaffModel = cmbStaff.SelectedItem as emp_staff_info;
            model.IndividualGuest = this.cmbIndividualGuest.SelectedIndex;
            model.BillNo = this.textBoxBillNo.Text;
            model.OperatorName = this.textBoxOperator.Text;
            // The registration time travels as text written by the overload that writes the form,
            // and is parsed back here.
            model.RegistrationTime = Convert.ToDateTime(this.textBoxRegistrationTime.Text);
            model.Remarks = this.textBoxRemarks.Text;
            model.RemainingAmount = this.textBoxRemainingAmount.InputValue;
            model.ReserveCollectMoney = this.textBoxReserveCollectMoney.InputValue;
            model.Balance = this.textBoxBalance.InputValue;

            return model;
        }

        /// <summary>
        /// Writes a room model into the form. The occupancy type is picked from the window's list
        /// by No, so the combo box receives an item from its own source.
        /// </summary>
        private void loadGuestRoomInfoModel(GuestRoomInfoClass model)
        {
            this.textBoxRoomType.Text = model.RoomType;
            this.textBoxRoomNo.Text = model.RoomNo;
            this.textBoxReserveCollectMoney.Text = model.ReserveCollectMoney.ToString();
            this.OccupancyTypeList = model.OccupancyTypeClassList;
            var selectModel = OccupancyTypeList.FirstOrDefault(p => p.No == model.SelectOccupancyType.No);
            if (selectModel != null)
            {
                this.SelectOccupancyType = OccupancyTypeList.FirstOrDefault(p => p.No == model.SelectOccupancyType.No);
            }
            this.textBoxOccupancyDay.Text = model.OccupancyDay.ToString();
            this.dtpOccupancyTime.SelectedDateTime = model.OccupancyTime;
            this.dtpLeaveTime.SelectedDateTime = model.LeaveTime;
            this.textBoxRoomPrice.Text = model.RoomPrice.ToString();
            this.textBoxZhekou.Text = model.Discount.ToString();
            this.checkBoxHourRoom.IsChecked = model.IsBreakfast;
            this.textBoxBreakfastNum.Text = model.BreakfastNum.ToString();
            this.checkAddBed.IsChecked = model.IsAddBed;
            this.textBoxAddBedMoney.Text = model.AddBedMoney.ToString();
            this.cmbGuestSource.SelectedIndex = model.GuestSource;
            this.cmbStaff.SelectedItem = model.SelectStaffModel;
            this.cmbIndividualGuest.SelectedIndex = model.IndividualGuest;
            this.textBoxBillNo.Text = model.BillNo;
            this.textBoxOperator.Text = model.OperatorName;
            this.textBoxRegistrationTime.Text = model.RegistrationTime.ToString();
            this.textBoxRemarks.Text = model.Remarks;
            this.textBoxRemainingAmount.Text = model.RemainingAmount.ToString();
            // Balance is recomputed from the two amount boxes filled above instead of read from
            // model.Balance, so those lines must run first.
            this.textBoxBalance.Text = (textBoxReserveCollectMoney.InputValue - textBoxRemainingAmount.InputValue).ToString();
        }

        /// <summary>
        /// Leaves the list empty if the room is gone, and holding only No 0 if its room type or
        /// rule is missing.
        /// </summary>
        private void loadOccupancyTypeData(int roomPk)
        {
            OccupancyTypeList.Clear();
            base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel(roomPk);
            if (roomModel == null)
            {
                return;
            }
            OccupancyTypeClass model = new OccupancyTypeClass();
            model.No = 0;
            model.Name = "正常房";
            OccupancyTypeList.Add(model);
            base_room_type typeModel = RoomInfoManager.Instance.GetRoomTypeModel(roomModel.i_czlx_pk.Value);
            if (typeModel == null)
            {
                return;
            }
            guest_room_rule_info rule = GuestRoomManager.Instance.GetGuestRoomRuleModel(typeModel.i_guest_room_rule_pk.Value);
            if (rule == null)
            {
                return;
            }
            // No 1 needs both the setting and the room rule's hour flag; Nos 2, 3 and 4 depend on
            // settings alone. With isAbleYuXuan 1, rule flag 1, isAbleLongXuan 1 and the rest 0,
            // the list is 0, 1, 3.
            if (isAbleYuXuan == 1 && rule.i_hour_room_flag == 1)
            {
                model = new OccupancyTypeClass();
                model.No = 1;
                model.Name = "小时房";
                OccupancyTypeList.Add(model);
            }
            if (isAbleSanXuan == 1)
            {
                model = new OccupancyTypeClass();
                model.No = 2;
                model.Name = "钟点房";
                OccupancyTypeList.Add(model);
            }
            if (isAbleLongXuan == 1)
            {
                model = new OccupancyTypeClass();
                model.No = 3;
                model.Name = "长租房";
                OccupancyTypeList.Add(model);
            }
            if (IsAbleMorningXuan == 1)
            {
                model = new OccupancyTypeClass();
                model.No = 4;
                model.Name = "早餐房";
                OccupancyTypeList.Add(model);
            }
        }

        private void textBoxGuestName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty input restores the placeholder name.
            if (string.IsNullOrEmpty(this.textBoxGuestName.Text))
            {
                this.textBoxGuestName.Text = "今日入住";
            }
            else
            {
                GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
                if (treeModel == null)
                {
                    return;
                }
                // A room with no guests gets a new guest built from the form. Otherwise the
                // selected node, room or guest, takes the typed text as its display name.
                if (treeModel.ItemType == 0 && treeModel.ChildList.Count == 0)
                {
                    GuestTreeViewModel itemModel = new GuestTreeViewModel();
                    itemModel.Name = this.textBoxGuestName.Text;
                    itemModel.Pk = treeModel.Pk;
                    itemModel.ItemType = 1;
                    itemModel.RoomCheckInfo = loadCheckInfo(treeModel.RoomCheckInfo);
                    itemModel.GuestRoomInfoClassModel = treeModel.GuestRoomInfoClassModel;
                    itemModel.IsSelected = true;
                    treeModel.ChildList.Add(itemModel);
                }
                else
                {
                    treeModel.Name = this.textBoxGuestName.Text;
                }
            }
        }

        private void textBoxGuestName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the placeholder so typing starts from an empty box; a name equal to the
            // placeholder is blanked on save anyway.
            if (this.textBoxGuestName.Text == "今日入住")
            {
                this.textBoxGuestName.Text = "";
            }
        }

        /// <summary>
        /// Copies the reservation guest's identity fields when a reservation (i_type 1) was passed,
        /// and otherwise returns an empty record. Every room of a reservation gets the same copied
        /// details.
        /// </summary>
        private guest_room_checking_in_info loadRoomCheckInfoModel(int roomPk)
        {
            guest_room_checking_in_info model = new guest_room_checking_in_info();
            if (SelectRoomInfo != null && SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.i_type == 1)
            {
                model.v_name = SelectRoomInfo.RoomCheckInfo.v_name;
                model.v_mobile_phone = SelectRoomInfo.RoomCheckInfo.v_mobile_phone;
                model.i_sex = SelectRoomInfo.RoomCheckInfo.i_sex;
                model.i_id_type = SelectRoomInfo.RoomCheckInfo.i_id_type;
                model.v_id_no = SelectRoomInfo.RoomCheckInfo.v_id_no;
                model.t_birth_time = SelectRoomInfo.RoomCheckInfo.t_birth_time;
                model.v_state_name = SelectRoomInfo.RoomCheckInfo.v_state_name;
                model.v_port_entry = SelectRoomInfo.RoomCheckInfo.v_port_entry;
                model.v_district = SelectRoomInfo.RoomCheckInfo.v_district;
                model.v_id_address = SelectRoomInfo.RoomCheckInfo.v_id_address;
            }

            return model;
        }

        /// <summary>
        /// Maps a stored record to the form's guest model. Sex and document type must have values
        /// because their .Value is read, while the birthday is copied only when present.
        /// </summary>
        private CheckGuestInfoClass loadCheckInInfoModel(guest_room_checking_in_info model)
        {
            if (model == null)
            {
                return null;
            }
            CheckGuestInfoClass classModel = new CheckGuestInfoClass();
            classModel.GuestName = model.v_name;
            classModel.GuestTelephone = model.v_mobile_phone;
            classModel.GusetSex = model.i_sex.Value;
            classModel.DocumentType = model.i_id_type.Value;
            classModel.CertificateNo = model.v_id_no;
            if (model.t_birth_time.HasValue)
            {
                classModel.Birthday = model.t_birth_time.Value;
            }
            classModel.CountryName = model.v_state_name;
            classModel.GuestAddress = model.v_district;
            classModel.PortOfEntry = model.v_port_entry;
            classModel.CertificateAddress = model.v_id_address;
            classModel.ImagePeople = ImageSourceHelper.ByteArrayToBitmapImage(model.v_photo_data);

            return classModel;
        }

        private void loadCheckInfoToViewInfo(guest_room_checking_in_info model)
        {
            if (model == null)
            {
                return;
            }
            this.textBoxGuestName.Text = model.v_name;
            this.textBoxGuestTelephone.Text = model.v_mobile_phone;
            // Sex and document type are combo indices, matching how loadCheckInfo stores them.
            this.cmbCasherBill.SelectedIndex = model.i_sex.Value;
            this.cmbDocumentType.SelectedIndex = model.i_id_type.Value;
            this.textBoxCertificateNo.Text = model.v_id_no;
            if (model.t_birth_time.HasValue)
            {
                this.dtpBirthday.SelectedDateTime = model.t_birth_time.Value;
            }
            if (model.v_state_name != null)
            {
                // The country is matched by name in CountryClassList, which may be filtered. A
                // country hidden by the current search therefore resolves to null.
                var countryModel = CountryClassList.FirstOrDefault(p => p.CountryName == model.v_state_name);
                this.SelectCountryData = countryModel;
            }
            this.textBoxGuestAddress.Text = model.v_district;
            this.cmbPortOfEntry.Text = model.v_port_entry;
            this.textBoxCertificateAddress.Text = model.v_id_address;

            this.photoImage.Source = ImageSourceHelper.ByteArrayToBitmapImage(model.v_photo_data);
            // When the photo bytes give no image, the grey camera picture is shown instead.
            if (this.photoImage.Source == null)
            {
                this.photoImage.Source = new BitmapImage(new Uri("../../../Themes/Images/cameragray.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// 读取原始的有些重要的数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private guest_room_checking_in_info loadCheckInfo(guest_room_checking_in_info model)
        {
            guest_room_checking_in_info orModel = new guest_room_checking_in_info();
            orModel.v_name = this.textBoxGuestName.Text;
            orModel.v_mobile_phone = this.textBoxGuestTelephone.Text;
            orModel.i_sex = this.cmbCasherBill.SelectedIndex;
            orModel.i_id_type = this.cmbDocumentType.SelectedIndex;
            orModel.v_id_no = this.textBoxCertificateNo.Text;
            orModel.t_birth_time = this.dtpBirthday.SelectedDateTime;
            // The country is written only when one is selected; otherwise v_state_name stays
            // unset.
            if (this.selectCountryData != null)
            {
                orModel.v_state_name = this.SelectCountryData.CountryName;
            }
            orModel.v_district = this.textBoxGuestAddress.Text;
            orModel.v_port_entry = this.cmbPortOfEntry.Text;
            orModel.v_id_address = this.textBoxCertificateAddress.Text;
            // The form has no photo input, so the photo is taken from the record being replaced.
            if (model != null)
            {
                orModel.v_photo_data = model.v_photo_data;
            }
            return orModel;
        }

        /// <summary>
        /// 从身份证读取数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private guest_room_checking_in_info loadCheckInfoFromCard(guest_room_checking_in_info model)
        {
            // Builds a record from the bound CheckGuestInfoModel rather than from the controls,
            // converting its image back to bytes.
            guest_room_checking_in_info orModel = new guest_room_checking_in_info();
            orModel.v_name = CheckGuestInfoModel.GuestName;
            orModel.v_mobile_phone = CheckGuestInfoModel.GuestTelephone;
            orModel.i_sex = CheckGuestInfoModel.GusetSex;
            orModel.i_id_type = CheckGuestInfoModel.DocumentType;
            orModel.v_id_no = CheckGuestInfoModel.CertificateNo;
            orModel.t_birth_time = CheckGuestInfoModel.Birthday;

            orModel.v_state_name = CheckGuestInfoModel.CountryName;
            orModel.v_district = CheckGuestInfoModel.GuestAddress;
            orModel.v_port_entry = CheckGuestInfoModel.PortOfEntry;
            orModel.v_id_address = CheckGuestInfoModel.CertificateAddress;
            orModel.v_photo_data = ImageSourceHelper.BitmapImageToByteArray(CheckGuestInfoModel.ImagePeople);
            return orModel;
        }

        private void textBoxOccupancyDay_LostFocus(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.textBoxOccupancyDay.Text))
            {
                return;
            }
            // Stay details live on the room node, so a guest selection is mapped to its room.
            if (treeModel.ItemType == 1)
            {
                int roomPk = treeModel.Pk;
                treeModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == roomPk && p.ItemType == 0);
            }
            DateTime now = DateTime.Now;
            // An unchanged day count does nothing, so focus passing through the box does not reset
            // a leave time chosen in the date picker.
            if (treeModel.GuestRoomInfoClassModel.OccupancyDay == this.textBoxOccupancyDay.InputValue)
            {
                return;
            }
            int exceedDay = 0;
            string exceedTime = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_kt_exceed_time_add_day);
            if (!string.IsNullOrEmpty(exceedTime))
            {
                DateTime exceedDateTime = Convert.ToDateTime(exceedTime);
                // Before the configured threshold time, one day fewer is added. With 2 days and a
                // threshold of 06:00, checking in at 03:00 leaves on the next day, while checking
                // in at 14:00 leaves two days later.
                if (now.TimeOfDay < exceedDateTime.TimeOfDay)
                {
                    exceedDay++;
                }
            }
            int addDays = (int)this.textBoxOccupancyDay.InputValue - exceedDay;
            treeModel.GuestRoomInfoClassModel.OccupancyDay = this.textBoxOccupancyDay.InputValue;
            DateTime leaveDate = treeModel.GuestRoomInfoClassModel.OccupancyTime.AddDays(addDays);
            // The leave date is pinned to the default checkout clock time before it is stored and
            // shown.
            DateTime leaveTime = new DateTime(leaveDate.Year, leaveDate.Month, leaveDate.Day, defaultCkeckOutTime.Hour, defaultCkeckOutTime.Minute, defaultCkeckOutTime.Second);
            treeModel.GuestRoomInfoClassModel.LeaveTime = leaveTime;
            this.dtpLeaveTime.SelectedDateTime = treeModel.GuestRoomInfoClassModel.LeaveTime;
            calculateFinanceInfo(treeModel);
        }

        private void textBoxZhekou_LostFocus(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            // Accepted discounts run from 1 to 100; anything else shows a message and leaves the
            // model unchanged. A discount of 80 charges 80% of the price.
            if (string.IsNullOrEmpty(this.textBoxZhekou.Text))
            {
                MessageBoxHelper.ShowMsgWindow("请输入折扣！");
            }
            else if (this.textBoxZhekou.InputValue == 0)
            {
                MessageBoxHelper.ShowMsgWindow("折扣不能为0！");
            }
            else if (this.textBoxZhekou.InputValue > 100)
            {
                MessageBoxHelper.ShowMsgWindow("折扣不能大于100！");
            }
            else
            {
                treeModel.GuestRoomInfoClassModel.Discount = DataExtensions.ConvertObjectToInt(this.textBoxZhekou.InputValue);
                calculateFinanceInfo(treeModel);
            }
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            // Only the guest record's flag changes here. calculateFinanceInfo reads checkAddBed
            // from the form to add or leave out the bed money, and confirmValue later sets the
            // saved flag from IsAddBed.
            treeModel.RoomCheckInfo.i_add_cot_flag = 1;
            calculateFinanceInfo(treeModel);
        }

        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            treeModel.RoomCheckInfo.i_add_cot_flag = 0;
            calculateFinanceInfo(treeModel);
        }

        private void PUDateTimeSelector_SelectedDateChanged(object sender, DateTime selectedDate)
        {
            // Any picked date is moved to the default checkout clock time.
            selectedDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, defaultCkeckOutTime.Hour, defaultCkeckOutTime.Minute, defaultCkeckOutTime.Second);
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            // A leave time already in the past is ignored.
            if (this.dtpLeaveTime.SelectedDateTime < DateTime.Now)
            {
                return;
            }
            if (treeModel.ItemType == 1)
            {
                int roomPk = treeModel.Pk;
                treeModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == roomPk && p.ItemType == 0);
            }
            // Compares the picker value, not the adjusted date, with the stored leave time; if
            // they are equal, nothing changed.
            if (treeModel.GuestRoomInfoClassModel.LeaveTime == this.dtpLeaveTime.SelectedDateTime)
            {
                return;
            }
            treeModel.GuestRoomInfoClassModel.LeaveTime = selectedDate;
            // The day count follows from the new leave time and is shown before the amounts are
            // recomputed.
            int days = GuestRoomClass.getGuestRoomTimeDays(treeModel.GuestRoomInfoClassModel.OccupancyTime, treeModel.GuestRoomInfoClassModel.LeaveTime);
            treeModel.GuestRoomInfoClassModel.OccupancyDay = days;
            this.textBoxOccupancyDay.Text = treeModel.GuestRoomInfoClassModel.OccupancyDay.ToString();
            calculateFinanceInfo(treeModel);
            string logText = string.Format("操作员【{0}】【{1}】修改离店时间为【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectedDate.ToString("yyyy-MM-dd HH:mm:ss"));
            SystemLogger.InsertLoggerToSystem("客房管理", logText, 0);
        }

        /// <summary>
        /// 计算应收金额与余额
        /// </summary>
        /// <param name="treeModel"></param>
        public void calculateFinanceInfo(GuestTreeViewModel treeModel)
        {
            // Reads price and days from the form, not from the model. Example: 288 × 2 × 80 / 100
            // = 460.80.
            decimal money = Math.Round(this.textBoxRoomPrice.InputValue * this.textBoxOccupancyDay.InputValue * treeModel.GuestRoomInfoClassModel.Discount / 100, 2);
            if (treeModel.GuestRoomInfoClassModel.SelectOccupancyType.No == 1)
            {
                guest_room_rule_info rule = GuestRoomManager.Instance.GetGuestRoomRuleModel(treeModel.GuestRoomInfoClassModel.RoomTypeModel.i_guest_room_rule_pk.Value);
                if (rule != null && rule.i_billing_time > 0)
                {
                    // Type No 1 with a billing time charges per hour and rounds to a whole amount:
                    // 180 minutes is 3 hours, so price 40 at discount 100 gives 120. A missing or
                    // zero billing time keeps the daily formula.
                    double hours = rule.i_billing_time.Value / 60d;
                    money = DataExtensions.ConvertObjectToDecimal(Math.Round(hours * (double)this.textBoxRoomPrice.InputValue * treeModel.GuestRoomInfoClassModel.Discount / 100d));
                }
            }
            // Add-bed money is added on top whenever the form's add-bed box is checked.
            if (this.checkAddBed.IsChecked == true)
            {
                money += this.textBoxAddBedMoney.InputValue;
            }
            treeModel.GuestRoomInfoClassModel.RemainingAmount = money;
            this.textBoxRemainingAmount.Text = money.ToString();
            // Balance is collected minus due: 500 collected against 460.80 due gives 39.20.
            decimal balance = this.textBoxReserveCollectMoney.InputValue - this.textBoxRemainingAmount.InputValue;
            this.textBoxBalance.Text = balance.ToString();
            treeModel.GuestRoomInfoClassModel.Balance = balance;
            if (treeModel.RoomCheckInfo != null)
            {
                // The guest record's price follows the amount due when the node has a record.
                treeModel.RoomCheckInfo.f_dd_money = money;
            }
        }

        private void ComboBox_Click(object sender, SelectionChangedEventArgs e)
        {
            ZenrarenComboBox comboBox = e.OriginalSource as ZenrarenComboBox;
            // Reacts only while the drop-down is open, which skips selection changes made from
            // code while it is closed.
            if (comboBox == null || !comboBox.IsDropDownOpen)
            {
                return;
            }
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel == null)
            {
                return;
            }
            // Stay details live on the room node, so a guest selection is mapped to its room.
            if (treeModel.ItemType == 1)
            {
                int roomPk = treeModel.Pk;
                treeModel = RoomInfoTreeLists.FirstOrDefault(p => p.Pk == roomPk && p.ItemType == 0);
            }
            if (treeModel.GuestRoomInfoClassModel == null || treeModel.GuestRoomInfoClassModel.SelectOccupancyType == null)
            {
                return;
            }
            base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel(treeModel.Pk);
            if (roomModel == null)
            {
                return;
            }
            base_room_type typeModel = RoomInfoManager.Instance.GetRoomTypeModel(roomModel.i_czlx_pk.Value);
            if (typeModel == null)
            {
                return;
            }
            guest_room_rule_info rule = GuestRoomManager.Instance.GetGuestRoomRuleModel(typeModel.i_guest_room_rule_pk.Value);
            if (rule == null)
            {
                return;
            }
            if (SelectOccupancyType == null)
            {
                return;
            }
            // The leave picker is enabled for every type except No 1, which disables it below.
            this.dtpLeaveTime.IsEnabled = true;
            GuestRoomInfoClass roomInfoModel = treeModel.GuestRoomInfoClassModel;
            roomInfoModel.SelectOccupancyType = SelectOccupancyType;
            decimal oldPrice = roomInfoModel.RoomPrice;
            // Starts from the room's base price; some types replace it below.
            roomInfoModel.RoomPrice = GuestRoomClass.decimalRoomMoney(typeModel, roomModel, -1);
            if (roomInfoModel.SelectOccupancyType.No == 1)
            {
                roomInfoModel.LeaveTime = GuestRoomClass.getGuestRoomLeaveTime(roomInfoModel);
                roomInfoModel.RoomPrice = GuestRoomClass.decimalRoomMoney(typeModel, roomModel, 1);
                this.dtpLeaveTime.IsEnabled = false;
            }
            else if (roomInfoModel.SelectOccupancyType.No == 0)
            {
                // For type No 0, a reservation's own end time is kept; any other leave time is
                // recomputed by the helper.
                bool isReserveLeaveTime = SelectRoomInfo != null && SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.i_type == 1
                    && roomInfoModel.LeaveTime == SelectRoomInfo.RoomCheckInfo.t_end_time;
                if (!isReserveLeaveTime)
                {
                    roomInfoModel.LeaveTime = GuestRoomClass.getGuestRoomLeaveTime(roomInfoModel);
                }
            }
            else if (roomInfoModel.SelectOccupancyType.No == 3)
            {
                roomInfoModel.LeaveTime = GuestRoomClass.getGuestRoomLeaveTime(roomInfoModel);
            }
            else if (roomInfoModel.SelectOccupancyType.No == 4)
            {
                roomInfoModel.RoomPrice = GuestRoomClass.decimalRoomMoney(typeModel, roomModel, 4);
            }
            // No 2 has a price of 0, so its amount due is only any add-bed money.
            if (roomInfoModel.SelectOccupancyType.No == 2)
            {
                roomInfoModel.RoomPrice = 0;
            }
            // A price change is logged with the old and new values.
            if (oldPrice != roomInfoModel.RoomPrice)
            {
                string priceLog = string.Format("操作员【{0}】【{1}】将房间【{2}】的房价从【{3}】修改为【{4}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, roomInfoModel.RoomNo, oldPrice, roomInfoModel.RoomPrice);
                SystemLogger.InsertLoggerToSystem("入住登记", priceLog, 0);
            }
            this.textBoxRoomPrice.Text = roomInfoModel.RoomPrice.ToString();
            DateTime leaveDate = roomInfoModel.LeaveTime;
            DateTime leaveTime = new DateTime(leaveDate.Year, leaveDate.Month, leaveDate.Day, defaultCkeckOutTime.Hour, defaultCkeckOutTime.Minute, defaultCkeckOutTime.Second);
            // Type No 1 keeps the exact leave time from the helper; every other type is pinned to
            // the default checkout clock.
            if (roomInfoModel.SelectOccupancyType.No != 1)
            {
                roomInfoModel.LeaveTime = leaveTime;
            }
            string logText = string.Format("操作员【{0}】【{1}】将入住类型修改为【{2}】，离店时间为【{3}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectOccupancyType.Name, leaveTime);
            SystemLogger.InsertLoggerToSystem("客房管理", logText, 0);
            int days = GuestRoomClass.getGuestRoomTimeDays(roomInfoModel.OccupancyTime, roomInfoModel.LeaveTime);
            roomInfoModel.OccupancyDay = days;
            this.textBoxOccupancyDay.Text = roomInfoModel.OccupancyDay.ToString();
            this.cmbOccupancyType.SelectedItem = roomInfoModel.SelectOccupancyType;
            this.dtpLeaveTime.SelectedDateTime = roomInfoModel.LeaveTime;
            // Runs last, after price and days are in the form, because it reads them from there.
            calculateFinanceInfo(treeModel);
        }

        private void textBoxRoomPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            GuestTreeViewModel treeModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (treeModel != null)
            {
                // The typed price is used for the amounts at once, and reaches the room model the
                // next time FocusMethod reads the form.
                calculateFinanceInfo(treeModel);
            }
        }

        /// <summary>
        /// True only while the first guest node of a load is built, so that node alone starts
        /// selected.
        /// </summary>
        private Boolean isInitValue;
        private ObservableCollection<GuestTreeViewModel> roomInfoTreeLists;
        private ObservableCollection<OccupancyTypeClass> occupancyTypeList;
        private OccupancyTypeClass selectOccupancyType;
        private ObservableCollection<CountryClass> countryClassList;
        private CountryClass selectCountryData;
        public string placeHolderString;
        private string searchString;
        private CheckGuestInfoClass checkGuestInfoModel;
        private List<emp_staff_info> staffList;
        /// <summary>
        /// Settings read once in initInterfaceInfo; the value 1 makes loadOccupancyTypeData offer
        /// the matching occupancy type.
        /// </summary>
        private int isAbleYuXuan;
        private int isAbleSanXuan;
        private int isAbleLongXuan;
        private int IsAbleMorningXuan;
        /// <summary>
        /// Set by the opener before the window loads. When null, the operator picks rooms; when it
        /// holds a record with i_type 1, reservation details flow into the room models, guest
        /// records and saved orders.
        /// </summary>
        public RoomInforClass SelectRoomInfo;
        /// <summary>
        /// Unfiltered country list; CountryClassList holds the filtered view.
        /// </summary>
        private ObservableCollection<CountryClass> QuoteList;
        /// <summary>
        /// Only its time of day is used, to pin leave times.
        /// </summary>
        private DateTime defaultCkeckOutTime;
        /// <summary>
        /// Deposits of the reservation being checked in, loaded in loadSelectRoomInfo and attached
        /// whole by confirmValue.
        /// </summary>
        public List<bill_deposit_data> m_depositList;
        /// <summary>
        /// Once true, saving skips the automatic door-card window.
        /// </summary>
        private Boolean isAlreadyDoorCard;
        /// <summary>
        /// Last selected node, which FocusMethod writes the form back into when it is a guest node.
        /// </summary>
        private GuestTreeViewModel preTreeModel;

    }

    /// <summary>
    /// 国家/地区代码：国家列表（GuestRoomClass.getCulturesList）的 Code 为地区名称，中国大陆取其本地名称
    /// </summary>
    public static class PublicCodeHelper
    {
        /// <summary>
        /// Builds a RegionInfo for "CN" on every read and returns its NativeName, the region's name
        /// in its own language as .NET culture data supplies it. btnScanIDCard_Click compares it
        /// with CountryClass.Code.
        /// </summary>
        public static string CApiSpecialRegionCodeChinaMainland
        {
            get { return new System.Globalization.RegionInfo("CN").NativeName; }
        }
    }
}
