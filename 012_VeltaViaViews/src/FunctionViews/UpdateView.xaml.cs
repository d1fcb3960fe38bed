/*
 * Update prompt window that places itself near the right edge of the primary screen when it loads.
 * It shows the server version passed in, and its update button logs the operator and both versions
 * before starting the update program. Cancel plays a 0.8 second animation that moves the window to
 * the point x, y given to the constructor while shrinking and fading it, then calls the optional
 * callback and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// Interaction logic for UpdateView.xaml
    /// </summary>
    public partial class UpdateView : Window
    {
        /// <summary>
        /// x and y are the screen coordinates where the cancel animation ends. They are not the
        /// starting position, which WinPosition sets on load.
        /// </summary>
        private double y = 0;
        private double x = 0;
        private string svrversion = "";
        /// <summary>
        /// Optional callback run once the cancel animation completes, just before Close; when it is
        /// null, nothing is called.
        /// </summary>
        private CancleUpdateTipHandle handle = null;

        public delegate void CancleUpdateTipHandle();

        /// <summary>
        /// 关闭动画的持续时间（秒）
        /// </summary>
        private double t = 0.8;

        /// <summary>
        /// 更新提示框
        /// </summary>
        public UpdateView()
        {
            y = 0;
            x = 0;
            svrversion = "";
            InitializeComponent();
        }

        public UpdateView(CancleUpdateTipHandle handle, string svrversion, double x, double y)
            : this()
        {
            this.y = y;
            this.x = x;
            this.svrversion = svrversion;
            this.handle = handle;
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            double top = this.Top;
            double left = this.Left;

            // Starts from the current Top and Left, so a window the user has dragged still ends at
            // x, y.
            DoubleAnimation animationY = new DoubleAnimation(top, y, TimeSpan.FromSeconds(t));
            animationY.SetValue(Storyboard.TargetProperty, this);

            DoubleAnimation animationX = new DoubleAnimation(left, x, TimeSpan.FromSeconds(t));
            animationX.SetValue(Storyboard.TargetProperty, this);

            DoubleAnimation animationOpacity = new DoubleAnimation(1, 0.2, TimeSpan.FromSeconds(t));
            animationX.SetValue(Storyboard.TargetProperty, this);

            Storyboard storyboard = new Storyboard();
            Storyboard.SetTarget(animationY, this);
            Storyboard.SetTarget(animationX, this);
            Storyboard.SetTargetProperty(animationY, new PropertyPath(Window.TopProperty));
            Storyboard.SetTargetProperty(animationX, new PropertyPath(Window.LeftProperty));
            Storyboard.SetTargetProperty(animationOpacity, new PropertyPath(Window.OpacityProperty));
            storyboard.Children.Add(animationY);
            storyboard.Children.Add(animationX);
            storyboard.Children.Add(animationOpacity);
            storyboard.Completed += new EventHandler(StoryboardCompleted);
            // Begin(this) makes the window the containing object. Completed fires once all three
            // children have run for t seconds.
            storyboard.Begin(this);

            // The scale animation runs outside the storyboard, so Completed does not wait for it;
            // it ends at the same time only because it has the same duration. With
            // AccelerationRatio 0.5, the shrink speeds up during the first 0.4 s and then runs at
            // constant speed.
            ScaleTransform scale = new ScaleTransform();
            this.RenderTransform = scale;
            DoubleAnimation animation = new DoubleAnimation()
            {
                From = 1,
                To = 0.2,
                Duration = TimeSpan.FromSeconds(t),
                FillBehavior = FillBehavior.HoldEnd,
                AccelerationRatio = 0.5
            };
            scale.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
            scale.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
        }

        void StoryboardCompleted(object sender, EventArgs e)
        {
            if (handle != null)
            {
                // The callback runs before Close, while the window still exists.
                handle();
            }
            Close();
        }

        private void DrawingEventHandler(object sender, EventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        public void WinPosition()
        {
            // Example: on a 1920 x 1080 primary screen, Left = 1920 - 350 = 1570 and Top = (1080 -
            // 250) / 2 = 415. Margin is given the same two offsets.
            double deviceWidth = SystemParameters.PrimaryScreenWidth - 350;
            double deviceHeight = (SystemParameters.PrimaryScreenHeight - 250) / 2;
            Thickness margin = new Thickness(deviceWidth, deviceHeight, 0, 0);
            //设置位置
            this.Margin = margin;
            this.Top = deviceHeight;
            this.Left = deviceWidth;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WinPosition();
            // With an empty version, the text from the XAML stays.
            if (!String.IsNullOrEmpty(svrversion))
            {
                this.txbVersion.Text = svrversion;
            }
        }

        private void zenrarenButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            //手工升级
            var sversion = VeltaVia.Modules.UpdateManager.VersionHelper.GetLoaclVersion();
            // PublicVariables.CurrentUser must be set, because its name and number are read
            // directly. sversion is the local version, and svrversion is the value passed to the
            // constructor.
            string message = String.Format("操作员 {0} {1} 当前版本 {2}，服务器版本 {3}时间为 {4}，人工升级开始", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, sversion, svrversion, DateTime.Now);
            SystemLogger.InsertLoggerToSystem(Constants.Message, message, 0);
            // The window is not closed here; StartUpdateApp is called with true only after the log
            // entry is written.
            VeltaVia.Modules.UpdateManager.VersionHelper.StartUpdateApp(true);
        }
    }
}
