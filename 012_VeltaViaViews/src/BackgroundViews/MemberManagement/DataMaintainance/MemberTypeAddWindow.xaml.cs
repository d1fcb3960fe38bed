/*
 * Lets an operator create a member type or edit an existing one. Loading first checks that a
 * member card device is enabled, then fills the combo boxes. When m_sType_no is set, it copies the
 * stored type, its points rules, recharge gift rules, gift item rules and coupon rules into the
 * controls and bound collections. Gift item rules are held three ways (m_AllGiftItemRule,
 * m_DicRuleGiftItemList keyed by start amount, and GiveItemsRuleModels for display), and the
 * insert, modify and delete handlers keep these in step. Saving validates date ranges and then
 * either writes everything in one AddMemberTran call or runs a chain of delete-and-reinsert
 * updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using ElmeVia.Modules.WebManager;


namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 会员类型添加和修改
    /// </summary>
    public partial class MemberTypeAddWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 用于判断该电脑是否有会员卡设备
        /// </summary>
        public bool HasSettingCardHardware = false;

        /// <summary>
        /// 为空时，表示是添加会员类型
        /// 不为空就是修改，修改操作需给出会员类型编号
        /// </summary>
        public string m_sType_no = "";

        /// <summary>
        /// 判断当前操作是否是从会员消费数据恢复跳转过来的修改
        /// </summary>
        public bool m_noAmendFirst = false;

        /// <summary>
        /// 当前所有赠送项目规则
        /// </summary>
        public List<mem_gift_item_rule> m_AllGiftItemRule = new List<mem_gift_item_rule>();

        /// <summary>
        /// 当前规则赠品字典
        /// key为规则起始金额，value为该规则赠品列表
        /// </summary>
        public Dictionary<decimal, List<mem_gift_item>> m_DicRuleGiftItemList = new Dictionary<decimal, List<mem_gift_item>>();

        /// <summary>
        /// Stays null except while the points style is IntegralByDishesBigClass. In that style it
        /// holds one rule row per goods class, and CreatemMemGoodsJiFenGuiZeModelList reads it at
        /// save time.
        /// </summary>
        private ObservableCollection<mem_goodtype_integration_rule> _goodtypeIntegrationRuleList = null;
        /// <summary>
        /// 商品类别积分规则
        /// </summary>
        public ObservableCollection<mem_goodtype_integration_rule> GoodtypeIntegrationRuleList
        {
            get
            {
                return _goodtypeIntegrationRuleList;
            }

            set
            {
                _goodtypeIntegrationRuleList = value;
                // Raises the notification on every assignment, including null, so bindings see the
                // collection replaced as a whole. Item adds and removes are reported by the
                // ObservableCollection itself.
                OnPropertyChanged("GoodtypeIntegrationRuleList");
            }
        }


        /// <summary>
        /// Rows are edited directly in the grid. Nothing reaches storage until
        /// CreateMemCzzsModelList validates this list during a save.
        /// </summary>
        private ObservableCollection<mem_given_rules> _givenMoneyRuleList = new ObservableCollection<mem_given_rules>();
        /// <summary>
        /// 充值赠送金额设置
        /// </summary>
        public ObservableCollection<mem_given_rules> GivenMoneyRuleList
        {
            get
            {
                return _givenMoneyRuleList;
            }
            set
            {
                _givenMoneyRuleList = value;
                OnPropertyChanged("GivenMoneyRuleList");
            }
        }

        /// <summary>
        /// Grid-bound current row of the recharge gift rules. textBoxCzStart_LostFocus checks its
        /// start and end amounts.
        /// </summary>
        private mem_given_rules _selectMoneyRuleData = new mem_given_rules();
        /// <summary>
        /// 充值赠送设置选择绑定数据
        /// </summary>
        public mem_given_rules SelectMoneyRuleData
        {
            get
            {
                return _selectMoneyRuleData;
            }

            set
            {
                _selectMoneyRuleData = value;
                OnPropertyChanged("SelectMoneyRuleData");
            }
        }

        /// <summary>
        /// Display rows for gift item rules. A row is matched to its entry in m_AllGiftItemRule and
        /// m_DicRuleGiftItemList only through its start amount.
        /// </summary>
        private ObservableCollection<giveItemsRuleModel> _giveItemsRuleModels = new ObservableCollection<giveItemsRuleModel>();
        /// <summary>
        /// 按比例赠送统一规则
        /// </summary>
        public ObservableCollection<giveItemsRuleModel> GiveItemsRuleModels
        {
            get
            {
                return _giveItemsRuleModels;
            }
            set
            {
                _giveItemsRuleModels = value;
                OnPropertyChanged("GiveItemsRuleModels");
            }
        }

        /// <summary>
        /// Row that tzxButtonExModify_Click edits. It is also updated in place after that edit.
        /// </summary>
        private giveItemsRuleModel _selectGiveItemsRuleModel = null;
        /// <summary>
        /// 当前规则选中项
        /// </summary>
        public giveItemsRuleModel SelectGiveItemsRuleModel
        {
            get
            {
                return _selectGiveItemsRuleModel;
            }

            set
            {
                _selectGiveItemsRuleModel = value;
                OnPropertyChanged("SelectGiveItemsRuleModel");
            }
        }


        /// <summary>
        /// Each entry carries an Id, a CouponModel rule and its detail list. Ids start at 1 when
        /// loaded and are max plus one when added, and the update and delete handlers find rows by
        /// Id.
        /// </summary>
        private ObservableCollection<GiveDiscountCouponClass> _givenDiscountCouponList = new ObservableCollection<GiveDiscountCouponClass>();
        /// <summary>
        /// 充值赠送金额设置
        /// </summary>
        public ObservableCollection<GiveDiscountCouponClass> GivenDiscountCouponList
        {
            get
            {
                return _givenDiscountCouponList;
            }
            set
            {
                _givenDiscountCouponList = value;
                OnPropertyChanged("GivenDiscountCouponList");
            }
        }

        /// <summary>
        /// Row the coupon update and delete handlers act on. It is also set to null after a
        /// successful add.
        /// </summary>
        private GiveDiscountCouponClass _selectGivenDiscountCoupon;
        /// <summary>
        /// 当前规则选中项
        /// </summary>
        public GiveDiscountCouponClass SelectGivenDiscountCoupon
        {
            get
            {
                return _selectGivenDiscountCoupon;
            }

            set
            {
                _selectGivenDiscountCoupon = value;
                OnPropertyChanged("SelectGivenDiscountCoupon");
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberTypeAddWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 判断该主机是否设置了会员卡设备
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool SettingCardHardwareInit()
        {
            // Builds the device list from three settings, one per card kind. A setting that is
            // missing leaves its flag at 0, and only the value 1 adds an entry. For example, IC
            // card = 1 with the other two unset gives one entry and returns true.
            List<KeyValueModel> dataSource = new List<KeyValueModel>();
            bool success = true;

            //判断ic卡，启用
            int enableMagcard = 0;
            string sEnableMagcard = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card);
            // A null setting means the key is absent. Non-numeric text makes int.Parse throw, and
            // that exception reaches Window_Loaded's catch.
            if (sEnableMagcard != null)
            {
                enableMagcard = int.Parse(sEnableMagcard);
                if (enableMagcard == 1)
                {
                    KeyValueModel kv = new KeyValueModel();
                    kv.Name = "ICCard";
                    kv.Value = 1;
                    dataSource.Add(kv);

                }
            }

            //判断磁卡是否启用
            int enableIcCard = 0;
            // Reads i_enable_magcard into enableIcCard. Its entry carries value 0, while the IC
            // card entry added above carries value 1.
            string sEnableIcCard = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard);
            if (sEnableIcCard != null)
            {
                enableIcCard = int.Parse(sEnableIcCard);
                if (enableIcCard == 1)
                {
                    KeyValueModel kv = new KeyValueModel();
                    kv.Name = "MagneticCard";
                    kv.Value = 0;
                    dataSource.Add(kv);
                }
            }

            //指纹卡
            int enableFingerCard = 0;
            // Fingerprint entries carry value 2. Taken together, the three values are what
            // mem_type.i_card_type stores through cbxCardDrivesType.
            string sEnableFingerCard = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_fingerprint_card);
            if (sEnableFingerCard != null)
            {
                enableFingerCard = int.Parse(sEnableFingerCard);
                if (enableFingerCard == 1)
                {
                    KeyValueModel kv = new KeyValueModel();
                    kv.Name = "MemberFingerprintReader";
                    kv.Value = 2;
                    dataSource.Add(kv);
                }
            }

            // Returns false only when all three flags are 0. In that case the device combo is left
            // unbound and HasSettingCardHardware stays false.
            if ((enableMagcard == 0) && (enableIcCard == 0) && (enableFingerCard == 0))
            {
                success = false;
                HasSettingCardHardware = false;
            }
            else
            {
                HasSettingCardHardware = true;
                //会员卡，赋值，只能选择会员卡
                this.cbxCardDrivesType.ItemsSource = dataSource;
                this.cbxCardDrivesType.DisplayMemberPath = "szName";
                this.cbxCardDrivesType.SelectedValuePath = "iValue";
                // Asks for value 0 as the initial selection. In edit mode
                // BindDateForDistributeInit later replaces it with the stored i_card_type.
                this.cbxCardDrivesType.SelectedValue = 0;
            }

            return success;
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The device check runs first. Without an enabled device the window shows a prompt
                // and closes before any other control is filled.
                bool bResult = SettingCardHardwareInit();
                if (!bResult)
                {
                    MessageBoxHelper.ShowDialogBox("未启用会员卡设备,请先在参数设置中启用!", "提示");
                    this.Close();
                    GC.Collect();
                    return;
                }

                // Default selections and today's dates for both the card validity range and the
                // points date range. Edit mode overwrites these from stored data.
                this.cbxLimitStyle.SelectedIndex = 0;
                this.cbxConsumeStyle.SelectedIndex = 0;
                this.comboBoxExZSMoney.SelectedIndex = 0;
                this.dateTimeInputStart.SelectedDate = DateTime.Now;
                this.dateTimeInputEnd.SelectedDate = DateTime.Now;
                this.dtStartDate.Text = DateTime.Now.ToShortDateString();
                this.dtEndDate.Text = DateTime.Now.ToShortDateString();

                // Both binders must run before the edit-mode loaders below. Those loaders set
                // SelectedValue on cbxSwipeType, cbxDiscountType, cbxSpecialType, cbxIntegraStyle
                // and cbxDiscountNo, and that only matches items already bound here.
                BindDateInit();
                BindDateForDiscountNo();

                if (!string.IsNullOrEmpty(m_sType_no))
                {
                    // The order matters. BindDateForDistributeInit writes tbNo first,
                    // BindDateForXmzsInit then reloads m_sType_no from tbNo, and
                    // BindDiscountCoupon looks the type up by that number.
                    BindDateForDistributeInit();
                    BindDateForJiFenGuiZeInit();
                    BindDateForCzzsInit();
                    BindDateForXmzsInit();
                    BindDiscountCoupon();
                }

                if (string.IsNullOrEmpty(m_sType_no))
                {
                    // New-type mode proposes a number and hides every input that belongs to a
                    // limit, discount or gift mode other than the default.
                    GenerateMemberType_no();
                    this.tbxSwipeLimitValue.Visibility = Visibility.Hidden;
                    this.lbProportionTitle.Visibility = Visibility.Hidden;
                    this.labeltitleinfo.Visibility = Visibility.Hidden;
                    this.cbxDiscountNo.Visibility = Visibility.Hidden;
                    this.tbFixedValue.Visibility = Visibility.Hidden;
                    this.cbxSpecialType.Visibility = Visibility.Hidden;
                    this.labelXZSDescrib.Visibility = Visibility.Hidden;
                    this.textBoxXZSMoney.Visibility = Visibility.Hidden;
                }

                this.tbName.Focus();
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, so the log line shows the
                // underlying cause rather than a wrapper.
                string sInfo = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "会员类型窗体加载异常: " + sInfo, ex);
            }
        }

        /// <summary>
        /// 副值
        /// </summary>
        private void BindDateForDistributeInit()
        {
            // Loads the stored type by number and copies its fields into the controls. The number,
            // device and card kind stay disabled while editing.
            mem_type mlx = MemberProfileManager.Instance.getLxModel(m_sType_no);
            if (mlx != null)
            {
                //设置按钮不可使用
                this.tbNo.IsEnabled = false;
                this.cbxCardDrivesType.IsEnabled = false;
                this.cbxCardType.IsEnabled = false;
                this.tbNo.Text = mlx.v_no;
                this.tbName.Text = mlx.v_name;
                this.cbxCardDrivesType.SelectedValue = mlx.i_card_type;
                this.cbxCardType.SelectedIndex = mlx.i_kind.Value;//会员卡类型编号
                this.cbxSwipeType.SelectedValue = mlx.i_sk_type;
                // Calling the handler with null arguments re-applies the visibility and input
                // limits for the stored mode. In rate mode the handler also writes "0", so the
                // stored rate must be set after this call.
                cbxSwipeType_SelectionChanged(null, null);
                // Money mode shows f_money, mode 0 hides the input, and any other mode shows
                // f_sk_rate. The rate is formatted with "0", which drops decimals, so 85.4 appears
                // as 85.
                if (mlx.i_sk_type == (int)MemberProfileManager.EConsumptionLimitMode.LimitByMoney)
                {
                    this.tbxSwipeLimitValue.Text = mlx.f_money.ToString();
                }
                else
                {
                    if (mlx.i_sk_type == 0)
                    {
                        this.tbxSwipeLimitValue.Visibility = Visibility.Hidden;
                        this.lbProportionTitle.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.tbxSwipeLimitValue.Text = mlx.f_sk_rate.Value.ToString("0");
                    }
                }

                // The discount type is selected first. The switch then restores the one value that
                // type uses: price type, fixed discount (only when above 0), or discount plan pk.
                this.cbxDiscountType.SelectedValue = mlx.i_youhui_type;

                // The .Value cast means a stored row with a null discount type throws here, and
                // Window_Loaded logs the exception.
                switch ((MemberProfileManager.MemberDiscountsTypes)mlx.i_youhui_type.Value)
                {
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                        //无优惠的情况
                        this.labeltitleinfo.Visibility = Visibility.Hidden;
                        this.cbxDiscountNo.Visibility = Visibility.Hidden;
                        this.tbFixedValue.Visibility = Visibility.Hidden;
                        this.cbxSpecialType.Visibility = Visibility.Hidden;
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                        this.cbxSpecialType.SelectedValue = mlx.i_hy_price_type;
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                        if (mlx.i_guding_zhekou > 0)
                        {
                            this.tbFixedValue.Text = mlx.i_guding_zhekou.ToString();
                        }
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                        this.cbxDiscountNo.SelectedValue = mlx.i_zkfa_pk;
                        break;
                }
                // Re-applies the label and visibility for the selected discount type, in the same
                // way as a user selection would.
                cbxDiscountType_SelectionChanged(null, null);

                //赋值限制规则
                BindLxDateForXianZhi(mlx);
            }
            //积分基础
            if (mlx.i_integral_kind != null)
            {
                // A stored kind selects the combo item by position. A null kind goes through
                // SelectedValue instead.
                this.cbxIntegraStyle.SelectedIndex = mlx.i_integral_kind.Value;
            }
            else
            {
                this.cbxIntegraStyle.SelectedValue = mlx.i_integral_kind;
            }

            // Kind 0 disables both points groups, clears the two special flags and drops the
            // goods-class rules. Kind 2 loads the stored per-goods-class rules and enables the
            // groups. Kind 1 changes nothing here.
            switch (mlx.i_integral_kind)
            {
                case 0:
                    gpBaseJiFen.IsEnabled = false;
                    gpOtherSetting.IsEnabled = false;
                    this.cbxtejiacai.IsChecked = false;
                    this.tzxCheckBoxMemberConsumptionNoPoints.IsChecked = false;
                    GoodtypeIntegrationRuleList = null;
                    break;
                case 1:
                    break;
                case 2:
                    //按商品类别 查询
                    BindDateForGoodsJiFen(mlx.v_no);
                    gpOtherSetting.IsEnabled = true;
                    gpBaseJiFen.IsEnabled = true;
                    break;
            }
            // Stored flags are ints: 0 unchecks and any other value checks.
            this.tcbIsKeepInteger.IsChecked = (mlx.i_jfqz == 0 ? false : true);
            this.tzxCheckBoxIntegralAutoChangeBalance.IsChecked = (mlx.i_zdzye == 0 ? false : true);
            this.tbxProportion.Text = mlx.f_jf_zcz.ToString();
            this.tbCycleTimes.Text = mlx.i_time_counts.ToString();
            this.tbxSwipeTimes.Text = mlx.i_day_counts.ToString();

            #region 限制支出消费次数
            // The first-consumption limit is stored as a decimal and shown truncated toward zero,
            // so 299.9 shows as 299. A null value shows 300.
            this.TzxCheckBoxFirstCons.IsChecked = (mlx.i_first_cons_limit == 1 ? true : false);
            if (mlx.f_first_cons_limit_value != null)
            {
                this.textBoxFirstConsMoney.Text = Convert.ToInt32(Math.Truncate(Convert.ToDouble(mlx.f_first_cons_limit_value.Value))).ToString();
            }
            else
            {
                this.textBoxFirstConsMoney.Text = "300";
            }
            #endregion
            //其它规则一一赋值
            this.textBoxXXEMoney.Text = mlx.f_day_money.ToString();
            // Each .Value here throws if the stored field is null.
            this.dateTimeInputStart.SelectedDate = mlx.t_start_time.Value;
            this.dateTimeInputEnd.SelectedDate = mlx.t_end_time.Value;
            this.tbxLimitAmount.Text = mlx.f_card_money.Value.ToString();
            this.tcbWithdrawCash.IsChecked = (mlx.i_qk_flag == 0 ? false : true);
            this.TzxCheckBoxBalanceNoDiscount.IsChecked = (mlx.i_balance_no_discount == 0 ? false : true);
            this.TzxCheckBoxBalanceDeficiencyHint.IsChecked = (mlx.i_balance_deficiency_hint == 1 ? true : false);
            this.TzxCheckBoxBalanceNoSlotCard.IsChecked = (mlx.i_balance_no_slot_card == 1 ? true : false);

            //满额赠送
            this.comboBoxExZSMoney.SelectedIndex = mlx.i_zs_type.Value;
            if (mlx.i_zs_type.Value == 1)
            {
                this.textBoxXZSMoney.Text = mlx.f_zs_money.ToString();
            }
            else
            {
                if (mlx.i_zs_type.Value == 0)
                {
                    this.labelXZSDescrib.Visibility = Visibility.Hidden;
                    this.textBoxXZSMoney.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.textBoxXZSMoney.Text = mlx.f_zs_rate.ToString();
                }
            }

            //会员类型为网店共享分类时，不能编辑
            if (mlx != null && mlx.i_web_store == 1)
            {
                // A type shared with the web store has every editing area disabled. UpdateMemType
                // also refuses to save it.
                this.GridJiChu.IsEnabled = false;
                this.GridYouHui.IsEnabled = false;
                this.GridShuaKa.IsEnabled = false;
                this.GridXianZhi.IsEnabled = false;
                this.GridJiFenJiChu.IsEnabled = false;
                this.GridJiFenGuiZe.IsEnabled = false;
                this.memTypeDataGrid.IsEnabled = false;
                this.GridCzzs.IsEnabled = false;
                this.GriditemGiveUpItem.IsEnabled = false;
            }
        }

        /// <summary>
        /// 绑定会员类型限制信息
        /// </summary>
        /// <param name="mlx">限制数据</param>
        private void BindLxDateForXianZhi(mem_type mlx)
        {
            // Mirror of BindMemLxRuleData. Limit style and consume style are stored as combo
            // indexes, followed by three time windows, each with an on/off flag, a value, and a
            // start and end.
            this.cbxLimitStyle.SelectedIndex = mlx.i_xzfs.Value;
            this.cbxConsumeStyle.SelectedIndex = mlx.i_xzlx.Value;
            this.chboxTime1.IsChecked = (mlx.i_time1 == 1 ? true : false);
            this.chboxTime2.IsChecked = (mlx.i_time2 == 1 ? true : false);
            this.chboxTime3.IsChecked = (mlx.i_time3 == 1 ? true : false);
            // .Value on each nullable field throws if that field was never stored.
            this.igInputValue1.Text = mlx.f_time1_value.Value.ToString();
            this.igInputValue2.Text = mlx.f_time2_value.Value.ToString();
            this.igInputValue3.Text = mlx.f_time3_value.Value.ToString();
            this.dtpStartTime1.SelectedDateTime = mlx.t_time1_start.Value;
            this.dtpEndTime1.SelectedDateTime = mlx.t_time1_end.Value;
            this.dtpStartTime2.SelectedDateTime = mlx.t_time2_start.Value;
            this.dtpEndTime2.SelectedDateTime = mlx.t_time2_end.Value;
            this.dtpStartTime3.SelectedDateTime = mlx.t_time3_start.Value;
            this.dtpEndTime3.SelectedDateTime = mlx.t_time3_end.Value;
        }

        /// <summary>
        /// 设置积分规则模型列表数据源
        /// </summary>
        private void BindDateForJiFenGuiZeInit()
        {
            #region 显示积分规则信息
            // Loads the points rule for the type. With no stored rule every points control keeps
            // its default.
            mem_integration_rule jfgzmodel = MemberProfileManager.Instance.getLxJfgzModel(m_sType_no);
            if (jfgzmodel != null)
            {
                // Selects the points style again, this time by value, and rewrites tbNo from the
                // rule's own type number.
                this.cbxIntegraStyle.SelectedValue = jfgzmodel.i_kind;
                this.tbNo.Text = jfgzmodel.v_hy_lx_no;
                this.tbMoney.Text = jfgzmodel.f_xiaofei_money.Value.ToString();
                this.tbJiFen.Text = jfgzmodel.f_jifei_value.Value.ToString();
                this.cbxtejiacai.IsChecked = (jfgzmodel.i_tjcp_flag == 0 ? false : true);
                this.cbxBirthdayJiFen.IsChecked = (jfgzmodel.i_birthday_day == 0 ? false : true);
                this.inputBirdayJiFen.Text = jfgzmodel.i_birthday_day_jf.Value.ToString();

                this.tzxCheckBoxMemberConsumptionNoPoints.IsChecked = (jfgzmodel.i_hyxf_bjf == 0 ? false : true);


                this.cbxBirthdayMonthJiFen.IsChecked = (jfgzmodel.i_birthday_month == 0 ? false : true);
                this.inputBirthMonthJiFen.Text = jfgzmodel.i_birthday_month_jf.Value.ToString();

                this.cbxMonthJiFen.IsChecked = (jfgzmodel.i_month == 0 ? false : true);
                this.inputDay.Text = jfgzmodel.i_month_day.Value.ToString();
                this.inputDayJiFen.Text = jfgzmodel.i_month_day_jf.Value.ToString();

                this.cbxWeekdayJiFen.IsChecked = (jfgzmodel.i_week == 0 ? false : true);
                // The stored weekday is 1-based and the combo index is 0-based, so a stored 1
                // selects index 0. CreateMemJiFenGuiZeModel adds the 1 back.
                this.inputWeekDay.SelectedIndex = jfgzmodel.i_week_day.Value - 1;
                this.inputWeekDayJiFen.Text = jfgzmodel.i_week_day_jf.Value.ToString();

                this.cbxTimeJiFen.IsChecked = (jfgzmodel.i_time == 0 ? false : true);
                this.inputTimeJiFen.Text = jfgzmodel.i_time_jf.Value.ToString();
                this.dtStartTime.SelectedDateTime = jfgzmodel.t_start_time.Value;
                this.dtEndTime.SelectedDateTime = jfgzmodel.t_end_time.Value;

                this.cbxDateJiFen.IsChecked = (jfgzmodel.i_date == 0 ? false : true);
                this.inputDateJiFen.Text = jfgzmodel.i_date_jf.Value.ToString();

                //判断是否为空
                if (jfgzmodel.t_start_date != null)
                {
                    // A missing start or end date falls back to today, so the date controls are
                    // never left empty.
                    dtStartDate.Text = jfgzmodel.t_start_date.Value.ToShortDateString();
                }
                else
                {
                    dtStartDate.Text = DateTime.Now.ToShortDateString();
                }
                if (jfgzmodel.t_end_date != null)
                {
                    dtEndDate.Text = jfgzmodel.t_end_date.Value.ToShortDateString();
                }
                else
                {
                    dtEndDate.Text = DateTime.Now.ToShortDateString();
                }
            }
            #endregion
        }
        /// <summary>
        /// 设置充值赠金额列表数据源
        /// </summary>
        private void BindDateForCzzsInit()
        {
            #region 赠送规则
            // Loads the recharge gift rules for the type. A null result leaves the existing empty
            // collection in place.
            List<mem_given_rules> bzgzList = MemberProfileManager.Instance.getLxCzzsgzModelList(m_sType_no);
            if (bzgzList != null)
            {
                // Sorting by start amount makes the grid list the ranges in ascending order, for
                // example 0–100, then 101–500.
                bzgzList = bzgzList.OrderBy(t => t.f_start_money).ToList();
                GivenMoneyRuleList = new ObservableCollection<mem_given_rules>(bzgzList);
            }
            #endregion
        }
        /// <summary>
        /// 副值赠送项目规则
        /// </summary>
        private void BindDateForXmzsInit()
        {
            //赠品列表和赠品规则刷新
            m_sType_no = this.tbNo.Text.Trim();
            // All three gift-rule stores are cleared so the rebuild below matches storage exactly.
            // With no stored rules they simply stay empty.
            GiveItemsRuleModels.Clear();
            m_AllGiftItemRule.Clear();
            m_DicRuleGiftItemList.Clear();
            // Rules are fetched by the type number that was just re-read from tbNo.
            List<mem_gift_item_rule> allGiftItemRuleList = MemberProfileManager.Instance.giveRuleGetModelListbyMemNo(m_sType_no);
            if (allGiftItemRuleList == null || allGiftItemRuleList.Count == 0)
            {
                return;
            }
            foreach (var item in allGiftItemRuleList)
            {
                giveItemsRuleModel model = new giveItemsRuleModel();
                model.startMoney = item.f_ks_money.Value;
                model.endMoney = item.f_js_money.Value;
                // Each rule's gift items are fetched by the rule pk. Their names are joined with
                // commas for the display column, for example "Tea,Cake".
                var giftItemList = MemberProfileManager.Instance.getzspxModelListByRulePK(item.pk);
                model.giveItems = string.Join(",", giftItemList.Select(t => t.v_goods_name).ToList());
                model.pk = item.pk;
                GiveItemsRuleModels.Add(model);
                m_AllGiftItemRule.Add(item);
                // Keyed by start amount. If two stored rules share a start amount, both stay in
                // m_AllGiftItemRule, but the later rule's items replace the earlier ones in the
                // dictionary.
                if (m_DicRuleGiftItemList.ContainsKey(model.startMoney))
                {
                    m_DicRuleGiftItemList[model.startMoney] = giftItemList;
                }
                else
                {
                    m_DicRuleGiftItemList.Add(model.startMoney, giftItemList);
                }
            }
        }

        /// <summary>
        /// 赠送设置
        /// </summary>
        private void BindDiscountCoupon()
        {
            // Rebuilds the coupon gift rows from storage. Each early return below leaves the list
            // empty: no type, no rules, or no coupon payment methods.
            GivenDiscountCouponList.Clear();
            mem_type model = MemberProfileManager.Instance.getLxModel(m_sType_no);
            if (model == null)
            {
                return;
            }
            //获取赠送设置
            var memDiscountRuleList = MemberProfileManager.Instance.GetMemTypeDiscountCouponList(model.pk);
            if (memDiscountRuleList == null || memDiscountRuleList.Count == 0)
            {
                return;
            }
            // The cashier payment list supplies both a check that a coupon still exists and the
            // display name for each detail row.
            var couponList = CashierWayManager.Instance.GetAllCouponsModelList();
            if (couponList == null || couponList.Count == 0)
            {
                return;
            }
            //先处理原版中赠券id存到主表的情况
            foreach (var item in memDiscountRuleList)
            {
                // A rule that still names a coupon directly is converted. A detail row is written
                // with that coupon and amount, then the rule's coupon pk and amount are zeroed and
                // saved, so the next load skips it. This writes to storage while the window is
                // loading.
                if (item.i_discount_coupon_pk != null && item.i_discount_coupon_pk > 0)
                {
                    var coupon = couponList.FirstOrDefault(a => a.pk == item.i_discount_coupon_pk);
                    if (coupon != null)
                    {
                        mem_type_discount_coupon_detail detail = new mem_type_discount_coupon_detail();
                        detail.i_discount_coupon_pk = item.i_discount_coupon_pk;
                        detail.i_discount_coupon_rule_pk = item.pk;
                        detail.f_amount = item.f_amount;
                        detail.t_create_time = DateTime.Now;
                        detail.i_operater_pk = PublicVariables.CurrentUser.i_operator_pk;
                        detail.v_operater = PublicVariables.CurrentUser.v_name;
                        MemberProfileManager.Instance.AddMemDiscountCouponDetail(detail);

                        item.f_amount = 0;
                        item.i_discount_coupon_pk = 0;
                        MemberProfileManager.Instance.UpdateMemTypeDiscountCoupon(item);
                    }
                }
            }

            // All detail rows are fetched once and then filtered per rule by rule pk.
            var memDiscountCouponDetailList = MemberProfileManager.Instance.GetMemDiscountCouponDetailList();
            if (memDiscountCouponDetailList == null || memDiscountCouponDetailList.Count == 0)
            {
                return;
            }
            // Ids are assigned 1, 2, 3… in rule order. The add handler continues numbering from
            // the highest Id.
            int i = 1;
            foreach (var rule in memDiscountRuleList)
            {
                GiveDiscountCouponClass giveDiscountModel = new GiveDiscountCouponClass();
                giveDiscountModel.CouponModel = rule;
                giveDiscountModel.Id = i;
                // A rule with no matching detail rows is still added to the list, with an empty
                // detail list and no name.
                var detailModelList = memDiscountCouponDetailList.Where(a => a.i_discount_coupon_rule_pk == rule.pk).ToList();
                if (detailModelList == null)
                {
                    continue;
                }
                var discountNames = "";
                foreach (var detail in detailModelList)
                {
                    // A detail row whose coupon is no longer in the payment list is skipped and
                    // left out of both the list and the name.
                    var cashierWay = couponList.FirstOrDefault(a => a.pk == detail.i_discount_coupon_pk);
                    if (cashierWay == null)
                    {
                        continue;
                    }
                    GiveDiscountCouponModel couponDiscountModel = new GiveDiscountCouponModel();
                    couponDiscountModel.CouponDetailModel = detail;
                    couponDiscountModel.Amount = detail.f_amount.Value;
                    couponDiscountModel.CouponName = cashierWay.v_payment_way;
                    giveDiscountModel.CouponDetailList.Add(couponDiscountModel);
                    // Builds "name,amount," pairs and trims the last comma, for example "Coupon
                    // A,2,Coupon B,1". These are ASCII commas, whereas the add and update handlers
                    // use full-width commas.
                    discountNames += cashierWay.v_payment_way + "," + detail.f_amount.Value.ToString() + ",";
                }

                if (!string.IsNullOrEmpty(discountNames))
                {
                    giveDiscountModel.GiveDiscountName = discountNames.TrimEnd(new char[] { ',' });
                }

                GivenDiscountCouponList.Add(giveDiscountModel);
                i++;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in a fixed order, and the first failure shows its message and returns
            // before anything is written. The card validity range is compared only when both dates
            // are set.
            DateTime? sStartDate = dateTimeInputStart.SelectedDate;
            DateTime? sEndDate = dateTimeInputEnd.SelectedDate;

            //一：开始时间大于结束时间判断
            if (sStartDate.HasValue && sEndDate.HasValue && sStartDate.Value > sEndDate.Value)
            {
                MessageBoxHelper.ShowDialogBox("优惠卡开始时间不能大于结束时间!", "提示");
                return;
            }

            // The points date range follows the same rule: it is checked only when both dates are
            // set.
            sStartDate = dtStartDate.SelectedDate;
            sEndDate = dtEndDate.SelectedDate;

            if (sStartDate.HasValue && sEndDate.HasValue && sStartDate.Value > sEndDate.Value)
            {
                MessageBoxHelper.ShowDialogBox("积分规则开始时间不能大于结束时间!", "提示");
                return;
            }

            // Both times are formatted to whole seconds and parsed back, so parts below one second
            // are ignored. 10:00:00.9 against 10:00:00.1 counts as equal and passes.
            if (DateTime.Parse(dtStartTime.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")) > DateTime.Parse(dtEndTime.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")))
            {
                MessageBoxHelper.ShowDialogBox("当前日赠送积分时，开始时间不能大于结束时间!", "提示");
                return;
            }
            //2.判断时间积分
            if (DateTime.Parse(dtpStartTime1.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")) > DateTime.Parse(dtpEndTime1.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")))
            {
                MessageBoxHelper.ShowDialogBox("积分时间段1,开始时间不能大于结束时间!", "提示");
                return;
            }
            //3
            if (DateTime.Parse(dtpStartTime2.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")) > DateTime.Parse(dtpEndTime2.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")))
            {
                MessageBoxHelper.ShowDialogBox("积分时间段2,开始时间不能大于结束时间!", "提示");
                return;
            }
            //4
            if (DateTime.Parse(dtpStartTime3.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")) > DateTime.Parse(dtpEndTime3.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss")))
            {
                MessageBoxHelper.ShowDialogBox("积分时间段3,开始时间不能大于结束时间!", "提示");
                return;
            }

            // An empty m_sType_no selects add mode, and any other value selects update mode for
            // that number.
            if (string.IsNullOrEmpty(m_sType_no))
            {
                AddMemType();
            }
            else
            {
                UpdateMemType();
            }
        }

        /// <summary>
        /// 添加会员类型
        /// </summary>
        private void AddMemType()
        {
            try
            {
                // CreateMemTypeModel shows its own message and returns null on any invalid input,
                // so a null here just stops the save.
                mem_type mlx = CreateMemTypeModel();
                if (mlx == null) return;
                mlx.t_create_time = DateTime.Now;

                bool bResult = true;
                // The recharge rules and the coupon rules are validated before anything is
                // written. Either helper sets bResult to false after showing an overlap or range
                // message.
                List<mem_given_rules> givenRuleList = CreateMemCzzsModelList(ref bResult);
                if (!bResult)
                {
                    return;
                }
                Dictionary<mem_type_discount_coupon, List<mem_type_discount_coupon_detail>> couponDic = CreateGiveDiscountCoupon(ref bResult);
                if (!bResult)
                {
                    return;
                }

                // The type, the points rule, the goods-class rules, the recharge rules and the
                // coupons go to storage in one AddMemberTran call.
                bResult = MemberProfileManager.Instance.AddMemberTran(mlx, CreateMemJiFenGuiZeModel(), CreatemMemGoodsJiFenGuiZeModelList(), givenRuleList, couponDic);
                if (bResult)
                {
                    // Gift item rules are written separately, after the main add succeeds, under
                    // the new type number. Then the web service is told about the new type and the
                    // action is logged.
                    getDishesRechargeRuleInfoByInput(mlx.v_no);
                    WebServiceManager.Instance.AddMemberType(mlx.v_no);
                    string sLog = string.Format("{0}({1}) 新增会员类型:{2}({3})", new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mlx.v_name, mlx.v_no });
                    SystemLogger.InsertLoggerToSystem("会员类型设置", sLog, 0);
                    MessageBoxHelper.ShowSuccessDialogBox();
                    // Prepares the window for the next entry: a fresh number, reset combos (the
                    // device combo is kept, since false is passed), the first tab, an empty name
                    // and no coupons.
                    GenerateMemberType_no();
                    KillControlDefaultData(false);
                    this.tabControlParameterSetting.SelectedIndex = 0;
                    this.tbName.Text = "";
                    GivenDiscountCouponList.Clear();
                    SelectGivenDiscountCoupon = null;
                }
                else
                {
                    MessageBoxHelper.ShowErrorDialogBox("添加会员类型失败!", "提示");
                }
            }
            catch (Exception ex)
            {
                // Any exception during the add is only logged, and no message is shown.
                LogHelper.WriteErrorLog(this.GetType(), "添加会员类型异常", ex);
            }
        }

        /// <summary>
        /// 修改会员类型
        /// </summary>
        private void UpdateMemType()
        {
            // The stored type must exist, and a web-store shared type cannot be changed.
            // GetValueOrDefault treats a null flag as 0.
            mem_type model = MemberProfileManager.Instance.getLxModel(m_sType_no);
            if (model == null)
            {
                return;
            }

            if (model.i_web_store.GetValueOrDefault() == 1)
            {
                MessageBoxHelper.ShowDialogBox("该分类为网店会员店共享分类,不能更改!", "提示");
                return;
            }

            // Steps run in order: points rule, goods-class rules, recharge rules, coupons, gift
            // items, then the type row itself. A failing step stops the chain, but the steps
            // before it have already been written.
            bool bResult = UpdateJiFenGuiZe();
            if (!bResult)
            {
                return;
            }
            bResult = UpdateGoodsJiFen();
            if (!bResult)
            {
                return;
            }
            bResult = UpdateGivenRules();
            if (!bResult)
            {
                return;
            }
            bResult = UpdateDiscountCoupon();
            if (!bResult)
            {
                return;
            }
            // Gift item rules are always deleted and rewritten from the in-memory lists, whether
            // or not they were touched.
            getDishesRechargeRuleInfoByInput(m_sType_no);

            // The type row is written last. Only on success does the window notify the web
            // service, confirm, log and close.
            bResult = UpdateMemTypeModel();
            if (bResult)
            {
                WebServiceManager.Instance.UpdateMemberType(this.tbNo.Text.Trim());
                MessageBoxHelper.ShowDialogBox("保存成功!", "提示");
                string sLog = string.Format("{0}({1}) 修改会员类型:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.tbNo.Text.Trim());
                SystemLogger.InsertLoggerToSystem("会员类型设置", sLog, 0);
                this.Close();
            }
        }

        /// <summary>
        /// 修改赠送卡券设置
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool UpdateDiscountCoupon()
        {
            // The coupon rows are built and validated before any stored rows are deleted, so a
            // range or overlap error leaves storage as it was.
            mem_type model = MemberProfileManager.Instance.getLxModel(m_sType_no);
            if (model == null)
            {
                MessageBoxHelper.ShowDialogBox("该会员类型不存在!", "提示");
                return false;
            }

            bool bResult = false;
            // CreateGiveDiscountCoupon sets bResult to true on every path except a validation
            // failure, including when there are no rows.
            Dictionary<mem_type_discount_coupon, List<mem_type_discount_coupon_detail>> couponDic = CreateGiveDiscountCoupon(ref bResult);
            if (!bResult)
            {
                return bResult;
            }

            //删除原有赠送设置
            List<mem_type_discount_coupon> oldRuleList = MemberProfileManager.Instance.GetMemTypeDiscountCouponList(model.pk);
            // Detail rows are deleted rule by rule before the rules of the type themselves are
            // deleted.
            if (oldRuleList != null && oldRuleList.Count > 0)
            {
                foreach (var rule in oldRuleList)
                {
                    MemberProfileManager.Instance.DeleteMemTypeDiscountCouponDetailData(rule.pk);
                }
                MemberProfileManager.Instance.DeleteMemTypeDiscountCouponData(model.pk);
            }

            // A null dictionary, meaning the grid is empty, ends with all coupon rules for the
            // type removed and none added.
            if (couponDic != null && couponDic.Count > 0)
            {
                foreach (var kv in couponDic)
                {
                    // Each rule is stamped with the type pk before it is added.
                    kv.Key.i_mem_type_pk = model.pk;
                    MemberProfileManager.Instance.AddMemTypeDiscountCoupon(kv.Key);
                    foreach (var detail in couponDic[kv.Key])
                    {
                        // Detail rows are linked with the pk that the rule object carries after
                        // AddMemTypeDiscountCoupon returns.
                        detail.i_discount_coupon_rule_pk = kv.Key.pk;
                        MemberProfileManager.Instance.AddMemDiscountCouponDetail(detail);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 修改会员类型基础数据
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool UpdateMemTypeModel()
        {
            bool bResult = false;
            // In update mode CreateMemTypeModel skips the number checks, because m_sType_no is
            // set, and only validates the remaining fields.
            mem_type mlx = CreateMemTypeModel();
            if (mlx == null)
            {
                return false;
            }

            mem_type oldModel = MemberProfileManager.Instance.getLxModel(m_sType_no);
            if (oldModel != null)
            {
                // Copying the stored pk onto the new model tells lxUpdate which row to overwrite.
                mlx.pk = oldModel.pk;
            }
            bResult = MemberProfileManager.Instance.lxUpdate(mlx);
            // After a successful update, a background task renames the type on every member of
            // this number whose stored type name differs. The method does not wait for it, so it
            // returns before the renaming ends.
            if (bResult)
            {
                //同步会员资料中的会员类型名称
                Task.Factory.StartNew(() =>
                {
                    // The -1 argument is passed through as it stands to get the member list for
                    // this type.
                    List<mem_data> memList = MemberProfileManager.Instance.getZLModelListByLxNo(mlx.v_no, -1);
                    if (memList != null && memList.Count > 0)
                    {
                        foreach (mem_data mem in memList)
                        {
                            if (mem.v_hy_lx_name != mlx.v_name)
                            {
                                mem.v_hy_lx_name = mlx.v_name;
                                MemberProfileManager.Instance.UpdateMemInfo(mem);
                            }
                        }
                    }
                });
            }
            return bResult;
        }

        /// <summary>
        /// 修改积分规则
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool UpdateJiFenGuiZe()
        {
            bool bResult = false;
            // Builds the rule from the controls. If a stored rule exists, its pk is reused and the
            // rule is updated; otherwise it is added.
            mem_integration_rule jfgz = CreateMemJiFenGuiZeModel();
            mem_integration_rule oldJfgz = MemberProfileManager.Instance.getLxJfgzModel(m_sType_no);
            if (oldJfgz != null)
            {
                jfgz.pk = oldJfgz.pk;
            }
            // Adds only when there is no stored rule. A freshly built rule has pk 0, and that
            // changes only when a stored pk was copied above.
            if (jfgz.pk == 0 && oldJfgz == null)
            {
                bResult = MemberProfileManager.Instance.lxAddTimeRules(jfgz);
            }
            else
            {
                bResult = MemberProfileManager.Instance.lxUpdateTimeRules(jfgz);
            }
            return bResult;
        }

        /// <summary>
        /// 修改商品类别积分规则
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool UpdateGoodsJiFen()
        {
            bool bResult = true;
            // Existing goods-class rules are deleted only when some exist, and a failed delete
            // skips the inserts.
            List<mem_goodtype_integration_rule> oldList = MemberProfileManager.Instance.getAllLxCplbgzModelList(m_sType_no);
            if (oldList != null && oldList.Count > 0)
            {
                bResult = MemberProfileManager.Instance.DeleteGoodsJiFen(m_sType_no);
            }
            if (bResult)
            {
                List<mem_goodtype_integration_rule> ruleList = CreatemMemGoodsJiFenGuiZeModelList();
                foreach (mem_goodtype_integration_rule rule in ruleList)
                {
                    // A failed insert is logged and the loop continues. The returned value
                    // reflects only the last insert, or true when the list is empty.
                    bResult = MemberProfileManager.Instance.lxCplbgzAdd(rule);
                    if (!bResult)
                    {
                        LogHelper.WriteInfoLog(this.GetType(), "添加商品类别积分规则失败");
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 修改充值赠送规则
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool UpdateGivenRules()
        {
            bool bResult = true;
            // Ranges are validated before the stored rules are touched, so an invalid grid leaves
            // storage unchanged.
            List<mem_given_rules> ruleList = CreateMemCzzsModelList(ref bResult);
            if (!bResult)
            {
                return bResult;
            }
            // The delete runs only when stored rules exist. Every row of the grid is then
            // inserted, and the returned value reflects the last insert.
            List<mem_given_rules> oldList = MemberProfileManager.Instance.getLxCzzsgzModelList(m_sType_no);
            if (oldList != null && oldList.Count > 0)
            {
                bResult = MemberProfileManager.Instance.DeleteGiveData(m_sType_no);
            }
            if (bResult)
            {
                foreach (mem_given_rules rule in ruleList)
                {
                    bResult = MemberProfileManager.Instance.lxCzzsgzAdd(rule);
                    if (!bResult)
                    {
                        LogHelper.WriteInfoLog(this.GetType(), "添加充值赠送规则失败");
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 检查会员类型编号是否存在
        /// </summary>
        /// <returns>存在返回true，不存在返回false</returns>
        private bool CheckMemLxBh()
        {
            // Looks up the trimmed number currently in tbNo and returns true when any type already
            // uses it.
            mem_type model = MemberProfileManager.Instance.getLxModel(this.tbNo.Text.Trim());
            if (model != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 消费方式选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxSwipeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Upper limits for the input box: 9999999 for a money limit and 100 for a percentage.
            int iMaxlength1 = 9999999;
            int iMaxlength2 = 100;
            try
            {
                // Unboxes the selected value to the enum. A null selection throws, the empty catch
                // swallows the exception, and the current visibility stays as it was.
                MemberProfileManager.EConsumptionLimitMode mode = (MemberProfileManager.EConsumptionLimitMode)cbxSwipeType.SelectedValue;

                //闲卡选择
                if (mode == MemberProfileManager.EConsumptionLimitMode.LimitNone)
                {
                    // Mode "none" hides both the value box and its label.
                    this.tbxSwipeLimitValue.Visibility = Visibility.Hidden;
                    this.lbProportionTitle.Visibility = Visibility.Hidden;
                    return;
                }
                //固定额度
                if (mode == MemberProfileManager.EConsumptionLimitMode.LimitByMoney)
                {
                    // Money mode allows up to 7 characters with a maximum of 9999999, and keeps
                    // whatever text is already there.
                    this.lbProportionTitle.Visibility = Visibility.Visible;
                    this.tbxSwipeLimitValue.Visibility = Visibility.Visible;
                    this.lbProportionTitle.Content = "LimitAmount";
                    this.tbxSwipeLimitValue.Max = iMaxlength1;
                    this.tbxSwipeLimitValue.MaxLength = 7;
                    return;
                }
                //支付折扣比例
                this.lbProportionTitle.Visibility = Visibility.Visible;
                this.tbxSwipeLimitValue.Visibility = Visibility.Visible;
                this.lbProportionTitle.Content = "LimitPercent";
                this.tbxSwipeLimitValue.Max = iMaxlength2;
                this.tbxSwipeLimitValue.MaxLength = 3;
                this.tbxSwipeLimitValue.Text = "0";
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 优惠类型选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxDiscountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Shows exactly one of three inputs for the chosen discount type: price-type
                // combo, fixed-discount box or plan combo. Type "none" hides all of them and the
                // label. A null selection ends in the empty catch.
                MemberProfileManager.MemberDiscountsTypes type = (MemberProfileManager.MemberDiscountsTypes)cbxDiscountType.SelectedValue;
                switch (type)
                {
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                        //无优惠的情况
                        this.labeltitleinfo.Visibility = Visibility.Hidden;
                        this.cbxDiscountNo.Visibility = Visibility.Hidden;
                        this.tbFixedValue.Visibility = Visibility.Hidden;
                        this.cbxSpecialType.Visibility = Visibility.Hidden;
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                        this.labeltitleinfo.Content = "SelectSpecialPrice";
                        this.labeltitleinfo.Visibility = Visibility.Visible;
                        this.cbxDiscountNo.Visibility = Visibility.Hidden;
                        this.tbFixedValue.Visibility = Visibility.Hidden;
                        this.cbxSpecialType.Visibility = Visibility.Visible;
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                        this.labeltitleinfo.Content = "FixedDiscountPercent";
                        this.labeltitleinfo.Visibility = Visibility.Visible;
                        this.cbxDiscountNo.Visibility = Visibility.Hidden;
                        this.tbFixedValue.Visibility = Visibility.Visible;
                        this.cbxSpecialType.Visibility = Visibility.Hidden;
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                        this.labeltitleinfo.Content = "SelectUsePlan";
                        this.labeltitleinfo.Visibility = Visibility.Visible;
                        this.cbxDiscountNo.Visibility = Visibility.Visible;
                        this.tbFixedValue.Visibility = Visibility.Hidden;
                        this.cbxSpecialType.Visibility = Visibility.Hidden;
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 积分方式选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxIntegraStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Style "none" disables both points groups, clears the two special flags and drops
                // any goods-class rules.
                MemberProfileManager.MemberIntegralTypes type = (MemberProfileManager.MemberIntegralTypes)cbxIntegraStyle.SelectedValue;
                if (type == MemberProfileManager.MemberIntegralTypes.IntegralNone)
                {
                    gpBaseJiFen.IsEnabled = false;
                    gpOtherSetting.IsEnabled = false;
                    this.cbxtejiacai.IsChecked = false;
                    this.tzxCheckBoxMemberConsumptionNoPoints.IsChecked = false;
                    GoodtypeIntegrationRuleList = null;
                }
                else
                {
                    gpOtherSetting.IsEnabled = true;
                    gpBaseJiFen.IsEnabled = true;
                    // Selecting by goods class rebuilds the list from every goods type, each with
                    // 0 money and 0 points. Any rules loaded earlier in the list are replaced.
                    if (type == MemberProfileManager.MemberIntegralTypes.IntegralByDishesBigClass)
                    {
                        //按商品类别生成积分规则
                        GoodtypeIntegrationRuleList = new ObservableCollection<mem_goodtype_integration_rule>();
                        List<base_goods_type> goodsTypeList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
                        foreach (base_goods_type goodsType in goodsTypeList)
                        {
                            mem_goodtype_integration_rule model = new mem_goodtype_integration_rule();
                            model.v_cpdl_no = goodsType.v_no;
                            model.v_cpdl_name = goodsType.v_name;
                            // Each generated rule takes the number shown in tbNo at this moment.
                            // CreatemMemGoodsJiFenGuiZeModelList stamps it again at save time.
                            model.v_hy_lx_no = this.tbNo.Text.Trim();
                            model.f_jifei_value = 0;
                            model.f_xiaofei_money = 0;
                            model.i_type = goodsType.i_type;
                            model.i_good_type_pk = goodsType.pk;
                            GoodtypeIntegrationRuleList.Add(model);
                        }
                    }
                    else
                    {
                        // Any other style drops the goods-class list and re-enables the single
                        // money and points inputs.
                        GoodtypeIntegrationRuleList = null;
                        this.tbMoney.IsEnabled = true;
                        this.tbJiFen.IsEnabled = true;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 绑定商品类别积分规则
        /// </summary>
        /// <param name="sTypeNo">会员类型编号</param>
        private void BindDateForGoodsJiFen(string sTypeNo)
        {
            List<mem_goodtype_integration_rule> ruleList = MemberProfileManager.Instance.getAllLxCplbgzModelList(sTypeNo);
            // The ObservableCollection constructor throws ArgumentNullException if the lookup
            // returns null.
            GoodtypeIntegrationRuleList = new ObservableCollection<mem_goodtype_integration_rule>(ruleList);
        }

        /// <summary>
        /// 绑定优惠计划
        /// </summary>
        private void BindDateForDiscountNo()
        {
            LogHelper.WriteInfoLog(this.GetType(), "绑定充值优惠计划");
            try
            {
                // Binds the discount plans by name, with the plan pk as the selected value, and
                // selects the first one. CreateMemTypeModel stores that pk as i_zkfa_pk.
                List<sale_discount_package> modelList = MarketingProgramManager.Instance.getFaLBList();
                this.cbxDiscountNo.ItemsSource = modelList;
                this.cbxDiscountNo.DisplayMemberPath = "v_name";
                this.cbxDiscountNo.SelectedValuePath = "pk";
                this.cbxDiscountNo.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string sInfo = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "绑定充值优惠计划异常: " + sInfo, ex);
            }
            LogHelper.WriteInfoLog(this.GetType(), "绑定充值优惠计划成功");
        }

        #region 绑定数据

        /// <summary>
        /// 绑定
        /// </summary>
        private void BindDateInit()
        {
            //绑定消费方式
            this.cbxSwipeType.ItemsSource = MemberTypeAddWindow.GetDataTableFromEnumValue(typeof(MemberProfileManager.EConsumptionLimitMode));
            // Each enum-backed combo gets its items from GetDataTableFromEnumValue and selects its
            // first item, so every combo has a selection before edit-mode values are applied.
            this.cbxSwipeType.DisplayMemberPath = "szName";
            this.cbxSwipeType.SelectedValuePath = "iValue";
            this.cbxSwipeType.SelectedIndex = 0;

            this.cbxSpecialType.ItemsSource = MemberTypeAddWindow.GetDataTableFromEnumValue(typeof(MemberProfileManager.EMemberPrice));
            this.cbxSpecialType.DisplayMemberPath = "szName";
            this.cbxSpecialType.SelectedValuePath = "iValue";
            this.cbxSpecialType.SelectedIndex = 0;

            this.cbxDiscountType.ItemsSource = MemberTypeAddWindow.GetDataTableFromEnumValue(typeof(MemberProfileManager.MemberDiscountsTypes));
            this.cbxDiscountType.DisplayMemberPath = "szName";
            this.cbxDiscountType.SelectedValuePath = "iValue";
            this.cbxDiscountType.SelectedIndex = 0;

            this.cbxIntegraStyle.ItemsSource = MemberTypeAddWindow.GetDataTableFromEnumValue(typeof(MemberProfileManager.MemberIntegralTypes));
            this.cbxIntegraStyle.DisplayMemberPath = "szName";
            this.cbxIntegraStyle.SelectedValuePath = "iValue";
            this.cbxIntegraStyle.SelectedIndex = 0;


            this.cbxCardType.SelectedIndex = 0;//会员卡类型标准卡
            this.inputWeekDay.SelectedIndex = 0;//星期默认一
        }



        /// <summary>
        /// 枚举值枚举类型绑定
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static List<KeyValueModel> GetDataTableFromEnumValue(Type enumType)
        {
            // Turns an enum into name/value pairs in field order, using a field's Description text
            // when one is present and the field name otherwise.
            List<KeyValueModel> dataSource = new List<KeyValueModel>();//创建一个  列表
            Type typeDescription = typeof(System.ComponentModel.DescriptionAttribute);

            // GetFields also returns the instance field that holds an enum's underlying value. Its
            // type is the integer type, not the enum, so the IsEnum check below skips it.
            System.Reflection.FieldInfo[] fields = enumType.GetFields();
            string strText = string.Empty;
            int strValue = 0;

            foreach (System.Reflection.FieldInfo field in fields)
            {
                if (field.FieldType.IsEnum)
                {
                    // Reads the static field's value and unboxes it to int, so this only works for
                    // int-based enums.
                    strValue = (int)enumType.InvokeMember(field.Name, System.Reflection.BindingFlags.GetField, null, null, null);
                    Object[] arr = field.GetCustomAttributes(typeDescription, true);
                    // For example, enum { A = 0, [Description("Bee")] B = 5 } yields (A, 0) and
                    // (Bee, 5).
                    if (arr.Length > 0)
                    {
                        DescriptionAttribute da = (DescriptionAttribute)arr[0];
                        strText = da.Description;
                    }
                    else
                    {
                        strText = field.Name;
                    }
                    KeyValueModel kv = new KeyValueModel();
                    kv.Name = strText;
                    kv.Value = strValue;
                    dataSource.Add(kv);
                }
            }

            return dataSource;
        }

        /// <summary>
        /// 清除控件默认数据
        /// </summary>
        /// <param name="bClear"></param>
        private void KillControlDefaultData(bool bClear)
        {
            // Resets the swipe, discount, card-kind, points-style and weekday combos to their
            // first items.
            this.cbxSwipeType.SelectedIndex = 0;
            this.cbxDiscountType.SelectedIndex = 0;

            // The device combo is reset only when asked. AddMemType passes false, so the chosen
            // device carries over to the next entry.
            if (bClear)
            {
                this.cbxCardDrivesType.SelectedIndex = 0;//卡片驱动类型编号  
            }

            this.cbxCardType.SelectedIndex = 0;//会员卡类型编号
            this.cbxIntegraStyle.SelectedIndex = 0;
            this.inputWeekDay.SelectedIndex = 0;
        }
        #endregion


        /// <summary>
        /// 生成会员类型 编号
        /// </summary>
        private void GenerateMemberType_no()
        {
            int iLen = 0;
            // Proposes the next number from the last two characters of the value from
            // GetValidMaxPK.
            string sValue = MemberProfileManager.Instance.GetValidMaxPK();
            if (!string.IsNullOrEmpty(sValue))
            {
                // For example, "A007" is cut to "07".
                if (sValue.Length > 2)
                {
                    sValue = sValue.Remove(0, sValue.Length - 2);
                }
                bool bResult = int.TryParse(sValue, out iLen);
                if (bResult)
                {
                    ++iLen;
                    // The cut-down value is parsed and increased by 1. Values up to 10 get a
                    // leading zero: "07" becomes 8 and shows "08", "09" becomes 10 and shows
                    // "010", and "17" becomes 18 and shows "18".
                    this.tbNo.Text = iLen > 10 ? iLen.ToString() : "0" + iLen.ToString();
                }
                else
                {
                    // If the last two characters are not a number, they are kept and "1" is
                    // appended, so "XYAB" becomes "AB1".
                    this.tbNo.Text = sValue + "1";
                }
            }
            else
            {
                // With no existing value the first number is "001".
                this.tbNo.Text = "001";
            }
        }

        /// <summary>
        /// 会员类型
        /// </summary>
        /// <returns></returns>
        private mem_type CreateMemTypeModel()
        {
            // Builds the type from the controls and returns null after a message on any invalid
            // input. The number checks apply only when adding, that is, when m_sType_no is empty.
            mem_type mlx = new mem_type();
            //检查会员类型编号是否存在
            if (string.IsNullOrEmpty(m_sType_no))
            {
                if (string.IsNullOrEmpty(this.tbNo.Text.Trim()))
                {
                    MessageBoxHelper.ShowDialogBox("会员类型编号不能为空!", "提示");
                    this.tbNo.Focus();
                    return null;
                }

                //网店会员需要检查会员类型编号是否包含会员店编号
                if (!string.IsNullOrEmpty(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
                {
                    // When a web-store code exists and the number does not contain it anywhere,
                    // the code is put in front: code "S1" with number "05" becomes "S105". The
                    // uniqueness check then runs on that result.
                    if (!this.tbNo.Text.Contains(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
                    {
                        this.tbNo.Text = ObleTra.EvsaNo.WebSystemManager.Instance.getScode() + this.tbNo.Text;
                    }
                }

                //检查会员类型编号是否存在，存在返回真，不存在返回假
                bool bResult = CheckMemLxBh();
                // A number that is already in use stops the add and puts focus back in the number
                // box.
                if (bResult)
                {
                    MessageBoxHelper.ShowDialogBox("会员类型编号已存在，请使用新的会员类型编号!", "提示");
                    this.tbNo.Focus();
                    return null;
                }
            }
            mlx.v_no = this.tbNo.Text.Trim();
            string sMemLxName = this.tbName.Text.Trim();
            if (string.IsNullOrEmpty(sMemLxName))
            {
                MessageBoxHelper.ShowDialogBox("会员类型名称不能为空!", "提示");
                this.tbName.Focus();
                return null;
            }
            else
            {
                mlx.v_name = sMemLxName;
                // The device type is stored only when one is selected. The card kind is stored as
                // the combo index.
                if (cbxCardDrivesType.SelectedValue != null) mlx.i_card_type = int.Parse(cbxCardDrivesType.SelectedValue.ToString());
                mlx.i_kind = this.cbxCardType.SelectedIndex;
                // The swipe mode is stored as an int, and the limit value is then taken only for
                // money mode (into f_money) or rate mode (into f_sk_rate). An empty box is
                // rejected in either case.
                mlx.i_sk_type = int.Parse(this.cbxSwipeType.SelectedValue.ToString());
                MemberProfileManager.EConsumptionLimitMode sk_type = (MemberProfileManager.EConsumptionLimitMode)this.cbxSwipeType.SelectedValue;
                if (sk_type == MemberProfileManager.EConsumptionLimitMode.LimitByMoney)
                {
                    if (string.IsNullOrEmpty(this.tbxSwipeLimitValue.Text.Trim()))
                    {
                        MessageBoxHelper.ShowDialogBox("使用限制不能为空!", "提示");
                        this.tbxSwipeLimitValue.Focus();
                        this.tbxSwipeLimitValue.SelectAll();
                        return null;
                    }
                    mlx.f_money = this.tbxSwipeLimitValue.InputValue;
                }
                else if (sk_type == MemberProfileManager.EConsumptionLimitMode.LimitByRate)
                {
                    if (string.IsNullOrEmpty(this.tbxSwipeLimitValue.Text.Trim()))
                    {
                        MessageBoxHelper.ShowDialogBox("使用限制不能为空!", "提示");
                        this.tbxSwipeLimitValue.Focus();
                        this.tbxSwipeLimitValue.SelectAll();
                        return null;
                    }
                    mlx.f_sk_rate = this.tbxSwipeLimitValue.InputValue;
                }

                //分卡折扣方案
                MemberProfileManager.MemberDiscountsTypes youhui_type = (MemberProfileManager.MemberDiscountsTypes)this.cbxDiscountType.SelectedValue;
                // Stores the discount type and only the one value that type needs. The plan list
                // is fetched again, so a plan pk is stored only while plans exist.
                mlx.i_youhui_type = (int)youhui_type;
                switch (youhui_type)
                {
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                        mlx.i_hy_price_type = Convert.ToInt32(this.cbxSpecialType.SelectedValue);
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                        // A fixed discount must be a whole number. Convert.ToInt32 throws on text
                        // such as "8.5".
                        if (!string.IsNullOrEmpty(this.tbFixedValue.Text.Trim()))
                        {
                            mlx.i_guding_zhekou = Convert.ToInt32(this.tbFixedValue.Text.Trim());
                        }
                        else
                        {
                            MessageBoxHelper.ShowDialogBox("固定折扣值不能为空!", "提示");
                            return null;
                        }
                        break;
                    case MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                        if (this.cbxDiscountNo.SelectedValue == null)
                        {
                            MessageBoxHelper.ShowDialogBox("请先选择折扣方案!", "提示");
                            return null;
                        }
                        List<sale_discount_package> faList = MarketingProgramManager.Instance.getFaLBList();
                        if (faList != null && faList.Count > 0)
                        {
                            mlx.i_zkfa_pk = Convert.ToInt32(this.cbxDiscountNo.SelectedValue);
                        }
                        else
                        {
                            MessageBoxHelper.ShowDialogBox("请先进行折扣方案设置!", "提示");
                            return null;
                        }
                        break;
                }

                //选择积分规则
                mlx.i_integral_kind = Convert.ToInt32(this.cbxIntegraStyle.SelectedValue);
                // The two checkboxes become 1 or 0. An unset (null) checkbox counts as checked
                // here, because only an explicit false gives 0.
                mlx.i_jfqz = this.tcbIsKeepInteger.IsChecked == false ? 0 : 1;
                mlx.i_zdzye = this.tzxCheckBoxIntegralAutoChangeBalance.IsChecked == false ? 0 : 1;
                // Empty text boxes are treated as "0" before conversion, so a blank ratio or count
                // is stored as 0.
                mlx.f_jf_zcz = Convert.ToDecimal(!string.IsNullOrEmpty(this.tbxProportion.Text.Trim()) ? this.tbxProportion.Text.Trim() : "0");
                mlx.i_time_counts = Convert.ToInt32(!string.IsNullOrEmpty(this.tbCycleTimes.Text.Trim()) ? this.tbCycleTimes.Text.Trim() : "0");
                mlx.i_day_counts = Convert.ToInt32(!string.IsNullOrEmpty(this.tbxSwipeTimes.Text.Trim()) ? this.tbxSwipeTimes.Text.Trim() : "0");
                mlx.f_day_money = Convert.ToDecimal(!string.IsNullOrEmpty(this.textBoxXXEMoney.Text.Trim()) ? this.textBoxXXEMoney.Text.Trim() : "0");
                // These two checkboxes are tested against true, so an unset state gives 0, unlike
                // the points flags above.
                mlx.i_first_cons_limit = (this.TzxCheckBoxFirstCons.IsChecked == true ? 1 : 0);
                mlx.f_first_cons_limit_value = this.textBoxFirstConsMoney.InputValue;
                mlx.t_start_time = this.dateTimeInputStart.SelectedDate;
                mlx.t_end_time = this.dateTimeInputEnd.SelectedDate;
                mlx.i_operator_pk = PublicVariables.CurrentUser.pk;
                mlx.v_operator_name = PublicVariables.CurrentUser.v_name;
                mlx.f_card_money = this.tbxLimitAmount.InputValue;
                mlx.i_qk_flag = this.tcbWithdrawCash.IsChecked == false ? 0 : 1;
                mlx.i_balance_no_discount = this.TzxCheckBoxBalanceNoDiscount.IsChecked == false ? 0 : 1;

                mlx.i_balance_deficiency_hint = (this.TzxCheckBoxBalanceDeficiencyHint.IsChecked == true ? 1 : 0);
                mlx.i_balance_no_slot_card = (this.TzxCheckBoxBalanceNoSlotCard.IsChecked == true ? 1 : 0);

                //满额赠送
                mlx.i_zs_type = this.comboBoxExZSMoney.SelectedIndex;
                // Gift type 1 stores a fixed amount and type 2 a rate, and both require text. Type
                // 0 stores neither.
                switch (mlx.i_zs_type)
                {
                    case 0:
                        break;
                    case 1:
                        if (string.IsNullOrEmpty(this.textBoxXZSMoney.Text.Trim()))
                        {
                            MessageBoxHelper.ShowDialogBox("赠送数值不能为空!", "提示");
                            this.textBoxXZSMoney.Focus();
                            this.textBoxXZSMoney.SelectAll();
                            return null;
                        }
                        mlx.f_zs_money = Convert.ToDecimal(this.textBoxXZSMoney.Text);
                        break;
                    case 2:
                        if (string.IsNullOrEmpty(this.textBoxXZSMoney.Text.Trim()))
                        {
                            MessageBoxHelper.ShowDialogBox("赠送数值不能为空!", "提示");
                            this.textBoxXZSMoney.Focus();
                            this.textBoxXZSMoney.SelectAll();
                            return null;
                        }
                        mlx.f_zs_rate = Convert.ToDecimal(this.textBoxXZSMoney.Text);
                        break;
                }

                //规则
                BindMemLxRuleData(mlx);
            }
            // Here the model also carries the limit-rule fields set by BindMemLxRuleData.
            return mlx;
        }

        /// <summary>
        /// 会员类型限制规则数据
        /// </summary>
        /// <param name="mlx">会员类型</param>
        private void BindMemLxRuleData(mem_type mlx)
        {
            // Reverse of BindLxDateForXianZhi. Indexes, 1/0 flags, input values and the six window
            // times are copied onto the model.
            mlx.i_xzfs = this.cbxLimitStyle.SelectedIndex;
            mlx.i_xzlx = this.cbxConsumeStyle.SelectedIndex;
            mlx.i_time1 = this.chboxTime1.IsChecked == true ? 1 : 0;
            mlx.i_time2 = this.chboxTime2.IsChecked == true ? 1 : 0;
            mlx.i_time3 = this.chboxTime3.IsChecked == true ? 1 : 0;
            mlx.f_time1_value = this.igInputValue1.InputValue;
            mlx.f_time2_value = this.igInputValue2.InputValue;
            mlx.f_time3_value = this.igInputValue3.InputValue;
            mlx.t_time1_start = this.dtpStartTime1.SelectedDateTime;
            mlx.t_time1_end = this.dtpEndTime1.SelectedDateTime;
            mlx.t_time2_start = this.dtpStartTime2.SelectedDateTime;
            mlx.t_time2_end = this.dtpEndTime2.SelectedDateTime;
            mlx.t_time3_start = this.dtpStartTime3.SelectedDateTime;
            mlx.t_time3_end = this.dtpEndTime3.SelectedDateTime;
        }

        /// <summary>
        /// 积分规则数据
        /// </summary>
        /// <returns></returns>
        private mem_integration_rule CreateMemJiFenGuiZeModel()
        {
            // Reverse of BindDateForJiFenGuiZeInit. It builds the points rule from the controls
            // under the number in tbNo and needs no stored data.
            mem_integration_rule jfgz = new mem_integration_rule();
            jfgz.i_kind = Convert.ToInt32(this.cbxIntegraStyle.SelectedValue);
            jfgz.v_hy_lx_no = this.tbNo.Text.Trim();
            jfgz.f_xiaofei_money = this.tbMoney.InputValue;
            jfgz.f_jifei_value = Convert.ToDecimal(this.tbJiFen.InputValue);
            jfgz.i_tjcp_flag = this.cbxtejiacai.IsChecked == false ? 0 : 1;
            jfgz.i_birthday_day = this.cbxBirthdayJiFen.IsChecked == false ? 0 : 1;
            // The int casts keep only the whole-number part of each input.
            jfgz.i_birthday_day_jf = (int)this.inputBirdayJiFen.InputValue;

            jfgz.i_hyxf_bjf = this.tzxCheckBoxMemberConsumptionNoPoints.IsChecked == false ? 0 : 1;

            jfgz.i_birthday_month = this.cbxBirthdayMonthJiFen.IsChecked == false ? 0 : 1;
            jfgz.i_birthday_month_jf = (int)this.inputBirthMonthJiFen.InputValue;

            jfgz.i_month = this.cbxMonthJiFen.IsChecked == false ? 0 : 1;
            jfgz.i_month_day = (int)this.inputDay.InputValue;
            jfgz.i_month_day_jf = (int)this.inputDayJiFen.InputValue;

            jfgz.i_week = this.cbxWeekdayJiFen.IsChecked == false ? 0 : 1;
            // The 0-based combo index becomes a 1-based weekday: index 0 is stored as 1.
            jfgz.i_week_day = this.inputWeekDay.SelectedIndex + 1;
            jfgz.i_week_day_jf = (int)this.inputWeekDayJiFen.InputValue;

            jfgz.i_time = this.cbxTimeJiFen.IsChecked == false ? 0 : 1;
            jfgz.i_time_jf = (int)this.inputTimeJiFen.InputValue;
            jfgz.t_start_time = this.dtStartTime.SelectedDateTime;
            jfgz.t_end_time = this.dtEndTime.SelectedDateTime;

            jfgz.i_date = this.cbxDateJiFen.IsChecked == false ? 0 : 1;
            jfgz.i_date_jf = (int)this.inputDateJiFen.InputValue;
            // The dates may be null when the pickers are empty.
            jfgz.t_start_date = this.dtStartDate.SelectedDate;
            jfgz.t_end_date = this.dtEndDate.SelectedDate;
            return jfgz;
        }

        /// <summary>
        /// 获取当前输入条件充值赠送金额设置
        /// </summary>
        /// <returns></returns>
        public List<mem_gift_item_rule> getDishesRechargeRuleInfoByInput(string tbNo)
        {
            //每次操作都删除原有数据
            MemberProfileManager.Instance.DeleteGiftItemData(tbNo);
            // Stored gift items and gift rules for the number are deleted, and every rule in
            // m_AllGiftItemRule is inserted again. This runs on every save, whether or not rules
            // were edited.
            MemberProfileManager.Instance.DeleteGiftItemRuleData(tbNo);

            List<mem_gift_item> giftItemList = null;
            //统一添加
            foreach (var item in m_AllGiftItemRule)
            {
                item.t_create_time = DateTime.Now;
                item.v_hy_lx_no = tbNo;
                // giveRuleAdd returns the new rule pk, and the rule's gift items are linked to it.
                int giftRulePK = MemberProfileManager.Instance.giveRuleAdd(item);

                // Items are found by the rule's start amount. A missing key throws
                // KeyNotFoundException, and rules sharing a start amount both receive the same
                // item list.
                giftItemList = m_DicRuleGiftItemList[item.f_ks_money.Value];
                if (giftItemList != null)
                {
                    foreach (var itemGift in giftItemList)
                    {
                        itemGift.v_hy_lx_no = tbNo;
                        itemGift.i_gift_rule_pk = giftRulePK;
                        MemberProfileManager.Instance.zspxAdd(itemGift);
                    }
                }
            }
            // Returns the same in-memory list it wrote, with each rule now stamped with the number
            // and the current time.
            return m_AllGiftItemRule;
        }


        /// <summary>
        /// 商品类别积分规则
        /// </summary>
        /// <returns></returns>
        private List<mem_goodtype_integration_rule> CreatemMemGoodsJiFenGuiZeModelList()
        {
            List<mem_goodtype_integration_rule> jfgzmodelList = new List<mem_goodtype_integration_rule>();
            var type = (MemberProfileManager.MemberIntegralTypes)cbxIntegraStyle.SelectedValue;
            // Returns an empty list unless the style is by goods class. In that case every bound
            // row is stamped with the number in tbNo and returned.
            if (type == MemberProfileManager.MemberIntegralTypes.IntegralByDishesBigClass)
            {
                foreach (mem_goodtype_integration_rule model in GoodtypeIntegrationRuleList)
                {
                    model.v_hy_lx_no = this.tbNo.Text.Trim();
                    jfgzmodelList.Add(model);
                }
            }
            return jfgzmodelList;
        }

        /// <summary>
        ///  充值赠送设置规则
        /// </summary>
        /// <param name="sResult">输出信息</param>
        /// <returns>成功返回true，失败返回false</returns>
        private List<mem_given_rules> CreateMemCzzsModelList(ref bool sResult)
        {
            // The list is a new List holding the same rule objects, so stamping the number also
            // changes the rows shown in the grid.
            List<mem_given_rules> bzgzList = GivenMoneyRuleList.ToList();
            bzgzList.ForEach(t => t.v_hy_lx_no = this.tbNo.Text.Trim());

            foreach (var item in bzgzList)
            {
                // A start above its end is rejected. sResult is written only on failure, so
                // callers must pass in true.
                if (item.f_start_money > item.f_end_money)
                {
                    MessageBoxHelper.ShowDialogBox("充值赠送设置的起始值不能大于结束值!", "提示");
                    sResult = false;
                    return null;
                }

                // Counts the rules that touch this one's range: covering its start, lying inside
                // it, or covering its end. The rule always matches itself, so more than one match
                // means an overlap.
                var results = bzgzList.Where(t => (t.f_start_money <= item.f_start_money && t.f_end_money >= item.f_start_money)
                    || (t.f_start_money >= item.f_start_money && t.f_end_money <= item.f_end_money)
                    || (t.f_start_money <= item.f_end_money && t.f_end_money >= item.f_end_money)).ToList();
                // Shared edges count as overlap. 0–100 and 100–200 are rejected, while 0–100 and
                // 101–200 pass.
                if (results != null && results.Count > 1)
                {
                    MessageBoxHelper.ShowDialogBox("充值赠送设置的充值金额不能与其它充值赠送设置的充值金额重复!", "提示");
                    sResult = false;
                    return null;
                }
            }

            return bzgzList;
        }

        /// <summary>
        /// Validates the coupon rows with the same range and overlap rules as the recharge rules,
        /// and pairs each rule with its detail rows.
        /// </summary>
        private Dictionary<mem_type_discount_coupon, List<mem_type_discount_coupon_detail>> CreateGiveDiscountCoupon(ref bool sResult)
        {
            // No rows is not an error: sResult becomes true and the result is null.
            if (GivenDiscountCouponList == null || GivenDiscountCouponList.Count == 0)
            {
                sResult = true;
                return null;
            }
            sResult = true;
            Dictionary<mem_type_discount_coupon, List<mem_type_discount_coupon_detail>> couponAndDetailList = new Dictionary<mem_type_discount_coupon, List<mem_type_discount_coupon_detail>>();
            foreach (var discountRule in GivenDiscountCouponList)
            {
                if (discountRule.CouponModel.f_start_money > discountRule.CouponModel.f_end_money)
                {
                    MessageBoxHelper.ShowDialogBox("赠送设置的起始值不能大于结束值!", "提示");
                    sResult = false;
                    return null;
                }

                var result = GivenDiscountCouponList.Where(t => (t.CouponModel.f_start_money <= discountRule.CouponModel.f_start_money && t.CouponModel.f_end_money >= discountRule.CouponModel.f_start_money)
                    || (t.CouponModel.f_start_money >= discountRule.CouponModel.f_start_money && t.CouponModel.f_end_money <= discountRule.CouponModel.f_end_money)
                    || (t.CouponModel.f_start_money <= discountRule.CouponModel.f_end_money && t.CouponModel.f_end_money >= discountRule.CouponModel.f_end_money)).ToList();
                if (result != null && result.Count > 1)
                {
                    MessageBoxHelper.ShowDialogBox("赠送设置的充值金额不能与其它充值赠送设置的充值金额重复!", "提示");
                    sResult = false;
                    return null;
                }

                // The current operator, and the creation time for details, are stamped on the
                // bound objects themselves.
                discountRule.CouponModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                discountRule.CouponModel.v_operater = PublicVariables.CurrentUser.v_name;

                List<mem_type_discount_coupon_detail> detailList = new List<mem_type_discount_coupon_detail>();

                foreach (var detail in discountRule.CouponDetailList)
                {
                    detail.CouponDetailModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                    detail.CouponDetailModel.v_operater = PublicVariables.CurrentUser.v_name;
                    detail.CouponDetailModel.t_create_time = DateTime.Now;
                    detailList.Add(detail.CouponDetailModel);
                }

                // The dictionary is keyed by the rule objects, and UpdateDiscountCoupon walks it
                // to insert each rule and then its details.
                couponAndDetailList.Add(discountRule.CouponModel, detailList);
            }
            return couponAndDetailList;
        }
        #region 选择项目

        /// <summary>
        /// 添加赠送项目规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExInsert_Click(object sender, RoutedEventArgs e)
        {
            LogHelper.WriteDebugLog(this.GetType(), "添加赠送项目规则");
            // The selector receives the current rule list. A cancelled dialog adds nothing.
            SelectGoodsProjectWindow si = new SelectGoodsProjectWindow();
            si.m_giftItemRuleModelList = m_AllGiftItemRule;
            si.Owner = this;
            si.ShowDialog();
            if (si.DialogResult == false)
            {
                return;
            }
            // The new rule exists only in memory until a save runs
            // getDishesRechargeRuleInfoByInput.
            mem_gift_item_rule model = new mem_gift_item_rule();
            model.f_js_money = si.m_giftItemRuleModel.f_js_money.Value;//结束价格
            model.f_ks_money = si.m_giftItemRuleModel.f_ks_money.Value;//起始价格
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.t_create_time = DateTime.Now;
            model.v_hy_lx_no = this.tbNo.Text.Trim();
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            m_AllGiftItemRule.Add(model);

            List<GoodItemInfo> itemList = si.m_SelectItemList;
            // The display row gets no pk, because the rule has not been stored yet.
            giveItemsRuleModel ruleModel = new giveItemsRuleModel();
            ruleModel.startMoney = si.m_giftItemRuleModel.f_ks_money.Value;
            ruleModel.endMoney = si.m_giftItemRuleModel.f_js_money.Value;
            ruleModel.giveItems = string.Join(",", itemList.Select(t => t.v_name).ToList());
            GiveItemsRuleModels.Add(ruleModel);

            List<mem_gift_item> giftItemlist = new List<mem_gift_item>();
            #region 生成赠送商品添加到集合中
            // Each selected goods item becomes a gift entity under the number in tbNo, and each
            // one is written to the system log.
            foreach (GoodItemInfo item in si.m_SelectItemList)
            {
                mem_gift_item entity = new mem_gift_item();
                entity.f_amount = item.i_count;
                entity.i_dalei_pk = item.i_type_pk;
                entity.i_goods_pk = item.pk;
                entity.i_good_type = item.type;
                entity.i_operator_pk = PublicVariables.CurrentUser.pk;
                entity.v_operator_name = PublicVariables.CurrentUser.v_name;
                entity.v_goods_name = item.v_name;
                entity.v_danwei_name = item.v_unit_name;
                entity.i_danwei_pk = item.i_unit_pk;
                entity.v_hy_lx_no = this.tbNo.Text.Trim();
                entity.v_goods_no = item.v_no;
                entity.v_dalei_name = item.v_type_name;
                entity.i_dalei_pk = item.i_type_pk;
                entity.f_total_money = item.f_retail_price;
                giftItemlist.Add(entity);
                SystemLogger.InsertLoggerToSystem("会员类型", PublicVariables.CurrentUser.v_name + " 通过界面创建 " + entity.v_goods_name, 0);
            }
            // A rule whose start amount is already in the dictionary replaces the item list stored
            // there.
            if (m_DicRuleGiftItemList.ContainsKey(ruleModel.startMoney))
            {
                m_DicRuleGiftItemList[ruleModel.startMoney] = giftItemlist;
            }
            else
            {
                m_DicRuleGiftItemList.Add(ruleModel.startMoney, giftItemlist);
            }
            #endregion
        }


        /// <summary>
        /// 删除赠送项目规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes only from memory. Storage is rewritten at the next save.
            giveItemsRuleModel model = gridDataGiftItem.SelectedItem as giveItemsRuleModel;
            if (model == null)
            {
                MessageBoxHelper.ShowDialogBox("请选择项目规则行!", "提示");
                return;
            }

            if (!MessageBoxHelper.ShowAskDialogBox("您确定要删除该项目规则行吗?", "提示"))
            {
                return;
            }

            // The rule is found by start amount, so only the first rule with that amount is
            // removed.
            mem_gift_item_rule rule = m_AllGiftItemRule.FirstOrDefault(t => t.f_ks_money == model.startMoney);
            if (rule == null)
            {
                MessageBoxHelper.ShowDialogBox("找不到当前项目规则行!", "提示");
                return;
            }
            // The display row, the rule and its items are removed together so the three stores
            // stay aligned.
            GiveItemsRuleModels.Remove(model);
            m_AllGiftItemRule.Remove(rule);
            m_DicRuleGiftItemList.Remove(rule.f_ks_money.Value);
            SystemLogger.InsertLoggerToSystem("会员类型", PublicVariables.CurrentUser.v_name + " 删除项目规则行", 0);
        }

        /// <summary>
        /// 修改赠送项目规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExModify_Click(object sender, RoutedEventArgs e)
        {
            LogHelper.WriteDebugLog(this.GetType(), "修改项目规则");
            //原先的选中行
            if (SelectGiveItemsRuleModel == null)
            {
                MessageBoxHelper.ShowDialogBox("请先选择项目规则行!", "提示");
                return;
            }
            // The rule is found by the start amount of the selected display row. With no match the
            // handler stops silently.
            var modelOld = m_AllGiftItemRule.FirstOrDefault(t => t.f_ks_money == SelectGiveItemsRuleModel.startMoney);
            if (modelOld == null)
            {
                return;
            }
            // The rule is taken out of the list passed to the selector while it is being edited,
            // and put back after the dialog closes.
            m_AllGiftItemRule.Remove(modelOld);
            SelectGoodsProjectWindow window = new SelectGoodsProjectWindow();
            window.m_giftItemRuleModel = modelOld;
            window.m_giftItemRuleModelList = m_AllGiftItemRule;
            window.isEdit = true;
            // The selector is pre-filled with the rule's current items. The dictionary indexer
            // throws if the start amount has no entry.
            List<mem_gift_item> giftItemList = m_DicRuleGiftItemList[modelOld.f_ks_money.Value];
            if (giftItemList != null)
            {
                foreach (var item in giftItemList)
                {
                    GoodItemInfo ginfo = new GoodItemInfo();
                    ginfo.pk = item.i_goods_pk.Value;
                    ginfo.v_no = item.v_goods_no;
                    ginfo.v_name = item.v_goods_name;
                    ginfo.v_type_name = item.v_dalei_name;
                    ginfo.f_retail_price = item.f_total_money;
                    ginfo.type = item.i_good_type.Value;
                    ginfo.i_count = (int)item.f_amount.Value;//赠送数量
                    window.m_SelectItemList.Add(ginfo);
                }
            }
            window.Owner = this;
            window.ShowDialog();
            // This re-add runs before the result check, so a cancelled dialog also restores the
            // rule to the list.
            m_AllGiftItemRule.Add(window.m_giftItemRuleModel);
            if (!window.DialogResult.GetValueOrDefault())
            {
                return;
            }

            // Null items from the selector are skipped, and the rest become new gift entities
            // under the number in tbNo.
            List<mem_gift_item> giftItemNewList = new List<mem_gift_item>();
            foreach (GoodItemInfo item in window.m_SelectItemList)
            {
                if (item == null)
                {
                    continue;
                }

                mem_gift_item entity = new mem_gift_item();
                entity.f_amount = item.i_count;
                entity.i_dalei_pk = item.i_type_pk;
                entity.i_goods_pk = item.pk;
                entity.i_good_type = item.type;
                entity.i_operator_pk = PublicVariables.CurrentUser.pk;
                entity.v_operator_name = PublicVariables.CurrentUser.v_name;
                entity.v_goods_name = item.v_name;
                entity.v_danwei_name = item.v_unit_name;
                entity.i_danwei_pk = item.i_unit_pk;
                entity.v_hy_lx_no = this.tbNo.Text.Trim();
                entity.v_goods_no = item.v_no;
                entity.f_total_money = item.f_retail_price;
                entity.v_dalei_name = item.v_type_name;
                giftItemNewList.Add(entity);
            }

            // The display row gets the new names and the range read from modelOld after the
            // dialog.
            SelectGiveItemsRuleModel.giveItems = string.Join(",", giftItemNewList.Select(t => t.v_goods_name).ToList());
            // Items are stored under modelOld's start amount as read after the dialog, replacing
            // any list already under that key.
            if (m_DicRuleGiftItemList.ContainsKey(modelOld.f_ks_money.Value))
            {
                m_DicRuleGiftItemList[modelOld.f_ks_money.Value] = giftItemNewList;
            }
            else
            {
                m_DicRuleGiftItemList.Add(modelOld.f_ks_money.Value, giftItemNewList);
            }
            SelectGiveItemsRuleModel.startMoney = modelOld.f_ks_money.Value;
            SelectGiveItemsRuleModel.endMoney = modelOld.f_js_money.Value;
            // Resetting ItemsSource makes the grid redraw the row whose fields were changed
            // directly.
            gridDataGiftItem.ItemsSource = null;
            gridDataGiftItem.ItemsSource = GiveItemsRuleModels;
            SystemLogger.InsertLoggerToSystem("会员类型", PublicVariables.CurrentUser.v_name + " 修改项目规则", 0);

        }

        /// <summary>
        /// 鼠标双击修改赠送规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridDataGiftItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, which ignores its arguments.
            tzxButtonExModify_Click(null, null);
        }

        #endregion

        #region 充值赠送TAB
        /// <summary>
        /// 当前xaml定义的按比例赠送计算类型所改变调用的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxExZSMoney_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iMaxlength1 = 9999999;
            int iMaxlength2 = 100;
            // Index 0 hides the gift value. Index 1 takes a non-negative decimal amount up to
            // 9999999. Index 2 takes an integer percentage up to 100.
            switch (comboBoxExZSMoney.SelectedIndex)
            {
                case 0:
                    //不赠送
                    this.labelXZSDescrib.Visibility = Visibility.Hidden;
                    this.textBoxXZSMoney.Visibility = Visibility.Hidden;
                    break;
                // Switching to 1 or 2 clears the text, so a stored value must be written after the
                // index is set.
                case 1:
                    //固定金额
                    this.labelXZSDescrib.Visibility = Visibility.Visible;
                    this.textBoxXZSMoney.Visibility = Visibility.Visible;
                    textBoxXZSMoney.Max = iMaxlength1;
                    textBoxXZSMoney.InputBoxType = FenteTia.Controls.TextBoxs.InputType.NonNegativeDecimal;
                    textBoxXZSMoney.Text = "";
                    this.labelXZSDescrib.Content = "赠送金额:";
                    break;
                case 2:
                    //按比例赠送，用当前充值金额乘赠送比例等于赠送金额
                    this.labelXZSDescrib.Visibility = Visibility.Visible;
                    this.textBoxXZSMoney.Visibility = Visibility.Visible;
                    textBoxXZSMoney.Max = iMaxlength2;
                    textBoxXZSMoney.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Integer;
                    textBoxXZSMoney.Text = "";
                    this.labelXZSDescrib.Content = "赠送比例:";
                    break;
            }
        }

        /// <summary>
        /// 充值赠送项目回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridCzzsgz_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //焦点为最后一列时，按Tab键，转到下一行第一列
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                // Enter and Tab are both consumed. Only the element that has keyboard focus is
                // moved.
                UIElement element = Keyboard.FocusedElement as UIElement;
                if (element == null) return;

                e.Handled = true;
                // In the last column the key is swallowed and nothing moves.
                if (dataGridGiveList.CurrentCell.Column == null || dataGridGiveList.CurrentCell.Column.DisplayIndex == this.dataGridGiveList.Columns.Count - 1) return;
                if (element != null)
                {
                    // Focus moves to the next element, and then the "decR" element in the grid's
                    // current cell is looked up.
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                int curRowIndex = dataGridGiveList.Items.IndexOf(dataGridGiveList.CurrentItem);
                int curColIndex = dataGridGiveList.Columns.IndexOf(dataGridGiveList.CurrentColumn);
                // When that element is the decimal text box, its text is selected and it takes
                // focus, so typing replaces the old value.
                object elementText = Modules.Common.DataGridHelper.FindElementName(this.dataGridGiveList, curColIndex, curRowIndex, "decR");//绑定的第二列
                if (elementText != null)
                {
                    FenteTia.Controls.TextBoxs.ZenrarenDecmalTextBoxEx tb = elementText as FenteTia.Controls.TextBoxs.ZenrarenDecmalTextBoxEx;
                    if (tb != null)
                    {
                        tb.SelectAll();
                        tb.Focus();
                    }
                }
            }
        }

        /// <summary>
        ///  充值赠送添加规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddGivenMoneyRules_Click(object sender, RoutedEventArgs e)
        {
            // Adds an empty rule. Its type number is still blank at this point, and
            // CreateMemCzzsModelList stamps it at save time.
            mem_given_rules model = new mem_given_rules();
            GivenMoneyRuleList.Add(model);
            string sLog = string.Format("{0}({1}) 创建会员类型 {2} 按比例赠送规则", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_hy_lx_no);
            SystemLogger.InsertLoggerToSystem("会员类型", sLog, 0);
            // Moves the grid selection forward one row.
            this.dataGridGiveList.SelectedIndex++;
        }

        /// <summary>
        ///  充值赠送删除规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelGivenMoneyRules_Click(object sender, RoutedEventArgs e)
        {
            // Removes the selected rule from memory only. The stored rules are replaced at the
            // next save.
            mem_given_rules model = this.dataGridGiveList.SelectedItem as mem_given_rules;
            if (model != null)
            {
                GivenMoneyRuleList.Remove(model);
                this.dataGridGiveList.Items.Refresh();
                string sLog = string.Format("{0}({1}) 删除会员类型 {2} 按比例赠送规则", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_hy_lx_no);
                SystemLogger.InsertLoggerToSystem("会员类型", sLog, 0);
            }
        }

        /// <summary>
        /// 充值赠送设置添加行时执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void memTypeDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        /// <summary>
        /// 充值起始计算的时候触发的判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxCzStart_LostFocus(object sender, RoutedEventArgs e)
        {
            if (SelectMoneyRuleData == null)
            {
                return;
            }


            // A start above the end resets the start to 0. For example, start 500 with end 300
            // becomes start 0.
            if (SelectMoneyRuleData.f_start_money > SelectMoneyRuleData.f_end_money)
            {
                SelectMoneyRuleData.f_start_money = 0;
                MessageBoxHelper.ShowDialogBox("充值起始金额不能大于结束金额!", "提示");
            }
        }

        #endregion

        /// <summary>
        /// 每月赠送积分日期不能为0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inputDay_LostFocus(object sender, RoutedEventArgs e)
        {
            // A monthly day of 0 is changed to 1.
            if (inputDay.InputValue == 0)
            {
                inputDay.Text = "1";
            }
        }

        /// <summary>
        /// 赠送优惠卡券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddDiscountCoupon_Click(object sender, RoutedEventArgs e)
        {
            // The new row takes the highest Id plus 1, or 1 when the list is empty, so the row can
            // be found again after the dialog.
            GiveDiscountCouponClass model = new GiveDiscountCouponClass();
            int iMaxId = 1;
            if (GivenDiscountCouponList != null && GivenDiscountCouponList.Count > 0)
            {
                iMaxId = GivenDiscountCouponList.Max(t => t.Id) + 1;
            }
            model.Id = iMaxId;
            model.CouponModel = new mem_type_discount_coupon();
            model.CouponDetailList = new List<GiveDiscountCouponModel>();
            // The row is added before the dialog opens and is removed again if the dialog is
            // cancelled or no coupon is selected.
            GivenDiscountCouponList.Add(model);

            UpdateMemCouponWindow si = new UpdateMemCouponWindow();
            si.Owner = this;
            si.SelectGiveDiscountModel = model;
            si.couponType = UpdateMemCouponWindow.CouponType.UpdateCoupon;
            si.ShowDialog();
            if (si.isFlag == false)
            {
                GivenDiscountCouponList.Remove(model);
                return;
            }

            if (si.m_SelectItemList == null || si.m_SelectItemList.Count == 0)
            {
                GivenDiscountCouponList.Remove(model);
                return;
            }

            GiveDiscountCouponClass model1 = GivenDiscountCouponList.FirstOrDefault(t => t.Id == model.Id);
            if (model1 == null)
            {
                return;
            }
            // Copies the dialog's rule back and rebuilds the detail list. Each item's amount is
            // copied into its detail model, which is what gets saved.
            model1.CouponModel = si.SelectGiveDiscountModel.CouponModel;
            string discountNames = "";
            model1.CouponDetailList.Clear();
            foreach (var item in si.m_SelectItemList)
            {
                item.CouponDetailModel.f_amount = item.Amount;
                discountNames += item.CouponName + "," + item.Amount.ToString() + "，";
                model1.CouponDetailList.Add(item);
            }
            // The name is built as "name,amount" pairs separated by full-width commas, with the
            // trailing one trimmed.
            discountNames = discountNames.TrimEnd(new char[] { '，' });
            model1.GiveDiscountName = discountNames;
        }

        /// <summary>
        /// 修改赠送优惠卡券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateDiscountCoupon_Click(object sender, RoutedEventArgs e)
        {
            //原先的选中行
            if (SelectGivenDiscountCoupon == null)
            {
                // Nothing happens until a row is selected.
                MessageBoxHelper.ShowDialogBox("请先选择赠送记录行", "提示");
                return;
            }

            // The dialog works on the selected row object itself. Cancelling, or returning no
            // items, skips the rebuild below.
            UpdateMemCouponWindow si = new UpdateMemCouponWindow();
            si.Owner = this;
            si.SelectGiveDiscountModel = SelectGivenDiscountCoupon;
            si.couponType = UpdateMemCouponWindow.CouponType.UpdateCoupon;
            si.ShowDialog();
            if (si.isFlag == false)
            {
                return;
            }

            if (si.m_SelectItemList == null || si.m_SelectItemList.Count == 0)
            {
                return;
            }

            // The row is found by Id, then its rule, details and display name are rebuilt the same
            // way as in the add handler.
            GiveDiscountCouponClass model1 = GivenDiscountCouponList.FirstOrDefault(t => t.Id == SelectGivenDiscountCoupon.Id);
            if (model1 == null)
            {
                return;
            }
            model1.CouponModel = si.SelectGiveDiscountModel.CouponModel;
            string discountNames = "";
            model1.CouponDetailList.Clear();
            foreach (var item in si.m_SelectItemList)
            {
                item.CouponDetailModel.f_amount = item.Amount;
                discountNames += item.CouponName + "," + item.Amount.ToString() + "，";
                model1.CouponDetailList.Add(item);
            }
            discountNames = discountNames.TrimEnd(new char[] { '，' });
            model1.GiveDiscountName = discountNames;
        }
        /// <summary>
        /// 删除赠送优惠卡券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelDiscountCoupon_Click(object sender, RoutedEventArgs e)
        {
            if (SelectGivenDiscountCoupon == null)
            {
                MessageBoxHelper.ShowDialogBox("请先选择赠送记录行", "提示");
                return;
            }

            // Removes the row from memory only. UpdateDiscountCoupon replaces the stored coupon
            // rules at the next save.
            GiveDiscountCouponClass model = GivenDiscountCouponList.FirstOrDefault(t => t.Id == SelectGivenDiscountCoupon.Id);
            if (model == null)
            {
                return;
            }

            GivenDiscountCouponList.Remove(model);
        }

        /// <summary>
        /// 鼠标双击修改赠送规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridDataGiftCoupon_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the coupon update handler, which ignores its arguments.
            btnUpdateDiscountCoupon_Click(null, null);
        }
    }
}
