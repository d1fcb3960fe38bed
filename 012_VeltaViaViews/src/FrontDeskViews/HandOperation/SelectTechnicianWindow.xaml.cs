/*
 * Lets a front-desk user pick one consumption item on a clock card and assign staff to it through
 * six text boxes. m_handModel is a public field set by the opener, and the window closes on load
 * without it. On load it reads a device setting that decides how staff are split into the
 * take-turns list and StaffInfoDataLists rows, then fills the item and item-type combo boxes.
 * Choosing an item fills the boxes and records its current staff through setEmployeeInfo. Saving
 * reloads that staff set, passes the box contents to ItemsComManager, updates employee states,
 * writes the item back, logs the change and rebuilds the staff data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ItemsManager;
using FenteTia.Template;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// 钟牌页面
    /// </summary>
    public partial class SelectTechnicianWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the selected item; the setter raises change notification, so bindings
        /// also see the reloaded copy that setEmployeeInfo assigns.
        /// </summary>
        private GarviTro.bill_prestore_item _selectedItemsData;
        /// <summary>
        /// 选中的商品
        /// </summary>
        public GarviTro.bill_prestore_item SelectedItemsData
        {
            get { return _selectedItemsData; }
            set
            {
                _selectedItemsData = value;
                base.OnPropertyChanged("SelectedItemsData");
            }
        }

        /// <summary>
        /// Selected goods type, read by the type combo's handler to filter the item combo; only
        /// assigning a new object notifies bindings.
        /// </summary>
        private GarviTro.base_goods_type _selectedItemsTypeData;

        public GarviTro.base_goods_type SelectedItemsTypeData
        {
            get { return _selectedItemsTypeData; }
            set
            {
                _selectedItemsTypeData = value;
                base.OnPropertyChanged("SelectedItemsTypeData");
            }
        }

        /// <summary>
        /// Staff offered for take-turns assignment. With staff management on it holds only i_type 0
        /// staff; otherwise it is the same list instance as m_staffLists, so the Clear at the start
        /// of LoadStaffInfo empties it too before the refill.
        /// </summary>
        private List<GarviTro.emp_staff_info> _takeTurnsEmployeeDataLists = new List<GarviTro.emp_staff_info>();
        /// <summary>
        /// 轮牌员工信息
        /// </summary>
        public List<GarviTro.emp_staff_info> TakeTurnsEmployeeDataLists
        {
            get { return _takeTurnsEmployeeDataLists; }
            set
            {
                _takeTurnsEmployeeDataLists = value;
                base.OnPropertyChanged("TakeTurnsEmployeeDataLists");
            }
        }

        /// <summary>
        /// One row per i_type 1 staff member, built only when staff management is on.
        /// </summary>
        private List<ElmeVia.Models.Model.ListBoxsModel> _staffInfoDataLists = new List<ElmeVia.Models.Model.ListBoxsModel>();
        public List<ElmeVia.Models.Model.ListBoxsModel> StaffInfoDataLists
        {
            get { return _staffInfoDataLists; }
            set
            {
                _staffInfoDataLists = value;
                base.OnPropertyChanged("StaffInfoDataLists");
            }
        }

        /// <summary>
        /// 钟牌
        /// </summary>
        public GarviTro.base_hand_info m_handModel = null;
        /// <summary>
        /// 消费明细
        /// </summary>
        public List<GarviTro.bill_prestore_item> m_prestoreItemList = null;
        /// <summary>
        /// 员工信息
        /// </summary>
        public List<GarviTro.emp_staff_info> m_staffLists = new List<GarviTro.emp_staff_info>();
        /// <summary>
        /// 原来轮钟的员工
        /// </summary>
        List<GarviTro.emp_staff_info> originalStaffInfo = new List<GarviTro.emp_staff_info>();

        /// <summary>
        /// Staff chosen for the selected item, produced by ItemsPrestoreEmployees through its out
        /// parameter and paired with originalStaffInfo when employee states are updated.
        /// </summary>
        List<GarviTro.emp_staff_info> NewStaffInfo = new List<GarviTro.emp_staff_info>();
        /// <summary>
        /// 指定钟状态
        /// </summary>
        public bool m_staffManage = false;
        /// <summary>
        /// 钟状态
        /// </summary>
        public int i_item_emp_serve = 0;

        /// <summary>
        /// 初始化
        /// </summary>
        public SelectTechnicianWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties.
            base.DataContext = this;
        }

        /// <summary>
        /// 加加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_handModel == null)
            {
                this.Close();
                return;

            }
          // A null setting keeps m_staffManage at its current value, false unless the opener set
          // it; a non-numeric value makes int.Parse throw. Example: "0" gives false, "1" or "2"
          // gives true.
          string staff= ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
            if (staff != null)
            {
                var s = int.Parse(staff);
                if (s == 0)
                {
                    m_staffManage = false;
                }
                else
                {
                    m_staffManage = true;
                }
            }
            //当前版本
            var currentVersion = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion;
            // Only guimeisongV2 and guimeisongV3 show the call-clock, select-clock and
            // add-bell-clock panels; other versions keep the visibility set in the XAML.
            switch (currentVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.guimeisongV2:
                case GarviTro.VersionManager.SoftVersionType.guimeisongV3:
                    wpCallClock.Visibility = Visibility.Visible;
                    wpSelectClock.Visibility = Visibility.Visible;
                    wpAddDellClock.Visibility = Visibility.Visible;
                    break;
            }

            // LoadingHandItems must fill m_prestoreItemList before InitGoodsItemType sets the type
            // combo's index, because the type combo's SelectionChanged handler filters that list.
            labRoomNo.Content = m_handModel.v_room_no;
            labHandNo.Content = m_handModel.v_no;
            //加载商品
            LoadingHandItems();
            //加载商品类型
            InitGoodsItemType();
            //员工信息
            LoadStaffInfo();


        }
        /// <summary>
        /// 员工信息
        /// </summary>
        private void LoadStaffInfo()
        {
            //把之前的数据都清空了
            m_staffLists.Clear();
            // Both lists are rebuilt on every call, including after each save.
            StaffInfoDataLists.Clear();
            // Staff of i_type 2 are left out of every list in this window.
            List<GarviTro.emp_staff_info> list = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0).Where(e => e.i_type != 2).ToList();
            m_staffLists.AddRange(list);
            // With management on, i_type 0 staff go to the take-turns list and i_type 1 staff
            // become rows; with it off, all fetched staff go to the take-turns list and no rows
            // are built.
            if (m_staffManage)
            {
                //轮班的操作
                TakeTurnsEmployeeDataLists = m_staffLists.Where(e => e.i_type == 0).ToList();
                //节码
                List<GarviTro.emp_staff_info> jimPointStaffList = m_staffLists.Where(e => e.i_type == 1).ToList();
                // These locals are reused across iterations, while each staff member gets a fresh
                // ListBoxsModel.
                GarviTro.bill_prestore_item model = null;
                GarviTro.bill_order_data billModel= null;
                ElmeVia.Models.Model.ListBoxsModel listBoxs = null;
                foreach (GarviTro.emp_staff_info staff in jimPointStaffList)
                {
                    //开始
                    listBoxs = new ElmeVia.Models.Model.ListBoxsModel();
                    listBoxs.RoomId = staff.v_no;
                    listBoxs.StaffData = staff;
                    listBoxs.PeopleNumber = "";
                    // ColorStr gets the room name of the bill owning the staff member's prestore
                    // item, and stays unset when either lookup returns null.
                    model = BillsManager.Instance.GetPrestoreItemModel(staff.v_prestore_item_key);
                    //消费项目
                    if (model != null)
                    {
                        billModel = BillsManager.Instance.GetBillOrderDataModel(model.v_bills_no);
                        if (billModel != null)
                        {
                            listBoxs.ColorStr = billModel.v_room_name;
                        }
                    }
                    ////耗用时长
                    if (staff.t_alone_time == null)
                    {
                        listBoxs.UseDuration = "0分钟";
                        listBoxs.ConsInfo = "空";
                    }
                    else
                    {
                        // UseDuration holds a clock time here, not a length: t_alone_time plus
                        // i_service_time minutes. Example: 14:00:00 with 90 minutes gives
                        // "15:30:00". A null or zero service time gives "0分钟"; both cases show 退钟.
                        DateTime timeA = staff.t_alone_time.Value;

                        if (staff.i_service_time != null && staff.i_service_time != 0)
                        {
                            timeA = timeA.AddMinutes(staff.i_service_time.Value);
                            listBoxs.UseDuration = timeA.ToString("HH:mm:ss");
                           listBoxs.ConsInfo = "退钟";


                        }
                        else
                        {
                            listBoxs.UseDuration = "0分钟";
                            listBoxs.ConsInfo = "退钟";


                        }
                    }

                    //结束
                    StaffInfoDataLists.Add(listBoxs);

                }

            }
            else
            {
                //没有轮班的情况
                TakeTurnsEmployeeDataLists = m_staffLists;



            }
            // The rows were added in place, which raises no notification; reassigning a copy
            // through the setter is what makes the bound list refresh.
            StaffInfoDataLists = new List<ElmeVia.Models.Model.ListBoxsModel>(StaffInfoDataLists);


        }
        /// <summary>
        /// 加载商品类型
        /// </summary>
        private void InitGoodsItemType()
        {
            List<GarviTro.base_goods_type> goodsTypeLists = new List<GarviTro.base_goods_type>();
            // Only types whose parent number differs from the empty string are listed; a null
            // v_parent_no also passes this filter.
            List<GarviTro.base_goods_type> list = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).Where(e => e.v_parent_no != "").ToList();
            goodsTypeLists.AddRange(list);
            TzxComboBoxItemsType.ItemsSource = goodsTypeLists;
            // Setting the index can raise TzxComboBoxItemsType_SelectionChanged, which reads
            // m_prestoreItemList.
            TzxComboBoxItemsType.SelectedIndex = 0;
        }
        /// <summary>
        /// 加载钟牌商品
        /// </summary>
        private void LoadingHandItems()
        {
            if (m_handModel == null)
            {
                return;

            }
            // Keeps only items with i_item_classify 0 from the card's order (v_dd_no); the type
            // handler filters this unfiltered list later.
            m_prestoreItemList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(m_handModel.v_dd_no, false).Where(e => e.i_item_classify == 0).ToList();

            TzxComboBoxItems.ItemsSource = m_prestoreItemList;

        }
        /// <summary>
        /// 确定指定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItemsData == null)
            {
                MessageBoxHelper.ShowAndPrompt("您还没有选择钟牌！", "提示");
                return;
            }
            //把以价前的数据给清空了
            NewStaffInfo.Clear();
            // Reloads the item from storage and records its current staff in originalStaffInfo, so
            // the state update can compare the old staff with the new.
            setEmployeeInfo();
            // When ItemsPrestoreEmployees reports failure, no employee state or item is written.
            if (!arrangeWorkerProcess())
            {
                return;
            }
            // i_item_emp_serve is the flag captured when the item was selected, not the item's
            // current value.
            ElmeVia.Modules.ItemsManager.ItemsComManager.updateStateEmployees(originalStaffInfo, SelectedItemsData, NewStaffInfo, i_item_emp_serve);

            //更新消费项目
            bool updateStauts = GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(SelectedItemsData);
            // The message and log entry follow only a successful item update; the employee states
            // above are already changed whether or not this update succeeds.
            if (updateStauts)
            {
                //本地消费项目 更新成功
                MessageBoxHelper.ShowAndPrompt("本地消费项目 更新成功", "提示");
                // The log entry names the current user and the card's order number v_dd_no.
                string contentStr = string.Format("钟牌操作：操作人：{0}，工号：{1}，钟牌编号：{2}。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, m_handModel.v_dd_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.i_hand_operation, contentStr, 0);
            }
            // Rebuilding the lists and the original staff set makes a second save on the same item
            // start from the stored state.
            LoadStaffInfo();
            setEmployeeInfo();


        }
        /// <summary>
        /// 安排工钟
        /// </summary>
        private bool arrangeWorkerProcess() {
            bool flag = false;
            // AppointGuest takes the text of TzxTextBoxExNOAppointGuest and NOAppointGuest that of
            // TzxTextBoxExAppointGuest; they reach ItemsPrestoreEmployees as the second and third
            // arguments in that order.
            string AppointGuest = TzxTextBoxExNOAppointGuest.InputValue.Trim();
            string NOAppointGuest = TzxTextBoxExAppointGuest.InputValue.Trim();
            string OverTime = TzxTextBoxExOverTime.InputValue.Trim();
            string SelectClock = TzxTextBoxExSelectClock.InputValue.Trim();
            string CallClock = TzxTextBoxExCallClock.InputValue.Trim();
            string AddBellClock = TzxTextBoxExAddBellClock.InputValue.Trim();
            // CallClock is passed before SelectClock, and the out argument replaces the
            // NewStaffInfo list.
            flag = ElmeVia.Modules.ItemsManager.ItemsComManager.ItemsPrestoreEmployees(SelectedItemsData, AppointGuest, NOAppointGuest, OverTime, CallClock, SelectClock, AddBellClock, out NewStaffInfo);
            return flag;
        }
        private void setEmployeeInfo() {
            if (SelectedItemsData == null)
            {
                return;
            }
            // Items with pk 0 or less are kept as they are in memory; others are replaced by a
            // fresh copy from storage through the setter.
            if (SelectedItemsData.pk > 0)
            {
                SelectedItemsData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(SelectedItemsData.pk);

            }
           // originalStaffInfo is replaced on every call with the staff tuiPrestoreEmployee
           // returns for the item.
           originalStaffInfo = ElmeVia.Modules.ItemsManager.ItemsComManager.tuiPrestoreEmployee(SelectedItemsData);
        }
        /// <summary>
        /// 赋值
        /// </summary>
        private void TzxComboBoxItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItemsData ==null)
            {
                return;
            }
            // Each box shows the matching staff-number field of the item, so saving without edits
            // resubmits the stored assignment.
            TzxTextBoxExNOAppointGuest.Text = SelectedItemsData.v_no_specify_guest_no;
            TzxTextBoxExAppointGuest.Text = SelectedItemsData.v_specify_guest_no;
            TzxTextBoxExOverTime.Text = SelectedItemsData.v_overtime_no;
            TzxTextBoxExCallClock.Text = SelectedItemsData.v_call_clock_no;
            TzxTextBoxExSelectClock.Text = SelectedItemsData.v_select_clock_no;
            TzxTextBoxExAddBellClock.Text = SelectedItemsData.v_addbell_clock_no;
            i_item_emp_serve = SelectedItemsData.i_item_emp_serve ?? 0;
            // setEmployeeInfo may swap SelectedItemsData for the stored copy, so the flag below is
            // cleared on that copy.
            setEmployeeInfo();
            // The flag is copied into i_item_emp_serve before it is cleared here, so the save
            // passes the flag as it was loaded, not the cleared 0. A null flag on the item is
            // copied as 0.
            SelectedItemsData.i_item_emp_serve = 0;

        }

        private void TzxComboBoxItemsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItemsTypeData == null)
            {
                return;
            }
            //只有指定商品类型才加商品
            if (SelectedItemsTypeData.v_parent_no != "")
            {
                // Items are matched by the type's v_no; a type with an empty parent number shows
                // every loaded item.
                TzxComboBoxItems.ItemsSource = m_prestoreItemList.Where(e1 => e1.v_item_type_no == SelectedItemsTypeData.v_no).ToList(); ;

            }
            else {

                TzxComboBoxItems.ItemsSource = m_prestoreItemList;

            }
            // The six boxes are emptied on every type change, while SelectedItemsData and
            // originalStaffInfo are left as they were.
            TzxTextBoxExNOAppointGuest.Text = "";
            TzxTextBoxExAppointGuest.Text = "";
            TzxTextBoxExOverTime.Text = "";
            TzxTextBoxExCallClock.Text = "";
            TzxTextBoxExSelectClock.Text = "";
            TzxTextBoxExAddBellClock.Text = "";


        }
    }
}
