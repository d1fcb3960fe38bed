/*
 * Drives a WPF dialog in which front-desk staff create a new reservation or edit an existing one,
 * and save it to the database. The caller sets m_ReservationModel and m_RoomTableAppointment
 * before the window loads, because Window_Loaded reads both: a null model starts a new reservation
 * with a generated number, and a set model fills the controls through editReservationModel. Member
 * lookup, room-area choice and the project dialog fill the shared fields and collections.
 * BtnConfirm_Click then validates the input, checks for room clashes, and calls
 * addReservationModel or upDataReservationModel. Each of those writes the header, item rows and
 * commission rows in one Entity Framework transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using System.Collections.ObjectModel;
using ElmeVia.Modules.CheckoutManager;
using GarviTro.BLL.EmployeeManagement;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using System.Data.Entity;
using GarviTro.BLL.ReserveManagement;
using System.Data.SqlClient;
using VeltaVia.Views.FrontDeskViews.FastConsumption;
using FenteTia.Controls.RadioButtons;
using FenteTia;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.SMSFunction;
using VeltaVia.Modules.LogManager;
using ElmeVia.Models.Model;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.AppointmentManage
{
    /// <summary>
    /// AppointmentManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AppointmentManageWindow : WindowBase
    {
        /// <summary>
        /// Backing list for the salesman selector. StaffDataModel is the item whose pk and name are
        /// saved as i_salesman_pk and v_salesman_name.
        /// </summary>
        public List<emp_staff_info> staffDataList = new List<emp_staff_info>();
        public emp_staff_info staffDataModel = new emp_staff_info();
        /// <summary>
        /// The setter raises PropertyChanged, so bound controls refresh only when a new list is
        /// assigned. Adding to the existing list in place raises nothing.
        /// </summary>
        public List<emp_staff_info> StaffDataList
        {
            get { return staffDataList; }
            set
            {
                staffDataList = value;
                OnPropertyChanged("StaffDataList");
            }
        }
        /// <summary>
        /// Becomes null when the pk -1 "全部" entry is picked (see
        /// tzxSearchComboBoxEx_SelectionChanged). addReservationModel then leaves the salesman
        /// fields unset, while upDataReservationModel clears them to null.
        /// </summary>
        public emp_staff_info StaffDataModel
        {
            get { return staffDataModel; }
            set
            {
                staffDataModel = value;
                OnPropertyChanged("StaffDataModel");
            }
        }

        /// <summary>
        /// Backing list for the reception-staff selector. EmpDataModel is saved as i_reception_pk
        /// and v_reception_name.
        /// </summary>
        public List<emp_staff_info> empDataList = new List<emp_staff_info>();
        public emp_staff_info empDataModel = new emp_staff_info();
        public List<emp_staff_info> EmpDataList
        {
            get { return empDataList; }
            set
            {
                empDataList = value;
                OnPropertyChanged("EmpDataList");
            }
        }
        /// <summary>
        /// Becomes null through ComboBoxAssign_SelectionChanged when the pk -1 entry is picked. On
        /// save, a null value means no reception staff.
        /// </summary>
        public emp_staff_info EmpDataModel
        {
            get { return empDataModel; }
            set
            {
                empDataModel = value;
                OnPropertyChanged("EmpDataModel");
            }
        }

        /// <summary>
        /// The SearchString setter treats a search text equal to this value as no filter.
        /// </summary>
        public string placeHolderString = "全部";
        private string _searchString;
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }
        /// <summary>
        /// Assigning a value filters empLists into a fresh EmpDataList copy. Empty text, or text
        /// equal to the placeholder, restores the full list.
        /// </summary>
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                _searchString = value;
                string str = "";
                if (SearchString != placeHolderString)
                {
                    str = _searchString;
                }
                if (!string.IsNullOrEmpty(str))
                {
                    // Contains is an ordinal, case-sensitive match on name or number. For example,
                    // "01" keeps any employee whose v_no or v_name contains "01". The pk -1 entry
                    // has an empty v_name and v_no "全部", so it drops out unless the text occurs in
                    // "全部".
                    List<emp_staff_info> infoEmpModelLists = (from e in empLists where e.v_name.Contains(str) || e.v_no.Contains(str) select e).ToList();
                    // Filtering only takes effect while EmpDataList is non-null. Assigning the
                    // property rather than mutating the list is what notifies the bound control.
                    if (EmpDataList != null)
                    {
                        EmpDataList = new List<emp_staff_info>(infoEmpModelLists);
                    }
                }
                else
                {
                    if (EmpDataList != null)
                    {
                        EmpDataList = new List<emp_staff_info>(empLists);
                    }
                }
                OnPropertyChanged("SearchString");
            }
        }

        public string placeHolderStrings = "全部";
        private string str_SearchString;

        public string PlaceHolderStrings
        {
            get { return placeHolderStrings; }
            set
            {
                placeHolderStrings = value;
                OnPropertyChanged("PlaceHolderStrings");
            }
        }
        /// <summary>
        /// Works like SearchString, but the result goes to StaffDataList. It also draws from
        /// empLists, so both selectors filter the same employee set.
        /// </summary>
        public string SearchStrings
        {
            get
            {
                return str_SearchString;
            }
            set
            {
                str_SearchString = value;
                string str = "";
                if (SearchStrings != placeHolderString)
                {
                    str = str_SearchString;
                }
                if (!string.IsNullOrEmpty(str))
                {
                    List<emp_staff_info> infoEmpModelLists = (from e in empLists where e.v_name.Contains(str) || e.v_no.Contains(str) select e).ToList();
                    if (StaffDataList != null)
                    {
                        StaffDataList = new List<emp_staff_info>(infoEmpModelLists);
                    }
                }
                else
                {
                    if (StaffDataList != null)
                    {
                        StaffDataList = new List<emp_staff_info>(empLists);
                    }
                }
                OnPropertyChanged("SearchStrings");
            }
        }

        /// <summary>
        /// Filled by LoadedRoomInfo for the selected area. It is null when no real area is chosen.
        /// </summary>
        public List<base_room_Info> roomInfoDataList = new List<base_room_Info>();
        public base_room_Info roomInfoDataModel = new base_room_Info();
        public List<base_room_Info> RoomInfoDataList
        {
            get { return roomInfoDataList; }
            set
            {
                roomInfoDataList = value;
                OnPropertyChanged("RoomInfoDataList");
            }
        }
        public base_room_Info RoomInfoDataModel
        {
            get { return roomInfoDataModel; }
            set
            {
                roomInfoDataModel = value;
                OnPropertyChanged("RoomInfoDataModel");
            }
        }

        /// <summary>
        /// Window_Loaded places the pk -1 "全部" entry first and then appends the real areas in
        /// place. Code that saves areas skips pk values of 0 or less.
        /// </summary>
        public List<base_room_area> roomAreaDataList = new List<base_room_area>();
        public base_room_area selectRoomAreaModel = new base_room_area();
        public List<base_room_area> RoomAreaDataList
        {
            get { return roomAreaDataList; }
            set
            {
                roomAreaDataList = value;
                OnPropertyChanged("RoomAreaDataList");
            }
        }
        /// <summary>
        /// Passed to LoadedRoomInfo on each area selection change. When its pk is above 0, it is
        /// saved as i_room_area_pk and v_room_area_name.
        /// </summary>
        public base_room_area SelectRoomAreaModel
        {
            get { return selectRoomAreaModel; }
            set
            {
                selectRoomAreaModel = value;
                OnPropertyChanged("SelectRoomAreaModel");
            }
        }

        /// <summary>
        /// Holds "1分钟" through "60分钟". The same number-plus-"分钟" format is parsed back by stripping
        /// "分钟" when saving, and rebuilt by editReservationModel to select items.
        /// </summary>
        public List<string> timeList = new List<string>();
        public List<string> TimeList
        {
            get { return timeList; }
            set
            {
                timeList = value;
                OnPropertyChanged("TimeList");
            }
        }
        /// <summary>
        /// Set by the caller. When false, the area and room selectors are disabled and
        /// BtnConfirm_Click skips every room check.
        /// </summary>
        public bool m_RoomTableAppointment = false;
        /// <summary>
        /// Master employee list: the pk -1 entry followed by the employees returned by
        /// EmployeeManager. Both search setters filter from this list, so it must be filled before
        /// any search text is set.
        /// </summary>
        List<emp_staff_info> empLists = new List<emp_staff_info>();
        /// <summary>
        /// Project rows shared with AppointmentItemWindow. Rows whose SelectAllProductInfo is null
        /// are blank and are skipped wherever the rows are read.
        /// </summary>
        public ObservableCollection<SellProductInfoModel> m_sellProductInfos = new ObservableCollection<SellProductInfoModel>();
        /// <summary>
        /// Null selects the add path. addReservationModel points it at the new entity before
        /// saving, so BtnConfirm_Click resets it to null when an add fails, to keep the next
        /// attempt on the add path.
        /// </summary>
        public base_reservation_info m_ReservationModel = null;    //如果存在，那么就是编辑
        public AppointmentManageWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the properties of this window.
            this.DataContext = this;
        }

        /// <summary>
        /// Order matters here. The time list and the pk -1 entries are added before any selector
        /// index is set, so index 0 is the "全部" entry. The area selector is also set up before
        /// editReservationModel picks the stored area and room.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!m_RoomTableAppointment)
            {
                tzxComboBoxRoomArea.IsEnabled = false;
                tzxComboBoxRoomInfo.IsEnabled = false;
            }
            LoadedTime();
            // Sentinel employee with pk -1. The selection handlers turn it into null, meaning
            // "none", so it is never saved as a staff key.
            emp_staff_info allEmpModel = new emp_staff_info();
            allEmpModel.pk = -1;
            allEmpModel.v_no = "全部";
            allEmpModel.v_name = "";
            empLists.Add(allEmpModel);
            empLists.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            // Both properties start out as the same list instance. The search setters later
            // replace each with its own copy.
            StaffDataList = empLists;
            EmpDataList = empLists;

            base_room_area allRoomAreaModel = new base_room_area();
            allRoomAreaModel.pk = -1;
            allRoomAreaModel.v_name = "全部";
            this.RoomAreaDataList.Add(allRoomAreaModel);
            this.RoomAreaDataList.AddRange(RoomInfoManager.Instance.GetRoomAreaModelList());
            // Index 0 is the pk -1 area. If this raises the area SelectionChanged handler,
            // LoadedRoomInfo receives -1 and the room list becomes null.
            this.tzxComboBoxRoomArea.SelectedIndex = 0;

            if (this.m_ReservationModel == null)
            {
                LoadedSubscribeMark();
                // Picks the 20th and 30th items of the advance and retain selectors as defaults
                // for a new reservation.
                this.tzxComboBoxAdvanceTime.SelectedIndex = 19;
                this.tzxComboBoxRetainTime.SelectedIndex = 29;
            }
            else
            {
                editReservationModel();
            }
        }
        /// <summary>
        /// 预约单号
        /// </summary>
        public void LoadedSubscribeMark()
        {
            // The reservation number is a 14-digit local timestamp followed by rd.Next(1, 100000),
            // a value from 1 to 99999 with no zero-padding. The result is therefore 15 to 19
            // characters long. The number is later copied into v_no and into every item and
            // commission row as v_yyh_no.
            string dateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            Random rd = new Random();
            string noLabel = string.Format("{0}{1}", dateTime, rd.Next(1, 100000));
            labelSubscribeMark.Content = noLabel;

            // The setting is read as hours and may be fractional. For example, "1.5" puts the
            // default start 90 minutes from now. An empty setting falls back to 0.5 hours, which
            // is 30 minutes.
            string str_appointment_acquiesce_time = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_acquiesce_time);
            if (!string.IsNullOrEmpty(str_appointment_acquiesce_time))
            {
                double hour = (double)str_appointment_acquiesce_time.ConvertStringToDecimal();
                dtpStartDate.SelectedDateTime = DateTime.Now.AddHours(hour);
            }
            else
            {
                dtpStartDate.SelectedDateTime = DateTime.Now.AddHours(0.5);
            }
        }

        /// <summary>
        /// Clears the list and refills it with 60 entries. The list is mutated in place, so no
        /// PropertyChanged is raised for TimeList.
        /// </summary>
        public void LoadedTime()
        {
            this.TimeList.Clear();
            for (int i = 1; i <= 60; i++)
            {
                string str = i.ToString() + "分钟";
                this.TimeList.Add(str);
            }
        }
        /// <summary>
        /// 加载室内信息
        /// </summary>
        /// <param name="pk"></param>
        public void LoadedRoomInfo(int pk)
        {
            // Clears the room list first, so a failed or skipped lookup leaves no rooms from the
            // previous area.
            this.RoomInfoDataList = null;
            // A pk of 0 or less, such as the -1 "全部" area or 0 from a reservation with no area,
            // leaves the list null.
            if (pk > 0)
            {
                List<base_room_Info> list = RoomInfoManager.Instance.getCzzlLBListByAreaPK(pk);
                // Only in the 桌访 version are rooms filtered by guest-room type before being shown.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.桌访)
                {
                    var roomType = RoomInfoManager.Instance.GetGuestRoomTypeModelList();
                    if (roomType != null && roomType.Count > 0)
                    {
                        foreach (var item in roomType)
                        {
                            if (item.i_guest_room_rule_pk > 0)
                            {
                                // Removes every room whose type matches a guest-room type with a
                                // rule attached. For example, a type with pk 3 and
                                // i_guest_room_rule_pk 5 removes all rooms with i_czlx_pk 3. Types
                                // with rule pk 0 or less keep their rooms.
                                list.RemoveAll(e => e.i_czlx_pk == item.pk);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        this.RoomInfoDataList = list;
                    }
                }
                else
                {
                    this.RoomInfoDataList = list;
                }
            }
            else
            {
                this.RoomInfoDataList = null;
            }
        }

        /// <summary>
        /// 按条件会员搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_OnSearch(object sender, SearchEventArgs e)
        {

            // In guest mode a member search is refused, and the current member and text fields are
            // left as they are.
            if (rbtnGuest.IsChecked == true)
            {
                MessageBoxHelper.Show("散客不需要搜索会员", "提示");
                return;
            }
            else
            {
                // With an empty search box the handler reads an IC card instead. When a card is
                // read, MemberManager.SelectWebMemberInfo must succeed for the card ID before the
                // local member record is loaded by card number.
                if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
                {
                    bool isScrip = ICCardFunction.ReadInfoFromICCard();
                    if (isScrip)
                    {
                        if (!MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true))
                        {
                            // Returns without touching MemberData or the name and phone boxes.
                            return;
                        }
                        fastConsumptionUCtrl.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);
                    }
                    else
                    {
                        // No card read means no member. The code below then blanks the name and
                        // phone.
                        this.fastConsumptionUCtrl.MemberData = null;
                    }
                }
                else
                {
                    var flag = false;
                    // searchMemberModel sets flag when the handler should stop. In that case the
                    // status check and the text-box updates below are skipped.
                    this.fastConsumptionUCtrl.MemberData = MemberManager.searchMemberModel(txtSearch.Text.Trim(), this, ref flag);
                    if (flag)
                    {
                        return;
                    }
                }
            }
            // Applies to both the card path and the text path. A member who fails
            // checkMemberUseStatus is dropped as if not found, which blanks the name and phone.
            if (!MemberManager.Instance.checkMemberUseStatus(this.fastConsumptionUCtrl.MemberData))
            {
                this.fastConsumptionUCtrl.MemberData = null;
            }
            if (this.fastConsumptionUCtrl.MemberData != null)   //会员已存在 
            {
                this.TextBoxName.Text = this.fastConsumptionUCtrl.MemberData.v_name;
                this.TextBoxPhone.Text = this.fastConsumptionUCtrl.MemberData.v_mobile;
            }
            else
            {
                this.TextBoxName.Text = "";
                this.TextBoxPhone.Text = "";
            }
        }

        /// <summary>
        /// 选择分区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxComboBoxRoomArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the selection being cleared, for example when RoomAreaDataList is
            // replaced.
            if (this.SelectRoomAreaModel == null)
            {
                return;
            }
            // Reloads the rooms for the new area and selects the first one. For the pk -1 area the
            // list is null, so nothing is selected.
            this.LoadedRoomInfo(this.SelectRoomAreaModel.pk);
            this.tzxComboBoxRoomInfo.SelectedIndex = 0;
        }
        /// <summary>
        /// 选择室内信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxComboBoxRoomInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Does nothing beyond the null guard. The chosen room is read from RoomInfoDataModel
            // only when saving.
            if (this.RoomInfoDataModel == null)
            {
                return;
            }
        }
        /// <summary>
        /// 散客选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnGuest_Click(object sender, RoutedEventArgs e)
        {
            // Drops the linked member but keeps the typed name and phone. The save methods also
            // link a member only while rbtnMember is checked.
            if (rbtnGuest.IsChecked == true)
            {
                this.fastConsumptionUCtrl.MemberData = null;
            }
            else
            {
                return;
            }
        }
        /// <summary>
        /// 预约项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void reserveItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens AppointmentItemWindow as a modal dialog over the current rows. Its result is
            // read only when uflag is set.
            AppointmentItemWindow wnd = new AppointmentItemWindow();
            wnd.Owner = this;
            wnd.m_sellProductInfos = this.m_sellProductInfos;
            wnd.ShowDialog();
            if (wnd.uflag)
            {
                // Clear empties the collection that was handed to the dialog, and the field then
                // takes the dialog's own collection.
                this.m_sellProductInfos.Clear();
                this.m_sellProductInfos = wnd.ProductListUCtrl.SellProductInfoList;
                // Skips blank rows and joins the project names with a full-width comma. For
                // example, rows A, blank and B give "A，B" in TextBoxItem.
                List<string> lstProductNames = m_sellProductInfos.Where(e => e.SelectAllProductInfo != null).ToList().Select(e => e.SelectAllProductInfo.Name).ToList();
                string strProductNames = string.Join("，", lstProductNames);
                this.TextBoxItem.Text = strProductNames;
            }
        }
        /// <summary>
        /// 点击确定添加或修改预约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order, and the first failure shows a message and returns: name
            // (trimmed), phone (checked for empty only, not trimmed), start time, then the room
            // checks.
            if (string.IsNullOrEmpty(TextBoxName.Text.Trim()))
            {
                MessageBoxHelper.Show("客人姓名不能为空！", "提示");
                return;
            }
            if (string.IsNullOrEmpty(TextBoxPhone.Text))
            {
                MessageBoxHelper.Show("客人电话不能为空！", "提示");
                return;
            }
            // Compared with the clock at the moment of clicking, so a time that was in the future
            // when picked can fail later.
            if (dtpStartDate.SelectedDateTime < DateTime.Now)   //当前时间才可以预约
            {
                MessageBoxHelper.Show("预约的时间不能小于当前的时间！", "提示");
                return;
            }
            if (m_RoomTableAppointment)    //启用房台预定的时候需要先判断
            {
                // With room reservation on, a real room (pk 1 or more) is required.
                if (RoomInfoDataModel == null || RoomInfoDataModel.pk < 1)
                {
                    MessageBoxHelper.Show("预约时房台不能为空！", "提示");
                    return;
                }

                var str_enable_appointment_interva_time = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                    FrontOfficeParameterSetting.i_enable_appointment_interva_time);   //是否启用间隔时间

                var str_enable_appointment_interva_time_num = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                     FrontOfficeParameterSetting.i_enable_appointment_interva_time_num);  //间隔时间

                List<base_reservation_info> lstReservation = null;
                // Only the exact string "True" enables the interval-based clash check. Any other
                // value falls back to the same-day check below.
                if (str_enable_appointment_interva_time == "True")
                {
                    // The new booking's span starts at its time minus (advance minutes +
                    // interval). Advance "20分钟" with interval 10 and a start of 14:00 gives
                    // leftTime1 = 13:30. int.Parse throws a FormatException here if the selector
                    // text is not a number once "分钟" is removed.
                    int i_Ycfz = int.Parse(tzxComboBoxAdvanceTime.Text.Replace("分钟", string.Empty)) +
                        str_enable_appointment_interva_time_num.ConvertStringToInt(); //预约提前分钟+间隔时间
                    DateTime startTime = dtpStartDate.SelectedDateTime;
                    DateTime leftTime1 = startTime.AddMinutes(0 - i_Ycfz);

                    // The span ends at its time plus (duration + retain + interval). Duration 60,
                    // retain "30分钟" and interval 10 give 100 minutes, so a 14:00 start ends at
                    // leftTime2 = 15:40.
                    int i_YcfzEnd = int.Parse(TextBoxItemTime.InputValue.ToString()) + int.Parse(tzxComboBoxRetainTime.Text.Replace("分钟", string.Empty)) + str_enable_appointment_interva_time_num.ConvertStringToInt();

                    DateTime endTime = dtpStartDate.SelectedDateTime;
                    DateTime leftTime2 = endTime.AddMinutes(i_YcfzEnd);

                    // Fetches the reservations that fall within the widened span. They are then
                    // filtered by room below.
                    lstReservation = ReserveManager.Instance.getAllDdxxListByJGCondition(leftTime1, leftTime2);
                    if (lstReservation != null && lstReservation.Count > 0)
                    {
                        DateTime dd = DateTime.Now;
                        DateTime endt = DateTime.Now;
                        foreach (var each in lstReservation)
                        {
                            // Skips the reservation being edited, so it never clashes with itself.
                            if (m_ReservationModel != null && m_ReservationModel.pk == each.pk)
                            {
                                continue;
                            }
                            if (RoomInfoDataModel.pk == each.i_room_pk)
                            {
                                // An existing booking occupies its time minus its advance minutes
                                // up to its time plus its duration and retain minutes. The
                                // interval is added only to the new booking's span. For example,
                                // 15:00 with advance 30, duration 60 and retain 0 occupies 14:30
                                // to 16:00.
                                dd = each.t_yd_time.Value.AddMinutes(0 - each.i_tqylfz.Value);
                                endt = each.t_yd_time.Value.AddMinutes(each.i_ydscfz.Value + each.i_ycfz.Value);
                                // A clash is found when the new start falls inside the existing
                                // span, the new end falls inside it, or the existing span lies
                                // wholly inside the new one. With 13:30 to 15:40 against 14:30 to
                                // 16:00, the new end falls inside, so the save is blocked.
                                if ((leftTime1 >= dd && leftTime1 <= endt) || (leftTime2 >= dd && leftTime2 <= endt) || (dd >= leftTime1 && endt <= leftTime2))
                                {
                                    MessageBoxHelper.Show("房台：" + RoomInfoDataModel.v_no + "已经预约！", "提示");
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without the interval setting, any other reservation for the same room on the
                    // same calendar day blocks the save, whatever its time. The query runs from
                    // midnight of the start date to midnight of the next day.
                    DateTime startTime = dtpStartDate.SelectedDateTime;
                    DateTime startDate = startTime.Date;
                    DateTime endDate = startDate.AddDays(1);
                    lstReservation = ReserveManager.Instance.getAllDdxxListByCondition(startDate, endDate);
                    if (lstReservation != null && lstReservation.Count > 0)
                    {
                        foreach (var each in lstReservation)
                        {
                            if (m_ReservationModel != null && m_ReservationModel.pk == each.pk)
                            {
                                continue;
                            }
                            if (RoomInfoDataModel.pk == each.i_room_pk)
                            {
                                MessageBoxHelper.Show("房台：" + RoomInfoDataModel.v_no + "已经预约！", "提示");
                                return;
                            }
                        }
                    }
                }
            }
            // isAdd is captured before saving, because addReservationModel sets m_ReservationModel
            // even when the save then fails.
            bool sFlag = false;
            bool isAdd = this.m_ReservationModel == null;
            if (this.m_ReservationModel == null)
            {
                sFlag = addReservationModel();                //确定 添加预约数据
            }
            else
            {
                sFlag = upDataReservationModel();             //确定 修改预约数据
            }
            if (!sFlag)
            {
                MessageBoxHelper.Show("保存失败，请重新操作", "提示");
                if (isAdd)
                {
                    // Restores the add state, so a retry adds again instead of switching to the
                    // update path against an entity that was never stored.
                    this.m_ReservationModel = null;
                }
                return;
            }
            // Setting DialogResult requires that the window was opened with ShowDialog. The
            // statements after it still run before the window closes.
            this.DialogResult = true;
            MessageBoxHelper.Show("操作成功！", "提示");
            //成功之后发送短信信息
            SMSFunctionManager.SendSMSNofityForReserve(m_ReservationModel);
            // The log text is taken from the current control values. Adds and edits are logged
            // under the same UpdateReservationInfo category.
            string str = string.Format("预约修改：操作员：{0}，操作员编号：{1}，预约人：{2}，电话：{3}，人数：{4}， 预约单号：{5}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.TextBoxName.Text.Trim(), this.TextBoxPhone.Text, this.TextBoxPeople.Text, this.labelSubscribeMark.Content);
            SystemLogger.InsertLoggerToSystem(SystemLogger.UpdateReservationInfo, str);

            // Clears the shared scanner buffer and detaches every ScanTextEntered handler. This
            // happens only on the success path, just before closing.
            QuaviNex.Device.Scanner.Scanning.Clear();
            QuaviNex.Device.Scanner.Scanning.ScanTextEntered = null;
            this.Close();
        }

        /// <summary>
        /// 添加预约基本信息
        /// </summary>
        public bool addReservationModel()
        {
            // Returns true once the web upload has succeeded, or once the transaction has been
            // committed. An exception thrown inside the try rolls the transaction back.
            bool isSend = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = context.Database.BeginTransaction())
                {
                    try
                    {
                        // The header is built from the controls. i_type 0 and v_member_name "预约"
                        // mark a non-member booking until the member check below overrides them.
                        base_reservation_info baseModel = new base_reservation_info();
                        baseModel.v_no = this.labelSubscribeMark.Content.ToString();
                        baseModel.v_yd_name = this.TextBoxName.Text;
                        baseModel.v_yd_mobile = this.TextBoxPhone.Text;
                        // int.Parse on the people, advance, retain and duration inputs throws for
                        // non-numeric text. The exception lands in the catch below and rolls back.
                        baseModel.i_people = int.Parse(this.TextBoxPeople.InputValue.ToString());
                        baseModel.t_create_time = System.DateTime.Now;
                        baseModel.t_yd_time = this.dtpStartDate.SelectedDateTime;
                        baseModel.i_tqylfz = int.Parse(tzxComboBoxAdvanceTime.Text.Replace("分钟", string.Empty));
                        baseModel.i_ycfz = int.Parse(tzxComboBoxRetainTime.Text.Replace("分钟", string.Empty));
                        baseModel.i_ydscfz = int.Parse(this.TextBoxItemTime.InputValue.ToString());
                        baseModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        baseModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        baseModel.i_yd_order_status = (int)yd_status_Type.提前预约;
                        baseModel.i_type = 0;
                        baseModel.v_member_name = "预约";
                        baseModel.v_yd_item_name = this.TextBoxItem.Text;
                        // A null selection, which comes from the pk -1 entry, leaves the reception
                        // fields at their entity defaults.
                        if (EmpDataModel != null)
                        {
                            baseModel.i_reception_pk = EmpDataModel.pk;
                            baseModel.v_reception_name = EmpDataModel.v_name;
                        }
                        if (StaffDataModel != null)
                        {
                            baseModel.i_salesman_pk = StaffDataModel.pk;
                            baseModel.v_salesman_name = StaffDataModel.v_name;
                        }
                        // A member is linked only when one is loaded and the member radio button
                        // is checked. i_type then becomes 1.
                        if (this.fastConsumptionUCtrl.MemberData != null && rbtnMember.IsChecked == true)    //会员已存在 
                        {
                            baseModel.i_member_pk = this.fastConsumptionUCtrl.MemberData.pk;
                            baseModel.v_member_name = this.fastConsumptionUCtrl.MemberData.v_name;
                            baseModel.i_type = 1;
                        }
                        // The pk > 0 tests skip the "全部" area and leave the area and room fields
                        // unset.
                        if (SelectRoomAreaModel != null && SelectRoomAreaModel.pk > 0)
                        {
                            baseModel.i_room_area_pk = SelectRoomAreaModel.pk;
                            baseModel.v_room_area_name = SelectRoomAreaModel.v_name;
                        }
                        if (RoomInfoDataModel != null && RoomInfoDataModel.pk > 0)
                        {
                            baseModel.i_room_pk = RoomInfoDataModel.pk;
                            baseModel.v_room_no = RoomInfoDataModel.v_no;
                            baseModel.v_room_name = RoomInfoDataModel.v_name;
                        }
                        context.base_reservation_info.Add(baseModel);
                        // Stored before saving, so BtnConfirm_Click and the SMS call can reach the
                        // entity. It is also why BtnConfirm_Click resets this field on failure.
                        this.m_ReservationModel = baseModel;

                        List<base_reservation_Item> list = new List<base_reservation_Item>();

                        base_reservation_Item baseItem = null;
                        base_reservation_com baseCom = null;
                        // Each non-blank project row becomes one item row. Its commission rows are
                        // created inside the same loop.
                        foreach (SellProductInfoModel each in this.m_sellProductInfos)
                        {
                            if (each.SelectAllProductInfo == null)  //为空 则表示为空行
                            {
                                continue;
                            }
                            else
                            {
                                baseItem = new base_reservation_Item();
                                // Items and commissions are tied to the header by the reservation
                                // number string. Each commission is tied to its item by the row's
                                // Guid in v_guid.
                                baseItem.v_yyh_no = this.labelSubscribeMark.Content.ToString();
                                baseItem.i_good_pk = each.Pk;
                                baseItem.v_good_no = each.SelectAllProductInfo.No;
                                baseItem.v_good_name = each.Name;
                                baseItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                                baseItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                                baseItem.i_type = each.Type;
                                baseItem.t_create_time = DateTime.Now;
                                baseItem.v_guid = each.Guid;
                                baseItem.v_strCommissionStaff = each.StrCommissionStaff;
                                baseItem.f_quantity = each.Quantity;
                                baseItem.f_price = each.Price;
                                baseItem.f_integral = each.Integral;
                                baseItem.f_discount = each.Discount;
                                baseItem.f_afterDiscountPrice = each.AfterDiscountPrice;
                                if (each.CommissionStaffList != null)
                                {
                                    foreach (StaffCommissionModel staffCommissionModel in each.CommissionStaffList)
                                    {
                                        // Commission rows with no staff chosen are blank and are
                                        // not stored.
                                        if (staffCommissionModel.SelectStaffInfo == null)   //员工信息为空则为空行不提交
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            baseCom = new base_reservation_com();
                                            baseCom.i_commission_type = staffCommissionModel.CommissionType;
                                            baseCom.f_fixed_money = staffCommissionModel.FixedMoney;
                                            baseCom.f_ratio = staffCommissionModel.Ratio;
                                            baseCom.i_operator_pk = PublicVariables.CurrentUser.pk;
                                            baseCom.v_operator_name = PublicVariables.CurrentUser.v_name;
                                            baseCom.v_guid = each.Guid;
                                            baseCom.t_create_time = DateTime.Now;
                                            baseCom.i_staff_pk = staffCommissionModel.SelectStaffInfo.pk;
                                            baseCom.v_staff_name = staffCommissionModel.SelectStaffInfo.v_name;
                                            baseCom.v_yyh_no = this.labelSubscribeMark.Content.ToString();
                                            baseCom.v_position = staffCommissionModel.Position;
                                            if (staffCommissionModel.IsAssignGuest)     //是否指定服务员
                                            {
                                                // i_type 1 marks a designated waiter and 0 an
                                                // ordinary commission.
                                                baseCom.i_type = 1;
                                            }
                                            else
                                            {
                                                baseCom.i_type = 0;
                                            }
                                            context.base_reservation_com.Add(baseCom);
                                        }
                                    }
                                }
                                context.base_reservation_Item.Add(baseItem);
                                list.Add(baseItem);
                            }
                        }
                        // When the member upload is enabled, the remote upload must succeed before
                        // anything is written locally. Returning false here disposes the
                        // transaction without committing it.
                        if (WebServiceManager.Instance.isAllowUpload() && baseModel != null)    //开启上传会员信息
                        {
                            //上传预约信息
                            string msg = "";
                            isSend = WebServiceManager.Instance.webReservationInfo(baseModel, list, out msg);
                            if (!isSend)
                            {
                                MessageBoxHelper.Show("添加失败" + msg, "提示");
                                return false;
                            }
                        }
                        // SaveChanges inserts the header, the items and the commissions together,
                        // and the commit makes them visible.
                        context.SaveChanges();
                        transaction.Commit();
                        isSend = true;
                        // The upload to the owner side runs only after the commit, and only when
                        // the member upload is off.
                        if (!WebServiceManager.Instance.isAllowUpload() && WebServiceManager.Instance.isBossAllowUpload())     //开启上传老板端信息
                        {
                            if (baseModel != null)
                            {
                                WebServiceManager.Instance.BossReservationInfo(baseModel.v_no);
                            }
                        }
                    }
                    catch
                    {
                        transaction.Rollback();
                    }
                }
            }
            return isSend;
        }

        /// <summary>
        /// 修改预约基本信息
        /// </summary>
        public bool upDataReservationModel()
        {
            // Overwrites every header field from the controls, including t_create_time. Empty
            // selections set the columns to null rather than leaving them unchanged, and all item
            // and commission rows are replaced.
            bool isSend = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = context.Database.BeginTransaction())
                {
                    try
                    {
                        m_ReservationModel.v_yd_name = this.TextBoxName.Text;
                        m_ReservationModel.v_yd_mobile = this.TextBoxPhone.Text;
                        m_ReservationModel.i_people = int.Parse(this.TextBoxPeople.InputValue.ToString());
                        m_ReservationModel.t_create_time = System.DateTime.Now;
                        m_ReservationModel.t_yd_time = this.dtpStartDate.SelectedDateTime;
                        m_ReservationModel.i_tqylfz = int.Parse(tzxComboBoxAdvanceTime.Text.Replace("分钟", string.Empty));
                        m_ReservationModel.i_ycfz = int.Parse(tzxComboBoxRetainTime.Text.Replace("分钟", string.Empty));
                        m_ReservationModel.i_ydscfz = int.Parse(this.TextBoxItemTime.InputValue.ToString());
                        m_ReservationModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        m_ReservationModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        m_ReservationModel.i_yd_order_status = (int)yd_status_Type.提前预约;
                        // Resets the booking to non-member defaults. The member branch below sets
                        // i_type 1 and the member name again when it applies.
                        m_ReservationModel.i_type = 0;
                        m_ReservationModel.v_member_name = "预约";
                        m_ReservationModel.v_yd_item_name = this.TextBoxItem.Text;
                        if (EmpDataModel != null)
                        {
                            m_ReservationModel.i_reception_pk = EmpDataModel.pk;
                            m_ReservationModel.v_reception_name = EmpDataModel.v_name;
                        }
                        else
                        {
                            m_ReservationModel.i_reception_pk = null;
                            m_ReservationModel.v_reception_name = null;
                        }
                        if (StaffDataModel != null)
                        {
                            m_ReservationModel.i_salesman_pk = StaffDataModel.pk;
                            m_ReservationModel.v_salesman_name = StaffDataModel.v_name;
                        }
                        else
                        {
                            m_ReservationModel.i_salesman_pk = null;
                            m_ReservationModel.v_salesman_name = null;
                        }
                        if (this.fastConsumptionUCtrl.MemberData != null && rbtnMember.IsChecked == true)    //会员已存在 
                        {
                            m_ReservationModel.i_member_pk = this.fastConsumptionUCtrl.MemberData.pk;
                            m_ReservationModel.v_member_name = this.fastConsumptionUCtrl.MemberData.v_name;
                            m_ReservationModel.i_type = 1;
                        }
                        else
                        {
                            // A non-member edit stores 0, not null. editReservationModel later
                            // treats any value of 0 or less as a walk-in guest.
                            m_ReservationModel.i_member_pk = 0;
                        }
                        if (SelectRoomAreaModel != null && SelectRoomAreaModel.pk > 0)
                        {
                            m_ReservationModel.i_room_area_pk = SelectRoomAreaModel.pk;
                            m_ReservationModel.v_room_area_name = SelectRoomAreaModel.v_name;
                        }
                        else
                        {
                            m_ReservationModel.i_room_area_pk = null;
                            m_ReservationModel.v_room_area_name = null;
                        }

                        if (RoomInfoDataModel != null && RoomInfoDataModel.pk > 0)
                        {
                            m_ReservationModel.i_room_pk = RoomInfoDataModel.pk;
                            m_ReservationModel.v_room_no = RoomInfoDataModel.v_no;
                            m_ReservationModel.v_room_name = RoomInfoDataModel.v_name;
                        }
                        else
                        {
                            m_ReservationModel.i_room_pk = null;
                            m_ReservationModel.v_room_no = null;
                            m_ReservationModel.v_room_name = null;
                        }
                        // Attaches the object loaded elsewhere and marks it Modified, so every
                        // column of the header is written on SaveChanges.
                        context.base_reservation_info.Attach(m_ReservationModel);
                        context.Entry(m_ReservationModel).State = System.Data.Entity.EntityState.Modified;

                        //删除
                        var itemEntity = context.base_reservation_Item;
                        // The old rows are found by v_no. The new rows use labelSubscribeMark,
                        // which editReservationModel set to the same v_no, so the replacement
                        // matches.
                        var itemModelLists = itemEntity.Where(e => e.v_yyh_no == this.m_ReservationModel.v_no).ToList();
                        context.base_reservation_Item.RemoveRange(itemModelLists);

                        var comEntity = context.base_reservation_com;
                        var comModelLists = comEntity.Where(e => e.v_yyh_no == this.m_ReservationModel.v_no).ToList();
                        context.base_reservation_com.RemoveRange(comModelLists);

                        base_reservation_Item baseItem = null;
                        base_reservation_com baseCom = null;
                        List<base_reservation_Item> list = new List<base_reservation_Item>();  //新数据源
                        // Rebuilds the item and commission rows from m_sellProductInfos in the
                        // same way as addReservationModel, skipping blank rows.
                        foreach (SellProductInfoModel each in this.m_sellProductInfos)
                        {
                            if (each.SelectAllProductInfo == null)  //为空 则表示为空行
                            {
                                continue;
                            }
                            else
                            {
                                baseItem = new base_reservation_Item();
                                baseItem.v_yyh_no = this.labelSubscribeMark.Content.ToString();
                                baseItem.i_good_pk = each.Pk;
                                baseItem.v_good_no = each.SelectAllProductInfo.No;
                                baseItem.v_good_name = each.Name;
                                baseItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                                baseItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                                baseItem.i_type = (int)each.Type;
                                baseItem.t_create_time = DateTime.Now;
                                baseItem.v_guid = each.Guid;
                                baseItem.v_strCommissionStaff = each.StrCommissionStaff;
                                baseItem.f_quantity = each.Quantity;
                                baseItem.f_price = each.Price;
                                baseItem.f_integral = each.Integral;
                                baseItem.f_discount = each.Discount;
                                baseItem.f_afterDiscountPrice = each.AfterDiscountPrice;
                                if (each.CommissionStaffList != null)
                                {
                                    foreach (StaffCommissionModel staffCommissionModel in each.CommissionStaffList)
                                    {
                                        if (staffCommissionModel.SelectStaffInfo == null)   //员工信息为空则为空行不提交
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            baseCom = new base_reservation_com();
                                            baseCom.i_commission_type = staffCommissionModel.CommissionType;
                                            baseCom.f_fixed_money = staffCommissionModel.FixedMoney;
                                            baseCom.f_ratio = staffCommissionModel.Ratio;
                                            baseCom.i_operator_pk = PublicVariables.CurrentUser.pk;
                                            baseCom.v_operator_name = PublicVariables.CurrentUser.v_name;
                                            baseCom.v_guid = each.Guid;
                                            baseCom.t_create_time = DateTime.Now;
                                            baseCom.i_staff_pk = staffCommissionModel.SelectStaffInfo.pk;
                                            baseCom.v_staff_name = staffCommissionModel.SelectStaffInfo.v_name;
                                            baseCom.v_yyh_no = this.labelSubscribeMark.Content.ToString();
                                            baseCom.v_position = staffCommissionModel.Position;
                                            if (staffCommissionModel.IsAssignGuest)     //是否指定服务员
                                            {
                                                baseCom.i_type = 1;
                                            }
                                            else
                                            {
                                                baseCom.i_type = 0;
                                            }
                                            context.base_reservation_com.Add(baseCom);
                                        }
                                    }
                                }
                                list.Add(baseItem);
                                context.base_reservation_Item.Add(baseItem);
                            }
                        }
                        // The deletions and insertions are committed in one step. No member upload
                        // happens on this path.
                        context.SaveChanges();
                        transaction.Commit();
                        isSend = true;
                        // On edit, the upload to the owner side runs whenever it is allowed,
                        // regardless of the member upload setting.
                        if (WebServiceManager.Instance.isBossAllowUpload() && m_ReservationModel != null)     //开启上传老板端信息
                        {
                            WebServiceManager.Instance.BossReservationInfo(m_ReservationModel.v_no);
                        }
                    }
                    catch
                    {
                        transaction.Rollback();
                    }
                }
            }
            return isSend;
        }

        /// <summary>
        /// 编辑预约单
        /// </summary>
        public void editReservationModel()
        {
            // Requires m_ReservationModel to be non-null. A member pk above 0 loads that member,
            // and anything else switches to guest mode.
            if (m_ReservationModel.i_member_pk > 0)
            {
                fastConsumptionUCtrl.MemberData = MemberProfileManager.Instance.getZLModel((int)m_ReservationModel.i_member_pk);
            }
            else
            {
                rbtnGuest.IsChecked = true;
            }
            this.labelSubscribeMark.Content = m_ReservationModel.v_no;
            this.TextBoxName.Text = m_ReservationModel.v_yd_name;
            this.TextBoxPhone.Text = m_ReservationModel.v_yd_mobile;
            this.TextBoxPeople.Text = m_ReservationModel.i_people.ToString();
            // The area is selected first. If that raises the area handler, the room is reset to
            // index 0, so the room list is reloaded and the room is set afterward.
            this.tzxComboBoxRoomArea.SelectedItem = this.RoomAreaDataList.FirstOrDefault(e => e.pk == this.m_ReservationModel.i_room_area_pk);
            // A reservation with no area passes 0, which leaves RoomInfoDataList null and the room
            // selector empty.
            LoadedRoomInfo(m_ReservationModel.i_room_area_pk ?? 0);
            if (this.RoomInfoDataList != null && this.RoomInfoDataList.Count > 0)
            {
                this.tzxComboBoxRoomInfo.SelectedItem = this.RoomInfoDataList.FirstOrDefault(e => e.pk == this.m_ReservationModel.i_room_pk);
            }
            // The cast requires t_yd_time to be set on the stored reservation.
            this.dtpStartDate.SelectedDateTime = (DateTime)m_ReservationModel.t_yd_time;
            // Items are matched by string equality with the "N分钟" format. A stored value outside 1
            // to 60 matches no item.
            this.tzxComboBoxAdvanceTime.SelectedItem = this.m_ReservationModel.i_tqylfz.ToString() + "分钟";
            this.tzxComboBoxRetainTime.SelectedItem = this.m_ReservationModel.i_ycfz.ToString() + "分钟";
            this.TextBoxItemTime.Text = this.m_ReservationModel.i_ydscfz.ToString();
            this.TextBoxItem.Text = this.m_ReservationModel.v_yd_item_name;
            // Both staff selectors look up their value in StaffDataList. A null or unknown pk
            // gives no match, so nothing is selected.
            this.ComboBoxAssign.SelectedItem = this.StaffDataList.Where(e => e.pk == this.m_ReservationModel.i_reception_pk).FirstOrDefault();
            this.tzxSearchComboBoxEx.SelectedItem = this.StaffDataList.Where(e => e.pk == this.m_ReservationModel.i_salesman_pk).FirstOrDefault();
        }

        /// <summary>
        /// Turns a pick of the pk -1 entry into null, meaning no reception staff. The null guard
        /// stops the handler when the selection is cleared, including re-entry caused by this
        /// assignment.
        /// </summary>
        private void ComboBoxAssign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EmpDataModel == null)
            {
                return;
            }
            else
            {
                if (EmpDataModel.pk == -1)
                {
                    EmpDataModel = null;
                }
            }
        }

        /// <summary>
        /// The same rule applies to the salesman: pk -1 becomes null, so no salesman is saved.
        /// </summary>
        private void tzxSearchComboBoxEx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (StaffDataModel == null)
            {
                return;
            }
            else
            {
                if (StaffDataModel.pk == -1)
                {
                    StaffDataModel = null;
                }
            }
        }
    }

    /// <summary>
    /// 预约状态（base_reservation_info.i_yd_order_status：0 预约，1 生效，2 入桌）
    /// </summary>
    public enum yd_status_Type
    {
        /// <summary>
        /// Both addReservationModel and upDataReservationModel write this value, so every save or
        /// edit from this window resets the status to 0.
        /// </summary>
        提前预约 = 0
    }
}
