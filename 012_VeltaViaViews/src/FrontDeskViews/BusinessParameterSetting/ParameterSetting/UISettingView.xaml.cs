/*
 * Loads six per-device display settings for product buttons into this window's controls, lets the
 * user preview a button size, and writes back only the settings that changed. Window_Loaded reads
 * each setting with FrontOfficeParameterSetting.GetDeviceSettingForKey and caches the parsed
 * number in a matching curr_ field. SaveFontAndSize compares each control against its cached field
 * and calls SetDeviceSettingForKey only on a difference, so the comparison reflects stored values
 * only after Window_Loaded has filled the fields. btnSave_Click requires a width of at least 80
 * and a height of at least 40 before saving. It then logs the change with the current user's name
 * and number and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;

using System.Linq.Expressions;
using ElmeVia.Modules.ParameterSetting;

using GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// UISettingView.xaml 的交互逻辑
    /// </summary>
    public partial class UISettingView : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Each curr_ field holds the last value loaded from or saved to the device settings. Each
        /// stays 0 when its setting is absent, so a default shown in a control (a checked box,
        /// width 120, height 70) differs from 0 and is written on the first save.
        /// </summary>
        int curr_show_item_nameValue = 0;
        int curr_show_item_priceValue = 0;
        int curr_item_show_width = 0;
        int curr_item_show_height = 0;
        int curr_item_name_size = 0;
        int curr_item_price_size = 0;

        public UISettingView()
        {
            InitializeComponent();
        }
         void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loadDeviceTypeComboBox();
            //获取商品是否显示商品编号
            string itemNoValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_no);
            // A null result means the setting is absent. The box then defaults to checked while
            // the cached value stays 0, so saving without touching it stores 1. int.Parse throws
            // on stored text that is not an integer.
            if (itemNoValue != null)
            {
                curr_show_item_nameValue = int.Parse(itemNoValue);
                // Only the value 1 checks the box; 0 or any other number leaves it unchecked.
                this.ZenrarenCheckBoxShowItemNo.IsChecked = (curr_show_item_nameValue == 1);
            }
            else
            {
                this.ZenrarenCheckBoxShowItemNo.IsChecked = true;
            }
            //获取商品是否显示价格
            string itemPriceValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_price);
            if (itemPriceValue != null)
            {
                curr_show_item_priceValue = int.Parse(itemPriceValue);
                this.ZenrarenCheckBoxShowItemPrice.IsChecked = (curr_show_item_priceValue == 1);
            }
            else
            {
                this.ZenrarenCheckBoxShowItemPrice.IsChecked = true;
            }
            //商品按钮宽度
            string itemWidthValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_width);
            if (itemWidthValue != null)
            {
                curr_item_show_width = int.Parse(itemWidthValue);
                // The stored text is shown as read, while the cache holds its parsed integer.
                this.ZenrarenDecmalTextBoxExWidth.Text = itemWidthValue;
            }
            else
            {
                this.ZenrarenDecmalTextBoxExWidth.Text = "120";
            }
           
            //商品按钮高度
            string itemHeightValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_height);
            if (itemHeightValue != null)
            {
                curr_item_show_height = int.Parse(itemHeightValue);
                this.ZenrarenDecmalTextBoxExHeight.Text = itemHeightValue;
            }
            else
            {
                this.ZenrarenDecmalTextBoxExHeight.Text = "70";
            }
            //商品字体大小
            string itemNameFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_name_fontsize);
            // Font sizes have no fallback; when the setting is absent the combo box keeps whatever
            // text it already has and the cache stays 0.
            if (itemNameFontSize != null)
            {
                curr_item_name_size = int.Parse(itemNameFontSize);
                this.cbItemNameFontSize.Text = itemNameFontSize;
            }
            //商品价格字体大小
            string itemPriceFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_price_fontsize);
            if (itemPriceFontSize != null)
            {
                curr_item_price_size = int.Parse(itemPriceFontSize);
                this.cbItemPriceFontSize.Text = itemPriceFontSize;
            }
        }
         void loadDeviceTypeComboBox()
         {
             string deviceTypeValue = WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(WorkParamenterSetting.v_row_clock_type);
             switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
             {
                 case SoftVersionType.FlipV1_CutRoom:
                     break;
                 case SoftVersionType.Reserved:
                     break;
                 case SoftVersionType.FlipV3_Standard:
                     break;
                 case SoftVersionType.FlipVPro_Standard:
                     break;
                 case SoftVersionType.ScanCode_Standard:
                     break;
             }
         }
         void ButtonSize_Click(object sender, RoutedEventArgs e)
         {
             double width, height;
             // The || short-circuits, so height is not parsed when width fails. Either failure
             // leaves the preview unchanged.
             if (!double.TryParse(ZenrarenDecmalTextBoxExWidth.Text, out width) || !double.TryParse(ZenrarenDecmalTextBoxExHeight.Text, out height))
                 return;
             // Only the preview border is resized here; nothing is written to the settings until
             // Save.
             BorderBut.Width = width;
             BorderBut.Height = height;
             
         }

         void ButtonRecover_Click(object sender, RoutedEventArgs e)
         {
             // Restores the same 120 by 70 defaults that Window_Loaded falls back to, in both the
             // text boxes and the preview, without saving.
             this.ZenrarenDecmalTextBoxExWidth.Text = "120";
             this.ZenrarenDecmalTextBoxExHeight.Text = "70";
             this.BorderBut.Width = 120;
             this.BorderBut.Height = 70;
         }

         void btnSave_Click(object sender, RoutedEventArgs e)
         {
             // Casting InputValue to int drops the fraction, e.g. 79.9 becomes 79 and is rejected.
             // Width is checked first, so only the first failing limit is reported.
             int widthValue = (int)this.ZenrarenDecmalTextBoxExWidth.InputValue;
             if (widthValue < 80)
             {
                 FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("按钮宽度不能小于80", "提示");
                 return;
             }
             else
             {
                 int heightValue = (int)this.ZenrarenDecmalTextBoxExHeight.InputValue;
                 if (heightValue < 40)
                 {
                     FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("按钮高度不能小于40", "提示");
                     return;
                 }
                 else
                 {
                     // Logging and closing follow whether or not any setting was written or a
                     // write succeeded.
                     SaveFontAndSize();
                     string saveLogMessage= string.Format("所属用户:{0},操作员编号:{1} 对前台销售界面设置修改：", PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no);
                     SystemLogger.InsertLoggerToSystem("前台销售界面设置", saveLogMessage, 0);
                     this.Close();
                 }
             }

         }
         void SaveFontAndSize()
         {
             // Each write overwrites saveStatus, so the final message depends only on the last
             // write performed. When nothing changed it stays false and no message appears.
             bool  saveStatus = false;
             #region 商品显示编号
             // An indeterminate checkbox (IsChecked null) counts as unchecked and is stored as 0.
             int showItemNameValue = ZenrarenCheckBoxShowItemNo.IsChecked.GetValueOrDefault() ? 1 : 0 ;
             if (showItemNameValue != this.curr_show_item_nameValue )
             {
                 // The cache is updated before the write, so it holds the new value whatever
                 // SetDeviceSettingForKey returns. A second save in the same window then skips
                 // this key.
                 curr_show_item_nameValue = showItemNameValue;
                 saveStatus= FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_no, showItemNameValue.ToString());
             }
             #endregion
             #region 商品显示价格
             int showItemPrice = ZenrarenCheckBoxShowItemPrice.IsChecked.GetValueOrDefault() ? 1 : 0;
             if (showItemPrice != this.curr_show_item_priceValue)
             {
                 curr_show_item_priceValue = showItemPrice;
                 saveStatus = FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_price, showItemPrice.ToString());
             }
             #endregion
             #region 商品按钮宽度
             // Uses the same truncating cast as btnSave_Click, so the stored width is the one that
             // passed the 80 check.
             int showWidthValue = (int)ZenrarenDecmalTextBoxExWidth.InputValue;
             if (showWidthValue != this.curr_item_show_width)
             {
                 curr_item_show_width = showWidthValue;
                 saveStatus = FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_width, showWidthValue.ToString());
             }
             #endregion
             #region 商品按钮高度
             // Height follows the width pattern: the truncated value is compared with the cache
             // and written only when it differs.
             int showHeightValue = (int)ZenrarenDecmalTextBoxExHeight.InputValue;
             if (showHeightValue != this.curr_item_show_height)
             {
                 curr_item_show_height = showHeightValue;
                 saveStatus = FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_height, showHeightValue.ToString());
             }
             #endregion
             #region 商品名称字体大小设置
             // SelectionBoxItem holds the selected item's content, e.g. "16". Trim removes spaces
             // before int.Parse. With no item selected it is an empty string, so the stored size
             // is then left as it is.
             if (this.cbItemNameFontSize.SelectedItem != null)
             {
                 int nameFontSizeValue = int.Parse(this.cbItemNameFontSize.SelectionBoxItem.ToString().Trim());
                 if (nameFontSizeValue != this.curr_item_name_size)
                 {
                     curr_item_name_size = nameFontSizeValue;
                     saveStatus = FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_name_fontsize, nameFontSizeValue.ToString());
                 }
             }
             #endregion
             #region 商品价格字体大小设置
             if (this.cbItemPriceFontSize.SelectedItem != null)
             {
                 // The font-size combo boxes are handled the same way. A selection is needed
                 // before anything is written, and the selected content, e.g. " 14 ", is trimmed
                 // to "14" before parsing.
                 int priceFontSizeValue = int.Parse(this.cbItemPriceFontSize.SelectionBoxItem.ToString().Trim());
                 if (priceFontSizeValue != this.curr_item_price_size)
                 {
                     curr_item_price_size = priceFontSizeValue;
                     saveStatus=FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_price_fontsize, priceFontSizeValue.ToString());
                 }
             }
             #endregion

             // The success notice is shown with ShowWarning, and only when the last write
             // performed returned true.
             if (saveStatus)
             {
                 FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("前台销售界面设置保存成功!", "提示");
             }
         }

    }
}
