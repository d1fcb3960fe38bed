/*
 * Manages hotel room records in a WPF window: a tree of room types on one side and a grid of rooms
 * on the other, filtered by the selected type, the search text and a checkbox for including banned
 * rooms. The Loaded handler fills the tree, then does a first load; tree selection, search,
 * refresh and the checkbox all reload through LoadRoomInfo with the current filters. The add,
 * batch-add and edit handlers open modal dialogs and reload only when the dialog sets its
 * m_IsRefresh flag. Deletion is refused for rooms whose status is non-zero; otherwise it removes
 * the room locally, then through the web service, then writes a system log entry. The field
 * m_SelectRoomTypePK is the state shared between tree selection and every reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// 包间设置界面，设置酒店中每个房间的信息
    /// </summary>
    public partial class RoomInfo : WindowBase
    {
        /// <summary>
        /// 显示数据
        /// </summary>
        private List<base_room_Info> _RoomInfoLists;
        /// <summary>
        /// 显示数据
        /// </summary>
        public List<base_room_Info> RoomInfoLists
        {
            get { return _RoomInfoLists; }
            set
            {
                _RoomInfoLists = value;
                // This setter is called from the background task in LoadRoomInfo, so the change
                // notification for the grid binding is raised off the UI thread.
                OnPropertyChanged("RoomInfoLists");
            }
        }

        /// <summary>
        /// 加载提示的可见性
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 加载提示的可见性
        /// </summary>
        public Visibility IsBusyVisibility
        {
            // The field starts as Visible, so the loading hint shows before the first load ends;
            // LoadRoomInfo sets it to Visible again at each reload and to Collapsed on success or
            // failure.
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Holds the pk of the room type chosen in the tree and is passed to GetRoomInfoModelList
        /// on every reload. It is 0 until a type is picked, or when the selected node has no
        /// base_room_type Tag. Add, edit and delete reloads do not reset it, so they keep the
        /// current type filter.
        /// </summary>
        private int m_SelectRoomTypePK = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoomInfo()
        {
            InitializeComponent();
        }

        private void winRoomInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree is filled synchronously first; the initial room load then runs with an
            // empty search, showBanRoom 0 and type pk 0, without reading the checkbox.
            LoadRoomType();
            LoadRoomInfo("", 0);
        }

        /// <summary>
        /// 读取酒店房间数据
        /// </summary>
        private void LoadRoomInfo(string strSearch, int showBanRoom)
        {
            IsBusyVisibility = Visibility.Visible;
            // The fetch runs on a thread-pool task, so the window stays responsive. Errors are
            // caught inside the task and only logged; the user sees no message.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var list = RoomInfoManager.Instance.GetRoomAreaModelList();
                    if (list != null)
                    {
                        // ToDictionary keys the areas by pk. A duplicate pk throws, and the catch
                        // block logs it, so the room list is not refreshed.
                        PublicVariables.dicRoomAreaAll = list.ToDictionary(e =>e.pk);
                    }
                    var roomtypes = RoomInfoManager.Instance.GetRoomTypeModelList();
                    if (roomtypes != null)
                    {
                        // The shared type dictionary is rebuilt on each reload, separately from
                        // the list LoadRoomType uses to build the tree.
                        PublicVariables.dicRoomTypeAll = roomtypes.ToDictionary(e=>e.pk);
                    }
                    // showBanRoom arrives as 1 when the checkbox is ticked and 0 otherwise.
                    RoomInfoLists = RoomInfoManager.Instance.GetRoomInfoModelList(m_SelectRoomTypePK, strSearch, showBanRoom);
                    IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    // The inner exception's message is preferred when there is one, because it
                    // usually names the underlying cause.
                    string strMsg = ex.InnerException==null?ex.Message:ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(),"房间信息窗口：读取数据错误："+strMsg, ex);
                }
            });
        }
        /// <summary>
        /// 读取包间类型列表
        /// </summary>
        private void LoadRoomType()
        {
            try
            {
                //在根节点添加子节点
                List<base_room_type> roomTypeList = RoomInfoManager.Instance.GetRoomTypeModelList();
                // With no types, the tree keeps only its existing root node.
                if (roomTypeList == null || roomTypeList.Count == 0)
                {
                    return;
                }
                TreeViewItem item = null;
                foreach (base_room_type data in roomTypeList)
                {
                    item = new TreeViewItem();
                    item.Header = data.v_name;
                    // The whole type object is kept in Tag, so the selection, add and batch-add
                    // handlers can read it back without another lookup.
                    item.Tag = data;
                    treeViewItemRoomType.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.InnerException==null?ex.Message:ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "房间信息窗口：读取类型数据错误：" + strMsg,ex);
            }
        }

        /// <summary>
        /// 树形菜单的节点选中时触发
        /// </summary>
        private void treeViewRoomType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = treeViewRoomType.SelectedItem as TreeViewItem;
            if (item == null)
            {
                // With no selected node, the type filter is left unchanged and no reload happens.
                return;
            }
            base_room_type roomType = item.Tag as base_room_type;
            if (roomType == null)
            {
                // A node without a type in its Tag, such as the root, clears the type filter to 0.
                m_SelectRoomTypePK = 0;
            }
            else
            {
                m_SelectRoomTypePK = roomType.pk;
            }
            // Reloads with the current search text and checkbox state, so changing the type keeps
            // the other filters.
            LoadRoomInfo(tzxTextBoxExSearch.Text.Trim(),cbShowBanRoom.IsChecked==true?1:0);
        }

        /// <summary>
        /// 添加按钮
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            base_room_type roomType = null;
            TreeViewItem item = treeViewRoomType.SelectedItem as TreeViewItem;
            if (item!=null)
            {
                base_room_type data = item.Tag as base_room_type;
                if (data != null)
                {
                    // The type is taken only when the selected node carries a base_room_type;
                    // otherwise the dialog gets none.
                    roomType = data;
                }
            }
            RoomInfoEdit roomInfoEdit = new RoomInfoEdit();
            roomInfoEdit.Owner = this;
            if (roomType != null)
            {
                roomInfoEdit.m_RoomType = roomType;
            }
            roomInfoEdit.ShowDialog();
            if (roomInfoEdit.m_IsRefresh)
            {
                // The reload passes an empty search string even if the search box still holds
                // text, while the type filter and checkbox are kept.
                LoadRoomInfo("",cbShowBanRoom.IsChecked==true?1:0);
            }
        }

        /// <summary>
        /// 批量添加按钮
        /// </summary>
        private void btnBathAdd_Click(object sender, RoutedEventArgs e)
        {
            base_room_type roomType = null;
            TreeViewItem item = treeViewRoomType.SelectedItem as TreeViewItem;
            if (item != null)
            {
                // Tag may be null or not a type here, in which case null is handed to the batch
                // dialog.
                roomType = item.Tag as base_room_type;
            }
            RoomInfoBatchAdd roomInfoBatchAdd = new RoomInfoBatchAdd();
            roomInfoBatchAdd.m_roomType = roomType;
            // The batch dialog is opened without setting Owner, unlike the other dialogs.
            roomInfoBatchAdd.ShowDialog();
            if (roomInfoBatchAdd.m_IsRefresh)
            {
                LoadRoomInfo("", cbShowBanRoom.IsChecked == true ? 1 : 0);
            }
        }
        /// <summary>
        /// 编辑按钮
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            base_room_Info roomInfo = dataGridData.SelectedItem as base_room_Info;
            // Editing needs a selected grid row. Double-clicking also routes here, so an empty
            // selection gets the same prompt.
            if (roomInfo == null)
            {
               MessageBoxHelper.Instance.ShowInfo("请双击或先选择需要编辑的包间信息!", "提示");
                return; 
            }
            RoomInfoEdit roomInfoEdit = new RoomInfoEdit();
            roomInfoEdit.m_RoomInfo = roomInfo;
            roomInfoEdit.Owner = this;
            roomInfoEdit.ShowDialog();
            if (roomInfoEdit.m_IsRefresh)
            {
                LoadRoomInfo("", cbShowBanRoom.IsChecked == true ? 1 : 0);
            }
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            base_room_Info roomInfo = dataGridData.SelectedItem as base_room_Info;
            if (roomInfo == null)
            {
               MessageBoxHelper.Instance.ShowInfo("请双击或先选择需要编辑的包间信息!", "提示");
               return; 
            }
            // Confirmation is asked before the status check, so a room in use is refused only
            // after the user agrees.
            if (MessageBoxHelper.Instance.ShowQuestion("你确认要删除选中的包间信息吗?", "提示") == false)
            {
                return;
            }
            // A non-zero i_status means the room is in business, and deletion stops here.
            if (roomInfo.i_status != 0)
            {
               MessageBoxHelper.Instance.ShowInfo("该包间正在营业中，无法删除!", "提示");
                return; 
            }
            // The local record is deleted first; the web-service delete by room number runs only
            // after that succeeds, and its result is not checked.
            bool IsSuccess = RoomInfoManager.Instance.DeleteRoomInfo(roomInfo.pk);
            if (IsSuccess)
            {
                WebServiceManager.Instance.DeleteRoomInfo(roomInfo.v_no);
                MessageBoxHelper.Instance.ShowInfo("删除包间信息成功！", "提示");
                // The log line records the current user's name and number and the deleted room's
                // name and number.
                string strLogText = string.Format("用户：{0}（{1}）删除了包间：{2}（{3}）",
                           PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        roomInfo.v_name,
                        roomInfo.v_no);
                SystemLogger.InsertLoggerToSystem("包间设置",
                    strLogText, 0);
                LoadRoomInfo("", cbShowBanRoom.IsChecked == true ? 1 : 0);
            }
        }
        /// <summary>
        /// 包间区域设置按钮
        /// </summary>
        private void btnAreaSetting_Click(object sender, RoutedEventArgs e)
        {
            AreaSetting areaSetting = new AreaSetting();
            areaSetting.Owner = this;
            // No reload follows, so area changes appear in the grid only after a later reload.
            areaSetting.ShowDialog();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadRoomInfo(tzxTextBoxExSearch.Text.Trim(),cbShowBanRoom.IsChecked==true?1:0);
        }
        /// <summary>
        /// 按包间名称或区域名称查询
        /// </summary>
        private void tzxTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            string strSearch = tzxTextBoxExSearch.Text.Trim();
            LoadRoomInfo(strSearch, cbShowBanRoom.IsChecked == true ? 1 : 0);
        }
        /// <summary>
        /// 双击数据列表编辑行
        /// </summary>
        private void dataGridData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reuses the edit handler; it reads only the grid selection, so the null arguments are
            // never used.
            btnUpdate_Click(null, null);
        }

        private void cbShowBanRoom_Click(object sender, RoutedEventArgs e)
        {
            // Toggling the checkbox reloads through the refresh handler, which keeps the search
            // text and type filter.
            btnRefresh_Click(null, null);
        }
    }
}
