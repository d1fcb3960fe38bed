using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.App;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using Thread = System.Threading.Thread;
using QuaviNex.Common;
using QuaviNex;
using System.Windows.Controls;
using QuaviNex.Core;
using GarviTro;
using VeltaVia.Views.FunctionViews;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using VeltaVia.Modules.ServiceManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using OperatorManager = GarviTro.BLL.SystemManagement.OperatorManager;
using GarviTro.BLL.MemberManagement;
using System.Threading;
using System.Threading.Tasks;
using GarviTro.Common;
using Application = System.Windows.Application;
using LogHelper = QuaviNex.Log.LogHelper;
using LicenseData = QuaviNex.ZenrarenMemLocalServiceProxy.LicenseData;
using LoginManager = GarviTro.BLL.Login.LoginManager;
using SoftVersionType = GarviTro.VersionManager.SoftVersionType;


namespace VeltaVia.Views.Login
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        public string ToolTipStr = "";
        public bool AutoConnectionServer = true;
        public event PropertyChangedEventHandler PropertyChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool flag_oneKeyBoard = false;//是否显示键盘（true：显示）
        private int flaginput = 1;//获取光标的位置（1：卡内码，2：账户，3：密码）
        private int SkinIndex = 0;

        private bool flag_oneLogin_front = false;//判断是不是重新显示登录界面（false：重新初始化新的界面）
        private bool ishowshop = false;
        private bool flag_oneLogin = false;//是否已登录
        public string LoginTopBaclground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_LoginTopBaclground; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_LoginTopBaclground = value;
                this.OnPropertyChanged("LoginTopBaclground");
            }
        }

        public string IconPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_IconPath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_IconPath = value;
                this.OnPropertyChanged("IconPath");
            }
        }

        public Grid OperateAreaGrid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// These defaults match the Cafe branch in SetLaunchLogo. Hotel keeps this background, and
        /// unlisted versions keep both values.
        /// </summary>
        string m_LoginTopBaclground = "../../Resources/Icons/TimeMan/TimeManLoginBg.png";
        string m_IconPath = PathHelper.LogoIconPath;
        long progressCounter = 0;

        bool AuthorizationCodeDeleted = false;
        long connectLicenseServerCounter = 0;
        /// <summary>
        /// 常规登录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Login()
        {
            #region 初始化界面

            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties, such as
            // LoginTopBaclground and IconPath.
            this.DataContext = this;

            //设置首栏图片
            SetLaunchLogo();

            Point point = new Point(0.5, 0.8);
            // A 1 ms shrink from 1 to 0 hides the keyboard almost at once, which matches
            // flag_oneKeyBoard starting false.
            ScaleEasingAnimationShow(gridKeyBoard, point, 1, 0, 1);
            #endregion
            InitParam();

            label_welcome.Content = PublicVariables.SoftClientName;
            // Queued on the dispatcher, so the startup data process runs after the constructor
            // returns.
            this.Dispatcher.BeginInvoke(new Action(InitLoginWindowTips));

        }

        /// <summary>
        /// 玩家查看备案登录
        /// </summary>
        /// <param name="isFront"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Login(bool isFront)
            : this()
        {

            // isFront is not read. this() has already run InitParam from config, so this line
            // overrides the configured mode with front.
            radioButtonFront.IsChecked = true;
        }
        /// <summary>
        /// 根据超级键盘的输入设置切换
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void myKeyBoard_ValueChanged(object obj, bool ischanged)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
            new Action(WindowsShowBack));

        }

        /// <summary>
        /// 激活当前显示的窗口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WindowsShowBack()
        {
            Window window = null;
            if (PublicVariables.CurrentShowWindow != null)
            {
                window = PublicVariables.CurrentShowWindow;
            }
            else
            {
                window = this;
            }
            WindowCollection ownedWindows = window.OwnedWindows;
            if (ownedWindows != null && ownedWindows.Count > 0)
            {
                // The newest owned window is activated, so an open dialog comes forward instead of
                // its owner.
                window = ownedWindows[ownedWindows.Count - 1];
            }
            if (window != null)
            {
                // This login window is restored from minimized even when another window is
                // activated.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                window.Activate();
            }
        }

        /// <summary>
        /// 初始化窗口参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitParam()
        {
            string isConnection = ConfigManager.Instance.GetSettingValueByKey(Constants.AutoComputerSign);

            // Only "1" shows the shop field. A missing or any other value hides it and starts on
            // the account box.
            ishowshop = isConnection == "1" ? true : false;

            if (!ishowshop)
            {
                WrapPanelShop.Visibility = Visibility.Collapsed;
                WrapPanelAccount.Margin = new Thickness(0, 15, 0, 0);
                WrapPanelPwd.Margin = new Thickness(0, 15, 0, 0);
                buttonLoginBack.Visibility = Visibility.Hidden;
                textBoxAccount.Focus();
                textBoxAccount.SelectAll();
            }
            else
            {
                WrapPanelShop.Visibility = Visibility.Visible;
                WrapPanelAccount.Margin = new Thickness(0);
                WrapPanelPwd.Margin = new Thickness(0);
                textBoxShop.Focus();
            }
            string backtFront = ConfigManager.Instance.GetSettingValueByKey(Constants.BackOrFront);
            // Only "0" selects front. A missing or any other value selects back.
            if (backtFront == "0")
            {
                radioButtonFront.IsChecked = true;
            }
            else
            {
                radioButtonBack.IsChecked = true;
            }
            string version = "V " + PublicVariables.CurrentVersionNumberStr;
            label_version.Content = version;
            // LoadingBackWindow and LoginAndLoadWin reach this window through CurrentLoginWindow.
            PublicVariables.CurrentLoginWindow = this;
        }

        //皮肤
        [MethodImpl(MethodImplOptions.NoInlining)]
        void btnChangeSkin_Click(object sender, RoutedEventArgs e)
        {
            SkinIndex++;
            string skinPath = "";
            // Even counts use the default theme and odd counts the blue one. The first click sets
            // 1, which is blue.
            if (SkinIndex % 2 == 0)
            {
                skinPath = "/SoldaToClient;component/Themes/ResourcesDictionary.xaml";
            }
            else
            {
                skinPath = "/SoldaToClient;component/Themes/BlueColorTheme.xaml";
            }
            App app = Application.Current as App;
            app.ChangeSkin(skinPath);
        }

        //超级键盘
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonKeypad_Click(object sender, RoutedEventArgs e)
        {
            if (!flag_oneKeyBoard)//显示键盘
            {
                Point point = new Point(0.5, 0.8);
                ScaleEasingAnimationShow(gridKeyBoard, point, 0, 1, 500);
                flag_oneKeyBoard = true;
            }
            else
            {
                flag_oneKeyBoard = false;
                Point point = new Point(0.5, 0.8);
                ScaleEasingAnimationShow(gridKeyBoard, point, 1, 0, 500);
            }
        }

        //系统参数设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonSetting_Click(object sender, RoutedEventArgs e)
        {
            LoginSettings loginSetting = new LoginSettings();
            loginSetting.Owner = this;
            loginSetting.ShowDialog();
            // Runs again after the dialog closes, so changed settings apply to this window at
            // once.
            InitParam();
        }

        //最小化窗口

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        //关闭窗口
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            Environment.Exit(0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonLoginBack_Click(object sender, RoutedEventArgs e)
        {
            // The relative path resolves against the current working directory, not the
            // application folder.
            System.Diagnostics.Process.Start(@"tzxbackservices.exe");
        }

        //设置窗口拖动
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove needs the left button to be held down, hence the check.
                this.DragMove();
            }
        }

        //光标聚焦事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MoveFlagInput(object sender, RoutedEventArgs e)
        {
            // Focus goes to the field picked by flaginput (1 shop, 2 account, 3 password) before
            // the key is posted, so the key lands in that field. Any other value leaves focus
            // where it is.
            switch (flaginput)
            {
                case 1:
                    textBoxShop.Focus();
                    break;
                case 2:
                    textBoxAccount.Focus();
                    break;
                case 3:
                    textBoxPwd.Focus();
                    break;
            }
            Button btn = sender as Button;
            // The sender must be a Button with non-null Content. Each digit maps to 0x60 plus that
            // digit: "7" gives 0x67 and "0" gives 0x60. Any other content posts nothing, but focus
            // has still moved.
            switch (btn.Content.ToString())
            {
                case "1":
                    DirectInputToTextBoxCtrl(0x61);
                    break;
                case "2":
                    DirectInputToTextBoxCtrl(0x62);
                    break;
                case "3":
                    DirectInputToTextBoxCtrl(0x63);
                    break;
                case "4":
                    DirectInputToTextBoxCtrl(0x64);
                    break;
                case "5":
                    DirectInputToTextBoxCtrl(0x65);
                    break;
                case "6":
                    DirectInputToTextBoxCtrl(0x66);
                    break;
                case "7":
                    DirectInputToTextBoxCtrl(0x67);
                    break;
                case "8":
                    DirectInputToTextBoxCtrl(0x68);
                    break;
                case "9":
                    DirectInputToTextBoxCtrl(0x69);
                    break;
                case "0":
                    DirectInputToTextBoxCtrl(0x60);
                    break;
                default:
                    break;
            }
        }

        //光标的位置改变
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void radioButtonFlag_Checked(object sender, RoutedEventArgs e)
        {
            flaginput = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void radioButtonFlag1_Checked(object sender, RoutedEventArgs e)
        {
            flaginput = 2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void radioButtonFlag2_Checked(object sender, RoutedEventArgs e)
        {
            flaginput = 3;
        }

        //清空键事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            switch (flaginput)
            {
                case 1:
                    textBoxShop.Text = "";
                    break;
                case 2:
                    textBoxAccount.Text = "";
                    break;
                case 3:
                    // The password field is cleared with Clear() rather than by setting Text.
                    textBoxPwd.Clear();
                    break;
            }
        }

        //删除键事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            DirectInputToTextBoxCtrl(0x08);
        }

        //向指定TextBox控件传递键盘消息
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DirectInputToTextBoxCtrl(byte key)
        {
            const int WM_KEYDOWN = 0x0100;
            // While the input is attached, GetFocus reports the control focused in the foreground
            // thread's queue and not only this thread's, so the key is posted to the field the
            // user chose.
            BreakThreadInput(true);

            int hwnd = Win32API.GetFocus();
            // PostMessage only queues the key-down and returns. The text changes when the target
            // window processes the message, after the detach below.
            Win32API.PostMessage(hwnd, WM_KEYDOWN, key, 0);

            BreakThreadInput(false);

        }

        /// <summary>
        /// 断开、连接线程键盘输入
        /// </summary>
        /// <param name="secondPointLoad">true：断开连接 false：重新连接</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void BreakThreadInput(bool secondPointLoad)
        {
            // Convert.ToInt32 turns true into 1, which attaches the foreground window's thread
            // input to this thread, and false into 0, which detaches it again.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(secondPointLoad));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ScaleEasingAnimationShow(FrameworkElement element, Point point, double from, double to, int m_Second)
        {
            lock (element)
            {
                ScaleTransform scaleTransform = new ScaleTransform();
                element.RenderTransform = scaleTransform;
                // Point(0.5, 0.8) is relative: the scale centres horizontally and 80% of the way
                // down the element.
                element.RenderTransformOrigin = point;
                EasingFunctionBase easingFunction = new PowerEase() { EasingMode = EasingMode.EaseIn, Power = 5 };
                DoubleAnimation doubleAnimation = new DoubleAnimation()
                {
                    From = from,
                    To = to,
                    EasingFunction = easingFunction,
                    Duration = new TimeSpan(0, 0, 0, 0, m_Second),
                };
                // One clock drives both ScaleX and ScaleY, so the element always scales evenly.
                // The duration is in milliseconds.
                AnimationClock animationClock = doubleAnimation.CreateClock();
                scaleTransform.ApplyAnimationClock(ScaleTransform.ScaleXProperty, animationClock);
                scaleTransform.ApplyAnimationClock(ScaleTransform.ScaleYProperty, animationClock);
            }
        }


        /// <summary>
        /// 只能输入数字
        /// 只能输入英文
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("^[0-9a-zA-Z]+$");
            // Each text composition must be made only of ASCII letters and digits. Handled = true
            // drops anything else.
            e.Handled = !(re.IsMatch(e.Text));

        }
        /// <summary>
        /// 确认登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            PublicVariables.IsLoading = true;

            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            this.buttonLogin.Visibility = Visibility.Collapsed;

            //许可证为空直接退出
            if (PublicVariables.CurrentLicenseData == null)
            {
                MessageBoxHelper.Information("软件运行缺少关键数据！", "提示");

                //初始化窗口
                this.textBoxPwd.SelectAll();
                this.textBoxPwd.Focus();
                System.Environment.Exit(0);
            }
            else
            {


                if (!VeltaVia.Bootstrap.StartupHelper.RegisterServeStation(this, radioButtonFront.IsChecked == true))
                {
                    this.loginPanel.Visibility = Visibility.Visible;
                    this.loadingPanel.Visibility = Visibility.Collapsed;
                    this.buttonLogin.Visibility = Visibility.Visible;
                    PublicVariables.IsLoading = false;
                    return;
                }

                //检查磁盘提示
                PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                if (PublicVariables.CurrentDiskTipCheck.DiskTipModels != null && PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                {

                    SystemDiskTipView sysDiskTipView = new SystemDiskTipView();
                    sysDiskTipView.Owner = this;
                    sysDiskTipView.ShowDialog();
                }

                // Login runs through a pool task and then back on the dispatcher at Background
                // priority. That lets the loading panel set above render before LoginAndLoadWin
                // holds the UI thread.
                Task.Factory.StartNew(new Action(StartLoginOnDispatcher));
            }
        }

        /// <summary>
        /// 在界面线程中执行登录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartLoginOnDispatcher()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(LoginAndResetPanels));
        }

        /// <summary>
        /// 登录并恢复登录界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginAndResetPanels()
        {
            // The panels and IsLoading are restored after every normal return of LoginAndLoadWin,
            // including its early returns for bad credentials or license checks.
            LoginAndLoadWin();
            loginPanel.Visibility = Visibility.Visible;
            loadingPanel.Visibility = Visibility.Collapsed;
            buttonLogin.Visibility = Visibility.Visible;
            PublicVariables.IsLoading = false;
        }


        //点击回车
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TraversalRequest tReq = new TraversalRequest(FocusNavigationDirection.Next);
                // Enter moves focus to the next control and selects its text if it is a TextBox.
                UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                if (elementWithFocus != null)
                {
                    elementWithFocus.MoveFocus(tReq);
                    elementWithFocus = Keyboard.FocusedElement as UIElement;
                    if (elementWithFocus is TextBox)
                    {
                        TextBox txtblock = elementWithFocus as TextBox;
                        if (txtblock != null)
                        {
                            txtblock.SelectAll();
                        }
                    }
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        //点击回车
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void login_PreviewKeyUp(object sender, KeyEventArgs e)
        {

            // After a successful login, Enter does nothing. Otherwise it logs in only when account
            // and password are both non-empty.
            if (flag_oneLogin)
            {
                return;
            }

            if (e.Key == Key.Enter && textBoxAccount.Text.Length > 0 && textBoxPwd.Password.Length > 0)
            {
                buttonLogin_Click(null, null);
            }
        }

        //收回超级键盘
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (flag_oneKeyBoard)
            {
                flag_oneKeyBoard = false;
                Point point = new Point(0.5, 0.8);
                ScaleEasingAnimationShow(gridKeyBoard, point, 1, 0, 500);
            }
        }

        /// <summary>
        ///  开始登录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginAndLoadWin()
        {
            try
            {
                VeltaVia.Bootstrap.StartupHelper.InitClientStationType(radioButtonFront.IsChecked.Value);
                LogHelper.WriteDebugLog(this.GetType(), "开始登录判断！");
                string access_Code = this.textBoxAccount.Text;
                // Only the MD5 hash of the password is passed to the lookup. The account name is
                // logged, the password is not.
                string password = VeltaVia.Modules.Common.MD5Helper.MD5ToString(textBoxPwd.Password);
                LogHelper.WriteDebugLog(this.GetType(), "登录账号:" + access_Code);

                base_user_account currentUser = LoginManager.Instance.GetLoginModel(access_Code, password);
                if (currentUser == null)
                {
                    MessageBoxHelper.Information("请输入正确账号/密码！", "提示");
                    return;
                }
                // Any non-Normal license blocks login. Expired lets the user register and go on
                // only with a Normal license. Every other status shows the tip and stops.
                if (PublicVariables.CurrentLicenseData.LicenseStatus != QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Normal)
                {
                    if (PublicVariables.CurrentLicenseData.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Expired)
                    {
                        MessageBoxHelper.Information("软件剩余授权己经不够，请先缴费！", "提示");
                        var SoftRegisterWindow = new SoftRegisterWindow();
                        SoftRegisterWindow.ShowDialog();
                        this.Activate();
                        if (!SoftRegisterWindow.HasNormalLicense)
                        {
                            MessageBoxHelper.Information("授权剩余数量不足！", "提示");
                            // The license is fetched again so the next attempt checks the current
                            // state, not the one read at startup.
                            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                            return;
                        }
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "LicenseStatus：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView messageTip = new MessageTipView();
                        messageTip.ShowDialog();
                        this.Activate();

                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        return;
                    }
                }

                //判断是不是自由版
                if (radioButtonFront.IsChecked == false)
                {
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("后台"))
                    {
                        return;
                    }
                }
                else
                {
                    //整店版
                    PublicVariables.CurrentClientStation.ClientType = 2;
                }

                // This starts the server login asynchronously and returns at once. Its result is
                // handled later in LoadingBackWindow, while the steps below go on.
                StartDataProcess(true);
                // Public data loads once per process. LoadPublicData sets the flag only on
                // success, so a failed load is tried again at the next login.
                if (!flag_oneLogin_front)
                {
                    System.Windows.Forms.MethodInvoker loadPublicData = new System.Windows.Forms.MethodInvoker(LoadPublicData);
                    loadPublicData.BeginInvoke(null, null);
                }
                VeltaVia.Bootstrap.StartupHelper.InitParameterSettings();

                PublicVariables.CurrentUser = currentUser;
                // i_operator_pk.Value throws InvalidOperationException when the account has no
                // operator key.
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(currentUser.i_operator_pk.Value);
                // The second set of static variables is kept equal to this one, so code reading
                // either sees the same user and operator.
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = currentUser;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;
                if (radioButtonFront.IsChecked == true)
                {
                    // A failed single-instance check ends the process at once.
                    if (!SingleInstance.IsFrontContinue())
                    {
                        Environment.Exit(0);
                        return;
                    }
                    emp_shift model = VeltaVia.Bootstrap.StartupHelper.GetForcedShiftForStation();
                    // Front login is refused when the forced shift for this station belongs to
                    // another user. A shift with no assigned user does not block.
                    if (model != null)
                        if (model.i_jiaoban_pk.HasValue && model.i_jiaoban_pk != PublicVariables.CurrentUser.pk)
                        {
                            MessageBoxHelper.Information("前台已由【" + model.v_jiaoban_name + "】登录,请重新登录系统。", "提示");

                            loadingPanel.Visibility = Visibility.Collapsed;
                            this.loginPanel.Visibility = Visibility.Visible;
                            this.buttonLogin.Visibility = Visibility.Visible;
                            return;
                        }
                }

                //生成交班数据
                PublicVariables.CurrentShiftModel = ShiftManager.Instance.saveJiaoBanData(QuaviNex.Common.GetSystemInfo.GetMacAddress(), currentUser);
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel = PublicVariables.CurrentShiftModel;
                // Set before the window switch, so Enter on the login form no longer starts a
                // login.
                flag_oneLogin = true;
                if (PublicVariables.CurrentLoginWindow != null)
                {
                    // On a later login, the existing main window is shown again instead of
                    // building a new one.
                    if (PublicVariables.CurrentWindow != null)
                    {
                        PublicVariables.CurrentLoginWindow.Visibility = Visibility.Collapsed;
                        loginPanel.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Collapsed;
                        buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Activate();
                        return;
                    }
                }

                var version = PublicVariables.CurrentVersionNumberStr;
                //初始化主窗口
                VeltaVia.Bootstrap.StartupHelper.ShowMainWindow(radioButtonFront.IsChecked == true, version);

                this.Visibility = Visibility.Collapsed;
                loginPanel.Visibility = Visibility.Visible;
                loadingPanel.Visibility = Visibility.Collapsed;
                buttonLogin.Visibility = Visibility.Visible;

                //置空资料
                radioButtonFront.IsEnabled = false;
                //条形码
                this.textBoxShop.Text = "";
                this.textBoxPwd.Text = "";
                this.textBoxAccount.Text = "";
                radioButtonBack.IsEnabled = false;
                //强制执行垃圾回收
                GC.Collect();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the loading window on every exit path, including early returns.
                PublicVariables.CloseLoadingWindow();
            }
        }

        /// <summary>
        /// 加载公共数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPublicData()
        {
            try
            {
                VeltaVia.Bootstrap.StartupHelper.LoadReceptionPattern();
                flag_oneLogin_front = true;
            }
            catch
            {
                flag_oneLogin_front = false;
            }
        }

        /// <summary>
        /// 自由版窗口过渡
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadingBackWindow(IAsyncResult result)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
            //加载信息

            , new Action(() =>
            {
                // flag records whether a specific message was already shown, so the generic
                // network message in finally only appears when no other one did.
                Boolean flag = false;
                Boolean success = false;
                try
                {
                    // EndLoginServer completes the call begun in StartDataProcess(true). Its
                    // exceptions go to the catch below, not to the caller.
                    LicenseData license = DataServerHelper.IServer.EndLoginServer(result);
                    PublicVariables.CurrentLicenseData = license;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    if (license != null && license.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Normal)
                    {
                        success = true;
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "LicenseStatus：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView messageTip = new MessageTipView();
                        messageTip.Owner = this;
                        messageTip.ShowDialog();
                        this.Activate();
                        flag = true;
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string host = EfConstantHelper.GetServerHost();
                        // For a local host, a message is shown only when the license server exe is
                        // missing. If the file exists, flag stays false and the generic network
                        // message appears instead.
                        if (host == "127.0.0.1" || host == Computer.IpAddress)
                        {
                            string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoldaToLicenseServerSite.exe");
                            if (!File.Exists(exePath))
                            {
                                PublicVariables.ShowLoadingWindow(radioButtonFront.IsChecked == true);
                                MessageBoxHelper.Information("本地许可证服务文件被删除，请重新安装软件或程序！", "提示");
                                flag = true;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.Information("网络断开，请检查网络！", "提示");
                            flag = true;
                        }
                        LogHelper.WriteErrorLog(this.GetType(), "连接远端远程管理员错误：" + ex.Message, ex);
                    }
                    catch { }
                    success = false;
                }
                finally
                {
                    // On failure the main window is hidden and the login window is shown again, so
                    // the user can retry.
                    if (!success)
                    {
                        if (!flag)
                        {
                            MessageBoxHelper.Information("网络断开，请检查网络！", "提示");
                        }
                        PublicVariables.CurrentWindow.Visibility = Visibility.Collapsed;
                        PublicVariables.CurrentLoginWindow.Visibility = Visibility.Visible;
                        loginPanel.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Collapsed;
                        buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentLoginWindow.Activate();
                    }
                    else
                    {
                        // The keep-alive thread starts only after a Normal license reply.
                        Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread), null);
                    }
                }
            }));
        }

        /// <summary>
        /// 加载登录窗口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void loadingWindow()
        {
            string s = "";
            int i = 0;
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    if (PublicVariables.IsLoading)
                    {
                        s = this.txbLoadingInfo.Text;
                        // Cycles the trailing dots in three states. "X..." loses its first "..",
                        // leaving "X.". Then "X." becomes "X..", and "X.." drops to "X", which
                        // starts over at "X.".
                        if (s.Contains(".."))
                        {
                            s = s.Replace("..", "");
                        }
                        else
                        {
                            s = s + ".";
                        }
                        this.txbLoadingInfo.Text = s;
                    }
                    else
                    {
                        // Once loading ends, the counters and the label text are reset, so a later
                        // loading pass starts from zero.
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.loginPanel.Visibility = Visibility.Visible;
                        buttonLogin.Visibility = Visibility.Visible;
                        this.txbLoadingInfo.Text = "等待加载中...";
                        progressCounter = 0;
                        connectLicenseServerCounter = 0;
                        this.textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();
                        return;
                    }

                }
                catch { }
                // With auto-connect off, continue skips the bottom delay, so the dots still
                // advance about once a second but no license polls are sent.
                if (!AutoConnectionServer)
                {
                    continue;
                }
                if (AuthorizationCodeDeleted)
                {
                    this.loadingPanel.Visibility = Visibility.Collapsed;
                    this.loginPanel.Visibility = Visibility.Visible;
                    buttonLogin.Visibility = Visibility.Visible;
                    this.txbLoadingInfo.Text = "等待加载中...";
                    progressCounter = 0;
                    connectLicenseServerCounter = 0;
                    this.textBoxAccount.Focus();
                    this.textBoxAccount.SelectAll();
                    return;
                }
                // Each pass waits about 1 s at the top and 1 s at the bottom. i reaches 2 on the
                // third pass, so the first license poll comes after about 6 s and later polls
                // about every 4 s. Call time is not counted.
                if (i == 2)
                {
                    i = 0;
                    AsyncCallback back = LoadingWindow;
                    DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, back, null);
                }

                // connectLicenseServerCounter only rises in LoadingWindow when EndGetLicense
                // returns. Once it passes 20 while still loading, the prompt shows again on every
                // pass, and confirming it ends the process.
                if (connectLicenseServerCounter > 20)
                {
                    Boolean flag = MessageBoxHelper.ConfirmToInformation(@"网络连接超时，请检查网络！
请检查许可证服务器是否正常运行（【启动】菜单下 <TORRETRA-服务决策支持系统> 目录）！
建议使用官方网络（推荐282联通电信网络）。
如果所用网络存在访问限制，请使用客户工具（附件域名:download.example；端口：3001软件下载端口）开通打开限制端口。       ", "提示");
                    if (flag)
                    {
                        System.Environment.Exit(0);
                    }
                }
                i++;
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// 设置效验
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCheckInfo()
        {
            string backtFront = ConfigManager.Instance.GetSettingValueByKey(Constants.RunType);
            int ClientType = 0;
            // Back office mode always gets ClientType 0. In front mode, RunType "0", "1" and "2"
            // map to 6, 7 and 1, and any other value gives 0.
            if (radioButtonFront.IsChecked.GetValueOrDefault())
            {
                switch (backtFront)
                {
                    case "0":
                        ClientType = 6;
                        break;
                    case "1":
                        ClientType = 7;
                        break;
                    case "2":
                        ClientType = 1;
                        break;
                    default:
                        break;
                }
            }
            PublicVariables.CurrentClientStation.ClientType = ClientType;
            // A failed single-instance check ends the process.
            if (!SingleInstance.IsLoginContinue())
            {
                Environment.Exit(0);
            }
        }


        /// <summary>
        /// 窗口加载后聚焦账号输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void radioButtonFront_Click(object sender, RoutedEventArgs e)
        {
            this.textBoxAccount.Focus();
        }

        /// <summary>
        /// 初始化加载
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitLoginWindowTips()
        {
            StartDataProcess(false);
        }

        /// <summary>
        /// 每次加载登录界面时都会判断
        /// <para>非正常获取许可证下，都会加载远程许可证数据</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartDataProcess(bool StartLoadDataProcess = false)
        {
            PublicVariables.IsLoading = true;
            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            this.buttonLogin.Visibility = Visibility.Collapsed;
            if (StartLoadDataProcess)
            {
                txbLoadingInfo.Text = "正在连接数据服务器...";
                //登陆窗口显示，就做数据初始化
                Task.Factory.StartNew(() =>
                {
                    AsyncCallback asyncCallBack = new AsyncCallback(LoadingBackWindow);
                    DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, asyncCallBack, null);
                });
            }
            else
            {
                txbLoadingInfo.Text = "正在加载控件...";

                while (true)
                {
                    // Does not go on until the station has a ClientGUID; the license request below
                    // is sent for that station.
                    if (PublicVariables.CurrentClientStation != null && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                    {
                        break;
                    }
                }
                this.Dispatcher.BeginInvoke(new Action(loadingWindow), null);

                PublicVariables.ShowLoadingWindow(radioButtonFront.IsChecked == true);
                AsyncCallback back = new AsyncCallback(LoadingWindow);
                LogHelper.WriteErrorLog(this.GetType(), "BeginGetLicense", null);
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, back, null);
            }
        }

        /// <summary>
        /// 启动本地许可证服务程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartLicenseServer()
        {
            string host = EfConstantHelper.GetServerHost();
            if (string.IsNullOrEmpty(host))
            {
                host = "127.0.0.1";
                EfConstantHelper.SetServerHost(host);
            }
            // An unlisted version leaves exeName empty. exePath is then the base directory itself,
            // File.Exists returns false for it, and the warning is shown.
            string exeName = "";
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Cafe:
                    exeName = "SoldaToLicenseServerSite.exe";
                    break;
                case SoftVersionType.SoftVersionBilliards:
                    exeName = "BilliardLicenseServerSite.exe";
                    break;
                case SoftVersionType.Normal:
                    exeName = "NormalLicenseServerSite.exe";
                    break;
                case SoftVersionType.Hotel:
                    exeName = "HotelLicenseServerSite.exe";
                    break;
                case SoftVersionType.HSM:
                    exeName = "HSMLicenseServerSite.exe";
                    break;
            }
            string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName);
            // The local license server starts only when the host points at this machine. For a
            // remote host nothing starts and no message is shown.
            if (host == "127.0.0.1" || host == PublicVariables.CurrentClientStation.IpAddress || host == "." || host == "localhost")
            {
                string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseServerSite.config");
                if (File.Exists(exePath) && File.Exists(configPath))
                {
                    System.Diagnostics.Process.Start(exePath);
                }
                else
                {
                    MessageBoxHelper.Warning("本地许可证服务程序不存在，请重新安装软件！", "提示");
                }
            }
        }


        /// <summary>
        /// 加载离线信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadingWindow(IAsyncResult result)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
            //加载信息

            , new Action(() =>
            {
                LicenseData licenseData = null;
                try
                {
                    licenseData = DataServerHelper.IServer.EndGetLicense(result);

                    PublicVariables.CurrentLicenseData = licenseData;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    // A None status shows the service's info text with any ".." removed, in the
                    // loading label and in the tooltip.
                    if (licenseData.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.None)
                    {
                        this.txbLoadingInfo.Text = licenseData.LicenseInfo.Replace("..", "");
                        PublicVariables.LoadingWindow.ToolTipStr = licenseData.LicenseInfo.Replace("..", "");
                    }
                    else
                    {
                        switch (licenseData.LicenseStatus)
                        {
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Normal:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Invalid:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Expired:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.WaitForActive:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Deactivated:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Exceptioned:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.HardwareInvalid:
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.SiteOver:
                                PublicVariables.IsLoading = false;
                                break;
                            case QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.TrialOut:
                                // A TrialOut reply keeps the loading state until at least 10
                                // replies have already been counted. The status is then rewritten
                                // to None and loading ends. Statuses not listed here leave loading
                                // running.
                                if (connectLicenseServerCounter >= 10)
                                {
                                    licenseData.LicenseStatus = QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.None;
                                    PublicVariables.IsLoading = false;
                                }
                                break;
                            default:
                                break;
                        }
                        LogHelper.WriteInfoLog(this.GetType(), "LoadingWindow now entering login steps");
                    }
                    // Counted only after a reply is read without throwing; failed polls raise
                    // progressCounter in the catch below instead.
                    connectLicenseServerCounter++;
                }
                catch (Exception ex)
                {
                    try
                    {
                        progressCounter++;
                        //重复登录异常机制
                        if (progressCounter > 10 && !AuthorizationCodeDeleted)
                        {
                            PublicVariables.IsLoading = false;
                            //加载超时关闭加载窗口
                            AuthorizationCodeDeleted = true;
                            string host = EfConstantHelper.GetServerHost();
                            if (this.OwnedWindows != null && this.OwnedWindows.Count > 0)
                            {
                                int i = this.OwnedWindows.Count;
                                Window lastWindowsView = this.OwnedWindows[i - 1];
                                // If a MessageTipView is already the newest owned window, no
                                // second warning is shown. The loading and give-up flags above are
                                // already set either way.
                                if (!string.IsNullOrEmpty(lastWindowsView.Name) && lastWindowsView.Name == "MessageTipView")
                                {
                                    return;
                                }
                            }
                            if (host == "127.0.0.1" || host == PublicVariables.CurrentClientStation.IpAddress || host == "." || host == "localhost")
                            {
                                MessageBoxHelper.Warning(@"远程许可证验证失败！
请尝试重新打开<TORRETRA-服务决策支持系统>许可证服务（开始菜单栏子目录）。
如果本计算机部署许可证服务，请检查许可证同步服务是否正常。
如果问题还是仍然存在请联系远程管理员。      ", "提示");
                            }
                            else
                            {
                                MessageBoxHelper.Warning(@"远程许可证验证失败！
请尝试重新打开<TORRETRA-服务决策支持系统>许可证服务（开始菜单栏子目录）。
如果本计算机无部署许可证服务，请检查当前配置许可证同步服务器相关服务是否正常。
如果问题还是仍然存在请联系远程管理员。   ", "提示");
                            }
                            LogHelper.WriteErrorLog(this.GetType(), "请尝试重新打开<TORRETRA-服务决策支持系统>许可证服务器程序（开始菜单栏子目录），并检查许可服务器端口是否被阻断。如果问题还是仍然存在，请联系远程管理员，还是不能解决请联系量广逊达公司了解更多。\r\nLoadingWindow：" + ex.Message, ex);
                        }
                    }
                    catch { }
                }
                finally
                {
                    // Online services start whenever EndGetLicense returned data, even if a later
                    // step threw. This happens on every poll reply, not only the first.
                    if (licenseData != null)
                    {
                        VeltaVia.Bootstrap.StartupHelper.StartOnlineServices();
                    }
                }
            }));
        }

        /// <summary>
        /// 初始化数据库服务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitMySql()
        {
            // MySQL setup runs on a pool thread, so the caller is not blocked.
            Task.Factory.StartNew(() =>
            {
                StartupMangerment.InitializeMySql();
            });
        }

        /// <summary>
        /// 读取前台窗口最大化参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadShowMaxMainWindow()
        {
            bool showMax = FrontOfficeParameterSetting.GetBaseParamSetting(FrontOfficeParameterSetting.i_front_window_max, "");
            PublicVariables.ShowMaxMainWindow = showMax;
        }

        /// <summary>
        /// 设置图标等参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetLaunchLogo()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Cafe:
                    LoginTopBaclground = "../../Resources/Icons/TimeMan/TimeManLoginBg.png";
                    IconPath = PathHelper.LogoIconPath;
                    break;
                case SoftVersionType.SoftVersionBilliards:
                    LoginTopBaclground = "../../Resources/Icons/TimeMan/TimeManLoginBg.png";
                    IconPath = "../../Resources/Icons/Billiard/Billiard.png";
                    break;
                case SoftVersionType.Normal:
                    LoginTopBaclground = "../../Resources/Icons/Normal/NormalLoginBg.png";
                    IconPath = "../../Resources/Icons/Normal/NormalIcon.png";
                    break;
                case SoftVersionType.Hotel:
                    IconPath = "../../Resources/Icons/Hotel/HotelIcon.png";
                    break;
                case SoftVersionType.HSM:
                    LoginTopBaclground = "Resources/Icons/HSM/HSMLoginBg.png";
                    IconPath = "../../Resources/Icons/HSM/HSM.png";
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// 更新会员过期状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdataMemberOverTime()
        {
            MemberProfileManager.Instance.updataMemberOverdueType();

        }



        //关闭窗口
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Login_Closed(object sender, EventArgs e)
        {
            try
            {
                // The logout is only started, with no callback. Any exception is ignored, so Exit
                // always runs right after without waiting for the logout.
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {

            }
            //直接杀死该EXE
            System.Environment.Exit(0);
        }

    }
}
