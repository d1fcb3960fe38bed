/*
 * Lists every room area with this workstation's print setting and opens the editor when a row is
 * double-clicked. GetRoomAreaInfo builds a fresh RoomAreaItemInfo for each area on load and again
 * after each edit dialog closes. It then replaces RoomAreaList, so OnPropertyChanged publishes the
 * saved changes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// RoomAreaPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAreaPrintWindow : WindowBase
    {
        public RoomAreaPrintWindow()
        {
            InitializeComponent();
        }

        private List<RoomAreaItemInfo> roomAreaList;

        public List<RoomAreaItemInfo> RoomAreaList
        {
            get { return roomAreaList; }
            // Only replacing the list raises a change; adding to or removing from the existing
            // List raises no notification.
            set { roomAreaList = value; this.OnPropertyChanged("RoomAreaList"); }
        }

        /// <summary>
        /// 窗体Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.GetRoomAreaInfo();
        }
        /// <summary>
        /// 获取分房区域信息
        /// </summary>
        private void GetRoomAreaInfo()
        {
            List<GarviTro.base_room_area> list = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();
            List<RoomAreaItemInfo> RoomAreaInfoList = new List<RoomAreaItemInfo>();
            // A null or empty result still yields an empty list, never null.
            if (list != null && list.Count > 0)
            {
                string siteno = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                foreach (var item in list)
                {
                    RoomAreaItemInfo roomItem = new RoomAreaItemInfo();
                    roomItem.RoomArea = item;
                    // Areas with no stored setting keep RoomAreaParameter null, which makes the
                    // editor add a record instead of updating one.
                    var detail = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetMACHandTypeParameterModel(item.pk, siteno, 1);
                    if (detail != null)
                    {
                        roomItem.RoomAreaParameter = detail;
                        // printMode stays unset for any printer type other than 0 or 1.
                        if (detail.i_printer_type == 0)
                        {
                            roomItem.printMode = "铅针打印机";
                        }
                        else if (detail.i_printer_type == 1)
                        {
                            roomItem.printMode = "客户端打印";
                        }
                    }
                    RoomAreaInfoList.Add(roomItem);
                }
            }
            this.RoomAreaList = RoomAreaInfoList;
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The grid row's own object is handed to the editor, which changes it in place.
            RoomAreaItemInfo model = this.zenrarenDataGrid.SelectedItem as RoomAreaItemInfo;
            if (model != null)
            {
                RoomAreaPrintSetingWindow win = new RoomAreaPrintSetingWindow();
                win.RoomAreaItemaModel = model;
                win.Owner = this;
                win.ShowDialog();
            }
            // The list reloads even when no row was selected or the dialog closed without saving,
            // so the grid always shows stored data.
            GetRoomAreaInfo();
        }
    }
}
