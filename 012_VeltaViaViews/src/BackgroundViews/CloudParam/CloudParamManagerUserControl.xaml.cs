/*
 * Routes clicks from the control's buttons by the sender's Name: two names open a modal window
 * owned by PublicVariables.CurrentWindow, one calls WebServiceManager.OpenWebBackstage, and any
 * other name shows an error. On load it collapses the CloudParamSetting element.
 */
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules;
using VeltaVia.Views.BackgroundViews.CloudParam.CloudParamParameterSetting;
using VeltaVia.Views.BackgroundViews.CloudParam.UploadBaseData;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.CloudParam
{
    /// <summary>
    /// CloudParamManagerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CloudParamManagerUserControl : UserControl
    {
        public CloudParamManagerUserControl()
        {
            InitializeComponent();
           
        }

  
        /// <summary>
        /// One click handler serves several buttons, so each button's x:Name in the XAML must match
        /// a case label exactly; a sender that is not a ZenrarenButtonEx is ignored.
        /// </summary>
        private void kiosubtn_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;
            if (button == null)
            {
                return;
            }
            string nameS = button.Name;
            switch (nameS)
            {
                //云参数设置
                case "CloudParamSetting":
                    CloudParamWindow cloudParamWindow = new CloudParamWindow();
                    // With Owner set, the dialog stays above the current main window, and
                    // ShowDialog blocks here until the user closes it.
                    cloudParamWindow.Owner = PublicVariables.CurrentWindow;
                    cloudParamWindow.ShowDialog();
                    break;
                //云基础资料信息同步
                case "CloudParamInfoSynchronous":
                    UploadBaseDataWindow uploadBaseDataWindow = new UploadBaseDataWindow();
                    uploadBaseDataWindow.Owner = PublicVariables.CurrentWindow;
                    uploadBaseDataWindow.ShowDialog();
                    break;
                case "OpenWebBack":
                    WebServiceManager.OpenWebBackstage();
                    break;
                default:
                  // A button wired to this handler whose name has no case shows a generic error
                  // instead of doing nothing.
                  MessageBoxHelper.ShowError("未知应用异常");
                    break;
            }
        }

        /// <summary>
        /// 加载时隐藏右侧菜单
        /// </summary>
        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            paramSettingCtrl();
        }

        /// <summary>
        /// 隐藏右侧菜单
        /// </summary>
        private void paramSettingCtrl()
        {
            // Collapsed removes the element from layout rather than only hiding it, so
            // neighbouring controls take over its space.
            CloudParamSetting.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
