/*
 * Saves the member window's form as a member record and adjusts the form to fit the chosen member
 * type. The save click runs CheckMemberFullValid first. BeforeMemberAddCheck then builds a
 * mem_data from the controls, starting from the stored record when a member is loaded. The handler
 * then branches on m_eOperate to issue, edit, make or send the card. SetCardTypeInfo and
 * GetPassWordType both branch on the type's card medium and on the isAllowFrMakeCard /
 * isAllowFrMakeChu flags, so the password box state and the saved password type follow the same
 * rules. SetCardTypeInfo sets FlagInputCard, which the later validation reads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using FenteTia.Controls.Labels;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.FaceDeviceManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 增加和修改界面
    /// </summary>
    public partial class MemberAddWindow
    {
        /// <summary>
        /// Filled by SetCardTypeInfo from the member type's i_kind. It keeps its previous value
        /// when no member type can be resolved.
        /// </summary>
        private string CardKindName = "";            //卡类型名称
        /// <summary>
        /// Set to true only when the member type uses the OneCode medium. CheckMemberFullValid then
        /// allows an empty card number, because BeforeMemberAddCheck can generate one during an
        /// add.
        /// </summary>
        private bool FlagInputCard = false;          //是否已读卡

        #region 方法
        /// <summary>
        /// 保存（发卡、编辑、制卡、发卡）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Returns null if validation fails, if a loaded member can't be reloaded, or if the
            // embedded card number belongs to another member. In each of these cases the switch
            // below is skipped.
            mem_data mdl_ = BeforeMemberAddCheck();
            mem_auxiliary_information auxiliary = GetMemAuxiliaryInformation(mdl_);
            if (mdl_ != null)
            {
                bool memberResult;
                bool auxiliaryResult;
                string logText;
                // Each branch reports its own outcome; the only outcome they share is the close
                // check after the switch.
                switch (m_eOperate)
                {
                    case EMemberOperate.AddMember://发卡
                        // A false result returns at once. That also skips the close check at the
                        // end of the method.
                        memberResult = AddNewCard(mdl_);
                        if (!memberResult)
                        {
                            return;
                        }
                        // The opening amount goes onto the saved card as its issue recharge.
                        memberResult = DoSaveAddMember(mdl_);
                        auxiliaryResult = AddMemAuxiliaryInformation(auxiliary);
                        if (!memberResult || !auxiliaryResult)
                        {
                            MessageBoxHelper.Show("会员新增失败！", "信息");
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(MemberAddWindow), "会员新增失败");
                        }
                        else
                        {
                            // Faces are pushed and a log is written only when both saves succeed.
                            PushMemberFace(mdl_);
                            logText = string.Format("操作员:{0}({1}) 新增会员:{2}({3}) 卡号:{4}",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mdl_.v_name, mdl_.v_no, mdl_.v_card_no);
                            InsertMemberLogByClientType(logText);
                            // Resets the form after a successful issue, so the window stays open
                            // for the next entry.
                            initUI();
                        }
                        break;
                    case EMemberOperate.EditorMember://编辑
                        // Edits go through the same AddMemberInfo call. The record already carries
                        // the stored member's data because BeforeMemberAddCheck started from
                        // MemberSelect.
                        memberResult = MemberManager.AddMemberInfo(mdl_);
                        auxiliaryResult = SaveMemAuxiliaryInformation(auxiliary);
                        if (!memberResult || !auxiliaryResult)
                        {
                            MessageBoxHelper.Show("会员修改失败！", "信息");
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(MemberAddWindow), "会员修改失败");
                        }
                        else
                        {
                            PushMemberFace(mdl_);
                            logText = string.Format("操作员:{0}({1}) 修改会员:{2}({3}) 卡号:{4}",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mdl_.v_name, mdl_.v_no, mdl_.v_card_no);
                            InsertMemberLogByClientType(logText);
                        }
                        break;
                    case EMemberOperate.MakeCard://制卡
                        // Card making applies only to a record whose i_card_status is 0. Any other
                        // value just shows a message.
                        if (mdl_.i_card_status != 0)
                        {
                            MessageBoxHelper.Show("非待制卡状态不需要制卡", "信息");
                        }
                        else
                        {
                            // A failure is only written to the debug log. The system log entry
                            // below is written either way.
                            memberResult = AddChargeForIC(mdl_);
                            if (!memberResult)
                            {
                                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(MemberAddWindow), "会员制卡失败");
                            }
                            logText = string.Format("操作员:{0}({1}) 会员制卡:{2}({3}) 卡号:{4}",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mdl_.v_name, mdl_.v_no, mdl_.v_card_no);
                            SystemLogger.InsertLoggerToSystem("会员管理", logText, 0);
                        }
                        break;
                    case EMemberOperate.SendCard://发卡
                        // Sending applies only when i_card_status is 1.
                        if (mdl_.i_card_status != 1)
                        {
                            MessageBoxHelper.Show("非已制卡状态不需要发卡！", "信息");
                        }
                        else
                        {
                            memberResult = AddChargeFeOtherMemCard(mdl_);
                            if (!memberResult)
                            {
                                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(MemberAddWindow), "会员发卡失败");
                            }
                            logText = string.Format("操作员:{0}({1}) 会员发卡:{2}({3}) 卡号:{4}",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mdl_.v_name, mdl_.v_no, mdl_.v_card_no);
                            SystemLogger.InsertLoggerToSystem("会员管理", logText, 0);
                            // This is set after the send attempt whatever its result, so the
                            // window closes at the end of the handler.
                            isForntEdit = true;
                        }
                        break;
                }
            }

            // This check also runs when mdl_ was null, so a window opened with isForntEdit already
            // set closes even after failed validation.
            if (isForntEdit)
            {
                Close();
            }
        }

        /// <summary>
        /// 下发会员人脸到设备
        /// </summary>
        /// <param name="member"></param>
        private void PushMemberFace(mem_data member)
        {
            // The batch API takes a list, so the single member is wrapped in a one-element list.
            var members = new List<mem_data>();
            members.Add(member);
            int count = FaceDeviceManagerment.BatchAddFace(members);
            // Only a positive count is logged. A zero count gives no message and no log entry.
            if (count > 0)
            {
                SystemLogger.InsertLoggerToSystem("会员管理", "人脸信息下发成功", 0);
            }
        }

        /// <summary>
        /// 按客户端类型写系统日志
        /// </summary>
        /// <param name="logText"></param>
        private void InsertMemberLogByClientType(string logText)
        {
            // A single store logs under "会员管理". The four chain and cloud client types log under
            // "连锁会员管理". Any other client type writes no log.
            switch (PublicVariables.CurrentClientType)
            {
                case SoftVersion.ClientType.SingleStore:
                    SystemLogger.InsertLoggerToSystem("会员管理", logText, 0);
                    break;
                case SoftVersion.ClientType.ChainHeadquarters:
                case SoftVersion.ClientType.ChainBranch:
                case SoftVersion.ClientType.CloudHeadquarters:
                case SoftVersion.ClientType.CloudBranch:
                    SystemLogger.InsertLoggerToSystem("连锁会员管理", logText, 0);
                    break;
            }
        }

        /// <summary>
        /// 启用有效期勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbxUseLimitEnable_Click(object sender, RoutedEventArgs e)
        {
            if (cbxUseLimitEnable.IsChecked == true)
            {
                dateTimePickerValidTime.Visibility = Visibility.Visible;
                cmbDate.Visibility = Visibility.Visible;
                // Selects the first limit type when nothing is selected yet. Because of this, the
                // i_time_limit_type saved from cmbDate.SelectedIndex isn't -1 once the limit has
                // been enabled.
                if (cmbDate.SelectedIndex == -1)
                {
                    cmbDate.SelectedIndex = 0;
                }
            }
            else
            {
                cmbDate.Visibility = Visibility.Collapsed;
                dateTimePickerValidTime.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 窗口居中
        /// </summary>
        private void SetWindowCenter()
        {
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeight = SystemParameters.WorkArea.Height;
            // Centers on the work area, which excludes the taskbar. Example: a 1920×1040 work area
            // and an 800×600 window give Left 560 and Top 220.
            Left = screenWidth / 2d - Width / 2d;
            Top = screenHeight / 2d - Height / 2d;
        }

        /// <summary>
        /// 获取会员参数设置值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int GetMemberSettingValue(string key)
        {
            // Returns 0 when the setting is missing or when the lookup or the conversion throws. A
            // caller can't tell those cases apart from a stored 0.
            int value = 0;
            try
            {
                string setting = MemberManagerParameterSetting.GetMemberManagerSettingForKey(key);
                if (setting != null)
                {
                    value = GarviTro.Common.DataExtensions.ConvertStringToInt(setting);
                }
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// 按会员类型的卡介质设置界面
        /// </summary>
        /// <param name="isFromMember">是否取当前会员的会员类型</param>
        private void SetCardTypeInfo(bool isFromMember)
        {
            // Restores the default password and card state first, so a switch from a
            // fingerprint-enabled type doesn't leave the box read-only.
            zenrarenTextBoxPwd.IsReadOnly = false;
            zenrarenTextBoxPwd.PlaceHolder = "请输入卡密码";
            lbPwdTip.Visibility = Visibility.Visible;
            labelIC.Visibility = Visibility.Hidden;
            Fingerprint1.IsEnabled = false;
            FlagInputCard = false;

            mem_type memberType = null;
            if (isFromMember)
            {
                // When reading from the member, the type comes from the loaded record rather than
                // the combo box, so MemberSelect must be set before this call.
                memberType = MemberProfileManager.Instance.getLxModel(MemberSelect.v_hy_lx_no);
            }
            else if (comboBoxMemberType.SelectedValue != null)
            {
                memberType = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
            }

            if (memberType == null)
            {
                // With no resolvable type the defaults stay in place. The card type text and
                // CardKindName are not updated.
                return;
            }

            var cardType = (MemberProfileManager.MemberCardMediumTypes)memberType.i_card_type.Value;
            switch (cardType)
            {
                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesMagcard:
                    // A magnetic card uses isAllowFrMakeChu and an IC card uses isAllowFrMakeCard.
                    // When the flag is set, the password box is locked and fingerprint input is
                    // enabled instead.
                    if (isAllowFrMakeChu)
                    {
                        zenrarenTextBoxPwd.IsReadOnly = true;
                        zenrarenTextBoxPwd.PlaceHolder = "无需密码";
                        lbPwdTip.Visibility = Visibility.Collapsed;
                        Fingerprint1.IsEnabled = true;
                    }
                    break;
                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard:
                    if (isAllowFrMakeCard)
                    {
                        zenrarenTextBoxPwd.IsReadOnly = true;
                        zenrarenTextBoxPwd.PlaceHolder = "无需密码";
                        lbPwdTip.Visibility = Visibility.Collapsed;
                        Fingerprint1.IsEnabled = true;
                    }
                    break;
                case MemberProfileManager.MemberCardMediumTypes.OneCode:
                    // A OneCode card needs no physical read, so FlagInputCard is set and the card
                    // number label's dot type is reset to its default.
                    labCradNo.LabelDotType = default(LabelDotType);
                    FlagInputCard = true;
                    Fingerprint1.IsEnabled = true;
                    lbPwdTip.Visibility = Visibility.Collapsed;
                    zenrarenTextBoxPwd.PlaceHolder = "请输入卡密码";
                    break;
            }

            //卡类型
            zenrarenTextBoxCardType.Text = MemberProfileManager.Instance.getCardName(memberType.i_card_type.Value);

            // A value of 1 hides the card number label; any other value shows it.
            if (m_strInlayInputNum == 1)
            {
                labelCardNo.Visibility = Visibility.Hidden;
            }
            else
            {
                labelCardNo.Visibility = Visibility.Visible;
            }

            CardKindName = MemberProfileManager.Instance.getCardKindName(memberType.i_kind.Value);
        }

        /// <summary>
        /// 数据核实，添加时要检查卡号是否已经重复
        /// </summary>
        /// <returns></returns>
        private mem_data BeforeMemberAddCheck()
        {
            // Runs the field checks before any record is built. On failure the caller gets null
            // and the check has already shown its own message, except when no member type is
            // selected.
            if (!CheckMemberFullValid()) return null;

            mem_data mdl_ = new mem_data();
            // When an existing member is loaded, it is refreshed and then reloaded by
            // m_iMember_card. The reloaded record becomes the model, so fields the form doesn't
            // set keep their stored values.
            if (MemberSelect != null)
            {
                //获取微信数据
                if (!MemberManager.SelectWebMemberInfo(m_iMember_card, 1, true))
                {
                    return null;
                }
                MemberSelect = MemberProfileManager.Instance.getZLModelByCardNoModel(m_iMember_card);
                if (MemberSelect == null) { return null; }
                mdl_ = MemberSelect;
            }

            mdl_.v_name = zenrarenTextBoxName.InputValue.Trim();
            mdl_.v_card_no = zenrarenTextBoxCardNo.Text.Trim();

            // SelectedValue is non-null here because CheckMemberFullValid returns false when it is
            // null.
            var memberType = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
            if (memberType != null)
            {
                //卡类型名称
                zenrarenTextBoxCardType.Text = MemberProfileManager.Instance.getCardName(memberType.i_card_type.Value);

                var cardType = (MemberProfileManager.MemberCardMediumTypes)memberType.i_card_type.Value;
                if (cardType == MemberProfileManager.MemberCardMediumTypes.OneCode)
                {
                    // Only an add prefixes the number. Example: input "123" is saved as "O123"; an
                    // empty input with a next key of 57 becomes "O57". The duplicate check runs on
                    // the prefixed number, while CheckMemberFullValid checked the raw text.
                    if (m_eOperate == EMemberOperate.AddMember)
                    {
                        if (string.IsNullOrEmpty(mdl_.v_card_no))
                        {
                            mdl_.v_card_no = "O"
                            + MemberProfileManager.Instance.GetNextMaxMemberPK().ToString();
                        }
                        else
                        {
                            mdl_.v_card_no = "O" + mdl_.v_card_no;
                        }

                        var existMember = MemberProfileManager.Instance.getZLModelByCardNoModel(mdl_.v_card_no);
                        if (existMember != null)
                        {
                            MessageBoxHelper.Show("卡号已存在！", "信息");
                            zenrarenTextBoxCardNo.Focus();
                            zenrarenTextBoxCardNo.SelectAll();
                            return null;
                        }
                    }
                    else
                    {
                        // In other modes the OneCode card number is left as typed, and the member
                        // number is restored from m_iMember_no.
                        mdl_.v_no = m_iMember_no;
                    }
                }

                if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                {
                    // An empty or blank password is saved as an empty string, not encoded.
                    mdl_.v_password = CEncoder.Encode(zenrarenTextBoxPwd.Password.Trim());
                }
                else
                {
                    mdl_.v_password = "";
                }

                // Uses the password box and the fingerprint template as they are when the member
                // is saved. See GetPassWordType for the rules.
                mdl_.i_pwd_type = GetPassWordType(cardType);
                mdl_.v_hy_lx_no = memberType.v_no;
                mdl_.i_card_type = memberType.i_card_type;
                mdl_.v_hy_lx_name = memberType.v_name;
            }
            mdl_.v_address = zenrarenTextBoxAddress.InputValue.Trim(); // 地址
            mdl_.v_id_card = zenrarenTextBoxZhengjian.InputValue.Trim(); // 身份证

            // A numeric mobile value of 0 is saved as an empty string.
            if (zenrarenTextBoxMobile.InputValue != 0)
            {
                mdl_.v_mobile = zenrarenTextBoxMobile.InputValue.ToString().Trim();//手机
            }
            else
            {
                mdl_.v_mobile = "";
            }


            // A checked box saves 0 and an unchecked box saves 1.
            mdl_.i_send_sms = zenrarenCheckBoxSendSMS.IsChecked == true ? 0 : 1;//发送短信
            mdl_.v_telephone = zenrarenTextBoxTelephone.InputValue.Trim();//电话
            mdl_.v_photo_data = photobytes; //相片
            mdl_.v_operator_name = PublicVariables.CurrentUser.v_name;//操作员
            mdl_.i_operator_pk = PublicVariables.CurrentUser.pk;//操作员
            mdl_.i_sex = cbxSex.SelectedIndex;

            mdl_.i_birthday_type = 1;

            if (!string.IsNullOrEmpty(tbxLunar.Text.Trim()))
            {

                DateTime time;
                // Text that doesn't parse leaves the stored birthday unchanged instead of clearing
                // it.
                var b = DateTime.TryParse(tbxLunar.Text.Trim(), out time);
                if (b)
                {
                    mdl_.v_nl_birthday = time.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }



            //阳历生日
            if (!string.IsNullOrEmpty(tbxGregorian.Text.Trim()))
            {
                mdl_.i_birthday_type = 0;

                DateTime time;
                var b = DateTime.TryParse(tbxGregorian.Text.Trim(), out time);
                if (b)
                {
                    mdl_.v_yl_birthday = time.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }



            // A new member gets the current time for creation and issue. An existing member keeps
            // both of its stored times.
            if (MemberSelect == null)
            {
                mdl_.t_create_time = DateTime.Now; // 记录创建时间
                mdl_.t_faka_time = DateTime.Now;// 发卡
            }
            else
            {
                mdl_.t_create_time = MemberSelect.t_create_time; // 记录创建时间
                mdl_.t_faka_time = MemberSelect.t_faka_time;// 发卡
            }

            if (cbxUseLimitEnable.IsChecked == true)
            {
                mdl_.i_qyyxq = 1;

                // The picker text must parse as a date. DateTime.Parse throws otherwise, and
                // nothing in this method catches it.
                mdl_.t_youxiao_time = DateTime.Parse(dateTimePickerValidTime.Text);

                // An expiry date in the past sets i_status to 4, but only when i_card_status is 2.
                // A date still in the future clears a status of 4 back to 0.
                if (mdl_.t_youxiao_time < DateTime.Now)
                {
                    if (mdl_.i_card_status == 2)
                    {
                        mdl_.i_status = 4;
                    }
                }
                else
                {
                    if (mdl_.i_status == 4)
                    {
                        mdl_.i_status = 0;
                    }
                }
            }
            else
            {
                mdl_.i_qyyxq = 0;
                // With no validity limit, the record gets a fixed far expiry, and a status of 4 is
                // cleared back to 0.
                mdl_.t_youxiao_time = Convert.ToDateTime("2028-12-31"); // 有效期

                if (mdl_.i_status == 4)
                {
                    mdl_.i_status = 0;
                }
            }

            // Only non-empty templates are written, so an edit without a new scan keeps the stored
            // fingerprints.
            if (!string.IsNullOrEmpty(fingerprintTemplate1))
            {
                mdl_.v_zhiwen1 = fingerprintTemplate1;
            }

            if (!string.IsNullOrEmpty(fingerprintTemplate2))
            {
                mdl_.v_zhiwen2 = fingerprintTemplate2;
            }

            if (!string.IsNullOrEmpty(fingerprintTemplate3))
            {
                mdl_.v_zhiwen3 = fingerprintTemplate3;
            }


            mdl_.i_qiankuan = (zenrarenCheckBoxQiankuan.IsChecked == true) ? 1 : 0;
            // A limit of zero or less isn't written, so the record keeps its current
            // f_max_qk_money.
            if (zenrarenTextBoxQiankuan.InputValue > 0)
            {
                mdl_.f_max_qk_money = zenrarenTextBoxQiankuan.InputValue;
            }

            if (SelectIntroducerModel != null)
            {
                mdl_.v_Introducer_name = SelectIntroducerModel.v_name;
                mdl_.v_Introducer_no = SelectIntroducerModel.v_no;
            }

            mdl_.i_Introducer = (ckbIntroducer.IsChecked == true) ? 1 : 0;

            // This assignment decides i_birthday_type from the radio button and overrides the
            // values set earlier in this method.
            mdl_.i_birthday_type = (rdbLunar.IsChecked == true) ? 0 : 1;//类型是阴历  值是0   类型阳历，值是1

            mdl_.v_remark = textRemark.InputValue;//备注
            mdl_.i_time_limit_type = this.cmbDate.SelectedIndex;//限时充值类型
            mdl_.f_card_pay_money = this.textCardPayMoney.InputValue;//发卡消费金额

            // 嵌入卡号
            mdl_.v_inlay_no = "";
            if (!string.IsNullOrEmpty(ZenrarenTextBoxExInCode.Text.Trim()))
            {
                mdl_.v_inlay_no = ZenrarenTextBoxExInCode.Text.ToString();
            }

            if (!string.IsNullOrEmpty(mdl_.v_inlay_no))
            {
                //验证该卡是否已经被使用
                var memberA = MemberProfileManager.Instance.getZLModelByCardInlayNo(mdl_.v_inlay_no);
                // The embedded number is rejected only when a different member owns it. A loaded
                // member may keep its own number, which the pk comparison allows.
                if (memberA != null && (MemberSelect == null || (memberA.pk != MemberSelect.pk)))
                {
                    MessageBoxHelper.Show("嵌入卡号已存在请更换", "信息");
                    mdl_ = null;
                }
            }

            return mdl_;

        }

        /// <summary>
        /// 检验会员数据有效性
        /// </summary>
        /// <returns></returns>
        private bool CheckMemberFullValid()
        {
            // A card number is required unless the member type is OneCode. SetCardTypeInfo sets
            // that flag.
            if (!FlagInputCard)
            {
                if (zenrarenTextBoxCardNo.Text.Trim().Length == 0)
                {
                    MessageBoxHelper.Show("请输入【卡号】！", "信息");
                    return false;
                }
            }

            //判断会员类型
            if (comboBoxMemberType.SelectedValue == null)
            {
                // Returns false without a message when no member type is selected.
                return false;
            }

            //判断会员名称
            if (string.IsNullOrEmpty(zenrarenTextBoxName.InputValue.Trim()))
            {
                MessageBoxHelper.Show("请输入【会员名称】！", "信息");
                return false; //提示
            }

            if (m_eOperate == EMemberOperate.AddMember)
            {
                //判断卡号是否被占用
                mem_data tmpMdl = MemberProfileManager.Instance.getZLModelByCardNoModel(zenrarenTextBoxCardNo.Text.Trim());
                if (tmpMdl != null)
                {
                    MessageBoxHelper.Show("卡号已存在！", "信息");
                    zenrarenTextBoxCardNo.Focus();
                    zenrarenTextBoxCardNo.SelectAll();
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 密码类型
        /// <summary>
        /// 密码类型：0 无密码，1 密码，2 指纹
        /// </summary>
        private int GetPassWordType(MemberProfileManager.MemberCardMediumTypes cardType)
        {
            // Defaults to 0 when no rule below applies.
            int pwdType = 0;
            switch (cardType)
            {
                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard:
                    // When the medium's flag is set, only a fingerprint counts. Example: an IC
                    // card with isAllowFrMakeCard set and fingerprintTemplate1 present gives 2;
                    // without the template it gives 0 even if a password was typed. With the flag
                    // cleared, a typed password gives 1.
                    if (isAllowFrMakeCard)
                    {
                        if (!string.IsNullOrEmpty(fingerprintTemplate1))
                        {
                            pwdType = 2;
                        }
                    }
                    else if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                    {
                        pwdType = 1;
                    }
                    break;
                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesMagcard:
                    if (isAllowFrMakeChu)
                    {
                        if (!string.IsNullOrEmpty(fingerprintTemplate1))
                        {
                            pwdType = 2;
                        }
                    }
                    else if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                    {
                        pwdType = 1;
                    }
                    break;
                default:
                    // OneCode and any other medium depend only on the password box: non-blank
                    // gives 1, blank gives 0.
                    if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                    {
                        pwdType = 1;
                    }
                    break;
            }
            return pwdType;
        }

        #endregion
    }
}
