/*
 * A user control that shows one tab per room type, led by a "全部" tab with key -1. Tabs are built
 * when the control loads. RoomTypeArrDic maps each tab's position to its room-type pk. On a tab
 * change, or when UpdateTableInfoDataOnTableType is called, the selected tab's pk is looked up and
 * passed to RoomTableList.roomPk before it reloads. Errors while building the tabs are logged and
 * swallowed, leaving whatever tabs were already added.
 */
namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// RoomUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomUCtrl : UserControl, INotifyPropertyChanged
    {
        #region  Model

        private TabItem _TabItemRoomType;

        /// <summary>
        /// Raises PropertyChanged on set. The selection guards below also treat a null value as
        /// "nothing to load".
        /// </summary>
        public TabItem TabItemRoomType
        {
            get { return _TabItemRoomType; }
            set
            {
                _TabItemRoomType = value;
                this.OnPropertyChanged(nameof(TabItemRoomType));
            }
        }

        #endregion

        /// <summary>
        /// Key is the tab's position in TabControlsRoom; value is the room-type pk handed to
        /// RoomTableList.
        /// </summary>
        private Dictionary<int, int> RoomTypeArrDic;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public RoomUCtrl()
        {
            // Starts non-null so the guards in the selection logic do not block loading.
            this._TabItemRoomType = new TabItem();

            this.RoomTypeArrDic = new Dictionary<int, int>();

            this.InitializeComponent();
        }

        private void RoomUCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            this.AddTabItemOfRoomType();
        }

        private void AddTabItemOfRoomType()
        {
            try
            {
                List<GarviTro.base_room_type> list = new List<GarviTro.base_room_type>();

                #region  全部

                // The pk of -1 is what RoomTableList.roomPk receives when the first tab is
                // selected.
                GarviTro.base_room_type tbNumberModelAll = new GarviTro.base_room_type();
                tbNumberModelAll.pk = -1;
                tbNumberModelAll.v_name = "全部";
                list.Add(tbNumberModelAll);

                #endregion

                List<GarviTro.base_room_type> roomTypeList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelList();

                // The "全部" entry stays at index 0, ahead of every fetched type.
                list.AddRange(roomTypeList);
                // 添加 Tab 页标题
                this.RoomTypeArrDic.Clear();
                // Starts at -1 and is incremented before use, so indices run 0, 1, 2…. That
                // matches tab positions when the tab control starts empty: "全部" at 0 and the first
                // fetched type at 1.
                int arrIndex = -1;
                foreach (GarviTro.base_room_type item in list)
                {
                    arrIndex++;
                    this.AddTabItemRoomType(item, arrIndex);
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one.
                string loginDescription = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(RoomUCtrl), "AddTabItemOfRoomType 报错描述：" + loginDescription, ex);
            }
        }

        #region  Rooms


        /// <summary>
        ///  创建Rooms
        /// </summary>
        /// <param name="base_type"></param>
        /// <param name="arrIndex"></param>
        private void AddTabItemRoomType(GarviTro.base_room_type base_type, int arrIndex)
        {
            TabItem tabitem = new TabItem
            {
                Header = base_type.v_name,
                Height = 50,
                MinWidth = 67
            };
            Thickness thickness = new Thickness(0, 0, 0, 0);
            tabitem.Margin = thickness;
            tabitem.FontSize = 14;
            // The pk also becomes the keyboard tab order, so "全部" gets -1.
            tabitem.TabIndex = base_type.pk;

            this.TabControlsRoom.Items.Add(tabitem);

            // Dictionary.Add throws on a repeated index. The exception is caught in
            // AddTabItemOfRoomType and stops the remaining tabs from being added.
            this.RoomTypeArrDic.Add(arrIndex, base_type.pk);

            // The map entry is added before this line, so if the selection changes to 0 the
            // handler finds key 0 and loads with roomPk -1. Later calls leave the index at 0 and
            // cause no change.
            this.TabControlsRoom.SelectedIndex = 0;
        }

        private void TabControlsRoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips work while no tabs exist or the bound tab item is null.
            if (this.TabControlsRoom.Items.Count == 0 || this.TabItemRoomType == null)
            {
                return;
            }
            // With no selection SelectedIndex is -1, which is never a key, so nothing reloads.
            if (this.RoomTypeArrDic.ContainsKey(this.TabControlsRoom.SelectedIndex))
            {
                int v;
                this.RoomTypeArrDic.TryGetValue(this.TabControlsRoom.SelectedIndex, out v);
                this.RoomTableList.roomPk = v;
                this.RoomTableList.LoadedRoomTableList();
            }
        }

        /// <summary>
        /// Reloads the room list for the currently selected tab with the same lookup as the
        /// selection handler, so callers can refresh without changing tabs.
        /// </summary>
        public void UpdateTableInfoDataOnTableType()
        {
            if (this.TabControlsRoom.Items.Count == 0 || this.TabItemRoomType == null)
            {
                return;
            }
            if (this.RoomTypeArrDic.ContainsKey(this.TabControlsRoom.SelectedIndex))
            {
                int v;
                this.RoomTypeArrDic.TryGetValue(this.TabControlsRoom.SelectedIndex, out v);
                this.RoomTableList.roomPk = v;
                this.RoomTableList.LoadedRoomTableList();
            }
        }
        #endregion
    }
}
