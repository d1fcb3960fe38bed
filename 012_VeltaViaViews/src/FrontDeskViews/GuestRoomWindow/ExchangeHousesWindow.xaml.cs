/*
 * Drives a front-desk dialog that moves a checked-in guest from the current room to an empty room
 * of a chosen type and recomputes the room charge for the move. The dialog works in one of two
 * modes: SelectRoomInfoModel supplies the stay, or TreeModel supplies it. Window_Loaded fills the
 * read-only fields and loads room types. Picking a type fills the room list, and picking a room
 * computes the new price, the discounted price and the balance. On save, tree mode only hands the
 * price and discount back through public fields. The other mode writes the room, hand, change-log,
 * bill and check-in records itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Models.Model;
using GarviTro.Common;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// 换房处理
    /// </summary>
    public partial class ExchangeHousesWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 房间的机构字典展示
        /// </summary>
        public GuestTreeViewModel SelectTreeModel;
        /// <summary>
        /// 房间的机构字典展示
        /// </summary>
        public GuestTreeViewModel TreeModel;
        /// <summary>
        /// Set false by the constructor and true only by a save in tree mode, together with
        /// f_dd_money and i_zhekou.
        /// </summary>
        public bool dialogResult;   //当对话框结果为yes，查询数据更新
        /// <summary>
        /// 界面的客人入住记录实体
        /// </summary>
        public guest_room_checking_in_info roomCheckInfoModel;


        /// <summary>
        /// Starts empty and is replaced in Window_Loaded with the room types whose
        /// i_guest_room_rule_pk is above zero.
        /// </summary>
        private ObservableCollection<base_room_type> _RoomTypeList = new ObservableCollection<base_room_type>();
        public ObservableCollection<base_room_type> RoomTypeList
        {
            get { return _RoomTypeList; }
            set { _RoomTypeList = value; OnPropertyChanged("RoomTypeList"); }
        }
        /// <summary>
        /// Bound selection; cmbDocumentType_SelectionChanged rebuilds RoomInfoList from it, and
        /// saving is refused while it is null.
        /// </summary>
        private base_room_type _SelectRoomType;
        public base_room_type SelectRoomType
        {
            get { return _SelectRoomType; }
            set { _SelectRoomType = value; OnPropertyChanged("SelectRoomType"); }
        }
        /// <summary>
        /// Holds only rooms of SelectRoomType that have i_status 0 and are not in
        /// m_RoomInfoTreeLists.
        /// </summary>
        private ObservableCollection<RoomInfoMdoelClass> _RoomInfoList = new ObservableCollection<RoomInfoMdoelClass>();
        /// <summary>
        /// 房间信息下拉列表
        /// </summary>
        public ObservableCollection<RoomInfoMdoelClass> RoomInfoList
        {
            get { return _RoomInfoList; }
            set { _RoomInfoList = value; OnPropertyChanged("RoomInfoList"); }
        }

        /// <summary>
        /// Target room. cmbRoomInfo_SelectionChanged can reset it to m_oldRoomInfoModels when the
        /// pick is not empty.
        /// </summary>
        private RoomInfoMdoelClass _SelectRoomInfo;
        public RoomInfoMdoelClass SelectRoomInfo
        {
            get { return _SelectRoomInfo; }
            set { _SelectRoomInfo = value; OnPropertyChanged("SelectRoomInfo"); }
        }

        /// <summary>
        /// 客房信息
        /// </summary>
        public RoomInforClass SelectRoomInfoModel;
        /// <summary>
        /// Result of GetRoomMoney for the current target in non-tree mode; its xxMoney is stored as
        /// the change record's f_room_money on save.
        /// </summary>
        private RoomMoney roomMoney;
        /// <summary>
        /// Output for tree mode: the discounted price read from the price box when the user saves.
        /// </summary>
        public decimal f_dd_money;
        /// <summary>
        /// Output for tree mode: the discount box value converted to int on save.
        /// </summary>
        public int i_zhekou;
        /// <summary>
        /// The collections are assigned through their properties so bindings get change
        /// notifications; m_RoomInfoTreeLists starts empty so the room filter works even when the
        /// caller sets nothing.
        /// </summary>
        public ExchangeHousesWindow()
        {
            InitializeComponent();
            dialogResult = false;
            RoomTypeList = new ObservableCollection<base_room_type>();
            RoomInfoList = new ObservableCollection<RoomInfoMdoelClass>();
            m_RoomInfoTreeLists = new List<GuestTreeViewModel>();
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void zenrarenButtonIndexCheck_Click(object e, RoutedEventArgs i)
        {
            // Both a type and a room must be chosen before anything is written; each missing
            // choice shows its own message and leaves the window open.
            if (SelectRoomType == null)
            {
                MessageBoxHelper.Show(ResourceStrings.fLIYIYyCOPf(105090), ResourceStrings.fLIYIYyCOPf(2122));
                return;
            }
            if (SelectRoomInfo == null)
            {
                MessageBoxHelper.Show(ResourceStrings.fLIYIYyCOPf(105110), ResourceStrings.fLIYIYyCOPf(2122));
                return;
            }
            // In tree mode no records are written here; the values are left in public fields and
            // the window closes.
            if (TreeModel != null)
            {
                f_dd_money = textBoxDiscountedHousePrice.InputValue;
                i_zhekou = DataExtensions.ConvertObjectToInt(textBoxDiscount.InputValue);
                dialogResult = true;
                base.Close();
                return;
            }
            //更新客房信息
            var model = RoomInfoManager.Instance.GetRoomInfoModel(SelectRoomInfoModel.RoomInfoModel.pk);
            if (model != null)
            {
                // Moves the occupancy state from the old room onto the new one, but takes the room
                // charge from the discounted price box instead of the old room.
                SelectRoomInfo.RoomModel.i_status = model.i_status;
                SelectRoomInfo.RoomModel.f_guest_room_money = textBoxDiscountedHousePrice.InputValue;
                SelectRoomInfo.RoomModel.f_sp_money = model.f_sp_money;
                SelectRoomInfo.RoomModel.f_room_money = model.f_room_money;
                SelectRoomInfo.RoomModel.f_yf_money = model.f_yf_money;
                SelectRoomInfo.RoomModel.f_fwf_money = model.f_fwf_money;
                // New order total is sp + guest room + room + fwf, e.g. 20 + 240 + 0 + 10 = 270.
                SelectRoomInfo.RoomModel.f_dd_money = (model.f_sp_money + SelectRoomInfo.RoomModel.f_guest_room_money) + SelectRoomInfo.RoomModel.f_room_money + SelectRoomInfo.RoomModel.f_fwf_money;
                SelectRoomInfo.RoomModel.t_kaitai_time = model.t_kaitai_time;
                // The bill number copied here is later used to find the check-in records that must
                // follow the guest.
                SelectRoomInfo.RoomModel.v_dd_no = model.v_dd_no;
                SelectRoomInfo.RoomModel.i_op_status = model.i_op_status;
                SelectRoomInfo.RoomModel.i_op_type = model.i_op_type;
                SelectRoomInfo.RoomModel.v_gl_no = model.v_gl_no;
                // Hand records still keyed to the old room's pk are repointed to the new room's
                // pk, number and name.
                RoomInfoManager.Instance.UpdateRoomInfo(SelectRoomInfo.RoomModel);
                var handInfoList = HandManager.Instance.GetGuestRoomPkHandInfoModelList(model.pk);
                if (handInfoList != null && handInfoList.Count > 0)
                {
                    foreach (var hand in handInfoList)
                    {
                        hand.i_guest_room_pk = SelectRoomInfo.RoomModel.pk;
                        hand.v_room_no = SelectRoomInfo.RoomModel.v_no;
                        hand.v_room_name = SelectRoomInfo.RoomModel.v_name;
                        HandManager.Instance.UpdateHand(hand);
                    }
                }
                // Logs the move under the old bill number; GetRoomMoney reads these records back
                // on a later move of the same bill.
                var changeRoom = new guest_room_change_room();
                changeRoom.v_bill_no = model.v_dd_no;
                changeRoom.t_create_time = DateTime.Now;
                changeRoom.v_operator = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                changeRoom.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                changeRoom.v_remark = textBoxRemarks.Text;
                // Stores the already-used amount from GetRoomMoney; later moves subtract the sum
                // of these amounts from the stay total.
                changeRoom.f_room_money = roomMoney.xxMoney;//退房价格
                GuestRoomManager.Instance.AddChangeRoomModel(changeRoom);
                //修改账单信息
                var bill = BillsManager.Instance.GetBillOrderDataModel(model.v_dd_no);
                if (bill != null)
                {
                    bill.i_room_pk = SelectRoomInfo.RoomModel.pk;
                    bill.i_room_type_pk = SelectRoomInfo.RoomModel.i_czlx_pk;
                    bill.v_room_no = SelectRoomInfo.RoomModel.v_no;
                    bill.v_room_name = SelectRoomInfo.RoomModel.v_name;
                    bill.f_guest_room_money = SelectRoomInfo.RoomModel.f_guest_room_money;
                    // The bill total follows the new room's f_dd_money computed above.
                    bill.f_money = SelectRoomInfo.RoomModel.f_dd_money;
                    BillsManager.Instance.UpdateBillOrderData(bill);
                }
                // When the old room has i_op_status 1, rooms whose v_gl_no holds the old room
                // number are repointed to the new room number.
                if (model.i_op_status == 1)
                {
                    var roomInfoList = RoomInfoManager.Instance.getCzzlLBListByGLNo(model.v_no);
                    if (roomInfoList != null && roomInfoList.Count > 0)
                    {
                        foreach (var item in roomInfoList)
                        {
                            item.v_gl_no = SelectRoomInfo.RoomModel.v_no;
                            RoomInfoManager.Instance.UpdateRoomInfo(item);
                        }
                    }
                }
                // Only after all lookups that need the old bill number and room number does the
                // old room get reset to an empty state with no charges.
                model.i_status = 0;
                model.f_dd_money = 0;
                model.f_sp_money = 0;
                model.f_room_money = 0;
                model.f_fwf_money = 0;
                model.f_guest_room_money = 0;
                model.v_dd_no = "";
                model.i_op_type = 0;
                model.i_op_status = 0;
                model.v_gl_no = "";
                RoomInfoManager.Instance.UpdateRoomInfo(model);
            }
            // The flag stays true when no check-in records exist. Otherwise it holds the result of
            // the last update in the loop, which alone decides whether the success message shows
            // and the window closes.
            var flag = true;
            //修改入住信息
            var userList =
                GuestRoomManager.Instance.GetDdNoGuestRoomInfoModelList(SelectRoomInfo.RoomModel.v_dd_no);
            // Every check-in record on the bill gets the new room, type, discount and room charge.
            if (userList != null && userList.Count > 0)
            {
                foreach (var user in userList)
                {
                    user.i_room_pk = SelectRoomInfo.RoomModel.pk;
                    user.v_room_no = SelectRoomInfo.RoomModel.v_no;
                    user.v_room_type_name = SelectRoomType.v_name;
                    user.i_room_type_pk = SelectRoomType.pk;
                    user.i_zhekou = DataExtensions.ConvertObjectToInt(textBoxDiscount.InputValue);
                    user.f_dd_money = SelectRoomInfo.RoomModel.f_guest_room_money;
                    flag = GuestRoomManager.Instance.UpdateGuestRoomInfo(user);
                }
            }
            if (flag)
            {
                MessageBoxHelper.Show(ResourceStrings.fLIYIYyCOPf(105126), ResourceStrings.fLIYIYyCOPf(2122));
                base.Close();
            }
        }
        /// <summary>
        /// 取消换房处理
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void zenrarenButtonCancel_Click(object e, RoutedEventArgs i)
        {
            // Closes without writing anything; dialogResult keeps the value it had.
            base.Close();
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            // SelectRoomInfoModel takes precedence over TreeModel. If the chosen source has no
            // check-in info, the fields stay blank and room types are not loaded.
            if (SelectRoomInfoModel != null)
            {
                if (SelectRoomInfoModel.RoomCheckInfo == null)
                {
                    return;
                }
                textBoxInvoiceNumber.Text = SelectRoomInfoModel.RoomCheckInfo.v_dd_no; //账单号
                if (SelectRoomInfoModel.RoomCheckInfo.t_create_time.HasValue)
                    textBoxPreparationTime.Text = SelectRoomInfoModel.RoomCheckInfo.t_create_time.Value.ToString("yyyy-MM-dd HH:mm:ss");//制单时间
                textBoxOriginalRoom.Text = SelectRoomInfoModel.RoomCheckInfo.v_room_type_name; //原房型
                textBoxOperator.Text = SelectRoomInfoModel.RoomCheckInfo.v_operater;//操作人
                // The check-in type name is looked up by i_in_type, so that value must be present.
                textBoxCheckInType.Text = GuestRoomParameterSetting.m_InType[SelectRoomInfoModel.RoomCheckInfo.i_in_type.Value];//客房类型
                textBoxRoomNo.Text = SelectRoomInfoModel.RoomCheckInfo.v_room_no;
                // Shows the discount that the later price formulas divide by 100.
                textBoxDiscount.Text = SelectRoomInfoModel.RoomCheckInfo.i_zhekou.Value.ToString();
            }
            else
            {
                // Tree mode takes the room type, operator, room number and discount from the tree
                // node's guest room info instead of the check-in record.
                if (TreeModel == null || TreeModel.RoomCheckInfo == null)
                {
                    return;
                }
                textBoxInvoiceNumber.Text = TreeModel.RoomCheckInfo.v_dd_no; //账单号
                if (TreeModel.RoomCheckInfo.t_create_time.HasValue)
                    textBoxPreparationTime.Text = TreeModel.RoomCheckInfo.t_create_time.Value.ToString("yyyy-MM-dd HH:mm:ss");//制单时间
                textBoxOriginalRoom.Text = TreeModel.GuestRoomInfoClassModel.RoomType; //原房型
                textBoxOperator.Text = TreeModel.GuestRoomInfoClassModel.OperatorName;//操作人
                if (TreeModel.GuestRoomInfoClassModel.SelectOccupancyType != null)
                {
                    // Occupancy type numbers 0 to 3 each map to a resource string; any other
                    // number leaves the field as it was.
                    if (TreeModel.GuestRoomInfoClassModel.SelectOccupancyType.No == 0)
                    {
                        textBoxCheckInType.Text = ResourceStrings.fLIYIYyCOPf(105138);
                    }
                    else if (TreeModel.GuestRoomInfoClassModel.SelectOccupancyType.No == 1)
                    {
                        textBoxCheckInType.Text = ResourceStrings.fLIYIYyCOPf(105146);
                    }
                    else if (TreeModel.GuestRoomInfoClassModel.SelectOccupancyType.No == 2)
                    {
                        textBoxCheckInType.Text = ResourceStrings.fLIYIYyCOPf(105154);
                    }
                    else if (TreeModel.GuestRoomInfoClassModel.SelectOccupancyType.No == 3)
                    {
                        textBoxCheckInType.Text = ResourceStrings.fLIYIYyCOPf(105162);
                    }
                }
                textBoxRoomNo.Text = TreeModel.GuestRoomInfoClassModel.RoomNo; //房间号
                textBoxDiscount.Text = TreeModel.GuestRoomInfoClassModel.Discount.ToString();
            }
            // Only room types with a positive i_guest_room_rule_pk are offered.
            var roomTypeList = RoomInfoManager.Instance.GetRoomTypeModelList();
            RoomTypeList = new ObservableCollection<base_room_type>(roomTypeList.Where(t => t.i_guest_room_rule_pk > 0));
            // The discounted price box can be edited only when the system setting reads exactly 1;
            // any other value keeps it locked.
            var isUpdate = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_allow_update_room_price));
            textBoxDiscountedHousePrice.IsEnabled = false;
            if (isUpdate == 1)
            {
                textBoxDiscountedHousePrice.IsEnabled = true;
            }
        }

        /// <summary>
        /// 选择房间类型
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void cmbDocumentType_SelectionChanged(object e, SelectionChangedEventArgs i)
        {
            // Runs on every type change; the list is cleared first so rooms from the previous type
            // never remain.
            if (SelectRoomType == null)
            {
                return;
            }
            RoomInfoList.Clear();
            //获取所有的空房的房号
            var roomInfoList = RoomInfoManager.Instance.GetRoomInfoModelList(SelectRoomType.pk);
            if (roomInfoList == null || roomInfoList.Count == 0)
            {
                return;
            }

            foreach (var roomInfoData in roomInfoList)
            {
                // Only empty rooms (status 0) are listed.
                if (roomInfoData.i_status == 0)
                {
                    //判断该房间是否在机构树中显示，如果显示，则过滤掉
                    var treeModel = m_RoomInfoTreeLists.FirstOrDefault(t => t.Pk == roomInfoData.pk);
                    if (treeModel != null)
                    {
                        continue;
                    }
                    var room = new RoomInfoMdoelClass();
                    room.RoomModel = roomInfoData;
                    //获取房间的状态
                    var roomInfoStatus = "";
                    if (roomInfoData.i_status == 0)
                    {
                        roomInfoStatus = ResourceStrings.fLIYIYyCOPf(17314);
                    }
                    else if (roomInfoData.i_status == 1)
                    {
                        roomInfoStatus = ResourceStrings.fLIYIYyCOPf(60580);
                    }
                    else if (roomInfoData.i_status == 4)
                    {
                        roomInfoStatus = ResourceStrings.fLIYIYyCOPf(105170);
                    }
                    else if (roomInfoData.i_status == 5)
                    {
                        roomInfoStatus = ResourceStrings.fLIYIYyCOPf(64998);
                    }
                    else if (roomInfoData.i_status == 6)
                    {
                        roomInfoStatus = ResourceStrings.fLIYIYyCOPf(105178);
                    }
                    room.RoomName = roomInfoData.v_name + ResourceStrings.fLIYIYyCOPf(21366) + roomInfoStatus + ResourceStrings.fLIYIYyCOPf(21372);
                    RoomInfoList.Add(room);
                }
            }
        }
        /// <summary>
        /// Last room accepted as the target, used to restore the selection when a non-empty room is
        /// picked.
        /// </summary>
        private RoomInfoMdoelClass m_oldRoomInfoModels;
        /// <summary>
        /// Set by the caller; any room whose pk appears here is left out of RoomInfoList.
        /// </summary>
        public List<GuestTreeViewModel> m_RoomInfoTreeLists;

        /// <summary>
        /// 计算原房价和折扣对于的房价
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void cmbRoomInfo_SelectionChanged(object e, SelectionChangedEventArgs i)
        {
            // Recomputes the price fields each time the target room changes.
            if (SelectRoomInfo == null)
            {
                return;
            }
            // A room that is not empty triggers a message. With no earlier pick the method stops;
            // otherwise the earlier room is restored and the prices are computed for it.
            if (SelectRoomInfo.RoomModel.i_status != 0)
            {
                MessageBoxHelper.Show(ResourceStrings.fLIYIYyCOPf(105186), ResourceStrings.fLIYIYyCOPf(2122));
                if (m_oldRoomInfoModels == null)
                {
                    return;
                }
                else
                {
                    SelectRoomInfo = m_oldRoomInfoModels;
                }
            }
            if (TreeModel == null)
            {
                // The full GetRoomMoney result is kept because save needs its xxMoney.
                roomMoney = GetRoomMoney(SelectRoomInfoModel, SelectRoomType, SelectRoomInfo.RoomModel);
                textBoxNewRoomPrice.Text = GetRoomMoney(SelectRoomInfoModel, SelectRoomType, SelectRoomInfo.RoomModel).roomMoney.ToString("0.00");

                // For check-in type 2 the new price is forced to 0.00, so the discounted price
                // becomes 0 as well.
                if (SelectRoomInfoModel.RoomCheckInfo.i_in_type == 2)
                {
                    textBoxNewRoomPrice.Text = "0.00";
                }

                // The discount is a percentage of the new price, e.g. 300.00 × (80 / 100) =
                // 240.00.
                textBoxDiscountedHousePrice.Text = (textBoxNewRoomPrice.InputValue * (textBoxDiscount.InputValue / 100)).ToString("0.00");
                // Reloads the bill by the room's bill number when the cached order data has no
                // number; OrderData itself must not be null.
                if (SelectRoomInfoModel.OrderData.v_no == null)
                {
                    SelectRoomInfoModel.OrderData = BillsManager.Instance.GetBillOrderDataModel(SelectRoomInfoModel.RoomInfoModel.v_dd_no);
                }
                // Balance is the current room's guest room money minus the discounted price, e.g.
                // 500 − 240 = 260.
                textBoxexchangeHousesMoney.Text = (SelectRoomInfoModel.RoomInfoModel.f_guest_room_money - textBoxDiscountedHousePrice.InputValue).ToString();
            }
            else
            {
                // Tree mode prices the new room as its daily rate times the occupancy days, e.g.
                // 300 × 3 = 900.00, and takes the balance from the node's RemainingAmount.
                textBoxNewRoomPrice.Text = (GuestRoomClass.decimalRoomMoney(SelectRoomType, SelectRoomInfo.RoomModel, -1) * TreeModel.GuestRoomInfoClassModel.OccupancyDay).ToString("0.00");
                textBoxDiscountedHousePrice.Text = (textBoxNewRoomPrice.InputValue * (textBoxDiscount.InputValue / 100)).ToString("0.00");//折扣后房价
                textBoxexchangeHousesMoney.Text = (TreeModel.GuestRoomInfoClassModel.RemainingAmount - textBoxDiscountedHousePrice.InputValue).ToString("0.00");
            }
            // Records this room so a later pick of a non-empty room can fall back to it.
            m_oldRoomInfoModels = SelectRoomInfo;//把更改的房间保存

        }

        /// <summary>
        /// 输入折扣重新计算换房后的房价
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void zenrarenButtonIndexCheck_LostFocus(object e, RoutedEventArgs i)
        {
            // Reruns the discount math when the discount box loses focus; an empty box changes
            // nothing.
            if (string.IsNullOrEmpty(textBoxDiscount.Text))
            {
                return;
            }
            // A discount of 0 or above 100 only shows a message and leaves the prices unchanged,
            // so valid values are 1 to 100.
            if (textBoxDiscount.InputValue == 0)
            {
                MessageBoxHelper.Show(ResourceStrings.fLIYIYyCOPf(105206), ResourceStrings.fLIYIYyCOPf(2122));
                return;
            }
            else if (textBoxDiscount.InputValue > 100)
            {
                MessageBoxHelper.Show(ResourceStrings.fLIYIYyCOPf(105226), ResourceStrings.fLIYIYyCOPf(2122));
                return;
            }
            if (textBoxDiscount.InputValue == 0)
            {
                textBoxDiscountedHousePrice.Text = ResourceStrings.fLIYIYyCOPf(23226);
            }
            else
            {
                // Same percentage formula as on room selection, e.g. 300 with discount 90 gives
                // 270, but this text is not formatted to two decimals.
                textBoxDiscountedHousePrice.Text = (textBoxNewRoomPrice.InputValue * (textBoxDiscount.InputValue / 100)).ToString();//折扣后房价
            }
            // The balance uses the same source as in cmbRoomInfo_SelectionChanged: the room's
            // guest room money, or the tree node's RemainingAmount.
            if (TreeModel == null)
            {
                textBoxexchangeHousesMoney.Text = (SelectRoomInfoModel.RoomInfoModel.f_guest_room_money - textBoxDiscountedHousePrice.InputValue).ToString();  //余额
            }
            else
            {
                textBoxexchangeHousesMoney.Text = (TreeModel.GuestRoomInfoClassModel.RemainingAmount - textBoxDiscountedHousePrice.InputValue).ToString();
            }

        }
        /// <summary>
        /// 检测换房的金额
        /// </summary>
        /// <param name="roomCheckModel"></param>
        /// <param name="typeModel"></param>
        /// <param name="roomInfoModel"></param>
        /// <returns></returns>
        private RoomMoney GetRoomMoney(RoomInforClass roomCheckModel, base_room_type typeModel, base_room_Info roomInfoModel)
        {
            // Returns zeros when roomCheckModel is null, or when a prior change exists but its
            // time is not before now or it is the only change.
            RoomMoney model = new RoomMoney();
            if (roomCheckModel != null)
            {
                // The single change record and the full list come from the same bill number; the
                // single record is later removed from the list.
                var changeRoom = GuestRoomManager.Instance.getChangeRoomModel(roomCheckModel.RoomInfoModel.v_dd_no);
                //该账单的全部的换房信息
                var changeRoomList = GuestRoomManager.Instance.getChangeRoomList(roomCheckModel.RoomInfoModel.v_dd_no);
                // First move on the bill: the check-in f_dd_money is used as the daily rate for
                // the days already stayed.
                if (changeRoom == null)
                {
                    decimal dRoomMoney = roomCheckModel.RoomCheckInfo.f_dd_money.Value;
                    // Whole days from today to the planned end date, by date only; it is negative
                    // for overstays.
                    var differDay = (roomCheckModel.RoomCheckInfo.t_end_time.Value.Date - DateTime.Now.Date).Days;
                    if (differDay > 0)
                    {
                        // The guest is charged for the days already used at the old rate and for
                        // the days left at the new room's rate. Example: 3 days used at 200 and 2
                        // left at 300 give xxMoney 600 and roomMoney 2 × 300 + 600 = 1200.
                        var xxDay = (DateTime.Now.Date - roomCheckModel.RoomCheckInfo.t_start_time.Value.Date).Days;

                        model.xxMoney = xxDay * dRoomMoney;
                        model.roomMoney = differDay * GuestRoomClass.decimalRoomMoney(typeModel, roomInfoModel, -1) + model.xxMoney;
                    }
                    else
                    {
                        // When the stay is due today or overdue and the check-in type is 1, the
                        // whole f_dd_money counts as used and one day of the new rate is added.
                        if (roomCheckModel.RoomCheckInfo.i_in_type == 1)
                        {
                            model.xxMoney = roomCheckModel.RoomCheckInfo.f_dd_money.Value;
                            model.roomMoney = GuestRoomClass.decimalRoomMoney(typeModel, roomInfoModel, -1) + model.xxMoney;
                        }
                        else
                        {
                            // Other types use the same formula as above, so a zero or negative day
                            // count adds nothing or subtracts the new rate from the used amount.
                            var xxDay = (DateTime.Now.Date - roomCheckModel.RoomCheckInfo.t_start_time.Value.Date).Days;

                            model.xxMoney = xxDay * dRoomMoney;
                            model.roomMoney = differDay * GuestRoomClass.decimalRoomMoney(typeModel, roomInfoModel, -1) + model.xxMoney;
                        }

                    }

                }
                else
                {
                    // Leaves only the earlier change records in the list so their stored amounts
                    // can be summed.
                    changeRoomList.Remove(changeRoom);
                    decimal dayMoney = 0;
                    decimal xxmoney = 0;
                    // Nothing is computed unless the latest change happened before now.
                    if (changeRoom.t_create_time < DateTime.Now)
                    {
                        //原价住了几天
                        var xxDay = (DateTime.Now.Date - changeRoom.t_create_time.Value.Date).Days;
                        //退了几天
                        var tuikai = (roomCheckModel.RoomCheckInfo.t_end_time.Value.Date - changeRoom.t_create_time.Value.Date).Days;
                        // Without earlier change records, the result stays at zero.
                        if (changeRoomList != null && changeRoomList.Count > 0)
                        {
                            // The part of the stay total not yet used by earlier moves is spread
                            // over the days from the latest change to the end date. Example: 1000
                            // − 400 = 600 over 3 days gives 200 a day.
                            dayMoney = roomCheckModel.RoomCheckInfo.f_dd_money.Value - changeRoomList.Sum(t => t.f_room_money.Value);
                            // A zero day span gives a rate of 0, so the division never runs with a
                            // zero divisor.
                            if (tuikai == 0)
                            {
                                xxmoney = 0;
                            }
                            else
                            {
                                xxmoney = dayMoney / tuikai;
                            }
                            // Used amount equals that daily rate times the days since the latest
                            // change, e.g. 200 × 1 = 200.
                            model.xxMoney = xxmoney * xxDay;
                            // Total is the new rate times the days left, plus the earlier moves
                            // and the used amount, e.g. 300 × 2 + 400 + 200 = 1200.
                            model.roomMoney = GuestRoomClass.decimalRoomMoney(typeModel, roomInfoModel, -1) * (roomCheckModel.RoomCheckInfo.t_end_time.Value.Date - DateTime.Now.Date).Days + changeRoomList.Sum(t => t.f_room_money.Value) + model.xxMoney;
                        }

                    }


                }
            }
            // Callers read roomMoney for display and xxMoney for the change log.
            return model;
        }



    }
}
