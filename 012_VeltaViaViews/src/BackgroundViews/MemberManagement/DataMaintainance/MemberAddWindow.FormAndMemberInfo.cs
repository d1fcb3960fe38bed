/*
 * Clears the member form for a new entry, fills it from a stored member for editing, saves a
 * member, and writes a new IC card. initUIByModel loads the member chosen by m_iMember_card into
 * MemberSelect, copies its fields into the controls and keeps its pk in memberId. AddMemberInfo
 * and MakeMemberCardInfo both stamp memberId into the model they receive. The fingerprintTemplate
 * fields and photobytes are shared window state, filled here and read again when saving. Saving
 * goes to the web service when upload is allowed and to MemberManager otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using QuaviNex;
using QuaviNex.Common;
using QuaviNex.Device;
using ElmeVia;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using System.Collections.Generic;
using GarviTro.Common;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using ElmeVia.Modules;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.ComboBoxs;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    public partial class MemberAddWindow : WindowBase
    {
        /// <summary>
        /// Resets every input to its new-member default, so nothing from a previously loaded member
        /// stays in the controls or fields.
        /// </summary>
        private void initUI()
        {
            ( ( TextBox ) zenrarenTextBoxName ).Text = "";
            ( ( TextBox ) zenrarenTextBoxCardNo ).Text = "";
            ( ( TextBox ) zenrarenTextBoxAddress ).Text = "";
            ( ( TextBox ) ZenrarenTextBoxExInCode ).Text = "";
            ( ( TextBox ) zenrarenTextBoxZhengjian ).Text = "";
            ( ( TextBox ) zenrarenTextBoxMobile ).Text = "";
            zenrarenCheckBoxSendSMS.IsChecked = true;
            ( ( TextBox ) zenrarenTextBoxTelephone ).Text = "";
            ( ( TextBox ) zenrarenTextBoxPwd ).Text = "";
            pbCutPhoto.Source = null;
            pbCutPhoto.Visibility = Visibility.Visible;
            // Passing false makes the card number and money boxes editable, which a new entry
            // needs; initUIByModel passes true to lock them.
            setTextBoxEnable(false);

            ( ( ComboBox ) cbxSex ).SelectedIndex = 0;
            tbxLunar.SelectedDate = DateTime.Now;
            ( ( TextBox ) textCardPayMoney ).Text = "";
            ( ( ComboBox ) comboBoxPaymentWay ).SelectedIndex = 0;
            tbxGregorian.SelectedDate = DateTime.Now;

            cbxUseLimitEnable.IsChecked = false;
            // The validity date defaults to one year from today, though cbxUseLimitEnable starts
            // unchecked.
            dateTimePickerValidTime.Text = DateTime.Now.AddYears(1).ToShortDateString();

            zenrarenCheckBoxQiankuan.IsChecked = false;
            ( ( TextBox ) zenrarenTextBoxQiankuan ).Visibility = Visibility.Collapsed;
            ( ( TextBox ) zenrarenTextBoxQiankuan ).Text = "";

            (( TextBox )zenrarenTextBoxCardNo ).Focus();
            ( ( TextBox ) zenrarenTextBoxCardNo ).SelectAll();
            
            zenrarenCheckBoxSendSMS.IsChecked = true;

            // Only the first fingerprint slot starts enabled, and all three templates are emptied,
            // so AddMemberInfo's status rule sees no templates left from an earlier member.
            Fingerprint1.IsEnabled = true;
            Fingerprint2.IsEnabled = false;
            Fingerprint3.IsEnabled = false;
            pbFingerprint1.Source = null;
            pbFingerprint2.Source = null;
            pbFingerprint3.Source = null;
            fingerprintTemplate1 = "";
            fingerprintTemplate2 = "";
            fingerprintTemplate3 = "";

            tbMemberInfo.SelectedIndex = 0;
            StaffDataModel = null;

            (( TextBox )textMoney).Text = "";
            ( ( TextBox ) textZengSongMoney ).Text = "";
            ( ( TextBox ) textTotalMoney ).Text = "";

            // FirstOrDefault leaves SelectPaymentWay null when PaymentWayList is empty.
            SelectPaymentWay = PaymentWayList.FirstOrDefault();
            GiftItemList.Clear();
            SelectDiscountCouponModel = null;
        }


        /// <summary>
        /// Fills the form from the member whose card is m_iMember_card, for editing rather than
        /// adding.
        /// </summary>
        public void initUIByModel()
        {
            // If SelectWebMemberInfo returns false, the method returns before any control is
            // touched.
            if ( !MemberManager.SelectWebMemberInfo( m_iMember_card, 1, true ) )
            {
                return;
            }
            
            // A null result also returns before any control changes, so memberId keeps its
            // previous value.
            MemberSelect = MemberProfileManager.Instance.getZLModelByCardNoModel( m_iMember_card );
            if ( MemberSelect == null )
            {
                return;
            }

            // This pk is copied into model.pk by AddMemberInfo and MakeMemberCardInfo, so later
            // saves target this member.
            memberId = MemberSelect.pk;

            ( ( TextBox ) zenrarenTextBoxCardNo ).IsReadOnly = true;
            // The member type can be changed only while i_card_status is 0; any other status locks
            // the combo.
            if ( MemberSelect.i_card_status == 0 )
            {
                comboBoxMemberType.IsEnabled = true;
            }
            else
            {
                comboBoxMemberType.IsEnabled = false;
            }

            ( ( TextBox ) zenrarenTextBoxName ).Text = MemberSelect.v_name;
            ( ( TextBox ) zenrarenTextBoxCardNo ).Text = MemberSelect.v_card_no;
            ( ( ComboBox ) comboBoxMemberType ).SelectedValue = MemberSelect.v_hy_lx_no;
            ( ( TextBox ) ZenrarenTextBoxExInCode ).Text = MemberSelect.v_inlay_no;
            ( ( TextBox ) zenrarenTextBoxAddress ).Text = MemberSelect.v_address;
            ( ( TextBox ) zenrarenTextBoxZhengjian ).Text = MemberSelect.v_id_card;
            ( ( TextBox ) zenrarenTextBoxMobile ).Text = MemberSelect.v_mobile;
            ( ( TextBox ) zenrarenTextBoxTelephone ).Text = MemberSelect.v_telephone;
            // The checkbox is inverted from the stored flag: i_send_sms 0 means checked, and any
            // other value means unchecked.
            zenrarenCheckBoxSendSMS.IsChecked = (MemberSelect.i_send_sms == 0);
            string pwd = "";
            // 如果有密码
            if ( !string.IsNullOrEmpty( MemberSelect.v_password ) )
            {
                // A stored password is decoded before it is shown; an empty one stays "" in the
                // password box.
                pwd = CEncoder.Decode( MemberSelect.v_password );
            }
            // photobytes keeps the stored bytes so a later save can reuse the photo without
            // reloading it.
            if ( MemberSelect.v_photo_data != null )
            {
                pbCutPhoto.Source = ImageSourceHelper.ByteArrayToBitmapImage( MemberSelect.v_photo_data );
                pbCutPhoto.Visibility = Visibility.Visible;
                photobytes = MemberSelect.v_photo_data;
            }
            else
            {
                pbCutPhoto.Source = null;
                pbCutPhoto.Visibility = Visibility.Collapsed;
                photobytes = null;
            }
            // Each template is loaded only when its stored value is non-empty. A filled first slot
            // also enables slot 2, so with only v_zhiwen1 set, slots 1 and 2 are enabled and slot
            // 3 keeps its current state.
            fingerprintTemplate1 = "";
            fingerprintTemplate2 = "";
            fingerprintTemplate3 = "";
            // 多指纹
            if ( !string.IsNullOrEmpty( MemberSelect.v_zhiwen1 ) )
            {
                fingerprintTemplate1 = MemberSelect.v_zhiwen1;
                Fingerprint1.IsEnabled = true;
                Fingerprint2.IsEnabled = true;
                pbHasFingerprint1.Visibility = Visibility.Visible;
            }
            else
            {
                fingerprintTemplate1 = "";
            }
            if ( !string.IsNullOrEmpty(MemberSelect.v_zhiwen2))
            {
                fingerprintTemplate2 = MemberSelect.v_zhiwen2;
                Fingerprint2.IsEnabled = true;
                pbHasFingerprint2.Visibility = Visibility.Visible;
            }
            else
            {
                fingerprintTemplate2 = "";
            }
            if ( !string.IsNullOrEmpty( MemberSelect.v_zhiwen3 ))
            {
                fingerprintTemplate3 = MemberSelect.v_zhiwen3;
                Fingerprint3.IsEnabled = true;
                pbHasFingerprint3.Visibility = Visibility.Visible;
            }
            else
            {
                fingerprintTemplate3 = "";
            }

            ( ( TextBox ) zenrarenTextBoxCardStatus ).Text = MemberProfileManager.Instance.getMemberStatusName((int)MemberSelect.i_status);
            ( ( TextBox ) zenrarenTextBoxPwd ).Text = "" ;
            ( ( TextBox ) zenrarenTextBoxPwd ).Text = pwd;
            ( ( ComboBox ) cbxSex ).SelectedIndex = (int)MemberSelect.i_sex;

            // A non-empty birthday string is parsed with DateTime.Parse, which throws
            // FormatException if the text is not a readable date; an empty one shows today.
            if ( !string.IsNullOrEmpty( MemberSelect.v_nl_birthday ) )
            {
                tbxLunar.Text
                    = DateTime.Parse( MemberSelect.v_nl_birthday ).ToString( "yyyy-MM-dd" );
            }
            else
            {
                tbxLunar.Text
                    = DateTime.Now.ToString( "yyyy-MM-dd" );
            }
            if ( !string.IsNullOrEmpty( MemberSelect.v_yl_birthday ) )
            {
                tbxGregorian.Text
                    = DateTime.Parse( MemberSelect.v_yl_birthday ).ToString( "yyyy-MM-dd" );
            }
            else
            {
                tbxGregorian.Text
                    = DateTime.Now.ToString( "yyyy-MM-dd" );
            }
            // cmbDate takes i_time_limit_type, or 0 when it has no value, and only when validity
            // is enabled.
            if ( MemberSelect.i_qyyxq.ConvertObjectToInt() == 1 )
            {
                (( ComboBox )this.cmbDate ).SelectedIndex = MemberSelect.i_time_limit_type.HasValue ? ( int)MemberSelect.i_time_limit_type : 0;
            }
            // With validity on, the stored expiry is shown but locked. With it off, the picker is
            // hidden and editable, and it defaults to one year ahead.
            if ( MemberSelect.i_qyyxq == 1 )
            {
                cbxUseLimitEnable.IsChecked = true;
                if ( MemberSelect.t_youxiao_time != null )
                {
                    dateTimePickerValidTime.Text = ( ( DateTime ) MemberSelect.t_youxiao_time ).ToShortDateString();
                }
                dateTimePickerValidTime.Visibility = Visibility.Visible;
                dateTimePickerValidTime.IsEnabled = false;
            }
            else
            {
                cbxUseLimitEnable.IsChecked = false;
                dateTimePickerValidTime.Text = DateTime.Now.AddYears( 1 ).ToShortDateString();
                dateTimePickerValidTime.Visibility = Visibility.Collapsed;
                // The stored expiry is compared with that fixed date by day only; on a match the
                // hidden picker is set to today instead of one year ahead.
                if ( ( ( DateTime ) MemberSelect.t_youxiao_time ).ToString( "yyyy-MM-dd" )
                    == Convert.ToDateTime( "1754/1/1 0:00:00" ).ToString( "yyyy-MM-dd" ) )
                {
                    dateTimePickerValidTime.Text = DateTime.Now.ToShortDateString();
                }
                dateTimePickerValidTime.IsEnabled = true;
            }

            // The limit box is shown and filled from f_max_qk_money only when i_qiankuan is 1;
            // otherwise it is hidden and emptied.
            zenrarenCheckBoxQiankuan.IsChecked = MemberSelect.i_qiankuan == 1;
            if ( zenrarenCheckBoxQiankuan.IsChecked.GetValueOrDefault() )
            {
                ( ( TextBox ) zenrarenTextBoxQiankuan ).Visibility = Visibility.Visible;
                ( ( TextBox ) zenrarenTextBoxQiankuan ).Text = MemberSelect.f_max_qk_money.ToString();
            }
            else
            {
                ( ( TextBox ) zenrarenTextBoxQiankuan ).Visibility = Visibility.Collapsed;
                ( ( TextBox ) zenrarenTextBoxQiankuan ).Text = "" ;
            }

            (( ComboBox )cmbIntroducer).SelectedIndex = -1;
            (( ComboBox )cmbIntroducer).SelectedItem = _IntroducerList.FirstOrDefault(
                row => row.v_no == MemberSelect.v_Introducer_no );
            // The introducer combo was set to -1 before matching v_Introducer_no, so a code with
            // no matching row leaves nothing selected; the checkbox follows i_Introducer == 1 on
            // its own.
            ckbIntroducer.IsChecked = MemberSelect.i_Introducer == 1;

            // A null or 0 birthday type selects the lunar radio button; any other value selects
            // Gregorian.
            if ( MemberSelect.i_birthday_type == null 
                || MemberSelect.i_birthday_type == 0 )
            {
                rdbLunar.IsChecked = true;
            }
            else
            {
                rdbGregorian.IsChecked = true;
            }

            ( ( TextBox ) textRemark ).Text = MemberSelect.v_remark;
            ( ( TextBox ) textCardPayMoney ).Text = ( ( decimal ) MemberSelect.f_card_pay_money ).ToString("0.00" );
            // The opening payment is shown as "0.00"-formatted text and locked, because an
            // existing member's card fee is not edited here.
            textCardPayMoney.IsEnabled = false;
            // The payment way is looked up only for a non-zero card payment, and it stays
            // unchanged if no record is found; a zero payment clears it.
            if ( MemberSelect.f_card_pay_money != 0 )
            {
                // 获取之前的办卡交易方式
                mem_handlecard_pay_record record = MemberProfileManager.Instance.GetMemCardPayRecord( MemberSelect.v_no );
                if( record != null )
                {
                    comboBoxPaymentWay.Text = record.v_pay_kind_name;
                }
            }
            else
            {
                comboBoxPaymentWay.Text = "";
            }
            comboBoxPaymentWay.IsEnabled = false;

            cbxMarketStaff.IsEnabled = false;

            // Passing true makes the card number and money boxes read-only for an existing member.
            setTextBoxEnable(true);
            // The salesman list is rebuilt before the marketing record's staff pk is assigned to
            // cbxMarketStaff below.
            searchSalesman();
            
            // With no marketing record, cbxMarketStaff keeps whatever selection it had after the
            // reload.
            var models = MemberProfileManager.Instance.GetMarletStaffRecord( MemberSelect.v_no );
            if ( models != null )
            {
                (( ComboBox )cbxMarketStaff).SelectedValue = models.i_staff_pk;
            }
        }

        /// <summary>
        /// 卡号和开卡金额是否只读：新增时可输入，修改已有会员时只读
        /// </summary>
        private void setTextBoxEnable(bool isReadOnly)
        {
            zenrarenTextBoxCardNo.IsReadOnly = isReadOnly;
            textMoney.IsReadOnly = isReadOnly;
            textZengSongMoney.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// 重新读取营销员列表（首项为“--”），供按会员的营销记录选中营销员
        /// </summary>
        private void searchSalesman()
        {
            // A fresh empty list replaces the old one before StaffDataShow runs, so earlier
            // entries do not pile up.
            yingYeStuffList = new List<emp_staff_info>();
            StaffDataShow();
        }

        /// <summary>
        /// 增加会员
        /// </summary>
        /// <returns></returns>
        private bool AddMemberInfo( mem_data model )
        {
            bool bOk = false;
            // memberId is whatever initUI or initUIByModel left, which is the loaded member's pk
            // when editing.
            model.pk = memberId;

            // 如果类型为金卡,则卡状态为试用状态
            if( ( model.i_card_type == 2 && !string.IsNullOrEmpty( fingerprintTemplate1 ) )
                || !string.IsNullOrEmpty( fingerprintTemplate2 )
                || !string.IsNullOrEmpty( fingerprintTemplate3 ) )
            {
                // Because && binds tighter than ||, a second or third template alone is enough for
                // this status; for example, card type 1 with only fingerprintTemplate2 set still
                // gets MemberCardStatusSendCard.
                model.i_card_status = (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard;
            }

            // When upload is allowed, only the web service saves the member, along with auxiliary
            // data built from the model, and its error text is shown on failure.
            if ( WebServiceManager.Instance.isAllowUpload())
            {
                string errMsg = "";
                mem_auxiliary_information aux = GetMemAuxiliaryInformation( model );
                bOk = WebServiceManager.Instance.UpdateWebMemberInfo( model, aux, ref errMsg );
                if ( !bOk )
                {
                    MessageBoxHelper.ShowErrMsgBox( errMsg, "提示" );
                }
            }
            else
            {
                // The local save runs first, and UpdateBossWebMemberInfo is called whether or not
                // it succeeded.
                bOk = MemberManager.AddMemberInfo( model );
                WebServiceManager.Instance.UpdateBossWebMemberInfo( model.v_card_no );
            }

            if ( bOk )
            {
                // The success notice goes through ShowErrMsgBox as well.
                MessageBoxHelper.ShowErrMsgBox( "会员保存成功", "提示" );
            }
            // The caller gets true only when the chosen save path reported success.
            return bOk;
        }

        /// <summary>
        /// 发生卡操作
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool MakeMemberCardInfo( mem_data model )
        {
            // Anything other than an IC card in the MakeCard operation skips the whole block and
            // returns false.
            bool bOk = false;
            // i_card_type.Value throws InvalidOperationException when the model has no card type.
            MemberProfileManager.MemberCardMediumTypes cardType = (MemberProfileManager.MemberCardMediumTypes)model.i_card_type.Value;
            // 如果是ic卡需要写卡操作
            if ( cardType == MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard
                && this.m_eOperate == EMemberOperate.MakeCard )
            {
                // The card fields are filled from the form, with both balances and the used amount
                // written as "0.00" because a new card carries no money.
                MwrfCard.vipCardID = ( ( TextBox ) this.zenrarenTextBoxCardNo ).Text.Trim();
                MwrfCard.vipCardTypeName = ( ( ComboBox ) this.comboBoxMemberType ).Text.ToString();
                MwrfCard.vipLeaveSumMoney = "0.00";
                MwrfCard.vipLeaveZengSong = "0.00";
                MwrfCard.vipUserName = zenrarenTextBoxName.InputValue.Trim();
                // A mobile InputValue of 0 is written as an empty phone rather than "0".
                if ( zenrarenTextBoxMobile.InputValue != 0 )
                {
                    MwrfCard.vipUserPhone = zenrarenTextBoxMobile.InputValue.ToString().Trim();
                }
                else
                {
                    MwrfCard.vipUserPhone = "";
                }
                MwrfCard.vipCardKind = this.CardKindName;
                MwrfCard.vipUseMoney = "0.00";

                // If writing the card fails, the method stops before any operation record or
                // status change.
                bOk = ICCardFunction.MakeICCard();
                if ( !bOk )
                {
                    MessageBoxHelper.ShowErrMsgBox( "发卡操作失败,请重新操作", "提示" );
                    return false;
                }
                // 发卡成功后的 会员新增  2015-3-30 增加会员表操作
                AddMemberOperatorRecord( model, MemberProfileManager.MemberOperationType.MemberOperationTypeFabrication );
                // 如果设置的是 发卡成功即可用,则此时在 自动 把会员状态设置为 可用状态
                int m_sssm = Convert.ToInt32( MemberManagerParameterSetting.i_enable_ic_create_auto_send );
                // A parameter value of 1 makes the card usable at once and adds a second send-card
                // operation record; otherwise the status is set to 1.
                if ( m_sssm == 1 )
                {
                    model.i_card_status = (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard;
                    AddMemberOperatorRecord( model, MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard );
                }
                else
                {
                    model.i_card_status = 1;
                }

                model.pk = memberId;

                // If the card cannot be read back, bOk stays true but no inlay number is recorded
                // on the model or shown.
                bool bICRead = ICCardFunction.ReadInfoFromICCard( true, true );

                // 记录芯片卡号
                if ( bICRead )
                {
                    string iInlayCardNo = MwrfCard.m1SerialNumber;
                    // The card's serial number is accepted only when no other member already holds
                    // it as an inlay number.
                    mem_data is_incode_true = MemberProfileManager.Instance.getZLModelByCardInlayNo( iInlayCardNo );
                    if ( is_incode_true == null )
                    {
                        model.v_inlay_no = iInlayCardNo;
                    }
                    else
                    {
                        string errMsg = string.Format( "当前使用的会员卡已经存在,卡关联的会员号为[{0}],请更换!", is_incode_true.v_card_no );
                        MessageBoxHelper.ShowErrMsgBox( errMsg, "提示" );
                        // By this point MakeICCard has already run and the fabrication record has
                        // been added, so the card is reset before returning false.
                        ICCardFunction.ResetICCardFactorySettings( true );
                        return false;
                    }
                    // The inlay box is updated only after the duplicate check passes, so it shows
                    // the number saved into the model.
                    this.ZenrarenTextBoxExInCode.Text = iInlayCardNo;
                }
            }
            // Reaching here returns the result of MakeICCard, which is true once the card write
            // succeeded.
            return bOk;
        }
    }
}
