/*
 * Lists every room area with the printer configured for it on this client site, and opens an
 * editor for the area the user double-clicks. When the window loads, LoadRoomArea resolves the
 * site number from the machine's MAC address. It then looks up each area's type-3 printer
 * parameter and wraps the area in a RoomAreaItemInfo with a readable print-mode label. After the
 * ClockNextBellPrintWindow dialog closes, the list is rebuilt from storage so any saved change
 * shows up.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint
{
    /// <summary>
    /// 区域时钟下钟单打印机设置
    /// </summary>
    public partial class ClockNextBellPrintSetting : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// The setter raises OnPropertyChanged, so LoadRoomArea replaces the whole list instead of
        /// changing it, letting anything bound to this property see the refresh.
        /// </summary>
        public List<VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo> RoomAreaList
        {
            get { return roomAreaList; }
            set { roomAreaList = value; OnPropertyChanged("RoomAreaList"); }
        }
        private List<VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo> roomAreaList;
        public ClockNextBellPrintSetting()
        {
            RuntimeSupport.RuntimeInitializer.Initialize();
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            LoadRoomArea();
        }
        /// <summary>
        /// 查询房区
        /// </summary>
        private void LoadRoomArea()
        {
            // If no room areas come back, the list stays empty and an empty RoomAreaList is still
            // assigned.
            var roomAreaModelList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();
            List < VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo> BillInfoList = new List<ClockTreasure.RoomAreaItemInfo>();
            if (roomAreaModelList != null)
            {
                // The site number is resolved once per load, outside the loop, and every area
                // lookup uses it.
                string mac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                foreach (var item in roomAreaModelList)
                {
                    VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo model = new ClockTreasure.RoomAreaItemInfo();
                    model.RoomArea = item;
                    // The last argument 3 matches the i_type = 3 that ClockNextBellPrintWindow
                    // writes on save, so this finds the records that dialog creates.
                    var rAparameter = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetMACHandTypeParameterModel(item.pk, mac, 3);
                    if (rAparameter!=null)
                    {
                        model.RoomAreaParameter = rAparameter;
                        // A printer type of 0 gives the thermal-printer label and 1 gives the
                        // regular-printer label; any other value, or a missing parameter, leaves
                        // printMode unset.
                        if (rAparameter.i_printer_type==0)
                        {
                            model.printMode = "热敏打印机";
                        }
                        else if (rAparameter.i_printer_type == 1)
                        {
                            model.printMode = "普通打印机";
                        }
                    }
                    // Areas with no saved parameter are still added, so an unconfigured area can
                    // be double-clicked to create its first setting.
                    BillInfoList.Add(model);
                }
            }
            RoomAreaList = BillInfoList;
        }
        /// <summary>
        /// 双击修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo model = this.tzxDataGrid.SelectedItem as VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo;
            if (model != null)
            {
                var window = new ClockNextBellPrintWindow();
                window.RoomAreaItemaModel = model;
                window.Owner = this;
                // ShowDialog blocks until the editor closes.
                window.ShowDialog();
            }
            // This reload runs even when no row was selected or nothing was saved. The editor
            // changes the shared model's parameter in place, so reloading puts back what storage
            // actually holds.
            LoadRoomArea();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // This only closes the window, because each area's setting is saved inside
            // ClockNextBellPrintWindow.
            this.Close();
        }
    }
}
