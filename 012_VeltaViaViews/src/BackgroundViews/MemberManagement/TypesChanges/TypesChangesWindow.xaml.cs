/*
 * Runs a dialog that changes a member's type. The operator finds a member by one of three card
 * media, picks a target type in a child dialog, and saves. Every lookup path (IC card read, text
 * search, fingerprint match) ends in memSearchInfoToModel. That method validates the record and
 * stores it in _vipCardModel along with the original type number. button1_Click fills the target
 * type fields and _memberTypeModel, and SaveBtn_Click needs both. Saving may rewrite the IC card,
 * sets the card status and type, and pushes the change to the web service when upload is allowed.
 * It then updates the local database and records a type alteration and a system log.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.TypesChanges
{
    /// <summary>
    /// TypesChangesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TypesChangesWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 会员卡信息实体类
        /// </summary>
        private GarviTro.mem_data _vipCardModel = null;
        /// <summary>
        /// 原会员类型编码
        /// </summary>
        string _strOldMemberTypeNo = null;
        /// <summary>
        /// 充值卡介质
        /// </summary>
        int _rechargeCardMediumNo = 0;
        /// <summary>
        /// 是否允许手输
        /// </summary>
        bool _enableInputManually = true;

        /// <summary>
        /// Target member type looked up in button1_Click; SaveBtn_Click reads its i_card_type to
        /// set the member's new card type and status.
        /// </summary>
        GarviTro.mem_type _memberTypeModel = null;

        /// <summary>
        /// 时间间隔
        /// </summary>
        DateTime _lastDateTimeFlag = DateTime.Now;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TypesChangesWindow()
        {
            InitializeComponent();

            // Fixed-size dialog with the base window's maximize and minimize buttons hidden.
            this.ResizeMode = ResizeMode.NoResize;

            this.ShowMaximize = false;
            this.ShowMin = false;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitControl_Loaded(object sender, RoutedEventArgs e)
        {
            //读取充值卡介质类型
            initCardMedium();
            // The target type fields start empty, so SaveBtn_Click refuses to save until a type is
            // chosen through button1_Click.
            this.zenrarenTextBoxExChangedMemberNo.Text = "";
            this.zenrarenTextBoxExChangedMemberType.Text = "";
        }

        /// <summary>
        /// 读取充值卡介质类型
        /// </summary>
        private void initCardMedium()
        {
            //更新会员管理类参数设置
            ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            //充值卡介质
            string rechargeCardMedium = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_chongzhi_card_medium);

            // A missing setting leaves _rechargeCardMediumNo at 0 and checks no radio button here;
            // Convert.ToInt32 throws on a non-numeric value.
            if (null != rechargeCardMedium)
            {
                this._rechargeCardMediumNo = Convert.ToInt32(rechargeCardMedium);
                // Values 0, 1 and 2 check the CiTiao, IC and Zhiwen radio buttons, whose Checked
                // handlers then switch the lookup controls; any other value checks none.
                switch (this._rechargeCardMediumNo)
                {
                    case 0:
                        this.zenrarenRadioButtonCiTiaoCard.IsChecked = true;
                        break;
                    case 1:
                        this.zenrarenRadioButtonICCard.IsChecked = true;
                        break;
                    case 2:
                        this.zenrarenRadioButtonZhiwenCard.IsChecked = true;
                        break;
                }
            }
            //是否允许手录会员卡号
            string enableMagCardManualInputNum = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            // Manual entry is turned off only when the setting equals that table string;
            // _enableInputManually then drives the timing filter in
            // zenrarenTextBoxExSearch_KeyDown_1.
            if (null != enableMagCardManualInputNum && enableMagCardManualInputNum == StringTable.Get(3482))
            {
                this._enableInputManually = false;
            }
        }

        /// <summary>
        /// Resets the displayed member fields and the search box; _vipCardModel is left as it was.
        /// </summary>
        private void clearmembersearchinfo()
        {
            //会员信息
            this.zenrarenTextBoxExMemberCode.Text = "";
            this.zenrarenTextBoxExMemberName.Text = "";
            this.zenrarenTextBoxExMemberNum.Text = "";
            this.zenrarenTextBoxExMemberType.Text = "";
            this.zenrarenTextBoxExMemberYuEr.Text = StringTable.Get(23226);
            this.zenrarenTextBoxExMemberJiFen.Text = StringTable.Get(23226);
            this.zenrarenTextBoxExSearch.Text = "";
        }

        /// <summary>
        /// 读卡按钮事件
        /// </summary>
        private void ZenrarenButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            //读取卡片，更新会员信息
            bool bReadInfoFromICCard = VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(true, true);
            // A failed read stops here, keeping any member loaded earlier.
            if (!bReadInfoFromICCard)
            {
                //会员卡读取失败
                return;
            }
            //需要读取网络数据库
            if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true))
            {
                //用户取消下载
                return;
            }

            // After the web lookup for the card ID that ReadInfoFromICCard left in
            // MwrfCard.vipCardID, the record is loaded locally by that card number; a null result
            // is reported by memSearchInfoToModel.
            GarviTro.mem_data qModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);

            memSearchInfoToModel(qModel);
        }

        /// <summary>
        /// 保存按钮事件
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // A member must first be loaded by one of the lookup paths.
            if (null == _vipCardModel)
            {
                MessageBoxHelper.ShowWarning(StringTable.Get(270940), StringTable.Get(2122));
                return;
            }
            // Passed by ref, so the call can replace _vipCardModel; a false result aborts without
            // a message from this method.
            if (!VeltaVia.Modules.MemberManager.MemberManager.IsWebMemberInfo(ref _vipCardModel))
                return;

            // Both target fields are filled only by button1_Click, so passing this check also
            // means _memberTypeModel was looked up there.
            if (!(this.zenrarenTextBoxExChangedMemberNo.Text != null && this.zenrarenTextBoxExChangedMemberNo.Text.Length > 0 && this.zenrarenTextBoxExChangedMemberType.Text != null && this.zenrarenTextBoxExChangedMemberType.Text.Length > 0))
            {
                MessageBoxHelper.ShowTip(StringTable.Get(270996), StringTable.Get(2122));
                return;
            }
            // Saving proceeds only when both the number and the name differ from the member's
            // current type. Example: current type A with name X, chosen A with name Y, skips
            // saving and falls through to clear and close.
            if (_vipCardModel!=null && this.zenrarenTextBoxExChangedMemberNo.Text != _vipCardModel.v_hy_lx_no && this.zenrarenTextBoxExChangedMemberType.Text != _vipCardModel.v_hy_lx_name)
            {
                //弹出提示框
                string sigContent = string.Format(StringTable.Get(271042), _vipCardModel.v_hy_lx_name, this.zenrarenTextBoxExChangedMemberType.Text);
                // Declining the confirmation returns with the window still open.
                if (!MessageBoxHelper.ShowConfirm(sigContent, StringTable.Get(2122)))
                {
                    return;
                }
                else
                {
                    // IC cards are rewritten before any data changes, and the other two media have
                    // nothing to write. If no radio is checked the flag stays false, so nothing is
                    // saved but the window still closes.
                    bool isWriteSucessfulToICCard = false;
                    //更新卡片信息
                    if (this.zenrarenRadioButtonICCard.IsChecked.GetValueOrDefault())
                    {
                        // The new type name goes into the shared MwrfCard state, which
                        // WriteInfoToICCard writes to the card.
                        QuaviNex.Device.MwrfCard.vipCardTypeName = this.zenrarenTextBoxExChangedMemberType.Text;

                        isWriteSucessfulToICCard = VeltaVia.Modules.DeviceInterface.ICCardFunction.WriteInfoToICCard();
                    }
                    else if (this.zenrarenRadioButtonCiTiaoCard.IsChecked.GetValueOrDefault())
                    {
                        isWriteSucessfulToICCard = true;
                    }
                    else if (zenrarenRadioButtonZhiwenCard.IsChecked.GetValueOrDefault())
                    {
                        isWriteSucessfulToICCard = true;
                    }
                    if (isWriteSucessfulToICCard)
                    {
                        GarviTro.mem_type_alteration typeAlteration;
                        // Rules checked in order. A status-0 member whose old card type is 1,
                        // moving to a type other than 1, gets status 1. Otherwise a member whose
                        // old card type is 0, moving to type 1, gets status 0. Example: status 0,
                        // old type 1, target type 2 gives status 1. Other combinations keep the
                        // status.
                        if (_vipCardModel.i_card_status == 0 && _vipCardModel.i_card_type.GetValueOrDefault() == 1 && _memberTypeModel.i_card_type.GetValueOrDefault() != 1)
                        {
                            //原先会员是禁用，并且目标会员类型不是磁条卡类别，也不是非卡会员 则把禁用状态改成正常
                            _vipCardModel.i_card_status = 1;
                        }
                        else if (_vipCardModel.i_card_type == 0 && _memberTypeModel.i_card_type.GetValueOrDefault()==1)
                        {
                            //原先卡会员禁用，目标会员类型是非卡会员，则刚把会员禁用状态更改为正常禁用状态
                            _vipCardModel.i_card_status = 0;
                        }
                        // Copied only after the status rules, because they compare the old card
                        // type with the target's.
                        _vipCardModel.i_card_type = _memberTypeModel.i_card_type;
                        _vipCardModel.v_hy_lx_no = this.zenrarenTextBoxExChangedMemberNo.Text;
                        _vipCardModel.v_hy_lx_name = this.zenrarenTextBoxExChangedMemberType.Text;

                        //检查网络是否可以上传
                        if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload())
                        {
                            string strMessage = "";

                            // An upload failure shows the service message and returns before the
                            // local database update, leaving the window open.
                            if (!ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateMemberProfileType(_vipCardModel.v_no, _vipCardModel.v_hy_lx_no, ref strMessage))
                            {
                                MessageBoxHelper.ShowTip(strMessage, StringTable.Get(2122));
                                return;
                            }
                        }

                        //本地数据库更新
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemInfo(_vipCardModel);

                        // Runs after the local update and is keyed by card number rather than
                        // member number.
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossWebMemberInfo(_vipCardModel.v_card_no);

                        //记录类型发生变化
                        typeAlteration = new GarviTro.mem_type_alteration();
                        // The alteration row pairs the type number captured in
                        // memSearchInfoToModel with the new one, plus the current operator and
                        // time.
                        typeAlteration.v_hy_no = _vipCardModel.v_no;
                        typeAlteration.v_orignal_type_no = _strOldMemberTypeNo;
                        typeAlteration.v_dest_type_no = _vipCardModel.v_hy_lx_no;
                        typeAlteration.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                        typeAlteration.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                        typeAlteration.t_time = DateTime.Now;
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.hyLxbgAdd(typeAlteration);

                        MessageBoxHelper.ShowTip(StringTable.Get(271100), StringTable.Get(2122));
                        //write log
                        string strSystemLog = string.Format(StringTable.Get(271120), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, _vipCardModel.v_no, this.zenrarenTextBoxExChangedMemberType.Text);
                        // System log entry under the category from StringTable, with the operator,
                        // the member number and the new type name.
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(StringTable.Get(270720), strSystemLog, 0);
                    }
                }
            }
            // Reached after a save, after a skipped save when the type is unchanged, and after a
            // failed card write; each of these closes the window.
            clearmembersearchinfo();
            this.Close();
        }

        /// <summary>
        /// 选择按钮事件
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the chooser closes; its selected number and name are copied
            // afterwards however it was closed.
            SelectMemberTypeWindow selectMemberWindow = new SelectMemberTypeWindow();
            selectMemberWindow.Owner = this;
            selectMemberWindow.ShowDialog();
            this.zenrarenTextBoxExChangedMemberNo.Text = selectMemberWindow.m_strSelectMemberTypeNo;
            this.zenrarenTextBoxExChangedMemberType.Text = selectMemberWindow.m_strSelectMemberTypeName;

            // Looked up by the same number shown in the target field, keeping the field and
            // _memberTypeModel in step for SaveBtn_Click.
            this._memberTypeModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(selectMemberWindow.m_strSelectMemberTypeNo);
        }

        private void zenrarenRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            // For IC cards only the read-card button is shown, and the search label and box are
            // hidden.
            disableSearchButton(zenrarenButtonExReadCard);

            // The null checks let this handler run even when these elements are not yet assigned.
            if (null != labelXSearchDescribe)
            {
                this.labelXSearchDescribe.Visibility = Visibility.Collapsed;
            }
            if (null != zenrarenTextBoxExSearch)
            {
                this.zenrarenTextBoxExSearch.Visibility = Visibility.Collapsed;
            }
            clearmembersearchinfo();
        }

        private void zenrarenRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the search button and focuses the search box with its text selected, so new
            // input replaces old.
            disableSearchButton(zenrarenButtonExSearch);
            this.labelXSearchDescribe.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Focus();
            zenrarenTextBoxExSearch.SelectAll();

            clearmembersearchinfo();
        }

        private void zenrarenRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
        {
            // No button is shown for fingerprints: verification starts right away against the
            // enrolled fingerprint list.
            disableSearchButton(null);

            this.labelXSearchDescribe.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Focus();
            this.zenrarenTextBoxExSearch.SelectAll();
            clearmembersearchinfo();

            //读取指纹信息
            List<string> fingerList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getFingerMemberFingerList();
            // With no enrolled fingerprints, verification never starts and no member can be found
            // this way.
            if (null != fingerList && fingerList.Count > 0)
            {
                //进行指纹识别
                VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintVerification(fingerList, OnFingerprintVerificationComplete, OnFingerprintDeviceOpen);
            }
        }

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        private void zenrarenButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty and only triggers a warning.
            if (this.zenrarenTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowWarning(StringTable.Get(75826), StringTable.Get(2122));
            }
            else
            {
                bool isCancelSearch = false;
                GarviTro.mem_data searchValue = VeltaVia.Modules.MemberManager.MemberManager.searchMemberModel(this.zenrarenTextBoxExSearch.Text.Trim(), this, ref isCancelSearch);
                // A cancelled search leaves the form unchanged.
                if (isCancelSearch)
                {
                    return;
                }
                // Members with card type 1 are dropped, so memSearchInfoToModel reports them as
                // not found.
                if (null !=searchValue && searchValue.i_card_type==1) //不查询无卡会员
                {
                    searchValue = null;
                }
                memSearchInfoToModel(searchValue);
            }
        }

        /// <summary>
        /// 指纹认证完成事件
        /// </summary>
        /// <param name="bVerificationSuccess">是否验证成功</param>
        /// <param name="strIdentifyFingerprintBase64">识别的指纹字符串</param>
        /// <param name="nIdentifyScore">识别得分</param>
        void OnFingerprintVerificationComplete(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            //更新UI，需要使用Dispatcher
            this.Dispatcher.Invoke(new FingerprintVerificationCompleteInvoker(OnFingerprintVerificationCompleteDelegate), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }

        /// <summary>
        /// The device callbacks are marshalled through Dispatcher.Invoke with these delegate types;
        /// Invoke blocks the calling thread until the UI thread has run the handler.
        /// </summary>
        private delegate void FingerprintVerificationCompleteInvoker(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        private void OnFingerprintVerificationCompleteDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // A result arriving after the operator switched to another medium is ignored.
            if (this.zenrarenRadioButtonZhiwenCard.IsChecked == false)
            {
                return;
            }
            string strShowText = string.Format(StringTable.Get(262762), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(TypesChangesWindow), strShowText);
            if (bVerificationSuccess)
            {
                //查询用户是否存在
                if (null != strIdentifyFingerprintBase64 && strIdentifyFingerprintBase64.Length > 0)
                {
                    // A null match skips the web lookup and reaches memSearchInfoToModel, which
                    // reports it as not found; an empty identified string does nothing at all.
                    GarviTro.mem_data memModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                    if (null != memModel)
                    {
                        if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(memModel.v_card_no, 1, true))
                        {
                            return;
                        }

                        // Reloaded by primary key after the web lookup, so the form shows the
                        // record as it stands after that call.
                        memModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(memModel.pk);
                    }
                    memSearchInfoToModel(memModel);
                }
            }
            else
            {
                MessageBoxHelper.ShowWarning(StringTable.Get(263016), StringTable.Get(2122));
            }
        }

        /// <summary>
        /// 指纹仪打开指纹仪完成事件
        /// </summary>
        /// <param name="openCode">打开指纹仪结果</param>
        void OnFingerprintDeviceOpen(VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            //更新UI，需要使用Dispatcher
            this.Dispatcher.Invoke(new FingerprintDeviceOpenInvoker(OnFingerprintDeviceOpenDelegate), openCode);
        }

        private delegate void FingerprintDeviceOpenInvoker(VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode openCode);
        private void OnFingerprintDeviceOpenDelegate(VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Any code other than success shows an error; success needs no action because the
            // verification callback handles the result.
            switch (openCode)
            {
                case VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess:
                    break;
                default:
                    //提示指纹仪打开失败
                    MessageBoxHelper.ShowError(StringTable.Get(73288));
                    break;
            }
        }

        /// <summary>
        /// 取消无关按钮焦点
        /// </summary>
        private void disableSearchButton(FenteTia.Controls.Buttons.ZenrarenButtonSave btnExactLet)
        {
            //取消查询对应的所有按钮
            this.zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
            this.zenrarenButtonExReadCard.Visibility = Visibility.Collapsed;
            // Passing null leaves both lookup buttons hidden, as the fingerprint medium does.
            if (null != btnExactLet)
            {
                btnExactLet.Visibility = Visibility.Visible;
            }
            // The search text is kept only while the CiTiao radio is checked, so switching to IC
            // or fingerprint empties it.
            if (null != zenrarenRadioButtonCiTiaoCard && this.zenrarenRadioButtonCiTiaoCard.IsChecked == false)
            {
                this.zenrarenTextBoxExSearch.Text = "";
            }
        }

        /// <summary>
        /// 查询完成后，将信息显示在界面上
        /// </summary>
        private void memSearchInfoToModel(GarviTro.mem_data model)
        {
            // Null and deleted records give the same not-found warning.
            if (null==model||model.i_delete.GetValueOrDefault()==1)
            {
                MessageBoxHelper.ShowWarning(StringTable.Get(271218), StringTable.Get(2122));
            }
            else if (model.i_web_shop.GetValueOrDefault() == 1)
            {
                MessageBoxHelper.ShowWarning(StringTable.Get(271248), StringTable.Get(2122));
            }
            else
            {
                //判断会员状态
                if (!VeltaVia.Modules.MemberManager.MemberManager.Instance.checkMemberUseStatus(model))
                {
                    // A member rejected by checkMemberUseStatus leaves the earlier _vipCardModel
                    // and displayed fields untouched.
                    return;
                }

                this._vipCardModel = model;
                this.zenrarenTextBoxExMemberCode.Text = model.v_no;
                this.zenrarenTextBoxExMemberName.Text = model.v_name;
                this.zenrarenTextBoxExMemberNum.Text = model.v_card_no;
                this.zenrarenTextBoxExMemberType.Text = model.v_hy_lx_name;
                //账户余额
                this.zenrarenTextBoxExMemberYuEr.Text = (null == model.f_total_money) ? StringTable.Get(23226) : model.f_total_money.Value.ToString(StringTable.Get(23226));
                //账户积分
                this.zenrarenTextBoxExMemberJiFen.Text = (null == model.f_total_jifen) ? StringTable.Get(23226) : model.f_total_jifen.Value.ToString(StringTable.Get(23226));

                // Captured here so the alteration record in SaveBtn_Click holds the type before
                // the change.
                this._strOldMemberTypeNo = _vipCardModel.v_hy_lx_no;
            }
        }

        /// <summary>
        /// 窗口退出时的事件
        /// </summary>
        private void Window_Closed_1(object sender, EventArgs e)
        {
            // Releases the fingerprint callbacks registered by the Zhiwen radio handler when the
            // window closes.
            VeltaVia.Modules.DeviceInterface.FingerReaderManager.FreeFingerprintDelegate();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void zenrarenTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // The search event reuses the button handler, which ignores its arguments, so passing
            // null is enough.
            this.zenrarenButtonExSearch_Click(null, null);
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        private void zenrarenTextBoxExSearch_KeyDown_1(object sender, KeyEventArgs e)
        {
            //是否允许手输
            if (this._enableInputManually)
            {
                // With manual entry allowed, no timing filter applies.
                return;
            }
            DateTime tempTime = DateTime.Now;
            // With manual entry off, a gap of more than 50 ms since the previous key empties the
            // box, so only fast bursts accumulate. Example: keys at 0, 20 and 40 ms build one
            // string, and a key 200 ms later starts over.
            if (tempTime.Subtract(this._lastDateTimeFlag).TotalMilliseconds > 50)
            {
                zenrarenTextBoxExSearch.Text = "";
            }
            _lastDateTimeFlag = tempTime;
        }
    }
}
