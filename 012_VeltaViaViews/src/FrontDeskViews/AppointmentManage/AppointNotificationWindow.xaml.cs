/*
 * Shows an appointment reminder as a pop-up that slides in at the right edge of the work area. It
 * leaves again after fifteen seconds or when the user dismisses it. The caller passes the
 * reservation, room and message, sets TopFrom and subscribes OpenDeskClick before showing the
 * window. Window_Loaded then tints the shadow from a colour string, places the window and starts a
 * background timer that sends the exit back to the UI thread. Confirming passes the reservation
 * and room to the subscriber and closes the window.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using BelleRa;
using static VeltaVia.Modules.ResourceManager.LanauageManager;

namespace VeltaVia.Views.FrontDeskViews.AppointmentManage
{
    /// <summary>
    /// 预约到点消息通知窗口
    /// </summary>
    public partial class AppointNotificationWindow : Window
    {
        /// <summary>
        /// 预约实体对象
        /// </summary>
        private GarviTro.base_reservation_info res_object=null;

        /// <summary>
        /// 预订的房间实体对象
        /// </summary>
        private GarviTro.base_room_Info room_object=null;


        /// <summary>
        /// 打开房间事件委托
        /// </summary>
        /// <param name="reservation"></param>
        public delegate void OpenDeskHandle(GarviTro.base_reservation_info reservation, GarviTro.base_room_Info base_room_object);
        /// <summary>
        /// 当前房间打开房间事件
        /// </summary>
        public event OpenDeskHandle OpenDeskClick;
        /// <summary>
        /// 消息推送内容
        /// </summary>
        private string message_content = "";
        /// <summary>
        /// 预约消息通知窗口构造方法
        /// </summary>
        public AppointNotificationWindow()
        {
            
            // InitializeComponent must run before any named element, such as txtMsg or
            // shadowEffect, is touched in Window_Loaded.
            InitializeComponent();
            this.res_object = null;
            this.room_object = null;
            this.message_content = "";
        }
     

        /// <summary>
        /// 预约通知窗口
        /// </summary>
        /// <param name="objRes"></param>
        /// <param name="objRoom"></param>
        /// <param name="content"></param>
        public AppointNotificationWindow(GarviTro.base_reservation_info objRes, GarviTro.base_room_Info objRoom, string content):this()
        {
            // The chained parameterless constructor runs first, so these assignments replace the
            // empty defaults it set.
            message_content = content;
            this.res_object = objRes;
            this.room_object = objRoom;
        }



        /// <summary>
        /// Vertical reference supplied by the caller: the window's bottom edge is placed at this Y
        /// coordinate once its height is known.
        /// </summary>
        private double topFrom;
        public double TopFrom
        {
            get { return topFrom; }
            set { topFrom = value; }
        }

        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            //当前系统界面主题色
            string sys_color = GetStringByKey("SaasClient", "Dark");

            /*颜色字符串转成颜色*/
            this.shadowEffect.Color= StringToColor(sys_color);


            //消息通知框
            txtMsg.Text = message_content;

            //获取打开窗口对象
            var win = e as AppointNotificationWindow;

            // Positioning and the auto-close timer run only when the Loaded sender is this window
            // type; otherwise the window keeps its default place and stays open.
            if (win != null)
            {
                //从右下角出来、到右下角退出来会导致界面重叠，所以采取动画方式控制退出
                win.UpdateLayout();

                //右侧从屏幕外到右侧屏幕内距离
                var right = SystemParameters.WorkArea.Right;

                //计算显示窗体距离工作区域top
                win.Top = win.TopFrom - win.ActualHeight;

                //从右到左入场动画
                var ani = new DoubleAnimation();
                // The animation starts at the work area's right edge, just off screen, and ends
                // one window width to the left, flush with that edge.
                ani.Duration = new Duration(TimeSpan.FromMilliseconds(2));
                ani.From = right;
                ani.To = right - win.ActualWidth;
                win.BeginAnimation(LeftProperty, ani);
                //定时关闭弹窗
                Task.Factory.StartNew(() =>
                {
                    //15s 后消失
                    int seconds = 15;

                    // The sleep blocks a pool thread, not the UI thread, so the window stays
                    // responsive during the fifteen seconds.
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));

                    // WPF elements may only be changed on the thread that owns them, so the exit
                    // animation is dispatched back to the window's dispatcher.
                    this.Dispatcher.Invoke(() =>
                    {
                        //从左到右出场动画
                        var anix = new DoubleAnimation();
                        anix.Duration = new Duration(TimeSpan.FromMilliseconds(2));
                        anix.Completed += (a, b) =>
                        {
                            // Closing in Completed lets the slide-out finish before the window
                            // disappears.
                            win.Close();
                        };
                        anix.From = right - win.ActualWidth;
                        anix.To = right;
                        win.BeginAnimation(LeftProperty, anix);
                    });

                });


            }



        }
        /// <summary>
        /// 色码转成颜色
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        Color StringToColor(string color)
        {

            // Expects a string in the form "#AARRGGBB": character 0 is skipped and each pass reads
            // one hex pair. For "#FF336699", pass 0 reads "FF" and gives 15<<4|15 = 255 for alpha,
            // then 0x33, 0x66 and 0x99 for red, green and blue. A string shorter than nine
            // characters makes Substring throw.
            byte[] c = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                char[] c2 = color.Substring(i * 2 + 1, 2).ToCharArray();
                //字符换算成byte类型
                byte bto1 = ChartoInt(c2[0]);
                byte bto2 = ChartoInt(c2[1]);

                c[i] = (byte)(bto2 | bto1 << 4);
            }
            return Color.FromArgb(c[0], c[1], c[2], c[3]);
        }

        /// <summary>
        /// 字符转换16进制
        /// </summary>
        /// <param name="CharNumber"></param>
        /// <returns></returns>
        static byte ChartoInt(char CharNumber)
        {
            // Lowercase digits are found at positions 10–15 and uppercase at 16–21; subtracting 6
            // maps both to 10–15, so 'B' at 17 becomes 11. A character not in the list gives -1,
            // which the byte cast turns into 255.
            int index = "0123456789abcdefABCDEF".IndexOf(CharNumber);
            if (index > 15)
            {
                index -= 6;
            }
            byte num = (byte)index;
            return num;
        }

        /// <summary>
        /// 线程中更改UI界面执行
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        static void InvokeOnUi(Window e, Action i)
        {
            // Invoke runs the action synchronously and returns only after the UI thread has
            // executed it.
            e.Dispatcher.Invoke(i);
        }

        private void BtnClose_Click(object e, RoutedEventArgs i)
        {
            //右侧屏幕内距离
            var right = SystemParameters.WorkArea.Right;

            //从左到右出场动画
            var ani = new DoubleAnimation();
            ani.Duration = new Duration(TimeSpan.FromMilliseconds(2));
            ani.Completed += (a, b) =>
            {
                this.Close();
            };
            // Same slide-out as the timed close, starting from the window's on-screen position.
            ani.From = right - this.ActualWidth;
            ani.To = right;
            this.BeginAnimation(LeftProperty, ani);


        }

        private void Window_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            // DragMove lets the user reposition the window by dragging; it must be called while
            // the left button is down.
            DragMove();
        }
        /// <summary>
        /// 确认跳转
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnYes_Click(object e, RoutedEventArgs i)
        {
            // With no subscriber nothing happens and the window stays open. With a subscriber, the
            // stored reservation and room are passed on before closing; both are null if the
            // parameterless constructor was used.
            if (OpenDeskClick != null)
            {
                this.OpenDeskClick(res_object, room_object);


                this.Close();
            }
            
        }

        private void BtnNo_Click(object e, RoutedEventArgs i)
        {
            //右侧屏幕内距离
            var right = SystemParameters.WorkArea.Right;

            //从左到右出场动画
            var ani = new DoubleAnimation();
            ani.Duration = new Duration(TimeSpan.FromMilliseconds(2));
            ani.Completed += (a, b) =>
            {
                this.Close();
            };
            // Same slide-out as the close button; declining only dismisses the window and never
            // raises OpenDeskClick.
            ani.From = right - this.ActualWidth;
            ani.To = right;
            this.BeginAnimation(LeftProperty, ani);
        }
    }
}
