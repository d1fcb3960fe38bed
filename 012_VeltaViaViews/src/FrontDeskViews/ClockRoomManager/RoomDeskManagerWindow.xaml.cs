/*
 * Shows the rooms of a front-desk floor as coloured tiles, grouped by room type in tabs and
 * optionally filtered by status. Loading reads the tile size, builds one tab per room type after a
 * leading "all" tab, and fills the status count buttons. Selecting a tab or clicking a status
 * label rebuilds the shared RoomDataList through LoadRoomList. LoadRoomList queries the rooms,
 * turns each into a ListBoxsModel, and may add extra entries found by order number. Reserved rooms
 * can be switched back to idle while their tiles are built. roomInfo_ListIndex_Dic keeps track of
 * which pks are already shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TabControls;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// ClockRoomManager.xaml 的交互逻辑
    /// </summary>
    public partial class RoomDeskManagerWindow : WindowBase
    {
        #region 字段
        TabItem tabItemRoomType = new TabItem();

        /// <summary>
        /// Read only by the guard in TabControlsRoom_SelectionChanged. It starts as a new TabItem,
        /// so that guard blocks reloads only after something sets it to null.
        /// </summary>
        public TabItem TabItemRoomType
        {
            get { return tabItemRoomType; }
            set { tabItemRoomType = value; OnPropertyChanged("TabItemRoomType"); }
        }

        //房台集合
        static ObservableCollection<ListBoxsModel> roomDataList = new ObservableCollection<ListBoxsModel>();

        /// <summary>
        /// The backing field is static, so every instance of this window shares the same
        /// collection, and assigning the property replaces it for all of them.
        /// </summary>
        public ObservableCollection<ListBoxsModel> RoomDataList
        {
            get { return roomDataList; }
            set { roomDataList = value; this.OnPropertyChanged("RoomDataList"); }
        }

        //房台实体
        ListBoxsModel roomDataModel = new ListBoxsModel();

        public ListBoxsModel RoomDataModel
        {
            get { return roomDataModel; }
            set { roomDataModel = value; this.OnPropertyChanged("RoomDataModel"); }
        }

        //房台状态
        public int m_roomStatus = -1;

        /// <summary>
        /// roomPk is the room type pk of the selected tab, and is -1 for the "all" tab.
        /// m_roomStatus filters the rooms by i_status, and -1 means no status filter.
        /// </summary>
        public int roomPk = 0;

        /// <summary>
        /// The default tile size of 150 by 96 is used unless LoadRoomSizeSet finds device settings.
        /// </summary>
        private int mRoomWidth = 150;
        private int mRoomHigh = 96;

        /// <summary>
        /// Maps a tab's position to its room type pk. Position 0 is always the synthetic "all"
        /// type, whose pk is -1.
        /// </summary>
        private Dictionary<int, int> tabOp_TabPk_Dic = new Dictionary<int, int>();//已加载的操作台类型的PK
        /// <summary>
        /// Maps a room pk to where its entry was placed. It is used to skip duplicates and to place
        /// a matching entry right after its parent.
        /// </summary>
        private Dictionary<int, int> roomInfo_ListIndex_Dic = new Dictionary<int, int>();//已添加的房间信息对应着状态数组的索引值
        private List<base_room_Info> rooms = new List<base_room_Info>();//当前房台类型的所有房台
        private List<bill_order_data> billOrders = new List<bill_order_data>();//已开单的房间
        private List<base_room_type> roomTypeList = new List<base_room_type>();//房台类型

        /// <summary>
        /// Static, so it outlives a window. LoadRoomList uses it to reselect the entry with the
        /// same RoomId.
        /// </summary>
        public static ListBoxsModel m_roomTableModel = null;//选择的房台信息
        #endregion
        #region Load数据
        public RoomDeskManagerWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The status label clicked last, kept so its highlight can be removed on the next click.
        /// </summary>
        Label lbLastLabel = null;
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClockRoomManager_Loaded(object sender, RoutedEventArgs e)
        {
            // The tile size must be read first, because CreateNewTableToGridUI copies it into
            // every entry that the tab selection builds.
            this.LoadRoomSizeSet();
            this.LoadTabControls();
            this.QueryRoomCountPeoples();
        }

        /// <summary>
        /// 查询房台使用信息
        /// </summary>
        private void QueryRoomCountPeoples()
        {
            try
            {

                // The total comes from the full room list. The other counts are taken from
                // RoomDataList, which holds only the current tab's and status filter's entries,
                // extra order entries included.
                List<base_room_Info> roomInfoes = RoomInfoManager.Instance.GetRoomInfoModelList();
                this.btnAllRoomCount.Content = string.Format("全部房数：{0}", roomInfoes.Count());
                List<ListBoxsModel> roomSates = RoomDataList.Where(n => n.Data.i_status == 0).ToList();
                this.btnIdleRoomCount.Content = string.Format("空闲房数：{0}", roomSates.Count());

                roomSates = RoomDataList.Where(n => n.Data.i_status == 4).ToList();
                this.btnReserveRoomCount.Content = string.Format("预定房：{0}", roomSates.Count());

                roomSates = RoomDataList.Where(n => n.Data.i_status == 2).ToList();
                this.btnPlayHitCount.Content = string.Format("在用房台：{0}", roomSates.Count());

                roomSates = RoomDataList.Where(n => n.Data.i_status == 1).ToList();
                this.btnOccupyRoomCount.Content = string.Format("占台房台：{0}", roomSates.Count());

                roomSates = RoomDataList.Where(n => n.Data.i_status == 3).ToList();
                this.btnQingSaoCount.Content = string.Format("清扫房台：{0}", roomSates.Count()); //勿删
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 加载房台类型,绑定房台类型
        /// </summary>
        private void LoadTabControls()
        {
            try
            {
                //获取房台类型
                List<GarviTro.base_room_type> roomTypes = new List<GarviTro.base_room_type>();
                // A synthetic type with pk -1 is added first, so the "all" tab sits at position 0
                // and passes -1 as roomPk to the room query.
                base_room_type allType = new base_room_type();
                allType.pk = -1;
                allType.v_name = "全部";
                roomTypes.Add(allType);
                //获取房间类型列表,从房台信息表中获取
                roomTypeList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelList();
                roomTypes.AddRange(roomTypeList);
                tabOp_TabPk_Dic.Clear();
                // Starting at -1 makes the first tab's counter 0, so the dictionary keys match
                // TabControl positions.
                int mm = -1;
                foreach (var v in roomTypes)
                {
                    mm++;
                    this.AddTabControlsToWindows(v, mm);
                }
                // When this changes the selection, TabControlsRoom_SelectionChanged sets roomPk
                // and loads the rooms for the "all" tab.
                this.TabControlsRoom.SelectedIndex = 0;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 添加标签到房台窗体
        /// </summary>
        /// <param name="modeType"></param>
        /// <param name="index"></param>
        private void AddTabControlsToWindows(base_room_type modeType, int index)
        {
            //操作台
            TabItem tabItem = new TabItem() { Header = modeType.v_name, Height = 50, MinWidth = 67 };
            Thickness buttonMargin = new Thickness(0, 0, 0, 0);
            tabItem.Margin = buttonMargin;
            tabItem.FontSize = 14;
            // TabIndex is set to the type's pk, which is -1 for the "all" tab.
            tabItem.TabIndex = modeType.pk;
            TabControlsRoom.Items.Add(tabItem);
            // Dictionary.Add throws on a duplicate key. LoadTabControls clears the dictionary
            // before its loop, so positions 0..n are unique.
            tabOp_TabPk_Dic.Add(index, modeType.pk);
        }

        /// <summary>
        ///  获取房台显示大小设置
        /// </summary>
        private void LoadRoomSizeSet()
        {
            string width = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_width);
            // A missing setting keeps the default. A value that is not numeric makes int.Parse
            // throw a FormatException.
            if (width != null)
            {
                mRoomWidth = int.Parse(width);
            }
            string high = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_height);
            if (high != null)
            {
                mRoomHigh = int.Parse(high);
            }
        }

        #endregion
        #region TabControl事件响应
        /// <summary>
        /// 切换房台类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControlsRoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This stops reloads while the tab control is still empty.
            if (TabControlsRoom.Items.Count == 0 || TabItemRoomType == null)
            {
                return;
            }
            //切换类型，初始化数据
            if (tabOp_TabPk_Dic.ContainsKey(TabControlsRoom.SelectedIndex))
            {
                int mm = 0;
                tabOp_TabPk_Dic.TryGetValue(TabControlsRoom.SelectedIndex, out mm);
                roomPk = mm;//当前选择的房台类型PK
                this.LoadRoomList();
            }
        }

        /// <summary>
        /// 加载所有类型的房台,全部标签设置所有房台信息
        /// </summary>
        private void LoadRoomList()
        {
            // The pk map is cleared before QueryRoomes and before the list is rebuilt, so every pk
            // can be added again in this pass.
            roomInfo_ListIndex_Dic.Clear();//清空已经添加的房间
            this.QueryRoomes();
            //获取已开单的房台
            billOrders = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModelListByOpenTable().ToList();
            // The old entries are removed only after both queries have returned.
            RoomDataList.Clear();

            ListBoxsModel table2 = null;
            foreach (var v in rooms)
            {
                try
                {
                    table2 = new ListBoxsModel();
                    //添加房间的状态
                    this.CreateNewTableToGridUI(table2, v);
                    RoomDataList.Add(table2);//添加房间到动态数组
                    // If a pk shows up twice, the first position is kept.
                    if (!roomInfo_ListIndex_Dic.ContainsKey(v.pk))
                    {
                        // Right after Add, IndexOf gives the last position, for example 5 when the
                        // list held five entries.
                        int indexMode = RoomDataList.IndexOf(table2);
                        roomInfo_ListIndex_Dic.Add(v.pk, indexMode);
                    }
                    // This may append an extra entry found through this room's v_op_dd_no, right
                    // after the room's own entry.
                    this.LoadRoomListByPk(v);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // The entry is matched by RoomId. With no match, FirstOrDefault gives null and
            // RoomDataModel is cleared.
            if (m_roomTableModel != null)
            {
                ListBoxsModel roomModel = RoomDataList.FirstOrDefault(item => item.RoomId == m_roomTableModel.RoomId);
                RoomDataModel = roomModel;
            }
        }

        /// <summary>
        /// 加载当前房间并且获取当前房间状态
        /// </summary>
        /// <param name="modelData">房间信息</param>
        /// <param name="listIndex">房间在列表中的索引倒数第二个添加进列在最后一个非按键</param>
        /// <param name="billModel">要加载的订单，不需要重新查询</param>
        private void LoadRoomListByPk(base_room_Info modelData, int listIndex = -1, base_room_Info billModel = null)
        {
            if (modelData == null || modelData.i_op_status == 2)//被企业会员消费占用的 不再显示
            {
                return;
            }
            base_room_Info tempModel = null;
            // A passed billModel is used as is. Without one, the room's order number drives the
            // lookup, and an empty number means nothing is added.
            if (billModel == null && !string.IsNullOrEmpty(modelData.v_op_dd_no))
            {
                tempModel = RoomInfoManager.Instance.getCzzlLbModelByDDNo(modelData.v_op_dd_no);//根据当前订单获取操作子台模型
            }
            else if (billModel != null)
            {
                tempModel = billModel;
            }
            if (tempModel == null)
            {
                return;
            }
            // A pk that is already shown is not added again, which keeps duplicate tiles out of
            // the list.
            if (roomInfo_ListIndex_Dic.ContainsKey(tempModel.pk))
            {
                return;
            }
            //创建新的订单修改状态
            //重新创建一个房间
            ListBoxsModel table2 = new ListBoxsModel();
            this.CreateNewTableToGridUI(table2, tempModel);
            // -1 appends the entry and any other non-negative value inserts it at that position.
            // For example, a parent at 3 gives listIndex 4, and the new entry goes in at 4. Any
            // other negative value adds nothing.
            if (listIndex == -1)
            {
                if (!roomInfo_ListIndex_Dic.ContainsKey(tempModel.pk))
                {
                    RoomDataList.Add(table2);
                    int mm = RoomDataList.IndexOf(table2);
                    roomInfo_ListIndex_Dic.Add(tempModel.pk, mm);
                }
            }
            else if (listIndex >= 0)
            {
                if (!roomInfo_ListIndex_Dic.ContainsKey(tempModel.pk))
                {
                    RoomDataList.Insert(listIndex, table2);
                    // The position recorded here is the one lbImgs reports for the new entry.
                    roomInfo_ListIndex_Dic.Add(tempModel.pk, lbImgs.Items.IndexOf(table2));
                }
            }
        }

        /// <summary>
        ///  判断房台类型
        /// </summary>
        /// <param name="tableModel"></param>
        /// <param name="eat_room_info"></param>
        private void CreateNewTableToGridUI(ListBoxsModel tableModel, base_room_Info eat_room_info)
        {
            // Every entry gets the current tile size, so LoadRoomSizeSet must have run first.
            tableModel.Width = mRoomWidth;
            tableModel.Height = mRoomHigh;
            tableModel.CornerRadius = 3;
            tableModel.RoomId = eat_room_info.v_no;//房间号
            tableModel.RoomName = eat_room_info.v_name;//房间名称
            tableModel.Data = eat_room_info;//房间实体类
            tableModel.FontSize = "12";
            tableModel.TextConsInfo = "";
            // A status not listed here leaves ConsInfo and ColorStr unset. Statuses 5 and 6 share
            // the same colour.
            switch (eat_room_info.i_status)
            {
                case 0:
                    tableModel.ConsInfo = "空闲房";
                    tableModel.ColorStr = "#FF4D4D4D";
                    break;
                case 1:
                    tableModel.ConsInfo = "占台房";
                    tableModel.ColorStr = "#FFDD8306";
                    break;
                case 2:
                    tableModel.ConsInfo = "在用房";
                    tableModel.ColorStr = "#FFDC0919";
                    break;
                case 4:
                    tableModel.ConsInfo = eat_room_info.v_dd_no + "/预定";
                    tableModel.ColorStr = "#FF31C40C";
                    tableModel.UseDuration = "预定时间：";
                    // A null head count is written back as 0 on the entity itself. With 6 seats,
                    // the tile then shows "0/6".
                    if (eat_room_info.i_people == null) eat_room_info.i_people = 0;
                    tableModel.PeopleNumber = eat_room_info.i_people.Value.ToString() + "/" + eat_room_info.i_number_people.ToString();
                    break;
                case 3:
                    tableModel.ConsInfo = "清扫房";
                    tableModel.ColorStr = "#f29532";
                    break;
                case 5:
                    tableModel.ConsInfo = "锁台房";
                    tableModel.ColorStr = "#FF23D3E2";
                    break;
                case 6:
                    tableModel.ConsInfo = "召唤房";
                    tableModel.ColorStr = "#FF23D3E2";
                    break;
            }
            // Reserved rooms are checked against the reservation cache kept in CustomServicePackageManager,
            // keyed by room number, and may be changed back to idle both on screen and in the
            // database.
            if (eat_room_info.i_status == 4)
            {
                // The reservation cache is looked up by room number, v_no.
                if (RoomTableOperation.ReserveManager.CustomServicePackageManager.DicReserveInfo.ContainsKey(eat_room_info.v_no))
                {
                    base_reservation_info yuDingInfo = RoomTableOperation.ReserveManager.CustomServicePackageManager.DicReserveInfo[eat_room_info.v_no];
                    if (yuDingInfo != null)
                    {
                        // Both times are put on the same fixed date with second 01, so only the
                        // time of day is compared. Here t_yd_time and i_ycfz must have values, or
                        // .Value throws.
                        DateTime ycDateTime = new DateTime(1999, 01, 01, yuDingInfo.t_yd_time.Value.Hour, yuDingInfo.t_yd_time.Value.Minute, 01);
                        ycDateTime = ycDateTime.AddMinutes(yuDingInfo.i_ycfz.Value);
                        DateTime todayDateTime = new DateTime(1999, 01, 01, DateTime.Now.Hour, DateTime.Now.Minute, 01);
                        // Only reservations dated today can expire. For a reservation at 18:30
                        // with i_ycfz of 30, the cutoff is 19:00:01, so at 19:05 the room is set
                        // to status 0, saved, and dropped from the cache.
                        if (yuDingInfo.t_yd_time.Value.Date == DateTime.Now.Date && todayDateTime > ycDateTime)
                        {
                            eat_room_info.i_status = 0;
                            RoomInfoManager.Instance.UpdateRoomInfo(eat_room_info);
                            RoomTableOperation.ReserveManager.CustomServicePackageManager.DicReserveInfo.Remove(eat_room_info.v_no);
                        }
                        tableModel.ConsInfo = yuDingInfo.v_member_name + "/预定";
                        // The minute is not zero-padded, so 18:05 is shown as "18点5".
                        tableModel.UseDuration = yuDingInfo.t_yd_time.Value.Hour.ToString() + "点" + yuDingInfo.t_yd_time.Value.Minute;
                        // Any reservation order status other than 1 sends the room back to idle,
                        // both on the tile and in the saved record.
                        if (yuDingInfo.i_yd_order_status != 1)
                        {
                            //该房间出现异常操作，修改成空闲房
                            ChangeRoomStatus2IdleRoom(tableModel, eat_room_info);
                            eat_room_info.i_status = 0;
                            RoomInfoManager.Instance.UpdateRoomInfo(eat_room_info);
                            RoomTableOperation.ReserveManager.CustomServicePackageManager.DicReserveInfo.Remove(eat_room_info.v_no);
                        }
                    }
                    else
                    {
                        // For a null cache entry, the room is reverted and saved, but the entry
                        // stays in the cache.
                        ChangeRoomStatus2IdleRoom(tableModel, eat_room_info);
                        eat_room_info.i_status = 0;
                        RoomInfoManager.Instance.UpdateRoomInfo(eat_room_info);
                    }
                }
                else
                {
                    // With no cache entry, the tile shows idle and the entity's status is set to
                    // 0.
                    ChangeRoomStatus2IdleRoom(tableModel, eat_room_info);
                    eat_room_info.i_status = 0;
                    if (RoomTableOperation.ReserveManager.CustomServicePackageManager.DicReserveInfo.ContainsKey(eat_room_info.v_no))
                    {
                        RoomInfoManager.Instance.UpdateRoomInfo(eat_room_info);
                    }
                }
            }
        }

        /// <summary>
        /// 占台房显示信息
        /// </summary>
        /// <param name="tableModel"></param>
        /// <param name="eat_table_info"></param>
        private void ChangeRoomStatus2OccupyRoom(ListBoxsModel tableModel, base_room_Info eat_table_info)
        {


        }
        /// <summary>
        /// 使用房显示信息
        /// </summary>
        /// <param name="tableModel"></param>
        /// <param name="eat_table_info"></param>
        private void ChangeRoomStatus2PlayHitRoom(ListBoxsModel tableModel, base_room_Info eat_table_info)
        {

        }

        /// <summary>
        /// 空闲房
        /// </summary>
        /// <param name="tableModel"></param>
        /// <param name="eat_table_info"></param>
        private void ChangeRoomStatus2IdleRoom(ListBoxsModel tableModel, base_room_Info eat_table_info)
        {
            // Only the tile's visuals change here. Callers set i_status and save it themselves.
            tableModel.ConsInfo = "空闲房";
            tableModel.ColorStr = "#FF4D4D4D";
        }

        /// <summary>
        /// 加载当前类型的房台
        /// </summary>
        private void QueryRoomes()
        {
            // rooms is rebuilt on each load from the selected type pk and the status filter.
            rooms.Clear();
            List<base_room_Info> roomInfoes = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getTempCzzlLBList();
            List<base_room_Info> eat_room_infoModels = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLBListByLXStatusPK(roomPk, m_roomStatus); ;
            // A null or empty result leaves rooms empty and skips the order entries.
            if (eat_room_infoModels != null && eat_room_infoModels.Count > 0)
            {
                rooms.AddRange(eat_room_infoModels);
                foreach (base_room_Info v in eat_room_infoModels)
                {
                    //由操作子台状态修改对应的订单信息
                    EnterOpTabMessage(v, roomInfoes);
                }
            }
        }

        /// <summary>
        /// 添加与房台编号相同的操作子台
        /// </summary>
        /// <param name="eaModel"></param>
        /// <param name="roolInfoes"></param>
        private void EnterOpTabMessage(base_room_Info eaModel, List<base_room_Info> roolInfoes)
        {
            base_room_Info bill = eaModel;
            if (roolInfoes == null || roolInfoes.Count == 0) return;
            // Entries are matched to the room by v_no.
            var temps = roolInfoes.Where(item => item.v_no == bill.v_no).ToList();
            if (temps == null || temps.Count == 0)
            {
                return;
            }
            foreach (base_room_Info v in temps)
            {
                // This returns instead of continuing, so the first entry that fails the status
                // filter stops the rest.
                if (m_roomStatus > -1 && v.i_status != m_roomStatus)
                {
                    return;
                }
                // The method acts only for a room whose pk is already recorded, and inserts the
                // entry one position after that room's own entry.
                if (roomInfo_ListIndex_Dic.ContainsKey(bill.pk))
                {
                    int index = roomInfo_ListIndex_Dic[bill.pk];
                    if (index >= 0)
                    {
                        LoadRoomListByPk(bill, index + 1, v);
                    }
                }
            }
        }

        private void lb_BtnPointerOver(object sender, MouseButtonEventArgs e)
        {
            // This runs on a mouse button event. Each label's Tag holds the status to filter by.
            Label lb = sender as Label;
            if (lbLastLabel != null)
            {
                // The previous label's border is reset to transparent with zero thickness, so only
                // one label shows the dark red frame.
                lbLastLabel.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#00FFFFFF");
                lbLastLabel.BorderThickness = new Thickness(0);
            }
            lb.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("DarkRed");
            lb.BorderThickness = new Thickness(1);
            lbLastLabel = lb;
            if (lb == null || lb.Tag == null) return;
            int tag;
            // If TryParse fails, tag stays 0, so a tag that is not numeric filters on status 0. A
            // tag of -1 clears the filter.
            int.TryParse(lb.Tag.ToString(), out tag);
            m_roomStatus = tag;
            // The reload applies the new status filter inside the current tab's roomPk.
            this.LoadRoomList();
        }
        #endregion
    }
}
