/*
 * Builds and edits a time-based charging rule made of daily time-slot rows plus optional
 * exceed-billing and service-fee settings, then saves it through TimeRulesManager. Hour labels
 * such as 8时 and 次日3时 become numbers through m_TimeDictionary, and the slot rows' end options,
 * hour counts and stored start/end values all come from that mapping. The first row
 * (sessionUserControl) and the rows added by addHoursByThreePacketRules are chained: picking a
 * row's end adds or updates the next row, whose start follows that end, and the rows are kept
 * within 24 hours of the first row's start. The shared isModify flag is cleared while the code
 * itself rewrites combo boxes, so the selection handlers skip those changes. Save writes the
 * header record first and uses its key for the session, exceed-billing and fee records, and
 * SetInfo reads the same records back for editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.ComboBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using System.Text.RegularExpressions;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// DaypartingPacketBucketCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DaypartingPacketBucketCtrl : UserControl
    {
        /// <summary>
        /// Maps each hour label to its hour counted from midnight of the first day plus one:
        /// "0时".."23时" give 1..24 and "次日0时".."次日23时" give 25..48, so "次日3时" gives 28.
        /// </summary>
        public Dictionary<string, int> m_TimeDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Last end label picked in a slot row; addHoursByThreePacketRules uses it as the start of
        /// the row it creates.
        /// </summary>
        private string strSelectWord = "";
        private DaypartingPacketSessionUserControl tempSessionControl;
        /// <summary>
        /// Re-entry guard: set to false while this class rewrites combo lists, so the selection
        /// handlers return early on the events those edits raise.
        /// </summary>
        private bool isModify = true;
        /// <summary>
        /// Header record that Save fills in and stores; the caller must assign it before Save,
        /// because Save writes into it without creating it.
        /// </summary>
        public base_time_rules m_jfgzModel;
        /// <summary>
        /// Record being edited; null means a new rule, so the Loaded handler fills defaults,
        /// otherwise SetInfo loads its stored values.
        /// </summary>
        public base_time_rules m_editJfgzModel = null;
        public base_time_rules_fee fwfModel = null;
        public base_time_rules_exceed_billing ccjfModel = new base_time_rules_exceed_billing();
        public base_time_rules_session ccModel = new base_time_rules_session();
        /// <summary>
        /// Key of the saved header record, set by Save and written into each session,
        /// exceed-billing and fee record added after it.
        /// </summary>
        public int jfgzModelPK = 0;

        #region 【初始化加载】
        /// <summary>
        /// SetLoadTime runs before the first row's delegates are wired and before its lists are
        /// loaded, so the mapping is filled before anything can call those handlers.
        /// </summary>
        public DaypartingPacketBucketCtrl()
        {
            InitializeComponent();
            SetLoadTime();
            sessionUserControl.delegateStartSessionSelectionChangedEvent = StartSessionSelectionChangedEvent;
            sessionUserControl.delegateEndSessionSelectionChangedEvent = EndSessionSelectionChangedEvent;
            sessionUserControl.loadTimeData();
        }
        /// <summary>
        /// Skipped in edit mode because loadTimingPacketInfo resets every list to its defaults and
        /// would overwrite values already applied by SetInfo if it ran after it.
        /// </summary>
        private void timingRulesNew_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_editJfgzModel == null)
            {
                loadTimingPacketInfo();
            }
        }
        /// <summary>
        /// 加载时间计费规则初始化界面
        /// </summary>
        private void loadTimingPacketInfo()
        {
            try
            {
                //消费规则区域
                cmbHour.Items.Clear();
                // Items 1..24 sit at indexes 0..23, so SelectedIndex + 1 equals the selected hour
                // count, which cmbHour_SelectionChanged relies on.
                for (int i = 1; i < 25; i++)
                {
                    cmbHour.Items.Add(i);
                }
                cmbHour.SelectedIndex = 0;
                RBtnFull.IsChecked = true;
                RBtnConsumeMin.IsChecked = true;
                //服务费区域
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                // The start list gets 0时..23时 and the end list 1时..23时, then "24时" is appended, so
                // each holds 24 items.
                for (int h = 0; h < 24; h++)
                {
                    cmbHStart.Items.Add(h.ToString() + "时");
                    if (h > 0)
                    {
                        cmbHEnd.Items.Add(h.ToString() + "时");
                    }
                }
                cmbHEnd.Items.Add("24时");
                // If cmbHStart_SelectionChanged is attached, this selection replaces the end list
                // with 1时..23时 and 次日0时; index 7 in the next line selects 8时 from either list.
                cmbHStart.SelectedIndex = 0;
                cmbHEnd.SelectedIndex = 7;
                cmbInM.Items.Clear();
                cmbBetweenM.Items.Clear();
                cmbByM.Items.Clear();
                cmbFullM.Items.Clear();
                cmbFreeM.Items.Clear();
                cmbNoFreeM.Items.Clear();
                cmbNoFreeByM.Items.Clear();
                // Every minute list gets 1..59; cmbFullM and cmbNoFreeByM also get 60, so index 14
                // means 15 minutes and index 29 means 30.
                for (int m = 1; m < 60; m++)
                {
                    cmbInM.Items.Add(m);
                    cmbBetweenM.Items.Add(m);
                    cmbByM.Items.Add(m);
                    cmbFullM.Items.Add(m);
                    cmbFreeM.Items.Add(m);
                    cmbNoFreeByM.Items.Add(m);
                    cmbNoFreeM.Items.Add(m);
                }
                cmbFullM.Items.Add(60);
                cmbNoFreeByM.Items.Add(60);
                // cmbInM is set before cmbBetweenM: when cmbInM_SelectionChanged is attached it
                // rebuilds cmbBetweenM as 16..60, so index 14 in the next line then selects 30
                // rather than 15.
                cmbInM.SelectedIndex = 14;
                cmbBetweenM.SelectedIndex = 14;
                cmbByM.SelectedIndex = 29;
                cmbFullM.SelectedIndex = 14;
                // Same order for the free-minute pair: a cmbFreeM change rebuilds cmbNoFreeM as
                // values above the selection, so index 14 there then selects 30.
                cmbFreeM.SelectedIndex = 14;
                cmbNoFreeM.SelectedIndex = 14;
                cmbNoFreeByM.SelectedIndex = 29;
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when one exists, otherwise the outer
                // message.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(DaypartingPacketBucketCtrl), "时间计费规则 TimingRulesBucket  方法：loadTimingPacketInfo" + errorMsg, ex);

            }
        }
        /// <summary>
        /// 初始化当前时间
        /// </summary>
        private void SetLoadTime()
        {
            // Fills 48 entries once from the constructor; a second call would throw, since
            // Dictionary.Add rejects existing keys.
            for (int m = 0; m < 48; m++)
            {
                if (m < 24)
                {
                    m_TimeDictionary.Add(m.ToString() + "时", m + 1);
                }
                else
                {
                    m_TimeDictionary.Add("次日" + (m - 24).ToString() + "时", m + 1);
                }
            }
        }

        #endregion

        #region 【时段页面部分】

        /// <summary>
        /// （动态添加时段） 判断开始时段和结束时段的下标，把不存在的添加到ctrol里面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // A false flag means the change came from this class's own list edits, so nothing is
            // recomputed.
            if (!isModify)
            {
                return;
            }
            // Only acts when added rows exist after the first one.
            if (stackSession.Children.Count > 1)
            {
                isModify = false;

                var lastControl = stackSession.Children[stackSession.Children.Count - 1] as DaypartingPacketSessionUserControl;
                string lastControlStartSelectItem = lastControl.cmbStartSession.Text;
                // The last row still fits when its start value is below the first row's start
                // value plus 24; e.g. first start 8时 (9) gives a limit of 33, and a last start of
                // 20时 (21) passes.
                if (m_TimeDictionary[lastControlStartSelectItem] < m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24)
                {
                    // The last row's end list is rebuilt from one hour after its start up to the
                    // first row's start on the next day; with start 20时 (21) and limit 33, i runs
                    // 21..32, giving 21时..23时 and 次日0时..次日8时, and the last item is selected.
                    lastControl.cmbEndSession.Items.Clear();
                    for (int i = m_TimeDictionary[lastControlStartSelectItem];
                        i < m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24;
                        i++)
                    {
                        if (i < 24)
                        {
                            lastControl.cmbEndSession.Items.Add(i + "时");
                        }
                        else
                        {
                            lastControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                        }
                    }
                    if (lastControl.cmbEndSession.Items.Count > 0)
                    {
                        lastControl.cmbEndSession.SelectedIndex = lastControl.cmbEndSession.Items.Count - 1;
                    }
                    //把修改的时段重置
                    var sessionStr = sessionUserControl.cmbEndSession.Text;
                    // The first row's end list is rebuilt from one hour after its new start
                    // through its old last option, and the saved text is reselected; new start 9时
                    // (10) and old last 次日7时 (32) give 10时..次日7时.
                    var sessionLastItemStr = sessionUserControl.cmbEndSession.Items[sessionUserControl.cmbEndSession.Items.Count - 1].ToString();
                    var sessionSelectedItem = sessionUserControl.cmbStartSession.SelectedItem.ToString();
                    isModify = false;
                    sessionUserControl.cmbEndSession.Items.Clear();
                    for (int i = m_TimeDictionary[sessionSelectedItem]; i < m_TimeDictionary[sessionLastItemStr]; i++)
                    {
                        if (i < 24)
                        {
                            sessionUserControl.cmbEndSession.Items.Add(i + "时");
                        }
                        else
                        {
                            sessionUserControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                        }
                    }
                    if (sessionUserControl.cmbEndSession.Items.Count > 0)
                    {
                        sessionUserControl.cmbEndSession.SelectedItem = sessionStr;
                    }
                    isModify = true;
                }
                else
                {
                    // The last row now starts at or past the first row's start plus 24, so it is
                    // removed and the delete button moves up 45 with it; the call then repeats
                    // with isModify true, so rows keep being dropped until the last one fits or
                    // only the first row is left.
                    DaypartingPacketSessionUserControl control = null;

                    control = stackSession.Children[stackSession.Children.Count - 1] as DaypartingPacketSessionUserControl;
                    stackSession.Children.Remove(control);
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                    isModify = true;
                    StartSessionSelectionChangedEvent(sender, e);
                    isModify = false;
                }
                isModify = true;
            }
        }
        /// <summary>
        /// 第一个时段的结束时段改变（动态添加时段）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // Runs for the first row's end combo; the null check covers the moment its list is
            // cleared.
            if (sessionUserControl.cmbEndSession.SelectedItem == null || !isModify)
            {
                return;
            }
            string endSelectItem = sessionUserControl.cmbEndSession.SelectedItem.ToString();
            // The chosen end becomes the start of any row created next.
            strSelectWord = endSelectItem;
            // A first row spanning a full 24 hours leaves no room for another row.
            if (m_TimeDictionary[endSelectItem] - m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] >= 24)
            {
                return;
            }
            // The end combo's Tag is read as the row's 1-based position; when it equals the row
            // count no row follows, so a new row is added after it.
            if (stackSession.Children.Count == int.Parse(sessionUserControl.cmbEndSession.Tag.ToString()))
            {
                addHoursByThreePacketRules();
                //去掉开始时段中结束时段之后的选项
                int removeIndex = m_TimeDictionary[endSelectItem] - 1;
                while (removeIndex < sessionUserControl.cmbStartSession.Items.Count)
                {
                    sessionUserControl.cmbStartSession.Items.Remove(sessionUserControl.cmbStartSession.Items[removeIndex]);
                }
            }
            else
            {
                // The first row already has a follower; its hour list becomes 1..(end value -
                // start value), e.g. 8时 (9) to 12时 (13) gives 1..4.
                int countHour = m_TimeDictionary[strSelectWord] - m_TimeDictionary[sessionUserControl.cmbStartSession.Text];
                sessionUserControl.cmbEndHour.Items.Clear();
                sessionUserControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
                for (int j = 1; j <= countHour; j++)
                {
                    sessionUserControl.cmbEndHour.Items.Add(j);
                }
                sessionUserControl.cmbEndHour.SelectedIndex = 0;
                //下一个时段的开始时段跟随本时段的结束时段
                var nextControl = stackSession.Children[int.Parse(sessionUserControl.cmbStartSession.Tag.ToString())] as DaypartingPacketSessionUserControl;
                // The row at index Tag is the next row, since Tag is 1-based; its start is
                // replaced by this row's end so the two stay adjacent.
                if (nextControl != null)
                {
                    nextControl.cmbStartSession.Items.Clear();
                    nextControl.cmbStartSession.Items.Add(endSelectItem);
                    nextControl.cmbStartSession.SelectedIndex = 0;
                }
                // Handlers are silenced while the next row's end list is rebuilt and its earlier
                // end is reselected.
                isModify = false;
                string nextEndStr = nextControl.cmbEndSession.Text;
                string nextLastItemStr = nextControl.cmbEndSession.Items[nextControl.cmbEndSession.Items.Count - 1].ToString();
                nextControl.cmbEndSession.Items.Clear();
                // The next row's end options run from one hour after its new start through its old
                // last option; new start 12时 (13) and old last 次日8时 (33) give 13时..次日8时.
                for (int i = m_TimeDictionary[endSelectItem]; i < m_TimeDictionary[nextLastItemStr]; i++)
                {
                    if (i < 24)
                    {
                        nextControl.cmbEndSession.Items.Add(i + "时");
                    }
                    else
                    {
                        nextControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                    }
                }
                if (nextControl.cmbEndSession.Items.Count > 0)
                {
                    nextControl.cmbEndSession.SelectedItem = nextEndStr;
                }
                // The next row's hour list is recomputed from its end and start values, since both
                // may have changed.
                countHour = m_TimeDictionary[nextControl.cmbEndSession.Text] - m_TimeDictionary[nextControl.cmbStartSession.Text];
                nextControl.cmbEndHour.Items.Clear();
                nextControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
                for (int j = 1; j <= countHour; j++)
                {
                    nextControl.cmbEndHour.Items.Add(j);
                }
                nextControl.cmbEndHour.SelectedIndex = 0;
                isModify = true;
            }
        }
        /// <summary>
        /// 动态添加的时段 开始时段改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tempSessionControlStartSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// 动态添加的时段 结束时段改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tempSessionControlEndSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            if (!isModify)
            {
                return;
            }
            // The sender is the end combo of a row created by addHoursByThreePacketRules.
            ZenrarenComboBox comboBox = (ZenrarenComboBox)sender;
            if (comboBox.SelectedItem == null || comboBox.SelectedItem.ToString() == "")
            {
                return;
            }
            int countHour = 0;
            string selectItem = comboBox.SelectedItem.ToString();
            strSelectWord = selectItem;
            // Tag is the row's 1-based position, so the row itself sits at index sessionIndex-1
            // and the row before it at sessionIndex-2.
            int sessionIndex = int.Parse(comboBox.Tag.ToString());
            // The span is measured from the first row's start; under 24 hours there is still room
            // after this row.
            if (m_TimeDictionary[selectItem] - m_TimeDictionary[sessionUserControl.cmbStartSession.Text] < 24)
            {
                // This row is the last one, so a new row starting at the chosen end is added
                // before the neighbours are adjusted.
                if (sessionIndex == stackSession.Children.Count)
                {
                    addHoursByThreePacketRules();
                    var previousControl = stackSession.Children[sessionIndex - 2] as DaypartingPacketSessionUserControl;
                    if (previousControl != null)
                    {
                        string firstItemStr = previousControl.cmbEndSession.Items[0].ToString();
                        List<string> endItems = new List<string>();
                        // Only endItems.Count is used in this branch: selected value minus the
                        // value of the previous row's first end option; e.g. first option 13时 (14)
                        // and selected 18时 (19) give 5.
                        for (int i = m_TimeDictionary[firstItemStr]; i < m_TimeDictionary[selectItem]; i++)
                        {
                            if (i < 24)
                            {
                                endItems.Add(i + "时");
                            }
                            else
                            {
                                endItems.Add("次日" + (i - 24) + "时");
                            }
                        }
                        // The previous row keeps only its first endItems.Count end options; with
                        // the numbers above, its first five.
                        while (endItems.Count < previousControl.cmbEndSession.Items.Count)
                        {
                            previousControl.cmbEndSession.Items.Remove(previousControl.cmbEndSession.Items[endItems.Count]);
                        }
                        var currentControl = stackSession.Children[sessionIndex - 1] as DaypartingPacketSessionUserControl;
                        if (currentControl != null)
                        {
                            // This row's hour list becomes 1..(selected end value - own start
                            // value).
                            countHour = m_TimeDictionary[strSelectWord] - m_TimeDictionary[currentControl.cmbStartSession.Text];
                            currentControl.cmbEndHour.Items.Clear();
                            currentControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
                            for (int j = 1; j <= countHour; j++)
                            {
                                currentControl.cmbEndHour.Items.Add(j);
                            }
                            currentControl.cmbEndHour.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    // A middle row changed: the row before it and the row after it are both
                    // adjusted.
                    var previousControl = stackSession.Children[sessionIndex - 2] as DaypartingPacketSessionUserControl;
                    if (previousControl != null)
                    {
                        string firstItemStr = previousControl.cmbEndSession.Items[0].ToString();
                        List<string> endItems = new List<string>();
                        for (int i = m_TimeDictionary[firstItemStr]; i < m_TimeDictionary[selectItem]; i++)
                        {
                            if (i < 24)
                            {
                                endItems.Add(i + "时");
                            }
                            else
                            {
                                endItems.Add("次日" + (i - 24) + "时");
                            }
                        }
                        // When the new end is later than comboBox.Text, the previous row gets back
                        // endItems entries from index equal to its current option count up to, but
                        // not including, the last entry; otherwise its list is trimmed as in the
                        // branch above.
                        if (m_TimeDictionary[selectItem] > m_TimeDictionary[comboBox.Text])
                        {
                            for (int i = previousControl.cmbEndSession.Items.Count; i < endItems.Count - 1; i++)
                            {
                                previousControl.cmbEndSession.Items.Add(endItems[i]);
                            }
                        }
                        else
                        {
                            while (endItems.Count < previousControl.cmbEndSession.Items.Count)
                            {
                                previousControl.cmbEndSession.Items.Remove(previousControl.cmbEndSession.Items[endItems.Count]);
                            }
                        }
                        var currentControl = stackSession.Children[sessionIndex - 1] as DaypartingPacketSessionUserControl;
                        countHour = m_TimeDictionary[strSelectWord] - m_TimeDictionary[currentControl.cmbStartSession.Text];
                        currentControl.cmbEndHour.Items.Clear();
                        currentControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
                        for (int j = 1; j <= countHour; j++)
                        {
                            currentControl.cmbEndHour.Items.Add(j);
                        }
                        currentControl.cmbEndHour.SelectedIndex = 0;
                    }
                    //下一个时段的开始时段跟随本时段的结束时段
                    var nextControl = stackSession.Children[sessionIndex] as DaypartingPacketSessionUserControl;
                    // The row after this one, at index sessionIndex, takes the chosen end as its
                    // only start option.
                    if (nextControl != null)
                    {
                        nextControl.cmbStartSession.Items.Clear();
                        nextControl.cmbStartSession.Items.Add(selectItem);
                        nextControl.cmbStartSession.SelectedIndex = 0;
                    }
                    // Handlers stay silenced while the next row's end list and hour list are
                    // rebuilt, and are restored afterwards.
                    isModify = false;
                    string nextEndStr = nextControl.cmbEndSession.Text;
                    string nextLastItemStr = nextControl.cmbEndSession.Items[nextControl.cmbEndSession.Items.Count - 1].ToString();
                    nextControl.cmbEndSession.Items.Clear();
                    // The next row's end options run from one hour after the new start through its
                    // old last option, and its earlier end text is reselected.
                    for (int i = m_TimeDictionary[selectItem]; i < m_TimeDictionary[nextLastItemStr]; i++)
                    {
                        if (i < 24)
                        {
                            nextControl.cmbEndSession.Items.Add(i + "时");
                        }
                        else
                        {
                            nextControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                        }
                    }
                    if (nextControl.cmbEndSession.Items.Count > 0)
                    {
                        nextControl.cmbEndSession.SelectedItem = nextEndStr;
                    }
                    countHour = m_TimeDictionary[nextControl.cmbEndSession.Text] - m_TimeDictionary[nextControl.cmbStartSession.Text];
                    nextControl.cmbEndHour.Items.Clear();
                    nextControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
                    for (int j = 1; j <= countHour; j++)
                    {
                        nextControl.cmbEndHour.Items.Add(j);
                    }
                    nextControl.cmbEndHour.SelectedIndex = 0;
                    isModify = true;
                }
            }
            else
            {
                // The chosen end reaches 24 hours past the first row's start; when this row is not
                // the last, the last row is dropped and the delete button moves up 45.
                if (sessionIndex != stackSession.Children.Count)
                {
                    //超过24小时，去掉最后一个时段
                    var lastControl = stackSession.Children[stackSession.Children.Count - 1] as DaypartingPacketSessionUserControl;
                    string lastStartStr = lastControl.cmbStartSession.Text;
                    string lastEndStr = lastControl.cmbEndSession.Text;
                    stackSession.Children.RemoveAt(stackSession.Children.Count - 1);
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                    int previousIndex = sessionIndex - 2;
                    // When the row two places before the changed one is not the first row, the
                    // removed row's range is appended to its end options and its hour list is
                    // recomputed.
                    if (previousIndex != 0)
                    {
                        var previousControl = stackSession.Children[previousIndex] as DaypartingPacketSessionUserControl;
                        for (int i = m_TimeDictionary[lastStartStr]; i < m_TimeDictionary[lastEndStr]; i++)
                        {
                            if (i < 24)
                            {
                                previousControl.cmbEndSession.Items.Add(i + "时");
                            }
                            else
                            {
                                previousControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                            }
                        }
                        countHour = m_TimeDictionary[previousControl.cmbEndSession.Text] - m_TimeDictionary[previousControl.cmbStartSession.Text];
                        previousControl.cmbEndHour.Items.Clear();
                        previousControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
                        for (int j = 1; j <= countHour; j++)
                        {
                            previousControl.cmbEndHour.Items.Add(j);
                        }
                        previousControl.cmbEndHour.SelectedIndex = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 添加下一个时段（动态添加时段）
        /// </summary>
        private void addHoursByThreePacketRules()
        {
            // Creates the next slot row and fills its lists before it is added, so its Tag values
            // match the position it will take.
            tempSessionControl = new DaypartingPacketSessionUserControl();
            tempSessionControl.lbSession.Content = " 时段" + (stackSession.Children.Count + 1) + "  请选择：";
            tempSessionControl.cmbStartSession.Items.Clear();
            // The start is the single label in strSelectWord; both callers set that field just
            // before calling.
            tempSessionControl.cmbStartSession.Items.Add(strSelectWord);
            tempSessionControl.cmbStartSession.Tag = (stackSession.Children.Count + 1);
            tempSessionControl.cmbStartSession.SelectedIndex = 0;
            tempSessionControl.cmbEndSession.Items.Clear();
            tempSessionControl.cmbEndSession.Tag = (stackSession.Children.Count + 1);
            // End options run from one hour after the new start up to the first row's start on the
            // next day; first start 8时 (9) and new start 12时 (13) give 13时..23时 and 次日0时..次日8时, 20
            // items.
            for (int i = m_TimeDictionary[tempSessionControl.cmbStartSession.Text]; i < m_TimeDictionary[sessionUserControl.cmbStartSession.Text] + 24; i++)
            {
                if (i < 24)
                {
                    tempSessionControl.cmbEndSession.Items.Add(i + "时");
                }
                else
                {
                    tempSessionControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                }
            }
            if (tempSessionControl.cmbEndSession.Items.Count > 0)
            {
                // The last option is picked so the new row covers the rest of the 24 hours by
                // default.
                tempSessionControl.cmbEndSession.SelectedIndex = tempSessionControl.cmbEndSession.Items.Count - 1;
            }
            // With the numbers above, 33 - 13 = 20, so the hour list is 1..20.
            int countHour = m_TimeDictionary[tempSessionControl.cmbEndSession.Text] - m_TimeDictionary[tempSessionControl.cmbStartSession.Text];
            tempSessionControl.cmbEndHour.Items.Clear();
            tempSessionControl.cmbEndHour.Tag = (stackSession.Children.Count + 1);
            for (int j = 1; j <= countHour; j++)
            {
                tempSessionControl.cmbEndHour.Items.Add(j);
            }
            tempSessionControl.cmbEndHour.SelectedIndex = 0;
            stackSession.Children.Add(tempSessionControl);
            // The button moves down only from the third row on, matching the up moves made when
            // rows past the second are removed.
            if (stackSession.Children.Count > 2)
            {
                btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top + 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
            }
            // Handlers are attached after the initial selections, so building the row does not
            // trigger them.
            tempSessionControl.cmbStartSession.SelectionChanged += new SelectionChangedEventHandler(tempSessionControlStartSelectionChangedEvent);
            tempSessionControl.cmbEndSession.SelectionChanged += new SelectionChangedEventHandler(tempSessionControlEndSelectionChangedEvent);
        }
        /// <summary>
        /// 重置按钮（动态添加时段）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void reset_Click(object sender, RoutedEventArgs e)
        {
            // Handlers are silenced so the removals do not set off the chained updates.
            isModify = false;
            // Stops at index 1, so the first row at index 0 stays.
            for (int i = stackSession.Children.Count - 1; i > 0; i--)
            {
                stackSession.Children.RemoveAt(i);
                // The button moves back up only for rows past index 1, the same rows that moved it
                // down when they were added.
                if (i > 1)
                {
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                }
            }
            sessionUserControl.cmbStartSession.Items.Clear();
            sessionUserControl.cmbEndSession.Items.Clear();
            isModify = true;
            // isModify is restored before the first row's lists are reloaded, so its handlers
            // react to the reloaded selections.
            sessionUserControl.loadTimeData();
        }
        /// <summary>
        /// 删除按钮（动态添加时段）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void delete_Click(object sender, RoutedEventArgs e)
        {
            // At least three rows are required, so the first row and the row after it cannot be
            // deleted.
            if (stackSession.Children.Count > 2)
            {
                var lastControl = stackSession.Children[stackSession.Children.Count - 1] as DaypartingPacketSessionUserControl;
                string startStr = lastControl.cmbStartSession.Text;
                string endstr = lastControl.cmbEndSession.Text;
                isModify = false;
                stackSession.Children.RemoveAt(stackSession.Children.Count - 1);
                isModify = true;
                btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                var tempSessionUserControl = stackSession.Children[stackSession.Children.Count - 1] as DaypartingPacketSessionUserControl;
                // The removed row's range goes back to the new last row's end options: labels from
                // one hour after the removed start through the removed end, skipping any already
                // present.
                for (int i = m_TimeDictionary[startStr]; i < m_TimeDictionary[endstr]; i++)
                {
                    if (i < 24)
                    {
                        if (!tempSessionUserControl.cmbEndSession.Items.Contains(i + "时"))
                        {
                            tempSessionUserControl.cmbEndSession.Items.Add(i + "时");
                        }
                    }
                    else
                    {
                        if (!tempSessionUserControl.cmbEndSession.Items.Contains("次日" + (i - 24) + "时"))
                        {
                            tempSessionUserControl.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                        }
                    }
                }
                var tempSessionUserControl2 = stackSession.Children[stackSession.Children.Count - 2] as DaypartingPacketSessionUserControl;
                // The row before that gets the range starting one step earlier, from the removed
                // start's own label.
                for (int i = m_TimeDictionary[startStr] - 1; i < m_TimeDictionary[endstr]; i++)
                {
                    if (i < 24)
                    {
                        if (!tempSessionUserControl2.cmbEndSession.Items.Contains(i + "时"))
                        {
                            tempSessionUserControl2.cmbEndSession.Items.Add(i + "时");
                        }
                    }
                    else
                    {
                        if (!tempSessionUserControl2.cmbEndSession.Items.Contains("次日" + (i - 24) + "时"))
                        {
                            tempSessionUserControl2.cmbEndSession.Items.Add("次日" + (i - 24) + "时");
                        }
                    }
                }
                // The new last row's last end option is selected with handlers silenced, so no
                // rows are added or trimmed.
                isModify = false;
                tempSessionUserControl.cmbEndSession.SelectedIndex = tempSessionUserControl.cmbEndSession.Items.Count - 1;
                isModify = true;
            }
            else
            {
                MessageBoxHelper.showWarningMessage("当前时段不可删除！");
            }
        }
        #endregion

        #region 【消费规则部分】
        /// <summary>
        /// Showing the panel adds its height to the control, and the unchecked handler subtracts
        /// the same amount, so the two must stay paired.
        /// </summary>
        private void cbeeWithQi_Checked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = System.Windows.Visibility.Visible;
            this.Height = this.Height + stackConsume.Height;
        }

        private void cbeeWithQi_Unchecked(object sender, RoutedEventArgs e)
        {

            stackConsume.Visibility = System.Windows.Visibility.Collapsed;
            this.Height = this.Height - stackConsume.Height;
        }

        private void cmbInM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbInM.SelectedItem == null)
            {
                return;
            }
            if (cmbInM.SelectedItem != null)
            {
                labelInM.Content = cmbInM.SelectedItem.ToString();
                cmbBetweenM.Items.Clear();
                // The end minute must follow the start minute: start 15 gives options 16..60, and
                // the first is selected.
                for (int i = System.Convert.ToInt32(cmbInM.SelectedItem) + 1; i <= 60; i++)
                {
                    cmbBetweenM.Items.Add(i);
                }
            }
            cmbBetweenM.SelectedIndex = 0;
        }
        /// <summary>
        /// 选择区分计费 选择之间分钟
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbBetweenM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbBetweenM.SelectedItem == null)
            {
                return;
            }
            labelByM.Content = cmbBetweenM.SelectedItem.ToString();
        }


        #endregion

        #region 【服务费部分】
        /// <summary>
        /// 选择服务费 ===》是
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxService_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the service-fee panel, grows the control by its height and defaults to the
            // full-minute fee mode.
            stackServer.Visibility = System.Windows.Visibility.Visible;
            this.Height = this.Height + stackServer.Height;
            RBtnFull.IsChecked = true;
        }
        /// <summary>
        /// 选择服务费===》否
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxService_Unchecked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = System.Windows.Visibility.Collapsed;
            this.Height = this.Height - stackServer.Height;
        }
        /// <summary>
        /// 选择服务费时段 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbHStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbHStart.SelectedItem == null)
            {
                return;
            }
            //获取min 
            cmbHEnd.Items.Clear();
            // The hour number is read by dropping the 时 suffix from the label.
            string strStart = cmbHStart.SelectedItem.ToString().Replace("时", "").Trim();
            // The end list covers the 24 hours after the start: start 20 gives 21时..23时 and
            // 次日0时..次日20时, 24 items.
            int minValue = System.Convert.ToInt32(strStart) + 25;
            for (int i = System.Convert.ToInt32(strStart) + 1; i < minValue; i++)
            {
                if (i < 24)
                {
                    cmbHEnd.Items.Add(i + "时");
                }
                else
                {
                    cmbHEnd.Items.Add("次日" + (i - 24) + "时");
                }
            }
            cmbHEnd.SelectedIndex = 0;
        }
        /// <summary>
        /// 选择满分封顶
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbFreeM.SelectedItem == null)
            {
                return;
            }
            labelFreeM.Content = cmbFreeM.SelectedItem.ToString();
            cmbNoFreeM.Items.Clear();
            // Same pattern as the consume minutes: free minutes 15 give 16..60 for the minute
            // after which charging starts.
            for (int i = System.Convert.ToInt32(cmbFreeM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbNoFreeM.Items.Add(i);
            }
            cmbNoFreeM.SelectedIndex = 0;
        }

        private void cmbNoFree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbNoFreeM.SelectedItem == null)
            {
                return;
            }
            labelNoFreeM.Content = cmbNoFreeM.SelectedItem.ToString();
        }

        #endregion

        #region 【dll接口】
        /// <summary>
        /// 保存 
        /// </summary>
        /// <returns></returns>
        public bool Save(base_time_rules jfgzModel)
        {
            // JudgeEmpty returns true when a required field is empty, so nothing is written in
            // that case.
            if (JudgeEmpty())
            {
                return false;
            }
            m_jfgzModel.i_bd_xs = System.Convert.ToInt32(cmbHour.Text);
            m_jfgzModel.f_mxs_money = txtMinMoney.InputValue;
            // The checkbox's nullable bool becomes 1 when checked and 0 otherwise, null included.
            m_jfgzModel.i_xs_fwf = Convert.ToInt32(checkBoxService.IsChecked);
            m_jfgzModel.i_jfgz_type = 3;
            m_jfgzModel.i_fsdjf_type = 1;
            // A passed record means update: its key is copied so the same row is updated;
            // otherwise AddTimeRules returns the new key.
            if (jfgzModel != null)
            {
                m_jfgzModel.pk = jfgzModel.pk;
                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);
                jfgzModelPK = m_jfgzModel.pk;
            }
            else
            {
                // jfgzModelPK must be set before the three child writes below, because each stamps
                // its records with it.
                jfgzModelPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);
            }
            //把时段添加到时间 session 中
            AddSessionModel();
            //把选择消费规则的方法添加到数据库中
            AddExceedBillingModel();
            //添加服务费规则到数据库中
            AddServiceModel();

            //保存计费规则信息成功
            MessageBoxHelper.showInformationMessage("SESL437");
            string strJfjfnr = System.String.Empty;
            // The logged name comes from m_jfgzModel for a new rule and from the passed record for
            // an update.
            if (jfgzModel == null)
            {
                strJfjfnr = string.Format("计费规则名称:{0}正在操作", m_jfgzModel.v_name);
            }
            else
            {
                strJfjfnr = string.Format("计费规则名称:{0}正在操作", jfgzModel.v_name);
            }
            SystemLogger.InsertLoggerToSystem("202", strJfjfnr, 0);
            return true;
        }



        /// <summary>
        /// Returns true, after showing a message, at the first missing value: a slot row without an
        /// amount, the full-minute fee amount, or the per-hour fee amount.
        /// </summary>
        public bool JudgeEmpty()
        {
            DaypartingPacketSessionUserControl userControl = null;

            foreach (var item in stackSession.Children)
            {
                userControl = item as DaypartingPacketSessionUserControl;
                if (userControl != null && string.IsNullOrEmpty(userControl.txtSessionMoney.Text))
                {
                    MessageBoxHelper.showInformationMessage("SESL439");
                    return true;
                }
            }
            // Fee amounts are required only when the service fee is on and the matching mode is
            // selected.
            if (checkBoxService.IsChecked == true && RBtnFull.IsChecked == true && txtFullMY.Text == string.Empty)
            {
                MessageBoxHelper.showInformationMessage("SESL441");
                return true;
            }
            if (checkBoxService.IsChecked == true && RBtnEH.IsChecked == true && txtEHY.Text == string.Empty)
            {
                MessageBoxHelper.showInformationMessage("SESL442");
                return true;
            }
            return false;
        }
        /// <summary>
        /// 把时段添加到时间 session 中(动态添加)
        /// </summary>
        private void AddSessionModel()
        {
            // One instance is refilled for each row and passed to AddTimeSession each time.
            base_time_rules_session sessionTimes = new base_time_rules_session();
            DaypartingPacketSessionUserControl userControl = null;
            foreach (object item in stackSession.Children)
            {
                userControl = item as DaypartingPacketSessionUserControl;
                if (userControl == null)
                {
                    continue;
                }
                // Rows whose start or end text is not a known label are skipped.
                if (!m_TimeDictionary.ContainsKey(userControl.cmbStartSession.Text) ||
                    !m_TimeDictionary.ContainsKey(userControl.cmbEndSession.Text))
                {
                    continue;
                }
                // Stored hours are dictionary value minus one, i.e. hours from the first midnight:
                // "次日3时" (28) is stored as 27, and setSession turns 27 back into "次日3时".
                sessionTimes.i_start = this.m_TimeDictionary[userControl.cmbStartSession.Text] - 1;
                sessionTimes.i_end = this.m_TimeDictionary[userControl.cmbEndSession.Text] - 1;
                sessionTimes.i_cclx = 2;
                sessionTimes.i_xsd = System.Convert.ToInt32(userControl.cmbEndHour.Text);
                sessionTimes.f_xsd_money = decimal.Parse(userControl.txtSessionMoney.Text);
                sessionTimes.i_jfgz_type = 3;
                sessionTimes.i_jfgz_pk = this.jfgzModelPK;
                TimeRulesManager.Instance.AddTimeSession(sessionTimes);
            }
        }
        /// <summary>
        /// 时间计费规则 添加区分计费分钟
        /// </summary>
        private void AddExceedBillingModel()
        {
            // A local model is used for each save; i_cc_lx is 0 for the per-minute mode and 1 for
            // the range mode, which also stores the three minute values.
            base_time_rules_exceed_billing ccjfModel = new base_time_rules_exceed_billing();
            ccjfModel.i_jfgz_pk = jfgzModelPK;
            if (RBtnConsumeMin.IsChecked == true)
            {
                ccjfModel.i_cc_lx = 0;
            }
            if (RBtnConsumeArea.IsChecked == true)
            {
                ccjfModel.i_cc_lx = 1;
                ccjfModel.i_ccfz_start = Convert.ToInt32(cmbInM.Text);
                ccjfModel.i_ccfz_end = Convert.ToInt32(cmbBetweenM.Text);
                ccjfModel.i_fzjf = System.Convert.ToInt32(cmbByM.Text);
            }
            ccjfModel.i_jfgz_type = 3;
            ccjfModel.i_fsdjf_type = 1;
            TimeRulesManager.Instance.AddTimeExceedBilling(ccjfModel);
        }
        /// <summary>
        /// 添加服务费规则
        /// </summary>
        public void AddServiceModel()
        {
            base_time_rules_fee fwfModel;
            // Fee records are written only while the service fee is checked; each checked mode
            // adds one record.
            if (checkBoxService.IsChecked == true)
            {
                fwfModel = new base_time_rules_fee();
                fwfModel.i_jfgz_pk = jfgzModelPK;
                fwfModel.i_jfgz_type = 3;
                fwfModel.i_fwf_start = Convert.ToInt32(Regex.Replace(cmbHStart.Text, @"时", ""));
                // Labels with 次日 are longer than three characters; "次日6时" gives 6 + 24 = 30, while
                // "23时" and "24时" are read as written.
                if (cmbHEnd.Text.Length > 3)
                {
                    fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @"次日|时", "")) + 24;
                }
                else
                {
                    fwfModel.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @"时", ""));
                }
                if (RBtnFull.IsChecked == true)
                {
                    fwfModel.i_fsdjf_type = 1;
                    fwfModel.i_fwf_lx = 0;
                    fwfModel.i_fwf_mmfz = Convert.ToInt32(cmbFullM.Text);
                    fwfModel.f_fwf_mmfz_money = decimal.Parse(txtFullMY.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(fwfModel);
                }
                if (RBtnEH.IsChecked == true)
                {
                    fwfModel.i_fwf_lx = 1;
                    fwfModel.f_fwf_mxs_money = decimal.Parse(txtEHY.Text);
                    fwfModel.i_fwf_fz_start = Convert.ToInt32(cmbFreeM.Text);
                    fwfModel.i_fwf_fz_end = Convert.ToInt32(cmbNoFreeM.Text);
                    fwfModel.i_fzjf = Convert.ToInt32(cmbNoFreeByM.Text);
                    fwfModel.i_jfgz_type = 3;
                    fwfModel.i_fsdjf_type = 1;
                    TimeRulesManager.Instance.AddTimeRulesFee(fwfModel);
                }
            }
        }

        /// <summary>
        /// 计费规则名称选择时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows SelectedIndex + 1, which equals the selected item because cmbHour holds 1..24
            // from index 0.
            LabelDotHour.Content = string.Format("按{0}小时 ", this.cmbHour.SelectedIndex + 1);
        }

        #endregion

        #region 【修改】
        /// <summary>
        /// 设置页面修改的信息
        /// </summary>
        public void SetInfo()
        {
            // Edit mode only: defaults are loaded first, then stored values are applied over them.
            if (m_editJfgzModel == null)
            {
                return;
            }
            loadTimingPacketInfo();
            //服务费是否有
            checkBoxService.IsChecked = Convert.ToBoolean(m_editJfgzModel.i_xs_fwf);
            // The checkbox is set before setService, which fills the fee fields only while it is
            // checked.
            setSession();
            setService();
            setConsumeSelect();
            //设置最少单位
            int minHour = (int)m_editJfgzModel.i_bd_xs;
            // The list holds plain ints with no value path, so SelectedValue matches the item
            // equal to the stored count.
            cmbHour.SelectedValue = minHour;
            //设置单位金额
            txtMinMoney.Text = m_editJfgzModel.f_mxs_money.ToString();
            txtMinMoney.InputValue = m_editJfgzModel.f_mxs_money.Value;

        }
        /// <summary>
        /// 设置时段
        /// </summary>
        private void setSession()
        {
            // Records are applied in list order, record i to row i, so row i must exist when
            // record i is applied.
            List<base_time_rules_session> sessionlist = TimeRulesManager.Instance.getCCModelList((int)m_editJfgzModel.pk);
            if (sessionlist.Count == 0)
            {
                return;
            }

            DaypartingPacketSessionUserControl userControl = null;
            for (int i = 0; i < sessionlist.Count; i++)
            {
                // Stored hours below 24 become "h时", others "次日(h-24)时", matching the labels in
                // the row combos.
                userControl = stackSession.Children[i] as DaypartingPacketSessionUserControl;
                if (userControl == null)
                {
                    continue;
                }
                //开始时段
                userControl.cmbStartSession.SelectedItem = (sessionlist[i].i_start < 24 ? sessionlist[i].i_start + "时" : "次日" + (sessionlist[i].i_start - 24) + "时");
                //结束时段
                userControl.cmbEndSession.SelectedItem = (sessionlist[i].i_end < 24 ? sessionlist[i].i_end + "时" : "次日" + (sessionlist[i].i_end - 24) + "时");
                //消费金额
                userControl.cmbEndHour.SelectedItem = sessionlist[i].i_xsd;
                // The amount goes back as text, the same field JudgeEmpty and AddSessionModel
                // read.
                userControl.txtSessionMoney.Text = sessionlist[i].f_xsd_money.ToString();
            }
        }
        /// <summary>
        /// 设置消费规则 "计费区分计时方式选择
        /// </summary>
        public void setConsumeSelect()
        {
            List<base_time_rules_exceed_billing> ccjfModelList = TimeRulesManager.Instance.getCcjfModelList((int)m_editJfgzModel.pk);
            if (ccjfModelList.Count == 0)
            {
                return;
            }
            // Only the first exceed-billing record is read.
            base_time_rules_exceed_billing ccjfModelFirst = ccjfModelList[0];
            if (ccjfModelFirst.i_cc_lx == 0)
            {
                RBtnConsumeMin.IsChecked = true;
            }
            else
            {
                RBtnConsumeArea.IsChecked = true;
                // cmbInM is set before cmbBetweenM, because a change to cmbInM's selection
                // rebuilds cmbBetweenM's list in cmbInM_SelectionChanged.
                cmbInM.Text = Convert.ToString(ccjfModelFirst.i_ccfz_start);
                cmbBetweenM.Text = Convert.ToString(ccjfModelFirst.i_ccfz_end);
                cmbByM.Text = Convert.ToString(ccjfModelFirst.i_fzjf);
            }
        }
        /// <summary>
        /// 设置消费规则 " 服务费
        /// </summary>
        public void setService()
        {
            List<base_time_rules_fee> fwfList = TimeRulesManager.Instance.getFwfModelList((int)m_editJfgzModel.pk);
            if (fwfList.Count == 0)
            {
                return;
            }
            // Only the first fee record is read, and only while the service fee is checked.
            base_time_rules_fee fwfModelFirst = fwfList[0];
            if (checkBoxService.IsChecked == true)
            {
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                for (int h = 0; h < 24; h++)
                {
                    cmbHStart.Items.Add(h.ToString() + "时");
                    cmbHEnd.Items.Add(h.ToString() + "时");
                }
                //收费服务费开始时
                cmbHStart.Text = System.Convert.ToString(fwfModelFirst.i_fwf_start) + "时";
                // The end list is rebuilt after the start is set, so any list made by
                // cmbHStart_SelectionChanged is replaced; start 20 gives 21时..23时 and 次日0时..次日23时,
                // 27 items.
                cmbHEnd.Items.Clear();
                for (int h = fwfModelFirst.i_fwf_start.Value + 1; h < 24; h++)
                {
                    cmbHEnd.Items.Add(h.ToString() + "时");
                }
                for (int h = 0; h < 24; h++)
                {
                    cmbHEnd.Items.Add("次日" + h.ToString() + "时");
                }
                //收费服务费结束时
                cmbHEnd.Text = fwfModelFirst.i_fwf_end < 24
                    ? Convert.ToString(fwfModelFirst.i_fwf_end) + "时"
                    : "次日" + Convert.ToString(fwfModelFirst.i_fwf_end - 24) + "时";
                // Mode 0 restores the full-minute fields, other values the per-hour fields.
                if (fwfModelFirst.i_fwf_lx == 0)
                {
                    RBtnFull.IsChecked = true;
                    cmbFullM.Text = Convert.ToString(fwfModelFirst.i_fwf_mmfz);
                    txtFullMY.Text = Convert.ToString(fwfModelFirst.f_fwf_mmfz_money);
                }
                else
                {
                    RBtnEH.IsChecked = true;
                    txtEHY.Text = Convert.ToString(fwfModelFirst.f_fwf_mxs_money);
                    // cmbFreeM is set before cmbNoFreeM because a cmbFreeM change rebuilds
                    // cmbNoFreeM's list.
                    cmbFreeM.Text = Convert.ToString(fwfModelFirst.i_fwf_fz_start);
                    cmbNoFreeM.Text = Convert.ToString(fwfModelFirst.i_fwf_fz_end);
                    cmbNoFreeByM.Text = Convert.ToString(fwfModelFirst.i_fzjf);
                }
            }
        }

        #endregion


    }
}
