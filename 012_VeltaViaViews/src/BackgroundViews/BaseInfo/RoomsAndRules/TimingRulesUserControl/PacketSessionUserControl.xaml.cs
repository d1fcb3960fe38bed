/*
 * A WPF panel for editing one billing rule, made of three parts: a growing list of hourly time
 * segments, an over-time charge, and an optional service fee. The first segment row sits in XAML.
 * When a row's end hour is set short of a full 24 hours from the first row's start, a new row is
 * appended that starts at that end hour. Every row's start and end combo box holds hour labels
 * that are looked up in m_TimeDictionary. The shared flag field stops the selection handlers from
 * running while code itself rewrites combo items. SetInfo fills the panel from stored records, and
 * getCourtTimeBucketCtrlValue validates the inputs and then saves the rule header, its segments,
 * the over-time record and the fee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// PacketSessionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PacketSessionUserControl : UserControl
    {
        #region 自定义成员
        /// <summary>
        /// 时间与序号对应字典
        /// </summary>
        public Dictionary<string, int> m_TimeDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Label that the next appended row uses as its start. The end-selection handlers overwrite
        /// it with the chosen end hour before they call AddSessionControl.
        /// </summary>
        string m_firstTime = "22:00";
        /// <summary>
        /// The row most recently created by AddSessionControl.
        /// </summary>
        SessionUserControl addcontrol = null;
        /// <summary>
        /// Re-entrancy guard. Code sets it to false while it clears or refills combo items, so the
        /// SelectionChanged events those changes raise return at once instead of cascading through
        /// the other rows.
        /// </summary>
        bool flag = true;
        #endregion

        #region 模型
        /// <summary>
        /// Header record filled and saved by getCourtTimeBucketCtrlValue. It is dereferenced there,
        /// so it must be assigned before that call.
        /// </summary>
        public base_time_rules m_jfgzModel;
        /// <summary>
        /// When this is set, Loaded skips LoadInitialize and SetInfo reads this rule's pk to load
        /// the stored segments, over-time charge and fee.
        /// </summary>
        public base_time_rules m_editJfgzModel;
        public base_time_rules_fee fwfModel = null;
        public base_time_rules_exceed_billing ccjfModel = new base_time_rules_exceed_billing();
        public base_time_rules_session ccModel = new base_time_rules_session();
        /// <summary>
        /// Key of the saved header. It is set in getCourtTimeBucketCtrlValue and stamped onto every
        /// segment, over-time and fee record, so it must be assigned before the Add*Model methods
        /// run.
        /// </summary>
        public int jfgzModelPK = 0;
        #endregion

        #region 构造函数
        public PacketSessionUserControl()
        {
            InitializeComponent();
            // The dictionary must be filled before any handler or AddSessionControl looks up hour
            // labels.
            InitDicitionary();

            // The first row raises these delegates instead of plain events, which lets this panel
            // adjust the rows added after it when the first row's start or end changes.
            sessionUserControl.delegateStartSessionSelectionChangedEvent = new SessionUserControl.StartSessionSelectionChangedEvent(StartSessionSelectionChangedHandler);
            sessionUserControl.delegateEndSessionSelectionChangedEvent = new SessionUserControl.EndSessionSelectionChangedEvent(EndSessionSelectionChangedHandler);
            sessionUserControl.loadTimeData();
        }
        #endregion

        #region 加载初始化
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_editJfgzModel == null)
            {
                // In edit mode this skips filling the minute and hour lists.
                LoadInitialize();
            }
        }
        /// <summary>
        /// 加载UI
        /// </summary>
        public void LoadInitialize()
        {
            // Fills the minute pickers and then the service-fee hour pickers. Both methods clear
            // the items first, so calling this again rebuilds the lists rather than duplicating
            // them.
            loadTimeItemSource();
            loadTimeItemSource2();
        }

        private void loadTimeItemSource()
        {
            try
            {
                CrossPeriodMinute.Items.Clear();
                IntervalExemptMinute.Items.Clear();
                IntervalToMinute.Items.Clear();
                IntervalPressMinute.Items.Clear();
                ServiceFullMinute.Items.Clear();
                ServiceExemptMinute.Items.Clear();
                ServiceToMinute.Items.Clear();
                ServicePressMinute.Items.Clear();
                // Minute pickers list 1 to 60. Assigning SelectedItem inside the loop only takes
                // effect once the boxed value has been added, and later passes set the same value
                // again, so after the loop the defaults are 30, 10 for the full-minute picker and
                // 15 for the exempt pickers.
                for (int i = 1; i <= 60; i++)
                {
                    CrossPeriodMinute.Items.Add(i);
                    CrossPeriodMinute.SelectedItem = 30;

                    IntervalToMinute.Items.Add(i);
                    IntervalToMinute.SelectedItem = 30;

                    IntervalPressMinute.Items.Add(i);
                    IntervalPressMinute.SelectedItem = 30;

                    ServiceFullMinute.Items.Add(i);
                    ServiceFullMinute.SelectedItem = 10;

                    ServiceToMinute.Items.Add(i);
                    ServiceToMinute.SelectedItem = 30;

                    ServicePressMinute.Items.Add(i);
                    ServicePressMinute.SelectedItem = 30;

                    // The exempt pickers stop at 59. Their handlers build the matching "to" list
                    // from exempt+1 to 60, so 60 would leave that list empty.
                    if (i == 60)
                    {
                        continue;
                    }
                    IntervalExemptMinute.Items.Add(i);
                    IntervalExemptMinute.SelectedItem = 15;

                    ServiceExemptMinute.Items.Add(i);
                    ServiceExemptMinute.SelectedItem = 15;
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message, together with the full exception.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "计时规则增时段出错：" + error, ex);
            }
        }

        private void loadTimeItemSource2()
        {
            try
            {
                ServiceSpot.Items.Clear();
                ServiceToSpot.Items.Clear();
                for (int i = 0; i < 24; i++)
                {
                    // Start hours run 0:00 to 23:00, and end hours run 1:00 to 23:00 plus a final
                    // "24:00", so an end is always later than the earliest start.
                    ServiceSpot.Items.Add(i.ToString() + ":" + "00");
                    if (i > 0)
                    {
                        ServiceToSpot.Items.Add(i.ToString() + ":" + "00");
                    }
                }
                ServiceToSpot.Items.Add("24:00");
                ServiceSpot.SelectedIndex = 0;
                // Index 7 of the end list is "8:00", because that list begins at "1:00".
                ServiceToSpot.SelectedIndex = 7;
            }
            catch (Exception ex)
            {
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "计时规则增时段出错：" + error, ex);
            }
        }
        /// <summary>
        /// 初始化下拉时间字典
        /// </summary>
        private void InitDicitionary()
        {
            // Maps hour labels to 1-based indexes: "0:00" to "23:00" become 1 to 24, and the
            // 次日-prefixed labels for hours 24 to 47 become 25 to 48. Stored hours are the index
            // minus 1. Because of that offset, a loop that starts at dict[start] and prints i as a
            // label begins one hour after start; for example dict["20:00"]=21 gives "21:00".
            for (var i = 0; i < 48; i++)
            {
                if (i < 24)
                {
                    m_TimeDictionary.Add(i.ToString() + ":" + "00", i + 1);
                }
                else
                {
                    m_TimeDictionary.Add("次日" + (i - 24).ToString() + ":" + "00", i + 1);
                }
            }
        }
        #endregion

        #region 时间段
        /// <summary>
        /// Runs when the first row's start hour changes. It re-bounds the last row's end choices
        /// and the first row's own end choices, and removes trailing rows that now fall 24 or more
        /// hours after the new start.
        /// </summary>
        private void StartSessionSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (!flag)
            {
                return;
            }
            // Only acts when rows exist beyond the first.
            if (stackSession.Children.Count > 1)
            {
                flag = false;
                SessionUserControl parent = stackSession.Children[stackSession.Children.Count - 1] as SessionUserControl;

                var LastchildItem = parent.cmbStartSession.Text;

                // Checks whether the last row still starts within 24 hours of the first row's
                // start. Example: first start "8:00" (9) gives a bound of 33, so a last start of
                // "20:00" (21) is kept.
                if ((m_TimeDictionary[LastchildItem] < //得到最后一个子集的开始时间
                   m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24))
                {
                    parent.cmbEndSession.Items.Clear();
                    // Rebuilds the last row's end list from one hour after its start up to the
                    // first start plus 24 hours. With the example above this is "21:00" through
                    // "次日8:00", and the last entry is then selected.
                    for (var i = m_TimeDictionary[LastchildItem]; i < //最后一个子集
                               m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()] + 24; i++)
                    {
                        if (i < 24)
                        {
                            parent.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                        }
                        else
                        {
                            parent.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                        }
                    }
                    //刷新条目
                    if (parent.cmbEndSession.Items.Count > 0)
                    {
                        parent.cmbEndSession.SelectedIndex = parent.cmbEndSession.Items.Count - 1;
                    }

                    // These three values must be read before the first row's end list is cleared.
                    // The old selection is restored afterwards, and the old last item is the upper
                    // bound of the rebuilt list.
                    var LastChildEndSession = sessionUserControl.cmbEndSession.Text;
                    var AfterLastChildEndSession = sessionUserControl.cmbEndSession.Items[sessionUserControl.cmbEndSession.Items.Count - 1].ToString();
                    var ThisChildStartSession = sessionUserControl.cmbStartSession.SelectedItem.ToString();

                    //防止结束时间选择事件触发
                    flag = false;
                    sessionUserControl.cmbEndSession.Items.Clear();
                    // Refills the first row's end list from one hour after its new start up to the
                    // same last label it had before.
                    for (var i = m_TimeDictionary[ThisChildStartSession]; i <  //以后一个子集的开始时间为起始刷新
                        m_TimeDictionary[AfterLastChildEndSession]; i++)
                    {
                        if (i < 24)
                        {
                            sessionUserControl.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                        }
                        else
                        {
                            sessionUserControl.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                        }
                    }
                    //刷新条目
                    if (sessionUserControl.cmbEndSession.Items.Count > 0)
                    {
                        // This puts back the earlier end choice. Because flag is false, doing so
                        // does not trigger EndSessionSelectionChangedHandler.
                        sessionUserControl.cmbEndSession.SelectedItem = LastChildEndSession;
                    }
                    flag = true;
                }
                else
                {
                    // The last row now lies a full day or more past the first start. It is
                    // removed, the delete button moves up one row height of 45, and the handler
                    // calls itself so the new last row is checked the same way.
                    SessionUserControl deleteControl = null;
                    deleteControl = stackSession.Children[stackSession.Children.Count - 1] as SessionUserControl;
                    stackSession.Children.Remove(deleteControl);
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                    flag = true;
                    StartSessionSelectionChangedHandler(sender, e);
                    flag = false;
                }
                flag = true;
            }
        }

        /// <summary>
        /// Runs when the first row's end hour changes. If the segment is shorter than 24 hours, it
        /// either appends a new row starting at that end or, when a next row already exists, moves
        /// that row's start to the new end.
        /// </summary>
        private void EndSessionSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (sessionUserControl.cmbEndSession.SelectedItem == null || !flag)
            {
                return;
            }

            // Remembered here so that AddSessionControl starts the next row at this end hour.
            m_firstTime = sessionUserControl.cmbEndSession.SelectedItem.ToString();

            if ((m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()] - //当前计费时长
                  m_TimeDictionary[sessionUserControl.cmbStartSession.SelectedItem.ToString()]) < 24)
            {
                // Compares the row count with the first row's end Tag. When they are equal there
                // is no row after the first yet, so one is appended.
                if (stackSession.Children.Count == int.Parse(sessionUserControl.cmbEndSession.Tag.ToString()))//只有一个子集的情况
                {
                    AddSessionControl();
                    // Trims the first row's start list so it keeps only its first (end index − 1)
                    // entries. For an end of "次日2:00" (27), 26 entries remain.
                    var LastChildStartSession = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()] - 1;
                    while (LastChildStartSession < sessionUserControl.cmbStartSession.Items.Count)
                    {
                        sessionUserControl.cmbStartSession.Items.Remove(sessionUserControl.cmbStartSession.Items[LastChildStartSession]);
                    }
                }
                else
                {
                    // The first row's start Tag is used as the child index of the row that follows
                    // it.
                    SessionUserControl sam = stackSession.Children[int.Parse(sessionUserControl.cmbStartSession.Tag.ToString())] as SessionUserControl;
                    if (sam != null)
                    {
                        sam.cmbStartSession.Items.Clear();
                        sam.cmbStartSession.Items.Add(sessionUserControl.cmbEndSession.SelectedItem.ToString());
                        sam.cmbStartSession.SelectedIndex = 0;
                    }
                    flag = false;
                    // The next row's current choice and last end option are captured before its
                    // list is cleared. The list is then refilled from one hour after the new start
                    // up to that last option, and the captured choice is selected again.
                    var LastChildEndSession = sam.cmbEndSession.Text;//最后一个子集的结束时间
                    var LastChildLastItem = sam.cmbEndSession.Items[sam.cmbEndSession.Items.Count - 1].ToString();

                    sam.cmbEndSession.Items.Clear();
                    for (var i = m_TimeDictionary[sessionUserControl.cmbEndSession.SelectedItem.ToString()]; i < m_TimeDictionary[LastChildLastItem]; i++)
                    {
                        if (i < 24)
                        {
                            sam.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                        }
                        else
                        {
                            sam.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                        }
                    }
                    if (sam.cmbEndSession.Items.Count > 0)
                    {
                        sam.cmbEndSession.SelectedItem = LastChildEndSession;
                    }
                    flag = true;
                }
            }
        }

        private void CmbStartSessionChildSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Attached to the end combo of each added row. cb's Tag is the row's 1-based position, so
        /// Children[Tag-2] is the row before it and Children[Tag] is the row after it.
        /// </summary>
        private void cmbStartSession_ChildSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!flag)
            {
                return;
            }
            else
            {
                ZenrarenComboBox cb = (ZenrarenComboBox)sender;
                if (cb.SelectedItem == null || cb.SelectedItem.ToString() == "")
                {
                    return;
                }

                m_firstTime = cb.SelectedItem.ToString();

                // Acts only while this row's end is less than 24 hours after the first row's
                // start. Otherwise the later rows are dropped in the else branch.
                if ((m_TimeDictionary[cb.SelectedItem.ToString()] - m_TimeDictionary[sessionUserControl.cmbStartSession.Text]) < 24)
                {
                    // The changed row is the last one, so a new row is appended after it, starting
                    // at its end.
                    if (int.Parse(cb.Tag.ToString()) == stackSession.Children.Count)//最后一个子集的情况
                    {
                        AddSessionControl();
                        SessionUserControl parent = stackSession.Children[int.Parse(cb.Tag.ToString()) - 2] as SessionUserControl;
                        if (parent != null)
                        {
                            // The previous row's first end option is used as the base. SessionList
                            // then holds as many labels as there are hours from that base up to
                            // this row's new end, and the previous row's end options are cut back
                            // to that count.
                            var ProStartSession = parent.cmbEndSession.Items[0].ToString();//上一个子集的结束
                            List<string> SessionList = new List<string>();
                            for (var i = m_TimeDictionary[ProStartSession]; i < m_TimeDictionary[cb.SelectedItem.ToString()]; i++)
                            {
                                if (i < 24)
                                {
                                    SessionList.Add(i.ToString() + ":" + "00");
                                }
                                else
                                {
                                    SessionList.Add("次日" + (i - 24).ToString() + ":" + "00");
                                }
                            }
                            var removeIndex = SessionList.Count;
                            while (removeIndex < parent.cmbEndSession.Items.Count)
                            {
                                parent.cmbEndSession.Items.Remove(parent.cmbEndSession.Items[removeIndex]);
                            }
                        }
                    }
                    else
                    {
                        SessionUserControl parent2 = stackSession.Children[int.Parse(cb.Tag.ToString()) - 2] as SessionUserControl;
                        if (parent2 != null)
                        {
                            var ProStartSession = parent2.cmbEndSession.Items[0].ToString();
                            List<string> SessionList = new List<string>();
                            for (var i = m_TimeDictionary[ProStartSession]; i < m_TimeDictionary[cb.SelectedItem.ToString()]; i++)
                            {
                                if (i < 24)
                                {
                                    SessionList.Add(i.ToString() + ":" + "00");
                                }
                                else
                                {
                                    SessionList.Add("次日" + (i - 24).ToString() + ":" + "00");
                                }
                            }
                            // Compares the new selection with cb.Text, which is treated as the
                            // earlier choice. When the end moves later, labels are appended to the
                            // previous row's end list, up to one short of SessionList's length;
                            // when it moves earlier, that list is trimmed to SessionList's length.
                            if (m_TimeDictionary[cb.SelectedItem.ToString()] > m_TimeDictionary[cb.Text])
                            {
                                for (var i = parent2.cmbEndSession.Items.Count; i < SessionList.Count - 1; i++)
                                {
                                    parent2.cmbEndSession.Items.Add(SessionList[i]);
                                }
                            }
                            else
                            {
                                var removeIndex = SessionList.Count;
                                while (removeIndex < parent2.cmbEndSession.Items.Count)
                                {
                                    parent2.cmbEndSession.Items.Remove(parent2.cmbEndSession.Items[removeIndex]);
                                }
                            }
                        }
                        // The row after this one is given a start equal to the new end, and its
                        // end list is rebuilt under flag=false in the same way as in
                        // EndSessionSelectionChangedHandler.
                        SessionUserControl parent = stackSession.Children[int.Parse(cb.Tag.ToString())] as SessionUserControl;
                        if (parent != null)
                        {
                            parent.cmbStartSession.Items.Clear();
                            parent.cmbStartSession.Items.Add(cb.SelectedItem.ToString());
                            parent.cmbStartSession.SelectedIndex = 0;
                        }
                        flag = false;
                        var LastChildEndSession = parent.cmbEndSession.Text;//最后一个子集的结束时间
                        var LastChildLastItem = parent.cmbEndSession.Items[parent.cmbEndSession.Items.Count - 1].ToString();
                        parent.cmbEndSession.Items.Clear();
                        for (var i = m_TimeDictionary[cb.SelectedItem.ToString()]; i < m_TimeDictionary[LastChildLastItem]; i++)
                        {
                            if (i < 24)
                            {
                                parent.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                            }
                            else
                            {
                                parent.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                            }
                        }
                        if (parent.cmbEndSession.Items.Count > 0)
                        {
                            parent.cmbEndSession.SelectedItem = LastChildEndSession;
                        }

                        flag = true;
                    }
                }
                else
                {
                    // The end now reaches 24 hours or more. If this is not the last row, the last
                    // row is removed and its start-to-end hour range is appended to the end list
                    // of the row at index Tag-2, unless that index is 0.
                    if (!(int.Parse(cb.Tag.ToString()) == stackSession.Children.Count))//非最后一个子集的情况
                    {
                        SessionUserControl parent = stackSession.Children[stackSession.Children.Count - 1] as SessionUserControl;
                        var StartSession = parent.cmbStartSession.Text;
                        var EndSession = parent.cmbEndSession.Text;

                        stackSession.Children.RemoveAt(stackSession.Children.Count - 1);
                        btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);

                        var v = int.Parse(cb.Tag.ToString()) - 2;
                        if (v != 0)
                        {
                            SessionUserControl ParentEnd = stackSession.Children[v] as SessionUserControl;
                            for (var i = m_TimeDictionary[StartSession]; i <
                                        m_TimeDictionary[EndSession]; i++)
                            {
                                if (i < 24)
                                {
                                    ParentEnd.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                                }
                                else
                                {
                                    ParentEnd.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 添加时间段控件
        /// </summary>
        private void AddSessionControl()
        {
            addcontrol = new SessionUserControl();
            // The new row is numbered count+1, and both of its combos get the same Tag. This is
            // the 1-based position that the selection handlers use to find their neighbouring
            // rows.
            addcontrol.lbSession.Content = "时间段" + (stackSession.Children.Count + 1) + ":";
            addcontrol.cmbStartSession.Items.Clear();
            addcontrol.cmbStartSession.Items.Add(m_firstTime);//目前最后一个子集结束时间

            addcontrol.cmbStartSession.Tag = stackSession.Children.Count + 1;
            addcontrol.cmbStartSession.SelectedIndex = 0;

            addcontrol.cmbEndSession.Items.Clear();
            addcontrol.cmbEndSession.Tag = stackSession.Children.Count + 1;
            // End options run from one hour after the new start to the first row's start plus 24
            // hours. For example, with a first start of "8:00" (9) and a new start of "14:00"
            // (15), the options are "15:00" through "次日8:00", and the last one is selected.
            for (var i = m_TimeDictionary[addcontrol.cmbStartSession.Text]; i < m_TimeDictionary[sessionUserControl.cmbStartSession.Text] + 24; i++)
            {
                if (i < 24)
                {
                    addcontrol.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                }
                else
                {
                    addcontrol.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                }
            }
            if (addcontrol.cmbEndSession.Items.Count > 0)
            {
                addcontrol.cmbEndSession.SelectedIndex = addcontrol.cmbEndSession.Items.Count - 1;
            }

            stackSession.Children.Add(addcontrol);
            // With more than two children, the delete button moves down one row height.
            // btnDelete_Click and the reset button reverse this shift.
            if (stackSession.Children.Count > 2)
            {
                btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top + 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
            }
            // The handlers are attached only after the initial selections have been set, so
            // building the row does not trigger them.
            addcontrol.cmbStartSession.SelectionChanged += CmbStartSessionChildSelectionChangedHandler;
            addcontrol.cmbEndSession.SelectionChanged += cmbStartSession_ChildSelectionChanged;
        }

        private void btnResetSession_Click(object sender, RoutedEventArgs e)
        {
            // Removes every row except the one at index 0. For each removed row with index above
            // 1, the button moves back up, which matches the shifts AddSessionControl made. The
            // first row's lists are then cleared and reloaded with flag turned back on.
            flag = false;
            for (int i = stackSession.Children.Count - 1; i > 0; i--)
            {
                stackSession.Children.RemoveAt(i);
                if (i > 1)
                {
                    btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);
                }
            }
            sessionUserControl.cmbStartSession.Items.Clear();
            sessionUserControl.cmbEndSession.Items.Clear();

            flag = true;
            sessionUserControl.loadTimeData();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Stops with a message when only the first two children remain.
            if (stackSession.Children.Count <= 2)
            {
                MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, "最后一条时段无法删除");
                return;
            }
            SessionUserControl OneLastItemControl = stackSession.Children[stackSession.Children.Count - 1] as SessionUserControl;
            // The removed row's start and end are read before removal, because they set the hour
            // range returned to the rows before it.
            var LastChildStartSession = OneLastItemControl.cmbStartSession.Text;//拿到最后一个子集的开始时间
            var LastChildEndSession = OneLastItemControl.cmbEndSession.Text;

            flag = false;
            stackSession.Children.RemoveAt(stackSession.Children.Count - 1);
            flag = true;
            btnDelete.Margin = new Thickness(btnDelete.Margin.Left, btnDelete.Margin.Top - 45, btnDelete.Margin.Right, btnDelete.Margin.Bottom);

            SessionUserControl TwoLastItemControl = stackSession.Children[stackSession.Children.Count - 1] as SessionUserControl;
            //选择上一个子集的结束时间
            for (var i = m_TimeDictionary[LastChildStartSession]; i < m_TimeDictionary[LastChildEndSession]; i++)
            {
                if (i < 24)
                {
                    if (!TwoLastItemControl.cmbEndSession.Items.Contains(i.ToString() + ":" + "00"))
                    {
                        TwoLastItemControl.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                    }
                }
                else
                {
                    if (!TwoLastItemControl.cmbEndSession.Items.Contains("次日" + (i - 24).ToString() + ":" + "00"))
                    {
                        TwoLastItemControl.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                    }
                }
            }
            SessionUserControl ThreeLastItemControl = stackSession.Children[stackSession.Children.Count - 2] as SessionUserControl;
            // Starting one index lower also gives the row before that the removed row's start
            // label itself, "14:00" in the example above.
            for (var i = m_TimeDictionary[LastChildStartSession] - 1; i < m_TimeDictionary[LastChildEndSession]; i++)//加一个给上一个子集
            {
                if (i < 24)
                {
                    if (!ThreeLastItemControl.cmbEndSession.Items.Contains(i.ToString() + ":" + "00"))
                    {
                        ThreeLastItemControl.cmbEndSession.Items.Add(i.ToString() + ":" + "00");
                    }
                }
                else
                {
                    if (!ThreeLastItemControl.cmbEndSession.Items.Contains("次日" + (i - 24).ToString() + ":" + "00"))
                    {
                        ThreeLastItemControl.cmbEndSession.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                    }
                }
            }
            // Selects the new last row's furthest end without triggering the cascade handlers.
            flag = false;
            TwoLastItemControl.cmbEndSession.SelectedIndex = TwoLastItemControl.cmbEndSession.Items.Count - 1;
            flag = true;
        }

        #endregion

        #region 时长超时收费

        private void CrossPeriodMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (CrossPeriodMinute.SelectedItem == null)
            {
                return;
            }
            // Shows the chosen minute in the label next to the picker.
            CrossPeriodlabel.Content = string.Format("第“{0}”分钟开始收费：", CrossPeriodMinute.SelectedItem.ToString());
        }

        private void CrossPeriodIntervalButton_Checked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Visible;
        }

        private void CrossPeriodIntervalButton_Unchecked(object sender, RoutedEventArgs e)
        {
            stackConsume.Visibility = Visibility.Collapsed;
        }

        private void IntervalExemptMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)//第X分钟开始计费：
        {
            if (IntervalExemptMinute.SelectedItem == null)
            {
                return;
            }
            IntervalExemptlabel.Content = string.Format("第“{0}”分钟开始计费：", IntervalExemptMinute.SelectedItem.ToString());

            // The "to" minute list is rebuilt to start after the exempt minute. For exempt 15 it
            // runs 16 to 60 and shows the "请选择" prompt. From 30 upwards its first entry is
            // selected; for exempt 45 that is 46.
            IntervalToMinute.Items.Clear();
            for (var i = int.Parse(IntervalExemptMinute.SelectedItem.ToString()) + 1; i <= 60; i++)
            {
                IntervalToMinute.Items.Add(i);
            }
            IntervalToMinute.Text = "请选择";
            if (int.Parse(IntervalExemptMinute.SelectedItem.ToString()) >= 30)
            {
                IntervalToMinute.SelectedIndex = 0;
            }
        }

        private void IntervalToMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IntervalToMinute.SelectedItem == null)
            {
                return;
            }
            IntervalTolabel.Content = string.Format("第“{0}”分钟开始计费：", IntervalToMinute.SelectedItem.ToString());
        }
        #endregion

        #region 自助计时服务费
        #region 切换UI
        private void checkBoxService_Checked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Visible;
            // Turning the service fee on defaults it to the full-minute mode.
            ServiceFullButton.IsChecked = true;
        }

        private void checkBoxService_Unchecked(object sender, RoutedEventArgs e)
        {
            stackServer.Visibility = Visibility.Collapsed;
        }
        #endregion

        private void ServiceSpot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServiceSpot.SelectedItem == null)
            {
                return;
            }
            ServiceToSpot.Items.Clear();

            // Takes the hour from an "H:00" label and offers end hours H+1 through H+24. For
            // "20:00" this gives "21:00" to "23:00", then "次日0:00" to "次日20:00", and the first
            // entry is selected.
            var firstTime = ServiceSpot.SelectedItem.ToString().Replace(":00", "").Trim();
            var count = Convert.ToInt32(firstTime) + 25;
            for (int i = Convert.ToInt32(firstTime) + 1; i < count; i++)
            {
                if (i < 24)
                {
                    ServiceToSpot.Items.Add(i.ToString() + ":" + "00");
                }
                else
                {
                    ServiceToSpot.Items.Add("次日" + (i - 24).ToString() + ":" + "00");
                }
            }
            ServiceToSpot.SelectedIndex = 0;
        }

        private void ServiceExemptMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServiceExemptMinute.SelectedItem == null)
            {
                return;
            }
            ServiceExemptlabel.Content = string.Format("第“{0}”分钟开始计费：", ServiceExemptMinute.SelectedItem.ToString());

            // Rebuilt in the same way as IntervalToMinute, from exempt+1 to 60, with an automatic
            // selection only when exempt is 30 or more.
            ServiceToMinute.Items.Clear();
            for (var i = int.Parse(ServiceExemptMinute.SelectedItem.ToString()) + 1; i <= 60; i++)
            {
                ServiceToMinute.Items.Add(i);
            }
            ServiceToMinute.Text = "请选择";
            if (int.Parse(ServiceExemptMinute.SelectedItem.ToString()) >= 30)
            {
                ServiceToMinute.SelectedIndex = 0;
            }
        }

        private void ServiceToMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServiceToMinute.SelectedItem == null)
            {
                return;
            }
            ServiceTolabel.Content = string.Format("第“{0}”分钟开始计费：", ServiceToMinute.SelectedItem.ToString());
        }
        #endregion

        #region 方法
        /// <summary>
        /// 判断控件是否有为空填写信息的情况
        /// </summary>
        /// <returns></returns>
        public bool JudgeEmpty()
        {

            // Returns true after showing one message for the first missing value it finds. It only
            // checks that fields are empty, so non-numeric text passes here and reaches the Parse
            // calls in the save methods.
            SessionUserControl control = null;

            // Every segment row must have a money value.
            foreach (var item in stackSession.Children)
            {
                control = item as SessionUserControl;
                if (control != null && string.IsNullOrEmpty(control.txtSessionMoney.Text))
                {
                    MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, string.Format("时间段费用不能为空"));
                    return true;
                }
            }

            // The amount fields are checked only for whichever over-time mode or service-fee mode
            // is selected.
            if (CrossPeriodMinuteButton.IsChecked.GetValueOrDefault() && CrossPeriodMinuteElement.Text == string.Empty)
            {
                MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, string.Format("下机"));
                return true;
            }
            else if (CrossPeriodIntervalButton.IsChecked.GetValueOrDefault() && IntervalElement.Text == string.Empty)
            {
                MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, string.Format("超时计费区间收费"));
                return true;
            }
            else if (checkBoxService.IsChecked.GetValueOrDefault() && ServiceFullButton.IsChecked.GetValueOrDefault() && ServiceFullElement.Text == string.Empty)
            {
                MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, string.Format("满分钟服务费"));
                return true;
            }
            else if (checkBoxService.IsChecked.GetValueOrDefault() && ServiceHourButton.IsChecked.GetValueOrDefault() && ServiceHourElement.Text == string.Empty)
            {
                MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, string.Format("上机每小时收费"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取时长收费页面控件值
        /// </summary>
        /// <param name="jfgzModel">计费规则模型</param>
        public bool getCourtTimeBucketCtrlValue(base_time_rules jfgzModel)
        {
            // Nothing is saved if validation fails. After that point the header is written first,
            // because its key must exist before the child records that reference it.
            if (JudgeEmpty())
            {
                return false;
            }
            m_jfgzModel.i_xs_fwf = Convert.ToInt32(checkBoxService.IsChecked.GetValueOrDefault());
            // Every record this panel saves carries type 2.
            m_jfgzModel.i_jfgz_type = 2;

            // A non-null argument means edit: its pk is copied onto m_jfgzModel and the rule is
            // updated. Otherwise a new rule is inserted and its returned key is kept.
            if (jfgzModel != null)
            {
                m_jfgzModel.pk = jfgzModel.pk;
                TimeRulesManager.Instance.UpdateTimeRules(m_jfgzModel);
                jfgzModelPK = m_jfgzModel.pk;
            }
            else
            {
                jfgzModelPK = TimeRulesManager.Instance.AddTimeRules(m_jfgzModel);
            }

            AddccModel();
            AddccjfModel();
            AddfwfModel();
            MessageBoxHelper.ShowGrowl(GrowlInfoBar.DefaultTokenName, string.Format("保存计费规则成功"));

            // The log text uses the argument's name when editing and the model's name when adding.
            var str = "计费规则保存或修改";
            if (jfgzModel == null)
            {
                str = string.Format(str + "为“{0}”", m_jfgzModel.v_name);
            }
            else
            {
                str = string.Format(str + "为“{0}”", jfgzModel.v_name);
            }
            SystemLogger.InsertLoggerToSystem(LogHelper.LogModule.BaseInfo, str, 0);
            return true;
        }
        /// <summary>
        /// 添加时段
        /// </summary>
        public void AddccModel()
        {
            var model = new base_time_rules_session();

            SessionUserControl control = null;

            // Writes one segment per row whose start and end texts are both dictionary keys; other
            // rows are skipped. Hours are stored as the index minus 1, so "次日2:00" becomes 26. A
            // single model object is reused for every row.
            foreach (var item in stackSession.Children)
            {
                control = item as SessionUserControl;

                if (control == null)
                    continue;
                if (m_TimeDictionary.ContainsKey(control.cmbStartSession.Text) && m_TimeDictionary.ContainsKey(control.cmbEndSession.Text))
                {
                    model.i_start = m_TimeDictionary[control.cmbStartSession.Text] - 1;
                    model.i_end = m_TimeDictionary[control.cmbEndSession.Text] - 1;
                    model.i_cclx = 0;
                    model.f_xsd_money = control.txtSessionMoney.InputValue;
                    model.i_jfgz_type = 2;
                    model.i_jfgz_pk = jfgzModelPK;

                    TimeRulesManager.Instance.AddTimeSession(model);
                }
            }

        }
        /// <summary>
        /// 添加超出计费
        /// </summary>
        public void AddccjfModel()
        {
            var model = new base_time_rules_exceed_billing();
            model.i_jfgz_pk = jfgzModelPK;

            // The over-time mode is 0, 1 or 2 depending on which button is checked. The checks run
            // in sequence, so if more than one were checked the last would win. A record is
            // written whichever mode is set.
            if (CrossPeriodExemptButton.IsChecked.GetValueOrDefault())
            {
                model.i_bc_cc_lx = 0;
                model.i_bc_fzn_free = Convert.ToInt32(CrossPeriodMinute.Text);
            }

            if (CrossPeriodMinuteButton.IsChecked.GetValueOrDefault())
            {
                model.i_bc_cc_lx = 1;
                // decimal.Parse throws on text that is not a number, and that would stop the save
                // after the header and segments were already written.
                model.f_cc_mxs_money = decimal.Parse(CrossPeriodMinuteElement.Text);
            }
            if (CrossPeriodIntervalButton.IsChecked.GetValueOrDefault())
            {
                model.i_bc_cc_lx = 2;
                model.f_bc_mxs_fzd_money = decimal.Parse(IntervalElement.Text);
                model.i_ccfz_start = Convert.ToInt32(IntervalExemptMinute.Text);
                model.i_ccfz_end = Convert.ToInt32(IntervalToMinute.Text);
                model.i_fzjf = Convert.ToInt32(IntervalPressMinute.Text);
            }

            model.i_jfgz_type = 2;

            TimeRulesManager.Instance.AddTimeExceedBilling(model);
        }
        /// <summary>
        /// 添加服务费
        /// </summary>
        public void AddfwfModel()
        {
            // Only an explicit false skips the fee record. The start and end are stored as hour
            // offsets the same way as the segments.
            if (checkBoxService.IsChecked == false)
            {
                return;
            }
            base_time_rules_fee model = new base_time_rules_fee();
            model.i_jfgz_pk = jfgzModelPK;
            model.i_fwf_start = m_TimeDictionary[ServiceSpot.Text] - 1;
            model.i_fwf_end = m_TimeDictionary[ServiceToSpot.Text] - 1;

            if (ServiceFullButton.IsChecked.GetValueOrDefault())
            {
                model.i_fwf_lx = 0;
                model.i_fwf_mmfz = Convert.ToInt32(ServiceFullMinute.Text);
                model.f_fwf_mmfz_money = Convert.ToDecimal(ServiceFullElement.Text);
            }
            if (ServiceHourButton.IsChecked.GetValueOrDefault())
            {
                model.i_fwf_lx = 1;
                model.f_fwf_mxs_money = Convert.ToDecimal(ServiceHourElement.Text);
                model.i_fwf_fz_start = Convert.ToInt32(ServiceExemptMinute.Text);
                model.i_fwf_fz_end = Convert.ToInt32(ServiceToMinute.Text);
                model.i_fzjf = Convert.ToInt32(ServicePressMinute.Text);
            }
            model.i_jfgz_type = 2;

            TimeRulesManager.Instance.AddTimeRulesFee(model);
        }

        /// <summary>
        /// 设置信息
        /// </summary>
        public void SetInfo()
        {
            // Does nothing unless an edit model has been set.
            if (m_editJfgzModel == null)
            {
                return;
            }
            checkBoxService.IsChecked = Convert.ToBoolean(m_editJfgzModel.i_xs_fwf);

            SetSessionListInfo();
            SetProjectListInfo();
            SetServiceListInfo();
        }
        /// <summary>
        /// 计费时段
        /// </summary>
        private void SetSessionListInfo()
        {
            // The i-th stored segment is applied to the i-th child of stackSession, and stored
            // hours are turned back into labels. Selecting only works when the matching label is
            // already among that combo's items.
            var list = TimeRulesManager.Instance.getCCModelList(m_editJfgzModel.pk);
            if (list.Count == 0)
            {
                return;
            }
            SessionUserControl beginControl = null;
            for (int i = 0; i < list.Count; i++)
            {
                beginControl = stackSession.Children[i] as SessionUserControl;
                if (beginControl == null)
                {
                    continue;
                }
                beginControl.cmbStartSession.SelectedItem = list[i].i_start < 24 ? list[i].i_start.ToString() + ":" + "00" : "次日" + (list[i].i_start - 24).ToString() + ":" + "00";
                beginControl.cmbEndSession.SelectedItem = list[i].i_end < 24 ? list[i].i_end.ToString() + ":" + "00" : "次日" + (list[i].i_end - 24).ToString() + ":" + "00";
                beginControl.txtSessionMoney.Text = list[i].f_xsd_money.ToString();
            }
        }
        /// <summary>
        /// 计费项目
        /// </summary>
        private void SetProjectListInfo()
        {
            // Only the first over-time record is used, and its mode chooses which button and
            // fields are filled.
            var list = TimeRulesManager.Instance.getCcjfModelList(m_editJfgzModel.pk);
            if (list.Count == 0)
            {
                return;
            }
            if (list[0].i_bc_cc_lx == 0)//元/下机时间段
            {
                CrossPeriodExemptButton.IsChecked = true;
                CrossPeriodMinute.Text = list[0].i_bc_fzn_free.ToString();
            }
            else if (list[0].i_bc_cc_lx == 1)//元/分钟
            {
                CrossPeriodMinuteButton.IsChecked = true;
                CrossPeriodMinuteElement.Text = list[0].f_cc_mxs_money.ToString();
            }
            else if (list[0].i_bc_cc_lx == 2)//超出计费区间元
            {
                CrossPeriodIntervalButton.IsChecked = true;
                IntervalElement.Text = list[0].f_bc_mxs_fzd_money.ToString();
                IntervalExemptMinute.Text = list[0].i_ccfz_start.ToString();
                IntervalToMinute.Text = list[0].i_ccfz_end.ToString();
                IntervalPressMinute.Text = list[0].i_fzjf.ToString();
            }
        }
        /// <summary>
        /// 服务费
        /// </summary>
        private void SetServiceListInfo()
        {
            // Only the first fee record is used. Its presence turns the fee option on, whatever
            // the header flag said.
            var list = TimeRulesManager.Instance.getFwfModelList(m_editJfgzModel.pk);
            if (list.Count == 0)
            {
                return;
            }
            checkBoxService.IsChecked = true;
            ServiceSpot.Text = GetTimeText(list[0].i_fwf_start.Value);
            ServiceToSpot.Text = GetTimeText(list[0].i_fwf_end.Value);
            if (list[0].i_fwf_lx == 0)
            {
                ServiceFullButton.IsChecked = true;
                ServiceFullMinute.Text = list[0].i_fwf_mmfz.ToString();
                ServiceFullElement.Text = list[0].f_fwf_mmfz_money.ToString();
            }
            if (list[0].i_fwf_lx == 1)
            {
                ServiceHourButton.IsChecked = true;
                ServiceHourElement.Text = list[0].f_fwf_mxs_money.ToString();
                ServiceExemptMinute.Text = list[0].i_fwf_fz_start.ToString();
                ServiceToMinute.Text = list[0].i_fwf_fz_end.ToString();
                ServicePressMinute.Text = list[0].i_fzjf.ToString();
            }
        }
        /// <summary>
        /// 计时
        /// </summary>
        /// <param name="hour"></param>
        /// <returns></returns>
        private string GetTimeText(int hour)
        {
            // Reverse of m_TimeDictionary for stored 0-based hours. 30 gives "次日6:00", and any
            // value outside 0 to 47 gives an empty string. The table is rebuilt on every call.
            Dictionary<int, string> timeDictionary = new Dictionary<int, string>();
            for (var i = 0; i < 48; i++)
            {
                if (i < 24)
                {
                    timeDictionary.Add(i, i.ToString() + ":" + "00");
                }
                else
                {
                    timeDictionary.Add(i, "次日" + (i - 24).ToString() + ":" + "00");
                }
            }

            if (timeDictionary.ContainsKey(hour))
            {
                return timeDictionary[hour];
            }

            return string.Empty;
        }
        #endregion
    }
}
