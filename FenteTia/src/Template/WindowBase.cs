using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using FenteTia.MessageBoxs;

namespace FenteTia.Template
{
    /// <summary>
    /// 程序各窗口的基类：属性变更通知、忙碌遮罩可见性和提示框。
    /// </summary>
    public class WindowBase : Window, INotifyPropertyChanged
    {
        public static readonly DependencyProperty WindowTitleProperty = DependencyProperty.Register("WindowTitle", typeof(string), typeof(WindowBase), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowMaximizeProperty = DependencyProperty.Register("ShowMaximize", typeof(bool), typeof(WindowBase), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowMinProperty = DependencyProperty.Register("ShowMin", typeof(bool), typeof(WindowBase), new PropertyMetadata(true));

        public static readonly DependencyProperty FadeAnimationProperty = DependencyProperty.Register("FadeAnimation", typeof(bool), typeof(WindowBase), new PropertyMetadata(true));

        private Visibility isNowBusyVisibility = Visibility.Collapsed;

        private readonly Window passwordWindow;

        /// <summary>刷新按钮的处理方法</summary>
        public delegate void RefreshClickDelegate(object sender, RoutedEventArgs e);

        public WindowBase()
        {
        }

        /// <summary>
        /// 打开前先要通过密码窗口：密码窗口没有确认（DialogResult 不为 true）时本窗口随即关闭。
        /// </summary>
        public WindowBase(Window passwordWindow)
        {
            this.passwordWindow = passwordWindow;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>窗口标题栏上显示的标题</summary>
        public string WindowTitle
        {
            get { return (string)GetValue(WindowTitleProperty); }
            set { SetValue(WindowTitleProperty, value); }
        }

        /// <summary>是否显示最大化按钮</summary>
        public bool ShowMaximize
        {
            get { return (bool)GetValue(ShowMaximizeProperty); }
            set { SetValue(ShowMaximizeProperty, value); }
        }

        /// <summary>是否显示最小化按钮</summary>
        public bool ShowMin
        {
            get { return (bool)GetValue(ShowMinProperty); }
            set { SetValue(ShowMinProperty, value); }
        }

        /// <summary>打开时是否淡入</summary>
        public bool FadeAnimation
        {
            get { return (bool)GetValue(FadeAnimationProperty); }
            set { SetValue(FadeAnimationProperty, value); }
        }

        /// <summary>刷新按钮按下时调用</summary>
        public RefreshClickDelegate RefreshClickEvent { get; set; }

        /// <summary>关闭时是否播放关闭动画</summary>
        public bool CloseStoryBoard { get; set; }

        /// <summary>关闭前是否须确认（由窗口自己的 Closing 处理询问）</summary>
        public bool IsCloseConfirm { get; set; }

        /// <summary>忙碌遮罩的可见性</summary>
        public Visibility IsNowBusyVisibility
        {
            get { return isNowBusyVisibility; }
            set
            {
                isNowBusyVisibility = value;
                OnPropertyChanged("IsNowBusyVisibility");
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            if (passwordWindow != null && passwordWindow.ShowDialog() != true)
            {
                Dispatcher.BeginInvoke(new Action(Close));
            }
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>显示提示</summary>
        public void ShowMsgBox(string message, string caption = "")
        {
            ZenrarenMessageBox.Show(message, caption);
        }

        /// <summary>询问，按“是”返回 true</summary>
        public bool ShowMsgBoxYesNo(string message, string caption)
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }
    }
}
