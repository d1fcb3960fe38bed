/*
 * Shows a page indicator: a row or column of round outlined dots, one per page up to TotalIndex,
 * with a filled marker, EllIndicator, moved over the dot numbered by the 1-based Index. Every size
 * comes from the control's thickness across its direction: ActualHeight when horizontal,
 * ActualWidth when vertical. SetCover rebuilds the dots and styles the marker, then Slidind places
 * the marker by its margin. The pair runs on every size change and, once loaded, on each
 * TotalIndex change. Clicking a dot sets Index, which raises the bubbling IndexChanged event and
 * slides the marker, animated when AnimationDuration is above zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace CalneZa.UI
{
    /// <summary>
    /// PUIndicator.xaml 的交互逻辑
    /// </summary>
    public partial class PUIndicator : UserControl
    {
        public PUIndicator()
        {
            InitializeComponent();
            // A transparent rather than null background makes the whole area hit-testable, so the
            // hover fade below also fires over the gaps between dots.
            this.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            // Hovering raises the whole control to full opacity over 0.2 s, and leaving drops it
            // to 0.8. No starting opacity is set here, so it stays at the default 1 until the
            // first leave.
            this.MouseEnter += (s, e) =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    To = 1, 
                    Duration = TimeSpan.FromSeconds(0.2)
                };
                this.BeginAnimation(OpacityProperty, doubleAnimation);

            };
            this.MouseLeave += (s, e) =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    To = 0.8, 
                    Duration = TimeSpan.FromSeconds(0.2)
                };
                this.BeginAnimation(OpacityProperty, doubleAnimation);

            };
        }
        /// <summary>
        ///  当前分页左滑右滑动作发生后触发该事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> IndexChanged
        {
            add { this.AddHandler(IndexChangedEvent, value); }
            remove { this.RemoveHandler(IndexChangedEvent, value); }
        }
        /// <summary>
        /// Bubbles up the element tree with the old and new Index, so a parent can listen without
        /// holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent IndexChangedEvent =
       EventManager.RegisterRoutedEvent("IndexChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<int>), typeof(PUIndicator));

        /// <summary>
        /// Called from the Index change callback before the marker moves, so handlers run before
        /// the slide begins.
        /// </summary>
        internal void RaiseIndexChanged(int oldValue,int newValue)
        {
            RoutedPropertyChangedEventArgs<int> args =
               new RoutedPropertyChangedEventArgs<int>(oldValue, newValue, IndexChangedEvent);
            this.RaiseEvent(args);
        }
        /// <summary>
        /// 指示器的方向（水平或垂直）
        /// </summary>
        public System.Windows.Controls.Orientation Dircetion
        {
            get { return (Orientation)GetValue(DircetionProperty); }
            set { SetValue(DircetionProperty, value); }
        }
        /// <summary>
        /// Dircetion
        /// </summary>
        public static readonly DependencyProperty DircetionProperty = DependencyProperty.Register(
            "Dircetion", typeof(Orientation), typeof(PUIndicator), new PropertyMetadata(Orientation.Horizontal, (s, e) =>
            {
                // Only flips the panel's stacking direction. Dot and marker sizes are recomputed
                // by the next SetCover, which runs on a size change.
                PUIndicator temp = s as PUIndicator;
                temp.StkMain.Orientation = temp.Dircetion;
            }));
        /// <summary>
        /// 覆盖颜色
        /// </summary>
        public System.Windows.Media.Brush CoverBrush
        {
            // Read only when SetCover rebuilds, so a new brush shows after the next size or
            // TotalIndex change.
            get { return (System.Windows.Media.Brush)GetValue(CoverBrushProperty); }
            set { SetValue(CoverBrushProperty, value); }
        }
        /// <summary>
        /// CoverBrush
        /// </summary>
        public static readonly DependencyProperty CoverBrushProperty = DependencyProperty.Register(
            "CoverBrush", typeof(System.Windows.Media.Brush), typeof(PUIndicator), new PropertyMetadata(new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0078D4"))));

        /// <summary>
        /// 指示器显示的总数
        /// </summary>
        public int TotalIndex
        {
            get { return (int)GetValue(TotalIndexProperty); }
            set { SetValue(TotalIndexProperty, value); }
        }
        /// <summary>
        /// TotalIndex
        /// </summary>
        public static readonly DependencyProperty TotalIndexProperty = DependencyProperty.Register(
            "TotalIndex", typeof(int), typeof(PUIndicator), new PropertyMetadata(1, (s, e) =>
            {
                PUIndicator temp = s as PUIndicator;
                // Before loading, the actual size is still zero, so the build is left to the
                // SizeChanged handler.
                if (temp.IsLoaded)
                {
                    temp.SetCover();
                    temp.Slidind();
                }
            }));

        /// <summary>
        /// 当前滑片的位置
        /// </summary>
        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        /// <summary>
        /// Index  该属性改变会触发动画  从变化之前的索引滑动到变化之后的索引  该使用场景  一般会响应点击动作   该属性改变后触发IndexChanged事件
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register(
            "Index", typeof(int), typeof(PUIndicator), new PropertyMetadata(1, (s, e) =>
            {
                PUIndicator temp = s as PUIndicator;
                // WPF calls this only when the value actually differs, so setting the same Index
                // twice raises nothing. The event fires even before load, while the slide waits
                // for it.
                temp.RaiseIndexChanged((int)e.OldValue, (int)e.NewValue);
                if (temp.IsLoaded)
                    temp.Slidind(true);
            }));
        /// <summary>
        /// 动画时长
        /// </summary>
        public int AnimationDuration
        {
            // Milliseconds of the marker slide. The default 0 makes every move instant.
            get { return (int)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }
        /// <summary>
        /// AnimationDuration
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register(
            "AnimationDuration", typeof(int), typeof(PUIndicator), new PropertyMetadata(0));


        private void SetCover()
        {
            // Fewer than one page is clamped to one. Setting TotalIndex re-enters its change
            // callback, which, once loaded, runs a full SetCover and Slidind before this call goes
            // on.
            bool isNone = TotalIndex < 1;
            if (isNone)
            {
                TotalIndex = 1;
            }
            bool isHor = Dircetion == Orientation.Horizontal;
            double coverHorW = 0;
            if (isHor)
            {
                // The cross-axis thickness sets the dot diameter. For example, a horizontal
                // control 20 high gives dots 20 across, a marker of (int)(20*0.6)=12 and a gap of
                // (int)(20*0.3)=6.
                coverHorW = ActualHeight;
            }
            else
            {
                coverHorW = ActualWidth;
            }
            // Old dots are dropped along with their handlers before the new set is built.
            StkMain.Children.Clear();
            EllIndicator.Height = (int)(coverHorW * 0.6);
            EllIndicator.Width = (int)(coverHorW * 0.6);
            EllIndicator.Background = CoverBrush;
            // A radius of half the height turns the square marker into a circle.
            EllIndicator.CornerRadius = new CornerRadius((double)EllIndicator.Height / 2);
            if (isHor)
            {
                // This first placement centres the marker in the first dot: (20-12)/2=4 for a
                // 20-high control. Slidind then replaces this margin.
                EllIndicator.Margin = new Thickness((coverHorW - (int)(coverHorW * 0.6)) / 2, EllIndicator.Height / 2, 0, 0);
            }
            else
            {
                EllIndicator.Margin = new Thickness(EllIndicator.Height / 2, (coverHorW - (int)(coverHorW * 0.6)) / 2, 0, 0);
            }
            EllIndicator.Opacity = 0.8;
            // The marker fades between 0.8 and 1 on hover, like the control itself.
            EllIndicator.MouseEnter += (s, e) =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    To = 1,
                    Duration = TimeSpan.FromSeconds(0.2)
                };
                EllIndicator.BeginAnimation(OpacityProperty, doubleAnimation);

            };
            EllIndicator.MouseLeave += (s, e) =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    To = 0.8,
                    Duration = TimeSpan.FromSeconds(0.2)
                };
                EllIndicator.BeginAnimation(OpacityProperty, doubleAnimation);

            };
                for (int i = 1; i <= TotalIndex; i++)
                {
                    // Each dot is an outlined circle using the control's own BorderBrush. Its
                    // 1-based page number is kept in Tag for the click handler.
                    System.Windows.Controls.Border border = new Border
                    {
                        Margin = Dircetion == Orientation.Horizontal ? new Thickness(0, 0, (int)(coverHorW * 0.3), 0) : new Thickness(0, 0, 0, (int)(coverHorW * 0.3)),
                        Height = (int)coverHorW,
                        Width = (int)coverHorW,
                        CornerRadius = new CornerRadius(coverHorW / 2),
                        BorderBrush = BorderBrush,
                        Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent),
                        BorderThickness = new Thickness(1),
                        Opacity = 0.6,
                        Tag = i,
                        Cursor = System.Windows.Input.Cursors.Hand
                    };
                    border.MouseLeftButtonDown += (ss, ee) =>
                    {
                        // Setting Index goes through its change callback, which raises
                        // IndexChanged and slides the marker with animation.
                        Index = (int)((Border)ss).Tag;
                    };
                    // Dots brighten from 0.6 to 1 while hovered.
                    border.MouseEnter += (s, e) =>
                    {
                        DoubleAnimation doubleAnimation = new DoubleAnimation
                        {
                            To = 1,
                            Duration = TimeSpan.FromSeconds(0.2)
                        };
                        ((Border)s).BeginAnimation(OpacityProperty, doubleAnimation);

                    };
                    border.MouseLeave += (s, e) =>
                    {
                        DoubleAnimation doubleAnimation = new DoubleAnimation
                        {
                            To = 0.6,
                            Duration = TimeSpan.FromSeconds(0.2)
                        };
                        ((Border)s).BeginAnimation(OpacityProperty, doubleAnimation);

                    };
                    StkMain.Children.Add(border);
                }
        }

        /// <summary>
        /// Positions the marker over dot Index by margin alone. Animation is used only when
        /// requested and AnimationDuration is not zero.
        /// </summary>
        private void Slidind(bool animation = false)
        {
            double location;
            bool isHor = Dircetion == Orientation.Horizontal;
            if (isHor)
            {
                location = ActualHeight;

            }
            else
            {
                location = ActualWidth;
            }
            // The offset along the run is the dot pitch times Index-1, plus the centring inset.
            // For a 20-high control and Index 3: the pitch is (int)(26)=26, so 2*26 + (20-12)/2 =
            // 56.
            double location2 = (Index - 1) * (int)(location * 1.3) + (location - (int)(location * 0.6)) / 2;
            // A running or held ThicknessAnimation outranks a local Margin, so it is removed
            // before the margin is set directly.
            if (!animation || AnimationDuration == 0)
                EllIndicator.BeginAnimation(MarginProperty, null);
            // The cross-axis offset location*0.2 equals the centring inset when the marker is 0.6
            // of the thickness, for example 4 for a thickness of 20.
            if (isHor)
            {
                if (!animation || AnimationDuration == 0)
                    EllIndicator.Margin = new Thickness(location2, location * 0.2, 0, 0);
                else
                {
                    // Only To is set, so the slide starts from wherever the marker currently is,
                    // even partway through an earlier slide, and eases in and out.
                    ThicknessAnimation thicknessAnimation = new ThicknessAnimation
                    {
                        To = new Thickness(location2, location * 0.2, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(AnimationDuration),
                        EasingFunction = new CircleEase { EasingMode = EasingMode.EaseInOut }
                    };
                    EllIndicator.BeginAnimation(MarginProperty, thicknessAnimation);
                }
            }
            else
            {
                if (!animation || AnimationDuration == 0)
                    EllIndicator.Margin = new Thickness(location * 0.2, location2, 0, 0);
                else
                {
                    ThicknessAnimation thicknessAnimation = new ThicknessAnimation
                    {
                        To = new Thickness(location * 0.2, location2, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(AnimationDuration),
                        EasingFunction = new CircleEase { EasingMode = EasingMode.EaseInOut }
                    };
                    EllIndicator.BeginAnimation(MarginProperty, thicknessAnimation);
                }
            }
        }

        /// <summary>
        /// Every dimension is derived from the actual size, so any resize rebuilds the dots and
        /// snaps the marker into place without animation.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetCover();
            Slidind();
        }
    }
}
