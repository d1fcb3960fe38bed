/*
 * Lets a front-desk user move a pending order and its room's charges onto another room's open
 * bill. Before the window is shown, the caller must set pendingOrderBillInfo; on load, the window
 * shows that room and bill number and fills RoomInfoModels with candidate rooms wrapped as
 * RoomInfoModelClass. On save, the selected room's current bill is looked up, and the pending
 * order's prestore items, employee time-rule records and deposits are repointed to it. The source
 * totals are then added into the target bill and room, and the target records are saved. Finally
 * the source order is marked closed, the source room record is deleted, and a log entry is
 * written.
 */
using System.Collections.ObjectModel;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using VeltaVia.Views.FrontDeskViews.RoomControls;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// PendingOrderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PendingOrderWindow : WindowBase
    {
        /// <summary>
        /// 待转台信息
        /// </summary>
        public PendingOrderBillInfo pendingOrderBillInfo;

        /// <summary>
        /// 房间信息
        /// </summary>
        public ObservableCollection<RoomInfoModelClass> RoomInfoModels
        {
            get
            {
                return _RoomInfoModels;
            }
            set
            {
                _RoomInfoModels = value;
                // Raising the notification here only covers replacing the whole collection; items
                // added later are reported by ObservableCollection's own change events.
                this.OnPropertyChanged("RoomInfoModels");
            }
        }
        /// <summary>
        /// Starts as an empty collection so the load handler can call Add without a null check.
        /// </summary>
        private ObservableCollection<RoomInfoModelClass> _RoomInfoModels = new ObservableCollection<RoomInfoModelClass>();

        /// <summary>
        /// 当前所选房间
        /// </summary>
        public RoomInfoModelClass SelectRoomInfoModel
        {
            get
            {
                return _SelectRoomInfoModel;
            }
            set
            {
                _SelectRoomInfoModel = value;
                // The save handler reads this; while it is null, saving stops with a prompt and no
                // data is changed.
                this.OnPropertyChanged("SelectRoomInfoModel");
            }
        }
        private RoomInfoModelClass _SelectRoomInfoModel;

        public PendingOrderWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The window depends on the caller having set all three objects; if any is missing it
            // returns before the labels and room list are filled, and the list stays empty.
            if (pendingOrderBillInfo == null || pendingOrderBillInfo.OrderData == null || pendingOrderBillInfo.RoomData == null)
            { return; }
            lbRoomNo.Content = pendingOrderBillInfo.RoomData.v_no;
            lbBillNo.Content = pendingOrderBillInfo.OrderData.v_no;
            //获取可转台的房间信息
            var infos = RoomInfoManager.Instance.GetRoomInfoStateModelList();
            if (infos != null && infos.Count > 0)
            {
                foreach (var info in infos)
                {
                    RoomInfoModelClass classes = new RoomInfoModelClass();
                    classes.RoomData = info;
                    // A room is added only when both its type and its area can be resolved; if
                    // either lookup returns null, that room is silently left out of the list.
                    var type = RoomInfoManager.Instance.GetRoomTypeModel((int)info.i_czlx_pk);
                    if (type == null) continue;
                    classes.RoomTypeData = type;
                    var area = RoomInfoManager.Instance.GetRoomAreaModel((int)info.i_czqy_pk);
                    if (area == null) continue;
                    classes.RoomAreaData = area;
                    this.RoomInfoModels.Add(classes);
                }
            }
        }

        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            #region 必填项校验
            // Checked first so that nothing is written unless a target room is chosen.
            if (SelectRoomInfoModel == null)
            {
                MessageBoxHelper.Instance.Show("请选择需要转至的房间！", "提示");
                return;
            }
            #endregion
            //获取房间账单
            var bill = BillsManager.Instance.GetBillOrderDataModel(SelectRoomInfoModel.RoomData.v_dd_no);
            // The target bill is found through the room's v_dd_no; if no bill comes back, the room
            // has no usable order and the user is sent back to the business window.
            if (bill == null)
            {
                MessageBoxHelper.Instance.Show("房间订单信息失效，请先到业务窗口点击房间!", "提示");
                return;
            }
            // Each prestore item of the source order is moved to the target bill and takes on the
            // target room's number and name, then saved one by one.
            var li = BillsManager.Instance.GetPrestoreItemsDDModel(pendingOrderBillInfo.OrderData.v_no, false);
            if (li != null && li.Count > 0)
            {
                foreach (var item in li)
                {
                    item.v_bills_no = bill.v_no;
                    item.v_room_no = SelectRoomInfoModel.RoomData.v_no;
                    item.v_room_name = SelectRoomInfoModel.RoomData.v_name;
                    BillsManager.Instance.UpdatePrestoreItem(item);
                }
            }
            // Employee time-rule records of the source order are rebound to the target bill and to
            // the target room's key.
            var infos = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(pendingOrderBillInfo.OrderData.v_no);
            if (infos != null && infos.Count > 0)
            {
                foreach (var info in infos)
                {
                    info.v_dd_no = bill.v_no;
                    info.i_room_pk = SelectRoomInfoModel.RoomData.pk;
                    BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(info);
                }
            }
            // Each bill total is summed in place, so the target keeps its own amounts plus the
            // source's, e.g. a target deposit of 100 and a source deposit of 50 give 150; these
            // changes are stored only at the UpdateBillOrderData call below.
            bill.f_deposit_money = bill.f_deposit_money + pendingOrderBillInfo.OrderData.f_deposit_money;//转台订金
            bill.f_fwf_money = bill.f_fwf_money + pendingOrderBillInfo.OrderData.f_fwf_money;//转台服务费
            bill.f_guest_room_money = bill.f_guest_room_money + pendingOrderBillInfo.OrderData.f_guest_room_money;//转台客房消费
            bill.f_items_money = bill.f_items_money + pendingOrderBillInfo.OrderData.f_items_money;//其他金额
            bill.f_jm_kt_room_money = bill.f_jm_kt_room_money + pendingOrderBillInfo.OrderData.f_jm_kt_room_money;//减免开台金额
            bill.f_kt_room_money = bill.f_kt_room_money + pendingOrderBillInfo.OrderData.f_kt_room_money;//开台费
            bill.f_money = bill.f_money + pendingOrderBillInfo.OrderData.f_money;
            bill.f_oper_money = bill.f_oper_money + pendingOrderBillInfo.OrderData.f_oper_money;//流水费
            bill.f_payed_money = bill.f_payed_money + pendingOrderBillInfo.OrderData.f_payed_money;
            bill.f_reserve_money = bill.f_reserve_money + pendingOrderBillInfo.OrderData.f_reserve_money;//预留费用
            bill.f_room_money = bill.f_room_money + pendingOrderBillInfo.OrderData.f_room_money;//房间金额
            bill.i_jfsc = bill.i_jfsc + pendingOrderBillInfo.OrderData.i_jfsc;//计费时长
            // Room-level totals of the source room are added to the in-memory target room the same
            // way; they are persisted only by UpdateRoomInfo after the bills are saved.
            SelectRoomInfoModel.RoomData.i_jfsc = SelectRoomInfoModel.RoomData.i_jfsc + pendingOrderBillInfo.RoomData.i_jfsc;
            SelectRoomInfoModel.RoomData.f_cwf_cz_money = SelectRoomInfoModel.RoomData.f_cwf_cz_money + pendingOrderBillInfo.RoomData.f_cwf_cz_money;
            SelectRoomInfoModel.RoomData.f_cwf_people_money = SelectRoomInfoModel.RoomData.f_cwf_people_money + pendingOrderBillInfo.RoomData.f_cwf_people_money;
            SelectRoomInfoModel.RoomData.f_dd_money = SelectRoomInfoModel.RoomData.f_dd_money + pendingOrderBillInfo.RoomData.f_dd_money;
            SelectRoomInfoModel.RoomData.f_fwf_money = SelectRoomInfoModel.RoomData.f_fwf_money + pendingOrderBillInfo.RoomData.f_fwf_money;
            SelectRoomInfoModel.RoomData.f_guest_room_money = SelectRoomInfoModel.RoomData.f_guest_room_money + pendingOrderBillInfo.RoomData.f_guest_room_money;
            SelectRoomInfoModel.RoomData.f_kt_room_money = SelectRoomInfoModel.RoomData.f_kt_room_money + pendingOrderBillInfo.RoomData.f_kt_room_money;
            SelectRoomInfoModel.RoomData.f_mfj_money = SelectRoomInfoModel.RoomData.f_mfj_money + pendingOrderBillInfo.RoomData.f_mfj_money;
            SelectRoomInfoModel.RoomData.f_mr_kt_room_money = SelectRoomInfoModel.RoomData.f_mr_kt_room_money + pendingOrderBillInfo.RoomData.f_mr_kt_room_money;
            SelectRoomInfoModel.RoomData.f_room_money = SelectRoomInfoModel.RoomData.f_room_money + pendingOrderBillInfo.RoomData.f_room_money;
            SelectRoomInfoModel.RoomData.f_sp_money = SelectRoomInfoModel.RoomData.f_sp_money + pendingOrderBillInfo.RoomData.f_sp_money;
            SelectRoomInfoModel.RoomData.f_yf_money = SelectRoomInfoModel.RoomData.f_yf_money + pendingOrderBillInfo.RoomData.f_yf_money;
            SelectRoomInfoModel.RoomData.f_zdxf_money = SelectRoomInfoModel.RoomData.f_zdxf_money + pendingOrderBillInfo.RoomData.f_zdxf_money;
            //更新订金账
            var deposits = BillsManager.Instance.GetBillDepositList(pendingOrderBillInfo.OrderData.v_no);
            if (deposits != null && deposits.Count > 0)
            {
                foreach (var deposit in deposits)
                {
                    deposit.v_dd_no = bill.v_no;
                    BillsManager.Instance.UpdateBillDeposit(deposit);
                }
            }
            // Runs before the target bill is saved, so any changes it makes to bill are included
            // in that save.
            Modules.CheckoutManager.PendingOrderManager.Instance.addFjfy(bill, pendingOrderBillInfo.RoomData);
            BillsManager.Instance.UpdateBillOrderData(bill);
            // The source order is kept but set to status 6 and saved after the target bill, so its
            // amounts now live only on the target.
            pendingOrderBillInfo.OrderData.i_status = 6;
            BillsManager.Instance.UpdateBillOrderData(pendingOrderBillInfo.OrderData);
            RoomInfoManager.Instance.UpdateRoomInfo(SelectRoomInfoModel.RoomData);
            // The source room record is removed by key; its totals were already copied into the
            // target room above.
            RoomInfoManager.Instance.DeleteRoomInfo(pendingOrderBillInfo.RoomData.pk);
            // The log line records the current user's name and number, the source bill number, the
            // target bill number and the target room number.
            string descn = string.Format("用户：{0}，用户编号：{1}，使用待处理订单业务功能将待转台房间的消费（账单编号：{2}）消费转至房间：{3}（账单编号：{4}），操作成功！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, pendingOrderBillInfo.OrderData.v_no, bill.v_no,SelectRoomInfoModel.RoomData.v_no);
            SystemLogger.InsertLoggerToSystem("待处理订单编辑窗体",descn, 0);
            // The window closes only on this success path; the earlier returns leave it open so
            // the user can pick another room.
            this.Close();
        }
    }
    /// <summary>
    /// 房间ui绑定类
    /// </summary>
    public class RoomInfoModelClass : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// 房间信息
        /// </summary>
        public base_room_Info RoomData
        {
            // Each setter raises a change notification so bound controls refresh when a room, type
            // or area is replaced.
            get
            {
                return _RoomData;
            }
            set
            {
                _RoomData = value;
                OnPropertyChanged("RoomData");
            }
        }
        /// <summary>
        /// Set from the room list in the load handler; the save handler both reads and changes this
        /// object.
        /// </summary>
        private base_room_Info _RoomData;

        /// <summary>
        /// 房间类型相关信息
        /// </summary>
        public base_room_type RoomTypeData
        {
            get
            {
                return _RoomTypeData;
            }
            set
            {
                _RoomTypeData = value;
                OnPropertyChanged("RoomTypeData");
            }
        }
        /// <summary>
        /// Only set when the type lookup succeeds, so every listed room has a non-null type.
        /// </summary>
        private base_room_type _RoomTypeData;

        /// <summary>
        /// 房间区域信息
        /// </summary>
        public base_room_area RoomAreaData
        {
            get
            {
                return _RoomAreaData;
            }
            set
            {
                _RoomAreaData = value;
                OnPropertyChanged("RoomAreaData");
            }
        }
        /// <summary>
        /// Only set when the area lookup succeeds, so every listed room has a non-null area.
        /// </summary>
        private base_room_area _RoomAreaData;
    }
}
