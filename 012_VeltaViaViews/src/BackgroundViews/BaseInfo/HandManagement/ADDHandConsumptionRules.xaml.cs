/*
 * A WPF dialog that adds or edits one hand-tag rule record (base_hand_role), covering the basic
 * usage amount, an overtime rule tied to an open-bill service item, and a delayed-consumption rule
 * tied to a second service item. On load, the window fills its fields either with defaults and the
 * next free number or from the record passed to the constructor. Two pick buttons open
 * ServeCommoditySelect and cache the chosen item in m_ItemModel or consumptionServerModel, and
 * saving reads those caches. Saving runs saveBtn_Click's checks first, then IsSave builds a fresh
 * model from the controls. IsSave inserts or updates it through HandManager depending on
 * isAddOrUpdate, which the caller sets, and on success notifies WebServiceManager, writes a system
 * log entry and closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.Common;
using VeltaVia.Modules;
using System.Windows.Threading;
using Newtonsoft.Json;
using VeltaVia.Views.BackgroundViews.BaseInfo;
using FenteTia.Controls.ComboBoxs;
using VeltaVia.Modules.StaticVariables;
using CalneZa.UI;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using GoodsManagement = GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// ADDHandConsumptionRules.xaml 的交互逻辑
    /// </summary>
    public partial class ADDHandConsumptionRules : WindowBase
    {
        /// <summary>
        /// The record being edited, set only by the second constructor; WindowBase_Loaded chooses
        /// defaults when it is null and copies its values otherwise, and the update branch of
        /// IsSave reads its pk and t_create.
        /// </summary>
        public base_hand_role HandRolesModel = null;

        /// <summary>
        /// Chooses the save branch: true inserts a new record, false updates one. Neither
        /// constructor sets it, so the caller must; the update branch reads HandRolesModel.pk, so
        /// false needs the record constructor.
        /// </summary>
        public bool isAddOrUpdate = false;

        /// <summary>
        /// Service item chosen as the open-bill item for the overtime rule, set by
        /// ZenrarenButtonExItem_Click or by loading an existing record; IsSave stores its pk only
        /// when the overtime rule is ticked.
        /// </summary>
        public base_server_item_info m_ItemModel = null;

        /// <summary>
        /// Service item chosen for the delayed-consumption rule, set by
        /// ZenrarenButtonConsumptionServer_Click or on load; IsSave stores its pk only when that
        /// rule is ticked.
        /// </summary>
        public base_server_item_info consumptionServerModel = null;

        /// <summary>
        /// Fallback number: GetMaxID returns 1000 when no rules exist yet, otherwise overwrites
        /// this with the highest number plus one.
        /// </summary>
        int startNumber = 1000;

        #region 初始化
        /// <summary>
        /// With no record passed, HandRolesModel stays null, so loading fills in add-mode defaults.
        /// </summary>
        public ADDHandConsumptionRules()
        {
            InitializeComponent();

            // Keeps the amount label in step with the chosen type; the handler only swaps the
            // label text.
            comHourOrTimeType.SelectionChanged += ComHourOrTimeType_SelectionChanged;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public ADDHandConsumptionRules(base_hand_role handRolesModel)
        {
            InitializeComponent();

            HandRolesModel = handRolesModel;

            comHourOrTimeType.SelectionChanged += ComHourOrTimeType_SelectionChanged;
        }

        /// <summary>
        /// 钟点类型改变后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComHourOrTimeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means hours and index 1 means time length (overtime); the same index is
            // saved as i_type. Any other index leaves the label as it was.
            if (comHourOrTimeType.SelectedIndex == 0)
            {

                lblHourOrTime.Content = "小时数：";
            }
            else if (comHourOrTimeType.SelectedIndex == 1)
            {

                lblHourOrTime.Content = "时间长(加时)：";
            }
        }
        #endregion

        /// <summary>
        /// 保存按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and the first failure shows its message and returns without
            // saving; only the name is always required, and each later check applies only when its
            // checkbox is ticked.
            if (string.IsNullOrEmpty(txtRolesName.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入手牌类型名称！", Constants.CONFIRM);
                return;
            }

            // With the usage rule on, txtRolesCount must be non-empty for either type; only the
            // message wording depends on the type.
            if (cbEnableRoles.IsChecked.GetValueOrDefault())
            {
                if (comHourOrTimeType.SelectedIndex == 0)
                {
                    if (string.IsNullOrEmpty(txtRolesCount.Text.Trim()))
                    {
                        MessageBoxHelper.Show("请输入手牌使用小时数！", Constants.CONFIRM);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(txtRolesCount.Text.Trim()))
                    {
                        MessageBoxHelper.Show("请输入手牌使用时间长(加时)！", Constants.CONFIRM);
                        return;
                    }
                }
            }

            // The overtime rule needs an open-bill item; the check looks at the textbox text
            // rather than at m_ItemModel.
            if (cbEnableOutTimeRoles.IsChecked.GetValueOrDefault())
            {
                if (string.IsNullOrEmpty(TextBoxOpenBillItem.Text.Trim()))
                {
                    MessageBoxHelper.Show("请先选择开单项目！", Constants.CONFIRM);
                    return;
                }
            }

            // The delayed-consumption rule needs both minute fields and an item name. Loading and
            // the LostFocus handlers keep the minute fields at "0" rather than blank, so these two
            // checks pass with a value of 0.
            if (cbEnableConsumptionRoles.IsChecked.GetValueOrDefault())
            {
                if (string.IsNullOrEmpty(txtConsumptionExceedMinute.Text.Trim()))
                {
                    MessageBoxHelper.Show("请先输入延时消费间隔分钟数！", Constants.CONFIRM);
                    return;
                }

                if (string.IsNullOrEmpty(txtConsumptionRolesMinute.Text.Trim()))
                {
                    MessageBoxHelper.Show("请先输入消费间隔分钟数！", Constants.CONFIRM);
                    return;
                }

                if (string.IsNullOrEmpty(TextBoxConsumptionServerName.Text.Trim()))
                {
                    MessageBoxHelper.Show("请先选择延时消费项目名称！", Constants.CONFIRM);
                    return;
                }
            }


            // Reached only when every enabled section has passed its checks.
            IsSave();
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void IsSave()
        {
            if (isAddOrUpdate)
            {
                //检查是否已存在改编号
                var lastModel = HandManager.Instance.GetHandRoleNoModel(txtRolesNo.Text);

                // A number already in use, for example one saved from another window after this
                // one opened, is replaced with HandManager's next number; the new number is shown
                // in the box and then saved.
                if (lastModel != null)
                {
                    //重新获取编号
                    txtRolesNo.Text = HandManager.Instance.MaxGetHandRoleNo();
                }

                // A fresh model is built from the controls; fields not assigned here keep the
                // entity's defaults.
                base_hand_role model = new base_hand_role();
                model.v_no = txtRolesNo.Text.Trim();
                model.v_name = txtRolesName.Text.Trim();
                model.i_type = comHourOrTimeType.SelectedIndex;
                model.v_remark = txtRolesRemark.Text.Trim();
                // Blank or non-numeric text is stored as 0. Loaded seeds "0" in add
                // mode so the field starts out numeric.
                decimal amount;
                model.f_amount = decimal.TryParse(txtRolesCount.Text, out amount) ? amount : 0;
                model.i_lock = cbHandStart.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_enable_coms_roles = cbEnableRoles.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_enable_overtime_roles = cbEnableOutTimeRoles.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_associated_room_failure = cbAssociatedRoomFailure.IsChecked.GetValueOrDefault() ? 1 : 0;
                // Overtime hours are read from the text box; the result of ConvertObjectToInt is
                // stored as is.
                model.i_over_time = TextBoxOverHour.Text.Trim().ConvertObjectToInt();
                // The item key is stored only when the overtime rule is on and an item was picked;
                // otherwise i_server_pk is left unassigned.
                if (cbEnableOutTimeRoles.IsChecked.GetValueOrDefault() && m_ItemModel != null)
                {
                    model.i_server_pk = m_ItemModel.pk;
                }
                // The combo indexes themselves are stored as the start and end values, and loading
                // sets SelectedIndex back from them, so the combo item order must stay fixed.
                model.i_gyf_start_time = comHourTimeStart.SelectedIndex;
                model.i_gyf_ent_time = comHourTimeEnd.SelectedIndex;
                // A blank split field is stored as 0 instead of being converted.
                if (string.IsNullOrEmpty(txtTimeSplit.Text.Trim()))
                {
                    model.i_add_second = 0;
                }
                else
                {
                    model.i_add_second = txtTimeSplit.Text.ConvertObjectToInt();
                }
                model.f_overtime_capping_money = txtOvertimeCappingMoney.InputValue;
                // The creation time is set to now only when adding; the update branch copies the
                // original.
                model.t_create = DateTime.Now;
                model.i_operate_pk = PublicVariables.CurrentUser.pk;
                model.v_operate_name = PublicVariables.CurrentUser.v_name;

                #region 延时消费手牌
                // The two minute fields are stored even when the delayed-consumption rule is off.
                model.i_enable_consumption_roles = cbEnableConsumptionRoles.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_consumption_exceed_minute = txtConsumptionExceedMinute.InputValue.ConvertObjectToInt();
                model.i_consumption_roles_minute = txtConsumptionRolesMinute.InputValue.ConvertObjectToInt();

                // The item key is stored only when a delayed-consumption item is cached and the
                // rule is ticked.
                if (consumptionServerModel != null && cbEnableConsumptionRoles.IsChecked.GetValueOrDefault())
                {
                    model.i_consumption_server_pk = consumptionServerModel.pk;
                }
                model.f_consumption_capping_money = txtConsumptionCappingMoney.InputValue;
                #endregion

                //保存数据
                var result = HandManager.Instance.AddHandRole(model);
                // On success, the web service is told the rule number before the message, log
                // entry and close; on failure, the dialog stays open with its input so the user
                // can retry.
                if (result)
                {
                    WebServiceManager.Instance.AddHandRule(model.v_no);
                    MessageBoxHelper.Show("添加手牌类型成功！", Constants.CONFIRM);
                    string logMessage = string.Format("操作员：{0}，工号：{1} 添加手牌类型：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.SettingLogger, logMessage, 0);

                    Close();
                }
                else
                {
                    MessageBoxHelper.Show("添加手牌类型失败!", Constants.CONFIRM);
                }
               
            }
            else
            {
                // The update builds a new model with the same field mapping as the add branch,
                // keyed by the loaded record's pk. There is no duplicate-number check here; the
                // number box is read-only in edit mode.
                base_hand_role model = new base_hand_role();
                model.pk = HandRolesModel.pk;
                model.v_no = txtRolesNo.Text.Trim();
                model.v_name = txtRolesName.Text.Trim();
                model.i_type = comHourOrTimeType.SelectedIndex;
                model.v_remark = txtRolesRemark.Text.Trim();
                decimal amount;
                model.f_amount = decimal.TryParse(txtRolesCount.Text, out amount) ? amount : 0;
                model.i_lock = cbHandStart.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_enable_coms_roles = cbEnableRoles.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_enable_overtime_roles = cbEnableOutTimeRoles.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_over_time = TextBoxOverHour.Text.Trim().ConvertObjectToInt();
                model.i_gyf_start_time = comHourTimeStart.SelectedIndex;
                model.i_gyf_ent_time = comHourTimeEnd.SelectedIndex;
                model.i_associated_room_failure = cbAssociatedRoomFailure.IsChecked.GetValueOrDefault() ? 1 : 0;
                if (cbEnableOutTimeRoles.IsChecked.GetValueOrDefault() && m_ItemModel != null)
                {
                    model.i_server_pk = m_ItemModel.pk;
                }
                if (string.IsNullOrEmpty(txtTimeSplit.Text.Trim()))
                {
                    model.i_add_second = 0;
                }
                else
                {
                    model.i_add_second = txtTimeSplit.Text.ConvertObjectToInt();
                }
                model.f_overtime_capping_money = txtOvertimeCappingMoney.InputValue;
                // Keeps the original creation time, so an edit does not change it.
                model.t_create = HandRolesModel.t_create;
                model.i_operate_pk = PublicVariables.CurrentUser.pk;
                model.v_operate_name = PublicVariables.CurrentUser.v_name;


                #region 延时消费手牌
                model.i_enable_consumption_roles = cbEnableConsumptionRoles.IsChecked.GetValueOrDefault() ? 1 : 0;
                model.i_consumption_exceed_minute = txtConsumptionExceedMinute.InputValue.ConvertObjectToInt();
                model.i_consumption_roles_minute = txtConsumptionRolesMinute.InputValue.ConvertObjectToInt();
                if (consumptionServerModel != null && cbEnableConsumptionRoles.IsChecked.GetValueOrDefault())
                {
                    model.i_consumption_server_pk = consumptionServerModel.pk;
                }
                model.f_consumption_capping_money = txtConsumptionCappingMoney.InputValue;
                #endregion

                // HandManager receives the whole model, so any field left unassigned here is sent
                // with its default value.
                var result = HandManager.Instance.UpdateHandRole(model);

                if (result)
                {
                    // Same notify, message, log and close sequence as the add branch, with update
                    // wording.
                    WebServiceManager.Instance.UpdateHandRule(model.v_no);
                    MessageBoxHelper.Show("修改手牌类型成功!", Constants.CONFIRM);
                    string logMessage = string.Format("操作员：{0}，工号：{1} 修改手牌类型：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.SettingLogger, logMessage, 0);

                    Close();
                }
                else
                {
                    MessageBoxHelper.Show("修改手牌类型失败!", Constants.CONFIRM);
                }
            }
        }

        #region 自动编号方法
        /// <summary>
        /// 主窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception while filling the form is logged and swallowed, so the window stays
            // open with whatever fields had been set before the failure.
            try
            {
                // A null record means add mode, so every field is reset to a default.
                if (HandRolesModel == null)
                {
                    // The next number is computed from the existing rules, e.g. 1002 when the
                    // largest is 1001.
                    txtRolesNo.Text = GetMaxID().ToString();
                    txtRolesName.Text = "";
                    // Seeds "0" so the amount field starts out numeric.
                    txtRolesCount.Text = "0";
                    cbHandStart.IsChecked = false;
                    txtRolesRemark.Text = "";
                    comHourOrTimeType.SelectedIndex = 0;
                    cbEnableRoles.IsChecked = false;
                    cbEnableOutTimeRoles.IsChecked = false;
                    TextBoxOverHour.Text = "";

                    TextBoxOpenBillItem.Text = "";
                    txtTimeSplit.Text = "0";
                    txtOvertimeCappingMoney.Text = "0";
                    comHourTimeStart.SelectedIndex = 0;
                    comHourTimeEnd.SelectedIndex = 0;
                    cbAssociatedRoomFailure.IsChecked = false;

                    #region 延时消费手牌
                    cbEnableConsumptionRoles.IsChecked = false;
                    txtConsumptionExceedMinute.Text = "0";
                    txtConsumptionRolesMinute.Text = "0";
                    // Formats zero with two decimals, giving "0.00".
                    txtConsumptionCappingMoney.Text = ((float)0.00).ToString("F2");
                    TextBoxConsumptionServerName.Text = "";
                    // Clears any cached item so a save in add mode stores no delayed-consumption
                    // key until one is picked.
                    consumptionServerModel = null;
                    #endregion
                }
                else
                {

                    // In edit mode the number cannot be changed, so the update keeps the same
                    // v_no.
                    txtRolesNo.IsReadOnly = true;
                    txtRolesNo.Text = HandRolesModel.v_no;
                    txtRolesName.Text = HandRolesModel.v_name;
                    txtRolesCount.Text = HandRolesModel.f_amount.ToString();
                    cbHandStart.IsChecked = HandRolesModel.i_lock == 1 ? true : false;
                    // Setting the index here also fires the selection handler, which updates the
                    // amount label.
                    comHourOrTimeType.SelectedIndex = (int)HandRolesModel.i_type;
                    txtRolesRemark.Text = HandRolesModel.v_remark;
                    cbEnableRoles.IsChecked = HandRolesModel.i_enable_coms_roles == 1 ? true : false;
                    cbEnableOutTimeRoles.IsChecked = HandRolesModel.i_enable_overtime_roles == 1 ? true : false;
                    comHourTimeStart.SelectedIndex = (int)HandRolesModel.i_gyf_start_time;
                    comHourTimeEnd.SelectedIndex = (int)HandRolesModel.i_gyf_ent_time;
                    TextBoxOverHour.Text = HandRolesModel.i_over_time.Value.ToString();
                    cbAssociatedRoomFailure.IsChecked = HandRolesModel.i_associated_room_failure == 1 ? true : false;

                    // A missing key or 0 means no overtime item is linked.
                    if (HandRolesModel.i_server_pk.GetValueOrDefault() == 0)
                    {
                        TextBoxOpenBillItem.Text = "";
                    }
                    else
                    {
                        // The overtime item is looked up by its stored key; when it is not found,
                        // the text is cleared and m_ItemModel is not assigned here.
                        var itemModel = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(HandRolesModel.i_server_pk.Value);
                        if (itemModel != null)
                        {
                            TextBoxOpenBillItem.Text = itemModel.v_name;
                            this.m_ItemModel = itemModel;
                        }
                        else
                        {
                            TextBoxOpenBillItem.Text = "";
                        }
                    }
                    // The stored seconds value is shown as plain text, and IsSave converts it
                    // back.
                    txtTimeSplit.Text = HandRolesModel.i_add_second.Value.ToString();
                    txtOvertimeCappingMoney.Text = HandRolesModel.f_overtime_capping_money.ToString();

                    #region 延时消费手牌
                    cbEnableConsumptionRoles.IsChecked = HandRolesModel.i_enable_consumption_roles == 1 ? true : false;
                    txtConsumptionExceedMinute.Text = HandRolesModel.i_consumption_exceed_minute.Value.ToString();
                    txtConsumptionRolesMinute.Text = HandRolesModel.i_consumption_roles_minute.Value.ToString();
                    // Shows the cap with two decimals, e.g. 12.5 becomes "12.50".
                    txtConsumptionCappingMoney.Text = HandRolesModel.f_consumption_capping_money.Value.ToString("F2");
                    // A missing key or 0 means no delayed-consumption item is linked. The cached model is
                    // cleared so that a save cannot store an old key.
                    if (HandRolesModel.i_consumption_server_pk.GetValueOrDefault() == 0)
                    {
                        TextBoxConsumptionServerName.Text = "";
                        consumptionServerModel = null;
                    }
                    else
                    {
                        // The delayed-consumption item is looked up by key; when it is not found,
                        // only the text is cleared.
                        var serverItemModel = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(HandRolesModel.i_consumption_server_pk.Value);
                        if (serverItemModel != null)
                        {
                            TextBoxConsumptionServerName.Text = serverItemModel.v_name;
                            consumptionServerModel = serverItemModel;
                        }
                        else
                        {
                            TextBoxConsumptionServerName.Text = "";
                        }
                    }
                    #endregion

                }

                // Focus goes to the name field, the one input that saving always requires.
                txtRolesName.Focus();
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // one.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ADDHandConsumptionRules), "load add body rules error:" + message, ex);
            }
        }

        /// <summary>
        /// 获取自动编码方法
        /// </summary>
        /// <returns></returns>
        private Int32 GetMaxID()
        {
            // Computes the next rule number from all existing rules.
            var models = HandManager.Instance.GetHandRolesList();
            if (models != null && models.Count > 0)
            {
                // The descending order is by the numeric value of v_no, so "1000" sorts above
                // "999"; with "1000" and "1001" the next number is 1002.
                var model = models.OrderByDescending(n => n.v_no.ConvertStringToInt()).FirstOrDefault();
                // If the top v_no does not parse as an int, TryParse leaves value at 0 and the
                // next number becomes 1.
                int value = 0;
                int.TryParse(model.v_no, out value);
                // Overwrites the field, so the 1000 fallback applies only when the list is null or
                // empty.
                startNumber = value + 1;
            }
            return startNumber;
        }
        #endregion

        /// <summary>
        /// 选择项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens the picker modally; the code below runs only after it closes.
            var winSelect = new ServeCommoditySelect();
            winSelect.Owner = this;
            winSelect.ShowDialog();

            // A non-null selection means an item was chosen. Otherwise both the cache and the text
            // are cleared, so an enabled overtime rule fails validation until an item is picked.
            if (winSelect.m_currentSelectpk != null)
            {
                // The full item is read again by its key; if that returns null, m_ItemModel
                // becomes null and the text box keeps its earlier text.
                m_ItemModel = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(winSelect.m_currentSelectpk.pk);

                if (m_ItemModel != null)
                {
                    TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                }
            }
            else
            {
                m_ItemModel = null;
                TextBoxOpenBillItem.Text = "";
            }
        }

        /// <summary>
        /// 选择 延时消费项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonConsumptionServer_Click(object sender, RoutedEventArgs e)
        {
            // Works the same way as the open-bill picker, but fills the delayed-consumption item
            // and its text box.
            var winSelect = new ServeCommoditySelect();
            winSelect.Owner = this;
            winSelect.ShowDialog();

            if (winSelect.m_currentSelectpk != null)
            {
                // A null lookup leaves consumptionServerModel null and the name box with its
                // earlier text.
                consumptionServerModel = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(winSelect.m_currentSelectpk.pk);

                if (consumptionServerModel != null)
                {
                    TextBoxConsumptionServerName.Text = consumptionServerModel.v_name;
                }
            }
            else
            {
                consumptionServerModel = null;
                TextBoxConsumptionServerName.Text = "";
            }
        }

        /// <summary>
        /// 间隔时间失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtConsumptionExceedMinute_LostFocus(object sender, RoutedEventArgs e)
        {
            // Whenever the value converts to 0, the text is reset to "0", so the field is never
            // left blank and IsSave reads a number.
            if (txtConsumptionExceedMinute.InputValue.ConvertObjectToInt() == 0)
            {
                txtConsumptionExceedMinute.Text = "0";
            }
        }

        /// <summary>
        /// 间隔时间失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtConsumptionRolesMinute_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same reset as the other interval field: a value that converts to 0 is shown as "0".
            if (txtConsumptionRolesMinute.InputValue.ConvertObjectToInt() == 0)
            {
                txtConsumptionRolesMinute.Text = "0";
            }
        }
    }
}
