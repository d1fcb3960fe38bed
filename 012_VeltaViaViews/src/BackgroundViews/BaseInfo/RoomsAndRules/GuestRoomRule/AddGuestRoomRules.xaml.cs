/*
 * Dialog window for creating or editing one guest room pricing rule: its number, name, breakfast,
 * reserve and bed counts, hour-room flag, normal, holiday and weekend prices with three member
 * levels each, and billing and exceed-minute timings. GuestRoomRuleModel picks the mode: null
 * means a new rule, otherwise that record is edited in place. Window_Loaded fills or clears the
 * form, and the save handler validates it, copies every field back into a record and sends it to
 * GuestRoomManager. Focus and text handlers keep the exceed-minute boxes and their labels
 * consistent, and the three member-price buttons open a MemPrice dialog that returns levels two
 * and three through a delegate.
 */
using System.Data;
using GarviTro;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.GuestRoomRule
{
    /// <summary>
    /// AddGuestRoomRules.xaml 的交互逻辑
    /// </summary>
    public partial class AddGuestRoomRules : WindowBase
    {
        /// <summary>
        /// Must be set by the caller before the window loads, because Window_Loaded and the save
        /// handler both branch on whether it is null; in edit mode the save writes straight into
        /// this object, so the caller's instance holds the new values even when the update call
        /// returns false.
        /// </summary>
        public guest_room_rule_info GuestRoomRuleModel;

        public AddGuestRoomRules()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception while filling the form is logged and swallowed, so the window stays
            // open with whatever fields were filled before the failure.
            try
            {
                #region 新增、编辑 切换重置表单信息
                // Add mode clears every box and sets the three count boxes to 0; the member-price
                // boxes are not touched in this branch.
                if (GuestRoomRuleModel == null)//新增
                {
                    // The proposed number comes from GetRulesNo, which reads the full rule list;
                    // the box stays editable in add mode, so the user can overwrite it before
                    // saving.
                    txtRolesNo.Text = GetRulesNo().ToString();
                    // Setting the name can raise txtRolesName_TextChanged, which regenerates the
                    // brief code, so the brief code is cleared only after the name.
                    txtRolesName.Text = "";
                    textBoxSortCode.Text = "";
                    textBoxBreakfastNum.Text = "0";
                    textBoxReserveNum.Text = "0";
                    textBoxBedsNum.Text = "0";
                    checkBoxHourRoom.IsChecked = false;
                    textBoxDecmalHousingPrice.Text = "";
                    textBoxNormalHourRoomPrice.Text = "";
                    textBoxNormalBedRoomPrice.Text = "";
                    textNormalWeeHoursRoomPrice.Text = "";
                    textBoxHolidaysRoomPrice.Text = "";
                    textBoxHolidaysHourRoomPrice.Text = "";
                    textBoxHolidaysBedRoomPrice.Text = "";
                    textHolidaysWeeHoursRoomPrice.Text = "";
                    textBoxWeekendRoomPrice.Text = "";
                    textBoxWeekendHourRoomPrice.Text = "";
                    textBoxWeekendBedRoomPrice.Text = "";
                    textWeekendWeeHoursRoomPrice.Text = "";
                    textBoxBillingTime.Text = "";
                    textBoxFreeBillingTime.Text = "";
                    textBoxLongestTime.Text = "";
                    textBoxExceedMinuteTime.Text = "";
                    textBoxExceedMinutePrice.Text = "";
                    txtExceedMinuteFree.Text = "";
                    lableExceedTime.Content = "";
                    txtExceedMinuteEndTime.Text = "";
                    labelStartMinutes.Content = "";
                    labelEndMinutes.Content = "";
                }
                else//编辑
                {
                    // The number identifies the stored rule and the edit branch of the save never
                    // writes v_no back, so the box is locked here.
                    txtRolesNo.IsReadOnly = true;
                    txtRolesNo.Text = GuestRoomRuleModel.v_no;
                    // Writing the name can raise txtRolesName_TextChanged and replace
                    // textBoxSortCode with a generated code; the next line runs afterwards so the
                    // stored brief code wins.
                    txtRolesName.Text = GuestRoomRuleModel.v_name;
                    textBoxSortCode.Text = GuestRoomRuleModel.v_brief_code;
                    textBoxBreakfastNum.Text = GuestRoomRuleModel.f_breakfast_amount.ToString();
                    textBoxReserveNum.Text = GuestRoomRuleModel.f_reserve_amount.ToString();
                    textBoxBedsNum.Text = GuestRoomRuleModel.f_bed_amount.ToString();
                    // Only a stored flag of exactly 1 checks the box; 0 or any other value leaves
                    // it unchecked.
                    checkBoxHourRoom.IsChecked = GuestRoomRuleModel.i_hour_room_flag==1?true:false;
                    textBoxDecmalHousingPrice.Text = GuestRoomRuleModel.f_normal_room_price.ToString();
                    textBoxNormalHourRoomPrice.Text = GuestRoomRuleModel.f_normal_hour_room_price.ToString();
                    textBoxNormalBedRoomPrice.Text = GuestRoomRuleModel.f_normal_bed_room_price.ToString();
                    textNormalWeeHoursRoomPrice.Text = GuestRoomRuleModel.f_normal_wee_hours_room_price.ToString();
                    textBoxHolidaysRoomPrice.Text = GuestRoomRuleModel.f_holidays_room_price.ToString();
                    textBoxHolidaysHourRoomPrice.Text = GuestRoomRuleModel.f_holidays_hour_room_price.ToString();
                    textBoxHolidaysBedRoomPrice.Text = GuestRoomRuleModel.f_holidays_bed_room_price.ToString();
                    textHolidaysWeeHoursRoomPrice.Text = GuestRoomRuleModel.f_holidays_wee_hours_room_price.ToString();
                    textBoxWeekendRoomPrice.Text = GuestRoomRuleModel.f_weekend_room_price.ToString();
                    textBoxWeekendHourRoomPrice.Text = GuestRoomRuleModel.f_weekend_hour_room_price.ToString();
                    textBoxWeekendBedRoomPrice.Text = GuestRoomRuleModel.f_weekend_bed_room_price.ToString();
                    textWeekendWeeHoursRoomPrice.Text = GuestRoomRuleModel.f_weekend_wee_hours_room_price.ToString();
                    textBoxBillingTime.Text = GuestRoomRuleModel.i_billing_time.ToString();
                    textBoxFreeBillingTime.Text = GuestRoomRuleModel.i_free_billing_time.ToString();
                    textBoxLongestTime.Text = GuestRoomRuleModel.i_longest_time.ToString();
                    textboxHolidaysMemPrice1.Text = GuestRoomRuleModel.f_holidays_room_member_price1.ToString();
                    textboxHolidaysMemPrice2.Text = GuestRoomRuleModel.f_holidays_room_member_price2.ToString();
                    textboxHolidaysMemPrice3.Text = GuestRoomRuleModel.f_holidays_room_member_price3.ToString();
                    textboxNormalMemPrice1.Text=GuestRoomRuleModel.f_normal_room_member_price1.ToString();
                    textboxNormalMemPrice2.Text = GuestRoomRuleModel.f_normal_room_member_price2.ToString();
                    textboxNormalMemPrice3.Text = GuestRoomRuleModel.f_normal_room_member_price3.ToString();
                    textboxWeekendMemPrice1.Text=GuestRoomRuleModel.f_weekend_room_member_price1.ToString();
                    textboxWeekendMemPrice2.Text = GuestRoomRuleModel.f_weekend_room_member_price2.ToString();
                    textboxWeekendMemPrice3.Text = GuestRoomRuleModel.f_weekend_room_member_price3.ToString();
                    // Filling the exceed-minute boxes can raise their text-change handlers, which
                    // rewrite lableExceedTime, labelStartMinutes and labelEndMinutes from the box
                    // values.
                    textBoxExceedMinuteTime.Text= GuestRoomRuleModel.i_exceed_minute_time.ToString();
                    textBoxExceedMinutePrice.Text = GuestRoomRuleModel.f_exceed_minute_price.ToString();
                    txtExceedMinuteFree.Text = GuestRoomRuleModel.i_exceed_minute_free_time.ToString();
                    // The three labels are assigned from the record after their related boxes are
                    // filled, so the stored values replace whatever the text-change handlers
                    // derived while the boxes were populated.
                    lableExceedTime.Content = GuestRoomRuleModel.i_exceed_minute_start_time;
                    txtExceedMinuteEndTime.Text = GuestRoomRuleModel.i_exceed_minute_end_time.ToString();
                    labelStartMinutes.Content = GuestRoomRuleModel.i_exceed_minute_starts_time;
                    labelEndMinutes.Content = GuestRoomRuleModel.i_exceed_minute_ends_time;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when one exists, because it usually
                // carries the underlying cause; the full exception is still passed to the log.
                string expMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AddGuestRoomRules), "窗体加载时，执行异常：" + expMsg, ex);

            }
        }

        /// <summary>
        ///   计算结账规则编码
        /// </summary>
        /// <returns></returns>
        private int GetRulesNo()
        {
            // 1000 is the number handed out when no rules exist yet or the list comes back null;
            // in that case it is returned without the +1.
            int maxRulesNo = 1000;
            List<guest_room_rule_info> guestRoomRuleInfos = GuestRoomManager.Instance.GetGuestRoomRuleList();
            if (guestRoomRuleInfos != null && guestRoomRuleInfos.Count > 0)
            {
                // Rules are ordered by their v_no string, and the first one after a descending
                // sort is treated as the highest number.
                var maxPayType = guestRoomRuleInfos.OrderByDescending((a) => a.v_no).FirstOrDefault();
                if (maxPayType != null)
                {
                    maxRulesNo = maxPayType.v_no.ConvertStringToInt();
                }

                // The increment runs only when the list had rules; for example, existing numbers
                // "1000" and "1003" give 1003 as the top entry and a result of 1004.
                maxRulesNo += 1;
            }

            return maxRulesNo;
        }
        


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the name is required; whitespace-only text passes this check.
            if (string.IsNullOrEmpty(txtRolesName.Text))
            {
                MessageBoxHelper.Show("规则名称不能为空！", "提示");
                return;
            }
            // The two billing-time checks together reject any billing time of zero or less whether
            // or not hour-room is ticked; the checkbox only chooses which message appears.
            if (textBoxBillingTime.InputValue <= 0 && checkBoxHourRoom.IsChecked!=true)
            {
                MessageBoxHelper.Show("计费时间不能为空且低于0！", "提示");
                return;
            }
            if (checkBoxHourRoom.IsChecked==true && textBoxBillingTime.InputValue <= 0)
            {
                MessageBoxHelper.Show("小时房计费时间不能为空且低于0！", "提示");
                return;
            }
            // Each failed validation above returns before this point, so nothing is written unless
            // the name and billing time pass.
            if (GuestRoomRuleModel == null)//新增
            {

                // A fresh record is built so the manager receives only form values; on failure the
                // window stays open with the input intact.
                guest_room_rule_info guestRoomRule = new guest_room_rule_info();
                guestRoomRule.v_no = txtRolesNo.Text;
                guestRoomRule.v_name = txtRolesName.Text;
                guestRoomRule.v_brief_code = textBoxSortCode.Text;
                guestRoomRule.f_breakfast_amount = textBoxBreakfastNum.InputValue;
                guestRoomRule.f_reserve_amount = textBoxReserveNum.InputValue;
                guestRoomRule.f_bed_amount = textBoxBedsNum.InputValue;
                // Checked maps to 1 and unchecked to 0; a null IsChecked, possible on a
                // three-state checkbox, also gives 0.
                guestRoomRule.i_hour_room_flag =(int)(checkBoxHourRoom.IsChecked==true?1:0);
                guestRoomRule.f_normal_room_price = textBoxDecmalHousingPrice.InputValue;
                guestRoomRule.f_normal_hour_room_price = textBoxNormalHourRoomPrice.InputValue;
                guestRoomRule.f_normal_bed_room_price = textBoxNormalBedRoomPrice.InputValue;
                guestRoomRule.f_normal_wee_hours_room_price = textNormalWeeHoursRoomPrice.InputValue;
                guestRoomRule.f_holidays_room_price = textBoxHolidaysRoomPrice.InputValue;
                guestRoomRule.f_holidays_hour_room_price = textBoxHolidaysHourRoomPrice.InputValue;
                guestRoomRule.f_holidays_bed_room_price = textBoxHolidaysBedRoomPrice.InputValue;
                guestRoomRule.f_holidays_wee_hours_room_price = textHolidaysWeeHoursRoomPrice.InputValue;
                guestRoomRule.f_weekend_room_price = textBoxWeekendRoomPrice.InputValue;
                guestRoomRule.f_weekend_hour_room_price = textBoxWeekendHourRoomPrice.InputValue;
                guestRoomRule.f_weekend_bed_room_price = textBoxWeekendBedRoomPrice.InputValue;
                guestRoomRule.f_weekend_wee_hours_room_price = textWeekendWeeHoursRoomPrice.InputValue;
                // Time fields are read from the raw text and converted to int, while prices and
                // counts use the decimal InputValue.
                guestRoomRule.i_billing_time = textBoxBillingTime.Text.ConvertStringToInt();
                guestRoomRule.i_free_billing_time = textBoxFreeBillingTime.Text.ConvertStringToInt();
                guestRoomRule.i_longest_time = textBoxLongestTime.Text.ConvertStringToInt();
                guestRoomRule.f_holidays_room_member_price1 = textboxHolidaysMemPrice1.InputValue;
                guestRoomRule.f_holidays_room_member_price2 = textboxHolidaysMemPrice2.InputValue;
                guestRoomRule.f_holidays_room_member_price3 = textboxHolidaysMemPrice3.InputValue;
                guestRoomRule.f_normal_room_member_price1 = textboxNormalMemPrice1.InputValue;
                guestRoomRule.f_normal_room_member_price2 = textboxNormalMemPrice2.InputValue;
                guestRoomRule.f_normal_room_member_price3 = textboxNormalMemPrice3.InputValue;
                guestRoomRule.f_weekend_room_member_price1 = textboxWeekendMemPrice1.InputValue;
                guestRoomRule.f_weekend_room_member_price2 = textboxWeekendMemPrice2.InputValue;
                guestRoomRule.f_weekend_room_member_price3 = textboxWeekendMemPrice3.InputValue;
                guestRoomRule.i_exceed_minute_time = textBoxExceedMinuteTime.Text.ConvertStringToInt();
                guestRoomRule.f_exceed_minute_price = textBoxExceedMinutePrice.InputValue;
                guestRoomRule.i_exceed_minute_free_time = txtExceedMinuteFree.Text.ConvertStringToInt();
                // The label contents were set by the exceed-minute handlers or by Window_Loaded,
                // and they are converted back to int here so the derived start and end minutes are
                // stored with the rule.
                guestRoomRule.i_exceed_minute_start_time = lableExceedTime.Content.ConvertObjectToInt();
                guestRoomRule.i_exceed_minute_end_time = txtExceedMinuteEndTime.InputValue.ConvertObjectToInt();
                guestRoomRule.i_exceed_minute_starts_time = labelStartMinutes.Content.ConvertObjectToInt();
                guestRoomRule.i_exceed_minute_ends_time = labelEndMinutes.Content.ConvertObjectToInt();
                // The window closes only when the add call reports success; a false result shows
                // an error and keeps the dialog open for another try.
                bool res = GuestRoomManager.Instance.AddGuestRoomRule(guestRoomRule);
                if (!res)
                {
                    MessageBoxHelper.Show("保存房型价格规则失败，信息发生异常！", "提示");
                    return;
                }
                MessageBoxHelper.Show("保存房型价格规则成功！", "提示");
                this.Close();
            }
            else//编辑
            {
             
                // The edit branch writes into the caller's record instead of a copy and leaves
                // v_no unchanged, matching the read-only number box.
                GuestRoomRuleModel.v_name = txtRolesName.Text;
                GuestRoomRuleModel.v_brief_code = textBoxSortCode.Text;
                GuestRoomRuleModel.f_breakfast_amount = textBoxBreakfastNum.InputValue;
                GuestRoomRuleModel.f_reserve_amount = textBoxReserveNum.InputValue;
                GuestRoomRuleModel.f_bed_amount = textBoxBedsNum.InputValue;
                GuestRoomRuleModel.i_hour_room_flag = (int)(checkBoxHourRoom.IsChecked == true ? 1 : 0);
                GuestRoomRuleModel.f_normal_room_price = textBoxDecmalHousingPrice.InputValue;
                GuestRoomRuleModel.f_normal_hour_room_price = textBoxNormalHourRoomPrice.InputValue;
                GuestRoomRuleModel.f_normal_bed_room_price = textBoxNormalBedRoomPrice.InputValue;
                GuestRoomRuleModel.f_normal_wee_hours_room_price = textNormalWeeHoursRoomPrice.InputValue;
                GuestRoomRuleModel.f_holidays_room_price = textBoxHolidaysRoomPrice.InputValue;
                GuestRoomRuleModel.f_holidays_hour_room_price = textBoxHolidaysHourRoomPrice.InputValue;
                GuestRoomRuleModel.f_holidays_bed_room_price = textBoxHolidaysBedRoomPrice.InputValue;
                GuestRoomRuleModel.f_holidays_wee_hours_room_price = textHolidaysWeeHoursRoomPrice.InputValue;
                GuestRoomRuleModel.f_weekend_room_price = textBoxWeekendRoomPrice.InputValue;
                GuestRoomRuleModel.f_weekend_hour_room_price = textBoxWeekendHourRoomPrice.InputValue;
                GuestRoomRuleModel.f_weekend_bed_room_price = textBoxWeekendBedRoomPrice.InputValue;
                GuestRoomRuleModel.f_weekend_wee_hours_room_price = textWeekendWeeHoursRoomPrice.InputValue;
                GuestRoomRuleModel.i_billing_time = textBoxBillingTime.Text.ConvertStringToInt();
                GuestRoomRuleModel.i_free_billing_time = textBoxFreeBillingTime.Text.ConvertStringToInt();
                GuestRoomRuleModel.i_longest_time = textBoxLongestTime.Text.ConvertStringToInt();
                GuestRoomRuleModel.f_holidays_room_member_price1 = textboxHolidaysMemPrice1.InputValue;
                GuestRoomRuleModel.f_holidays_room_member_price2 = textboxHolidaysMemPrice2.InputValue;
                GuestRoomRuleModel.f_holidays_room_member_price3 = textboxHolidaysMemPrice3.InputValue;
                GuestRoomRuleModel.f_normal_room_member_price1 = textboxNormalMemPrice1.InputValue;
                GuestRoomRuleModel.f_normal_room_member_price2 = textboxNormalMemPrice2.InputValue;
                GuestRoomRuleModel.f_normal_room_member_price3 = textboxNormalMemPrice3.InputValue;
                GuestRoomRuleModel.f_weekend_room_member_price1 = textboxWeekendMemPrice1.InputValue;
                GuestRoomRuleModel.f_weekend_room_member_price2 = textboxWeekendMemPrice2.InputValue;
                GuestRoomRuleModel.f_weekend_room_member_price3 = textboxWeekendMemPrice3.InputValue;
                GuestRoomRuleModel.i_exceed_minute_time = textBoxExceedMinuteTime.Text.ConvertStringToInt();
                GuestRoomRuleModel.f_exceed_minute_price = textBoxExceedMinutePrice.InputValue;
                GuestRoomRuleModel.i_exceed_minute_free_time = txtExceedMinuteFree.Text.ConvertStringToInt();
                GuestRoomRuleModel.i_exceed_minute_start_time = lableExceedTime.Content.ConvertObjectToInt();
                GuestRoomRuleModel.i_exceed_minute_end_time = txtExceedMinuteEndTime.InputValue.ConvertObjectToInt();
                GuestRoomRuleModel.i_exceed_minute_starts_time = labelStartMinutes.Content.ConvertObjectToInt();
                GuestRoomRuleModel.i_exceed_minute_ends_time = labelEndMinutes.Content.ConvertObjectToInt();
                // On success the dialog closes and the caller's GuestRoomRuleModel already holds
                // the saved values.
                bool res =GuestRoomManager.Instance.UpdateGuestRoomRule(GuestRoomRuleModel);
                if (!res)
                {
                    MessageBoxHelper.Show("编辑房型价格规则失败，信息发生异常！", "提示");
                    return;
                }
                MessageBoxHelper.Show("编辑房型价格规则成功！", "提示");
                this.Close();
            }
        }
        /// <summary>
        /// 名称改变计算拼音码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRolesName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every change to the name, whether typed or set from code, regenerates the brief
            // code, so a hand-typed brief code is overwritten the next time the name changes.
            string roomCode = VeltaVia.Modules.Common.PinYinLogogramToString.GetSpellCode(this.txtRolesName.InputValue);
            textBoxSortCode.Text = roomCode;
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 普通会员价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NormalMemPrice_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by this window and pre-filled with the current normal member
            // prices for levels two and three; level one stays a plain text box on this form.
            MemPrice memPrice = new MemPrice();
            memPrice.Owner = this;
            memPrice.MemPriceTwo =textboxNormalMemPrice2.InputValue;
            memPrice.MemPriceThree = textboxNormalMemPrice3.InputValue;
           
            // The callback is handed to MemPrice before ShowDialog, so when that dialog calls it
            // the values go into the normal member-price boxes.
            memPrice.selectedMoneyDelegate = new MemPrice.SelectedDishesInfoDataGridViewRowDelegate(selectedModel);
            memPrice.ShowDialog();
        }
        //委托返回会员价
        public void selectedModel(List<decimal> Lists)
        {
            // The list must hold at least two values, or indexing throws; element 0 becomes level
            // two and element 1 becomes level three.
            textboxNormalMemPrice2.InputValue = Lists[0];
            textboxNormalMemPrice3.InputValue = Lists[1];

        }

        /// <summary>
        /// 节假日会员价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HolidayMemPrice_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the normal member prices, but bound to the holiday level-two and
            // level-three boxes.
            MemPrice memPrice = new MemPrice();
            memPrice.Owner = this;
            memPrice.MemPriceTwo = textboxHolidaysMemPrice2.InputValue;
            memPrice.MemPriceThree = textboxHolidaysMemPrice3.InputValue;

            memPrice.selectedMoneyDelegate = new MemPrice.SelectedDishesInfoDataGridViewRowDelegate(selectedHolidaysModel);
            memPrice.ShowDialog();
        }

        //委托返回会员价
        public void selectedHolidaysModel(List<decimal> Lists)
        {
            // Element 0 fills the holiday level-two price and element 1 the level-three price; a
            // list shorter than two throws.
            textboxHolidaysMemPrice2.InputValue = Lists[0];
            textboxHolidaysMemPrice3.InputValue = Lists[1];

        }

        /// <summary>
        /// 周末会员价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WeekendMemPrice_Click(object sender, RoutedEventArgs e)
        {
            // Same flow again, bound to the weekend level-two and level-three boxes.
            MemPrice memPrice = new MemPrice();
            memPrice.Owner = this;
            memPrice.MemPriceTwo = textboxWeekendMemPrice2.InputValue;
            memPrice.MemPriceThree = textboxWeekendMemPrice3.InputValue;

            memPrice.selectedMoneyDelegate = new MemPrice.SelectedDishesInfoDataGridViewRowDelegate(selectedWeekendModel);
            memPrice.ShowDialog();
        }

        //委托返回会员价
        public void selectedWeekendModel(List<decimal> Lists)
        {
            // Element 0 fills the weekend level-two price and element 1 the level-three price.
            textboxWeekendMemPrice2.InputValue = Lists[0];
            textboxWeekendMemPrice3.InputValue = Lists[1];
        }

        /// <summary>
        /// 免费时长计费规则验证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxFreeBillingTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // The free billing time is capped at 30 minutes when the box loses focus: 30 is kept,
            // while 45 shows a warning and clears the box.
            if (textBoxFreeBillingTime.InputValue > 30)
            {
                MessageBoxHelper.Show("免费时长不得大于30分钟！", "提示");
                textBoxFreeBillingTime.Text = "";
            }
        }

        /// <summary>
        /// 最长时间得计算=计费时间+超出分钟数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxExceedMinuteTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // The longest time is rebuilt as billing time plus exceed minutes whenever the exceed
            // box loses focus; for example, 120 and 30 give 150.
            textBoxLongestTime.Text=(textBoxBillingTime.InputValue+textBoxExceedMinuteTime.InputValue).ToString();
        }
        /// <summary>
        /// 超出多少分钟免费
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExceedMinuteFree_LostFocus(object sender, RoutedEventArgs e)
        {
            // The free exceed minutes may not exceed the exceed-minute span: with a span of 10, a
            // value of 15 is reset to 0, while a value of exactly 10 passes this focus check.
            if (txtExceedMinuteFree.InputValue>textBoxExceedMinuteTime.InputValue)
            {
                MessageBoxHelper.Show($"超出分钟免费不得大于超出分钟时间！", "提示");
                txtExceedMinuteFree.Text = "0";
            }
            else
            {
                int endtime = textBoxExceedMinuteTime.InputValue.ConvertObjectToInt();
                int starttime = txtExceedMinuteFree.InputValue.ConvertObjectToInt();
                int free = (textBoxExceedMinuteTime.InputValue - txtExceedMinuteFree.InputValue).ConvertObjectToInt();
                if (free > 0)
                {
                }
            }
            
        }

        private void txtExceedMinuteTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing is checked while the exceed span is zero or empty, so the free-minute limit
            // applies only once a span has been entered.
            if(this.textBoxExceedMinuteTime.InputValue==0||string.IsNullOrEmpty(textBoxExceedMinuteTime.Text))
            {
                return;
            }
        
            // This check also rejects a free time equal to the span; with a span of 10, a free
            // value of 10 or 12 triggers the tip and is replaced with 9.
            if (txtExceedMinuteFree.InputValue >= textBoxExceedMinuteTime.InputValue)
            {
                string tip = $"超出时长：{this.textBoxExceedMinuteTime.InputValue}分钟，免费时长必须小于超出时长!";
                MessageBoxHelper.Show(tip, "提示");
                // Focus and selection move to the free-minute box so the user sees the corrected
                // value and can overtype it directly.
                txtExceedMinuteFree.Focus();
                txtExceedMinuteFree.SelectAll();
                txtExceedMinuteFree.Text = (this.textBoxExceedMinuteTime.InputValue - 1).ToString();
            }
            // lableExceedTime mirrors the free-minute value as it stands after any correction
            // above; the save later stores this label as the exceed start time.
            lableExceedTime.Content = txtExceedMinuteFree.InputValue;
        }

        private void textBoxExceedMinuteTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When the end minute equals the exceed span, the wpCharging panel is hidden and all
            // three minute labels show the span; for example, span 30 and end 30 put 30 in every
            // label.
            if (txtExceedMinuteEndTime.InputValue== textBoxExceedMinuteTime.InputValue)
            {
                wpCharging.Visibility = Visibility.Collapsed;
                labelStartMinutes.Content = textBoxExceedMinuteTime.InputValue;
                labelEndMinutes.Content = textBoxExceedMinuteTime.InputValue;
                labelMinutesTime.Content = textBoxExceedMinuteTime.InputValue;
            }
            else
            {
                wpCharging.Visibility = Visibility.Visible;
            }
            // lableMinute always mirrors the current end-minute value, whichever branch ran above.
            lableMinute.Content = txtExceedMinuteEndTime.InputValue;
            // An end minute below the span becomes the start label; for example, span 30 and end
            // 20 leave the panel visible and set labelStartMinutes to 20.
            if (txtExceedMinuteEndTime.InputValue<textBoxExceedMinuteTime.InputValue)
            {
                labelStartMinutes.Content = txtExceedMinuteEndTime.InputValue;
            }
           
        }

        private void textBoxEndMinute_TextChanged(object sender, TextChangedEventArgs e)
        {       
            // Both labels take the exceed-minute span rather than the end-minute box, so the end
            // of the charged range follows the span.
            labelEndMinutes.Content = textBoxExceedMinuteTime.InputValue;
            labelMinutesTime.Content = textBoxExceedMinuteTime.InputValue;
        }

        private void txtExceedMinuteEndTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // The end minute is clamped to the exceed span when its box loses focus; with a span
            // of 30, an entry of 45 is rewritten to 30, while smaller values are kept.
            if (txtExceedMinuteEndTime.InputValue > textBoxExceedMinuteTime.InputValue)
            {
                txtExceedMinuteEndTime.Text = textBoxExceedMinuteTime.InputValue.ToString();
            }
        }
    }
}
