/*
 * Collects one line of advertising text in a dialog and returns it through public fields.
 * AdvertisingInfo gets the trimmed text and flag becomes true only when Save succeeds, so callers
 * read both after the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// AddAdvertisingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddAdvertisingWindow : WindowBase
    {
        public AddAdvertisingWindow()
        {
            InitializeComponent();
        }

        public bool flag = false;
        public string AdvertisingInfo = "";

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty, so nothing is returned.
            if (string.IsNullOrEmpty(this.ZenrarenTextBoxExRemark.Text.Trim()))
            {
                Xceed.Wpf.Toolkit.MessageBox.Show("请输入相应的内容！", "提示");
                return;
            }
            // flag is set only here; closing the window any other way leaves it false, telling the
            // caller to ignore AdvertisingInfo.
            flag = true;
            AdvertisingInfo = this.ZenrarenTextBoxExRemark.Text.Trim();
            Close();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.ZenrarenTextBoxExRemark.Text = "";
        }
    }
}
