/*
 * Shows upcoming reservations as an auto-scrolling carousel in a ListBox. LoadTextList reads
 * reservation records from ReserveManager and turns each one into an advanceTestClass row in
 * TextList. On Loaded, the rows are copied into _paList and a two-second DispatcherTimer is
 * started. Each tick rotates the first row of TextList to the end and scrolls the list to the next
 * entry of _paList. Moving the mouse over the list stops the timer and leaving it restarts the
 * timer, and the "see all" button calls the caller-supplied reserveMemBerDalegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.ReserveManagement;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// ReserveMemBerUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ReserveMemBerUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The XAML bindings listen here, because the constructor makes the control its own
        /// DataContext.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscriber attached, the notification is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 写定时器
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// 轮播动画数据
        /// </summary>
        private ObservableCollection<advanceTestClass> _textList = new ObservableCollection<advanceTestClass>();

        /// <summary>
        /// 轮播动画列表
        /// </summary>
        private List<advanceTestClass> _paList = new List<advanceTestClass>();

        /// <summary>
        /// 跳转页面代理
        /// </summary>
        public ReserveMemBerDalegate reserveMemBerDalegate = null;

        public ObservableCollection<advanceTestClass> TextList
        {
            get { return _textList; }
            // Replacing the collection raises a notification so the ListBox rebinds. LoadTextList
            // and RollForward change the existing instance in place instead.
            set { _textList = value; OnPropertyChanged("TextList"); }
        }

        public ReserveMemBerUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        ///轮播索引
        private int rollIndex = 0;

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadTextList();
            // Holds a fixed-order copy of the same row objects, used as scroll targets while
            // TextList keeps rotating.
            _paList = TextList.ToList();

            // Loaded can fire more than once, so any earlier timer is stopped and unhooked to keep
            // two timers from driving the carousel.
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
                _dispatcherTimer.Tick -= rollData;
                _dispatcherTimer = null;
            }

            // No timer is created for an empty list, so nothing scrolls and the mouse handlers do
            // nothing.
            if (TextList != null && TextList.Count > 0)
            {
                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += new EventHandler(rollData);
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 2);
                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// 加载轮播数据
        /// </summary>
        public void LoadTextList()
        {
            // Clearing first keeps a repeated load from appending the same reservations twice.
            TextList.Clear();
            List<base_reservation_info> baseReservationInfoList = ReserveManager.Instance.GetTimeReservationInfoModelList();
            advanceTestClass text = null;

            foreach (base_reservation_info item in baseReservationInfoList)
            {
                text = new advanceTestClass();
                text.MemberName = item.v_member_name;
                text.ReserveName = item.v_yd_name;
                text.Mobile = item.v_yd_mobile;
                // A comma-separated item list is shortened for display. "A,B" becomes "A。。。",
                // while "A" or an empty string stays as it is.
                if (item.v_yd_item_name == null)
                {
                    text.ItemName = "";
                }
                else
                {
                    String[] sArray = item.v_yd_item_name.Split(',');
                    if (sArray.Length <= 1)
                    {
                        text.ItemName = item.v_yd_item_name;
                    }
                    else
                    {
                        text.ItemName = sArray[0] + "。。。";
                    }
                }

                // Stores ready-made display text, the label followed by the reservation time in
                // yyyy-MM-dd HH:mm form.
                text.ArriveTime = "到期时间：" + item.t_yd_time.Value.ToString("yyyy-MM-dd HH:mm");
                TextList.Add(text);
            }
        }

        /// <summary>
        /// Parameterless callback that the hosting view assigns to handle the "see all" request.
        /// </summary>
        public delegate void ReserveMemBerDalegate();


        /// <summary>
        /// 轮询滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void rollData(object sender, EventArgs e)
        {
            try
            {
                // Queues the actual step on the control's dispatcher, and any exception from
                // queuing is discarded.
                this.Dispatcher.BeginInvoke(new Action(RollForward));
            }
            catch
            {

            }
        }

        /// <summary>
        /// 轮播动画数据
        /// </summary>
        private void RollForward()
        {
            // The index advances before use and wraps past the last entry. With 3 rows it goes 1,
            // 2, 0, 1.
            rollIndex++;
            if (rollIndex > _paList.Count - 1)
            {
                rollIndex = 0;
            }
            if (TextList.Count > 0)
            {
                // Removing and re-adding the head moves it to the end, and both changes raise
                // collection notifications so the ListBox reorders.
                advanceTestClass item = TextList[0];
                TextList.Remove(item);
                TextList.Add(item);

                // The target comes from _paList, which still holds the same objects as TextList,
                // so the ListBox can find it.
                listbox.ScrollIntoView(_paList[rollIndex]);
            }
        }

        /// <summary>
        /// 鼠标离开后开始计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listbox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_dispatcherTimer != null)
            {
                // Resumes rolling from the current index and order. The data is not reloaded.
                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// 鼠标移入停止计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listbox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
            }
        }


        private void btnSeeAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (reserveMemBerDalegate != null)
            {
                // Does nothing unless the hosting view has set the callback.
                reserveMemBerDalegate();
            }
        }
    }
}
