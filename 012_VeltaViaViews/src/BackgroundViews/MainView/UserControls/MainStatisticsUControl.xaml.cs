/*
 * A WPF user control that shows a title, an icon and four decimal figures for the day, week, month
 * and year. Each figure's property setter stores the value and writes it into a named label, and
 * figures above 10000 are shown divided by 10000 with a unit text appended. The Loaded handler
 * assigns each property to itself, so values that arrived before loading still pass through that
 * formatting. A left mouse press looks up the control's Name, picks a StatisticsBtnType from it
 * and raises ControlClick with that type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VeltaVia.Modules.Enums;
using static VeltaVia.Modules.Enums.EnumsHelper;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// MainStatisticsUControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainStatisticsUControl : UserControl
    {
        /// <summary>
        /// Handler signature for ControlClick; it receives the sender and the button type chosen
        /// from the control's Name in the mouse-down handler.
        /// </summary>
        public delegate void ClickHandler(object sender, StatisticsBtnType btnType);

        /// <summary>
        /// Raised from the left mouse-down handler; when nothing is subscribed, the
        /// null-conditional call does nothing.
        /// </summary>
        public event ClickHandler ControlClick;

        /// <summary>
        /// 标題
        /// </summary>
        public static readonly DependencyProperty TitleTipProperty =
            DependencyProperty.Register("TitleTip", typeof(string), typeof(MainStatisticsUControl));

        /// <summary>
        /// 當天數據
        /// </summary>
        public static readonly DependencyProperty DayDataProperty =
            DependencyProperty.Register("DayData", typeof(decimal), typeof(MainStatisticsUControl));

        /// <summary>
        /// 本週數據
        /// </summary>
        public static readonly DependencyProperty WeekDataProperty =
            DependencyProperty.Register("WeekData", typeof(decimal), typeof(MainStatisticsUControl));

        /// <summary>
        /// 本月数据
        /// </summary>
        public static readonly DependencyProperty MonthDataProperty =
            DependencyProperty.Register("MonthData", typeof(decimal), typeof(MainStatisticsUControl));

        /// <summary>
        /// 本年
        /// </summary>
        public static readonly DependencyProperty YearDataProperty =
            DependencyProperty.Register("YearData", typeof(decimal), typeof(MainStatisticsUControl));

        /// <summary>
        /// ico
        /// </summary>
        public static readonly DependencyProperty ICOProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(MainStatisticsUControl));

        /// <summary>
        /// 标題
        /// </summary>
        public string TitleTip
        {
            get { return (string)GetValue(TitleTipProperty); }
            set
            {
                SetValue(TitleTipProperty, value);
                // The label is written only when this CLR wrapper runs, and the Loaded handler
                // writes it again from the stored value.
                lbTitle.Content = value;
            }
        }

        /// <summary>
        /// 當天數據
        /// </summary>
        public decimal DayData
        {
            get { return (decimal)GetValue(DayDataProperty); }
            set
            {
                SetValue(DayDataProperty, value);
                // Values above 10000 are shown in units of 10000, e.g. 12345.678 / 10000 =
                // 1.2345678, rounded to 1.23, then the NumberFormat.WAN description is appended.
                // Exactly 10000 and any negative value are shown unscaled.
                if (value > 10000)
                {
                    // Math.Round without a MidpointRounding argument rounds midpoints to even, so
                    // a scaled 1.225 is shown as 1.22.
                    var tem = Math.Round(value / 10000M, 2);
                    lbDayData.Content = tem + EnumsHelper.NetEnumHelper.DescriptionAttr(EnumsHelper.NumberFormat.WAN);
                }
                else
                {
                    lbDayData.Content = value;
                }
            }
        }

        /// <summary>
        /// 本週數據
        /// </summary>
        public decimal WeekData
        {
            get { return (decimal)GetValue(WeekDataProperty); }
            set
            {
                // Same scaling as DayData; here the label is written before the value is stored,
                // which gives the same displayed result.
                if (value > 10000)
                {
                    var tem = Math.Round(value / 10000M, 2);
                    lbWeekData.Content = tem + EnumsHelper.NetEnumHelper.DescriptionAttr(EnumsHelper.NumberFormat.WAN);
                }
                else
                {
                    lbWeekData.Content = value;
                }

                this.SetValue(WeekDataProperty, value);
            }
        }

        /// <summary>
        /// 本月数据
        /// </summary>
        public decimal MonthData
        {
            get { return (decimal)GetValue(MonthDataProperty); }
            set
            {
                SetValue(MonthDataProperty, value);
                if (value > 10000)
                {
                    var tem = Math.Round(value / 10000M, 2);
                    lbMonthData.Content = tem + EnumsHelper.NetEnumHelper.DescriptionAttr(EnumsHelper.NumberFormat.WAN);
                }
                else
                {
                    lbMonthData.Content = value;
                }
            }
        }

        /// <summary>
        /// 本年
        /// </summary>
        public decimal YearData
        {
            get { return (decimal)GetValue(YearDataProperty); }
            set
            {
                SetValue(YearDataProperty, value);
                if (value > 10000)
                {
                    var tem = Math.Round(value / 10000M, 2);
                    lbYearData.Content = tem + EnumsHelper.NetEnumHelper.DescriptionAttr(EnumsHelper.NumberFormat.WAN);
                }
                else
                {
                    lbYearData.Content = value;
                }
            }
        }

        /// <summary>
        /// ico
        /// </summary>
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(ICOProperty); }
            set
            {
                // Only stores the value; imgIcon.Source is assigned from it in the Loaded handler
                // and not here.
                SetValue(ICOProperty, value);
            }
        }

        public MainStatisticsUControl()
        {
            InitializeComponent();
            // Loaded copies the stored values into the labels and the image once the named
            // elements exist.
            Loaded += MainStatisticsUControl_Loaded;
        }

        private void MainStatisticsUControl_Loaded(object sender, RoutedEventArgs e)
        {
            lbTitle.Content = TitleTip;
            // Self-assignment runs the CLR setter so the label gets its formatted text. Values set
            // through XAML attributes or bindings go to SetValue directly and skip the wrapper.
            DayData = DayData;
            WeekData = WeekData;
            MonthData = MonthData;
            YearData = YearData;
            imgIcon.Source = this.Icon;
        }

        private void MainStatisticsUControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is MainStatisticsUControl ctrl)
            {
                // Fallback used when Name matches none of the cases below.
                StatisticsBtnType txt = StatisticsBtnType.MemberCountControlType;
                switch (ctrl.Name)
                {
                    case "MemberCountControl":
                        txt = StatisticsBtnType.MemberCountControlType;
                        break;
                    case "MemberRechartControl":
                        txt = StatisticsBtnType.MemberRechartControlType;
                        break;
                    case "MemberConsControl":
                        txt = StatisticsBtnType.MemberConsControlType;
                        break;
                    case "MemberConsTimesControl":
                        txt = StatisticsBtnType.MemberConsTimesType;
                        break;
                }

                // Passes the original sender, which is the same object as ctrl after the type
                // check.
                ControlClick?.Invoke(sender, txt);
            }
        }
    }
}
