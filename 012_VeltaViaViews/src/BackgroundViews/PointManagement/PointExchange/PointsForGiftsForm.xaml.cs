/*
 * Runs a points-for-gift redemption window: the operator finds a member by typed or scanned card
 * number, IC card or fingerprint, picks a gift, and saves a negative points record. Each lookup
 * path ends in bindSearchMemberData, which sets the shared m_modelMemberInfo and fills the
 * read-only fields, including the balance text that the gift selection handler later parses.
 * Saving needs a bound member and a selected gift. It lowers the balance in memory, updates the
 * member, adds the record, and then syncs, logs and optionally prints. Fingerprint callbacks
 * arrive through delegates and are marshalled onto the UI thread before they touch controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Common;
using QuaviNex.Device;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using QuaviNex.Log;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointExchange
{
    /// <summary>
    /// PointsForGiftsForm.xaml 的交互逻辑
    /// </summary>
    public partial class PointsForGiftsForm : WindowBase
    {
        private const int GiftsRedemptionKind = 6;                              // 礼品兑换积分类型

        /// <summary>
        /// The window sets itself as its own DataContext, so XAML bindings resolve against
        /// GiftsDataLists and SelecedGiftsData, and those setters raise OnPropertyChanged to
        /// refresh them.
        /// </summary>
        public PointsForGiftsForm()
        {
            InitializeComponent();
            m_modelMemberInfo = null;
            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tzxCheckBoxPrintVoucher.IsChecked = true;
            // Checking the magnetic-card radio runs its Checked handler, which reveals and focuses
            // the search box and resets the page, before the explicit PageReset below.
            tzxRadioButtonCiTiaoCard.IsChecked = true;
            PageReset();

            // A setting value of exactly "否" turns manual card entry off; a null value or any
            // other value leaves m_blStartScanInput at its default of true.
            string strBLSR = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            if (strBLSR != null && strBLSR == "否")
            {
                m_blStartScanInput = false;
            }
        }

        /// <summary>
        /// 电磁卡输入重置
        /// </summary>
        private void PageReset()
        {
            // Clearing the member first makes the SelectionChanged handler return early when
            // SelectedIndex is set to 0 below, so no balance parse runs on the emptied text box.
            m_modelMemberInfo = null;
            tzxTextBoxExMemberNo.Text = "";
            tzxTextBoxExPointType.Text = "";
            tzxTextBoxExSrcPointValue.Text = "";
            tzxTextBoxExOperator.Text = "";
            tzxTextBoxExOperationTime.Text = "";

            // The gift list is reloaded from IntegralManager on every reset, so each mode switch
            // shows the current gifts with the first one preselected.
            GiftsDataLists = IntegralManager.Instance.GetIntegralGiftsModelList();
            comboBoxGifts.SelectedIndex = 0;
        }

        private List<mem_manage_gift> giftsDataLists;
        public List<mem_manage_gift> GiftsDataLists
        {
            get { return giftsDataLists; }
            set
            {
                giftsDataLists = value;
                OnPropertyChanged("GiftsDataLists");
            }
        }

        private void tzxRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            // IC-card mode shows only the read-card button and hides the typed-search controls;
            // the null checks let this handler run even when those controls are null.
            searchButtonSelected(tzxButtonExReadCard);
            if (labelXSearchDescribe != null)
            {
                labelXSearchDescribe.Visibility = Visibility.Collapsed;
            }
            if (tzxTextBoxExSearch != null)
            {
                tzxTextBoxExSearch.Visibility = Visibility.Collapsed;
            }
            PageReset();
        }

        private void tzxRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            searchButtonSelected(tzxButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();
            PageReset();
        }

        /// <summary>
        /// 指纹卡号
        /// </summary>
        private void tzxRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
        {
            // Passing null hides both action buttons, because a fingerprint lookup is started by
            // the reader callback rather than by a button.
            searchButtonSelected(null);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();
            PageReset();

            //获取指纹仪中指纹列表
            List<string> fingerList = MemberProfileManager.Instance.getFingerMemberFingerList();
            // Verification starts only when the reader holds at least one enrolled fingerprint;
            // with an empty or null list the mode shows the search box and does nothing more.
            if (fingerList != null && fingerList.Count > 0)
            {
                FingerReaderManager.FingerprintVerification(fingerList, fingerVerification, DeviceOpen);
            }
        }

        /// <summary>
        /// 搜索按钮
        /// </summary>
        private void tzxButtonExSearch_OnSearch(object sender, SearchEventArgs e)
        {

            // Pressing search in the text box goes through the same path as clicking the button;
            // both arguments are null because the click handler reads neither.
            tzxButtonExSearch_Click(null, null);
        }

        /// <summary>
        /// 搜索会员
        /// </summary>
        private void tzxButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Any member locked by an earlier search is released before a new lookup, even if this
            // search fails validation, and is deselected with it so it cannot be saved unlocked.
            MemberLockManager.Instance.UnLockMemeber();
            m_modelMemberInfo = null;
            if (tzxTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Error("会员卡号或会员编号不能为空！", "提示");
                return;
            }
            bool blOutErr = false;
            mem_data model = MemberManager
                .searchMemberModel(tzxTextBoxExSearch.Text.Trim(), this, ref blOutErr);
            if (blOutErr)
            {
                return;
            }
            // Members with i_card_type 1 are treated as not found and are dropped here, before the
            // status check.
            if (model!=null&&model.i_card_type==1)
            {
                model = null;
            }
            if (model != null)
            {
                // 检查状态
                string vNo = model.v_no;
                string cardNo = model.v_card_no;
                // This is a status check for the points operation. A false result stops the search
                // without binding, with no member selected.
                bool blStatusResult = MemberLockManager.Instance.GetMemberStatus(vNo, cardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Recharge); //积分
                if (!blStatusResult)
                {
                    return;
                }
            }

            // A null model, from a failed lookup or a filtered card type, still reaches
            // bindSearchMemberData, whose first step is checkMemberUseStatus.
            bindSearchMemberData(model);
        }

        /// <summary>
        /// 指纹回调
        /// </summary>
        private void fingerVerification(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Dispatcher.Invoke blocks the reader's calling thread until the UI-thread handler
            // finishes, so the result is handled before the callback returns.
            this.Dispatcher.Invoke(new fingerVerificationDelegate(fingerVerificationDispatcher), new object[] { bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore });
        }


        private delegate void fingerVerificationDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

        /// <summary>
        /// 指纹回调
        /// </summary>
        private void fingerVerificationDispatcher(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            //避免影响电磁卡读取积分
            if (tzxRadioButtonZhiwenCard.IsChecked == false)
            {
                return;
            }

            String dbg = string.Format("读取指纹数据:{0},{1}", bVerificationSuccess, nIdentifyScore);
            LogHelper.WriteDebugLog(typeof(PointsForGiftsForm), dbg);

            if (bVerificationSuccess == false)
            {
                MessageBoxHelper.Error("指纹校验失败!", "提示");
                return;
            }

            // An empty or null fingerprint string ends handling silently, even when verification
            // reported success.
            if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
            {
                mem_data mem = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                if (mem != null)
                {
                    // The member found locally by fingerprint is refreshed from the web service by
                    // card number, then reloaded by pk so the bound copy holds the refreshed data.
                    bool isOk = MemberManager.SelectWebMemberInfo(mem.v_card_no, 1, true);
                    if (!isOk)
                    {
                        return;
                    }
                    mem = MemberProfileManager.Instance.getZLModel(mem.pk);
                }
                // This path binds the member without the GetMemberStatus check that the typed
                // search performs.
                bindSearchMemberData(mem);
            }

        }

        /// <summary>
        /// 指纹模块设备打开回调
        /// </summary>
        /// <param name="openCode"></param>
        private void DeviceOpen(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            this.Dispatcher.Invoke(new DeviceOpenDelegate(DeviceOpenDispatcher), new object[] { openCode });
        }

        private delegate void DeviceOpenDelegate(FingerReaderManager.FingerprintDeviceOpenCode openCode);

        /// <summary>
        /// 指纹模块设备打开回调
        /// </summary>
        /// <param name="openCode"></param>
        private void DeviceOpenDispatcher(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Any open code other than success gives only an informational notice; the
            // verification request made earlier is not retried.
            if (openCode != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                MessageBoxHelper.Information("未开启指纹模块设备!");
            }
        }

        /// <summary>
        /// 搜索按钮改变UI
        /// </summary>
        /// <param name="e"></param>
        private void searchButtonSelected(ZenrarenButtonSave e)
        {
            tzxButtonExSearch.Visibility = System.Windows.Visibility.Collapsed;
            tzxButtonExReadCard.Visibility = System.Windows.Visibility.Collapsed;
            if (e != null)
            {
                e.Visibility = System.Windows.Visibility.Visible;
            }
            // The typed text is kept only while magnetic-card mode is checked, so a card number
            // survives while that mode is active and is cleared when switching to IC or
            // fingerprint mode.
            if (tzxRadioButtonCiTiaoCard != null && tzxRadioButtonCiTiaoCard.IsChecked==false)
            {
                tzxTextBoxExSearch.Text = "";
            }
        }

        /// <summary>
        /// 搜索会员绑定界面
        /// </summary>
        /// <param name="model"></param>
        private void bindSearchMemberData(mem_data model)
        {
            // A member type that no longer exists blocks binding, which leaves m_modelMemberInfo
            // with whatever value it had before.
            if (!MemberManager.Instance.checkMemberUseStatus(model))
            {
                return;
            }
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(model.v_hy_lx_no);
            if (lxModel == null)
            {
                MessageBoxHelper.Error("该卡类型已经不存在！", "提示");
                return;
            }
            m_modelMemberInfo = model;
            tzxTextBoxExMemberNo.Text = m_modelMemberInfo.v_no;
            tzxTextBoxExPointType.Text = "现金积分";
            // This text box is the balance source for the gift selection handler, which parses it
            // with decimal.Parse, so it must hold the plain numeric total.
            tzxTextBoxExSrcPointValue.Text = m_modelMemberInfo.f_total_jifen.ToString();
            tzxTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            tzxTextBoxExOperationTime.Text = DateTime.Now.ToString("F");

            // Rerunning the selection handler recalculates the remaining points for the gift
            // already chosen, against the newly bound member's balance.
            comboBoxGifts_SelectionChanged(null, null);
        }

        /// <summary>
        /// 保存积分
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_modelMemberInfo == null)
            {
                MessageBoxHelper.Error("请选择会员！", "提示");
                return;
            }
            // SelectedIndex is -1 after the selection handler rejects a gift that costs more than
            // the balance, so that rejection also blocks saving here.
            if (comboBoxGifts.SelectedIndex == -1)
            {
                MessageBoxHelper.Error("请选择礼品类型！", "提示");
                return;
            }

            // The record stores the gift's cost as a negative value under kind
            // GiftsRedemptionKind, together with the gift's name and number and the operator's
            // identity.
            mem_integral hyJf = new mem_integral()
            {
                t_create_time = DateTime.Now,
                v_card_no = m_modelMemberInfo.v_card_no,
                v_hy_lx_name = m_modelMemberInfo.v_hy_lx_name,
                v_hy_lx_no = m_modelMemberInfo.v_hy_lx_no,
                v_hy_name = m_modelMemberInfo.v_name,
                v_hy_no = m_modelMemberInfo.v_no,
                v_operator_name = PublicVariables.CurrentUser.v_name,
                i_operator_pk = PublicVariables.CurrentUser.pk,
                i_kind = GiftsRedemptionKind,
                f_value = -this.SelecedGiftsData.f_integral,
                v_lp_name = SelecedGiftsData.v_name,
                v_lp_no = SelecedGiftsData.v_no,
            };
            // The member's balance is lowered in memory before the update call.
            // IsUpdateMemberIntegral receives the already-reduced total, and f_value is negative,
            // so adding it subtracts the gift's cost. If this call or hyJfAdd fails, the same
            // f_value is taken back off so a retry starts from the original total.
            m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen + hyJf.f_value;
            if (!MemberManager.IsUpdateMemberIntegral(m_modelMemberInfo,hyJf))
            {
                // Worked example: balance 500 and gift cost 120 give f_value -120, so the total
                // becomes 380 before the call; on failure 380 - (-120) restores 500.
                m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen - hyJf.f_value;
                return;
            }
            bool isOk = IntegralManager.Instance.hyJfAdd(hyJf);
            if (isOk)
            {
                // The web sync and the system log run only after both the member update and the
                // record insert have succeeded.
                WebServiceManager.Instance.UpdateBossMemberIntegral(hyJf.pk);
                MessageBoxHelper.Error("保存成功！", "提示");

                String dbg = String.Format("操作员【{0}{1}】操作礼品积分兑换, 礼品【{2}{3}】, 卡号:{4},会员姓名:{5}",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                    hyJf.v_lp_name, hyJf.v_lp_no, hyJf.v_card_no, hyJf.v_hy_name);
                SystemLogger.InsertLoggerToSystem("礼品积分兑换", dbg, 0);
            }
            else
            {
                m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen - hyJf.f_value;
                // The failure text mentions the network only when uploading is allowed.
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    MessageBoxHelper.Error("保存失败，请检查网络连接是否正常！", "提示");
                }
                else
                {
                    MessageBoxHelper.Error("保存失败！", "提示");
                }
                return;
            }

            // The locally stored points are written only after a successful insert; every failure
            // branch has already returned.
            MemberProfileManager.Instance.UpdateMemJiFen(m_modelMemberInfo);


            if (tzxCheckBoxPrintVoucher.IsChecked == true)
            {
                // The print job receives the record and the member, with the updated total, as
                // JSON under the keys "jfModel" and "m_modelMemberInfo".
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("jfModel", hyJf);
                param.Add("m_modelMemberInfo", m_modelMemberInfo);
                PrintManager.MemberIntegralOperationPrint(JsonHelper.ToJson(param));
            }
            // A successful save closes the window whether or not a voucher was printed.
            this.Close();
        }

        /// <summary>
        /// 读卡按钮
        /// </summary>
        private void tzxButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // A successful read leaves the card number in MwrfCard.vipCardID, which both the web
            // refresh and the local lookup below use.
            bool isOk = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!isOk)
            {
                return;
            }
            //先取会员信息
            if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
            {
                return;
            }
            mem_data model = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            bindSearchMemberData(model);
        }

        /// <summary>
        /// 礼品选择变动
        /// </summary>
        private void comboBoxGifts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_modelMemberInfo == null)
            {
                return;
            }
            // The index must fall inside the list: for example, with 3 gifts only indices 0 to 2
            // pass, because Count must be at least SelectedIndex + 1.
            if (comboBoxGifts.SelectedIndex >= 0 && GiftsDataLists.Count != 0
                && GiftsDataLists.Count >= comboBoxGifts.SelectedIndex + 1)
            {
                decimal srcValue = decimal.Parse(tzxTextBoxExSrcPointValue.Text);
                // Worked example: with a balance of 500, a 120-point gift shows 380 remaining; a
                // 600-point gift shows an error and clears the selection, and the resulting index
                // of -1 fails the range check on re-entry.
                if (SelecedGiftsData.f_integral > srcValue)
                {
                    MessageBoxHelper.Error("礼品兑换所需积分超过会员积分值！", "提示");
                    comboBoxGifts.SelectedIndex = -1;
                }
                else
                {
                    tzxDecimalTextBoxDestPointValue.Text = (srcValue - SelecedGiftsData.f_integral).ToString();
                }
            }
        }

        public mem_manage_gift SelecedGiftsData
        {
            get { return selecedGiftsData; }
            set
            {
                selecedGiftsData = value;
                OnPropertyChanged("SelecedGiftsData");
            }
        }
        /// <summary>
        /// SelecedGiftsData is the gift that both the affordability check and the save read for
        /// cost, name and number.
        /// </summary>
        public mem_manage_gift selecedGiftsData;

        private void buttonSetVoucher_Click(object sender, RoutedEventArgs e)
        {
            // The print settings window opens modally with this form as owner, so the form stays
            // blocked until that window closes.
            MemberPrintSettingWindow print = new MemberPrintSettingWindow();
            print.Owner = this;
            print.ShowDialog();
        }

        /// <summary>
        /// The bound member is set only by bindSearchMemberData and is cleared by PageReset and at
        /// the start of each typed search; save and the selection handler both require it to be
        /// non-null.
        /// </summary>
        public mem_data m_modelMemberInfo;

        private bool m_blStartScanInput = true;                                 // 是否允许手动输入卡号
        /// <summary>
        /// This time is updated on every key press in the search box and is read only when manual
        /// entry is off.
        /// </summary>
        private DateTime m_lastScanTime = DateTime.Now;                         // 上次扫描时间

        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When manual entry is allowed, keystrokes pass through untouched and the timing check
            // below never runs.
            if (m_blStartScanInput)
            {
                return;
            }

            DateTime curTime = DateTime.Now;
            // The box is cleared before the key lands, so a key more than 50 ms after the previous
            // one starts new text. Keys at 0, 20 and 35 ms build one number, while a key at 200 ms
            // first wipes it, so only fast input such as a scanner burst accumulates.
            if (curTime.Subtract(m_lastScanTime).TotalMilliseconds > 50) tzxTextBoxExSearch.Text = "";
            m_lastScanTime = curTime;
        }
    }
}
