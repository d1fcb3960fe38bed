/*
 * Shows a tree of rooms and lets the operator read, erase and write door cards for the selected
 * room. On load, the rooms the caller supplied in m_roomInfoTreeLists are copied into the bound
 * collection and the first room is selected. If the door lock setting is on, the load step also
 * sets the lock type, opens the reader ports and reads any card already on the reader. Each
 * successful read is kept in NowLoadDorCardContent, and writing a card needs it: the write keeps
 * the card's hotel number, replaces its lock number with the selected room's, and writes it with
 * that room's leave time.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules;
using VeltaVia.Modules.SmartDoorCardLock;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.Common;


namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// 制作门卡 - MV逻辑层
    /// </summary>
    public partial class DoorCardMaking : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 重组信息
        /// </summary>
        public ObservableCollection<GuestTreeViewModel> RoomInfoTreeLists
        {
            get
            {
                return m_roomInfoTreeListsSource;
            }
            set
            {
                m_roomInfoTreeListsSource = value;
                OnPropertyChanged("RoomInfoTreeLists");
            }
        }

        /// <summary>
        /// Backing store for RoomInfoTreeLists; it starts empty so the load step can add to it
        /// without a null check.
        /// </summary>
        private ObservableCollection<GuestTreeViewModel> m_roomInfoTreeListsSource = new ObservableCollection<GuestTreeViewModel>();
        /// <summary>
        /// Input list that the caller fills before the window loads; its items are copied into
        /// RoomInfoTreeLists, not bound directly.
        /// </summary>
        public ObservableCollection<GuestTreeViewModel> m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>();

        /// <summary>
        /// Content of the last card read that returned a result; it stays null until then, and
        /// btnCard_Click refuses to write while it is null.
        /// </summary>
        private DoorCardContentModel NowLoadDorCardContent = null;
        /// <summary>
        /// Picks the success dialog in btnCard_Click: when true, a Yes/No prompt closes the window
        /// on Yes; when false, a plain success message is shown.
        /// </summary>
        public bool IsKaiTable = false;

        /// <summary>
        /// 构造
        /// </summary>
        public DoorCardMaking()
        {
            InitializeComponent();
            // The window is its own DataContext, so the tree binds to RoomInfoTreeLists on this
            // instance.
            this.DataContext = this;

        }

        /// <summary>
        /// 数据源
        /// </summary>
        private GuestTreeViewModel selectTreeModel = null;

        /// <summary>
        /// 窗体加载完毕之后
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void WindowBase_Loaded(object e, RoutedEventArgs i)
        {
            // After the loop this holds the last copied item, or null when no rooms were supplied;
            // it later decides whether the load-time read is kept.
            GuestTreeViewModel vTreeModel = null;
            if (m_roomInfoTreeLists != null && m_roomInfoTreeLists.Count > 0)
            {
                foreach (GuestTreeViewModel vItem in m_roomInfoTreeLists)
                {
                    // Each new item carries only Name, Pk, No and GuestRoomInfoClassModel from its
                    // source item.
                    vTreeModel = new GuestTreeViewModel();
                    vTreeModel.Name = vItem.Name;
                    vTreeModel.Pk = vItem.Pk;
                    vTreeModel.No = vItem.No;
                    vTreeModel.GuestRoomInfoClassModel = vItem.GuestRoomInfoClassModel;
                    RoomInfoTreeLists.Add(vTreeModel);
                }
            }

            if (RoomInfoTreeLists != null && RoomInfoTreeLists.Count > 0)
            {
                // Selects the first room in the tree and records it as selectTreeModel, which
                // loadRoomInfo reads.
                RoomInfoTreeLists.FirstOrDefault().IsSelected= true;
                selectTreeModel = RoomInfoTreeLists.FirstOrDefault();
            }
            // A setting of 0 returns here, after the tree is filled but before any port is opened
            // or card read.
            int v_enabled_door_lock = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock).ConvertStringToInt();
            if (v_enabled_door_lock == 0)
            {
                //未开启门锁功能
                return;
            }
            int v_door_lock_type = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_lock_type).ConvertStringToInt();
            // The stored integer is cast straight to DoorCardLockType and set as the current type
            // before any port is opened; type 1 also opens the COM port number held in settings.
            SmartDoorCardLockManagment.CurrentDoorCardLockType = (DoorCardLockType)v_door_lock_type;
            if (v_door_lock_type == 1)
            {
                int v_door_reader_comport = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_reader_comport).ConvertStringToInt();
                SmartDoorCardLockManagment.InitPort(v_door_reader_comport);
            }

            // The USB port is opened for every lock type once door locks are enabled.
            SmartDoorCardLockManagment.InitUSPort();
            //默认情况下
            string ResMessage = "";
            // The out string holds the message that the other handlers show when no card content
            // comes back.
            DoorCardContentModel vMyDoorCarkContModel = SmartDoorCardLockManagment.ReadCard(out ResMessage, "");
            // The read is kept only when rooms were supplied. If the card's lock number maps to a
            // room, that room's number is shown as the card's room.
            if (vTreeModel != null)
            {
                NowLoadDorCardContent = vMyDoorCarkContModel;
                if (vMyDoorCarkContModel != null)
                {
                    base_room_Info vroomInfoModel = RoomInfoManager.Instance.GetDorToRoomInfoModel(vMyDoorCarkContModel.LockNo);
                    if (vroomInfoModel != null)
                    {
                        TzxTextBoxExCardRoomNo.Text = vroomInfoModel.v_no;
                    }
                }
            }
        }

        /// <summary>
        /// 打开门锁联名窗体
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void TzxButtonExDoorLockCode_Click(object e, RoutedEventArgs i)
        {
            // Opens RoomRelevanceDoorLockWindow as a modal dialog owned by
            // PublicVariables.CurrentWindow, and blocks until it closes.
            Views.BackgroundViews.BaseInfo.GuestRoom.RoomRelevanceDoorLockWindow vRoomRelevance = new Views.BackgroundViews.BaseInfo.GuestRoom.RoomRelevanceDoorLockWindow();
            vRoomRelevance.Owner = PublicVariables.CurrentWindow;
            vRoomRelevance.ShowDialog();
        }

        /// <summary>
        /// 房间选择变化
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void treeRoomInfo_SelectedItemChanged(object e, RoutedPropertyChangedEventArgs<Object> i)
        {
            GuestTreeViewModel selectRoomClassModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (selectRoomClassModel == null)
                return;

            var vbase_room_info = RoomInfoManager.Instance.GetRoomInfoModel(selectRoomClassModel.Pk);

            if (vbase_room_info != null)
            {
                // Fills the fields from the stored room record. This replaces any room number a
                // card read put in TzxTextBoxExCardRoomNo. TzxTextBoxExCardNo is cleared and then
                // set to the same lock room code.
                TzxTextBoxExRoomNo.Text = vbase_room_info.v_no;
                TzxTextBoxExCardNo.Text = "";
                TzxTextBoxExCardRoomNo.Text = vbase_room_info.v_door_lock_room_no_code;
                TzxTextBoxExAreaNo.Text = vbase_room_info.v_door_lock_floor_code;
                TzxTextBoxExCardNo.Text = vbase_room_info.v_door_lock_room_no_code;
            }
            // The dates come from the tree item, so they are set even when no room record is
            // found.
            dtpStartDate.SelectedDateTime = selectRoomClassModel.GuestRoomInfoClassModel.OccupancyTime;
            dtpEndDate.SelectedDateTime = selectRoomClassModel.GuestRoomInfoClassModel.LeaveTime;

        }

        /// <summary>
        /// Requires selectTreeModel and its RoomCheckInfo start and end times to be set; .Value on
        /// an empty nullable throws InvalidOperationException.
        /// </summary>
        public void loadRoomInfo()
        {
            TzxTextBoxExRoomNo.Text = selectTreeModel.No;
            TzxTextBoxExCardNo.Text = "";
            TzxTextBoxExCardRoomNo.Text = "";
            TzxTextBoxExAreaNo.Text = "";
            dtpStartDate.SelectedDateTime = selectTreeModel.RoomCheckInfo.t_start_time.Value;
            dtpEndDate.SelectedDateTime = selectTreeModel.RoomCheckInfo.t_end_time.Value;
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnCancel_Click(object e, RoutedEventArgs i)
        {
            this.Close();
        }

        /// <summary>
        /// 读卡
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnReadCard_Click(object e, RoutedEventArgs i)
        {
            // A room must be selected, though the read itself does not use it.
            GuestTreeViewModel vRoomClassModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (vRoomClassModel == null)
            {
                MessageBoxHelper.showTzxMessageBox("请选择房间", "提示");
                return;
            }
            string v_cardNo = "";
            // On failure the out string is shown as the error; on success the same string is
            // logged as the card number.
            DoorCardContentModel vMyDoorCarkContModel = SmartDoorCardLockManagment.ReadCard(out v_cardNo, "");
            if (vMyDoorCarkContModel == null)
            {
                MessageBoxHelper.showTzxMessageBox(v_cardNo, "提示");
                return;
            }
            else
            {
                NowLoadDorCardContent = vMyDoorCarkContModel;
            }
            // The card's lock number is mapped back to a room. With no match the field is cleared,
            // so a number from an earlier card does not stay on screen.
            base_room_Info vroomInfoModel = RoomInfoManager.Instance.GetDorToRoomInfoModel(vMyDoorCarkContModel.LockNo);
            if (vroomInfoModel != null)
            {
                this.TzxTextBoxExCardRoomNo.Text = vroomInfoModel.v_no;
            }
            else
            {
                this.TzxTextBoxExCardRoomNo.Text = "";
            }
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("门卡操作", "读卡卡号：" + v_cardNo, 0);
        }

        /// <summary>
        /// 擦除门卡
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnDeleteCard_Click(object e, RoutedEventArgs i)
        {
            // Erasing needs no room. The card is read first to get its HotelNo, then erased after
            // a Yes/No confirmation. NowLoadDorCardContent is left unchanged.
            string v_cardNo = "";
            DoorCardContentModel vMyDoorCarkContModel = SmartDoorCardLockManagment.ReadCard(out v_cardNo, "");
            if (vMyDoorCarkContModel == null)
            {
                MessageBoxHelper.showTzxMessageBox(v_cardNo, "提示");
                return;
            }
            if (MessageBoxHelper.showTzxMessageBoxYesNo("是否确认擦除卡片信息？", "提示") == false)
                return;
            bool isSuccess = SmartDoorCardLockManagment.EraseDoorCardLock(vMyDoorCarkContModel.HotelNo);
            if (isSuccess)
            {
                MessageBoxHelper.showTzxMessageBox("擦除成功", "提示");
            }
            else
            {
                MessageBoxHelper.showTzxMessageBox("擦除失败", "提示");
            }
        }

        /// <summary>
        /// 制卡
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnCard_Click(object e, RoutedEventArgs i)
        {
            // A successful read must come first; writing reuses that card's content object.
            if (NowLoadDorCardContent == null)
            {
                MessageBoxHelper.showTzxMessageBox("请先读卡", "提示");
                return;
            }
            GuestTreeViewModel vRoomClassModel = treeRoomInfo.SelectedItem as GuestTreeViewModel;
            if (vRoomClassModel == null)
            {
                MessageBoxHelper.showTzxMessageBox("请选择房间", "提示");
                return;
            }
            // The selected room's lock code overwrites the card's LockNo. For example, a card read
            // from room A is written for room B when B is selected.
            var vbase_room_info = RoomInfoManager.Instance.GetRoomInfoModel(vRoomClassModel.Pk);
            string LockNo = vbase_room_info.v_door_lock_room_no_code;
            //生成初始化卡号
            NowLoadDorCardContent.LockNo = LockNo;
            // The union card option is on only when the setting equals 1; any other value turns it
            // off.
            bool IsOpenUnionCard = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_open_antilock_card).ConvertStringToInt() == 1 ? true : false;
            // The card's own hotel number is kept; the hotel unique code setting is used only when
            // it is null or empty.
            if (string.IsNullOrEmpty(NowLoadDorCardContent.HotelNo))
            {
                NowLoadDorCardContent.HotelNo = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_hotel_unique_code);
            }
            // The selected room's LeaveTime is passed to the write, and the log records it as the
            // check-out time.
            bool isSuccess = SmartDoorCardLockManagment.WriteDoorCardLoak(NowLoadDorCardContent.HotelNo,
                NowLoadDorCardContent.LockNo, vRoomClassModel.GuestRoomInfoClassModel.LeaveTime, IsOpenUnionCard);
            string logMes = string.Format("写卡：酒店编号：{0}；门锁号码：{1}；退房时间：{2}；", NowLoadDorCardContent.HotelNo,
                 NowLoadDorCardContent.LockNo, vRoomClassModel.GuestRoomInfoClassModel.LeaveTime);
            // The write is logged before its result is shown, whether it succeeded or failed.
            SystemLogger.InsertLoggerToSystem("门卡操作", logMes, 0);
            if (isSuccess)
            {
                // Here answering Yes closes the window, and No keeps it open for another card.
                if (IsKaiTable)
                {
                    if (MessageBoxHelper.showTzxMessageBoxYesNo("制卡成功，是否继续制卡？", "提示"))
                    {
                        this.Close();
                    }
                }
                else
                {
                    MessageBoxHelper.showTzxMessageBox("制作房卡成功", "提示");
                }
            }
            else
            {
                MessageBoxHelper.showTzxMessageBox("制作房卡失败", "提示");
            }
        }
    }
}
