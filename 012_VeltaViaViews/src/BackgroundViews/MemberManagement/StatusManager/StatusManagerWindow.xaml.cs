/*
 * Lists members in a grid and changes their status, balance or card through buttons, each acting
 * on the grid's selected row. Loading fills the list on a background thread, either from a keyword
 * or from all local records, then hands the list to the UI thread. Every action that changes data
 * ends by calling the refresh handler, so the grid is rebuilt from storage. The status changes
 * share one sequence: check the member through the web lookup, confirm in a dialog, push the
 * change through the status update call, save locally, notify the web service, write an operator
 * record, refresh and log. Refund and card cancel also take a member lock, which the window
 * releases again when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using System.Windows.Threading;
using QuaviNex.Common;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using QuaviNex.Log;
using FenteTia.Controls.TextBoxs;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// StatusManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StatusManagerWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 标识任务处理是否完成
        /// </summary>
        private Visibility _IsBusyVisibility;

        /// <summary>
        /// 会员资料列表
        /// </summary>
        private List<GarviTro.mem_data> membershipAccountList;

        /// <summary>
        /// 表示任务处理是否完成
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                this._IsBusyVisibility = value;
                // Raising the change notification lets the busy indicator bound in the XAML show
                // or hide. The data context set in the constructor is what makes this property the
                // binding source.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 窗口构造函数
        /// </summary>
        public StatusManagerWindow()
        {
            InitializeComponent();
            // Binding to the window itself is what lets the XAML read IsBusyVisibility.
            this.DataContext = this;
            this.WindowState = System.Windows.WindowState.Maximized;
        }
        /// <summary>
        /// 根据会员信息更新会员状态信息表内容
        /// </summary>
        public void UpdateMemberStatusInfoDataGridView(string strKeywords)
        {
            string msg = string.Format("正在查找会员关键词:{0}", strKeywords);
            LogHelper.WriteDebugLog(this.GetType(), msg);
            // The busy indicator goes up before the work is queued. It is lowered either on the
            // failed web lookup path or at the end of the UI-thread callback.
            IsBusyVisibility = Visibility.Visible;
            Action action = () =>
            {
                // A non-empty keyword first goes through the web lookup, and the local list is
                // searched by that keyword only when the lookup succeeds. A null or empty keyword
                // loads every local record instead.
                if (strKeywords != null && strKeywords.Length > 0)
                {
                    if (!MemberManager.SelectWebMemberInfo(strKeywords, 0, false))
                    {
                        // When the web lookup fails, the grid keeps its previous contents and only
                        // the busy indicator is cleared.
                        IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                    this.membershipAccountList = MemberProfileManager.Instance.getZLModelListByKey(strKeywords);
                }
                else
                {
                    this.membershipAccountList = MemberProfileManager.Instance.getAllZLList();
                    if (this.membershipAccountList != null)
                    {
                        // The full list keeps only rows whose i_web_shop is 0. Keyword results
                        // skip this filter.
                        this.membershipAccountList = this.membershipAccountList.Where(e => e.i_web_shop == 0).ToList();
                    }
                }


                if (this.membershipAccountList != null)
                {
                    // Both paths then drop rows whose i_delete is 1 or whose i_repeat is not 0.
                    // For example, a row with i_delete 0 and i_repeat 1 is removed.
                    this.membershipAccountList = this.membershipAccountList.Where(e => e.i_delete != 1 && e.i_repeat == 0).ToList();
                }

                //会员等级字段读取
                List<GarviTro.mem_type> memlist = MemberProfileManager.Instance.GetAllLxModelList();
                // Each member's v_hy_lx_no is matched to a type record's v_no. If the names
                // differ, the member's type name is rewritten and saved, so the grid shows the
                // current type names. A member whose type number matches no record keeps its
                // stored name.
                foreach (GarviTro.mem_data item in this.membershipAccountList)
                {
                     GarviTro.mem_type mem_type_data = memlist.FirstOrDefault(e => e.v_no == item.v_hy_lx_no);
                    if (mem_type_data != null && item.v_hy_lx_name != mem_type_data.v_name)
                    {
                        item.v_hy_lx_name = mem_type_data.v_name;
                        MemberProfileManager.Instance.UpdateMemInfo(item);
                    }
                }


                // Grid properties can only be set on the UI thread, so the result is marshalled
                // back through the dispatcher. membershipAccountList becomes the ItemsSource, so
                // the rows the action handlers read as SelectedItem are these same objects.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Column generation is switched off only when rows exist, so the columns
                    // declared in XAML are used. An empty list is bound as it is and shows no
                    // rows.
                    if (this.membershipAccountList.Count > 0)
                    {
                        DataGridMemInfo.AutoGenerateColumns = false;
                        DataGridMemInfo.ItemsSource = this.membershipAccountList;
                    }
                    else
                    {
                        DataGridMemInfo.ItemsSource = this.membershipAccountList;
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            };
            // Invoking the delegate asynchronously runs the lookup on a thread pool thread, which
            // keeps the window responsive. The method returns at once and the grid fills later.
            action.BeginInvoke(null, null);
        }

        /// <summary>
        /// 查看会员信息
        /// </summary>
        private void BtnViewMemberInfo_Click(object sender, RoutedEventArgs e)
        {
            // Viewing needs a selected row. A false result from the web check means no window is
            // shown.
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要查看的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (member == null)
                {
                    return;
                }
                // The member is passed by reference, so the check can replace it with another
                // object before it is shown.
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (member != null)
                {
                    // The view window is modal and owned by this window.
                    MemberInfoViewWindow window = new MemberInfoViewWindow();
                    window.m_currentMemberModel = member;
                    window.Owner = this;
                    window.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 刷新会员列表
        /// </summary>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The search text is passed untrimmed here, unlike in the search handler. Text made
            // only of spaces therefore takes the keyword path.
            UpdateMemberStatusInfoDataGridView(tbMemberKeyWord.Text);
        }

        /// <summary>
        /// 冻结会员
        /// </summary>
        private void BtnFreeze_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                // The web check may swap the member for another object. CheckMemberAvailable then
                // stops on a null member and on members with i_status 2, the value the void
                // handler writes.
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (!CheckMemberAvailable(member))
                {
                    return;
                }
                // 3 is the value this handler writes, so a member already holding it gets a
                // message instead of the dialog.
                if (member.i_status != 3)
                {
                    MemberStatusDisposeWindow disposeWindow = new MemberStatusDisposeWindow();
                    disposeWindow.m_hyMemberInfo = member;
                    disposeWindow.m_strChangedStatus = "冻结";
                    disposeWindow.Owner = this;
                    // A dialog closed without confirming yields false through GetValueOrDefault,
                    // so nothing changes.
                    if (disposeWindow.ShowDialog().GetValueOrDefault())
                    {
                        member.i_status = 3;
                        // The status update call runs before any local save. When it returns false
                        // the handler stops, so local storage, the web service and the operator
                        // record are not written.
                        if (!MemberManager.IsUpdateMemberProfileStatus(member, member.i_status.Value, disposeWindow.m_strAdditionalRemark, "", "", "", 1))
                        {
                            return;
                        }
                        // Once the status call succeeds, the change is written locally and then
                        // reported to the web service by card number.
                        MemberProfileManager.Instance.UpdateMemInfo(member);
                        WebServiceManager.Instance.UpdateBossWebMemberInfo(member.v_card_no);
                        // The operator record gets its own short-lived context, and SaveChanges
                        // commits it before the context is disposed. All money arguments are 0m
                        // because no money moves.
                        using (GarviTro.zenraren_vip_proEntitiesConn context = new GarviTro.zenraren_vip_proEntitiesConn())
                        {
                            MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeStop, context, 0m, disposeWindow.m_strAdditionalRemark, 0m, 0m, 0m, 0m);
                            context.SaveChanges();
                        }
                        // The refresh reloads the grid from storage so it shows the new status.
                        // The load runs in the background, so the success message can appear
                        // before the grid updates.
                        BtnRefresh_Click(null, null);
                        MessageBoxHelper.Show("会员冻结成功", "提示");
                        string log = string.Format("操作员:{0}({1}) 冻结会员:{2}, 备注:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_no, disposeWindow.m_strAdditionalRemark);
                        SystemLogger.InsertLoggerToSystem("会员状态管理", log, 0);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("该会员已冻结", "提示");
                }
            }
        }

        /// <summary>
        /// 会员挂失
        /// </summary>
        private void BtnReportLoss_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (!CheckMemberAvailable(member))
                {
                    return;
                }
                // Report loss writes i_status 1. Refund and card re-make accept only members with
                // that value.
                if (member.i_status != 1)
                {
                    MemberStatusDisposeWindow disposeWindow = new MemberStatusDisposeWindow();
                    disposeWindow.m_hyMemberInfo = member;
                    disposeWindow.m_strChangedStatus = "挂失";
                    disposeWindow.Owner = this;
                    if (disposeWindow.ShowDialog().GetValueOrDefault())
                    {
                        member.i_status = 1;
                        if (!MemberManager.IsUpdateMemberProfileStatus(member, member.i_status.Value, disposeWindow.m_strAdditionalRemark, "", "", "", 1))
                        {
                            return;
                        }
                        MemberProfileManager.Instance.UpdateMemInfo(member);
                        WebServiceManager.Instance.UpdateBossWebMemberInfo(member.v_card_no);
                        using (GarviTro.zenraren_vip_proEntitiesConn context = new GarviTro.zenraren_vip_proEntitiesConn())
                        {
                            // Same save order as freeze, but recorded as a loss operation.
                            MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeLoss, context, 0m, disposeWindow.m_strAdditionalRemark, 0m, 0m, 0m, 0m);
                            context.SaveChanges();
                        }
                        BtnRefresh_Click(null, null);
                        MessageBoxHelper.Show("会员挂失成功", "提示");
                        string log = string.Format("操作员:{0}({1}) 挂失会员卡:{2}, 备注:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_card_no, disposeWindow.m_strAdditionalRemark);
                        SystemLogger.InsertLoggerToSystem("会员状态管理", log, 0);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("该会员已挂失", "提示");
                }
            }
        }

        /// <summary>
        /// 会员作废
        /// </summary>
        private void BtnVoid_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (member == null)
                {
                    return;
                }
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                // A positive balance or positive points block voiding. For example, f_total_money
                // 0 with f_total_jifen 5 is refused. Void does not call CheckMemberAvailable, so a
                // member already at i_status 2 reaches the message in the last branch instead.
                if (member.f_total_money.Value > 0 || member.f_total_jifen > 0)
                {
                    MessageBoxHelper.Show("会员余额或积分不为零,不能作废", "提示");
                }
                else if (member.i_status != 2)
                {
                    MemberStatusDisposeWindow disposeWindow = new MemberStatusDisposeWindow();
                    disposeWindow.m_hyMemberInfo = member;
                    disposeWindow.m_strChangedStatus = "作废";
                    disposeWindow.Owner = this;
                    if (disposeWindow.ShowDialog().Value)
                    {
                        // 2 is the value CheckMemberAvailable rejects, so after voiding, the
                        // handlers that call it refuse this member.
                        member.i_status = 2;
                        if (!MemberManager.IsUpdateMemberProfileStatus(member, member.i_status.Value, disposeWindow.m_strAdditionalRemark, "", "", "", 1))
                        {
                            return;
                        }
                        MemberProfileManager.Instance.UpdateMemInfo(member);
                        WebServiceManager.Instance.UpdateBossWebMemberInfo(member.v_card_no);
                        using (GarviTro.zenraren_vip_proEntitiesConn context = new GarviTro.zenraren_vip_proEntitiesConn())
                        {
                            MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeInvalid, context, 0m, disposeWindow.m_strAdditionalRemark, 0m, 0m, 0m, 0m);
                            context.SaveChanges();
                        }
                        BtnRefresh_Click(null, null);
                        MessageBoxHelper.Show("会员作废成功", "提示");
                        string log = string.Format("操作员:{0}({1}) 作废会员卡:{2}, 备注:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_card_no, disposeWindow.m_strAdditionalRemark);
                        SystemLogger.InsertLoggerToSystem("会员状态管理", log, 0);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("该会员已作废", "提示");
                }
            }
        }

        /// <summary>
        /// 会员恢复正常
        /// </summary>
        private void BtnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (!CheckMemberAvailable(member))
                {
                    return;
                }
                // Any status other than 0 can be restored here. Status 2 never reaches this point
                // because CheckMemberAvailable has already refused it.
                if (!(member.i_status == 0))
                {
                    MemberStatusDisposeWindow disposeWindow = new MemberStatusDisposeWindow();
                    disposeWindow.m_hyMemberInfo = member;
                    disposeWindow.m_strChangedStatus = "正常";
                    disposeWindow.Owner = this;
                    if (disposeWindow.ShowDialog().GetValueOrDefault())
                    {
                        // The member is read back from the dialog's field before saving, so
                        // whatever object the dialog holds after closing is the one updated and
                        // saved.
                        member = disposeWindow.m_hyMemberInfo;
                        // Restoring sets both fields. i_card_status 2 is the value withdrawal,
                        // card cancel and rush red require, and i_status 0 is the value pause
                        // requires.
                        member.i_card_status = 2;
                        member.i_status = 0;
                        if (!MemberManager.IsUpdateMemberProfileStatus(member, member.i_status.Value, disposeWindow.m_strAdditionalRemark, "", "", "", 1))
                        {
                            return;
                        }
                        MemberProfileManager.Instance.UpdateMemInfo(member);
                        WebServiceManager.Instance.UpdateBossWebMemberInfo(member.v_card_no);
                        using (GarviTro.zenraren_vip_proEntitiesConn context = new GarviTro.zenraren_vip_proEntitiesConn())
                        {
                            MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeNormal, context, 0m, disposeWindow.m_strAdditionalRemark, 0m, 0m, 0m, 0m);
                            context.SaveChanges();
                        }
                        BtnRefresh_Click(null, null);
                        MessageBoxHelper.Show("会员恢复正常成功", "提示");
                        string log = string.Format("操作员:{0}({1}) 恢复会员卡:{2}, 备注:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_card_no, disposeWindow.m_strAdditionalRemark);
                        SystemLogger.InsertLoggerToSystem("会员状态管理", log, 0);
                    }
                }
                else
                {
                    // This branch runs only for members already at i_status 0. Those with
                    // i_card_status 3 get their own message.
                    if (member.i_card_status == 3)
                    {
                        MessageBoxHelper.Show("该会员卡状态异常,不能恢复", "提示");
                    }
                    else
                    {
                        MessageBoxHelper.Show("该会员状态正常", "提示");
                    }
                }
            }
        }

        /// <summary>
        /// 会员退款
        /// </summary>
        private void BtnRefund_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                // Any member lock still held is released before a lock is taken for the selected
                // member.
                MemberLockManager.Instance.UnLockMemeber();
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (!CheckMemberAvailable(member))
                {
                    return;
                }
                // Refund is allowed only for members at i_status 1, the value report loss writes,
                // and only when the total balance is not zero.
                if (member.i_status != 1)
                {
                    MessageBoxHelper.Show("当前会员状态不能退款", "提示");
                }
                else if (member.f_total_money == 0m)
                {
                    MessageBoxHelper.Show("会员余额为零,无需退款", "提示");
                }
                else
                {
                    if (member != null)
                    {
                        // A false result from the lock call ends the refund here.
                        bool isLocked = MemberLockManager.Instance.GetMemberStatus(member.v_no, member.v_card_no, EMemberStatus.Other);
                        if (!isLocked)
                        {
                            return;
                        }
                    }
                    int preservationSetting = 0;
                    // Settings are reloaded from the database before reading. A missing value
                    // leaves the setting at 0, and a present value must parse as an integer.
                    MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
                    string settingValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_withdrawal_refund_preservation_amount);
                    if (settingValue != null)
                    {
                        preservationSetting = int.Parse(settingValue);
                    }
                    // Only the recharged balance f_sc_money is paid out. The gift balance is shown
                    // in the prompt but not refunded.
                    decimal refundMoney = member.f_sc_money.Value;
                    GarviTro.mem_type memberType = MemberProfileManager.Instance.getLxModel(member.v_hy_lx_no);
                    string message = string.Format("会员:{0}\n总余额:{1}\n实充余额:{2}\n赠送余额:{3}\n退款金额:{4}\n确定退款吗?", member.v_name, member.f_total_money, member.f_sc_money, member.f_zs_money, refundMoney);
                    // With the setting at 0 and a positive card fee on the member type, the fee is
                    // kept back and the result is floored at zero. Recharged 500 with fee 20
                    // refunds 480, and recharged 10 with fee 20 refunds 0. Any non-zero setting
                    // refunds the full recharged balance.
                    if (preservationSetting == 0 && memberType.f_card_money > 0m)
                    {
                        refundMoney = Math.Max(refundMoney - memberType.f_card_money.Value, 0m);
                        message = string.Format("会员:{0}\n总余额:{1}\n实充余额:{2}\n赠送余额:{3}\n卡费:{4}\n退款金额:{5}\n确定退款吗?", member.v_name, member.f_total_money, member.f_sc_money, member.f_zs_money, memberType.f_card_money, refundMoney);
                    }
                    if (MessageBoxHelper.ShowConfirm(message, "提示"))
                    {
                        // All three balances are cleared before the record is filled, so the
                        // record's running totals below are all 0.
                        member.f_total_money = 0.00m;
                        member.f_zs_money = 0.00m;
                        member.f_sc_money = 0.00m;
                        GarviTro.mem_recharge_record record = new GarviTro.mem_recharge_record();
                        record.v_hy_no = member.v_no;
                        record.v_mark = "会员退款";
                        record.v_operator_name = PublicVariables.CurrentUser.v_name;
                        record.i_operator_pk = PublicVariables.CurrentUser.pk;
                        record.t_pay_time = DateTime.Now;
                        // The refund is stored as a negative movement. Refunding 480 gives
                        // f_benci_money and f_pay_money of -480, with f_donate_money 0.
                        record.f_benci_money = -refundMoney;
                        record.f_donate_money = 0m;
                        record.f_pay_money = -refundMoney;
                        record.f_sc_total_money = member.f_sc_money;
                        record.f_zs_total_money = member.f_zs_money;
                        record.f_total_money = member.f_total_money;
                        record.v_hy_lx_name = member.v_hy_lx_name;
                        record.v_hy_lx_no = member.v_hy_lx_no;
                        record.v_hy_name = member.v_name;
                        record.v_card_no = member.v_card_no;
                        record.i_pay_kind = 0;
                        record.i_operation_type = 4;
                        record.v_pay_kind_name = "现金";
                        // Shift fields are filled only when a shift model is set; otherwise they
                        // keep their defaults.
                        if (PublicVariables.CurrentShiftModel != null)
                        {
                            record.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                            record.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                        }
                        // The money update call must succeed first. On false the handler returns
                        // before the local save, printing and logging.
                        if (!MemberManager.IsUpdateMemberProfileMoney(member, record, null, null))
                        {
                            return;
                        }
                        // The balance and the recharge record are saved locally, then the web
                        // service is given record.pk. That field is read only after hyCzjlAdd has
                        // run.
                        MemberProfileManager.Instance.UpdateMemMoney(member);
                        MemberProfileManager.Instance.hyCzjlAdd(record);
                        WebServiceManager.Instance.UpdateBossMemberProfileMoney(record.pk);
                        using (GarviTro.zenraren_vip_proEntitiesConn context = new GarviTro.zenraren_vip_proEntitiesConn())
                        {
                            MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeRefund, context, record.f_benci_money.Value, "会员退款", record.f_pay_money.Value, record.f_donate_money.Value, record.f_benci_money.Value, 0m);
                            context.SaveChanges();
                        }
                        // The receipt data goes to the print helper as JSON. It holds the refunded
                        // amount, the member after clearing, the operator name and operation type
                        // 4.
                        Dictionary<string, object> printData = new Dictionary<string, object>();
                        printData.Add("RefundMoney", refundMoney);
                        printData.Add("MemberInfo", member);
                        printData.Add("OperatorName", PublicVariables.CurrentUser.v_name);
                        printData.Add("OperationType", record.i_operation_type);
                        PrintManager.MemRefundPrint(JsonHelper.ToJson(printData));
                        MessageBoxHelper.Show("退款成功", "提示");
                        string log = string.Format("操作员:{0}({1}) 会员卡:{2} 退款:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_card_no, refundMoney.ToString("0.00"));
                        SystemLogger.InsertLoggerToSystem("会员状态管理", log, 0);
                        BtnRefresh_Click(null, null);
                        // The lock taken above is released here on the success path. Window_Closed
                        // also releases it when the window closes.
                        MemberLockManager.Instance.UnLockMemeber();
                    }
                }
            }
        }

        /// <summary>
        /// 会员取款
        /// </summary>
        private void BtnWithdrawals_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                // With no row selected, the dialog opens without a member, and the grid is
                // refreshed after it closes.
                MemberWithdrawalsWidnow emptyWindow = new MemberWithdrawalsWidnow();
                emptyWindow.Owner = this;
                emptyWindow.ShowDialog();
                BtnRefresh_Click(null, null);
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (!CheckMemberAvailable(member))
                {
                    return;
                }
                // Withdrawal needs i_card_status 2, the value the restore handler writes.
                if (member.i_card_status != 2)
                {
                    string message = string.Format("会员{0}的卡状态不正确,不能取款", member.v_no);
                    MessageBoxHelper.Show(message, "提示");
                }
                else
                {
                    MemberWithdrawalsWidnow window = new MemberWithdrawalsWidnow();
                    window.m_currentMemberModel = member;
                    window.Owner = this;
                    window.ShowDialog();
                    BtnRefresh_Click(null, null);
                }
            }
        }

        /// <summary>
        /// 会员退卡
        /// </summary>
        private void BtnCancelCard_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                // With no row selected, the dialog opens without a member, and the grid is
                // refreshed afterwards.
                MemberCancelCardWindow emptyWindow = new MemberCancelCardWindow();
                emptyWindow.Owner = this;
                emptyWindow.ShowDialog();
                BtnRefresh_Click(null, null);
            }
            else
            {
                MemberLockManager.Instance.UnLockMemeber();
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (!CheckMemberAvailable(member))
                {
                    return;
                }
                if (member != null)
                {
                    // A false result from the lock call ends the card cancel before any check or
                    // dialog.
                    bool isLocked = MemberLockManager.Instance.GetMemberStatus(member.v_no, member.v_card_no, EMemberStatus.Other);
                    if (!isLocked)
                    {
                        return;
                    }
                }
                // Card cancel needs i_card_status 2, zero points and no remaining times. The
                // checks run in that order, so only the first failing one is reported.
                if (member.i_card_status != 2)
                {
                    string message = string.Format("会员{0}的卡状态不正确,不能退卡", member.v_no);
                    MessageBoxHelper.Show(message, "提示");
                }
                else if (member.f_total_jifen > 0m)
                {
                    MessageBoxHelper.Show("会员积分不为零,不能退卡", "提示");
                }
                else if (member.i_total_time > 0)
                {
                    MessageBoxHelper.Show("会员剩余次数不为零,不能退卡", "提示");
                }
                else
                {
                    MemberCancelCardWindow window = new MemberCancelCardWindow();
                    window.m_currentMemberModel = member;
                    window.Owner = this;
                    window.ShowDialog();
                    BtnRefresh_Click(null, null);
                }
            }
        }

        /// <summary>
        /// 会员补卡
        /// </summary>
        private void BtnReMakeCard_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (member == null)
                {
                    return;
                }
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                // Only members at i_status 1, the value report loss writes, can have a card
                // re-made.
                if (member.i_status != 1)
                {
                    MessageBoxHelper.Show("只有挂失的会员才能补卡", "提示");
                }
                else
                {
                    // Item time rows with i_total_time 0 are dropped before the check. For
                    // example, a balance of 0 with two rows both at 0 gets the message and no
                    // dialog.
                    List<GarviTro.mem_items_time_data> timeDataList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(member.v_no).Where(t => t.i_total_time != 0).ToList();
                    if (member.f_total_money == 0m && (timeDataList == null || timeDataList.Count == 0))
                    {
                        MessageBoxHelper.Show("会员没有余额和次数,无需补卡", "提示");
                    }
                    else
                    {
                        MemberReMakeCardWindow window = new MemberReMakeCardWindow();
                        window.m_hyMemberInfo = member;
                        window.Owner = this;
                        window.ShowDialog();
                        BtnRefresh_Click(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// 会员冲红
        /// </summary>
        private void BtnRushRed_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                // With no row selected, the dialog opens without a member, and the grid is
                // refreshed afterwards.
                MemberRushRedWindow emptyWindow = new MemberRushRedWindow();
                emptyWindow.Owner = this;
                emptyWindow.ShowDialog();
                BtnRefresh_Click(null, null);
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (member == null)
                {
                    return;
                }
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                // Rush red needs i_card_status 2, the value the restore handler writes.
                if (member.i_card_status != 2)
                {
                    string message = string.Format("会员{0}的卡状态不正确,不能冲红", member.v_no);
                    MessageBoxHelper.Show(message, "提示");
                }
                else
                {
                    MemberRushRedWindow window = new MemberRushRedWindow();
                    window.m_currentMemberModel = member;
                    window.Owner = this;
                    window.ShowDialog();
                    BtnRefresh_Click(null, null);
                }
            }
        }

        /// <summary>
        /// 双击查看会员信息
        /// </summary>
        private void DataGridMemInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the view handler, which reads the grid's current selection
            // itself, so no sender or arguments are needed.
            BtnViewMemberInfo_Click(null, null);
        }

        /// <summary>
        /// 检查会员是否可以操作
        /// </summary>
        private bool CheckMemberAvailable(GarviTro.mem_data member)
        {
            // Freeze, report loss, restore, refund, withdrawal and card cancel call this check. A
            // null member fails without a message, while a member at i_status 2 gets one.
            if (member == null)
            {
                return false;
            }
            else if (member.i_status == 2)
            {
                MessageBoxHelper.Show("该会员已作废,不能操作", "提示");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 显示行号
        /// </summary>
        private void DataGridMemInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty keyword loads the full local list rather than searching.
            UpdateMemberStatusInfoDataGridView("");
            tbMemberKeyWord.Focus();
        }

        /// <summary>
        /// 按关键词查找会员
        /// </summary>
        private void TbMemberKeyWord_OnSearch(object sender, SearchEventArgs e)
        {
            string keyword = "";
            // Text made only of spaces trims to an empty keyword and loads the full list.
            if (tbMemberKeyWord.Text.Trim() != null && tbMemberKeyWord.Text.Length > 0)
            {
                keyword = tbMemberKeyWord.Text.Trim();
            }
            UpdateMemberStatusInfoDataGridView(keyword);
        }

        /// <summary>
        /// 会员扣次
        /// </summary>
        private void BtnSubtractTime_Click(object sender, RoutedEventArgs e)
        {
            MemberSubtractTimeWindow window = new MemberSubtractTimeWindow();
            // This dialog is owned by the application's current window rather than this one. It
            // opens without a selected member, and the grid is refreshed after it closes.
            window.Owner = PublicVariables.CurrentWindow;
            window.ShowDialog();
            BtnRefresh_Click(null, null);
        }

        /// <summary>
        /// 会员暂停
        /// </summary>
        private void BtnPause_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择要操作的会员", "提示");
            }
            else
            {
                GarviTro.mem_data member = DataGridMemInfo.SelectedItem as GarviTro.mem_data;
                if (!MemberManager.IsWebMemberInfo(ref member))
                {
                    return;
                }
                if (member == null)
                {
                    return;
                }
                // Only members at i_status 0 can be paused. The handler writes 5, so a paused
                // member must be restored before it can be paused again.
                if (member.i_status == 0)
                {
                    MemberStatusDisposeWindow disposeWindow = new MemberStatusDisposeWindow();
                    disposeWindow.m_hyMemberInfo = member;
                    disposeWindow.m_strChangedStatus = "暂停";
                    disposeWindow.Owner = this;
                    if (disposeWindow.ShowDialog().Value)
                    {
                        member.i_status = 5;
                        if (!MemberManager.IsUpdateMemberProfileStatus(member, member.i_status.Value, disposeWindow.m_strAdditionalRemark, "", "", "", 1))
                        {
                            return;
                        }
                        MemberProfileManager.Instance.UpdateMemInfo(member);
                        WebServiceManager.Instance.UpdateBossWebMemberInfo(member.v_card_no);
                        using (GarviTro.zenraren_vip_proEntitiesConn context = new GarviTro.zenraren_vip_proEntitiesConn())
                        {
                            MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypePause, context, 0m, disposeWindow.m_strAdditionalRemark, 0m, 0m, 0m, 0m);
                            context.SaveChanges();
                        }
                        BtnRefresh_Click(null, null);
                        MessageBoxHelper.Show("会员暂停成功", "提示");
                        string log = string.Format("操作员:{0}({1}) 暂停会员卡:{2}, 备注:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_card_no, disposeWindow.m_strAdditionalRemark);
                        SystemLogger.InsertLoggerToSystem("会员状态管理", log, 0);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("只有正常状态的会员才能暂停", "提示");
                }
            }
        }

        /// <summary>
        /// 窗口关闭时解锁会员
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Releases any member lock still held, including one from a refund or card cancel that
            // did not reach its end.
            MemberLockManager.Instance.UnLockMemeber();
        }
    }
}
