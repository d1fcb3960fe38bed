/*
 * Shows why the software stayed locked. On load it maps the license status in
 * PublicVariables.CurrentLicenseData to a status message, fills in the agent telephone and the
 * registered shop name and code, and writes a log entry. Both buttons fetch the license again from
 * DataServerHelper.IServer for the current client station and store it back in
 * PublicVariables.CurrentLicenseData before closing, so code that runs after the window closes
 * sees the server's latest answer rather than the value that was displayed. A Deactivated status
 * also deletes the stored shop registration record while the window loads.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FunctionViews
{
    //一般提示框
    /// <summary>
    /// MessageTipView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageTipView : Window
    {
        public MessageTipView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // GetLicense runs before Close, so if the call throws, the window stays open.
            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
            this.Close();
        }

        /// <summary>
        /// Does exactly what the close button does, and sets no DialogResult, so the caller cannot
        /// tell which button was pressed.
        /// </summary>
        private void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
            this.Close();
        }

        /// <summary>
        /// 窗体加载时显示授权状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This default message is kept when no license data is loaded, and for any status the
            // switch leaves alone, such as TrialOut.
            String status = "解锁密钥不正确，功能锁定";
            String mark = "";
            String hostName = Environment.OSVersion.ToString();
            String serverName = Environment.MachineName;
            if (PublicVariables.CurrentLicenseData != null)
            {
                // Each case only picks the status text shown in labelStatus; the switch has no
                // default branch.
                switch (PublicVariables.CurrentLicenseData.LicenseStatus)
                {
                    case ELicenseStatus.Invalid:
                        status = "验证未通过，功能锁定";
                        mark = "";
                        break;
                    case ELicenseStatus.HardwareInvalid:
                        status = "没有读到终端ID，功能锁定";
                        mark = "";
                        break;
                    case ELicenseStatus.Expired:
                        status = "授权已到期，功能限制";
                        break;
                    case ELicenseStatus.SiteOver:
                        status = "没有读到终端ID，功能锁定";
                        mark = "";
                        break;
                    case ELicenseStatus.TrialOut:
                        break;
                    // Deactivated removes the locally registered shop record by its primary key pk
                    // as a side effect of loading; nothing is deleted when no record is returned.
                    case ELicenseStatus.Deactivated:
                        status = "验证已通过，功能锁定";
                        //删除系统注册的信息
                        sys_shop_reg_info m = SoftShopManagement.Instance.GetShopInfoModel();
                        if (null != m)
                        {
                            SoftShopManagement.Instance.DeleteShopInfo(m.pk);
                        }
                        break;
                    case ELicenseStatus.WaitForActive:
                        status = "验证未通过，功能锁定";
                        mark = "";
                        break;
                    case ELicenseStatus.Exceptioned:
                        status = "验证已通过，功能锁定";
                        mark = "";
                        break;
                }
            }

            //将提示信息显示到窗口上
            if (!string.IsNullOrEmpty(mark))
            {
                mark = "【提示信息：" + mark + "】";
            }
            labelStatus.Text = status;
            labelRemark.Text = "";
            // When no agent info is loaded, the telephone label keeps whatever the XAML sets.
            if (PublicVariables.CurrentAgentInfo != null)
            {
                labelTelphone.Content = PublicVariables.CurrentAgentInfo.AgentTelphone;
            }

            labelServer.Content = "South Zenraren System LTD";

            //获取当前门店信息
            sys_shop_reg_info model = SoftShopManagement.Instance.GetShopInfoModel();
            if (null != model)
            {
                lbShopTitle.Visibility = Visibility.Visible;
                lbShopName.Visibility = Visibility.Visible;
                lbShopName.Content = model.v_shop_name;  //门店名称

                lbTitle.Visibility = Visibility.Visible;
                lbShopInfo.Visibility = Visibility.Visible;
                lbShopInfo.Content = model.v_shop_no;  //门店编码
            }
            else
            {
                // Without a record, only the text is set to a placeholder; the visibility of these
                // labels is not changed, so they keep their XAML setting.
                lbShopName.Content = "无";  //门店名称
                lbShopInfo.Content = "无";  //门店编码
            }

            // A message log entry is written on every load, whatever the license status, with 0 as
            // the last argument.
            SystemLogger.InsertLoggerToSystem(Constants.Message, "软件解锁失败，查看失败原因", 0);

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down, which this handler ensures; it lets
            // the user move the window by dragging anywhere on it.
            this.DragMove();
        }
    }
}
