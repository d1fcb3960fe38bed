/*
 * A front-desk dialog where staff find a member by typed key, by an IC card read when the key is
 * empty, or by a face scan, and then confirm the selection. SearchTextMemberKey_OnSearch loads the
 * member into MemberData and runs status, balance and password or fingerprint checks, then
 * refreshes the time and coupon totals. ButtonEx_Confirm_Click either finishes the selection at
 * once or starts an asynchronous face pass, which FacePassCompleted polls before finishing on the
 * dispatcher. The paths share MemberData, m_bVerified, m_bFaceChecked and the confirm button's
 * IsEnabled flag, which serves as a reentry guard. The outcome leaves the window through
 * m_IsConfirm, MemberManager.BuiltCodeNo and delegateMemberSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Core;
using QuaviNex.Device;
using ElmeVia.Modules.FaceDeviceManager;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using VeltaVia.Modules.MemberManager;
using FenteTia.Controls.Loadings;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using FenteTia.Controls.Buttons;
using BribeRo;

namespace VeltaVia.Views.FrontDeskViews.MemberPage
{
    /// <summary>
    /// SeekMemberWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SeekMemberWindow : WindowBase
    {
        /// <summary>
        /// Matches the fingerprint completion callback so that FingerprintVerificationComplete can
        /// pass it to Dispatcher.Invoke and run OnFingerprintVerified on the UI thread.
        /// </summary>
        private delegate void FingerprintVerifiedDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        /// <summary>
        /// 代理类
        /// </summary>
        /// <param name="m_memberData"></param>
        public delegate void RoomMemberDelegate(mem_data m_memberData);
        /// <summary>
        /// Invoked with the chosen member just before the window closes on a successful confirm,
        /// both in the direct path and after a face pass. When it is null, no one is notified.
        /// </summary>
        public RoomMemberDelegate delegateMemberSelection = null;

        /// <summary>
        /// Set when a face pass starts. FacePassCompleted accepts only pass times later than this,
        /// so an earlier pass for the same card does not count. For example, with a start at
        /// 10:00:00, a pass at 09:59:50 is rejected and one at 10:00:07 is accepted.
        /// </summary>
        DateTime m_faceCheckStartTime;
        FingerprintVerifiedDelegate m_fingerprintVerifiedHandler = null;
        /// <summary>
        /// Reset to true by every search. It is set false when password entry fails or while a
        /// fingerprint check is pending, and back to true on fingerprint success. While it is false
        /// with a member loaded, confirm shows the add-to-room prompt instead of the normal
        /// selection.
        /// </summary>
        private bool m_bVerified = true;
        delegate void FingerprintDeviceOpenedDelegate(FingerReaderManager.FingerprintDeviceOpenCode openCode);
        /// <summary>
        /// 会员数据
        /// </summary>
        private mem_data m_memberData = null;
        /// <summary>
        /// Raises property change because DataContext is this window, so bindings refresh each time
        /// a member is loaded or cleared with null.
        /// </summary>
        public mem_data MemberData
        {
            get { return m_memberData; }
            set
            {
                m_memberData = value;
                OnPropertyChanged("MemberData");
            }
        }
        /// <summary>
        /// Last face record number handled by OnFaceResult. A repeated event with the same recordNo
        /// is ignored, so one face result does not rerun the search.
        /// </summary>
        private string m_lastFaceRecordNo = "";
        /// <summary>
        /// True only after the direct confirm path or a successful face pass. The add-to-room
        /// prompt closes the window with it false.
        /// </summary>
        public bool m_IsConfirm = false;
        /// <summary>
        /// When true, the search skips the use-status check, the first balance check and password
        /// or fingerprint verification. The later balance check still applies.
        /// </summary>
        public bool m_IsHairpin = false;
        /// <summary>
        /// Set only by a completed face scan, which lets confirm skip the face pass. Every exit
        /// from confirm that sets it resets it to false, so the skip is used at most once.
        /// </summary>
        bool m_bFaceChecked = false;
        public SeekMemberWindow()
        {
            InitializeComponent();
            DataContext = this;
            // Clears the flag on the shared MemberManager singleton before any search runs from
            // this window.
            MemberManager.Instance.onlyMemberIntegral = false;
            Closed += SeekMemberWindow_Closed;
        }

        private void SeekMemberWindow_Closed(object sender, EventArgs e)
        {
            // Assigning null to this static event removes every handler, so face results stop
            // arriving once the window is gone.
            FaceRecognitionClient.GetFaceResultEvent = null;
        }

        /// <summary>
        /// 确认选择会员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEx_Confirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared first so that it carries the search text only when a selection
                // completes.
                MemberManager.BuiltCodeNo = "";
                // A Click raised in code, as OnFingerprintVerified does, still reaches this
                // handler, so the disabled state is checked here to stop a second confirm while
                // one is in progress.
                if (zenrarenButtonSave.IsEnabled == false)
                {
                    m_bFaceChecked = false;
                    return;
                }
                // Each early return below re-enables the button. If an exception occurs, the catch
                // leaves it disabled, so later clicks stop at the guard above.
                zenrarenButtonSave.IsEnabled = false;
                if (MemberData == null)
                {
                    MessageBoxHelper.PromptDialog("请先选择会员", PublicVariables.CurrentWindow ?? this);
                    zenrarenButtonSave.IsEnabled = true;
                    m_bFaceChecked = false;
                    return;
                }
                // Reached when a fingerprint check is pending or failed for a loaded member.
                // Answering yes closes the window with m_IsConfirm false instead of making a
                // verified selection.
                if (m_bVerified == false)
                {
                    bool bResult = MessageBoxHelper.QUES("是否确定添加到房间", PublicVariables.CurrentWindow ?? this);
                    if (bResult)
                    {
                        m_IsConfirm = false;
                        this.Close();
                    }
                    zenrarenButtonSave.IsEnabled = true;
                    m_bFaceChecked = false;
                    return;
                }
                // The setting comes back as a string, and "1" means the face device is enabled.
                var enableFaceDevice = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
                // A face check is needed only when the member has photo data, the device is
                // enabled and no face scan has already verified this member.
                if (MemberData.v_photo_data != null && enableFaceDevice == "1" && m_bFaceChecked == false)
                {
                    //人脸核验
                    LoadingMask.TextBlockShowText.Text = "人脸核验";
                    LoadingMask.Visibility = Visibility.Visible;
                    // With no face data on the device for this card, the selection is cleared and
                    // staff must use another method.
                    bool bResult = FaceDeviceManagerment.GetMemeHasFaceData(MemberData.v_card_no);
                    if (bResult == false)
                    {
                        MessageBoxHelper.PromptDialog("该会员没有人脸数据，请用其他方式验证！", PublicVariables.CurrentWindow ?? this);
                        MemberData = null;
                    }
                    else
                    {
                        m_faceCheckStartTime = DateTime.Now;
                        LoadingMask.Visibility = Visibility.Visible;
                        AsyncCallback facePassCallback = new AsyncCallback(FacePassCompleted);
                        DateTime faceTime = DateTime.Now.AddSeconds(60);
                        // Starts the server face pass for the card, passing a time 60 seconds
                        // ahead by ref. FacePassCompleted then finishes or rejects the selection,
                        // and the window stays open with the button re-enabled meanwhile.
                        DataServerHelper.IServer.BeginFacePass(MemberData.v_card_no, ref faceTime, facePassCallback, null);
                    }
                    zenrarenButtonSave.IsEnabled = true;
                    m_bFaceChecked = false;
                    return;
                }

                // Direct path, used when no face pass is needed: notify, log, record the search
                // key and close.
                if (delegateMemberSelection != null)
                {
                    delegateMemberSelection(MemberData);
                }
                string messageLoggerString = string.Format("操作简述：点击选择会员，操作员姓名：{0}，操作员编号：{1}，选择到的会员卡号：{2}，选择到的会员姓名：{3}，会员类型名称：{4}",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, MemberData.v_card_no, MemberData.v_name, MemberData.v_hy_lx_name);

                SystemLogger.InsertLoggerToSystem(Constants.ClickSelectMember, messageLoggerString, 0);
                this.m_IsConfirm = true;
                // Stores the trimmed search text that produced this member, which stays available
                // after the window closes.
                MemberManager.BuiltCodeNo = SearchTextMemberKey.Text.Trim();
                m_bFaceChecked = false;
                Close();
            }
            catch (Exception)
            {
                zenrarenButtonSave.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs as the callback of BeginFacePass, off the UI thread. It polls up to 60 times, one
        /// second apart, so about a minute at most. The first round completes the begun call with
        /// EndFacePass, and later rounds call FacePass directly. A round succeeds only if the
        /// server reports a pass with a time after m_faceCheckStartTime. Exceptions within a round
        /// are swallowed, so polling continues.
        /// </summary>
        private async void FacePassCompleted(IAsyncResult asyncResult)
        {
            try
            {
                bool bFacePass = false;
                for (int i = 0; i < 60; i++)
                {
                    await Task.Delay(1000);
                    bFacePass = false;
                    try
                    {
                        DateTime passTime = DateTime.Now.AddSeconds(60);
                        if (i == 0)
                        {
                            bFacePass = DataServerHelper.IServer.EndFacePass(ref passTime, asyncResult);
                        }
                        else
                        {
                            bFacePass = DataServerHelper.IServer.FacePass(MemberData.v_card_no, ref passTime);
                        }
                        if (bFacePass && passTime > m_faceCheckStartTime)
                        {
                            break;
                        }
                        else
                        {
                            // A pass dated before the check started is treated as a failure, so
                            // the loop keeps polling.
                            bFacePass = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Dialogs, the loading mask and Close must run on the UI thread, so the outcome is
                // marshalled to the dispatcher at Background priority.
                await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    LoadingMask.Visibility = Visibility.Collapsed;
                    // After all 60 rounds fail, the member is cleared and staff must pick another
                    // method.
                    if (bFacePass == false)
                    {
                        MessageBoxHelper.PromptDialog("人脸核验失败，请更换人脸或其他会员结算方式", PublicVariables.CurrentWindow ?? (Window)this);
                        MemberData = null;
                    }
                    else
                    {
                        // Repeats the direct confirm path from ButtonEx_Confirm_Click once the
                        // face pass is accepted.
                        MessageBoxHelper.PromptDialog("会员核验成功");
                        if (delegateMemberSelection != null)
                        {
                            delegateMemberSelection(MemberData);
                        }
                        string messageLoggerString = string.Format("操作简述：点击选择会员，操作员姓名：{0}，操作员编号：{1}，选择到的会员卡号：{2}，选择到的会员姓名：{3}，会员类型名称：{4}",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, MemberData.v_card_no, MemberData.v_name, MemberData.v_hy_lx_name);

                        SystemLogger.InsertLoggerToSystem(Constants.ClickSelectMember, messageLoggerString, 0);
                        this.m_IsConfirm = true;
                        MemberManager.BuiltCodeNo = SearchTextMemberKey.Text.Trim();
                        Close();
                    }
                }));
            }
            catch (Exception)
            {
                // On an exception outside the per-round catch, the loading mask is only hidden. No
                // message is shown, and the member stays loaded.
                await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(HideLoadingMask));
            }
        }


        private void SearchTextMemberKey_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // Each search starts unverified-free and empty, so a failed step below leaves
            // MemberData null.
            m_bVerified = true;
            MemberData = null;
            string str = SearchTextMemberKey.Text.Trim();
            // An empty key means the IC card reader is used. The card id read into
            // MwrfCard.vipCardID is first loaded through SelectWebMemberInfo and then looked up in
            // the local profile.
            if (string.IsNullOrEmpty(str))
            {
                bool bResult = ICCardFunction.ReadInfoFromICCard(true, true);
                if (bResult)
                {
                    bool bRead = MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true);
                    if (bRead == false)
                    {
                        return;
                    }
                    MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                }
                else
                {
                    return;
                }
            }
            else
            {
                bool bHasWindowShow = false;
                // searchMemberModel may open its own window, reported through bHasWindowShow. In
                // that case this search stops, and whatever it returned stays in MemberData
                // without the checks below.
                MemberData = MemberManager.searchMemberModel(str, this, ref bHasWindowShow);
                if (bHasWindowShow == true)
                {
                    return;
                }
                else
                {
                    // Card type 1 is rejected with a stopped-card warning.
                    if (MemberData?.i_card_type == 1)
                    {
                        MessageBoxHelper.WarningPromptDialog("所选会员的状态为卡停用状态，请联系管理员！", this);
                        MemberData = null;
                    }
                }
            }
            if (m_IsHairpin == false)
            {
                if (MemberManager.Instance.checkMemberUseStatus(MemberData) == false)
                {
                    MemberData = null;
                }
            }
            if (m_IsHairpin == false && MemberData != null)
            {
                mem_type memberType = MemberProfileManager.Instance.getLxModel(MemberData.v_hy_lx_no);
                // Rejects a member whose type is unknown, or whose type has i_balance_no_slot_card
                // equal to 1 while f_total_money is 0. A flag of 1 with a balance of 5 passes, and
                // a flag of 0 passes even with a zero balance.
                if (memberType == null || (memberType?.i_balance_no_slot_card == 1 && MemberData.f_total_money == 0))
                {
                    MessageBoxHelper.WarningPromptDialog("会员余额不足，不允许进行消费", this);
                    MemberData = null;
                    return;
                }
                // Password type 1 prompts for a password. On failure, m_bVerified becomes false
                // and the member is cleared, so confirm then reports that no member is selected.
                if (MemberData.i_pwd_type == 1)
                {
                    // 输入密码
                    if (MemberManager.Instance.judgeMemberPassword(this, MemberData) == false)
                    {
                        m_bVerified = false;
                        MemberData = null;
                        return;
                    }
                }
                else if (MemberData.i_pwd_type == 2)
                {
                    // 指纹密码
                    List<string> valuesList = new List<string>();
                    // Collects up to three non-empty stored fingerprint templates.
                    if (string.IsNullOrEmpty(MemberData.v_zhiwen1) == false)
                    {
                        valuesList.Add(MemberData.v_zhiwen1);
                    }
                    if (string.IsNullOrEmpty(MemberData.v_zhiwen2) == false)
                    {
                        valuesList.Add(MemberData.v_zhiwen2);
                    }
                    if (string.IsNullOrEmpty(MemberData.v_zhiwen3) == false)
                    {
                        valuesList.Add(MemberData.v_zhiwen3);
                    }

                    // If no templates are stored, no fingerprint step runs and m_bVerified stays
                    // true, so confirm proceeds without one.
                    if (valuesList.Count > 0)
                    {
                        // Marks this view as the owner of the fingerprint device. Both callbacks
                        // compare against this value and ignore results meant for other views.
                        PublicVariables.FingerprintDeviceFromView = "SeekMemberWindow";
                        FingerReaderManager.FingerprintVerification(valuesList, this.FingerprintVerificationComplete, this.FingerprintDeviceOpen);
                        MessageBoxHelper.ShowWaitWindow("请员工点击指纹登记器");
                        // Stays false until OnFingerprintVerified accepts a match, which also sets
                        // it back to true.
                        m_bVerified = false;
                    }
                }
            }
            // Runs in hairpin mode too, so the balance rule applies to every search that leaves a
            // member.
            if (MemberData != null)
            {
                mem_type memberTypeModel = MemberProfileManager.Instance.getLxModel(MemberData.v_hy_lx_no);
                if (memberTypeModel == null || (memberTypeModel?.i_balance_no_slot_card == 1 && MemberData.f_total_money == 0))
                {
                    MessageBoxHelper.WarningPromptDialog("会员余额不足，不允许进行消费", this);
                    MemberData = null;
                }
                else
                {
                    bool bUpdateMemberModel = false;
                    //刷新时间
                    var timeDataModels = MemberProfileManager.Instance.GetMemModelListItemsTimeData(MemberData.v_no);
                    if (timeDataModels != null && timeDataModels.Count > 0)
                    {
                        // Total time is rebuilt as the sum of i_total_time over the time items.
                        // For example, items of 30 and 45 give 75, and a stored value of 60 is
                        // then updated to 75 and saved.
                        var amount = timeDataModels.Sum(t => t.i_total_time.Value);
                        if (MemberData.i_total_time != amount)
                        {
                            bUpdateMemberModel = true;
                            MemberData.i_total_time = amount;
                            MemberProfileManager.Instance.UpdateMemTimes(MemberData);
                        }
                        // The time controls are shown only in the two time-based software
                        // versions.
                        if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.IMITATION_SKIN_TIME_VERSION || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.EXTERNAL_TIME_VERSION)
                        {
                            txTimeComs.Visibility = Visibility.Visible;
                        }
                    }
                    //刷新单个会员优惠券金额
                    var couponModelItems = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemberData.v_card_no);
                    if (couponModelItems != null && couponModelItems.Count > 0)
                    {
                        // The coupon total is the sum of f_amount over the member's coupons. The
                        // cast to Int32 drops any fraction before the total is saved.
                        var amount = couponModelItems.Sum(c => c.f_amount.Value);
                        if (MemberData.i_total_coupon_amount != amount)
                        {
                            bUpdateMemberModel = true;
                            MemberData.i_total_coupon_amount = (Int32)amount;
                            MemberProfileManager.Instance.UpdateMemCouponAmount(MemberData);
                        }
                    }
                    if (MemberData.v_photo_data != null)
                    {
                        pictureBoxPhoto.Source = Modules.Common.ImageSourceHelper.ByteArrayToBitmapImage(MemberData.v_photo_data);
                    }
                    else
                    {
                        pictureBoxPhoto.Source = null;
                    }
                    // A non-zero i_repeat marks a conflicting card, which is rejected. Otherwise,
                    // when either total changed, the member is reloaded by card number so
                    // MemberData shows the saved record.
                    if (MemberData.i_repeat != 0)
                    {
                        MessageBoxHelper.WarningPromptDialog("该会员卡存在冲突，请联系管理员", this);
                        MemberData = null;
                    }
                    else if (bUpdateMemberModel)
                    {
                        MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MemberData.v_card_no);
                    }
                }

            }
        }

        /// <summary>
        /// Called by FingerReaderManager when verification ends. It is marshalled synchronously to
        /// the UI thread, and only while this view owns the device.
        /// </summary>
        private void FingerprintVerificationComplete(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            if (PublicVariables.FingerprintDeviceFromView == "SeekMemberWindow")
            {
                m_fingerprintVerifiedHandler = new FingerprintVerifiedDelegate(OnFingerprintVerified);
                this.Dispatcher.Invoke(m_fingerprintVerifiedHandler, bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
            }
        }

        /// <summary>
        /// Checks ownership again on the UI thread. On a match, it looks up the member for this
        /// card by template and reloads it from the server through IsWebMemberInfo, which may
        /// replace the model. It then checks use status, sets MemberData and m_bVerified, and
        /// raises Click on the confirm button so confirmation runs without another click. A failed
        /// match only shows a message, and m_bVerified stays false.
        /// </summary>
        private void OnFingerprintVerified(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            if (MemberData == null)
            {
                return;
            }
            if (PublicVariables.FingerprintDeviceFromView != "SeekMemberWindow")
            {
                return;
            }
            if (bVerificationSuccess == false)
            {
                MessageBoxHelper.ShowWaitWindow("指纹验证错误");
            }
            else
            {
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    mem_data memberDataModel = MemberProfileManager.Instance.getNormalZLModelByFinger(strIdentifyFingerprintBase64, MemberData.v_card_no);
                    if (memberDataModel == null)
                    {
                        MessageBoxHelper.ShowWaitWindow("该指纹无匹配会员信息");
                    }
                    else
                    {
                        //从服务器上加载
                        if (MemberManager.IsWebMemberInfo(ref memberDataModel) == false)
                        {
                            return;
                        }
                        if (MemberManager.Instance.checkMemberUseStatus(memberDataModel) == false)
                        {
                            return;
                        }

                        MemberData = memberDataModel;
                        m_bVerified = true;
                        zenrarenButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    }

                }
            }
        }

        /// <summary>
        /// Device-open results are also moved to the UI thread before any message is shown.
        /// </summary>
        private void FingerprintDeviceOpen(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            this.Dispatcher.Invoke(new FingerprintDeviceOpenedDelegate(OnFingerprintDeviceOpen), openCode);
        }
        private void OnFingerprintDeviceOpen(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Any code other than DeviceOpenSuccess is reported as a failure.
            switch (openCode)
            {
                case FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess:
                    MessageBoxHelper.ShowWaitWindow("指纹登记器打开成功");
                    break;
                default:
                    MessageBoxHelper.ShowWaitWindow("指纹登记器打开失败");
                    break;
            }
        }
        /// <summary>
        /// 窗口布加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //加载搜索文本框
            SearchTextMemberKey.Focus();
            // Sets keyboard focus on the search box so a key or card read can start at once.
            SearchTextMemberKey.GetFocus();
            LoadingMask.Visibility = Visibility.Collapsed;
            // Without the face device, the auto-face checkbox is unchecked and hidden, and
            // OnFaceResult ignores results while it is unchecked.
            var bIsOpenCheckFace = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
            if (bIsOpenCheckFace == "1")
            {
                ZenrarenButtonExFaceMemberInfo.Visibility = Visibility.Visible;
            }
            else
            {
                cbxUseAutoFaceMem.IsChecked = false;
                cbxUseAutoFaceMem.Visibility = Visibility.Collapsed;
                ZenrarenButtonExFaceMemberInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 回车键转移到确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter only moves focus to the confirm button. A second Enter then activates it.
            if (e.Key == Key.Return)
            {
                zenrarenButtonSave.Focus();
            }
        }
        private void HideLoadingMask()
        {
            LoadingMask.Visibility = Visibility.Collapsed;
        }
        private void HyperlinkTime_Click(object sender, RoutedEventArgs e)
        {
            // Opens the time details only when the member has a positive total time.
            if (MemberData.i_total_time <= 0)
            {
                return;
            }
            VeltaVia.Views.FrontDeskViews.DocumentsQuery.MemberTimeInfoWindow timeInfoWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.MemberTimeInfoWindow();
            timeInfoWindow.memDataModel = MemberData;
            timeInfoWindow.Owner = this;
            timeInfoWindow.ShowDialog();
        }

        private void Hyperlink_Cost_Click(object sender, RoutedEventArgs e)
        {
            // Also gated on total time. The consumption window is owned by the main window rather
            // than this dialog.
            if (MemberData.i_total_time <= 0)
            {
                return;
            }
            MeteringConsumptionWindow consumptionWindow = new MeteringConsumptionWindow();
            consumptionWindow.Owner = PublicVariables.CurrentWindow;
            consumptionWindow.m_memberData = MemberData;
            consumptionWindow.ShowDialog();
        }

        /// <summary>
        /// 搜索会员信息
        /// </summary>
        /// <param name="e"></param>
        private void OnFaceResult(string e)
        {
            // The payload is JSON. Handling runs on the dispatcher and does nothing unless the
            // auto-face checkbox is checked and a recordNo is present.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (cbxUseAutoFaceMem.IsChecked == false)
                {
                    return;
                }
                try
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(e);
                    if (jsonObject == null || jsonObject["recordNo"] == null)
                    {
                        return;
                    }
                    String recordNo = jsonObject["recordNo"].ToString();
                    if (m_lastFaceRecordNo == recordNo)
                    {
                        return;
                    }
                    m_lastFaceRecordNo = recordNo;
                    // A missing memberCardNo throws here, and the exception is swallowed by the
                    // catch below.
                    var memberCardNo = jsonObject["memberCardNo"].ToString();
                    // The member card number becomes the search key, and the search runs exactly as if
                    // staff had typed it.
                    SearchTextMemberKey.Text = memberCardNo;
                    SearchTextMemberKey_OnSearch(null, null);
                }
                catch
                {
                }
            }));
        }
        private void HyperlinkCoupon_Click(object sender, RoutedEventArgs e)
        {
            // Opens coupon details only when the stored coupon total is positive.
            if (MemberData.i_total_coupon_amount <= 0)
            {
                return;
            }
            VeltaVia.Views.FrontDeskViews.DocumentsQuery.MemberCouponInfoWindow couponInfoWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.MemberCouponInfoWindow();
            couponInfoWindow.memDataModel = MemberData;
            couponInfoWindow.Owner = this;
            couponInfoWindow.ShowDialog();
        }

        private void pictureBoxPhoto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Enlarges the member photo only when photo data exists.
            if (MemberData.v_photo_data != null)
            {
                ImgSeekWindow imgSeekWindow = new ImgSeekWindow(pictureBoxPhoto.Source);
                imgSeekWindow.Owner = this;
                imgSeekWindow.ShowDialog();
            }
        }

        private void HyperMakeMemlink_Click(object sender, RoutedEventArgs e)
        {
            // The creation click is logged before the dialog opens, whether or not a member is
            // saved.
            MemberAddWindow memberAddWindow = new MemberAddWindow("");
            memberAddWindow.Owner = this;

            string messageLoggerString = string.Format("操作简述：点击新建会员，操作员姓名：{0}，操作员编号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

            SystemLogger.InsertLoggerToSystem(Constants.ClickMemberCreate, messageLoggerString, 0);

            memberAddWindow.ShowDialog();
            if (memberAddWindow.currentNewAddMeme != null)
            {
                // Only a new member whose i_card_status is 2 is loaded. It is assigned directly,
                // and the search box shows its v_no without running the search checks.
                if (memberAddWindow.currentNewAddMeme.i_card_status != 2)
                {
                    MessageBoxHelper.WarningPromptDialog("该会员卡不是正常状态，无法打开此会员", this);
                }
                else
                {
                    MemberData = memberAddWindow.currentNewAddMeme;
                    SearchTextMemberKey.Text = MemberData.v_no;
                }
            }
        }

        private void HyperRechargeLink_Click(object sender, RoutedEventArgs e)
        {

            if (MemberData != null)
            {
                // A setting value of "1" selects MemberChargeNewWindow. Any other value selects
                // MemberChargeWindow.
                var memberChargeType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                if (memberChargeType == "1")
                {
                    BackgroundViews.MemberManagement.MemberCharge.MemberChargeNewWindow chargeNewWindow = new BackgroundViews.MemberManagement.MemberCharge.MemberChargeNewWindow();
                    chargeNewWindow.Owner = PublicVariables.CurrentWindow;
                    chargeNewWindow.currentMemberModel = MemberData;
                    chargeNewWindow.ShowDialog();
                }
                else
                {
                    BackgroundViews.MemberManagement.MemberCharge.MemberChargeWindow chargeWindow = new BackgroundViews.MemberManagement.MemberCharge.MemberChargeWindow();
                    chargeWindow.Owner = PublicVariables.CurrentWindow;
                    chargeWindow.currentMemberModel = MemberData;
                    chargeWindow.ShowDialog();
                }
                // The member is reloaded after the charge dialog so the displayed balance reflects
                // the charge.
                MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MemberData.v_card_no);
            }
            else
            {
                MessageBoxHelper.WarningPromptDialog("请先选择会员！", this);
            }
        }

        private void cbxUseAutoFaceMem_Click(object sender, RoutedEventArgs e)
        {
            if (cbxUseAutoFaceMem == null)
            {
                return;
            }
            int iSet = 0;
            if (cbxUseAutoFaceMem.IsChecked == true)
            {
                iSet = 1;
            }
            else
            {
                iSet = 0;
            }
            // Saves the checkbox state as "1" or "0" under i_auto_check_mem_face.
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_auto_check_mem_face, iSet.ToString());
        }

        /// <summary>
        /// Clears the member and the static face event before the modal scan. A member returned by
        /// a successful scan bypasses the search checks and sets m_bFaceChecked, so the next
        /// confirm skips the face pass.
        /// </summary>
        private void ZenrarenButtonExFaceMemberInfo_Click(object sender, RoutedEventArgs e)
        {
            MemberData = null;
            FaceRecognitionClient.GetFaceResultEvent = null;
            var faceScanView = new FaceScanView();
            faceScanView.Owner = this;
            if (faceScanView.ShowDialog() == true)
            {
                if (faceScanView.CurrentMemData != null)
                {
                    m_bFaceChecked = true;
                    MemberData = faceScanView.CurrentMemData;
                }
            }
        }
    }
}
