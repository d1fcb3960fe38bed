/*
 * Edits one room area's print settings for the current machine: the copy count, the printer, the
 * checkbox that sets i_printer_type, and a side choice. The caller sets RoomAreaItemaModel, and
 * optionally IsClockOrMove, before showing the window. The constructor fills the combo boxes with
 * fixed choices and the local printers. Loaded then selects the values from the area's existing
 * parameter, or defaults if it has none. Save writes them back through HandManager, updating the
 * existing record or adding a new one stamped with this machine's site number and the current
 * user.
 */
using System;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// PaiZhongPrintSetingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PaiZhongPrintSetingWindow
    {
        /// <summary>
        /// The copy choices "1" to "5" are added in order, so each item's index is the count minus
        /// one; Loaded and Save both rely on that mapping.
        /// </summary>
        public PaiZhongPrintSetingWindow()
        {
            InitializeComponent();
            // Printers are added here, before Loaded runs, so that Loaded can look up the stored
            // printer name among the items.
            GetPrinter();
            cmbPrintPageCount.Items.Clear();
            cmbPrintPageCount.Items.Add("1");
            cmbPrintPageCount.Items.Add("2");
            cmbPrintPageCount.Items.Add("3");
            cmbPrintPageCount.Items.Add("4");
            cmbPrintPageCount.Items.Add("5");
            cmbPrintPageCount.SelectedIndex = 0;
            // The order matters because the side is stored as its index: the first item is 0 and
            // the second is 1.
            cmbCasherBill.Items.Add("左侧");
            cmbCasherBill.Items.Add("右侧");
            cmbCasherBill.SelectedItem = "左侧";
        }

        public RoomAreaItemInfo RoomAreaItemaModel { get; set; }

        /// <summary>
        /// Read only in Loaded, where true just changes the group box header.
        /// </summary>
        public bool IsClockOrMove;


        /// <summary>
        /// If listing the local printers throws, a message is shown and the box keeps whatever was
        /// added so far; the window still opens.
        /// </summary>
        private void GetPrinter()
        {
            try
            {
                var printers =ElmeVia.Modules.DeviceManager.LocalSystemPrinter.GetLocalPrinters();
                foreach (var device in printers)
                {
                    cmbPrinterName.Items.Add(device);
                }
            }
            catch (System.Exception ex)
            {
                MessageBoxHelper.ShowMessage("获取打印机信息失败!","提示");
            }

        }

        private void PaiZhongPrintSetingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsClockOrMove)
            {
                gbName.Header = "无档口中心设置";
            }
            // A non-null parameter means a record already exists for this area and machine, so its
            // values are restored; otherwise defaults are shown.
            if (RoomAreaItemaModel.RoomAreaParameter != null)
            {
                var printAmount = RoomAreaItemaModel.RoomAreaParameter.i_printer_amount.Value;
                // For example, a stored amount of 3 gives index 2, which is the item "3".
                cmbPrintPageCount.SelectedIndex = printAmount - 1;
                // IndexOf returns -1 when the stored printer is not installed here, which leaves
                // no printer selected.
                cmbPrinterName.SelectedIndex = cmbPrinterName.Items.IndexOf(RoomAreaItemaModel.RoomAreaParameter.v_printer_name);
                cbPaiZhongPrintBill.IsChecked = RoomAreaItemaModel.RoomAreaParameter.i_printer_type.Value == 1;
                cmbCasherBill.SelectedIndex = RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page.Value;
            
            }
            else
            {
                // The defaults are one copy, the first printer, unchecked, and the first side.
                cmbPrintPageCount.SelectedIndex = 0;
                cmbPrinterName.SelectedIndex = 0;
                cbPaiZhongPrintBill.IsChecked = false;
                cmbCasherBill.SelectedIndex = 0;

            }
        }

        /// <summary>
        /// Both branches write the same fields; an existing parameter is updated in place, and a
        /// missing one is added as a new record.
        /// </summary>
        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            bool result = false;
            // This is the same MAC-based site lookup the list window uses when reading parameters,
            // so the record is tied to this machine.
            var currentMac = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            if (RoomAreaItemaModel.RoomAreaParameter != null)
            {
                int count = 0;
                // The selected text "1" to "5" is parsed; if parsing fails, count stays 0.
                int.TryParse(cmbPrintPageCount.SelectedValue.ToString(), out count);
                RoomAreaItemaModel.RoomAreaParameter.i_printer_amount = count;
                // Convert.ToString turns a null selection into an empty string.
                RoomAreaItemaModel.RoomAreaParameter.v_printer_name = Convert.ToString(cmbPrinterName.SelectedValue);
                RoomAreaItemaModel.RoomAreaParameter.i_printer_type =Convert.ToInt32(cbPaiZhongPrintBill.IsChecked == true ? 1 : 0);
                RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page = cmbCasherBill.SelectedIndex;
                RoomAreaItemaModel.RoomAreaParameter.v_mac = currentMac;
                RoomAreaItemaModel.RoomAreaParameter.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                RoomAreaItemaModel.RoomAreaParameter.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                // Type 2 is the same type the list window passes when it reads parameters back.
                RoomAreaItemaModel.RoomAreaParameter.i_type = 2;
                result = HandManager.Instance.UpdateHandTypeParameter(RoomAreaItemaModel.RoomAreaParameter);
            }
            else
            {
                // The new record is keyed by the area's pk and name taken from RoomArea.
                var tempRoomInfo = new base_hand_type_parameter();
                tempRoomInfo.i_hand_type_pk = RoomAreaItemaModel.RoomArea.pk;
                tempRoomInfo.v_hand_type_name = RoomAreaItemaModel.RoomArea.v_name;
                int printAmount = 0;
                int.TryParse(cmbPrintPageCount.SelectedValue.ToString(), out printAmount);
                tempRoomInfo.i_printer_amount = printAmount;
                tempRoomInfo.v_printer_name = Convert.ToString(cmbPrinterName.SelectedValue);
                tempRoomInfo.i_printer_type =Convert.ToInt32(cbPaiZhongPrintBill.IsChecked == true ? 1 : 0);
                tempRoomInfo.i_printer_selsect_page = cmbCasherBill.SelectedIndex;
                tempRoomInfo.v_mac = currentMac;
                tempRoomInfo.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                tempRoomInfo.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                tempRoomInfo.i_type = 2;
                result = HandManager.Instance.AddHandTypeParameter(tempRoomInfo);
            }
            // On failure the window stays open and no message is shown.
            if (result)
            {
                MessageBoxHelper.ShowMessage("操作成功!", "提示");
                Close();
            }
        }
    }
}
