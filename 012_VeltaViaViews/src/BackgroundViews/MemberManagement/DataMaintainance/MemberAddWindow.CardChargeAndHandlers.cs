/*
 * Runs the card-issue and card-activation steps and the face-photo capture in the member add and
 * maintenance window. AddChargeForIC issues a card; for an IC card in MakeCard mode it also drives
 * the card reader through the static MwrfCard fields. AddChargeFeOtherMemCard activates a card.
 * Both methods copy memberId into pk and save through the web service when upload is allowed, or
 * through the local member manager when it is not. They then push the card number to the boss web
 * side, and on success add an operation record and show a prompt. The Loaded handler reloads
 * member settings from the database before it reads any of them, then fills the combos, payment
 * ways, staff list and money limits. comboBoxCamera_Drop lists local cameras ahead of face
 * devices, and the start, stop and submit handlers rely on that order and on the shared
 * camerSelectIndex and faceCaptureFormat fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenteTia.Template;
using VeltaVia.Modules.DeviceInterface;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;

using VeltaVia.Modules.Common;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.FaceDeviceManager;
using ElmeVia;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Media.Imaging;
using QuaviNex.Log;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;
using WPFMediaKit.DirectShow.Controls;


namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 会员新增/维护-窗口
    /// </summary>
    public partial class MemberAddWindow : WindowBase
    {
        /// <summary>
        /// Backing list for the introducer lookup; WindowBase_Loaded assigns it to
        /// IntroducerDataSource.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<mem_data> SearchMemberList = new System.Collections.ObjectModel.ObservableCollection<mem_data>();
        /// <summary>
        /// Index into MultimediaUtil.VideoInputDevices for the chosen local camera, starting at 0;
        /// only type 0 selections change it, so picking a face device keeps the last local index.
        /// </summary>
        private int camerSelectIndex = 0;                    //选中的摄像头
        /// <summary>
        /// Captured face image bytes; btnSubmit_Click fills it from the video frame or the face
        /// device, and btnStopCharge_Click sets it back to null.
        /// </summary>
        private byte[] faceCaptureFormat = null;             //人脸照片
        /// <summary>
        /// Copied into mem_DataModel.pk by both card methods just before the save, so the update
        /// targets this member.
        /// </summary>
        private int memberId = 0;                            //会员主键
        /// <summary>
        /// Sales staff list built by StaffDataShow, with a "--" entry whose pk is -1 placed ahead
        /// of the employees.
        /// </summary>
        private List<emp_staff_info> yingYeStuffList = new List<emp_staff_info>();
        /// <summary>
        /// These three flags are set in WindowBase_Loaded and are true only when the matching
        /// member setting equals exactly 1.
        /// </summary>
        private bool isAllowFrMakeCard = false;
        private bool isAllowFrMakeChu = false;
        private bool isAllowMagCardNo = false;


        /// <summary>
        /// 工卡发卡 
        /// </summary>
        /// <returns></returns>
        private bool AddChargeForIC( GarviTro.mem_data mem_DataModel)
        {
            // The IC path runs only for an IC card in MakeCard mode: it writes the card, checks
            // that the card's inlay serial is free, then saves. Every other case only sets the
            // status and saves. Returns the save result, or false early when the card write fails
            // or the serial belongs to another member. chargeTypeResult holds the auto-send
            // setting for whichever branch ran, and the end of the method reads it again to choose
            // the operation record.
            bool isSuccess = false;
            int chargeTypeResult = 0;
            string message = "发会员卡";
            // i_card_type must hold a value, because .Value on a null nullable throws
            // InvalidOperationException.
            var memtype = (MemberProfileManager.MemberCardMediumTypes)(mem_DataModel.i_card_type.Value);
            if (memtype == MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard && m_eOperate == EMemberOperate.MakeCard)
            {
                // MakeICCard takes no arguments, so these static fields must all be filled before
                // it is called; a new card gets "0" for every money field.
                QuaviNex.Device.MwrfCard.vipCardID = this.zenrarenTextBoxCardNo.Text.Trim();
                QuaviNex.Device.MwrfCard.vipCardTypeName = this.comboBoxMemberType.Text.ToString();
                QuaviNex.Device.MwrfCard.vipLeaveSumMoney = "0";
                QuaviNex.Device.MwrfCard.vipLeaveZengSong = "0";
                QuaviNex.Device.MwrfCard.vipUserName = zenrarenTextBoxName.InputValue.Trim();
                // A mobile InputValue of 0 is treated as no number and written as an empty string.
                if (zenrarenTextBoxMobile.InputValue!=0)
                {
                    QuaviNex.Device.MwrfCard.vipUserPhone = zenrarenTextBoxMobile.InputValue.ToString().Trim();
                }
                else
                {
                    QuaviNex.Device.MwrfCard.vipUserPhone = "";
                }
                QuaviNex.Device.MwrfCard.vipCardKind = CardKindName;
                QuaviNex.Device.MwrfCard.vipUseMoney = "0";
                isSuccess = ICCardFunction.MakeICCard();
                // A failed write returns before any record or save is made.
                if (!isSuccess)
                {
                    MessageBoxHelper.ExecuteWithHarvey("发卡失败", "读写提示");
                    return false;
                }
                
                //开始发会员业务
                AddMemberOperatorRecord(mem_DataModel, MemberProfileManager.MemberOperationType.MemberOperationTypeFabrication);
                // A setting value of 1 turns issuing into issuing plus activation: status 2 and
                // the activation prompt. Any other value leaves status 1.
                chargeTypeResult = GetMemberSettingValue(MemberManagerParameterSetting.i_enable_ic_create_auto_send);

                if (chargeTypeResult == 1)
                {
                    mem_DataModel.i_card_status = 2;
                    message = "发卡并激活";
                    AddMemberOperatorRecord(mem_DataModel, MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard);
                }
                else 
                {
                    mem_DataModel.i_card_status = 1;
                }
                                
                mem_DataModel.pk = memberId;


                // Reads the card back to obtain its M1 serial from MwrfCard.m1SerialNumber. If the
                // read fails, v_inlay_no is left unchanged and the save still goes ahead.
                bool result = ICCardFunction.ReadInfoFromICCard(true, true);
                if (result)
                {
                    string inlayCardNo = QuaviNex.Device.MwrfCard.m1SerialNumber;
                    mem_data hasMemModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardInlayNo(inlayCardNo);
                    // The inlay serial must not belong to another member; if it does, the card is
                    // reset to factory settings and false is returned with nothing saved.
                    if (hasMemModel == null)
                    {
                        mem_DataModel.v_inlay_no = inlayCardNo;
                    }
                    else
                    {
                        MessageBoxHelper.ExecuteWithHarvey("该卡已被其他会员使用,请查证后操作", "读卡提示");
                        ICCardFunction.ResetICCardFactorySettings(true);
                        return false;
                    }
                    this.ZenrarenTextBoxExInCode.Text = inlayCardNo;
                }
                
                //WebManagement Insert Or Update
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    String errMessage = "";
                    var auxiliary_mem_data = GetAuxiliaryMemdAT(mem_DataModel);
                    isSuccess = WebServiceManager.Instance.UpdateWebMemberInfoCardStatus(mem_DataModel, auxiliary_mem_data, ref errMessage);
                    if(!isSuccess) { MessageBoxHelper.ExecuteWithHarvey(errMessage, "会员过程出错"); }
                }
                else
                {
                    isSuccess = MemberProfileManager.Instance.UpdateMemInfo(mem_DataModel);
                }

                // WebService云端发卡 
                WebServiceManager.Instance.UpdateBossWebMemberInfo(mem_DataModel.v_card_no);
            }
            else
            {
                //可以做为非工卡的储蓄卡
                chargeTypeResult = GetMemberSettingValue(MemberManagerParameterSetting.i_enable_magcard_create_auto_send);
                // This branch does not touch the card reader and reads the magnetic-card auto-send
                // setting; 1 gives status 2 and the activation prompt, any other value gives
                // status 1.
                if (chargeTypeResult == 1)
                {
                    mem_DataModel.i_card_status = 2;
                    message = "发卡并激活";
                }
                else
                {
                    mem_DataModel.i_card_status = 1;
                }
                // 储蓄卡
                //开始发卡业务
                mem_DataModel.pk = memberId;
                //WebManagement Insert Or Update
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    String errMessage = "";
                    var auxiliary_mem_data = GetAuxiliaryMemdAT(mem_DataModel);
                    isSuccess = WebServiceManager.Instance.UpdateWebMemberInfoCardStatus(mem_DataModel, auxiliary_mem_data, ref errMessage);
                    if (!isSuccess) { MessageBoxHelper.ExecuteWithHarvey(errMessage, "会员过程出错"); }
                }
                else
                {
                    isSuccess = MemberProfileManager.Instance.UpdateMemInfo(mem_DataModel);
                }
                
                // WebService云端发卡 
                WebServiceManager.Instance.UpdateBossWebMemberInfo(mem_DataModel.v_card_no);
            }

            // Adds a SendCard record when the auto-send setting was 1 and a Fabrication record
            // otherwise, then shows the prompt text chosen above.
            if (isSuccess)
            {
                if (chargeTypeResult == 1)
                {
                    AddMemberOperatorRecord(mem_DataModel, MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard);
                }
                else 
                {
                    AddMemberOperatorRecord(mem_DataModel, MemberProfileManager.MemberOperationType.MemberOperationTypeFabrication);
                }
                MessageBoxHelper.ExecuteWithHarvey(message, "会员过程提示");
            }
            return isSuccess;
        }





        /// <summary>
        /// Activates a member card and always sets status 2. For an IC card the operator confirms a
        /// yes/no prompt first; declining skips the card write but still activates the card. A
        /// fingerprint card needs its first fingerprint captured. Other media go straight to the
        /// save. Returns false with nothing saved when the card read or write fails or the
        /// fingerprint is missing; otherwise it returns the save result.
        /// </summary>
        private bool AddChargeFeOtherMemCard(GarviTro.mem_data mem_DataModel)
        {
            bool isSuccess = true;
            var memtype = (MemberProfileManager.MemberCardMediumTypes)(mem_DataModel.i_card_type.Value);
            switch (memtype )
            {
                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard:
                    if (MessageBoxHelper.ExecuteWithYesNo("是否写入【" + zenrarenTextBoxName.InputValue.Trim() + "】信息进卡中?", "会员过程提示"))
                    {
                        // The card must be read successfully before the member fields are loaded
                        // and written back.
                        isSuccess = ICCardFunction.ReadInfoFromICCard(true, true);
                        if (!isSuccess) { return false; }
                        QuaviNex.Device.MwrfCard.vipCardID = this.zenrarenTextBoxCardNo.Text.Trim();
                        QuaviNex.Device.MwrfCard.vipCardTypeName = this.comboBoxMemberType.Text.ToString();
                        QuaviNex.Device.MwrfCard.vipLeaveSumMoney = "0";
                        QuaviNex.Device.MwrfCard.vipLeaveZengSong = "0";
                        QuaviNex.Device.MwrfCard.vipUserName = zenrarenTextBoxName.InputValue.Trim();
                        if (zenrarenTextBoxMobile.InputValue != 0)
                        {
                            QuaviNex.Device.MwrfCard.vipUserPhone = zenrarenTextBoxMobile.InputValue.ToString().Trim();
                        }
                        else
                        {
                            QuaviNex.Device.MwrfCard.vipUserPhone = "";
                        }
                        QuaviNex.Device.MwrfCard.vipCardKind = CardKindName;
                        QuaviNex.Device.MwrfCard.vipUseMoney = "0";
                        bool writeResult = ICCardFunction.WriteInfoToICCard();
                        if (!writeResult) { return false; }
                    }
                    break;
                case  MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesFingerprintsCard:
                    // Only v_zhiwen1 is checked; when it is empty, the method switches
                    // tbMemberInfo to tab index 3 so the operator can capture the fingerprint.
                    if (string.IsNullOrEmpty(mem_DataModel.v_zhiwen1))
                    {
                        MessageBoxHelper.ExecuteWithHarvey("会员指纹信息不完整,请采集!","提示");
                        this.tbMemberInfo.SelectedIndex = 3;
                        return false;
                    }
                    break;
                case MemberProfileManager.MemberCardMediumTypes.None:
                    break;
                default:
                    break;
            }

            if (mem_DataModel.t_faka_time.HasValue && mem_DataModel.i_qyyxq == 1)
            {
                // Only applies to members created at least one full day ago who have an issue time
                // and i_qyyxq set to 1. Issue and expiry times move on by the days since creation.
                if (Math.Abs((DateTime.Now - mem_DataModel.t_create_time.Value).TotalDays) >= 1)
                {
                    // Example: a member created 2.5 days ago gets diffDays = 2.5, so the issue and
                    // expiry times both move forward 2.5 days, fraction included. Because of
                    // Math.Abs, a create time a day or more in the future also qualifies, and then
                    // the dates move back. t_create_time and t_youxiao_time must hold values here.
                    double diffDays = (DateTime.Now - mem_DataModel.t_create_time.Value).TotalDays;
                    mem_DataModel.t_faka_time = mem_DataModel.t_faka_time.Value.AddDays(diffDays);
                    mem_DataModel.t_youxiao_time = mem_DataModel.t_youxiao_time.Value.AddDays(diffDays);
                }
            }
            mem_DataModel.pk = memberId;
            // Activation always sets status 2 here, whatever the auto-send settings are.
            mem_DataModel.i_card_status = 2;

            // 会员优化开卡
            if (WebServiceManager.Instance.isAllowUpload())
            {
                String errMessage = "";
                var auxiliary_mem_data = GetAuxiliaryMemdAT(mem_DataModel);
                isSuccess = WebServiceManager.Instance.UpdateWebMemberInfoCardStatus(mem_DataModel, auxiliary_mem_data, ref errMessage);
                if (!isSuccess) { MessageBoxHelper.ExecuteWithHarvey(errMessage, "会员过程出错"); }
            }
            else
            {
                isSuccess = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemInfo(mem_DataModel);
            }

            // WebService云端发卡 
            WebServiceManager.Instance.UpdateBossWebMemberInfo(mem_DataModel.v_card_no);

            if (isSuccess)
            {
                // A card-issue SMS goes out only when i_send_sms is 0 and a mobile number exists;
                // the member is put into a one-item list because the SMS call takes a list.
                if (mem_DataModel.i_send_sms == 0 && !string.IsNullOrEmpty(mem_DataModel.v_mobile))
                {
                    List<GarviTro.mem_data> mem_DataModelList = new List<mem_data>();
                    mem_DataModelList.Add(mem_DataModel);
                    ElmeVia.Modules.SMSFunction.SMSFunctionManager.SendSMSNofityForSendCard(mem_DataModelList);
                }

                AddMemberOperatorRecord(mem_DataModel, MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard);

                MessageBoxHelper.ExecuteWithHarvey("激活会员卡成功", "会员过程提示");
            }
            return isSuccess;
        }

        /// <summary>
        /// 会员已存的辅助信息（随会员卡状态一起上传）
        /// </summary>
        private mem_auxiliary_information GetAuxiliaryMemdAT(mem_data model)
        {
            // Looks up the stored auxiliary info by card number rather than pk, so v_card_no must
            // already be set on the model.
            return MemberProfileManager.Instance.GetAuxiliaryInformationModel(model.v_card_no);
        }

        private void btnStartCharge_Click(object sender, RoutedEventArgs e)
        {
            // Starts a live preview only for a local camera (type 0): it hides the still photo and
            // binds the device at camerSelectIndex. Face-device entries do nothing here, and any
            // exception is swallowed without a log entry.
            try
            {
                CameraClass comboBoxItem = comboBoxCamera.SelectedItem as CameraClass;

                if (comboBoxItem == null)
                {
                    return;
                }
                if (comboBoxItem.type == 0)
                {
                    //摄像头
                    pbCutPhoto.Visibility = Visibility.Collapsed;
                    VideoCaptureElement.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[camerSelectIndex];
                    this.VideoCaptureElement.Play();
                }
            }
            catch
            {
            }

        }

        private void btnStopCharge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resets the capture by rebinding the device, hiding and clearing the still photo
                // and dropping faceCaptureFormat, so a later save cannot pick up the old picture.
                // Play is not called here.
                VideoCaptureElement.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[camerSelectIndex];
                pbCutPhoto.Visibility = Visibility.Collapsed;
                pbCutPhoto.Source = null;
                faceCaptureFormat = null;
            }
            catch
            {
            }
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Captures one face photo into faceCaptureFormat, either from the local video or from
            // the selected face device.
            try
            {
                CameraClass comboBoxItem = comboBoxCamera.SelectedItem as CameraClass;
                if (comboBoxItem == null)
                {
                    return;
                }
                if (comboBoxItem.type == 0)
                {
                    // The bitmap takes the element's actual size at 96 DPI, so one
                    // device-independent unit maps to one pixel; the (int) cast truncates, so
                    // 320.6 becomes 320.
                    var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)VideoCaptureElement.ActualWidth,
                             (int)VideoCaptureElement.ActualHeight, 96d, 96d, System.Windows.Media.PixelFormats.Default);
                    // Measure and Arrange into a rect at the origin, so the visual renders at the
                    // bitmap's top-left corner rather than at its offset inside the window.
                    VideoCaptureElement.Measure(VideoCaptureElement.RenderSize);
                    VideoCaptureElement.Arrange(new Rect(VideoCaptureElement.RenderSize));
                    renderTargetBitmap.Render(VideoCaptureElement);
                    faceCaptureFormat = ImageSourceHelper.RenderTargetBitmapToByte(renderTargetBitmap);
                    renderTargetBitmap.Clear();
                    // Pausing leaves the captured frame shown in the element as the preview.
                    this.VideoCaptureElement.Pause();
                }
                else
                {
                    // Builds the device connection from the stored IP, name, account and password,
                    // then decodes the returned base64 face. A null or malformed string throws
                    // before faceCaptureFormat is assigned, so the earlier capture stays in place.
                    FaceDeviceModel face = new FaceDeviceModel();
                    face.DeviceIP = comboBoxItem.deviceModel.v_device_ip;
                    face.DeviceName = comboBoxItem.deviceModel.v_device_name;
                    face.DeviceUserName = comboBoxItem.deviceModel.v_device_account;
                    face.DevicePwd = comboBoxItem.deviceModel.v_device_pwd;
                    string base64Faces = FaceDeviceManagerment.GetFaceBase64(face);
                    faceCaptureFormat = Convert.FromBase64String(base64Faces);
                    pbCutPhoto.Source = ImageSourceHelper.ByteArrayToBitmapImage(faceCaptureFormat);
                    pbCutPhoto.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the debug log; the operator sees no message.
                LogHelper.WriteDebugLog(this.GetType(), "====================================== takePhoto异常:"
                + ex.ToString() + " ,错误描述: " + ex.Message);
            }
        }

        private void comboBoxCamera_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // comboBoxCamera_Drop places the local cameras first, in VideoInputNames order, so for
            // type 0 the combo index is used directly as the VideoInputDevices index. Face devices
            // come after them and leave camerSelectIndex unchanged.
            CameraClass comboBoxItem = comboBoxCamera.SelectedItem as CameraClass;
            if (comboBoxItem == null)
            {
                return;
            }
            else if (comboBoxItem.type == 0)
            {
                camerSelectIndex = comboBoxCamera.SelectedIndex;
            }

        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings are reloaded first so that every setting read below sees the current
            // database values.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            InitLxComboBox();
            initZenrarenReader();
            // 指纹相关
            Fingerprint1.IsEnabled = true;
            Fingerprint2.IsEnabled = false;
            Fingerprint3.IsEnabled = false;
            isAllowFrMakeCard =   GetMemberSettingValue(MemberManagerParameterSetting.i_enable_ic_card_use_fingerprint_password) == 1 ? true : false;
            isAllowFrMakeChu  = GetMemberSettingValue(MemberManagerParameterSetting.i_enable_magcard_use_fingerprint_password) == 1 ? true : false;
            isAllowMagCardNo = GetMemberSettingValue(MemberManagerParameterSetting.i_enable_magcard_manual_input_num) == 1 ? true : false;

            IntroducerDataSource = SearchMemberList;

            InitFormSetting();
            InitMebUserBaseInfo();
            ApplyGiftMoneyEditSetting();
            
            // Called with null arguments to fill the camera list at load; it returns early and
            // leaves the combo as it was when there is no source.
            comboBoxCamera_Drop(null, null);
            this.zenrarenTextBoxCardStatus.Text = "正常";
            // When an existing member is selected, its expiry time is shown.
            if (MemberSelect!=null)
            {
                this.dateTimePickerValidTime.Text = MemberSelect.t_youxiao_time.ToString();
            } 
            // Each cashier way is wrapped unchecked; the first becomes the selected way, or null
            // when the list is empty.
            List<base_cashier_way> cashierWayList = CashierWayManager.Instance.GetCashierWayMemModelList();	// 支付方式
            foreach (base_cashier_way cashierWay in cashierWayList)
            {
                CashierWayModelBase model = new CashierWayModelBase();
                model.IsChecked = false;
                model.CashierWayModel = cashierWay;
                PaymentWayList.Add(model);
            }
            SelectPaymentWay = PaymentWayList.FirstOrDefault();
            StaffDataShow();
            zenrarenTextBoxCardNo.Focus();
            string maxMoney = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_max_momey);
            int maxMoneyInt = 999999;
            // Only a null setting falls back to 999999; any other string, including an empty one,
            // goes through ConvertStringToDecimal. The same cap applies to both recharge money and
            // gift money.
            if (maxMoney != null)
            {
                this.textMoney.MaxValue = maxMoney.ConvertStringToDecimal();
                this.textZengSongMoney.MaxValue = maxMoney.ConvertStringToDecimal();
            }
            else
            {
                this.textMoney.MaxValue = (decimal)maxMoneyInt;
                this.textZengSongMoney.MaxValue = (decimal)maxMoneyInt;
            }
            if (isForntEdit)
            {
                this.zenrarenRoundedButtonDown.Visibility = Visibility.Hidden;
                this.zenrarenRoundedButtonUp.Visibility = Visibility.Hidden;
            }
            // Every operation except AddMember loads the existing member into the form.
            if (m_eOperate !=EMemberOperate.AddMember)
            {
                initUIByModel();
            }
            // 可以修改优惠券
            string allowExChange = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_recharge_youhuiquan);
            // A value of "1" hides the coupon button; any other value, including null, shows it.
            // The item button below follows the same rule.
            if ((allowExChange == "1"))
            {
                btnExChangeCoupon.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btnExChangeCoupon.Visibility = Visibility.Visible;
            }
            // 可以修改时项目
            string allowExChangeItem = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_time_item);
            if ((allowExChangeItem == "1"))
            {
                this.btnExChangeItem.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btnExChangeItem.Visibility = Visibility.Visible;
            }
        }
        void StaffDataShow()
        {
            try
            {
                // The "--" entry with pk -1 is added first, ahead of the employees. The list is a
                // field and is not cleared here.
                emp_staff_info staffModel = new emp_staff_info();
                staffModel.v_no = "--";
                staffModel.v_name = "--";
                staffModel.pk = -1;
                yingYeStuffList.Add(staffModel);
                yingYeStuffList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
                this.StaffDataList = yingYeStuffList;
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message for the log; StaffDataList is not assigned
                // when the load fails.
                string errMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "读取0级缓存[查询营业员列表]失败,失败原因:" + errMessage, ex);
            }
        }
        private void comboBoxMemberType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is ignored; otherwise the card-type part of the form is set up
            // again through SetCardTypeInfo(false).
            if (comboBoxMemberType.SelectedValue == null)
            {
                return;
            }
            SetCardTypeInfo(false);		// 初始化界面
        }
        private void zenrarenCheckBoxQiankuan_Checked(object sender, RoutedEventArgs e)
        {
            // Checks IsChecked instead of assuming the Checked event, so the same handler can also
            // serve Unchecked.
            if (this.zenrarenCheckBoxQiankuan.IsChecked == true)
            {
                this.zenrarenTextBoxQiankuan.Visibility = Visibility.Visible;
            }
            else
            {
                this.zenrarenTextBoxQiankuan.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 摄像头下拉框刷新触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxCamera_Drop(object sender, RoutedEventArgs e)
        {
            // With no local camera, the method continues only when the face-device setting is "1"
            // and at least one face device is configured; otherwise it returns and leaves
            // ItemsSource unchanged.
            if (MultimediaUtil.VideoInputNames.Length == 0)
            {
                string result = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
                if (result == "1")
                {
                    List<GarviTro.base_face_device_info> faceDeviceInfoSetList = FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
                    if (faceDeviceInfoSetList == null || faceDeviceInfoSetList.Count == 0)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Order: local cameras as type 0, then face devices as type 1 carrying their device
            // info. For example, two webcams and one face device give indexes 0 and 1 as type 0
            // and index 2 as type 1.
            List<CameraClass> cameraClassList = new List<CameraClass>();
            if (MultimediaUtil.VideoInputNames.Length != 0)
            {
                List<string> videoList = MultimediaUtil.VideoInputNames.ToList();

                foreach (string camera in videoList)
                {
                    CameraClass cc = new CameraClass();
                    cc.name = camera;
                    cc.type = 0;
                    cameraClassList.Add(cc);
                }
            }
            string sss = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
            if (sss == "1")
            {
                List<GarviTro.base_face_device_info> faceDeviceInfoSetList = FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
                if (faceDeviceInfoSetList != null && faceDeviceInfoSetList.Count > 0)
                {
                    foreach (base_face_device_info face in faceDeviceInfoSetList)
                    {
                        CameraClass cc = new CameraClass();
                        cc.name = face.v_device_name;
                        cc.type = 1;
                        cc.deviceModel = face;
                        cameraClassList.Add(cc);
                    }
                }

            }
            
            comboBoxCamera.ItemsSource = cameraClassList;
            // The first source is selected by default.
            comboBoxCamera.SelectedIndex = 0;
        }
    }
}
