/*
 * Shows and saves one on/off device setting under
 * FrontOfficeParameterSetting.i_allow_multiple_tables, stored as the text 1 or 0.
 */
using System.Windows;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.SparringFunction
{
    /// <summary>
    /// 陪打功能设定
    /// </summary>
    public partial class SparringSettingWindow : WindowBase
    {
        private int oldValue = 0;

        public SparringSettingWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var data = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_allow_multiple_tables);
            if (data != null)
            {
                // int.Parse throws on non-numeric text, and any value other than 1 shows
                // unchecked. When no value is stored, oldValue stays 0.
                oldValue = int.Parse(data);
                chkAllowMultipleTables.IsChecked = (oldValue == 1);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int newValue = chkAllowMultipleTables.IsChecked == true ? 1 : 0;

            // Writes only on change, so saving an unchanged checkbox stores nothing. This includes
            // an unchecked box when no value was stored.
            if (oldValue != newValue)
            {
                oldValue = newValue;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_allow_multiple_tables, oldValue.ToString());
            }

            this.Close();

        }
    }
}
