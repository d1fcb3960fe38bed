/*
 * Moves a member's stored balance, and optionally part of the bonus balance, onto another member's
 * account from a WPF window. Each of the two search handlers finds a member either by reading an
 * IC card (second combo entry, empty search box) or by text search. It rejects cards not in the
 * issued status, members failing the lock check and members failing the usage check, and only then
 * stores the member in its property. btnSave_Click checks both members and the amounts, asks for
 * confirmation, then calls UpdateTransferMoney twice: first for the out member with negated
 * amounts, then for the in member with positive ones. Only when both calls return true does it
 * log, print a receipt and clear the window. MemberLockManager.UnLockMemeber is called at the
 * start of every search and when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.LogManager;
using VeltaVia;

using GarviTro;
using GarviTro.BLL.MemberManagement;

using FenteTia.Template;
using FenteTia.Controls.Labels;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.CheckBoxs;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using QuaviNex.Device;

using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.PrintManagerHelper;
using FenteTia.MessageBoxs;

namespace VeltaVia.Views.FrontDeskViews.MemberPage
{
    /// <summary>
    /// MemberCardTransferWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardTransferWindow : WindowBase
    {

        /// <summary>
        /// 当前转出会员
        /// </summary>
        public mem_data MemberTransferOutData { get { return _MemberTransferOutData; } set { _MemberTransferOutData = value; OnPropertyChanged("MemberTransferOutData"); } }
        /// <summary>
        /// 转出会员
        /// </summary>
        private mem_data _MemberTransferOutData;


        /// <summary>
        /// 当前转入会员
        /// </summary>
        public mem_data MemberTransferInData { get { return _MemberTransferInData; } set { _MemberTransferInData = value; OnPropertyChanged("MemberTransferInData"); } }
        /// <summary>
        /// 转入会员
        /// </summary>
        private mem_data _MemberTransferInData;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberCardTransferWindow()
        {            
            InitializeComponent();
            // Both members are reset through the properties rather than the fields, so
            // OnPropertyChanged runs and anything bound to them starts empty.
            MemberTransferOutData = null;
            MemberTransferInData = null;
        }


        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {            
            // Both combos get the same three entries in the same order, so an index means the same
            // search mode on both sides: index 1 selects the IC card branch in the search and
            // SelectionChanged handlers.
            string[] tXArray = new string[] { "读卡搜索", "系统卡号搜索", "手机号搜索"};
            cmbTransferOutCardType.Items.Clear();
            cmbTransferInCardType.Items.Clear();

            foreach (string item in tXArray)
            {
                cmbTransferOutCardType.Items.Add(item);
                cmbTransferInCardType.Items.Add(item);
            }

            // Index 0 is the default, so an empty search box shows the prompt instead of reading a
            // card until the user picks index 1.
            cmbTransferOutCardType.SelectedIndex = 0;
            cmbTransferInCardType.SelectedIndex = 0;
        }
        /// <summary>
        /// 清除输入框中的内容
        /// </summary>
        private void ClearInput()
        {                        
            // Called only after a successful transfer; with both members null, btnSave_Click
            // refuses to run again until both sides are searched anew.
            MemberTransferOutData = null;
            MemberTransferInData = null;
            checkBoxUseDonateMoney.IsChecked = false;
            ZenrarenTextBoxExTransferOutMoney.Text = "";
            ZenrarenTextBoxExTransferOutDonateMoney.Text="";
            txtTransferOutCardSearch.Text = "";
            txtTransferInCardSearch.Text = "";            
        }
        /// <summary>
        /// 转出会员搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTransferOutCardSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // The out member is cleared before any lookup, so every early return below leaves no
            // out member selected and Save stays blocked.
            MemberLockManager.Instance.UnLockMemeber();
            MemberTransferOutData = null;
            string txtSearch = txtTransferOutCardSearch.Text.Trim();
            // An empty search box is valid only in IC card mode (index 1); the card is then the
            // only source of the member.
            if (string.IsNullOrEmpty(txtSearch))
            {
                if (cmbTransferOutCardType.SelectedIndex != 1)
                {
                    ZenrarenMessageBox.Show("请输入查询条件", "温馨提示");
                    return;
                }

                // When the card read fails, the handler returns and no member is chosen.
                bool isReadInfoFromICCard = ICCardFunction.ReadInfoFromICCard(true, true);

                if (isReadInfoFromICCard)
                {
                    // The card id read from the card must first pass SelectWebMemberInfo; only
                    // then is the local profile loaded by that card number.
                    var cardNo = MwrfCard.vipCardID;
                    //调用卡会员查询
                    if (!MemberManager.SelectWebMemberInfo(cardNo, (int)VeltaVia.Modules.MemberManager.MemberManager.ConditionalSale.cardNo, true)) return;

                    //查询本地会员档案
                    MemberTransferOutData = MemberProfileManager.Instance.getZLModelByCardNoModel(cardNo);
                }
                else
                    return;



                // A profile whose i_card_status differs from the issued value is rejected. A null
                // profile passes this check and is handled by the later checks.
                if (MemberTransferOutData != null && MemberTransferOutData.i_card_status != (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard)
                {
                    ZenrarenMessageBox.Show("会员状态异常！", "温馨提示");
                    MemberTransferOutData = null;
                    return;
                }

            }
            else
            {
                // In IC card mode typed text is refused, because the member must come from the
                // card itself.
                if (cmbTransferOutCardType.SelectedIndex == 1)
                {
                    ZenrarenMessageBox.Show("请插入ic卡", "温馨提示");
                    return;
                }
                bool isCancel = false;
                // isCancel is set through ref by searchMemberModel; when it comes back true, the
                // handler stops with no out member selected.
                var vipModel = MemberManager.searchMemberModel(txtSearch, this, ref isCancel);

                if (isCancel)
                    return;

                // A text search that finds an IC-card member yields no member and no message, so
                // IC-card members can be chosen only through the card-read branch.
                if (vipModel != null && vipModel.i_card_type == (int)MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard)
                {
                    MemberTransferOutData = null;
                }
                else if (vipModel != null && vipModel.i_card_status != (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard)
                {
                    ZenrarenMessageBox.Show("会员状态异常！", "温馨提示");
                    MemberTransferOutData = null;
                    return;
                }
                else
                    MemberTransferOutData = vipModel;


            }
            //转出会员锁定状态获取
            if (MemberTransferOutData != null)
            {
                // The lock check gets the member number, the card number and
                // EMemberStatus.UnAvailable; when it returns false, the member is dropped before
                // the usage check runs.
                var no = MemberTransferOutData.v_no;
                var cardNo = MemberTransferOutData.v_card_no;
                var status = MemberLockManager.Instance.GetMemberStatus(no, cardNo, EMemberStatus.UnAvailable);
                if (!status)
                {
                    MemberTransferOutData = null;
                    return;
                }
            }
            //会员状态确认
            if (!MemberManager.Instance.checkMemberUseStatus(MemberTransferOutData))
            {
                // When the usage check fails, the member, the donate checkbox and the search text
                // are all reset, so the user must search again.
                MemberTransferOutData = null;
                checkBoxUseDonateMoney.IsChecked = false;
                txtTransferOutCardSearch.Text = "";
            }

            if (MemberTransferOutData != null)
            {
                // The amount boxes default to the whole balances in "n2" format (two decimals with
                // group separators in the current culture, e.g. 1234.5 shows as 1,234.50);
                // f_sc_money and f_zs_money must have values because .Value is read.
                ZenrarenTextBoxExTransferOutMoney.Text = MemberTransferOutData.f_sc_money.Value.ToString("n2");
                ZenrarenTextBoxExTransferOutDonateMoney.Text = MemberTransferOutData.f_zs_money.Value.ToString("n2");
            }
        }

        /// <summary>
        /// 转入会员搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTransferInCardSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Mirrors the out-member search with the same card-mode rules. It fills no amount
            // boxes, and a failed usage check resets only the member and its search text.
            MemberTransferInData = null;
            MemberLockManager.Instance.UnLockMemeber();
            string txtSearch = txtTransferInCardSearch.Text.Trim();
            if (string.IsNullOrEmpty(txtSearch))
            {
                if (cmbTransferInCardType.SelectedIndex != 1)
                {
                    ZenrarenMessageBox.Show("请输入查询条件", "温馨提示");
                    return;
                }

                // Same card-read path as the out side; a failed read, or a failed
                // SelectWebMemberInfo, returns with no in member.
                bool isReadInfoFromICCard = ICCardFunction.ReadInfoFromICCard(true, true);

                if (isReadInfoFromICCard)
                {
                    var cardNo = MwrfCard.vipCardID;
                    //调用卡会员查询
                    if (!MemberManager.SelectWebMemberInfo(cardNo, (int)VeltaVia.Modules.MemberManager.MemberManager.ConditionalSale.cardNo, true)) return;

                    //查询本地会员档案
                    MemberTransferInData = MemberProfileManager.Instance.getZLModelByCardNoModel(cardNo);

                }
                else
                    return;

                // As on the out side, only a profile in the issued card status is accepted for
                // receiving money.
                if (MemberTransferInData != null && MemberTransferInData.i_card_status != (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard)
                {
                    ZenrarenMessageBox.Show("会员状态异常！", "温馨提示");
                    MemberTransferInData = null;
                    return;
                }

            }
            else
            {
                // Typed text is refused in IC card mode here too.
                if (cmbTransferInCardType.SelectedIndex == 1)
                {
                    ZenrarenMessageBox.Show("请插入ic卡", "温馨提示");
                    return;
                }
                bool isCancel = false;
                var vipModel = MemberManager.searchMemberModel(txtSearch, this, ref isCancel);

                if (isCancel)
                    return;

                // IC-card members found by text are silently dropped, leaving the in member null.
                if (vipModel != null && vipModel.i_card_type == (int)MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard)
                {
                    MemberTransferInData = null;
                }
                else if (vipModel != null && vipModel.i_card_status != (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard)
                {
                    ZenrarenMessageBox.Show("会员状态异常！", "温馨提示");
                    MemberTransferInData = null;
                    return;
                }
                else
                    MemberTransferInData = vipModel;
            }
            //转入会员锁定状态获取
            if (MemberTransferInData != null)
            {
                var no = MemberTransferInData.v_no;
                var cardNo = MemberTransferInData.v_card_no;
                // A false lock status clears the in member and returns before the usage check.
                var status = MemberLockManager.Instance.GetMemberStatus(no, cardNo, EMemberStatus.UnAvailable);
                if (!status)
                {
                    MemberTransferInData = null;
                    return;
                }
            }
            //会员状态确认
            if (!MemberManager.Instance.checkMemberUseStatus(MemberTransferInData))
            {
                // The donate checkbox is left untouched here, because it belongs to the out side.
                MemberTransferInData = null;
                txtTransferInCardSearch.Text = "";
            }

        }
        /// <summary>
        /// 转出会员余额全部转出按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTransferOutMoney_Click(object sender, RoutedEventArgs e)
        {
            if (MemberTransferOutData != null)
            {
                // Puts the out member's whole stored balance back into the amount box, undoing any
                // smaller amount the user typed.
                ZenrarenTextBoxExTransferOutMoney.Text = MemberTransferOutData.f_sc_money.Value.ToString("n2");

            }
        }

        /// <summary>
        /// 转出会员赠送余额全部转出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTransferOutDonateMoney_Click(object sender, RoutedEventArgs e)
        {
            // The bonus box is filled only when the donate checkbox is checked, matching
            // btnSave_Click, which ignores that box otherwise.
            if (MemberTransferOutData != null && checkBoxUseDonateMoney.IsChecked.GetValueOrDefault())
            {
                ZenrarenTextBoxExTransferOutDonateMoney.Text = MemberTransferOutData.f_zs_money.Value.ToString("n2");
            }
        }

        /// <summary>
        /// 使用转出会员赠送余额事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxUseDonateMoney_Click(object sender, RoutedEventArgs e)
        {
            if (checkBoxUseDonateMoney.IsChecked.GetValueOrDefault())
            {
                // Checking makes the bonus amount editable; btnSave_Click reads it only while the
                // box stays checked.
                ZenrarenTextBoxExTransferOutDonateMoney.IsReadOnly = false;
            }
            else
            {
                // Unchecking clears the text and locks the box, and the transfer then uses 0 for
                // the bonus part.
                ZenrarenTextBoxExTransferOutDonateMoney.Text = "";
                ZenrarenTextBoxExTransferOutDonateMoney.IsReadOnly = true;
            }
        }

        /// <summary>
        /// 转值处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Both members must be selected before any amount is read.
            if (MemberTransferOutData == null)
            {
                ZenrarenMessageBox.Show("转出会员信息为空！", "温馨提示");
                return;
            }
            if (MemberTransferInData == null)
            {
                ZenrarenMessageBox.Show("转入会员信息为空！", "温馨提示");
                return;
            }
            // Two separate searches can land on the same card, so cards are compared by number to
            // stop a member transferring to itself.
            if (MemberTransferOutData.v_card_no == MemberTransferInData.v_card_no)
            {
                ZenrarenMessageBox.Show("转入会员不能和转出会员相同！", "温馨提示");
                return;
            }


            decimal transferOutMoneySum = ZenrarenTextBoxExTransferOutMoney.InputValue;
            // The bonus part stays 0 unless the checkbox is checked, so an unchecked box can never
            // move bonus money.
            decimal transferOutZsMoneySum = 0.00M;
            if (checkBoxUseDonateMoney.IsChecked.GetValueOrDefault())
            {
                transferOutZsMoneySum = this.ZenrarenTextBoxExTransferOutDonateMoney.InputValue;
            }

            // The stored amount must lie between 0 and the out member's stored balance: with a
            // balance of 200.00, an input of 250 is refused and 150 passes. If f_sc_money is null,
            // the lifted comparison is false and only the lower bound applies.
            if (transferOutMoneySum < decimal.Zero || transferOutMoneySum > MemberTransferOutData.f_sc_money)
            {
                ZenrarenMessageBox.Show("转出余额不能少于默认余额金额！", "温馨提示");
                ZenrarenTextBoxExTransferOutMoney.Focus();
                return;
            }


            // The same range rule applies to the bonus part against f_zs_money, checked only while
            // the checkbox is checked.
            if (checkBoxUseDonateMoney.IsChecked.GetValueOrDefault() &&
               (transferOutZsMoneySum < decimal.Zero || transferOutZsMoneySum > MemberTransferOutData.f_zs_money))
            {
                ZenrarenMessageBox.Show("转出赠送余额不能多于赠送余额金额！", "温馨提示");
                ZenrarenTextBoxExTransferOutDonateMoney.Focus();
                return;
            }


            // At least one part must be positive: 0 + 0 is refused, while 0 stored + 30 bonus
            // passes.
            if (transferOutMoneySum + transferOutZsMoneySum <= decimal.Zero)
            {
                ZenrarenMessageBox.Show("转出金额不能为空！", "温馨提示");
                return;
            }

            // One text serves as the confirmation body and as the mark stored on both sides'
            // records. The bonus figure appears only when the checkbox is checked.
            string transferOperatorMark = "";
            if (checkBoxUseDonateMoney.IsChecked.GetValueOrDefault())
            {
                transferOperatorMark = string.Format("余额转卡:转出 {0} {1} 余额:{2}元，赠送余额{3}元，转入 {4} {5}", MemberTransferOutData.v_name, MemberTransferOutData.v_card_no, transferOutMoneySum.ToString("n2"), transferOutZsMoneySum.ToString("n2"), MemberTransferInData.v_name, MemberTransferInData.v_card_no);
            }
            else
            {
                 transferOperatorMark = string.Format("余额转卡:转出 {0} {1} 余额:{2}元，转入 {3} {4}", MemberTransferOutData.v_name, MemberTransferOutData.v_card_no, transferOutMoneySum.ToString("n2"),MemberTransferInData.v_name, MemberTransferInData.v_card_no);

            }

            // The $FG350$, $BR$ and $ENDFG$ markers are interpreted by ZenrarenMessageBox.
            string reminder = "$FG350$确定执行本次余额转卡吗？$BR$" + transferOperatorMark + "$ENDFG$";
            // Declining the confirmation returns before any card, database or balance change.
            if (!MessageBoxHelper.ShowConfirm(reminder, "温馨提示"))
                return;
            //进行余额转存 转出
            var transferOutRS = UpdateTransferMoney(MemberTransferOutData, -transferOutMoneySum, -transferOutZsMoneySum, transferOperatorMark, true, MemberTransferInData);
            // The out side runs first, with negated amounts and the in member passed, which is
            // what makes UpdateTransferMoney call IsUpdateMemberProfileTransfer. If it returns
            // false, the in side is never attempted.
            if (!transferOutRS) return;
            //进行余额转存 转入
            var transferInRS = UpdateTransferMoney(MemberTransferInData, transferOutMoneySum, transferOutZsMoneySum, transferOperatorMark, false, null);


            // When the in side returns false, this method shows nothing and leaves the members and
            // inputs as they are.
            if (transferInRS && transferOutRS)
            {
                ZenrarenMessageBox.Show("余额转存成功!", "温馨提示");
                //记录系统日志！
                var result0 = string.Format("@{0}({1}) 对 {2} {3} 进行余额转存，转出余额{4}元^赠送余额{5}元^转入 {6} {7}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, MemberTransferOutData.v_name, MemberTransferOutData.v_card_no, transferOutMoneySum.ToString("n2"), transferOutZsMoneySum.ToString("n2"), MemberTransferInData.v_name, MemberTransferInData.v_card_no);
                // The log entry names the current operator, both members and both amounts, the
                // bonus shown as 0.00 when unchecked.
                SystemLogger.InsertLoggerToSystem("会员卡转卡", result0, 0);
                //进行凭条打印工作！
                var printDict = new Dictionary<string, object>();
                // The receipt data, members, amounts as "n2" strings and operator name, goes to
                // PrintManager as one JSON string.
                printDict.Add("transferOutMemberData", MemberTransferOutData);
                printDict.Add("transferInMemberData", MemberTransferInData);
                printDict.Add("transferOutMoney", transferOutMoneySum.ToString("n2"));
                printDict.Add("transferOutMoneyDonate", transferOutZsMoneySum.ToString("n2"));
                printDict.Add("operatorName", PublicVariables.CurrentUser.v_name);
                PrintManager.MemCardTransferPrint(JsonHelper.ToJson(printDict));
                // Cleared last, because the logging and printing above still read both member
                // objects.
                ClearInput();
            }
        }
        /// <summary>
        /// 处理余额转存
        /// </summary>
        /// <param name="upData"></param>
        /// <param name="money"></param>
        /// <param name="zsMoney"></param>
        /// <param name="mark"></param>
        /// <param name="isTransferOut"></param>
        /// <returns></returns>
        private bool UpdateTransferMoney(mem_data upData, decimal money, decimal zsMoney, string mark, bool isTransferOut, mem_data transferInMemberData)
        {

            // Starts true, so members whose cards are not IC cards skip the card write and go
            // straight to the balance update.
            bool isICSelected = true;
            if (upData.i_card_type == (int)MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard)
            {
                // For IC cards, the card write happens before any balance is changed, and a failed
                // write returns false with nothing else done.
                MwrfCard.vipLeaveSumMoney = upData.f_sc_money.Value.ToString("n2");
                MwrfCard.vipLeaveZengSong = upData.f_zs_money.Value.ToString("n2");
                isICSelected = ICCardFunction.WriteInfoToICCard();
            }

            if (!isICSelected)
                return false;

            //进行余额更新
            if (checkBoxUseDonateMoney.IsChecked.GetValueOrDefault())
            {
                // The bonus balance changes only while the window's checkbox is checked, so this
                // method depends on UI state as well as its arguments. Example out side: stored
                // 200, bonus 50, moving 150 and 20 gives 50 and 30 with a total of 80.
                upData.f_zs_money = upData.f_zs_money + zsMoney;
            }
            upData.f_sc_money = upData.f_sc_money + money;
            // The total is recomputed from the two parts after both updates, so it always equals
            // stored plus bonus.
            upData.f_total_money = upData.f_sc_money + upData.f_zs_money;
            var czjlModel = new mem_recharge_record();

            czjlModel.v_hy_no = upData.v_no;
            czjlModel.v_mark = mark;
            czjlModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            czjlModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            czjlModel.t_pay_time = DateTime.Now;
            // The record's amount is the sum of both parts, so on the out side it is negative,
            // e.g. -170 for the example above.
            czjlModel.f_benci_money = money + zsMoney;
            czjlModel.f_donate_money = zsMoney;

            // Shift fields are filled only when a current shift model exists; otherwise they keep
            // their defaults.
            if (PublicVariables.CurrentShiftModel != null)
            {
                czjlModel.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                czjlModel.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            if (isTransferOut)
                czjlModel.i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeTransferOutMoney;
            else
                czjlModel.i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeTransferInMoney;

            // f_pay_money holds only the stored part, while the bonus part goes into
            // f_donate_money.
            czjlModel.f_pay_money = money;
            czjlModel.f_sc_total_money = upData.f_sc_money;
            czjlModel.f_zs_total_money = upData.f_zs_money;
            czjlModel.f_total_money = upData.f_total_money;
            czjlModel.v_hy_lx_name = upData.v_hy_lx_name;
            czjlModel.v_hy_lx_no = upData.v_hy_lx_no;
            czjlModel.v_hy_name = upData.v_name;
            czjlModel.v_card_no = upData.v_card_no;
            // Both sides record the value 100 from ZhenshiOrder.EPayMode as the pay kind.
            czjlModel.i_pay_kind = (int)ZhenshiOrder.EPayMode.DuikaZhuanzhang;
            czjlModel.v_pay_kind_name = "余额转存";

            // Only the out-side call passes a transfer-in member, so only it runs
            // IsUpdateMemberProfileTransfer with the in member's card number; a false result stops
            // the update here.
            if (transferInMemberData != null)
            {
                if (!MemberManager.IsUpdateMemberProfileTransfer(upData, czjlModel, transferInMemberData.v_card_no))
                {
                    return false;
                }
            }

            // The same operation type as on the record is computed again as an int, then cast back
            // to the enum for addMemberOperatorRecord.
            var opType = 0;

            if (isTransferOut)
            {
                opType = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeTransferOutMoney;
            }
            else
            {
                opType = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeTransferInMoney;
            }

            // The operator record is saved in its own context right away, before the balance
            // update and the recharge record below.
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(upData, (MemberProfileManager.MemberOperationType)opType, db, czjlModel.f_benci_money.Value, mark, money, zsMoney, czjlModel.f_benci_money.Value, 0.00M);
                db.SaveChanges();
            }
            // Only UpdateMemMoney decides the return value; hyCzjlAdd and UpdateBossWebMemberInfo
            // run whatever its result.
            var updateMemRS = MemberProfileManager.Instance.UpdateMemMoney(upData);
            MemberProfileManager.Instance.hyCzjlAdd(czjlModel);
            
            WebServiceManager.Instance.UpdateBossWebMemberInfo(upData.v_card_no);

            if (updateMemRS)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 下拉框改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTransferOutCardType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching to IC card mode clears and focuses the search box, because that mode needs
            // an empty box to take the card-read branch.
            if (this.cmbTransferOutCardType.SelectedIndex == 1)
            {
                this.txtTransferOutCardSearch.Text = "";
                this.txtTransferOutCardSearch.Select();
                this.txtTransferOutCardSearch.Focus();
            }
        }

        /// <summary>
        /// 下拉框改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTransferInCardType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule for the in side: index 1 clears and focuses the box so a search reads the
            // card.
            if (this.cmbTransferInCardType.SelectedIndex == 1)
            {
                this.txtTransferInCardSearch.Text = "";
                this.txtTransferInCardSearch.Select();
                this.txtTransferInCardSearch.Focus();
            }
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosed(object sender, EventArgs e)
        {
            // Calls UnLockMemeber on close, as each search does before it looks up a member.
            MemberLockManager.Instance.UnLockMemeber();
        }



    }

    /// <summary>
    /// 会员充值记录的付款方式（mem_recharge_record.i_pay_kind，多取 base_cashier_way.i_payment_type 0-18）：余额转存没有已存的取值，取 100
    /// </summary>
    public static class ZhenshiOrder
    {
        public enum EPayMode
        {
            /// <summary>
            /// UpdateTransferMoney writes this value into i_pay_kind on both the out and the in
            /// record.
            /// </summary>
            DuikaZhuanzhang = 100
        }
    }
}
