/*
 * Lets the user pick a room from a room-type tree and a room list, then binds that room to a
 * device association record through the web service. The caller sets m_dksbModel,
 * IsLineAssociation and isSelectRoom before the window loads. On Loaded, InitWindow fills the tree
 * and caches rooms in roomInfoModelList, and in line mode initTop4GLine fills the line combo.
 * Selecting a tree node rebuilds RoomInforItems from that cache. Clicking a room either writes a
 * new line record or updates m_dksbModel, then logs the action and closes the window if the update
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.CommonForm
{
    /// <summary>
    /// SelectTableInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTableInfoWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 仅登记
        /// </summary>
        public base_four_lamp_association m_dksbModel = null;

        /// <summary>
        /// 是否选串灯
        /// </summary>
        public bool IsLineAssociation = false;

        /// <summary>
        /// Backs SelectRoomNo; the setter raises a change notice under the same name, so that
        /// string must match the property name for bindings to refresh.
        /// </summary>
        private string _selectRoomNo = "";
        /// <summary>
        /// 选择的房间号
        /// </summary>
        public string SelectRoomNo
        {
            get { return _selectRoomNo; }
            set 
            {
                _selectRoomNo = value;
                OnPropertyChanged("SelectRoomNo");
            }
        }

        /// <summary>
        /// 是否选择房间
        /// </summary>
        public bool isSelectRoom;

        /// <summary>
        /// Starts empty and is cleared and refilled in place; as a plain List it sends no
        /// collection-change notices, so the list box redraws only when its ItemsSource is reset.
        /// </summary>
        private List<RoomStateInfor> _roomInforItems = new List<RoomStateInfor>();
        /// <summary>
        /// 房间状态列表
        /// </summary>
        public List<RoomStateInfor> RoomInforItems 
        {
            get { return _roomInforItems; }
            set 
            {
                _roomInforItems = value;
                OnPropertyChanged("RoomInforItems");
            }
        }

        public SelectTableInfoWindow()
        {
            InitializeComponent();
            // Points XAML bindings such as RoomInforItems at this window's own properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Cache of every room found under the room types kept by InitWindow; it stays null if none
        /// of those types has a room, which the tree handler checks before filtering.
        /// </summary>
        private List<base_room_Info> roomInfoModelList = null;
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitWindow();
            // The line panel is hidden by default and shown only when a device record is given and
            // IsLineAssociation is set.
            panelTop4GLine.Visibility = System.Windows.Visibility.Collapsed;
            if (m_dksbModel != null)
            {
                if (IsLineAssociation)
                {
                    initTop4GLine();
                    panelTop4GLine.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void initTop4GLine()
        {
            comboBoxExXl.Items.Clear();
            // Value throws if i_line_number is empty, so the caller must set it when line mode is
            // used.
            int lineCount = m_dksbModel.i_line_number.Value;
            if (lineCount > 1)
            {
                lineCount++;
            }
            List<base_four_lamp_association> modelList = BaseDeviceInfoManager.Instance.getDksbLBTypeList(m_dksbModel.v_device_id, m_dksbModel.v_vendor_no, 1);
            base_four_lamp_association model = null;
            for (int i = 1; i < lineCount; i++)
            {
                if (modelList != null && modelList.Count > 0)
                {
                    // A line number already present in the fetched list is skipped, so only free
                    // lines can be chosen; a null or empty list leaves every line offered.
                    model = modelList.FirstOrDefault(e => e.i_line_number == i);
                    if (model != null)
                    {
                        continue;
                    }
                }
                // The click handler strips this same prefix to read the number back, so the two
                // texts must stay identical.
                comboBoxExXl.Items.Add(string.Format("串灯线路{0}", i));
            }
            // Preselects the first free line; with none free, SelectedIndex stays -1 and the click
            // handler refuses to save.
            if (comboBoxExXl.Items.Count > 0)
            {
                comboBoxExXl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 初始化对话框
        /// </summary>
        private void InitWindow()
        {
            try
            {
                List <base_room_type> roomTypeModelList = RoomInfoManager.Instance.GetRoomTypeModelList();
                List<base_room_Info> roomInfommodelList = RoomInfoManager.Instance.GetRoomInfoModelList();
                if (roomTypeModelList != null && roomTypeModelList.Count > 0)
                {
                    // Only room types whose i_guest_room_rule_pk is 0 appear in the tree and
                    // supply rooms.
                    roomTypeModelList = roomTypeModelList.Where(e => e.i_guest_room_rule_pk == 0).ToList();
                    TreeViewItem tvItem = null;
                    foreach (base_room_type roomtype in roomTypeModelList)
                    {
                        // Each tree node keeps its room type in Tag; the selection handler reads
                        // it back to filter the cached rooms.
                        tvItem = new TreeViewItem();
                        tvItem.Header = roomtype.v_name;
                        tvItem.Tag = roomtype;
                        treeViewItemRoomType.Items.Add(tvItem);
                    }
                    foreach (base_room_type roomtype in roomTypeModelList)
                    {
                        // Rooms are matched to types by i_czlx_pk equal to the type's pk, so rooms
                        // with a null key or a key of an excluded type never enter the cache.
                        List<base_room_Info> roomInfoList = roomInfommodelList.Where(e => e.i_czlx_pk == roomtype.pk).ToList();
                        if (roomInfoList != null && roomInfoList.Count > 0)
                        {
                            if (roomInfoModelList == null)
                            {
                                roomInfoModelList = new List<base_room_Info>();
                            }
                            roomInfoModelList.AddRange(roomInfoList);
                            foreach (base_room_Info roomInfo in roomInfoList)
                            {
                                RoomStateInfor roomState = new RoomStateInfor();
                                roomState.roomModel = roomInfo;
                                // Every entry starts with this colour and state 0; the tree
                                // handler repeats the same defaults in two places, so change all
                                // of them together.
                                roomState.roomStateColor = "#6595EC";
                                roomState.roomState = 0;
                                RoomInforItems.Add(roomState);
                            }
                        }
                    }
                    // isSelectRoom picks which follow-up routine runs after the list is built; the
                    // tree handler makes the same choice after each rebuild.
                    if (isSelectRoom)
                    {
                        InitBaseRoomNoLoginModel();
                    }
                    else
                    {
                        InitBaseOrderRoomModel();
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer one;
                // the window stays open with whatever was added before the exception.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化客房时出现异常：" + error, ex);
            }
        }

        /// <summary>
        /// 班次初始化对话框
        /// </summary>
        private void InitBaseOrderRoomModel()
        {
            try
            {
            }
            catch (Exception e)
            {
                QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "获取房间入住信息异常：" + e.Message);
            }
        }

        /// <summary>
        /// 入住初始化对话框
        /// </summary>
        private void InitBaseRoomNoLoginModel()
        {
            try
            {
            }
            catch (Exception e)
            {
                QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "获取房间入住信息异常：" + e.Message);
            }
        }

        /// <summary>
        /// 左侧按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeViewRoomType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Reads the tree's current selection rather than the event arguments; with nothing
            // selected the list is left as it is.
            TreeViewItem selectItem = treeViewRoomType.SelectedItem as TreeViewItem;
            if (selectItem == null)
            {
                return;
            }
            // Detaching the source here and reattaching it at the end forces the list box to
            // redraw, because RoomInforItems is a plain List that is cleared and refilled in
            // place.
            listBoxAlarmStatus.ItemsSource = null;
            base_room_type roomtype = selectItem.Tag as base_room_type;
            if (roomtype != null)
            {
                // .Value does not throw here because the cache only holds rooms whose i_czlx_pk
                // matched a type key in InitWindow.
                List<base_room_Info> roomInfoList = roomInfoModelList == null ? null : roomInfoModelList.Where(e1 => e1.i_czlx_pk.Value == roomtype.pk).ToList();
                RoomInforItems.Clear();
                if (roomInfoList != null && roomInfoList.Count > 0)
                {
                    foreach (base_room_Info roomInfo in roomInfoList)
                    {
                        RoomStateInfor roomState = new RoomStateInfor();
                        roomState.roomModel = roomInfo;
                        roomState.roomStateColor = "#6595EC";
                        roomState.roomState = 0;
                        RoomInforItems.Add(roomState);
                    }
                    if (isSelectRoom)
                    {
                        InitBaseRoomNoLoginModel();
                    }
                    else
                    {
                        InitBaseOrderRoomModel();
                    }
                }
            }
            else if (roomtype == null)
            {
                // A selected node whose Tag is not a room type shows every cached room.
                RoomInforItems.Clear();
                if (roomInfoModelList != null && roomInfoModelList.Count > 0)
                {
                    foreach (base_room_Info roomInfo in roomInfoModelList)
                    {
                        RoomStateInfor roomState = new RoomStateInfor();
                        roomState.roomModel = roomInfo;
                        roomState.roomStateColor = "#6595EC";
                        roomState.roomState = 0;
                        RoomInforItems.Add(roomState);
                    }
                    if (isSelectRoom)
                    {
                        InitBaseRoomNoLoginModel();
                    }
                    else
                    {
                        InitBaseOrderRoomModel();
                    }
                }
            }
            listBoxAlarmStatus.ItemsSource = RoomInforItems;
        }

        /// <summary>
        /// 房间号列表选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rmbListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // Uses the list box's selected entry; a click with nothing selected does nothing.
            RoomStateInfor model = listBoxAlarmStatus.SelectedItem as RoomStateInfor;
            if (model == null)
            {
                return;
            }
            string error = "";
            bool isSuccess = false;
            // In line mode a new association record is built for the chosen line; otherwise the
            // caller's m_dksbModel itself receives the room.
            if (IsLineAssociation)
            {
                if (model.roomModel == null)
                {
                    MessageBoxHelper.ShowOKMsgBox("请选择房间号！", "");
                    return;
                }
                // Reached when no free line was offered or none is chosen.
                if (comboBoxExXl.SelectedIndex < 0)
                {
                    MessageBoxHelper.ShowOKMsgBox("请选择串灯线路！", "");
                    return;
                }
                // Device fields are copied from m_dksbModel, so in this path the caller's record
                // is left unchanged.
                base_four_lamp_association dksbmodel = new base_four_lamp_association();
                dksbmodel.t_create_time = DateTime.Now;

                dksbmodel.i_type = 1;
                dksbmodel.i_device_status = this.m_dksbModel.i_device_status;
                dksbmodel.i_device_type = this.m_dksbModel.i_device_type;

                dksbmodel.v_device_id = this.m_dksbModel.v_device_id;
                dksbmodel.v_device_name = this.m_dksbModel.v_device_name;
                dksbmodel.v_vendor_no = this.m_dksbModel.v_vendor_no;
                // Reads the line number back from the combo text, so 串灯线路3 becomes 3; this depends
                // on the prefix written in initTop4GLine.
                dksbmodel.i_line_number = comboBoxExXl.Text.Replace("串灯线路", "").ConvertStringToInt();

                dksbmodel.i_hard_ware_room_id = 0;
                dksbmodel.v_czzl_no = model.roomModel.v_no;
                dksbmodel.v_czzl_name = model.roomModel.v_name;
                // The service reports failure through its return value and fills error with the
                // text shown below.
                isSuccess = WebServiceManager.Instance.UpdateHardwareFourRoomAssociation(dksbmodel, ref error);
                string msg = string.Format("设置4G终端:[设备ID:{0};设备名:{1};线路号:{2};房间:{3}].",
                    new object[] { dksbmodel.v_device_id, dksbmodel.v_device_name, dksbmodel.i_line_number ,dksbmodel.v_czzl_no });
                // The log entry is written whether or not the update succeeded.
                SystemLogger.InsertLoggerToSystem("硬件控制", msg,0);
            }
            else
            {
                if (model.roomModel == null)
                {
                    MessageBoxHelper.ShowOKMsgBox("请选择房间号！", "");
                    return;
                }
                // The room is written into the caller's object before the call, so it keeps the
                // new room number and name even if the update fails.
                m_dksbModel.v_czzl_no = model.roomModel.v_no;
                m_dksbModel.v_czzl_name = model.roomModel.v_name;
                isSuccess = WebServiceManager.Instance.UpdateHardwareFourRoomAssociation(m_dksbModel, ref error);
                string msg = string.Format("绑定主机地址:[设备ID:{0};设备名:{1};房间:{2}].",
                    new object[] { m_dksbModel.v_device_id, m_dksbModel.v_device_name, m_dksbModel.v_czzl_no });
                SystemLogger.InsertLoggerToSystem("硬件控制", msg,0);
            }
            // On failure the window stays open and shows the service error so the user can pick
            // again; on success it closes.
            if (!isSuccess)
            {
                MessageBoxHelper.ShowOKMsgBox(error, "");
            }
            else
            {
                this.Close();
            }
        }
    }
}
