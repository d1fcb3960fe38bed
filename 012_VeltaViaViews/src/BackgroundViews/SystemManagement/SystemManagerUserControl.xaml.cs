/*
 * Acts as the system-management menu: one click handler takes every menu button's click and, by
 * the button's name, opens the matching settings, authority, database, log, registration, payment
 * or about dialog as a modal child of the current main window, or starts an update or a help page.
 * When the control loads, SetMenuVisibility shows or hides buttons according to
 * PublicVariables.CurrentVersion.CurrentSoftVersion. That same version value also picks the page
 * the help button opens. The control keeps no fields of its own; any shared state lives in
 * PublicVariables and the static helpers it calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using FenteTia.Controls.Buttons;
using QuaviNex.Core;
using GarviTro.VersionManager;
using VeltaVia.Modules.RegisterSoft;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Modules.UpdateManager;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using VeltaVia.Views.BackgroundViews.SystemManagement.About;
using VeltaVia.Views.BackgroundViews.SystemManagement.Authority;
using VeltaVia.Views.BackgroundViews.SystemManagement.Cloud;
using VeltaVia.Views.BackgroundViews.SystemManagement.Company;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using VeltaVia.Views.BackgroundViews.SystemManagement.SiteManager;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using VeltaVia.Views.BackgroundViews.SystemManagement.SysLog;
using VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment;
using VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement
{
    /// <summary>
    /// SystemManagerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SystemManagerUserControl : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the XAML tree and sets the named button fields that
        /// SetMenuVisibility uses; those fields are null until this call has run.
        /// </summary>
        public SystemManagerUserControl()
        { 
            this.InitializeComponent();
        }

        #region 点击事件处理

        /// <summary>
        /// Every menu button shares this handler. Each dialog branch blocks on ShowDialog until the
        /// user closes that window, so the handler returns only after the dialog has closed.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only ZenrarenButtonEx senders are handled. Any other sender returns quietly.
            var tmpbtn = sender as ZenrarenButtonEx;
            if (tmpbtn == null)
                return;
            var btnName = tmpbtn.Name;

            // Dispatch is keyed on the button's x:Name, so a name in the XAML and its case label
            // must match exactly. Any name without a case here falls through to the default
            // branch and shows the "window not found" message.
            switch (btnName)
            {
                case "CompanyInfoBtn":
                    {
                        // Owner is set to the main window before ShowDialog so that the modal
                        // dialog belongs to it and stays above it; most branches below repeat this
                        // create, set owner, show sequence.
                        var wnd = new CompanyWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "OperatingBtn":
                    {
                        var wnd = new OperatorDataWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                // The four authority variants below follow the same pattern. OperatorAuthBtnKF and
                // OperatorAuthBtnZF start collapsed in SetMenuVisibility, so their branches can
                // only be reached for versions that make them visible.
                case "OperatorAuthBtn":
                    {
                        var wnd = new AuthorityManagerWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "OperatorAuthBtnHouTai":
                    {
                        var wnd = new AuthorityManagerWindow_HT();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "OperatorAuthBtnQianTai":
                    {
                        var wnd = new AuthorityManagerWindow_QT();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "OperatorAuthBtnKF":
                    {
                        // SetMenuVisibility makes this button visible only for Vip3_0_YYT.
                        var wnd = new AuthorityManagerWindow_KF();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "OperatorAuthBtnZF":
                    {
                        // SetMenuVisibility makes this button visible only for Vip3_0_JYZ,
                        // Vip3_0_MAOHUO and Vip3_0_YYT.
                        var wnd = new AuthorityManagerWindow_ZF();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "OperatorBtn":
                    {
                        var wnd = new OperatingWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "MovePrintParameterBtn":
                    {
                        // The object initializer sets Owner and IsClockOrMove before ShowDialog.
                        // SetMenuVisibility shows this button only for Vip3_0_JYZ, Vip3_0_MAOHUO
                        // and Vip3_0_YYT.
                        var window = new ClockPrintSettingsWindow { Owner = PublicVariables.CurrentWindow, IsClockOrMove = true };
                        window.ShowDialog();
                        break;
                    }
                case "SysParameterBtn":
                    {
                        var wnd = new SysParameterSettingWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "PrintParameterBtn":
                    {
                        // This branch shows the same message as the default branch, so the button
                        // opens no window. Only the message lookup passes fallback text; the
                        // caption lookup passes none.
                        MessageBoxHelper.Show(LanauageManager.GetStringByKey("PrototypeWindowA138", "未找到此窗体，请联系技术支持。"),
                           LanauageManager.GetStringByKey("ZenrarenMsgCaption"),
                           MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                    }
                case "HardwareParameterBtn":
                    {
                        try
                        {
                            // The shop-info refresh runs inside an empty catch, so any exception
                            // it throws is discarded and the dialog below still opens.
                            DataServerHelper.IServer.GetShopInfo();
                        }
                        catch
                        {
                        }

                        // SetMenuVisibility shows this button for Vip3_0, Vip3_0_JYZ and
                        // Vip3_0_MAOHUO, and collapses it for Vip3_0_KFXT and Vip3_0_HD.
                        var wnd = new DeviceParameterSettingWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "HardwareParameterBtnSD":
                    {
                        try
                        {
                            // This refresh works the same way: a failure is discarded before the
                            // dialog opens.
                            DataServerHelper.IServer.GetShopInfo();
                        }
                        catch
                        {
                        }

                        // SetMenuVisibility collapses this button only for Vip3_0_KFXT; for every
                        // other version it keeps its XAML visibility.
                        var wnd = new DeviceParameterSettingWindowSD();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "HardwareParameterBtnOther":
                    {
                        try
                        {
                            // This refresh works the same way: a failure is discarded before the
                            // dialog opens.
                            DataServerHelper.IServer.GetShopInfo();
                        }
                        catch
                        {
                        }

                        // SetMenuVisibility never changes HardwareParameterBtnOther, so its
                        // visibility comes from the XAML alone.
                        var wnd = new DeviceParameterSettingWindowOther();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();

                        break;
                    }
                case "SysInitializeBtn":
                    {
                        var wnd = new SystemInitializeWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "BackupDBBtn":
                    {
                        var wnd = new DBManagerWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();

                        break;
                    }
                case "SysLogBtn":
                    {
                        var wnd = new SysLogWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "SoftRegisterBtn":
                    {
                        //在店盟模式下，如果申请注册，预付款功能，会闪退。先更新一下门店信息，再执行申请注册操作。

                        try
                        {
                            DataServerHelper.IServer.GetShopInfo();
                        }
                        catch
                        {
                        }

                        // The static flag is set to true before the window is constructed, so
                        // anything that reads it while the window is built or shown sees true.
                        // This handler does not reset the flag after the dialog closes.
                        ZenrarenRegisterHelper.m_bTypeMainInvoke = true;
                        var wnd = new SoftRegisterWindow();

                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "SiteManageBtn":
                    {
                        var wnd = new SiteManageWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "ZenrarenPaymentInfoBtn":
                    {
                        // The payment info window goes through the same owner-and-modal sequence,
                        // and is referenced through its nested TzxPayment namespace.
                        TzxPayment.TzxPaymentInfoWindow wnd = new TzxPayment.TzxPaymentInfoWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "ZenrarenPaymentInfoElseBtn":
                    {
                        // No window or owner is created here; the static helper decides how its
                        // own window is shown.
                        Modules.TzxPayManager.TzxPayManager.showElsePaymentWindow();
                        break;
                    }
                case "AboutUsBtn":
                    {
                        var wnd = new AboutUsWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "BtnUpdateSoft":
                    {
                        // The update starts through VersionHelper with the argument false; no
                        // dialog is created in this branch.
                        VersionHelper.StartUpdateApp(false);
                        break;
                    }
                case "BtnValueAddedServer":
                    {
                        var wnd = new ValueAddedServerWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();
                        break;
                    }
                case "ReadMeBtn":
                    {
                        // The starting value is the same address as the Vip3_0 case. It is
                        // therefore also the page used for any version value that the switch below
                        // does not list.
                        string fileUrl = @"http://guide-files.example/guide/Z/Z1.html";
                        switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                        {
                            case SoftVersionType.Vip3_0:
                                fileUrl = @"http://guide-files.example/guide/Z/Z1.html";
                                break;
                            case SoftVersionType.Vip3_0_JYZ:
                                fileUrl = @"http://guide-files.example/guide/JZ/JZ1.html";
                                break;
                            case SoftVersionType.Vip3_0_KFXT:
                                fileUrl = @"http://guide-files.example/guide/K/K1.html";
                                break;
                            case SoftVersionType.Vip3_0_MAOHUO:
                                fileUrl = @"http://guide-files.example/guide/M/M1.html";
                                break;
                            case SoftVersionType.Vip3_0_YYT:
                                fileUrl = @"http://guide-files.example/guide/Y/Y1.html";
                                break;
                            case SoftVersionType.Vip3_0_HD:
                                fileUrl = @"http://guide-files.example/guide/H/H1.html";
                                break;
                        }
                        // The address chosen by the version switch goes straight to Process.Start.
                        // There is no try/catch here, so a launch failure propagates out of the
                        // click handler.
                        Process.Start(fileUrl);
                        break;
                    }
                case "CallBellParameterBtn":
                    {
                        // The window type is written out in full rather than shortened.
                        // SetMenuVisibility shows this button only for Vip3_0_JYZ, Vip3_0_MAOHUO
                        // and Vip3_0_YYT.
                        VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.BroadcastParameterSettingsWindow wnd = new VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.BroadcastParameterSettingsWindow();
                        wnd.Owner = PublicVariables.CurrentWindow;
                        wnd.ShowDialog();    
                        break;
                    }
                default:
                    {
                        // This branch runs for any button name that no case above matches,
                        // including a button added to the XAML without its own case.
                        MessageBoxHelper.Show(LanauageManager.GetStringByKey("PrototypeWindowA138", "未找到此窗体，请联系技术支持。"),
                           LanauageManager.GetStringByKey("ZenrarenMsgCaption"),
                           MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                    }
            }
        }

        #endregion

        #region 画面加载时的处理
        /// <summary>
        /// WPF raises Loaded again whenever the control is re-added to the visual tree, so
        /// SetMenuVisibility can run more than once for the same instance.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetMenuVisibility();
        }
        #endregion

        #region 菜单的可见性处理

        /// <summary>
        /// 根据登入的软件的种类设定其菜单的可见性
        /// </summary>
        private void SetMenuVisibility()
        {
            // These four buttons are collapsed first so that only versions which opt in show them.
            // Because of this reset, a repeated Loaded event applies their visibility afresh
            // instead of building on a previous pass.
            MovePrintParameterBtn.Visibility = Visibility.Collapsed;
            CallBellParameterBtn.Visibility = Visibility.Collapsed;

            OperatorAuthBtnKF.Visibility = Visibility.Collapsed;
            OperatorAuthBtnZF.Visibility = Visibility.Collapsed;

            // Buttons that no case names keep whatever visibility they already have. The switch
            // has no default branch, so an unlisted version ends with only the four reset buttons
            // collapsed. For example, Vip3_0_YYT makes KF, ZF, MovePrint and CallBell visible and
            // leaves HardwareParameterBtn untouched.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Vip3_0:
                    {
                        // For Vip3_0, only HardwareParameterBtn is changed, and the four reset
                        // buttons stay collapsed.
                        HardwareParameterBtn.Visibility = Visibility.Visible;
                        break;
                    }
                // Vip3_0_JYZ and Vip3_0_MAOHUO share one block. It shows the hardware, ZF
                // authority, move-print and call-bell buttons, while OperatorAuthBtnKF stays
                // collapsed.
                case SoftVersionType.Vip3_0_JYZ:
                case SoftVersionType.Vip3_0_MAOHUO:
                    {
                        HardwareParameterBtn.Visibility = Visibility.Visible;
                        OperatorAuthBtnZF.Visibility = Visibility.Visible;
                        MovePrintParameterBtn.Visibility = Visibility.Visible;   //上下钟设置
                        CallBellParameterBtn.Visibility = Visibility.Visible;
                        break;
                    }
                // Vip3_0_KFXT hides both the standard and the SD hardware buttons and leaves
                // HardwareParameterBtnOther as set in the XAML.
                case SoftVersionType.Vip3_0_KFXT:
                    {
                        HardwareParameterBtn.Visibility = Visibility.Collapsed;
                        HardwareParameterBtnSD.Visibility = Visibility.Collapsed;
                        break;
                    }
                case SoftVersionType.Vip3_0_YYT:
                    // Vip3_0_YYT is the only version that makes OperatorAuthBtnKF visible.
                    OperatorAuthBtnKF.Visibility = Visibility.Visible;
                    OperatorAuthBtnZF.Visibility = Visibility.Visible;
                    MovePrintParameterBtn.Visibility = Visibility.Visible;
                    CallBellParameterBtn.Visibility = Visibility.Visible;
                    break;
                case SoftVersionType.Vip3_0_HD:
                    {
                        // Vip3_0_HD collapses only the standard hardware button; the SD and Other
                        // variants keep their XAML visibility.
                        HardwareParameterBtn.Visibility = Visibility.Collapsed;
                        break;
                    }
            }
        }

        #endregion
    }
}
