/*
 * A WPF window that trades a member's points for units of a voucher. A member is picked by one of
 * three routes, each selected by a radio button: a typed or scanned search, an IC card read, or a
 * fingerprint match. Every route ends in ReadCardSuccess, which stores the member in
 * m_modelMemberInfo and fills the read-only fields. The cost shown is recomputed from the chosen
 * voucher's points-per-unit rate and the unit count entered. On save, the voucher grant goes
 * online first, then the point deduction and its log, then the local voucher rows and totals, and
 * finally an optional printout before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Template;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using QuaviNex.Device;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointExchange
{
    /// <summary>
    /// PointsForCouponForm.xaml 的交互逻辑
    /// </summary>
    public partial class PointsForCouponForm : WindowBase
    {
        /// <summary>
        /// Used with Dispatcher.Invoke so the fingerprint reader's callbacks run on the window's
        /// dispatcher thread, where the controls can be touched.
        /// </summary>
        private delegate void FingerprintDeviceOpenDelegate(FingerReaderManager.FingerprintDeviceOpenCode openCode);
        private delegate void FingerprintVerificationCompleteDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

        #region 属性
        /// <summary>
        /// Backing list for the voucher combo box, reloaded by InitCouponGift; the setter raises
        /// change notification so bindings see a new list.
        /// </summary>
        private List<base_cashier_way> couponDataLists;
        public List<base_cashier_way> CouponDataLists
        {
            get
            {
                return couponDataLists;
            }
            set
            {
                couponDataLists = value;
                OnPropertyChanged("CouponDataLists");
            }
        }

        /// <summary>
        /// Holds the voucher whose f_integral_exchange rate and identifiers the cost and save code
        /// read.
        /// </summary>
        public base_cashier_way selecedCouponData;
        public base_cashier_way SelecedCouponData
        {
            get
            {
                return selecedCouponData;
            }
            set
            {
                selecedCouponData = value;
                OnPropertyChanged("SelecedCouponData");
            }
        }
        #endregion

        #region  全局变量
        /// <summary>
        /// Null means no member is selected; save refuses to run and both cost recalculations do
        /// nothing while it is null.
        /// </summary>
        public mem_data m_modelMemberInfo = null;
        #endregion
        /// <summary>
        /// Stays true unless the manual-input setting reads "0"; while false, the search box's
        /// key-speed check is active.
        /// </summary>
        bool inputStatu = true;
        /// <summary>
        /// Time of the previous key press in the search box, seeded at construction.
        /// </summary>
        DateTime time;
        public PointsForCouponForm()
        {
            time = DateTime.Now;
            InitializeComponent();

            this.DataContext = this;
        }

        #region 事件
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Checking the magnetic stripe button runs its Checked handler, which shows the search
            // box and resets the form before InitCouponGift runs again below.
            this.tzxCheckBoxPrintVoucher.IsChecked = true;

            tzxRadioButtonCiTiaoCard.IsChecked = true;  //默认磁条卡按钮选中
            InitCouponGift();

            // Only the exact value "0" turns manual input off; a missing setting or any other
            // value leaves inputStatu true.
            string configValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            if (null != configValue && configValue == "0")
            {
                inputStatu = false;
            }
        }

        private void InitCouponGift()
        {
            // Clears the selected member and every displayed field, so switching mode always
            // discards a member found by another route.
            m_modelMemberInfo = null;
            this.tzxTextBoxExMemberNo.Text = "";
            this.tzxTextBoxExPointType.Text = "";
            this.tzxTextBoxExSrcPointValue.Text = "";
            this.tzxTextBoxExOperator.Text = "";
            this.tzxTextBoxExOperationTime.Text = "";

            // Only cashier ways flagged with i_mem_integral_exchange equal to 1 are offered as
            // vouchers, and the first one is preselected.
            this.CouponDataLists = CashierWayManager.Instance.GetCashierWayModelList().Where(e => e.i_mem_integral_exchange == 1).ToList();
            this.comboBoxGifts.ItemsSource = CouponDataLists;
            this.comboBoxGifts.SelectedIndex = 0;
        }

        private void tzxRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            // The IC route hides the search box and shows only the read-card button.
            ChangeActionButtonShown(tzxButtonExReadCard);

            // The null checks let this handler run even if these controls have not been created
            // yet.
            if (null != labelXSearchDescribe)
            {
                labelXSearchDescribe.Visibility = Visibility.Hidden;
            }
            if (null != tzxTextBoxExSearch)
            {
                tzxTextBoxExSearch.Visibility = Visibility.Hidden;
            }
            InitCouponGift();
        }

        private void tzxRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            ChangeActionButtonShown(tzxButtonExSearch);

            labelXSearchDescribe.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();
            InitCouponGift();
        }

        private void tzxRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
        {
            // Passing null hides both action buttons; the fingerprint route is driven only by the
            // reader callbacks.
            ChangeActionButtonShown(null);

            labelXSearchDescribe.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Visibility = Visibility.Visible;
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();
            InitCouponGift();

            // Verification starts only when at least one enrolled fingerprint exists; otherwise
            // the reader is never opened.
            List<string> fingerIdentifyFeatureDataList = MemberProfileManager.Instance.getFingerMemberFingerList();
            if (null != fingerIdentifyFeatureDataList&&fingerIdentifyFeatureDataList.Count>0)
            {
                VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintVerification(fingerIdentifyFeatureDataList, FingerprintVerificationComplete, FingerprintDeviceOpen);
            }
        }

        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Pressing search in the box runs the same path as the search button.
            tzxButtonExSearch_Click(null, null);
        }

        private void tzxButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Any member lock held from an earlier search is released first, so a new search never
            // keeps two members locked; the previous member is deselected with it, so a search
            // that stops below cannot leave an unlocked member to exchange for.
            MemberLockManager.Instance.UnLockMemeber();
            m_modelMemberInfo = null;
            // An empty or whitespace-only entry stops here with a warning.
            if (tzxTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.TzxInformation("请输入条码查询内容!", "警告");
                return;
            }

            bool bIsHaveMemAccout = false;
            // searchMemberModel can set the ref flag; when it comes back true the handler returns
            // without selecting anyone.
            mem_data memberModel = MemberManager.searchMemberModel(tzxTextBoxExSearch.Text.Trim(), this, ref bIsHaveMemAccout);

            if (bIsHaveMemAccout) return;   //是否查到会员信息
            // A member whose card type is EKALX_SD is discarded, as the inline note says.
            if (null != memberModel && (memberModel.i_card_type == (int)QuaviNex.ZenrarenMemLocalServiceProxy.EMemCardType.EKALX_SD))
            {
                memberModel = null;    //查询时去掉闪店卡
            }
            if (null != memberModel)
            {
                string memberNo = memberModel.v_no;
                string cardNo = memberModel.v_card_no;
                // The member is locked for coupon operation; when the lock is refused the search
                // stops with no member selected.
                bool bStatu = MemberLockManager.Instance.GetMemberStatus(memberNo, cardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Other);
                if (!bStatu)
                {
                    return;
                }
            }
            ReadCardSuccess(memberModel);
        }
        private void FingerprintVerificationComplete(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // The delegate's own parameters e and n feed only the debug log; the checks below read
            // the outer method's arguments.
            this.Dispatcher.Invoke(new FingerprintVerificationCompleteDelegate(delegate (bool e, string i, int n)
            {
                // A result arriving after the operator has left fingerprint mode is ignored.
                if (tzxRadioButtonZhiwenCard.IsChecked == false) return;
                string logData = string.Format("联邦指纹验证数据---是否成功{0}，分数{1}", e, n);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(PointsForCouponForm), logData);
                if (bVerificationSuccess)
                {
                    // A successful match with no fingerprint data selects nobody and shows no
                    // message.
                    if (null != strIdentifyFingerprintBase64 && strIdentifyFingerprintBase64.Length > 0)
                    {
                        mem_data memberModel = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                        if (null != memberModel)
                        {   //若是回执结果成功保存成功则查询会员信息
                            // The matched member's card number goes through SelectWebMemberInfo;
                            // on failure the match is dropped, and on success the member is
                            // reloaded locally by pk.
                            if (!MemberManager.SelectWebMemberInfo(memberModel.v_card_no, (int)MemberManager.ConditionalSale.cardNo, true))
                            {
                                return;
                            }
                            memberModel = MemberProfileManager.Instance.getZLModel(memberModel.pk);
                        }

                        ReadCardSuccess(memberModel);
                    }
                }
                else
                {
                    MessageBoxHelper.TzxInformation("指纹验证未通过!", "警告");
                }
            }), new object[] { bVerificationSuccess , strIdentifyFingerprintBase64, nIdentifyScore });
        }

        private void FingerprintDeviceOpen(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            this.Dispatcher.Invoke(new FingerprintDeviceOpenDelegate(delegate (FingerReaderManager.FingerprintDeviceOpenCode e)
            {
                // Only a failed device open produces a message; success is silent.
                if (e != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
                {
                    MessageBoxHelper.TzxInformation("指纹设备初始化失败，请更换键盘接口!");
                }
            }), new object[] { openCode });
        }

        /// <summary>
        /// 状态按钮
        /// </summary>
        /// <param name="sender"></param>
        private void ChangeActionButtonShown(ZenrarenButtonSave sender)
        {
            // Both action buttons are hidden first, so at most one is visible afterwards.
            tzxButtonExSearch.Visibility = Visibility.Hidden;
            tzxButtonExReadCard.Visibility = Visibility.Hidden;

            if (null != sender)
            {
                sender.Visibility = Visibility.Visible;
            }

            // Leaving a non-stripe mode clears the search text; the null check covers calls made
            // before the stripe button exists.
            if (tzxRadioButtonCiTiaoCard != null && tzxRadioButtonCiTiaoCard.IsChecked == false)
            {
                tzxTextBoxExSearch.Text = "";
            }
        }

        /// <summary>
        /// 读卡成功
        /// </summary>
        /// <param name="memberModel"></param>
        private void ReadCardSuccess(mem_data memberModel)
        {
            // Members for whom checkMemberUseStatus returns false, or whose type number finds no
            // mem_type, are rejected and the previous selection is left cleared.
            if (!MemberManager.Instance.checkMemberUseStatus(memberModel))
            {    //只有启用的时候才能进行会员积分管理
                return;
            }
            mem_type m_modelMemberLx = MemberProfileManager.Instance.getLxModel(memberModel.v_hy_lx_no);
            if (null == m_modelMemberLx)
            {
                MessageBoxHelper.TzxInformation("未分配会员类型!", "警告");
                return;
            }
            m_modelMemberInfo = memberModel;
            this.tzxTextBoxExMemberNo.Text = m_modelMemberInfo.v_no;
            this.tzxTextBoxExPointType.Text = "通用积分";
            // The displayed point total is what comboBoxGifts_SelectionChanged later parses back
            // to compute the remaining points.
            this.tzxTextBoxExSrcPointValue.Text = m_modelMemberInfo.f_total_jifen.ToString();
            this.tzxTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            this.tzxTextBoxExOperationTime.Text = DateTime.Now.ToString("yyyy-MM-dd");

            // Recomputes the remaining points for the newly selected member with the voucher and
            // unit count already on screen.
            comboBoxGifts_SelectionChanged(null, null);
        }

        /// <summary>
        /// 确认使用优惠券赠送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: member selected, voucher chosen, remaining points not negative,
            // unit count not zero; each stops with a warning.
            if (m_modelMemberInfo == null)
            {
                MessageBoxHelper.TzxInformation("请先查询会员信息", "警告");
                return;
            }
            if (this.comboBoxGifts.SelectedIndex == -1)
            {
                MessageBoxHelper.TzxInformation("请选择兑换券", "警告");
                return;
            }

            // Blocks a save whose shown remainder is below zero, e.g. 200 points with 3 units at
            // 100 each leaves -100.
            if (this.tzxDecimalTextBoxDestPointValue.InputValue != "0" && this.tzxDecimalTextBoxDestPointValue.InputValue.ConvertStringToDecimal() < 0)
            {
                MessageBoxHelper.TzxInformation("当前剩余积分少于零，不能进行积分兑换优惠券操作!", "警告");
                return;
            }
            if (this.tzxDecimalTextBoxUsePointValue.InputValue == 0)
            {
                MessageBoxHelper.TzxWarningInformation("本次兑换积分为零，不能进行积分兑换优惠券操作!", "警告");
                return;
            }
            //会员积分操作
            mem_integral memIntegral = new mem_integral();
            // The point log entry records operator, member and voucher identity together with the
            // signed point change.
            memIntegral.t_create_time = DateTime.Now;
            memIntegral.v_card_no = m_modelMemberInfo.v_card_no;
            memIntegral.v_hy_lx_name = m_modelMemberInfo.v_hy_lx_name;
            memIntegral.v_hy_lx_no = m_modelMemberInfo.v_hy_lx_no;
            memIntegral.v_hy_name = m_modelMemberInfo.v_name;
            memIntegral.v_hy_no = m_modelMemberInfo.v_no;
            memIntegral.v_operator_name = PublicVariables.CurrentUser.v_name;
            memIntegral.i_operator_pk = PublicVariables.CurrentUser.pk;
            memIntegral.i_kind = 10;
            // The cost is units times the voucher's rate, negated: 3 units at 100 points each
            // gives f_value of -300.
            memIntegral.f_value = (this.tzxDecimalTextBoxUsePointValue.InputValue * SelecedCouponData.f_integral_exchange) * (-1);
            memIntegral.v_djj_name = SelecedCouponData.v_payment_way;
            memIntegral.v_djj_no = SelecedCouponData.v_no;
            memIntegral.i_djj_amount = this.tzxDecimalTextBoxUsePointValue.InputValue.ConvertObjectToInt();
            //赠送兑换券操作
            mem_discount_coupon memDiscountCoupon = new mem_discount_coupon();
            // The voucher amount granted is the unit count as an integer, the same figure stored
            // in i_djj_amount.
            memDiscountCoupon.f_amount = memIntegral.i_djj_amount;
            memDiscountCoupon.i_discount_coupon_pk = SelecedCouponData.pk;
            memDiscountCoupon.v_mem_card_no = m_modelMemberInfo.v_card_no;
            memDiscountCoupon.t_create_time = DateTime.Now;
            memDiscountCoupon.i_operater_pk = PublicVariables.CurrentUser.pk;
            memDiscountCoupon.v_operater = PublicVariables.CurrentUser.v_name;

            // The grant call takes a list even though a single voucher row is sent.
            List<mem_discount_coupon> memDiscountCouponlist = new List<mem_discount_coupon>();
            memDiscountCouponlist.Add(memDiscountCoupon);

            // The voucher is granted online before any point is deducted or logged, so a failure
            // here returns with the member's points untouched.
            if (!MemberManager.IsUpdateMemberProfileCoupon(m_modelMemberInfo, memDiscountCouponlist, 0))
            {
                MessageBoxHelper.TzxInformation("会员兑换券操作失败！没有找到上传Boss服务", "警告");
                return;
            }
            //修改本地会员表积分
            m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen + memIntegral.f_value;
            // Point update and log insert run before the local voucher rows are written; a failure
            // in either returns before them, after taking the deduction back off the in-memory
            // total so a retry starts from the original points.
            if (!MemberManager.IsUpdateMemberIntegral(m_modelMemberInfo, memIntegral))
            {    //更新积分
                // Subtracting the negative f_value restores the original total.
                m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen - memIntegral.f_value;
                return;
            }

            // After the point update, the log row is written locally; on success that row's pk is
            // handed to UpdateBossMemberIntegral.
            bool result = IntegralManager.Instance.hyJfAdd(memIntegral);
            if (result)
            {
                WebServiceManager.Instance.UpdateBossMemberIntegral(memIntegral.pk);
                MessageBoxHelper.TzxInformation("会员积分数据保存成功！", "警告");
                string logContentDesc = string.Format("操作员：{0};{1} {2}: {3}; 卡号:{4};  会员姓名:{5}; 数额:{6};",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memIntegral.v_djj_name,
                    memIntegral.v_djj_no, memIntegral.v_card_no, memIntegral.v_hy_name, memIntegral.i_djj_amount);
                SystemLogger.InsertLoggerToSystem("发券", logContentDesc, 0);
            }
            else
            {
                // The deduction is reverted in memory; the message wording depends only on whether
                // upload is allowed.
                m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen - memIntegral.f_value;
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    MessageBoxHelper.TzxInformation("会员兑换券操作失败！", "警告");
                }
                else
                {
                    MessageBoxHelper.TzxInformation("会员兑换券操作失败！没有找到上传Boss服务", "警告");
                }               
                return;
            }
            // The local member record is saved with the new total only after both the point update
            // and the log insert have succeeded.
            MemberProfileManager.Instance.UpdateMemJiFen(m_modelMemberInfo);

            // Looks for an existing voucher row for this voucher pk and card number; none means a
            // new row is added.
            mem_discount_coupon resultMemDiscountCoupon = MemberProfileManager.Instance.GetMemDiscountCouponModel(memDiscountCoupon.i_discount_coupon_pk.Value, memDiscountCoupon.v_mem_card_no);
            if (resultMemDiscountCoupon == null)
            {
                MemberProfileManager.Instance.AddMemDiscountCoupon(memDiscountCoupon);

                string logContentDesc = string.Format("操作员：{0};{1} {2}: {3}; 卡号:{4};  会员姓名:{5}; 数额:{6}元;",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memIntegral.v_djj_name,
                    memIntegral.v_djj_no, memIntegral.v_card_no, memIntegral.v_hy_name, memIntegral.i_djj_amount);
                SystemLogger.InsertLoggerToSystem("发券", logContentDesc, 0);    //记录发券日志
            }
            else
            {
                // An existing row accumulates instead: holding 5 and granting 3 leaves 8, and the
                // log shows 5 before and 8 after.
                resultMemDiscountCoupon.f_amount = resultMemDiscountCoupon.f_amount + memDiscountCoupon.f_amount;
                resultMemDiscountCoupon.t_create_time = DateTime.Now;
                MemberProfileManager.Instance.UpdateMemDiscountCoupon(resultMemDiscountCoupon);

                string logContentDesc = string.Format("操作员：{0};{1} {2}: {3}; 卡号:{4};  会员姓名:{5}; 数额:{6}元;累计原来面额：{7}累计现面额:{8}",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memIntegral.v_djj_name,
                    memIntegral.v_djj_no, memIntegral.v_card_no, memIntegral.v_hy_name, memIntegral.i_djj_amount,
                    resultMemDiscountCoupon.f_amount - memDiscountCoupon.f_amount, resultMemDiscountCoupon.f_amount);
                SystemLogger.InsertLoggerToSystem("发券", logContentDesc, 0);    //记录发券日志
            }

            // The member's total voucher amount is rebuilt by summing all of the card's voucher
            // rows, and written only when it differs from the stored value.
            List<mem_discount_coupon> memDiscountCouponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(m_modelMemberInfo.v_card_no);
            if (memDiscountCouponList != null && memDiscountCouponList.Count > 0)
            {
                decimal totalCouponAmout = memDiscountCouponList.Sum(e => e.f_amount.Value);
                if (m_modelMemberInfo.i_total_coupon_amount != totalCouponAmout)
                {
                    m_modelMemberInfo.i_total_coupon_amount = (int?)totalCouponAmout;
                    MemberProfileManager.Instance.UpdateMemCouponAmount(m_modelMemberInfo);    //调用刷新优惠券方法
                }
            }

            // When the print box is ticked, the log entry and member are sent to the printer as
            // one JSON dictionary.
            if (this.tzxCheckBoxPrintVoucher.IsChecked == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("jfModel", memIntegral);
                dic.Add("m_modelMemberInfo", m_modelMemberInfo);
                PrintManager.MemberIntegralOperationPrint(QuaviNex.Common.JsonHelper.ToJson(dic));
            }

            // A successful save closes the window; every early return keeps it open for another
            // try.
            this.Close();
        }

        /// <summary>
        /// 读会员卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // After a successful read, the card number is taken from MwrfCard.vipCardID for both
            // the web check and the local lookup.
            bool bReadSuccess = ICCardFunction.ReadInfoFromICCard(true,true);
            if (!bReadSuccess) return;

           
            if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID,(int)MemberManager.ConditionalSale.cardNo, true))
            {
                return;
            }
            mem_data memberModel = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            ReadCardSuccess(memberModel);
        }

        private void comboBoxGifts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without a member there is no source total to compute from.
            if (m_modelMemberInfo == null) return;
            // Recomputes only when the selected index lies inside CouponDataLists; an empty list
            // or no selection leaves the remainder untouched.
            if (this.comboBoxGifts.SelectedIndex >= 0 && CouponDataLists.Count > 0 && this.comboBoxGifts.SelectedIndex + 1 <= CouponDataLists.Count)
            {
                // Remaining points are the displayed total minus units times rate: 500 points, 2
                // units at 150 each shows 200.
                decimal srcPointValue = (decimal)decimal.Parse(this.tzxTextBoxExSrcPointValue.Text);
                this.tzxDecimalTextBoxDestPointValue.Text = (srcPointValue - (this.tzxDecimalTextBoxUsePointValue.InputValue * SelecedCouponData.f_integral_exchange)).ToString();
            }
        }

        private void tzxButtonEx_Click(object sender, RoutedEventArgs e)
        {
            // Opens the print settings as a modal dialog owned by this window.
            MemberPrintSettingWindow printSettingWindow = new MemberPrintSettingWindow();
            printSettingWindow.Owner = this;
            printSettingWindow.ShowDialog();
        }

        private void tzxTextBoxExSearch_PreviewKeyDown(object sender, KeyEventArgs e)   //非手动输入会员卡号时启动速度检测
        {
            if (inputStatu)
            {
                return;
            }
            DateTime dtNow = DateTime.Now;
            // With manual input off, a key arriving more than 50 ms after the previous one clears
            // the box first, so only a fast burst of keys survives; keys at 0, 20 and 40 ms are
            // kept, a gap of 120 ms starts over.
            if (dtNow.Subtract(time).TotalMilliseconds > 50) tzxTextBoxExSearch.Text = "";
            time = dtNow;
        }
        #endregion

        private void tzxDecimalTextBoxUsePointValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Unlike the selection handler, this one computes from the member's stored
            // f_total_jifen rather than the displayed text, and does nothing until a member and
            // voucher are both set.
            if (m_modelMemberInfo == null) return;
            if (this.tzxDecimalTextBoxUsePointValue.Text == null)
            {
                return;
            }
            if (SelecedCouponData == null)
            {
                return;
            }
            this.tzxDecimalTextBoxDestPointValue.Text = (m_modelMemberInfo.f_total_jifen - (this.tzxDecimalTextBoxUsePointValue.InputValue * SelecedCouponData.f_integral_exchange)).ToString();
        }
    }
}
