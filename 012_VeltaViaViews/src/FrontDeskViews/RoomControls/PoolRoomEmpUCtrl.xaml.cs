/*
 * Drives a front-desk side panel for one room or table, with four tabs: technician status, the
 * equipment rental catalog, hung (pending) orders and today's reservations. The control binds to
 * itself, so each list is an ObservableCollection property that the load methods clear and refill
 * from manager singletons. After each refill, the previous pick is selected again by key from an
 * m_ field that the grid selection handlers update. Buttons check the current selection and then
 * either hand the action to the host through the public delegate fields, or update reservation and
 * rental records directly, write a system log entry and reload. Room-specific views depend on
 * m_roomInfoModel, which only loeadPendingOrderInfo and loeadEquipmentRentoutInfo set, so the host
 * has to call one of them before the pending-order tab or the rental-record refresh can show a
 * room's data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Common;
using QuaviNex.Log;
using ElmeVia.Modules.EmployeeManagerMCB;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.ReserveManagement;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.VersionManager;
using VeltaVia.Views.BackgroundViews.BaseInfo.EquipmentManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{


    /// <summary>
    /// PoolRoomEmpUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PoolRoomEmpUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Host callback for the three technician buttons. The int passed is 0 from the start
        /// button, 1 from the end button and 2 from the cancel button. While this is null, those
        /// buttons only check the selection and do nothing else.
        /// </summary>
        public PoolRoomEmpDelegate poolRoomEmpDelegate = null;

        /// <summary>
        /// Tells the host which pending-order action was requested through
        /// poolRoomPendingOrderDelegate. Each of the four buttons in the pending-order region sends
        /// one of the first four values.
        /// </summary>
        public enum PendingOrderType
        {
            PendingOrderBill,
            RecoverOrderBill,
            TransferAccountsBill,
            PendingOrderCheck,
            /// <summary>
            /// 开始设备租赁
            /// </summary>
            EquipmentStartRentout,
            /// <summary>
            /// 结束设备租赁
            /// </summary>
            EquipmentEndRentout,
            /// <summary>
            /// 归还设备
            /// </summary>
            EquipmentCancelRentout
        }
        /// <summary>
        /// Receives the selected PendingOrderBillInfo and the action. For PendingOrderBill the info
        /// is null, because creating a hung order needs no selected row.
        /// </summary>
        public PoolRoomPendingOrderDelegate poolRoomPendingOrderDelegate = null;
        /// <summary>
        /// Receives the equipment catalog entry (base_equipment_rentout), not a rental record.
        /// Starting a rental is left entirely to the host.
        /// </summary>
        public EquipmentRentoutDelegate equipmentRentoutDelegate = null;

        #region 数据绑定
        public delegate void PoolRoomEmpDelegate(EmpInfoModelClass empInfoModel, int type);

        public delegate void PoolRoomPendingOrderDelegate(PendingOrderBillInfo pendingOrderBillInfo, PendingOrderType type);
        public delegate void EquipmentRentoutDelegate(GarviTro.base_equipment_rentout equipmentRentout);
        /// <summary>
        /// Signature used by btnexecuteReserve_Click. The product list is built from the
        /// reservation's unexecuted items by editReservationItemModel.
        /// </summary>
        public delegate void AppointmentDalegate(base_reservation_info model, ObservableCollection<SellProductInfoModel> SellProductlist);


        /// <summary>
        /// Raised by every bound property setter below. Because the constructor sets DataContext to
        /// this, XAML bindings to these property names pick up replaced values.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The load methods call Clear and Add on the existing collection instead of assigning a
        /// new one. The setter does not run during a reload; the UI updates through the
        /// collection's own change notifications.
        /// </summary>
        private ObservableCollection<EmpInfoModelClass> _EmpInfoModelsList = new ObservableCollection<EmpInfoModelClass>();
        public ObservableCollection<EmpInfoModelClass> EmpInfoModelsList
        {
            get { return this._EmpInfoModelsList; }
            set
            {
                this._EmpInfoModelsList = value;
                this.OnPropertyChanged("EmpInfoModelsList");
            }
        }
        private ObservableCollection<BillOrderTimeRule> _BillOrderTimeRulesList = new ObservableCollection<BillOrderTimeRule>();
        public ObservableCollection<BillOrderTimeRule> BillOrderTimeRulesList
        {
            get { return this._BillOrderTimeRulesList; }
            set
            {
                this._BillOrderTimeRulesList = value;
                this.OnPropertyChanged("BillOrderTimeRulesList");
            }
        }

        private ObservableCollection<PendingOrderBillInfo> _PendingOrderBillInfoList = new ObservableCollection<PendingOrderBillInfo>();
        public ObservableCollection<PendingOrderBillInfo> PendingOrderBillInfoList
        {
            get { return this._PendingOrderBillInfoList; }
            set
            {
                this._PendingOrderBillInfoList = value;
                this.OnPropertyChanged("PendingOrderBillInfoList");
            }
        }


        /// <summary>
        /// Current row of the pending-order grid. The recover, transfer and checkout buttons act on
        /// it, and its selection handler copies it into m_PendingOrderBillInfo so that a reload can
        /// select it again.
        /// </summary>
        private PendingOrderBillInfo _SelectPendingOrderBillInfo;
        public PendingOrderBillInfo SelectPendingOrderBillInfo
        {
            get { return this._SelectPendingOrderBillInfo; }
            set
            {
                this._SelectPendingOrderBillInfo = value;
                this.OnPropertyChanged("SelectPendingOrderBillInfo");
            }
        }

        /// <summary>
        /// Backing store for ReservationDataList. LoadReservationInfos refills it with status-1
        /// reservations only.
        /// </summary>
        public ObservableCollection<ReserveInfoModel> reservationDataList = new ObservableCollection<ReserveInfoModel>();
        public ObservableCollection<ReserveInfoModel> ReservationDataList
        {
            get { return this.reservationDataList; }
            set
            {
                this.reservationDataList = value;
                this.OnPropertyChanged("ReservationDataList");
            }
        }
        private ReserveInfoModel _SelectReservationData;
        public ReserveInfoModel SelectReservationData
        {
            get { return this._SelectReservationData; }
            set
            {
                this._SelectReservationData = value;
                this.OnPropertyChanged("SelectReservationData");
            }
        }

        private EmpInfoModelClass _SelectEmpInfoModels;
        public EmpInfoModelClass SelectEmpInfoModels
        {
            get { return this._SelectEmpInfoModels; }
            set
            {
                this._SelectEmpInfoModels = value;
                this.OnPropertyChanged("SelectEmpInfoModels");
            }

        }


        /// <summary>
        /// Bound selection for the technician time-rule grid. tzxDataGridEmpJSType_SelectionChanged
        /// resets it to null.
        /// </summary>
        private BillOrderTimeRule _SelectOrderEmpTimeRules;
        public BillOrderTimeRule SelectOrderEmpTimeRules
        {
            get { return this._SelectOrderEmpTimeRules; }
            set
            {
                this._SelectOrderEmpTimeRules = value;
                this.OnPropertyChanged("SelectOrderEmpTimeRules");
            }
        }


        private ObservableCollection<EquipmentManagerClass> _EquipmentManagerList = new ObservableCollection<EquipmentManagerClass>();
        public ObservableCollection<EquipmentManagerClass> EquipmentManagerList
        {
            get { return this._EquipmentManagerList; }
            set
            {
                this._EquipmentManagerList = value;
                this.OnPropertyChanged("EquipmentManagerList");
            }
        }



        private EquipmentManagerClass _SelectEquipmentModel;
        public EquipmentManagerClass SelectEquipmentModel
        {
            get { return this._SelectEquipmentModel; }
            set
            {
                this._SelectEquipmentModel = value;
                this.OnPropertyChanged("SelectEquipmentModel");
            }
        }


        private ObservableCollection<EquipmentRentoutInfo> _EquipmentRentoutInfosList = new ObservableCollection<EquipmentRentoutInfo>();
        public ObservableCollection<EquipmentRentoutInfo> EquipmentRentoutInfosList
        {
            get { return this._EquipmentRentoutInfosList; }
            set
            {
                this._EquipmentRentoutInfosList = value;
                this.OnPropertyChanged("EquipmentRentoutInfosList");
            }
        }

        /// <summary>
        /// Selected rental record for the current room. The end and delete buttons read and change
        /// its EquipmentRecordModel.
        /// </summary>
        private EquipmentRentoutInfo _EquipmentRentoutInfo = null;
        public EquipmentRentoutInfo EquipmentRentoutInfo
        {
            get { return this._EquipmentRentoutInfo; }
            set
            {
                this._EquipmentRentoutInfo = value;
                this.OnPropertyChanged("EquipmentRentoutInfo");
            }
        }
        #endregion


        /// <summary>
        /// Automatic staff management switch, read from the device setting in LoadServerInfos. Only
        /// the value 1 turns on the detailed status logic there. If the setting comes back null,
        /// the value from the previous load, or 0, stays in force.
        /// </summary>
        private int _StaffState = 0;

        /// <summary>
        /// When true, executing a reservation requires a room, and the status change is left to the
        /// host. When false, the reservation is marked 2 and saved here. Cancelling only clears
        /// ReserveTableManager.s_reservationKeys when this is true.
        /// </summary>
        public bool m_RoomTableAppointment = true;
        public AppointmentDalegate appointmentDalegate = null;
        /// <summary>
        /// m_pitchOnUserCtrl and the m_ fields below keep the user's last real pick in each grid. A
        /// reload matches the new rows against it by pk or order number. m_roomInfoModel is instead
        /// the room last passed to the room-specific load methods.
        /// </summary>
        private EmpInfoModelClass m_pitchOnUserCtrl = null;
        private ReserveInfoModel m_ReserveInfoModel = null;
        private base_room_Info m_roomInfoModel = null;
        private PendingOrderBillInfo m_PendingOrderBillInfo = null;
        private EquipmentManagerClass m_pitchOnEquipment = null;
        private EquipmentRentoutInfo m_pitchOnEquipmentRent = null;

        /// <summary>
        /// The null check covers the case where nothing has subscribed yet, such as before bindings
        /// attach.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 构造函数
        /// <summary>
        /// Setting DataContext to the control itself makes the properties declared above the
        /// binding source for the XAML.
        /// </summary>
        public PoolRoomEmpUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion

        #region 加载界面
        /// <summary>
        /// Tab index 0 shows technicians, 1 the equipment catalog, 2 hung orders and 3
        /// reservations. Only the matching grid is made visible, and that tab's data is reloaded
        /// from the store on every switch. Tab 2 uses the remembered room, so with "this table"
        /// checked and no room passed in yet, it shows an empty list.
        /// </summary>
        private void TabControlsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TabControlsType.SelectedIndex == 0)
            {
                gridPoolTab.Visibility = Visibility.Visible;
                gridEquipmentTab.Visibility = Visibility.Hidden;
                gridReserve.Visibility = Visibility.Hidden;
                gridPendingOrder.Visibility = Visibility.Hidden;
                LoadServerInfos();
            }
            else if (TabControlsType.SelectedIndex == 1)
            {
                gridPoolTab.Visibility = Visibility.Hidden;
                gridEquipmentTab.Visibility = Visibility.Visible;
                gridReserve.Visibility = Visibility.Hidden;
                gridPendingOrder.Visibility = Visibility.Hidden;
                LoadEquipmentRentInfos();
            }
            else if (TabControlsType.SelectedIndex == 2)
            {
                gridPoolTab.Visibility = Visibility.Hidden;
                gridEquipmentTab.Visibility = Visibility.Hidden;
                gridReserve.Visibility = Visibility.Hidden;
                gridPendingOrder.Visibility = Visibility.Visible;
                loeadPendingOrderInfo(m_roomInfoModel);
            }
            else if (TabControlsType.SelectedIndex == 3)
            {
                gridPoolTab.Visibility = Visibility.Hidden;
                gridEquipmentTab.Visibility = Visibility.Hidden;
                gridReserve.Visibility = Visibility.Visible;
                gridPendingOrder.Visibility = Visibility.Hidden;
                LoadReservationInfos();
            }
        }

        /// <summary>
        /// 加载设备租赁数据
        /// </summary>
        private void LoadEquipmentRentInfos()
        {
            // Builds the rentable equipment catalog, not the room's rental records. The price text
            // depends on i_type. For example, with i_type 0, f_minute_price 5 and i_minute_time
            // 30, the text is "¥5.00/30分钟". With any other i_type and f_every_price 20, it is
            // "¥20.00/每次". The "¥" is copied literally by the custom numeric format. The price
            // field used must hold a value, since .Value is read without a check.
            this.EquipmentManagerList.Clear();
            List<GarviTro.base_equipment_rentout> equipmentRentoutModels = EquipmentRentoutManager.Instance.GetEquipmentModelList();
            if (equipmentRentoutModels != null && equipmentRentoutModels.Count > 0)
            {
                EquipmentManagerClass equipmentManagerClass;
                foreach (GarviTro.base_equipment_rentout equipmentModel in equipmentRentoutModels)
                {
                    equipmentManagerClass = new EquipmentManagerClass();
                    equipmentManagerClass.EquipmentInfoModel = equipmentModel;
                    if (equipmentModel.i_type == 0)
                    {
                        equipmentManagerClass.EquipmentRentoutPrice = equipmentModel.f_minute_price.Value.ToString("¥0.00") + "/" + equipmentModel.i_minute_time + "分钟";
                    }
                    else
                    {
                        equipmentManagerClass.EquipmentRentoutPrice = equipmentModel.f_every_price.Value.ToString("¥0.00") + "/每次";
                    }
                    this.EquipmentManagerList.Add(equipmentManagerClass);
                }

                // Selects the previous pick again by pk. If that equipment is no longer returned,
                // the selection becomes null instead of falling back to the first row. When the
                // store returns no rows, the list stays empty and this selection code is skipped.
                if (this.m_pitchOnEquipment != null)
                {
                    this.SelectEquipmentModel = EquipmentManagerList.Where(a => a.EquipmentInfoModel.pk == this.m_pitchOnEquipment.EquipmentInfoModel.pk).FirstOrDefault();
                }
                else
                {
                    this.SelectEquipmentModel = EquipmentManagerList.FirstOrDefault();
                }

            }
        }

        /// <summary>
        /// The tab handler is attached here, after the first loads. Technicians, reservations and
        /// the equipment catalog are filled at once. Hung orders and rental records are not loaded
        /// here because they need a room from the host.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.TabControlsType.SelectionChanged += TabControlsType_SelectionChanged;
            LoadServerInfos();
            LoadReservationInfos();
            LoadEquipmentRentInfos();
        }

        /// <summary>
        /// Public refresh for the host. It reloads the same three room-independent lists as
        /// UserControl_Loaded and leaves hung orders and rental records alone.
        /// </summary>
        public void loeadPoolRoomInfo()
        {
            LoadServerInfos();
            LoadReservationInfos();
            LoadEquipmentRentInfos();
        }
        #endregion

        #region 加载预约信息
        /// <summary>
        /// 加载预约信息
        /// </summary>
        private void LoadReservationInfos()
        {
            try
            {
                ReservationDataList.Clear();
                // DateTime.Today is midnight of the current day. This start-of-day value is what
                // the manager query receives.
                DateTime nowStartDateTime = DateTime.Today; //当前时间
                List<GarviTro.base_reservation_info> reservationInfoModels = ReserveManager.Instance.GetTimeAllReservationInfoModelList(nowStartDateTime);
                if (reservationInfoModels != null && reservationInfoModels.Count > 0)
                {
                    ReserveInfoModel reserve;
                    foreach (var reservationInfo in reservationInfoModels)
                    {
                        if (reservationInfo.i_yd_order_status != 1) continue;//已经预约的        
                        reserve = new ReserveInfoModel();
                        reserve.ReservationInfo = reservationInfo;
                        reserve.StrType = "预约";
                        if (reservationInfo.i_type == 1)//线上预约
                        {
                            reserve.StrType = "线上预约";
                        }
                        ReservationDataList.Add(reserve);
                    }

                    if (this.m_ReserveInfoModel != null)
                    {
                        // Selects the previous reservation again by pk. After a cancel, the
                        // cancelled row is gone, so the selection becomes null.
                        this.SelectReservationData = ReservationDataList.FirstOrDefault(a => a.ReservationInfo.pk == m_ReserveInfoModel.ReservationInfo.pk);
                    }
                    else
                    {
                        this.SelectReservationData = ReservationDataList.FirstOrDefault();
                    }

                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, because it usually
                // carries the underlying cause. The full exception is passed as well. Any failure
                // leaves the list as far as it was filled.
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "加载桌台预约信息出现异常-错误信息:" + errMsg, ex);
            }

        }
        #endregion

        #region 加载员工信息
        /// <summary>
        /// 加载员工信息
        /// </summary>
        private void LoadServerInfos()
        {
            // For any version other than TzxVersion the method returns before clearing, so the
            // technician list keeps whatever it held.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.TzxVersion) return;
            string value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
            if (value != null)
            {
                // int.Parse expects the setting to be a numeric string. Only "1" enables the
                // status logic below.
                _StaffState = int.Parse(value);
            }
            EmpInfoModelsList.Clear();
            List<emp_staff_info> empInfoModels = EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(0);
            if (empInfoModels != null && empInfoModels.Count > 0)
            {
                EmpInfoModelClass empInfoModel;
                List<string> allOrderDDnos = new List<string>();
                //账单数据
                List<GarviTro.bill_order_data> orderData = BillsManager.Instance.GetBillCurrentDataModelList(out allOrderDDnos);
                //员工状态订单
                List<GarviTro.bill_order_emp_time_rules> dataemprule = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpStatusTimeRuleList();
                //员工暂停订单
                List<GarviTro.bill_order_emp_time_rules> dataemprulestop = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpStopStatusTimeRules(allOrderDDnos);
                // Each employee starts as "新增". When _StaffState is 1, i_type 1 starts as "已出勤".
                // It becomes "工作中" if a running rule names the employee, or "暂停" if only a pause
                // rule on a current order does; otherwise it goes back to "新增". For example, an
                // employee with i_type 1, no running rule and a pause rule ends as "暂停". i_type 2
                // shows "已出勤". With any other _StaffState, every employee shows "新增".
                foreach (emp_staff_info emp in empInfoModels)
                {
                    empInfoModel = new EmpInfoModelClass();
                    empInfoModel.StaffInfoModel = emp;
                    empInfoModel.Status = "新增";
                    if (_StaffState == 1)
                    {
                        if (emp.i_type == 1)//约客
                        {
                            empInfoModel.Status = "已出勤";
                            var yeurule = dataemprule.FirstOrDefault(a => (a.i_emp_pk == emp.pk && a.i_emp_pk != null));//员工最后一条为开钟状态
                            if (yeurule != null)
                            {
                                empInfoModel.Status = "工作中";
                            }
                            else
                            {
                                var yeurulestop = dataemprulestop.FirstOrDefault(a => (a.i_emp_pk == emp.pk && a.i_emp_pk != null));
                                if (yeurulestop != null)
                                {
                                    empInfoModel.Status = "暂停";
                                }
                                else
                                {
                                    empInfoModel.Status = "新增";
                                    //预约类型
                                    if (empInfoModel.StaffInfoModel.i_type == 1 && string.IsNullOrEmpty(emp.v_prestore_item_key))
                                    {
                                        EmployeeManager.Instance.UpdateEmployeeSprringDdNO(empInfoModel.StaffInfoModel.pk, "", 0);
                                        empInfoModel.StaffInfoModel.i_type = 0;
                                        EmpMcbManager.EmpSystemLoggerMessage(empInfoModel.StaffInfoModel, null, "修改系统员工状态.修改后状态：0");
                                    }
                                }
                            }
                        }
                        else if (emp.i_type == 2)//约钟
                        {
                            empInfoModel.Status = "已出勤";
                        }
                    }
                    EmpInfoModelsList.Add(empInfoModel);
                }
                // Selects the remembered technician again by pk. If that technician is not in the
                // new list, the selection becomes null.
                if (m_pitchOnUserCtrl != null)
                {
                    this.SelectEmpInfoModels = EmpInfoModelsList.FirstOrDefault(a => a.StaffInfoModel.pk == m_pitchOnUserCtrl.StaffInfoModel.pk);
                }
                else
                {
                    this.SelectEmpInfoModels = EmpInfoModelsList.FirstOrDefault();
                }

            }
        }
        #endregion

        #region 加载包厢员工信息
        /// <summary>
        /// 加载包厢员工信息
        /// </summary>
        /// <param name="roomInfoModel"></param>
        public void loeadPoolSstaffInfo(base_room_Info roomInfoModel)
        {
            // Fills the time-rule grid and the two totals for one room; the room must not be null.
            // An idle room (i_status 0) or one without an order number shows 0 people and 0.00.
            // Unlike the other room loads, this one does not change m_roomInfoModel.
            BillOrderTimeRulesList.Clear();
            if (roomInfoModel.i_status == 0 || string.IsNullOrEmpty(roomInfoModel.v_dd_no))
            {
                txtPoolPeopleNum.Text = "0";
                txtTimeMoney.Text = "0.00";
                return;
            }
            List<GarviTro.bill_order_emp_time_rules> orderempTimes = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(roomInfoModel.v_dd_no);
            if (orderempTimes != null && orderempTimes.Count > 0)
            {
                BillOrderTimeRule empOrderTimeRule;

                foreach (GarviTro.bill_order_emp_time_rules emporder in orderempTimes)
                {
                    empOrderTimeRule = new BillOrderTimeRule();
                    empOrderTimeRule.OrderEmpModel = emporder;
                    GarviTro.emp_staff_info empinfomodel = EmployeeManager.Instance.GetEmployeeInfoModel(emporder.i_emp_pk.Value);
                    // Rules whose employee cannot be found are skipped, so they count neither
                    // toward the people total nor the money total.
                    if (empinfomodel == null) continue;
                    empOrderTimeRule.StaffInfoModel = empinfomodel;
                    // i_jfsc is in seconds, and whole hours and minutes are shown with leftover
                    // seconds dropped. For example, 5430 gives 5430/3600 = 1 hour and
                    // (5430%3600)/60 = 1830/60 = 30 minutes, shown as "1小时30分".
                    int jsHour = emporder.i_jfsc.Value / 3600;
                    int jsMinute = (emporder.i_jfsc.Value % 3600) / 60;
                    empOrderTimeRule.StrTime = string.Format("{0}小时{1}分", jsHour, jsMinute);
                    // When i_ztjf is 1, the row shows "停", or "未结单" if i_state is also 1. Every
                    // other i_ztjf value shows "开".
                    if (emporder.i_ztjf == 1)
                    {
                        empOrderTimeRule.StrState = "停";
                        if (emporder.i_state == 1)
                        {
                            empOrderTimeRule.StrState = "未结单";
                        }
                    }
                    else
                    {
                        empOrderTimeRule.StrState = "开";
                    }

                    BillOrderTimeRulesList.Add(empOrderTimeRule);
                }
            }
            if (BillOrderTimeRulesList != null && BillOrderTimeRulesList.Count > 0)
            {
                // The people count is the number of rows kept. The money total sums
                // f_checkout_money over those rows with two decimals; for example, 120 and 80.5
                // give "200.50".
                txtPoolPeopleNum.Text = BillOrderTimeRulesList.Count().ToString();
                txtTimeMoney.Text = BillOrderTimeRulesList.Sum(e => e.OrderEmpModel.f_checkout_money.Value).ToString("0.00");
            }
            else
            {
                txtPoolPeopleNum.Text = "0";
                txtTimeMoney.Text = "0.00";
            }
        }
        #endregion

        #region 加载挂单信息
        /// <summary>
        /// 加载挂单信息
        /// </summary>
        public void loeadPendingOrderInfo(base_room_Info roomInfoModel)
        {
            // The radio buttons choose the source. With "this table", a null room returns leaving
            // the list empty and the remembered room unchanged; otherwise the room is stored and
            // its hung orders are loaded by room pk. With "all", the argument is ignored and every
            // hung order is loaded. If neither is checked, the list stays empty.
            PendingOrderBillInfoList.Clear();
            if (radioButtonThisTable.IsChecked == true)
            {
                if (roomInfoModel == null) return;
                m_roomInfoModel = roomInfoModel;
                List<GarviTro.bill_order_data> orderModels = BillsManager.Instance.GetHangBillOrderDataModelList(roomInfoModel.pk);
                if (orderModels != null && orderModels.Count > 0)
                {
                    PendingOrderBillInfo pendingOrderBillInfo;
                    foreach (var order in orderModels)
                    {
                        pendingOrderBillInfo = new PendingOrderBillInfo();
                        // Each hung order is paired with the room found by its order number.
                        // Orders with no matching room are left out of the list.
                        base_room_Info baseinfomodel = RoomInfoManager.Instance.getCzzlLbModelByDDNo(order.v_no);
                        if (baseinfomodel == null) continue;
                        pendingOrderBillInfo.RoomData = baseinfomodel;
                        pendingOrderBillInfo.OrderData = order;
                        PendingOrderBillInfoList.Add(pendingOrderBillInfo);
                    }
                    if (this.m_PendingOrderBillInfo != null)
                    {
                        // Selects the remembered hung order again by order number. If that order
                        // is gone, for example after it was recovered or settled, the selection
                        // becomes null.
                        this.SelectPendingOrderBillInfo = PendingOrderBillInfoList.FirstOrDefault(e => e.OrderData.v_no == this.m_PendingOrderBillInfo.OrderData.v_no);
                    }
                    else
                    {
                        this.SelectPendingOrderBillInfo = PendingOrderBillInfoList.FirstOrDefault();
                    }
                }
            }
            else if (radioButtonAll.IsChecked == true)
            {
                List<GarviTro.bill_order_data> orderModels = BillsManager.Instance.GetHangBillOrderDataModelList();
                if (orderModels != null && orderModels.Count > 0)
                {
                    PendingOrderBillInfo pendingOrderBillInfo;
                    foreach (var order in orderModels)
                    {
                        pendingOrderBillInfo = new PendingOrderBillInfo();
                        base_room_Info baseinfomodel = RoomInfoManager.Instance.getCzzlLbModelByDDNo(order.v_no);
                        if (baseinfomodel == null) continue;
                        pendingOrderBillInfo.RoomData = baseinfomodel;
                        pendingOrderBillInfo.OrderData = order;
                        PendingOrderBillInfoList.Add(pendingOrderBillInfo);
                    }
                    if (this.m_PendingOrderBillInfo != null)
                    {
                        this.SelectPendingOrderBillInfo = PendingOrderBillInfoList.FirstOrDefault(e => e.OrderData.v_no == this.m_PendingOrderBillInfo.OrderData.v_no);
                    }
                    else
                    {
                        this.SelectPendingOrderBillInfo = PendingOrderBillInfoList.FirstOrDefault();
                    }
                }
            }

        }
        #endregion

        #region 加载设备租赁信息
        /// <summary>
        /// 加载设备租赁信息
        /// </summary>
        public void loeadEquipmentRentoutInfo(base_room_Info roomInfoModel)
        {
            // The room is remembered even when idle, so the end and delete buttons can later
            // refresh the same room. An idle room, or one without an order number, leaves the
            // record list empty.
            this.EquipmentRentoutInfosList.Clear();
            if (roomInfoModel == null) return;
            m_roomInfoModel = roomInfoModel;

            if (roomInfoModel.i_status == 0 || string.IsNullOrEmpty(roomInfoModel.v_dd_no))
            {
                return;
            }
            List<base_equipment_record> equipmentRecordInfoModels = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(roomInfoModel.v_dd_no);
            if (equipmentRecordInfoModels != null && equipmentRecordInfoModels.Count > 0)
            {
                EquipmentRentoutInfo equipmentRentoutInfo;
                foreach (var equipmentInfo in equipmentRecordInfoModels)
                {
                    equipmentRentoutInfo = new EquipmentRentoutInfo();
                    equipmentRentoutInfo.EquipmentRecordModel = equipmentInfo;
                    // i_state 0 is an ended rental and shows as returned; any other value (a new
                    // rental is stored with 1) shows as still rented.
                    if (equipmentInfo.i_state != 0)
                    {
                        equipmentRentoutInfo.StrStaues = "租赁中";
                    }
                    else
                    {
                        equipmentRentoutInfo.StrStaues = "已归还";
                    }
                    this.EquipmentRentoutInfosList.Add(equipmentRentoutInfo);
                }

                // Selects the remembered rental record again by record pk. A deleted record leaves
                // the selection null.
                if (this.m_pitchOnEquipmentRent != null)
                {
                    this.EquipmentRentoutInfo = EquipmentRentoutInfosList.FirstOrDefault(e => e.EquipmentRecordModel.pk == this.m_pitchOnEquipmentRent.EquipmentRecordModel.pk);
                }
                else
                {
                    this.EquipmentRentoutInfo = EquipmentRentoutInfosList.FirstOrDefault();
                }
            }

        }
        #endregion

        #region 点击事件

        #region 员工按钮点击事件
        /// <summary>
        /// The three technician buttons share one rule: a technician row must be selected. The
        /// action code, here 0, goes to the host, which does the actual work.
        /// </summary>
        private void btnStartServer_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpInfoModels == null || SelectEmpInfoModels.StaffInfoModel == null)
            {
                MessageBoxHelper.Show("请选择您要开钟的技师!", "提示");
                return;
            }
            if (poolRoomEmpDelegate != null)
            {
                poolRoomEmpDelegate(SelectEmpInfoModels, 0);
            }
        }

        /// <summary>
        /// Same check as the start button; sends action code 1.
        /// </summary>
        private void btnEndServer_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpInfoModels == null || SelectEmpInfoModels.StaffInfoModel == null)
            {
                MessageBoxHelper.Show("请选择您要结单的技师!", "提示");
                return;
            }
            if (poolRoomEmpDelegate != null)
            {
                poolRoomEmpDelegate(SelectEmpInfoModels, 1);
            }
        }

        /// <summary>
        /// Same check as the start button; sends action code 2.
        /// </summary>
        private void btnCancelServer_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpInfoModels == null || SelectEmpInfoModels.StaffInfoModel == null)
            {
                MessageBoxHelper.Show("请选择您要撤消的技师!", "提示");
                return;
            }

            if (poolRoomEmpDelegate != null)
            {
                poolRoomEmpDelegate(SelectEmpInfoModels, 2);
            }
        }
        #endregion
        #region 预约按钮点击事件
        /// <summary>
        /// 开牌/执行预约按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnexecuteReserve_Click(object sender, RoutedEventArgs e)
        {
            // A reservation pk of 0 counts as no selection. The confirm dialog returns true only
            // when the user agrees. Nothing here reloads the reservation list afterwards.
            if (SelectReservationData == null || SelectReservationData.ReservationInfo == null || SelectReservationData.ReservationInfo.pk == 0)
            {
                MessageBoxHelper.Show("请选择您要执行预约的台包/房间!", "提示");
                return;
            }
            var reservationModel = SelectReservationData.ReservationInfo;
            if (reservationModel == null)
            {
                MessageBoxHelper.Show("请选择您要执行预约的台包/房间!", "提示");
                return;
            }
            bool boss = MessageBoxHelper.Show("请确定执行预约操作！", "系统提示");
            if (!boss) return;
            // In table mode, a reservation without a room (i_room_pk below 1) stops here. A
            // reservation with a room passes to the host without any status change in this method.
            if (m_RoomTableAppointment)
            {
                if (reservationModel.i_room_pk < 1)
                {
                    MessageBoxHelper.Show("请选择台包/房间!", "提示");
                    return;
                }
            }
            else
            {
                string content = string.Format("员工【{0}-{1}】将线下预约[{2}]转为线下预约,桌台号【{3}】,预约时间【{4}】,客户姓名【{5}】"
                   , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no
                   , reservationModel.v_no, reservationModel.v_room_no, reservationModel.t_yd_time, reservationModel.v_yd_name);
                SystemLogger.InsertLoggerToSystem("预约管理", content);
                // Status 2 takes the reservation out of the list at the next load, since only
                // status 1 is listed.
                reservationModel.i_yd_order_status = 2;
                ReserveManager.Instance.UpdateReservationInfo(reservationModel);
                MessageBoxHelper.Show("执行预约完成", "系统提示");
            }
            if (appointmentDalegate != null)
            {
                // The item conversion queries the reservation's items, staff and commissions, and
                // it runs only when a host is attached.
                appointmentDalegate(reservationModel, editReservationItemModel(reservationModel));
            }
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelReserve_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling sets status 4, saves it, shows a message and logs it. In table mode, the
            // room number's entry is then removed from ReserveTableManager.s_reservationKeys, but
            // only when the reservation has both a room number and a room pk. The reload then
            // drops the row.
            if (SelectReservationData == null || SelectReservationData.ReservationInfo.pk == 0)
            {
                MessageBoxHelper.Show("请选择您要取消保留的台包/房间!", "提示");
                return;
            }
            var reservationModel = SelectReservationData.ReservationInfo;
            bool boss = MessageBoxHelper.Show("如果预约已执行完，则不需再取消预约，确定取消预约操作？", "系统提示");
            if (!boss) return;
            reservationModel.i_yd_order_status = 4;
            ReserveManager.Instance.UpdateReservationInfo(reservationModel);
            MessageBoxHelper.Show("取消预约完成", "系统提示");
            string content = string.Format("员工【{0}-{1}】取消预约[{2}],桌台号【{3}】,创建时间【{4}】"
                   , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no
                   , reservationModel.v_no, reservationModel.v_room_name, reservationModel.t_create_time);
            SystemLogger.InsertLoggerToSystem("预约管理", content);
            if (m_RoomTableAppointment)
            {
                if (!string.IsNullOrEmpty(reservationModel.v_room_no) && reservationModel.i_room_pk > 0)
                {
                    if (ElmeVia.Modules.RoomManager.ReserveTableManager.s_reservationKeys.ContainsKey(reservationModel.v_room_no))
                        ElmeVia.Modules.RoomManager.ReserveTableManager.s_reservationKeys.Remove(reservationModel.v_room_no);
                }
            }
            LoadReservationInfos();
        }

        /// <summary>
        /// 预约反结账 将预约项目转成商品
        /// </summary>
        /// <param name="reservationModel"></param>
        /// <returns></returns>
        public ObservableCollection<SellProductInfoModel> editReservationItemModel(base_reservation_info reservationModel)
        {
            // Turns the reservation's unexecuted items into sale lines for the host. It returns an
            // empty list when there are no such items.
            ObservableCollection<SellProductInfoModel> SellProductlist = new ObservableCollection<SellProductInfoModel>();
            //根据 reservationModel //获取预约项目列表 类型为未执行的
            List<base_reservation_Item> itemModels = ReserveManager.Instance.GetNoReservationItemModelList(reservationModel.v_no);
            if (itemModels == null || itemModels.Count == 0) return SellProductlist;
            // The staff list is fetched once and used as the source for every commission row's
            // choices.
            List<emp_staff_info> staffInfos = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            List<base_reservation_com> reserveComModels = ReserveManager.Instance.GetNoReservationComModelList(reservationModel.v_no);
            List<base_reservation_com> reserveComItemModels = null;
            SellProductInfoModel sellProductInfoModel = null;
            StaffCommissionModel staffCommissionModel = null;
            foreach (base_reservation_Item item in itemModels)
            {
                //将预约项目换成商品  和商品添加列表一样的
                sellProductInfoModel = new SellProductInfoModel();
                sellProductInfoModel.Pk = item.i_good_pk.Value;
                sellProductInfoModel.Name = item.v_good_name;
                sellProductInfoModel.Price = item.f_price.Value;
                // The "项目" label stays only when the item type is not 0, 1 or 2. Types 0, 1 and 2
                // are relabelled below.
                sellProductInfoModel.StrType = "项目";
                sellProductInfoModel.Type = item.i_type.Value;
                sellProductInfoModel.Integral = item.f_integral.Value;
                sellProductInfoModel.Quantity = item.f_quantity.Value;
                sellProductInfoModel.Guid = item.v_guid;
                sellProductInfoModel.Discount = item.f_discount.Value;
                sellProductInfoModel.StrCommissionStaff = item.v_strCommissionStaff;
                sellProductInfoModel.AfterDiscountPrice = item.f_afterDiscountPrice.Value;
                // Each line gets its own collection holding the same product entries. The selected
                // product is matched by good number and type, and is null when no entry matches.
                sellProductInfoModel.AllProductInfos = new ObservableCollection<AllProductInfoModel>(CommodityManger.AllProductInfoList);
                sellProductInfoModel.SelectAllProductInfo = sellProductInfoModel.AllProductInfos.Where(e => e.No == item.v_good_no && e.Type == sellProductInfoModel.Type).FirstOrDefault();
                if (sellProductInfoModel.Type == 0)
                {
                    sellProductInfoModel.StrType = "商品";
                }
                else if (sellProductInfoModel.Type == 1)
                {
                    sellProductInfoModel.StrType = "服务";
                }
                else if (sellProductInfoModel.Type == 2)
                {
                    sellProductInfoModel.StrType = "消费券";
                }
                //预约任务出来并可以修改提成员工
                reserveComItemModels = reserveComModels.Where(e => e.v_guid == item.v_guid).ToList();
                List<StaffCommissionModel> comm = new List<StaffCommissionModel>();
                foreach (var comItem in reserveComItemModels)
                {
                    staffCommissionModel = new StaffCommissionModel();
                    staffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(staffInfos);
                    staffCommissionModel.CommissionType = comItem.i_commission_type.Value;
                    staffCommissionModel.FixedMoney = comItem.f_fixed_money.Value;
                    // A commission row with i_type 1 is flagged IsAssignGuest; any other value
                    // clears the flag.
                    if (comItem.i_type == 1)
                    {
                        staffCommissionModel.IsAssignGuest = true;
                    }
                    else
                    {
                        staffCommissionModel.IsAssignGuest = false;
                    }
                    staffCommissionModel.Position = comItem.v_position;
                    staffCommissionModel.Ratio = comItem.f_ratio.Value;
                    // Selects the staff member by the stored pk. If that employee is not in the
                    // technician list, the selection is null.
                    staffCommissionModel.SelectStaffInfo = staffCommissionModel.AllEmpStaffInfo.Where(e => e.pk == comItem.i_staff_pk.Value).FirstOrDefault();
                    comm.Add(staffCommissionModel);
                }
                sellProductInfoModel.CommissionStaffList = comm;
                SellProductlist.Add(sellProductInfoModel);//加入返回值列表
            }
            return SellProductlist;
        }
        #endregion

        #region 员工ListView点击事件
        /// <summary>
        /// A null selection is ignored, so m_pitchOnUserCtrl keeps the last real pick for the next
        /// reload to match.
        /// </summary>
        private void LbxEmployees_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectEmpInfoModels != null)
            {
                m_pitchOnUserCtrl = SelectEmpInfoModels;
            }
        }
        #endregion

        #region 挂单按钮点击事件
        /// <summary>
        /// Creating a hung order needs no selected row, so null is sent with PendingOrderBill.
        /// </summary>
        private void btnPendingOrder_Click(object sender, RoutedEventArgs e)
        {
            if (poolRoomPendingOrderDelegate != null)
            {
                poolRoomPendingOrderDelegate(null, PendingOrderType.PendingOrderBill);
            }
        }

        /// <summary>
        /// Recover, transfer and checkout all need a selected hung order and a confirmation before
        /// the host is called with the matching PendingOrderType.
        /// </summary>
        private void btnRecoverOrder_Click(object sender, RoutedEventArgs e)
        {
            if (SelectPendingOrderBillInfo == null)
            {
                MessageBoxHelper.Show("请选择您要操作的挂单信息！", "提示");
                return;
            }
            bool boss = MessageBoxHelper.Show("请确定恢复挂账操作！", "系统提示");
            if (!boss) return;
            if (poolRoomPendingOrderDelegate != null)
            {
                poolRoomPendingOrderDelegate(SelectPendingOrderBillInfo, PendingOrderType.RecoverOrderBill);
            }
        }

        private void btnTransferAccounts_Click(object sender, RoutedEventArgs e)
        {
            if (SelectPendingOrderBillInfo == null)
            {
                MessageBoxHelper.Show("请选择您要操作的挂单信息！", "提示");
                return;
            }
            bool boss = MessageBoxHelper.Show("请确定转销售操作！", "系统提示");
            if (!boss) return;
            if (poolRoomPendingOrderDelegate != null)
            {
                poolRoomPendingOrderDelegate(SelectPendingOrderBillInfo, PendingOrderType.TransferAccountsBill);
            }
        }

        private void btnPendingOrderBill_Click(object sender, RoutedEventArgs e)
        {
            if (SelectPendingOrderBillInfo == null)
            {
                MessageBoxHelper.Show("请选择您要操作的挂单信息！", "提示");
                return;
            }
            bool boss = MessageBoxHelper.Show("请确定结账操作！", "系统提示");
            if (!boss) return;
            if (poolRoomPendingOrderDelegate != null)
            {
                poolRoomPendingOrderDelegate(SelectPendingOrderBillInfo, PendingOrderType.PendingOrderCheck);
            }
        }
        #endregion

        #region radioButtonThisTable_Checked
        /// <summary>
        /// Checked fires after the radio becomes checked, so loeadPendingOrderInfo's branch test
        /// sees the new state. The "this table" view reuses the remembered room.
        /// </summary>
        private void radioButtonThisTable_Checked(object sender, RoutedEventArgs e)
        {
            loeadPendingOrderInfo(m_roomInfoModel);
        }

        private void radioButtonAll_Checked(object sender, RoutedEventArgs e)
        {
            // Null is enough here, because the "all" branch does not use the room.
            loeadPendingOrderInfo(null);
        }
        #endregion

        #region tzxDataGridPendingOrder_SelectionChanged
        /// <summary>
        /// Non-null picks are remembered, so a reload can select the same hung order again by
        /// number.
        /// </summary>
        private void tzxDataGridPendingOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectPendingOrderBillInfo != null)
            {
                m_PendingOrderBillInfo = SelectPendingOrderBillInfo;
            }

        }
        #endregion

        #region tzxDataGridReservationInfo_SelectionChanged
        /// <summary>
        /// Non-null picks are remembered, so a reload can select the same reservation again by pk.
        /// </summary>
        private void tzxDataGridReservationInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectReservationData != null)
            {
                this.m_ReserveInfoModel = this.SelectReservationData;
            }
        }
        #endregion

        #region 结算方案修改
        /// <summary>
        /// No pick is remembered for this grid. Any selection change resets the bound time-rule
        /// selection to null.
        /// </summary>
        private void tzxDataGridEmpJSType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectOrderEmpTimeRules = null;
        }


        #endregion

        #region 设备租赁按钮事件
        /// <summary>
        /// Non-null picks are remembered for LoadEquipmentRentInfos to select again by pk.
        /// </summary>
        private void tzxDataGridEquipment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectEquipmentModel != null)
            {
                m_pitchOnEquipment = SelectEquipmentModel;
            }
        }

        /// <summary>
        /// Needs a catalog entry. The host creates the rental, and the record list is not refreshed
        /// here.
        /// </summary>
        private void btnStartRentout_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEquipmentModel == null)
            {
                MessageBoxHelper.Show("请选择您要开始的设备!", "提示");
                return;
            }

            if (equipmentRentoutDelegate != null)
            {
                equipmentRentoutDelegate(SelectEquipmentModel.EquipmentInfoModel);
            }
        }

        private void btnEndRentout_Click(object sender, RoutedEventArgs e)
        {
            if (EquipmentRentoutInfo == null)
            {
                MessageBoxHelper.Show("请选择您要操作的设备!", "提示");
                return;
            }
            // Ending a rental sets i_state to 0, which the list shows as "已归还".
            // The end time and operator come from the current user and the current time.
            EquipmentRentoutInfo.EquipmentRecordModel.i_state = 0;
            EquipmentRentoutInfo.EquipmentRecordModel.t_end_time = DateTime.Now;
            EquipmentRentoutInfo.EquipmentRecordModel.i_end_operator_pk = PublicVariables.CurrentUser.pk;
            EquipmentRentoutInfo.EquipmentRecordModel.v_end_operator_name = PublicVariables.CurrentUser.v_name;
            var value = EquipmentRentoutManager.Instance.UpdateEquipmentRecord(EquipmentRentoutInfo.EquipmentRecordModel);
            if (!value)
            {
                MessageBoxHelper.Show("结束设备租赁失败!", "提示");
                return;
            }

            string content = string.Format("员工【{0}-{1}】结束租赁了台包桌台【设备名称:{2},订单号{3},桌台号{4},价格{5}】"
              , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no
              , EquipmentRentoutInfo.EquipmentRecordModel.v_equipment_name, EquipmentRentoutInfo.EquipmentRecordModel.v_dd_no
              , EquipmentRentoutInfo.EquipmentRecordModel.v_room_no, EquipmentRentoutInfo.EquipmentRecordModel.f_price);
            SystemLogger.InsertLoggerToSystem("设员管理", content);
            // On success the room's records are reloaded, and the ended record now shows as
            // returned.
            loeadEquipmentRentoutInfo(m_roomInfoModel);
        }

        private void btnCancelRentout_Click(object sender, RoutedEventArgs e)
        {
            if (EquipmentRentoutInfo == null)
            {
                MessageBoxHelper.Show("请选择您要操作的设备!", "提示");
                return;
            }
            bool boss = MessageBoxHelper.Show("请确定要删除设备的租赁记录操作！", "系统提示");
            if (!boss) return;

            // The record's order is looked up first. A settled order (i_recheckout 1) blocks the
            // delete, so the record stays.
            var checkoutModel = BillsManager.Instance.GetBillOrderDataModel(EquipmentRentoutInfo.EquipmentRecordModel.v_dd_no);
            if (checkoutModel.i_recheckout == 1)
            {
                MessageBoxHelper.Show("订单已结账,无法删除租赁记录", "提示");
                return;
            }

            // The record is deleted by pk. Only a successful delete is logged and followed by a
            // reload of the room's records.
            var value = EquipmentRentoutManager.Instance.DelEquipmentRecord(EquipmentRentoutInfo.EquipmentRecordModel.pk);
            if (!value)
            {
                MessageBoxHelper.Show("删除设备租赁记录失败!", "提示");
                return;
            }

            string content = string.Format("员工【{0}-{1}】归还了设备【设备名称:{2},订单号{3},桌台号{4},价格{5}】"
              , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no
              , EquipmentRentoutInfo.EquipmentRecordModel.v_equipment_name, EquipmentRentoutInfo.EquipmentRecordModel.v_dd_no
              , EquipmentRentoutInfo.EquipmentRecordModel.v_room_no, EquipmentRentoutInfo.EquipmentRecordModel.f_price);
            SystemLogger.InsertLoggerToSystem("设员管理", content);
            loeadEquipmentRentoutInfo(m_roomInfoModel);
        }

        /// <summary>
        /// Non-null picks are remembered for loeadEquipmentRentoutInfo to select again by record
        /// pk.
        /// </summary>
        private void tzxDataGridEquipmentRecord_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.EquipmentRentoutInfo != null)
            {
                m_pitchOnEquipmentRent = this.EquipmentRentoutInfo;
            }
        }

        #endregion
        #endregion
    }
}
