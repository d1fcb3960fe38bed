/*
 * Lists every room area with the print setting stored for this machine, and opens
 * ClockGoodsPrintSetting for the row that is double-clicked. Search builds one RoomAreaItemInfo
 * per room area. To each it attaches the type 4 hand type parameter found for that area and this
 * machine, plus a print mode label taken from its printer type. Search then assigns the list to
 * RoomAreaList, whose setter raises a change notice. The list is rebuilt on load and after each
 * double-click, so saved edits show at once.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint
{
    /// <summary>
    /// ClockGoodsPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClockGoodsPrintWindow : WindowBase
    {
        public ClockGoodsPrintWindow()
        {
            InitializeComponent();
        }

        private List<RoomAreaItemInfo> _RoomAreaList;

        /// <summary>
        /// Replacing the whole list raises OnPropertyChanged, which is how a fresh Search result
        /// reaches the view.
        /// </summary>
        public List<RoomAreaItemInfo> RoomAreaList
        {
            get { return _RoomAreaList; }
            set { _RoomAreaList = value; OnPropertyChanged("RoomAreaList"); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Search();
        }

        private void Search()
        {
            //搜索房区
            List<base_room_area> roomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
            List<RoomAreaItemInfo> roomAreInfoModelList = new List<RoomAreaItemInfo>();
            if (roomAreaList != null)
            {
                string macAddress = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                foreach (base_room_area room in roomAreaList)
                {
                    RoomAreaItemInfo roomAreaItem = new RoomAreaItemInfo();
                    roomAreaItem.RoomArea = room;
                    // Looked up with the same site value and type code 4 that
                    // ClockGoodsPrintSetting writes when it saves.
                    base_hand_type_parameter roomAreaParameter = HandManager.Instance.GetMACHandTypeParameterModel(room.pk,
                                   macAddress, 4);
                    if (roomAreaParameter != null)
                    {
                        roomAreaItem.RoomAreaParameter = roomAreaParameter;
                        // Printer types other than 0 and 1 leave printMode unset.
                        if (roomAreaParameter.i_printer_type == 0)
                        {
                            roomAreaItem.printMode = LanauageManager.GetStringByKey("174568");
                        }
                        else if (roomAreaParameter.i_printer_type == 1)
                        {
                            roomAreaItem.printMode = LanauageManager.GetStringByKey("174578");
                        }
                    }
                    roomAreInfoModelList.Add(roomAreaItem);
                }
            }
            // An empty list is assigned when no room areas are returned.
            RoomAreaList = roomAreInfoModelList;
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RoomAreaItemInfo model = this.tzxDataGrid.SelectedItem as RoomAreaItemInfo;
            if (model != null)
            {
                // settingType keeps its room area default, so setting RoomAreaItemaModel is enough
                // for this dialog.
                ClockGoodsPrintSetting printSetting = new ClockGoodsPrintSetting();
                printSetting.RoomAreaItemaModel = model;
                printSetting.Owner = this;
                printSetting.ShowDialog();
            }
            // Runs even when no row was selected, and reloads every setting from storage.
            Search();
        }

        /// <summary>
        /// This button only closes the window; each setting is saved inside ClockGoodsPrintSetting.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
