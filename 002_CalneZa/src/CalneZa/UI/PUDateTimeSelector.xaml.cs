using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CalneZa.UI
{
    /// <summary>
    /// 日期时间选择器：文本框显示所选时间，下拉日历选日期，IsTimeShow时可选时分（IsHMSShow时含秒）
    /// </summary>
    public partial class PUDateTimeSelector : UserControl
    {
        #region ::属性::
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(nameof(SelectedDateTime), typeof(DateTime), typeof(PUDateTimeSelector), new PropertyMetadata(DateTime.MinValue, OnSelectedDateTimeChanged));

        public static readonly DependencyProperty IsTimeShowProperty = DependencyProperty.Register(nameof(IsTimeShow), typeof(bool), typeof(PUDateTimeSelector), new PropertyMetadata(false, OnFormatChanged));

        public static readonly DependencyProperty IsHMSShowProperty = DependencyProperty.Register(nameof(IsHMSShow), typeof(bool), typeof(PUDateTimeSelector), new PropertyMetadata(false, OnFormatChanged));

        public static readonly DependencyProperty DateFormatProperty = DependencyProperty.Register(nameof(DateFormat), typeof(string), typeof(PUDateTimeSelector), new PropertyMetadata("yyyy-MM-dd", OnFormatChanged));

        public static readonly DependencyProperty DateTimeFormatProperty = DependencyProperty.Register(nameof(DateTimeFormat), typeof(string), typeof(PUDateTimeSelector), new PropertyMetadata("yyyy-MM-dd HH:mm:ss", OnFormatChanged));

        public static readonly DependencyProperty SelectedDateTimeFormatProperty = DependencyProperty.Register(nameof(SelectedDateTimeFormat), typeof(string), typeof(PUDateTimeSelector), new PropertyMetadata(null, OnFormatChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(PUDateTimeSelector), new PropertyMetadata(true));

        public static readonly DependencyProperty CalendarWidthProperty = DependencyProperty.Register(nameof(CalendarWidth), typeof(double), typeof(PUDateTimeSelector), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty CalendarHeightProperty = DependencyProperty.Register(nameof(CalendarHeight), typeof(double), typeof(PUDateTimeSelector), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty BorderDefaultColorProperty = DependencyProperty.Register(nameof(BorderDefaultColor), typeof(Brush), typeof(PUDateTimeSelector), new PropertyMetadata(Brushes.LightGray));

        public static readonly DependencyProperty BorderHoverColorProperty = DependencyProperty.Register(nameof(BorderHoverColor), typeof(Brush), typeof(PUDateTimeSelector), new PropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty BackgroundDefaultColorProperty = DependencyProperty.Register(nameof(BackgroundDefaultColor), typeof(Brush), typeof(PUDateTimeSelector), new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty BackGroundMouseOverProperty = DependencyProperty.Register(nameof(BackGroundMouseOver), typeof(Brush), typeof(PUDateTimeSelector), new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty IconMarkColorProperty = DependencyProperty.Register(nameof(IconMarkColor), typeof(Brush), typeof(PUDateTimeSelector), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty IconMarkColorMouseOverProperty = DependencyProperty.Register(nameof(IconMarkColorMouseOver), typeof(Brush), typeof(PUDateTimeSelector), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// 选中的日期时间改变时触发，参数为新的日期时间
        /// </summary>
        public event EventHandler<DateTime> SelectedDateChangedEvent;

        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }

        public bool IsTimeShow
        {
            get { return (bool)GetValue(IsTimeShowProperty); }
            set { SetValue(IsTimeShowProperty, value); }
        }

        public bool IsHMSShow
        {
            get { return (bool)GetValue(IsHMSShowProperty); }
            set { SetValue(IsHMSShowProperty, value); }
        }

        public string DateFormat
        {
            get { return (string)GetValue(DateFormatProperty); }
            set { SetValue(DateFormatProperty, value); }
        }

        public string DateTimeFormat
        {
            get { return (string)GetValue(DateTimeFormatProperty); }
            set { SetValue(DateTimeFormatProperty, value); }
        }

        /// <summary>
        /// 设置后优先于DateFormat/DateTimeFormat用于显示
        /// </summary>
        public string SelectedDateTimeFormat
        {
            get { return (string)GetValue(SelectedDateTimeFormatProperty); }
            set { SetValue(SelectedDateTimeFormatProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public double CalendarWidth
        {
            get { return (double)GetValue(CalendarWidthProperty); }
            set { SetValue(CalendarWidthProperty, value); }
        }

        public double CalendarHeight
        {
            get { return (double)GetValue(CalendarHeightProperty); }
            set { SetValue(CalendarHeightProperty, value); }
        }

        public Brush BorderDefaultColor
        {
            get { return (Brush)GetValue(BorderDefaultColorProperty); }
            set { SetValue(BorderDefaultColorProperty, value); }
        }

        public Brush BorderHoverColor
        {
            get { return (Brush)GetValue(BorderHoverColorProperty); }
            set { SetValue(BorderHoverColorProperty, value); }
        }

        public Brush BackgroundDefaultColor
        {
            get { return (Brush)GetValue(BackgroundDefaultColorProperty); }
            set { SetValue(BackgroundDefaultColorProperty, value); }
        }

        /// <summary>
        /// 鼠标悬停时的背景
        /// </summary>
        public Brush BackGroundMouseOver
        {
            get { return (Brush)GetValue(BackGroundMouseOverProperty); }
            set { SetValue(BackGroundMouseOverProperty, value); }
        }

        /// <summary>
        /// 下拉标记（▼）的颜色
        /// </summary>
        public Brush IconMarkColor
        {
            get { return (Brush)GetValue(IconMarkColorProperty); }
            set { SetValue(IconMarkColorProperty, value); }
        }

        /// <summary>
        /// 鼠标悬停时下拉标记的颜色
        /// </summary>
        public Brush IconMarkColorMouseOver
        {
            get { return (Brush)GetValue(IconMarkColorMouseOverProperty); }
            set { SetValue(IconMarkColorMouseOverProperty, value); }
        }

        /// <summary>
        /// 显示的文本；赋值时能解析为日期时间则同时改变SelectedDateTime
        /// </summary>
        public string Text
        {
            get { return TbxMain.Text; }
            set
            {
                TbxMain.Text = value;
                DateTime dateTime;
                if (DateTime.TryParse(value, out dateTime))
                    SelectedDateTime = dateTime;
            }
        }
        #endregion

        #region ::构造::
        public PUDateTimeSelector()
        {
            InitializeComponent();
            for (int i = 0; i < 60; i++)
            {
                if (i < 24)
                    CbxHour.Items.Add(i.ToString("00"));
                CbxMinute.Items.Add(i.ToString("00"));
                CbxSecond.Items.Add(i.ToString("00"));
            }
            SelectedDateTime = DateTime.Now;
            UpdateTimeVisibility();
        }
        #endregion

        #region ::方法::
        private static void OnSelectedDateTimeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var selector = (PUDateTimeSelector)o;
            var value = (DateTime)e.NewValue;

            selector.UpdateText();
            selector.CldMain.SelectedDate = value.Date;
            selector.CldMain.DisplayDate = value.Date;
            selector.CbxHour.SelectedIndex = value.Hour;
            selector.CbxMinute.SelectedIndex = value.Minute;
            selector.CbxSecond.SelectedIndex = value.Second;

            selector.SelectedDateChangedEvent?.Invoke(selector, value);
        }

        private static void OnFormatChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var selector = (PUDateTimeSelector)o;
            selector.UpdateText();
            selector.UpdateTimeVisibility();
        }

        private void UpdateText()
        {
            string format = SelectedDateTimeFormat ?? (IsTimeShow ? DateTimeFormat : DateFormat);
            TbxMain.Text = SelectedDateTime.ToString(format);
        }

        private void UpdateTimeVisibility()
        {
            StkTime.Visibility = IsTimeShow ? Visibility.Visible : Visibility.Collapsed;
            TbkSecond.Visibility = CbxSecond.Visibility = IsHMSShow ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region ::事件::
        private void CldMain_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CldMain.SelectedDate == null)
                return;
            SelectedDateTime = CldMain.SelectedDate.Value.Date + SelectedDateTime.TimeOfDay;
            // 不选时间时选中日期即完成选择
            if (!IsTimeShow)
                TgbDropDown.IsChecked = false;
            Mouse.Capture(null);
        }

        private void CbxTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CbxHour.SelectedIndex < 0 || CbxMinute.SelectedIndex < 0 || CbxSecond.SelectedIndex < 0)
                return;
            int second = IsHMSShow ? CbxSecond.SelectedIndex : SelectedDateTime.Second;
            SelectedDateTime = SelectedDateTime.Date + new TimeSpan(CbxHour.SelectedIndex, CbxMinute.SelectedIndex, second);
        }

        private void TbxMain_LostFocus(object sender, RoutedEventArgs e)
        {
            DateTime dateTime;
            if (DateTime.TryParse(TbxMain.Text, out dateTime))
                SelectedDateTime = dateTime;
            else
                UpdateText();
        }

        private void PopMain_Closed(object sender, EventArgs e)
        {
            TgbDropDown.IsChecked = false;
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            BdrMain.BorderBrush = BorderHoverColor;
            BdrMain.Background = BackGroundMouseOver;
            TgbDropDown.Foreground = IconMarkColorMouseOver;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            BdrMain.BorderBrush = BorderDefaultColor;
            BdrMain.Background = BackgroundDefaultColor;
            TgbDropDown.Foreground = IconMarkColor;
        }
        #endregion
    }
}
