/*
 * Lets a user view and save the print settings for one room area or one goods type, tied to the
 * value ClientSiteManager returns for this machine's MAC address. The constructor fills the
 * printer list from the local printers and sets the fixed choices of the two other combo boxes.
 * Window_Loaded then copies any stored setting into the controls. btnSave_Click writes the
 * controls back, updating the stored record if one exists or adding a new one. Which record is
 * edited depends on settingType, so the caller must set it and the matching public model before
 * the window is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.DeviceManager;
using VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint
{
    /// <summary>
    /// ClockGoodsPrintSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ClockGoodsPrintSetting : WindowBase
    {
        /// <summary>
        /// Room area being edited when settingType is setRoomArea; a null RoomAreaParameter means
        /// no setting is stored yet, which makes btnSave_Click take the add path.
        /// </summary>
        public RoomAreaItemInfo RoomAreaItemaModel = null;
        /// <summary>
        /// Goods type being edited when settingType is setGoodType; a null GoodTypePrintModel means
        /// no print setting exists yet, so saving adds one.
        /// </summary>
        public GoodTypeInfoModel GoodTypeModel = null;
        /// <summary>
        /// Read only when a new goods type setting is added, where it supplies the room area key of
        /// the new record.
        /// </summary>
        public RoomAreaInfoModel SelectAreaInfoModel = null;
        /// <summary>
        /// Chooses which model Window_Loaded and btnSave_Click read. It defaults to the room area
        /// case, which ClockGoodsPrintWindow relies on because it sets only RoomAreaItemaModel.
        /// </summary>
        public SettingType settingType = SettingType.setRoomArea;
        /// <summary>
        /// When true, Window_Loaded replaces the group box header text; otherwise the header is
        /// left as it is.
        /// </summary>
        public bool IsClockOrMove = false;
        public ClockGoodsPrintSetting()
        {
            InitializeComponent();
            // The printers must be listed before Window_Loaded runs, because it finds the stored
            // printer name by its position in this list.
            InitPrinName();
            // Five page count choices. Their positions 0 to 4 line up with a stored count of 1 to
            // 5, since Window_Loaded selects index count minus one.
            cmbPrintPageCount.Items.Clear();
            cmbPrintPageCount.Items.Add(LanauageManager.GetStringByKey("3684"));
            cmbPrintPageCount.Items.Add(LanauageManager.GetStringByKey("7284"));
            cmbPrintPageCount.Items.Add(LanauageManager.GetStringByKey("7290"));
            cmbPrintPageCount.Items.Add(LanauageManager.GetStringByKey("7296"));
            cmbPrintPageCount.Items.Add(LanauageManager.GetStringByKey("7302"));
            cmbPrintPageCount.SelectedIndex = 0;
            // The casher bill choice is saved as its index, so the order of these two entries
            // decides what each stored value means.
            cmbCasherBill.Items.Add(LanauageManager.GetStringByKey("87882"));
            cmbCasherBill.Items.Add(LanauageManager.GetStringByKey("87894"));
            cmbCasherBill.SelectedItem = LanauageManager.GetStringByKey("87882");
        }
        private void InitPrinName()
        {
            try
            {
                // If listing the printers throws, a message box is shown and the combo box stays
                // empty, so a later save keeps the old printer name or stores an empty one.
                List<string> printList = LocalSystemPrinter.GetLocalPrinters();
                foreach (var item in printList)
                {
                    cmbNextBellPrint.Items.Add(item);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.ShowMyMessageBox(LanauageManager.GetStringByKey("142404"), LanauageManager.GetStringByKey("2122"));
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsClockOrMove)
            {
                gbName.Header = LanauageManager.GetStringByKey("358976");
            }
            switch (this.settingType)
            {
                case SettingType.setRoomArea:
                    {
                        // With a stored setting, the controls show its values; without one, every
                        // combo box goes back to its first choice and the check box is cleared.
                        if (RoomAreaItemaModel.RoomAreaParameter != null)
                        {
                            // A stored count maps to index count minus one; for example, 3 selects
                            // index 2, the third entry.
                            int printCount = RoomAreaItemaModel.RoomAreaParameter.i_printer_amount.Value;
                            cmbPrintPageCount.SelectedIndex = printCount - 1;
                            // IndexOf returns -1 when the stored printer is not in the local list,
                            // which leaves no printer selected.
                            cmbNextBellPrint.SelectedIndex = cmbNextBellPrint.Items.IndexOf(RoomAreaItemaModel.RoomAreaParameter.v_printer_name);
                            // A printer type of 1 checks the box; any other value clears it.
                            cbNextBellPrintBill.IsChecked = RoomAreaItemaModel.RoomAreaParameter.i_printer_type.Value == 1 ? true : false;
                            // The stored page choice is used directly as the casher bill index,
                            // matching how btnSave_Click stores SelectedIndex.
                            cmbCasherBill.SelectedIndex = RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page.Value;
                        }
                        else
                        {
                            cmbPrintPageCount.SelectedIndex = 0;
                            cmbNextBellPrint.SelectedIndex = 0;
                            cbNextBellPrintBill.IsChecked = false;
                            cmbCasherBill.SelectedIndex = 0;
                        }
                        break;
                    }
                case SettingType.setGoodType:
                    {
                        // Uses the same mapping as the room area case, read from the goods type's
                        // print fields instead.
                        if (GoodTypeModel.GoodTypePrintModel != null)
                        {
                            int printCount = GoodTypeModel.GoodTypePrintModel.i_print_num.Value;
                            cmbPrintPageCount.SelectedIndex = printCount - 1;
                            cmbNextBellPrint.SelectedIndex = cmbNextBellPrint.Items.IndexOf(GoodTypeModel.GoodTypePrintModel.v_print_name);
                            cbNextBellPrintBill.IsChecked = GoodTypeModel.GoodTypePrintModel.i_is_print == 1 ? true : false;
                            cmbCasherBill.SelectedIndex = GoodTypeModel.GoodTypePrintModel.i_print_type.Value;
                        }
                        else
                        {
                            cmbPrintPageCount.SelectedIndex = 0;
                            cmbNextBellPrint.SelectedIndex = 0;
                            cbNextBellPrintBill.IsChecked = false;
                            cmbCasherBill.SelectedIndex = 0;
                        }
                        break;
                    }
            }

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            switch (this.settingType)
            {
                case SettingType.setRoomArea:
                    {
                        bool isOk = false;
                        // Stored with each record to tie the setting to this machine;
                        // ClockGoodsPrintWindow looks records up with the same value.
                        string macAddress = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                        if (RoomAreaItemaModel.RoomAreaParameter != null)
                        {
                            int printCount = 0;
                            // The count is parsed from the selected entry's text, and printCount
                            // stays 0 when that text does not parse as a whole number.
                            int.TryParse(cmbPrintPageCount.SelectedValue.ToString(), out printCount);
                            RoomAreaItemaModel.RoomAreaParameter.i_printer_amount = printCount;
                            // When no printer is selected, for example because the stored name was
                            // not found at load, the existing name is kept rather than cleared.
                            RoomAreaItemaModel.RoomAreaParameter.v_printer_name = cmbNextBellPrint.SelectedValue != null ? cmbNextBellPrint.SelectedValue.ToString() : RoomAreaItemaModel.RoomAreaParameter.v_printer_name;
                            RoomAreaItemaModel.RoomAreaParameter.i_printer_type = cbNextBellPrintBill.IsChecked.GetValueOrDefault() == true ? 1 : 0;
                            RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page = cmbCasherBill.SelectedIndex;
                            RoomAreaItemaModel.RoomAreaParameter.v_mac = macAddress;
                            RoomAreaItemaModel.RoomAreaParameter.i_operater_pk = PublicVariables.CurrentUser.pk;
                            RoomAreaItemaModel.RoomAreaParameter.v_operater = PublicVariables.CurrentUser.v_name;
                            // Type code 4 is the same one ClockGoodsPrintWindow passes when it
                            // reads room area settings, so the saved record is found there again.
                            RoomAreaItemaModel.RoomAreaParameter.i_type = 4;
                            isOk = HandManager.Instance.UpdateHandTypeParameter(RoomAreaItemaModel.RoomAreaParameter);
                        }
                        else
                        {
                            // No stored setting exists, so a new record is built and keyed by the
                            // room area's pk and name.
                            base_hand_type_parameter roomAreaPrint = new base_hand_type_parameter();
                            roomAreaPrint.i_hand_type_pk = RoomAreaItemaModel.RoomArea.pk;
                            roomAreaPrint.v_hand_type_name = RoomAreaItemaModel.RoomArea.v_name;
                            int printCount = 0;
                            int.TryParse(cmbPrintPageCount.SelectedValue.ToString(), out printCount);
                            roomAreaPrint.i_printer_amount = printCount;
                            // Convert.ToString gives an empty string when no printer is selected.
                            roomAreaPrint.v_printer_name = Convert.ToString(cmbNextBellPrint.SelectedValue);
                            roomAreaPrint.i_printer_type = cbNextBellPrintBill.IsChecked.GetValueOrDefault() == true ? 1 : 0;
                            roomAreaPrint.i_printer_selsect_page = cmbCasherBill.SelectedIndex;
                            roomAreaPrint.v_mac = macAddress;
                            roomAreaPrint.i_operater_pk = PublicVariables.CurrentUser.pk;
                            roomAreaPrint.v_operater = PublicVariables.CurrentUser.v_name;
                            roomAreaPrint.i_type = 4;
                            isOk = HandManager.Instance.AddHandTypeParameter(roomAreaPrint);
                        }
                        // The window closes only when the manager call succeeds; otherwise it
                        // stays open and keeps the edits.
                        if (isOk)
                        {
                            MessageBoxHelper.ShowMyMessageBox(LanauageManager.GetStringByKey("175766"),LanauageManager.GetStringByKey("2122"));
                            this.Close();
                        }
                        break;
                    }
                case SettingType.setGoodType:
                    {
                        bool isOk = false;
                        string macAddress = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                        // Goods type settings follow the same update-or-add split, using
                        // GoodTypePrintManagement and the goods type's print fields.
                        if (GoodTypeModel.GoodTypePrintModel != null)
                        {
                            int printCount = 0;
                            int.TryParse(cmbPrintPageCount.SelectedValue.ToString(), out printCount);
                            GoodTypeModel.GoodTypePrintModel.i_print_num = printCount;
                            GoodTypeModel.GoodTypePrintModel.v_print_name = cmbNextBellPrint.SelectedValue != null ? cmbNextBellPrint.SelectedValue.ToString() : GoodTypeModel.GoodTypePrintModel.v_print_name;
                            GoodTypeModel.GoodTypePrintModel.i_is_print = cbNextBellPrintBill.IsChecked.GetValueOrDefault() == true ? 1 : 0;
                            GoodTypeModel.GoodTypePrintModel.i_print_type = cmbCasherBill.SelectedIndex;
                            GoodTypeModel.GoodTypePrintModel.v_mac_address = macAddress;
                            GoodTypeModel.GoodTypePrintModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                            GoodTypeModel.GoodTypePrintModel.v_operator_name = PublicVariables.CurrentUser.v_name;

                            isOk = GoodTypePrintManagement.Instance.UpdateGoodTypePrint(GoodTypeModel.GoodTypePrintModel);
                        }
                        else
                        {
                            base_good_type_print goodPrint = new base_good_type_print();
                            int printCount = 0;
                            int.TryParse(cmbPrintPageCount.SelectedValue.ToString(), out printCount);
                            goodPrint.i_print_num = printCount;
                            goodPrint.i_good_type_pk = GoodTypeModel.GoodTypeModel.pk;
                            // A new goods type record needs SelectAreaInfoModel from the caller to
                            // supply its room area key.
                            goodPrint.i_room_area_pk = SelectAreaInfoModel.RoomArea.pk;
                            goodPrint.v_print_name = Convert.ToString(cmbNextBellPrint.SelectedValue);
                            goodPrint.i_is_print = cbNextBellPrintBill.IsChecked.GetValueOrDefault() == true ? 1 : 0;
                            goodPrint.i_print_type = cmbCasherBill.SelectedIndex;
                            goodPrint.v_mac_address = macAddress;
                            // Only the add path sets t_create_time; the update path leaves that
                            // field untouched.
                            goodPrint.t_create_time = DateTime.Now;
                            goodPrint.i_operater_pk = PublicVariables.CurrentUser.pk;
                            goodPrint.v_operator_name = PublicVariables.CurrentUser.v_name;

                            isOk = GoodTypePrintManagement.Instance.AddGoodTypePrint(goodPrint);
                        }
                        if (isOk)
                        {
                            MessageBoxHelper.ShowMyMessageBox(LanauageManager.GetStringByKey("175766"),LanauageManager.GetStringByKey("2122"));
                            this.Close();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Selects whether the window edits a room area setting or a goods type setting.
        /// </summary>
        public enum SettingType
        {
            setRoomArea, setGoodType
        }
    }
}
