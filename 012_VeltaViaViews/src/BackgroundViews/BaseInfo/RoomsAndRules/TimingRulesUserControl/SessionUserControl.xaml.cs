/*
 * Lets a host pick a session's start and end hour and enter an amount, passing each combo
 * selection change to callbacks the host assigns. The host calls loadTimeData to fill and reset
 * the choices.
 */
#pragma warning disable 1591
namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl {
    
    
    /// <summary>
    /// SessionUserControl
    /// </summary>
    public partial class SessionUserControl : System.Windows.Controls.UserControl {
        
        #region 声明委托事件
        public delegate void StartSessionSelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e);
        public delegate void EndSessionSelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e);
        /// <summary>
        /// While left null, selection changes are not forwarded.
        /// </summary>
        public StartSessionSelectionChangedEvent delegateStartSessionSelectionChangedEvent = null;
        public EndSessionSelectionChangedEvent delegateEndSessionSelectionChangedEvent = null;
        #endregion

        public SessionUserControl() {
            InitializeComponent();
        }

        public void loadTimeData() {
            cmbStartSession.Items.Clear();
            cmbEndSession.Items.Clear();
            // Start offers only the hour 0, stored as a string.
            cmbStartSession.Items.Add(0.ToString() + "");
            cmbStartSession.Tag = 1;
            // End hours run 1 to 23, so no session can end at 24.
            for (int i = 1; i < 24; i++) {
                cmbEndSession.Items.Add(i.ToString() + "");
                cmbEndSession.Tag = 1;
            }
            cmbStartSession.SelectedIndex = 0;
            // Index 8 holds "8", so the default session is 0 to 8.
            cmbEndSession.SelectedIndex = 8;
            txtSessionMoney.Text = "";
        }

        public void cmbStartSession_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // Forwards only when a callback is set and the end box's Tag reads 1, the value
            // loadTimeData stores.
            if (delegateStartSessionSelectionChangedEvent != null && int.Parse(cmbEndSession.Tag.ToString()) == 1) {
                delegateStartSessionSelectionChangedEvent(sender, e);
            }
        }

        public void cmbEndSession_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // Uses the same gate as the start handler, also keyed on the end box's Tag.
            if (delegateEndSessionSelectionChangedEvent != null && int.Parse(cmbEndSession.Tag.ToString()) == 1) {
                delegateEndSessionSelectionChangedEvent(sender, e);
            }
        }
    }
}

#pragma warning restore 1591
