/*
 * A WPF dialog that adds extra service time to the item a technician is currently serving on a
 * bill. The caller must set m_model before the window loads; otherwise loading does nothing and
 * Save refuses. On load, the dialog fills a searchable salesman list and looks up the employee's
 * current prestore item to prefill the room, item, remark and count. Save builds a new
 * bill_prestore_item from the chosen service item and the current item's bill context, then stores
 * it and recalculates the hand or room totals. It then updates the employee's state, scheduling,
 * logs and prints, notifies the main screen and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using DataExtensions = GarviTro.Common.DataExtensions;
using VersionManager = GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.EmpTechnician
{
    /// <summary>
    /// EmpBellCanada.xaml 的交互逻辑
    /// </summary>
    public partial class EmpBellCanada : WindowBase
    {
        /// <summary>
        /// 服务人员信息
        /// </summary>
        public emp_staff_info selectEmployeeData;
        /// <summary>
        /// Bound selection from the staff picker; in Save, a pk above 0 makes this employee the
        /// salesman, while null or the placeholder entry (pk -1) means no salesman.
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set { selectEmployeeData = value; OnPropertyChanged("SelectEmployeeData"); }
        }

        /// <summary>
        /// 员工列表
        /// </summary>
        private List<emp_staff_info> m_temDataList;
        /// <summary>
        /// Items shown in the staff picker; after GetInitalizeData it is the same instance as
        /// m_DataList, and SearchString later replaces it with filtered copies so m_DataList keeps
        /// the full list.
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return m_temDataList; }
            set { m_temDataList = value; OnPropertyChanged("EmployeeDataLists"); }
        }

        #region 搜索搭配
        /// <summary>
        /// 占位符
        /// </summary>
        public string placeHolderString;
        /// <summary>
        /// Prompt text for the search box; SearchString treats a value equal to it as an empty
        /// search.
        /// </summary>
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; OnPropertyChanged("PlaceHolderString"); }
        }
        private string _SearchString;

        /// <summary>
        /// 搜索框绑定的关键词
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                _SearchString = value;
                string searchKey = "";
                // When the box shows only the prompt, searchKey stays empty, and Contains("")
                // matches every entry, so the full list comes back.
                if (SearchString != placeHolderString)
                {
                    searchKey = _SearchString;
                }
                // Case-sensitive substring match on name or number; for example key "01" keeps
                // staff numbered "A01" or "010", and the placeholder entry (name "", number "不指定")
                // drops out for most non-empty keys.
                var tempList = m_DataList.Where(e => e.v_name.Contains(searchKey) || e.v_no.Contains(searchKey)).ToList();
                // The list is swapped only once it exists, and always as a new instance so the
                // binding sees the change.
                if (EmployeeDataLists != null)
                {
                    EmployeeDataLists = new List<emp_staff_info>(tempList);
                }
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// 搜索列表
        /// </summary>
        private List<emp_staff_info> m_DataList;
        #endregion

        /// <summary>
        /// 钟类
        /// </summary>
        public emp_staff_info m_model = null;

        /// <summary>
        /// 项目信息
        /// </summary>
        public base_server_item_info m_ItemModel = null;

        /// <summary>
        /// 预点项目
        /// </summary>
        public bill_prestore_item m_prestoreModel = null;

        /// <summary>
        /// 加钟备注
        /// </summary>
        private static string m_addClockRemark = "";

        /// <summary>
        /// Fields are set before InitializeComponent, and DataContext is this window so the XAML
        /// bindings reach these properties.
        /// </summary>
        public EmpBellCanada()
        {
            m_temDataList = new List<emp_staff_info>();
            placeHolderString = "请输入工号、姓名";
            m_DataList = new List<emp_staff_info>();
            m_model = null;
            m_ItemModel = null;
            m_prestoreModel = null;
            InitializeComponent();
            DataContext = this;
        }

        #region UI事件

        /// <summary>
        /// wind 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an employee nothing is prefilled, and m_prestoreModel and m_ItemModel stay
            // null, so Save warns and stops.
            if (m_model == null)
            {
                return;
            }
            GetInitalizeData();
            // The employee's v_prestore_item_key points at the line they are serving now; Save
            // later moves this key to the new line, so the next add-clock targets that line.
            m_prestoreModel = BillsManager.Instance.GetPrestoreItemModel(m_model.v_prestore_item_key);
            if (m_prestoreModel != null)
            {
                ZenrarenTextBoxExEmp.Text = m_model.v_name;
                ZenrarenTextBoxExRoom.Text = m_prestoreModel.v_room_no;
                ZenrarenTextBoxExName.Text = m_prestoreModel.v_item_name;
                ZenrarenTextBoxExRemark.Text = m_prestoreModel.v_mark;
                ZenrarenTextBoxExCount.Text = "1";
                // The item to add defaults to the same service item being served; the item button
                // can replace it.
                m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(m_prestoreModel.i_item_pk.Value);
            }
            // For these three soft-version types the three extra service-type options are shown
            // and the type defaults to index 5, which the Save switch records as 加钟; other
            // versions keep the combo's XAML selection.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.DollDYX
                || PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.GeneralRecreation || PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.BellStationDYX)
            {
                comboxCallClock.Visibility = Visibility.Visible;
                comboxSelectClock.Visibility = Visibility.Visible;
                comboxAddBellClock.Visibility = Visibility.Visible;
                comboxType.SelectedIndex = 5;
            }
        }

        /// <summary>
        /// 获取初始化数据
        /// </summary>
        private void GetInitalizeData()
        {
            try
            {
                // Placeholder entry placed first so index 0 means "no salesman"; Save treats its
                // pk of -1 as none.
                emp_staff_info tempInfo = new emp_staff_info();
                tempInfo.pk = -1;
                tempInfo.v_name = "";
                tempInfo.v_no = "不指定";
                m_DataList.Add(tempInfo);
                List<emp_staff_info> allInfoList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                m_DataList.AddRange(allInfoList);
                // Assigns the same list instance; later searches filter m_DataList and assign
                // copies.
                EmployeeDataLists = m_DataList;
                ComboBoxStaff.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one; the window still opens
                // with whatever list was built.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载信息发生异常:" + error, ex);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order and each failure warns and returns before anything is
            // stored or printed.
            if (m_model == null)
            {
                MessageBoxHelper.ShowWarning("未获取到服务人员信息!", "提示");
                return;
            }
            if (Convert.ToDecimal(ZenrarenTextBoxExCount.InputValue) == 0)
            {
                MessageBoxHelper.ShowWarning("请输入加钟数量!", "提示");
                return;
            }
            if (m_ItemModel == null)
            {
                MessageBoxHelper.ShowWarning("请选择加钟项目!", "提示");
                return;
            }
            if (m_prestoreModel == null)
            {
                MessageBoxHelper.ShowWarning("未获取到服务人员的在钟项目信息!", "提示");
                return;
            }

            // Extra minutes added to the new line's service duration; stays 0 unless the item
            // counts in bells and the accumulate setting is "1".
            int allAddClickDutyTime = 0;
            // Only items counted in bells run the employee-side steps here and after saving: bell
            // print, employee update, scheduling and the employee record rewrite.
            if (m_ItemModel.i_item_in_bells == 1)
            {
                //员工加钟默认按照钟的服务时长计算工时
                string employeeSetting =
                    FrontOfficeParameterSetting.GetDeviceSettingForKey(
                        FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time);
                if (employeeSetting == "1") //新加钟累计小时加上再提成
                {
                    allAddClickDutyTime = EmpMcbManager.getEmployeeServeMinuteTime(m_model);
                }
                var shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                var printType =
                    DataExtensions.ConvertStringToInt(
                        FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting
                            .i_all_emp_print_The_clock_bills));
                // The next-bell print runs unless the general print setting converts to 1.
                if (printType != 1)
                {
                    PrintManager.NextBellPrint(
                        JsonHelper.ToJson(new
                            {bill = m_prestoreModel, emp = m_model, shop = shopInfo, state = m_model.i_serve_state.Value}));
                }
                EmpMcbManager.modifyAddClickEmp(m_model);
                // Sets the start time to now only when its text form is empty, meaning no start
                // time is recorded yet.
                if (string.IsNullOrEmpty(m_model.t_alone_time.ToString()))
                {
                    m_model.t_alone_time = DateTime.Now;
                }
                // This first scheduling update runs before the bill lookup below, so it has
                // already happened if that lookup fails.
                SchedulingWorkManager.EditWorkInfo(m_model, StaffClockType.Normal, true, true, false);
            }
            // Static field, so the last remark is shared by every instance of this dialog.
            m_addClockRemark = ZenrarenTextBoxExRemark.Text.Trim();
            // Pricing comes from the service item's add-bell price, and bill, room, hand and
            // salesperson fields come from the current in-service line, so the new line lands on
            // the same bill.
            bill_prestore_item prestoreModel = new bill_prestore_item();
            prestoreModel.i_item_classify = 0;
            prestoreModel.f_amount = Convert.ToDecimal(ZenrarenTextBoxExCount.InputValue);
            prestoreModel.i_item_pk = m_ItemModel.pk;
            // Example: add-bell duration 30, count 2 and 45 accumulated minutes give 60 + 45 =
            // 105; the int cast truncates, so 25 × 1.5 = 37.5 becomes 37.
            prestoreModel.i_service_duration = (int) (m_ItemModel.i_add_bell_duration*prestoreModel.f_amount) +
                                               allAddClickDutyTime;
            prestoreModel.i_kq_dstx = m_ItemModel.i_kq_dstx;
            prestoreModel.i_kq_yybb = m_ItemModel.i_kq_yybb;
            prestoreModel.i_dstx_time = m_ItemModel.i_dstx_time;
            prestoreModel.v_item_no = m_ItemModel.v_no;
            prestoreModel.v_item_name = m_ItemModel.v_name;
            prestoreModel.v_item_type_no = m_ItemModel.v_type_no;
            prestoreModel.v_item_type_name = m_ItemModel.v_type_name;
            prestoreModel.f_price = m_ItemModel.f_addbell_price;
            prestoreModel.f_modify_price = m_ItemModel.f_addbell_price;
            prestoreModel.f_total_money = m_ItemModel.f_addbell_price;
            prestoreModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            prestoreModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            prestoreModel.i_op_status = 1;
            prestoreModel.i_pay_status = 0;
            prestoreModel.i_status = 0;
            prestoreModel.t_create_time = DateTime.Now;
            prestoreModel.t_dc_time = DateTime.Now;
            prestoreModel.v_assistant_code = m_ItemModel.v_barcode;
            prestoreModel.v_pinyin_code = m_ItemModel.v_short_code;
            // Fresh key that identifies this line; for in-bells items it is stored on the employee
            // as their current item.
            prestoreModel.v_dishes_key = Guid.NewGuid().ToString();
            prestoreModel.v_bills_no = m_prestoreModel.v_bills_no;
            prestoreModel.v_room_no = m_prestoreModel.v_room_no;
            prestoreModel.v_room_name = m_prestoreModel.v_room_name;
            prestoreModel.v_sp_no = m_prestoreModel.v_sp_no;
            prestoreModel.v_sp_name = m_prestoreModel.v_sp_name;
            prestoreModel.v_hand_no = m_prestoreModel.v_hand_no;
            prestoreModel.f_amount = Convert.ToDecimal(ZenrarenTextBoxExCount.InputValue);
            // Replaces the unit price set above with count × modified price, e.g. 2 × 88 = 176.
            prestoreModel.f_total_money = prestoreModel.f_amount * prestoreModel.f_modify_price;
            if (SelectEmployeeData != null && SelectEmployeeData.pk > 0)
            {
                prestoreModel.i_salesman_pk = SelectEmployeeData.pk;
                prestoreModel.v_salesman_no = SelectEmployeeData.v_no;
                prestoreModel.v_salesman_name = SelectEmployeeData.v_name;
                // The salesman commission is copied as-is from the item and is not multiplied by
                // the count.
                prestoreModel.f_salesman_money = m_ItemModel.f_txy_tc_money;
            }
            else
            {
                prestoreModel.i_salesman_pk = 0;
                prestoreModel.v_salesman_no = null;
                prestoreModel.v_salesman_name = null;
                prestoreModel.f_salesman_money = 0;
            }
            prestoreModel.v_mark = ZenrarenTextBoxExRemark.Text;
            prestoreModel.f_item_integral = 0;
            // Starts at 100; SetMemberDiscount below may replace the item when the bill has a
            // member.
            prestoreModel.i_discount = 100;
            // The service-type index picks which set of technician fields records the employee and
            // the status text; an index outside 0–5, such as -1 with nothing selected, sets none
            // of them.
            switch (comboxType.SelectedIndex)
            {
                case 0:
                    prestoreModel.v_no_specify_guest_pk = m_model.pk.ToString();
                    prestoreModel.v_no_specify_guest_no = m_model.v_no;
                    prestoreModel.v_no_specify_guest_name = m_model.v_name;
                    prestoreModel.v_waiter_status = "普通";
                    break;
                case 1:
                    prestoreModel.v_specify_guest_pk = m_model.pk.ToString();
                    prestoreModel.v_specify_guest_no = m_model.v_no;
                    prestoreModel.v_specify_guest_name = m_model.v_name;
                    prestoreModel.v_waiter_status = "点钟";
                    break;
                case 2:
                    prestoreModel.v_overtime_pk = m_model.pk.ToString();
                    prestoreModel.v_overtime_no = m_model.v_no;
                    prestoreModel.v_overtime_name = m_model.v_name;
                    prestoreModel.v_waiter_status = "超时";
                    break;
                case 3:
                    prestoreModel.v_call_clock_pk = m_model.pk.ToString();
                    prestoreModel.v_call_clock_no = m_model.v_no;
                    prestoreModel.v_call_clock_name = m_model.v_name;
                    prestoreModel.v_waiter_status = "召钟";
                    break;
                case 4:
                    prestoreModel.v_select_clock_pk = m_model.pk.ToString();
                    prestoreModel.v_select_clock_no = m_model.v_no;
                    prestoreModel.v_select_clock_name = m_model.v_name;
                    prestoreModel.v_waiter_status = "选钟";
                    break;
                case 5:
                    prestoreModel.v_addbell_clock_pk = m_model.pk.ToString();
                    prestoreModel.v_addbell_clock_no = m_model.v_no;
                    prestoreModel.v_addbell_clock_name = m_model.v_name;
                    prestoreModel.v_waiter_status = "加钟";
                    break;
            }
            // Always 1 here, so the later no-accumulate check depends only on the system
            // parameter.
            prestoreModel.i_add_clock_flag = 1;
            //选择服务状态
            var billModel = BillsManager.Instance.GetBillOrderDataModel(prestoreModel.v_bills_no);
            // Nothing is stored if the bill is missing, though the in-bells print and scheduling
            // steps above have already run.
            if (billModel == null)
            {
                MessageBoxHelper.ShowError("未找到账单信息!", "提示");
                return;
            }
            //加入折扣
            if (billModel.i_member_pk != null && billModel.i_member_pk > 0)
            {
                mem_data memModel = MemberProfileManager.Instance.getZLModel(billModel.i_member_pk.Value);
                if (memModel != null)
                {
                    // The returned object replaces prestoreModel, so all later steps use the
                    // discounted line.
                    prestoreModel = DiscountManager.Instance.SetMemberDiscount(memModel, prestoreModel);
                }
            }
            // Order time is set just before saving and is later copied to the employee's start
            // time.
            prestoreModel.t_place_order_time = DateTime.Now;
            BillsManager.Instance.AddPrestoreItem(prestoreModel);
            #region 加钟船新建的room 账单加菜以后调用改方法是为了刷新房台的相关数据
            // Bills tied to a hand are recalculated through the hand; all others are recalculated
            // through their room.
            if (billModel.i_hand_pk != null && billModel.i_hand_pk > 0)
            {
                var handModel = HandManager.Instance.GetHandModel(billModel.i_hand_pk.Value);
                if (handModel != null)
                {
                    ItemsComManager.Instance.calculateHandBillMoeny(handModel);
                }
            }
            else
            {
                var roomModel = RoomInfoManager.Instance.GetRoomInfoModel(billModel.i_room_pk.Value);
                if (roomModel != null)
                {
                    ItemsComManager.Instance.calculateRoomBillMoeny(roomModel);
                }
            }
            #endregion
            // Points the employee at the new line, with its duration and order time, and stores
            // the service type as index + 1 (for example index 5 becomes 6).
            if (m_ItemModel.i_item_in_bells == 1)
            {
                //保存加钟的项目主键
                m_model.v_prestore_item_key = prestoreModel.v_dishes_key;
                m_model.i_service_time = prestoreModel.i_service_duration;
                m_model.t_alone_time = prestoreModel.t_place_order_time;
                m_model.i_type = 1;
                m_model.i_serve_state = comboxType.SelectedIndex + 1;
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(m_model);
                #region 设置加钟工时重算添加或者
                string addClockTime =
            WorkParamenterSetting.GetSystemParameterSettingForKey(
                WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                // The second scheduling update is skipped only when the no-accumulate system
                // parameter is "1".
                if (!(addClockTime == "1" && prestoreModel.i_add_clock_flag == 1))
                {
                    SchedulingWorkManager.EditWorkInfo(m_model, StaffClockType.Normal, false, true, false);
                }
                #endregion
            }
            EmpMcbManager.EmpSystemLoggerMessage(m_model, prestoreModel, "服务员加钟完成");
            //更新员工服务记录
            EmpMcbManager.AddEmpServeItem(m_model, prestoreModel, 3);
            //打印
            var printParam = new Dictionary<string, object>();
            printParam.Add("item", prestoreModel);
            printParam.Add("lineCall", false);
            // The add-clock print runs for every saved line, whether or not the item counts in
            // bells.
            PrintManager.AddClockPrint(JsonHelper.ToJson(printParam));
            //将文字进行处理一下
            var stateString = EmpMcbManager.getClockWayName(m_model.i_serve_state.Value - 1);
            //记录系统日志
            try
            {
                // Placeholder 6 is the add-bell minutes without the accumulated time, 8 is the
                // accumulated minutes and 9 is the total; for example 60, 45 and 105.
                string content = "{0}(No:{1}) 为技师:{2}-{3}安排项目:{4}数量:{5}预计时长:{6}分钟 项目:{7} 其中在钟时间:{8}分钟 服务时长为:{9}分钟方式为:{10} 账单编号:{11}";
                var logContent = string.Format(content, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                    ZenrarenTextBoxExEmp.Text, ZenrarenTextBoxExRoom.Text, prestoreModel.v_item_name, prestoreModel.f_amount,
                    (int) (m_ItemModel.i_add_bell_duration * prestoreModel.f_amount), m_prestoreModel.v_item_name,
                    allAddClickDutyTime, prestoreModel.i_service_duration, stateString, prestoreModel.v_bills_no);
                // Any failure while building or writing the log is ignored, so the main-screen
                // notice and Close still run.
                SystemLogger.InsertLoggerToSystem("项目-加钟打印", logContent, 0);
            }
            catch
            {

            }
            if (prestoreModel != null)
            {
                // The room is found by number; if none is found, no main-screen message is sent.
                var roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreModel.v_room_no);
                if (roomModel != null)
                {
                    BellMessageManager.Instance.SendMainScreenInfo(roomModel.pk);
                }
            }
            // The window closes only after a full save; every early return leaves it open.
            Close();
        }

        /// <summary>
        /// 加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adds 1 to the current count, e.g. 2 becomes 3, with no upper limit.
            ZenrarenTextBoxExCount.Text = (Convert.ToDecimal(ZenrarenTextBoxExCount.InputValue) + 1).ToString();
        }

        /// <summary>
        /// 减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExSubtract_Click(object sender, RoutedEventArgs e)
        {
            decimal countValue = Convert.ToDecimal(ZenrarenTextBoxExCount.InputValue);
            // A count of 1 or less only warns; above 1 it drops by one, so 3 becomes 2 and 1.5
            // becomes 0.5.
            if (countValue <= 1)
            {
                MessageBoxHelper.ShowWarning("加钟数量不能小于1!", "提示");
            }
            else
            {
                ZenrarenTextBoxExCount.Text = (countValue - 1).ToString();
            }
        }

        /// <summary>
        /// 选择项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonEItem_Click(object sender, RoutedEventArgs e)
        {
            // Modal item picker; after it closes, m_currentSelectpk holds the choice.
            ServeCommoditySelect win = new ServeCommoditySelect();
            win.Owner = this;
            win.ShowDialog();
            // The item reloads only when something was picked and it differs from the current
            // item; cancelling keeps the current item.
            if (win.m_currentSelectpk != null && (m_ItemModel == null || win.m_currentSelectpk.pk != m_ItemModel.pk))
            {
                // If this lookup returns null, m_ItemModel becomes null and the name box keeps the
                // old text, so Save will ask for an item.
                m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(win.m_currentSelectpk.pk);
                if (m_ItemModel != null)
                {
                    ZenrarenTextBoxExName.Text = m_ItemModel.v_name;
                }
            }
        }
        #endregion
    }
}
