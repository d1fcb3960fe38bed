/*
 * Runs a login window that first gets a license from the local data service and then signs an
 * account in as a front or back station. The constructor queues StartLicenseTest(false), which
 * waits for the shared client station and begins an asynchronous license request answered in
 * LicenseGetEndCall. It also starts the startLicenseThread loop, which animates the loading text
 * and repeats the request until IsLoading is cleared. The login button calls LoginServer, then
 * Login on the dispatcher, which checks the MD5-hashed password, the license status and the
 * station mode. Login then starts the remote connection answered in LicenseServerLoginEndCall and
 * fills the static PublicVariables of two namespaces before the main window is shown.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.App;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using OperatorManager = GarviTro.BLL.SystemManagement.OperatorManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using QuaviNex.Log;
using VeltaVia.Modules.ServiceManager;
using System.ComponentModel;
using System.Windows.Interop;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using VeltaVia.Views.FunctionViews;
using GarviTro.Common;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using System.Threading.Tasks;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// Interaction logic for BackgroundLogin.xaml
    /// </summary>
    public partial class BackgroundLogin : Window
    {
        #region 需通知属性成员
        /// <summary>
        /// Raised through OnPropertyChanged; because the constructor makes this window its own
        /// DataContext, bindings to IconPath listen here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// 图标
        /// </summary>
        private string _iconPath = PathHelper.LogoIconPath;
        /// <summary>
        /// Starts from PathHelper.LogoIconPath; assigning a new path raises PropertyChanged so a
        /// bound image picks it up.
        /// </summary>
        public string IconPath
        {
            set
            {
                _iconPath = value;
                OnPropertyChanged(nameof(IconPath));
            }
            get { return _iconPath; }
        }
        #endregion
        //判断键盘是否弹出
        private Boolean showKeyBoard = false;
        //键盘输入状态：1 门店，2 账号，3 密码
        private int inputFlag = 1;

        //启动联网验证线程
        private bool threadRuning = false;
        //是否显示门店
        private bool isShowShop = false;
        //是否已经登录
        private bool isAlreadyRun = false;
        //获取许可失败次数
        private long loginCount = 0;
        //判断连接服务器是否已经判定失败
        private bool connectFailed = false;
        //获取许可次数
        private long loginLicenseCount = 0;

        //提示信息
        public string ToolTipStr = "";

        /// <summary>
        /// 判断是否需要启动服务器连接线程
        /// </summary>
        public bool AutoConnectionServer = true;

        #region 构造器重载
        /// <summary>
        /// Order matters: InitializeComponent must create the named panels before
        /// GetModuleVisibility and the license request touch them.
        /// </summary>
        public BackgroundLogin()
        {
            InitializeComponent();
            this.DataContext = this;
            Point transform = new Point(0.5, 0.8);
            // Plays the same call the keyboard toggle uses to hide the keyboard, from scale 1 to
            // 0, but with 1 as the last argument instead of 500, so the keyboard starts out hidden
            // without a visible shrink.
            VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(gridKeyBoard, transform, 1, 0, 1);

            GetModuleVisibility();

            //初始化数据并启动联网登录线程
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.StartLicenseTest(false);
            }));
        }

        /// <summary>
        /// The bool's value is never read: both true and false select the front station, overriding
        /// the choice GetModuleVisibility made from the FrontWindowState setting in the chained
        /// constructor.
        /// </summary>
        public BackgroundLogin(Boolean isFront) : this()
        {
            this.radioButtonFront.IsChecked = true;
        }
        #endregion
        /// <summary>
        /// 获取配置中登录窗口的展示信息
        /// </summary>
        private void GetModuleVisibility()
        {
            // Only the exact setting value "1" shows the shop field; a missing key or any other
            // value hides it and moves focus to the account box.
            String showShop = ConfigManager.Instance.GetSettingValueByKey("IsShowShop");
            this.isShowShop = showShop == "1";
            if (!this.isShowShop)
            {
                //获取门店隐藏
                this.WrapPanelShop.Visibility = Visibility.Collapsed;
                //将账号输入框获取焦点
                this.textBoxAccount.Focus();
                this.textBoxAccount.SelectAll();
            }
            else
            {
                //门店显示
                this.WrapPanelShop.Visibility = Visibility.Visible;
                //重新调整账号和密码的布局
                this.WrapPanelAccount.Margin = new Thickness(0, 3, 0, 0);
                // These margins are assigned only in the visible-shop branch, so hiding the shop
                // again after the settings dialog leaves them as they were.
                this.WrapPanelPwd.Margin = new Thickness(0, 3, 0, 0);
                //将门店输入框获取焦点
                this.textBoxShop.Focus();
            }


            // "0" selects the front station; any other value, including a missing key, selects
            // back. Because OnSettingClick calls this method again, a manual radio choice is
            // replaced by the saved setting after each settings dialog.
            String frontWindowState = ConfigManager.Instance.GetSettingValueByKey("FrontWindowState");
            if (frontWindowState == "0")
            {
                this.radioButtonFront.IsChecked = true;
            }
            else
            {
                this.radioButtonBack.IsChecked = true;
            }

            //将当前面板赋值给静态变量
            PublicVariables.CurrentBackgroundLoginWindow = this;
        }

        #region 登录窗口操作方法
        #region 窗口btn事件事件
        /// <summary>
        /// 参数设置对话框展示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSettingClick(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by this window and shown modally; the linkage-mode option is
            // hidden before it opens.
            LoginSettings loginSetting = new LoginSettings();
            loginSetting.Owner = this;
            loginSetting.rdbLinkageMode.Visibility = Visibility.Collapsed;


            // ShowDialog blocks until the dialog closes, so the next line re-reads any settings it
            // saved.
            loginSetting.ShowDialog();

            //重新获取一次配置的状态来研判哪些需要赋值
            this.GetModuleVisibility();
        }

        /// <summary>
        /// 窗口最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMinimizeClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            // Environment.Exit ends the whole process right after closing this window, even if
            // other windows are still open.
            this.Close();
            Environment.Exit(0);
        }

        /// <summary>
        /// 键盘打开和关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyboardClick(object sender, RoutedEventArgs e)
        {
            // showKeyBoard records which way the keyboard grid was last animated; the branches
            // play the same animation in opposite directions over 500.
            if (!showKeyBoard)
            {
                Point transform = new Point(0.5, 0.8);
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(this.gridKeyBoard, transform, 0, 1, 500);
                showKeyBoard = true;
            }
            else
            {
                showKeyBoard = false;
                Point transform = new Point(0.5, 0.8);
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(this.gridKeyBoard, transform, 1, 0, 500);
            }
        }
        #endregion

        #region 键盘操作方法
        /// <summary>
        /// 模拟键盘动作
        /// </summary>
        /// <param name="key"></param>
        private void PressKey(byte key)
        {
            // Attaching this thread's input to the foreground window's thread lets GetFocus return
            // the handle focused in that thread's queue; input is detached again after the key
            // message is posted.
            this.AttachTheadInput(true);
            // 获取当前焦点对应的句柄 
            int hWnd = Win32API.GetFocus();

            // 向当前焦点控件发送键盘按下（WM_KEYDOWN）按键消息 
            Win32API.PostMessage(hWnd, 256, key, 0);
            this.AttachTheadInput(false);
        }

        /// <summary>
        /// 把非托管的线程绑定到托管线程中
        /// </summary>
        /// <param name="isAttach"></param>
        private void AttachTheadInput(bool isAttach)
        {
            // The first argument is the foreground window's thread and the second is the calling
            // thread; Convert.ToInt32 turns true into 1 (attach) and false into 0 (detach).
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(isAttach));
        }

        /// <summary>
        /// 虚拟键盘按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyboardButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a button can move keyboard focus onto it, so focus is first returned to the
            // field recorded in inputFlag; otherwise the posted key would go to the button.
            switch (this.inputFlag)
            {
                case 1:
                    this.textBoxShop.Focus();
                    break;
                case 2:
                    this.textBoxAccount.Focus();
                    break;
                case 3:
                    this.textBoxPwd.Focus();
                    break;
                default:
                    break;
            }

            // The sender must be a Button whose content text is one digit; each digit maps to 96
            // plus the digit, so "0" sends 96 and "7" sends 103. Any other content posts nothing.
            Button button = (Button)sender;
            String onclick = button.Content.ToString();
            switch (onclick)
            {
                case "0":
                    this.PressKey(96);
                    break;
                case "1":
                    this.PressKey(97);
                    break;
                case "2":
                    this.PressKey(98);
                    break;
                case "3":
                    this.PressKey(99);
                    break;
                case "4":
                    this.PressKey(100);
                    break;
                case "5":
                    this.PressKey(101);
                    break;
                case "6":
                    this.PressKey(102);
                    break;
                case "7":
                    this.PressKey(103);
                    break;
                case "8":
                    this.PressKey(104);
                    break;
                case "9":
                    this.PressKey(105);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 虚拟键盘删除按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyboardButtonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the digit buttons, this does not restore focus from inputFlag first, so the
            // key goes to whichever control holds focus at that moment.
            this.PressKey(8);
        }

        /// <summary>
        /// 虚拟键盘清空按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyboardButtonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears the field recorded in inputFlag directly instead of posting keys, so focus
            // does not matter here.
            switch (this.inputFlag)
            {
                case 1:
                    this.textBoxShop.Text = "";
                    break;
                case 2:
                    this.textBoxAccount.Text = "";
                    break;
                case 3:
                    this.textBoxPwd.Clear();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 账号文本框获得键盘焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            // The three GotFocus handlers keep inputFlag pointing at the last focused field, which
            // the digit and clear buttons use as their target.
            this.inputFlag = 2;
        }

        /// <summary>
        /// 密码文本框获得键盘焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            this.inputFlag = 3;
        }

        /// <summary>
        /// 门店文本框获得键盘焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxShop_GotFocus(object sender, RoutedEventArgs e)
        {
            this.inputFlag = 1;
        }
        #endregion

        /// <summary>
        /// 窗口loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            //将账号输入框获取焦点
            this.textBoxAccount.Focus();
        }

        /// <summary>
        /// 账号栏输入框内容验证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxAccount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern needs one or more digits across the whole input text, so typing "a" or
            // "1a" is cancelled by setting Handled, while "12" passes.
            Regex regex = new Regex(@"^[0-9]+$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// 登录按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoginClick(object sender, RoutedEventArgs e)
        {
            // Switches to the loading view before any server call; each path below that continues
            // the login restores the login panel and clears IsLoading.
            PublicVariables.IsLoading = true;
            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            this.buttonLogin.Visibility = Visibility.Collapsed;

            // No license data means the earlier license request never produced a reply; the
            // process then exits after the message, so the focus calls before it have no lasting
            // effect.
            if (PublicVariables.CurrentLicenseData == null)
            {
                MessageBoxHelper.Show(Constants.error, Constants.confirm);
                this.textBoxPwd.SelectAll();
                this.textBoxPwd.Focus();
                System.Environment.Exit(0);
            }
            else
            {
                // LoginServer runs synchronously on the UI thread with the station mode chosen by
                // the radio buttons; a false result puts the login panel back and stops here.
                if (!this.LoginServer(this.radioButtonFront.IsChecked.Value))
                {
                    this.loginPanel.Visibility = Visibility.Visible;
                    this.loadingPanel.Visibility = Visibility.Collapsed;
                    this.buttonLogin.Visibility = Visibility.Visible;
                    PublicVariables.IsLoading = false;
                    return;
                }
                else
                {
                    //系统提示检测，在没有登陆之前就开始检查
                    PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                    // Disk tips are gathered before sign-in, and when any exist they are shown in
                    // a modal dialog that blocks until closed.
                    if ((PublicVariables.CurrentDiskTipCheck.DiskTipModels != null) && (PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0))
                    {
                        SystemDiskTipView diskTipView = new SystemDiskTipView();
                        diskTipView.Owner = this;
                        diskTipView.ShowDialog();
                    }

                    //异步启动登录线程
                    Task.Factory.StartNew(() =>
                    {
                        // The task only posts back to the dispatcher at Background priority, which
                        // is below rendering, so the loading panel can be drawn before Login runs
                        // on the UI thread. The panel reset after Login runs on every return path,
                        // including its early returns.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            //登录为异步操作
                            Login();

                            this.loginPanel.Visibility = Visibility.Visible;
                            this.loadingPanel.Visibility = Visibility.Collapsed;
                            this.buttonLogin.Visibility = Visibility.Visible;
                            PublicVariables.IsLoading = false;
                        }));
                    });

                }

            }
        }

        /// <summary>
        /// 登录操作
        /// </summary>
        private void Login()
        {
            // The finally block closes the loading window on every exit, including early returns
            // and exceptions rethrown by the inner catch.
            try
            {
                try
                {
                    //显示加载窗口
                    PublicVariables.ShowLoadingWindow(this.radioButtonFront.IsChecked.Value);

                    string userName = this.textBoxAccount.Text;
                    // Only the MD5 hash of the password is passed to LoginManager, so stored
                    // passwords are compared in hashed form.
                    string pwd = MD5Helper.MD5ToString(this.textBoxPwd.Password);

                    //用户登录验证
                    base_user_account userLogin = LoginManager.Instance.GetLoginModel(userName, pwd);
                    // A null model means no account matched the name and hash; login stops before
                    // any shared state is changed.
                    if (userLogin == null)
                    {
                        MessageBoxHelper.Show(Constants.wrongAccount, Constants.confirm);
                        return;
                    }

                    //许可状态验证
                    if (PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)
                    {
                        // An expired license opens the registration window; only when that window
                        // reports HasNormalLicense does control fall through and continue the
                        // login. Every other non-normal status is logged, shown in a tip dialog
                        // and ends the login after the license is fetched again.
                        if (PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                        {
                            MessageBoxHelper.Show("", Constants.confirm);
                            SoftRegisterWindow softRegisterWindow = new SoftRegisterWindow();
                            softRegisterWindow.ShowDialog();
                            Activate();
                            if (!softRegisterWindow.HasNormalLicense)
                            {
                                MessageBoxHelper.Show("", Constants.confirm);
                                PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                                return;
                            }
                        }
                        else
                        {
                            LogHelper.WriteErrorLog(typeof(BackgroundLogin), "许可状态：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                            MessageTipView messageTipView = new MessageTipView();
                            messageTipView.ShowDialog();
                            Activate();
                            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                            return;
                        }
                    }

                    //设置客户端类型
                    if (this.radioButtonFront.IsChecked == false)
                    {
                        // Back-station sign-in needs AuthorityChecker to pass; ClientType 0 marks
                        // a back station and 2 a front station, the same mapping LoginServer uses.
                        if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(""))
                        {
                            return;
                        }
                        PublicVariables.CurrentClientStation.ClientType = 0;
                    }
                    else
                    {
                        PublicVariables.CurrentClientStation.ClientType = 2;
                    }

                    //启动远程服务器连接
                    this.StartLicenseTest(true);
                    // StartLicenseTest(true) shows the loading panel again and begins the remote
                    // login answered by LicenseServerLoginEndCall. threadRuning becomes true only
                    // after LicenseTest succeeds, so until then every login runs LicenseTest again
                    // on a pool thread.
                    if (!this.threadRuning)
                    {
                        System.Windows.Forms.MethodInvoker licenseInvoker = new System.Windows.Forms.MethodInvoker(this.LicenseTest);
                        IAsyncResult licenseResult = licenseInvoker.BeginInvoke(null, null);
                    }

                    //本地注册服务
                    VeltaVia.Bootstrap.StartupHelper.RegisterServeStation(this, this.radioButtonFront.IsChecked == true);

                    // The user and operator are written to both PublicVariables classes so code in
                    // either namespace sees the same session. The operator lookup reads
                    // i_operator_pk.Value, which throws if the account has no operator key, and
                    // Login rethrows that.
                    PublicVariables.CurrentUser = userLogin;
                    PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(userLogin.i_operator_pk.Value);
                    PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(userLogin.i_operator_pk.Value);
                    //定义一个MCBussinessLibrary的PublicVariables中的用户信息
                    ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = userLogin;
                    ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;

                    #region 前台当前交班员工判断
                    // Front sign-in only: if SingleInstance reports that another front station
                    // should not be joined, the process exits.
                    if (this.radioButtonFront.IsChecked == true)
                    {
                        bool isFrontContinue = SingleInstance.IsFrontContinue();
                        if (isFrontContinue == false)
                        {
                            //发现有前台在线，拒绝用户登录
                            Environment.Exit(0);
                            return;
                        }

                        //用户的交班信息不为空并且跟其他的系统交班员工姓名不一致
                        emp_shift ershift = VeltaVia.Bootstrap.StartupHelper.GetForcedShiftForStation();
                        if (ershift != null)
                        {
                            // A forced shift for this station belonging to another account blocks
                            // sign-in; the comparison uses the account just stored in CurrentUser,
                            // which stays set after the refusal.
                            if (ershift.i_jiaoban_pk != null && ershift.i_jiaoban_pk != PublicVariables.CurrentUser.pk)
                            {
                                MessageBoxHelper.Show("对不起，当前已经有“" + ershift.v_jiaoban_name + "”的交班员工已经登陆系统，拒绝登陆！", Constants.confirm);
                                this.loadingPanel.Visibility = Visibility.Collapsed;
                                this.loginPanel.Visibility = Visibility.Visible;
                                this.buttonLogin.Visibility = Visibility.Visible;
                                return;
                            }
                        }
                    }
                    #endregion

                    //添加一条交班数据
                    emp_shift shiftModel = ShiftManager.Instance.saveJiaoBanData(GetSystemInfo.GetMacAddress(), userLogin);

                    // The new shift record, created with this machine's MAC address, is shared
                    // with both PublicVariables classes like the user above.
                    PublicVariables.CurrentShiftModel = shiftModel;
                    ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel = shiftModel;

                    //标记已经登录
                    isAlreadyRun = true;
                    // From here on isAlreadyRun makes enterIsTest ignore Enter. When a main window
                    // already exists from an earlier sign-in, it is shown and activated again
                    // instead of a new one being created.
                    if (PublicVariables.CurrentBackgroundLoginWindow != null)
                    {
                        if (PublicVariables.CurrentWindow != null)
                        {
                            PublicVariables.CurrentBackgroundLoginWindow.Visibility = Visibility.Collapsed;
                            this.loginPanel.Visibility = Visibility.Visible;
                            this.loadingPanel.Visibility = Visibility.Collapsed;
                            this.buttonLogin.Visibility = Visibility.Visible;
                            PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                            PublicVariables.CurrentWindow.Activate();
                            return;
                        }
                    }

                    // First sign-in: the main window is created for the chosen mode, then this
                    // window is hidden with its fields cleared and both mode radios disabled, so
                    // later sign-ins keep this mode.
                    string currentVersionNumberStr = PublicVariables.CurrentVersionNumberStr;
                    bool isFront = this.radioButtonFront.IsChecked == true ? true : false;
                    VeltaVia.Bootstrap.StartupHelper.ShowMainWindow(isFront, currentVersionNumberStr);
                    //隐藏登录窗口
                    this.Visibility = Visibility.Collapsed;
                    this.loginPanel.Visibility = Visibility.Visible;
                    this.loadingPanel.Visibility = Visibility.Collapsed;
                    this.buttonLogin.Visibility = Visibility.Visible;
                    this.radioButtonFront.IsEnabled = false;
                    this.textBoxPwd.Text = "";
                    this.textBoxAccount.Text = "";
                    this.radioButtonBack.IsEnabled = false;
                    //强制释放不需要的内存
                    GC.Collect();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            finally
            {
                PublicVariables.CloseLoadingWindow();
            }

        }

        /// <summary>
        /// 更新本场会员到期类型
        /// </summary>
        private void UpdateMemberOverdueType()
        {
            MemberProfileManager.Instance.updataMemberOverdueType();
        }

        /// <summary>
        /// 联网验证操作（远程登陆操作完之后立刻进行联网验证）
        /// </summary>
        private void LicenseTest()
        {
            // Any exception from UpdateLicense is swallowed and leaves threadRuning false, so the
            // next login tries again.
            try
            {
                //启动联网登录线程更新许可证
                LicenseHelper.UpdateLicense();
                this.threadRuning = true;
            }
            catch
            {
                this.threadRuning = false;
            }
        }

        /// <summary>
        /// 以前台(true)或后台(false)站点登录许可服务；服务有应答返回 true，许可状态由调用方检查
        /// </summary>
        private bool LoginServer(bool isFront)
        {
            try
            {
                // ClientType is set on the shared station before the call because that station
                // object is what the service receives.
                PublicVariables.CurrentClientStation.ClientType = isFront ? 2 : 0;
                LicenseData licenseData = DataServerHelper.IServer.LoginServer(PublicVariables.CurrentClientStation);
                // The reply is stored even when null; OnLoginClick then sees no license data on
                // the next click and takes its exit branch.
                PublicVariables.CurrentLicenseData = licenseData;
                return licenseData != null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(BackgroundLogin), "登录许可服务失败：" + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// 启动服务器连接
        /// true：连接远程服务器
        /// false：连接本地服务器
        /// </summary>
        private void StartLicenseTest(bool isThread = false)
        {
            // IsLoading set here keeps startLicenseThread looping until a license callback or
            // failure clears it.
            PublicVariables.IsLoading = true;
            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            this.buttonLogin.Visibility = Visibility.Collapsed;

            if (isThread)
            {
                this.txbLoadingInfo.Text = "正在连接远程服务器...";
                // The remote login is started from a pool thread; its result arrives in
                // LicenseServerLoginEndCall, which moves back onto the dispatcher.
                Task.Factory.StartNew(() =>
                {
                    AsyncCallback completedCallback = LicenseServerLoginEndCall;
                    DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, completedCallback, null);
                });
            }
            else
            {
                this.txbLoadingInfo.Text = "正在连接本地服务器...";

                // Waits until another part of the program has set CurrentClientStation with a
                // non-empty ClientGUID. The loop has no delay and runs on the calling thread,
                // which is the UI thread when called from the constructor.
                while (true)
                {
                    if ((PublicVariables.CurrentClientStation != null) && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                    {
                        break;
                    }
                }

                //启动加载提示
                this.Dispatcher.BeginInvoke(new Action(this.startLicenseThread), null);

                // The proxy is created before IServer is used for the asynchronous GetLicense;
                // startLicenseThread was queued just above and starts after this method returns.
                DataServerHelper.CreateServerProxy();
                AsyncCallback completedCallback = LicenseGetEndCall;
                LogHelper.WriteErrorLog(typeof(BackgroundLogin), "服务器无法连接，客户端配置文件中服务器IP地址和端口需要更改？", null);
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, completedCallback, null);
            }

        }

        /// <summary>
        /// 获取许可结束回调接口
        /// </summary>
        /// <param name="asyncResult"></param>
        private void LicenseGetEndCall(IAsyncResult asyncResult)
        {
            //切换回UI线程
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // The service may call back on another thread, so all work, including reading the
                // result, is moved onto the dispatcher thread.
                LicenseData licenseData = null;
                try
                {
                    try
                    {
                        // EndGetLicense rethrows a failed request, which sends control to the
                        // catch below and its failure counter.
                        licenseData = DataServerHelper.IServer.EndGetLicense(asyncResult);
                        PublicVariables.CurrentLicenseData = licenseData;
                        PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                        // Status None keeps IsLoading true, so the loop goes on asking. Dots are
                        // removed from the shown text because startLicenseThread's animation
                        // strips dots when present and appends "..." when absent, making the text
                        // alternate each second.
                        if (licenseData.LicenseStatus == ELicenseStatus.None)
                        {
                            this.txbLoadingInfo.Text = licenseData.LicenseInfo.Replace(".", "");
                            PublicVariables.LoadingWindow.ToolTipStr = licenseData.LicenseInfo.Replace(".", "");
                        }
                        else
                        {
                            // Each listed status clears IsLoading, which makes startLicenseThread
                            // restore the login panel on its next tick.
                            switch (licenseData.LicenseStatus)
                            {
                                case ELicenseStatus.None:
                                case ELicenseStatus.TrialOut:
                                case ELicenseStatus.Invalid:
                                case ELicenseStatus.Expired:
                                case ELicenseStatus.Normal:
                                case ELicenseStatus.Deactivated:
                                case ELicenseStatus.WaitForActive:
                                case ELicenseStatus.Exceptioned:
                                    PublicVariables.IsLoading = false;
                                    break;
                                // The service's licence states hold no connecting or offline state (an unreachable service throws, handled below), so no retry count turns a state into a login here.
                            }
                            LogHelper.WriteInfoLog(typeof(BackgroundLogin), "");
                        }
                        // Counts every reply that arrives, including None; once it passes 20,
                        // startLicenseThread asks to exit.
                        this.loginLicenseCount++;
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Each failed request adds one; on the eleventh failure (more than 10)
                            // the failure path runs once, because connectFailed then stays true.
                            // Clearing IsLoading there brings back the login panel.
                            this.loginCount++;
                            if (this.loginCount > 10 && !this.connectFailed)
                            {
                                PublicVariables.IsLoading = false;
                                this.connectFailed = true;
                                string host = EfConstantHelper.GetServerHost();
                                WindowCollection ownedWindows = this.OwnedWindows;
                                if ((ownedWindows != null) && (ownedWindows.Count > 0))
                                {
                                    Window lastWindow = ownedWindows[ownedWindows.Count - 1];
                                    if (!string.IsNullOrEmpty(lastWindow.Name) && lastWindow.Name == "")
                                    {
                                        return;
                                    }
                                }
                                // The server host is compared with the local machine name, this
                                // station's IP address and fixed values to pick the message
                                // branch.
                                if ((host == GarviTro.Common.EfConstantIni.MACHINE_LOCALNAME) || (host == PublicVariables.CurrentClientStation.IpAddress) || (host == "...") || (host == ""))
                                {
                                    MessageBoxHelper.Show("", Constants.confirm);
                                }
                                else
                                {
                                    MessageBoxHelper.Show("", Constants.confirm);
                                }
                                LogHelper.WriteErrorLog(typeof(BackgroundLogin), "" + ex.Message, ex);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                finally
                {
                    // Any reply, whatever its status, starts the keep-alive thread; how repeated
                    // calls from later replies are handled is up to StationKeepAliveManager.
                    if (licenseData != null)
                    {
                        StationKeepAliveManager.StartKeepAliveThread();
                    }
                }
            }));
        }

        /// <summary>
        /// 后台初始化数据库
        /// </summary>
        private void StartInitializeMySql()
        {
            Task.Factory.StartNew(() => StartupMangerment.InitializeMySql());
        }

        /// <summary>
        /// 连接服务器结束回调接口
        /// </summary>
        /// <param name="asyncResult"></param>
        private void LicenseServerLoginEndCall(IAsyncResult asyncResult)
        {
            //切换回UI线程
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // thisWindowShow records that a message was already shown, so the finally block
                // does not add a second one. limitLogin is true only for a Normal license.
                bool thisWindowShow = false;
                bool limitLogin = false;
                try
                {
                    LicenseData licenseData = DataServerHelper.IServer.EndLoginServer(asyncResult);
                    PublicVariables.CurrentLicenseData = licenseData;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    if ((licenseData != null) && (licenseData.LicenseStatus == ELicenseStatus.Normal))
                    {
                        limitLogin = true;
                    }
                    else
                    {
                        // A null reply also reaches this branch; reading its status then throws,
                        // and control moves to the catch below.
                        PublicVariables.CurrentLicenseData = licenseData;
                        LogHelper.WriteErrorLog(typeof(BackgroundLogin), "许可状态：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView messageTipView = new MessageTipView();
                        messageTipView.Owner = this;
                        messageTipView.ShowDialog();
                        Activate();
                        thisWindowShow = true;
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string host = EfConstantHelper.GetServerHost();
                        // When the host is this machine, the proxy is rebuilt for later calls;
                        // otherwise a message is shown and noted in thisWindowShow.
                        if ((host == GarviTro.Common.EfConstantIni.MACHINE_LOCALNAME) || (host == Computer.IpAddress))
                        {
                            DataServerHelper.CreateServerProxy();
                        }
                        else
                        {
                            MessageBoxHelper.Show("技术支持人员：同一网络上已经存在启动过的程序，请彻底关闭程序后再重启数据服务", Constants.confirm);
                            thisWindowShow = true;
                        }

                        LogHelper.WriteErrorLog(typeof(BackgroundLogin), "联网验证更新出错：" + ex.Message, ex);
                    }
                    catch
                    {

                    }
                    limitLogin = false;
                }
                finally
                {
                    // Any result other than a Normal license sends the user back to the login
                    // window. This dereferences CurrentWindow and CurrentBackgroundLoginWindow, so
                    // both must be set when the callback runs.
                    if (!limitLogin)
                    {
                        if (!thisWindowShow)
                        {
                            MessageBoxHelper.Show("技术支持人员：同一网络上已经存在启动过的程序，请彻底关闭程序后再重启数据服务", Constants.confirm);
                        }
                        PublicVariables.CurrentWindow.Visibility = Visibility.Collapsed;
                        PublicVariables.CurrentBackgroundLoginWindow.Visibility = Visibility.Visible;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentBackgroundLoginWindow.Activate();
                    }
                    else
                    {
                        //启动保持任务
                        this.Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread), null);
                    }
                }
            }));
        }

        /// <summary>
        /// 加载提示循环，并定时重新获取许可
        /// </summary>
        private async void startLicenseThread()
        {
            // Runs on the dispatcher, so each await resumes on the UI thread and the panel updates
            // below stay there. One pass takes about two seconds because of the two one-second
            // delays.
            string tipInfo = "";
            int i = 0;
            AsyncCallback completedCallback;
            bool intransit;
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    // Leaving the loop resets both counters, so a later loading phase starts
                    // counting from zero.
                    if (!PublicVariables.IsLoading)
                    {
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.buttonLogin.Visibility = Visibility.Visible;
                        this.txbLoadingInfo.Text = "正在加载...";
                        this.loginCount = 0;
                        this.loginLicenseCount = 0;
                        this.textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();
                        break;
                    }
                    //加载提示动画
                    tipInfo = this.txbLoadingInfo.Text;
                    if (tipInfo.Contains("."))
                    {
                        tipInfo = tipInfo.Replace(".", "");
                    }
                    else
                    {
                        tipInfo += "...";
                    }
                    this.txbLoadingInfo.Text = tipInfo;
                }
                catch
                {
                }

                // With AutoConnectionServer false, the rest of the pass is skipped, so only the
                // text animation runs, once per second.
                if (!this.AutoConnectionServer)
                {
                    continue;
                }
                if (this.connectFailed)
                {
                    break;
                }
                //重新获取许可
                if (i == 2)
                {
                    // i goes up once per pass and a request is sent when it reaches 2. With the
                    // start at 0, the first request goes out on the third pass, about five seconds
                    // in, and after that every second pass, about every four seconds.
                    i = 0;
                    completedCallback = LicenseGetEndCall;
                    DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, completedCallback, null);
                    completedCallback = null;
                }
                // When 20 replies have passed, each pass shows the exit prompt; the process exits
                // only if the prompt returns true, and otherwise the prompt comes back on the next
                // pass.
                if (this.loginLicenseCount > 20)
                {
                    intransit = MessageBoxHelper.Show("网络异常，远程连接超时，且由于授权服务器异常，免密码管理员无法再跟远程服务通讯，造成无法登陆的情况，程序将退出，请管理员找开发维护人员处理", Constants.confirm);

                    if (intransit)
                    {
                        System.Environment.Exit(0);
                    }
                }

                await Task.Delay(1000);
                i++;
            }
        }

        /// <summary>
        /// 获取主窗口是否最大化显示的参数
        /// </summary>
        private void GetShowMaxMainWindow()
        {
            // Reads the front parameter that says whether the main window opens maximized and
            // stores it for the main window to use.
            bool showMax = FrontOfficeParameterSetting.GetBaseParamSetting(FrontOfficeParameterSetting.i_front_window_max, "");
            PublicVariables.ShowMaxMainWindow = showMax;
        }
        #endregion

        /// <summary>
        /// 拖拽移动窗口所需的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 管理员界面enter确定事件直接进入下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enterIsTest(object sender, KeyEventArgs e)
        {
            // After a successful sign-in, Enter is ignored here. Before that, Enter with a
            // non-empty account and password runs the same path as the login button; the null
            // arguments are never read by OnLoginClick.
            if (isAlreadyRun)
            {
                return;
            }
            else if (e.Key == Key.Return && textBoxAccount.Text.Length > 0 && this.textBoxPwd.Password.Length > 0)
            {
                OnLoginClick(null, null);
            }

        }

        /// <summary>
        /// 面板点击空白处隐藏键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the same hide animation as the keyboard toggle and clears showKeyBoard so the
            // next toggle shows it again.
            if (showKeyBoard)
            {
                this.showKeyBoard = false;
                Point transform = new Point(0.5, 0.8);
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(this.gridKeyBoard, transform, 1, 0, 500);
            }
        }


        /// <summary>
        /// 展示方法
        /// </summary>
        /// <param name="element"></param>
        /// <param name="transformOrigin"></param>
        /// <param name="value"></param>
        /// <param name="newValue"></param>
        /// <param name="speed"></param>
        private void setGridVisibility(FrameworkElement element, Point transformOrigin, double value, double newValue, int speed)
        {

            lock (element)
            {
                // A new ScaleTransform replaces any render transform already on the element, so
                // each call starts from a fresh scale.
                ScaleTransform scaleTransform = new ScaleTransform();
                element.RenderTransform = scaleTransform;
                element.RenderTransformOrigin = transformOrigin;

                // An EaseIn power of 5 makes the scale change slowly at first and quickly at the
                // end.
                IEasingFunction easingFunc = new PowerEase
                {
                    EasingMode = EasingMode.EaseIn,
                    Power = 5
                };
                // speed is in milliseconds through the five-part TimeSpan constructor, so 500
                // gives a half-second animation.
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    From = value,
                    To = newValue,
                    EasingFunction = easingFunc,
                    Duration = new TimeSpan(0, 0, 0, 0, speed)
                };
                // One clock drives both ScaleX and ScaleY, so width and height always scale
                // together.
                AnimationClock clock = doubleAnimation.CreateClock();
                scaleTransform.ApplyAnimationClock(ScaleTransform.ScaleXProperty, clock);
                scaleTransform.ApplyAnimationClock(ScaleTransform.ScaleYProperty, clock);
            }
        }

        /// <summary>
        /// 门店输入框回车跳转到下一个输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next tab stop and selects any text box's content there, so
            // typing replaces it; marking Enter handled keeps it from reaching the focused
            // control.
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                    keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus is TextBox)
                    {
                        TextBox textBox = keyboardFocus as TextBox;
                        if (textBox != null) textBox.SelectAll();
                    }
                }
                e.Handled = true;
            }
            // Every key, Enter included, is also passed to the window's own OnKeyDown.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// 激活请求回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnActivateRequest(object sender, bool e)
        {
            // Activation is queued at Background priority so it runs after pending dispatcher work
            // rather than inside the request's callback.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.ActivateTopWindow));
        }

        /// <summary>
        /// 账号输入框回车跳转到下一个输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxAccount_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling as the window's PreviewKeyDown, applied here to key-down events
            // from the account box.
            if (e.Key == Key.Return)
            {
                TraversalRequest nextRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement focusedElement = Keyboard.FocusedElement as UIElement;
                if (focusedElement != null)
                {
                    focusedElement.MoveFocus(nextRequest);
                    focusedElement = Keyboard.FocusedElement as UIElement;
                    if (focusedElement is TextBox)
                    {
                        TextBox nextTextBox = focusedElement as TextBox;
                        if (nextTextBox != null) nextTextBox.SelectAll();
                    }
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// 窗口关闭销毁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            //关闭程序退出
            try
            {
                // Logout is started but not awaited, and any error is ignored; Environment.Exit
                // follows right away.
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {

            }
            Environment.Exit(0);
        }

        /// <summary>
        /// 激活当前显示的最上层窗口
        /// </summary>
        private void ActivateTopWindow()
        {
            // Prefers the shared CurrentShowWindow and falls back to this window, then moves to
            // the last entry in that window's owned windows, such as an open dialog.
            Window topWindow = null;
            if (PublicVariables.CurrentShowWindow != null)
            {
                topWindow = PublicVariables.CurrentShowWindow;
            }
            else
            {
                topWindow = this;
            }
            WindowCollection ownedWindows = topWindow.OwnedWindows;
            if ((ownedWindows != null) && (ownedWindows.Count > 0))
            {
                topWindow = ownedWindows[ownedWindows.Count - 1];
            }
            if (topWindow != null)
            {
                // Only this login window's minimized state is checked and restored, even when
                // another window is the one activated.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                topWindow.Activate();
            }
        }
    }
}
