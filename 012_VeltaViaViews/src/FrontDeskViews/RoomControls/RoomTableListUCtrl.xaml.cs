/*
 * Shows a grid of room tiles for the front desk and turns each room record into a ListBoxsModel
 * tile with colours, amounts, times and status suffixes. The constructor reads the display
 * settings and builds the room-type tabs. Choosing a tab sets roomPk, and LoadedRoomTableList then
 * rebuilds RoomDataList from RoomInfoManager; UpdateListBoxsModelListTask instead updates the same
 * rows in place, adds new rooms and drops rooms that are gone. Rendering an occupied room that has
 * a cached bill also queues RefreshRoomPrestoreItems, which may add time-slot items to the bill
 * and raise the room's amounts. Clicks, taps, the right-click popup and the search box set
 * RoomDataModel and m_roomTableModel and report to the host through the two delegate fields. The
 * backing fields of RoomDataList and SRoomTypeDataList, and m_roomTableModel, are static, so every
 * instance of the control shares them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.VersionManager;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.RulesManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using AppPublicVariables = VeltaVia.Modules.StaticVariables.PublicVariables;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// RoomTableListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 属性通知事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知函数
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with the given name. Callers pass each property name as a
            // literal string, so renaming a bound property means changing that string too, or its
            // binding stops updating.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 房间类型标签
        /// </summary>
        private TabItem _TabItemRoomType = new TabItem();
        /// <summary>
        /// Read only in TabControlsRoom_SelectionChanged, where a null value stops a tab change
        /// from loading rooms.
        /// </summary>
        public TabItem TabItemRoomType
        {
            get { return _TabItemRoomType; }
            set
            {
                _TabItemRoomType = value;
                this.OnPropertyChanged("TabItemRoomType");
            }
        }

        /// <summary>
        /// 房间列表集合
        /// </summary>
        private static ObservableCollection<ListBoxsModel> _RoomDataList = new ObservableCollection<ListBoxsModel>();
        /// <summary>
        /// The backing field is static, so every instance of this control reads and replaces the
        /// same collection, but the setter notifies bindings only on the instance it was called on.
        /// Rows are tiles built by LoadedRoomTable, and the linked-order rows added by
        /// SetBillDataToRoomInfo sit in the same list.
        /// </summary>
        public ObservableCollection<ListBoxsModel> RoomDataList
        {
            get { return _RoomDataList; }
            set
            {
                _RoomDataList = value;
                this.OnPropertyChanged("RoomDataList");
            }
        }

        /// <summary>
        /// 房台房间模型。（选中转房间的无意义，转房间是通过静态变量传到前台迎宾开房界面）
        /// </summary>
        private ListBoxsModel _RoomDataModel = new ListBoxsModel();
        /// <summary>
        /// Set by the click, touch and search handlers and restored by LoadedRoomTableList.
        /// RoomBoxsListControl_SelectionChanged copies it into m_roomTableModel, and
        /// SetTableTypeModel hands it to every group.
        /// </summary>
        public ListBoxsModel RoomDataModel
        {
            get { return _RoomDataModel; }
            set
            {
                _RoomDataModel = value;
                this.OnPropertyChanged("RoomDataModel");
            }
        }

        /// <summary>
        /// 选择房间绑定回调
        /// </summary>
        public OnTableInfoLeftClickSelectedEvent delegateOnTableInfoLeftClickSelectedEvent = null;

        /// <summary>
        /// 右键单击的绑定回调
        /// </summary>
        public OnTableInfoRightClickEvent delegateOnTableInfoRightClickEvent = null;

        /// <summary>
        /// 选择屏蔽的房型列表Pk
        /// </summary>
        public List<int> m_NoSelectList = null;

        /// <summary>
        /// 房型PK
        /// </summary>
        public int roomPk = 0;

        /// <summary>
        /// 房间状态
        /// </summary>
        public int m_roomStatus = -1;

        /// <summary>
        /// 当前选择的桌台
        /// </summary>
        public static ListBoxsModel m_roomTableModel = null;

        /// <summary>
        /// 桌台选择的回调
        /// </summary>
        /// <param name="roomTableModel"></param>
        /// <param name="uclick"></param>
        public delegate void OnTableInfoLeftClickSelectedEvent(ListBoxsModel roomTableModel, bool uclick);

        /// <summary>
        /// 桌台右键的回调
        /// </summary>
        /// <param name="roomTableModel"></param>
        /// <param name="type"></param>
        public delegate void OnTableInfoRightClickEvent(ListBoxsModel roomTableModel, TableRightClick type);

        /// <summary>
        /// 桌台右键的选择的类型
        /// </summary>
        public enum TableRightClick
        {
            /// <summary>
            /// 使桌台消失（房间清废）
            /// </summary>
            EliminateTable,

            /// <summary>
            /// 翻台（开开台台并自动结账）
            /// </summary>
            TurnTable,

            /// <summary>
            /// 开灯
            /// </summary>
            OpenLamp,

            /// <summary>
            /// 关灯
            /// </summary>
            CloseLamp,

            /// <summary>
            /// 点菜
            /// </summary>
            Order,

            /// <summary>
            /// 包厢消费
            /// </summary>
            PlayingAdvance,

            /// <summary>
            /// 结账
            /// </summary>
            Checkout,

            /// <summary>
            /// 修改计时开台时间
            /// </summary>
            UpdateOpenRoomTime,
            /// <summary>
            /// 修改计时规则
            /// </summary>
            UpdateAccountingRules,
            /// <summary>
            /// 包厢特色项目
            /// </summary>
            UpdateRoomInfor,
            /// <summary>
            /// 房间维修
            /// </summary>
            MenuItemRepair,

            /// <summary>
            /// 包厢快捷
            /// </summary>
            FastPosting,
        }

        /// <summary>
        /// 房台宽度
        /// </summary>
        int tableWidth = 150;

        /// <summary>
        /// 房台高度
        /// </summary>
        int tableHeight = 96;

        /// <summary>
        /// 是否隐藏房间金额
        /// </summary>
        int hideRoomMoney = 0;
        /// <summary>
        /// 桌台TableIndex和typePkList的key的映射
        /// </summary>
        Dictionary<int, int> mTabIndexToTableTypePk = new Dictionary<int, int>();

        /// <summary>
        /// 缓存订单
        /// </summary>
        List<bill_order_data> cbillOrderList = new List<bill_order_data>();
        /// <summary>
        /// 所有房间列表数据
        /// </summary>
        List<base_room_Info> _rooltableListall = new List<base_room_Info>();

        /// <summary>
        /// 选择显示列表数据
        /// </summary>
        List<base_room_Info> _roomTableListnew = new List<base_room_Info>();

        /// <summary>
        /// 房间pk和列表位置的映射
        /// </summary>
        Dictionary<int, int> m_tableBtypeErpk = new Dictionary<int, int>();

        /// <summary>
        /// 房型列表
        /// </summary>
        List<base_room_type> roomtypelist = new List<base_room_type>();

        /// <summary>
        /// 拖拽起始点
        /// </summary>
        Point oldMousePoint = new Point();


        /// <summary>
        /// 是否开启灯控制
        /// </summary>
        string isOpenLampControl = null;
        /// <summary>
        /// 是否开启声鸣
        /// </summary>
        string isOpenVoiceControl = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoomTableListUCtrl()
        {
            // InitializeComponent must run first so that the named elements (TabControlsRoom,
            // GridTypeHeng, GridTypeShu, lbImgs) exist before the settings code below touches
            // them.
            InitializeComponent();
            // Bindings in the XAML resolve against the control itself, which is why it raises
            // change notifications for RoomDataList, RoomDataModel, SRoomTypeDataList and the
            // display settings.
            this.DataContext = this;

            // Reads the size, font, name and number visibility, and tableTypeShowSet before any
            // tile exists, so rows built once LoadTableTypeList selects its first tab already use
            // them. In vertical mode it also resets roomPk to 0.
            initRoomTabelSize();
            // Builds the tabs and the groups. An exception in it is logged and rethrown, so the
            // constructor fails with it.
            LoadTableTypeList();
        }

        /// <summary>
        /// Runs on Loaded, after the constructor has built the tabs. In reception mode
        /// (FootTechHelpPattern) m_roomStatus becomes 1, so later loads pass that status to the
        /// room queries, and UpdateListBoxsModelListTask keeps only rooms whose i_status is 1.
        /// </summary>
        void RoomTableListUCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            bool isReceptionMode = AppPublicVariables.CurrentReceptionPattern == AppPublicVariables.RoomHandPattern.FootTechHelpPattern;
            if (isReceptionMode)
            {
                m_roomStatus = 1;
            }
            isOpenLampControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_lamp_control);
            isOpenVoiceControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_control);
            // Both settings are compared with "1"; null or any other value counts as off. With
            // both off, the lamp buttons start disabled and are collapsed on every version except
            // FootFuncAuthVersionSerial. roomienfoList_MouseDown sets IsEnabled again for each
            // room on every right click, but it never changes Visibility.
            if (isOpenLampControl != "1" && isOpenVoiceControl != "1")
            {
                this.btnOpenLamp.IsEnabled = false;
                this.btnCloseLamp.IsEnabled = false;
                if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.FootFuncAuthVersionSerial)
                {
                    this.btnOpenLamp.Visibility = Visibility.Collapsed;
                    this.btnCloseLamp.Visibility = Visibility.Collapsed;
                }
            }
            /// 从的机不能维修房间
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SMTechSerial)
            {
                // On SMTechSerial the repair button is collapsed, so
                // TableRightClick.MenuItemRepair cannot be raised from the popup.
                this.btnMenuItemRepair.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初始化房台显示设置
        /// </summary>
        public void initRoomTabelSize()
        {
            // When a key returns null the field keeps its initial value, 150 wide and 96 high. A
            // value that is not a number makes int.Parse throw a FormatException, which leaves the
            // constructor.
            string tableAreaSizeWidthValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_width);
            if (tableAreaSizeWidthValue != null)
            {
                tableWidth = int.Parse(tableAreaSizeWidthValue);
            }
            string tableAreaSizeHeightValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_height);
            if (tableAreaSizeHeightValue != null)
            {
                tableHeight = int.Parse(tableAreaSizeHeightValue);
            }
            string tableFontSizeValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_font_size);
            if (tableFontSizeValue != null)
            {
                TableFontSize = int.Parse(tableFontSizeValue);
            }
            else
            {
                // The default of 16 is written to both the field and the property, so bindings are
                // notified even when no setting exists.
                tableFontSize = 16;
                this.TableFontSize = 16;
            }
            string isHideRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_hide_room_money);
            if (isHideRoomMoney != null)
            {
                // A hideRoomMoney of 1 makes occupyRoomDataInfo and occupyRoomMoneyInfo replace
                // the amounts on occupied tiles with fixed text. Any other number shows the
                // amounts.
                hideRoomMoney = int.Parse(isHideRoomMoney);
            }


            string showRoomNo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_no);
            // Only the exact string "0" hides the room number; a missing setting or any other
            // value shows it. LoadedRoomTable reads ShowRoomNo to decide whether RoomId gets v_no
            // or an empty string, and SearchRoom matches against that RoomId.
            if (showRoomNo == "0")
            {
                this.ShowRoomNo = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.ShowRoomNo = System.Windows.Visibility.Visible;
            }

            string showRoomName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_name);
            // Same rule as for the number: only "0" hides names. LoadedRoomTable then leaves
            // RoomName empty and adds no name prefix on counted-time rooms.
            if (showRoomName == "0")
            {
                this.ShowRoomName = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.ShowRoomName = System.Windows.Visibility.Visible;
            }

            /// 工具栏模式
            string tableTypeShowSetValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_type_show_set);
            // tableTypeShowSet keeps its initial 0 when the key is missing.
            if (tableTypeShowSetValue != null)
            {
                tableTypeShowSet = int.Parse(tableTypeShowSetValue);
            }

            // A value of 0 shows the tab strip with the horizontal grid. Any other value shows the
            // grouped vertical grid built from SRoomTypeDataList, and roomPk is forced to 0
            // because no tab selection will set it there. SetTableTypeModel and
            // RoomBoxsListControl_SelectionChanged do their group work only when this value is not
            // 0.
            if (tableTypeShowSet == 0)
            {
                this.TabControlsRoom.Visibility = Visibility.Visible;
                this.GridTypeHeng.Visibility = System.Windows.Visibility.Visible;
                this.GridTypeShu.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.TabControlsRoom.Visibility = Visibility.Collapsed;
                this.GridTypeHeng.Visibility = System.Windows.Visibility.Collapsed;
                this.GridTypeShu.Visibility = System.Windows.Visibility.Visible;
                roomPk = 0;
            }
        }

        /// <summary>
        /// 初始化房型的标签
        /// </summary>
        public void LoadTableTypeList()
        {
            try
            {
                /// 房型
                var typePkList = TableInfoManager.getShowSelectRoomType();
                // m_NoSelectList is created anew on every call and collects the pks of room types
                // excluded by the local selection. Both room loaders pass it to
                // TableInfoManager.getShowDeleteRoomInfo.
                m_NoSelectList = new List<int>();
                var roomTypeList = new List<base_room_type>();
                // A made-up type with pk -1 and the name "全部" is always placed first. Tab 0
                // therefore maps to roomPk -1, and the selection filter below never removes it,
                // because that filter applies only to pk > 0.
                base_room_type allTypeItem = new base_room_type();
                allTypeItem.pk = -1;
                allTypeItem.v_name = "全部";
                roomTypeList.Add(allTypeItem);

                // The full type list is also kept in roomtypelist, which
                // LoadTableListOnTableTypeByPk uses to remove guest-room types from its results.
                roomtypelist = RoomInfoManager.Instance.GetRoomTypeModelList();
                roomTypeList.AddRange(roomtypelist);
                // Tabs, the tab-to-pk map and the groups are cleared together so that the three
                // stay in step when this method runs again.
                this.TabControlsRoom.Items.Clear();
                mTabIndexToTableTypePk.Clear();
                SRoomTypeDataList.Clear();
                // index counts only the types that pass both filters, so it equals the position of
                // the tab SetTypeListByPk adds. Example: types all(-1), A(3) and B(5) with only
                // "5" selected give tab 0 → -1 and tab 1 → 5, and 3 goes into m_NoSelectList.
                int index = -1;
                foreach (var item in roomTypeList)
                {
                    /// 如果是沐足的模式并且不是亮房模式则不显示
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SMTechSerial)
                    {
                        // On SMTechSerial outside reception mode, a type with a positive
                        // i_guest_room_rule_pk gets neither a tab nor a group.
                        bool isReceptionMode = AppPublicVariables.CurrentReceptionPattern == AppPublicVariables.RoomHandPattern.FootTechHelpPattern;
                        if (!isReceptionMode)
                        {
                            if (item.i_guest_room_rule_pk > 0)
                            {
                                continue;
                            }
                        }
                    }
                    // The filter applies only when the selection list has entries; a null or empty
                    // list shows every type. Type pks are compared as strings against typePkList.
                    if (typePkList != null && typePkList.Count() > 0 && !typePkList.Contains(item.pk.ToString()) && item.pk > 0)
                    {
                        /// 没有选中显示的房型不显示
                        m_NoSelectList.Add(item.pk);
                        continue;
                    }
                    index++;
                    SetTypeListByPk(item, index);
                    // Groups are made only for real types, so the "全部" entry never appears in the
                    // vertical layout.
                    if (item.pk > 0)
                    {
                        RoomTypeShu roomTypeItem = new RoomTypeShu();
                        roomTypeItem.roomType = item;
                        SRoomTypeDataList.Add(roomTypeItem);
                    }
                }
                // Makes the "全部" tab current. When this changes the selection,
                // TabControlsRoom_SelectionChanged sets roomPk to -1 and loads the rooms.
                this.TabControlsRoom.SelectedIndex = 0;
            }
            catch (Exception erre)
            {
                // The inner exception's message is used for the log text when there is one. The
                // exception is then rethrown as it is, so callers, including the constructor,
                // still receive it.
                string errMsg = erre.InnerException == null ? erre.Message : erre.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化房型的标签失败原因：" + errMsg, erre);
                throw;
            }
        }

        /// <summary>
        /// 通过model添加标签
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void SetTypeListByPk(base_room_type e, int i)
        {
            /// 沐足模式并且不是亮房模式时客房类型不显示
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SMTechSerial)
            {
                // Repeats the guest-room check from LoadTableTypeList, here treating any non-null,
                // non-zero i_guest_room_rule_pk as a guest-room type. In that case neither a tab
                // nor a map entry is added.
                bool isReceptionMode = AppPublicVariables.CurrentReceptionPattern == AppPublicVariables.RoomHandPattern.FootTechHelpPattern;
                if (!isReceptionMode)
                {
                    if (e.pk != -1)
                    {
                        if (e.i_guest_room_rule_pk != null && e.i_guest_room_rule_pk != 0)
                        {
                            return;
                        }
                    }
                }
            }
            // Each tab shows the type name and is 50 high and at least 67 wide.
            TabItem pItem = new TabItem()
            {
                Header = e.v_name,
                Height = 50,
                MinWidth = 67,
            };
            Thickness it = new Thickness(0, 0, 0, 0);
            pItem.Margin = it;
            pItem.FontSize = 14;
            // TabIndex holds the type pk, but the selection handler finds pks through
            // mTabIndexToTableTypePk by SelectedIndex, not through this property.
            pItem.TabIndex = e.pk;
            this.TabControlsRoom.Items.Add(pItem);
            /// 为了方便后面点击才存的映射
            mTabIndexToTableTypePk.Add(i, e.pk);
        }

        /// <summary>
        /// 选择类型事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControlsRoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection events while there are no tabs.
            if (this.TabControlsRoom.Items.Count == 0 || TabItemRoomType == null)
            {
                return;
            }
            int roomTypePk = 0;
            // A SelectedIndex of -1, or one with no map entry, leaves roomPk and the list as they
            // are. Otherwise roomPk becomes the tab's type pk and the list is rebuilt in full.
            if (mTabIndexToTableTypePk.ContainsKey(this.TabControlsRoom.SelectedIndex))
            {
                mTabIndexToTableTypePk.TryGetValue(this.TabControlsRoom.SelectedIndex, out roomTypePk);
                roomPk = roomTypePk;
                LoadedRoomTableList();
            }
        }

        /// <summary>
        /// 根据类型选择
        /// </summary>
        public void LoadTableListOnTableTypeByPk()
        {
            // Rebuilds _roomTableListnew, the list LoadedRoomTableList walks through. When the
            // query returns null or nothing the list stays empty, so the rebuild shows no rooms.
            _roomTableListnew.Clear();
            /// 修改为获取本机的选择房间
            var tempr = RoomInfoManager.Instance.getTempCzzlLBList();
            /// 这里对数据做只读不需要添加缓存数据
            List<base_room_Info> tableList = RoomInfoManager.Instance.getCzzlLBListByLXStatusPK(this.roomPk, m_roomStatus);
            if (tableList != null && tableList.Count > 0)
            {
                /// 如果是沐足的模式并且不是亮房模式则不显示
                bool isReceptionMode = AppPublicVariables.CurrentReceptionPattern == AppPublicVariables.RoomHandPattern.FootTechHelpPattern;
                // On SMTechSerial outside reception mode, every room whose type has a positive
                // i_guest_room_rule_pk is removed, using roomtypelist as loaded by
                // LoadTableTypeList.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SMTechSerial && !isReceptionMode)
                {
                    foreach (var item in roomtypelist)
                    {
                        if (item.i_guest_room_rule_pk > 0)
                        {
                            tableList.RemoveAll(e => e.i_czlx_pk == item.pk);
                            continue;
                        }
                    }
                }
                /// 然后获取多添加一个在屏蔽项
                tableList = TableInfoManager.getShowDeleteRoomInfo(m_NoSelectList, tableList);
                // _roomTableListnew now refers to the filtered list object itself.
                _roomTableListnew = tableList;
                // For each room, the temporary rooms in tempr with the same v_no go to the
                // two-argument SetBillDataToRoomInfo, which inserts them only next to rooms
                // already recorded in m_tableBtypeErpk.
                foreach (var item in tableList)
                {
                    /// 设置陪宾
                    SetBillDataToRoomInfo(item, tempr);
                }
            }
        }


        /// <summary>
        /// 设置计时陪宾房间信息(重要循环）
        /// </summary>
        /// <param name="e"></param>
        /// <param name="t">本机的临时房间列表</param>
        private void SetBillDataToRoomInfo(base_room_Info e, List<base_room_Info> t)
        {
            // Nothing is done when there are no local temporary rooms.
            if (t == null || t.Count == 0)
            {
                return;
            }
            /// 查找房号相同的临时房间
            List<base_room_Info> sameRoomList = t.Where(x => x.v_no == e.v_no).ToList();
            if (sameRoomList == null || sameRoomList.Count == 0)
            {
                return;
            }
            foreach (var tempRoom in sameRoomList)
            {
                // With a status filter active (m_roomStatus above -1), the first matching
                // temporary room with a different i_status ends the whole method, so later matches
                // for the same room number are not inserted either.
                if (m_roomStatus > -1 && tempRoom.i_status != m_roomStatus)
                {
                    return;
                }
                /// 获得计时的陪宾（重要）
                if (m_tableBtypeErpk.ContainsKey(e.pk))
                {
                    // pos is the row index of room e, so inserting at pos + 1 puts the linked row
                    // directly below it. Example: a room at row 4 gets its temporary room at row
                    // 5.
                    int pos = m_tableBtypeErpk[e.pk];
                    if (pos >= 0)
                    {
                        SetBillDataToRoomInfo(e, pos + 1, tempRoom);
                    }
                }
            }
        }

        /// <summary>
        /// 设置房间计时陪宾价格信息
        /// </summary>
        /// <param name="e">这个是databsae的model</param>
        /// <param name="pos"></param>
        /// <param name="l">这个是计时房间列表对象</param>
        private void SetBillDataToRoomInfo(base_room_Info e, int pos = -1, base_room_Info l = null)
        {
            // A room whose i_op_status is 2 never gets a linked row.
            if (e == null || e.i_op_status == 2)
            {
                return;
            }
            base_room_Info itemModel = null;
            // Without a temporary room passed in, the linked record is looked up by the room's
            // v_op_dd_no. With neither, itemModel stays null and the method returns.
            if (l == null && !string.IsNullOrEmpty(e.v_op_dd_no))
            {
                itemModel = RoomInfoManager.Instance.getCzzlLbModelByDDNo(e.v_op_dd_no);
            }
            else if (l != null)
            {
                itemModel = l;
            }
            /// 没有陪宾/不含该房间
            if (itemModel == null)
            {
                return;
            }

            /// 判断该项是否存在,如果存在不再添加
            if (m_tableBtypeErpk.ContainsKey(itemModel.pk))
            {
                // A linked room already in m_tableBtypeErpk is not added again, so repeated calls
                // for the same room during one rebuild add only one row.
                return;
            }
            /// 创建临时的模型
            ListBoxsModel pListBoxsModel = new ListBoxsModel();
            /// 加载陪宾房间
            LoadedRoomTable(pListBoxsModel, itemModel);
            /// 在最后面添加
            if (pos == -1)
            {
                /// 判断是否存在如果存在则不添加
                if (!m_tableBtypeErpk.ContainsKey(itemModel.pk))
                {
                    // LoadedRoomTableList calls this right after appending the main room, so
                    // appending here puts the linked row directly below it, and its index is
                    // recorded under the linked room's pk. Example: main room at index 0, linked
                    // row at index 1, next room at index 2.
                    this.RoomDataList.Add(pListBoxsModel);
                    int index = this.RoomDataList.IndexOf(pListBoxsModel);
                    m_tableBtypeErpk.Add(itemModel.pk, index);
                }
            }
            else if (pos >= 0)
            {
                /// 判断是否存在如果存在则不添加
                if (!m_tableBtypeErpk.ContainsKey(itemModel.pk))
                {
                    // Insert moves every later row down by one. The new row's position is then
                    // read back from lbImgs.Items and recorded under the linked room's pk.
                    this.RoomDataList.Insert(pos, pListBoxsModel);
                    m_tableBtypeErpk.Add(itemModel.pk, lbImgs.Items.IndexOf(pListBoxsModel));
                }
            }
        }

        /// <summary>
        /// 重新加载房间列表
        /// </summary>
        public void LoadedRoomTableList()
        {
            try
            {
                // The pk-to-row map is cleared first because every row index changes when
                // RoomDataList is rebuilt from scratch below.
                m_tableBtypeErpk.Clear();
                LoadTableListOnTableTypeByPk();
                // The open-bill cache is refreshed before the rows below are rendered, because
                // occupyRoomDataInfo, occupyRoomMoneyInfo, the pause-time code and SearchRoom all
                // look bills up in cbillOrderList.
                cbillOrderList = BillsManager.Instance.GetBillOrderDataModelListByStatue();
                // Clearing and re-adding every row replaces the tile objects, unlike
                // UpdateListBoxsModelListTask, which reuses them. The selection is restored
                // afterwards by room number.
                RoomDataList.Clear();
                ListBoxsModel roomInfo = null;
                foreach (var item in _roomTableListnew)
                {
                    try
                    {
                        roomInfo = new ListBoxsModel();
                        LoadedRoomTable(roomInfo, item);
                        this.RoomDataList.Add(roomInfo);
                        // Only the first row for a pk is mapped, so a pk already recorded for a
                        // linked row keeps that earlier index.
                        if (!m_tableBtypeErpk.ContainsKey(item.pk))
                        {
                            /// 建立映射关系
                            int index = this.RoomDataList.IndexOf(roomInfo);
                            m_tableBtypeErpk.Add(item.pk, index);
                        }
                        // Adds the room's linked-order row, found by v_op_dd_no, directly after
                        // it.
                        SetBillDataToRoomInfo(item, -1, null);
                    }
                    catch (Exception ex)
                    {
                        // An error in any single room goes to the outer catch, which swallows it.
                        // The rebuild then stops with only the rows added so far, and
                        // SetTableTypeModel does not run.
                        throw ex;
                    }
                }
                /// 恢复之前选择的房间
                if (m_roomTableModel != null)
                {
                    // m_roomTableModel is static and survives the rebuild, so the previous choice
                    // is found again by RoomId. With no match, RoomDataModel becomes null.
                    RoomDataModel = RoomDataList.FirstOrDefault(e => e.RoomId == m_roomTableModel.RoomId);
                }
                // Copies the rebuilt rows into the vertical groups; in tab mode it returns at
                // once.
                SetTableTypeModel();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 刷新房间列表
        /// </summary>
        public async void UpdateListBoxsModelList()
        {
            // An async void wrapper for callers that cannot await. The task method catches its own
            // exceptions, so none reach this method's caller.
            await UpdateListBoxsModelListTask();
        }

        /// <summary>
        /// 刷新房间列表
        /// </summary>
        public async Task UpdateListBoxsModelListTask()
        {
            // The method contains no await, so its whole body runs synchronously on the calling
            // thread and the returned Task is already complete when it returns. It updates
            // existing rows in place rather than clearing RoomDataList, so bound tiles keep their
            // objects.
            try
            {
                /// 选择要选择住房间
                LoadTableListOnTableTypeByPk();

                // Refreshed before rendering, for the same reason as in LoadedRoomTableList.
                cbillOrderList = BillsManager.Instance.GetBillOrderDataModelListByStatue();


                /// 数据库查询的所有房间
                _rooltableListall = RoomInfoManager.Instance.getCzzlLBListByLXPK(roomPk).Where(e => e.i_delete == 0 && e.i_disable == 0 && e.i_op_type != 6).ToList();
                // This list is the reference set. Deleted rooms, disabled rooms and rooms with
                // i_op_type 6 are dropped in the line above, and with a status filter
                // (m_roomStatus not -1) only rooms of that status remain.
                if (m_roomStatus != -1)
                {
                    /// 过滤不存在状态的房间
                    _rooltableListall = _rooltableListall.Where(e => e.i_status == m_roomStatus).ToList();
                }
                // An exception during the guest-room removal or the excluded-type filter is
                // swallowed, leaving _rooltableListall as filtered up to that point.
                try
                {
                    /// 删除支持客房的
                    bool isReceptionMode = AppPublicVariables.CurrentReceptionPattern == AppPublicVariables.RoomHandPattern.FootTechHelpPattern;
                    // The guest-room types here come from GetGuestRoomTypeModelList rather than
                    // from roomtypelist as in LoadTableListOnTableTypeByPk. Every type with a
                    // positive i_guest_room_rule_pk has its rooms removed.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SMTechSerial && !isReceptionMode)
                    {
                        /// 从房间范围内查询数据,用房间查询
                        var userChooseBaseRoomType = RoomInfoManager.Instance.GetGuestRoomTypeModelList();
                        if (userChooseBaseRoomType != null && userChooseBaseRoomType.Count > 0)
                        {
                            foreach (var item in userChooseBaseRoomType)
                            {
                                if (item.i_guest_room_rule_pk > 0)
                                {
                                    List<base_room_Info> clickeRoomList = _rooltableListall.Where(e => e.i_czlx_pk == item.pk).ToList();
                                    if (clickeRoomList != null && clickeRoomList.Count > 0)
                                    {
                                        /// 移除该房间
                                        _rooltableListall.RemoveAll(e => e.i_czlx_pk == item.pk);
                                    }
                                }
                            }
                        }
                    }
                    // Applies the excluded-type list that LoadTableTypeList built.
                    _rooltableListall = TableInfoManager.getShowDeleteRoomInfo(m_NoSelectList, _rooltableListall);
                }
                catch
                {
                }

                // Rows to drop are gathered first and removed after the loop, because changing an
                // ObservableCollection while enumerating it throws InvalidOperationException.
                List<ListBoxsModel> lbts = new List<ListBoxsModel>();
                base_room_Info r = null;
                /// 把房间列表过期的数据都删掉
                foreach (var roomInfo in RoomDataList)
                {
                    try
                    {
                        // A row whose room pk is no longer in the reference set is queued for
                        // removal. This includes linked-order rows whose pk is not in the set.
                        r = _rooltableListall.FirstOrDefault(e => e.pk == roomInfo.Data.pk);
                        if (r == null)
                        {
                            lbts.Add(roomInfo);
                            continue;
                        }
                        // Only pks already in the map get their index refreshed from lbImgs.Items;
                        // rows appended later in this method are not added to the map.
                        if (m_tableBtypeErpk.ContainsKey(r.pk))
                        {
                            /// 修改房间在列表中的位置
                            m_tableBtypeErpk[r.pk] = this.lbImgs.Items.IndexOf(roomInfo);
                        }
                        // Re-renders the existing tile in place from the fresh record. This is why
                        // LoadedRoomTable starts by resetting size, names, Data, TextConsInfo,
                        // BusyStatus and IsTimeFlag.
                        LoadedRoomTable(roomInfo, r);
                    }
                    catch (Exception ex1)
                    {
                        // Goes to the outer catch, which swallows it. The rows collected so far
                        // are then not removed, and SetTableTypeModel does not run.
                        throw ex1;
                    }
                }
                if (lbts.Count > 0)
                {
                    foreach (var l in lbts)
                    {
                        RoomDataList.Remove(l);
                    }
                }

                /// 添加新房间
                ListBoxsModel pListBoxsModel = null;
                // Rooms in the reference set that have no row are appended after all existing
                // rows, wherever they sit in _rooltableListall.
                foreach (var item in _rooltableListall)
                {
                    var existModel = RoomDataList.FirstOrDefault(e => e.Data.pk == item.pk);
                    if (existModel == null)
                    {
                        pListBoxsModel = new ListBoxsModel();
                        LoadedRoomTable(pListBoxsModel, item);
                        this.RoomDataList.Add(pListBoxsModel);
                    }
                }
                SetTableTypeModel();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <param name="dateBegin"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        public static string execDateDiff(DateTime dateBegin, DateTime dateEnd)
        {
            // Returns dateBegin minus dateEnd as hours:minutes. Callers pass DateTime.Now first to
            // get the time elapsed since an opening time.
            StringBuilder resultMessage = new StringBuilder();
            TimeSpan ts1 = dateBegin - dateEnd;
            double Minutes = ts1.TotalMinutes;
            // The cast applies to Minutes before the division, so both parts are whole numbers
            // with the fraction cut off. Example: 125.7 minutes gives 125, then hours 2 → "02:"
            // and minutes 5 → "05", result "02:05".
            int hours = (int)Minutes / 60;
            // Zero hours gets no leading zero because the test needs hours > 0, so 45 minutes
            // gives "0:45".
            if (hours < 10 && hours > 0)
                resultMessage.Append("0" + hours.ToString() + ":");
            else
                resultMessage.Append(hours.ToString() + ":");

            int minutes = (int)Minutes % 60;
            // The same rule for minutes means an exact hour ends in a single 0: 120 minutes gives
            // "02:0".
            if (minutes < 10 && minutes > 0)
                resultMessage.Append("0" + minutes.ToString());
            else
                resultMessage.Append(minutes);

            return resultMessage.ToString();
        }

        /// <summary>
        /// 加载房台
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="item"></param>
        public void LoadedRoomTable(ListBoxsModel roomInfo, base_room_Info item)
        {
            /// 加载模型
            roomInfo.Width = tableWidth;
            // Size, names, Data, font size, TextConsInfo, BusyStatus and IsTimeFlag are reset on
            // every call because UpdateListBoxsModelListTask re-renders existing rows. The status
            // branches below fill in the rest.
            roomInfo.Height = tableHeight;
            roomInfo.CornerRadius = 3;
            // A hidden name or number is stored as an empty string rather than left over from the
            // previous render.
            if (ShowRoomName == Visibility.Visible)
            {
                roomInfo.RoomName = item.v_name;
            }
            else
            {
                roomInfo.RoomName = "";
            }
            if (ShowRoomNo == Visibility.Visible)
            {
                roomInfo.RoomId = item.v_no;
            }
            else
            {
                roomInfo.RoomId = "";
            }

            roomInfo.Data = item;
            // FontSize is a string here; occupyRoomMoneyInfo lowers it to "21" for amounts that
            // are not on a member bill.
            roomInfo.FontSize = "30";
            roomInfo.TextConsInfo = "";
            // BusyStatus 3 is the default. Only the occupied branch with automatic management on
            // changes it, and the version switch further down sets it back to 3 on
            // FootFuncAuthVersionSerial and FootBathSerial.
            roomInfo.BusyStatus = 3;
            roomInfo.IsTimeFlag = false;

            // FootFuncAuthVersionSerial uses light text; all other versions use dark grey.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.FootFuncAuthVersionSerial)
            {
                roomInfo.FontColor = "#F4F8FF";
            }
            else
            {
                roomInfo.FontColor = "#454545";
            }
            // Text, colour and counts are chosen by i_status. Values outside 0 to 5 keep the
            // defaults set above.
            switch (item.i_status)
            {
                case 0: /// 空房
                    SetEmptyRoomInfo(roomInfo, item);
                    break;
                case 1:  /// 占用
                    // Fills ConsInfo, TextConsInfo, the people count and the duration from the
                    // cached bill or the hand records.
                    occupyRoomDataInfo(roomInfo, item);
                    roomInfo.ColorStr = "#2f95e4";
                    // When PaymentRuleRemindManager flags the bill number, Colour, a separate
                    // property from ColorStr, is set to yellow.
                    if (PaymentRuleRemindManager.Instance.remindTable(item.v_dd_no))
                    {
                        roomInfo.Colour = "#FEEB51";
                    }
                    /// 如果设置开启了滑钟
                    string autoManagementState = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
                    // Only the exact value "1" turns on the staff lookup. BusyStatus then starts
                    // at 0 and is raised by what is found below.
                    if (autoManagementState != null && autoManagementState == "1")
                    {
                        roomInfo.BusyStatus = 0;

                        /// 开启了滑钟
                        if (DispatchSequenceManager.AllClockDataLists != null && DispatchSequenceManager.AllClockDataLists.Count > 0)
                        {
                            /// 查找指派的技师
                            var itemClickModel = DispatchSequenceManager.AllClockDataLists.FirstOrDefault(x => x.Room.pk == item.pk && x.StaffData.t_alone_time == null);
                            // A clock entry for this room whose staff has no t_alone_time comes
                            // first and gives BusyStatus 2. Otherwise any entry for the room gives
                            // 1. Either way the entry's staff is shown on the tile.
                            if (itemClickModel != null && itemClickModel.StaffData != null)
                            {
                                roomInfo.BusyStatus = 2;
                                roomInfo.StaffData = itemClickModel.StaffData;
                            }
                            else
                            {
                                /// 查找未指派的技师
                                itemClickModel = DispatchSequenceManager.AllClockDataLists.FirstOrDefault(x => x.Room.pk == item.pk);
                                if (itemClickModel != null && itemClickModel.StaffData != null)
                                {
                                    roomInfo.BusyStatus = 1;
                                    roomInfo.StaffData = itemClickModel.StaffData;
                                }
                            }
                        }

                        // A waiting project whose bill number equals the room's v_dd_no sets
                        // BusyStatus to 2, replacing a 1 set above.
                        if (DispatchSequenceManager.WaitForClockProjectList != null && DispatchSequenceManager.WaitForClockProjectList.Count > 0)
                        {
                            var itemClickModel = DispatchSequenceManager.WaitForClockProjectList.FirstOrDefault(x => x.ItemModel.v_bills_no == item.v_dd_no);
                            if (itemClickModel != null)
                            {
                                roomInfo.BusyStatus = 2;
                            }
                        }
                    }


                    /// 如果开开了计次并且剩余分钟数大于0
                    if (item.i_czkz_type == 1 && (item.i_tzjfsc > 0))
                    {
                        /// 计钟或者走钟的计次
                        if (item.i_tzjf == 1 || item.i_gbdk == 1)
                        {
                            // The remaining count is i_tzjfsc minus i_jfsc divided by 60 with
                            // integer division, and never goes below 0. Example: i_tzjfsc 90 and
                            // i_jfsc 3000 give 90 - 50 = 40; with i_jfsc 6000 the result -10
                            // becomes 0. The count replaces RoomName, and IsTimeFlag marks the
                            // tile as timed.
                            int calcTime = item.i_tzjfsc.Value - item.i_jfsc.Value / 60;
                            calcTime = calcTime > 0 ? calcTime : 0;
                            string remainTime = calcTime.ToString();
                            roomInfo.IsTimeFlag = true;
                            roomInfo.RoomName = remainTime;
                            // Because RoomName now holds the count, the name moves in front of the
                            // room number as name/number when names are shown.
                            if (ShowRoomName == System.Windows.Visibility.Visible)
                            {
                                /// 时间 + 包厢名称
                                roomInfo.RoomId = item.v_name + "/" + roomInfo.RoomId;
                            }
                        }
                    }
                    break;
                case 2:   /// 已结账
                    occupyRoomDataInfo(roomInfo, item);
                    // Checked-out rooms get the same occupied rendering and counted-time display,
                    // but with a red colour and without the payment reminder or the staff lookup.
                    roomInfo.ColorStr = "#F65644";
                    if (item.i_czkz_type == 1 && (item.i_tzjfsc > 0))
                    {
                        /// 计钟或者走钟的计次
                        if (item.i_tzjf == 1 || item.i_gbdk == 1)
                        {
                            int calcTime = item.i_tzjfsc.Value - item.i_jfsc.Value / 60;
                            calcTime = calcTime > 0 ? calcTime : 0;
                            string remainTime = calcTime.ToString();
                            roomInfo.IsTimeFlag = true;
                            roomInfo.RoomName = remainTime;
                            if (ShowRoomName == System.Windows.Visibility.Visible)
                            {
                                roomInfo.RoomId = item.v_name + "/" + roomInfo.RoomId;
                            }
                        }
                    }
                    break;
                case 4: /// 已预订
                    // The first reserved text uses the bill number. The block after the switch may
                    // replace it with the member name or free the room.
                    roomInfo.ConsInfo = item.v_dd_no + "已预订";
                    roomInfo.ColorStr = "#D9D919";
                    roomInfo.UseDuration = "00:00";
                    if (item.i_people == null) item.i_people = 0;
                    // A null i_people is set to 0 on the record itself before it is shown as
                    // people/capacity.
                    roomInfo.PeopleNumber = item.i_people.Value.ToString() + "/" + item.i_number_people.ToString();
                    break;
                case 3: /// 清洁
                    roomInfo.ConsInfo = "清洁";
                    roomInfo.ColorStr = "#FFA854";
                    roomInfo.UseDuration = "00:00";
                    roomInfo.PeopleNumber = 0.ToString() + "/" + item.i_number_people.ToString();
                    break;
                case 5: /// 维修
                    roomInfo.ConsInfo = "维修";
                    roomInfo.ColorStr = "#1500FF";
                    roomInfo.UseDuration = "00:00";
                    roomInfo.PeopleNumber = 0.ToString() + "/" + item.i_number_people.ToString();
                    break;
                default:
                    break;
            }
            // Status 4 uses s_reservationKeys, keyed by room number, to decide whether the
            // reservation still holds. Several paths here set item.i_status to 0 and pass the
            // record to RoomInfoManager.UpdateRoomInfo.
            if (item.i_status == 4)
            {
                /// 预定到期
                if (ReserveTableManager.s_reservationKeys.ContainsKey(item.v_no))
                {
                    base_reservation_info reservationItem = ReserveTableManager.s_reservationKeys[item.v_no];
                    if (reservationItem != null)
                    {
                        // Both times are built on the same fixed date with only hour and minute
                        // (seconds set to 1), so the comparison ignores the date. The due time is
                        // the reservation time plus i_ycfz minutes. Example: a reservation at
                        // 18:30 with i_ycfz 30 gives 19:00:01, and at 19:01 the current time
                        // becomes 19:01:01, which is later.
                        DateTime ydDateTimeDQTime = new DateTime(1999, 1, 1, reservationItem.t_yd_time.Value.Hour, reservationItem.t_yd_time.Value.Minute, 1);
                        ydDateTimeDQTime = ydDateTimeDQTime.AddMinutes(reservationItem.i_ycfz.Value);
                        DateTime ydTimeItem = new DateTime(1999, 1, 1, DateTime.Now.Hour, DateTime.Now.Minute, 1);
                        // Expiry applies only when the reservation date is today. It then frees
                        // the room, updates it and removes the key.
                        if (reservationItem.t_yd_time.Value.Date == DateTime.Now.Date)
                        {
                            if (ydTimeItem > ydDateTimeDQTime)
                            {
                                item.i_status = 0;
                                RoomInfoManager.Instance.UpdateRoomInfo(item);
                                ReserveTableManager.s_reservationKeys.Remove(item.v_no);
                            }
                        }

                        /// 这个时候就只需要显示
                        roomInfo.ConsInfo = reservationItem.v_member_name + "已预订";
                        // Hour and minute get no leading zeros, so 18:05 shows as 18:5.
                        roomInfo.UseDuration = (reservationItem.t_yd_time.Value.Hour).ToString() + ":" + (reservationItem.t_yd_time.Value.Minute).ToString();
                        // A reservation whose i_yd_order_status is not 1 frees the room at once
                        // and drops it from s_reservationKeys, whatever its time.
                        if (reservationItem.i_yd_order_status != 1)
                        {
                            /// 新增了一个维度，预订的状态，1生效，0预约
                            SetEmptyRoomInfo(roomInfo, item);
                            item.i_status = 0;
                            RoomInfoManager.Instance.UpdateRoomInfo(item);
                            ReserveTableManager.s_reservationKeys.Remove(item.v_no);
                        }
                    }
                    else
                    {
                        // A key whose reservation is null frees and updates the room but leaves
                        // the key in place.
                        SetEmptyRoomInfo(roomInfo, item);
                        item.i_status = 0;
                        RoomInfoManager.Instance.UpdateRoomInfo(item);
                    }
                }
                else
                {
                    // A status 4 room with no entry in s_reservationKeys is shown and treated as empty.
                    // Because of the check just before, it is saved only when there is no entry.
                    SetEmptyRoomInfo(roomInfo, item);
                    item.i_status = 0;
                    if (!ReserveTableManager.s_reservationKeys.ContainsKey(item.v_no))
                    {
                        RoomInfoManager.Instance.UpdateRoomInfo(item);
                    }
                }
            }
            // Suffixes apply only to occupied rooms. Each IndexOf or Contains check skips its
            // append when ConsInfo already holds the text being tested for.
            if (item.i_status == 1)
            {
                /// 如果是点杯的
                if (item.i_op_status == 1 && item.i_op_type != 1)
                {
                    if (roomInfo.ConsInfo.IndexOf("抢") == -1)
                    {
                        /// 用抢单表示
                        roomInfo.ConsInfo += "(抢)";
                    }
                }
                else
                    /// 如果是抢的
                    if (item.i_op_status == 2 && item.i_op_type == 1)
                {
                    if (roomInfo.ConsInfo.IndexOf("(标)") == -1)
                    {
                        /// 用点杯表示
                        roomInfo.ConsInfo += "(点杯)";
                    }
                }
                    else
                        /// 如果是成功的调度(这个至少式计钟技师才能看到)
                        if (item.i_op_status == 2 && item.i_op_type == 2)
                {
                    if (roomInfo.ConsInfo.IndexOf("(调批)") == -1)
                    {
                        /// 用调批表示
                        roomInfo.ConsInfo += "(调批)";
                    }
                }
                    else
                        /// 如果是成功过的下钟
                        if (item.i_op_status == 2 && item.i_op_type == 5)
                {
                    if (roomInfo.ConsInfo.IndexOf("(取消临时下钟)") == -1)
                    {
                        /// 用下钟标识
                        roomInfo.ConsInfo += "(取消临时下钟)";
                    }
                }
                    else
                        /// 其他成功操作显示关联单号
                        if (item.i_op_status == 2)
                {
                    // A null v_gl_no is written back to the record as an empty string, so a room
                    // with no linked number gets "()" appended.
                    item.v_gl_no = item.v_gl_no == null ? "" : item.v_gl_no;
                    if (!roomInfo.ConsInfo.Contains("(" + item.v_gl_no + ")"))
                    {
                        roomInfo.ConsInfo = roomInfo.ConsInfo + "(" + item.v_gl_no + ")";
                    }
                }
            }
            // The per-version changes run last, after the status text is final.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.FootFuncAuthVersionSerial:
                    {
                        string zeroClo = roomInfo.ColorStr;
                        // FormatColorString turns #RRGGBB into #FFRRGGBB for this version.
                        roomInfo.ColorStr = FormatColorString(zeroClo);
                        if (item.i_status == 1)
                        {
                            roomInfo.TableBackgroundImage = "/RoomStatus/idle.png";
                        }
                        else
                        {
                            roomInfo.TableBackgroundImage = "/EmployeeStatus/logo.png";
                        }

                        // On this version empty rooms show no status text.
                        if (item.i_status == 0)
                        {
                            roomInfo.ConsInfo = "";
                        }
                        roomInfo.BusyStatus = 3;
                        break;
                    }
                case SoftVersionType.FootBathSerial:
                    {
                        roomInfo.BusyStatus = 3;
                        break;
                    }
                default:
                    break;
            }
            /// 开启了暂停计费（优先级更高）
            if (item.i_ztjf == 0)
            {
                // An i_ztjf of 0 means not paused. Any other value pauses the tile, unless
                // i_jfgz_pk is 0, which clears IsPause again; PauseTime is still worked out below
                // either way.
                roomInfo.IsPause = false;
            }
            else
            {
                roomInfo.IsPause = true;
                /// 如果不是离钟走钟
                if (item.i_jfgz_pk == 0)
                {
                    roomInfo.IsPause = false;
                }
                // PauseTime stays "00:00:00" while the current time is not after t_kaitai_time.
                DateTime lastTime = DateTime.Now;
                /// 如果还没有开台：暂停计费时间清0
                if (lastTime <= item.t_kaitai_time)
                {
                    roomInfo.PauseTime = "00:00:00";
                }
                else
                {
                    /// 已经开台
                    bill_order_data billOrder = cbillOrderList.FirstOrDefault(e => e.v_no == item.v_dd_no);
                    // With a cached bill, the paused seconds are the bill's stored i_ztjfsc, plus
                    // PaymentRuleManager.getZtjfsc for t_zanting_time when i_ztjf is 1. Example:
                    // 600 stored seconds and a getZtjfsc result of 120 pass 720 to
                    // SecondToHourString.
                    if (billOrder != null)
                    {
                        /// 获取账单的消费暂停时间
                        double pauseTimeSec = 0;
                        if (billOrder.i_ztjfsc != null)
                        {
                            pauseTimeSec = billOrder.i_ztjfsc.Value;
                        }
                        /// 如果还存在则进行累加
                        if (item.i_ztjf == 1)
                        {
                            if (item.t_zanting_time != null)
                            {
                                pauseTimeSec = pauseTimeSec + PaymentRuleManager.getZtjfsc(item.t_zanting_time.Value);
                            }
                        }
                        string str = HandInfoManager.Instance.SecondToHourString((int)pauseTimeSec);
                        roomInfo.PauseTime = "00:00:00" + str;
                    }
                    else
                    {
                        /// 这个是虚拟的：还没有下账单的消费=开台时间计算的-账单的消费暂停时间计算的
                        double pauseTimeSec = (lastTime - item.t_kaitai_time.Value).TotalSeconds;
                        // Without a bill, the whole time since t_kaitai_time counts as paused
                        // time.
                        string str = HandInfoManager.Instance.SecondToHourString((int)pauseTimeSec);
                        roomInfo.PauseTime = "00:00:00" + str;
                    }
                }
            }
        }


        /// <summary>
        /// 设置空房显示
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="item"></param>
        private void SetEmptyRoomInfo(ListBoxsModel roomInfo, base_room_Info item)
        {
            // In hand pattern an empty tile shows a fixed-consumption text whose number comes from
            // i_number_people, with no duration and no people count. Otherwise it shows the empty
            // label, 00:00 and 0/capacity. Both cases use the same purple colour.
            if (App.m_isHandPattern)
            {
                roomInfo.ConsInfo = "定时消费" + item.i_number_people.ToString() + "小时";
                roomInfo.ColorStr = "#615cc7";
                roomInfo.UseDuration = "";
                roomInfo.PeopleNumber = "";
            }
            else
            {
                roomInfo.ConsInfo = "空房";
                roomInfo.ColorStr = "#615cc7";
                roomInfo.UseDuration = "00:00";
                roomInfo.PeopleNumber = 0.ToString() + "/" + item.i_number_people.ToString();
            }
        }

        /// <summary>
        /// 初始化占用桌台
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="item"></param>
        public void occupyRoomDataInfo(ListBoxsModel roomInfo, base_room_Info item)
        {
            // Any exception is swallowed, leaving the tile with whatever fields were set before
            // it.
            try
            {
                // Hand pattern adds up amounts over the room's hand records. Other modes, and
                // rooms without hand records, use occupyRoomMoneyInfo.
                if (App.m_isHandPattern)
                {
                    roomInfo.ConsInfo = "";
                    /// 根据房间PK查找手牌数据，然后显示多个同台开台的手牌号
                    List<base_hand_info> handInfoList = HandManager.Instance.GetRoomPkHandInfoModelList(item.pk);
                    if (handInfoList == null || handInfoList.Count == 0)
                    {
                        /// 显示房台金额和开台时间
                        occupyRoomMoneyInfo(roomInfo, item);
                        return;
                    }

                    // Starts from the room's own f_dd_money. Each active hand adds its f_dd_money
                    // minus the amount paid on its bill, or its full f_dd_money when no bill is
                    // cached. Example: room 100, hand A 50 with 20 paid, and hand B 40 without a
                    // bill give 100 + 30 + 40 = 170.
                    decimal roomMoney = item.f_dd_money.Value;
                    foreach (var handtItem in handInfoList)
                    {
                        /// 主房间清废
                        if (handtItem.i_status == 0)
                        {
                            // Hands with i_status 0 add nothing and appear in neither the text nor
                            // the count.
                            continue;
                        }

                        /// 如果是陪客占钟
                        bill_order_data billOrderModel = cbillOrderList.FirstOrDefault(e => e.v_no == handtItem.v_dd_no);
                        if (billOrderModel != null)
                        {
                            /// 房间金额=自身的房间金额+陪客的房间金额-已付款
                            roomMoney += (handtItem.f_dd_money.Value - billOrderModel.f_payed_money.Value);
                        }
                        else
                        {
                            roomMoney += (handtItem.f_dd_money.Value);
                        }
                        // The first active hand starts ConsInfo and, if its bill is cached, sets
                        // UseDuration from that bill's opening time. Later hands are appended
                        // after ":", giving for example "H1:H2".
                        if (string.IsNullOrEmpty(roomInfo.ConsInfo))
                        {
                            roomInfo.ConsInfo += handtItem.v_no;
                            if (billOrderModel != null)
                            {
                                string durTimex = execDateDiff(DateTime.Now, billOrderModel.t_open_room_time);
                                roomInfo.UseDuration = durTimex;
                            }
                        }
                        else
                        {
                            roomInfo.ConsInfo = roomInfo.ConsInfo + ":" + handtItem.v_no;
                        }
                    }
                    /// 显示在用手牌数量
                    roomInfo.PeopleNumber = handInfoList.Where(e => e.i_status != 0).Count().ToString() + "/" + item.i_number_people.ToString();
                    // The label style follows the first hand record in the list, whether or not it
                    // is active. An i_op_type of 1 adds "(标)" after the amount, and a
                    // hideRoomMoney of 1 keeps only the suffix or shows fixed text.
                    if (handInfoList[0].i_op_type == 1)
                    {
                        roomInfo.TextConsInfo = roomMoney.ToString("0.##") + "(标)";
                        if (hideRoomMoney == 1)
                        {
                            roomInfo.TextConsInfo = "(标)";
                        }
                    }
                    else
                    {
                        roomInfo.TextConsInfo = roomMoney.ToString("0.##") ?? "";
                        if (hideRoomMoney == 1)
                        {
                            roomInfo.TextConsInfo = "灯控";
                        }
                    }
                }
                else
                {
                    /// 显示房台金额和开台时间
                    occupyRoomMoneyInfo(roomInfo, item);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 显示房台金额和开台时间
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="item"></param>
        private void occupyRoomMoneyInfo(ListBoxsModel roomInfo, base_room_Info item)
        {
            try
            {
                // A null amount counts as 0. With a cached bill the paid amount is subtracted: 250
                // due with 100 paid shows 150.
                decimal roomMoney = item.f_dd_money == null ? 0 : item.f_dd_money.Value;

                bill_order_data billOrderModel = cbillOrderList.FirstOrDefault(e => e.v_no == item.v_dd_no);
                if (billOrderModel != null)
                {
                    roomMoney = roomMoney - billOrderModel.f_payed_money.Value;
                    /// 判断是否是会员
                    if (billOrderModel.i_member_pk > 0)
                    {
                        // Member bills show the member name in TextConsInfo, with the card in
                        // brackets when there is one. Amounts on other bills use the smaller font
                        // size 21.
                        roomInfo.TextConsInfo = billOrderModel.v_member_name;
                        if (!string.IsNullOrEmpty(billOrderModel.v_member_card))
                        {
                            roomInfo.TextConsInfo = roomInfo.TextConsInfo + "(" + billOrderModel.v_member_card + ")";
                        }
                        roomInfo.ConsInfo = roomMoney.ToString("0.##") ?? "";
                    }
                    else
                    {
                        roomInfo.ConsInfo = roomMoney.ToString("0.##") ?? "";
                        roomInfo.FontSize = "21";
                    }
                    // A hideRoomMoney of 1 replaces the amount with fixed text, and a re-checkout
                    // flag then appends "(标)" in either case.
                    if (hideRoomMoney == 1)
                    {
                        roomInfo.ConsInfo = "灯控";
                    }
                    if (billOrderModel.i_recheckout == 1)
                    {
                        roomInfo.ConsInfo += "(标)";
                    }
                    // RefreshRoomPrestoreItems is queued on the UI dispatcher at Background
                    // priority, so it runs after the current rendering pass rather than inside it.
                    // Every render of an occupied room with a cached bill queues one such call, so
                    // each list refresh schedules another check for each of those rooms.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        /// 直接在后台进行刷新房间消费项目
                        RefreshRoomPrestoreItems(item);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                    // i_people is set to 0 on the record when null, but the people count shown
                    // comes from the bill's i_people.
                    if (item.i_people == null) item.i_people = 0;
                    /// 占房人数可能会有差异并且没有更新导致显示不一样
                    roomInfo.PeopleNumber = billOrderModel.i_people.Value + "/" + item.i_number_people.ToString();
                    string durTimex = execDateDiff(DateTime.Now, billOrderModel.t_open_room_time);
                    roomInfo.UseDuration = durTimex;
                }
                else
                {
                    // Without a cached bill the full room amount is shown, and the duration runs
                    // from t_kaitai_time when it is set.
                    roomInfo.ConsInfo = roomMoney.ToString("0.##") ?? "";
                    roomInfo.FontSize = "21";
                    if (hideRoomMoney == 1)
                    {
                        roomInfo.ConsInfo = "灯控";
                    }
                    /// 查找对于的开钟时间（需要对开钟的账单一样进行状态刷新）
                    if (item.t_kaitai_time != null)
                    {
                        string durTimex = execDateDiff(DateTime.Now, item.t_kaitai_time.Value);
                        roomInfo.UseDuration = durTimex;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 按房间消费规则补充缺少的按时段消费项目
        /// </summary>
        /// <param name="e"></param>
        private void RefreshRoomPrestoreItems(base_room_Info e)
        {
            // Tops up the list-type "4" time-slot items on the room's bill according to its type's
            // consume rule. The room is reloaded by pk so that its current status decides, and
            // rooms with status 0, 3 or 4 are skipped. Any failure ends the method without a
            // message.
            try
            {
                /// 局部房间对象
                base_room_Info itemModel = RoomInfoManager.Instance.GetRoomInfoModel(e.pk);
                if (itemModel == null)
                {
                    return;
                }
                if (itemModel.i_status == 0 || itemModel.i_status == 3 || itemModel.i_status == 4)
                {
                    return;
                }

                /// 查看房间类型
                base_room_type roomTypeModel = RoomInfoManager.Instance.GetRoomTypeModel(e.i_czlx_pk.Value);
                if (roomTypeModel == null)
                {
                    return;
                }

                // The chain from type to consume rule to service item must resolve in full; a null
                // at any step returns without changes.
                base_room_consume_rule roomConsumeRuleModel = RoomInfoManager.Instance.GetRoomConsumeRuleModel(roomTypeModel.i_consum_rule_pk.Value);
                if (roomConsumeRuleModel == null)
                {
                    return;
                }
                base_server_item_info roomConsumeServerRuleModel = GoodsManagement.Instance.GetServiceItemModel(roomConsumeRuleModel.i_px_pk_bt.Value);
                if (roomConsumeServerRuleModel == null)
                {
                    return;
                }
                // The bill's existing items are fetched, and only those with i_item_list_type "4",
                // the marker CreatePrestoreItem writes, are counted.
                List<bill_prestore_item> clst = BillsManager.Instance.GetPrestoreItemsDDModel(e.v_dd_no, false);

                /// 查询出所有服务的临时区
                var billPresetItemList = clst.Where(x => x.i_item_list_type == "4").ToList();
                // When none are found, two items are created at once through CreatePrestoreItem,
                // each adding its price to the room. Both are also added to the local list, so
                // they count toward the targets below.
                if (billPresetItemList == null || billPresetItemList.Count == 0)
                {
                    ///  防止更新的时候从服务器查询没有数据的情况，补充两条数据
                    for (int index = 0; index < 2; index++)
                    {
                        billPresetItemList.Add(CreatePrestoreItem(e, roomConsumeServerRuleModel));
                    }
                }
                // bg is the number of calendar days between the opening date and today; a room
                // opened yesterday at 23:00 gives 1 this morning.
                DateTime nowTime = DateTime.Now;
                //房间上钟到现在的天数
                int bg = (nowTime.Date - e.t_kaitai_time.Value.Date).Days;
                /// 如果小于开房时间则恒等于，否则等于+1
                if (e.t_kaitai_time.Value.TimeOfDay < roomConsumeRuleModel.t_kf_time.Value.TimeOfDay)
                {
                    // Rooms opened before the rule's t_kf_time of day get the higher targets. When
                    // t_time_bt equals t_time_zt one threshold applies and the target is 2*bg+4.
                    // Otherwise the target is 2*bg+3 from t_time_bt plus i_kx_time minutes until
                    // t_time_zt, and 2*bg+4 from t_time_zt plus i_kx_time minutes on.
                    if (roomConsumeRuleModel.t_time_bt == roomConsumeRuleModel.t_time_zt)
                    {
                        /// 在这个范围才需要补充
                        if (DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_bt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay || DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_zt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay)
                        {
                            /// 大于这个时间重新计算
                            for (int index = 0; index < 2 * bg + 4 - billPresetItemList.Count; index++)
                            {
                                // Each pass creates one item. billPresetItemList.Count does not
                                // change inside the loop, so the number created is the target
                                // minus the items already counted. Example: bg 1 gives a target of
                                // 2*1+3 = 5, and with two items already there, 3 new items are
                                // created.
                                CreatePrestoreItem(e, roomConsumeServerRuleModel);
                            }
                        }
                    }
                    else
                    if (DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_bt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay && DateTime.Now.TimeOfDay < roomConsumeRuleModel.t_time_zt.Value.TimeOfDay)
                    {
                        /// 大于这个时间重新计算
                        for (int index = 0; index < 2 * bg + 3 - billPresetItemList.Count; index++)
                        {
                            CreatePrestoreItem(e, roomConsumeServerRuleModel);
                        }
                    }
                    else
                    if (DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_zt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay)
                    {
                        /// 大于这个时间重新计算
                        for (int index = 0; index < 2 * bg + 4 - billPresetItemList.Count; index++)
                        {
                            CreatePrestoreItem(e, roomConsumeServerRuleModel);
                        }
                    }
                }
                else
                {
                    // Rooms opened at or after t_kf_time get extra items only from the next day on
                    // (bg > 0), with targets two lower: 2*bg+2 at either threshold, or 2*bg+1
                    // between them.
                    if (e.t_kaitai_time.Value.TimeOfDay >= roomConsumeRuleModel.t_kf_time.Value.TimeOfDay && bg > 0)
                    {
                        if (roomConsumeRuleModel.t_time_bt == roomConsumeRuleModel.t_time_zt)
                        {
                            /// 在这个范围才需要补充
                            if (DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_bt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay || DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_zt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay)
                            {
                                /// 大于这个时间重新计算
                                for (int index = 0; index < 2 * bg + 2 - billPresetItemList.Count; index++)
                                {
                                    CreatePrestoreItem(e, roomConsumeServerRuleModel);
                                }
                            }
                        }
                        else if (DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_bt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay && DateTime.Now.TimeOfDay < roomConsumeRuleModel.t_time_zt.Value.TimeOfDay)
                        {
                            /// 大于这个时间重新计算
                            for (int index = 0; index < 2 * bg + 1 - billPresetItemList.Count; index++)
                            {
                                CreatePrestoreItem(e, roomConsumeServerRuleModel);
                            }
                        }
                        else if (DateTime.Now.TimeOfDay >= roomConsumeRuleModel.t_time_zt.Value.AddMinutes(roomConsumeRuleModel.i_kx_time.Value).TimeOfDay)
                        {
                            /// 大于这个时间重新计算
                            for (int index = 0; index < 2 * bg + 2 - billPresetItemList.Count; index++)
                            {
                                CreatePrestoreItem(e, roomConsumeServerRuleModel);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 创建一个房间消费项目
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private bill_prestore_item CreatePrestoreItem(base_room_Info e, base_server_item_info i)
        {
            // Builds one unit of the service item at its retail price with discount 100 and list
            // type "4", tied to the room's bill number, number, name and area, and stamped with
            // the current user and time.
            bill_prestore_item billOrderData = new bill_prestore_item();
            billOrderData.v_bills_no = e.v_dd_no;
            /// 默认是普通物料0普通物料1套餐0必点
            billOrderData.i_item_classify = 0;
            billOrderData.i_item_pk = i.pk;
            billOrderData.v_item_no = i.v_no;
            billOrderData.v_item_name = i.v_name;
            billOrderData.v_item_type_no = i.v_type_no;
            billOrderData.v_item_type_name = i.v_type_name;
            billOrderData.i_status = 0;
            billOrderData.f_price = i.f_retail_price;
            billOrderData.f_amount = 1;
            billOrderData.i_discount = 100;
            billOrderData.v_mark = "";
            billOrderData.t_create_time = DateTime.Now;
            billOrderData.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
            billOrderData.v_operator_name = PublicVariables.CurrentUser.v_name;
            billOrderData.v_specs = null;
            billOrderData.f_total_money = i.f_retail_price;
            billOrderData.v_danwei_name = i.v_unit_name;
            billOrderData.f_modify_price = i.f_retail_price;
            billOrderData.i_item_list_type = "4";
            billOrderData.i_chuda = null;
            billOrderData.i_op_status = 1;
            /// 普通
            billOrderData.i_cpzs_type = 0;
            /// 只是设置个guid，显示的时候使用
            billOrderData.v_dishes_key = System.Guid.NewGuid().ToString();
            billOrderData.i_czqy_pk = e.i_czqy_pk.ToString();
            billOrderData.i_chuda_type = 0;
            billOrderData.v_room_no = e.v_no;
            billOrderData.v_room_name = e.v_name;
            billOrderData.i_pay_status = 0;
            billOrderData.v_zz_dd_no = null;
            billOrderData.v_zc_info = null;
            billOrderData.t_dc_time = DateTime.Now;
            billOrderData.t_tc_time = DateTime.Now;
            billOrderData.i_tcry_pk = null;
            billOrderData.v_tcry_name = null;
            billOrderData.v_tcyy = null;
            billOrderData.i_jfjz = null;
            billOrderData.i_fkpc = null;
            billOrderData.i_ldpc = null;
            /// 业绩归属人编号
            billOrderData.v_salesman_no = null;
            /// 业绩归属人名称
            billOrderData.v_salesman_name = null;
            /// 指定服务员pk
            billOrderData.v_specify_guest_pk = null;
            /// 指定服务员NO
            billOrderData.v_specify_guest_no = null;
            /// 指定服务员名称
            billOrderData.v_specify_guest_name = null;
            /// 非指定服务员pk
            billOrderData.v_no_specify_guest_pk = null;
            /// 非指定服务员NO
            billOrderData.v_no_specify_guest_no = null;
            /// 非指定服务员名称
            billOrderData.v_no_specify_guest_name = null;
            /// 加钟技师pk
            billOrderData.v_overtime_pk = null;
            /// 加钟技师编号
            billOrderData.v_overtime_no = null;
            /// 加钟技师名称
            billOrderData.v_overtime_name = null;
            /// 服务员轮牌标志
            billOrderData.v_waiter_status = null;
            /// 设置开台手牌，为以后使用账单修改做铺垫（手牌）
            billOrderData.v_hand_no = e.v_dd_no;
            billOrderData.f_return_amount = 0;
            /// 服务时长
            billOrderData.i_service_duration = 0;
            billOrderData.t_place_order_time = DateTime.Now;
            /// 服务积分  
            billOrderData.f_item_integral = 0;
            billOrderData.v_sp_no = null;
            billOrderData.v_sp_name = null;
            billOrderData.i_salesman_pk = 0;
            billOrderData.f_salesman_money = 0;
            /// 会员价格
            billOrderData.f_member_price = 0;
            billOrderData.i_dstx_time = null;
            billOrderData.i_kq_dstx = null;
            billOrderData.i_kq_yybb = null;
            // The item is passed to BillsManager first. Its price is then added to f_sp_money and
            // f_dd_money on the room record passed in, and the room is updated, so a loop that
            // creates several items raises the room total once for each item.
            BillsManager.Instance.AddPrestoreItem(billOrderData);
            //在下方计算总价
            e.f_sp_money = e.f_sp_money + billOrderData.f_price;
            e.f_dd_money = e.f_dd_money + billOrderData.f_price;
            RoomInfoManager.Instance.UpdateRoomInfo(e);
            // Only the empty-list case above uses the returned item; the top-up loops ignore it.
            return billOrderData;

        }


        #region 右键响应选择
        /// <summary>
        /// 房间左键选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoomBoxsListControl_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // SearchRoom also calls this handler directly with null arguments, which works because
            // neither argument is read. A null RoomDataModel does nothing, so a search that finds
            // no room leaves m_roomTableModel unchanged.
            if (this.RoomDataModel != null)
            {
                m_roomTableModel = this.RoomDataModel;
                /// 这个做开台界面使用
                if (delegateOnTableInfoLeftClickSelectedEvent != null)
                {
                    // true tells the host the call came from a selection change; double clicks and
                    // double taps pass false.
                    delegateOnTableInfoLeftClickSelectedEvent(m_roomTableModel, true);
                }
                /// 只有按房型分组显示时才需要同步各分组的选择
                if (tableTypeShowSet == 0)
                {
                    return;
                }
                // In vertical mode, every group whose selected tile is a different room pk is
                // cleared, so only the group holding the chosen room keeps its selection.
                foreach (var item in SRoomTypeDataList)
                {
                    if (item.sRoomDataModel == null)
                    {
                        continue;
                    }
                    if (item.sRoomDataModel.Data.pk ==
                        this.RoomDataModel.Data.pk) continue;
                    item.sRoomDataModel = null;
                }
            }
        }


        /// <summary>
        /// 触摸选择桌台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoomBoxsListControl_TouchDown(object sender, TouchEventArgs e)
        {
            /// 根据源对象获取选择的桌台
            WrapPanel wrapPanel = sender as WrapPanel;
            // A tap is resolved from the tile panel's DataContext; anything else is ignored.
            if (wrapPanel == null || wrapPanel.DataContext == null)
                return;
            // Every tap selects the tile through RoomDataModel before the double-tap test below.
            RoomDataModel = wrapPanel.DataContext as ListBoxsModel;
            /// 增加判断，不是类别就跳出
            if (RoomDataModel == null)
            {
                return;
            }
            /// 判断是否为双击事件
            if (unchecked((uint)(e.Timestamp - lastTouchTimestamp)) < 300)
            {
                /// 同一个才进行触发，避免两次点了一下
                if (RoomDataModel.Data.pk == lastClickRoomPk)
                {
                    // A second tap on the same room pk within 300 ms counts as a double tap.
                    // Taking the difference as unsigned turns an earlier or wrapped timestamp into
                    // a large number, so it does not pass: 1000 then 1250 gives 250 and fires,
                    // while 1000 then 1400 does not. lastTouchTimestamp is reset to 0 only when a
                    // host delegate is attached.
                    m_roomTableModel = this.RoomDataModel;
                    if (delegateOnTableInfoLeftClickSelectedEvent != null)
                    {
                        /// 这样可以控制只是在双击事件触发
                        delegateOnTableInfoLeftClickSelectedEvent(RoomDataModel, false);
                        /// 双击事件后，将双击时间更改为 0
                        lastTouchTimestamp = 0;
                    }
                }
            }
            else
            {
                /// 第一次点击事件
                lastClickRoomPk = RoomDataModel.Data.pk;
                /// 点击换台的时候，m_roomTableModel如果没有给初值导致无法换台成功
                if (m_roomTableModel != null && m_roomTableModel.Data.pk != RoomDataModel.Data.pk)
                {
                    // A first tap sets m_roomTableModel when it is unset or points to another
                    // room, and records the pk and timestamp for the next tap.
                    m_roomTableModel = this.RoomDataModel;
                }
                else
                    /// 第一次必然要点击
                    if (RoomDataModel != null && m_roomTableModel == null)
                {
                    m_roomTableModel = this.RoomDataModel;
                }
                /// 点击的时候保存时间，用于判断双击事件
                lastTouchTimestamp = e.Timestamp;
            }
        }


        /// <summary>
        /// 左键选择桌台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roomienfoList_MousLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            WrapPanel wrapPanel = sender as WrapPanel;
            if (wrapPanel == null) return;
            // A DataContext that is not a ListBoxsModel sets RoomDataModel to null.
            if (wrapPanel != null && wrapPanel.DataContext != null)
            {
                RoomDataModel = wrapPanel.DataContext as ListBoxsModel;
            }
        }


        /// <summary>
        /// 鼠标选择桌台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roomienfoList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WrapPanel wrapPanel = sender as WrapPanel;
            if (wrapPanel == null) return;
            // Right button: selects the tile, enables or disables the lamp buttons for this room,
            // and opens roomPop at the click. m_roomTableModel is set so that the popup's buttons
            // act on this room.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                RoomDataModel = wrapPanel.DataContext as ListBoxsModel;
                if (RoomDataModel != null)
                {
                    /// 有控灯设备并开启了控灯，或者是四灯的
                    if ((RoomDataModel.Data.v_lamp_switch_no != null && (isOpenLampControl == "1" || isOpenVoiceControl == "1"))
                        || FourHardwareClass.Instance.IsFourHardware(RoomDataModel.Data))
                    {
                        // The lamp buttons are enabled when the room has a v_lamp_switch_no and
                        // lamp or voice control is on, or when
                        // FourHardwareClass.Instance.IsFourHardware accepts the room.
                        this.btnOpenLamp.IsEnabled = true;
                        this.btnCloseLamp.IsEnabled = true;
                    }
                    else
                    {
                        this.btnOpenLamp.IsEnabled = false;
                        this.btnCloseLamp.IsEnabled = false;
                    }
                    roomPop.Placement = PlacementMode.Custom;
                    // The popup goes 10 units up and to the left of the click, measured from the
                    // tile: a click at (40, 30) opens it at (30, 20).
                    oldMousePoint = new Point(e.GetPosition(wrapPanel).X - 10, e.GetPosition(wrapPanel).Y - 10);
                    roomPop.CustomPopupPlacementCallback = RoomPopPlacementCallback;
                    roomPop.PlacementTarget = wrapPanel;
                    roomPop.IsOpen = true;
                    m_roomTableModel = this.RoomDataModel;
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                Point mousePoint = new Point();
                Point stylusPoint = new Point();
                if (e.StylusDevice != null)
                {
                    // Without a stylus both points come from e.GetPosition(this) and always match.
                    // With a stylus, the click counts only when the stylus position equals the
                    // mouse position.
                    stylusPoint = e.StylusDevice.GetPosition(this);
                }
                else
                {
                    stylusPoint = e.GetPosition(this);
                }
                mousePoint = e.GetPosition(this);
                /// 只处理鼠标的单击
                if (wrapPanel.DataContext != null && stylusPoint.X == mousePoint.X && mousePoint.Y == stylusPoint.Y)
                {
                    RoomDataModel = wrapPanel.DataContext as ListBoxsModel;
                    if (RoomDataModel != null && m_roomTableModel != null && m_roomTableModel.Data.pk != RoomDataModel.Data.pk)
                    {
                        m_roomTableModel = this.RoomDataModel;
                    }
                    else if (RoomDataModel != null && m_roomTableModel == null)
                    {
                        m_roomTableModel = this.RoomDataModel;
                    }
                    if (RoomDataModel != null)
                    {
                        // lastClickRoomPk is shared with RoomBoxsListControl_TouchDown, so a mouse
                        // click also sets the room that a following tap is compared with.
                        lastClickRoomPk = RoomDataModel.Data.pk;
                    }
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount >= 2)
            {
                // Stylus double clicks are ignored here; RoomBoxsListControl_TouchDown handles
                // touch double taps with its own timing.
                if (e.StylusDevice != null)
                {
                    return;
                }
                if (wrapPanel.DataContext != null)
                {
                    RoomDataModel = wrapPanel.DataContext as ListBoxsModel;
                    if (RoomDataModel != null)
                    {
                        m_roomTableModel = this.RoomDataModel;
                        if (delegateOnTableInfoLeftClickSelectedEvent != null)
                        {
                            /// 这样可以控制只是在双击事件触发
                            delegateOnTableInfoLeftClickSelectedEvent(m_roomTableModel, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 右键菜单的弹出位置
        /// </summary>
        /// <param name="popupSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private CustomPopupPlacement[] RoomPopPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            // CustomPopupPlacement is a struct, so the single array entry already exists and only
            // its Point needs setting. The popup size, target size and offset are not used.
            CustomPopupPlacement[] ttplaces = new CustomPopupPlacement[1];
            ttplaces[0].Point = oldMousePoint;
            return ttplaces;
        }

        #endregion

        #region 右键菜单操作

        /// <summary>
        ///右键选择的菜单选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnManagePop_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx btn = sender as ZenrarenButtonEx;
            if (btn == null)
            {
                return;
            }

            // Chooses the action by the button's Name, so a button whose name is not listed does
            // nothing. Each action passes m_roomTableModel, which the right click that opened the
            // popup has just set.
            string btnName = (btn as FrameworkElement).Name;
            switch (btnName)
            {
                /// 消除房间
                case "btnEliminateTable":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.EliminateTable);
                    }
                    break;
                /// 翻台
                case "btnTurnTable":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.TurnTable);
                    }
                    break;
                ///开灯
                case "btnOpenLamp":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.OpenLamp);
                    }
                    break;
                /// 关灯
                case "btnCloseLamp":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.CloseLamp);
                    }
                    break;
                /// 点餐
                case "btnOrder":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.Order);
                    }
                    break;
                /// 快速过单
                case "btnFastPosting":

                    // btnFastPosting maps to FastPosting and btnPlayingAdvance to PlayingAdvance.
                    // No action is raised when no right-click delegate is attached.
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.FastPosting);
                    }
                    break;
                ///快捷消费
                case "btnPlayingAdvance":

                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.PlayingAdvance);
                    }
                    break;
                /// 结账
                case "btnCheckout":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.Checkout);
                    }
                    break;
                ///修改计时开台时间
                case "btnUpdateOpenRoomTime":

                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.UpdateOpenRoomTime);
                    }
                    break;
                ///修改计时规则
                case "btnUpdateAccountingRules":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.UpdateAccountingRules);
                    }
                    break;
                /// 包厢特色项目
                case "btnUpdateRoomInfor":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.UpdateRoomInfor);
                    }
                    break;
                ///房间维修
                case "btnMenuItemRepair":
                    if (delegateOnTableInfoRightClickEvent != null)
                    {
                        delegateOnTableInfoRightClickEvent(m_roomTableModel, TableRightClick.MenuItemRepair);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// /设置房间数据
        /// </summary>
        private void SetTableTypeModel()
        {
            /// 水平不允许选择
            if (tableTypeShowSet == 0)
            {
                return;
            }
            // Rebuilds each group's rows from RoomDataList by type pk. StrCount counts every row
            // of that type in the list, whatever its status, so three rows of a type give "空闲(3)".
            // Each group's selection is set to RoomDataModel, even when that room belongs to
            // another group.
            foreach (var item in SRoomTypeDataList)
            {
                /// 必须要获取一层
                var tytem = RoomDataList.Where(e => e.Data.i_czlx_pk == item.roomType.pk);
                item.StrCount = string.Format("空闲({0})", tytem.Count());
                item.TypeHeight = this.tableHeight;
                item.RoomDataList = new ObservableCollection<ListBoxsModel>(tytem);
                item.sRoomDataModel = this.RoomDataModel;
            }
        }
        #endregion

        #region 列表滚动
        /// <summary>
        /// 分组列表滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the wheel event handled and raises it again as MouseWheelEvent on listBox, so
            // a group's inner list does not take the scroll and the outer list scrolls instead.
            if (!e.Handled)
            {
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                this.listBox.RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// 房间列表滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbImgs_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Raises the wheel again on lbImgs with timestamp 1, without marking the original
                // event handled.
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, 1, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                this.lbImgs.RaiseEvent(eventArg);
            }
        }
        #endregion

        #region 房间查询
        /// <summary>
        /// 搜索框搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommoditySearch_OnSearch(object sender, SearchEventArgs e)
        {
            SetInputFouse();
        }

        /// <summary>
        /// 设置搜索框焦点
        /// </summary>
        public void SetInputFouse()
        {
            // Sets logical and keyboard focus on the search box and selects its contents.
            FocusManager.SetFocusedElement(this, txtCommoditySearch);
            Keyboard.Focus(txtCommoditySearch);
            txtCommoditySearch.Select();
        }

        /// <summary>
        /// 搜索框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommoditySearch_LostFocus(object sender, RoutedEventArgs e)
        {
            // Putting focus back whenever the box loses it keeps typed input going to the search
            // box.
            SetInputFouse();
        }

        /// <summary>
        /// 回车查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommoditySearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // Enter runs the search, and the text is cleared afterwards; SearchRoom clears it
                // as well.
                SearchRoom();
                txtCommoditySearch.Text = "";
            }
        }

        /// <summary>
        /// 按房号或会员卡号查找房间
        /// </summary>
        private void SearchRoom()
        {
            if (txtCommoditySearch.Text.Length == 0)
            {
                return;
            }
            // First tries an exact match on RoomId. RoomId holds the room number only when numbers
            // are shown, and on counted-time tiles it carries the name as a prefix. Next it looks
            // for a cached open bill with that member card and finds its row by i_room_pk.
            string searchText = txtCommoditySearch.Text.Trim();
            RoomDataModel = RoomDataList.FirstOrDefault(e => e.RoomId == searchText);
            if (RoomDataModel == null)
            {
                /// 按会员卡号查找账单所在房间
                bill_order_data billOrder = cbillOrderList.FirstOrDefault(e => e.v_member_card == searchText);
                if (billOrder != null)
                {
                    RoomDataModel = RoomDataList.FirstOrDefault(e => e.Data.pk == billOrder.i_room_pk);
                }
            }
            // Runs the selection handler directly to update m_roomTableModel and notify the host;
            // when no room was found it does nothing.
            RoomBoxsListControl_SelectionChanged(null, null);
            txtCommoditySearch.Text = "";
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDiscounts_Click(object sender, RoutedEventArgs e)
        {
            SearchRoom();
            txtCommoditySearch.Text = "";
        }
        #endregion

        #region 类型的
        /// <summary>
        /// 房间类型列表
        /// </summary>
        private static ObservableCollection<RoomTypeShu> _SRoomTypeDataList = new ObservableCollection<RoomTypeShu>();
        /// <summary>
        /// Backed by a static field, like RoomDataList. LoadTableTypeList fills it with one
        /// RoomTypeShu per real type, and SetTableTypeModel fills each group's rows.
        /// </summary>
        public ObservableCollection<RoomTypeShu> SRoomTypeDataList
        {
            get { return _SRoomTypeDataList; }
            set
            {
                _SRoomTypeDataList = value;
                this.OnPropertyChanged("SRoomTypeDataList");
            }
        }
        #endregion


        #region 属性存储

        /// <summary>
        /// 字体大小
        /// </summary>
        int tableFontSize = 16;
        /// <summary>
        /// 字体大小
        /// </summary>
        public int TableFontSize
        {
            get
            {
                return tableFontSize;
            }
            set
            {
                tableFontSize = value;
                this.OnPropertyChanged("TableFontSize");
            }
        }
        /// <summary>
        /// 显示房间号
        /// </summary>
        Visibility showRoomNo = Visibility.Visible;
        /// <summary>
        /// 显示房间号
        /// </summary>
        public Visibility ShowRoomNo
        {
            get
            {
                return showRoomNo;
            }
            set
            {
                showRoomNo = value;
                this.OnPropertyChanged("ShowRoomNo");
            }
        }
        /// <summary>
        /// 显示房间名称
        /// </summary>
        Visibility showRoomName = Visibility.Visible;
        /// <summary>
        /// 显示房间名称
        /// </summary>
        public Visibility ShowRoomName
        {
            get
            {
                return showRoomName;
            }
            set
            {
                showRoomName = value;
                this.OnPropertyChanged("ShowRoomName");
            }
        }

        /// <summary>
        /// 工具栏模式
        /// </summary>
        int tableTypeShowSet = 0;

        /// <summary>
        /// 上次触摸的时间，用于判断双击
        /// </summary>
        int lastTouchTimestamp = 0;


        /// <summary>
        /// 第二次点击，解决渐跳
        /// </summary>
        int lastClickRoomPk = 0;
        #endregion

        /// <summary>
        /// 转换为可用硬件的颜色
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string FormatColorString(string str)
        {
            // Removes the '#' and, for six hex digits, adds a fully opaque alpha, so "#2f95e4"
            // becomes "#FF2f95e4". A string of any other length comes back without its '#'.
            string s = str.Replace("#", "");
            if (s.Length == 6)
            {
                s = "#FF" + s;
            }
            return s;

        }
    }
}
