/*
 * A WPF dialog that edits one of three things, chosen by `updateRoom` before it is shown: a room's
 * open time, a room's billing time rule, or the `t_kaitai_time` of a `bill_order_emp_time_rules`
 * row. `UC_Loaded` switches the visible panel and fills the picker or rule list for that mode, and
 * `btnSave_Click` sends the same mode to the matching save method. Each save method checks the
 * input, asks for confirmation, and writes the changed record to its manager. Where a linked bill
 * order exists, it also updates that order and calls `WebServiceManager`. It then writes a
 * user-operation log entry and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using QuaviNex.Log;
using FenteTia.Template;
using ElmeVia.Modules.RulesManager;
using ElmeVia.Modules.WebManager;
using System.Collections.Generic;
using System.Linq;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    /// <summary>
    /// 修改开台时间、计费方式及理台时间
    /// </summary>
    public partial class UpdateRoomInfoOpenTimeWindow : WindowBase
    {
        public UpdateRoomInfoOpenTimeWindow()
        {
            // The caller must set these fields and `updateRoom` after construction and before the
            // window loads, because `UC_Loaded` reads them straight away. The list and model are
            // created before `InitializeComponent` so bindings start with non-null values.
            orderEmpTimeModel = null;
            staffInfoModel = null;
            roomInfo = null;

            // Default mode. A caller that does not change it gets the room open-time editor.
            updateRoom = UpdateRoomInfo.UpdateRoomOpenTime;
            timeRulesDataList = new List<base_time_rules>();
            timeRulesDataModel = new base_time_rules();

            InitializeComponent();
        }

        /// <summary>
        /// 理台时间
        /// </summary>
        public bill_order_emp_time_rules orderEmpTimeModel;
        /// <summary>
        /// 员工信息
        /// </summary>
        public emp_staff_info staffInfoModel;
        /// <summary>
        /// 房台信息
        /// </summary>
        public base_room_Info roomInfo;
        public UpdateRoomInfo updateRoom;

        public List<base_time_rules> timeRulesDataList;
        /// <summary>
        /// Only assigning a new list raises `PropertyChanged`. `GetTimeRulesModelList` adds to the
        /// existing instance, so it does not raise it.
        /// </summary>
        public List<base_time_rules> TimeRulesDataList
        {
            get { return timeRulesDataList; }
            set
            {
                timeRulesDataList = value;
                OnPropertyChanged("TimeRulesDataList");
            }
        }

        public base_time_rules timeRulesDataModel;
        public base_time_rules TimeRulesDataModel
        {
            get { return timeRulesDataModel; }
            set
            {
                timeRulesDataModel = value;
                OnPropertyChanged("TimeRulesDataModel");
            }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            // Each case needs its source record: the two room modes read `roomInfo`, and the
            // employee mode reads `orderEmpTimeModel`. The casts of `t_kaitai_time` need that
            // nullable time to hold a value.
            switch (updateRoom)
            {
                case UpdateRoomInfo.UpdateRoomOpenTime:
                    WindowTitle = "更新开台时间";
                    wpRoomOpenTime.Visibility = Visibility.Visible;
                    wpTimeRule.Visibility = Visibility.Collapsed;
                    dtpOpenTableDate.SelectedDateTime = (DateTime)roomInfo.t_kaitai_time;
                    break;
                case UpdateRoomInfo.UpdateRoomTimeRule:
                    GetTimeRulesModelList();
                    WindowTitle = "更新计费规则";
                    wpRoomOpenTime.Visibility = Visibility.Collapsed;
                    wpTimeRule.Visibility = Visibility.Visible;
                    // Preselects the room's current rule. If `i_jfgz_pk` is not among the loaded
                    // rules, this is null and saving shows the "choose a billing method" warning.
                    TimeRulesDataModel = TimeRulesDataList.FirstOrDefault(x => x.pk == roomInfo.i_jfgz_pk);
                    break;
                case UpdateRoomInfo.UpdateEmpStartTime:
                    WindowTitle = "更新理台时间";
                    // The employee mode reuses the open-time panel and only relabels it.
                    txtName.Content = "理台时间";
                    wpRoomOpenTime.Visibility = Visibility.Visible;
                    wpTimeRule.Visibility = Visibility.Collapsed;
                    dtpOpenTableDate.SelectedDateTime = (DateTime)orderEmpTimeModel.t_kaitai_time;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取时间规则
        /// </summary>
        void GetTimeRulesModelList()
        {
            try
            {
                // Builds the selectable rules for the room's type. The default rule `i_mr_jfgz_pk`
                // comes first, then each extra pk in the comma list `v_kx_jfgz_pk`, skipping the
                // default. For example, default 3 with the list "3,5,7" gives [3, 5, 7] if all
                // three exist. A pk with no matching rule is left out.
                var timeRulesModelList = TimeRulesManager.Instance.GetTimeRulesModelList();

                var roomType = RoomInfoManager.Instance.GetRoomTypeModel((int)roomInfo.i_czlx_pk);

                // If either lookup returns null, the list stays empty, so the combo box offers
                // nothing.
                if (roomType == null || timeRulesModelList == null)
                    return;

                base_time_rules timeRules = null;
                timeRules = timeRulesModelList.FirstOrDefault(e => e.pk == roomType.i_mr_jfgz_pk);

                if (timeRules != null)
                    TimeRulesDataList.Add(timeRules);

                // Extra rules load only when both the pk list and the name list are non-empty. The
                // names themselves are never read.
                if (!string.IsNullOrEmpty(roomType.v_kx_jfgz_pk)
                    && !string.IsNullOrEmpty(roomType.v_kx_jfgz_name))
                {
                    string[] pks = roomType.v_kx_jfgz_pk.Split(',');
                    if (pks.Length > 0)
                    {
                        for (int ii = 0; ii < pks.Length; ii++)
                        {
                            // A non-numeric entry throws here. The catch below logs it, and the
                            // rules already added stay in the list.
                            var pk = int.Parse(pks[ii]);
                            if (roomType.i_mr_jfgz_pk == pk)
                                continue;
                            timeRules = timeRulesModelList.FirstOrDefault(e => e.pk == pk);
                            if (timeRules != null)
                                TimeRulesDataList.Add(timeRules);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, so the log shows the
                // underlying cause rather than the wrapper.
                string strEx = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "获取计时规则出错：" + strEx, ex);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            switch (updateRoom)
            {
                case UpdateRoomInfo.UpdateRoomOpenTime:
                    updateRoomOpenTime();
                    break;
                case UpdateRoomInfo.UpdateRoomTimeRule:
                    updateRoomTimeRule();
                    break;
                case UpdateRoomInfo.UpdateEmpStartTime:
                    updateLiTaiEmpTime();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 理台窗口来修改理台时间
        /// </summary>
        private void updateLiTaiEmpTime()
        {
            // Captured before any change so the log can show the before and after values.
            var oldTime = (DateTime)orderEmpTimeModel.t_kaitai_time;
            if (dtpOpenTableDate.SelectedDateTime > DateTime.Now)
            {
                MessageBoxHelper.ShowWarningDialog("开台时间不可大于当前时间", "提示");
            }
            else
            {
                RoomInfoManager roomInfoManager = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance;
                // This local `roomInfo` hides the field. It is the stored room row for the
                // employee record's room.
                var roomInfo = roomInfoManager.GetRoomInfoModel((int)orderEmpTimeModel.i_room_pk);
                if (roomInfo != null)
                {
                    // The new time may not be earlier than the room's own open time. If the room
                    // is not found, this check is skipped.
                    if (roomInfo.t_kaitai_time > dtpOpenTableDate.SelectedDateTime)
                    {
                        MessageBoxHelper.ShowWarningDialog("开台时间不可大于房台开时间", "提示");
                        return;
                    }
                }

                string strMessage = string.Format("是否确认将【开台人：{0}/{1}】的理台时间已修改为【{2}】", staffInfoModel.v_no, staffInfoModel.v_name
                    , dtpOpenTableDate.SelectedDateTime);
                if (MessageBoxHelper.ShowDialog(strMessage, "提示"))
                {
                    var nowTime = ToolsFunction.timeToTimeStamp(DateTime.Now);
                    var openTime = ToolsFunction.timeToTimeStamp(dtpOpenTableDate.SelectedDateTime);

                    // The amount taken off elapsed time is `i_ztsc` alone when `i_ztjf` is 0.
                    // Otherwise the time since `t_zanting_time` up to now is added to it. For
                    // example, `i_ztsc` 100 with stamps now 5000 and `t_zanting_time` 4700 gives
                    // 400.
                    int zaTingSc = 0;
                    if (orderEmpTimeModel.i_ztjf == 0)
                        zaTingSc = (int)orderEmpTimeModel.i_ztsc;
                    else
                    {
                        var zanTingTime = ToolsFunction.timeToTimeStamp((DateTime)orderEmpTimeModel.t_zanting_time);
                        var changeTime = long.Parse(nowTime) - long.Parse(zanTingTime);
                        zaTingSc = ((int)orderEmpTimeModel.i_ztsc) + (int)changeTime;
                    }

                    // With the numbers above and a chosen open stamp of 4800: 5000 - 4800 - 400 =
                    // -200, so the save is refused. Nothing has been written at this point.
                    var time = long.Parse(nowTime) - long.Parse(openTime) - zaTingSc;
                    if (time < 0)
                    {
                        MessageBoxHelper.ShowWarningDialog("开台时间不可超过当前时间", "提示");
                        return;
                    }

                    // Both the creation time and the open time of the row take the chosen value.
                    orderEmpTimeModel.t_create_time = dtpOpenTableDate.SelectedDateTime;
                    orderEmpTimeModel.t_kaitai_time = dtpOpenTableDate.SelectedDateTime;
                    var _nowTime = (DateTime)orderEmpTimeModel.t_kaitai_time;

                    // The row is saved before `LadderPlayerTimes` runs, so that call sees the new
                    // time.
                    BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(orderEmpTimeModel);
                    PaymentRuleManager.Instance.LadderPlayerTimes();

                    //Log
                    var str = string.Format("操作人【{0}/{1}】修改开台人【{2}】理台时间，修改前【{3}】 改后【{4}】",
                        Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                        Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                        staffInfoModel.v_no, oldTime, _nowTime);
                    SystemLogger.InsertLoggerToSystem("用户操作日志", str, 0);

                    MessageBoxHelper.ShowWarningDialog("修改完成", "提示");

                    Close();
                }
            }
        }

        /// <summary>
        /// 根据房台修改时间规则
        /// </summary>
        private void updateRoomTimeRule()
        {
            // Null when nothing is selected, or when the preselect in `UC_Loaded` found no match.
            if (TimeRulesDataModel == null)
            {
                MessageBoxHelper.ShowWarningDialog("请选择计费方式", "提示");
                return;
            }

            // Names are read before the room is changed so the log records the old rule.
            var oldTimeRules = roomInfo.v_jfgz_name;
            var newTimeRules = TimeRulesDataModel.v_name;
            string strMessage = string.Format("是否确认将【{0}/{1}】的计费方式已修改为【{2}】", roomInfo.v_no, roomInfo.v_name
                , TimeRulesDataModel.v_name);
            if (MessageBoxHelper.ShowDialog(strMessage, "提示"))
            {
                roomInfo.i_jfgz_pk = TimeRulesDataModel.pk;
                roomInfo.v_jfgz_name = TimeRulesDataModel.v_name;

                // The bill order for `v_dd_no` is updated only if it exists. `WebServiceManager`
                // is told the order number after the local update.
                var billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
                if (billOrderDataModel != null)
                {
                    billOrderDataModel.i_accounting_rules_pk = TimeRulesDataModel.pk;
                    billOrderDataModel.v_accounting_rules_name = TimeRulesDataModel.v_name;
                    BillsManager.Instance.UpdateOrderTimesRuleBindingInfo(billOrderDataModel);
                    WebServiceManager.Instance.UpdateOrderInfo(billOrderDataModel.v_no);
                }

                RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
                // Money and `i_jfsc` are recalculated only when the newly chosen rule's pk is 0.
                // Any other rule saves just the pk and name.
                if (roomInfo.i_jfgz_pk == 0)
                {
                    updateRoomInfOpenTimeRuleInfo(roomInfo);
                }

                //Log
                var str = string.Format("操作人【{0}/{1}】修改台号【{2}】计费方式，修改前【{3}】 改后【{4}】",
                    VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                    VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                    roomInfo.v_no, oldTimeRules, newTimeRules);
                SystemLogger.InsertLoggerToSystem("用户操作日志", str, 0);

                MessageBoxHelper.ShowWarningDialog("修改完成", "提示");

                Close();
            }
        }

        /// <summary>
        /// 根据房台修改开台时间
        /// </summary>
        private void updateRoomOpenTime()
        {
            var oldTime = (DateTime)roomInfo.t_kaitai_time;
            // Same validation and `time` calculation as `updateLiTaiEmpTime`, but using the room's
            // own fields.
            if (dtpOpenTableDate.SelectedDateTime > DateTime.Now)
            {
                MessageBoxHelper.ShowWarningDialog("开台时间不可大于当前时间", "提示");
            }
            else
            {
                string strMessage = string.Format("是否确认将【{0}/{1}】的开台时间已修改为【{2}】", roomInfo.v_no, roomInfo.v_name
                    , dtpOpenTableDate.SelectedDateTime);
                if (MessageBoxHelper.ShowDialog(strMessage, "提示"))
                {
                    var nowTime = ToolsFunction.timeToTimeStamp(DateTime.Now);
                    var openTime = ToolsFunction.timeToTimeStamp(dtpOpenTableDate.SelectedDateTime);

                    int zaTingSc = 0;
                    if (roomInfo.i_ztjf == 0)
                        zaTingSc = (int)roomInfo.i_ztsc;
                    else
                    {
                        var zanTingTime = ToolsFunction.timeToTimeStamp((DateTime)roomInfo.t_zanting_time);
                        var changeTime = long.Parse(nowTime) - long.Parse(zanTingTime);
                        zaTingSc = ((int)roomInfo.i_ztsc) + (int)changeTime;
                    }

                    var time = long.Parse(nowTime) - long.Parse(openTime) - zaTingSc;
                    if (time < 0)
                    {
                        MessageBoxHelper.ShowWarningDialog("开台时间不可超过当前时间", "提示");
                        return;
                    }

                    // The room object is changed in memory first. The order's `t_open_room_time`
                    // is copied from it, and the order is saved before the room.
                    roomInfo.t_kaitai_time = dtpOpenTableDate.SelectedDateTime;
                    var _nowTime = (DateTime)roomInfo.t_kaitai_time;

                    var orderModel = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
                    if (orderModel != null)
                    {
                        orderModel.t_open_room_time = (DateTime)roomInfo.t_kaitai_time;
                        BillsManager.Instance.UpdateBillOrderData(orderModel);
                        WebServiceManager.Instance.UpdateOrderInfo(orderModel.v_no);
                    }

                    RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);

                    //Log
                    var str = string.Format("操作人【{0}/{1}】修改房台【{2}】开台时间，修改前【{3}】 改后【{4}】",
                        Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                         Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                        roomInfo.v_no, oldTime, _nowTime);
                    SystemLogger.InsertLoggerToSystem("用户操作日志", str, 0);

                    MessageBoxHelper.ShowWarningDialog("修改完成", "提示");

                    Close();
                }
            }
        }

        /// <summary>
        /// 修改房台别时规则的信息
        /// </summary>
        /// <param name="_roomInfoModel"></param>
        private void updateRoomInfOpenTimeRuleInfo(base_room_Info _roomInfoModel)
        {
            // `time` is now minus the stored open time minus `i_ztsc`, in timestamp units, and
            // later becomes `i_jfsc`.
            var newOpenTime = ToolsFunction.timeToTimeStamp(DateTime.Now);
            var oldOpenTime = ToolsFunction.timeToTimeStamp((DateTime)_roomInfoModel.t_kaitai_time);
            var time = long.Parse(newOpenTime) - long.Parse(oldOpenTime) - (int)_roomInfoModel.i_ztsc;
            // Room and `f_fwf_money` amounts restart from zero and are rebuilt only from
            // `getAllfjfyModelList`. Each item adds `f_bj_money` to the room amount and
            // `f_fwf_money` to the service amount. An empty or null list leaves both at 0.
            _roomInfoModel.f_room_money = 0;
            _roomInfoModel.f_fwf_money = 0;

            //多时段
            decimal f_fjfj = 0;
            decimal f_fwfj = 0;
            var expListModels = BillsManager.Instance.getAllfjfyModelList(_roomInfoModel.v_dd_no);
            if (expListModels != null && expListModels.Count > 0)
            {
                foreach (var item in expListModels)
                {
                    f_fjfj += (decimal)item.f_bj_money;
                    f_fwfj += (decimal)item.f_fwf_money;
                }
            }

            _roomInfoModel.f_fwf_money += f_fwfj;
            _roomInfoModel.f_room_money += f_fjfj;
            // The room total is room + `f_sp_money` + `f_fwf_money` + `f_kt_room_money`, using the
            // rebuilt amounts.
            _roomInfoModel.f_dd_money
                = _roomInfoModel.f_room_money + _roomInfoModel.f_sp_money + _roomInfoModel.f_fwf_money + _roomInfoModel.f_kt_room_money;

            _roomInfoModel.i_jfsc = (int)time;
            // Reloads the stored room, which the caller saved just before this. It goes on only
            // when `i_status` is 1 or 2 and the stored `v_dd_no` is empty or matches this order.
            var roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(_roomInfoModel.pk);
            if (roomInfo != null && (roomInfo.i_status == 1 || roomInfo.i_status == 2) && (roomInfo.v_dd_no == "" || roomInfo.v_dd_no == _roomInfoModel.v_dd_no))
            {
                decimal f_dd_money = 0;
                decimal f_sj = 0;
                decimal f_kt = 0;
                int jfsc = 0;
                var timeList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(_roomInfoModel.v_dd_no);
                if (timeList != null && timeList.Count > 0)
                {
                    // Sums the order's `bill_order_emp_time_rules` rows. With no rows, `f_sj` and
                    // `f_kt` stay 0.
                    f_sj = timeList.Sum(e => (decimal)e.f_room_money);
                    f_kt = timeList.Sum(e => (decimal)e.f_fwf_money);
                    jfsc = timeList.Sum(e => (int)e.i_jfsc);
                }

                // The order total adds the row sums to the reloaded room's stored amounts, not the
                // rebuilt ones. For example, 20 + 5 + 30 + 10 + 3 = 68.
                f_dd_money = f_sj + f_kt + (decimal)roomInfo.f_room_money + (decimal)roomInfo.f_sp_money + (decimal)roomInfo.f_fwf_money;
                // Writes the rebuilt room and service amounts, the new total and `i_jfsc` for this
                // room pk.
                RoomInfoManager.Instance.UpdateRoomTimesRuleInfo(_roomInfoModel.pk, (decimal)_roomInfoModel.f_room_money,
                    f_dd_money, (int)_roomInfoModel.i_jfsc, (decimal)_roomInfoModel.f_fwf_money);

                var orderModel = BillsManager.Instance.GetBillOrderDataModel(_roomInfoModel.v_dd_no);
                // The order is changed only when its `i_status` is 0 or 1. Its room and service
                // amounts add the row sums to the rebuilt room values.
                if (orderModel != null && (orderModel.i_status == 0 || orderModel.i_status == 1))
                {
                    orderModel.f_room_money = _roomInfoModel.f_room_money + f_sj;
                    orderModel.f_items_money = _roomInfoModel.f_sp_money;
                    orderModel.f_money = f_dd_money;
                    orderModel.i_jfsc = _roomInfoModel.i_jfsc;
                    orderModel.f_fwf_money = _roomInfoModel.f_fwf_money + f_kt;
                    BillsManager.Instance.UpdateOrderTimesRuleInfo(orderModel);
                }
            }
        }
    }
}
