/*
 * Fills a pair of hour drop-downs and a money box for one dayparting session, and passes their
 * selection changes on to callbacks the host assigns. loadTimeData sets the items, defaults and
 * the Tag marker that both selection handlers test before forwarding.
 */
using System;
using System.Linq;
using System.Windows.Controls;
namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// DayPartingHourSessionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DaypartingHourSessionUserControl : UserControl
    {
        public delegate void StartSessionSelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e);
        public delegate void EndSessionSelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e);

        /// <summary>
        /// Callbacks the host sets; while null, selection changes are not passed on.
        /// </summary>
        public StartSessionSelectionChangedEvent delegateStartSessionSelectionChangedEvent;
        public EndSessionSelectionChangedEvent delegateEndSessionSelectionChangedEvent;
        public DaypartingHourSessionUserControl()
        {
            InitializeComponent();
            delegateStartSessionSelectionChangedEvent = null;
            delegateEndSessionSelectionChangedEvent = null;
        }

        public void loadTimeData()
        {
            // Clearing first makes repeated calls rebuild the lists instead of appending.
            cmbStartSession.Items.Clear();
            cmbEndSession.Items.Clear();
            // The start box only gets the single entry "0时".
            cmbStartSession.Items.Add(0 + "时");
            cmbStartSession.Tag = 1;
            // Start from 1 on. Because time div should be more than one hour.
            for (int nIndex=1;nIndex<24;nIndex ++)
            {
                cmbEndSession.Items.Add(nIndex + "时");
                // The end box's Tag set to 1 is what both handlers check before forwarding.
                cmbEndSession.Tag = 1;
            }
            cmbStartSession.SelectedIndex =0;
            // The end list holds hours 1 to 23, so index 8 selects "9时".
            cmbEndSession.SelectedIndex = 8;

            this.txtSessionMoney.Text = "10.0";
        }

        public void cmbStartSession_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Forwards only when a callback is set and the end box's Tag reads 1; Int32.Parse
            // throws if the Tag text is not an integer.
            if(delegateStartSessionSelectionChangedEvent !=null
                &&  Int32.Parse(this.cmbEndSession.Tag.ToString()) == 1)
            {
                delegateStartSessionSelectionChangedEvent(sender,e);
            }
        }

        public void cmbEndSession_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if(delegateEndSessionSelectionChangedEvent !=null
                && Int32.Parse(this.cmbEndSession.Tag.ToString())== 1)
            {
                delegateEndSessionSelectionChangedEvent(sender, e);
            }
        }
    }
}
