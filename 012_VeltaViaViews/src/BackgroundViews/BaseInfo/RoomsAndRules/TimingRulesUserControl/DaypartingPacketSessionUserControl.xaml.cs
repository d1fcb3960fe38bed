/*
 * Fills the combo boxes and the money text box with default values, and forwards start and end
 * selection changes to delegates supplied by the caller. Callers assign the two public delegate
 * fields. Forwarding only happens once cmbEndSession.Tag is 1, which loadTimeData sets, so changes
 * are passed on only after loading.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;



namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// DaypartingPacketSessionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DaypartingPacketSessionUserControl : UserControl
    {

        #region 下拉列表改变触发
        public delegate void StartSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e);//开始场次选择改变
        public delegate void EndSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e);//结束场次选择改变

        /// <summary>
        /// Null means no listener is attached, and the handlers check for this before invoking.
        /// </summary>
        public StartSessionSelectionChangedEvent delegateStartSessionSelectionChangedEvent = null;
        public EndSessionSelectionChangedEvent   delegateEndSessionSelectionChangedEvent = null;
        #endregion
        #region 基础方法
        public DaypartingPacketSessionUserControl()
        {
            InitializeComponent();
        }

        //加载时间数据
        public void loadTimeData()
        {
            //加载场次
            cmbEndHour.Items.Clear();


            //加载洗电时间
            for (int i = 1; i < 10; i++)
            {

                // Adds the values 1 through 9. Setting Tag on every pass has the same effect as
                // setting it once.
                cmbEndHour.Items.Add(i);
                cmbEndHour.Tag = 1;//第一次加载
            }
            cmbEndHour.SelectedIndex = 0;

            cmbStartSession.Items.Clear();
            cmbEndSession.Items.Clear();

            //加载场次
            cmbStartSession.Items.Add(0.ToString() + "点");
            cmbStartSession.Tag = 1;//第一次加载
            // Only "0点" is offered as a start, while the end list runs from "1点" to "23点", which
            // is 23 items.
            for (int i = 1; i < 24; i++)
            {
                cmbEndSession.Items.Add(i.ToString() + "点");
                cmbEndSession.Tag = 1;//第一次加载
            }
            cmbStartSession.SelectedIndex = 0;
            // Index 8 in the end list is "9点", so the default range is 0点 to 9点.
            cmbEndSession.SelectedIndex = 8;
            txtSessionMoney.Text = "50";
        }


        public void cmbStartSession_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both handlers test the end box's Tag. Because it is already 1 before the
            // SelectedIndex assignments above, those assignments are forwarded if the handlers are
            // wired.
            if (delegateStartSessionSelectionChangedEvent != null && int.Parse(cmbEndSession.Tag.ToString()) == 1)//防止一开始就执行，产生错误
            {
                delegateStartSessionSelectionChangedEvent(sender, e);//开始场次选择改变
            }
        }

        public void cmbEndSession_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (delegateEndSessionSelectionChangedEvent != null && int.Parse(cmbEndSession.Tag.ToString()) == 1)//防止一开始就执行，产生错误
            {
                delegateEndSessionSelectionChangedEvent(sender, e);//结束场次选择改变
            }
        }
        #endregion
    }
}
