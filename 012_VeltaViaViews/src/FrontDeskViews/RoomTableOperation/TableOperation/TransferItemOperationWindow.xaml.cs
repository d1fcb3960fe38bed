/*
 * Moves one prestored bill item from a source table or technician to a target picked from a list,
 * and puts the item on the target's bill. Before the window loads, the caller sets m_PatternType,
 * the matching source model and m_PrestoreItem. On load, the candidate targets are turned into
 * RoomInfoModel rows. Grid selection and the Enter key keep the number textbox and the selected
 * row in step. On save, the typed number is validated into a target model. Then turnRoomItem or
 * turnHandItem finds or creates the target bill and calls UpdateHTBillPrestoreItemInfo to rewrite
 * the item; the source bill is recalculated afterwards and m_IsTransferItem reports success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro;
using ElmeVia.Modules.CheckoutManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using FenteTia.Template;
using ElmeVia.Modules.RoomManager;
using static System.Windows.Application;
using ElmeVia.Models.Model.MethodParameterClass;
using GarviTro.VersionManager;
using ElmeVia.Modules.DiscountManager;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using BelleRa;
using QuaviNex.Log;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    /// <summary>
    /// 转菜窗口
    /// </summary>
    public partial class TransferItemOperationWindow : WindowBase
    {
        #region 变量
        /// <summary>
        /// Rows for the target grid in both modes. In technician mode the same fields carry
        /// technician data, e.g. People holds v_hand_isn.
        /// </summary>
        private ObservableCollection<RoomInfoModel> _RoomInfoDataLists = new ObservableCollection<RoomInfoModel>();
        public ObservableCollection<RoomInfoModel> RoomInfoDataLists
        {
            get { return _RoomInfoDataLists; }
            set
            {
                _RoomInfoDataLists = value;
                OnPropertyChanged("RoomInfoDataLists");
            }
        }
        /// <summary>
        /// tzxDataGrid_SelectionChanged reads this to copy the chosen row's NO into the textbox. It
        /// starts as an empty model, not null.
        /// </summary>
        private RoomInfoModel _SelectRoomInfoData = new RoomInfoModel();
        public RoomInfoModel SelectRoomInfoData
        {
            get { return _SelectRoomInfoData; }
            set
            {
                _SelectRoomInfoData = value;
                OnPropertyChanged("SelectRoomInfoData");
            }
        }

        private base_time_rules _SelectTimeRulesData = null;
        public base_time_rules SelectTimeRulesData
        {
            get { return _SelectTimeRulesData; }
            set
            {
                _SelectTimeRulesData = value;
                OnPropertyChanged("SelectTimeRulesData");
            }
        }

        /// <summary>
        /// 原餐座模型
        /// </summary>
        public base_room_Info m_roomTableModel = null;
        /// <summary>
        /// 选择转菜餐座模型
        /// </summary>
        public base_room_Info m_selectRoomTableModel = null;
        /// <summary>
        /// 可转菜的餐座集合
        /// </summary>
        private List<base_room_Info> m_roomModelList = new List<base_room_Info>();
        /// <summary>
        /// 原技师模型
        /// </summary>
        public base_hand_info m_handTableModel = null;

        /// <summary>
        /// 选择转菜技师模型
        /// </summary>
        public base_hand_info m_selectHandTableModel = null;

        /// <summary>
        /// 可转菜的技师集合
        /// </summary>
        private List<base_hand_info> m_handModelList = new List<base_hand_info>();

        /// <summary>
        /// Selects which source and target fields are used everywhere: RoomPattern uses the room
        /// models, HandPattern the hand models. It must be set before the window loads, because
        /// Loaded branches on it.
        /// </summary>
        public PatternType m_PatternType = PatternType.RoomPattern;

        /// <summary>
        /// Must be set before saving. UpdateHTBillPrestoreItemInfo writes the transfer into this
        /// object and may replace it with the object returned by the member discount call.
        /// </summary>
        public bill_prestore_item m_PrestoreItem = null;

        /// <summary>
        /// Set to true only after a move succeeds and is logged. The window closes after any save
        /// that passes validation, so callers read this flag to learn whether the item moved.
        /// </summary>
        public bool m_IsTransferItem = false;
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public TransferItemOperationWindow()
        {
            InitializeComponent();
        }

        #region 事件

        /// <summary>
        /// 转菜窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winTransferItemOperation_Loaded(object sender, RoutedEventArgs e)
        {
            // Any other pattern value leaves the grid empty.
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    InitRoomList();
                    break;
                case PatternType.HandPattern:
                    InitHandList();
                    break;
            }
        }

        /// <summary>
        /// 初始化可转餐座列表
        /// </summary>
        public void InitRoomList()
        {
            // In the club version only tables with i_status 1 are offered; otherwise status is
            // ignored. Both filters exclude the source table by pk and any table with i_temp or
            // i_disable equal to 1, so m_roomTableModel must be non-null here.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.CLUB_VERSION)
            {
                m_roomModelList = RoomInfoManager.Instance.GetRoomInfoModelList().Where(o => o.pk != m_roomTableModel.pk && o.i_temp != 1 && o.i_disable != 1 && o.i_status == 1).ToList();
            }
            else
            {
                m_roomModelList = RoomInfoManager.Instance.GetRoomInfoModelList().Where(o => o.pk != m_roomTableModel.pk && o.i_temp != 1 && o.i_disable != 1).ToList();
            }

            // Type and area lists are loaded once and matched by key for each table. A table whose
            // i_czlx_pk or i_czqy_pk matches nothing keeps the default TypeName or AreaName.
            List<base_room_type> roomTypeModels = RoomInfoManager.Instance.GetRoomTypeModelList();
            List<base_room_area> roomAreaModels = RoomInfoManager.Instance.GetRoomAreaModelList();
            base_room_area areaModel = null; base_room_type typeModel = null;
            RoomInfoModel roomInfo = null;
            foreach (base_room_Info model in m_roomModelList)
            {

                roomInfo = new RoomInfoModel
                {
                    RoomInfo = model,
                    NO = model.v_no,
                    Name = model.v_name,
                    People = model.i_number_people.ToString(),
                };
                typeModel = roomTypeModels.FirstOrDefault(o => o.pk == model.i_czlx_pk);
                if (typeModel != null)
                {
                    roomInfo.TypeName = typeModel.v_name;
                }
                areaModel = roomAreaModels.FirstOrDefault(o => o.pk == model.i_czqy_pk);
                if (areaModel != null)
                {
                    roomInfo.AreaName = areaModel.v_name;
                }
                RoomInfoDataLists.Add(roomInfo);
            }

            // Preselects the first candidate. With no candidates there is nothing to select.
            tzxDataGrid.SelectedIndex = 0;
        }

        public void InitHandList()
        {
            // Reuses the room grid for technicians by relabelling the prompt and the column
            // headers. RoomInfo is left unset on these rows.
            LabelContent.Content = "转钟工号：";
            columnName.Header = "技师姓名";
            columnNo.Header = "技师工号";
            columnPeople.Header = "人数";
            columnType.Header = "技师类型";
            columnArea.Header = "餐座区域";
            // Excludes the source technician by pk and any technician with i_temp equal to 1, so
            // m_handTableModel must be non-null.
            m_handModelList = HandManager.Instance.GetHandDisableModelList().Where(o => o.pk != m_handTableModel.pk && o.i_temp != 1).ToList();
            RoomInfoModel roomInfo = null;
            foreach (base_hand_info model in m_handModelList)
            {
                roomInfo = new RoomInfoModel
                {
                    NO = model.v_no,
                    Name = model.v_name,
                    People = model.v_hand_isn.ToString(),
                    TypeName = model.v_type_name,
                    AreaName = model.v_room_area_name,
                };
                RoomInfoDataLists.Add(roomInfo);
            }
            tzxDataGrid.SelectedIndex = 0;
        }

        /// <summary>
        /// 保存转菜数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation also resolves the target model that the transfer methods dereference, so
            // it must run first. On failure a message has already been shown and the window stays
            // open.
            bool foo = CheckRoomNO();
            if (!foo)
            {
                return;
            }
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    turnRoomItem();
                    break;
                case PatternType.HandPattern:
                    turnHandItem();
                    break;
            }
            // Runs after the transfer attempt whether or not it succeeded; m_IsTransferItem tells
            // the caller which.
            Close();
        }

        /// <summary>
        /// Moves m_PrestoreItem onto bill_no and saves it, then applies the same move to any
        /// package sub-items, and finally recalculates the target bill. Returns false without
        /// touching the item when bill_no is null or empty; otherwise returns the result of the
        /// main item update.
        /// </summary>
        private bool UpdateHTBillPrestoreItemInfo(bool showtip, string bill_no, mem_data memberinfo = null)
        {
            if (string.IsNullOrEmpty(bill_no))
            {
                return false;
            }
            // The old room and technician numbers are captured before they are overwritten, so the
            // mark text can name where the item came from.
            string oldroomno = m_PrestoreItem.v_room_no;
            string oldspno = m_PrestoreItem.v_sp_no;
            m_PrestoreItem.i_chuda_type = (int)ChuDaType.CHUDA;
            m_PrestoreItem.i_pay_status = (int)PayType.Unpaid;
            // Only an item still at op status 0 is moved to 1 and time-stamped; an item already
            // placed keeps its original order time.
            if (m_PrestoreItem.i_op_status == 0)
            {
                m_PrestoreItem.i_op_status = 1;
                m_PrestoreItem.t_place_order_time = DateTime.Now;
            }

            // The item's current bill number is copied into v_order_no only when that field is
            // empty. An existing v_order_no survives every later transfer.
            if (string.IsNullOrEmpty(m_PrestoreItem.v_order_no))
            {
                m_PrestoreItem.v_order_no = m_PrestoreItem.v_bills_no;
            }
            m_PrestoreItem.v_bills_no = bill_no;
            // The prefix is added only once: "X" becomes "[转X", and a second transfer leaves "[转X"
            // unchanged.
            if (!m_PrestoreItem.v_item_name.StartsWith("[转"))
            {
                m_PrestoreItem.v_item_name = "[转" + m_PrestoreItem.v_item_name;
            }
            // Target fields overwrite the location. If both target models are set, the technician
            // block runs last, so its room name and number win.
            if (m_selectRoomTableModel != null)
            {
                m_PrestoreItem.v_room_name = m_selectRoomTableModel.v_name;
                m_PrestoreItem.v_room_no = m_selectRoomTableModel.v_no;
            }
            if (m_selectHandTableModel != null)
            {
                m_PrestoreItem.v_sp_no = m_selectHandTableModel.v_no;
                m_PrestoreItem.v_sp_name = m_selectHandTableModel.v_name;
                m_PrestoreItem.v_room_name = m_selectHandTableModel.v_room_name;
                m_PrestoreItem.v_room_no = m_selectHandTableModel.v_room_no;
            }
            // v_zc_info is replaced, not appended. It holds source name(no), the literal 转入,
            // target name(no) and a trailing comma, e.g. source A(01) and target B(02) give
            // "A(01)转入B(02),". Each case dereferences the target model of its own mode.
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    m_PrestoreItem.v_zc_info = m_roomTableModel.v_name + "(" + m_roomTableModel.v_no + ")" + "转入" + m_selectRoomTableModel.v_name + "(" + m_selectRoomTableModel.v_no + "),";
                    break;
                case PatternType.HandPattern:
                    m_PrestoreItem.v_zc_info = m_handTableModel.v_name + "(" + m_handTableModel.v_no + ")" + "转入" + m_selectHandTableModel.v_name + "(" + m_selectHandTableModel.v_no + "),";
                    break;
            }
            // The discount call returns the item to keep, so m_PrestoreItem is reassigned from its
            // result.
            if (memberinfo != null)
            {
                m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(memberinfo, m_PrestoreItem);
            }
            // The branch tests the item's v_sp_no after the target fields were applied. Any
            // technician number produces a note naming the old technician number; otherwise the
            // note names the old room number. v_mark is appended to, so repeated transfers collect
            // notes.
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_sp_no))
            {
                m_PrestoreItem.v_mark += string.Format("[转菜由技师（技师工号：{0}）转入]", oldspno);
            }
            else
            {
                m_PrestoreItem.v_mark += string.Format("[转菜由餐座（餐座编号：{0})转入]", oldroomno);
            }
            bool foo = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
            if (foo)
            {
                // Items with classify 2 have sub-items linked by v_dishes_key, touched only when
                // the parent update succeeded. Each gets the parent's bill, order, room,
                // technician, create and order times, op status 1 and pay status 0. Their own
                // update results do not change the return value.
                if (m_PrestoreItem.i_item_classify == 2)
                {
                    List<bill_prestore_item> taocanitems = BillsManager.Instance.GetPrestoreItemsTaoCanModel(m_PrestoreItem.v_dishes_key);
                    foreach (var taocanitem in taocanitems)
                    {
                        string _oldroomno = taocanitem.v_room_no;
                        string _oldspno = taocanitem.v_sp_no;
                        taocanitem.i_chuda_type = m_PrestoreItem.i_chuda_type;
                        taocanitem.i_op_status = 1;
                        taocanitem.i_pay_status = 0;
                        taocanitem.t_create_time = m_PrestoreItem.t_create_time;
                        taocanitem.t_place_order_time = m_PrestoreItem.t_place_order_time;
                        taocanitem.v_bills_no = m_PrestoreItem.v_bills_no;
                        taocanitem.v_order_no = m_PrestoreItem.v_order_no;
                        taocanitem.v_room_name = m_PrestoreItem.v_room_name;
                        taocanitem.v_room_no = m_PrestoreItem.v_room_no;
                        taocanitem.v_sp_no = m_PrestoreItem.v_sp_no;
                        taocanitem.v_sp_name = m_PrestoreItem.v_sp_name;
                        taocanitem.v_zc_info = m_PrestoreItem.v_zc_info;
                        // Which note is written depends on the parent's technician number, but the
                        // text uses each sub-item's own previous values.
                        if (!string.IsNullOrEmpty(m_PrestoreItem.v_sp_no))
                        {
                            taocanitem.v_mark += string.Format("[转菜由技师（技师工号：{0}）转入]", _oldspno);
                        }
                        else
                        {
                            taocanitem.v_mark += string.Format("[转菜由餐座（餐座编号：{0})转入]", _oldroomno);
                        }
                        BillsManager.Instance.UpdatePrestoreItem(taocanitem);
                        EmpTechnicianApp.AddEmpApp(taocanitem);
                    }
                }
            }
            // Runs even when the update failed, and so does the recalculation of the target bill
            // that follows.
            EmpTechnicianApp.AddEmpApp(m_PrestoreItem);
            ItemsComManager.Instance.calculateBillMoeny(bill_no);
            return foo;
        }
        /// <summary>
        /// 验证餐座编号
        /// </summary>
        /// <returns></returns>
        private bool CheckRoomNO(bool showtip = false)
        {
            // The number is trimmed before any check. An empty value is rejected with a message,
            // and the target model is left as it was.
            string content = TzxTextBoxExRoomNo.Text.Trim();
            bool result = false;
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    if (string.IsNullOrEmpty(content))
                    {
                        MessageBoxHelper.Show("转台失败，餐座编号不允许为空", MessageBoxButton.OK);
                        return result;
                    }
                    // The number must match a candidate from the load step, which already dropped
                    // the source and filtered tables. The table is then fetched again by number,
                    // and that copy, not the list entry, becomes the target.
                    if (m_roomModelList.FirstOrDefault(o => o.v_no == content) == null)
                    {
                        MessageBoxHelper.Show("转台失败,无此餐台或此餐台已开台或已被禁用，请修改后重试", MessageBoxButton.OK);
                        return result;
                    }
                    m_selectRoomTableModel = RoomInfoManager.Instance.getCzzlLbModelByNo(content);
                    if (m_selectRoomTableModel == null)
                    {
                        MessageBoxHelper.Show("转台失败,无此餐台或此餐台已开台或已被禁用，请修改后重试", MessageBoxButton.OK);
                        return result;
                    }
                    break;
                case PatternType.HandPattern:
                    if (string.IsNullOrEmpty(content))
                    {
                        MessageBoxHelper.Show("转菜失败，技师工号不允许为空", MessageBoxButton.OK);
                        return result;
                    }
                    // A technician matches on either v_hand_isn or v_no. The same text is then
                    // passed to GetNoHandModel, and a null result is rejected.
                    if (m_handModelList.FirstOrDefault(o => o.v_hand_isn == content || o.v_no == content) == null)
                    {
                        MessageBoxHelper.Show("转菜失败,无此技师或此技师不可用，请修改后重试", MessageBoxButton.OK);
                        return result;
                    }
                    m_selectHandTableModel = HandManager.Instance.GetNoHandModel(content);
                    if (m_selectHandTableModel == null)
                    {
                        MessageBoxHelper.Show("转菜失败,无此技师或此技师不可用，请修改后重试", MessageBoxButton.OK);
                        return result;
                    }
                    break;
            }

            // Reached only when every check for the active mode passed. A pattern value outside
            // both cases also reaches here, with no target set.
            return true;
        }

        /// <summary>
        /// 选择餐座列表改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips when no row model is available to copy from.
            if (SelectRoomInfoData == null)
            {
                return;
            }
            // Replaces whatever was typed, so picking a row always puts that row's number in the
            // textbox.
            TzxTextBoxExRoomNo.Text = SelectRoomInfoData.NO;
        }

        /// <summary>
        /// 输入回车，获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExRoomNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter selects the row whose NO equals the untrimmed text exactly. With no match, the
            // selection and the text stay as they are.
            if (e.Key == Key.Enter)
            {
                string roomno = TzxTextBoxExRoomNo.Text;
                RoomInfoModel infoModel = RoomInfoDataLists.FirstOrDefault(o => o.NO == roomno);
                if (infoModel != null)
                {
                    tzxDataGrid.SelectedItem = infoModel;
                }
            }
        }
        #endregion

        #region 函数
        /// <summary>
        /// 转原餐座的菜
        /// </summary>
        public void turnRoomItem()
        {
            bool foo = false;
            // A target at status 0 gets a new bill number and is opened with its default time rule
            // before the item moves. Any other status reuses the bill number in v_dd_no.
            if (m_selectRoomTableModel.i_status == 0)
            {
                // A table with no default time rule set cannot be opened here.
                if (m_selectRoomTableModel.i_mr_jfgz_pk == null)
                {
                    MessageBoxHelper.Show("转菜失败,此餐台未设置默认计费规则，请修改后重试", MessageBoxButton.OK);
                    return;
                }
                // The same generated number is passed to StartOpenTable and to the item update, so
                // the item lands on the bill that was just opened.
                string bill_no = OrderBillManager.createOrderNo();
                base_time_rules timerulemodel = TimeRulesManager.Instance.GetTimeRulesModel((int)m_selectRoomTableModel.i_mr_jfgz_pk);
                StartOpenTableClass openTableModel = new StartOpenTableClass();
                openTableModel.roomInfo = m_selectRoomTableModel;
                openTableModel.timeRulesModel = timerulemodel;
                openTableModel.strBillNo = bill_no;
                TableInfoManager.StartOpenTable(openTableModel);
                foo = UpdateHTBillPrestoreItemInfo(false, bill_no);
            }
            else
            {
                mem_data memberModel = null;
                // The existing bill's member, if any, is loaded so the moved item gets that
                // member's discount. A missing bill or a null member pk means no discount.
                bill_order_data billOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_selectRoomTableModel.v_dd_no);
                if (billOrderModel != null && billOrderModel.i_member_pk != null)
                {
                    memberModel = MemberProfileManager.Instance.getZLModel((int)billOrderModel.i_member_pk);
                }
                foo = UpdateHTBillPrestoreItemInfo(false, m_selectRoomTableModel.v_dd_no, memberModel);
            }
            if (foo)
            {
                string msg = "";
                string oldbillno = m_roomTableModel.v_dd_no;
                // The item name here already carries the transfer prefix added during the update.
                msg = string.Format("操作员：（{0}）工号：（{1}）从餐座（{2}）工号：（{3}）转菜{4}至餐座 ({5}) （工号{6}）", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_roomTableModel.v_name, m_roomTableModel.v_no, m_PrestoreItem.v_item_name, m_selectRoomTableModel.v_name, m_selectRoomTableModel.v_no);
                MessageBoxHelper.Show(msg, MessageBoxButton.OK);
                // The log text adds the source bill number and the target's v_dd_no as read from
                // m_selectRoomTableModel.
                msg = msg + "，原账单号：（" + oldbillno + "）转台后账单号：（" + m_selectRoomTableModel.v_dd_no;
                SystemLogger.InsertLoggerToSystem("转菜操作", msg, 0);

                m_IsTransferItem = true;

            }
            // The source bill is recalculated whether or not the move succeeded.
            ItemsComManager.Instance.calculateBillMoeny(m_roomTableModel.v_dd_no);
        }

        /// <summary>
        /// 转原技师的菜
        /// </summary>
        public void turnHandItem()
        {
            bool foo = false;
            // At status 0 SendHandDataModel is called first. Its result message is always shown,
            // and the move continues only when that message equals the exact success text.
            if (m_selectHandTableModel.i_status == 0)
            {
                string msg = "";
                HandInfoManager.SendHandDataModel(m_selectHandTableModel, ref msg);

                MessageBoxHelper.Show(msg, MessageBoxButton.OK);
                if (msg == "操作成功!")
                {
                    // The technician is reloaded by pk to read its current v_dd_no after that
                    // call. Without a non-empty bill number nothing moves and foo stays false.
                    m_selectHandTableModel = HandManager.Instance.GetHandModel(m_selectHandTableModel.pk);
                    if (m_selectHandTableModel != null && !string.IsNullOrEmpty(m_selectHandTableModel.v_dd_no))
                    {
                        foo = UpdateHTBillPrestoreItemInfo(false, m_selectHandTableModel.v_dd_no);
                    }
                }
            }
            else if (m_selectHandTableModel.i_status == 1)
            {
                // Status 1 reuses the technician's current bill and applies the member discount,
                // as in the room path. Any other status moves nothing.
                mem_data memberModel = null;
                bill_order_data billOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_selectHandTableModel.v_dd_no);
                if (billOrderModel != null && billOrderModel.i_member_pk != null)
                {
                    memberModel = MemberProfileManager.Instance.getZLModel((int)billOrderModel.i_member_pk);
                }
                foo = UpdateHTBillPrestoreItemInfo(false, m_selectHandTableModel.v_dd_no, memberModel);
            }
            // Unlike the room path, the source bill is recalculated before the success message,
            // and in every case.
            ItemsComManager.Instance.calculateBillMoeny(m_handTableModel.v_dd_no);
            if (foo)
            {
                string msg = "";
                string oldbillno = m_handTableModel.v_dd_no;
                msg = string.Format("操作员：（{0}）工号：（{1}）从技师（{2}）工号：（{3}）转菜" + m_PrestoreItem.v_item_name + "至技师 (" + m_selectHandTableModel.v_name + ") （工号" + m_selectHandTableModel.v_no + "）", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_handTableModel.v_name, m_handTableModel.v_no);
                MessageBoxHelper.Show(msg, MessageBoxButton.OK);
                msg = msg + "，原账单号：（" + oldbillno + "）转台后账单号：（" + m_selectHandTableModel.v_dd_no + "）";
                SystemLogger.InsertLoggerToSystem("转菜操作", msg, 0);

                // Set only after a successful move, as in the room path.
                m_IsTransferItem = true;
            }


        }

        #endregion
    }
}
