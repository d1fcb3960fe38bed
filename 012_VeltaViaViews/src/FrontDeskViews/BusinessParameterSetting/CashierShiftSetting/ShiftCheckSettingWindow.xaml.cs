/*
 * Edits the cashier shift-handover settings in a window. On load it fills the receipt-format list
 * and shows the hand-statistics box for some software versions. It then reads each stored setting,
 * parses it to an int, keeps it in a private field and mirrors it onto a control: the combo gets
 * it as an index, and the check boxes are cleared for 0 and ticked for 1. On save each control is
 * turned back into an index or a 0/1 flag, and is written only when it differs from the value
 * remembered at load; a log entry is then added and the window closes.
 */
using System;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.CashierShiftSetting
{
    using System;
    using FenteTia.Controls.Buttons;
    using FenteTia.Controls.CheckBoxs;
    using FenteTia.Controls.ComboBoxs;

    public partial class ShiftCheckSettingWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Every baseline starts at 0, so a setting with no stored value compares as 0 on save: an
        /// unticked box then writes nothing, while a ticked one writes 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ShiftCheckSettingWindow()
        {
            this.receiptsFormatIndex = 0;
            this.coerciveShift = 0;
            this.showByMemberType = 0;
            this.showYjTotalMoney = 0;
            this.showItemType = 0;
            this.showPayCombined = 0;
            this.showShiftChageTime = 0;
            this.showReChageTime = 0;
            this.handStatistical = 0;
            this.showKCTime = 0;
            this.showSsAndXs = 0;
            this.InitializeComponent();
        }

        /// <summary>
        /// Values read from the settings store at load; BtnSave_Click compares the controls against
        /// them to decide which keys to write. receiptsFormatIndex holds a combo index and the
        /// others hold 0/1 flags.
        /// </summary>
        private int receiptsFormatIndex;
        private int coerciveShift;
        private int showByMemberType;
        private int showYjTotalMoney;
        private int showItemType;
        private int showPayCombined;
        private int showShiftChageTime;
        private int showReChageTime;
        private int handStatistical;
        private int showKCTime;
        private int showSsAndXs;
        /// <summary>
        /// Runs when the window loads. The combo items must exist before InitParameters assigns a
        /// stored index to it, so InitReceiptsFormat has to run first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WinShiftCheckSetting_Loaded(object e, RoutedEventArgs i)
        {
            this.InitReceiptsFormat();
            // 版本控制
            switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // 零售
                case GarviTro.VersionManager.SoftVersionType.Retail:
                    // Retail, beauty-hair, bath and billiards versions make the hand-statistics
                    // box visible, and the same assignment is repeated in each of those cases.
                    this.cbShiftHandStatistical.Visibility = Visibility.Visible;
                    break;
                // 美发
                case GarviTro.VersionManager.SoftVersionType.BeautyHairShop:
                    this.cbShiftHandStatistical.Visibility = Visibility.Visible;
                    break;
                // 足疗
                case GarviTro.VersionManager.SoftVersionType.FootMassageShop:
                    // Foot-massage and live-room versions, and any version not listed, leave the
                    // box's visibility as the XAML sets it; its value is still loaded and saved
                    // either way.
                    break;
                // 洗浴
                case GarviTro.VersionManager.SoftVersionType.BathShop:
                    this.cbShiftHandStatistical.Visibility = Visibility.Visible;
                    break;
                // 录像厅
                case GarviTro.VersionManager.SoftVersionType.LiveRoom:
                    break;
                // 台球
                case GarviTro.VersionManager.SoftVersionType.SoftVersionBilliards:
                    this.cbShiftHandStatistical.Visibility = Visibility.Visible;
                    break;
            }

            // Stored values are loaded only after the combo has been filled and the box's
            // visibility has been settled.
            this.InitParameters();
        }

        /// <summary>
        /// Clears the list before adding its two entries, so a second load does not duplicate them;
        /// selecting index 0 gives the fallback shown when no stored format exists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitReceiptsFormat()
        {
            this.cmbReceiptsFormat.Items.Clear();
            this.cmbReceiptsFormat.Items.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(184672));
            this.cmbReceiptsFormat.Items.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(184696));
            this.cmbReceiptsFormat.SelectedIndex = 0;
        }
        /// <summary>
        /// 初始化参数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitParameters()
        {
            //小票格式
            var XsypgsStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_shift_bills_type));
            // Each block reads one key. A null result leaves the baseline at 0 and the control as
            // it was. int.Parse throws on a non-numeric string, and nothing here catches that, so
            // the reads after it are skipped.
            if (XsypgsStr != null)
            {
                this.receiptsFormatIndex = int.Parse(XsypgsStr);
                // The stored number is used directly as the combo index; only 0 and 1 match an
                // entry in the two-item list.
                this.cmbReceiptsFormat.SelectedIndex = this.receiptsFormatIndex;
            }

            //强制交班
            var qzjbStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_qiangzhi_jiaoban));
            if (qzjbStr != null)
            {
                this.coerciveShift = int.Parse(qzjbStr);
                // Only 0 and 1 change the box. Another number, say 2, is kept as the baseline
                // while the box stays as it was, so on save the box's 0 or 1 differs from 2 and is
                // written back.
                if (this.coerciveShift == 0)
                {
                    this.cbCoerciveShift.IsChecked = false;
                }
                else if (this.coerciveShift == 1)
                {
                    this.cbCoerciveShift.IsChecked = true;
                }
            }

            //按会员类型显示营业统分项
            var ftrxGzStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_member_by_memberType));
            if (ftrxGzStr != null)
            {
                // The member-type flag follows the same parse, remember and map pattern under its
                // own key.
                this.showByMemberType = int.Parse(ftrxGzStr);
                if (this.showByMemberType == 0)
                {
                    this.cbDisplayShiftBillByMemType.IsChecked = false;
                }
                else if (this.showByMemberType == 1)
                {
                    this.cbDisplayShiftBillByMemType.IsChecked = true;
                }
            }

            //显示营业合计
            var dxyjStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_yj_total_money));
            if (dxyjStr != null)
            {
                // The business-total flag is kept separately so that a change to it alone triggers
                // exactly one write on save.
                this.showYjTotalMoney = int.Parse(dxyjStr);
                if (this.showYjTotalMoney == 0)
                {
                    this.cbShiftShowYjTotalMoney.IsChecked = false;
                }
                else if (this.showYjTotalMoney == 1)
                {
                    this.cbShiftShowYjTotalMoney.IsChecked = true;
                }
            }

            //显示项目类型
            var dxxmlxStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_item_type));
            if (dxxmlxStr != null)
            {
                // The item-type flag is mapped the same way; its baseline feeds the matching
                // comparison in BtnSave_Click.
                this.showItemType = int.Parse(dxxmlxStr);
                if (this.showItemType == 0)
                {
                    this.cbShiftShowItemType.IsChecked = false;
                }
                else if (this.showItemType == 1)
                {
                    this.cbShiftShowItemType.IsChecked = true;
                }
            }
            //显示综合支付
            var zhzfStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_pay_combined));
            if (zhzfStr != null)
            {
                // The combined-payment flag uses the same 0/1 mapping onto its own check box.
                this.showPayCombined = int.Parse(zhzfStr);
                if (this.showPayCombined == 0)
                {
                    this.cbShiftShowPayCombined.IsChecked = false;
                }
                else if (this.showPayCombined == 1)
                {
                    this.cbShiftShowPayCombined.IsChecked = true;
                }
            }
            //显示交班时间
            var jbsjStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_chage_time));
            if (jbsjStr != null)
            {
                // The shift-time flag is mapped under its own key; the two time keys read next are
                // separate from it.
                this.showShiftChageTime = int.Parse(jbsjStr);
                if (this.showShiftChageTime == 0)
                {
                    this.cbShiftChageTime.IsChecked = false;
                }
                else if (this.showShiftChageTime == 1)
                {
                    this.cbShiftChageTime.IsChecked = true;
                }
            }
            //显示开唱时间
            var kcsjStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_KC_time));
            if (kcsjStr != null)
            {
                // The start-time flag maps onto cbShiftKCTime; its save step compares against
                // showKCTime.
                this.showKCTime = int.Parse(kcsjStr);
                if (this.showKCTime == 0)
                {
                    this.cbShiftKCTime.IsChecked = false;
                }
                else if (this.showKCTime == 1)
                {
                    this.cbShiftKCTime.IsChecked = true;
                }
            }
            //显示续费时间
            var xfsjStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_reChage_time));
            if (xfsjStr != null)
            {
                // The renewal-time flag maps onto cbShiftReChageTime and its baseline
                // showReChageTime.
                this.showReChageTime = int.Parse(xfsjStr);
                if (this.showReChageTime == 0)
                {
                    this.cbShiftReChageTime.IsChecked = false;
                }
                else if (this.showReChageTime == 1)
                {
                    this.cbShiftReChageTime.IsChecked = true;
                }
            }
            //手工统计
            var sgtjStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_handStatistical));
            if (sgtjStr != null)
            {
                // This box is loaded even for versions that never make it visible, so a stored 1
                // stays ticked and passes through save unchanged.
                this.handStatistical = int.Parse(sgtjStr);
                if (this.handStatistical == 0)
                {
                    this.cbShiftHandStatistical.IsChecked = false;
                }
                else if (this.handStatistical == 1)
                {
                    this.cbShiftHandStatistical.IsChecked = true;
                }
            }

            //小程序收单相关
            var xcxSdxgStr = (ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_ss_xs));
            if (xcxSdxgStr != null)
            {
                // Last key read; its baseline is used by the final comparison in BtnSave_Click.
                this.showSsAndXs = int.Parse(xcxSdxgStr);
                if (this.showSsAndXs == 0)
                {
                    this.cbShiftSSandXS.IsChecked = false;
                }
                else if (this.showSsAndXs == 1)
                {
                    this.cbShiftSSandXS.IsChecked = true;
                }
            }

        }

        /// <summary>
        /// Writes back only the changed settings. Each control becomes an int (the selected index,
        /// or 1 for ticked and 0 otherwise) and is stored as a string when it differs from its
        /// baseline. Example: a stored "1" whose box the user unticked gives 0 != 1, so "0" is
        /// written; untouched boxes produce no write.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BtnSave_Click(object e, RoutedEventArgs i)
        {
            #region 单据格式

            // Compared as indexes, so the saved value is the position of the chosen entry, not its
            // text.
            if (this.receiptsFormatIndex != this.cmbReceiptsFormat.SelectedIndex)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_shift_bills_type, this.cmbReceiptsFormat.SelectedIndex.ToString());
            }

            #endregion

            #region 强制交班

            // IsChecked is a nullable bool; comparing it with true maps both false and null to 0.
            var qzjbStr = this.cbCoerciveShift.IsChecked == true ? 1 : 0;
            if (this.coerciveShift != qzjbStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_qiangzhi_jiaoban, qzjbStr.ToString());
            }
            #endregion

            #region 按会员类型显示

            // Same change check for the member-type flag; an unchanged box leaves the stored key
            // as it is.
            var ftrxGzStr = this.cbDisplayShiftBillByMemType.IsChecked == true ? 1 : 0;

            if (this.showByMemberType != ftrxGzStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_member_by_memberType, ftrxGzStr.ToString());
            }
            #endregion

            #region 显示营业合计

            var qudaoendStr = this.cbShiftShowYjTotalMoney.IsChecked == true ? 1 : 0;

            // The business-total flag is written only when its box differs from the loaded value.
            if (this.showYjTotalMoney != qudaoendStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_yj_total_money, qudaoendStr.ToString());
            }
            #endregion

            #region 显示项目类型

            var xmlxStr = this.cbShiftShowItemType.IsChecked == true ? 1 : 0;

            if (this.showItemType != xmlxStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_item_type, xmlxStr.ToString());
            }

            #endregion

            #region 显示综合支付

            var zhzfStr = this.cbShiftShowPayCombined.IsChecked == true ? 1 : 0;

            if (this.showPayCombined != zhzfStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_pay_combined, zhzfStr.ToString());
            }

            #endregion

            #region 显示交班时间

            var jbsjStr = this.cbShiftChageTime.IsChecked == true ? 1 : 0;

            // The shift-time flag is stored as "0" or "1" only when it changed.
            if (this.showShiftChageTime != jbsjStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_chage_time, jbsjStr.ToString());
            }

            #endregion

            #region 显示续费时间

            var xfsjStr = this.cbShiftReChageTime.IsChecked == true ? 1 : 0;

            if (this.showReChageTime != xfsjStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_reChage_time, xfsjStr.ToString());
            }

            #endregion

            #region 显示开唱时间

            // The start-time flag is compared against showKCTime, which was loaded from the same
            // key.
            var kcsjStr = this.cbShiftKCTime.IsChecked == true ? 1 : 0;

            if (this.showKCTime != kcsjStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_KC_time, kcsjStr.ToString());
            }

            #endregion

            #region 手工统计

            // Read from the box even when the version keeps it hidden, so the state loaded for it
            // is normally saved back unchanged.
            var sgtjStr = this.cbShiftHandStatistical.IsChecked == true ? 1 : 0;

            if (this.handStatistical != sgtjStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_handStatistical, sgtjStr.ToString());
            }

            #endregion

            #region 小程序收单相关

            var xcxSdxgStr = this.cbShiftSSandXS.IsChecked == true ? 1 : 0;

            // The last flag is written under the same rule, finishing the writes before logging.
            if (this.showSsAndXs != xcxSdxgStr)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_jiaoban_show_shift_ss_xs, xcxSdxgStr.ToString());
            }

            #endregion

            //日志
            string str = String.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(184720),
                Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            // A log entry holding the current user's v_name and v_no is inserted on every save,
            // even when nothing changed. No try/catch surrounds the writes above, so if any of
            // them throws, the later writes, this log entry and Close are all skipped.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(27302), str, 0);
            //关闭
            this.Close();
        }
    }
}
