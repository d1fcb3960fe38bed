/*
 * Shows a queue of hand-tag line-up entries and lets the signed-in staff member call, pause,
 * resume, delete and complete them. UpdateDateTime reloads the queue from BathCenterLineUpManager
 * every 5 seconds and after most actions. It keeps only entries whose hand tag is allowed for the
 * branch, and lists waiting or called entries ahead of paused ones. SelectBatnCenterModel is the
 * entry picked in the click popup, and SelectModel is the entry this window is serving. A 2-second
 * clock shows the time since SelectModel was called. Actions change the entry object, write it
 * through the manager and then reload, so the bound list is rebuilt from stored data rather than
 * edited in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Speech.Synthesis;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ListBoxs;
using FenteTia.Template;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.StaticVariables;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BathCenterLineUpManagement;
using GarviTro.BLL.FrontSettingManagement;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using GarviTro;
using System.Drawing.Imaging;
using QuaviNex.Common;
using FenteTia.Controls.ComboBoxs;

namespace VeltaVia.Views.FrontDeskViews.BathCenterLineUp
{
    /// <summary>
    /// AssistantEngineerWindow.xaml 的交互逻辑
    /// </summary>
    ///
    public partial class AssistantEngineerWindow : WindowBase
    {
        #region 属性


        /// <summary>
        /// Backing store for the bound queue; UpdateDateTime replaces the whole collection on each
        /// reload instead of adding or removing items.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<GarviTro.base_hand_line_up> _BathCenterLinesList = new ObservableCollection<base_hand_line_up>();

        /// <summary>
        /// The setter raises a change notification, so bindings pick up each new collection that a
        /// reload assigns.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<GarviTro.base_hand_line_up> BathCenterLinesList
        {
            get { return _BathCenterLinesList; }
            set
            {
                _BathCenterLinesList = value;
                base.OnPropertyChanged("BathCenterLinesList");
            }
        }

        /// <summary>
        /// Entry the popup buttons act on; it is set by clicking a queue item and restored by pk
        /// after each reload.
        /// </summary>
        private GarviTro.base_hand_line_up _SelectBatnCenterModel;

        public GarviTro.base_hand_line_up SelectBatnCenterModel
        {
            get { return _SelectBatnCenterModel; }
            set
            {
                _SelectBatnCenterModel = value;
                base.OnPropertyChanged("SelectBatnCenterModel");
            }
        }

        /// <summary>
        /// 选中的
        /// </summary>
        private base_hand_line_up SelectModel = null;
        /// <summary>
        /// Clock timer that refreshes txtTime every 2 seconds; handlers call timer.Start() without
        /// a null check, so it must already have been created by the load handler or
        /// UpdateDateTime.
        /// </summary>
        private DispatcherTimer timer = null;
        /// <summary>
        /// Created on first use in Speak and reused for later announcements.
        /// </summary>
        private SpeechSynthesizer speak = null;
        /// <summary>
        /// Popup position relative to the clicked panel; the mouse handler writes it before opening
        /// the popup, and MyPopupPlacement reads it.
        /// </summary>
        private Point ColumnPoint = new Point();
        /// <summary>
        /// Last clicked entry; a reload uses its pk to reselect the same entry in the new
        /// collection, or selects nothing if that entry is gone.
        /// </summary>
        private base_hand_line_up SelectPopItem = null;

        /// <summary>
        /// 刷新钟头序列
        /// </summary>
        private List<base_hand_line_up> EngineerManUpList = new List<base_hand_line_up>();
        /// <summary>
        /// 获取超时时间自动停钟
        /// </summary>
        private Int32 i_bath_center_outmoded_auto_stop = 0;
        /// <summary>
        /// 超时设置 单位：分钟
        /// </summary>
        private Int32 i_bath_center_outmoded_time = 3;
        #endregion

        #region 构造
        /// <summary>
        /// Resets every field to its default before InitializeComponent builds the XAML-defined
        /// controls.
        /// </summary>
        public AssistantEngineerWindow()
        {
            this.BathCenterLinesList = new ObservableCollection<base_hand_line_up>();
            SelectModel = null;
            timer = null;
            speak = null;
            ColumnPoint = new Point();
            SelectPopItem = null;
            EngineerManUpList = new List<base_hand_line_up>();
            i_bath_center_outmoded_auto_stop = 0;
            i_bath_center_outmoded_time = 3;
            InitializeComponent();
        }
        #endregion

        #region 方法

        /// <summary>
        /// 更改员工
        /// </summary>
        private void BtnSelectEngineer_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the login first means a cancelled lock screen leaves no employee signed in
            // until the selection window below supplies one.
            PublicVariables.CurrentLoginEmp = null;
            LockScreenWindow lockScreenWindow = new LockScreenWindow();
            lockScreenWindow.Owner = this;
            lockScreenWindow.ShowDialog();
            // Refreshes the header so the staff number and name match whoever the lock screen
            // signed in, or blanks them.
            Common();

            // Falls back to picking an employee by hand when the lock screen did not sign anyone
            // in; only an explicit false result abandons the change.
            if (PublicVariables.CurrentLoginEmp == null)
            {
                HandSelectEmpWindow handSelectEmpWindow = new HandSelectEmpWindow();
                handSelectEmpWindow.Owner = PublicVariables.CurrentWindow;
                handSelectEmpWindow.ShowDialog();
                if (handSelectEmpWindow.DialogResult == false)
                {
                    return;
                }
                else
                {
                    PublicVariables.CurrentLoginEmp = handSelectEmpWindow.m_empInfo;
                    Common();
                }
            }
        }

        /// <summary>
        /// Startup handler: loads the queue, clears the header, then starts the 2-second clock and
        /// the 5-second reload timer.
        /// </summary>
        private void SetAssistantEngineerWindow(object sender, RoutedEventArgs e)
        {
            //更新数据
            UpdateDateTime();
            Common();
            // This assignment is the timer the call handlers later restart with timer.Start().
            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromMilliseconds(2000);
            this.timer.Tick += qfuwuyuan_Timer;
            this.timer.Start();

            //定时刷新数据
            DispatcherTimer MyAsyncTimer = new DispatcherTimer();
            // This timer is kept only as a local; it and the session clock are stopped when the
            // window closes.
            MyAsyncTimer.Interval = TimeSpan.FromMilliseconds(5000);
            MyAsyncTimer.Tick += MyAsyncTimer_Tick;
            MyAsyncTimer.Start();
            this.Closed += (s, args) => { MyAsyncTimer.Stop(); this.timer?.Stop(); };
        }

        /// <summary>
        /// 时间
        /// </summary>
        private void qfuwuyuan_Timer(object sender, EventArgs e)
        {
            // With no entry being served there is nothing to time, so the clock stops itself; a
            // later call restarts it.
            if (SelectModel == null)
            {
                this.timer.Stop();
                return;
            }
            // A value of 1 enables the timeout check; any other value just shows elapsed time.
            if (i_bath_center_outmoded_auto_stop == 1)
            {
                DateTime dt = SelectModel.t_call_time.Value;
                double seconds = (DateTime.Now - dt).TotalSeconds;
                // The timeout is in minutes, so with the default of 3 the check trips at 180
                // seconds; from then on the display is no longer updated.
                if (seconds >= (i_bath_center_outmoded_time * 60))
                {
                    // Looks the served entry up by pk in the current list, because a reload
                    // replaces the objects.
                    base_hand_line_up QueryBathCenterLine = BathCenterLinesList.FirstOrDefault(o => o.pk == SelectModel.pk);
                    if (QueryBathCenterLine == null)
                    {
                        this.timer.Stop();
                        return;
                    }
                    else
                    {
                        // Once past the timeout, the clock stops when the entry is gone or is in
                        // state 1; in any other state it keeps ticking without changing the text.
                        if (QueryBathCenterLine.i_state == 1)
                        {
                            this.timer.Stop();
                        }
                    }
                }
                else
                {
                    // A call time later than the local clock would give a negative span, which is
                    // shown as zero instead.
                    if (seconds < 0)
                    {
                        this.txtTime.Text = "00:00:00";
                    }
                    else
                    {
                        // Truncates to whole seconds; for example 125.7 seconds shows "00:02:05".
                        // The hh part is the hours component only, so 25 hours shows "01:00:00".
                        string time = new TimeSpan(0, 0, (int)seconds).ToString(@"hh\:mm\:ss");
                        this.txtTime.Text = time;
                    }
                }
            }
            else
            {
                // Same display as the timed branch but without any timeout, so it runs for as long
                // as an entry is served.
                DateTime dt = SelectModel.t_call_time.Value;
                double seconds = (DateTime.Now - dt).TotalSeconds;
                if (seconds < 0)
                {
                    this.txtTime.Text = "00:00:00";
                }
                else
                {
                    string time = new TimeSpan(0, 0, (int)seconds).ToString(@"hh\:mm\:ss");
                    this.txtTime.Text = time;
                }
            }
        }

        /// <summary>
        /// 按员工获取数据加载钟头队
        /// </summary>
        private void MyAsyncTimer_Tick(object sender, EventArgs e)
        {
            UpdateDateTime();
        }

        /// <summary>
        /// 获取钟头序列数据
        /// </summary>
        public void UpdateDateTime()
        {
            // Exceptions are rethrown unchanged, so a failed read or parse reaches the calling
            // handler or timer tick.
            try
            {
                // The branch number is looked up by this machine's MAC address and scopes the
                // parameter reads below.
                string BranchInfoNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

                string BathCenterLineGroupKey = FrontOfficeParameterSetting.c_bath_center_line_by_staff;

                string BathCenterLineGroupValue = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(
                    BathCenterLineGroupKey, BranchInfoNo);

                string[] staffPKArray = null;
                if (!string.IsNullOrEmpty(BathCenterLineGroupValue))
                {
                    // int.Parse throws on a non-numeric value; only a value of 1 switches to
                    // reading the per-branch list of staff keys.
                    if (int.Parse(BathCenterLineGroupValue) == 1)
                    {
                        BathCenterLineGroupKey = FrontOfficeParameterSetting.c_bath_center_line_by_staff_list;

                        string BathCenterLineGrouByStaff = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(
                            BathCenterLineGroupKey, BranchInfoNo);
                        if (!string.IsNullOrEmpty(BathCenterLineGrouByStaff))
                        {
                            // The list is comma-separated; empty parts are skipped in the loop
                            // below.
                            staffPKArray = BathCenterLineGrouByStaff.Split(',');
                        }
                    }
                }

                // The timeout flag and minutes come from the device settings on every reload, so a
                // change takes effect within 5 seconds.
                string QueryBathCenterLineTemp = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_auto_stop);
                i_bath_center_outmoded_auto_stop = QueryBathCenterLineTemp.ConvertStringToInt();

                string QueryBathCenterLineTimeTemp = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_time);
                // If this setting converts to 0, the clock treats any elapsed time as past the
                // timeout once auto-stop is on.
                i_bath_center_outmoded_time = QueryBathCenterLineTimeTemp.ConvertStringToInt();

                List<base_hand_info> hand_infoModelList = new List<base_hand_info>();
                // Fetched but not used further in this method.
                List<base_hand_type> hand_typeModelList = HandManager.Instance.GetHandTypeModelList();
                // Tags are gathered per listed staff key only when a key list was read for the
                // branch value. Otherwise every tag is loaded.
                if (staffPKArray != null && staffPKArray.Length > 0)
                {
                    for (int i = 0; i < staffPKArray.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(staffPKArray[i]))
                        {
                            List<base_hand_info> hand_infoModelListTemp =
                                HandManager.Instance.GetHandInfoModelList(staffPKArray[i].ConvertStringToInt());
                            if (hand_infoModelListTemp != null && hand_infoModelListTemp.Count > 0)
                            {
                                hand_infoModelList.AddRange(hand_infoModelListTemp);
                            }
                        }
                    }
                }
                else
                {
                    // Without a staff key list, every hand tag is allowed.
                    hand_infoModelList = HandManager.Instance.GetHandModelList();
                }

                // Holds every stored entry before the state and hand-tag filters are applied.
                List<base_hand_line_up> BathCenterLineUpListTemp = BathCenterLineUpManager.Instance.GetBathCenterLineUpList();
                // An empty store clears the list and both selections; SelectModel and the header
                // are left as they were.
                if (BathCenterLineUpListTemp == null || BathCenterLineUpListTemp.Count == 0)
                {
                    SelectPopItem = null;
                    SelectBatnCenterModel = null;
                    this.BathCenterLinesList = new System.Collections.ObjectModel.ObservableCollection<base_hand_line_up>();
                    return;
                }
                List<base_hand_line_up> BathCenterLineUpList = new List<base_hand_line_up>();

                //先排忙闲
                List<base_hand_line_up> busyList = BathCenterLineUpListTemp.Where(w => w.i_state == 0 || w.i_state == 2).ToList();
                // Entries in states 0 and 2 form the busy group and state 1 the paused group; any
                // other state, such as 3 set on arrival, is left out of the queue.
                List<base_hand_line_up> freeList = BathCenterLineUpListTemp.Where(w => w.i_state == 1).ToList();

                //再处理服务是否存在队列里面
                if (busyList != null && busyList.Count > 0)
                {
                    // Busy entries are ordered by creation time, so reading .Value expects each of
                    // them to carry one. For example, A in state 0 created at 10:00, B in state 2
                    // created at 9:50 and C in state 1 paused at 10:05 list as B, A, C.
                    busyList = busyList.OrderBy(w => w.t_create_time.Value).ToList();
                    if (hand_infoModelList != null && hand_infoModelList.Count > 0)
                    {
                        foreach (var model in busyList)
                        {
                            // An entry is kept only when its hand tag is among the allowed hand
                            // records; if no records were loaded at all, the group adds nothing.
                            base_hand_info handModel = hand_infoModelList.FirstOrDefault(w => w.pk == model.i_hand_pk);
                            if (handModel == null)
                            {
                                continue;
                            }

                            BathCenterLineUpList.Add(model);
                        }
                    }
                }
                if (freeList != null && freeList.Count > 0)
                {
                    // Paused entries follow the busy ones, earliest pause first.
                    freeList = freeList.OrderBy(w => w.t_zantin_time.Value).ToList();
                    if (hand_infoModelList != null && hand_infoModelList.Count > 0)
                    {
                        foreach (var model in freeList)
                        {
                            base_hand_info handModel = hand_infoModelList.FirstOrDefault(w => w.pk == model.i_hand_pk);
                            if (handModel == null)
                            {
                                continue;
                            }

                            BathCenterLineUpList.Add(model);
                        }
                    }
                }

                // A new collection is assigned, so the setter notifies the bindings once per
                // reload.
                this.BathCenterLinesList = new ObservableCollection<base_hand_line_up>(BathCenterLineUpList);
                if (BathCenterLinesList != null && BathCenterLinesList.Count > 0)
                {
                    // Reselects the popup entry by pk; when none was clicked, the first entry is
                    // selected.
                    if (SelectPopItem != null)
                    {
                        SelectBatnCenterModel = BathCenterLinesList.FirstOrDefault(o => o.pk == SelectPopItem.pk);
                    }
                    else
                    {
                        SelectBatnCenterModel = BathCenterLinesList.FirstOrDefault();
                    }

                    //选中当前服务的登钟用时
                    var QueryBathCenterLine = BathCenterLinesList.FirstOrDefault(o => o.i_state == 2);
                    // The first entry in state 2 becomes the served entry and fills the header, so
                    // the clock follows a call made from another screen as well.
                    if (QueryBathCenterLine != null)
                    {
                        this.txtHandNo.Text = QueryBathCenterLine.v_hand_no;
                        txtCallTime.Text = QueryBathCenterLine.t_call_time.Value.ToString("yyyy年MM月dd日 HH:mm");
                        txtCallInfo.Text = "状态：点钟中...";

                        SelectModel = QueryBathCenterLine;

                        // Creates the clock if the load handler has not run yet; it is restarted
                        // on every reload that finds a state-2 entry.
                        if (timer == null)
                        {
                            timer = new DispatcherTimer();
                            timer.Interval = TimeSpan.FromMilliseconds(2000);
                            timer.Tick += qfuwuyuan_Timer;
                        }
                        timer.Start();
                    }
                }
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack trace; no recovery happens here.
                throw;
            }

        }

        /// <summary>
        /// 弹出层钟头操作
        /// </summary>
        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            // All popup buttons share this handler and are told apart by their control name.
            ZenrarenButtonEx ClickButton = sender as ZenrarenButtonEx;
            if (ClickButton == null)
            {
                return;
            }

            string btnName = ClickButton.Name;
            switch (btnName)
            {
                case "btnCallHand":
                    #region 点钟
                    // Calls the entry picked in the popup, which may be any entry that is not
                    // paused.
                    if (this.SelectBatnCenterModel == null)
                    {
                        return;
                    }

                    // Paused entries must be resumed first; state 1 is refused here.
                    if (this.SelectBatnCenterModel.i_state == 1)
                    {
                        MessageBoxHelper.Information(
                            $"钟头[{SelectBatnCenterModel.v_hand_no}]已是开钟状态！");
                        return;
                    }

                    // The entry served so far goes back to waiting with its staff and call time
                    // cleared, so this window serves one entry at a time.
                    if (this.SelectModel != null)
                    {
                        //停钟当前钟头
                        SelectModel.i_state = 0;
                        SelectModel.i_staff_pk = 0;
                        SelectModel.v_staff_no = "";
                        SelectModel.v_staff_name = "";
                        SelectModel.t_call_time = null;
                        BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(SelectModel);
                    }

                    //更改状态为服务中
                    SelectBatnCenterModel.i_state = 2;
                    // Unlike CallFirstHand, this sets the call time and state but does not assign
                    // the signed-in staff member.
                    SelectBatnCenterModel.t_call_time = DateTime.Now;
                    BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(SelectBatnCenterModel);

                    //选中点钟菜单
                    this.txtHandNo.Text = SelectBatnCenterModel.v_hand_no;
                    txtCallTime.Text = SelectBatnCenterModel.t_call_time.Value.ToString("yyyy年MM月dd日 HH:mm");
                    txtCallInfo.Text = "状态：点钟中...";

                    this.SelectModel = SelectBatnCenterModel;
                    // Needs the clock created at load; starting it again is harmless if it is
                    // already running.
                    this.timer.Start();

                    string hdmessage = $"钟号【{SelectBatnCenterModel.v_hand_no}】请准时签到";
                    // The announcement runs asynchronously, so the reload below does not wait for
                    // the speech.
                    Speak(hdmessage);

                    // Reloads so the list reflects the new states; the state-2 entry found there
                    // becomes SelectModel again.
                    UpdateDateTime();
                    #endregion
                    break;
                case "btnRecover":
                    #region 恢复排队

                    if (SelectBatnCenterModel == null)
                    {
                        return;
                    }

                    // Resuming only applies to entries in state 1.
                    if (SelectBatnCenterModel.i_state != 1)
                    {
                        MessageBoxHelper.Information(
                            $"钟头[{SelectBatnCenterModel.v_hand_no}]不是暂停开钟中，不能执行停顿操作，请刷新数据！");
                        return;
                    }

                    string hand = $"确定恢复钟头{SelectBatnCenterModel.v_hand_no}";
                    if (!MessageBoxHelper.Question(hand))
                    {
                        return;
                    }

                    SelectBatnCenterModel.i_state = 0;
                    SelectBatnCenterModel.t_zantin_time = null;

                    // Resetting the creation time moves the resumed entry to the end of the busy
                    // group, which is ordered by that time.
                    SelectBatnCenterModel.t_create_time = DateTime.Now;
                    //更改数据状态服务中
                    BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(SelectBatnCenterModel);
                    UpdateDateTime();
                    #endregion
                    break;
                case "btnRevocationCall":
                    #region 删除钟头
                    if (this.SelectBatnCenterModel == null)
                    {
                        return;
                    }
                    string Callthemsg = $"确定删除钟头【{SelectBatnCenterModel.v_hand_no}】？";
                    if (!MessageBoxHelper.Question(Callthemsg))
                    {
                        return;
                    }
                    BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(SelectBatnCenterModel.pk);
                    // If the deleted entry was the one being served, the header and clock target
                    // are cleared so the next tick stops the clock.
                    if (SelectModel != null && SelectBatnCenterModel.pk == SelectModel.pk)
                    {
                        SelectModel = null;
                        Common();
                    }
                    UpdateDateTime();
                    #endregion
                    break;
                case "btnStopCall":
                    #region 停钟
                    if (this.SelectBatnCenterModel == null)
                    {
                        return;
                    }

                    // Stopping works on entries in states 0 and 2 and any other state; only state
                    // 1 is refused.
                    if (SelectBatnCenterModel.i_state == 1)
                    {
                        MessageBoxHelper.Information(
                                    "钟头已是停钟状态！");
                        return;
                    }

                    string stopHandNO = $"确定停钟钟头【{SelectBatnCenterModel.v_hand_no}】？";
                    if (!MessageBoxHelper.Question(stopHandNO))
                    {
                        return;
                    }

                    SelectBatnCenterModel.i_state = 1;
                    // The pause time sets the entry's place among paused entries, with earlier
                    // pauses listed first.
                    SelectBatnCenterModel.t_zantin_time = DateTime.Now;
                    //更改数据状态暂停
                    BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(SelectBatnCenterModel);

                    // Stopping the served entry also releases this window from it.
                    if (SelectModel != null && SelectBatnCenterModel.pk == SelectModel.pk)
                    {
                        SelectModel = null;
                        //更新界面
                        Common();
                    }
                    UpdateDateTime();
                    #endregion
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 撤销当前执行中的钟头
        /// </summary>
        private void DeleteSelectModel()
        {
            // Callers check that SelectModel is set and confirm with the user before calling this.
            BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(SelectModel.pk);
            SelectModel = null;
            Common();
            UpdateDateTime();
        }

        /// <summary>
        /// 呼叫队列中的第一个钟头
        /// </summary>
        private void CallFirstHand()
        {
            // First() throws on an empty collection, so callers check Count first; the null check
            // only covers a null element.
            base_hand_line_up firstModel = BathCenterLinesList.First();
            if (firstModel == null)
            {
                return;
            }

            // Busy entries sort first, so the first entry is in state 1 only when nothing is
            // waiting or called.
            if (firstModel.i_state == 1)
            {
                MessageBoxHelper.Information(
                    $"钟头[{firstModel.v_hand_no}]已是开钟状态！");
                return;
            }

            // Calling needs a signed-in staff member, whose key, number and name are stored on the
            // entry.
            if (PublicVariables.CurrentLoginEmp == null)
            {
                return;
            }
            // Takes the first entry whatever its state other than 1, so an entry already in state
            // 2 is called again.
            firstModel.i_staff_pk = PublicVariables.CurrentLoginEmp.pk;
            firstModel.v_staff_no = PublicVariables.CurrentLoginEmp.v_no;
            firstModel.v_staff_name = PublicVariables.CurrentLoginEmp.v_name;
            firstModel.i_state = 2;
            firstModel.t_call_time = DateTime.Now;
            //当前技师进行服务
            BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(firstModel);

            this.txtHandNo.Text = firstModel.v_hand_no;
            txtCallTime.Text = firstModel.t_call_time.Value.ToString("yyyy年MM月dd日 HH:mm");
            txtCallInfo.Text = "状态：点钟中...";

            this.SelectModel = firstModel;
            // No announcement is spoken here, unlike the popup call.
            this.timer.Start();
            UpdateDateTime();
        }

        #region 语音播报

        private void Speak(string text)
        {
            try
            {
                // One synthesizer is reused so announcements queue instead of overlapping.
                if (this.speak == null)
                {
                    this.speak = new SpeechSynthesizer();
                }
                // Rate ranges from -10 to 10 with 0 as normal, so -1 speaks slightly slower.
                this.speak.Rate = -1;
                //异步朗读
                this.speak.SpeakAsync(text);
            }
            catch (System.Exception ex)
            {
                try
                {
                    //播放提示音
                    System.Media.SoundPlayer player = new System.Media.SoundPlayer(VeltaVia.Properties.Resources.MsgSound);
                    // If speech fails, a sound from resources is played and the failure is logged;
                    // any error in that fallback is swallowed.
                    player.Load();
                    player.Play();

                    // The log entry keeps the text that could not be spoken together with the
                    // exception.
                    QuaviNex.Log.LogHelper.WriteErrorLog(
                        typeof(AssistantEngineerWindow),
                        $"{text}" +
                            "\r\n技师助手语音播报失败：" + ex.Message,
                        ex);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Resets the header to an idle view, then refills the staff fields from the signed-in
        /// employee, if any.
        /// </summary>
        private void Common()
        {
            //清空视图
            txtHandNo.Text = "";
            txtTime.Text = "00:00:00";
            txtCallTime.Text = "";
            txtStaffNo.Text = "";
            txtStaffName.Text = "";
            txtCallInfo.Text = "";

            // With nobody signed in, the staff fields stay blank.
            if (PublicVariables.CurrentLoginEmp != null)
            {
                txtStaffNo.Text = PublicVariables.CurrentLoginEmp.v_no;
                txtStaffName.Text = PublicVariables.CurrentLoginEmp.v_name;
            }
        }
        #endregion


        #region 点击弹出层


        /// <summary>
        /// 点击弹出层
        /// </summary>
        private void WrapPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each queue item is a WrapPanel whose DataContext is its line-up entry.
            WrapPanel ClickWrapPanel = sender as WrapPanel;
            // Only the left button opens the popup.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (ClickWrapPanel != null)
                {
                    SelectBatnCenterModel = ClickWrapPanel.DataContext as base_hand_line_up;

                    if (SelectBatnCenterModel != null)
                    {
                        // State 1 shows Resume, and states 0 and 2 show Stop; for any other state
                        // both buttons keep their previous visibility.
                        if (SelectBatnCenterModel.i_state == 1)//可开钟
                        {
                            this.btnRecover.Visibility = Visibility.Visible;
                            this.btnStopCall.Visibility = Visibility.Collapsed;
                        }
                        else if (SelectBatnCenterModel.i_state == 2)//开钟中
                        {
                            this.btnRecover.Visibility = Visibility.Collapsed;
                            this.btnStopCall.Visibility = Visibility.Visible;
                        }
                        else if (SelectBatnCenterModel.i_state == 0)//空闲状态
                        {
                            this.btnRecover.Visibility = Visibility.Collapsed;
                            this.btnStopCall.Visibility = Visibility.Visible;
                        }

                        // Remembered so the next reload reselects this entry by pk.
                        SelectPopItem = SelectBatnCenterModel;

                        /*弹出层的位置设定为自定义*/
                        this.handPop.Placement = PlacementMode.Custom;
                        /*获得鼠标在WrapPanel中的坐标位置*/
                        ColumnPoint = e.GetPosition(ClickWrapPanel);

                        // The popup opens 10 pixels up and left of the click point, so it sits
                        // under the pointer.
                        ColumnPoint = new Point(ColumnPoint.X - 10, ColumnPoint.Y - 10);

                        //设定到CustomPopupPlacementCallback属性实现对话框的定位
                        this.handPop.CustomPopupPlacementCallback = MyPopupPlacement;
                        // Custom placement points are relative to the placement target, so the
                        // click position within the panel can be used as it is.
                        this.handPop.PlacementTarget = ClickWrapPanel;

                        // Opening triggers MyPopupPlacement, which reads the ColumnPoint just set.
                        this.handPop.IsOpen = true;

                        //阻止其他的事件
                        e.Handled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Popup callback that returns one placement at the stored click point; the sizes and
        /// offset it receives are ignored.
        /// </summary>
        CustomPopupPlacement[] MyPopupPlacement(Size popupsize, Size targetsize, Point offset)
        {
            /*返回鼠标所在的坐标点，确定Popup的位置*/
            CustomPopupPlacement[] ttplaces = new CustomPopupPlacement[1];
            // CustomPopupPlacement is a struct, so the array element exists already and only its
            // point is set.
            ttplaces[0].Point = ColumnPoint;
            return ttplaces;
        }

        #endregion

        #endregion

        /// <summary>
        /// 呼叫客人
        /// </summary>
        private void btnCallGuest_Click(object sender, RoutedEventArgs e)
        {
            // All main-window buttons share this handler and are told apart by their control name.
            FenteTia.Controls.Buttons.ZenrarenButtonEx button = sender as FenteTia.Controls.Buttons.ZenrarenButtonEx;
            if (button == null)
            {
                return;
            }
            string name = button.Name;
            switch (name)
            {
                case "btnCallGuest":
                    #region 呼叫客人
                    // Checking the count first avoids First() throwing in CallFirstHand.
                    if (BathCenterLinesList != null && BathCenterLinesList.Count > 0)
                    {
                        CallFirstHand();
                    }
                    #endregion
                    break;
                case "btnCallNext":
                    /*
                     *呼叫下一个客人
                     * 1.呼叫下一个，将当前呼叫的钟头为完成状态
                     * 2.开启呼叫下一位的功能
                     */
                    #region 呼叫下一个
                    try
                    {
                        // Needs at least two entries, because one of them is the current entry
                        // that is about to be deleted.
                        if (BathCenterLinesList == null || BathCenterLinesList.Count <= 1)
                        {
                            return;
                        }

                        // With nothing being served yet, the first entry in the queue is called
                        // instead.
                        if (SelectModel == null)
                        {
                            CallFirstHand();
                        }
                        else
                        {
                            //确认当前钟头是否完成
                            bool CheckHandNo = MessageBoxHelper.Question(
                                $"钟头[{SelectModel.v_hand_no}]本次是否完成，点击呼叫下一位吗？");
                            // Cancelling, or having nobody signed in, leaves the current entry
                            // untouched.
                            if (!CheckHandNo || PublicVariables.CurrentLoginEmp == null)
                            {
                                return;
                            }

                            //删除当前钟头
                            BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(SelectModel.pk);

                            // The lock only excludes other code that locks the same collection;
                            // the handler already runs on the UI thread.
                            lock (BathCenterLinesList)
                            {
                                //要呼叫的钟头
                                var CallModel = BathCenterLinesList.FirstOrDefault(o => o.i_staff_pk == 0 && o.i_state == 0);
                                // When no waiting, unassigned entry remains, the deleted entry
                                // is cleared and the queue is reloaded.
                                if (CallModel == null)
                                {
                                    // The collection still holds the deleted entry until this
                                    // reload replaces it.
                                    SelectModel = null;
                                    Common();
                                    UpdateDateTime();
                                    return;
                                }
                                if (CallModel.i_state != 0)
                                {
                                    MessageBoxHelper.Information(
                                        "钟号已不在服务状态，请刷新数据！");
                                    SelectModel = null;
                                    Common();
                                    return;
                                }

                                // The earliest-created waiting entry with no staff assigned is
                                // taken, since busy entries are ordered by creation time.
                                CallModel.i_staff_pk = PublicVariables.CurrentLoginEmp.pk;
                                CallModel.v_staff_no = PublicVariables.CurrentLoginEmp.v_no;
                                CallModel.v_staff_name = PublicVariables.CurrentLoginEmp.v_name;
                                CallModel.i_state = 2;
                                CallModel.t_call_time = DateTime.Now;
                                //当前技师进行服务
                                BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(CallModel);

                                this.txtHandNo.Text = CallModel.v_hand_no;                 //钟号
                                txtCallTime.Text = CallModel.t_call_time.Value.ToString("yyyy年MM月dd日 HH:mm");            //开钟时间 
                                txtCallInfo.Text = "状态：点钟中...";

                                this.SelectModel = CallModel;

                                // The clock is not restarted here; it keeps ticking only if it was
                                // still running for the previous entry.
                                UpdateDateTime();
                            }
                        }

                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    #endregion
                    break;
                case "btnStop":
                    #region 暂停开钟
                    {
                        // Pausing applies only to the entry this window is serving.
                        if (SelectModel == null)
                        {
                            MessageBoxHelper.Information(
                                $"您暂无执行中的钟头，不能进行暂停开钟操作！");
                            return;
                        }

                        string msg = $"确定暂停钟头【{SelectModel.v_hand_no}】？";
                        if (!MessageBoxHelper.Question(msg))
                        {
                            return;
                        }

                        // Moves the served entry to the paused group, ordered by this pause time.
                        SelectModel.i_state = 1;
                        SelectModel.t_zantin_time = DateTime.Now;

                        // Clearing the call time removes the served time; resuming later sets a
                        // new creation time rather than a call time.
                        SelectModel.t_call_time = null;

                        //更改数据状态暂停开钟
                        BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(SelectModel);

                        // Releasing SelectModel makes the next clock tick stop the timer unless
                        // the reload finds another state-2 entry.
                        SelectModel = null;
                        //更新界面
                        Common();
                        UpdateDateTime();
                    }
                    #endregion
                    break;
                case "btnRevocation":
                    #region 撤销开钟
                    {
                        if (SelectModel == null)
                        {
                            MessageBoxHelper.Information(
                                $"您暂无执行中的钟头，不能进行撤销操作！");
                            return;
                        }

                        string msg = $"确定撤销钟头【{SelectModel.v_hand_no}】？";
                        if (!MessageBoxHelper.Question(msg))
                        {
                            return;
                        }

                        DeleteSelectModel();
                    }
                    #endregion
                    break;
                case "btnGuestinPlace":
                    /*
                     * 客人到位
                     */
                    #region 客人到位
                    if (this.SelectModel == null) return;
                    // State 3 falls outside both groups of the reload, so the entry leaves the
                    // queue but is not deleted.
                    this.SelectModel.i_state = 3;
                    BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(this.SelectModel);
                    this.SelectModel = null;
                    // Common is not called, so the number and call time stay in the header next to
                    // this status.
                    this.txtCallInfo.Text = "状态：客人到位中...";
                    // If another entry is in state 2, this reload makes it the served entry and
                    // overwrites the header.
                    UpdateDateTime();

                    #endregion
                    break;
                case "btnWorkOrder":
                    #region 手牌下单
                    // Opens the hand-tag picker modally; handInfo stays null when nothing was
                    // chosen.
                    HandSelectInput handSelectInput = new HandSelectInput(HandInputOperate.SelectHand);
                    handSelectInput.Owner = PublicVariables.CurrentWindow;
                    handSelectInput.ShowDialog();
                    if (handSelectInput.handInfo != null)
                    {
                        // Hand tags with i_status 0 are refused before any booking.
                        if (handSelectInput.handInfo.i_status == 0)
                        {
                            MessageBoxHelper.Information("手牌状态不可用！");
                            return;
                        }

                        // Books consumption for the chosen hand tag before either queue setting
                        // below is applied.
                        OperateShowManager.HandConsumptionBooked(handSelectInput.handInfo, null, true);

                        //下单后呼叫钟头
                        string orderCallHand = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_order_call_hand);
                        // A device setting of "2" calls the first queued entry after each order.
                        if (orderCallHand == "2")
                        {
                            if (BathCenterLinesList != null && BathCenterLinesList.Count > 0)
                            {
                                CallFirstHand();
                            }
                        }

                        //下单后完成队列
                        string orderCompletionQueue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_order_completion_queue);
                        // A device setting of "2" marks the ordered hand tag's queue entry as
                        // arrived (state 3). When both settings are on and that tag is first in
                        // line, it is called and then completed.
                        if (orderCompletionQueue == "2")
                        {
                            if (BathCenterLinesList != null && BathCenterLinesList.Count > 0)
                            {
                                // Looks up the list refreshed by any call above, matching on the
                                // hand tag key rather than the entry pk.
                                base_hand_line_up handLineUp = BathCenterLinesList.FirstOrDefault(o => o.i_hand_pk == handSelectInput.handInfo.pk);
                                if (handLineUp != null)
                                {
                                    handLineUp.i_state = 3;
                                    BathCenterLineUpManager.Instance.UpdateBathCenterLineUp(handLineUp);
                                    SelectModel = null;
                                    UpdateDateTime();
                                }
                            }
                        }
                        // Clears the header after the order, even when an entry was just called.
                        Common();
                    }
                    else
                    {
                        MessageBoxHelper.Information("未选择手牌！");
                        return;
                    }
                    #endregion
                    break;
                case "btnLockScreen":
                    #region 切换管理员
                    //更改员工
                    PublicVariables.CurrentLoginEmp = null;
                    Common();
                    // Signs the current employee out and shows the lock screen modally, owned by
                    // the application's current window.
                    LockScreenWindow lockScreenWindow = new LockScreenWindow();
                    lockScreenWindow.Owner = PublicVariables.CurrentWindow;
                    lockScreenWindow.ShowDialog();
                    // If the lock screen signed nobody in, an employee is picked by hand;
                    // cancelling leaves the window with nobody signed in.
                    if (PublicVariables.CurrentLoginEmp == null)
                    {
                        HandSelectEmpWindow handSelectEmpWindow = new HandSelectEmpWindow();
                        handSelectEmpWindow.Owner = PublicVariables.CurrentWindow;
                        handSelectEmpWindow.ShowDialog();
                        if (handSelectEmpWindow.DialogResult == false)
                        {
                            return;
                        }
                        else
                        {
                            PublicVariables.CurrentLoginEmp = handSelectEmpWindow.m_empInfo;
                        }
                    }
                    // Refreshes the staff fields for whoever is now signed in.
                    Common();
                    #endregion
                    break;
                case "btnClose":
                    // Closing triggers the Closed handler added at load, which stops both timers.
                    this.Close();
                    break;
                default:
                    break;
            }
        }
    }
}
