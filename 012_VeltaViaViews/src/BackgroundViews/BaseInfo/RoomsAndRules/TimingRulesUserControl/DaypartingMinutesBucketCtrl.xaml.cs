/*
 * Edits a time-slot billing rule by hour sessions. The first session control and any sessions
 * added after it in stackSession cover up to 24 hours from the first session's start, and each
 * added session starts at the most recently chosen end. Handlers on the start and end combos
 * rebuild the hour lists of neighbouring sessions. They add a session while the span is under 24
 * hours and drop trailing sessions once it reaches 24, using CCBool so their own combo changes
 * don't re-enter them. Hour texts map to slot numbers through m_TimeDictionary, with a
 * leading-zero text for next-day hours. Save validates, writes the rule header through
 * TimeRulesManager, then writes its sessions, overflow billing and optional service fee under the
 * returned key, and SetInfo loads a stored rule back into the same controls.
 */
namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Text.RegularExpressions;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using FenteTia.Controls.Labels;
    using VeltaVia.Modules.LogManager;
    using QuaviNex.Log;

    public partial class DaypartingMinutesBucketCtrl : UserControl
    {
        #region 初始化

        /// <summary>
        /// The dictionary is filled before the first session's handlers are wired and its times
        /// loaded, because both handlers index m_TimeDictionary with that session's combo texts.
        /// </summary>
        public DaypartingMinutesBucketCtrl()
        {
            InitializeComponent();
            InitTimeDictionary();
            sessionUserControl.delegateStartSessionSelectionChangedEvent = StartSessionSelectionChangedEvent;
            sessionUserControl.delegateEndSessionSelectionChangedEvent = EndSessionSelectionChangedEvent;
            sessionUserControl.loadTimeData();
        }
        /// <summary>
        /// 初始化时间字典及超出时间下拉框
        /// </summary>
        private void InitTimeDictionary()
        {
            // Fills 48 hour slots. Today's hours as "H:00" map to H + 1 ("0:00" → 1, "23:00" →
            // 24), and next-day hours as "0H:00" map to H + 25 ("00:00" → 25, "08:00" → 33). Every
            // loop in this class labels index i with the text whose value is i + 1. So looping
            // from m_TimeDictionary[x] up to, but not including, m_TimeDictionary[y] lists the
            // hours after x through y itself.
            for (int i = 0; i < 48; i++)
            {
                if (i < 24)
                    m_TimeDictionary.Add(i + ":00", i + 1);
                else
                    m_TimeDictionary.Add("0" + (i - 24) + ":00", i + 1);
            }
            // The overflow-minute combo offers 0 to 60, and index 15 selects 15.
            cmbmix.Items.Clear();
            for (int i = 0; i < 61; i++)
            {
                cmbmix.Items.Add(i);
            }
            cmbmix.SelectedIndex = 15;
        }
        #region 画面控件处理
        /// <summary>
        /// Slot lookup shared by every handler. A combo text that isn't a key makes the indexer
        /// throw KeyNotFoundException, so time texts must keep the "H:00" and "0H:00" forms built
        /// in InitTimeDictionary.
        /// </summary>
        public Dictionary<string, int> m_TimeDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Hour the next session created by AddSession starts from. Each end change on a session
        /// records its value here before AddSession may run.
        /// </summary>
        private string Nowendtime = "12:00";
        /// <summary>
        /// 拖拽首次加载标记
        /// </summary>
        bool CCBool = true;
        /// <summary>
        /// 最近添加的时段控件
        /// </summary>
        DaypartingMinutesSessionUserControl sessionUserControl1 = null;
        /// <summary>
        /// 用于控制时段第一段time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // CCBool is false while this class rewrites combo items itself; returning keeps those
            // changes from running the handler again.
            if (!CCBool)
                return;
            // Only matters when sessions follow the first one.
            if (stackSession.Children.Count > 1)
            {
                CCBool = false;
                DaypartingMinutesSessionUserControl ctrl = stackSession.Children[stackSession.Children.Count - 1] as DaypartingMinutesSessionUserControl;
                string endctrlvalue = ctrl.cmbStartSession.Text;
                // The last session must start before the first start plus 24 slots. E.g. first
                // start "8:00" (9) gives a limit of 33, and a last session starting "12:00" (13)
                // passes: its end list is rebuilt as "13:00" through "08:00", the hour that closes
                // the day.
                if (m_TimeDictionary[endctrlvalue] < m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24)
                {
                    ctrl.cmbEndSession.Items.Clear();
                    for (int i = m_TimeDictionary[endctrlvalue]; i < m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24; i++)
                    {
                        if (i < 24)
                            ctrl.cmbEndSession.Items.Add(i + ":00");
                        else
                            ctrl.cmbEndSession.Items.Add("0" + (i - 24) + ":00");

                    }
                    // Selecting the last item makes the final session end exactly 24 hours after
                    // the first start.
                    if (ctrl.cmbEndSession.Items.Count > 0)
                        ctrl.cmbEndSession.SelectedIndex = ctrl.cmbEndSession.Items.Count - 1;
                    // Keeps the first session's chosen end and its last offered end before
                    // clearing. Its end list is then rebuilt from its new start through that same
                    // last end, and the kept value is selected again.
                    string nowctrlvalue = sessionUserControl.cmbEndSession.Text;
                    string time = sessionUserControl.cmbEndSession.Items[sessionUserControl.cmbEndSession.Items.Count - 1].ToString();
                    string time1 = sessionUserControl.cmbStartSession.SelectedItem.ToString();
                    CCBool = false;
                    sessionUserControl.cmbEndSession.Items.Clear();
                    for (int i = m_TimeDictionary[time1]; i < m_TimeDictionary[time]; i++)
                    {
                        if (i < 24)
                            sessionUserControl.cmbEndSession.Items.Add(i + ":00");
                        else
                            sessionUserControl.cmbEndSession.Items.Add("0" + (i - 24) + ":00");
                    }
                    if (sessionUserControl.cmbEndSession.Items.Count > 0)
                        sessionUserControl.cmbEndSession.SelectedItem = nowctrlvalue;
                    CCBool = true;
                }
                else {
                    // Otherwise the last session would start past the 24-hour limit, so it is
                    // removed and the delete button moves up one 45-unit row. The handler then
                    // runs again with the guard open, checking the new last session the same way,
                    // until one fits or only one child remains.
                    DaypartingMinutesSessionUserControl ctrlb = null;
                    ctrlb = stackSession.Children[stackSession.Children.Count - 1] as DaypartingMinutesSessionUserControl;
                    stackSession.Children.Remove(ctrlb);
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                    CCBool = true;
                    StartSessionSelectionChangedEvent(sender, e);
                    CCBool = false;
                }
                // The guard is reopened whichever branch ran.
                CCBool = true;
            }
        }
        /// <summary>
        /// 初次加载数据后，修改其他控件结束时间值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndSessionSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // Ignores guarded changes and the moment a cleared list leaves SelectedItem null.
            if (sessionUserControl.cmbEndSession.SelectedItem == null || !CCBool)
            {
                return;
            }
            // Recorded so a session appended next starts at this hour.
            Nowendtime = sessionUserControl.cmbEndSession.SelectedItem.ToString();
            // Acts only while the first session spans under 24 slots; e.g. "8:00" (9) to "20:00"
            // (21) is 12.
            if ((m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()] - m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()]) < 24)
            {
                // When the child count equals this combo's Tag, no session follows the first one,
                // which is the same test timeChange uses. A new session is then appended that
                // starts at the chosen end.
                if (stackSession.Children.Count == int.Parse(sessionUserControl.cmbEndSession.Tag.ToString()))
                {
                    AddSession();
                    // Start items at index m_TimeDictionary[end] - 1 and above are then removed.
                    // The loop index stays fixed because each removal shifts the rest down. E.g.
                    // end "12:00" (13) keeps items 0 to 11.
                    int iStart = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()] - 1;
                    for (int i = iStart; i < sessionUserControl.cmbStartSession.Items.Count;)
                    {
                        sessionUserControl.cmbStartSession.Items.Remove(sessionUserControl.cmbStartSession.Items[i]);
                    }
                }
                else {
                    //获取时间段集合
                    List<string> lsTimeSource = new List<string>();
                    for (int i = 1; i < m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()]; i++)
                    {
                        if (i < 24)
                            lsTimeSource.Add(i + ":00");
                        else
                            lsTimeSource.Add("0" + (i - 24) + ":00");
                    }
                    //修改下一个时段的开始时间
                    DaypartingMinutesSessionUserControl session = stackSession.Children[int.Parse(sessionUserControl.cmbStartSession.Tag.ToString())] as DaypartingMinutesSessionUserControl;
                    // The child at the index held by the start combo's Tag is the session after
                    // the first. Its start is replaced by the single new end so the two stay
                    // joined.
                    if (session != null)
                    {
                        session.cmbStartSession.Items.Clear();
                        session.cmbStartSession.Items.Add(sessionUserControl.cmbEndSession.SelectedItem.ToString());
                        session.cmbStartSession.SelectedIndex = 0;
                    }
                    // Under the guard, that session's end list is rebuilt from the new start
                    // through its former last end, and its previous end is selected again. E.g.
                    // new start "14:00" (15) with former last end "08:00" (33) offers "15:00"
                    // through "08:00".
                    CCBool = false;
                    string endctrlvalue = session.cmbEndSession.Text;
                    string endctrlvaluetime = session.cmbEndSession.Items[session.cmbEndSession.Items.Count - 1].ToString();
                    session.cmbEndSession.Items.Clear();
                    int itimeOne = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()];
                    int itimeTow = m_TimeDictionary[endctrlvaluetime];
                    for (int i = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()]; i < m_TimeDictionary[endctrlvaluetime]; i++)
                    {
                        if (i < 24)
                            session.cmbEndSession.Items.Add(i + ":00");
                        else
                            session.cmbEndSession.Items.Add("0" + (i - 24) + ":00");
                    }
                    if (session.cmbEndSession.Items.Count > 0)
                        session.cmbEndSession.SelectedItem = endctrlvalue;
                    CCBool = true;
                }
            }
        }
        #endregion
        #region 时间下拉事件
        #region 选择时间段
        /// <summary>
        /// 用于选择时间段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeChangebase(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion
        #region 选择时间
        /// <summary>
        /// 根据选择的时间动态加载下一个时段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeChange(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the first session's handlers; changes made by this class itself stop
            // here.
            if (!CCBool)
            {
                return;
            }
            ComboBox ctrl = (ComboBox)sender;
            // Clearing an end list raises this with no selection, which is ignored.
            if (ctrl.SelectedItem == null || ctrl.SelectedItem.ToString() == "")
            {
                return;
            }

            // Recorded so a session appended below starts at this hour.
            Nowendtime = ctrl.SelectedItem.ToString();
            // The span runs from the first session's start to this end. Under 24 slots the
            // neighbouring sessions are adjusted; otherwise trailing sessions are dropped.
            if ((m_TimeDictionary[ctrl.SelectedItem.ToString()] - m_TimeDictionary[sessionUserControl.cmbStartSession.Text]) < 24)
            {
                // Tag holds the 1-based position the session took in stackSession when AddSession
                // built it. Tag equal to the count means this is the last session, Tag - 2 indexes
                // the session before it, and Tag indexes the one after.
                if (int.Parse(ctrl.Tag.ToString()) == stackSession.Children.Count)
                {
                    //添加时段
                    AddSession();
                    // After appending, the previous session's end list is cut so its choices stop
                    // one hour before this session's new end. E.g. its first end "10:00" (11) and
                    // this end "14:00" (15) give 4 hours, so it keeps "10:00" to "13:00".
                    DaypartingMinutesSessionUserControl Supsession = stackSession.Children[int.Parse(ctrl.Tag.ToString()) - 2] as DaypartingMinutesSessionUserControl;
                    if (Supsession != null)
                    {
                        string eindItem = Supsession.cmbEndSession.Items[0].ToString();
                        List<string> lsTimeSource = new List<string>();
                        for (int i = m_TimeDictionary[eindItem]; i < m_TimeDictionary[ctrl.SelectedItem.ToString()]; i++)
                        {
                            if (i < 24)
                                lsTimeSource.Add(i + ":00");
                            else
                                lsTimeSource.Add("0" + (i - 24) + ":00");
                        }
                        // The index stays fixed because each removal shifts the following items
                        // down.
                        int iStart = lsTimeSource.Count;
                        for (int i = iStart; i < Supsession.cmbEndSession.Items.Count;)
                        {
                            Supsession.cmbEndSession.Items.Remove(Supsession.cmbEndSession.Items[i]);
                        }
                    }
                }
                else {
                    DaypartingMinutesSessionUserControl Supsession = stackSession.Children[int.Parse(ctrl.Tag.ToString()) - 2] as DaypartingMinutesSessionUserControl;
                    if (Supsession != null)
                    {
                        string eindItem = Supsession.cmbEndSession.Items[0].ToString();
                        List<string> lsTimeSource = new List<string>();
                        for (int i = m_TimeDictionary[eindItem]; i < m_TimeDictionary[ctrl.SelectedItem.ToString()]; i++)
                        {
                            if (i < 24)
                                lsTimeSource.Add(i + ":00");
                            else
                                lsTimeSource.Add("0" + (i - 24) + ":00");
                        }
                        // An end later than ctrl.Text extends the previous session's list from its
                        // current length, using entries of lsTimeSource and stopping before the
                        // last one. Otherwise the list is cut to lsTimeSource.Count items, as when
                        // appending.
                        if (m_TimeDictionary[ctrl.SelectedItem.ToString()] > m_TimeDictionary[ctrl.Text])
                        {
                            for (int i = Supsession.cmbEndSession.Items.Count; i < lsTimeSource.Count - 1; i++)
                            {
                                Supsession.cmbEndSession.Items.Add(lsTimeSource[i]);
                            }
                        }
                        else
                        {
                            int iStart = lsTimeSource.Count;
                            for (int i = iStart; i < Supsession.cmbEndSession.Items.Count;)
                            {
                                Supsession.cmbEndSession.Items.Remove(Supsession.cmbEndSession.Items[i]);
                            }
                        }
                    }
                    // The following session's start becomes this end. Under the guard, its end
                    // list is rebuilt from there through its former last end, and its earlier end
                    // is restored.
                    DaypartingMinutesSessionUserControl session = stackSession.Children[int.Parse(ctrl.Tag.ToString())] as DaypartingMinutesSessionUserControl;
                    if (session != null)
                    {
                        session.cmbStartSession.Items.Clear();
                        session.cmbStartSession.Items.Add(ctrl.SelectedItem.ToString());
                        session.cmbStartSession.SelectedIndex = 0;
                    }
                    CCBool = false;
                    string endctrlvalue = session.cmbEndSession.Text;
                    string endctrlvaluetime = session.cmbEndSession.Items[session.cmbEndSession.Items.Count - 1].ToString();
                    session.cmbEndSession.Items.Clear();
                    for (int i = m_TimeDictionary[ctrl.SelectedItem.ToString()]; i < m_TimeDictionary[endctrlvaluetime]; i++)
                    {
                        if (i < 24)
                            session.cmbEndSession.Items.Add(i + ":00");
                        else
                            session.cmbEndSession.Items.Add("0" + (i - 24) + ":00");
                    }
                    if (session.cmbEndSession.Items.Count > 0)
                        session.cmbEndSession.SelectedItem = endctrlvalue;
                    CCBool = true;
                }
            }
            else {
                // At 24 slots or more, if this isn't the last session, the last one is removed and
                // the delete button moves up a row. The hours the removed session covered are
                // appended to the end list of the session at Tag - 2, unless that index is 0. Only
                // one session is dropped per change.
                if (!(int.Parse(ctrl.Tag.ToString()) == stackSession.Children.Count))
                {
                    DaypartingMinutesSessionUserControl lastSession = stackSession.Children[stackSession.Children.Count - 1] as DaypartingMinutesSessionUserControl;
                    string ctrl_start = lastSession.cmbStartSession.Text;
                    string ctrl_End = lastSession.cmbEndSession.Text;
                    stackSession.Children.RemoveAt(stackSession.Children.Count - 1);
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);

                    int itemp = int.Parse(ctrl.Tag.ToString()) - 2;
                    if (itemp != 0)
                    {
                        var supSessionEnd = stackSession.Children[itemp] as DaypartingMinutesSessionUserControl;

                        for (int i = m_TimeDictionary[ctrl_start]; i < m_TimeDictionary[ctrl_End]; i++)
                        {
                            if (i < 24)
                                supSessionEnd.cmbEndSession.Items.Add(i + ":00");
                            else
                                supSessionEnd.cmbEndSession.Items.Add("0" + (i - 24) + ":00");
                        }
                    }
                }
            }



        }
        #endregion

        #endregion
        #region 添加时段
        /// <summary>
        ///根据拖拽时间段取值控制其中内容加载一个时段
        /// </summary>
        private void AddSession()
        {
            // Builds the next session, storing it in sessionUserControl1. Its start holds only
            // Nowendtime, and all three combos get its 1-based position as Tag. Ends run from the
            // hour after the start to the first session's start plus 24 slots. E.g. first start
            // "8:00" and Nowendtime "12:00" offer "13:00" to "08:00", and the last is selected so
            // the new session closes the day.
            DaypartingMinutesSessionUserControl session = sessionUserControl1 = new DaypartingMinutesSessionUserControl();
            session.lbSession.Content = "时段" + (stackSession.Children.Count + 1) + ":";
            //加载新添加的下拉列加载时间
            session.cmbStartSession.Items.Clear();
            session.cmbStartSession.Items.Add(Nowendtime);
            session.cmbStartSession.Tag = stackSession.Children.Count + 1;
            session.cmbStartSession.SelectedIndex = 0;
            session.cmbEndSession.Items.Clear();
            session.cmbEndSession.Tag = stackSession.Children.Count + 1;
            for (int i = m_TimeDictionary[session.cmbStartSession.Text]; i < m_TimeDictionary[sessionUserControl.cmbStartSession.Text] + 24; i++)
            {
                if (i < 24)
                    session.cmbEndSession.Items.Add(i + ":00");
                else
                    session.cmbEndSession.Items.Add("0" + (i - 24) + ":00");
            }
            if (session.cmbEndSession.Items.Count > 0)
            {
                string itemtag = session.cmbEndSession.Tag.ToString();
                session.cmbEndSession.SelectedIndex = session.cmbEndSession.Items.Count - 1;
            }
            session.cmbEndMinutes.Items.Clear();
            // Per-session billing minutes offer 1 to 60, defaulting to 1.
            for (int i = 1; i < 61; i++)
            {
                session.cmbEndMinutes.Items.Add(i);
            }
            session.cmbEndMinutes.Tag = stackSession.Children.Count + 1;
            session.cmbEndMinutes.SelectedIndex = 0;
            stackSession.Children.Add(session);
            // The delete button moves down a 45-unit row for each session past the second, and
            // every removal in this class moves it back up by the same step.
            if (stackSession.Children.Count > 2)
            {
                btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top + 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
            }
            // Handlers are attached only after the initial selections above, so setting them up
            // doesn't run timeChange.
            session.cmbStartSession.SelectionChanged += timeChangebase;
            session.cmbEndSession.SelectionChanged += timeChange;
        }
        #endregion

        #region 重置
        /// <summary>
        ///重置绑定时段时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resetBind(object sender, RoutedEventArgs e)
        {
            // With the guard closed, removes every session after the first. The delete button
            // moves up only for removed indexes above 1, matching the shift rule in AddSession.
            // Then the first session's times are cleared and reloaded.
            CCBool = false;
            int num = stackSession.Children.Count;
            for (int i = stackSession.Children.Count - 1; i > 0; i--)
            {
                stackSession.Children.RemoveAt(i);
                if (i > 1)
                {
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                }
            }
            //清空第一个时段下拉框里的时间
            sessionUserControl.cmbStartSession.Items.Clear();
            sessionUserControl.cmbEndSession.Items.Clear();
            CCBool = true;
            sessionUserControl.loadTimeData();
        }
        #endregion
        #region 删除时段
        /// <summary>
        /// 删除时间段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteSession(object sender, RoutedEventArgs e)
        {
            // At least two children are kept; a warning is shown instead of removing.
            if (stackSession.Children.Count <= 2)
            {
                MessageBoxHelper.WARNING("已经是最后一个时段不能再删除");
                return;
            }
            // The last session's start and end are read before removal so its hours can be handed
            // back to the sessions now at the end.
            DaypartingMinutesSessionUserControl timeses = stackSession.Children[stackSession.Children.Count - 1] as DaypartingMinutesSessionUserControl;
            string tstime = timeses.cmbStartSession.Text;
            string tetime = timeses.cmbEndSession.Text;
            // Guarded so the removal doesn't run the handlers.
            CCBool = false;
            stackSession.Children.RemoveAt(stackSession.Children.Count - 1);
            CCBool = true;
            btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
            //获取最后一个下拉开始时间
            DaypartingMinutesSessionUserControl lastSession = stackSession.Children[stackSession.Children.Count - 1] as DaypartingMinutesSessionUserControl;
            DaypartingMinutesSessionUserControl spesion;
            // The new last session gets back the hours after the removed start through the removed
            // end, skipping any it already lists; e.g. a removed "12:00" to "16:00" adds "13:00"
            // to "16:00".
            for (int k = m_TimeDictionary[tstime]; k < m_TimeDictionary[tetime]; k++)
            {
                if (k < 24)
                {
                    if (!lastSession.cmbEndSession.Items.Contains(k + ":00"))
                        lastSession.cmbEndSession.Items.Add(k + ":00");
                }
                else
                {
                    if (!lastSession.cmbEndSession.Items.Contains("0" + (k - 24) + ":00"))
                        lastSession.cmbEndSession.Items.Add("0" + (k - 24) + ":00");
                }
            }
            // The session before it gets the range one hour earlier, so it includes the removed
            // start itself: "12:00" to "16:00" in the same example.
            spesion = stackSession.Children[stackSession.Children.Count - 2] as DaypartingMinutesSessionUserControl;
            for (int i = m_TimeDictionary[tstime] - 1; i < m_TimeDictionary[tetime]; i++)
            {
                if (i < 24)
                {
                    if (!spesion.cmbEndSession.Items.Contains(i + ":00"))
                        spesion.cmbEndSession.Items.Add(i + ":00");
                }
                else
                {
                    if (!spesion.cmbEndSession.Items.Contains("0" + (i - 24) + ":00"))
                        spesion.cmbEndSession.Items.Add("0" + (i - 24) + ":00");
                }
            }
            // Selecting the last end under the guard lets the new last session close the day
            // without timeChange reacting.
            CCBool = false;
            lastSession.cmbEndSession.SelectedIndex = lastSession.cmbEndSession.Items.Count - 1;
            CCBool = true;
        }

        #endregion

        #endregion
        #region 休息送时控制
        /// <summary>
        /// 选择时启用休息送时控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HasServerClick(object sender, RoutedEventArgs e)
        {
            // Grows the control by the panel's height, and UnHasServerClick shrinks it by the same
            // amount, so the two must alternate to keep the height right. Whole-day fee mode is
            // checked as the default.
            stackServer.Visibility = Visibility.Visible;
            this.Height += stackServer.Height;
            //1. 触发选择全天按钮触发事件
            RBtnFull.IsChecked = true;
        }
        /// <summary>
        /// 不选时禁用休息送时控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnHasServerClick(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Collapsed;
            this.Height -= stackServer.Height;
        }
        #endregion
        #region 服务费下拉事件
        /// <summary>
        /// 下拉选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HstartSelect(object sender, SelectionChangedEventArgs e)
        {
            // A cleared start list raises this with no selection, which is ignored. Otherwise the
            // end offers the 24 hours after the start: "9:00" lists "10:00" to "23:00" and then
            // "00:00" to "09:00" of the next day, and the first is selected.
            if (cmbHStart.SelectedItem == null)
            {
                return;
            }
            cmbHEnd.Items.Clear();
            string hValue = cmbHStart.SelectedItem.ToString().Replace(":00", "").Trim();
            int iv = Convert.ToInt32(hValue) + 25;
            for (int i = Convert.ToInt32(hValue) + 1; i < iv; i++)
            {
                if (i < 24)
                    cmbHEnd.Items.Add(i + ":00");
                else
                    cmbHEnd.Items.Add("0" + (i - 24) + ":00");
            }
            cmbHEnd.SelectedIndex = 0;
        }
        /// <summary>
        ///  免费时长相关选择后改变下拉框选择值后续内容相关变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void freeChange(object sender, SelectionChangedEventArgs e)
        {
            // Non-free minutes start one above the free minutes; free 15 gives 16 to 60, with 16
            // selected. The label mirrors the free choice.
            if (cmbFreeM.SelectedItem == null)
            {
                return;
            }
            labelFreeM.Content = cmbFreeM.SelectedItem.ToString();
            cmbNoFreeM.Items.Clear();
            for (int i = Convert.ToInt32(cmbFreeM.SelectedItem) + 1; i <= 60; i++)
            {
                cmbNoFreeM.Items.Add(i);
            }
            cmbNoFreeM.SelectedIndex = 0;
        }
        /// <summary>
        /// 非免费时长
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void noFreeChange(object sender, SelectionChangedEventArgs e)
        {
            if (cmbNoFreeM.SelectedItem == null)
            {
                return;
            }
            labelNoFreeM.Content = cmbNoFreeM.SelectedItem.ToString();
        }
        #endregion
        #region save记录基础资料
        /// <summary>
        /// jfgz基础资料
        /// </summary>
        public base_time_rules m_jfgzModel = null;
        /// <summary>
        /// 计费规则实体
        /// </summary>
        public base_time_rules m_editJfgzModel = null;
        /// <summary>
        /// 服务费实体赋值
        /// </summary>
        public base_time_rules_fee fwfModel = null;
        /// <summary>
        /// 超出时间计费实体
        /// </summary>
        public base_time_rules_exceed_billing ccjfModel = new base_time_rules_exceed_billing();
        /// <summary>
        /// 时段实体
        /// </summary>
        public base_time_rules_session ccModel = new base_time_rules_session();
        /// <summary>
        /// 计费规则实体绑定pk
        /// </summary>
        public int jfgzModelPK = 0;
        /// <summary>
        /// 保存一分钟计费
        /// </summary>
        /// <returns>返回符合保存条件true否则false</returns>
        public bool Save(base_time_rules jfgzModel)
        {
            // Returns false without saving when JudgeEmpty finds a missing amount. m_jfgzModel
            // starts null and is written into here, so the caller must assign it first.
            if (JudgeEmpty())
            {
                return false;
            }
            m_jfgzModel.i_xs_fwf = checkBoxService.IsChecked == true ? 1 : 0;
            m_jfgzModel.i_jfgz_type = 3;
            m_jfgzModel.i_fsdjf_type = 2;
            m_jfgzModel.i_fz_mfz = (int)zenrarenMin.InputValue;
            m_jfgzModel.f_fz_mfz_money = zenrarenMinMoney.InputValue;
            //基础计费类型中添加信息
            if (jfgzModel != null)
            {
                // A passed rule means editing: its pk is copied and that row updated. Otherwise
                // AddTimeRules inserts the row, and its return value becomes jfgzModelPK. Either
                // way the key must be set before the saves below, which all link to it.
                m_jfgzModel.pk = jfgzModel.pk;
                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);
                jfgzModelPK = m_jfgzModel.pk;
            }
            else
            {
                jfgzModelPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);
            }
            // Sessions, overflow billing and service fee are added as new rows. The success
            // message and log follow only after all three calls return.
            SaveSession();
            SaveConsumeSelect();
            //保存服务费
            SetService();
            MessageBoxHelper.INFO("分时段计费规则保存成功！");
            string strLog = "保存了分时段计费规则";
            // A new rule logs the model's name, an edit logs the passed rule's name.
            if (jfgzModel == null)
            {
                strLog = string.Format("添加分时段计费规则,计费规则名：{0}", m_jfgzModel.v_name);
            }
            else
            {
                strLog = string.Format("添加分时段计费规则,计费规则名：{0}", jfgzModel.v_name);
            }
            SystemLogger.InsertLoggerToSystem("分时段计费规则", strLog);
            return true;
        }
        /// <summary>
        /// 验证时段价格是否为空
        /// </summary>
        /// <returns>返回是否为空true存在false不存在</returns>
        public bool JudgeEmpty()
        {
            // Returns true, after showing a message, at the first gap found: any session without
            // an amount, or an empty amount for the chosen mode while the service fee is on. False
            // lets saving go on.
            DaypartingMinutesSessionUserControl ctrl = null;
            foreach (var Item in stackSession.Children)
            {
                ctrl = Item as DaypartingMinutesSessionUserControl;
                if (ctrl != null)
                {

                    if (string.IsNullOrEmpty(ctrl.txtSessionMoney.Text))
                    {
                        MessageBoxHelper.INFO("请输入计费金额！");
                        return true;
                    }
                }
            }

            if (checkBoxService.IsChecked == true && RBtnFull.IsChecked == true && txtFullMY.Text == string.Empty)
            {
                MessageBoxHelper.INFO("请输入金额信息！");
                return true;
            }
            if (checkBoxService.IsChecked == true && RBtnEH.IsChecked == true && txtEHY.Text == string.Empty)
            {
                MessageBoxHelper.INFO("请输入金额信息！");
                return true;

            }
            return false;
        }

        /// <summary>
        /// 时段计费Save实体值
        /// </summary>
        private void SaveSession()
        {
            // One entity is filled and passed to AddTimeSession for each session child. Slots are
            // stored as the dictionary value minus 1, an hour on a 0–47 scale: "8:00" → 8 and
            // "08:00" → 32. Sessions whose start or end text isn't a dictionary key are skipped.
            base_time_rules_session ctrl = new base_time_rules_session();
            DaypartingMinutesSessionUserControl tsctrl = null;
            foreach (var Item in stackSession.Children)
            {
                tsctrl = Item as DaypartingMinutesSessionUserControl;
                if (tsctrl != null)
                {
                    if (m_TimeDictionary.ContainsKey(tsctrl.cmbStartSession.Text) && m_TimeDictionary.ContainsKey(tsctrl.cmbEndSession.Text))
                    {
                        ctrl.i_start = m_TimeDictionary[tsctrl.cmbStartSession.Text] - 1;
                        ctrl.i_end = m_TimeDictionary[tsctrl.cmbEndSession.Text] - 1;
                        ctrl.i_cclx = 3;
                        ctrl.i_fzd = Convert.ToInt32(tsctrl.cmbEndMinutes.Text);
                        ctrl.f_fzd_money = tsctrl.txtSessionMoney.InputValue;
                        ctrl.i_jfgz_type = 3;
                        ctrl.i_jfgz_pk = jfgzModelPK;
                        TimeRulesManager.Instance.AddTimeSession(ctrl);
                    }

                }
            }
        }
        /// <summary>
        /// 超出时间计费下拉框
        /// </summary>
        private void SaveConsumeSelect()
        {
            // Writes one overflow-billing row for the rule from cmbmix and txtMinMoney.
            // decimal.Parse throws FormatException when the amount text isn't a number, and by
            // then the rule and sessions are already saved.
            base_time_rules_exceed_billing ccjfctrl = new base_time_rules_exceed_billing();
            ccjfctrl.i_jfgz_pk = jfgzModelPK;
            ccjfctrl.i_cc_lx = 0;
            ccjfctrl.i_cc_fzn = Convert.ToInt32(cmbmix.Text);
            ccjfctrl.f_cc_fzn_mfz_money = decimal.Parse(txtMinMoney.Text);
            ccjfctrl.i_jfgz_type = 3;
            ccjfctrl.i_fsdjf_type = 2;
            TimeRulesManager.Instance.AddTimeExceedBilling(ccjfctrl);
        }
        /// <summary>
        /// 服务费保存
        /// </summary>
        public void SetService()
        {
            // Nothing is stored unless the service-fee box is ticked.
            if (checkBoxService.IsChecked == true)
            {
                base_time_rules_fee fwfctrl = new base_time_rules_fee();
                fwfctrl.i_jfgz_pk = jfgzModelPK;
                fwfctrl.i_jfgz_type = 3;
                fwfctrl.i_fsdjf_type = 2;
                // The hour is the text with ":00" removed. A next-day end, shown with a leading
                // "0" such as "02:00", gets 24 added.
                fwfctrl.i_fwf_start = Convert.ToInt32(Regex.Replace(cmbHStart.Text, @":00", ""));
                // The "24:00" offered by InitTime doesn't start with 0 and is stored as 24.
                if (cmbHEnd.Text.StartsWith("0"))
                {
                    fwfctrl.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @":00", "")) + 24;
                }
                else
                {
                    fwfctrl.i_fwf_end = Convert.ToInt32(Regex.Replace(cmbHEnd.Text, @":00", ""));
                }
                //选择计费方式 0 全天计费，1分段计费
                if (RBtnFull.IsChecked == true)
                {
                    // Whole-day mode stores the minutes from cmbFullM and the amount from
                    // txtFullMY.
                    fwfctrl.i_fwf_lx = 0;
                    fwfctrl.i_fwf_mmfz = Convert.ToInt32(cmbFullM.Text);
                    fwfctrl.f_fwf_mmfz_money = decimal.Parse(txtFullMY.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(fwfctrl);
                }
                if (RBtnEH.IsChecked == true)
                {
                    // Segmented mode stores the amount from txtEHY with the free, non-free and
                    // step minutes. The two radio buttons are tested separately, so a row is added
                    // for each one that is checked.
                    fwfctrl.i_fwf_lx = 1;
                    fwfctrl.f_fwf_mxs_money = decimal.Parse(txtEHY.Text);
                    fwfctrl.i_fwf_fz_start = Convert.ToInt32(cmbFreeM.Text);
                    fwfctrl.i_fwf_fz_end = Convert.ToInt32(cmbNoFreeM.Text);
                    fwfctrl.i_fzjf = Convert.ToInt32(cmbNoFreeByM.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(fwfctrl);
                }
            }
        }
        #endregion
        #region 初始化绑定时间
        /// <summary>
        /// 新增时加载默认服务费时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults are loaded only for a new rule. For an edit, SetInfo calls InitTime itself
            // before filling in the stored values.
            if (m_editJfgzModel == null)
            {
                InitTime();
            }
        }
        /// <summary>
        ///绑定服务费时间
        /// </summary>
        private void InitTime()
        {
            try
            {
                // Start offers "0:00" to "23:00" and end offers "1:00" to "24:00", where index 7
                // selects "8:00". Minute combos hold 1 to 59, with 60 added to cmbFullM and
                // cmbNoFreeByM. Index 14 selects 15 and index 29 selects 30.
                RBtnFull.IsChecked = true;
                cmbHStart.Items.Clear();
                cmbHEnd.Items.Clear();
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i + ":00");
                    if (i > 0)
                    {
                        cmbHEnd.Items.Add(i + ":00");
                    }
                }
                cmbHEnd.Items.Add("24:00");
                cmbHStart.SelectedIndex = 0;
                cmbHEnd.SelectedIndex = 7;
                cmbFullM.Items.Clear();
                cmbFreeM.Items.Clear();
                cmbNoFreeM.Items.Clear();
                cmbNoFreeByM.Items.Clear();
                for (int i = 1; i < 60; i++)
                {
                    cmbFullM.Items.Add(i);
                    cmbFreeM.Items.Add(i);
                    cmbNoFreeByM.Items.Add(i);
                    cmbNoFreeM.Items.Add(i);
                }
                cmbNoFreeByM.Items.Add(60);
                cmbFullM.Items.Add(60);
                cmbNoFreeByM.Items.Add(60);
                cmbFullM.SelectedIndex = 14;
                cmbFreeM.SelectedIndex = 14;
                cmbNoFreeM.SelectedIndex = 14;
                cmbNoFreeByM.SelectedIndex = 29;
            }
            catch (Exception ex)
            {
                // Errors are logged with the inner exception's message when there is one, and are
                // not rethrown.
                string strMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(DaypartingMinutesBucketCtrl), "初始化计费CCT基础时间：" + strMsg, ex);
            }
        }
        #endregion
        #region 编辑页面
        /// <summary>
        /// 加载编辑数据到页面
        /// </summary>
        public void SetInfo()
        {
            // Does nothing without m_editJfgzModel. InitTime fills the combos first so stored
            // values can be selected. The service checkbox is set before setService, which fills
            // fields only while it is ticked.
            if (m_editJfgzModel == null)
            {
                return;
            }
            InitTime();
            checkBoxService.IsChecked = Convert.ToBoolean(m_editJfgzModel.i_xs_fwf);
            CCSEssionSetinfo();
            setService();
            setConsumeSelect();
            zenrarenMin.Text = m_editJfgzModel.i_fz_mfz.ToString();
            zenrarenMinMoney.Text = m_editJfgzModel.f_fz_mfz_money.ToString();
        }
        /// <summary>
        /// CCB计费方法编辑
        /// </summary>
        private void CCSEssionSetinfo()
        {
            // Stored rows go to the session children at the same indexes. Slot hours are turned
            // back into text, "H:00" below 24 and "0H:00" otherwise (32 → "08:00"), the reverse of
            // SaveSession. Children[i] throws if there are fewer children than rows. For added
            // sessions, setting cmbEndSession.SelectedItem raises timeChange, which can append the
            // next session before the loop reaches it.
            List<base_time_rules_session> sessionctrl = TimeRulesManager.Instance.getCCModelList(m_editJfgzModel.pk);
            if (sessionctrl.Count == 0)
            {
                return;
            }
            DaypartingMinutesSessionUserControl ctrl = null;
            for (var i = 0; i < sessionctrl.Count; i++)
            {
                ctrl = stackSession.Children[i] as DaypartingMinutesSessionUserControl;
                if (ctrl != null)
                {
                    ctrl.cmbStartSession.SelectedItem = sessionctrl[i].i_start < 24 ? sessionctrl[i].i_start + ":00" : "0" + (sessionctrl[i].i_start - 24) + ":00";
                    ctrl.cmbEndSession.SelectedItem = sessionctrl[i].i_end < 24 ? sessionctrl[i].i_end + ":00" : "0" + (sessionctrl[i].i_end - 24) + ":00";
                    ctrl.cmbEndMinutes.SelectedItem = sessionctrl[i].i_fzd;
                    ctrl.txtSessionMoney.Text = sessionctrl[i].f_fzd_money.ToString();
                }
            }
        }
        /// <summary>
        /// 编辑中超出时间计费信息
        /// </summary>
        public void setConsumeSelect()
        {
            // Only the first stored overflow row is shown; with none the defaults remain.
            List<base_time_rules_exceed_billing> ccjfctrl = TimeRulesManager.Instance.getCcjfModelList(m_editJfgzModel.pk);
            if (ccjfctrl.Count == 0)
            {
                return;
            }
            base_time_rules_exceed_billing sessionctrl = ccjfctrl[0];
            cmbmix.Text = sessionctrl.i_cc_fzn.ToString();
            txtMinMoney.Text = sessionctrl.f_cc_fzn_mfz_money.ToString();
        }
        /// <summary>
        /// 服务费信息编辑
        /// </summary>
        public void setService()
        {
            // Only the first fee row is used, and only when the service checkbox is already
            // ticked.
            List<base_time_rules_fee> fwfctrl = TimeRulesManager.Instance.getFwfModelList(m_editJfgzModel.pk);
            if (fwfctrl.Count == 0)
            {
                return;
            }
            base_time_rules_fee fwf_ctrl = fwfctrl[0];
            if (checkBoxService.IsChecked == true)
            {
                cmbHStart.Items.Clear();
                int a;
                // Start offers "0:00" to "23:00". End offers the hours after the start through
                // "23:00", then the next day's "00:00" to "023:00". A stored end of 24 or more
                // gets the leading-zero form: 26 → "02:00".
                for (int i = 0; i < 24; i++)
                {
                    cmbHStart.Items.Add(i + ":00");
                }
                a = fwf_ctrl.i_fwf_start.Value;
                cmbHStart.Text = Convert.ToString(a) + ":00";
                cmbHEnd.Items.Clear();
                for (int i = a + 1; i < 24; i++)
                {
                    cmbHEnd.Items.Add(i + ":00");
                }
                for (int i = 0; i < 24; i++)
                {
                    cmbHEnd.Items.Add("0" + i + ":00");
                }
                if (fwf_ctrl.i_fwf_end < 24)
                {
                    cmbHEnd.Text = Convert.ToString(fwf_ctrl.i_fwf_end) + ":00";
                }
                else
                {
                    cmbHEnd.Text = "0" + Convert.ToString((fwf_ctrl.i_fwf_end - 24)) + ":00";
                }
                // Mode 0 restores the whole-day fields; any other value restores the segmented
                // ones.
                if (fwf_ctrl.i_fwf_lx==0)
                {
                    RBtnFull.IsChecked = true;
                    cmbFullM.Text = Convert.ToString(fwf_ctrl.i_fwf_mmfz);
                    txtFullMY.Text = Convert.ToString(fwf_ctrl.f_fwf_mmfz_money);
                }
                else
                {
                    RBtnEH.IsChecked = true;
                    txtEHY.Text = Convert.ToString(fwf_ctrl.f_fwf_mxs_money);
                    cmbFreeM.Text = Convert.ToString(fwf_ctrl.i_fwf_fz_start);
                    cmbNoFreeM.Text = Convert.ToString(fwf_ctrl.i_fwf_fz_end);
                    cmbNoFreeByM.Text = Convert.ToString(fwf_ctrl.i_fzjf);
                }
            }
        }
        #endregion
        #region 超出时间计费
        /// <summary>
        /// 下拉选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbmixSelect(object sender, SelectionChangedEventArgs e)
        {
            LabelDotCmbmix.Content = string.Format("块分钟", cmbmix.SelectedIndex);
        }
        #endregion
    }
}
