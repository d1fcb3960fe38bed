/*
 * Shows and saves the line-up settings of the front desk. view_Loaded fills the printer list
 * first, then reads each stored setting into the controls, keeping the loaded values in fields.
 * btnSave_Click compares the controls with those fields and writes back only the values that
 * changed, except the smart-lock and auto-load flags, which it always writes; then it closes the
 * window. Hand-card size, type display and call options go to device settings, while the printing
 * options go to general settings. The size buttons resize only the preview border BorderBut, and
 * sizes are stored only on save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;



namespace VeltaVia.Views.FrontDeskViews.BathCenterLineUp
{
    using ElmeVia.Modules.DeviceManager;
    using ElmeVia.Modules.ParameterSetting;
    using GarviTro.Common;
    using VeltaVia.Modules.SmartCabinetLock;
    using VeltaVia.Modules.StaticVariables;
    /// <summary>
    /// BathCenterLineUpConfig.xaml 的交互逻辑
    /// </summary>
    public partial class BathCenterLineUpConfigWinodw : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Each of these fields holds the value read in view_Loaded, so btnSave_Click can tell
        /// which settings changed and skip writing the rest.
        /// </summary>
        private int SelectHandTypeShow = 0;//选择手牌类型窗体显示
        private int retCheckCallAndRevocation = 0;//叫号和作废
        private int handWidth = 0;
        private int handHeight = 0;
        private string cmbPrinterNameRet = "";
        private int _RetRetformat = 0;
        private int RetPrint = 0;
        public BathCenterLineUpConfigWinodw()
        {
            SelectHandTypeShow = 0;
            retCheckCallAndRevocation = 0;
            handWidth = 0;
            handHeight = 0;
            cmbPrinterNameRet = "";
            _RetRetformat = 0;
            RetPrint = 0;
            InitializeComponent();
        }
        /// <summary>
        /// 页面载入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void view_Loaded(object sender, RoutedEventArgs e)
        {
            // 获取本地打印机信息
            LoadPrinterInfo();
            // The two entries are fixed, and their positions matter: the print format is stored as
            // the selected index, 0 or 1, not as the text.
            cmbLineUpFormat.Items.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(87882));
            cmbLineUpFormat.Items.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(87894));
            cmbLineUpFormat.SelectedItem = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(87882);
            //1.手牌类型选项
            string SHandTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_hand_type_show);
            // Only null is skipped here, so a stored value must be integer text, or int.Parse
            // throws and the rest of the loading stops.
            if (SHandTypeShow != null)
            {
                SelectHandTypeShow = int.Parse(SHandTypeShow);
                // Setting IsChecked in code does not raise Click, so
                // TzxCheckBoxSelectTypeShow_Click does not run here.
                TzxCheckBoxSelectTypeShow.IsChecked = SelectHandTypeShow == 1;
            }

            // 手牌打印大小宽度
            string strloadText = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_line_up_width);
            // An empty or missing width leaves handWidth at 0, and BorderBut then gets width 0
            // below.
            if (!string.IsNullOrEmpty(strloadText))
            {
                handWidth = int.Parse(strloadText);
                TzxDecmalTextBoxExWidth.Text = strloadText;
            }
            // 手牌打印大小高度
            string strPrintLineUploadText = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_line_up_height);
            if (!string.IsNullOrEmpty(strPrintLineUploadText))
            {
                handHeight = int.Parse(strPrintLineUploadText);
                TzxDecmalTextBoxExHeight.Text = strPrintLineUploadText;
            }
            // The preview border takes the stored size, and the integer division gives a pill
            // shape; for example, a height of 36 gives a radius of 18, and 35 gives 17.
            BorderBut.Width = handWidth;
            BorderBut.Height = handHeight;
            BorderBut.CornerRadius = new CornerRadius(handHeight / 2);
          

            //4,叫过号可作废取消设置－可过号后再叫
            string strretCheckCallAndRevocation = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                FrontOfficeParameterSetting.i_line_up_call_and_revocation);
            if (strretCheckCallAndRevocation != null)
            {
                retCheckCallAndRevocation = int.Parse(strretCheckCallAndRevocation);
                tzxCheckCallAndRevocation.IsChecked = int.Parse(strretCheckCallAndRevocation) == 1;
            }
            //叫号员登陆自动载入
            string strAutomaticLoead = EfConstantHelper.GeXYPDLoginInfoAutomaticLoead();
            // The flag counts as on only when it equals the same looked-up string that
            // btnSave_Click writes when the box is checked.
            tzxCheckAutomaticLoead.IsChecked = strAutomaticLoead == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684);
            decimal SmartLockPrice;
            SmartLockPrice = 0;
            // Only the returned bool is used here; the price output is ignored.
            bool HasOpenSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out SmartLockPrice);
            if (HasOpenSmartLock)
            {
                TzxCheckBoxAutoReadHandInfo.Visibility = Visibility.Visible;

                string retSmartCa = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.
                    i_hand_open_self_motion_deal_smart_lock);
                // Any stored value other than the looked-up "on" string, including null, leaves
                // the box unchecked.
                if (retSmartCa == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
                {
                    TzxCheckBoxAutoReadHandInfo.IsChecked = true;
                }
                else
                {
                    TzxCheckBoxAutoReadHandInfo.IsChecked = false;
                }
            }
            else
            {
                TzxCheckBoxAutoReadHandInfo.IsChecked = false;
                // Hidden keeps the checkbox's layout space, unlike the Collapsed state used for
                // ButtonHandType.
                TzxCheckBoxAutoReadHandInfo.Visibility = Visibility.Hidden;
            }

            //是否自动打印排队
            string retPrintSet = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.
            FrontOfficeParameterSetting.i_print_line_up);
            if (retPrintSet != null)
            {
                RetPrint = int.Parse(retPrintSet);
                TzxCheckBoxPrintLineUp.IsChecked = int.Parse(retPrintSet) == 1;
            }
            cmbPrinterNameRet = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strLineUpPrintName);
            // A stored printer name is selected only if the list from LoadPrinterInfo holds it;
            // btnSave_Click later writes a printer only when an item is selected.
            if (cmbPrinterNameRet != null && cmbPrinterNameRet.Length > 0)
            {
                cmbPrinterName.SelectedItem = cmbPrinterNameRet;
            }
            else
            {
                // 默认设置成第一个
                cmbPrinterName.SelectedIndex = 0;
                // When the printer list is empty, there is no item to select, and nothing is
                // stored.
                if (cmbPrinterName.SelectedItem != null)
                {
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                    SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strLineUpPrintName, cmbPrinterName.SelectedItem.ToString());
                    cmbPrinterNameRet = cmbPrinterName.SelectedItem.ToString();
                }
            }
            string ret = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                i_PrintLineUpformat);
            if (ret != null)
            {
                _RetRetformat = int.Parse(ret);
                cmbLineUpFormat.SelectedIndex = _RetRetformat;
            }
        }

        /// <summary>
        /// 获取本地打印机的信息
        /// </summary>
        private void LoadPrinterInfo()
        {
            try
            {
                //获取本地打印机的信息
                List<string> list_printers = LocalSystemPrinter.GetLocalPrinters();
                foreach (string printer in list_printers)
                {
                    cmbPrinterName.Items.Add(printer);
                }
            }
            catch (Exception)
            {
                // If printer enumeration fails, the user is told through a message box and the
                // printer list stays as far as it got, possibly empty.
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(
                    rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(142404), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
            }
        } 

        //选择手牌类型弹出窗体
        private void TzxCheckBoxSelectTypeShow_Click(object sender, RoutedEventArgs e)
        {
            //1.判断是第一种还是第二种类型
            if (TzxCheckBoxSelectTypeShow.IsChecked.GetValueOrDefault())
            {
                // The button that opens the hand-card type dialog shows only while the option is
                // checked.
                ButtonHandType.Visibility = Visibility.Visible;
                return;
            }
            //2,第一种
            ButtonHandType.Visibility = Visibility.Collapsed;
        }

        private void ButtonHandType_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal and owned by the current main window, so this window waits until
            // it closes.
            var Hand = new VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting.SelectTypeSetting();
            Hand.Owner = PublicVariables.CurrentWindow;
            Hand.ShowDialog();
        }

        // 保存设置
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 1,处理手牌类型选项
            int checkedValue = TzxCheckBoxSelectTypeShow.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (checkedValue != SelectHandTypeShow)
            {
                SelectHandTypeShow = checkedValue;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_hand_type_show, checkedValue+"");
            }

            //4,叫过号可作废取消设置－可过号后再叫

            int reCheckCallAndRevocation = tzxCheckCallAndRevocation.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reCheckCallAndRevocation != retCheckCallAndRevocation)
            {
                retCheckCallAndRevocation = reCheckCallAndRevocation;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_line_up_call_and_revocation,
                    reCheckCallAndRevocation + "");
            }
            // 保存手牌打印大小
            int newHandWidth;
            // Text that is not a whole number, such as "" or "12.5", falls back to the loaded
            // width, so nothing is written for it.
            if (!int.TryParse(TzxDecmalTextBoxExWidth.Text.Trim(), out newHandWidth)) newHandWidth = handWidth;
            if (newHandWidth != handWidth)
            {
                handWidth = newHandWidth;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_line_up_width, newHandWidth + "");
            }
            // 保存手牌打印大小
            int newHandHeight;
            // The same fallback applies to the height, such as "abc", which keeps handHeight and
            // skips the write.
            if (!int.TryParse(TzxDecmalTextBoxExHeight.Text.Trim(), out newHandHeight)) newHandHeight = handHeight;
            if (newHandHeight != handHeight)
            {
                handHeight =  newHandHeight;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_line_up_height, newHandHeight + "");
            }
            //自动读取智能柜格子号
            decimal SmartLockPrice;
            SmartLockPrice = 0;
            bool HasOpenSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out SmartLockPrice);
            // The auto-read option is saved only while a smart lock is enabled, and it is written
            // whether or not it changed.
            if (HasOpenSmartLock)
            {
                TzxCheckBoxAutoReadHandInfo.Visibility = Visibility.Visible;

                int AutoReadHandInfo = TzxCheckBoxAutoReadHandInfo.IsChecked.GetValueOrDefault() ? 1 : 0;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal_smart_lock, AutoReadHandInfo.ToString());
            }

            //是否自动打印排队设置
            int reTprintset = TzxCheckBoxPrintLineUp.IsChecked.GetValueOrDefault() ? 1 : 0;
            // The comparison uses the value read at load; RetPrint is not updated, since the
            // window closes after saving.
            if (reTprintset != RetPrint)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.
                    FrontOfficeParameterSetting.i_print_line_up, reTprintset + "");
            }

            // 排队打印
            if (cmbPrinterName.SelectedItem != null && cmbPrinterNameRet != cmbPrinterName.SelectedItem.ToString())
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strLineUpPrintName, cmbPrinterName.SelectedItem.ToString());
            }

            //打印格式
            if (_RetRetformat != cmbLineUpFormat.SelectedIndex)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_PrintLineUpformat, cmbLineUpFormat.SelectedIndex.ToString());
            }
            // The auto-load flag is always written, as one of two looked-up strings; the first is
            // the one view_Loaded treats as checked.
            EfConstantHelper.SetXYPDLoginInfoAutomaticLoead(tzxCheckAutomaticLoead.IsChecked.GetValueOrDefault() ? rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684) :
                rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482));
            // Closing comes after all writes, so every change made in this save is already stored.
            Close();
        }

        /// <summary>
        /// 修改尺寸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSize_Click(object sender, RoutedEventArgs e)
        {
            double newWidth, newHeight;
            // Both texts must parse; if either fails, the preview stays as it was.
            if (!double.TryParse(TzxDecmalTextBoxExWidth.Text, out newWidth) || !double.TryParse(TzxDecmalTextBoxExHeight.Text, out newHeight))
            {
                return;
            }
            BorderBut.Width = newWidth;
            BorderBut.Height = newHeight;
            // The cast binds to newHeight before the division, so a height of 35.8 becomes 35, and
            // the radius becomes 17.
            BorderBut.CornerRadius = new CornerRadius((int)newHeight / 2);
        }
        /// <summary>
        /// 恢复默认尺寸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonRecover_Click(object sender, RoutedEventArgs e)
        {
            // The text boxes get the default texts, but nothing is stored until btnSave_Click
            // compares them.
            TzxDecmalTextBoxExWidth.Text = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(15618);
            TzxDecmalTextBoxExHeight.Text = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(15628);
            BorderBut.Width = 173;
            BorderBut.Height = 36;
            // A radius of 18 is half of the default height of 36, which keeps the same pill shape
            // as the other resize paths.
            BorderBut.CornerRadius = new CornerRadius(18);
        }
    }
}
