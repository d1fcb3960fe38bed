/*
 * A WPF window where an operator identifies a member by typed or scanned text, by an IC card read,
 * or by a fingerprint match, and then records a daily sign-in that may award points. On load,
 * member-manager settings pick the initial card-medium radio button, whether manual typing is
 * allowed and whether sign-in awards points. The mode handlers clear the display and show only the
 * controls for that mode. Every identification path ends in updateUI, which stores the member in
 * the model field that qdButton_Click later reads. Sign-in runs two web calls first, then writes
 * the point entry, the sign-in record and the new total locally.
 */
namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Collections.Generic;
    using FenteTia.Controls.RadioButtons;
    using GarviTro;
    using VeltaVia.Modules.DeviceInterface;
    using VeltaVia.Modules.MemberManager;
    using QuaviNex;
    using QuaviNex.Log;
    using QuaviNex.Device;
    using FenteTia.Template;
    using VeltaVia.Modules.Common;
    using VeltaVia.Modules.StaticVariables;
    using ElmeVia.Modules.ParameterSetting;
    using VeltaVia.Modules.LogManager;
    using GarviTro.BLL.MemberManagement;
    using GarviTro.BLL.PointManagement;

    /// <summary>
    /// 会员签到功能
    /// </summary>
    public partial class MemberSignInWindow : WindowBase
    {
        /// <summary>
        /// 会员数据
        /// </summary>
        private mem_data model;

        /// <summary>
        /// Values of the card-medium setting: 0 checks zenrarenRadioButtonCiTiaoCard, 1 the IC-card
        /// button and 2 the Zhiwen button. Any other number leaves every radio button unchecked.
        /// </summary>
        private const int CardModel_Size_nothing = 0;
        private const int CardModel_Size_IC = 1;
        private const int CardModel_Size_Finger = 2;

        /// <summary>
        /// 请选择会员卡介质类型
        /// </summary>
        private int chooseMemCardModel;

        /// <summary>
        /// 是否允许手动输入会员号
        /// </summary>
        private Boolean allowInputMemberNumber = true;

        /// <summary>
        /// 是否签到送积分
        /// </summary>
        private Boolean isSignInGivenIntegral = false;

        /// <summary>
        /// 扫码枪扫描后缀时间
        /// </summary>
        DateTime textBoxDate = DateTime.Now;

        /// <summary>
        /// 构造
        /// </summary>
        public MemberSignInWindow()
        {
            // The constructor resets the fields before InitializeComponent builds the controls, so
            // no member is selected and points are off until the settings are read on load.
            model = null;
            chooseMemCardModel = 0;
            isSignInGivenIntegral = false;
            this.InitializeComponent();
        }

        /// <summary>
        /// 完成加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The settings are read before the fields are blanked. A member is never shown on
            // load, because loadUIInfo clears model.
            loadLocalSetting();

            loadUIInfo();
        }

        /// <summary>
        /// 加载本地参数
        /// </summary>
        private void loadLocalSetting()
        {
            // Any exception is logged and stops the remaining reads, so later settings keep their
            // defaults: manual input allowed and no sign-in points.
            try
            {
                //强行判断下更新
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

                String card_medium = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium);
                if (card_medium != null)
                {
                    // Convert.ToInt32 throws on non-numeric text such as "a". That jumps to the
                    // catch and skips the manual-input and points settings.
                    chooseMemCardModel = Convert.ToInt32(card_medium);
                    switch (chooseMemCardModel)
                    {
                        case CardModel_Size_nothing:
                            this.zenrarenRadioButtonCiTiaoCard.IsChecked = true;
                            break;
                        case CardModel_Size_IC:
                            this.zenrarenRadioButtonICCard.IsChecked = true;
                            break;
                        case CardModel_Size_Finger:
                            this.zenrarenRadioButtonZhiwenCard.IsChecked = true;
                            break;
                        default:
                            break;
                    }
                }

                String i_enable_magcard_manual_input_num = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                // Only the exact text "3" turns manual input off. Null or any other value leaves
                // allowInputMemberNumber true, so the KeyUp filter stays inactive.
                if (i_enable_magcard_manual_input_num != null && i_enable_magcard_manual_input_num == "3")
                {
                    allowInputMemberNumber = false;
                }

                //判断签到送积分开关
                String memberSignInIsSned = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_signin_given_integral);
                // Only "1" turns sign-in points on. Null, "0" or anything else keeps them off.
                if (memberSignInIsSned == "1")
                {
                    isSignInGivenIntegral = true;
                }
            }
            catch (Exception exc)
            {
                // The inner exception's message is preferred when there is one, because it usually
                // names the real cause.
                string msg = (exc.InnerException == null) ? exc.Message : exc.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "会员签到的参数加载出错:" + msg, exc);
            }
        }

        /// <summary>
        /// 加载UI内容
        /// </summary>
        private void loadUIInfo()
        {
            // Blanks every member field so that nothing from a previous member remains when the
            // mode changes or the window opens.
            this.zenrarenTextBoxExMemberCode.Text = "";
            this.zenrarenTextBoxExMemberName.Text = "";
            this.zenrarenTextBoxExMemberNum.Text = "";
            this.TextBoxTotalMoney.Text = "";
            this.TextBoxMemType.Text = "";
            this.TextBoxJiFen.Text = "";
            this.TextBoxState.Text = "";
            this.TextBoxValidity.Text = "";

            // With model null, qdButton_Click refuses to sign in until updateUI accepts a member
            // again.
            model = null;
            this.zenrarenButtonExSearch.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 改变UI界面内容
        /// </summary>
        /// <param name="enable"></param>
        private void changeUIContent(FenteTia.Controls.Buttons.ZenrarenButtonSave enable)
        {
            // Clears the display, hides both action buttons and then shows only the one passed.
            // Null, as in fingerprint mode, leaves both hidden.
            loadUIInfo();
            this.zenrarenButtonExSearch.Visibility = Visibility.Hidden;
            this.zenrarenButtonExReadCard.Visibility = Visibility.Hidden;
            if (enable != null)
            {
                enable.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 刷新UI界面
        /// </summary>
        /// <param name="mDataModel"></param>
        private void updateUI(mem_data mDataModel)
        {
            //会员状态验证
            if (!MemberManager.Instance.checkMemberUseStatus(mDataModel))
            {
                // A member that fails the status check changes nothing, so the previously shown
                // member and model stay as they were.
                return;
            }

            model = mDataModel;
            this.zenrarenTextBoxExMemberCode.Text = mDataModel.v_no;
            this.zenrarenTextBoxExMemberName.Text = mDataModel.v_name;
            this.zenrarenTextBoxExMemberNum.Text = mDataModel.v_card_no;
            // The .Value reads expect f_total_money, f_total_jifen and i_card_status to hold
            // values. "n2" gives two decimals with group separators, so 1234.5 shows as 1,234.50
            // in an en-US culture.
            this.TextBoxTotalMoney.Text = mDataModel.f_total_money.Value.ToString("n2");
            this.TextBoxMemType.Text = mDataModel.v_hy_lx_name;
            this.TextBoxJiFen.Text = mDataModel.f_total_jifen.Value.ToString();
            this.TextBoxState.Text = MemberProfileManager.Instance.getCardStatusName(mDataModel.i_card_status.Value);
            // An i_qyyxq of 0 shows the long-term text. Any other value shows only the date part
            // of t_youxiao_time.
            this.TextBoxValidity.Text = mDataModel.i_qyyxq==0 ? "长期有效" : mDataModel.t_youxiao_time.Value.ToShortDateString();
            if (mDataModel.v_photo_data != null)
            {
                pictureBoxPhoto.Source = ImageSourceHelper.ByteArrayToBitmapImage(mDataModel.v_photo_data);
            }
            else
            {
                pictureBoxPhoto.Source = null;
            }

            // Loads this member's sign-in history and selects the last row. An empty list gives
            // index -1 and a null SelectedItem, so the scroll is skipped.
            zenrarenDataGrid.ItemsSource = IntegralManager.Instance.GetSignInRecordModelListByMemNo(mDataModel.v_no);
            zenrarenDataGrid.SelectedIndex = zenrarenDataGrid.Items.Count - 1;
            if (zenrarenDataGrid.SelectedItem != null)
            {
                zenrarenDataGrid.ScrollIntoView(zenrarenDataGrid.SelectedItem);
            }
        }

        /// <summary>
        /// 选择的时候都清空状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ICCardChosed(object sender, RoutedEventArgs e)
        {
            // IC mode shows only the read-card button and hides the search label and text box,
            // because the member comes from the card reader.
            changeUIContent(zenrarenButtonExReadCard);
            labelXSearchDescribe.Visibility = Visibility.Hidden;
            zenrarenTextBoxExSearch.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 请选择刷卡按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreditCardChosed(object sender, RoutedEventArgs e)
        {
            // Text mode shows the search button and text box and puts focus in the box, ready for
            // typing or a scanner.
            changeUIContent(zenrarenButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.GetFocus();
        }

        /// <summary>
        /// 选中指纹按钮的时候需要做的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZhiWenCardChosed(object sender, RoutedEventArgs e)
        {
            // Fingerprint mode shows no action button. A member can only arrive through the
            // verification callback, while the text box stays visible.
            changeUIContent(null);

            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;

            zenrarenTextBoxExSearch.Focus();
            zenrarenTextBoxExSearch.SelectAll();


            //打开指纹，采集数据
            List<string> fingerprintList = MemberProfileManager.Instance.getFingerMemberFingerList();
            // Verification starts only when at least one enrolled fingerprint exists. With a null
            // or empty list the device is never opened and no message is shown.
            if (fingerprintList != null && fingerprintList.Count > 0)
            {
                FingerReaderManager.FingerprintVerification(fingerprintList,
                    //指纹验证完毕后的回调函数
                    new FingerReaderManager.FingerprintVerificationCompleteDelegate(fingerprintVerificationComplete),
                    //设备打开结果的回调
                    new FingerReaderManager.FingerprintDeviceOpenDelegate(fingerprintDeviceOpen));
            }
        }

        /// <summary>
        /// 读取物理卡按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled for the whole read so it cannot be clicked again
            // mid-operation. Every exit path enables it again.
            zenrarenButtonExReadCard.IsEnabled = false;
            Boolean isReadSuccess = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!isReadSuccess)
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            // The card ID that the read leaves in MwrfCard.vipCardID is first passed to the web
            // query by card number. On a false result the method stops before any local lookup.
            if(!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, (int)MemberManager.ConditionalSale.cardNo, true))
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }
            
            mem_data memData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            
            //会员状态验证
            if (!MemberManager.Instance.checkMemberUseStatus(memData))
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            updateUI(memData);
            zenrarenButtonExReadCard.IsEnabled = true;
            // The operation log is written only after a successful read and display, using the
            // name and code just put on screen.
            string description = string.Format("操作员：{0}[{1}]点击了会员签到窗口的读卡按钮, {2}[{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, zenrarenTextBoxExMemberName.Text, zenrarenTextBoxExMemberCode.Text);
            SystemLogger.InsertLoggerToSystem(Constants.Operation, description);
        }

        /// <summary>
        /// 检索会员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cxxxButton_Click(object sender, RoutedEventArgs e)
        {
            // Text made only of spaces counts as empty.
            if (zenrarenTextBoxExSearch.Text.Trim().Length==0)
            {
                MessageBoxHelper.Show("请先输入查询方式!", "提示");
                return;
            }

            //20170113添加由条形码读取会员信息的方式
            bool bSelect = false;
            // searchMemberModel gets this window and sets bSelect by reference. When it comes back
            // true the method returns without touching the display or writing a log.
            mem_data memData = MemberManager.searchMemberModel(zenrarenTextBoxExSearch.Text.Trim(), this,ref bSelect);
            if(bSelect)
            {
                return;
            }
            // A member already marked as signed in today is refused outright here. qdButton_Click
            // instead asks whether to sign in again.
            if(memData != null && memData.i_sign_in == 1)
            {
                MessageBoxHelper.Show("今日该会员一已签到!", "提示");
                return;
            }

            // A member whose i_card_type is 1 is treated as not found, so null goes to updateUI.
            if (memData != null && memData.i_card_type == 1)
            {
                memData = null;
            }

            updateUI(memData);

            string description = string.Format("操作员：{0}[{1}]通过会员签到窗口的检索按钮来检索会员", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.Operation, description);
        }

        #region 指纹识别的回调
        /// <summary>
        /// 指纹验证后要做的处理 包括验证比对成功和验证不成功的情况 
        /// </summary>
        /// <param name="bVerificationSuccess"></param>
        /// <param name="strIdentifyFingerprintBase64">比对的时候提供的指纹图像base64 字符串</param>
        /// <param name="nIdentifyScore"></param>
        private void fingerprintVerificationComplete(Boolean bVerificationSuccess, String strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Dispatcher.Invoke runs the body on the window's UI thread, so the controls can be
            // used whichever thread the device manager calls back on.
            Dispatcher.Invoke(new Action(() =>
            {
                // A result that arrives after the operator has left fingerprint mode is dropped,
                // so it cannot overwrite another mode's display.
                if (zenrarenRadioButtonZhiwenCard.IsChecked == false)
                {
                    return;
                }
                String des = string.Format("指纹验证情况 {0} 得分{1}", bVerificationSuccess, nIdentifyScore); 
                LogHelper.WriteDebugLog(this.GetType(), des);

                if (bVerificationSuccess)
                {
                    //判断会员比对的数据
                    if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                    {
                        // Finds the member whose fingerprint matched. When one is found, the web
                        // query by card number must succeed before anything is shown. A null
                        // result still goes to updateUI.
                        mem_data zlMOdel = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                        if (zlMOdel != null)
                        {
                            if (!MemberManager.SelectWebMemberInfo(zlMOdel.v_card_no, (int)MemberManager.ConditionalSale.cardNo, true))
                            {
                                return;
                            }

                            // The member is reloaded by primary key after the web query, so the
                            // display uses the local record as it stands after that call.
                            zlMOdel = MemberProfileManager.Instance.getZLModel(zlMOdel.pk);
                        }
                        updateUI(zlMOdel);
                    }
                }
                else
                {
                    // Any failed verification shows the not-registered message. Device open errors
                    // are reported separately by fingerprintDeviceOpen.
                    MessageBoxHelper.Show("会员未被注册！", "提示");
                }

            }));
        }

        /// <summary>
        /// fingerprintDeviceOpen
        /// </summary>
        /// <param name="openCode"></param>
        private void fingerprintDeviceOpen(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Only a code other than DeviceOpenSuccess shows an error. Success is silent.
                if (openCode != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
                {
                    MessageBoxHelper.Error("指纹设备打开错误");
                }
            }));
        }
        #endregion

        /// <summary>
        /// 按键按下 调用此方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void zenrarenTextBoxExSearch_KeyUp(object sender, KeyEventArgs e)
        {
            // When manual typing is allowed, keys pass through untouched. Otherwise only rapid
            // input survives: a KeyUp more than 50 ms after the previous one empties the box. For
            // example, releases at 0 ms and 20 ms keep the text, and a release at 120 ms clears
            // it.
            if (allowInputMemberNumber)
            {
                return;
            }
            DateTime currentTime = DateTime.Now;
            TimeSpan timeSp = currentTime.Subtract(textBoxDate);
            if (timeSp.TotalMilliseconds > 50)
                this.zenrarenTextBoxExSearch.Text = "";
            // The timestamp moves on every key, so each gap is measured from the previous key and
            // not from the first one.
            textBoxDate = currentTime;
        }

        /// <summary>
        /// 会员签到事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void qdButton_Click(object sender, RoutedEventArgs e)
        {
            // A member must have been accepted by updateUI before any sign-in.
            if (model == null)
            {
                MessageBoxHelper.Show("请先选择会员!", "提示");
                return;
            }

            // A second sign-in on the same day is allowed only after the operator confirms.
            // Declining writes nothing.
            if (IntegralManager.Instance.IsSignInToday(model))
            {
                if (!MessageBoxHelper.Confirm("今日该会员一已签到！是否再次签到？", "提示"))
                    return;
            }

            // The amount is read on every click instead of being kept from load. It is used only
            // when points are on.
            string signInIntegralNum = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_signin_given_integral_amount);
            //新建今日签到记录
            mem_signin_record mData = new mem_signin_record();
            if (isSignInGivenIntegral)
            {
                // int.Parse needs integer text in the amount setting. For example, "5" awards 5
                // points.
                mData.i_integral = int.Parse(signInIntegralNum);
            }
            else
            {
                mData.i_integral = 0;
            }
            mData.i_operator_pk = PublicVariables.CurrentUser.pk;
            mData.t_create_time = DateTime.Now;
            mData.v_card_no = model.v_card_no;
            mData.v_hy_lx_name = model.v_hy_lx_name;
            mData.v_hy_lx_no = model.v_hy_lx_no;
            mData.v_hy_name = model.v_name;
            mData.v_hy_no = model.v_no;
            mData.v_operator_name = PublicVariables.CurrentUser.v_name;

            //修改会员本身的积分状态数据
            model.f_total_jifen +=  mData.i_integral;

            //积分数据
            mem_integral intR = new mem_integral();
            // The point entry copies the member and operator details and uses the same amount as
            // the sign-in record, so both always agree.
            intR.v_card_no = model.v_card_no;
            intR.v_hy_no = model.v_no;
            intR.v_hy_name = model.v_name;
            intR.v_hy_lx_name = model.v_hy_lx_name;
            intR.v_hy_lx_no = model.v_hy_lx_no;
            intR.i_kind = 7; // 签到（IntegralManager.getMemberIntegralOperatorTypeName：7 签到）
            intR.f_value = mData.i_integral;
            intR.i_operator_pk = PublicVariables.CurrentUser.pk;
            intR.v_operator_name = PublicVariables.CurrentUser.v_name;


            //调用Web接口修改积分状态
            if (!MemberManager.IsMemSignIn(model.v_card_no))
            {
                // The total was raised before the web calls, so the model passed to
                // IsUpdateMemberIntegral already carries it. Each failure takes the points off
                // again, for example 100 + 5 = 105 back to 100, and nothing is written locally.
                model.f_total_jifen -= mData.i_integral;
                return;
            }

            // Runs only after the web sign-in succeeded. If it fails, the total is put back, but
            // the web sign-in is not undone.
            if (!MemberManager.IsUpdateMemberIntegral(model,intR))
            {
                model.f_total_jifen -= mData.i_integral;
                return;
            }

            //会员签到
            IntegralManager.Instance.hyJfAdd(intR);

            //保存签到记录
            IntegralManager.Instance.AddSignInRecord(mData);

            // The member's new total is saved locally after the point entry and the sign-in
            // record, and then shown in the points box.
            MemberProfileManager.Instance.UpdateMemJiFen(model);
            TextBoxJiFen.Text = model.f_total_jifen.Value.ToString();
            // The message reports the awarded amount, which is 0 when points are off.
            MessageBoxHelper.Show(string.Format("会员签到成功，本次签到赠送积分数为{0}", mData.i_integral), "提示");

            string description = string.Format("操作员：{0}[{1}]对会员[{2}]进行了签到操作", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mData.v_hy_name);
            SystemLogger.InsertLoggerToSystem(Constants.Operation, description);

            //刷新签到列表
            zenrarenDataGrid.ItemsSource = IntegralManager.Instance.GetSignInRecordModelListByMemNo(mData.v_hy_no);
            // Reloads the history so the new record appears, then selects and scrolls to the last
            // row.
            zenrarenDataGrid.SelectedIndex = zenrarenDataGrid.Items.Count - 1;
            zenrarenDataGrid.ScrollIntoView(zenrarenDataGrid.SelectedItem);
        }

        /// <summary>
        /// 设置签到列表行的序号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzyDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the first record shows as 1 instead of its 0-based
            // index.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        #region 关闭窗口FREE指纹仪

        /// <summary>
        /// 关闭窗口（不做修改）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Closed(object sender, EventArgs e)
        {
            // Closing always releases the fingerprint delegates through FingerReaderManager,
            // whichever mode was active.
            FingerReaderManager.FreeFingerprintDelegate();
        }

        /// <summary>
        /// 会员刷卡成功50ms结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void zenrarenTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // The search event reuses the search-button logic. Both arguments are null because
            // that handler never reads them.
            cxxxButton_Click(null, null);
        }
        #endregion
    }
}
