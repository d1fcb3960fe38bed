/*
 * Runs a front-desk queue screen where hand tags join a call queue, are called with repeated
 * speech and expanding ring animations, and are then paused or returned to waiting. Entries come
 * from a typed tag number, which also prints a ticket, or from a smart-lock reader polled once a
 * second, and are stored through BathCenterLineUpManager. BathCenterLineSearch rebuilds
 * BathCenterLinesList from storage and device settings on load, every 5 seconds and after each
 * change. A 1-second timer scans that list for state 2 entries and starts SpeakHandNo and
 * StartCallAnimation. BOOLPlay, HandLineUpModelTime and _Count tie one call together: the
 * animation clears BOOLPlay, and rectangle_KeyFrame sets it back after the last ring finishes and
 * the entry's state is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BathCenterLineUpManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.Common;
using QuaviNex.Common;
using static QuaviNex.Core.DataServerHelper;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.BathCenterLineUp;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// BathCenterLineUpMainWindow.xaml
    /// </summary>
    public partial class BathCenterLineUpMainWindow : Window
    {
        /// <summary>
        /// Sets up a wait that brings the app forward when the program is started again, the ring
        /// animation defaults and the speech synthesizer.
        /// </summary>
        public BathCenterLineUpMainWindow()
        {

            InitializeComponent();
            // When FrontProgramStarted is signalled, the callback runs on a thread-pool thread.
            // Timeout -1 waits without limit, and executeOnlyOnce false keeps the registration
            // active after each signal.
            if (SingleInstance.FrontProgramStarted != null)
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, (state, timeOut) =>
                {
                    // Window properties may only be touched on the UI thread, so the work is
                    // queued on the application dispatcher at Background priority.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        Window showWin = null;
                        Window topWin = null;
                        // The window to raise is the one recorded in
                        // PublicVariables.CurrentShowWindow, or this window when none is recorded.
                        if (PublicVariables.CurrentShowWindow != null)
                            showWin = PublicVariables.CurrentShowWindow;
                        else
                            showWin = this;
                        // Descends to the innermost owned window, so an open dialog ends up in
                        // front rather than the window behind it.
                        topWin = GetOwnerTopWin(showWin);
                        if (topWin == null)
                            topWin = showWin;
                        if (topWin != null)
                        {
                            // The minimized check and restore apply to this window, not to topWin.
                            if (WindowState == WindowState.Minimized)
                            {
                                WindowState = WindowState.Normal;
                            }
                            // Setting Topmost to true and straight back to false pulls topWin in
                            // front of other applications without leaving it pinned above them.
                            topWin.Topmost = true;
                            topWin.ShowInTaskbar = true;
                            topWin.Visibility = Visibility.Visible;
                            topWin.Activate();
                            topWin.Topmost = false;
                        }
                    }));
                }, null, -1, false);

            // Makes this window the binding source, so properties raised through OnPropertyChanged
            // update the view.
            DataContext = this;
            // Animation defaults: 4 rings per call, growing to 1080 units over 5 seconds, each
            // starting 800 ms after the previous one.
            EllipseNum = 4;
            MaxSize = 1080;
            EllipseInterval = 800;
            AnimationDuration = 5;
            // Any failure creating the synthesizer is swallowed here. SpeakHandNo creates it again
            // on demand and falls back to a sound if speech throws.
            try
            {
                if (speechSynthesizer == null)
                {
                    speechSynthesizer = new SpeechSynthesizer();
                    speechSynthesizer.SpeakCompleted += SpeechSynthesizer_SpeakCompleted;
                    speechSynthesizer.Volume = 100;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // Raised with the property's name so bound controls re-read it. The list setters call
            // it, so replacing a whole collection also reaches the view.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// 集合
        /// </summary>
        private ObservableCollection<BathCenterLineClass> _BathCenterLinesList = new ObservableCollection<BathCenterLineClass>();

        /// <summary>
        /// 集合
        /// </summary>
        public ObservableCollection<BathCenterLineClass> BathCenterLinesList { get => _BathCenterLinesList; set { _BathCenterLinesList = value; OnPropertyChanged(nameof(BathCenterLinesList)); } }



        /// <summary>
        /// 选中的排队
        /// </summary>
        private BathCenterLineClass _SelectBatnCenterModel = new BathCenterLineClass();

        /// <summary>
        /// 选中的排队
        /// </summary>
        public BathCenterLineClass SelectBatnCenterModel { get => _SelectBatnCenterModel; set { _SelectBatnCenterModel = value; OnPropertyChanged(nameof(SelectBatnCenterModel)); } }

        /// <summary>
        /// 椭圆个数
        /// </summary>
        public int EllipseNum { get; set; }

        /// <summary>
        /// 每个动画之间的偏移时间
        /// </summary>
        public double EllipseInterval { get; set; }

        /// <summary>
        /// 动画开始时间
        /// </summary>
        private double _BeginTime;
        /// <summary>
        /// Length in seconds of one ring pass. With the storyboard's SpeedRatio of 2, the default 5
        /// plays in 2.5 seconds.
        /// </summary>
        public double AnimationDuration { get; set; }
        /// <summary>
        /// Final width and height the rings grow to, starting from CenterEllipse's width.
        /// </summary>
        public double MaxSize { get; set; }

        /// <summary>
        /// 当前呼叫的排队
        /// </summary>
        base_hand_line_up HandLineUpModelTime = null;


        /// <summary>
        /// 呼叫次数
        /// </summary>
        int TotalNum = 3;


        /// <summary>
        /// 是否过号自动暂停
        /// </summary>
        int IsAutoDeleteQueueNumber = 0;

        /// <summary>
        /// 过号自动暂停的分钟数
        /// </summary>
        int AutoDeleteQueueNumberInterval = 3;
        /// <summary>
        /// 是否能播放
        /// </summary>
        bool BOOLPlay = true;

        /// <summary>
        /// 时钟
        /// </summary>
        DispatcherTimer timerDetectionLineUp = null;

        /// <summary>
        /// Set to the clicked row together with SelectBatnCenterModel.
        /// </summary>
        private BathCenterLineClass popBatnCenterModel = null;
        /// <summary>
        /// Popup position relative to the clicked row, returned by
        /// handPopCustomPopupPlacementCallback.
        /// </summary>
        private Point pt;


        /// <summary>
        /// 开锁时钟
        /// </summary>
        DispatcherTimer timerDetectionSmartLock = null;

        /// <summary>
        /// 已播放次数
        /// </summary>
        private int playCount = 0;

        /// <summary>
        /// 当前播放的手牌号
        /// </summary>
        private string currentSpeakKey = "";

        /// <summary>
        /// 待播放的内容
        /// </summary>
        private Dictionary<string, string> speakDictionary = new Dictionary<string, string>();

        /// <summary>
        /// 上次播放的内容
        /// </summary>
        private string lastSpeakText = "";

        /// <summary>
        /// 呼叫及撤销模式
        /// </summary>
        private string lineUpCallAndRevocation = "0";

        /// <summary>
        /// 已完成的动画数
        /// </summary>
        private int _Count = 0;

        /// <summary>
        /// 最近开始播放的内容
        /// </summary>
        private string lastSpeakContent = "";

        /// <summary>
        /// 得到最上层的子窗口
        /// </summary>
        /// <param name="win"></param>
        /// <returns></returns>
        private Window GetOwnerTopWin(Window win)
        {
            // Follows the chain of owned windows, taking the most recently added one at each
            // level. A window that owns none is returned as is.
            var ownedWindows = win.OwnedWindows;
            if (ownedWindows == null || ownedWindows.Count == 0)
                return win;
            var lastWin = ownedWindows[ownedWindows.Count - 1];
            return GetOwnerTopWin(lastWin);
        }

        private void HandManagerView_Loaded(object sender, RoutedEventArgs e)
        {
            // The call-and-revocation mode is read here and again on every refresh. Only the value
            // "1" enables the row popup in UIElement_OnMouseDown.
            lineUpCallAndRevocation = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_line_up_call_and_revocation);
            txtCommoditySearch.GetFocus();
            txtTime.Text = DateTime.Now.ToString("");
            // Fills the list once before the timers start, so the screen is not empty for the
            // first 5 seconds.
            BathCenterLineSearch();

            // Each Loaded run creates a new refresh timer and a new clock timer. The detection
            // timer, by contrast, is kept in a field and restarted if it already exists.
            DispatcherTimer refreshTimer = new DispatcherTimer();
            refreshTimer.Interval = TimeSpan.FromMilliseconds(5000);
            refreshTimer.Tick += RefreshTimer_Tick;
            refreshTimer.Start();

            DispatcherTimer clockTimer = new DispatcherTimer();
            clockTimer.Interval = TimeSpan.FromMilliseconds(1000);
            clockTimer.Tick += ClockTimer_Tick;
            clockTimer.Start();

            if (timerDetectionLineUp != null)
            {
                timerDetectionLineUp.Start();
            }
            else
            {
                timerDetectionLineUp = new DispatcherTimer();
                timerDetectionLineUp.Interval = TimeSpan.FromMilliseconds(1000);
                timerDetectionLineUp.Tick += timerDetectionLineUp_Tick;
                timerDetectionLineUp.Start();
            }
            // Smart-lock polling depends on two settings. It is evaluated again after the
            // configuration window closes.
            StartSmartLockDetection();
        }

        /// <summary>
        /// 开启智能锁检测
        /// </summary>
        private void StartSmartLockDetection()
        {
            // Only the setting value "1" turns polling on. Any other value stops a running timer.
            string value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal_smart_lock);
            if (value != "1")
            {
                if (timerDetectionSmartLock != null)
                    timerDetectionSmartLock.Stop();
                return;
            }

            decimal lockType = 0;
            // lockType is filled by the call but not needed here. If no lock is enabled, the
            // method returns and leaves any existing timer as it is.
            bool isEnable = SmartCabinetLockManagment.HasEnableSmartLock(out lockType);
            if (!isEnable)
                return;
            if (timerDetectionSmartLock == null)
            {
                timerDetectionSmartLock = new DispatcherTimer();
                timerDetectionSmartLock.Interval = TimeSpan.FromMilliseconds(1000);
                timerDetectionSmartLock.Tick += timerDetectionSmartLock_Tick;
                timerDetectionSmartLock.Start();
            }
            else
            {
                // Stop followed by Start restarts an existing timer, so its next tick is a full
                // second away.
                timerDetectionSmartLock.Stop();
                timerDetectionSmartLock.Start();
            }
        }

        private void timerDetectionSmartLock_Tick(object sender, EventArgs e)
        {
            Window win = Window.GetWindow(this);
            if (win == null)
                return;
            var ownedWindows = win.OwnedWindows;
            // While the last owned window has an empty Name, the tick is skipped. An owned window
            // with a Name does not block the read.
            if (ownedWindows != null && ownedWindows.Count > 0)
            {
                Window lastWin = ownedWindows[ownedWindows.Count - 1];
                if (string.IsNullOrEmpty(lastWin.Name))
                    return;
            }
            string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
            // An empty read stores that empty value as LastLockUniqueCode, so the same card
            // presented again later no longer matches and counts as a new read.
            if (string.IsNullOrEmpty(uniqueCode))
            {
                if (PublicVariables.LastLockUniqueCode != uniqueCode)
                    PublicVariables.LastLockUniqueCode = uniqueCode;
            }
            else
            {
                // A code equal to LastLockUniqueCode is ignored. Nothing in this branch records
                // the new code, so while a card stays on the reader each tick calls
                // AddLineUpByLock again; the existing-entry check there keeps the tag from being
                // queued twice.
                if (PublicVariables.LastLockUniqueCode == uniqueCode)
                    return;
                AddLineUpByLock(uniqueCode);
            }
        }

        /// <summary>
        /// 根据智能锁加入排队
        /// </summary>
        /// <param name="uniqueCode"></param>
        private void AddLineUpByLock(string uniqueCode)
        {
            // Same admission rules as the typed path: the tag must be found, have i_status 1,
            // carry a non-empty v_dd_no and not already have an entry.
            base_hand_info handModel = HandManager.Instance.GetLockHandModel(uniqueCode);
            if (handModel == null)
                return;
            if (handModel.i_status != 1 || string.IsNullOrEmpty(handModel.v_dd_no))
                return;
            base_hand_line_up existModel = BathCenterLineUpManager.Instance.GetBathCenterLineUpModels(handModel.pk);
            if (existModel != null)
                return;

            // New entries start in state 0, stamped with the current time. That create time sets
            // their place among the active entries in BathCenterLineSearch.
            base_hand_line_up lineUpModel = new base_hand_line_up();
            lineUpModel.i_hand_pk = handModel.pk;
            lineUpModel.v_hand_no = handModel.v_no;
            lineUpModel.v_hand_name = handModel.v_name;
            lineUpModel.v_bill_no = handModel.v_dd_no;
            lineUpModel.t_create_time = DateTime.Now;
            lineUpModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            lineUpModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            lineUpModel.i_state = 0;
            // Unlike the typed path, no ticket is printed and the list is not refreshed here. The
            // entry appears on the next 5-second refresh, and BeepReader signals the read.
            BathCenterLineUpManager.Instance.AddBathCenterLineUp(lineUpModel);
            txtCommoditySearch.Text = "";
            txtCommoditySearch.Focus();
            SmartCabinetLockManagment.BeepReader();
        }

        /// <summary>
        /// 检查是否有需要呼叫的排队
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerDetectionLineUp_Tick(object sender, EventArgs e)
        {
            // An empty list means nothing can be called; the tick returns at once.
            if (BathCenterLinesList == null || BathCenterLinesList.Count == 0)
                return;
            foreach (BathCenterLineClass item in BathCenterLinesList)
            {
                // Only one call runs at a time. StartCallAnimation clears BOOLPlay, so other state
                // 2 entries, in this loop and on later ticks, wait until rectangle_KeyFrame sets
                // it back.
                if (item.HandLineUpModel.i_state == 2 && BOOLPlay)
                {
                    HandLineUpModelTime = item.HandLineUpModel;
                    // The spoken text is the tag number between a fixed prefix and suffix from
                    // Constants.
                    var content = Constants.BathCenterLineUpNUmberPrefix + HandLineUpModelTime.v_hand_no + Constants.BathCenterLineUpNUmberSuffix;
                    SpeakHandNo(HandLineUpModelTime.v_hand_no, content);
                    StartCallAnimation();
                }
            }
        }

        private void ClockTimer_Tick(object sender, EventArgs e)
        {
            txtTime.Text = DateTime.Now.ToString("");
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            BathCenterLineSearch();
        }

        /// <summary>
        /// 开始呼叫动画
        /// </summary>
        private void StartCallAnimation()
        {
            // HandLineUpModelTime must be set by the caller. It is the entry whose state
            // rectangle_KeyFrame updates when the rings finish.
            if (HandLineUpModelTime == null)
                return;
            BOOLPlay = false;
            txtHandNo.Text = HandLineUpModelTime.v_hand_no;
            gridCall.Visibility = Visibility.Visible;
            // Each of the EllipseNum rings gets its own storyboard, fading opacity from 1 to 0
            // while width and height grow to MaxSize. RepeatBehavior runs that TotalNum times and
            // SpeedRatio 2 halves each pass, so by default one ring runs 3 passes of 2.5 seconds.
            for (int i = 1; i <= EllipseNum; i++)
            {
                Storyboard storyboard = new Storyboard() { RepeatBehavior = new RepeatBehavior(TotalNum), SpeedRatio = 2 };
                DoubleAnimation opacityAnimation = new DoubleAnimation() { From = 1, To = 0, Duration = new Duration(TimeSpan.FromSeconds(AnimationDuration)) };
                storyboard.Children.Add(opacityAnimation);
                DoubleAnimation widthAnimation = new DoubleAnimation() { From = CenterEllipse.Width, To = MaxSize, Duration = new Duration(TimeSpan.FromSeconds(AnimationDuration)) };
                storyboard.Children.Add(widthAnimation);
                DoubleAnimation heightAnimation = new DoubleAnimation() { From = CenterEllipse.Width, To = MaxSize, Duration = new Duration(TimeSpan.FromSeconds(AnimationDuration)) };
                storyboard.Children.Add(heightAnimation);

                // The ring copies CenterEllipse's stroke and uses its width for both sides, so it
                // starts as a circle the size of the centre ring.
                Ellipse ellipse = new Ellipse()
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = CenterEllipse.Width,
                    Height = CenterEllipse.Width,
                    Stroke = CenterEllipse.Stroke,
                    StrokeThickness = CenterEllipse.StrokeThickness
                };
                Storyboard.SetTarget(opacityAnimation, ellipse);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(UIElement.OpacityProperty));
                Storyboard.SetTarget(widthAnimation, ellipse);
                Storyboard.SetTarget(heightAnimation, ellipse);
                Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(FrameworkElement.WidthProperty));
                Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(FrameworkElement.HeightProperty));
                MainGrid.Children.Add(ellipse);

                // Start times are staggered by EllipseInterval and add up in _BeginTime across
                // calls. From 0, four rings start at 0, 800, 1600 and 2400 ms. rectangle_KeyFrame
                // then resets _BeginTime to 5, so the next call's rings start at 5, 805, 1605 and
                // 2405 ms.
                storyboard.BeginTime = TimeSpan.FromMilliseconds(_BeginTime);
                _BeginTime += EllipseInterval;
                // Every storyboard reports to rectangle_KeyFrame, and each removes its own ring
                // from MainGrid when it completes.
                storyboard.Completed += rectangle_KeyFrame;
                storyboard.Completed += (s, args) => MainGrid.Children.Remove(ellipse);
                storyboard.Begin();
            }
        }


        /// <summary>
        /// 动画完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rectangle_KeyFrame(object sender, EventArgs e)
        {
            // Counts finished storyboards. With 4 rings the total is 3: the first three
            // completions raise _Count to 1, 2 and 3. The fourth finds _Count equal to 3 and runs
            // the end-of-call logic once.
            var total = (EllipseNum - 1);
            if (_Count < total)
                _Count++;
            else
            {
                // With auto-pause set to 1, the called entry moves to state 1 with a
                // t_zantin_time. That places it after the active entries on the next refresh.
                if (IsAutoDeleteQueueNumber == 1)
                {
                    if (AutoDeleteQueueNumberInterval == 0)
                    {
                        // The stored entry is read again first, so only one still at state 2 is
                        // changed. The update writes the in-memory HandLineUpModelTime.
                        base_hand_line_up modelLIne = BathCenterLineUpManager.Instance.GetBathCenterLineUpModelToHand(HandLineUpModelTime.pk);
                        if (modelLIne != null && modelLIne.i_state == 2)
                        {
                            HandLineUpModelTime.i_state = 1;
                            HandLineUpModelTime.t_zantin_time = DateTime.Now;
                            BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(HandLineUpModelTime);
                        }
                    }
                    else
                    {
                        // Seconds since the call time plus the interval. A call at 10:00 with a
                        // 3-minute interval gives -30 at 10:02:30, so nothing changes and the
                        // entry stays at state 2 to be called again. From 10:03 the value is 0 or
                        // more and the entry is paused. t_call_time is read through .Value;
                        // btnCallHand_Click sets it.
                        double timesNumber = (DateTime.Now - HandLineUpModelTime.t_call_time.Value.AddMinutes(AutoDeleteQueueNumberInterval)).TotalSeconds;
                        if (timesNumber >= 0)
                        {
                            base_hand_line_up modelLIne = BathCenterLineUpManager.Instance.GetBathCenterLineUpModelToHand(HandLineUpModelTime.pk);
                            if (modelLIne != null && modelLIne.i_state == 2)
                            {
                                HandLineUpModelTime.i_state = 1;
                                HandLineUpModelTime.t_zantin_time = DateTime.Now;
                                BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(HandLineUpModelTime);
                            }
                        }
                    }
                }
                else
                {
                    // With auto-pause off, an entry still at state 2 goes back to state 0. Its
                    // t_create_time is unchanged, so it keeps its original place among the active
                    // entries.
                    base_hand_line_up modelLIne = BathCenterLineUpManager.Instance.GetBathCenterLineUpModelToHand(HandLineUpModelTime.pk);
                    if (modelLIne != null && modelLIne.i_state == 2)
                    {
                        HandLineUpModelTime.i_state = 0;
                        HandLineUpModelTime.t_zantin_time = DateTime.Now;
                        BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(HandLineUpModelTime);
                    }
                }
                // Clears the shared call state so the detection timer can start the next call. It
                // then reloads the list so the saved state is shown.
                gridCall.Visibility = Visibility.Collapsed;


                HandLineUpModelTime = null;
                BOOLPlay = true;
                _Count = 0;
                BathCenterLineSearch();
                EllipseInterval = 800;
                _BeginTime = 5;
            }
        }

        /// <summary>
        /// 语音播放手牌号
        /// </summary>
        /// <param name="handNo"></param>
        /// <param name="content"></param>
        private void SpeakHandNo(string handNo, string content)
        {
            try
            {
                if (speechSynthesizer == null)
                {
                    speechSynthesizer = new SpeechSynthesizer();
                    speechSynthesizer.SpeakCompleted += SpeechSynthesizer_SpeakCompleted;
                }
                speechSynthesizer.Rate = 0;
                speechSynthesizer.Volume = 100;
                // Each tag number keeps one pending text. Calling the same number again replaces
                // its text rather than adding a second entry.
                lock (speakDictionary)
                {
                    if (!speakDictionary.ContainsKey(handNo))
                        speakDictionary.Add(handNo, content);
                    else
                        speakDictionary[handNo] = content;
                }
                // If speech is already running, the text only waits in speakDictionary, and the
                // SpeakCompleted handler picks it up later.
                if (speechSynthesizer.State != SynthesizerState.Speaking)
                {
                    speechSynthesizer.SpeakAsync(content);
                    // playCount 1 counts this first play toward TotalNum.
                    playCount = 1;
                    lastSpeakContent = content;
                    lastSpeakText = content;
                    currentSpeakKey = handNo;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Fallback when speech fails: play the bundled MsgSound resource and log the
                    // content with the exception. A failure inside the fallback is ignored too.
                    SoundPlayer player = new SoundPlayer(Properties.Resources.MsgSound);
                    player.Load();
                    player.Play();
                    LogHelper.WriteErrorLog(GetType(), "" + content + "" + ex.Message, ex);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 播放完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpeechSynthesizer_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            // playCount counts plays of the same text; once it reaches TotalNum, the current hand's
            // text is dropped and nothing more is spoken until the next SpeakHandNo.
            if (playCount < TotalNum)
            {
                // The synthesizer is created again if the field is null, with this same handler
                // attached.
                if (speechSynthesizer == null)
                {
                    speechSynthesizer = new SpeechSynthesizer();
                    speechSynthesizer.SpeakCompleted += SpeechSynthesizer_SpeakCompleted;
                }
                speechSynthesizer.Rate = 0;
                speechSynthesizer.Volume = 100;
                // Worked case with TotalNum 3: SpeakHandNo plays the text with playCount 1, this
                // handler plays it again at 2 and a third time at 3, and the next completion finds
                // 3 not below 3 and drops the key.
                string content = GetNextSpeakContent();
                if (!string.IsNullOrEmpty(content))
                {
                    speechSynthesizer.SpeakAsync(content);
                    // A text from another tag restarts the count at 0 and raises it to 1 below, so
                    // that text also gets TotalNum plays.
                    if (lastSpeakText != content)
                        playCount = 0;
                    playCount++;
                    lastSpeakText = content;
                }
            }
            else
            {
                // Removal uses currentSpeakKey, which SpeakHandNo or GetNextSpeakContent set to
                // the tag last chosen.
                playCount = 0;
                lock (speakDictionary)
                {
                    if (speakDictionary.ContainsKey(currentSpeakKey))
                        speakDictionary.Remove(currentSpeakKey);
                }
            }
        }

        /// <summary>
        /// 得到下一个要播放的内容，并移除不在排队中的内容
        /// </summary>
        /// <returns></returns>
        private string GetNextSpeakContent()
        {
            // An empty result means nothing is left to speak, and the completion handler then
            // stops speaking.
            string content = "";
            List<string> removeKeys = new List<string>();
            // Keeps only texts whose tag number still appears in BathCenterLinesList. When several
            // match, the last one enumerated wins, because each match overwrites content and
            // currentSpeakKey.
            foreach (var item in speakDictionary)
            {
                var lineModel = BathCenterLinesList.FirstOrDefault(t => t.HandLineUpModel != null && t.HandLineUpModel.v_hand_no == item.Key);
                if (lineModel != null && lineModel.HandLineUpModel != null)
                {
                    content = item.Value;
                    currentSpeakKey = item.Key;
                }
                else
                {
                    removeKeys.Add(item.Key);
                }
            }
            // Keys are collected first and removed after the loop, because a Dictionary cannot be
            // changed while it is being enumerated.
            lock (speakDictionary)
            {
                foreach (var key in removeKeys)
                {
                    speakDictionary.Remove(key);
                }
            }
            return content;
        }

        /// <summary>
        /// 输入手牌号加入排队
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommoditySearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter submits. The box is cleared on every rejection, so the next entry starts
            // empty.
            if (e.Key != Key.Return)
                return;
            string handNo = txtCommoditySearch.Text.Trim();
            LogHelper.WriteDebugLog(GetType(), "" + handNo);
            if (string.IsNullOrEmpty(handNo))
                return;
            base_hand_info handModel = HandManager.Instance.GetNoHandModel(handNo);
            if (handModel == null)
            {
                LogHelper.WriteDebugLog(GetType(), "" + handNo);
                txtCommoditySearch.Text = "";
                return;
            }
            // The tag must have i_status 1 and a non-empty v_dd_no. BathCenterLineSearch also
            // deletes entries whose tag no longer has i_status 1.
            if (handModel.i_status != 1 || string.IsNullOrEmpty(handModel.v_dd_no))
            {
                txtCommoditySearch.Text = "";
                return;
            }
            // A non-null result means the tag already has an entry, so it is not queued twice.
            base_hand_line_up existModel = BathCenterLineUpManager.Instance.GetBathCenterLineUpModels(handModel.pk);
            if (existModel != null)
            {
                txtCommoditySearch.Text = "";
                return;
            }

            base_hand_line_up lineUpModel = new base_hand_line_up();
            lineUpModel.i_hand_pk = handModel.pk;
            lineUpModel.v_hand_no = handModel.v_no;
            lineUpModel.v_hand_name = handModel.v_name;
            lineUpModel.v_bill_no = handModel.v_dd_no;
            lineUpModel.t_create_time = DateTime.Now;
            lineUpModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            lineUpModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            lineUpModel.i_state = 0;
            // The queue number is fetched before the entry is added. It is used only on the
            // printed ticket, sent as JSON with LineUpNo and HandNo.
            string lineUpNo = BathCenterLineUpManager.Instance.GetBathCenterLineUpNo();
            LogHelper.WriteDebugLog(GetType(), "" + handModel.v_no);

            Dictionary<string, string> printData = new Dictionary<string, string>();
            printData.Add("LineUpNo", lineUpNo);
            printData.Add("HandNo", handModel.v_no);
            PrintManager.PrintBathCenterLineUp(JsonHelper.ToJson(printData));
            BathCenterLineUpManager.Instance.AddBathCenterLineUp(lineUpModel);
            txtCommoditySearch.Text = "";
            txtCommoditySearch.Focus();
            // Reloads at once, so the new entry shows without waiting for the 5-second timer.
            BathCenterLineSearch();
        }

        private void HandManagerView_Closed(object sender, EventArgs e)
        {
            try
            {
                // Logout is started without waiting for its result, and any error is ignored
                // because the process exits right after.
                IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {
            }
            // Environment.Exit ends the whole process, so closing this window closes the
            // application.
            Environment.Exit(0);
        }

        private void HandManagerView_Activated(object sender, EventArgs e)
        {
            txtCommoditySearch.GetFocus();
        }

        /// <summary> 呼手或者撤销呼手
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCallHand_Click(object sender, RoutedEventArgs e)
        {

            // Both buttons share this handler and are told apart by the control's Name. A sender
            // that is not a ZenrarenButtonEx is ignored.
            if (!(sender is ZenrarenButtonEx clik))
                return;
            var name = clik.Name;

            switch (name)
            {
                case "btnCallHand":
                    {
                        BathCenterLineClass model = new BathCenterLineClass();
                        // SelectBatnCenterModel starts as an empty BathCenterLineClass. It becomes
                        // null only when a clicked row's DataContext is not a BathCenterLineClass,
                        // and only then is the copy in handPop.Tag used.
                        if (SelectBatnCenterModel != null)
                        {
                            model = SelectBatnCenterModel;
                        }
                        else
                        {
                            model = handPop.Tag as BathCenterLineClass;
                        }

                        if (model == null)
                            return;
                        // An entry in state 1 cannot be called; the dialog reports it as paused.
                        if (model.HandLineUpModel.i_state == 1)
                        {
                            MessageBoxHelper.ShowConfirmMsgDialog("编号【" + model.HandLineUpModel.v_hand_no + "】已经暂停");
                            return;
                        }
                        // State 2 and t_call_time are saved without a refresh. The call starts
                        // when timerDetectionLineUp finds a state 2 entry in BathCenterLinesList,
                        // and the auto-pause interval is measured from t_call_time.
                        model.HandLineUpModel.i_state = 2;
                        model.HandLineUpModel.t_call_time = DateTime.Now;
                        BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(model.HandLineUpModel);

                        txtCommoditySearch.Text = "";
                        txtCommoditySearch.Focus();
                    }

                    break;
                case "btnRevocationCall":
                    {
                        BathCenterLineClass model = new BathCenterLineClass();
                        if (SelectBatnCenterModel != null)
                        {
                            model = SelectBatnCenterModel;
                        }
                        else
                        {
                            model = handPop.Tag as BathCenterLineClass;
                        }

                        if (model == null)
                            return;
                        // Revocation deletes the entry outright once the user confirms. Any result
                        // other than true cancels.
                        var content = "删除编号【" + model.HandLineUpModel.v_hand_no + "】撤销呼手？";
                        var result = MessageBoxHelper.ShowOptionMsgBox(content);
                        if (result != true)
                            return;

                        //进行 撤销呼手
                        BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(model.HandLineUpModel.pk);


                        txtCommoditySearch.Text = "";
                        txtCommoditySearch.Focus();

                        BathCenterLineSearch();
                    }
                    break;
            }

        }

        /// <summary>
        /// 刷新排队显示
        /// </summary>
        private void BathCenterLineSearch()
        {

            // Settings are read again on every refresh, so changes from the configuration window
            // apply without a restart. A call count that converts to 0 falls back to 3.
            var ICallTimeNumber = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_call_times).ConvertStringToInt();
            if (ICallTimeNumber == 0)
            {
                ICallTimeNumber = 3;
            }
            TotalNum = ICallTimeNumber;

            var i_bath_center_outmoded_auto_stop_Number = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_auto_stop).ConvertStringToInt();
            IsAutoDeleteQueueNumber = i_bath_center_outmoded_auto_stop_Number;
            var i_bath_center_outmoded_time_Number = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_time).ConvertStringToInt();
            AutoDeleteQueueNumberInterval = i_bath_center_outmoded_time_Number;
            lineUpCallAndRevocation = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_line_up_call_and_revocation);
            // Width and height are kept as text. Empty values fall back to "100" and "50".
            string judgmentWidth = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_line_up_width);
            if (string.IsNullOrEmpty(judgmentWidth))
                judgmentWidth = "100";
            string judgmentHeight = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_line_up_height);
            if (string.IsNullOrEmpty(judgmentHeight))
                judgmentHeight = "50";
            // The list is cleared and the total shown as 0 before loading. An empty or null result
            // from storage therefore leaves an empty screen with a count of 0.
            BathCenterLinesList.Clear();
            this.txtTotalNum.Dispatcher.Invoke(new Func<string>(() => { txtTotalNum.Text = "0"; return txtTotalNum.Text; }));

            var list = BathCenterLineUpManager.Instance.GetBathCenterLineUpList();

            if (list == null || list.Count == 0)
                return;

            // The station is looked up by this machine's MAC address, and the tag-type filter is
            // read for that station.
            var clientStaionNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());


            var keyStr = FrontOfficeParameterSetting.i_select_hand_type_show;


            var value = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(keyStr, clientStaionNo);//webApi函数


            string[] handTypeArr = null;
            if (value != null)
            {
                // A value of 1 turns on filtering by tag type. The type numbers come from a
                // comma-separated setting, and empty items in it are skipped below.
                if (int.Parse(value) == 1)//需要独特处理
                {
                    keyStr = FrontOfficeParameterSetting.v_select_hand_type_show;
                    var tempvalue = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(keyStr, clientStaionNo);
                    if (!string.IsNullOrEmpty(tempvalue))
                    {
                        handTypeArr = tempvalue.Split(new char[] { ',' });
                    }
                }
            }

            List<base_hand_info> showHanList = new List<base_hand_info>();
            var handTypeModelList = HandManager.Instance.GetHandTypeModelList();
            // Filtering applies only when the value is "1" and at least one type was read.
            // Otherwise every tag from GetHandModelList can be shown.
            if (value == "1" && handTypeArr != null && handTypeArr.Length > 0)//需要根据类型显示
            {
                for (int i = 0; i < handTypeArr.Length; i++)
                {
                    if (string.IsNullOrEmpty(handTypeArr[i]))
                        continue;
                    var handInfoyModelList = HandManager.Instance.GetHandInfoModelList(handTypeArr[i].ConvertStringToInt());
                    if (handInfoyModelList != null && handInfoyModelList.Count > 0)
                    {
                        showHanList.AddRange(handInfoyModelList);
                    }
                }
            }
            else//带啥都显示
            {
                //加载可以显示的手牌
                showHanList = HandManager.Instance.GetHandModelList();
            }



            //删除非法的排队
            List<base_hand_line_up> orderedQueue = new List<base_hand_line_up>();

            // Display order is states 0 and 2 by t_create_time, oldest first, then state 1 by
            // t_zantin_time. Entries in any other state are left out. Both times are read through
            // .Value.
            var activeEntries = list.Where(t => t.i_state == 0 || t.i_state == 2).ToList();//入队没有被删除的
            var pausedEntries = list.Where(t => t.i_state == 1).ToList();

            if (activeEntries != null && activeEntries.Count > 0)
            {
                activeEntries = activeEntries.OrderBy(t => t.t_create_time.Value).ToList();

                orderedQueue.AddRange(activeEntries);
            }




            if (pausedEntries != null && pausedEntries.Count > 0)
            {
                pausedEntries = pausedEntries.OrderBy(t => t.t_zantin_time.Value).ToList();
                orderedQueue.AddRange(pausedEntries);
            }


            // Entries whose tag is not in showHanList are skipped but kept in storage. If
            // showHanList is null or empty, no rows are shown.
            if (showHanList != null && showHanList.Count > 0)
            {
                int i = 0;
                foreach (var item in orderedQueue)
                {
                    var tempModel = showHanList.FirstOrDefault(t => t.pk == item.i_hand_pk);
                    if (tempModel == null)
                        continue;

                    // A tag whose i_status is no longer 1 has its entry deleted from storage here,
                    // so each refresh also cleans the queue.
                    if (tempModel.i_status != 1)//不是开牌就删除
                    {
                        BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(item.pk);
                        continue;
                    }

                    // The stored bill number is brought in line with the tag's current v_dd_no.
                    if (tempModel.v_dd_no != item.v_bill_no)//如果订单不一样更新一下
                    {
                        item.v_bill_no = tempModel.v_dd_no;
                        BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(item);
                    }


                    BathCenterLineClass bathCenterLine = new BathCenterLineClass();
                    bathCenterLine.HandLineUpModel = item;
                    bathCenterLine.HandWidth = judgmentWidth;
                    bathCenterLine.HandHeight = judgmentHeight;

                    // Shape from the configured size. With the defaults 100 by 50, the radius is
                    // 25 and rounds the outer corners of each half. LeftWidth is 100 / 3 = 33 and
                    // RightWidth is 66; integer division drops the remainder.
                    var radius = int.Parse(judgmentHeight) / 2;//得到半径
                    bathCenterLine.LeftHandRadius = new CornerRadius(radius, 0, 0, radius);
                    bathCenterLine.RightHandRadius = new CornerRadius(0, radius, radius, 0);
                    bathCenterLine.Color = "#FF557F9D";
                    bathCenterLine.RightColor = "#FFb2c7db";
                    var RightWidthInt = int.Parse(judgmentWidth) / 3;
                    bathCenterLine.RightWidth = (RightWidthInt * 2).ToString();
                    bathCenterLine.LeftWidth = RightWidthInt.ToString();
                    // State 2 entries get a second color pair, so called entries stand apart from
                    // the others.
                    if (item.i_state == 2)
                    {
                        bathCenterLine.Color = "#FFCB4646";
                        bathCenterLine.RightColor = "#FFF08C8C";
                    }
                    // Num is the 1-based position among shown entries, so skipped and deleted
                    // entries leave no gaps.
                    i++;
                    bathCenterLine.Num = i;
                    BathCenterLinesList.Add(bathCenterLine);

                }

            }
            // The total is the number of rows actually shown, not the number of entries in
            // storage.
            this.txtTotalNum.Dispatcher.Invoke(new Func<string>(() => { txtTotalNum.Text = $"{BathCenterLinesList.Count()}"; return txtTotalNum.Text; }));

        }

        private void Rectangle1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This area opens the configuration window only when a smart lock is enabled; lockType
            // is not used.
            if (SmartCabinetLockManagment.HasEnableSmartLock(out decimal lockType))
            {
                BathCenterLineUpConfigWinodw win = new BathCenterLineUpConfigWinodw();
                win.Owner = this;
                win.ShowDialog();
                txtCommoditySearch.GetFocus();

                BathCenterLineSearch();
            }
        }

        private void buttonGB_Click(object sender, RoutedEventArgs e)
        {
            LockScreenWindow win = new LockScreenWindow();
            win.Owner = this;
            win.CurrentQuitMode = true;
            win.ShowDialog();
        }

        /// <summary>
        /// 呼手或排号配置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSZ_Click(object sender, RoutedEventArgs e)
        {
            //创建配置窗口
            BathCenterLineUpConfigWinodw win = new BathCenterLineUpConfigWinodw();
            win.Owner = this;
            win.ShowDialog();
            txtCommoditySearch.GetFocus();
            BathCenterLineSearch();
            // After the configuration window closes, the list is reloaded and smart-lock polling
            // is evaluated again, since either setting may have changed.
            StartSmartLockDetection();
        }

        /// <summary>
        /// 播放的服务
        /// </summary>
        private SpeechSynthesizer speechSynthesizer = null;


        /// <summary>
        /// 得到弹出窗口的位置
        /// </summary>
        /// <param name="popupSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        CustomPopupPlacement[] handPopCustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            // Returns one placement at pt, relative to the row set as PlacementTarget in
            // UIElement_OnMouseDown. CustomPopupPlacement is a struct, so the array slot already
            // exists and only its Point is set.
            var efg = new CustomPopupPlacement[1];
            efg[0].Point = pt;
            return efg;
        }


        private void UIElement_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // Any open popup closes first, so a click dismisses the previous popup before a new
            // one can open.
            handPop.IsOpen = false;
            var cli = sender as WrapPanel;
            // A null StylusDevice means mouse input, which needs the left button. Touch and stylus
            // input skip that check.
            if (e.StylusDevice == null)
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // The popup opens only in mode "1". In other modes a click does nothing but
                    // close the popup.
                    if (cli != null && lineUpCallAndRevocation == "1")//手动
                    {
                        SelectBatnCenterModel = cli.DataContext as BathCenterLineClass;
                        if (SelectBatnCenterModel != null)
                        {
                            popBatnCenterModel = SelectBatnCenterModel;
                            handPop.Placement = PlacementMode.Custom;
                            pt = e.GetPosition(cli);
                            // Places the popup's top-left 10 units up and left of the mouse point.
                            // The touch path below uses offsets of 40 and 20.
                            pt = new Point(pt.X - 10, pt.Y - 10);
                            handPop.CustomPopupPlacementCallback = handPopCustomPopupPlacementCallback;
                            handPop.PlacementTarget = cli;
                            handPop.IsOpen = true;
                            e.Handled = true;
                            LogHelper.WriteDebugLog(GetType(), "横向手牌呼叫配置 分开模式 单击" + true.ToString());
                        }
                    }

                }

            }
            else
            {
                //触摸操作
                if (cli != null && lineUpCallAndRevocation == "1")//手动
                {
                    SelectBatnCenterModel = cli.DataContext as BathCenterLineClass;
                    if (SelectBatnCenterModel != null)
                    {
                        popBatnCenterModel = SelectBatnCenterModel;
                        handPop.Placement = PlacementMode.Custom;
                        pt = e.GetPosition(cli);
                        pt = new Point(pt.X - 40, pt.Y - 20);

                        handPop.CustomPopupPlacementCallback = handPopCustomPopupPlacementCallback;
                        handPop.PlacementTarget = cli;
                        handPop.IsOpen = true;
                        // Only the touch path stores a deep copy in handPop.Tag, which
                        // btnCallHand_Click uses when SelectBatnCenterModel is null.
                        handPop.Tag = SelectBatnCenterModel.DeepCloneObject();
                        LogHelper.WriteDebugLog(GetType(), "横向手牌呼叫配置 分开模式 右击" + true.ToString());

                    }
                }

            }


            // The event is always marked handled, whether or not a popup opened.
            e.Handled = true;
        }
    }
}
