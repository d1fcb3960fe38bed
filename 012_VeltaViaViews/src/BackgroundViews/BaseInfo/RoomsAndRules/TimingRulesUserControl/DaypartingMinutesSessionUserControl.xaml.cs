/*
 * Provides a minute-based session editor. loadTimeData fills the minute, start and end combo boxes
 * and resets the amount to 0.00. The two selection handlers pass changes on to delegates that the
 * host assigns. Forwarding happens only when a delegate is set and the end-session box's Tag reads
 * 1, a value loadTimeData writes, so the host should call loadTimeData before relying on forwarded
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Common;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// DaypartingMinutesSessionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DaypartingMinutesSessionUserControl : UserControl
    {
        public DaypartingMinutesSessionUserControl()
        {
            InitializeComponent();

            // Both forwarding delegates start unset, so selection changes are dropped until the
            // host assigns them.
            delegateStartSessionSelectionChangedEvent = null;
            delegateEndSessionSelectionChangedEvent = null;
        }

        /// <summary>
        /// 起始时段改变委托
        /// </summary>
        public delegate void StartSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e);
        public StartSessionSelectionChangedEvent delegateStartSessionSelectionChangedEvent;

        /// <summary>
        /// 结束时段改变委托
        /// </summary>
        public delegate void EndSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e);
        public EndSessionSelectionChangedEvent delegateEndSessionSelectionChangedEvent;

        /// <summary>
        /// 载入数据
        /// </summary>
        public void loadTimeData()
        {
            cmbEndMinutes.Items.Clear();

            // Adds 60 entries, 1 through 60, so index 0 selected below is 1.
            for (int nMinutes = 1; nMinutes < 61; nMinutes++)
            {
                cmbEndMinutes.Items.Add(nMinutes);
                cmbEndMinutes.Tag = 1;
            }
            cmbEndMinutes.SelectedIndex = 0;

            cmbStartSession.Items.Clear();
            cmbEndSession.Items.Clear();

            //添加按分钟数据
            cmbStartSession.Items.Add(0 + "分钟");
            // The start box holds the single entry "0分钟".
            cmbStartSession.Tag = 1;

            // Adds 23 entries, "1分钟" through "23分钟", so index 8 selected below is "9分钟".
            for (int nSession = 1; nSession < 24; nSession++)
            {
                cmbEndSession.Items.Add(nSession + "分钟");
                cmbEndSession.Tag = 1;
            }

            cmbStartSession.SelectedIndex = 0;
            cmbEndSession.SelectedIndex = 8;

            txtSessionMoney.Text = "0.00";
        }

        /// <summary>
        /// 起始时段下拉项改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void cmbStartSession_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both handlers read the end-session box's Tag as their gate, and int.Parse throws if
            // that Tag's text is not an integer.
            if ((delegateStartSessionSelectionChangedEvent != null) && (int.Parse(cmbEndSession.Tag.ToString()) == 1))
            {
                delegateStartSessionSelectionChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// 结束时段下拉项改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void cmbEndSession_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((delegateEndSessionSelectionChangedEvent != null) && (int.Parse(cmbEndSession.Tag.ToString()) == 1))
            {
                delegateEndSessionSelectionChangedEvent(sender, e);
            }
        }
    }
}
