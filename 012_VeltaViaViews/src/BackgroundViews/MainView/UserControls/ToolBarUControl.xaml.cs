/*
 * Builds the main window's top toolbar: it shows the current user's name, runs the shortcut
 * buttons that open dialogs, and handles exit, password change, feedback and update actions. On
 * load it starts a background task that reads the online version, the local version and the
 * ignored version. When the online version is not ignored, differs from the local one and
 * VersionHelper.CompareVersion accepts the pair, UpdateBtnShow reveals the update button on the UI
 * thread. VersionOnline and VersionLocal are shared between that task and btnUpdate_Click, which
 * reuses them to build its log message.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaviNex.Core;
using System.Windows.Threading;
using FenteTia.Controls.Buttons;
using VeltaVia.Models.Model;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.UpdateManager;
using ElmeVia.Models.Model;
using QuaviNex.Log;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder;
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.FunctionViews;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using VeltaVia.Views.BackgroundViews.SystemManagement.About;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// ToolBarUControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBarUControl : UserControl
    {
        /// <summary>
        /// The version fields start as empty strings so the IsNullOrEmpty check in btnUpdate_Click
        /// and the string formatting never see null, even if the background lookup has not
        /// finished.
        /// </summary>
        public ToolBarUControl()
        {
            VersionOnline = "";
            VersionLocal = "";
            InitializeComponent();
        }

        /// <summary>
        /// Written by the background task started in the Loaded handler and read by
        /// btnUpdate_Click; stays empty until the lookup ends, or when the server returns no model.
        /// </summary>
        private string VersionOnline;

        /// <summary>
        /// Local version from the client version model. It is filled by the background task, or
        /// filled on demand by btnUpdate_Click if it is still empty when the button is clicked.
        /// </summary>
        private string VersionLocal;

        /// <summary>
        /// 窗口加载时的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolBarUControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Exceptions thrown inside the background task below happen later on another
            // thread, so this catch only covers the synchronous setup above it.
            try
            {
                //初始化窗口控件的宽度
                this.Width = SystemParameters.WorkArea.Width;

                // An empty user name falls back to a fixed placeholder label; any other value is
                // shown as it is.
                zenrarenAccount.Content = PublicVariables.CurrentUser.v_name == "" ? "游客" : PublicVariables.CurrentUser.v_name;

                // TransformToAncestor throws if the window is null or is not an ancestor of
                // btnUpdate. Such an exception lands in the catch below and the version check is
                // then never started.
                Window window = Window.GetWindow(btnUpdate);
                Point location = btnUpdate.TransformToAncestor(window)
                                       .Transform(new Point(0, 0));

                // The task is started and not awaited, so Loaded returns at once and the network
                // and version lookups do not hold up the UI.
                Task.Factory.StartNew(() =>
                {
                    // The version lookups run on this background thread. UpdateBtnShow marshals
                    // the button change back to the UI thread.
                    VersionOnline = GetVersionOnline();

                    VersionLocal = VersionLocalGet();

                    // The ignored version is checked first, so it takes precedence: with online
                    // "2.1.0" and ignored "2.1.0", nothing is shown even if the local version is
                    // older.
                    string verignore = GetVersionIginore();

                    if (verignore == VersionOnline && !string.IsNullOrEmpty(VersionOnline))
                    {

                    }
                    else if (VersionOnline.ToLower() != VersionLocal.ToLower() && !string.IsNullOrEmpty(VersionOnline))
                    {
                        // The comparison with local is case-insensitive, so "2.1.0A" and "2.1.0a"
                        // count as equal. When they differ, the button appears only if
                        // CompareVersion returns true for the online/local pair.
                        bool flag = VersionHelper.CompareVersion(VersionOnline, VersionLocal);
                        if (!flag) return;
                        UpdateBtnShow();
                    }
                });
            }
            catch (Exception ex)
            {
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;


                LogHelper.WriteErrorLog(this.GetType(), "检查版本更新异常" + errorMsg, ex);
            }
        }

        private void UpdateBtnShow()
        {
            // UI elements belong to the dispatcher thread, so the change is queued there instead
            // of being made from the task. BeginInvoke returns without waiting, and Background
            // priority lets higher-priority UI work run first.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
            new Action(delegate ()
            {
                btnUpdate.Visibility = Visibility.Visible;
                // Activation is skipped when no main window has been registered.
                if(PublicVariables.CurrentWindow !=null)
                {
                    PublicVariables.CurrentWindow.Activate();
                }

            }));

           
        }

        /// <summary>
        /// 顶部按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OperateBtn_Click(object sender, RoutedEventArgs e)
        {
            // Several toolbar buttons share this handler. Anything that is not an ImageButton is
            // ignored.
            ImageButton currentBtn = sender as ImageButton;

            if (currentBtn == null) return;


            string code = currentBtn.FunctionCode;

            // The button's FunctionCode is checked against the operator's rights first. If the
            // check fails, the handler returns before any window opens.
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(code)) return;
            // The cases match the buttons' Name values from the XAML. A renamed button reaches no
            // case and does nothing.
            switch (currentBtn.Name)
            {
                case "btnAddMember":
                    {

                        MemberAddWindow v_Win = new MemberAddWindow("");
                        // Owning the dialog by the main window keeps it in front of that window.
                        // ShowDialog blocks here until the dialog closes.
                        v_Win.Owner = PublicVariables.CurrentWindow;
                        v_Win.ShowDialog();
                        break;
                    }
                case "btnAddGood":
                    {
                        CommodityProjectEdit v_Win = new CommodityProjectEdit();
                        v_Win.Owner = PublicVariables.CurrentWindow;
                        v_Win.ShowDialog();
                        break;
                    }
                case "btnAddProject":
                    {
                        AddServicesProject v_Win = new AddServicesProject();
                        v_Win.Owner = PublicVariables.CurrentWindow;
                        v_Win.ShowDialog();
                        break;
                    }
                case "btnMassTexting":
                    {
                        SmsGroupSendsWindow win = new SmsGroupSendsWindow();
                        win.Owner = PublicVariables.CurrentWindow;
                        win.ShowDialog();
                        break;
                    }
                case "btnTodayRemind":
                    {

                        break;
                    }
                case "btnRevenueStatistics":
                    {
                        BusinessDocumentsWindow v_Win = new BusinessDocumentsWindow();
                        v_Win.Owner = PublicVariables.CurrentWindow;
                        v_Win.ShowDialog();
                        break;
                    }
                case "btnCloudBackend":
                    {
                        // Opens the popup with more options instead of a window, so this case
                        // returns at once.
                        PopopMoreOntherInfo.IsOpen = true;

                        break;
                    }

                case "btnUpdateServiceStatus":
                    {
                        WebServiceManager.OpenWebBackstage();
                        break;
                    }
                case "btnOther":
                    {
                        DataServerHelper.IServer.GetShopInfo();
                        break;
                    }

            }



        }

        /// <summary>
        /// No Owner is set here, unlike the shortcut dialogs above.
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutUsWindow win = new AboutUsWindow();
            win.ShowDialog();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyPassword_Click(object sender, RoutedEventArgs e)
        {
            OperatorPwdReset wnd = new OperatorPwdReset();
            // The reset window receives the current user's account model before it is shown, so it
            // acts on the logged-in operator.
            wnd.m_AccountModel = PublicVariables.CurrentUser;
            wnd.ShowDialog();

        }

        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {

            // Nothing happens unless the user confirms with OK.
            if (MessageBoxHelper.Show("是否要退出" + PublicVariables.SoftClientName, "提示", MessageBoxButton.OKCancel))
            {
                try
                {
                    // The logout call is started asynchronously and the empty catch swallows any
                    // error, so a failing server call cannot stop the exit.
                    DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);

                }
                catch
                {
                }
                string tipMsgPattern = string.Format("{0}（{1}）通过退出系统按钮点击退出系统", PublicVariables.CurrentUser.v_name
                    , PublicVariables.CurrentUser.v_no);
                // The log entry has to be written before Environment.Exit, which ends the process
                // immediately, so no code after it runs.
                SystemLogger.InsertLoggerToSystem("退出系统", tipMsgPattern, 0);
                Environment.Exit(0);
            }

        }


        /// <summary>
        /// 获取最新版本号
        /// </summary>
        /// <returns></returns>
        private string GetVersionOnline()
        {
            string verOnline = "";
            // Returns an empty string when the server gives back no model. The caller's
            // IsNullOrEmpty checks then skip the update prompt.
            ServerVersionModel expend = UpdateHttpHelper.GetSoftVersionOnline();
            if (expend != null)
            {
                verOnline = expend.newest_version;
            }

            return verOnline;
        }

        /// <summary>
        /// 获取已忽略版本号
        /// </summary>
        /// <returns></returns>
        private string GetVersionIginore()
        {
            string verOnline = "";
            // Both this method and VersionLocalGet load the client version model on their own, so
            // each call reads it afresh.
            ClientVersionModel member = VersionHelper.GetClientVersionModel();
            if (member != null)
            {
                verOnline = member.ignoreversion;
            }

            return verOnline;
        }

        /// <summary>
        /// 本地当前的版本号
        /// </summary>
        /// <returns></returns>
        private string VersionLocalGet()
        {
            string verLocalGet = "";
            ClientVersionModel member = VersionHelper.GetClientVersionModel();
            if (member != null)
            {
                verLocalGet = member.ver;
            }
            return verLocalGet;
        }

        /// <summary>
        /// 更新按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // If the button is clicked before the background task has set VersionLocal, the local
            // version is read here so the log still names it. VersionOnline may still be empty at
            // that point.
            if (string.IsNullOrEmpty(VersionLocal))
            {
                VersionLocal = VersionLocalGet();
            }
            string logMsgPattern = String.Format("{0}（{1}）在{2}机器通过“更新”按钮更新系统，目标版本是{3}"
                                                             , PublicVariables.CurrentUser.v_name
                                                             , PublicVariables.CurrentUser.v_no
                                                             , VersionLocal
                                                             , VersionOnline
                                                         );
            SystemLogger.InsertLoggerToSystem("更新系统", logMsgPattern, 0);

            // Passes true to the update starter; btnCheckForUpdates_Click calls the same helper
            // with false.
            VersionHelper.StartUpdateApp(true);
        }

        private void btnMode_Click(object sender, RoutedEventArgs e)
        {
            // Opens the account options popup, whose items include password change and exit.
            PopopMoreAccount.IsOpen = true;
        }



        private void btnFeedback_Click(object sender, RoutedEventArgs e)
        {
            FeedbackView win = new FeedbackView();
            // The owner is set only when a main window is registered; otherwise the feedback
            // dialog opens with no owner.
            if (PublicVariables.CurrentWindow != null)
            {
                win.Owner = PublicVariables.CurrentWindow;
            }
            win.ShowDialog();
        }

        private void btnCheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            VersionHelper.StartUpdateApp(false);
        }
    }
}
