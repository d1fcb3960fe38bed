/*
 * Connects the module panel's click callback when the control loads, then sends each clicked
 * module to a dialog or an action chosen by its ModuleName string. On load it also removes the
 * module titled "云端数据上传" from the panel when WebServiceManager reports that uploading is not
 * allowed. moduleClicked is one switch. Most cases build a window, make
 * PublicVariables.CurrentWindow its Owner, and block in ShowDialog until the window closes.
 * Several cases first refresh shop info through IServer, and a few call static helpers instead of
 * opening a dialog. Any name that no case matches falls to default, which only shows a message
 * box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.SystemManagement
{
    using VeltaVia.Views.BackgroundViews.GuestRoomControls;
    using VeltaVia.Modules.StaticVariables;
    using GarviTro;
    using System.Windows.Media.Effects;
    using System.Xml.Linq;
    using VeltaVia.Modules.RegisterSoft;
    
    /// <summary>
    /// 系统维护用户控件 酒店前台
    /// </summary>
    public partial class SystemManagerUserControl_KF : UserControl
    {
        public SystemManagerUserControl_KF()
        {
            // The named parts defined in XAML, such as moduleControlPanel, are only set after
            // InitializeComponent runs, so UserControl_Loaded relies on this call having completed
            // first.
            InitializeComponent();
        }

        #region 构造习题

        /// <summary>
        /// 加载在后台横卷用户控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //模块点击事件绑定
            CardPannelControl.ModuleClickHandle moduleClickedEvent = moduleClicked;
            // Plain assignment replaces whatever callback the panel held before, so moduleClicked
            // stays the only receiver even if Loaded fires again after the control is re-added to
            // the visual tree.
            this.moduleControlPanel.ModuleClickedEvent = moduleClickedEvent;

            //是否允许上云
            if (!ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload())
            {
                //移除云端数据上传模块
                var model = moduleControlPanel.ModuleControls.FirstOrDefault(p=>p.ModuleTitle== "云端数据上传");
                // FirstOrDefault returns null when no module has exactly that title, for example
                // after an earlier Loaded already removed it, so the check avoids calling Remove
                // with null; only the first match is removed.
                if (model!=null) 
                {
                    moduleControlPanel.ModuleControls.Remove(model);
                }
            }
           
        }
        //模块实现
        void moduleClicked(ModuleItem moduleItem)
        {
            // A click that carries no item is ignored, so nothing below needs to guard moduleItem.
            if (moduleItem == null) return;
            // Cases compare the exact string, so "01" would not match "1" and would fall through
            // to default; the order of the cases has no effect.
            switch (moduleItem.ModuleName)
            {
                #region 1-4：公司、操作员、权限：
                case "1" :
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Company.CompanyWindow();
                        // Setting Owner before ShowDialog keeps the dialog tied to the current
                        // main window, and ShowDialog does not return until the user closes it.
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "2":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Operator.OperatorDataWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "3":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Authority.AuthorityManagerWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "12":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Authority.AuthorityManagerWindow_HT();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "13":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Authority.AuthorityManagerWindow_QT();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "11":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Authority.AuthorityManagerWindow_KF();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "10":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Authority.AuthorityManagerWindow_ZF();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                #endregion
                // Follows the same pattern as the other dialogs, with a different variable name.
                case "5"://值班
                    {
                        var operatingWindow = new VeltaVia.Views.BackgroundViews.SystemManagement.Operator.OperatingWindow();
                        operatingWindow.Owner = PublicVariables.CurrentWindow;
                        operatingWindow.ShowDialog();
                    }
                    break;
                case "6":
                    {
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.SysParameterSettingWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;

                // Shows the same notice as default and returns straight away, so module "7" never
                // opens anything.
                case "7":
                    {
                        MessageBoxHelper.Show("功能正在开发中 , 请联系开发商 !", "提示信息");
                        return;

                    }
                case "8":    //#5不同门店设置
                    {
                        // This refresh is not wrapped in a try block, so if GetShopInfo throws,
                        // the exception leaves moduleClicked and the settings window never opens.
                        QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();
                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.DeviceParameterSettingWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;

                case "9":    //#6机顶盒设置
                    {
                        // Unlike case "8", a failed shop info refresh is swallowed here, so the
                        // dialog still opens.
                        try
                        {
                            QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();
                        }
                        catch
                        {

                        }


                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.DeviceParameterSettingWindowSD();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();

                    }
                    break;

                case "18":    //#7
                    {
                        // Same swallowed refresh as case "9", followed by a different settings
                        // window.
                        try
                        {
                            QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();
                        }
                        catch
                        {

                        }

                        var dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.DeviceParameterSettingWindowOther();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();

                        // Return ends the method exactly as break would, because no code follows
                        // the switch.
                        return;

                    }

                case "14":   //#5广播设置
                    {
                        // Opens the window directly with no shop info refresh first.
                        VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.BroadcastParameterSettingsWindow dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.BroadcastParameterSettingsWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog(); 
                    }
                    break;
                #region 25-26-27：初始化、数据库、日志：
                case "25":
                    {
                        // Opens the initialization window owned by the main window; like the other
                        // dialogs, control returns here only after it closes.
                        var dbInit = new VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.SystemInitializeWindow();
                        dbInit.Owner = PublicVariables.CurrentWindow;
                        dbInit.ShowDialog();
                    }
                    break;
                case "26":
                    {
                        VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.DBManagerWindow sysLog = new VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.DBManagerWindow();
                        sysLog.Owner = PublicVariables.CurrentWindow;
                        sysLog.ShowDialog();
                    }
                    break;
                case "27":
                    {
                        VeltaVia.Views.BackgroundViews.SystemManagement.SysLog.SysLogWindow sysLog = new VeltaVia.Views.BackgroundViews.SystemManagement.SysLog.SysLogWindow();
                        sysLog.Owner = PublicVariables.CurrentWindow;
                        sysLog.ShowDialog();
                    }
                    break;
                #endregion

                case "15":    // 软件注册
                    {
                        // The refresh runs before the flag is set and before the window is built,
                        // and nothing catches it, so a failure here leaves the flag unchanged and
                        // shows no window.
                        QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();//更新门店信息
                        // The static flag is set before SoftRegisterWindow is constructed, so it
                        // is already in place for anything the window reads while it is being
                        // built or shown.
                        ZenrarenRegisterHelper.m_bTypeMainInvoke = true;
                        VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister.SoftRegisterWindow dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister.SoftRegisterWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "16":    //服务站
                    {

                        // Opens the site window with no server call beforehand.
                        VeltaVia.Views.BackgroundViews.SystemManagement.SiteManager.SiteManageWindow dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.SiteManager.SiteManageWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;


                case "17":  //支付配置
                    {
                        // The uncaught refresh means a GetShopInfo failure stops the payment
                        // window from opening, as in case "8".
                        QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();
                        VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.TzxPaymentInfoWindow dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.TzxPaymentInfoWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "38":  //北京支付配置
                    {
                        // This opens the other payment window through ZenrarenPayManager instead of
                        // building a dialog here, so no Owner is set in this method.
                        Modules.TzxPayManager.TzxPayManager.showElsePaymentWindow();
                    }
                    break;
                case "19":  //关于
                    {
                        VeltaVia.Views.BackgroundViews.SystemManagement.About.AboutUsWindow dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.About.AboutUsWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "20":
                    {
                        VeltaVia.Views.BackgroundViews.SystemManagement.Cloud.ValueAddedServerWindow dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.Cloud.ValueAddedServerWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "22":
                    {
                        // No window is created or owned here; the update helper is called directly
                        // with false.
                        Modules.UpdateManager.VersionHelper.StartUpdateApp(false);
                    }
                    break;
                case "23":
                    {
                        // Opens the guide owned by the main window, like the other dialogs.
                        VeltaVia.Views.BackgroundViews.SystemManagement.UserGuide.UserGuideView dialog = new VeltaVia.Views.BackgroundViews.SystemManagement.UserGuide.UserGuideView();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "21":
                    {
                        // This is the module whose tile may already have been removed in
                        // UserControl_Loaded, but a click routed here still opens the upload
                        // window.
                        VeltaVia.Views.BackgroundViews.CloudParam.UploadBaseData.UploadBaseDataWindow dialog = new VeltaVia.Views.BackgroundViews.CloudParam.UploadBaseData.UploadBaseDataWindow();
                        dialog.Owner = PublicVariables.CurrentWindow;
                        dialog.ShowDialog();
                    }
                    break;
                case "24":
                    {
                        // Calls a static helper on WebServiceManager, so no dialog, Owner or
                        // ShowDialog is involved.
                        ElmeVia.Modules.WebManager.WebServiceManager.OpenWebBackstage();
                    }
                    break;
                default:
                    {
                        // Catches every ModuleName that no case lists and only shows the notice;
                        // the break leaves the switch.
                        MessageBoxHelper.Show("功能正在开发中 , 请联系开发商 !", "提示信息");
                        break;
                    }
            }
        }

        #endregion
    }
}
