/*
 * A member recharge window: the cashier loads one member by IC card, by text search or by
 * fingerprint, enters the received amount and the gift amount, and saves the recharge. Loading the
 * window reads the parameter settings into private fields and lays out the commission, gift item
 * and coupon panels. When the received box loses focus, the gift money, the charge amount and the
 * new total are worked out again, along with any debt offset, gift items and coupons. Saving goes
 * through ChongZhi, which checks the member and the amounts and may take payment through an
 * external pay dialog or rewrite the IC card. It then changes the loaded member's money fields in
 * place, stores the recharge record, and writes the debt settlement, commission, gift item and
 * coupon records, logs, a printed voucher and an SMS. The steps share currentMemberModel, the
 * static currentCreditMoney and the setting strings, so a member must be loaded through
 * SetMemberDataToView before any calculation or save has data to work on.
 */
using Entity = GarviTro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using FenteTia.Template;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// 会员充值
    /// </summary>
    public partial class MemberChargeNewWindow : WindowBase
    {



        /// <summary>
        /// 暂时存储的会籍顾问的搜索数据
        /// </summary>
        private ObservableCollection<GarviTro.emp_staff_info> _memberCommissionsDataSource = new ObservableCollection<GarviTro.emp_staff_info>();


        /// <summary>
        /// 用于绑定的会籍顾问或是人员列表
        /// </summary>
        public ObservableCollection<GarviTro.emp_staff_info> MemberCommissionsDataSource
        {
            get
            {
                return _memberCommissionsDataSource;
            }
            set
            {
                _memberCommissionsDataSource = value;
                // The whole collection is replaced and a change notification is raised.
                // SortCommission assigns this property and MemberCommissionsList the same new
                // collection, so both names point at one instance after that call.
                this.OnPropertyChanged("MemberCommissionsDataSource");
            }
        }



        /// <summary>
        /// Holds the staff who passed SortCommission's i_state_type == 0 filter. The SearchString
        /// filter reads from it, and each new blank commission row gets its own copy of it as its
        /// Datalists.
        /// </summary>
        private ObservableCollection<GarviTro.emp_staff_info> _memberCommissionsList = new ObservableCollection<GarviTro.emp_staff_info>();
        /// <summary>
        /// 存储所有的会籍顾问或是人员列表
        /// </summary>
        public ObservableCollection<GarviTro.emp_staff_info> MemberCommissionsList
        {
            get
            {
                return _memberCommissionsList;
            }
            set
            {
                _memberCommissionsList = value;
                this.OnPropertyChanged("MemberCommissionsList");
            }
        }
        /// <summary>
        /// 搜素框使用的参数
        /// </summary>
        public string placeHolderString = "搜素工号/姓名";
        /// <summary>
        /// 搜索框属性
        /// </summary>
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; this.OnPropertyChanged("PlaceHolderString"); }
        }
        
        private string _searchString;

        public string SearchString
        {
            get { return _searchString; }
            set 
            { 
                _searchString = value;
                // When the text still equals the placeholder, the filter runs with an empty
                // string. string.Contains("") is true for every name, so the selected row gets the
                // full staff list back instead of an empty result.
                string searchString = "";
                if(SearchString!=placeHolderString)
                {
                    searchString = _searchString;
                }
                // A staff member matches when the text appears anywhere in the name or in the
                // number. For example, "12" matches number "A120" as well as any name that
                // contains "12".
                var result = MemberCommissionsList.Where(e => e.v_name.Contains(searchString) || e.v_no.Contains(searchString)).ToList();
                // Only the currently selected commission row receives the filtered list. With no
                // row selected, the text is stored and notified but nothing is filtered.
                if(SelectEmpCommissionModel!=null)
                {
                    SelectEmpCommissionModel.Datalists = new ObservableCollection<Entity.emp_staff_info>(result);
                }

                OnPropertyChanged("SearchString"); 
            }
        }

        /// <summary>
        /// The shown code only reads this property. SearchString and
        /// emplyeeComboBox_SelectionChanged both do nothing while it is null.
        /// </summary>
        private empCommissionModel _selectEmpCommissionModel = null;
        /// <summary>
        /// 选择的会员或是人员
        /// </summary>
        public empCommissionModel SelectEmpCommissionModel
        {
            get { return _selectEmpCommissionModel; }
            set { _selectEmpCommissionModel = value; this.OnPropertyChanged("SelectEmpCommissionModel"); }
        }



        /// <summary>
        /// SortCommission resets this to a single blank row. A blank row is appended whenever the
        /// last row is edited or deleted, so there is normally one empty row to pick the next staff
        /// member in. Rows whose empMemModel is null are skipped by the save check, by the
        /// commission recalculation and by AddCommissionRecord.
        /// </summary>
        private ObservableCollection<empCommissionModel> _empCommissionRecordList = new ObservableCollection<empCommissionModel>();
        /// <summary>
        /// 会籍提成人员列表
        /// </summary>
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get
            {
                return _empCommissionRecordList;
            }
            set
            {
                _empCommissionRecordList = value;
                this.OnPropertyChanged("EmpCommissionRecordList");
            }
        }


        /// <summary>
        /// LoadGiftItemList replaces the whole collection, btnExChange_Click rebuilds it from the
        /// picker dialog, and ChongZhiGoodTimeItemToMember saves its rows. It is cleared when a
        /// member is loaded, when the amount is recalculated and after a save.
        /// </summary>
        private ObservableCollection<GarviTro.mem_gift_item> _giftItemList = new ObservableCollection<Entity.mem_gift_item>();
        /// <summary>
        /// 赠送项目列表
        /// </summary>
        public ObservableCollection<GarviTro.mem_gift_item> GiftItemList
        {
            get { return _giftItemList; }
            set { _giftItemList = value; this.OnPropertyChanged("GiftItemList"); }
        }
        /// <summary>
        /// 存储全部的支付方式
        /// </summary>
        private List<GarviTro.base_cashier_way> _paymentWayList = new List<Entity.base_cashier_way>();
        /// <summary>
        /// 支付方式列表
        /// </summary>
        public List<GarviTro.base_cashier_way> PaymentWayList
        {
            // Filled once in Window_Loaded. ICCardPayChongZhi_Click searches this list for the
            // entry with i_payment_type 15.
            get { return _paymentWayList; }
            set { _paymentWayList = value; this.OnPropertyChanged("PaymentWayList"); }
        }

        /// <summary>
        /// 选择的支付方式
        /// </summary>
        private GarviTro.base_cashier_way _selectPaymentWay = null;

        /// <summary>
        /// 选择的支付方式属性
        /// </summary>
        public GarviTro.base_cashier_way SelectPaymentWay
        {
            // ChongZhi refuses to save while this is null; the check comes after the operator has
            // already confirmed. ICCardPayChongZhi_Click overwrites it before it saves.
            get { return _selectPaymentWay; }
            set { _selectPaymentWay = value; this.OnPropertyChanged("SelectPaymentWay"); }
        }


        /// <summary>
        /// Holds one page of at most five recharge gift rules for the loaded member type. Both
        /// SetMemberDataToView and RefreshGivenRuleList rebuild it.
        /// </summary>
        private ObservableCollection<GiveRuleModelBase> _givenMoneyRuleList = new ObservableCollection<GiveRuleModelBase>();

        /// <summary>
        /// 用于绑定的赠送规则列表
        /// </summary>
        public ObservableCollection<GiveRuleModelBase> GivenMoneyRuleList
        {
            get { return _givenMoneyRuleList; }
            set { _givenMoneyRuleList = value; this.OnPropertyChanged("GivenMoneyRuleList"); }
        }


        /// <summary>
        /// 选择的自动到指定的赠送规则选项
        /// </summary>
        private GiveRuleModelBase _selectGivenMoneyRuleModel = null;

        /// <summary>
        /// 绑定已经选择好的赠送规则相关数据
        /// </summary>
        public GiveRuleModelBase SelectGivenMoneyRuleModel
        {
            // cmbSenMoney_SelectionChanged copies this rule's f_end_money into the received box. A
            // new text search resets it to null.
            get { return _selectGivenMoneyRuleModel; }
            set { _selectGivenMoneyRuleModel = value; this.OnPropertyChanged("SelectGivenMoneyRuleModel"); }
        }


        /// <summary>
        /// 赠送项目选择的下标
        /// </summary>
        private int selectGiftItemIndex = 1;

        /// <summary>
        /// 赠送项目下标游标
        /// </summary>
        public int GiftItemIndex
        {
            get { return selectGiftItemIndex; }
            set { selectGiftItemIndex = value; this.OnPropertyChanged("GiftItemIndex"); }
        }


        /// <summary>
        /// 存储选择的赠送优惠券
        /// </summary>
        private GiveDiscountCouponClass _selectDiscountCouponModel = null;

        /// <summary>
        /// 选择的赠送优惠券相关数据
        /// </summary>
        public GiveDiscountCouponClass SelectDiscountCouponModel
        {
            // GiveMemDiscountCoupon builds this from the coupon rule that matches the received
            // amount, btnExGengXin_Click lets the operator edit its amounts, and
            // GiveCouponToMember turns it into member coupons after a save. Null means no coupons
            // are given.
            get { return _selectDiscountCouponModel; }
            set { _selectDiscountCouponModel = value; this.OnPropertyChanged("SelectDiscountCouponModel"); }
        }




        /// <summary>
        /// 会员信息
        /// </summary>
        public Entity.mem_data currentMemberModel = null;

        /// <summary>
        /// 是否允许零钱支付
        /// </summary>
        private int isAllowShiShouMomeyIsLing = 0;
        /// <summary>
        /// 实收的最大值
        /// </summary>
        private string maxChongZhiMoney = "";
        /// <summary>
        /// 会员卡类型 0-磁条卡  1-IC卡
        /// </summary>
        private int memCardCode = 0;

        /// <summary>
        /// 允许手动刷卡 0否，1是
        /// </summary>
        private bool isAllowManualCardNumICCard = true;
        /// <summary>
        /// 是否启用会籍顾问
        /// </summary>
        private string enable_yuan_gong_ti_cheng = null;

        /// <summary>
        /// 是否启用充赠送项目
        /// </summary>
        private string enable_chongzengsong_ximu = null;

        /// <summary>
        /// 是否选择赠送方案 0 选择赠送项目 1 选择充值金额
        /// </summary>
        private string chongzhi_zengsong_mode_index = null;

        /// <summary>
        /// 是否允许充值赠送
        /// </summary>
        private string enable_chongzhi_zengsong_string = null;

        /// <summary>
        /// 会籍提成方式 0 按人员 1 按职务
        /// </summary>
        private int isCommissionTypeOfDuty = 0;

        /// <summary>
        /// 充值赠送优惠券配置
        /// </summary>
        private string mem_reachage_give_discount_coupon = null;

        /// <summary>
        /// 会籍提成规则列表
        /// </summary>
        private List<Entity.emp_member_commission> memEmpCommissionList = new List<Entity.emp_member_commission>();

        //现在会员的欠款
        private static decimal currentCreditMoney;

        /// <summary>
        /// A 1-based page number for the gift rule list, with five rules per page. Page 2 shows
        /// Skip(5).Take(5), which is rules 6 to 10. Loading a different member does not reset it.
        /// </summary>
        private int currentEditRowIndex = 1;

        //赠送规则
        private List<Entity.mem_given_rules> memGivenRulesList = null;
        //上次按键时间
        private DateTime beginClickTime = DateTime.Now;

        /// <summary>
        /// Only builds the controls. Data loading waits for Window_Loaded, so a caller can set
        /// currentMemberModel after construction and before the window is shown, and that member is
        /// then loaded.
        /// </summary>
        public MemberChargeNewWindow()
        {
            InitializeComponent();
        }

        //初始化界面数据
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The preset member is captured first. GetAllConfigParameter reads its card type to
            // decide which card radio button starts checked.
            Entity.mem_data member = currentMemberModel;
            //读取各种配置
            GetAllConfigParameter();
            //初始化赠送配置
            SetChongZhiZengSongSetting();

            //支付方式下拉列表
            var paymentWayList = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayMemModelList();
            PaymentWayList = paymentWayList;

            // The window starts with the placeholder image showing and the rule list and its
            // paging buttons hidden. SetMemberDataToView switches them once a member with rules is
            // loaded.
            this.storedValueImg.Visibility = Visibility.Visible;
            this.listBoxsMoney.Visibility = Visibility.Collapsed;

            this.wpUpOrDownButton.Visibility = Visibility.Collapsed;



            // Shows a member that was set before the window opened. Otherwise the window waits for
            // a card read, a search or a fingerprint.
            if (member != null)
            {
                SetMemberDataToView(member);
            }
            //是否允许修改赠送优惠券
            string value = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_allow_update_recharge_youhuiquan);
            // Only the exact string "0" hides the coupon edit button. A null or any other value
            // shows it.
            if (value == "0")
            {
                btnExChangeCoupon.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnExChangeCoupon.Visibility = Visibility.Visible;
            }

            //是否允许修改赠送项目
            string isAllowExchangeGift = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_allow_update_time_item);
            // The same rule applies to the gift item edit button: only "0" hides it.
            if (isAllowExchangeGift == "0")
            {
                btnExChangeItem.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnExChangeItem.Visibility = Visibility.Visible;
            }

        }


        /// <summary>
        /// 获取窗口配置
        /// </summary>
        private void GetAllConfigParameter()
        {
            // Any exception here is logged and swallowed. The settings not reached yet then keep
            // their field defaults: zero received not allowed, an empty maximum, magnetic card,
            // and manual card input allowed. A non-numeric value passed to int.Parse ends the
            // reading at that point.
            try
            {
                // This refresh runs before every other setting read in the window, because
                // Window_Loaded calls this method first.
                ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();


                //是否允许零钱
                string allow_shishou_momey_is_ling = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_allow_shishou_momey_is_ling);
                if (allow_shishou_momey_is_ling != null)
                {
                    // A null setting keeps 0. ChongZhi later treats 1 as "ask before saving a zero
                    // amount" and 0 as "refuse a zero amount".
                    this.isAllowShiShouMomeyIsLing = int.Parse(allow_shishou_momey_is_ling);
                }
                //会员充值最大值
                string chongzhi_max_momey = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.s_chongzhi_max_momey);
                if (chongzhi_max_momey != null)
                {
                    this.maxChongZhiMoney = chongzhi_max_momey;
                }

                // Both the received box and the gift box are capped at the same configured
                // maximum. ChongZhi also parses this string again with decimal.Parse for its own
                // limit check.
                this.zenrarenDecimalTextBoxMemberShiShou.Max = GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.maxChongZhiMoney);

                this.zenrarenDecimalTextBoxZengSong.Max = GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.maxChongZhiMoney);

                string memCardTypeString = null;
                //当前窗口如果是修改
                if (currentMemberModel != null)
                {
                    // An already loaded member decides the card medium. Without one, the
                    // configured default medium is used.
                    memCardTypeString = this.currentMemberModel.i_card_type.ToString();
                }
                else memCardTypeString = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_chongzhi_card_medium);

                this.memCardCode = GarviTro.Common.DataExtensions.ConvertStringToInt(memCardTypeString);
                // 0, 1 and 2 check the matching radio button. Any other value leaves every card
                // radio as the XAML defines it. ChongZhi rewrites the IC card only when the IC
                // radio is checked.
                switch (this.memCardCode)
                {
                    //磁条卡
                    case 0: this.zenrarenRadioButtonCiTiaoCard.IsChecked = true; break;

                    //IC卡
                    case 1: this.zenrarenRadioButtonICCard.IsChecked = true; break;


                    //指纹
                    case 2: this.zenrarenRadioButtonZhiwenCard.IsChecked = true; break;

                }

                //允许手工卡号
                string isAllowManualCardNum = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                // Only an explicit "0" turns manual typing off. txtCardNo_PreviewKeyDown then
                // clears text typed slowly.
                if (isAllowManualCardNum != null && isAllowManualCardNum == "0")
                {
                    isAllowManualCardNumICCard = false;
                }


            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, because it usually
                // carries the actual cause.
                string innerMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "获取充值参数错误原因：" + innerMessage, ex);
            }

        }

        /// <summary>
        /// 配置界面数据
        /// </summary>
        private void ConfigViewData()
        {

            //设置默认的金额
            this.zenrarenDecimalTextBoxMemberShiShou.Focus();

            // Focus and selection are set before the values are reset, so the received box is
            // ready for the next entry.
            zenrarenDecimalTextBoxMemberShiShou.SelectAll();
            this.comboBoxPaymentWay.SelectedIndex = 0;

            this.zenrarenTextBoxExMemberType.Text = "";
            this.zenrarenTextBoxExMemberName.Text = "";
            this.zenrarenTextBoxExMemberNum.Text = "";
            this.zenrarenTextBoxExMemberYuEr.Text = "0.00";
            this.zenrarenDecimalTextBoxMemberShiShou.Text = "0.00";
            zenrarenDecimalTextBoxZengSong.Text = "0.00";
            this.zenrarenDecimalTextBoxMemberChongZhi.Text = "0.00";
            this.zenrarenTextBoxExMemberChongHuoMianEr.Text = "0.00";
            zenrarenTextBoxExMemberChongZhiTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            this.zenrarenTextBoxExMemberNote.Text = "";
            zenrarenTextBoxExSearch.Text = "";
            // Dropping the member here means a save attempted before a new member is loaded stops
            // at the "select a member" error in ChongZhi.
            currentMemberModel = null;

            // The amount boxes stay disabled until SetMemberDataToView or a card read enables them
            // again.
            this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = false;
            this.zenrarenDecimalTextBoxMemberChongZhi.IsEnabled = false;
            this.zenrarenDecimalTextBoxZengSong.IsEnabled = false;
            this.zenrarenButtonExSearch.Visibility = Visibility.Collapsed;

            // Rebuilds the commission rows, which leaves only one blank row after a reset.
            SortCommission();

            this.GiftItemList.Clear();
        }

        /// <summary>
        /// 初始化赠送配置信息
        /// </summary>
        private void SetChongZhiZengSongSetting()
        {
            // The five setting strings are kept in fields. Later methods compare them without
            // reading the settings again, except where they call GetMemberManagerSettingForKey
            // themselves.
            enable_yuan_gong_ti_cheng = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
            enable_chongzengsong_ximu = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song_pin_xiang);
            mem_reachage_give_discount_coupon = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_mem_reachage_give_discount_coupon);
            enable_chongzhi_zengsong_string = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
            chongzhi_zengsong_mode_index = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);



            // The height shrinks by 180 only when all three optional panels are explicitly "0". A
            // null value in any of them keeps the full height.
            if (enable_yuan_gong_ti_cheng == "0" && enable_chongzengsong_ximu == "0" && mem_reachage_give_discount_coupon == "0")
            {
                this.Height = this.Height - 180;
            }


            //计算赠送信息模块长度
            var width = gridBottom.ActualWidth - 20;

            // With all three panels on, each gets a third of the usable width. For example, an
            // ActualWidth of 920 leaves 900 after the 20 margin, so each panel is 300 wide.
            if (enable_yuan_gong_ti_cheng == "1" && enable_chongzengsong_ximu == "1" && mem_reachage_give_discount_coupon == "1")
            {
                width = width / 3;
            }
            else if ((enable_yuan_gong_ti_cheng == "1" && enable_chongzengsong_ximu == "1" && mem_reachage_give_discount_coupon == "0") || (enable_yuan_gong_ti_cheng == "1" && enable_chongzengsong_ximu == "0" && mem_reachage_give_discount_coupon == "1") || (enable_yuan_gong_ti_cheng == "0" && enable_chongzengsong_ximu == "1" && mem_reachage_give_discount_coupon == "1"))
            {
                // Exactly two panels on, with the third explicitly "0", halves the width. Any
                // other mix, for example one with a null value, leaves the full width for each
                // visible panel.
                width = width / 2;
            }

            //会籍顾问
            if (enable_yuan_gong_ti_cheng == null || GarviTro.Common.DataExtensions.ConvertStringToInt(enable_yuan_gong_ti_cheng) == 0)
            {
                // This check uses ConvertStringToInt, while the gift item check below uses
                // int.Parse. Both hide the panel when the value is null or zero.
                this.panelCommissionInfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                panelCommissionInfo.Width = width;

                string emp_commission_type = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_emp_commission_type);
                // Commission type "0" shows only the fixed amount column and "1" shows only the
                // proportion column. In either case the device setting i_hide_commission_amount
                // set to "1" hides that remaining column too. Any other type leaves both columns
                // as the XAML defines them.
                if (emp_commission_type == "0")
                {
                    this.colCommissionProportion.Visibility = Visibility.Collapsed;
                    string isHideFixMoney = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (isHideFixMoney != "1")
                    {
                        this.colCommissionAmount.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        this.colCommissionAmount.Visibility = Visibility.Collapsed;
                    }
                }
                else if (emp_commission_type == "1")
                {
                    this.colCommissionAmount.Visibility = Visibility.Collapsed;
                    string isHideFixMoney = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (isHideFixMoney != "1")
                    {
                        this.colCommissionProportion.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.colCommissionProportion.Visibility = Visibility.Collapsed;
                    }
                }

            }

            //赠送项目
            if (enable_chongzengsong_ximu == null || int.Parse(enable_chongzengsong_ximu) == 0)
            {
                this.panelGiveItemInfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                panelGiveItemInfo.Width = width;
            }


            //优惠券
            if (mem_reachage_give_discount_coupon == null || mem_reachage_give_discount_coupon == "0")
            {
                this.panelDiscountCoupon.Visibility = Visibility.Collapsed;
            }
            else
            {
                panelDiscountCoupon.Width = width;
            }


            // Centering runs after the possible height change, so the shrunken window is centered
            // by its new size.
            CenterWindowOnScreen();

        }


        /// <summary>
        /// 在屏幕中间
        /// </summary>
        private void CenterWindowOnScreen()
        {
            double screenWidth = System.Windows.SystemParameters.WorkArea.Width;
            double screenHeight = System.Windows.SystemParameters.WorkArea.Height;

            // For example, a 1920×1040 work area and a 1000×700 window give Left 460 and Top 170.
            this.Left = (screenWidth / 2) - (this.Width / 2);
            this.Top = (screenHeight / 2) - (this.Height / 2);
        }

        /// <summary>
        /// 设置选择信息
        /// </summary>
        private void SortCommission()
        {
            //读取会籍提成方式
            string dutyString = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            // An empty setting leaves isCommissionTypeOfDuty at its previous value, which starts
            // at 0.
            if (!string.IsNullOrEmpty(dutyString))
            {
                this.isCommissionTypeOfDuty = int.Parse(dutyString);
            }

            string allow_emp_commission_string = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
            // Every call with the setting at "0" removes whatever column currently sits at index
            // 1. The Count check stops this once a single column remains.
            if (allow_emp_commission_string == "0")
            {
                //禁用掉会籍
                if (gridBottom.ColumnDefinitions.Count > 1)
                {
                    gridBottom.ColumnDefinitions.RemoveAt(1);
                }


                this.panelCommissionInfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Only commission rules whose i_type equals the commission mode are kept. The
                // later lookups match i_staff_pk against either a staff pk or a duty pk depending
                // on that mode.
                memEmpCommissionList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpMemberModelList().Where(e => e.i_type == this.isCommissionTypeOfDuty).ToList();

                // Only staff with i_state_type 0 can be picked as commission staff.
                var memberList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList().Where(e => e.i_state_type == 0).ToList();


                // Both bound properties get the same new collection, so SearchString's filtering
                // always starts from this freshly loaded list.
                MemberCommissionsDataSource = MemberCommissionsList = new ObservableCollection<Entity.emp_staff_info>(memberList);
                EmpCommissionRecordList.Clear();
                // The first row is marked with i_base = 1 and gets its own copy of the staff list,
                // so filtering one row's drop-down does not change the other rows.
                empCommissionModel commissionModel = new empCommissionModel();
                commissionModel.i_base = 1;
                commissionModel.Datalists = new ObservableCollection<Entity.emp_staff_info>(memberList);
                EmpCommissionRecordList.Add(commissionModel);

            }

        }
        /// <summary>
        /// 得到赠送金额
        /// </summary>
        /// <returns></returns>
        private decimal GetYuE()
        {
            // Returns 0 when recharge gifting is off or unset, when the gift mode is unset, when
            // no member is loaded or when no rule matches. The rule is looked up by the member
            // type and the current received amount.
            string enableChongZhi = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
            if (enableChongZhi == null)
            {
                return 0;
            }

            int enable = int.Parse(enableChongZhi);
            if (enable == 0)
            {
                return 0;
            }
            string zengSong = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);
            if (zengSong == null)
            {
                return 0;
            }

            if (currentMemberModel == null)
            {
                return 0;
            }

            Entity.mem_given_rules giveRuleModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxCzzsgzModel(currentMemberModel.v_hy_lx_no, this.zenrarenDecimalTextBoxMemberShiShou.InputValue);
            if (giveRuleModel == null)
            {
                return 0;
            }


            decimal money = 0;


            // Mode "0" gives the rule's fixed f_send_money. Mode "1" treats f_send_rate as a
            // percentage: 500 received at rate 10 gives 500 × 10 × 0.01 = 50. Any other mode
            // returns 0.
            if (zengSong == "0")
            {
                money = giveRuleModel.f_send_money.Value;
            }
            else if (zengSong == "1")
            {
                money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue * giveRuleModel.f_send_rate.Value * 0.01M;
            }

            return money;
        }

        /// <summary>
        /// 设置赠送金额是否可以修改
        /// </summary>
        private void SetGiveMoneyChangeFunction()
        {
            // A null setting leaves the gift box in its current state. Because SetMemberDataToView
            // has just enabled the box, null in practice keeps it editable. This call runs after
            // that method in the card and search paths, so "0" still wins.
            string zengSong = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
            if (zengSong == null)
            {

            }
            else if (zengSong == "0")
            {
                this.zenrarenDecimalTextBoxZengSong.IsEnabled = false;
            }
            else if (zengSong == "1")
            {
                this.zenrarenDecimalTextBoxZengSong.IsEnabled = true;
            }


        }

        //清除查询框
        private void btnClear_Click(FenteTia.Controls.Buttons.ZenrarenButtonSave clickButton)
        {
            // Resets the form, then hides both lookup buttons and shows only the one for the
            // chosen mode. Fingerprint mode passes null, so neither button is shown.
            ConfigViewData();

            //默认都不显示
            this.zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
            this.zenrarenButtonExReadCard.Visibility = Visibility.Collapsed;

            if (clickButton != null)
            {
                clickButton.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// 加载会员全部数据到界面
        /// </summary>
        /// <param name="member"></param>
        private void SetMemberDataToView(Entity.mem_data member)
        {

            // When the member fails the use check, the method returns before touching anything,
            // and the previously shown member stays loaded.
            if (!VeltaVia.Modules.MemberManager.MemberManager.Instance.checkMemberUseStatus(member))
            {
                return;
            }




            GivenMoneyRuleList.Clear();



            // The full rule list for the member type is kept so that the paging buttons can slice
            // it without querying again.
            memGivenRulesList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxCzzsgzModelList(member.v_hy_lx_no);

            List<Entity.mem_given_rules> currentRulesList = new List<Entity.mem_given_rules>();
            //赠送赋值
            if (memGivenRulesList != null && memGivenRulesList.Count > 0)
            {
                // The page index carries over from the previous member. If it lies past this
                // member's rules it steps back one page: with index 3 and 7 rules, Skip(10) is
                // empty, so index 2 shows rules 6 and 7.
                currentRulesList = memGivenRulesList.Skip((currentEditRowIndex - 1) * 5).Take(5).ToList();
                if (currentRulesList == null || currentRulesList.Count == 0)
                {
                    currentEditRowIndex -= 1;
                    if (currentEditRowIndex < 1)
                    {
                        currentEditRowIndex = 1;
                    }

                    currentRulesList = memGivenRulesList.Skip((currentEditRowIndex - 1) * 5).Take(5).ToList();
                }


                foreach (var item in currentRulesList)
                {
                    GiveRuleModelBase giveModelShow = new GiveRuleModelBase();
                    giveModelShow.GivenRuleModel = item;
                    // IsMoneyRate mirrors gift mode "1", where the rule gives a percentage rather
                    // than a fixed amount.
                    giveModelShow.IsMoneyRate = 0;
                    if (chongzhi_zengsong_mode_index == "1")
                    {
                        giveModelShow.IsMoneyRate = 1;
                    }

                    giveModelShow.IsShowEndMoney = false;
                    // A rule whose start and end amounts are equal is a single exact amount. It is
                    // flagged for the end-amount display, and its f_end_money is what
                    // cmbSenMoney_SelectionChanged puts into the received box.
                    if (item.f_start_money == item.f_end_money)
                    {
                        giveModelShow.IsShowEndMoney = true;
                    }

                    GivenMoneyRuleList.Add(giveModelShow);
                }
            }

            // The collection is created with the field and only cleared, so the Count test is the
            // one that decides here. No rules on this page means the placeholder image shows
            // instead of the list.
            if (GivenMoneyRuleList == null || GivenMoneyRuleList.Count == 0)
            {
                this.storedValueImg.Visibility = Visibility.Visible;
                this.listBoxsMoney.Visibility = Visibility.Collapsed;
                this.wpUpOrDownButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.storedValueImg.Visibility = Visibility.Collapsed;
                this.listBoxsMoney.Visibility = Visibility.Visible;
                this.wpUpOrDownButton.Visibility = Visibility.Visible;
            }

            //允许修改信息
            this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = true;
            this.zenrarenDecimalTextBoxMemberShiShou.Focus();
            this.zenrarenDecimalTextBoxMemberShiShou.SelectAll();
            this.zenrarenDecimalTextBoxZengSong.IsEnabled = true;


            // The member becomes the window's current member only after the use check has passed.
            // Every later calculation and the save read this field.
            currentMemberModel = member;

            this.zenrarenTextBoxExMemberType.Text = member.v_hy_lx_name;
            //会员姓名加上手机号码
            this.zenrarenTextBoxExMemberName.Text = string.IsNullOrEmpty(member.v_mobile) ? member.v_name : member.v_name + " ( " + member.v_mobile + " ) ";
            this.zenrarenTextBoxExMemberNum.Text = member.v_card_no;
            // The balance is always written with "0.00" formatting, because several handlers parse
            // it back with decimal.Parse.
            this.zenrarenTextBoxExMemberYuEr.Text = member.f_total_money == null ? "0.00" : member.f_total_money.Value.ToString("0.00");
            this.comboBoxPaymentWay.SelectedIndex = 0;
            this.zenrarenDecimalTextBoxMemberShiShou.Text = "0.00";
            this.zenrarenDecimalTextBoxZengSong.Text = "0.00";
            this.zenrarenDecimalTextBoxMemberChongZhi.Text = "0.00";
            this.zenrarenTextBoxExMemberChongHuoMianEr.Text = "0.00";
            zenrarenTextBoxExMemberChongZhiTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            this.zenrarenTextBoxExMemberNote.Text = "";

            // The debt is shown and copied into the static currentCreditMoney. ChongZhi uses that
            // copy for the zero-amount check, the debt settlement, the debt log and the printed
            // voucher. f_current_qk_money must have a value here.
            this.zenrarenTextBoxExMemberQianKuanEr.Text = member.f_current_qk_money.Value.ToString("0.00");
            zenrarenTextBoxExMemberHuanKuan.Text = "0.00";
            currentCreditMoney = member.f_current_qk_money.Value;

            this.GiftItemList.Clear();

        }



        /// <summary>
        /// 点击读卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled for the duration of the read to prevent a second click from
            // starting another read. Every exit path below enables it again.
            this.zenrarenButtonExReadCard.IsEnabled = false;
            zenrarenTextBoxExMemberChongZhiTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");

            //读取会员信息
            if (!VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(true, true))
            {
                this.zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }


            //云端查询
            if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true))
            {
                this.zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }


            //本地查询
            Entity.mem_data member = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);

            //会员类型停用
            if (!VeltaVia.Modules.MemberManager.MemberManager.Instance.checkMemberUseStatus(member))
            {
                this.zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            //设置默认的输入金额输入光标
            zenrarenDecimalTextBoxMemberShiShou.IsEnabled = true;
            this.zenrarenDecimalTextBoxMemberShiShou.Focus();
            zenrarenDecimalTextBoxMemberShiShou.SelectAll();
            //赠送也允许输入
            this.zenrarenDecimalTextBoxZengSong.IsEnabled = true;

            SetMemberDataToView(member);

            this.zenrarenButtonExReadCard.IsEnabled = true;

            SetGiveMoneyChangeFunction();

        }





        /// <summary>
        /// 点击充值
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A plain save; the card balance payment path goes through ICCardPayChongZhi_Click
            // instead.
            ChongZhi(false);


        }




        /// <summary>
        /// 充值
        /// </summary>
        /// <param name="isByBalance">是否余额支付</param>
        private void ChongZhi(bool isByBalance)
        {
            if (currentMemberModel == null)
            {
                MessageBoxHelper.Error("请先选择会员!");
                return;
            }

            //欠款校验
            bool isCreditChecked = CheckCreditMoney();
            if (!isCreditChecked)
            {
                return;
            }

            //会员卡状态
            if (currentMemberModel.i_card_status != 2)
            {
                MessageBoxHelper.Error("会员已经挂记名领, 不能充值!");
                return;
            }

            if (currentMemberModel.i_status == 2)
            {
                MessageBoxHelper.Error("会员已经挂失, 不能充值!");
                return;
            }

            if (currentMemberModel.i_status == 3)
            {
                MessageBoxHelper.Error("会员已经退卡, 不能充值!");
                return;
            }


            //判断输入框填写格式
            decimal jLingMoney = decimal.Parse(maxChongZhiMoney);
            if (jLingMoney < this.zenrarenDecimalTextBoxMemberShiShou.InputValue && this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled)
            {
                var content = string.Format("实收不能大于{0}元", maxChongZhiMoney);
                MessageBoxHelper.Error(content);
                this.zenrarenDecimalTextBoxMemberShiShou.Text = jLingMoney.ToString();
                this.zenrarenDecimalTextBoxMemberShiShou.Focus();
                return;
            }
            else if (jLingMoney < this.zenrarenDecimalTextBoxMemberChongZhi.InputValue)
            {
                var content = string.Format("充值不能大于{0}元", maxChongZhiMoney);
                MessageBoxHelper.Error(content);
                this.zenrarenDecimalTextBoxMemberShiShou.Focus();
                return;
            }

            // The charge box must equal received + gift − debt exactly. For example, 500 received,
            // 50 gift and 100 debt require 450; with no debt CheckCreditMoney returns at once, so
            // the charge box must hold received + gift, as ShiShouTextBox_LostFocus writes it.
            var deltaValue = zenrarenDecimalTextBoxMemberShiShou.InputValue + zenrarenDecimalTextBoxZengSong.InputValue - currentMemberModel.f_current_qk_money.Value;
            if(this.zenrarenDecimalTextBoxMemberChongZhi.InputValue != deltaValue)
            {
                MessageBoxHelper.Error("输入的充值金额错误，请重新输入");
                return;
            }

            // A zero amount is checked only when there is no debt. Setting 0 blocks the save and
            // setting 1 asks for confirmation; any other value lets it through without asking.
            if (currentCreditMoney == 0 && this.isAllowShiShouMomeyIsLing == 0 && deltaValue == 0)
            {
                MessageBoxHelper.Error("实收金额不能为零");
                return;
            }
            //允许实收为零
            else if (currentCreditMoney == 0 && this.isAllowShiShouMomeyIsLing == 1 && deltaValue == 0)
            {
                var isConitue = MessageBoxHelper.ShowAsk("实收金额为零，是否确认赠送", "系统信息");
                if (!isConitue)
                {
                    return;
                }
            }

            //提醒
            var isContinue = MessageBoxHelper.ShowAsk("您确定要进行充值操作吗", "充值提示");
            if (!isContinue)
            {
                return;
            }




            if (SelectPaymentWay == null)
            {
                MessageBoxHelper.Show("请选择支付方式");
                return;

            }

            // When staff commission is enabled, the operator is warned if no row has a staff
            // member. Choosing to continue saves the recharge without commission.
            string isCommision = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);

            //允许强制开启会籍
            if (isCommision == "1")
            {
                bool isCommisionHash = false;
                foreach (var commissionModel in EmpCommissionRecordList)
                {
                    if (commissionModel == null || commissionModel.empMemModel == null)
                    {
                        continue;
                    }
                    isCommisionHash = true;
                }
                if (!isCommisionHash)
                {
                    //没有会籍
                    var isContinueText = MessageBoxHelper.ShowAsk("创建订单没有添加会籍，没有会籍不会计算业绩，是否继续操作", "系统信息");
                    if (!isContinueText)
                    {
                        return;
                    }
                }
            }

            // A payment way whose v_no equals the ImportMemberRecord description is stored with
            // pay kind 7. Every other way stores its own i_payment_type, which must have a value.
            int memPayType = 0;
            if (SelectPaymentWay.v_no == Entity._enum.CheckOutPaymentType.ImportMemberRecord.GetEnumDescription())
            {
                memPayType = 7;
            }
            else
            {
                memPayType = SelectPaymentWay.i_payment_type.Value;
            }
            var payTypeName = SelectPaymentWay.v_payment_way;


            // Only the part of the received amount above the debt counts as paid-in money. 500
            // received against 100 debt adds 400 to f_sc_money.
            var realyMoney = this.zenrarenDecimalTextBoxMemberShiShou.InputValue - this.currentMemberModel.f_current_qk_money.Value;


            var zengSongMoney = this.zenrarenDecimalTextBoxZengSong.InputValue;

            // One order number ties together the recharge record, the external payment and every
            // commission record of this save.
            var orderNum = VeltaVia.Modules.Common.CommonFunction.getUniquenessIDString();
            // The balance path and payment type 15 both open the external pay dialog for
            // realyMoney. If it fails, nothing has been written yet, and the pay kind becomes 6.
            if (isByBalance || SelectPaymentWay.i_payment_type == 15)
            {
                if (!ZenrarenPayToTZXPAYSystem(realyMoney, orderNum))
                {
                    return;
                }

                memPayType = 6;
                payTypeName = SelectPaymentWay.v_payment_way;
            }

            bool flag = true;
            //IC卡
            if (this.zenrarenRadioButtonICCard.IsChecked == true)
            {
                // For IC cards the card is read again and must carry the loaded member's card
                // number, so the new figures can only be written to that member's card.
                flag = VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(true, true);
                if (!flag)
                {
                    return;
                }

                if (QuaviNex.Device.MwrfCard.vipCardID != currentMemberModel.v_card_no)
                {
                    MessageBoxHelper.Error("读卡会员信息和查询会员信息不一致，操作失败。");
                    return;
                }



                // The card receives the post-charge total shown in its text box and the gift
                // amount. This card write happens before any of the database updates below.
                QuaviNex.Device.MwrfCard.vipLeaveSumMoney = this.zenrarenTextBoxExMemberChongHuoMianEr.Text;
                QuaviNex.Device.MwrfCard.vipLeaveZengSong = this.zenrarenDecimalTextBoxZengSong.InputValue.ToString("0.00");


                //只写入余额
                flag = VeltaVia.Modules.DeviceInterface.ICCardFunction.WriteInfoToICCard();

            }




            if (!flag)
            {
                return;
            }


            // memberModel is the same object as currentMemberModel, so the changes below alter the
            // loaded member directly.
            Entity.mem_data memberModel = currentMemberModel;



            // For example, sc 1000, zs 200, total 1100 and debt 100, with 500 received and 50
            // gift, become sc 1400, zs 250, debt 0 and total 1100 + 450 = 1550.
            memberModel.f_sc_money = memberModel.f_sc_money + realyMoney;
            memberModel.f_zs_money = memberModel.f_zs_money + zengSongMoney;
            memberModel.f_current_qk_money = 0;
            memberModel.f_total_money = memberModel.f_total_money + deltaValue;

            Entity.mem_recharge_record record = new Entity.mem_recharge_record();
            record.v_hy_no = currentMemberModel.v_no;
            record.v_mark = this.zenrarenTextBoxExMemberNote.Text;
            record.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            record.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            record.t_pay_time = DateTime.Now;
            // f_benci_money holds the net charge after the debt, f_pay_money the full received
            // amount and f_donate_money the gift. The three totals are copied from the member
            // after the update.
            record.f_benci_money = deltaValue;

            record.f_donate_money = this.zenrarenDecimalTextBoxZengSong.InputValue;

            record.f_pay_money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;

            record.f_sc_total_money = memberModel.f_sc_money;
            record.f_zs_total_money = memberModel.f_zs_money;
            record.f_total_money = memberModel.f_total_money;

            record.v_hy_lx_name = currentMemberModel.v_hy_lx_name;
            record.v_hy_lx_no = currentMemberModel.v_hy_lx_no;
            record.v_hy_name = currentMemberModel.v_name;
            record.v_card_no = currentMemberModel.v_card_no;

            //操作类型 1：开卡，2：补卡，3：清分，4：挂失，5：解除挂失，6：进场，7：进场授权，8：退卡，9：充值，10：赠送，11：其他，12：更换卡，13：消费，14：退货，15：可用余额变更
            //18 签到 21：签退
            record.i_operation_type = 9;

            record.i_pay_kind = memPayType;

            record.v_pay_kind_name = payTypeName;

            record.i_hy_cp_pc = currentMemberModel.i_hy_cp_pc;

            // The shift is recorded only when one is open. Without a shift these fields stay at
            // their defaults.
            record.v_dd_no = orderNum;
            //当前班次
            var currentShiftModel = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel;
            if (currentShiftModel != null)
            {
                record.i_jb_pk = currentShiftModel.pk;
                record.v_jb_name = currentShiftModel.v_jiaoban_name;
            }
            //删除状态
            record.i_delete = 0;
            record.i_revocation_type = 0;



            //记录日志  并且更新设备
            if (!VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberProfileMoney(currentMemberModel, record, null, null))
            {
                return;
            }

            //数据赋值
            bool bResult = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemMoney(currentMemberModel);
            if (!bResult)
            {
                MessageBoxHelper.Error("余额更新失败，请稍后再试");
                return;

            }
            else
            {
                // currentCreditMoney is static, so every open instance of this window shares it.
                // SetMemberDataToView sets it from the loaded member, and it still holds the
                // pre-charge debt here even though the model's debt was zeroed above; it is
                // cleared once this charge completes.
                if (currentCreditMoney > 0)
                {
                    UpdateCredit(currentCreditMoney);
                }
                #region
                // The recharge record is saved only after the member update succeeds. Each later
                // step that uses record.pk (head office sync, gift items, coupons, commission)
                // reads it after this call.
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.hyCzjlAdd(record);

                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(record.pk);




                string memberOperationContent = record.v_mark + "本次充值总金额" + deltaValue.ToString("0.00") + "元，" + "当前卡总金额" + record.f_total_money.ToString();





                // The payment operation log gets its own short-lived context and is saved
                // immediately.
                using (Entity.zenraren_vip_proEntitiesConn conn = new Entity.zenraren_vip_proEntitiesConn())
                {
                    VeltaVia.Modules.MemberManager.MemberManager.Instance.addMemberOperatorRecord(currentMemberModel, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.MemberOperationTypePayment, conn, record.f_benci_money.Value, memberOperationContent, record.f_pay_money.Value, record.f_donate_money.Value, record.f_benci_money.Value,0);
                    conn.SaveChanges();
                }



                //如果有欠款则记录扣除欠款日志
                if (currentCreditMoney > 0)
                {
                    decimal chargeTotalMoney = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
                    var content = "充值金额" + chargeTotalMoney.ToString() + "元， 其中本次充值扣除赠送欠款" + currentCreditMoney.ToString() + "元，实际充值" + (chargeTotalMoney - currentCreditMoney).ToString() + "元";
                    using (Entity.zenraren_vip_proEntitiesConn conn = new Entity.zenraren_vip_proEntitiesConn())
                    {
                        VeltaVia.Modules.MemberManager.MemberManager.Instance.addMemberOperatorRecord(currentMemberModel, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.MemberOperationTypeQKPayment, conn, currentCreditMoney, content, decimal.Zero, decimal.Zero, currentCreditMoney, 0);
                        conn.SaveChanges();
                    }
                }

                //提成记录
                AddCommissionRecord(record, orderNum);


                //赠送项目充值记录
                bool isAddDetail = ChongZhiGoodTimeItemToMember(record.pk, payTypeName);
                //赠送优惠券
                isAddDetail = GiveCouponToMember(record.pk);

                this.zenrarenDecimalTextBoxMemberShiShou.Text = "0.00";
                this.zenrarenDecimalTextBoxZengSong.Text = "0.00";
                this.zenrarenDecimalTextBoxMemberChongZhi.Text = "0.00";
                // The balance box is refreshed from the updated member, so the next recalculation
                // starts from the new total.
                this.zenrarenTextBoxExMemberYuEr.Text = currentMemberModel.f_total_money == null ? "0.00" : currentMemberModel.f_total_money.Value.ToString("0.00");
                this.zenrarenTextBoxExMemberChongHuoMianEr.Text = "0.00";
                this.zenrarenTextBoxExMemberNote.Text = "";


                this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = false;
                this.zenrarenDecimalTextBoxMemberChongZhi.IsEnabled = false;
                this.zenrarenDecimalTextBoxZengSong.IsEnabled = false;


                //充值成功会籍信息生成
                SortCommission();

                string operation = string.Format("操作员{0}({1})为会员{2}({3})充值{4}总金额为{5},赠送后总金额为{6},赠送商品{7}个", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, record.v_hy_name, record.v_hy_no, realyMoney, zengSongMoney, deltaValue.ToString("0.00"), memberModel.f_total_money);
                // The client type only picks the log title. Four of the types share one title, and
                // a type not listed here writes no log.
                switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientType)
                {
                    case QuaviNex.Common.SoftVersion.ClientType.小票机:
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", operation, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.客户端:
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("本地会员充值", operation, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.自助消费机_银通:
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("本地会员充值", operation, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.一体化收银机:
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("本地会员充值", operation, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.自助展示机:
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("本地会员充值", operation, 0);
                        break;

                }

                //打印与短信
                try
                {
                    if (this.zenrarenCheckBoxPrintVoucher.IsChecked == true)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();

                        dic.Add("mem_recharge_record", record);
                        dic.Add("mem_model", currentMemberModel);
                        // The voucher receives the debt as it was before this charge, because the
                        // static copy is cleared only after this block.
                        dic.Add("float_currentMemMoney", currentCreditMoney);
                        dic.Add("normalprint", false);
                        ElmeVia.Modules.PrintManagerHelper.PrintManager.MemReChagePrint(QuaviNex.Common.JsonHelper.ToJson(dic));


                    }


                    // An SMS is sent only when i_send_sms is 0 and the member has a mobile number.
                    if (currentMemberModel.i_send_sms == 0 && !string.IsNullOrEmpty(currentMemberModel.v_mobile))
                    {
                        //发送短信
                        List<Entity.mem_data> showList = new List<Entity.mem_data>();
                        showList.Add(currentMemberModel);
                        ElmeVia.Modules.SMSFunction.SMSFunctionManager.SendSMSNofityForChongZhi(showList);
                    }


                    GiftItemList.Clear();

                }
                catch
                {

                }
                #endregion
                // The debt is settled now; clearing it keeps a repeated save from skipping the
                // zero-amount check and settling it again.
                currentCreditMoney = 0;
                string msg = "充值成功，是否返回充值页面";
                if (isAddDetail)
                {
                    msg = "余额支付成功，是否返回充值页面";
                }

                // Answering yes closes the window. Answering no keeps it open with the same member
                // loaded and the amount boxes disabled.
                bool confrimFlag = MessageBoxHelper.ShowAsk(msg, "系统提示");

                if (confrimFlag)
                {

                    this.Close();
                }
            }

        }

        /// <summary>
        /// 给会员添加赠送项目记录
        /// </summary>
        /// <param name="recordPK">充值记录主键</param>
        /// <param name="payTypeName">支付方式名称</param>
        /// <returns></returns>
        private bool ChongZhiGoodTimeItemToMember(int recordPK, string payTypeName)
        {

            // Only the exact string "0" turns gift items off here. A null setting still saves
            // items when the list has any.
            if (enable_chongzengsong_ximu == "0")
            {

                return false;

            }


            if (GiftItemList == null || GiftItemList.Count == 0)
            {
                return false;
            }

            // Detail rows, time data and the member row go through this context and this
            // transaction. The header is saved through AddRechargeTimeRecord, which is not given
            // this context, and that is why the failure paths delete it explicitly.
            using (var conn = new Entity.zenraren_vip_proEntitiesConn())
            {
                using (var transaction = conn.Database.BeginTransaction())
                {
                    //保存总记录
                    GarviTro.mem_recharge_time_record rechargeTimeRecord = new GarviTro.mem_recharge_time_record();
                    bool isSuccess = false;
                    try
                    {
                        rechargeTimeRecord.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                        rechargeTimeRecord.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                        //0-充值
                        rechargeTimeRecord.i_type = 0;
                        rechargeTimeRecord.t_pay_time = DateTime.Now;
                        rechargeTimeRecord.v_card_no = currentMemberModel.v_card_no;
                        rechargeTimeRecord.v_hy_lx_name = currentMemberModel.v_hy_lx_name;
                        rechargeTimeRecord.v_hy_lx_no = currentMemberModel.v_hy_lx_no;
                        rechargeTimeRecord.v_hy_name = currentMemberModel.v_name;
                        rechargeTimeRecord.v_hy_no = currentMemberModel.v_no;
                        rechargeTimeRecord.v_pay_kind_name = payTypeName;
                        rechargeTimeRecord.i_rechage_record_pk = recordPK;



                        //当前班次
                        var currentShiftModel = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel;
                        if (currentShiftModel != null)
                        {
                            rechargeTimeRecord.i_jb_pk = currentShiftModel.pk;
                            rechargeTimeRecord.v_jb_name = currentShiftModel.v_jiaoban_name;
                        }

                        // The header is stored first, and its pk links every detail row through
                        // i_correlate_pk.
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddRechargeTimeRecord(rechargeTimeRecord);


                        //保存详细信息
                        List<GarviTro.mem_recharge_time_detail_record> rechargeTimeDetailListAdd = new List<GarviTro.mem_recharge_time_detail_record>();
                        GarviTro.mem_recharge_time_detail_record rechargeTimeDetailRecord = null;

                        int totalTime = 0;
                        foreach (var giftItem in GiftItemList)
                        {
                            rechargeTimeDetailRecord = null;

                            decimal salePrice = 0.0M;//售卖价格
                            // Type 0 looks up a service item and every other type looks up goods.
                            // An item that no longer exists is reported and skipped, and the
                            // remaining items are still saved.
                            if (giftItem.i_good_type == 0)
                            {

                                var serTimeItemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(giftItem.i_goods_pk.Value);
                                if (serTimeItemModel == null)
                                {
                                    MessageBoxHelper.Show("赠送项目" + giftItem.v_goods_name + " ( " + giftItem.v_goods_no + ")不存在，跳过操作!");
                                    continue;
                                }



                                rechargeTimeDetailRecord = new Entity.mem_recharge_time_detail_record();
                                rechargeTimeDetailRecord.v_good_no = serTimeItemModel.v_no;
                                rechargeTimeDetailRecord.i_good_pk = serTimeItemModel.pk;
                                rechargeTimeDetailRecord.v_good_name = serTimeItemModel.v_name;
                                rechargeTimeDetailRecord.v_good_no = serTimeItemModel.v_no;
                                rechargeTimeDetailRecord.v_good_type_name = serTimeItemModel.v_type_name;
                                salePrice = serTimeItemModel.f_retail_price.Value;
                                // The line value is quantity × retail price, rounded to two
                                // decimals. For example, 3 × 19.99 gives 59.97.
                                rechargeTimeDetailRecord.f_money = Math.Round((giftItem.f_amount.Value * serTimeItemModel.f_retail_price.Value), 2); ;

                            }
                            else
                            {
                                var goodItemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModel(giftItem.i_goods_pk.Value);
                                if (goodItemModel == null)
                                {
                                    MessageBoxHelper.Show("赠送项目" + giftItem.v_goods_name + " ( " + giftItem.v_goods_no + ")不存在，跳过操作!");
                                    continue;
                                }

                                rechargeTimeDetailRecord = new Entity.mem_recharge_time_detail_record();
                                rechargeTimeDetailRecord.v_good_no = goodItemModel.v_no;
                                rechargeTimeDetailRecord.i_good_pk = goodItemModel.pk;
                                rechargeTimeDetailRecord.v_good_name = goodItemModel.v_name;
                                rechargeTimeDetailRecord.v_good_no = goodItemModel.v_no;
                                rechargeTimeDetailRecord.v_good_type_name = goodItemModel.v_type_name;
                                salePrice = goodItemModel.f_retail_price.Value;
                                rechargeTimeDetailRecord.f_money = Math.Round((giftItem.f_amount.Value * goodItemModel.f_retail_price.Value), 2);

                            }


                            rechargeTimeDetailRecord.i_correlate_pk = rechargeTimeRecord.pk;
                            // The count is truncated to an int, so an amount of 2.7 adds 2 times,
                            // while f_money above used the full 2.7.
                            rechargeTimeDetailRecord.i_good_time = (int)giftItem.f_amount.Value;
                            rechargeTimeDetailRecord.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                            rechargeTimeDetailRecord.t_create_time = DateTime.Now;
                            rechargeTimeDetailRecord.v_card_no = currentMemberModel.v_card_no;
                            rechargeTimeDetailRecord.v_hy_no = currentMemberModel.v_no;
                            rechargeTimeDetailRecord.v_mark = giftItem.v_mark;
                            rechargeTimeDetailRecord.v_mem_name = currentMemberModel.v_name;
                            rechargeTimeDetailRecord.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                            rechargeTimeDetailRecord.i_type = giftItem.i_good_type;

                            conn.mem_recharge_time_detail_record.Add(rechargeTimeDetailRecord);

                            //保存项目时间表
                            bool itemTimeIsHasModel = false;
                            // The helper returns the member's time-data row for this item and
                            // reports through the ref flag whether it already existed. A new row
                            // is added and an existing one is attached as modified.
                            var itemTimeData = VeltaVia.Modules.MemberManager.MemberManager.Instance.GetItemsTimeData(rechargeTimeDetailRecord, currentMemberModel, salePrice, ref itemTimeIsHasModel);
                            // When no time-data row comes back, the detail row has already been
                            // added to the context, but it is neither counted in totalTime nor
                            // passed to the sync below.
                            if (itemTimeData != null)
                            {
                                if (!itemTimeIsHasModel)
                                {
                                    conn.mem_items_time_data.Add(itemTimeData);
                                }
                                else
                                {

                                    conn.mem_items_time_data.Attach(itemTimeData);
                                    conn.Entry(itemTimeData).State = System.Data.Entity.EntityState.Modified;
                                }

                                totalTime += rechargeTimeDetailRecord.i_good_time.Value;
                                //赋值详细记录项目内存数据总数值
                                rechargeTimeDetailRecord.i_now_total_time = itemTimeData.i_total_time;
                                rechargeTimeDetailListAdd.Add(rechargeTimeDetailRecord);

                            }
                        }


                        //总条数更新
                        currentMemberModel.i_total_time += totalTime;
                        conn.mem_data.Attach(currentMemberModel);
                        conn.Entry(currentMemberModel).State = System.Data.Entity.EntityState.Modified;

                        // When the sync fails, the header is deleted and false is returned. The
                        // transaction is never committed and SaveChanges has not run, so nothing
                        // from this context is stored.
                        if (!VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberProfileTime(currentMemberModel, rechargeTimeRecord, rechargeTimeDetailListAdd, totalTime, ""))
                        {
                            //回滚数据
                            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.DeleteRechargeTimeRecord(rechargeTimeRecord.pk);
                            return false;
                        }



                        conn.SaveChanges();
                        transaction.Commit();
                        // Success is reported only when at least one count was added. A commit
                        // with zero counts returns false and skips the head office sync.
                        if (totalTime > 0)
                        {
                            isSuccess = true;
                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileTime(rechargeTimeRecord.pk);
                        }




                        return isSuccess;
                    }
                    catch (Exception ex)
                    {
                        string innerMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "赠送次数保存错误：" + innerMessage, ex);
                        // isSuccess is set only after the commit, so a failing head-office sync
                        // leaves the saved gifts alone.
                        if (isSuccess)
                        {
                            return true;
                        }
                        // Before the commit, the context changes are rolled back and the
                        // separately saved header is deleted when it received a key. The method
                        // then falls through to return false.
                        transaction.Rollback();
                        if (rechargeTimeRecord.pk > 0)
                        {
                            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.DeleteRechargeTimeRecord(rechargeTimeRecord.pk);
                        }
                        MessageBoxHelper.Show(ex.Message);
                    }
                }
            }

            return false;

        }


        private void zenrarenPlayFeeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The total after the charge is the current balance plus the charge box. For example,
            // 100.00 plus 450 shows 550.00.
            decimal moneyNum = decimal.Parse(zenrarenTextBoxExMemberYuEr.Text) + zenrarenDecimalTextBoxMemberChongZhi.InputValue;
            this.zenrarenTextBoxExMemberChongHuoMianEr.Text = moneyNum.ToString("0.00");

        }

        private void btnPrintSettingClick(object sender, RoutedEventArgs e)
        {
            // Opens the print settings in recharge mode as a modal child of this window.
            var memberChargeParameterWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow();
            memberChargeParameterWindow.Owner = this;
            memberChargeParameterWindow.IsRechage = true;
            memberChargeParameterWindow.ShowDialog();
        }
        #region 会员搜索


        /// <summary>
        /// 点击搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            //解锁会员
            VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();

            // The lock is released before validating the input, so even an empty search drops the
            // previously locked member.
            if (zenrarenTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Error("请输入您要查询的数据 ");
                return;
            }

            // The selected rule is cleared so a rule from the previous member cannot set the
            // received amount of the new one.
            SelectGivenMoneyRuleModel = null;

            bool isCancel = false;
            var member = VeltaVia.Modules.MemberManager.MemberManager.searchMemberModel(zenrarenTextBoxExSearch.Text.Trim(), this, ref isCancel);
            if (isCancel)
            {
                return;
            }
            //亲情卡不允许搜索
            if (member != null && member.i_card_type == 1)
            {
                member = null;
            }



            if (member != null)
            {

                string hykh = member.v_no;
                string hykcprn = member.v_card_no;
                // The member has to be available for a recharge. When this status check fails, the
                // search stops and the current view stays as it was.
                bool flag = VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(hykh, hykcprn, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Recharge);

                if (!flag)
                {
                    return;
                }
            }



            // The null result of a search that found nothing or was blocked is passed on as well,
            // and SetMemberDataToView's use check then decides what happens.
            SetMemberDataToView(member);
            SetGiveMoneyChangeFunction();
            this.zenrarenDecimalTextBoxMemberShiShou.SelectAll();
            string content = string.Format("操作员：{0}({1})，会员充值请求服务端读卡。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", content, 0);



        }

        /// <summary>
        /// 会籍顾问选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void emplyeeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FenteTia.Controls.ComboBoxs.ZenrarenSearchComboBoxEx comboBox = sender as FenteTia.Controls.ComboBoxs.ZenrarenSearchComboBoxEx;

            if (SelectEmpCommissionModel == null || comboBox == null)
            {
                return;
            }

            if (SelectEmpCommissionModel.empMemModel == null)
            {
                return;
            }
            var selectMoney = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;


            Entity.emp_member_commission memberCommission = null;
            //会籍
            if (this.isCommissionTypeOfDuty == 0)
            {
                // A rule matches when the received amount lies within its start and end (both
                // inclusive) and i_staff_pk equals the staff pk in mode 0 or the staff's duty pk
                // in mode 1. The first match wins.
                memberCommission = this.memEmpCommissionList.FirstOrDefault(c => c.f_start_money <= selectMoney && c.f_end_money >= selectMoney && c.i_staff_pk == SelectEmpCommissionModel.empMemModel.pk);

            }
            else
            {
                memberCommission = this.memEmpCommissionList.FirstOrDefault(c => c.f_start_money <= selectMoney && c.f_end_money >= selectMoney && c.i_staff_pk == SelectEmpCommissionModel.empMemModel.i_duty_pk);
            }




            if (memberCommission == null)
            {
                SelectEmpCommissionModel.rateMoney = 0;
                SelectEmpCommissionModel.fixedMoney = 0;
                SelectEmpCommissionModel.rate = 0;
            }
            else
            {
                // For example, a rule with rate 5 and fixed 20 on 1000 received gives rateMoney
                // 50, fixedMoney 20 and rate 5. No matching rule zeroes all three.
                SelectEmpCommissionModel.rateMoney = memberCommission.f_cztc_rate.Value * 0.01M * selectMoney;
                SelectEmpCommissionModel.fixedMoney = memberCommission.f_cztc_money.Value;
                SelectEmpCommissionModel.rate = memberCommission.f_cztc_rate.Value;
            }


            //在排下一个选择了
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel commissionModel = new empCommissionModel();
                commissionModel.Datalists = new ObservableCollection<Entity.emp_staff_info>(MemberCommissionsList);
                EmpCommissionRecordList.Add(commissionModel);

            }

        }

        private void deleteCommission_Click(object sender, RoutedEventArgs e)
        {
            empCommissionModel model = this.dataGridCommission.SelectedItem as empCommissionModel;
            if (model == null)
            {
                return;
            }
            //在排下一个选择了
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel commissionModel = new empCommissionModel();
                commissionModel.Datalists = new ObservableCollection<Entity.emp_staff_info>(MemberCommissionsList);
                EmpCommissionRecordList.Add(commissionModel);

            }
            EmpCommissionRecordList.Remove(model);
        }

        #endregion


        #region ChongZhi CallBack

        /// <summary>
        /// 验证指纹成功回调函数
        /// </summary>
        /// <param name="bVerificationSuccess"></param>
        /// <param name="strIdentifyFingerprintBase64"></param>
        private void DeviceCallBack(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // The body runs through the window's Dispatcher, so it may touch controls whatever
            // thread raised the callback. Invoke waits until the body has finished.
            Dispatcher.Invoke(
                new FingerReaderManagerDelegateProxy(
                    delegate (bool bussVerificationSuccess, string bussIdentifyFingerprintBase64, int nBussIdentifyScore)
                    {
                        // Results are ignored unless the fingerprint search mode is selected.
                        if (zenrarenRadioButtonZhiwenCard.IsChecked == false)
                        {
                            return;
                        }

                        // Only the length of the fingerprint data and the score are logged, never
                        // the data itself.
                        int fingerprintLength = bussIdentifyFingerprintBase64 == null ? 0 : bussIdentifyFingerprintBase64.Length;
                        string actionMsg = string.Format("指纹验证结果：{0},指纹信息长度：{1}，评分信息：{2}", bussVerificationSuccess, fingerprintLength, nBussIdentifyScore);
                        QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), actionMsg);

                        if (bussVerificationSuccess)
                        {
                            //如果指纹信息不为NULL或为空
                            if (bussIdentifyFingerprintBase64 != null && bussIdentifyFingerprintBase64.Length > 0)
                            {

                                // The local record found by fingerprint is checked online by its
                                // card number, then read again by pk so that the freshest local
                                // data is shown.
                                Entity.mem_data memberModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByFinger(bussIdentifyFingerprintBase64);
                                //如果指纹相对应的会员信息不为NULL
                                if (memberModel != null)
                                {
                                    //进行云端验证会员信息，如果不正确退出此次验证
                                    if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(memberModel.v_card_no, 1, true))
                                    {
                                        return;
                                    }

                                    //重新查询会员信息
                                    memberModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(memberModel.pk);
                                }

                                // A fingerprint with no matching member still reaches this call
                                // with null.
                                SetMemberDataToView(memberModel);
                            }
                        }
                        else
                        {
                            MessageBoxHelper.Error("充值指纹信息不存在，请重新添加");
                        }


                    }
                    ), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }

        /// <summary>
        /// 指纹设备打开结果回调
        /// </summary>
        /// <param name="openCode"></param>
        private void DeviceOpenCallBack(VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Only a failed open is reported. A successful open shows nothing.
            Dispatcher.Invoke(new FingerprintDeviceOpenDelegateProxy(delegate (VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode bussOpenCode)
            {
                if (bussOpenCode != VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
                {

                    MessageBoxHelper.Error("指纹机打开失败，请重新打开");

                }
            }), openCode);

        }
        #endregion


        #region 查询方式切换
        private void btn_ICOpt_Checked(object sender, RoutedEventArgs e)
        {
            // Switching the lookup mode resets the form, hides the search box and shows only the
            // card read button.
            btnClear_Click(zenrarenButtonExReadCard);
            this.labelXSearchDescribe.Visibility = Visibility.Collapsed;
            this.zenrarenTextBoxExSearch.Visibility = Visibility.Collapsed;
        }

        private void btn_NameOpt_Checked(object sender, RoutedEventArgs e)
        {
            btnClear_Click(this.zenrarenButtonExSearch);
            this.labelXSearchDescribe.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.GetFocus();
        }



        private void btn_FingerOpt_Checked(object sender, RoutedEventArgs e)
        {

            btnClear_Click(null);
            this.labelXSearchDescribe.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            this.zenrarenTextBoxExSearch.Focus();
            this.zenrarenTextBoxExSearch.SelectAll();


            // Verification starts only when at least one stored fingerprint exists. Both callbacks
            // are registered here and released in the Closed handler.
            List<string> strIdentifyFingerprintBase64ArrayList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getFingerMemberFingerList();
            if (strIdentifyFingerprintBase64ArrayList != null && strIdentifyFingerprintBase64ArrayList.Count > 0)
            {
                VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintVerification(strIdentifyFingerprintBase64ArrayList, DeviceCallBack, DeviceOpenCallBack);
            }






        }
        #endregion

        /// <summary>
        /// 计算赠送金额改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShiShouTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            //计算赠送金额
            this.zenrarenDecimalTextBoxZengSong.Text = GetYuE().ToString("0.00");


            // Order matters here. The gift box is overwritten by GetYuE, losing any manual gift;
            // charge = received + gift; total = balance + charge. Then CheckCreditMoney may
            // replace both with debt-adjusted values. For example, balance 100, received 500 and
            // gift 50 give a charge of 550 and a total of 650, or 450 and 550 with a debt of 100.
            decimal memberMoney = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
            //会员充值金额
            this.zenrarenDecimalTextBoxMemberChongZhi.Text = memberMoney.ToString("0.00");

            //会员总余额
            decimal moneyAndZengSongMoney = decimal.Parse(this.zenrarenTextBoxExMemberYuEr.Text) + this.zenrarenDecimalTextBoxMemberChongZhi.InputValue;
            this.zenrarenTextBoxExMemberChongHuoMianEr.Text = moneyAndZengSongMoney.ToString("0.00");


            CheckCreditMoney();
            this.GiftItemList.Clear();

            // Gift items and coupons are recalculated for the new received amount, which throws
            // away earlier manual edits to either.
            LoadGiftItemList();

            SelectDiscountCouponModel = null;
            GiveMemDiscountCoupon();


        }
        //给相应的用户设置优惠券
        private void GiveMemDiscountCoupon()
        {

            // Coupons are skipped when the setting is null or zero. A non-numeric value makes
            // int.Parse throw.
            if (mem_reachage_give_discount_coupon == null || int.Parse(mem_reachage_give_discount_coupon) == 0)
            {
                return;
            }

            if (currentMemberModel == null)
            {
                return;
            }


            var memType = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(this.currentMemberModel.v_hy_lx_no);
            if (memType == null)
            {
                return;
            }

            // The coupon rule is chosen by the member type's pk and the current received amount.
            var discountCouponDetailModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemTypeDiscountCouponModel(memType.pk, this.zenrarenDecimalTextBoxMemberShiShou.InputValue);
            if (discountCouponDetailModel == null)
            {
                return;
            }

            var cashierWayList = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetAllCouponsModelList();
            if (cashierWayList == null || cashierWayList.Count == 0)
            {
                return;
            }


            //将优惠卷的状态还原
            if (discountCouponDetailModel.i_discount_coupon_pk > 0)
            {
                var couponPayWay = cashierWayList.FirstOrDefault(e => e.pk == discountCouponDetailModel.i_discount_coupon_pk);
                if (couponPayWay != null)
                {

                    GarviTro.mem_type_discount_coupon_detail memRechageDiscountCouponDetailRecord = new GarviTro.mem_type_discount_coupon_detail();
                    memRechageDiscountCouponDetailRecord.i_discount_coupon_pk = discountCouponDetailModel.i_discount_coupon_pk;
                    memRechageDiscountCouponDetailRecord.i_discount_coupon_rule_pk = discountCouponDetailModel.pk;
                    memRechageDiscountCouponDetailRecord.f_amount = discountCouponDetailModel.f_amount;
                    memRechageDiscountCouponDetailRecord.t_create_time = DateTime.Now;
                    memRechageDiscountCouponDetailRecord.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk;
                    memRechageDiscountCouponDetailRecord.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemDiscountCouponDetail(memRechageDiscountCouponDetailRecord);



                    discountCouponDetailModel.f_amount = 0;
                    discountCouponDetailModel.i_discount_coupon_pk = 0;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemTypeDiscountCoupon(discountCouponDetailModel);

                }
            }


            var memberTypeCouponDetailList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponDetailList(discountCouponDetailModel.pk);

            if (memberTypeCouponDetailList == null || memberTypeCouponDetailList.Count == 0)
            {
                return;
            }
            List<GiveDiscountCouponModel> giveDiscountCouponList = new List<GiveDiscountCouponModel>();
            // Detail rows whose coupon is not in the current coupon list are left out, so their
            // names could not be shown anyway.
            foreach (var couponDetail in memberTypeCouponDetailList)
            {
                var cashierWayModel = cashierWayList.FirstOrDefault(e => e.pk == couponDetail.i_discount_coupon_pk);
                if (cashierWayModel == null)
                {
                    continue;
                }

                GiveDiscountCouponModel giveCouponModel = new GiveDiscountCouponModel();
                giveCouponModel.CouponDetailModel = couponDetail;
                giveCouponModel.CouponName = cashierWayModel.v_payment_way;
                giveCouponModel.Amount = couponDetail.f_amount.Value;
                giveDiscountCouponList.Add(giveCouponModel);
            }

            // A new wrapper is assigned only once at least one detail row exists. Otherwise the
            // property stays at the null set by the caller.
            this.SelectDiscountCouponModel = new GiveDiscountCouponClass();
            this.SelectDiscountCouponModel.CouponModel = discountCouponDetailModel;
            this.SelectDiscountCouponModel.CouponDetailList = giveDiscountCouponList;

        }


        /// <summary>
        /// 设置欠款金额变化
        /// </summary>
        /// <returns></returns>
        private bool CheckCreditMoney()
        {

            bool resultFlag = false;

            // No debt passes at once and leaves the charge boxes as they are.
            if (currentMemberModel.f_current_qk_money == 0)
            {
                return true;
            }


            decimal money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;
            // A received amount below the debt shows a message and returns false, leaving the
            // displayed values unchanged. Only ChongZhi stops on false; the recalculation handlers
            // ignore the result.
            if (money < currentMemberModel.f_current_qk_money)
            {
                MessageBoxHelper.Show("会员有欠款，充值金额不能小于欠款金额");
            }
            else
            {
                this.zenrarenTextBoxExMemberQianKuanEr.Text = "0.00";
                zenrarenTextBoxExMemberHuanKuan.Text = currentMemberModel.f_current_qk_money.Value.ToString("0.00");

                // For example, 500 received, 50 gift and 100 debt on a balance of 0 give a charge
                // of 450 and a total of 450, with a repayment of 100 and a debt of 0.00 shown.
                this.zenrarenDecimalTextBoxMemberChongZhi.Text = (zenrarenDecimalTextBoxMemberShiShou.InputValue + zenrarenDecimalTextBoxZengSong.InputValue - currentMemberModel.f_current_qk_money.Value).ToString("0.00");


                decimal tb = decimal.Parse(zenrarenTextBoxExMemberYuEr.Text) + zenrarenDecimalTextBoxMemberChongZhi.InputValue;
                zenrarenTextBoxExMemberChongHuoMianEr.Text = tb.ToString("0.00");
                resultFlag = true;
            }


            return resultFlag;
        }


        #region 赠送项目获取

        private void LoadGiftItemList()
        {

            //未启用赠送项目
            if (enable_chongzengsong_ximu == null || int.Parse(enable_chongzengsong_ximu) == 0)
            {
                return;
            }

            if (currentMemberModel == null)
            {
                return;
            }


            // The gift item rule is chosen by member type and received amount. Its items then
            // replace the whole bound collection.
            Entity.mem_gift_item_rule model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.giveRuleGetModelbyMemNoAndMoney(this.currentMemberModel.v_hy_lx_no, this.zenrarenDecimalTextBoxMemberShiShou.InputValue);
            if (model == null)
            {
                return;
            }
            var giftItemModels = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getzspxModelListByRulePK(model.pk);

            this.GiftItemList = new ObservableCollection<GarviTro.mem_gift_item>(giftItemModels);
        }




        #endregion


        #region 实收计算剩余信息操作




        /// <summary>
        /// 计算赠送金额改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void senMoney_TextChanged(object sender, RoutedEventArgs e)
        {

            // Unlike the focus handler, this does not recompute the gift, so a manually typed gift
            // is kept. The charge text is written without "0.00" formatting.
            decimal moneyNum = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
            this.zenrarenDecimalTextBoxMemberChongZhi.Text = moneyNum.ToString();


            //会员总余额
            decimal moneyAndZengSongMoney = decimal.Parse(this.zenrarenTextBoxExMemberYuEr.Text) + this.zenrarenDecimalTextBoxMemberChongZhi.InputValue;
            this.zenrarenTextBoxExMemberChongHuoMianEr.Text = moneyAndZengSongMoney.ToString("0.00");
            CheckCreditMoney();
        }



        #endregion


        private void ICCardPayChongZhi_Click(object sender, RoutedEventArgs e)
        {

            // The first payment way of type 15 is used. Without one the save is refused before any
            // check.
            var currentPayWay = PaymentWayList.FirstOrDefault(c => c.i_payment_type == 15);
            if (currentPayWay == null)
            {
                MessageBoxHelper.Show("会员卡支付方式不存在，请设置会员卡支付方式");
                return;
            }
            SelectPaymentWay = currentPayWay;
            ChongZhi(true);
        }

        /// <summary>
        /// 请求支付服务器
        /// </summary>
        /// <param name="payMoney"></param>
        /// <param name="curBillNum"></param>
        private bool ZenrarenPayToTZXPAYSystem(decimal payMoney, string curBillNum)
        {
            // A pay form that cannot be created counts as a failure. Otherwise the result is the
            // form's own isPaySuccess after the modal dialog closes.
            bool isPaySuccess = true;
            var payForm = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (payForm == null)
            {
                return false;
            }


            payForm.m_payMoney = payMoney;

            payForm.currentBillsNo = curBillNum;

            payForm.Owner = this;

            payForm.ShowDialog();
            //交费失败或者交费超时直接返回
            if (!payForm.isPaySuccess)
            {
                isPaySuccess = false;
            }



            return isPaySuccess;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void zenrarenTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // The click handler ignores both arguments, so passing nulls is enough to run the
            // search.
            zenrarenButtonExSearch_Click(null, null);
        }

        /// <summary>
        /// 实收改变时重新计算提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDecimalTextBoxMemberShiShou_TextChanged(object sender, TextChangedEventArgs e)
        {
            //会籍界面
            if (enable_yuan_gong_ti_cheng == null || int.Parse(enable_yuan_gong_ti_cheng) == 0)
            {
                // The commission amounts are recomputed for every staff row as the received amount
                // is typed. The rule match is the same as in emplyeeComboBox_SelectionChanged.
                return;
            }

            var currentMoney = zenrarenDecimalTextBoxMemberShiShou.InputValue;

            foreach (var commisionModel in EmpCommissionRecordList)
            {
                if (commisionModel == null || commisionModel.empMemModel == null)
                {
                    continue;
                }

                Entity.emp_member_commission memberCommission = null;

                //会籍
                if (this.isCommissionTypeOfDuty == 0)
                {
                    memberCommission = this.memEmpCommissionList.FirstOrDefault(c => c.f_start_money <= currentMoney && c.f_end_money >= currentMoney && c.i_staff_pk == commisionModel.empMemModel.pk);

                }
                else
                {
                    memberCommission = this.memEmpCommissionList.FirstOrDefault(c => c.f_start_money <= currentMoney && c.f_end_money >= currentMoney && c.i_staff_pk == commisionModel.empMemModel.i_duty_pk);
                }





                if (memberCommission == null)
                {
                    commisionModel.rateMoney = 0;
                    commisionModel.fixedMoney = 0;
                    commisionModel.rate = 0;
                }
                else
                {
                    commisionModel.rateMoney = memberCommission.f_cztc_rate.Value * 0.01M * currentMoney;
                    commisionModel.fixedMoney = memberCommission.f_cztc_money.Value;
                    commisionModel.rate = memberCommission.f_cztc_rate.Value;
                }
            }



        }


        /// <summary>
        /// 验卡信息变化，判断信息是否正确
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCardNo_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            // With manual input allowed, keys pass through untouched.
            if (isAllowManualCardNumICCard)
            {
                return;
            }

            DateTime now = DateTime.Now;
            TimeSpan ts = now.Subtract(beginClickTime);
            // A key that arrives more than 50 ms after the previous one clears the text before it
            // lands, so only fast bursts build up a number. Keys at 0, 20 and 40 ms are kept,
            // while a key at 200 ms starts a new entry.
            if (ts.TotalMilliseconds > 50) this.zenrarenTextBoxExSearch.Text = "";
            beginClickTime = now;
        }

        /// <summary>
        /// 增加商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExChange_Click(object sender, RoutedEventArgs e)
        {
            // Each gift item is passed to the picker with its amount truncated to an int and its
            // f_total_money as the retail price. The same mapping is reversed when the result
            // comes back.
            var selectCommodityProjectWindow = new SelectCommodityProjectWindow();
            List<ItemInformation> selectedItemList = new List<ItemInformation>();

            foreach (var goodItemModel in this.GiftItemList)
            {

                var selectedItem = new ItemInformation();


                selectedItem.v_no = goodItemModel.v_goods_no;
                selectedItem.type = goodItemModel.i_good_type.Value;
                selectedItem.i_count = (int)goodItemModel.f_amount.Value;
                selectedItem.pk = goodItemModel.i_goods_pk.Value;
                selectedItem.v_name = goodItemModel.v_goods_name;
                selectedItem.v_type_name = goodItemModel.v_dalei_name;
                selectedItem.f_retail_price = goodItemModel.f_total_money;
                selectedItemList.Add(selectedItem);
            }
            selectCommodityProjectWindow.m_SelectItemList = selectedItemList;

            selectCommodityProjectWindow.Owner = this;


            selectCommodityProjectWindow.ShowDialog();
            //是否保存成功
            if (selectCommodityProjectWindow.DialogResult.GetValueOrDefault() == true)
            {
                List<ItemInformation> resultList = selectCommodityProjectWindow.m_SelectItemList;
                if (resultList != null)
                {
                    this.GiftItemList.Clear();



                    foreach (var selectedItem in resultList)
                    {

                        var goodItemModel = new Entity.mem_gift_item();

                        goodItemModel.f_amount = selectedItem.i_count;
                        goodItemModel.i_goods_pk = selectedItem.pk;
                        goodItemModel.i_good_type = selectedItem.type;
                        goodItemModel.v_goods_name = selectedItem.v_name;
                        goodItemModel.v_goods_no = selectedItem.v_no;
                        goodItemModel.v_dalei_name = selectedItem.v_type_name;
                        goodItemModel.f_total_money = selectedItem.f_retail_price;

                        this.GiftItemList.Add(goodItemModel);

                    }


                }
            }

        }

        /// <summary>
        /// 按Esc关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Closing with Escape raises Closed, which unlocks the member and releases the
            // fingerprint callbacks.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 实收回车跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDecimalTextBoxMemberShiShou_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter skips the gift box when it is disabled and goes straight to the note.
                if (this.zenrarenDecimalTextBoxZengSong.IsEnabled)
                {
                    this.zenrarenDecimalTextBoxZengSong.Focus();
                }
                else
                {
                    this.zenrarenTextBoxExMemberNote.Focus();
                }
            }
        }

        /// <summary>
        /// 赠送回车跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDecimalTextBoxZengSong_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.zenrarenTextBoxExMemberNote.Focus();
            }
        }



        #region 提成信息记录操作


        /// <summary>
        /// 增加提成记录
        /// </summary>
        /// <param name="rechargeModel"></param>
        /// <param name="orderNum"></param>
        private void AddCommissionRecord(Entity.mem_recharge_record rechargeModel, string orderNum)
        {

            // Each staff row produces one record with a quantity of 1. jl scales the rate ratio to
            // a percentage.
            int everyNum = 1;
            //提成比例 100%
            int jl = 100;
            // Nothing is written when commission is disabled or unset.
            if (this.enable_yuan_gong_ti_cheng == null || int.Parse(this.enable_yuan_gong_ti_cheng) == 0)
            {
                //没有提成人员 不添加提成记录
            }
            else
            {
                //计算新会员提成金额，并判断提成类型是否为销售额百分比
                foreach (empCommissionModel commissionModel in EmpCommissionRecordList)
                {
                    if (commissionModel == null || commissionModel.empMemModel == null)
                    {
                        continue;
                    }

                    Entity.emp_commission_record record = new Entity.emp_commission_record();

                    //保存提成金额
                    record.f_commission_money = commissionModel.fixedMoney;

                    //保存提成销售额百分比
                    record.f_commission_rate_money = commissionModel.rateMoney;
                    //商品数量
                    record.f_goods_amount = everyNum;
                    //实收金额
                    record.f_goods_money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;
                    //总金额
                    record.f_goods_total_money = record.f_goods_money;

                    //充值提成类型
                    string emp_commission_type = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_emp_commission_type);
                    // Type "0" records the fixed amount with way 1, and any other type records the
                    // rate amount with way 0. For example, 50 on 1000 computes i_commission_rate =
                    // (int)(0.05 × 100) = 5, and that value is then replaced by
                    // (int)commissionModel.rate below, which truncates 5.5 to 5.
                    if (emp_commission_type == "0")
                    {
                        record.f_money = commissionModel.fixedMoney;
                        record.i_commission_way = 1;
                    }
                    else//百分比
                    {
                        record.f_money = commissionModel.rateMoney;
                        record.i_commission_way = 0;

                        if (record.f_money == 0 || record.f_goods_money == 0)
                        {
                            record.i_commission_rate = 0;
                        }
                        else
                        {
                            record.i_commission_rate = (int)((record.f_money / record.f_goods_money) * jl);
                        }
                    }


                    record.v_goods_name = "会员充值";
                    record.i_commission_kind = 2;
                    record.i_commission_rate = (int)commissionModel.rate;
                    record.i_operation_type = 1;

                    record.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                    record.t_create_time = DateTime.Now;



                    record.i_mem_pk = currentMemberModel.pk;
                    record.v_mem_name = currentMemberModel.v_name;
                    record.v_mem_no = currentMemberModel.v_no;
                    record.v_mem_type_name = currentMemberModel.v_hy_lx_name;
                    record.v_mem_type_no = currentMemberModel.v_hy_lx_no;
                    record.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                    record.v_staff_name = commissionModel.empMemModel.v_name;
                    record.v_staff_no = commissionModel.empMemModel.v_no;
                    record.i_staff_pk = commissionModel.empMemModel.pk;
                    record.i_delete = 0;//0未删除,1已删除
                    record.v_dd_no = orderNum;
                    record.i_correlate_type = 1;
                    // Each commission record links back to the saved recharge record through its
                    // pk.
                    record.i_correlate_pk = rechargeModel.pk;


                    bool flag = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEommissionRecord(record);


                    // The head office sync and the log run only when the local insert succeeded. A
                    // failed insert is skipped silently.
                    if (flag)
                    {
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddEmpCommissionRecord(record.pk);
                        string cont = string.Format("员工_{0}({1})会员充值订单，记录提成信息_{2}", record.v_staff_no, record.v_staff_name, record.v_mem_no, record.f_money);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员提成", cont, 0);
                    }

                }
            }

        }
        #endregion


        #region 赠送优惠券
        private bool GiveCouponToMember(int i_mem_recharge_record_pk)
        {
            // Returns false without a member or without selected coupons. With an empty detail
            // list, the sync still runs and decides the result.
            if (currentMemberModel == null)
            {
                return false;
            }

            if (SelectDiscountCouponModel == null || SelectDiscountCouponModel.CouponDetailList == null)
            {
                return false;
            }
            List<Entity.mem_discount_coupon> giveDiscountCouponList = new List<Entity.mem_discount_coupon>();
            foreach (var couponModel in SelectDiscountCouponModel.CouponDetailList)
            {
                Entity.mem_discount_coupon memDiscountCouponRecord = new Entity.mem_discount_coupon();
                memDiscountCouponRecord.f_amount = couponModel.Amount;
                memDiscountCouponRecord.v_mem_card_no = currentMemberModel.v_card_no;
                memDiscountCouponRecord.t_create_time = DateTime.Now;
                memDiscountCouponRecord.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                memDiscountCouponRecord.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                memDiscountCouponRecord.i_discount_coupon_pk = couponModel.CouponDetailModel.i_discount_coupon_pk;
                // An existing coupon of the same kind on the same card is topped up, for example 2
                // plus 3 gives 5. Otherwise a new row is inserted.
                var oldRecord = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponModel(memDiscountCouponRecord.i_discount_coupon_pk.Value, memDiscountCouponRecord.v_mem_card_no);
                if (oldRecord == null)
                {
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemDiscountCoupon(memDiscountCouponRecord);
                }
                else
                {

                    oldRecord.f_amount = oldRecord.f_amount + memDiscountCouponRecord.f_amount;
                    oldRecord.t_create_time = DateTime.Now;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemDiscountCoupon(oldRecord);
                }


                //会员赠送总条数更新
                currentMemberModel.i_total_coupon_amount += GarviTro.Common.DataExtensions.ConvertObjectToInt(memDiscountCouponRecord.f_amount.Value);
                // The member's coupon count is raised by each amount and saved on every pass.
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemCouponTimes(currentMemberModel);


                giveDiscountCouponList.Add(memDiscountCouponRecord);

                Entity.mem_rechage_discount_coupon_record memRechageDiscountCouponRecord = new Entity.mem_rechage_discount_coupon_record();
                memRechageDiscountCouponRecord.i_rechage_record_pk = i_mem_recharge_record_pk;
                memRechageDiscountCouponRecord.t_create_time = DateTime.Now;
                memRechageDiscountCouponRecord.v_mem_card_no = currentMemberModel.v_card_no;

                memRechageDiscountCouponRecord.f_amount = memDiscountCouponRecord.f_amount.Value;
                memRechageDiscountCouponRecord.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                memRechageDiscountCouponRecord.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                memRechageDiscountCouponRecord.i_discount_coupon_pk = couponModel.CouponDetailModel.i_discount_coupon_pk;
                memRechageDiscountCouponRecord.v_discount_coupon_name = couponModel.CouponName;
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemRechageDiscountCouponRecord(memRechageDiscountCouponRecord);
            }


            //同步会员优惠券
            if (!VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberProfileCoupon(currentMemberModel, giveDiscountCouponList, 0))
            {
                //回滚数据
                var allCouponDetailList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(currentMemberModel.v_card_no);
                if (allCouponDetailList != null && allCouponDetailList.Count > 0)
                {
                    foreach (var giveCoupon in giveDiscountCouponList)
                    {
                        var deleteCoupon = allCouponDetailList.FirstOrDefault(e => e.i_discount_coupon_pk == giveCoupon.i_discount_coupon_pk);
                        if (deleteCoupon == null)
                        {
                            continue;
                        }
                        deleteCoupon.f_amount = deleteCoupon.f_amount - giveCoupon.f_amount;
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemDiscountCoupon(deleteCoupon);

                        //会员赠送总条数更新
                        currentMemberModel.i_total_coupon_amount -= GarviTro.Common.DataExtensions.ConvertObjectToInt(giveCoupon.f_amount.Value);
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemCouponTimes(currentMemberModel);

                    }
                }

                return false;

            }

            return true;
        }
        #endregion

        /// <summary>
        /// 自动到指定- 计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSenMoney_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a rule sets the received amount to the rule's end amount, for example
            // 1000.00. The focus handler logic is then called directly, because the focus has not
            // changed.
            if (SelectGivenMoneyRuleModel == null)
            {
                return;
            }
            //赠送指定值
            this.zenrarenDecimalTextBoxMemberShiShou.Text = SelectGivenMoneyRuleModel.GivenRuleModel.f_end_money.Value.ToString("0.00");
            ShiShouTextBox_LostFocus(null, null);
        }
        /// <summary>
        /// 窗口关闭解锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenChongZhiNewWindow_Closed(object sender, EventArgs e)
        {
            // Releases the member lock taken by the search and the fingerprint callbacks
            // registered in fingerprint mode.
            VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
            VeltaVia.Modules.DeviceInterface.FingerReaderManager.FreeFingerprintDelegate();
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExGengXin_Click(object sender, RoutedEventArgs e)
        {
            // Editing needs a member, an existing member type and a coupon selection. Otherwise
            // the click does nothing.
            if (currentMemberModel == null)
            {
                return;
            }

            Entity.mem_type memType = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(this.currentMemberModel.v_hy_lx_no);
            if (memType == null)
            {
                return;
            }

            if (SelectDiscountCouponModel == null)
            {
                return;
            }

            GiveDiscountCouponClass giveDiscountCouponRecord = new GiveDiscountCouponClass();
            giveDiscountCouponRecord.CouponModel = SelectDiscountCouponModel.CouponModel;
            // The wrapper handed to the dialog shares the same CouponDetailList instance as the
            // current selection.
            giveDiscountCouponRecord.CouponDetailList = SelectDiscountCouponModel.CouponDetailList;

            VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.UpdateMemCouponWindow memCouponManagerWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.UpdateMemCouponWindow();
            memCouponManagerWindow.SelectGiveDiscountModel = giveDiscountCouponRecord;
            memCouponManagerWindow.ShowDialog();
            if (memCouponManagerWindow.isFlag)
            {
                //重新生成赠送优惠券列表
                SelectDiscountCouponModel.CouponDetailList.Clear();
                var giveCouponList = new List<GiveDiscountCouponModel>();
                GiveDiscountCouponModel model = null;
                foreach (GiveDiscountCouponModel giveCoupon in memCouponManagerWindow.m_SelectItemList)
                {
                    // The edited amount is written back onto the shared detail entity, and the new
                    // list replaces the old one.
                    giveCoupon.CouponDetailModel.f_amount = giveCoupon.Amount;
                    model = new GiveDiscountCouponModel();

                    model.CouponDetailModel = giveCoupon.CouponDetailModel;
                    model.CouponName = giveCoupon.CouponName;
                    model.Amount = giveCoupon.Amount;
                    giveCouponList.Add(model);
                }
                SelectDiscountCouponModel.CouponDetailList = giveCouponList;
            }



        }

        private void labelNext_Click(object sender, RoutedEventArgs e)
        {
            // There is no upper limit here. RefreshGivenRuleList steps back when the page comes
            // out empty, so with 12 rules, going from page 3 to page 4 falls back to page 3.
            currentEditRowIndex += 1;
            RefreshGivenRuleList();
        }

        private void labelBefore_Click(object sender, RoutedEventArgs e)
        {
            // Page 1 is the lower bound. Going back from it only shows a message.
            if (currentEditRowIndex == 1)
            {
                MessageBoxHelper.Show("没有上一页");
                return;
            }
            currentEditRowIndex -= 1;
            RefreshGivenRuleList();
        }

        /// <summary>
        /// 按当前页重新加载赠送规则
        /// </summary>
        private void RefreshGivenRuleList()
        {
            // Unlike SetMemberDataToView, this does not toggle the image and list visibility,
            // which stay as the member load left them.
            GivenMoneyRuleList.Clear();

            if (memGivenRulesList == null || memGivenRulesList.Count == 0)
            {
                return;
            }

            List<Entity.mem_given_rules> pageRulesList = memGivenRulesList.Skip((currentEditRowIndex - 1) * 5).Take(5).ToList();
            if (pageRulesList.Count == 0)
            {
                //超出最后一页时退回
                currentEditRowIndex -= 1;
                if (currentEditRowIndex < 1)
                {
                    currentEditRowIndex = 1;
                }
                pageRulesList = memGivenRulesList.Skip((currentEditRowIndex - 1) * 5).Take(5).ToList();
            }

            foreach (var rule in pageRulesList)
            {
                GiveRuleModelBase ruleShowModel = new GiveRuleModelBase();
                ruleShowModel.GivenRuleModel = rule;
                ruleShowModel.IsMoneyRate = chongzhi_zengsong_mode_index == "1" ? 1 : 0;
                ruleShowModel.IsShowEndMoney = rule.f_start_money == rule.f_end_money;
                GivenMoneyRuleList.Add(ruleShowModel);
            }
        }

        private void UpdateCredit(decimal creditMoney)
        {
            try
            {
                // The settlement covers the whole debt passed in. The payment type is stored both
                // as the combo box index and as its display text.
                GarviTro.mem_protocol_bill_settle memcredit = new Entity.mem_protocol_bill_settle();
                memcredit.f_settlemoney = creditMoney;

                memcredit.i_operate_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;//操作员ID
                memcredit.i_paytype = comboBoxPaymentWay.SelectedIndex;
                memcredit.t_create = DateTime.Now;
                memcredit.v_operate = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                memcredit.v_paytype = comboBoxPaymentWay.Text;
                memcredit.v_remark = "还款";
                memcredit.v_settle_uname = "";
                memcredit.v_settleno = getbillno();
                memcredit.i_settletype = 1;
                memcredit.f_qkmoney = creditMoney;
                memcredit.i_f_pk = currentMemberModel.pk;
                memcredit.f_lastmoney = 0;
                bool ret2 = GarviTro.BLL.BusinessManager.ProtocolAccountManager.Instance.AddDDJS(memcredit);
                if (ret2)
                {
                    // The member is re-read from the store. The debt is reduced by the settled
                    // amount and floored at zero: settling 100 of 100 leaves 0, and so does
                    // settling 150 of 100.
                    var total = memcredit.f_settlemoney.Value;
                    var mem = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(currentMemberModel.pk);
                    if (mem != null)
                    {
                        // f_lastmoney is 0, so the reloaded member's total, paid-in and gift money
                        // are all set to 0 on that object.
                        mem.f_total_money = memcredit.f_lastmoney;
                        mem.f_sc_money = memcredit.f_lastmoney;
                        mem.f_zs_money = 0;
                        if (total > mem.f_current_qk_money)
                        {
                            mem.f_current_qk_money = 0;
                        }
                        else
                        {
                            mem.f_current_qk_money = mem.f_current_qk_money - total;
                        }
                        if (mem.f_total_money <= 0)
                        {
                            mem.f_total_money = 0;
                            mem.f_sc_money = 0;
                            mem.f_zs_money = 0;
                        }

                        try
                        {
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员还款", "会员" + mem.v_no + "，还款金额：" + memcredit.f_settlemoney + "元", 0);
                        }
                        catch
                        {
                        }
                    }

                }

                // The settlement is looked up by its bill number even when the insert reported
                // failure. Every exception in this method is swallowed.
                var model = GarviTro.BLL.BusinessManager.ProtocolAccountManager.Instance.GetDDJSModel(memcredit.v_settleno);
                if (model != null)
                {
                    UpdateXYDDJS(model.pk, model.v_settleno);
                }
            }
            catch { }
        }

        private void UpdateXYDDJS(int jsd, string jszno)
        {
            try
            {
                var curOperateID = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                GarviTro.mem_protocol_bill_settle_item model = null;
                var b = false;
                // Every protocol bill of type 1 for the member gets a link row to this settlement
                // and is marked with status 1. The return values in b are not checked.
                List<GarviTro.mem_protocol_bill> ddls = GarviTro.BLL.BusinessManager.ProtocolAccountManager.Instance.GetProtocolModelListByType(currentMemberModel.pk, 1);


                foreach (var item in ddls)
                {

                    model = new GarviTro.mem_protocol_bill_settle_item();
                    model.i_ddpk = item.i_dd_pk;
                    model.i_operate_pk = curOperateID;//操作员ID;
                    model.i_settlepk = jsd;
                    model.i_xyddpk = item.pk;
                    model.v_ddno = item.v_ddno;
                    model.v_settleno = jszno;
                    model.t_create = DateTime.Now;
                    b = GarviTro.BLL.BusinessManager.ProtocolAccountManager.Instance.AddDDJSMX(model);
                    GarviTro.mem_protocol_bill updatemodel = item;
                    updatemodel.i_status = 1;
                    b = GarviTro.BLL.BusinessManager.ProtocolAccountManager.Instance.UpdateXYDD(updatemodel);
                }

            }
            catch { }



        }
        private string getbillno()
        {
            // Two-digit year through seconds with a fixed prefix, so two settlements in the same
            // second get the same number.
            string mNextBillNO = "SA" + DateTime.Now.ToString("yyMMddHHmmss");
            return mNextBillNO;
        }

        /// <summary>
        /// Dispatcher.Invoke takes a Delegate, and an anonymous method needs a concrete delegate
        /// type to convert to. These declarations provide those types.
        /// </summary>
        private delegate void FingerprintDeviceOpenDelegateProxy(VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintDeviceOpenCode openCode);

        private delegate void FingerReaderManagerDelegateProxy(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

    }

}
