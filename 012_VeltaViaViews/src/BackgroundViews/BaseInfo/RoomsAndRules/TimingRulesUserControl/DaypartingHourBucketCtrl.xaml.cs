/*
 * Edits an hourly, time-of-day billing rule: a chain of back-to-back hour sessions held in
 * stackSession, plus an overtime-consumption setting and an optional service fee, which it saves
 * to or loads from TimeRulesManager. Hours are shown as strings such as "7:00" or "次日7:00" and
 * turned into numbers through m_TimeDictionary, and every session end list is rebuilt from those
 * numbers. A change to one session's start or end flows on to its neighbours: the next session's
 * start follows the previous end, end lists stop 24 hours after the first session's start, and
 * sessions past that limit are removed. The shared isSelectChange flag is cleared while the code
 * refills combos itself, so those refills don't re-enter the handlers. Saving checks required
 * fields first, then writes the main rule to get jfgzModelPK before the session, overtime and fee
 * rows that refer to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Reflection;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// DaypartingHourBucketCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DaypartingHourBucketCtrl : UserControl
    {
        /// <summary>
        /// Maps each hour string to its hour index plus one: "0:00".."23:00" give 1..24 and
        /// "次日0:00".."次日23:00" give 25..48. Because of the +1, a loop that starts at a key's value
        /// and prints i + ":00" begins one hour after that key. For example, "7:00" is 8, so the
        /// first entry added is "8:00".
        /// </summary>
        public Dictionary<string, int> m_TimeDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Holds the end hour chosen most recently. addUIData uses it as the only start entry of
        /// the session it creates, and both callers of addUIData set it before the call.
        /// </summary>
        string selectTime = "7";

        /// <summary>
        /// Holds the session control created most recently by addUIData.
        /// </summary>
        DaypartingHourSessionUserControl ud;

        /// <summary>
        /// Re-entry guard. When it is false, the session handlers return or do nothing. Code sets
        /// it to false before it clears or refills session combos, so the SelectionChanged events
        /// raised by that work are ignored.
        /// </summary>
        bool isSelectChange = true;

        #region 数据修改编辑

        /// <summary>
        /// 新增时间规则模型
        /// </summary>
        public base_time_rules m_jfgzModel = null;

        /// <summary>
        /// 编辑时间规则模型
        /// </summary>
        public base_time_rules m_editJfgzModel = null;

        /// <summary>
        /// 时根服务费模型
        /// </summary>
        public base_time_rules_fee fwfModel = null;

        /// <summary>
        /// 超时计费模型
        /// </summary>
        public base_time_rules_exceed_billing ccjfModel = new base_time_rules_exceed_billing();

        /// <summary>
        /// 时间段模型
        /// </summary>
        public base_time_rules_session ccModel = new base_time_rules_session();

        /// <summary>
        /// 时根计费规则主键
        /// </summary>
        public int jfgzModelPK = 0;
        #endregion

        public DaypartingHourBucketCtrl()
        {
            InitializeComponent();
            // Fills the dictionary before any handler runs, because every session handler looks
            // hours up in it.
            addTimeData();
            // The delegates are set before loadTimeData, so any selection change raised while the
            // first session fills its combos already reaches the handlers here.
            sessionUserControl.delegateStartSessionSelectionChangedEvent = new DaypartingHourSessionUserControl.StartSessionSelectionChangedEvent(cmbStartSessions_SelectionChanged);
            sessionUserControl.delegateEndSessionSelectionChangedEvent = new DaypartingHourSessionUserControl.EndSessionSelectionChangedEvent(cmbEndSession_SelectionChanged);
            sessionUserControl.loadTimeData();
        }       

        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DaypartingHourBucketCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a new rule gets default values here. In edit mode SetInfo calls LoadInitialize
            // itself and then applies the stored data.
            if (m_editJfgzModel == null)
            {
                LoadInitialize();
            }
        }

        /// <summary>
        /// 页面控件初始化数据
        /// </summary>
        public void LoadInitialize()
        {
            try
            {
                //初始化单选按钮
                this.RBtnConsumeMin.IsChecked = true;
                // Checking these radio buttons can run their Checked handlers, which show panels
                // and change Height.
                this.RBtnFull.IsChecked = true;

                #region 加载时间段下拉框

                this.cmbHStart.Items.Clear();
                this.cmbHEnd.Items.Clear();

                // The start list holds 0:00 to 23:00. The end list skips 0:00, so each end entry
                // is one hour later than the start entry at the same index.
                for (int i = 0; i < 24; i++)
                {
                    this.cmbHStart.Items.Add(i+ ":00");

                    if (i > 0)
                    {
                        this.cmbHEnd.Items.Add(i + ":00");
                    }
                }

                // Ends the end list at midnight of the next day, giving 24 entries in total.
                this.cmbHEnd.Items.Add("次日0:00");

                this.cmbHStart.SelectedIndex = 0;
                // Index 7 in the end list is "8:00", because that list starts at "1:00".
                this.cmbHEnd.SelectedIndex = 7;

                #endregion

                #region 加载分钟时间

                this.cmbInM.Items.Clear();
                this.cmbBetweenM.Items.Clear();
                this.cmbByM.Items.Clear();
                this.cmbFullM.Items.Clear();
                this.cmbFreeM.Items.Clear();
                this.cmbNoFreeM.Items.Clear();
                this.cmbNoFreeByM.Items.Clear();

                // Minute choices run from 1 to 59. The three lists that follow also get 60.
                for (int i = 1; i < 60; i++)
                {
                    this.cmbInM.Items.Add(i);
                    this.cmbBetweenM.Items.Add(i);
                    this.cmbByM.Items.Add(i);
                    this.cmbFullM.Items.Add(i);
                    this.cmbFreeM.Items.Add(i);
                    this.cmbNoFreeByM.Items.Add(i);
                    this.cmbNoFreeM.Items.Add(i);
                }

                this.cmbByM.Items.Add(60);
                this.cmbFullM.Items.Add(60);
                this.cmbNoFreeByM.Items.Add(60);

                // Index 14 is 15 minutes and index 29 is 30 minutes, since every list starts at 1.
                this.cmbInM.SelectedIndex = 14;
                this.cmbBetweenM.SelectedIndex = 14;
                this.cmbByM.SelectedIndex = 29;
                this.cmbFullM.SelectedIndex = 14;
                this.cmbFreeM.SelectedIndex = 14;
                this.cmbNoFreeM.SelectedIndex = 14;
                this.cmbNoFreeByM.SelectedIndex = 29;

                #endregion
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the exception's
                // own message. The whole exception object is still passed to the log.
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "初始化失败:" + errMsg, ex);
            }
        }

        /// <summary>
        /// 获取时间段
        /// </summary>
        private void addTimeData()
        {
            // Index 0–23 gives same-day keys and 24–47 gives next-day keys, all with value
            // index+1. For example, i = 26 gives "次日2:00" → 27.
            for (int i = 0; i < 48; i++)
            {
                if (i < 24)
                {
                    m_TimeDictionary.Add(i + ":00", i + 1);
                }
                else
                {
                    m_TimeDictionary.Add("次日" + (i - 24) + ":00", i + 1);
                }
            }
        }

        /// <summary>
        /// 开始时间段改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbStartSessions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty branch, so nothing happens while the code itself is changing combos.
            if (isSelectChange == false)
            {
            }
            else
            {
                // With only one child there are no later sessions to adjust.
                if (this.stackSession.Children.Count > 1)
                {
                    // Stays false across the rebuilds below, so the end-change handlers don't
                    // react to the cleared or refilled lists.
                    isSelectChange = false;

                    DaypartingHourSessionUserControl ui = this.stackSession.Children[this.stackSession.Children.Count - 1] as DaypartingHourSessionUserControl;
                    string endTime = ui.cmbStartSession.Text;
                    // Checks whether the last session's start is still inside the 24-hour window
                    // that begins at the first session's new start. Example: new first start
                    // "9:00" (10) and last start "次日10:00" (35). Since 35 is not less than 34, the
                    // last session is removed.
                    if (m_TimeDictionary[endTime] < m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24)
                    {
                        ui.cmbEndSession.Items.Clear();
                        // Refills the last session's end list from one hour after its start up to
                        // exactly 24 hours after the first start, then selects the last entry.
                        for (int i = m_TimeDictionary[endTime]; i < m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24; i++)
                        {
                            if (i < 24)
                            {
                                ui.cmbEndSession.Items.Add(i + ":00");
                            }
                            else
                            {
                                ui.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                            }
                        }
                        if (ui.cmbEndSession.Items.Count > 0)
                        {
                            ui.cmbEndSession.SelectedIndex = ui.cmbEndSession.Items.Count - 1;
                        }

                        // Saves the current end and the last end entry before clearing, so the
                        // list can be rebuilt up to the same limit and the user's end restored.
                        string endSession = sessionUserControl.cmbEndSession.Text;
                        string sessionTime = sessionUserControl.cmbEndSession.Items[sessionUserControl.cmbEndSession.Items.Count - 1].ToString();
                        string startTime = sessionUserControl.cmbStartSession.SelectedItem.ToString();
                        isSelectChange = false;
                        sessionUserControl.cmbEndSession.Items.Clear();
                        // Rebuilds the first session's end list from one hour after the new start
                        // up to and including the old last entry.
                        for (int i = m_TimeDictionary[startTime]; i < m_TimeDictionary[sessionTime]; i++)
                        {
                            if (i < 24)
                            {
                                sessionUserControl.cmbEndSession.Items.Add(i + ":00");
                            }
                            else
                            {
                                sessionUserControl.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                            }
                        }
                        if (sessionUserControl.cmbEndSession.Items.Count > 0)
                        {
                            sessionUserControl.cmbEndSession.SelectedItem = endSession;
                        }
                        isSelectChange = true;
                    }
                    else
                    {
                        // The last session falls outside the window. It is removed and the Delete
                        // button moves up by the 45 pixels addUIData added.
                        DaypartingHourSessionUserControl tt = null;

                        tt = this.stackSession.Children[this.stackSession.Children.Count - 1] as DaypartingHourSessionUserControl;
                        this.stackSession.Children.Remove(tt);//移除最后一个
                        this.btnDelete.Margin = new Thickness(this.btnDelete.Margin.Left, this.btnDelete.Margin.Top - 45, this.btnDelete.Margin.Right, this.btnDelete.Margin.Bottom);
                        isSelectChange = true;
                        // Re-runs with the guard on, so each earlier session is checked in turn
                        // until one fits or only one child is left.
                        cmbStartSessions_SelectionChanged(sender, e);
                        isSelectChange = false;
                    }
                    isSelectChange = true;
                }
            }
        }

        /// <summary>
        /// 第一个时间段结束时间改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbEndSession_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared end list raises a change with no selection, and there is nothing to act
            // on.
            if (sessionUserControl.cmbEndSession.SelectedItem == null)
            {
                return;
            }
            if (isSelectChange == false)
            {
                return;
            }

            // Saved here so that a session created below starts at this end hour.
            selectTime = sessionUserControl.cmbEndSession.SelectedItem.ToString();//记录选择时间段值
            // Acts only when the first session spans less than 24 hours. For a 24-hour span only
            // selectTime changes.
            if (m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()] - m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] < 24)//判断选择时间段是否大于24小时
            {
                // When the child count equals the end combo's Tag, no following session exists
                // yet, so one is appended.
                if (this.stackSession.Children.Count == int.Parse(sessionUserControl.cmbEndSession.Tag.ToString()))//判断选择时间段 是否已经加入UI
                {
                    //UI不存在
                    addUIData();//创建UI
                    // Cuts the first session's start list down to its first (value − 1) entries.
                    // For example, end "10:00" (value 11) keeps 10 entries.
                    int removeIndex = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()] - 1;
                    while (removeIndex < sessionUserControl.cmbStartSession.Items.Count)//删除判断
                    {
                        sessionUserControl.cmbStartSession.Items.Remove(sessionUserControl.cmbStartSession.Items[removeIndex]);
                    }
                }
                else
                {
                    //UI存在
                    DaypartingHourSessionUserControl uiS = this.stackSession.Children[int.Parse(sessionUserControl.cmbStartSession.Tag.ToString())] as DaypartingHourSessionUserControl;

                    if (uiS != null)
                    {
                        // The following session's start list becomes just the new end hour, so the
                        // sessions stay back to back.
                        uiS.cmbStartSession.Items.Clear();
                        uiS.cmbStartSession.Items.Add(sessionUserControl.cmbEndSession.SelectedItem.ToString());
                        uiS.cmbStartSession.SelectedIndex = 0;
                    }

                    // Guard off while the next session's end list is cleared and refilled.
                    isSelectChange = false;

                    string endSession = uiS.cmbEndSession.Text;
                    string sessionTime = uiS.cmbEndSession.Items[uiS.cmbEndSession.Items.Count - 1].ToString();

                    uiS.cmbEndSession.Items.Clear();

                    // Refills the next session's end list from one hour after the new boundary up
                    // to its old last entry, then restores its previous end if that entry still
                    // exists.
                    for (int i = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()]; i < m_TimeDictionary[sessionTime]; i++)
                    {
                        if (i < 24)
                        {
                            uiS.cmbEndSession.Items.Add(i + ":00");
                        }
                        else
                        {
                            uiS.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                        }
                    }
                    if (uiS.cmbEndSession.Items.Count > 0)
                    {
                        uiS.cmbEndSession.SelectedItem = endSession;
                    }

                    isSelectChange = true;
                }
            }
        }

        /// <summary>
        /// 多个时间段开始时间改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbStartSessionue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 多个时间段结束时间改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbEndSessionue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events raised while the code itself is changing combos.
            if (isSelectChange == false)
            {
                return;
            }
            // The sender is the end combo of a session that addUIData added. Its Tag is the child
            // count at the moment it was created.
            FenteTia.Controls.ComboBoxs.ZenrarenComboBox cmb = (FenteTia.Controls.ComboBoxs.ZenrarenComboBox)sender;

            if (cmb.SelectedItem == null || cmb.SelectedItem.ToString() == "")
            {
                return;
            }

            // Used as the start of any session that addUIData creates next.
            selectTime = cmb.SelectedItem.ToString();//记录选择时间段值

            // Measures the span from the first session's start to this end hour. Under 24 hours
            // keeps or extends the chain; otherwise later sessions are removed.
            if (m_TimeDictionary[cmb.SelectedItem.ToString()] - m_TimeDictionary[sessionUserControl.cmbStartSession.Text] < 24)//判断选择时间段是否大于24小时
            {
                // The Tag equals the child count only when this session is the last one, so a new
                // session is appended after it.
                if (int.Parse(cmb.Tag.ToString()) == this.stackSession.Children.Count)//判断选择时间段 是否已经加入UI
                {
                    //UI不存在
                    addUIData();//创建UI

                    // Works on the child at Tag − 2, looked up after the new session was added.
                    DaypartingHourSessionUserControl uiS = this.stackSession.Children[int.Parse(cmb.Tag.ToString()) - 2] as DaypartingHourSessionUserControl;//获取UI
                    if (uiS != null)
                    {
                        string endSession = uiS.cmbEndSession.Items[0].ToString();//获取UI结束时间选择框值
                        List<string> times = new List<string>();
                        // Lists the hours after that child's first end entry up to and including
                        // the selected hour. Example: first entry "8:00" and selection "12:00"
                        // give 9–12, a count of 4.
                        for (int i = m_TimeDictionary[endSession]; i < m_TimeDictionary[cmb.SelectedItem.ToString()]; i++)//删除delete
                        {
                            if (i < 24)
                            {
                                times.Add(i + ":00");
                            }
                            else
                            {
                                times.Add("次日" + (i - 24) + ":00");
                            }
                        }
                        // Cuts that child's end list to the same count. With the example above it
                        // keeps four entries, 8:00 to 11:00.
                        int removeIndex = times.Count;
                        while (removeIndex < uiS.cmbEndSession.Items.Count)
                        {
                            uiS.cmbEndSession.Items.Remove(uiS.cmbEndSession.Items[removeIndex]);
                        }
                    }
                }
                else
                {
                    //UI存在
                    DaypartingHourSessionUserControl uiS = this.stackSession.Children[int.Parse(cmb.Tag.ToString()) - 2] as DaypartingHourSessionUserControl;//获取UI
                    if (uiS != null)
                    {
                        string endSession = uiS.cmbEndSession.Items[0].ToString();//获取UI结束时间选择框值
                        List<string> times = new List<string>();
                        for (int i = m_TimeDictionary[endSession]; i < m_TimeDictionary[cmb.SelectedItem.ToString()]; i++)//修改当前UI：当前UI结束时间选择框
                        {
                            if (i < 24)
                            {
                                times.Add(i + ":00");
                            }
                            else
                            {
                                times.Add("次日" + (i - 24) + ":00");
                            }
                        }
                        // Compares the new selection with the combo's Text. If the end moved
                        // later, entries from times are appended; otherwise the list is cut to
                        // times.Count, as in the branch above.
                        if (m_TimeDictionary[cmb.SelectedItem.ToString()] > m_TimeDictionary[cmb.Text])
                        {
                            // Appends times[i − 1] starting at the current item count, so entries
                            // already in the list are not added again.
                            for (int i = uiS.cmbEndSession.Items.Count; i < times.Count; i++)
                            {
                                uiS.cmbEndSession.Items.Add(times[i - 1]);
                            }
                        }
                        else
                        {
                            int removeIndex = times.Count;
                            while (removeIndex < uiS.cmbEndSession.Items.Count)
                            {
                                uiS.cmbEndSession.Items.Remove(uiS.cmbEndSession.Items[removeIndex]);
                            }
                        }

                    }

                    // The child at index Tag follows this session. Its start is set to the new end
                    // so no gap or overlap appears.
                    DaypartingHourSessionUserControl uii = this.stackSession.Children[int.Parse(cmb.Tag.ToString())] as DaypartingHourSessionUserControl;

                    if (uii != null)//获取UI
                    {
                        //修改当前UI：下一个UI
                        uii.cmbStartSession.Items.Clear();
                        uii.cmbStartSession.Items.Add(cmb.SelectedItem.ToString());
                        uii.cmbStartSession.SelectedIndex = 0;
                    }
                    //修改当前UI：下一个UI：下一个UI
                    isSelectChange = false;
                    string endSession1 = uii.cmbEndSession.Text;

                    string sessionTime = uii.cmbEndSession.Items[uii.cmbEndSession.Items.Count - 1].ToString();
                    uii.cmbEndSession.Items.Clear();
                    // Refills the following session's end list from one hour after the new
                    // boundary up to its old last entry, then restores its earlier end.
                    for (int i = m_TimeDictionary[cmb.SelectedItem.ToString()]; i < m_TimeDictionary[sessionTime]; i++)
                    {
                        if (i < 24)
                        {
                            uii.cmbEndSession.Items.Add(i + ":00");
                        }
                        else
                        {
                            uii.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                        }
                    }
                    if (uii.cmbEndSession.Items.Count > 0)
                    {
                        uii.cmbEndSession.SelectedItem = endSession1;
                    }
                    isSelectChange = true;
                }

            }
            else
            {
                // Removes a session only when this one is not the last. When it is the last,
                // nothing changes.
                if (int.Parse(cmb.Tag.ToString()) != this.stackSession.Children.Count)
                {
                    // Reads the last session's start and end before removing it, so that hour
                    // range can be given back to an earlier session.
                    DaypartingHourSessionUserControl ui = this.stackSession.Children[this.stackSession.Children.Count - 1] as DaypartingHourSessionUserControl;
                    string tt = ui.cmbStartSession.Text;
                    string tt1 = ui.cmbEndSession.Text;

                    this.stackSession.Children.RemoveAt(this.stackSession.Children.Count - 1);
                    this.btnDelete.Margin = new Thickness(this.btnDelete.Margin.Left, this.btnDelete.Margin.Top - 45, this.btnDelete.Margin.Right, this.btnDelete.Margin.Bottom);
                    // Index 0 is never extended here.
                    int prevIndex = int.Parse(cmb.Tag.ToString()) - 2;
                    if (prevIndex != 0)
                    {
                        DaypartingHourSessionUserControl us = this.stackSession.Children[prevIndex] as DaypartingHourSessionUserControl;
                        // Adds the hours after the removed start up to and including its end to
                        // the earlier session's end list.
                        for (int i = m_TimeDictionary[tt]; i < m_TimeDictionary[tt1]; i++)
                        {
                            if (i < 24)
                            {
                                us.cmbEndSession.Items.Add(i + ":00");
                            }
                            else
                            {
                                us.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 创建UI
        /// </summary>
        private void addUIData()
        {
            // Builds a new session control whose label number is one more than the current child
            // count.
            ud = new DaypartingHourSessionUserControl();
            ud.lbSession.Content = "时间段" + (this.stackSession.Children.Count + 1) + "：";

            ud.cmbStartSession.Items.Clear();
            ud.cmbStartSession.Items.Add(selectTime);
            // Tag is set to the child count after the add, which is the count the handlers compare
            // against to tell whether a session is last.
            ud.cmbStartSession.Tag = this.stackSession.Children.Count + 1;
            ud.cmbStartSession.SelectedIndex = 0;

            ud.cmbEndSession.Items.Clear();
            ud.cmbEndSession.Tag = this.stackSession.Children.Count + 1;
            // End choices start one hour after selectTime and reach exactly 24 hours past the
            // first session's start. Example: first start "7:00" (8) gives a limit of 32, so the
            // last entry is "次日7:00".
            for (int i = m_TimeDictionary[ud.cmbStartSession.Text]; i < m_TimeDictionary[sessionUserControl.cmbStartSession.Text] + 24; i++)
            {
                if (i < 24)
                {
                    ud.cmbEndSession.Items.Add(i + ":00");
                }
                else
                {
                    ud.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                }
            }

            if (ud.cmbEndSession.Items.Count > 0)
            {
                // Selects the latest possible end by default.
                ud.cmbEndSession.SelectedIndex = ud.cmbEndSession.Items.Count - 1;
            }

            this.stackSession.Children.Add(ud);
            // The Delete button moves down 45 pixels for every session after the first added one.
            // Removal code moves it up by the same amount.
            if (this.stackSession.Children.Count > 2)
            {
                this.btnDelete.Margin = new Thickness(this.btnDelete.Margin.Left, this.btnDelete.Margin.Top + 45, this.btnDelete.Margin.Right, this.btnDelete.Margin.Bottom);
            }

            // Handlers are attached after the initial selection, so building the control does not
            // fire the chaining logic.
            ud.cmbStartSession.SelectionChanged += new SelectionChangedEventHandler(cmbStartSessionue_SelectionChanged);
            ud.cmbEndSession.SelectionChanged += new SelectionChangedEventHandler(cmbEndSessionue_SelectionChanged);
        }

        /// <summary>
        /// 重置按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Guard off, so clearing and removing combos does not run the session handlers.
            isSelectChange = false;

            // Removes every child except index 0. The button shift is undone only for indexes
            // above 1, matching the shifts made in addUIData.
            for (int i = this.stackSession.Children.Count - 1; i > 0; i--)
            {
                this.stackSession.Children.RemoveAt(i);
                if (i > 1)
                {
                    this.btnDelete.Margin = new Thickness(this.btnDelete.Margin.Left, this.btnDelete.Margin.Top - 45, this.btnDelete.Margin.Right, this.btnDelete.Margin.Bottom);
                }
            }
            // Clears the first session's lists before loadTimeData refills them with the guard
            // back on.
            sessionUserControl.cmbStartSession.Items.Clear();
            sessionUserControl.cmbEndSession.Items.Clear();
            isSelectChange = true;
            sessionUserControl.loadTimeData();
        }

        /// <summary>
        /// 删除按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCut_Click(object sender, RoutedEventArgs e)
        {
            // A child count of two or less is refused with a warning.
            if (this.stackSession.Children.Count <= 2)
            {
                MessageBoxHelper.ShowWarningBox("请保留一个时间段", "提示");
            }
            else
            {
                // Saves the last session's start and end before removing it, so its hours can
                // return to the sessions before it.
                DaypartingHourSessionUserControl kk = this.stackSession.Children[this.stackSession.Children.Count - 1] as DaypartingHourSessionUserControl;
                string cutTime = kk.cmbStartSession.Text;
                string tt1 = kk.cmbEndSession.Text;
                isSelectChange = false;
                this.stackSession.Children.RemoveAt(this.stackSession.Children.Count - 1);
                isSelectChange = true;
                this.btnDelete.Margin = new Thickness(this.btnDelete.Margin.Left, this.btnDelete.Margin.Top - 45, this.btnDelete.Margin.Right, this.btnDelete.Margin.Bottom);

                DaypartingHourSessionUserControl ui = this.stackSession.Children[this.stackSession.Children.Count - 1] as DaypartingHourSessionUserControl;//前一个时间段控件
                // Adds the hours after the removed start up to and including its end to the new
                // last session's end list. Contains skips entries already there, and new ones go
                // at the end. Example: removed "14:00"–"18:00" adds 15:00–18:00.
                for (int i = m_TimeDictionary[cutTime]; i < m_TimeDictionary[tt1]; i++)
                {
                    if (i < 24)
                    {
                        if (!ui.cmbEndSession.Items.Contains(i + ":00"))
                        {
                            ui.cmbEndSession.Items.Add(i + ":00");
                        }
                    }
                    else
                    {
                        if (!ui.cmbEndSession.Items.Contains("次日" + (i - 24) + ":00"))
                        {
                            ui.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                        }
                    }
                }

                DaypartingHourSessionUserControl dd = this.stackSession.Children[this.stackSession.Children.Count - 2] as DaypartingHourSessionUserControl;//前两个时间段控件
                // The session before that one also gets the range, starting one hour earlier at
                // the removed start itself: 14:00–18:00 in the same example.
                for (int i = m_TimeDictionary[cutTime] - 1; i < m_TimeDictionary[tt1]; i++)
                {
                    if (i < 24)
                    {
                        if (!dd.cmbEndSession.Items.Contains(i + ":00"))
                        {
                            dd.cmbEndSession.Items.Add(i + ":00");
                        }
                    }
                    else
                    {
                        if (!dd.cmbEndSession.Items.Contains("次日" + (i - 24) + ":00"))
                        {
                            dd.cmbEndSession.Items.Add("次日" + (i - 24) + ":00");
                        }
                    }
                }

                // Selects the widest end for the new last session without running the handlers.
                isSelectChange = false;
                ui.cmbEndSession.SelectedIndex = ui.cmbEndSession.Items.Count - 1;
                isSelectChange = true;
            }

        }


        #region 分钟
        /// <summary>
        /// 暂时消费方式分钟选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RBtnConsumeMin_Checked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Visible;
            // Height grows by the panel's height here and shrinks by the same amount in the
            // Unchecked handler. The two must fire in pairs, or the control's height drifts.
            this.Height += stackConsume.Height;
        }

        /// <summary>
        /// 暂时消费方式区域选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RBtnConsumeArea_Unchecked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Collapsed;
            this.Height -= stackConsume.Height;
        }

        /// <summary>
        /// 消费区域内选择分钟发生改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbInM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbInM.SelectedItem == null)
                return;
            //整理数据
            if (this.cmbInM.SelectedItem != null)
            {
                this.labelInM.Content = this.cmbInM.SelectedItem.ToString();
                this.cmbBetweenM.Items.Clear();
                // The interval list starts one minute above the chosen minute and ends at 60. For
                // example, 15 gives 16–60, and 16 is selected.
                int jg = Convert.ToInt32(this.cmbInM.SelectedItem) + 1;
                for (int i = jg; i <= 60; i++)
                {
                    this.cmbBetweenM.Items.Add(i);
                }
            }
            this.cmbBetweenM.SelectedIndex = 0;
        }

        /// <summary>
        /// 消费区域内间隔分钟发生改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbBetweenM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbBetweenM.SelectedItem == null)
                return;
            // Copies the chosen interval into its label.
            this.labelByM.Content = this.cmbBetweenM.SelectedItem.ToString();
        }
        #endregion

        /// <summary>
        /// 选择服务费复选框值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxService_Checked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Visible;
            // Matches the Height reduction in checkBoxService_Unchecked.
            this.Height += stackServer.Height;
            // Turning the fee on always resets the fee type to the Full option.
            this.RBtnFull.IsChecked = true;
        }

        /// <summary>
        /// 取消选择服务费复选框值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxService_Unchecked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Collapsed;
            this.Height -= stackServer.Height;
        }

        /// <summary>
        /// 选择时间改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbHStart.SelectedItem == null)
                return;
            this.cmbHEnd.Items.Clear();

            string HStart = this.cmbHStart.SelectedItem.ToString().Replace(":00", "").Trim();

            // Builds 24 end hours starting one hour after the start. For example, start "20:00"
            // gives 21:00, 22:00, 23:00, then 次日0:00 to 次日20:00.
            int jg = Convert.ToInt32(HStart) + 25;
            for (int i = Convert.ToInt32(HStart) + 1; i < jg; i++)
            {
                if (i < 24)
                {
                    this.cmbHEnd.Items.Add(i + ":00");
                }
                else
                {
                    this.cmbHEnd.Items.Add("次日" + (i - 24) + ":00");
                }
            }
            // Selects the earliest end, which is one hour after the start.
            this.cmbHEnd.SelectedIndex = 0;
        }

        /// <summary>
        /// 免费分钟发生改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numberFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbFreeM.SelectedItem == null)
                return;

            this.labelFreeM.Content = this.cmbFreeM.SelectedItem.ToString();
            this.cmbNoFreeM.Items.Clear();
            // The non-free minute list starts one above the free minutes and runs to 60, the same
            // pattern as cmbInM.
            int jg = Convert.ToInt32(this.cmbFreeM.SelectedItem) + 1;
            for (int i = jg; i <= 60; i++)
            {
                this.cmbNoFreeM.Items.Add(i);
            }
            this.cmbNoFreeM.SelectedIndex = 0;
        }

        /// <summary>
        /// 不免费分钟发生改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numberNoFreeM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbNoFreeM.SelectedItem == null)
                return;

            this.labelNoFreeM.Content = this.cmbNoFreeM.SelectedItem.ToString(); ;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool getCourtTimeBucketCtrlValue(base_time_rules jfgzModel)
        {
            // JudgeEmpty returns true when a required field is blank; it has already shown a
            // message by then.
            if (JudgeEmpty()) //判断是否为空
                return false;

            #region 计费方式

            // Writes into the m_jfgzModel field, not the parameter, so m_jfgzModel must be set
            // before this is called.
            m_jfgzModel.i_xs_fwf = Convert.ToInt32((checkBoxService.IsChecked ?? false));
            m_jfgzModel.i_jfgz_type = 3;
            m_jfgzModel.i_fsdjf_type = 0;
            m_jfgzModel.i_fz_mfz = (int)zenrarenMin.InputValue;
            m_jfgzModel.f_fz_mfz_money = zenrarenMinMoney.InputValue;


            // A non-null parameter means an update that reuses its pk. Otherwise AddTimeRules
            // returns the new pk.
            if (jfgzModel != null)
            {
                m_jfgzModel.pk = jfgzModel.pk;
                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);
                jfgzModelPK = m_jfgzModel.pk;//时根计费pk主键   
            }
            else
            {
                jfgzModelPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);
            }

            #endregion

            // These run after the pk is known, because every session, overtime and fee row stores
            // jfgzModelPK.
            addSessionData();//时间段
            addConsumeSelect();//暂时消费收费
            addService();

            MessageBoxHelper.ShowBox("保存成功", "提示");

            string msg = "保存";
            // The log text uses the new model's name for an add and the parameter's name for an
            // update.
            if (jfgzModel == null)
            {
                msg = string.Format("修改时根计费规则 {0}", m_jfgzModel.v_name);
            }
            else
            {
                msg = string.Format("修改时根计费规则 {0}", jfgzModel.v_name);
            }
            // Returns true once all writes and the log entry have run. Failures from the manager
            // calls are not caught here.
            SystemLogger.InsertLoggerToSystem("计费规则", msg, 0);

            return true;
        }

        /// <summary>
        /// 判断文本框内容是否为空，为空提示
        /// </summary>
        /// <returns></returns>
        public bool JudgeEmpty()
        {
            DaypartingHourSessionUserControl ui = null;
            // Every session needs a charge. The first blank one stops the check.
            foreach (UIElement Xylel in this.stackSession.Children)//遍历时间段 判断是否为空
            {
                ui = Xylel as DaypartingHourSessionUserControl;

                if (ui != null && string.IsNullOrEmpty(ui.txtSessionMoney.Text))
                {
                    MessageBoxHelper.ShowBox("时间段扣费[元]不能为空", "提示");
                    return true;
                }
            }

            // When the service fee is on, the amount box for the selected fee type must not be
            // empty.
            if ((checkBoxService.IsChecked ?? false) && (RBtnFull.IsChecked ?? false) && this.txtFullMY.Text == string.Empty)//判断时根计费底数单选按钮 填写文本框是否为空
            {
                MessageBoxHelper.ShowBox("元不能为空", "提示");
                return true;
            }
            else if ((checkBoxService.IsChecked ?? false) && (RBtnEH.IsChecked ?? false) && this.txtEHY.Text == string.Empty)//判断时根计费免底数单选按钮 填写文本框是否为空
            {
                MessageBoxHelper.ShowBox("元不能为空", "提示");
                return true;
            }

            // False means every required field has a value.
            return false;
        }

        /// <summary>
        /// 添加时间段
        /// </summary>
        private void addSessionData()
        {
            // A single model object is filled and passed to AddTimeSession for each session.
            base_time_rules_session model = new base_time_rules_session();

            DaypartingHourSessionUserControl ui = null;
            foreach (UIElement Xylel in this.stackSession.Children)
            {
                ui = Xylel as DaypartingHourSessionUserControl;
                if (ui == null)
                {
                    continue;
                }

                // Skips a session whose start or end text is not a dictionary key.
                if (m_TimeDictionary.ContainsKey(ui.cmbStartSession.Text) && m_TimeDictionary.ContainsKey(ui.cmbEndSession.Text))
                {
                    // Stores hour indexes (dictionary value − 1), so "次日2:00" is saved as 26.
                    // setSessionData turns those numbers back into strings.
                    model.i_start = m_TimeDictionary[ui.cmbStartSession.Text] - 1;
                    model.i_end = m_TimeDictionary[ui.cmbEndSession.Text] - 1;
                    model.i_cclx = 1;
                    model.f_mxs_money = ui.txtSessionMoney.InputValue;
                    model.i_jfgz_type = 3;
                    model.i_jfgz_pk = jfgzModelPK;//时根计费规则pk主键

                    TimeRulesManager.Instance.AddTimeSession(model);
                }
            }
        }

        /// <summary>
        /// 添加服务费
        /// </summary>
        public void addService()
        {
            // Writes nothing when the service fee is off.
            if (checkBoxService.IsChecked ?? false)
            {
                base_time_rules_fee model = new base_time_rules_fee();
                model.i_jfgz_pk = jfgzModelPK;
                model.i_jfgz_type = 3;
                model.i_fsdjf_type = 0;

                //向数据库添加 时根计费开始小时
                model.i_fwf_start = Convert.ToInt32(System.Text.RegularExpressions.Regex.Replace(this.cmbHStart.Text, ":00", ""));
                //向数据库添加 时根计费结束小时
                if (this.cmbHEnd.Text.StartsWith("次日"))
                {
                    // A next-day end is stored as the hour plus 24, so "次日5:00" becomes 29.
                    // setService reverses this.
                    model.i_fwf_end = Convert.ToInt32(System.Text.RegularExpressions.Regex.Replace(this.cmbHEnd.Text, ":00", "").Replace("次日", "")) + 24;

                }
                else
                {
                    model.i_fwf_end = Convert.ToInt32(System.Text.RegularExpressions.Regex.Replace(this.cmbHEnd.Text, ":00", ""));
                }
                // These two checks are separate ifs, and each adds a fee row when its option is
                // checked.
                if (RBtnFull.IsChecked ?? false)//保底金额
                {
                    model.i_fwf_lx = 0;
                    model.i_fwf_mmfz = Convert.ToInt32(this.cmbFullM.Text);
                    model.f_fwf_mmfz_money = decimal.Parse(this.txtFullMY.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(model);

                }
                // The per-hour type stores the hourly amount and three minute settings: free
                // minutes, non-free minutes and the billing step.
                if (RBtnEH.IsChecked ?? false)//每小时
                {
                    model.i_fwf_lx = 1;
                    model.f_fwf_mxs_money = decimal.Parse(this.txtEHY.Text);
                    model.i_fwf_fz_start = Convert.ToInt32(this.cmbFreeM.Text);
                    model.i_fwf_fz_end = Convert.ToInt32(this.cmbNoFreeM.Text);
                    model.i_fzjf = Convert.ToInt32(this.cmbNoFreeByM.Text);
                    TimeRulesManager.Instance.AddTimeRulesFee(model);

                }
            }
        }

        /// <summary>
        /// 消费超时添加
        /// </summary>
        public void addConsumeSelect()
        {
            base_time_rules_exceed_billing model = new base_time_rules_exceed_billing();
            // The minute mode stores only its type. The area mode also stores the three minute
            // choices.
            if (RBtnConsumeMin.IsChecked ?? false)
            {
                model.i_cc_lx = 0;
                model.i_jfgz_pk = jfgzModelPK;
                model.i_jfgz_type = 3;
                model.i_fsdjf_type = 0;
                TimeRulesManager.Instance.AddTimeExceedBilling(model);
            }
            else
            {
                model.i_cc_lx = 1;
                model.i_jfgz_pk = jfgzModelPK;
                model.i_jfgz_type = 3;
                model.i_fsdjf_type = 0;
                model.i_ccfz_start = Convert.ToInt32(this.cmbInM.Text);
                model.i_ccfz_end = Convert.ToInt32(this.cmbBetweenM.Text);
                model.i_fzjf = Convert.ToInt32(this.cmbByM.Text);
                TimeRulesManager.Instance.AddTimeExceedBilling(model);
            }
        }

        /// <summary>
        /// 设置时间规则控件数据
        /// </summary>
        public void SetInfo()
        {
            #region 编辑数据载入
            // Does nothing unless an edit model has been set.
            if (m_editJfgzModel == null)
                return;
            #region 计费方式
            // Defaults and combo items are reloaded first, so the stored values assigned below can
            // match existing entries.
            LoadInitialize();
            // Must come before setService, which applies stored fee data only while this box is
            // checked.
            this.checkBoxService.IsChecked = Convert.ToBoolean(m_editJfgzModel.i_xs_fwf);
            setSessionData();
            setService();
            setConsumeSelect();
            this.zenrarenMin.Text = m_editJfgzModel.i_fz_mfz.ToString();
            this.zenrarenMinMoney.Text = m_editJfgzModel.f_fz_mfz_money.ToString();
            #endregion
            #endregion
        }

        /// <summary>
        /// 设置时间段数据(编辑)
        /// </summary>
        private void setSessionData()
        {
            // Each stored session row fills the child at the same index. Hours of 24 and above are
            // shown in the 次日 form.
            List<GarviTro.base_time_rules_session> ccModel = TimeRulesManager.Instance.getCCModelList(m_editJfgzModel.pk);
            if (ccModel.Count == 0)
                return;
            DaypartingHourSessionUserControl ui = null;
            for (int i = 0; i < ccModel.Count; i++)
            {
                // Only existing children are filled. A child that is not a session control is
                // skipped.
                ui = this.stackSession.Children[i] as DaypartingHourSessionUserControl;
                if (ui == null)
                {
                    continue;
                }
                else
                {
                    ui.cmbStartSession.SelectedItem = ccModel[i].i_start < 24 ? ccModel[i].i_start + ":00" : "次日" + (ccModel[i].i_start - 24) + ":00";
                    ui.cmbEndSession.SelectedItem = ccModel[i].i_end < 24 ? ccModel[i].i_end + ":00" : "次日" + (ccModel[i].i_end - 24) + ":00";

                    ui.txtSessionMoney.Text = ccModel[i].f_mxs_money.ToString();
                }
            }
        }

        /// <summary>
        /// 设置时根计费收费选择(编辑)
        /// </summary>
        public void setConsumeSelect()
        {
            // Only the first overtime row is used. With no rows, the defaults from LoadInitialize
            // stay.
            List<GarviTro.base_time_rules_exceed_billing> ccjfModel = TimeRulesManager.Instance.getCcjfModelList(m_editJfgzModel.pk);
            if (ccjfModel.Count == 0)
                return;
            GarviTro.base_time_rules_exceed_billing ccjf = ccjfModel[0];
            if (ccjf.i_cc_lx == 0)
            {
                RBtnConsumeMin.IsChecked = true;
            }
            else
            {
                RBtnConsumeArea.IsChecked = true;
                cmbInM.Text = Convert.ToString(ccjf.i_ccfz_start);
                cmbBetweenM.Text = Convert.ToString(ccjf.i_ccfz_end);
                cmbByM.Text = Convert.ToString(ccjf.i_fzjf);
            }
        }

        /// <summary>
        /// 设置服务费选择(编辑)
        /// </summary>
        public void setService()
        {
            // Only the first fee row is used.
            List<GarviTro.base_time_rules_fee> fwfModel = TimeRulesManager.Instance.getFwfModelList(m_editJfgzModel.pk);
            if (fwfModel.Count == 0)
                return;
            GarviTro.base_time_rules_fee fwfjf = fwfModel[0];
            if (checkBoxService.IsChecked ?? false)
            {
                this.cmbHStart.Items.Clear();
                this.cmbHEnd.Items.Clear();
                int HStart;
                // Rebuilds the start hours 0:00–23:00 so the stored start can be selected by text.
                for (int i = 0; i < 24; i++)
                {
                    this.cmbHStart.Items.Add(i + ":00");
                    this.cmbHEnd.Items.Add(i + ":00");
                }
                HStart = (int)fwfjf.i_fwf_start;
                this.cmbHStart.Text = Convert.ToString(HStart) + ":00";

                // The end list is rebuilt as the hours after the stored start through 23:00,
                // followed by all 24 next-day hours. For example, start 20 gives 21:00–23:00 and
                // then 次日0:00–次日23:00.
                this.cmbHEnd.Items.Clear();
                for (int i = HStart + 1; i < 24; i++)
                {
                    this.cmbHEnd.Items.Add(i + ":00");
                }
                for (int i = 0; i < 24; i++)
                {
                    this.cmbHEnd.Items.Add("次日" + i + ":00");
                }
                // Ends of 24 and above go back to the 次日 form, reversing addService.
                if (fwfjf.i_fwf_end < 24)
                    this.cmbHEnd.Text = Convert.ToString(fwfjf.i_fwf_end) + ":00";
                else
                    this.cmbHEnd.Text = "次日" + Convert.ToString(fwfjf.i_fwf_end - 24) + ":00";


                // Type 0 restores the Full fields and any other value restores the per-hour
                // fields. Each branch sets both radio buttons explicitly.
                if (fwfjf.i_fwf_lx == 0)
                {
                    this.RBtnEH.IsChecked = false;
                    this.RBtnFull.IsChecked = true;
                    this.cmbFullM.Text = Convert.ToString(fwfjf.i_fwf_mmfz);
                    this.txtFullMY.Text = Convert.ToString(fwfjf.f_fwf_mmfz_money);
                }
                else
                {
                    this.RBtnFull.IsChecked = false;
                    this.RBtnEH.IsChecked = true;
                    this.txtEHY.Text = Convert.ToString(fwfjf.f_fwf_mxs_money);
                    this.cmbFreeM.Text = Convert.ToString(fwfjf.i_fwf_fz_start);
                    this.cmbNoFreeM.Text = Convert.ToString(fwfjf.i_fwf_fz_end);
                    this.cmbNoFreeByM.Text = Convert.ToString(fwfjf.i_fzjf);
                }
            }
        }
    }
}
