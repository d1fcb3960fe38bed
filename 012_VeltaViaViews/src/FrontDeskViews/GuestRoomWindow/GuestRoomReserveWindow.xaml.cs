/*
 * Runs a WPF window that creates a new room reservation or edits an existing one, and can take a
 * deposit with it. The constructor sets up the bound collections, and then Window_Loaded does
 * three things in order: it reads the default check-out time, fills the combos, employee list,
 * country list and a fresh bill number, and then overwrites the form from m_reserveInfo if a
 * caller set it beforehand. Saving runs CheckInputData, optionally records, pays for and prints a
 * deposit, joins the chosen rooms into comma lists, and then either updates or adds the record. If
 * the add or update fails, the deposit row is deleted again. To edit an existing record, a caller
 * must assign m_reserveInfo before the window loads, because loading reads it only once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.FrontDeskViews.Checkout;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
  /// <summary>
  ///   GuestRoomReserveWindow.xaml 的交互逻辑
  /// </summary>
  public partial class GuestRoomReserveWindow : WindowBase
  {
    /// <summary>
    /// Stays null for a new reservation, in which case ButtonSave_Click creates one with i_type 1
    /// and status 1. A record with pk &gt; 0 is saved through the update path instead of the add
    /// path.
    /// </summary>
    public guest_room_checking_in_info m_reserveInfo;

    public GuestRoomReserveWindow()
    {
      m_reserveInfo = null;
      // Every bound collection is created before InitializeComponent and before DataContext is
      // set, so bindings never see a null list.
      _reserveDataList = new ObservableCollection<RoomInforClass>();

      _employeeDataLists = new List<emp_staff_info>();
      placeHolderString = "搜索名称/编号";

      _countryList = new ObservableCollection<CountryClass>();
      placeHolderCountryString = "搜索编号/国家名称";
      cashierWayList = new List<base_cashier_way>();

      _allEmployeeList = new List<emp_staff_info>();
      m_CountryClassList = new ObservableCollection<CountryClass>();
      _currentDecimalTextBox = null;

      InitializeComponent();
      DataContext = this;
      // Arrival defaults to one hour ahead. CheckInputData rejects a start time earlier than now,
      // and the start-date handler clamps past values to now.
      dtpStartDate.SelectedDateTime = DateTime.Now.AddHours(1);
    }

    #region 通用

    public ObservableCollection<RoomInforClass> ReserveDataList
    {
      get => _reserveDataList;
      set
      {
        _reserveDataList = value;
        OnPropertyChanged(nameof(ReserveDataList));
      }
    }

    public RoomInforClass ReserveDataSelect
    {
      get => _reserveDataSelect;
      set
      {
        _reserveDataSelect = value;
        OnPropertyChanged("ReserveDataSelect");
      }
    }

    public emp_staff_info SelectEmployeeData
    {
      get => selectEmployeeData;
      set
      {
        selectEmployeeData = value;
        OnPropertyChanged("SelectEmployeeData");
      }
    }

    public List<emp_staff_info> EmployeeDataLists
    {
      get => _employeeDataLists;
      set
      {
        _employeeDataLists = value;
        OnPropertyChanged("EmployeeDataLists");
      }
    }

    public string PlaceHolderString
    {
      get => placeHolderString;
      set
      {
        placeHolderString = value;
        OnPropertyChanged(nameof(PlaceHolderString));
      }
    }

    /// <summary>
    /// Filters the master employee list on every keystroke. When the text equals the placeholder,
    /// the search term becomes "", and Contains("") matches every item, so the full list comes
    /// back. Matching is on name or number and is case-sensitive.
    /// </summary>
    public string SearchString
    {
      get => _searchString;
      set
      {
        _searchString = value;
        string searchStr = "";
        if (SearchString != placeHolderString) searchStr = _searchString;

        var filteredList = _allEmployeeList
          .Where(item => item.v_name.Contains(searchStr) || item.v_no.Contains(searchStr))
          .ToList();
        // The filter result is copied into a new list, so _allEmployeeList itself is never
        // narrowed.
        if (EmployeeDataLists != null)
          EmployeeDataLists = new List<emp_staff_info>(filteredList);
        OnPropertyChanged(nameof(SearchString));
      }
    }

    public CountryClass SelectCountryData
    {
      get => _selectCountryData;
      set
      {
        _selectCountryData = value;
        OnPropertyChanged(nameof(SelectCountryData));
      }
    }

    public ObservableCollection<CountryClass> CountryClassList
    {
      get => _countryList;
      set
      {
        _countryList = value;
        OnPropertyChanged(nameof(CountryClassList));
      }
    }

    public string PlaceHolderCountryString
    {
      get => placeHolderCountryString;
      set
      {
        placeHolderCountryString = value;
        OnPropertyChanged(nameof(PlaceHolderCountryString));
      }
    }

    /// <summary>
    /// Works the same way as SearchString, but for countries. It filters the unfiltered
    /// m_CountryClassList by code or name and swaps in a new collection, which leaves the master
    /// list intact.
    /// </summary>
    public string SearchCountryString
    {
      get => _searchCountryString;
      set
      {
        _searchCountryString = value;
        string searchStr = "";
        if (SearchCountryString != placeHolderCountryString) searchStr = _searchCountryString;

        var filteredList = m_CountryClassList
          .Where(item => item.Code.Contains(searchStr) || item.CountryName.Contains(searchStr))
          .ToList();
        if (CountryClassList != null)
          CountryClassList = new ObservableCollection<CountryClass>(filteredList);

        OnPropertyChanged(nameof(SearchCountryString));
      }
    }

    public List<base_cashier_way> CashierWayList
    {
      get => cashierWayList;
      set
      {
        cashierWayList = value;
        OnPropertyChanged("CashierWayList");
      }
    }

    public base_cashier_way SelectCashierWay
    {
      get => selectCashierWay;
      set
      {
        selectCashierWay = value;
        OnPropertyChanged("SelectCashierWay");
      }
    }

    #endregion

    #region 数据

    /// <summary>
    /// The order matters here. _defaultCheckOutTime must be read before InitInterfaceData uses it
    /// to build the default end date. If the parameter is empty, the field stays default(DateTime),
    /// so end dates snap to 00:00:00.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      var outTime = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting
        .t_default_check_out_time);
      if (!string.IsNullOrEmpty(outTime)) _defaultCheckOutTime = Convert.ToDateTime(outTime);

      InitInterfaceData();
      loadInterfaceInformation();
    }

    /// <summary>
    /// Copies a stored reservation into the controls after the defaults are in place. It does
    /// nothing for a new reservation.
    /// </summary>
    public void loadInterfaceInformation()
    {
      if (m_reserveInfo == null) return;

      // An empty stored order number leaves the freshly generated one in place.
      if (!string.IsNullOrEmpty(m_reserveInfo.v_yd_dd_no)) textBoxDecmalDanJuHao.Text = m_reserveInfo.v_yd_dd_no;
      TzxTextBoxExOperator.Text = m_reserveInfo.v_operater;

      // Status 0 and 1 both show as a reservation order, 2 as posted, 3 cancelled, 4 checked in
      // and 5 expired. Any other value leaves the text box unchanged.
      switch (m_reserveInfo.i_yd_order_status)
      {
        case 0:
        case 1:
          TzxTextBoxExStatusName.Text = "预定订单";
          break;
        case 2:
          TzxTextBoxExStatusName.Text = "已过账";
          break;
        case 3:
          TzxTextBoxExStatusName.Text = "已取消";
          break;
        case 4:
          TzxTextBoxExStatusName.Text = "已入住";
          break;
        case 5:
          TzxTextBoxExStatusName.Text = "已失效";
          break;
      }

      // The nullable times and indexes below are read through .Value, so the stored record needs
      // them populated.
      dtpRegisterDate.SelectedDateTime = m_reserveInfo.t_create_time.Value;

      TzxTextBoxExReserveaName.Text = m_reserveInfo.v_yd_name;
      dtpStartDate.SelectedDateTime = m_reserveInfo.t_start_time.Value;

      TzxComboBoxSourceType.SelectedIndex = m_reserveInfo.i_Individual_type.Value;
      TzxDecmalTextBoxExYDMobile.Text = m_reserveInfo.v_yd_mobile;
      dtpEndDate.SelectedDateTime = m_reserveInfo.t_end_time.Value;
      TzxDecmalTextBoxExInNumberDays.Text = m_reserveInfo.f_In_number_days.Value.ToString();
      TzxDecmalTextBoxExPeople.Text = m_reserveInfo.i_breakfast_number.Value.ToString();
      checkBoxBreakfase.IsChecked = m_reserveInfo.i_breakfast_flag == 1;

      // Matches by pk. A pk of -1 selects the "无" placeholder entry, while 0 (what is saved when
      // no employee was selected) matches nothing and leaves null.
      SelectEmployeeData =
        _allEmployeeList.FirstOrDefault(e => e.pk == m_reserveInfo.i_yx_pk);

      ComboBoxAssign.SelectedItem = SelectEmployeeData;
      TzxComboBoxGuestSource.SelectedIndex = m_reserveInfo.i_guest_source_type.Value;
      TzxTextBoxExRemark.Text = m_reserveInfo.v_remark;
      TzxTextBoxExBKName.Text = m_reserveInfo.v_name;
      TzxDecmalTextBoxExBKMobile.Text = m_reserveInfo.v_mobile_phone;
      TzxComboBoxSex.SelectedIndex = m_reserveInfo.i_sex.Value;
      TzxComboBoxCertificateType.SelectedIndex = m_reserveInfo.i_id_type.Value;
      TzxTextBoxExIDNo.Text = m_reserveInfo.v_id_no;

      dtpDateBirth.SelectedDateTime = m_reserveInfo.t_birth_time.Value;
      // The country is found by its display name rather than its code, so a name absent from the
      // list leaves no selection.
      SelectCountryData =
        CountryClassList.FirstOrDefault(e => e.CountryName == m_reserveInfo.v_state_name);

      TzxComboBoxPortEntry.Text = m_reserveInfo.v_port_entry;
      TzxTextBoxExArea.Text = m_reserveInfo.v_district;
      TzxTextBoxExIdAddress.Text = m_reserveInfo.v_id_address;


      // The room grid is rebuilt from scratch, and a record with no room numbers ends with an
      // empty grid.
      ReserveDataList.Clear();
      if (string.IsNullOrEmpty(m_reserveInfo.v_room_no)) return;

      var sourceRoomInfoList = new List<base_room_Info>();

      base_room_Info sourceInfo = null;

      // i_type 0 resolves a single room by i_room_pk, and i_type 1 resolves rooms from the
      // v_room_no string. Any other type yields an empty list, and the method returns.
      if (m_reserveInfo.i_type == 0)
      {
        sourceInfo = RoomInfoManager.Instance.GetRoomInfoModel(m_reserveInfo.i_room_pk.Value);
        if (sourceInfo != null) sourceRoomInfoList.Add(sourceInfo);
      }
      else if (m_reserveInfo.i_type == 1)
      {
        sourceRoomInfoList =
          ReserveGuestRoomManager.getRoomInfoListThroughNo(m_reserveInfo.v_room_no);
      }

      if (sourceRoomInfoList == null || sourceRoomInfoList.Count == 0) return;

      RoomInforClass roomInfor = null;

      base_room_type roomTypeInfo = null;

      guest_room_rule_info ruleInfo = null;

      // The price time category is computed once from the arrival time and applied to every room.
      var roomtimeType = GuestRoomClass.RoomType(dtpStartDate.SelectedDateTime);

      foreach (var infor in sourceRoomInfoList)
      {
        roomInfor = new RoomInforClass();

        roomInfor.RoomInfoModel = infor;
        roomInfor.RoomTypeName = "";
        // These defaults stay when the room type or its pricing rule is missing, so such a room
        // shows an empty type name and a price of 0.0.
        roomInfor.RoomPrice = "0.0";

        roomTypeInfo = RoomInfoManager.Instance.GetRoomTypeModel(infor.i_czlx_pk.Value);
        if (roomTypeInfo != null)
        {
          roomInfor.RoomTypeName = roomTypeInfo.v_name;

          ruleInfo = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomTypeInfo.i_guest_room_rule_pk.Value);
          if (ruleInfo != null)
          {
            roomInfor.RoomPrice = GuestRoomManager.getRuleInfoRoomPrice(ruleInfo, roomtimeType, false, false)
              .ToString("0.0");
          }
        }

        ReserveDataList.Add(roomInfor);
      }
    }

    private void LoadCashierWay()
    {
      // Only cashier ways offered for deposits are listed, and the first one is preselected.
      CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();
      if (CashierWayList != null && CashierWayList.Count > 0)
        SelectCashierWay = CashierWayList.FirstOrDefault();
    }

    #endregion

    #region 加载

    private void InitInterfaceData()
    {
      GuestRoomClass.loadGetCultures();
      GuestRoomClass.loadGetCultures();
      // m_CountryClassList keeps the unfiltered master. CountryClassList starts as the same
      // reference and is later replaced by filtered copies.
      m_CountryClassList = GuestRoomClass.getCulturesList();
      CountryClassList = m_CountryClassList;

      TzxComboBoxSourceType.ItemsSource = GuestRoomParameterSetting.m_SourceType;
      TzxComboBoxSourceType.SelectedIndex = 0;
      TzxComboBoxGuestSource.ItemsSource = GuestRoomParameterSetting.m_GuestSource;
      TzxComboBoxGuestSource.SelectedIndex = 0;
      TzxComboBoxCertificateType.ItemsSource = GuestRoomParameterSetting.m_CertificateSour;
      TzxComboBoxCertificateType.SelectedIndex = 0;

      TzxComboBoxSex.Items.Add("男");
      TzxComboBoxSex.Items.Add("女");
      TzxComboBoxSex.SelectedIndex = 0;

      // Adds a synthetic "无" entry with pk -1 as the first choice, so the user can pick no
      // employee explicitly.
      var emptyEmp = new emp_staff_info();
      emptyEmp.pk = -1;
      emptyEmp.v_name = "";
      emptyEmp.v_no = "无";
      _allEmployeeList.Add(emptyEmp);

      var lists = EmployeeManager.Instance.GetYXEmployeeInfoModelLists();
      _allEmployeeList.AddRange(lists);
      // This shares the reference with _allEmployeeList, but SearchString always assigns a new
      // list, so the master is never narrowed.
      EmployeeDataLists = _allEmployeeList;

      // 收银方式
      LoadCashierWay();

      // The bill number is "YD", then eight date digits, then a random number from 1 to 99999
      // without padding. For example, a random value of 42 yields "YD" + date + "42", so the
      // length varies.
      var currenetTime = DateTime.Now.ToString("yyyyMMdd");
      var random = new Random();
      var randomInt = random.Next(1, 100000);
      var newBillsNo = $"YD{currenetTime}{randomInt}";
      textBoxDecmalDanJuHao.Text = newBillsNo;
      TzxTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
      dtpRegisterDate.SelectedDateTime = DateTime.Now;

      // The end defaults to the day after arrival at the configured check-out time. An arrival at
      // 14:30 with a 12:00 setting ends at 12:00 the next day.
      var date = dtpStartDate.SelectedDateTime.AddDays(1);
      dtpEndDate.SelectedDateTime = new DateTime(date.Year, date.Month, date.Day, _defaultCheckOutTime.Hour,
        _defaultCheckOutTime.Minute, _defaultCheckOutTime.Second);
    }

    #endregion

    #region 保存

    /// <summary>
    /// Validates, fills m_reserveInfo from the controls, handles any deposit, and then adds or
    /// updates. The window closes only on success.
    /// </summary>
    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
      if (!CheckInputData()) return;

      if (m_reserveInfo == null)
      {
        m_reserveInfo = new guest_room_checking_in_info();
        m_reserveInfo.i_type = 1;
        m_reserveInfo.i_yd_order_status = 1;
      }

      // An expired (5) reservation becomes active again when its end moves into the future. Any
      // end in the past forces status 5.
      if (m_reserveInfo.i_yd_order_status == 5 && dtpEndDate.SelectedDateTime > DateTime.Now)
        m_reserveInfo.i_yd_order_status = 1;

      if (dtpEndDate.SelectedDateTime < DateTime.Now) m_reserveInfo.i_yd_order_status = 5;

      m_reserveInfo.v_yd_dd_no = textBoxDecmalDanJuHao.Text;
      m_reserveInfo.t_create_time = dtpRegisterDate.SelectedDateTime;

      m_reserveInfo.v_yd_name = TzxTextBoxExReserveaName.Text;
      m_reserveInfo.t_start_time = dtpStartDate.SelectedDateTime;
      m_reserveInfo.i_Individual_type = TzxComboBoxSourceType.SelectedIndex;
      m_reserveInfo.v_yd_mobile = TzxDecmalTextBoxExYDMobile.Text;
      m_reserveInfo.t_end_time = dtpEndDate.SelectedDateTime;

      m_reserveInfo.f_In_number_days = TzxDecmalTextBoxExInNumberDays.InputValue;
      m_reserveInfo.i_breakfast_number = GarviTro.Common.DataExtensions
        .ConvertStringToInt(TzxDecmalTextBoxExPeople.InputValue.ToString());
      m_reserveInfo.i_breakfast_flag = checkBoxBreakfase.IsChecked == true ? 1 : 0;
      // The discount is always written as 100 from this window.
      m_reserveInfo.i_zhekou = 100;

      // With no employee selected, the name is empty and the pk is 0. This differs from the
      // placeholder entry, which saves pk -1.
      if (SelectEmployeeData != null)
      {
        m_reserveInfo.v_yx_name = SelectEmployeeData.v_name;
        m_reserveInfo.i_yx_pk = SelectEmployeeData.pk;
      }
      else
      {
        m_reserveInfo.v_yx_name = "";
        m_reserveInfo.i_yx_pk = 0;
      }

      m_reserveInfo.i_guest_source_type = TzxComboBoxGuestSource.SelectedIndex;
      m_reserveInfo.v_remark = TzxTextBoxExRemark.Text;

      m_reserveInfo.v_name = TzxTextBoxExBKName.Text;
      m_reserveInfo.v_mobile_phone = TzxDecmalTextBoxExBKMobile.Text;
      m_reserveInfo.i_sex = TzxComboBoxSex.SelectedIndex;
      m_reserveInfo.i_id_type = TzxComboBoxCertificateType.SelectedIndex;
      m_reserveInfo.v_id_no = TzxTextBoxExIDNo.Text;
      m_reserveInfo.t_birth_time = dtpDateBirth.SelectedDateTime;
      // Without a selected country, the previously stored country name is kept.
      if (SelectCountryData != null) m_reserveInfo.v_state_name = SelectCountryData.CountryName;
      m_reserveInfo.v_port_entry = TzxComboBoxPortEntry.Text;
      m_reserveInfo.v_district = TzxTextBoxExArea.Text;
      m_reserveInfo.v_id_address = TzxTextBoxExIdAddress.Text;
      m_reserveInfo.i_operater_pk = PublicVariables.CurrentUser.pk;
      m_reserveInfo.v_operater = PublicVariables.CurrentUser.v_name;
      // Stays 0 when no deposit is taken, and the rollback below uses it only when a deposit
      // exists.
      var depositId = 0;
      if (TzxDecmalTextBoxExCashPledge.InputValue > 0)
      {
        // Payment type 15 requires the external pay window to report success first. If the window
        // cannot be created or payment fails, save stops before anything is stored.
        if (SelectCashierWay.i_payment_type == 15)
        {
          var payCon = TzxPayManager.Instance.initTzxPayWindow();
          if (payCon == null) return;

          payCon.m_payMoney = TzxDecmalTextBoxExCashPledge.InputValue;
          payCon.m_InCheckout = false;
          payCon.currentBillsNo = m_reserveInfo.v_yd_dd_no;
          payCon.Owner = this;
          payCon.ShowDialog();

          if (!payCon.isPaySuccess) return;
        }

        // 押金单
        var depositModel = new bill_deposit_data();
        depositModel.v_dd_no = m_reserveInfo.v_yd_dd_no;
        depositModel.f_deposit_money = TzxDecmalTextBoxExCashPledge.InputValue;
        depositModel.i_deposit_payment_type = SelectCashierWay.i_payment_type;
        depositModel.v_cashier_way_no = SelectCashierWay.v_no;
        depositModel.v_cashier_way_name = SelectCashierWay.v_payment_way;
        depositModel.i_operater_pk = PublicVariables.CurrentUser.pk;
        depositModel.i_type = 0;
        depositModel.t_create_time = DateTime.Now;
        depositModel.v_operater = PublicVariables.CurrentUser.v_name;
        if (PublicVariables.CurrentShiftModel != null)
        {
          depositModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
          depositModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
        }

        // The deposit is stored before the reservation, and its id is kept so a failed save can
        // delete it.
        depositId = BillsManager.Instance.AddBillDepositInt(depositModel);
        var deopsitList = new List<bill_deposit_data>();
        deopsitList.Add(depositModel);
        var shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
        var printDic = new Dictionary<string, object>();
        // The print request is a JSON dictionary: command 1, the shop info and a one-item deposit
        // list.
        printDic.Add("cmd", 1);
        printDic.Add("shopInfo", shopInfo);
        printDic.Add("depositData", deopsitList);
        ElmeVia.Modules.PrintManagerHelper.PrintManager.MakeUpForPrint(QuaviNex.Common
          .JsonHelper.ToJson(printDic));

        // Deposits accumulate onto f_dd_money, so each save while editing adds the new deposit to
        // the earlier total.
        m_reserveInfo.f_dd_money = m_reserveInfo.f_dd_money + depositModel.f_deposit_money;
      }

      // Rooms and prices are joined with a trailing comma. For example, rooms 101 and 102 at 88.0
      // give "101,102," and "88.0,88.0,". CheckInputData skips the resulting empty last entry when
      // splitting.
      m_reserveInfo.v_room_no = "";
      m_reserveInfo.v_room_price = "";
      foreach (var RoomInfor in ReserveDataList)
      {
        m_reserveInfo.v_room_no = m_reserveInfo.v_room_no + RoomInfor.RoomInfoModel.v_no + ",";
        m_reserveInfo.v_room_price = m_reserveInfo.v_room_price + RoomInfor.RoomPrice + ",";
      }

      var addState = false;

      // A pk above 0 marks a record already saved, which takes the update call. Otherwise the
      // record is added.
      if (m_reserveInfo.pk > 0)
      {
        addState = GuestRoomManager.Instance.UpdateGuestRoomInfo(m_reserveInfo);
        if (addState)
        {
          MessageBoxHelper.ShowHintWindow("订单编辑成功", "操作提示");
          Close();
        }
      }
      else
      {
        addState = GuestRoomManager.Instance.AddGuestRoomInfo(m_reserveInfo);
        if (addState)
        {
          MessageBoxHelper.ShowHintWindow("预定成功", "操作提示");
          Close();
        }
      }

      // On failure, the stored deposit row is deleted and the in-memory deposit total is reduced
      // by the same amount, so a retry does not count it twice.
      if (!addState && TzxDecmalTextBoxExCashPledge.InputValue > 0)
      {
        BillsManager.Instance.DeleteBillDeposit(depositId);
        m_reserveInfo.f_dd_money = m_reserveInfo.f_dd_money - TzxDecmalTextBoxExCashPledge.InputValue;
      }
    }

    /// <summary>
    /// Checks run in a fixed order, and the first failure shows its message and returns false. Room
    /// clashes are checked last because that check queries stored reservations.
    /// </summary>
    private bool CheckInputData()
    {
      var timeSpanData = dtpEndDate.SelectedDateTime - dtpStartDate.SelectedDateTime;
      var isNormalData = false;
      if (string.IsNullOrEmpty(TzxTextBoxExReserveaName.Text))
      {
        MessageBoxHelper.ShowHintWindow("请填写预订人姓名!", "操作提示");
        return isNormalData;
      }

      if (string.IsNullOrEmpty(TzxDecmalTextBoxExYDMobile.Text))
      {
        MessageBoxHelper.ShowHintWindow("请填写预订人手机号!", "操作提示");
        return isNormalData;
      }

      if (string.IsNullOrEmpty(TzxDecmalTextBoxExPeople.Text))
      {
        MessageBoxHelper.ShowHintWindow("请填写所需床位数量!", "操作提示");
        return isNormalData;
      }

      if (TzxDecmalTextBoxExPeople.InputValue == 0)
      {
        MessageBoxHelper.ShowHintWindow("床位数量不能为0!", "操作提示");
        return isNormalData;
      }

      // Compares seconds, so any end at least one second after the start passes.
      if (timeSpanData.TotalSeconds < 1)
      {
        MessageBoxHelper.ShowHintWindow("住店时长需大于1分钟!", "操作提示");
        return isNormalData;
      }

      if (ReserveDataList == null || ReserveDataList.Count == 0)
      {
        MessageBoxHelper.ShowHintWindow("尚未安排房间!", "操作提示");
        return isNormalData;
      }

      if (dtpStartDate.SelectedDateTime < DateTime.Now)
      {
        MessageBoxHelper.ShowHintWindow("抵店时间需大于当前时间!", "操作提示");
        return isNormalData;
      }

      if (dtpDateBirth.SelectedDateTime > DateTime.Now)
      {
        MessageBoxHelper.ShowHintWindow("生日时间不能大于当前时间!", "操作提示");
        return isNormalData;
      }

      #region 判断房间是否占用

      // Loads stored reservations for the chosen start and end and checks each listed room number
      // against the rooms picked here.
      var sourceRoomInfoList =
        GuestRoomManager.Instance.GetYdTimeGuestRoomInfoModel(dtpStartDate.SelectedDateTime,
          dtpEndDate.SelectedDateTime);
      if (sourceRoomInfoList != null && sourceRoomInfoList.Count > 0)
        foreach (var item in sourceRoomInfoList)
        {
          #region 如果是重订，忽略当前单子接待中已入住的房间号

          // When editing, the record being edited is skipped so its own rooms don't count as
          // occupied.
          if (m_reserveInfo != null && m_reserveInfo.pk == item.pk) continue;

          #endregion

          // Room strings are split on commas and trimmed, and empty pieces such as the trailing
          // one are ignored. The first matching number is reported.
          var roomNoArr = item.v_room_no.Split(',');
          for (var j = 0; j < roomNoArr.Length; j++)
          {
            var no = roomNoArr[j].Trim();
            if (string.IsNullOrEmpty(no)) continue;

            var roomInfo = ReserveDataList.FirstOrDefault(e => e.RoomInfoModel.v_no == no);
            if (roomInfo != null)
            {
              MessageBoxHelper.ShowHintWindow("房间[" + no + "]已被占用，请重新选择房间", "操作提示");
              return isNormalData;
            }
          }
        }

      #endregion

      return true;
    }

    #endregion

    #region 事件

    /// <summary>
    /// An end earlier than the start is reset to exactly one day after the start, keeping the
    /// start's time of day. The day count is then recomputed and shown with one decimal.
    /// </summary>
    private void DtpEndDate_SelectedDateChanged(object sender, DateTime newValue)
    {
      var minites = (dtpEndDate.SelectedDateTime - dtpStartDate.SelectedDateTime).TotalMinutes;
      if (minites < 0) dtpEndDate.SelectedDateTime = dtpStartDate.SelectedDateTime.AddDays(1);
      var days = GuestRoomClass.getGuestRoomTimeDays(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
      TzxDecmalTextBoxExInNumberDays.Text = days.ToString("0.0");
    }

    /// <summary>
    /// Arrival is clamped to now, but the end date is left unchanged, and the day count is
    /// refreshed from both dates.
    /// </summary>
    private void DtpStartDate_SelectedDateChanged(object sender, DateTime newValue)
    {
      var minites = (dtpStartDate.SelectedDateTime - DateTime.Now).TotalMinutes;
      if (minites < 0) dtpStartDate.SelectedDateTime = DateTime.Now;
      var days = GuestRoomClass.getGuestRoomTimeDays(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
      TzxDecmalTextBoxExInNumberDays.Text = days.ToString("0.0");
    }

    /// <summary>
    /// The end becomes start plus the typed days, then is moved to the check-out time on that date.
    /// For example, 2.5 days from 14:30 lands at 02:30 three days later and becomes that date at
    /// the check-out time.
    /// </summary>
    private void InNumberDays_LostFocus(object sender, RoutedEventArgs e)
    {
      var days = Convert.ToDouble(TzxDecmalTextBoxExInNumberDays.InputValue);
      dtpEndDate.SelectedDateTime = dtpStartDate.SelectedDateTime.AddDays(days);
      var date = dtpEndDate.SelectedDateTime;
      dtpEndDate.SelectedDateTime = new DateTime(date.Year, date.Month, date.Day, _defaultCheckOutTime.Hour,
        _defaultCheckOutTime.Minute, _defaultCheckOutTime.Second);
    }

    /// <summary>
    /// The guest name is prefilled from the reserver only while it is empty, so typed values are
    /// never overwritten.
    /// </summary>
    private void ReserveName_LostFocus(object sender, RoutedEventArgs e)
    {
      if (string.IsNullOrEmpty(TzxTextBoxExBKName.Text)) TzxTextBoxExBKName.Text = TzxTextBoxExReserveaName.Text;
    }

    private void ReserveMobile_LostFocus(object sender, RoutedEventArgs e)
    {
      if (string.IsNullOrEmpty(TzxDecmalTextBoxExBKMobile.Text))
        TzxDecmalTextBoxExBKMobile.Text = TzxDecmalTextBoxExYDMobile.Text;
    }

    /// <summary>
    /// The assign window gets a copy of the room list, so cancelling leaves this window's rooms
    /// untouched. The result replaces ReserveDataList only when isConfirm is set.
    /// </summary>
    private void ButtonReserveRoom_Click(object sender, RoutedEventArgs e)
    {
      var guestRoomAssign = new ReserveGuestRoomAssignWindow();
      // The owner is the application's current window rather than this dialog.
      guestRoomAssign.Owner = PublicVariables.CurrentWindow;
      guestRoomAssign.dateStartData = dtpStartDate.SelectedDateTime;
      guestRoomAssign.dateEndData = dtpEndDate.SelectedDateTime;
      guestRoomAssign.ReserveDataList = new ObservableCollection<RoomInforClass>(ReserveDataList);
      guestRoomAssign.ShowDialog();
      if (guestRoomAssign.isConfirm) ReserveDataList = guestRoomAssign.ReserveDataList;
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Remembers the last focused numeric box so DataGrid_SelectionChanged can reselect its text.
    /// </summary>
    private void DecimalTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
      _currentDecimalTextBox = sender as ZenrarenDecmalTextBoxEx;
      if (_currentDecimalTextBox != null)
      {
        _currentDecimalTextBox.SelectAll();
        _currentDecimalTextBox.Focus();
      }
    }

    private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_currentDecimalTextBox != null) _currentDecimalTextBox.SelectAll();
    }

    /// <summary>
    /// The first click only focuses the box and marks the event handled, which stops the click from
    /// placing a caret. SelectAll is queued on the dispatcher so it runs after focus handling, and
    /// the text ends up fully selected.
    /// </summary>
    private void DecimalTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      var textBox = sender as ZenrarenDecmalTextBoxEx;
      if (!textBox.IsFocused)
      {
        textBox.Focus();
        e.Handled = true;

        textBox.Dispatcher.BeginInvoke(new Action(() => { textBox.SelectAll(); }));
      }
    }

    /// <summary>
    /// Selects all text when focus arrives from the keyboard, such as when tabbing into the box.
    /// </summary>
    private void DecimalTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      if (sender is ZenrarenDecmalTextBoxEx textBox) textBox.SelectAll();
    }

    public emp_staff_info selectEmployeeData;
    public string placeHolderString;
    private string _searchString;
    private CountryClass _selectCountryData;
    private ObservableCollection<CountryClass> _countryList;
    public string placeHolderCountryString;
    private string _searchCountryString;
    public List<base_cashier_way> cashierWayList;
    public base_cashier_way selectCashierWay;
    /// <summary>
    /// The unfiltered employee master, which starts with the pk -1 placeholder followed by the
    /// loaded employees.
    /// </summary>
    private List<emp_staff_info> _allEmployeeList;
    /// <summary>
    /// The unfiltered country master that SearchCountryString filters from.
    /// </summary>
    public ObservableCollection<CountryClass> m_CountryClassList;
    /// <summary>
    /// The configured time of day used for default and recalculated end dates.
    /// </summary>
    private DateTime _defaultCheckOutTime;
    private ZenrarenDecmalTextBoxEx _currentDecimalTextBox;
    private ObservableCollection<RoomInforClass> _reserveDataList;
    private RoomInforClass _reserveDataSelect;
    private List<emp_staff_info> _employeeDataLists;

    #endregion
  }
}
