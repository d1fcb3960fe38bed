/*
 * Drives a WPF dialog that either creates a new reservation or edits an existing one, depending on
 * whether m_ReservationModel is set before the window loads. On load it fills the employee,
 * room-area and service-item lists. Each list starts with a placeholder entry whose pk is -1. It
 * then either generates a new reservation number with default times or copies the stored
 * reservation into the controls. The search properties filter the full lists into the bound lists,
 * and the selection handlers turn a chosen placeholder back into null. On confirm the inputs are
 * validated and room clashes are checked when room booking is on; the reservation and its optional
 * service-item row are then written in one database transaction, followed by an SMS, a system log
 * entry and room-list updates.
 */
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
namespace VeltaVia.Views.FrontDeskViews.AppointmentManage
{
  //预约办理

  #region using

  using System;
  using System.Runtime.CompilerServices;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;

  using FenteTia.Template;
  using FenteTia.Controls.TextBoxs;

  using GarviTro;
  using GarviTro.Common;
  using GarviTro.BLL.MemberManagement;
  using GarviTro.BLL.BaseDataManagement;
  using GarviTro.BLL.ReserveManagement;
  using GarviTro.BLL.EmployeeManagement;
  using GarviTro.BLL.GoodsManagement;

  using VeltaVia.Modules.DeviceInterface;
  using VeltaVia.Modules.MemberManager;
  using VeltaVia.Modules.StaticVariables;
  using VeltaVia.Modules.LogManager;
  using VeltaVia.Views.FrontDeskViews.FastConsumption;
  using System.Collections.ObjectModel;
  using ElmeVia.Modules.SMSFunction;
  using ElmeVia.Modules.CheckoutManager;
  using ElmeVia.Modules.ParameterSetting;
  using ElmeVia.Modules.WebManager;
  using System.Data.Entity;

  #endregion

  /// <summary>
  /// AppointmentManageWindowZY.xaml 的交互逻辑
  /// </summary>
  public partial class AppointmentManageWindowZY : WindowBase
  {
    #region members



    /// <summary>
    /// 员工配置信息
    /// </summary>
    public List<emp_staff_info> staffDataList = new List<emp_staff_info> ();

    /// <summary>
    /// 点击的指派员工
    /// </summary>
    public emp_staff_info staffDataModel;

    /// <summary>
    /// 员工配置信息
    /// </summary>
    public List<emp_staff_info> empDataList = new List<emp_staff_info> ();

    /// <summary>
    /// 点击的接待员工
    /// </summary>
    public emp_staff_info empDataModel = new emp_staff_info ();


    /// <summary>
    /// 是否需要房间预约
    /// </summary>
    public bool m_RoomTableAppointment = false;

    /// <summary>
    /// 员工下拉框提示文字
    /// </summary>
    public string placeHolderString = "请选择员工";

    /// <summary>
    /// 搜索内容
    /// </summary>
    private string searchString;

    /// <summary>
    /// 员工下拉框提示文字
    /// </summary>
    public string placeHolderStrings = "请选择员工";

    /// <summary>
    /// Backing text for SearchStrings, which filters the salesman list StaffDataList the same way
    /// SearchString filters EmpDataList.
    /// </summary>
    private string searchStrings;


    /// <summary>
    /// 房间数据
    /// </summary>
    public List<base_room_Info> roomInfoDataList = new List<base_room_Info> ();

    /// <summary>
    /// 选中的房间数据
    /// </summary>
    public base_room_Info roomInfoDataModel = new base_room_Info ();





    /// <summary>
    /// 房间区域数据
    /// </summary>
    public List<base_room_area> roomAreaDataList = new List<base_room_area> ();

    /// <summary>
    /// 房间区域数据
    /// </summary>
    public base_room_area selectRoomAreaModel = new base_room_area ();



    /// <summary>
    /// 时间数据
    /// </summary>
    public List<string> timeList = new List<string> ();




    /// <summary>
    /// Service item chosen in the item combo. Only a pk above 0 counts as a real item, so null or
    /// the pk -1 placeholder leaves the reservation without an item name or item row.
    /// </summary>
    private base_server_item_info selectServeItemModel = new base_server_item_info ();

    /// <summary>
    /// 服务类型
    /// </summary>
    private List<base_server_item_info> serveItemModelList = new List<base_server_item_info> ();

    /// <summary>
    /// 服务类型提示文字
    /// </summary>
    public string placeHolderStringServeItem = "请选择项目";

    /// <summary>
    /// Backing text for SearchStringServeItem, which filters m_serverItemInfoList into
    /// ServeItemModelList.
    /// </summary>
    private string searchStringServeItem;

    /// <summary>
    /// 当前的预约数据模型
    /// </summary>
    public base_reservation_info m_ReservationModel = null;

    /// <summary>
    /// Full employee list, built once in window_Loaded with the pk -1 placeholder first. Both
    /// employee searches filter from it and restore it when their text is cleared, so the bound
    /// lists can shrink without losing data.
    /// </summary>
    private List<emp_staff_info> m_AllEmpDataList = new List<emp_staff_info> ();

    /// <summary>
    /// 销售商品模型
    /// </summary>
    public ObservableCollection<SellProductInfoModel> m_sellProductInfos = new ObservableCollection<SellProductInfoModel> ();

    /// <summary>
    /// Full service-item list, filled in window_Loaded with the pk -1 placeholder first.
    /// SearchStringServeItem filters it and restores it.
    /// </summary>
    public List<base_server_item_info> m_serverItemInfoList = new List<base_server_item_info> ();

    /// <summary>
    /// Room number of the reservation being edited, captured in editReservationModel. After a
    /// successful save it is removed from PublicVariables.pkList if the reservation moved to a
    /// different room.
    /// </summary>
    private string m_roomNo = "";

    #endregion

    #region properties

    /// <summary>
    /// 实例化
    /// </summary>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public AppointmentManageWindowZY ()
    {
      InitializeComponent ();
      // Bindings in the XAML resolve against this window's own properties. Their setters raise
      // OnPropertyChanged, so the controls refresh whenever a list or selection is replaced.
      this.DataContext = this;

    }

    /// <summary>
    /// 员工数据
    /// </summary>
    public List<emp_staff_info> StaffDataList
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.staffDataList;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.staffDataList = value;

        this.OnPropertyChanged ( "StaffDataList" );
      }
    }

    /// <summary>
    /// 员工数据
    /// </summary>
    public emp_staff_info StaffDataModel
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.staffDataModel;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.staffDataModel = value;

        this.OnPropertyChanged ( "StaffDataModel" );
      }
    }

    /// <summary>
    /// 员工数据
    /// </summary>
    public List<emp_staff_info> EmpDataList
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.empDataList;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.empDataList = value;

        this.OnPropertyChanged ( "EmpDataList" );
      }
    }

    /// <summary>
    /// 员工数据
    /// </summary>
    public emp_staff_info EmpDataModel
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.empDataModel;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.empDataModel = value;

        this.OnPropertyChanged ( "EmpDataModel" );
      }
    }




    /// <summary>
    /// 查询字符
    /// </summary>
    public string PlaceHolderString
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.placeHolderString;
      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.placeHolderString = value;
        this.OnPropertyChanged ( "PlaceHolderString" );
      }
    }

    /// <summary>
    /// 查询字符
    /// </summary>
    public string SearchString
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.searchString;
      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.searchString = value;
        // The placeholder text counts as no search, so while the prompt is shown the full list is
        // restored instead of being filtered for the prompt text.
        string s = "";
        if ( this.SearchString != this.placeHolderString )
        {
          s = this.searchString;
        }
        if ( !string.IsNullOrEmpty ( s ) )
        {
          // Matches by case-sensitive substring on name or staff number. For example, typing 12
          // keeps every employee whose v_name or v_no contains 12. The placeholder (empty name,
          // v_no 0) drops out unless the text matches it.
          List<emp_staff_info> modelLists = this.m_AllEmpDataList.Where ( ( emp_staff_info e ) =>
          {
            return e.v_name.Contains ( s ) || e.v_no.Contains ( s );
          } ).ToList ();
          if ( this.EmpDataList != null )
          {
            // A new list instance is assigned instead of editing the old one, so the setter raises
            // the change and the combo rebuilds. Copying also keeps m_AllEmpDataList intact,
            // because EmpDataList starts out as that very list object.
            this.EmpDataList = new List<emp_staff_info> ( modelLists );
          }
        }
        else
        {
          if ( this.EmpDataList != null )
          {
            // Empty search text restores a copy of every employee, placeholder included.
            this.EmpDataList = new List<emp_staff_info> ( this.m_AllEmpDataList );
          }

        }

        this.OnPropertyChanged ( "SearchString" );
      }
    }




    /// <summary>
    /// 查询字符
    /// </summary>
    public string PlaceHolderStrings
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.placeHolderStrings;
      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.placeHolderStrings = value;
        this.OnPropertyChanged ( "PlaceHolderStrings" );
      }
    }

    /// <summary>
    /// 查询字符
    /// </summary>
    public string SearchStrings
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.searchStrings;
      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.searchStrings = value;
        string s = "";
        if ( this.SearchStrings != this.placeHolderString )
        {
          s = this.searchStrings;
        }
        if ( !string.IsNullOrEmpty ( s ) )
        {
          // Same name-or-number filter as SearchString, here applied to StaffDataList for the
          // salesman combo.
          List<emp_staff_info> modelLists = this.m_AllEmpDataList.Where ( ( emp_staff_info e ) =>
          {
            return e.v_name.Contains ( s ) || e.v_no.Contains ( s );
          } ).ToList ();
          if ( this.StaffDataList != null )
          {
            this.StaffDataList = new List<emp_staff_info> ( modelLists );
          }
        }
        else
        {
          if ( this.StaffDataList != null )
          {
            this.StaffDataList = new List<emp_staff_info> ( this.m_AllEmpDataList );
          }

        }

        this.OnPropertyChanged ( "SearchStrings" );
      }
    }

    /// <summary>
    /// 房间数据
    /// </summary>
    public List<base_room_Info> RoomInfoDataList
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.roomInfoDataList;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.roomInfoDataList = value;

        this.OnPropertyChanged ( "RoomInfoDataList" );
      }
    }

    /// <summary>
    /// 选中的房间数据
    /// </summary>
    public base_room_Info RoomInfoDataModel
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.roomInfoDataModel;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.roomInfoDataModel = value;

        this.OnPropertyChanged ( "RoomInfoDataModel" );
      }
    }



    /// <summary>
    /// 房间区域数据
    /// </summary>
    public List<base_room_area> RoomAreaDataList
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.roomAreaDataList;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.roomAreaDataList = value;

        this.OnPropertyChanged ( "RoomAreaDataList" );
      }
    }

    /// <summary>
    /// 选中的房间区域数据
    /// </summary>
    public base_room_area SelectRoomAreaModel
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.selectRoomAreaModel;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.selectRoomAreaModel = value;

        this.OnPropertyChanged ( "SelectRoomAreaModel" );
      }
    }



    /// <summary>
    /// 时间
    /// </summary>
    public List<string> TimeList
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.timeList;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.timeList = value;

        this.OnPropertyChanged ( "TimeList" );
      }
    }





    /// <summary>
    /// 服务项目数据
    /// </summary>
    public base_server_item_info SelectServeItemModel
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.selectServeItemModel;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.selectServeItemModel = value;

        this.OnPropertyChanged ( "SelectServeItemModel" );
      }
    }

    /// <summary>
    /// 服务项目列表
    /// </summary>
    public List<base_server_item_info> ServeItemModelList
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.serveItemModelList;

      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.serveItemModelList = value;

        this.OnPropertyChanged ( "ServeItemModelList" );
      }
    }

    /// <summary>
    /// 查询字符
    /// </summary>
    public string PlaceHolderStringServeItem
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.placeHolderStringServeItem;
      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.placeHolderStringServeItem = value;
        this.OnPropertyChanged ( "PlaceHolderStringServeItem" );
      }
    }

    /// <summary>
    /// 查询字符
    /// </summary>
    public string SearchStringServeItem
    {
      [MethodImpl (MethodImplOptions.NoInlining)]
      get
      {
        return this.searchStringServeItem;
      }
      [MethodImpl (MethodImplOptions.NoInlining)]
      set
      {
        this.searchStringServeItem = value;
        string s = "";
        if ( this.SearchStringServeItem != this.PlaceHolderStringServeItem )
        {
          s = this.searchStringServeItem;
        }
        if ( !string.IsNullOrEmpty ( s ) )
        {
          // Filters service items by name or item number. Clearing the text restores every item
          // from m_serverItemInfoList, placeholder first.
          List<base_server_item_info> modelLists = this.m_serverItemInfoList.Where ( ( base_server_item_info e ) =>
          {
            return e.v_name.Contains ( s ) || e.v_no.Contains ( s );
          } ).ToList ();
          if ( this.EmpDataList != null )
          {
            this.ServeItemModelList = new List<base_server_item_info> ( modelLists );
          }
        }
        else
        {
          if ( this.EmpDataList != null )
          {
            this.ServeItemModelList = new List<base_server_item_info> ( this.m_serverItemInfoList );
          }

        }

        this.OnPropertyChanged ( "SearchStringServeItem" );
      }
    }

    #endregion

    #region methods

    /// <summary>
    /// 页面加载完毕
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void window_Loaded( object sender, RoutedEventArgs e )
    {
      // With room booking off, both room combos are disabled and BtnConfirm_Click skips every room
      // check, so m_RoomTableAppointment must be set before the window is shown.
      if ( !this.m_RoomTableAppointment )
      {
        this.tzxComboBoxRoomArea.IsEnabled = false;
        this.tzxComboBoxRoomInfo.IsEnabled = false;
      }
      // The minute options must exist before the advance and retain combos are given an index
      // further down.
      this.LoadedTime ();
      // A placeholder employee with pk -1 goes first so the combos offer an empty choice; the
      // selection handlers map it back to null.
      emp_staff_info adminModel = new emp_staff_info ();
      adminModel.pk = -1;
      adminModel.v_no = "0";
      adminModel.v_name = "";
      this.m_AllEmpDataList.Add ( adminModel );
      this.m_AllEmpDataList.AddRange ( EmployeeManager.Instance.GetYXEmployeeInfoModelLists () );
      // Both bound employee lists start as the same object as m_AllEmpDataList; the search setters
      // later replace them with copies.
      this.StaffDataList = m_AllEmpDataList;
      this.EmpDataList = m_AllEmpDataList;
      // Area placeholder with pk -1. Selecting index 0 picks it, and LoadedRoomInfo treats any pk
      // of 0 or less as no area, leaving the room list null.
      base_room_area area = new base_room_area ();
      area.pk = -1;
      area.v_name = "0";
      RoomAreaDataList.Add ( area );
      RoomAreaDataList.AddRange ( RoomInfoManager.Instance.GetRoomAreaModelList () );
      this.tzxComboBoxRoomArea.SelectedIndex = 0;
      // Service-item placeholder with pk -1, so the item combo also has an empty choice that the
      // save methods ignore.
      base_server_item_info item = new base_server_item_info ();
      item.v_name = "";
      item.v_no = "0";
      item.pk = -1;
      this.m_serverItemInfoList.Add ( item );
      this.m_serverItemInfoList.AddRange ( GoodsManagement.Instance.GetServiceItemModelList () );
      this.ServeItemModelList = new List<base_server_item_info> ( this.m_serverItemInfoList );
      // A preset m_ReservationModel switches the window into edit mode; otherwise a new number and
      // default times are generated.
      if ( this.m_ReservationModel == null )
      {
        this.LoadedSubscribeMark ();
        string timeString = FrontOfficeParameterSetting.GetDeviceSettingForKey ( FrontOfficeParameterSetting.i_appointment_reserve_time );
        if ( timeString != null )
        {
          // The setting holds a count of minutes and index 0 is the 1分钟 entry, so the index is the
          // count minus one. A setting of 15 selects index 14, the 15分钟 entry.
          this.tzxComboBoxAdvanceTime.SelectedIndex = ((int) DataExtensions.ConvertStringToInt ( timeString )) - 1;
        }
        else
        {
          // With no setting, index 19 selects the 20分钟 entry.
          this.tzxComboBoxAdvanceTime.SelectedIndex = 19;
        }
        timeString = FrontOfficeParameterSetting.GetDeviceSettingForKey ( FrontOfficeParameterSetting.i_appointment_acquiescere_serve_time );
        if ( timeString != null )
        {
          // Same minutes-to-index rule for the retain time.
          this.tzxComboBoxRetainTime.SelectedIndex = ((int) DataExtensions.ConvertStringToInt ( timeString )) - 1;
        }
        else
        {
          // With no setting, index 29 selects the 30分钟 entry.
          this.tzxComboBoxRetainTime.SelectedIndex = 29;
        }
      }
      else
      {
        // Edit mode depends on the lists filled above, because it selects entries from them by pk.
        this.editReservationModel ();
      }

    }

    /// <summary>
    /// 生成预约编号并设置默认预约时间
    /// </summary>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public void LoadedSubscribeMark()
    {
      //赋值预约编号
      string timestamps = System.DateTime.Now.ToString ( "yyMMddHHmm" );
      // The number is the current time as ten digits (two-digit year down to minute), then Y, then
      // a random value from 1 to 99999, since the upper bound of Random.Next is exclusive. Two
      // numbers made in the same minute differ only in that random part.
      Random ran = new Random ();
      string no = string.Format ( "{0}Y{1}", timestamps, ran.Next ( 1, 100000 ) );
      this.labelSubscribeMark.Content = no;

      // The default start is now plus a configured number of hours, which may be fractional: a
      // setting of 1.5 puts it 90 minutes ahead. Without a setting the start is 30 minutes ahead.
      string time = FrontOfficeParameterSetting.GetDeviceSettingForKey ( FrontOfficeParameterSetting.i_appointment_acquiesce_time );
      if ( !string.IsNullOrEmpty ( time ) )
      {
        double hours = (double) DataExtensions.ConvertStringToDecimal ( time );
        this.dtpStartDate.SelectedDateTime = System.DateTime.Now.AddHours ( hours );
      }
      else
      {
        this.dtpStartDate.SelectedDateTime = System.DateTime.Now.AddHours ( 0.5 );
      }
    }

    /// <summary>
    /// 加载分钟选项
    /// </summary>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public void LoadedTime()
    {
      // Fills 60 entries, 1分钟 to 60分钟, so index i means i+1 minutes. The combos,
      // editReservationModel and the save methods, which strip 分钟 and parse the rest, all depend
      // on this exact text.
      this.TimeList.Clear ();
      for ( int i = 1; i <= 60; i++ )
      {
        string s = i.ToString () + "分钟";
        this.TimeList.Add ( s );
      }
    }

    /// <summary>
    /// 加载区域下的房间
    /// </summary>
    /// <param name="pk">区域主键</param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public void LoadedRoomInfo( int pk )
    {
      // Cleared first, so a branch that assigns nothing leaves no rooms from the previously
      // selected area.
      this.RoomInfoDataList = null;
      if ( pk > 0 )
      {
        List<base_room_Info> roomList = RoomInfoManager.Instance.getCzzlLBListByAreaPK ( pk );
        // For one specific software version, rooms whose i_czlx_pk matches a guest-room type with
        // i_guest_room_rule_pk above 0 are removed before the list is shown.
        if ( PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.客栈云平台旗舰版 )
        {
          var guestRoom = RoomInfoManager.Instance.GetGuestRoomTypeModelList ();
          if ( guestRoom != null && guestRoom.Count > 0 )
          {
            foreach ( var item in guestRoom )
            {
              if ( item.i_guest_room_rule_pk > 0 )
              {
                roomList.RemoveAll ( e => e.i_czlx_pk == item.pk );
              }
            }
            //查询到规则里的房间类型
            this.RoomInfoDataList = roomList;
          }
        }
        else
        {
          this.RoomInfoDataList = roomList;
        }
      }
      else
      {
        this.RoomInfoDataList = null;
      }
    }

    /// <summary>
    /// 会员搜索
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void txt_cardNumberSearch( object sender, SearchEventArgs e )
    {
      // Member lookup applies only with the member option; for a walk-in guest it just shows a
      // warning.
      if ( this.rbtnGuest.IsChecked == true )
      {
        MessageBoxHelper.ShowWarn ( "散客不需要执行会员查找操作!", "提示:" );
      }
      else
      {
        // An empty search box means the card is read from the reader instead. A successful read is
        // then checked by the web member lookup, and if that returns false the search ends without
        // touching the form.
        if ( string.IsNullOrEmpty ( this.txtSearch.Text.Trim () ) )
        {
          //无卡的时候需要读取IC卡
          bool IsRead = ICCardFunction.ReadInfoFromICCard ( true, true );
          if ( IsRead )
          {
            if ( !MemberManager.SelectWebMemberInfo ( QuaviNex.Device.MwrfCard.vipCardID, 1, true ) )
            {
              return;
            }
            this.fastConsumptionUCtrl.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel ( QuaviNex.Device.MwrfCard.vipCardID );
          }
          else
          {
            // A failed card read clears the member.
            this.fastConsumptionUCtrl.MemberData = null;
          }
        }
        else
        {
          bool isCancel = false;
          // Typed text is searched directly. If the search sets isCancel, the user backed out and
          // the form is left as it was.
          this.fastConsumptionUCtrl.MemberData = MemberManager.searchMemberModel ( this.txtSearch.Text.Trim (), this, ref isCancel );
          if ( isCancel )
          {
            return;
          }
        }
        // A member that fails the use-status check is dropped, so the name and phone fields below
        // are cleared rather than filled.
        if ( !MemberManager.Instance.checkMemberUseStatus ( this.fastConsumptionUCtrl.MemberData ) )
        {
          this.fastConsumptionUCtrl.MemberData = null;
        }
        if ( this.fastConsumptionUCtrl.MemberData != null )
        {
          // Name and phone are copied from the member, which satisfies the first two checks in
          // BtnConfirm_Click.
          this.TextBoxName.Text = this.fastConsumptionUCtrl.MemberData.v_name;
          this.TextBoxPhone.Text = this.fastConsumptionUCtrl.MemberData.v_mobile;
        }
        else
        {
          this.TextBoxName.Text = "";
          this.TextBoxPhone.Text = "";
        }
      }
    }

    /// <summary>
    /// 房间选择改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void tzxComboBoxRoomArea_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      // A null area leaves the room list as it is.
      if ( this.SelectRoomAreaModel == null )
      {
        //不做处理 
        return;
      }
      // Reloads the rooms for the newly selected area and moves the room selection to the first
      // entry.
      this.LoadedRoomInfo ( this.SelectRoomAreaModel.pk );
      this.tzxComboBoxRoomInfo.SelectedIndex = 0;
    }


    /// <summary>
    /// rbtnGuest点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void rbtnGuest_Click( object sender, RoutedEventArgs e )
    {
      if ( this.rbtnGuest.IsChecked == true )
      {
        // Switching to walk-in guest drops the loaded member. The save methods also check
        // rbtnMember, so the reservation is stored as 散客 with no member pk.
        this.fastConsumptionUCtrl.MemberData = null;
      }
    }

    /// <summary>
    /// 选择预约项目
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void btnItem_Click( object sender, RoutedEventArgs e )
    {
      // The item dialog gets the current product collection. Only when it reports uflag is that
      // collection replaced with the dialog's own list.
      AppointmentItemWindow window = new AppointmentItemWindow ();
      window.Owner = this;
      window.m_sellProductInfos = this.m_sellProductInfos;
      window.ShowDialog ();
      if ( window.uflag )
      {
        // The old collection is emptied before the field is pointed at the dialog's list, so any
        // other holder of the old collection sees it empty.
        this.m_sellProductInfos.Clear ();
        this.m_sellProductInfos = window.ProductListUCtrl.SellProductInfoList;
      }
    }

    /// <summary>
    /// 预约
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void BtnConfirm_Click( object sender, RoutedEventArgs e )
    {
      // Checks run in order and stop at the first failure: name, phone, a start time not in the
      // past, a salesman when the setting requires one, then room availability.
      if ( string.IsNullOrEmpty ( this.TextBoxName.Text.Trim () ) )
      {
        MessageBoxHelper.ShowWarn ( "未输入预约人姓名!", "提示:" );
        return;
      }

      if ( string.IsNullOrEmpty ( this.TextBoxPhone.Text ) )
      {
        MessageBoxHelper.ShowWarn ( "未输入预约人电话号码!", "提示:" );
        return;
      }

      if ( this.dtpStartDate.SelectedDateTime < System.DateTime.Now )
      {
        MessageBoxHelper.ShowWarn ( "预约时间不得小于当前时间!", "提示:" );
        return;
      }
      string isEmp = FrontOfficeParameterSetting.GetDeviceSettingForKey ( FrontOfficeParameterSetting.i_enable_appointment_select_salesman );
      // The setting is compared with the exact text true. The pk -1 placeholder has already been
      // turned into null by the selection handler, so choosing it fails this check.
      if ( isEmp == "true" && this.StaffDataModel == null )
      {
        MessageBoxHelper.ShowError ( "必须选择销售员!", "提示:" );
        return;
      }
      if ( this.m_RoomTableAppointment )
      {
        // Room booking needs a real room: no selection, or a pk below 1, is refused.
        if ( this.RoomInfoDataModel == null || this.RoomInfoDataModel.pk < 1 )
        {
          MessageBoxHelper.ShowWarn ( "未选中房间编号!", "提示:" );
          return;
        }
        string isTimeout = FrontOfficeParameterSetting.GetDeviceSettingForKey ( FrontOfficeParameterSetting.i_enable_appointment_interva_time );
        #region 是否超时
        string isInterva = FrontOfficeParameterSetting.GetDeviceSettingForKey ( FrontOfficeParameterSetting.i_enable_appointment_interva_time_num );
        List<base_reservation_info> list = null;
        // With the interval setting on, clashes are tested on exact time windows widened by the
        // extra minutes from the interval-number setting. Otherwise any other reservation of the
        // same room on the same day counts as a clash.
        if ( isTimeout == "true" )
        {
          //提前预约时间
          int yyTime = int.Parse ( this.tzxComboBoxAdvanceTime.Text.Replace ( "分钟", "" ) ) + DataExtensions.ConvertStringToInt ( isInterva );
          // The new booking's window runs from its start minus (advance minutes + interval) to its
          // start plus (item minutes + retain minutes + interval). Example: start 14:00, advance
          // 20, interval 10, item 60 and retain 30 give 13:30 to 15:40.
          DateTime start = this.dtpStartDate.SelectedDateTime.AddMinutes ( -yyTime );
          yyTime = int.Parse ( this.TextBoxItemTime.InputValue.ToString () ) + int.Parse ( this.tzxComboBoxRetainTime.Text.Replace ( "分钟", "" ) ) + DataExtensions.ConvertStringToInt ( isInterva );
          DateTime end = this.dtpStartDate.SelectedDateTime.AddMinutes ( yyTime );

          // Only reservations in that window are fetched; they are then narrowed to the selected
          // room below.
          list = ReserveManager.Instance.getAllDdxxListByJGCondition ( start, end );
          if ( list != null && list.Count > 0 )
          {
            DateTime reserveStart = System.DateTime.Now;
            DateTime reserveEnd = System.DateTime.Now;
            foreach ( base_reservation_info info in list )
            {
              //相同预约单不做操作
              if ( this.m_ReservationModel != null && this.m_ReservationModel.pk == info.pk )
              {
                // The reservation being edited comes back in the list itself and must not clash
                // with its own old slot.
                continue;
              }
              if ( this.RoomInfoDataModel.pk == info.i_room_pk.GetValueOrDefault () )
              {
                reserveStart = info.t_yd_time.Value.AddMinutes ( -info.i_tqylfz.Value );
                // An existing booking's window runs from its time minus i_tqylfz to its time plus
                // i_ydscfz and i_ycfz, with no interval added. The test flags it when it holds the
                // new start, holds the new end, or lies wholly inside the new window. In the
                // example above, a booking at 15:00 with 20 advance minutes starts at 14:40,
                // inside 13:30 to 15:40, so it is refused.
                reserveEnd = info.t_yd_time.Value.AddMinutes ( info.i_ydscfz.Value + info.i_ycfz.Value );
                //开始小于大于并且结束也是时间在区域内
                if ( reserveStart <= start && reserveEnd >= start || reserveStart <= end && reserveEnd >= end || ( reserveStart >= start && reserveEnd <= end ) )
                {
                  MessageBoxHelper.ShowError ( "该区域时间段已有预约,不可重复预约:" + this.RoomInfoDataModel.v_no + "号房间!", "提示:" );
                  return;
                }
              }
            }
          }
        }
        else
        {
          DateTime dateTime = this.dtpStartDate.SelectedDateTime;
          // The whole calendar day of the chosen start is searched, from midnight to the next
          // midnight.
          DateTime start = dateTime.Date;
          DateTime end = start.AddDays ( 1 );
          list = ReserveManager.Instance.getAllDdxxListByCondition ( start, end );
          if ( list != null && list.Count > 0 )
          {
            foreach ( base_reservation_info info in list )
            {
              //相同预约单不做操作
              if ( this.m_ReservationModel != null && this.m_ReservationModel.pk == info.pk )
              {
                continue;
              }
              if ( this.RoomInfoDataModel.pk == info.i_room_pk.GetValueOrDefault () )
              {
                // Any other booking of the same room that day blocks the save, whatever its times.
                MessageBoxHelper.ShowError ( "该区域时间段已有预约,不可重复预约:" + this.RoomInfoDataModel.v_no + "号房间!", "提示:" );
                return;
              }
            }
          }
        }
        #endregion
      }


      bool isTrue = false;
      // isAdd is taken before saving because addReservationModel assigns m_ReservationModel even
      // when the save later fails.
      bool isAdd = this.m_ReservationModel == null;
      if ( this.m_ReservationModel == null )
      {
        isTrue = this.addReservationModel ();
      }
      else
      {
        isTrue = this.upDataReservationModel ();
      }
      if ( !isTrue )
      {
        MessageBoxHelper.ShowError ( "预约办理失败!", "提示:" );
        if ( isAdd )
        {
          // Resetting to null keeps the next confirm on the add path instead of updating a record
          // that was never stored.
          this.m_ReservationModel = null;
        }
      }
      else
      {
        // DialogResult tells the opener the reservation was saved. The message, SMS and log that
        // follow all use the saved m_ReservationModel and the form values.
        this.DialogResult = true;
        //消息提示框
        MessageBoxHelper.ShowError ( "预约办理成功!", "提示:" );
        //发送通知预约短信
        SMSFunctionManager.SendSMSNofityForReserve ( this.m_ReservationModel );
        //插入系统日志
        string str = string.Format ( "预约操作，员工姓名:{0}, 员工账号:{1}, 客户姓名:{2}, 电话{3}, 人数:{4}, 预约编号:{5}", PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no, this.TextBoxName.Text.Trim (), this.TextBoxPhone.Text, this.TextBoxPeople.Text, this.labelSubscribeMark.Content );
        SystemLogger.InsertLoggerToSystem ( Constants.L_Reservation, str, 0 );
        // When an edited reservation moved to a different room number, the old number is taken out
        // of PublicVariables.pkList.
        if ( !string.IsNullOrEmpty ( this.m_roomNo ) && this.RoomInfoDataModel != null && this.m_roomNo != RoomInfoDataModel.v_no )
        {
          PublicVariables.pkList.Remove ( this.m_roomNo );
        }
        PublicVariables.pkListIsLock ( null );
        this.Close ();

      }
    }

    /// <summary>
    /// 添加数据
    /// </summary>
    /// <returns></returns>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public bool addReservationModel()
    {
      // Quantity 1 and discount 100 are fixed for the single item row, and the after-discount
      // price is copied unchanged from the retail price.
      int quantity = 1;
      decimal Discount = 100;
      bool isTrue = false;
      // All rows are written in one transaction. Any exception rolls it back and the method
      // returns false.
      using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn ())
      {
        using (DbContextTransaction dbTran = db.Database.BeginTransaction ())
        {
          try
          {
            //添加预约表
            var resInfo = new base_reservation_info ();
            // The number on the label becomes the reservation's v_no and also links the item row
            // to it through v_yyh_no.
            resInfo.v_no = this.labelSubscribeMark.Content.ToString ();
            resInfo.v_yd_name = this.TextBoxName.Text;
            resInfo.v_yd_mobile = this.TextBoxPhone.Text;
            // TextBoxPeople and TextBoxItemTime are parsed as whole numbers, so a value that does
            // not parse throws and lands in the rollback below.
            resInfo.i_people = int.Parse ( TextBoxPeople.InputValue.ToString () );
            resInfo.t_create_time = System.DateTime.Now;
            resInfo.t_yd_time = this.dtpStartDate.SelectedDateTime;
            // The minute combos hold text such as 20分钟, so the suffix is removed before parsing.
            resInfo.i_tqylfz = int.Parse ( this.tzxComboBoxAdvanceTime.Text.Replace ( "分钟", "" ) );
            resInfo.i_ycfz = int.Parse ( this.tzxComboBoxRetainTime.Text.Replace ( "分钟", "" ) );
            resInfo.i_ydscfz = int.Parse ( TextBoxItemTime.InputValue.ToString () );
            resInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
            resInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
            resInfo.i_yd_order_status = 1;
            // Starts as a walk-in guest (type 0, 散客). It becomes type 1, with the member's pk and
            // name, only when a member is loaded and the member option is checked.
            resInfo.i_type = 0;
            resInfo.v_member_name = "散客";
            resInfo.v_yd_item_name = "";
            if ( this.SelectServeItemModel != null && this.SelectServeItemModel.pk > 0 )
            {
              resInfo.v_yd_item_name = SelectServeItemModel.v_name;
            }
            // Receptionist and salesman are stored only when one is selected; the placeholder was
            // already turned into null by the selection handlers.
            if ( this.EmpDataModel != null )
            {
              resInfo.i_reception_pk = this.EmpDataModel.pk;
              resInfo.v_reception_name = this.EmpDataModel.v_name;
            }
            if ( this.StaffDataModel != null )
            {
              resInfo.i_salesman_pk = this.StaffDataModel.pk;
              resInfo.v_salesman_name = this.StaffDataModel.v_name;
            }
            if ( this.fastConsumptionUCtrl.MemberData != null && this.rbtnMember.IsChecked.GetValueOrDefault () )
            {
              resInfo.i_member_pk = this.fastConsumptionUCtrl.MemberData.pk;
              resInfo.v_member_name = this.fastConsumptionUCtrl.MemberData.v_name;
              resInfo.i_type = 1;
            }

            if ( this.SelectRoomAreaModel != null && this.SelectRoomAreaModel.pk > 0 )
            {
              resInfo.i_room_area_pk = this.SelectRoomAreaModel.pk;
              resInfo.v_room_area_name = this.SelectRoomAreaModel.v_name;
            }
            if ( this.RoomInfoDataModel != null && this.RoomInfoDataModel.pk > 0 )
            {
              resInfo.i_room_pk = this.RoomInfoDataModel.pk;
              resInfo.v_room_no = this.RoomInfoDataModel.v_no;
              resInfo.v_room_name = this.RoomInfoDataModel.v_name;
            }
            // m_ReservationModel is pointed at the new record here, so the upload and
            // BtnConfirm_Click use it; BtnConfirm_Click resets it if the save fails.
            db.base_reservation_info.Add ( resInfo );
            //赋值定义模型
            this.m_ReservationModel = resInfo;
            // itemItems holds the same item rows added to the context, so they can be sent with
            // the upload.
            List<base_reservation_Item> itemItems = new List<base_reservation_Item> ();
            base_reservation_Item resItemInfo = null;
            if ( this.SelectServeItemModel != null && this.SelectServeItemModel.pk > 0 )
            {
              resItemInfo = new base_reservation_Item ();
              resItemInfo.v_yyh_no = this.labelSubscribeMark.Content.ToString ();
              resItemInfo.i_good_pk = this.SelectServeItemModel.pk;
              resItemInfo.v_good_no = this.SelectServeItemModel.v_no;
              resItemInfo.v_good_name = this.SelectServeItemModel.v_name;
              resItemInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
              resItemInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
              resItemInfo.i_type = 0;
              resItemInfo.t_create_time = System.DateTime.Now;
              resItemInfo.v_guid = System.Guid.NewGuid ().ToString ();
              resItemInfo.v_strCommissionStaff = "";
              resItemInfo.f_quantity = quantity;
              resItemInfo.f_price = SelectServeItemModel.f_retail_price;
              resItemInfo.f_integral = 0;
              resItemInfo.f_discount = Discount;
              resItemInfo.f_afterDiscountPrice = SelectServeItemModel.f_retail_price;
              db.base_reservation_Item.Add ( resItemInfo );
              itemItems.Add ( resItemInfo );
            }

            //判断是否开启数据上传
            if ( WebServiceManager.Instance.isAllowUpload () && this.m_ReservationModel != null )
            {
              // When uploading is enabled it runs before SaveChanges. A failed upload shows the
              // reason and returns false with the transaction uncommitted, so it is rolled back
              // when disposed and nothing is stored locally.
              string error = "";
              isTrue = WebServiceManager.Instance.webReservationInfo ( this.m_ReservationModel, itemItems, out error );
              if ( !isTrue )
              {
                MessageBoxHelper.ShowError ( "远程上传失败原因：" + error, "提示:" );
                return false;
              }
            }

            // Reached only when uploading is off or has succeeded; the commit makes the
            // reservation and its item row permanent.
            db.SaveChanges ();
            dbTran.Commit ();
            isTrue = true;
            //未开启数据上传时判断是否开启老板助手数据上传
            if ( !WebServiceManager.Instance.isAllowUpload () && WebServiceManager.Instance.isBossAllowUpload () && this.m_ReservationModel != null )
            {
              // BossReservationInfo runs only when the main upload is off, after the commit, and
              // its outcome does not change the return value.
              WebServiceManager.Instance.BossReservationInfo ( this.m_ReservationModel.v_no );
            }
          }
          catch ( Exception ex )
          {
            // Any exception rolls the transaction back, and the method returns whatever isTrue
            // held at that point.
            dbTran.Rollback ();
          }
        }
      }
      return isTrue;
    }

    /// <summary>
    /// 修改预约
    /// </summary>
    /// <returns></returns>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public bool upDataReservationModel()
    {
      int quantity = 1;
      decimal Discount = 100;
      bool isTrue = false;
      // The edited record is the window's own m_ReservationModel object. It is changed in memory
      // first and then attached to this fresh context.
      using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn ())
      {
        using (DbContextTransaction dbTran = db.Database.BeginTransaction ())
        {
          try
          {
            //修改预约表
            this.m_ReservationModel.v_yd_name = this.TextBoxName.Text;
            this.m_ReservationModel.v_yd_mobile = this.TextBoxPhone.Text;
            this.m_ReservationModel.i_people = int.Parse ( TextBoxPeople.InputValue.ToString () );
            // The creation time is overwritten with the current time on every edit.
            this.m_ReservationModel.t_create_time = System.DateTime.Now;
            this.m_ReservationModel.t_yd_time = this.dtpStartDate.SelectedDateTime;
            this.m_ReservationModel.i_tqylfz = int.Parse ( this.tzxComboBoxAdvanceTime.Text.Replace ( "分钟", "" ) );
            this.m_ReservationModel.i_ycfz = int.Parse ( this.tzxComboBoxRetainTime.Text.Replace ( "分钟", "" ) );
            this.m_ReservationModel.i_ydscfz = int.Parse ( TextBoxItemTime.InputValue.ToString () );
            this.m_ReservationModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            this.m_ReservationModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            this.m_ReservationModel.i_yd_order_status = 1;
            // The type is reset to 0 here and set back to 1 only when a member is selected, so
            // switching to guest clears the member flag, pk and name.
            this.m_ReservationModel.i_type = 0;
            this.m_ReservationModel.v_yd_item_name = "";
            if ( this.SelectServeItemModel != null && this.SelectServeItemModel.pk > 0 )
            {
              this.m_ReservationModel.v_yd_item_name = SelectServeItemModel.v_name;
            }
            // Unlike the add path, each optional selection here has an else branch that clears the
            // stored value. Removing a receptionist, salesman, area or room in the form therefore
            // removes it from the record.
            if ( this.EmpDataModel != null )
            {
              this.m_ReservationModel.i_reception_pk = this.EmpDataModel.pk;
              this.m_ReservationModel.v_reception_name = this.EmpDataModel.v_name;
            }
            else
            {
              this.m_ReservationModel.i_reception_pk = null;
              this.m_ReservationModel.v_reception_name = null;
            }
            if ( this.StaffDataModel != null )
            {
              this.m_ReservationModel.i_salesman_pk = this.StaffDataModel.pk;
              this.m_ReservationModel.v_salesman_name = this.StaffDataModel.v_name;
            }
            else
            {
              this.m_ReservationModel.i_salesman_pk = null;
              this.m_ReservationModel.v_salesman_name = null;
            }
            if ( this.fastConsumptionUCtrl.MemberData != null && this.rbtnMember.IsChecked.GetValueOrDefault () )
            {
              this.m_ReservationModel.i_member_pk = this.fastConsumptionUCtrl.MemberData.pk;
              this.m_ReservationModel.v_member_name = this.fastConsumptionUCtrl.MemberData.v_name;
              this.m_ReservationModel.i_type = 1;
            }
            else
            {
              // A guest reservation stores member pk 0 and the name 散客.
              this.m_ReservationModel.i_member_pk = 0;
              this.m_ReservationModel.v_member_name = "散客";
            }

            if ( this.SelectRoomAreaModel != null && this.SelectRoomAreaModel.pk > 0 )
            {
              this.m_ReservationModel.i_room_area_pk = this.SelectRoomAreaModel.pk;
              this.m_ReservationModel.v_room_area_name = this.SelectRoomAreaModel.v_name;
            }
            else
            {
              this.m_ReservationModel.i_room_area_pk = null;
              this.m_ReservationModel.v_room_area_name = null;
            }
            if ( this.RoomInfoDataModel != null && this.RoomInfoDataModel.pk > 0 )
            {
              this.m_ReservationModel.i_room_pk = this.RoomInfoDataModel.pk;
              this.m_ReservationModel.v_room_no = this.RoomInfoDataModel.v_no;
              this.m_ReservationModel.v_room_name = this.RoomInfoDataModel.v_name;
            }
            else
            {
              this.m_ReservationModel.i_room_pk = null;
              this.m_ReservationModel.v_room_no = null;
              this.m_ReservationModel.v_room_name = null;
            }

            //修改数据中内容
            db.base_reservation_info.Attach ( this.m_ReservationModel );
            // Attaching and marking the entity Modified makes SaveChanges update every column of
            // the row, not only the changed ones.
            db.Entry ( this.m_ReservationModel ).State = System.Data.Entity.EntityState.Modified;

            //清除子表数据
            List<base_reservation_Item> itemList = db.base_reservation_Item.Where ( e => e.v_yyh_no == this.m_ReservationModel.v_no ).ToList ();
            // All item and base_reservation_com rows tied to this reservation number are deleted,
            // and at most one item row is added back. The record ends up with only the currently
            // selected service item.
            db.base_reservation_Item.RemoveRange ( itemList );
            List<base_reservation_com> comList = db.base_reservation_com.Where ( e => e.v_yyh_no == this.m_ReservationModel.v_no ).ToList ();
            db.base_reservation_com.RemoveRange ( comList );
            base_reservation_Item resItemInfo = null;
            if ( this.SelectServeItemModel != null && this.SelectServeItemModel.pk > 0 )
            {
              resItemInfo = new base_reservation_Item ();
              // In edit mode the label shows the stored v_no, so the new row links back to the
              // same reservation.
              resItemInfo.v_yyh_no = this.labelSubscribeMark.Content.ToString ();
              resItemInfo.i_good_pk = this.SelectServeItemModel.pk;
              resItemInfo.v_good_no = this.SelectServeItemModel.v_no;
              resItemInfo.v_good_name = this.SelectServeItemModel.v_name;
              resItemInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
              resItemInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
              resItemInfo.i_type = 0;
              resItemInfo.t_create_time = System.DateTime.Now;
              resItemInfo.v_guid = System.Guid.NewGuid ().ToString ();
              resItemInfo.v_strCommissionStaff = "";
              resItemInfo.f_quantity = quantity;
              resItemInfo.f_price = SelectServeItemModel.f_retail_price;
              resItemInfo.f_integral = 0;
              resItemInfo.f_discount = Discount;
              resItemInfo.f_afterDiscountPrice = SelectServeItemModel.f_retail_price;
              db.base_reservation_Item.Add ( resItemInfo );
            }
            // The update, the deletions and the new item row are saved together and committed
            // once.
            db.SaveChanges ();
            dbTran.Commit ();
            isTrue = true;
            //判断是否开启老板助手数据上传
            if ( WebServiceManager.Instance.isBossAllowUpload () )
            {
              // Unlike the add path, BossReservationInfo runs whenever it is enabled, and editing
              // has no main-upload step.
              WebServiceManager.Instance.BossReservationInfo ( this.m_ReservationModel.v_no );
            }
          }
          catch ( Exception ex )
          {
            // Any exception rolls the transaction back. The in-memory m_ReservationModel still
            // carries the edited values.
            dbTran.Rollback ();
          }
        }
      }
      return isTrue;
    }

    /// <summary>
    /// 修改模式
    /// </summary>
    [MethodImpl (MethodImplOptions.NoInlining)]
    public void editReservationModel()
    {
      // Requires m_ReservationModel to be set. A member pk above 0 reloads the member profile;
      // otherwise the guest option is checked.
      if ( this.m_ReservationModel.i_member_pk > 0 )
      {
        this.fastConsumptionUCtrl.MemberData = MemberProfileManager.Instance.getZLModel ( this.m_ReservationModel.i_member_pk.Value );
      }
      else
      {
        this.rbtnGuest.IsChecked = true;
      }
      // Showing the stored number on the label keeps v_no unchanged when saving and lets the
      // re-added item row link to it.
      this.labelSubscribeMark.Content = this.m_ReservationModel.v_no;
      this.TextBoxName.Text = this.m_ReservationModel.v_yd_name;
      this.TextBoxPhone.Text = this.m_ReservationModel.v_yd_mobile;
      this.TextBoxPeople.Text = this.m_ReservationModel.i_people.ToString ();
      // The area is selected by matching pk in RoomAreaDataList. A reservation without an area
      // matches no entry and selects nothing.
      this.tzxComboBoxRoomArea.SelectedItem = this.RoomAreaDataList.FirstOrDefault ( e => e.pk == this.m_ReservationModel.i_room_area_pk );
      // Rooms are loaded directly from the stored area pk, and then the stored room is matched by
      // pk. With no area, GetValueOrDefault gives 0 and the room list stays null.
      this.LoadedRoomInfo ( this.m_ReservationModel.i_room_area_pk.GetValueOrDefault () );
      if ( this.RoomInfoDataList != null && this.RoomInfoDataList.Count > 0 )
      {
        this.tzxComboBoxRoomInfo.SelectedItem = this.RoomInfoDataList.FirstOrDefault ( e => e.pk == this.m_ReservationModel.i_room_pk );
      }

      this.dtpStartDate.SelectedDateTime = this.m_ReservationModel.t_yd_time.Value;
      // Stored minutes are turned back into the 分钟 text so they match a TimeList entry; a value
      // outside 1 to 60 matches none.
      this.tzxComboBoxAdvanceTime.SelectedItem = this.m_ReservationModel.i_tqylfz.ToString () + "分钟";
      this.tzxComboBoxRetainTime.SelectedItem = this.m_ReservationModel.i_ycfz.ToString () + "分钟";
      this.TextBoxItemTime.Text = this.m_ReservationModel.i_ydscfz.ToString ();
      if ( this.m_sellProductInfos != null && this.m_sellProductInfos.Count > 0 )
      {
        // The service item comes from the first entry of m_sellProductInfos, matched by pk in
        // ServeItemModelList. An empty collection leaves the selection unchanged.
        int pk = this.m_sellProductInfos.FirstOrDefault ().Pk;
        if ( pk > 0 )
        {
          this.SelectServeItemModel = this.ServeItemModelList.FirstOrDefault ( e => e.pk == pk );
        }
      }
      // Remembers the original room number for the room-change check after a successful save in
      // BtnConfirm_Click.
      m_roomNo = this.m_ReservationModel.v_room_no;
      // Both employee combos are set by matching stored pks against StaffDataList, which at this
      // point is still the full employee list.
      this.ComboBoxAssign.SelectedItem = this.StaffDataList.Where ( e => e.pk == this.m_ReservationModel.i_reception_pk ).FirstOrDefault ();
      this.tzxSearchComboBoxEx.SelectedItem = this.StaffDataList.Where ( e => e.pk == this.m_ReservationModel.i_salesman_pk ).FirstOrDefault ();
    }

    /// <summary>
    /// 销售员 员工选中处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void tzxSearchComboBoxEx_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      // Choosing the pk -1 placeholder clears StaffDataModel. Saving then treats it as no
      // salesman, and the required-salesman check refuses it.
      if ( this.StaffDataModel == null )
      {
        return;
      }
      if ( this.StaffDataModel.pk == -1 )
      {
        this.StaffDataModel = null;
      }
    }

    /// <summary>
    /// 接待员工选中处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImpl (MethodImplOptions.NoInlining)]
    private void ComboBoxAssign_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      // Choosing the pk -1 placeholder clears EmpDataModel. No receptionist is stored on add, and
      // the stored one is cleared on update.
      if ( this.EmpDataModel == null )
      {
        return;
      }
      if ( this.EmpDataModel.pk == -1 )
      {
        this.EmpDataModel = null;
      }
    }

    #endregion
  }
}
