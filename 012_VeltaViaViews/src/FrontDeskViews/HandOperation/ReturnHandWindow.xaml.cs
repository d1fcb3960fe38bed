/*
 * Returns a hand tag (wristband) that is in use from a front-desk dialog. The tag number can be
 * typed in, prefilled by the caller through m_handInfo, or read from a smart cabinet lock. ok()
 * checks the tag's status, its unsettled drink orders and its bill, and stops at the first
 * problem. If all checks pass, it marks the bill with status -1, can report the bill to the remote
 * boss service, clears the tag and its locks, logs the return, deletes the stored order items and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Common;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using ElmeVia.Modules;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// ReturnHandWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnHandWindow : WindowBase
    {
        /// <summary>
        /// Set by the caller before the window loads; WindowBase_Loaded only uses it to prefill the
        /// tag number.
        /// </summary>
        public base_hand_info m_handInfo = null;
        public ReturnHandWindow()
        {
            InitializeComponent();

        }

        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            ok();
        }
        /// <summary>
        /// Each failed check shows a message and returns with the window still open, so nothing is
        /// changed until every check has passed.
        /// </summary>
        private void ok()
        {
            string handNo = ZenrarenDecmalTextBoxHandNo.Text.Trim();
            if (string.IsNullOrEmpty(handNo))
            {
                MessageBoxHelper.Msg("手牌号为空", "提示");
                return;
            }
            var handInfo = HandManager.Instance.GetNoHandModel(handNo);
            if (handInfo == null)
            {
                MessageBoxHelper.Msg("手牌信息不存在", "提示");
                return;
            }
            else if (handInfo.i_status != 1)
            {
                MessageBoxHelper.Msg("非占用手牌，不能还牌", "提示");
                return;
            }

            // The value is a limit in minutes. If it is empty or not a number, TryParse leaves the
            // limit at 0, which turns off the timeout rule.
            string i_backserveitem_overtime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_back_serve_item_over_time);
            // The items are read once here and kept so that they can be deleted after the return
            // succeeds.
            var order_items = BillsManager.Instance.GetPrestoreItemsDDModel(handInfo.v_dd_no, false);
            int i_ordertime_limit = 0;
            int.TryParse(i_backserveitem_overtime, out i_ordertime_limit);
            // With no limit, any stored item blocks the return. A null list or an empty list lets
            // it go on.
            if (i_ordertime_limit == 0)
            {
                //不判断超时
                if (order_items != null)
                {
                    if (order_items.Count > 0)
                    {
                        MessageBoxHelper.Msg("有酒水点单未结算，无法还牌", "提示");
                        return;
                    }
                }
            }
            else
            {
                // With a limit, the return can still go ahead if there is exactly one item, its
                // i_ydc is 1 and it was ordered no more than the limit ago.
                if (order_items != null)
                {
                    if (order_items.Count > 1)
                    {
                        MessageBoxHelper.Msg("有酒水点单未结算，无法还牌", "提示");
                        return;
                    }
                    var order_item = order_items.FirstOrDefault();
                    if (order_item != null)
                    {
                        if (order_item.i_ydc != 1)
                        {
                            MessageBoxHelper.Msg("有酒水点单未结算，无法还牌", "提示");
                            return;
                        }

                        if (order_item.i_ydc == 1)
                        {
                            //计算超时时间
                            double _timeOutMinutes = (DateTime.Now - order_item.t_place_order_time.Value).TotalMinutes;
                            // Example: with a limit of 60 and an order placed 20 minutes ago, 20
                            // is not over 60, so the return goes on and the remark says 40 minutes
                            // are left.
                            if (_timeOutMinutes > i_ordertime_limit)
                            {
                                MessageBoxHelper.Msg("无法直接还牌，请结算出品后再操作", "提示");
                                return;
                            }
                            else
                            {
                                // Text the operator has already typed as the reason is kept. This
                                // generated text is then written into the business log below.
                                if (string.IsNullOrEmpty(ZenrarenTextBoxEx.Text))
                                {
                                    ZenrarenTextBoxEx.Text = "临时还牌手牌" + handInfo.v_no + "，一小时内点单 " + order_item.t_place_order_time.Value.ToString() + "，距离超时" + (i_ordertime_limit - (int)_timeOutMinutes).ToString() + "分钟，系统自动结算此单";
                                }
                                //点单清零
                                handInfo.f_dd_money = 0;
                            }
                        }
                    }
                }
            }

            // If the tag has no bill, all of the bill checks and the upload are skipped and the
            // tag is cleared directly.
            var order_info = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
            if (order_info != null)
            {
                if (handInfo.f_dd_money != 0)
                {
                    MessageBoxHelper.Msg("有酒水点单未结算，不能还牌", "提示");
                    return;
                }

                if (order_info.f_deposit_money > 0)
                {
                    MessageBoxHelper.Msg("有订金未首台结算，不能还牌", "提示");
                    return;
                }



                // Status -1 is written for the bill before the tag is emptied.
                order_info.i_status = -1;
                BillsManager.Instance.UpdateBillOrderData(order_info);

                // The upload is built and sent only when the boss service allows it. The hand
                // number sent is the tag's own v_no.
                if (WebServiceManager.Instance.isBossAllowUpload())
                {
                    var parame = new Dictionary<string, object>();
                    parame.Add("id", BossManager.Instance.getMessageID());
                    parame.Add("i_dutyshift", PublicVariables.CurrentShiftModel.pk);
                    parame.Add("v_order_no", order_info.v_no);
                    parame.Add("i_trade_type", "0");
                    parame.Add("i_isvip", "0");
                    parame.Add("v_hand_no", handInfo.v_no);
                    string _reqStr = JsonHelper.ToJson(parame);
                    WebServiceManager.Instance.BossUpdateOrderInfo(_reqStr);
                }
            }


            //还牌
            handInfo.v_zuhao_no = "";
            HandInfoManager.Instance.emptyHandInfo(handInfo);
            ShoeCabinetLockManagment.ClearOnlineShoeLock(handInfo.v_no);
            var result3 = SmartCabinetLockManagment.ClearSmartLockHandInfo(handInfo, false);
            // If clearing the smart lock fails, the operator is told and a system log entry is
            // written. The return still goes ahead, and the shoe lock has already been cleared.
            if (!result3)
            {
                MessageBoxHelper.Msg("智能锁清除手牌[" + handInfo.v_no + "]信息失败", "提示");
                SystemLogger.InsertLoggerToSystem(Constants.SystemLogType, "智能锁清除手牌[" + handInfo.v_no + "]信息失败", 0);
            }


            // The log records the raw text of the number box, not handInfo.v_no, together with the
            // reason box.
            string log = string.Format("员工[{0}({1})]删除手牌[手牌:{2},原因[{3}]]", new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, ZenrarenDecmalTextBoxHandNo.Text, ZenrarenTextBoxEx.Text });
            SystemLogger.InsertLoggerToSystem(Constants.BusinesssLogType, log, 0);

            // Any exception while deleting the items is ignored, so the window closes even if the
            // deletion fails.
            if (order_items != null)
            {
                try
                {
                    BillsManager.Instance.DeletePrestoreItemList(order_items);
                }
                catch
                {

                }
            }
            this.Close();
        }

        /// <summary>
        /// Selecting the text lets the operator type over a prefilled number at once.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_handInfo != null)
            {
                ZenrarenDecmalTextBoxHandNo.Text = m_handInfo.v_no;
            }
            ZenrarenDecmalTextBoxHandNo.Focus();
            ZenrarenDecmalTextBoxHandNo.SelectAll();


        }

        private void ZenrarenDecmalTextBoxHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter with a non-empty number moves focus to the reason box and then runs
            // the same return as the save button.
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrEmpty(ZenrarenDecmalTextBoxHandNo.Text.Trim()))
                {
                    ZenrarenTextBoxEx.Focus();
                    if (e.Key == Key.Return)
                    {
                        ok();
                    }
                }
            }
        }

        /// <summary>
        /// Reading from the lock only fills in the tag number; the operator still has to confirm
        /// the return. When no smart lock is enabled, nothing happens.
        /// </summary>
        private void ZenrarenButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            base_hand_info handInfo = null;
            decimal unique;
            var result = SmartCabinetLockManagment.HasEnableSmartLock(out unique);
            if (result)
            {
                string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(uniqueCode))
                {
                    MessageBoxHelper.Msg("获取智能锁唯一码失败", "提示");
                    return;
                }

                // The lookup is by the lock's unique code, not by the tag number. If no tag
                // matches, the number box is selected again so it can be typed in by hand.
                handInfo = HandManager.Instance.GetLockHandModel(uniqueCode);
                if (handInfo == null)
                {
                    MessageBoxHelper.Msg("智能柜[" + uniqueCode + "]无对应手牌", "提示");
                    ZenrarenDecmalTextBoxHandNo.SelectAll();
                    ZenrarenDecmalTextBoxHandNo.Focus();
                    return;
                }
                ZenrarenDecmalTextBoxHandNo.Text = handInfo.v_no;
            }
        }

    }
}
