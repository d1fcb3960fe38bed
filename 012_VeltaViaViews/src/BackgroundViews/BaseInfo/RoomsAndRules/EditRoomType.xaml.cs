/*
 * Provides a fixed-size, centred window that creates a new room type or edits an existing one,
 * with `m_RoomType` null meaning create mode. The constructor sets panel visibility for the
 * running software version and fills the rule and price lists. The load handler adds the
 * timing-way choices, then fills the form from `m_RoomType`, so a caller editing a type must
 * assign that field before the window loads. Selected extra charging rules pass from
 * `timerulelist_SelectList` through `ShowText` into `m_TimeRulesPkList` and the read-only text,
 * which `BindDataToModel` copies into the saved model. A successful save sets `m_IsRefresh` so the
 * caller knows to reload its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;


namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// 功能描述：添加和修改房间类型
    /// </summary>
    public partial class EditRoomType : WindowBase
    {
        #region 字段

        /// <summary>
        /// Backing store for `TimeRuleLists`; `PageInit` and `BtnAddTimingRules_Click` shadow its
        /// name with a local variable.
        /// </summary>
        private List<base_time_rules> timerulelist;
        #region 时间规则列表属性
        /// <summary>
        /// Rules offered for the default charging rule. Only assigning a new list raises a change
        /// notice; adding items in place does not, which is why later code calls `Items.Refresh` on
        /// the combo.
        /// </summary>
        public List<base_time_rules> TimeRuleLists
        {
            get
            {
                return timerulelist;
            }
            set
            {
                timerulelist = value;
                OnPropertyChanged("TimeRuleLists");
            }
        }
        #endregion

        #region 公开字段

        /// <summary>
        /// 自然格局
        /// </summary>
        public base_room_type m_RoomType;
        /// <summary>
        /// 弹窗选择的收费规则PK值的列表
        /// </summary>
        public List<int> m_TimeRulesPkList;
        #endregion 公开字段

        #region 私有字段

        /// <summary>
        /// Collects rule names in `ShowText`; no shown code reads it back.
        /// </summary>
        private List<String> timerulelist_Name;
        /// <summary>
        /// Rule models chosen as extra charging rules, loaded from the stored room type or returned
        /// by the selection dialog, and used by `ShowText` to build the pk list and text.
        /// </summary>
        private List<base_time_rules> timerulelist_SelectList;
        #endregion 私有字段

        #region 开放字段
        /// <summary>
        /// 开放字段：是否更新了列表
        /// </summary>
        public bool m_IsRefresh;
        #endregion 开放字段

        #endregion

        #region 构造函数
        /// <summary>
        /// `ButtonDisplayControl` and `PageInit` run here because they depend only on the software
        /// version and stored rule data. Values that depend on `m_RoomType` wait for the Loaded
        /// handler.
        /// </summary>
        public EditRoomType()
        {
            InitializeComponent();

            // Create mode is the default; an editing caller replaces this before the window loads.
            this.m_RoomType = null;
            m_TimeRulesPkList = new List<int>();
            timerulelist_Name = new List<string>();
            timerulelist_SelectList = new List<base_time_rules>();
            this.m_IsRefresh = false;

            // Makes this window the binding source, so XAML can reach `TimeRuleLists`.
            this.DataContext = this;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            ButtonDisplayControl();

            PageInit();
        }
        #endregion 构造函数

        #region 方法
        /// <summary>
        /// Fills the rule lists, sale price types, consumption rules and private room rules; the
        /// two rule combos get a blank first entry.
        /// </summary>
        private void PageInit()
        {
            //收费规则列表
            TimeRuleLists = new List<base_time_rules>();
            // The list is filled in place after the setter has already raised its notice, before
            // the window is shown.
            List<base_time_rules> timerulelist = TimeRulesManager.Instance.GetTimeRulesModelList();
            if (null != timerulelist && timerulelist.Count > 0)
            {
                foreach (var rules in timerulelist)
                {
                    TimeRuleLists.Add(rules);
                }
            }

            //收费标准
            cmbGoodsSaleType.Items.Clear();
            foreach (var temp in EnumItemList.FoodPriceDataList)
            {
                cmbGoodsSaleType.Items.Add(temp);
            }
            // Defaults to the first price type so that `BindDataToModel` never stores
            // `SelectedIndex` + 1 = 0 for a fresh form.
            if (cmbGoodsSaleType.Items.Count > 0) cmbGoodsSaleType.SelectedIndex = 0;

            //消费规则
            List<base_room_consume_rule> consumeList = new List<base_room_consume_rule>();
            // Blank entry with pk 0 at index 0 means "no rule". The save checks treat only a pk
            // above 0 as a chosen rule.
            base_room_consume_rule temp1 = new base_room_consume_rule();
            temp1.pk = 0;
            temp1.v_name = "";
            consumeList.Add(temp1);
            consumeList.AddRange(RoomInfoManager.Instance.GetRoomConsumeRuleModelList());
            TzxComboBoxConsumeRules.ItemsSource = consumeList;
            TzxComboBoxConsumeRules.SelectedIndex = 0;

            //包房规则
            List<guest_room_rule_info> guestroomList = new List<guest_room_rule_info>();
            guest_room_rule_info temp2 = new guest_room_rule_info();
            temp2.pk = 0;
            temp2.v_name = "";
            guestroomList.Add(temp2);
            guestroomList.AddRange(GuestRoomManager.Instance.GetGuestRoomRuleList());
            TzxComboBoxGuestRoomRules.ItemsSource = guestroomList;
            // Like the consumption list, this starts with a pk 0 blank entry that is selected by
            // default.
            TzxComboBoxGuestRoomRules.SelectedIndex = 0;
        }

        /// <summary>
        /// 计算延时计价倒计时显示方式
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {

            // Cleared before refilling so that raising Loaded again does not duplicate the
            // choices.
            cmbDefaultTimingRulesWay.Items.Clear();

            // Index 0 is always the countdown choice, which the SelectionChanged handler relies
            // on. For Standard and unlisted versions no items are added, so `SelectedIndex` stays
            // -1 and `BindDataToModel` saves -1 as the way.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.WFW:
                case SoftVersionType.Music_Supermaket:
                    cmbDefaultTimingRulesWay.Items.Add("倒计时");
                    cmbDefaultTimingRulesWay.Items.Add("正计时");
                    // Only these two versions change this label; the others keep its XAML text.
                    lbTitle.Content = "秒后提醒收费";
                    break;
                case SoftVersionType.Standard:
                    {
                        break;
                    }
                case SoftVersionType.ZJB:
                case SoftVersionType.Music:
                case SoftVersionType.KTV:
                    {
                        cmbDefaultTimingRulesWay.Items.Add("倒计时");
                        cmbDefaultTimingRulesWay.Items.Add("正计时");
                    }
                    break;
                default:
                    break;
            }

            if (cmbDefaultTimingRulesWay.Items.Count > 0) cmbDefaultTimingRulesWay.SelectedIndex = 0;
            InitDateShow();
        }

        /// <summary>
        /// 数据初始化显示
        /// </summary>
        private void InitDateShow()
        {
            try
            {
                // Create mode proposes the next free number from the store and clears any earlier
                // extra-rule selection. This branch also resets the form after a successful add.
                if (null == m_RoomType)
                {
                    txtNo.IsReadOnly = false;
                    txtNo.Text = RoomInfoManager.Instance.GetRoomTypeMaxNo();
                    txtName.Text = "";
                    if (cmbGoodsSaleType.Items.Count > 0) cmbGoodsSaleType.SelectedIndex = 0;
                    if (cmbDefaultTimingRules.Items.Count > 0) cmbDefaultTimingRules.SelectedIndex = 0;
                    txtOtherTimingRules.Text = "";
                    m_TimeRulesPkList.Clear();
                    timerulelist_Name.Clear();
                    timerulelist_SelectList.Clear();
                }
                else
                {
                    // In edit mode the number is locked, so the duplicate-number check in
                    // `saveBtn_Click` is needed only in create mode.
                    txtNo.IsReadOnly = true;
                    txtNo.Text = m_RoomType.v_no;
                    txtNo.IsReadOnly = true;
                    txtName.Text = m_RoomType.v_name;
                    // Stored price type is 1-based and the combo index is 0-based. For example, a
                    // stored 2 selects index 1, and `BindDataToModel` adds the 1 back.
                    cmbGoodsSaleType.SelectedIndex = m_RoomType.i_food_prices - 1;
                    cmbDefaultTimingRules.SelectedValue = m_RoomType.i_mr_jfgz_pk;
                    //介绍时间规则
                    ShowTimingRulesList();
                    // `ShowTimingRulesList` fills the selection list first, and `ShowText` then
                    // drops the default rule set just above and rebuilds `m_TimeRulesPkList` and
                    // the text.
                    ShowText();
                    cmbDefaultTimingRules.Items.Refresh();

                    TzxComboBoxConsumeRules.SelectedValue = m_RoomType.i_consum_rule_pk;
                    TzxComboBoxConsumeRules.Items.Refresh();

                    TzxComboBoxGuestRoomRules.SelectedValue = m_RoomType.i_guest_room_rule_pk;
                    TzxComboBoxGuestRoomRules.Items.Refresh();

                    // The stored way is used directly as an index into the version-specific
                    // choices added in `WindowLoaded`.
                    cmbDefaultTimingRulesWay.SelectedIndex = (int)m_RoomType.i_mr_jfgz_add_way;
                    // Reading `.Value` requires the stored wait time to be set. Any exception in
                    // this method is logged by the catch below instead of being shown.
                    TzxDecmalTextBoxExWaitTime.Text = m_RoomType.i_mr_jfgz_add_wait_time.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, because data-layer errors often carry the
                // useful text there.
                string message = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(GetType(), "初始化房间类型显示时出现异常：" + message, ex);
            }
        }

        /// <summary>
        /// 介绍时间规则
        /// </summary>
        private void ShowTimingRulesList()
        {
            // Reads the stored comma-separated extra rule pks, looks up each rule model and
            // appends it to `timerulelist_SelectList`.
            if (null == m_RoomType || null == m_RoomType.v_kx_jfgz_pk)
            {
                return;
            }

            // For example "3,5," splits into "3", "5" and "", and the empty segment is skipped
            // below.
            string[] pkStrArry = m_RoomType.v_kx_jfgz_pk.Split(',');

            base_time_rules jfModel = null;

            foreach (string pkStr in pkStrArry)
            {
                if (string.IsNullOrEmpty(pkStr))
                {
                    continue;
                }

                // A pk with no matching rule returns null and is left out, so deleted rules drop
                // from the selection.
                jfModel = TimeRulesManager.Instance.getJfgzModel(Convert.ToInt32(pkStr));
                if (null != jfModel)
                {
                    timerulelist_SelectList.Add(jfModel);
                }
            }
        }

        /// <summary>
        /// 另存房间类型
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and stop at the first failure: number present, number unused
            // (create only), name present, and default timing rule not combined with a private
            // room rule.
            if (string.IsNullOrEmpty(txtNo.Text.Trim()))
            {
                MessageBoxHelper.ShowWarningMessage(Constants.RoomTypeNoIsNotNull);
                return;
            }

            // Only create mode checks for a duplicate number, because edit mode keeps its
            // read-only number.
            if (RoomInfoManager.Instance.IsExistRoomTypeNo(txtNo.Text) && m_RoomType == null)
            {
                MessageBoxHelper.ShowWarningMessage(Constants.RoomTypeNoIsExist);
                return;
            }

            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                MessageBoxHelper.ShowWarningMessage(Constants.RoomTypeNameIsNotNull);
                return;
            }

            var temp = cmbDefaultTimingRules.SelectedItem as base_time_rules;
            // A default timing rule and a private room rule cannot both be set. Each is counted as
            // set only when its converted pk is above 0, so the blank pk 0 entries pass.
            if (DataExtensions.ConvertStringToInt(Convert.ToString(cmbDefaultTimingRules.SelectedValue)) > 0
                && DataExtensions.ConvertStringToInt(TzxComboBoxGuestRoomRules.SelectedValue.ToString()) > 0)
            {
                MessageBoxHelper.ShowWarningMessage(Constants.RoomTypeTimingRulesCannotUserTogether);
                return;
            }

            // Create mode inserts a new model; edit mode writes the form back onto `m_RoomType`.
            if (null == m_RoomType)
            {

                base_room_type model = new base_room_type();
                model = BindDataToModel(model);
                bool flag = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.AddRoomType(model);//执行增加操作

                if (flag)
                {
                    //增加成功
                    WebServiceManager.Instance.AddRoomType(model.v_no);
                    MessageBoxHelper.ShowMessageBox(Constants.SaveSuccussMessage);
                    //记录日志
                    m_IsRefresh = true;
                    string msg = string.Format(SystemLogger.ParseLogMessage(SystemLogEnumType.AddRoomTypeInfo), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.Content_DropAndSale.ToString(), msg);

                    // After an add the window stays open and resets for another entry, whereas a
                    // successful edit closes it.
                    InitDateShow();
                }
            }
            else
            {
                // Choosing a private room rule for an existing type is refused while any room of
                // that type has a non-zero status.
                var guestPK = DataExtensions.ConvertStringToInt(TzxComboBoxGuestRoomRules.SelectedValue.ToString());
                if (guestPK > 0)
                {
                    var roomList = RoomInfoManager.Instance.GetRoomInfoModelList(m_RoomType.pk);
                    if (null != roomList && roomList.Count > 0)
                    {
                        var hadBookRoom = roomList.Where(r => r.i_status != 0).ToList();
                        if (null != hadBookRoom && hadBookRoom.Count > 0)
                        {
                            MessageBoxHelper.ShowMessageBox(Constants.RoomTypeUpdateInfoFail_hadBookRoom);
                            return;
                        }
                    }
                }

                // `BindDataToModel` overwrites `m_RoomType` in place, so the form values stay on
                // this object even if the update below fails.
                m_RoomType = BindDataToModel(m_RoomType);
                bool flag = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomType(m_RoomType);//执行修改操作

                if (flag)
                {
                    //修改成功
                    WebServiceManager.Instance.UpdateRoomType(m_RoomType.v_no);

                    //修改该类型下的房间
                    var roomInfoList = RoomInfoManager.Instance.getCzzlLBListByLXPK(m_RoomType.pk);
                    // Rooms of this type whose default rule name differs take the type's default
                    // rule pk and name, and each changed room is also pushed to the web service.
                    foreach (var item in roomInfoList)
                    {
                        if (item.v_mr_jfgz_name == m_RoomType.v_mr_jfgz_name)
                        {
                            continue;
                        }
                        item.i_mr_jfgz_pk = m_RoomType.i_mr_jfgz_pk;
                        item.v_mr_jfgz_name = m_RoomType.v_mr_jfgz_name;
                        RoomInfoManager.Instance.UpdateRoomInfo(item);
                        WebServiceManager.Instance.UpdateRoomInfo(item.v_no);
                    }

                    MessageBoxHelper.ShowMessageBox(Constants.UpdateSuccussMessage);
                    //记录日志
                    m_IsRefresh = true;
                    string msg = string.Format(SystemLogger.ParseLogMessage(SystemLogEnumType.UpdateRoomTypeInfo), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_RoomType.v_name, m_RoomType.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.Content_DropAndSale.ToString(), msg);

                    // Runs only when the update succeeds; after a failure the window stays open
                    // and no message is shown.
                    base.Close();
                }
            }
        }

        /// <summary>
        /// 绑定界面所有控件数据到models对象中
        /// </summary>
        private base_room_type BindDataToModel(base_room_type model)
        {
            // Copies every form control into `model` and returns the same instance, serving both
            // create and edit.
            model.v_no = txtNo.Text;
            model.v_name = txtName.Text.Trim();
            model.i_food_prices = cmbGoodsSaleType.SelectedIndex + 1;
            model.i_mr_jfgz_pk = DataExtensions.ConvertStringToInt(Convert.ToString(cmbDefaultTimingRules.SelectedValue));
            // With no default rule text, the default name and all extra-rule fields are cleared,
            // because extra rules exist only alongside a default.
            if (string.IsNullOrEmpty(cmbDefaultTimingRules.Text))
            {
                model.v_mr_jfgz_name = null;
                model.v_kx_jfgz_pk = null;
                model.v_kx_jfgz_name = null;
            }
            else
            {
                model.v_mr_jfgz_name = cmbDefaultTimingRules.Text;
                // Joins the filtered pks, so [3, 5] becomes "3,5", the format
                // `ShowTimingRulesList` later splits.
                model.v_kx_jfgz_pk = string.Join(",", m_TimeRulesPkList);
                model.v_kx_jfgz_name = txtOtherTimingRules.Text;
            }
            model.i_consum_rule_pk = DataExtensions.ConvertStringToInt(TzxComboBoxConsumeRules.SelectedValue.ToString());
            model.i_guest_room_rule_pk = DataExtensions.ConvertStringToInt(TzxComboBoxGuestRoomRules.SelectedValue.ToString());
            // Stores the combo index itself, so the meaning depends on the version-specific
            // choices added in `WindowLoaded`.
            model.i_mr_jfgz_add_way = cmbDefaultTimingRulesWay.SelectedIndex;
            model.i_mr_jfgz_add_wait_time = DataExtensions.ConvertStringToInt(TzxDecmalTextBoxExWaitTime.InputValue.ToString());
            return model;
        }

        /// <summary>
        /// Opens the rule selection dialog and replaces `timerulelist_SelectList` with the rules
        /// returned in `m_SelectItemInfo`. This requires a default rule first, so `ShowText` has a
        /// default to exclude.
        /// </summary>
        private void BtnSelectTimingRules_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(cmbDefaultTimingRules.Text))
            {
                MessageBoxHelper.ShowWarningMessage(Constants.PleaseSeletDefaultRoomOption);
                return;
            }

            // Create mode opens an empty selection owned by this window.
            if (m_RoomType == null)
            {
                //新增
                TimingRulesSelect timing = new TimingRulesSelect();
                timing.Owner = this;
                timing.ShowDialog();
                // The whole selection is replaced rather than merged with earlier picks.
                timerulelist_SelectList = timing.m_SelectItemInfo.Select(p => p.RulesModel).ToList();

                ShowText();
            }
            else
            {
                //更改
                List<int> selectList = null;
                // Edit mode preselects the pks saved on the room type, not any unsaved picks made
                // since the window opened.
                if (!string.IsNullOrEmpty(m_RoomType.v_kx_jfgz_pk))
                {
                    List<string> strlist = m_RoomType.v_kx_jfgz_pk.Split(',').ToList();
                    selectList = strlist.Select(p => int.Parse(p)).ToList();
                }

                TimingRulesSelect timing = new TimingRulesSelect(selectList);
                timing.ShowDialog();
                timerulelist_SelectList = timing.m_SelectItemInfo.Select(p => p.RulesModel).ToList();
                ShowText();
            }
        }

        /// <summary>
        /// Rebuilds `m_TimeRulesPkList` and the comma-ended name text from
        /// `timerulelist_SelectList`, leaving out the current default rule. For example, rules A
        /// (pk 3) and B (pk 5) with default 3 give [5] and "B,".
        /// </summary>
        private void ShowText()
        {
            m_TimeRulesPkList.Clear();
            string str = "";
            // The pk list is already cleared, but with an empty selection the text box keeps its
            // previous content.
            if (null == timerulelist_SelectList || timerulelist_SelectList.Count == 0)
            {
                return;
            }

            foreach (var item in timerulelist_SelectList)
            {
                // The default rule is never stored as an extra rule.
                if (int.Parse(cmbDefaultTimingRules.SelectedValue.ToString()) == item.pk)
                {
                    continue;
                }

                // Blocks duplicate pks, but the name is still appended below, so a repeated rule
                // shows twice in the text.
                if (!m_TimeRulesPkList.Contains(item.pk))
                {
                    m_TimeRulesPkList.Add(item.pk);
                }
                timerulelist_Name.Add(item.v_name);
                str = str + item.v_name + ",";
            }

            txtOtherTimingRules.Text = str;
        }

        /// <summary>
        /// 增加临时收费规则
        /// </summary>
        private void BtnAddTimingRules_Click(object sender, RoutedEventArgs e)
        {
            // Opens the rule editor as a modal dialog, then reloads the rule list so a newly added
            // rule can be picked.
            TimingRulesInfo info = new TimingRulesInfo();
            info.Owner = this;
            info.ShowDialog();
            // Remembers the current default rule pk so it can be reselected after the reload.
            int index = int.Parse(cmbDefaultTimingRules.SelectedValue.ToString()); ;
            TimeRuleLists.Clear();
            var timerulelist = TimeRulesManager.Instance.GetTimeRulesModelList();
            // The list is refilled in place, which raises no change notice, so `Items.Refresh`
            // makes the combo show the new rules.
            TimeRuleLists.AddRange(timerulelist);
            cmbDefaultTimingRules.Items.Refresh();

            bool IsExistKey = false;
            // Restores the earlier default if its pk still exists; otherwise the first rule is
            // selected.
            foreach (base_time_rules model in TimeRuleLists)
            {
                if (model.pk == index)
                {
                    IsExistKey = true;
                    break;
                }
            }
            if (IsExistKey) cmbDefaultTimingRules.SelectedValue = index;
            else cmbDefaultTimingRules.SelectedIndex = 0;
        }

        /// <summary>
        /// 显示消费规则
        /// </summary>
        private void ButtonDisplayControl()
        {
            // Shows the consumption rule group or the private room rule group depending on the
            // software version. `Music_Supermaket` hides both groups and `gridComsRule`, and
            // unlisted versions keep their XAML visibility.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.WFW:
                case SoftVersionType.ZJB:
                case SoftVersionType.Standard:
                case SoftVersionType.Music:
                    GroupBoxConsumeRules.Visibility = System.Windows.Visibility.Visible;
                    GroupBoxGuestRoomRules.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case SoftVersionType.KTV:
                    GroupBoxConsumeRules.Visibility = System.Windows.Visibility.Collapsed;
                    GroupBoxGuestRoomRules.Visibility = System.Windows.Visibility.Visible;
                    break;
                case SoftVersionType.Music_Supermaket:
                    gridComsRule.Visibility = System.Windows.Visibility.Collapsed;
                    GroupBoxConsumeRules.Visibility = System.Windows.Visibility.Collapsed;
                    GroupBoxGuestRoomRules.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 计费等待提示方式切换，切换空闲提示时间是否可见
        /// </summary>

        private void cmbDefaultTimingRulesWay_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 0 is countdown, which needs no wait time, so the panel is hidden. Any other
            // index, including -1 when the combo has no items, shows it.
            if (cmbDefaultTimingRulesWay.SelectedIndex == 0)
            {
                WrapPanelWaitTime.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                WrapPanelWaitTime.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion 方法
    }
}
