/*
 * Lists every room area with this machine's print settings and opens the edit dialog for one of
 * them. On Loaded, GetParameterInfo builds one RoomAreaItemInfo per area, attaches the stored
 * type-2 parameter for this site, adds a print-mode label, and replaces RoomAreaList. A double
 * click opens PaiZhongPrintSetingWindow modally for the clicked item and reloads the list
 * afterwards. Save only closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// PaiZhongPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PaiZhongPrintWindow
    {
        public PaiZhongPrintWindow()
        {
            // The list is created before InitializeComponent, so anything bound to RoomAreaList
            // during initialization sees an empty list rather than null.
            _roomAreaList = new List<RoomAreaItemInfo>();
            InitializeComponent();
        }

        private List<RoomAreaItemInfo> _roomAreaList;

        public List<RoomAreaItemInfo> RoomAreaList
        {
            get { return _roomAreaList; }
            // Only assigning a whole new list raises the change notification; adding to or
            // removing from the current list does not.
            set
            {
                this._roomAreaList = value;
                this.OnPropertyChanged("RoomAreaList");
            }
        }

        private void PaiZhongPrintWindow_Loaded(object sender, RoutedEventArgs e)
        {
            GetParameterInfo();
        }

         /// <summary>
        /// 获取配置信息
         /// </summary>
        private void GetParameterInfo()
        {
            var roomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
            var tempList = new List<RoomAreaItemInfo>();
            // If the manager returns null, RoomAreaList becomes an empty list.
            if (roomAreaList != null)
            {
                string currentMac = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                foreach (var item in roomAreaList)
                {
                    var tempAreaItem = new RoomAreaItemInfo();
                    tempAreaItem.RoomArea = item;
                    // Areas without a record keep a null parameter, and the settings window then
                    // adds a new record instead of updating one.
                    var tempParameter = HandManager.Instance.GetMACHandTypeParameterModel(item.pk,currentMac,2);
                    if (tempParameter != null)
                    {
                        tempAreaItem.RoomAreaParameter = tempParameter;
                        // A label is set only for types 0 and 1; any other value leaves printMode
                        // unset.
                        if (tempParameter.i_printer_type == 0)
                        {
                            tempAreaItem.printMode = "手动打印";
                        }
                        else if (tempParameter.i_printer_type == 1)
                        {
                            tempAreaItem.printMode = "自动打印";
                        }
                    }
                    tempList.Add(tempAreaItem);
                }
            }
            RoomAreaList = tempList;
        }

        

        private void TzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var model = tzxDataGrid.SelectedItem as RoomAreaItemInfo;
            if (model != null)
            {
                var tempWindow = new PaiZhongPrintSetingWindow();
                tempWindow.RoomAreaItemaModel = model;
                tempWindow.Owner = this;
                tempWindow.ShowDialog();
            }
            // The list is reloaded after the dialog closes, whether or not anything was saved, and
            // even when no row was selected.
            GetParameterInfo();
        }

        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
