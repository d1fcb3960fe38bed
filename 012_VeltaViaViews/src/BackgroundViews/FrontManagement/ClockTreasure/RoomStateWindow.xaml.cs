/*
 * Shows the rooms of billing room types (room types whose rule pk is 0), grouped under a tree of
 * types, and lets the user pick one by mouse double-click or touch double-tap; the picked room
 * number ends up in SelectRoomNo and the window closes. Loading starts in AddItemAndPower, which
 * fills the tree, roomAllItems and RoomInforItems with every room marked free. A task then queues
 * a dispatcher pass that marks rooms occupied, either by their own status or, when isSelectRoom is
 * set, by whether a base_bzq_info record points at them. Choosing a tree node rebuilds
 * RoomInforItems from roomAllItems and runs the same marking pass. isSelectRoom must be set before
 * loading, because it chooses the pass and the selection rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using FenteTia.Controls.ListBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Windows.Ink;
using QuaviNex.Log;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using FenteTia.Controls.Buttons;

using System.Reflection;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// RoomStateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomStateWindow : WindowBase
    {
        private string selectRoomNo;
        public string SelectRoomNo
        {
            get { return selectRoomNo; }
            set
            {
                selectRoomNo = value;
                OnPropertyChanged("SelectRoomNo");
            }
        }
        /// <summary>
        /// Plain field with no change notification. When true, rooms that have a base_bzq_info
        /// record are marked occupied and cannot be picked; when false, any room can be picked.
        /// </summary>
        public bool isSelectRoom;

        #region 房间信息集合
        /// <summary>
        /// 房间信息集合
        /// </summary>
        private List<RoomStateInfor> roomInforItems;
        /// <summary>
        /// The list is changed in place with Add and Clear, so this setter never fires after
        /// construction; the tree handler resets ItemsSource to make the list box show the changes.
        /// </summary>
        public List<RoomStateInfor> RoomInforItems
        {
            get { return roomInforItems; }
            set
            {
                roomInforItems = value;
                OnPropertyChanged("RoomInforItems");
            }
        }

        #endregion

        /// <summary>
        /// 全部房间，以便进行房间分类的筛选
        /// </summary>
        private List<base_room_Info> roomAllItems;

        /// <summary>
        /// 构造
        /// </summary>
        public RoomStateWindow()
        {
            selectRoomNo = "";
            isSelectRoom = false;
            roomInforItems = new List<RoomStateInfor>();
            refreshTime = 0;
            roomPk = 0;
            InitializeComponent();
            // Bindings in the XAML resolve against the window itself, for example RoomInforItems
            // and SelectRoomNo.
            this.DataContext = this;
        }

        /// <summary>
        /// 添加选项
        /// </summary>
        private void AddItemAndPower(object sender, RoutedEventArgs e)
        {
            // InitFrameInfor appends to the tree, roomAllItems and RoomInforItems without clearing
            // them, so each call adds another copy of every type and room.
            InitFrameInfor();
        }

        /// <summary>
        /// 初始化房间信息
        /// </summary>
        private void InitFrameInfor()
        {
            try
            {
                //获取房间类型
                List<base_room_type> typeModels = RoomInfoManager.Instance.GetRoomTypeModelList();
                List<base_room_Info> roomInforModels = RoomInfoManager.Instance.GetRoomInfoModelList();
                // With no types, nothing is loaded and no marking pass runs. A null room list
                // makes the Where call below throw, and the catch logs it.
                if (typeModels != null && typeModels.Count > 0)
                {
                    //计费房间
                    typeModels = typeModels.Where(s => s.i_guest_room_rule_pk == 0).ToList();
                    //加载类型
                    TreeViewItem item = null; ;
                    foreach (base_room_type typeModel in typeModels)
                    {
                        item = new TreeViewItem();
                        item.Header = typeModel.v_name;
                        item.Tag = typeModel;
                        // The Tag holds the type model, which the tree handler reads back to
                        // filter rooms; a selected node without such a Tag shows all rooms.
                        treeViewItemRoomType.Items.Add(item);
                    }

                    //获取房间
                    foreach (base_room_type typeModel in typeModels)
                    {
                        int typepk = typeModel.pk;
                        // Rooms whose i_czlx_pk is null or matches no kept type are skipped, so
                        // they are never in roomAllItems either.
                        List<base_room_Info> models = roomInforModels.Where(s => s.i_czlx_pk == typepk).ToList();

                        if (models != null && models.Count > 0)
                        {
                            // roomAllItems stays null when no kept type has rooms, and the tree
                            // handler checks for that.
                            if (roomAllItems == null)
                            {
                                roomAllItems = new List<base_room_Info>();
                            }
                            roomAllItems.AddRange(models);
                            foreach (var m in models)
                            {
                                var roomModel = new RoomStateInfor();
                                roomModel.roomModel = m;
                                roomModel.roomStateColor = "#5ae206";
                                // Every room starts green with state 0; the marking passes only
                                // ever change rooms to state 1.
                                roomModel.roomState = 0;  // 默认已空置
                                RoomInforItems.Add(roomModel);
                            }
                        }
                    }

                    //是订房，加载是否入住信息
                    if (isSelectRoom)
                    {
                        BeginInvokeRatetorModelStateInfo();
                    }
                    else
                    {
                        //加载状态信息
                        BeginInvokeRoomModelStateInfo();
                    }

                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when present because it usually holds
                // the underlying cause.
                String message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(
                    System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType, "房态(RoomStateWindow.InitFrameInfor)加载失败:" + message, ex);
            }
        }

        /// <summary>
        /// 加载房间状态
        /// </summary>
        private void BeginInvokeRoomModelStateInfo()
        {
            try
            {
                // The task only posts work back to the UI dispatcher. This catch covers starting
                // the task, not the marking itself.
                Task.Factory.StartNew(() =>
                    {
                        readRoomStatusInfo();
                    });
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType, "BeginInvokeRoomModelStateInfo: " + ex.Message);
            }
        }

        /// <summary>
        /// 读取房间数据和状态
        /// </summary>
        private void readRoomStatusInfo()
        {
            // Runs at Background priority on the UI thread, so it executes after the handler that
            // queued it has finished filling RoomInforItems.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            foreach (RoomStateInfor roomInfo in RoomInforItems)
                            {
                                int? state = roomInfo.roomModel.i_status;
                                // i_status is nullable, and null != 0 is true, so a room with no
                                // status is marked occupied as well; a status of exactly 0 stays
                                // green.
                                if (state != 0)
                                {
                                    roomInfo.roomStateColor = "#FFFF7512";
                                    roomInfo.roomState = 1;
                                }
                            }
                        }));
        }

        /// <summary>
        /// 获取入住房间
        /// </summary>
        private void BeginInvokeRatetorModelStateInfo()
        {
            try
            {
                Task.Factory.StartNew(() =>
                {
                    readRoomStayStatus();
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType, "BeginInvokeRoomModelStateInfo: " + ex.Message);
            }
        }

        /// <summary>
        /// 更新已入住状态
        /// </summary>
        private void readRoomStayStatus()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                            // This fetch runs on the UI thread inside the dispatcher action. A
                            // null or empty result leaves every room free.
                            List<base_bzq_info> ratetorModels = ClockTelegraphManager.Instance.GetClockTreasureModelList();

                            if (ratetorModels != null && ratetorModels.Count > 0)
                            {
                                foreach (var model in RoomInforItems)
                                {
                                    // Only whether a record exists matters: a record whose
                                    // i_room_pk equals the room pk marks that room occupied.
                                    base_bzq_info m = ratetorModels.Where(s => s.i_room_pk == model.roomModel.pk).FirstOrDefault();

                                    if (m != null)
                                    {
                                        model.roomStateColor = "#FFFF7512";
                                        model.roomState = 1;
                                    }
                                }
                            }
                        }));
        }

        #region 选择事件

        /// <summary>
        /// 点击选择
        /// </summary>
        private void listBoxAlarmStatus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 只响应左键双击
            if (e.LeftButton != MouseButtonState.Pressed || e.ClickCount < 2)
            {
                // WPF raises MouseDown with ClickCount 2 on the second click of a double-click, so
                // a single click is ignored here.
                return;
            }

            if(e.StylusDevice!=null)
            {
                // Mouse events promoted from a stylus or touch carry a StylusDevice and are
                // dropped here; touch double-taps go through Grid_TouchDown instead.
                return;
            }

            // The first click of the double-click has already selected the item under the pointer,
            // so SelectedItem is the room that was double-clicked.
            RoomStateInfor m = listBoxAlarmStatus.SelectedItem as RoomStateInfor;


            if (isSelectRoom)
            {
                if (m != null && m.roomState == 1)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该房间已入住，请选择其他房间。");
                    return;
                }

                // When nothing is selected, neither branch runs and the window stays open.
                if (m != null && m.roomState == 0)
                {
                    // SelectRoomNo keeps the empty string from the constructor if the window is
                    // closed without a pick.
                    SelectRoomNo = m.roomModel.v_no;
                    this.Close();
                }
            }
            else
            {
                if (m != null)
                {
                    SelectRoomNo = m.roomModel.v_no;
                    this.Close();
                }
            }

        }

        /// <summary>
        /// 选择分类
        /// </summary>
        private void treeViewRoomType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = treeViewRoomType.SelectedItem as TreeViewItem;

            if (item == null)
            {
                return;
            }

            // Clearing ItemsSource and setting it again at the end makes the list box show the
            // in-place changes to the same List instance.
            listBoxAlarmStatus.ItemsSource = null;

            base_room_type type = item.Tag as base_room_type;

            //房间类型不为空
            if (type != null)
            {
                // .Value does not throw here, because roomAllItems holds only rooms whose
                // i_czlx_pk matched a type pk during loading.
                List<base_room_Info> models = roomAllItems == null ? null : roomAllItems.Where(k => k.i_czlx_pk.Value == type.pk).ToList();
                // The list is cleared even when the type has no rooms, leaving an empty view, and
                // in that case no marking pass runs.
                RoomInforItems.Clear();

                if (models != null && models.Count > 0)
                {
                    foreach (var m in models)
                    {
                        var roomModel = new RoomStateInfor();
                        roomModel.roomModel = m;
                        roomModel.roomStateColor = "#5ae206";
                        roomModel.roomState = 0;  // 默认已空置
                        RoomInforItems.Add(roomModel);
                    }

                    //是订房，加载是否入住信息
                    if (isSelectRoom)
                    {
                        BeginInvokeRatetorModelStateInfo();
                    }
                    else
                    {
                        //加载状态信息
                        BeginInvokeRoomModelStateInfo();
                    }
                }
            }
            else if(type==null)
            {
                RoomInforItems.Clear();

                if (roomAllItems != null && roomAllItems.Count > 0)
                {
                  
                    foreach (var m in roomAllItems)
                    {
                        var roomModel = new RoomStateInfor();
                        roomModel.roomModel = m;
                        roomModel.roomStateColor = "#5ae206";
                        roomModel.roomState = 0;  // 默认已空置
                        RoomInforItems.Add(roomModel);
                    }

                    //是订房，加载是否入住信息
                    if (isSelectRoom)
                    {
                        BeginInvokeRatetorModelStateInfo();
                    }
                    else
                    {
                        //加载状态信息
                        BeginInvokeRoomModelStateInfo();
                    }
                }
            }


            listBoxAlarmStatus.ItemsSource = RoomInforItems;
        }


        /// <summary>
        /// refreshTime holds the timestamp of the last recorded first tap, and roomPk the pk of the
        /// room it hit; together they detect a double tap.
        /// </summary>
        private int refreshTime;
        private int roomPk;
        private void Grid_TouchDown(object sender, TouchEventArgs e)
        {
            RoomStateInfor m = null;

            WrapPanel grid = sender as WrapPanel;

            if (grid == null)
            {
                return;
            }


            if ((grid != null) && (grid.DataContext != null))
            {
                m = grid.DataContext as RoomStateInfor;
            }

            if (m == null)
            {
                return;
            }


            // The unchecked uint cast keeps the gap correct when the millisecond timestamp wraps:
            // with refreshTime 2147483600 and a new timestamp of -2147483548, the gap is 148,
            // which is under 300. A second quick tap on a different room does nothing and records
            // nothing.
            if (unchecked((uint)(e.Timestamp - refreshTime)) < 300)
            {
                if (m.roomModel.pk == roomPk)
                {
                    // This acts on the list box's selected item rather than on the tapped room m.
                    RoomStateInfor select = listBoxAlarmStatus.SelectedItem as RoomStateInfor;


                    if (isSelectRoom)
                    {
                        if (select != null && select.roomState == 1)
                        {
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该房间已入住，请选择其他房间。");
                        }
                        else if (select != null && select.roomState == 0)
                        {
                            SelectRoomNo = select.roomModel.v_no;
                            this.Close();
                        }
                    }
                    else
                    {
                        if (select != null)
                        {
                            SelectRoomNo = select.roomModel.v_no;
                            this.Close();
                        }
                    }

                }
            }
            else
            {
                roomPk = m.roomModel.pk;
                // A tap that is too late, or is the first one, starts a new pair; the pair is
                // never reset after a completed double tap.
                refreshTime = e.Timestamp;
            }
        }

        #endregion

        
    }
}
