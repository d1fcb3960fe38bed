/*
 * A WPF window that raises or lowers one member's points. The member is found in one of three
 * modes: a text search from the magnetic-card box, an IC card read, or a fingerprint match. Each
 * path ends in InitialMemberInfo, which sets m_modelMemberInfo only after the member's use status
 * and card type both check out. Save builds a signed mem_integral record and applies it to the
 * member in memory before persisting, rolling the total back if persisting fails. It then records
 * the change, logs it, optionally prints a voucher, and resets the form. m_IncreasePoint is shared
 * between the type combo box, EnableModifyStatus and Save, so all three agree on the sign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Input;

using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;

using QuaviNex.Common;
using QuaviNex.Device;
using QuaviNex.Log;

using ElmeVia.Modules;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;

using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.LogManager;
using System.Windows.Threading;


using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.Buttons;

using ClientType = QuaviNex.Common.SoftVersion.ClientType;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate
{
    /// <summary>
    /// Interaction logic for PointIncreaseOrDecreaseForm.xaml
    /// </summary>
    public partial class PointIncreaseOrDecreaseForm : WindowBase
    {
        /// <summary>
        /// The member being adjusted. It is null until InitialMemberInfo accepts one, is cleared at
        /// the start of each text search, and Save refuses to run while it is null.
        /// </summary>
        public mem_data m_modelMemberInfo;
        //是否是增加积分
        public bool m_IncreasePoint;

        /// <summary>
        /// False only after Loaded reads a "0" for the manual-input setting; read by
        /// search_txt_PreviewKeyDown.
        /// </summary>
        private bool m_IsKeyIn;
        /// <summary>
        /// Time of the previous keystroke in the search box, used to measure the gap to the next
        /// one.
        /// </summary>
        private DateTime m_lastTime;

        /// <summary>
        /// m_IncreasePoint is public and defaults to true; a caller can set it before the window
        /// loads, because Loaded calls EnableModifyStatus, which builds the label and combo box
        /// from it.
        /// </summary>
        public PointIncreaseOrDecreaseForm()
        {
            m_modelMemberInfo = null;
            m_IncreasePoint = true;
            m_IsKeyIn = true;
            m_lastTime = DateTime.Now;

            InitializeComponent();
        }

        private void PointUpdateForm_Loaded(object sender, RoutedEventArgs e)
        {
            // Checking the magnetic-card button raises its Checked handler if it was not already
            // checked, which shows the search box and resets the fields.
            tzxCheckBoxPrintVoucher.IsChecked = true;//打印凭证
            tzxRadioButtonCiTiaoCard.IsChecked = true;//刷卡
            EnableModifyStatus();

            // When this setting is "0" (manual input not allowed), m_IsKeyIn becomes false and
            // the search box accepts only fast card-reader input. A null or any other value
            // leaves manual typing enabled.
            string sCheckKeyInParameter = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            if (sCheckKeyInParameter != null)
            {
                if (sCheckKeyInParameter == "0")
                {
                    m_IsKeyIn = false;
                }
            }
        }

        /// <summary>
        /// Resets the form for a new entry. It keeps the label and combo index in step with
        /// m_IncreasePoint and clears the member fields. Setting SelectedIndex can raise
        /// tzxComboBoxPointType_SelectionChanged, which writes back the same m_IncreasePoint value.
        /// </summary>
        private void EnableModifyStatus()
        {
            if (this.m_IncreasePoint)
            {
                this.labelChangePointValue.Content = "增加积分值";
                tzxTextBoxExPointType.SelectedIndex = 0;
            }
            else if (!this.m_IncreasePoint)
            {
                this.labelChangePointValue.Content = "减少积分值";
                tzxTextBoxExPointType.SelectedIndex = 1;
            }

            tzxTextBoxExMemberNo.Text = "";
            tzxTextBoxExSrcPointValue.Text = "";
            // Focus is moved to the change box first, and the box is then emptied, so the cursor
            // lands in a blank field.
            this.tzxDecimalTextBoxChangePointValue.Focus();
            tzxDecimalTextBoxChangePointValue.Text = "";
            tzxTextBoxExNoteInfo.Text = "";
            tzxTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            // This time is shown to the user only; Save stamps the record with its own
            // DateTime.Now.
            tzxTextBoxExOperationTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");  
        }

        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Passing null arguments is fine here, because the click handler reads neither of
            // them.
            tzxButtonExSearch_Click(null, null);
        }

        /// <summary>
        /// 读IC卡查询模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            // In IC-card mode only the read-card button is visible and the text search box is
            // hidden. EnableHideSearchControl also empties the search text, because the
            // magnetic-card button is no longer checked.
            EnableHideSearchControl(tzxButtonExReadCard);
            if (labelXSearchDescribe != null)
            {
                labelXSearchDescribe.Visibility = Visibility.Collapsed;
            }
            if (tzxTextBoxExSearch != null)
            {
                tzxTextBoxExSearch.Visibility = Visibility.Collapsed;
            }
            EnableModifyStatus();
        }

        /// <summary>
        /// 刷磁条卡查询模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            EnableHideSearchControl(tzxButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();
            EnableModifyStatus();
        }

        /// <summary>
        /// 指纹查询模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
        {
            // With null, no button is shown, but the search box stays visible, so a typed search
            // can still run through OnSearch.
            EnableHideSearchControl(null);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();
            EnableModifyStatus();

            List<string> fingerlist = MemberProfileManager.Instance.getFingerMemberFingerList();
            // Verification starts only when at least one enrolled fingerprint exists. Its result
            // arrives in LFingerprintReaderFunction, and the device-open result arrives in
            // FingerprintReaderOpenComplete.
            if (fingerlist != null && fingerlist.Count > 0)
            {
                FingerReaderManager.FingerprintVerification(fingerlist, new FingerReaderManager.FingerprintVerificationCompleteDelegate(LFingerprintReaderFunction), new FingerReaderManager.FingerprintDeviceOpenDelegate(FingerprintReaderOpenComplete));
            }
        }

        /// <summary>
        /// 根据卡号查询会员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Any member locked by an earlier search is released first, so that changing to a
            // different member does not leave the previous one locked. The previous member is
            // deselected with it, so a search that stops below cannot leave an unlocked member
            // to be saved.
            MemberLockManager.Instance.UnLockMemeber();  
            m_modelMemberInfo = null;
            // A box holding only spaces counts as empty.
            if (tzxTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Show("请输入查询条件", "提示");
                return;
            }
            bool cancelOperation = false;
            // The trimmed text is searched, with this window as the owner of any dialog, and
            // cancelOperation is set by reference.
            mem_data newMemInfo = MemberManager.searchMemberModel(tzxTextBoxExSearch.Text.Trim(), this,ref cancelOperation);
            // If the user cancels inside searchMemberModel, the search stops with no member
            // selected.
            if (cancelOperation)
            {
                return;
            }
            // GetValueOrDefault treats a null i_card_type as 0, so only type 1 is discarded. A
            // discarded member reaches InitialMemberInfo as null, and checkMemberUseStatus then
            // decides.
            if (newMemInfo != null && newMemInfo.i_card_type.GetValueOrDefault() == 1)
            {
                newMemInfo = null;
            }
            if (newMemInfo != null)
            {
                string sMemberNo = newMemInfo.v_no;
                string sCardNo = newMemInfo.v_card_no;
                // The member is locked in Recharge status. If that status cannot be obtained, the
                // search stops with no member selected.
                bool canUse = MemberLockManager.Instance.GetMemberStatus(sMemberNo, sCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Recharge);
                if (!canUse)
                {
                    return;
                }                    
            }
            // The member reaches here only after it has been locked in Recharge status, or as
            // null.
            InitialMemberInfo(newMemInfo);
        }        

        /// <summary>
        /// 读卡器的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // A failed read stops here with the current selection unchanged.
            bool bRead = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!bRead)
            {
                return;
            }
            // The card id just read is passed to SelectWebMemberInfo; a false result stops before
            // any local lookup.
            if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID,1 ,true))
            {
                return;
            }
            // The member is then loaded from the local profile by the same card id.
            mem_data newMemInfo = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            InitialMemberInfo(newMemInfo);
        }

        

        void LFingerprintReaderFunction(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // The fingerprint callback can arrive off the UI thread, so the work is marshalled
            // onto the Dispatcher before any control is touched. The lambda uses the outer
            // parameters, not its own.
            this.Dispatcher.Invoke(new FingerReaderManager.FingerprintVerificationCompleteDelegate((bVerify, strFpBase64, nVerifyScore) =>
            {
                // A result that arrives after the user has left fingerprint mode is dropped.
                if (tzxRadioButtonZhiwenCard.IsChecked == false)
                {
                    return;
                }
                string strText = string.Format("比对成功：{0} ， 比对指纹得分值：{1}", bVerificationSuccess, nIdentifyScore);
                LogHelper.WriteDebugLog(typeof(PointIncreaseOrDecreaseForm), strText);
                if (bVerificationSuccess)
                {
                    // A successful match with a null or empty fingerprint string does nothing.
                    if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                    {
                        // When a match is found, SelectWebMemberInfo is called with its card
                        // number, and the member is then reloaded by pk. When no member matches,
                        // null goes on to InitialMemberInfo.
                        mem_data memberInfo = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                        if (memberInfo != null)
                        {
                            if (!MemberManager.SelectWebMemberInfo(memberInfo.v_card_no,1,true))
                            {
                                return;
                            }
                            memberInfo = MemberProfileManager.Instance.getZLModel(memberInfo.pk);
                        }
                        InitialMemberInfo(memberInfo);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("指纹比对失败，请重刷指纹", "提示");
                }
            }), new object[] { bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore });
        }        

        void FingerprintReaderOpenComplete(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // The open result is marshalled to the UI thread the same way; any code other than
            // DeviceOpenSuccess shows a message.
            this.Dispatcher.Invoke(new FingerReaderManager.FingerprintDeviceOpenDelegate(e =>
            {
                if (e != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
                {
                    MessageBoxHelper.Show("指纹设备打开失败");
                }
            }), new object[] { openCode });
        }

        /// <summary>
        /// 隐藏查询和读卡按钮，只显示指定的按钮
        /// </summary>
        /// <param name="e"></param>
        private void EnableHideSearchControl(ZenrarenButtonSave e)
        {
            // Both buttons are hidden first, so only the one passed in ends up visible; null
            // leaves none.
            tzxButtonExSearch.Visibility = Visibility.Collapsed;
            tzxButtonExReadCard.Visibility = Visibility.Collapsed;
            if(e!=null)
            {
                e.Visibility = Visibility.Visible;
            }
            // The search text survives only in magnetic-card mode. The null check covers calls
            // made before that radio button exists.
            if (tzxRadioButtonCiTiaoCard != null && tzxRadioButtonCiTiaoCard.IsChecked == false)
            {
                tzxTextBoxExSearch.Text = "";
            }
        }

        /// <summary>
        /// 初始化会员信息
        /// </summary>
        /// <param name="e"></param>
        private void InitialMemberInfo(mem_data e)
        {
            // When this returns false, the method stops and m_modelMemberInfo keeps whatever it
            // held before.
            if (!MemberManager.Instance.checkMemberUseStatus(e))
            {
                return;
            }
            // The member's type is looked up by v_hy_lx_no. If none is found, the member is not
            // selected.
            mem_type findType = MemberProfileManager.Instance.getLxModel(e.v_hy_lx_no);
            if (findType == null)
            {
                MessageBoxHelper.Show("会员卡类型未找到，请核查", "提示");
                return;
            }
            // The member is stored only after both checks have passed.
            m_modelMemberInfo = e;
            tzxTextBoxExMemberNo.Text = e.v_no;
            // Shows the total before the change, so the user can compare it with the change value.
            tzxTextBoxExSrcPointValue.Text = e.f_total_jifen.ToString();
            this.tzxDecimalTextBoxChangePointValue.Focus();
            tzxTextBoxExNoteInfo.Text = "";
            tzxTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            tzxTextBoxExOperationTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");  
        }

        /// <summary>
        /// 会员积分调整保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_modelMemberInfo == null)
            {
                MessageBoxHelper.Show("请先查询会员后再进行操作", "提示");
                return;
            }
            // The user always enters a positive amount; the sign comes from m_IncreasePoint.
            if (tzxDecimalTextBoxChangePointValue.InputValue <= 0)
            {
                MessageBoxHelper.Show("操作的变动积分值必须大于0", "提示");
                return;
            }
            //保存操作日志
            mem_integral intrgralInfo = new mem_integral();
            intrgralInfo.t_create_time = DateTime.Now;
            intrgralInfo.v_card_no = m_modelMemberInfo.v_card_no;
            intrgralInfo.v_hy_lx_name = m_modelMemberInfo.v_hy_lx_name;
            intrgralInfo.v_hy_lx_no = m_modelMemberInfo.v_hy_lx_no;
            intrgralInfo.v_hy_name = m_modelMemberInfo.v_name;
            intrgralInfo.v_hy_no = m_modelMemberInfo.v_no;
            intrgralInfo.v_mark = tzxTextBoxExNoteInfo.Text.Trim();
            intrgralInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
            intrgralInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
            if (m_IncreasePoint)
            {
                // Kind 4 stores a positive value, and kind 5 below stores the negated value, so
                // f_value can always be added to the total.
                intrgralInfo.i_kind = 4;//增加积分
                intrgralInfo.f_value = tzxDecimalTextBoxChangePointValue.InputValue;
            }
            else
            {
                intrgralInfo.i_kind = 5;//减少积分
                intrgralInfo.f_value = -tzxDecimalTextBoxChangePointValue.InputValue;
            }
            // For example, with a total of 30, a decrease of 50 gives f_value -50 and 30 - 50 =
            // -20, which is refused. A decrease of 30 leaves 0, which is allowed.
            if (m_modelMemberInfo.f_total_jifen + intrgralInfo.f_value < 0 && intrgralInfo.i_kind == 5)
            {
                MessageBoxHelper.Show("减少的积分值不能使得会员总积分小于0", "提示");
                return;
            }
            // The total is updated before IsUpdateMemberIntegral, which receives the updated
            // member together with the record.
            m_modelMemberInfo.f_total_jifen += intrgralInfo.f_value;
            bool updateSucess = MemberManager.IsUpdateMemberIntegral(m_modelMemberInfo,intrgralInfo);
            if (!updateSucess)
            {
                // On failure the in-memory change is undone, for example 30 + 10 = 40 goes back to
                // 30, and nothing is recorded or printed.
                m_modelMemberInfo.f_total_jifen -= intrgralInfo.f_value;
                return;
            }
            // These steps run only after a successful update: the point record is added, the
            // member's points are updated in the local profile, and the web service is given the
            // record's pk.
            IntegralManager.Instance.hyJfAdd(intrgralInfo);
            MemberProfileManager.Instance.UpdateMemJiFen(m_modelMemberInfo);
            WebServiceManager.Instance.UpdateBossMemberIntegral(intrgralInfo.pk);
            MessageBoxHelper.Show("会员积分调整保存成功~", "提示");
            // The log text uses the combo box's text and the signed value, so a decrease shows as,
            // for example, -50.
            string memberInfo = string.Format("操作员{0}{1}对会员{2}{3}进行积分{4}{5}操作",
                                               PublicVariables.CurrentUser.v_name, 
                                               PublicVariables.CurrentUser.v_no,
                                               intrgralInfo.v_hy_no,
                                               intrgralInfo.v_hy_name,
                                               tzxTextBoxExPointType.Text,
                                               intrgralInfo.f_value
                                               );
            // The five listed client types write the same log entry; any other client type writes
            // none.
            switch (PublicVariables.CurrentClientType)
            {
                case ClientType.SZBH:
                    {
                        SystemLogger.InsertLoggerToSystem("会员积分调整", memberInfo, 0);
                        break;
                    }
                case ClientType.SZWN3:
                    {
                        SystemLogger.InsertLoggerToSystem("会员积分调整", memberInfo, 0);
                        break;
                    }
                case ClientType.SZTZX:
                    {
                        SystemLogger.InsertLoggerToSystem("会员积分调整", memberInfo, 0);
                        break;
                    }
                case ClientType.ga:
                    {
                        SystemLogger.InsertLoggerToSystem("会员积分调整", memberInfo, 0);
                        break;
                    }
                case ClientType.ta:
                    {
                        SystemLogger.InsertLoggerToSystem("会员积分调整", memberInfo, 0);
                        break;
                    }
            }

            // The voucher JSON holds the record under "integralInfo" and the member under
            // "memberInfo". The member's total has already been changed at this point.
            if (this.tzxCheckBoxPrintVoucher.IsChecked == true)
            {
                Dictionary<string, object> operationInfo = new Dictionary<string, object>();
                operationInfo.Add("integralInfo", intrgralInfo);
                operationInfo.Add("memberInfo", m_modelMemberInfo);
                PrintManager.MemberIntegralOperationPrint(JsonHelper.ToJson(operationInfo));
            }
            // Clears the fields for the next adjustment and keeps the current increase or decrease
            // mode.
            EnableModifyStatus();
        }

        private void tzxComboBoxPointType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers a selection change that is raised before the label exists.
            if (labelChangePointValue == null)
            {
                return;
            }
            // Index 0 means increase; every other index means decrease.
            if (tzxTextBoxExPointType.SelectedIndex == 0) //0-(+),1-(-)
            {
                this.labelChangePointValue.Content = "增加积分值";
                m_IncreasePoint = true;
            }
            else
            {
                this.labelChangePointValue.Content = "减少积分值";
                m_IncreasePoint = false;
            }
        }

        private void search_txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When m_IsKeyIn is true, manual typing is allowed and no timing check is made. It is
            // false only when the magcard manual-input setting is "0".
            if (m_IsKeyIn==true) return;
            DateTime nowTime = DateTime.Now;
            TimeSpan timeSpan = nowTime.Subtract(m_lastTime);
            // Card readers send their keys within 50 ms of each other, so that text is kept. A key
            // after a longer pause clears the box before that key is added. For example, keys at
            // 0, 10 and 20 ms build up text, but a key at 200 ms starts over. Because m_lastTime
            // starts at construction time, the first key usually clears the box too.
            if (timeSpan.TotalMilliseconds > 50)
            {
                tzxTextBoxExSearch.Text = "";
            }
            m_lastTime = nowTime;
        }

        private void tzxButtonExitPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            // Opens the member print settings as a modal dialog owned by this window.
            VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow mpsw = new VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow();
            mpsw.Owner = this;
            mpsw.ShowDialog();
        }

        private void PointUpdateForm_Closed(object sender, EventArgs e)
        {
            // Releases the fingerprint callbacks that were registered in fingerprint mode.
            FingerReaderManager.FreeFingerprintDelegate();
        }
    }
}
