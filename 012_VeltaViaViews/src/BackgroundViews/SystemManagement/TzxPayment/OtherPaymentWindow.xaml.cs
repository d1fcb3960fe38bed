/*
 * Edits and stores the credentials of one payment platform, chosen by the public field
 * m_PaymentType, which defaults to QianFang and is read when the window loads, so it has to be set
 * before then. On load, initEnabledPaymentPlatformSetting pulls the default-platform number, the
 * paycode and the modify flag from the parameter store. Every platform panel is then collapsed,
 * and only the panel matching m_PaymentType is shown and filled. The save button switches on the
 * same field: most types let their panel validate and persist the data with the site number, while
 * QianFang and AnHuiNongJin always, and ShouQianBa, YiXinZhiFu and FuXiaoMan when the button shows
 * the reactivation caption, first call OnlinePaymentManager and finish in a callback that moves
 * back onto the dispatcher and writes a zenraren_pay_other record. Successful saves end in
 * SaveAndSetPayMentInfo, which writes the default-platform setting if the checkbox changed,
 * reports the type and site to the web service and closes the window.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.StaticVariables;
using BelleRa;
using VeltaVia.Modules.LogManager;
using VeltaVia.Models;
using QuaviNex.Common;
using System.Windows.Threading;
using BelleRa.Model.ShouQianBa;
using BelleRa.Model.AnHuiNongJin;
using BelleRa.Model.FuXiaoMan;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment
{
    public partial class OtherPaymentInfoWindow : WindowBase
    {
        /// <summary>
        /// Despite its name, this holds the site number that ClientSiteManager returns for this
        /// machine's MAC address, not the address itself. It is set in the load handler and then
        /// used as v_mac on every record written here, as the lookup key for per-site records, and
        /// as the argument to the panels' savePaymentInfo calls.
        /// </summary>
        public string m_strLocalMacAddress = "";
        // 指定对象支付
        public ZENRARENPaymentPlatformEnum m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang;

        /// <summary>
        /// The integer form of the platform stored as the default. Load ticks the checkbox when it
        /// equals (int)m_PaymentType. SaveAndSetPayMentInfo overwrites it with the current type
        /// when the box is ticked, or with 1 when it is unticked. It stays 0 when the setting is
        /// absent.
        /// </summary>
        public int m_i_enabled_payment_platform_setting = 0;
        // 收钱吧支付是否属于修改中服务器的支付方式
        public int m_i_payment_modify_sqb_paycode = 0;
        /// <summary>
        /// Paycode string read from the parameter store at load and passed to most panels'
        /// loadPaymentInfo. It stays as the empty string when the store returns null.
        /// </summary>
        public string m_str_i_enabled_payment_platform_paycode = "";
        /// <summary>
        /// Records whether the default-platform checkbox was ticked at load. SaveAndSetPayMentInfo
        /// compares it with the current IsChecked, so the default-platform setting is only
        /// rewritten when the user actually toggled the box.
        /// </summary>
        public bool m_checkBox = false;

        #region 激活中状态
        /// <summary>
        /// The default value of the Visibility enum is Visible, so the busy state starts visible.
        /// It stays that way until the load handler collapses it in its last step, and it is shown
        /// again only while an online activation or check-in is pending.
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// The setter raises OnPropertyChanged with the property name so that anything bound to
        /// IsBusyVisibility is refreshed. The name string has to match the property exactly for the
        /// notification to reach those bindings.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        public OtherPaymentInfoWindow()
        {
            

            // The constructor only builds the XAML tree. All reading from the database and the
            // parameter store is left to the load handler, so field values assigned between
            // construction and loading are still in effect when the panels are filled.
            InitializeComponent();
        }
        #endregion


        /// <summary>
        /// Fills the window in a fixed order. First it resolves the site number and loads the
        /// stored settings. Then it hides every panel, optionally calls LoadEnabled on the panels,
        /// ticks the default checkbox, shows and loads the single panel for m_PaymentType, and
        /// finally clears the busy state. The settings must be loaded first because the checkbox
        /// test and most loadPaymentInfo calls read them.
        /// </summary>
        private void UserControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            // getSiteNoByMac is given the MAC address reported by GetSystemInfo. Its result
            // becomes the per-site key used by every read and write below.
            m_strLocalMacAddress = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

            // 获取启用的支付平台配置
            initEnabledPaymentPlatformSetting();

            // 默认所有用户控件都是隐藏的
            this.shouQianBaPayment.Visibility = System.Windows.Visibility.Collapsed;
            // Every panel is collapsed before the switch, so at most one ends up visible. A type
            // with no matching case leaves them all hidden.
            this.qianFangPayment.Visibility = System.Windows.Visibility.Collapsed;
            this.anHuiNongJinControl.Visibility = System.Windows.Visibility.Collapsed;
            this.suiXingFuControl.Visibility = System.Windows.Visibility.Collapsed;
            this.haoMaQiControl.Visibility = System.Windows.Visibility.Collapsed;
            this.heZiHaoDaControl.Visibility = System.Windows.Visibility.Collapsed;
            this.jingDongControl.Visibility = System.Windows.Visibility.Collapsed;
            this.qinHuangDaoBankControl.Visibility = System.Windows.Visibility.Collapsed;
            this.caiKeDuoControl.Visibility = System.Windows.Visibility.Collapsed;
            this.fuYouControl.Visibility = System.Windows.Visibility.Collapsed;
            this.liMaFuControl.Visibility = System.Windows.Visibility.Collapsed;
            this.yiXinZhiFuControl.Visibility = System.Windows.Visibility.Collapsed;
            this.laKaLaControl.Visibility = System.Windows.Visibility.Collapsed;
            this.zhangYinControl.Visibility = System.Windows.Visibility.Collapsed;
            this.yiShengZhiFuControl.Visibility = System.Windows.Visibility.Collapsed;
            this.kaiDianBaoControl.Visibility = System.Windows.Visibility.Collapsed;
            this.xingYiFuControl.Visibility = System.Windows.Visibility.Collapsed;
            this.wangPuGuanJiaControl.Visibility = System.Windows.Visibility.Collapsed;
            this.YiBaoControl.Visibility = System.Windows.Visibility.Collapsed;
            this.leShuaControl.Visibility = System.Windows.Visibility.Collapsed;
            this.fuXiaoManUserControl.Visibility = System.Windows.Visibility.Collapsed;
            this.shengFuTongControl.Visibility = System.Windows.Visibility.Collapsed;
            this.aiShouYinControl.Visibility = System.Windows.Visibility.Collapsed;
            this.haiKeTongRongControl.Visibility = System.Windows.Visibility.Collapsed;
            // 配送版本还隐藏默认支付平台的单选框
            if (PublicVariables.CurrentLicenseData.SoftRegInfo != null)
            {
                // 所以支付通隐藏
                this.checkBoxPayment.Visibility = Visibility.Collapsed;

                // These LoadEnabled calls run only when the license carries SoftRegInfo, the same
                // condition that hides the default-platform checkbox. The qianFangPayment panel is
                // not part of this list.
                this.suiXingFuControl.LoadEnabled();
                this.anHuiNongJinControl.LoadEnabled();
                this.shouQianBaPayment.LoadEnabled();
                this.haoMaQiControl.LoadEnabled();
                this.heZiHaoDaControl.LoadEnabled();
                this.jingDongControl.LoadEnabled();
                this.qinHuangDaoBankControl.LoadEnabled();
                this.caiKeDuoControl.LoadEnabled();
                this.fuYouControl.LoadEnabled();
                this.liMaFuControl.LoadEnabled();
                this.yiXinZhiFuControl.LoadEnabled();
                this.laKaLaControl.LoadEnabled();
                this.zhangYinControl.LoadEnabled();
                this.yiShengZhiFuControl.LoadEnabled();
                this.kaiDianBaoControl.LoadEnabled();
                this.xingYiFuControl.LoadEnabled();
                this.wangPuGuanJiaControl.LoadEnabled();
                this.YiBaoControl.LoadEnabled();
                this.leShuaControl.LoadEnabled();
                this.fuXiaoManUserControl.LoadEnabled();
                this.shengFuTongControl.LoadEnabled();
                this.aiShouYinControl.LoadEnabled();
                this.haiKeTongRongControl.LoadEnabled();
            }

            // 是否勾选默认支付平台
            if (this.m_i_enabled_payment_platform_setting == (int)this.m_PaymentType)
            {
                // Both the checkbox and m_checkBox are set together. For example, if the stored
                // setting equals (int)m_PaymentType, both start as true, and saving with the box
                // still ticked leaves the stored setting untouched.
                this.checkBoxPayment.IsChecked = true;
                this.m_checkBox = true;
            }

            // Chooses the panel by type. QianFang and HaoMaQi receive the site number,
            // AnHuiNongJin and LiMaFu receive both the site number and the paycode, SuiXingFu also
            // receives the type, and the other panels receive only the paycode.
            switch (m_PaymentType)
            {
                // 千方
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    this.qianFangPayment.Visibility = System.Windows.Visibility.Visible;
                    this.qianFangPayment.loadPaymentInfo(this.m_strLocalMacAddress);
                    break;
                // 收钱吧
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    this.shouQianBaPayment.Visibility = System.Windows.Visibility.Visible;
                    // The ShouQianBa panel is loaded with the stored paycode rather than the site
                    // number.
                    this.shouQianBaPayment.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    // The button caption set here acts as a mode switch. saveBtn_Click compares
                    // the caption text to choose between activation and a plain save. Without
                    // SoftRegInfo the reactivation caption is always used; with it, the caption is
                    // used only when the stored modify flag equals 1.
                    if (PublicVariables.CurrentLicenseData.SoftRegInfo == null)
                    {
                        // 重新激活
                        this.saveBtn.Content = "重新激活-持卡人支付";
                    }
                    else
                    {
                        if (this.m_i_payment_modify_sqb_paycode == 1)
                        {
                            // 重新激活
                            this.saveBtn.Content = "重新激活-持卡人支付";
                        }
                    }

                    break;
                // 安徽农金
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    this.anHuiNongJinControl.Visibility = System.Windows.Visibility.Visible;
                    this.anHuiNongJinControl.loadPaymentInfo(this.m_strLocalMacAddress, this.m_str_i_enabled_payment_platform_paycode);
                    break;
                // 随行付
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                // Both SuiXingFu variants share one panel. The panel is given m_PaymentType so it
                // can tell which variant it is editing, and the same value later becomes the
                // record's i_type.
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    this.suiXingFuControl.Visibility = System.Windows.Visibility.Visible;
                    this.suiXingFuControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode, m_PaymentType);
                    break;
                // 微信好嗨奇支付
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    this.haoMaQiControl.Visibility = System.Windows.Visibility.Visible;
                    this.haoMaQiControl.loadPaymentInfo(this.m_strLocalMacAddress);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    this.heZiHaoDaControl.Visibility = System.Windows.Visibility.Visible;
                    this.heZiHaoDaControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    this.jingDongControl.Visibility = System.Windows.Visibility.Visible;
                    this.jingDongControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    // This is the only case that resizes the window. The width is set to 560
                    // before the panel is shown.
                    this.Width = 560;

                    this.qinHuangDaoBankControl.Visibility = System.Windows.Visibility.Visible;
                    this.qinHuangDaoBankControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    this.caiKeDuoControl.Visibility = System.Windows.Visibility.Visible;
                    this.caiKeDuoControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    this.fuYouControl.Visibility = System.Windows.Visibility.Visible;
                    this.fuYouControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    this.liMaFuControl.Visibility = Visibility.Visible;
                    this.liMaFuControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode, m_strLocalMacAddress);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    this.yiXinZhiFuControl.Visibility = Visibility.Visible;
                    this.yiXinZhiFuControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    // This uses the same caption rule as the ShouQianBa case and reads the same
                    // m_i_payment_modify_sqb_paycode flag, so a single stored flag decides the
                    // button mode for ShouQianBa, YiXinZhiFu and FuXiaoMan alike.
                    if (PublicVariables.CurrentLicenseData.SoftRegInfo == null)
                    {
                        // 重新激活
                        this.saveBtn.Content = "重新激活-持卡人支付";
                    }
                    else
                    {
                        if (this.m_i_payment_modify_sqb_paycode == 1)
                        {
                            // 重新激活
                            this.saveBtn.Content = "重新激活-持卡人支付";
                        }
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    this.laKaLaControl.Visibility = Visibility.Visible;
                    this.laKaLaControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    this.zhangYinControl.Visibility = Visibility.Visible;
                    this.zhangYinControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    this.yiShengZhiFuControl.Visibility = Visibility.Visible;
                    this.yiShengZhiFuControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    this.kaiDianBaoControl.Visibility = Visibility.Visible;
                    this.kaiDianBaoControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    this.xingYiFuControl.Visibility = Visibility.Visible;
                    this.xingYiFuControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    this.wangPuGuanJiaControl.Visibility = Visibility.Visible;
                    this.wangPuGuanJiaControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    this.YiBaoControl.Visibility = Visibility.Visible;
                    this.YiBaoControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    this.leShuaControl.Visibility = Visibility.Visible;
                    this.leShuaControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    // For FuXiaoMan the caption is chosen before the panel is shown. The rule is
                    // the same as for ShouQianBa: always reactivate without SoftRegInfo, otherwise
                    // only when the flag equals 1.
                    if (PublicVariables.CurrentLicenseData.SoftRegInfo == null)
                    {
                        // 重新激活
                        this.saveBtn.Content = "重新激活-持卡人支付";
                    }
                    else
                    {
                        if (this.m_i_payment_modify_sqb_paycode == 1)
                        {
                            // 重新激活
                            this.saveBtn.Content = "重新激活-持卡人支付";
                        }
                    }
                    this.fuXiaoManUserControl.Visibility = Visibility.Visible;
                    this.fuXiaoManUserControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    this.shengFuTongControl.Visibility = Visibility.Visible;
                    this.shengFuTongControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    this.aiShouYinControl.Visibility = Visibility.Visible;
                    this.aiShouYinControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    this.haiKeTongRongControl.Visibility = Visibility.Visible;
                    this.haiKeTongRongControl.loadPaymentInfo(this.m_str_i_enabled_payment_platform_paycode);
                    break;
            }

            // Loading finishes synchronously, so the initial Visible busy state is cleared here
            // once the selected panel has been filled.
            IsBusyVisibility = Visibility.Collapsed;
        }


        #region 初始化启用的支付平台配置
        /// <summary>
        /// 初始化启用的支付平台配置
        /// </summary>
        private void initEnabledPaymentPlatformSetting()
        {
            // The in-memory settings are refreshed from the database before any key is read, so
            // the values used here reflect what is currently stored rather than an earlier
            // snapshot.
            SystemParameterSetting.UpdateSystemParameterSettingFromDatabase();
            string str_i_enabled_payment_platform_setting = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_enabled_payment_platform_setting);
            if (str_i_enabled_payment_platform_setting != null)
            {
                // The default-platform number is converted from its stored string form. When the
                // key has no value, the field keeps its initial 0, so the checkbox cannot be
                // ticked by that comparison.
                this.m_i_enabled_payment_platform_setting = str_i_enabled_payment_platform_setting.ConvertStringToInt();
            }

            // The paycode is read through SystemParameterSettingManager's GetJccsValueByKey, not
            // through SystemParameterSetting. A null result leaves the field as the empty string.
            string sqb_paycode = SystemParameterSettingManager.Instance.GetJccsValueByKey(SystemParameterSetting.i_enabled_payment_platform_paycode);
            if (sqb_paycode != null)
            {
                this.m_str_i_enabled_payment_platform_paycode = sqb_paycode;
            }

            string i_payment_modify_sqb_paycode = SystemParameterSettingManager.Instance.GetJccsValueByKey(SystemParameterSetting.i_payment_modify_sqb_paycode);
            if (i_payment_modify_sqb_paycode != null)
            {
                // The modify flag is converted with ConvertObjectToInt. Only the value 1 matters
                // to the load handler, where it selects the reactivation caption.
                this.m_i_payment_modify_sqb_paycode = i_payment_modify_sqb_paycode.ConvertObjectToInt();
            }


        }
        #endregion

        #region 保存点击

        /// <summary>
        /// Sends the click to the save routine for m_PaymentType. A type with no case here does
        /// nothing, so the window stays open with no message.
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (m_PaymentType)
            {
                // 千方
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    this.saveQianFangPaymentInfo();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    // The caption text must match the string assigned in the load handler exactly.
                    // Any other caption, including the default one, takes the direct-save branch
                    // without contacting the platform.
                    if (this.saveBtn.Content.ToString() == "重新激活-持卡人支付")
                    {
                        // 激活
                        this.shouQianBaPayBtn_Click();
                    }
                    else
                    {
                        // 直接保存
                        this.SaveShouQianBaPayment();
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie:
                    // Both SuiXingFu variants go through one routine, which uses m_PaymentType to
                    // keep their records apart.
                    this.SaveSuiXingFuPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    this.SaveAnHuiNongJinPaymentInfoToData();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi:
                    // HaoMaQi writes two global parameter records as well as a per-site record
                    // before finishing.
                    this.SaveHaoMaQiWeiXinPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa:
                    this.SaveHeZiHaoDaPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong:
                    this.SaveJingDongPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank:
                    this.SaveQinHuangDaoBankPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_CaiKeDuo:
                    this.SaveCaiKeDuoPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou:
                    // This and the following plain cases hand validation and persistence to the
                    // panel, then finish through SaveAndSetPayMentInfo.
                    this.FuYouPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu:
                    this.liMaFuPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    // This branch works like the ShouQianBa case. The direct-save path goes
                    // through SavePaymentInfoByType, which calls SaveYiXinZhiFuPayment for this
                    // type.
                    if (this.saveBtn.Content.ToString() == "重新激活-持卡人支付")
                    {
                        // 激活
                        this.yiXinZhiFuBtn_Click();
                    }
                    else
                    {
                        // 直接保存
                        this.SavePaymentInfoByType();
                    }
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LaKaLa:
                    this.laKaLaPaymentPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin:
                    this.yinLianQuanMianPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu:
                    this.yiShengZhiFuPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_KaiDianBao:
                    this.kaiDianBaoPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu:
                    this.xingYiPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia:
                    this.wangPuGuanJiaPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao:
                    this.yiBaoPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_LeShua:
                    this.leShuaPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    // For FuXiaoMan, the reactivation caption starts the online activation, and
                    // any other caption saves straight away through FuXiaoManPayment.
                    if (this.saveBtn.Content.ToString() == "重新激活-持卡人支付")
                    {
                        // 激活
                        this.fuXiaomanActivateBtn_Click();
                    }
                    else
                    {
                        // 直接保存
                        this.FuXiaoManPayment();
                    }

                    
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong:
                    this.ShengFuTongPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin:
                    this.aiShouYinPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong:
                    this.haiKeTongRongPayment();
                    break;
            }
        }
        #endregion

        #region 按支付方式保存支付信息
        /// <summary>
        /// 按当前支付方式保存支付信息到数据
        /// </summary>
        private void SavePaymentInfoByType()
        {
            // This is the shared save step for the types that may pass through activation first.
            // It is called by the YiXinZhiFu and FuXiaoMan callbacks and by the YiXinZhiFu
            // direct-save branch. Only five types have cases here; for any other type the call
            // writes nothing.
            switch (m_PaymentType)
            {
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    this.SaveQianFangPaymentInfoToData();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    this.SaveShouQianBaPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    this.SavcAnHuiNongJinPaymentInfoData();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu:
                    this.SaveYiXinZhiFuPayment();
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan:
                    this.FuXiaoManPayment();
                    break;
            }
        }
        #endregion

        #region 保存支付需要改的公共方法
        /// <summary>
        /// The final step of a successful save. It writes the default-platform setting only if the
        /// checkbox changed since load, then reports the current type and site number to the web
        /// service, shows the success message and closes the window. Each caller runs it only after
        /// its own record has been written.
        /// </summary>
        private void SaveAndSetPayMentInfo()
        {
            // 首先设置默认支付平台
            if (this.m_checkBox != this.checkBoxPayment.IsChecked)
            {
                if (this.checkBoxPayment.IsChecked == true)
                {
                    // Ticking the box makes the current type the stored default, written as the
                    // enum's integer value in string form.
                    m_i_enabled_payment_platform_setting = (int)m_PaymentType;
                    // 将当前选中的支付平台作为默认支付平台设置为启用状态
                    SystemParameterSetting.SetSystemParameterSettingForKey(SystemParameterSetting.i_enabled_payment_platform_setting, m_i_enabled_payment_platform_setting.ToString());
                }
                else
                {
                    // Unticking the box stores the fixed value 1 as the default-platform setting,
                    // whatever the current type is.
                    m_i_enabled_payment_platform_setting = 1;
                    // 将当前选中的支付平台作为默认支付平台设置为启用状态
                    SystemParameterSetting.SetSystemParameterSettingForKey(SystemParameterSetting.i_enabled_payment_platform_setting, m_i_enabled_payment_platform_setting.ToString());
                }
            }

            // The web service update runs before the success message and the Close call. Any
            // exception thrown here would therefore prevent both of them.
            WebServiceManager.Instance.UpdateBaseZenrarenPayOther((int)m_PaymentType, this.m_strLocalMacAddress);
            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("保存成功");
            this.Close();
        }
        #endregion

        #region 千方
        /// <summary>
        /// 保存千方支付方式的支付信息
        /// </summary>
        private void saveQianFangPaymentInfo()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.qianFangPayment.judgePaymentInfo();
            // judgePaymentInfo checks the panel's input. If it returns false, nothing is activated
            // or saved and the window stays open.
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                // 千方激活
                this.qianFangActivation();
            }
        }

        /// <summary>
        /// 千方激活
        /// </summary>
        private void qianFangActivation()
        {
            // 仅调取激活接口获取可以生产的终端
            string code = qianFangPayment.m_code;
            // The code, key and merchant id are read from the panel's public fields, which
            // judgePaymentInfo is expected to have filled.
            string key = qianFangPayment.m_key;
            string mchid = qianFangPayment.m_mchid;

            // The busy state is shown before the asynchronous query starts. It is cleared in
            // OnlinePaymentMerchantsQueryResultDelegate.
            this.IsBusyVisibility = Visibility.Visible;

            // The QianFang parameters are set on OnlinePaymentManager before the query.
            // QueryMerchants then runs with empty filter strings and reports its result through
            // the delegate passed to it.
            OnlinePaymentManager.SetQianFangParameter(code, key, mchid);
            // The result arrives later in OnlinePaymentMerchantsQueryResultDelegate. Nothing is
            // saved here; the save happens in that callback, and only after a successful query.
            OnlinePaymentManager.QueryMerchants("", "", "", "", OnlinePaymentMerchantsQueryResultDelegate, ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang);
        }

        /// <summary>
        /// 查询商户委托
        /// </summary>
        /// <param name="merchantsQueryResultInfo"></param>
        public void OnlinePaymentMerchantsQueryResultDelegate(BelleRa.DelegateModel.MerchantsQueryResult merchantsQueryResultInfo)
        {
            // A null result ends the callback at once. Nothing is saved and the busy state is left
            // unchanged.
            if (merchantsQueryResultInfo == null)
            {
                return;
            }

            // The result code and message are logged before anything else is done with the result.
            LogHelper.WriteInfoLog(this.GetType(), "商户查询结果：" + merchantsQueryResultInfo.result_code + "," + merchantsQueryResultInfo.return_msg);

            // The callback is not assumed to run on the UI thread. The work is queued to a task,
            // and that task posts it to the application dispatcher at Background priority, so the
            // panel and property updates run on the UI thread.
            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.IsBusyVisibility = Visibility.Collapsed;
                    // A successful query leads to the record being saved. A failure shows the
                    // returned message and leaves the window open so the user can try again.
                    if (merchantsQueryResultInfo.is_query_success)
                    {
                        this.SaveQianFangPaymentInfoToData();
                    }
                    else
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("激活失败：" + merchantsQueryResultInfo.return_msg);
                    }
                }));
            });
        }

        /// <summary>
        /// 保存千方支付方式的支付信息到数据
        /// </summary>
        private void SaveQianFangPaymentInfoToData()
        {
            // Looks up the QianFang record for this type and site number. If none exists, a new
            // record is built and isNewRecord chooses AddPayOther instead of UpdatePayOther.
            bool isNewRecord = false;
            zenraren_pay_other tzx = ZENRARENPaymentManager.Instance.getOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, this.m_strLocalMacAddress);
            if (tzx == null)
            {
                tzx = new zenraren_pay_other();
                isNewRecord = true;
            }
            tzx.v_code = this.qianFangPayment.m_code;
            tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
            // t_create_time is reset to the current time on every save, including updates of an
            // existing record.
            tzx.t_create_time = DateTime.Now;
            tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
            tzx.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang;
            tzx.v_key = qianFangPayment.m_key;
            tzx.v_mac = this.m_strLocalMacAddress;
            tzx.v_merchant_no = qianFangPayment.m_mchid;
            // The udid comes from the panel. It was not part of the activation query above.
            tzx.v_udid = qianFangPayment.m_udid;
            if (isNewRecord)
            {
                ZENRARENPaymentManager.Instance.AddPayOther(tzx);
            }
            else
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(tzx);
            }

            // The default-platform step and the closing of the window run only after the record
            // has been added or updated.
            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 收钱吧
        /// <summary>
        /// 收钱吧激活
        /// </summary>
        private void shouQianBaPayBtn_Click()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.shouQianBaPayment.judgePaymentInfo();
            // Activation starts only when the panel's input passes judgePaymentInfo. If it fails,
            // nothing is sent and nothing is changed.
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                // 对没确保的支付信息进行确保
                this.shouQianBaActivation();
            }
        }

        /// <summary>
        /// 收钱吧激活
        /// </summary>
        private void shouQianBaActivation()
        {
            // 这里进行激活
            string merchant_no = this.shouQianBaPayment.m_merchant_no;
            // All five values handed to ShouQianBaPayActivate come from the panel's public fields.
            string key = this.shouQianBaPayment.m_key;
            string appid = this.shouQianBaPayment.m_appid;
            string code = this.shouQianBaPayment.m_code;
            string udid = this.shouQianBaPayment.m_udid;

            this.IsBusyVisibility = Visibility.Visible;

            // An update entry is logged before the activation request is sent. It records the
            // operator's name and number and the merchant number, and it is written whether or not
            // the activation later succeeds.
            string logMemo = string.Format("门店激活操作人：{0} 人员编号：{1}；门店编码：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, merchant_no);
            SystemLogger.InsertLoggerToSystem(Constants.Update, logMemo);

            // The terminal number and key come back in
            // OnlinePaymentShouQianBaPayActivateResultDelegate. Only when both are present does
            // that callback copy them into the panel and save.
            OnlinePaymentManager.ShouQianBaPayActivate(
               merchant_no,
               key,
               appid,
               code,
               udid, OnlinePaymentShouQianBaPayActivateResultDelegate);
        }

        /// <summary>
        /// 支付结果
        /// </summary>
        /// <param name="sqbTerminalInfo"></param>
        public void OnlinePaymentShouQianBaPayActivateResultDelegate(SQBTerminalInfo sqbTerminalInfo)
        {
            // A null terminal result ends the callback without saving.
            if (sqbTerminalInfo == null)
            {
                return;
            }

            LogHelper.WriteInfoLog(this.GetType(), "终端：" + sqbTerminalInfo.terminal_sn);

            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.IsBusyVisibility = Visibility.Collapsed;

                    // Both the terminal number and the terminal key must be non-empty. They are
                    // copied into the panel's fields first, because SaveShouQianBaPayment reads
                    // them from there.
                    if (!string.IsNullOrEmpty(sqbTerminalInfo.terminal_sn) && !string.IsNullOrEmpty(sqbTerminalInfo.terminal_key))
                    {
                        // 终端
                        this.shouQianBaPayment.m_terminal_no = sqbTerminalInfo.terminal_sn;
                        // 秘钥
                        this.shouQianBaPayment.m_terminal_key = sqbTerminalInfo.terminal_key;

                        // This runs the same save that the direct-save branch uses, now with the
                        // freshly activated terminal values.
                        this.SaveShouQianBaPayment();
                    }
                    else
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("激活失败：" + sqbTerminalInfo.errorMsg);
                    }
                }));
            });
        }

        /// <summary>
        /// 保存收钱吧支付方式的支付信息到数据
        /// P.S 由于业务保存的可能重新激活，也可能是保存，所以不在保存的时候执行激活
        /// </summary>
        private void SaveShouQianBaPayment()
        {
            // This record is looked up by type alone, without the site number. A new record is
            // added only when none exists and the panel holds both a terminal number and a
            // terminal key. An existing record is updated only when its stored terminal key
            // differs from the panel's, so a record with the same key is left as it is.
            zenraren_pay_other model = ZENRARENPaymentManager.Instance.getTypeOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa);
            if (model == null && !string.IsNullOrEmpty(this.shouQianBaPayment.m_terminal_no) && !string.IsNullOrEmpty(this.shouQianBaPayment.m_terminal_key))
            {
                model = new zenraren_pay_other();
                model.v_code = this.shouQianBaPayment.m_code;
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.t_create_time = DateTime.Now;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa;
                model.v_key = this.shouQianBaPayment.m_key;
                model.v_mac = this.m_strLocalMacAddress;
                model.v_merchant_no = this.shouQianBaPayment.m_merchant_no;
                model.v_udid = this.shouQianBaPayment.m_udid;
                model.v_app_id = shouQianBaPayment.m_appid;
                model.v_terminal_no = this.shouQianBaPayment.m_terminal_no;
                model.v_terminal_key = this.shouQianBaPayment.m_terminal_key;
                ZENRARENPaymentManager.Instance.AddPayOther(model);
            }
            else if (model != null && model.v_terminal_key != this.shouQianBaPayment.m_terminal_key)
            {
                // 需要更新的数据
                model.v_code = this.shouQianBaPayment.m_code;
                model.v_key = this.shouQianBaPayment.m_key;
                model.v_merchant_no = this.shouQianBaPayment.m_merchant_no;
                model.v_app_id = this.shouQianBaPayment.m_appid;
                model.v_udid = this.shouQianBaPayment.m_udid;
                model.t_create_time = DateTime.Now;

                model.v_terminal_no = this.shouQianBaPayment.m_terminal_no;
                model.v_terminal_key = this.shouQianBaPayment.m_terminal_key;
                ZENRARENPaymentManager.Instance.UpdatePayOther(model);
            }

            // 判断这里是否修改了sqb
            this.judgeShouQianBaIDModify();
        }

        /// <summary>
        /// 判断收钱吧支付是否进行修改sqb
        /// </summary>
        private void judgeShouQianBaIDModify()
        {
            #region 判断之前是否存在
            // Reads the global record (empty mac) for the modify flag. When no such record exists,
            // the flag is neither written nor created below.
            sys_basic_parameter measureDataModel = SystemParameterSettingManager.Instance.jccsGetModelByKeymMac(SystemParameterSetting.i_payment_modify_sqb_paycode, "");
            #endregion

            #region 激活判断
            // 首先激活判断，然后判断
            zenraren_pay_other model = ZENRARENPaymentManager.Instance.getTypeOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa);
            // If no ShouQianBa record exists after the save attempt, an error is shown and the
            // flag is set to "0". SaveAndSetPayMentInfo is skipped, so the window stays open.
            if (model == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("收钱吧激活信息不存在，请重新激活");
                if (measureDataModel != null)
                {
                    measureDataModel.v_value = "0";
                    SystemParameterSettingManager.Instance.jccsUpdate(measureDataModel);
                }
            }
            else
            {
                // 有了修改则为1不修改未0-默认为0
                if (measureDataModel != null)
                {
                    // Once a record exists, the flag is set to "1" before finishing. On the next
                    // load this flag switches the button to the reactivation caption when
                    // SoftRegInfo is present.
                    measureDataModel.v_value = "1";
                    SystemParameterSettingManager.Instance.jccsUpdate(measureDataModel);
                }

                this.SaveAndSetPayMentInfo();
            }

            #endregion
        }
        #endregion

        #region 安徽农金
        /// <summary>
        /// 保存安徽农金支付方式的支付信息到数据
        /// </summary>
        public void SaveAnHuiNongJinPaymentInfoToData()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.anHuiNongJinControl.judgePaymentInfo();
            // The terminal check-in runs only after the panel's input has passed validation.
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                // 调用接口进行终端签到
                // 对没确保的支付信息进行确保
                this.SaveAnHuiNongJinPaymentInfo();
            }
        }

        /// <summary>
        /// 保存安徽农金的支付方式
        /// </summary>
        public void SaveAnHuiNongJinPaymentInfo()
        {
            // 这里是必须进行的操作
            string merchant_no = this.anHuiNongJinControl.m_merchant_no;

            // The panel's m_code is passed to AnHuiNongJinPayCheckIn as the pay key, together with
            // the merchant number and the key.
            string key = this.anHuiNongJinControl.m_key;
            string paykey = this.anHuiNongJinControl.m_code;

            this.IsBusyVisibility = Visibility.Visible;
            // The busy state stays visible until OnlinePaymentAnHuiNongJinPayCheckInResultDelegate
            // runs on the dispatcher.
            OnlinePaymentManager.AnHuiNongJinPayCheckIn(merchant_no, paykey, key, OnlinePaymentAnHuiNongJinPayCheckInResultDelegate);
        }

        /// <summary>
        /// 支付结果显示
        /// </summary>
        /// <param name="ahNongJinTerminalInfo"></param>
        public void OnlinePaymentAnHuiNongJinPayCheckInResultDelegate(AHNongJinTerminalInfo ahNongJinTerminalInfo)
        {
            // A null check-in result ends the callback without saving.
            if (ahNongJinTerminalInfo == null)
            {
                return;
            }

            // The merchant, batch and terminal numbers are logged before the result is examined.
            LogHelper.WriteInfoLog(this.GetType(), "商户号：" + ahNongJinTerminalInfo.merchant_no + ",批次号:" + ahNongJinTerminalInfo.batch_no + ",终端号:" + ahNongJinTerminalInfo.terminal_no);

            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.IsBusyVisibility = Visibility.Collapsed;

                    // Both the batch number and the terminal number must be non-empty. The batch
                    // number goes into the panel's m_terminal_no and the terminal number into
                    // m_terminal_key, and the save below stores them in that arrangement.
                    if (!string.IsNullOrEmpty(ahNongJinTerminalInfo.batch_no) && !string.IsNullOrEmpty(ahNongJinTerminalInfo.terminal_no))
                    {
                        // 门店机终端号
                        this.anHuiNongJinControl.m_terminal_no = ahNongJinTerminalInfo.batch_no;

                        this.anHuiNongJinControl.m_terminal_key = ahNongJinTerminalInfo.terminal_no;
                        // 保存
                        this.SavcAnHuiNongJinPaymentInfoData();
                    }
                    else
                    {
                        // On failure the message shows the returned batch number, and the window
                        // stays open.
                        FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("登录失败：" + ahNongJinTerminalInfo.batch_no);
                    }
                }));
            });
        }

        /// <summary>
        /// 保存安徽农金支付方式的支付信息到数据
        /// </summary>
        public void SavcAnHuiNongJinPaymentInfoData()
        {
            // The record is looked up by type and site number. A new record receives every field.
            // An existing record is overwritten with the panel's values, the site number and a new
            // t_create_time.
            zenraren_pay_other tzx = ZENRARENPaymentManager.Instance.getOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin, this.m_strLocalMacAddress);
            if (tzx == null)
            {
                tzx = new zenraren_pay_other();
                tzx.v_code = this.anHuiNongJinControl.m_code;
                tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
                tzx.t_create_time = DateTime.Now;
                tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
                tzx.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin;
                tzx.v_key = this.anHuiNongJinControl.m_key;
                tzx.v_mac = this.m_strLocalMacAddress;
                tzx.v_merchant_no = this.anHuiNongJinControl.m_merchant_no;
                tzx.v_terminal_no = this.anHuiNongJinControl.m_terminal_no;
                tzx.v_terminal_key = this.anHuiNongJinControl.m_terminal_key;
                ZENRARENPaymentManager.Instance.AddPayOther(tzx);
            }
            else
            {
                tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
                tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
                tzx.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin;
                tzx.v_key = this.anHuiNongJinControl.m_key;
                tzx.v_mac = this.m_strLocalMacAddress;
                tzx.v_merchant_no = this.anHuiNongJinControl.m_merchant_no;
                tzx.v_code = this.anHuiNongJinControl.m_code;
                tzx.v_terminal_no = this.anHuiNongJinControl.m_terminal_no;
                tzx.v_terminal_key = this.anHuiNongJinControl.m_terminal_key;
                tzx.t_create_time = DateTime.Now;
                ZENRARENPaymentManager.Instance.UpdatePayOther(tzx);
            }

            if (tzx == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("终端签到失败");
                return;
            }
            else
            {
                this.SaveAndSetPayMentInfo();
            }
        }
        #endregion

        #region 随行付

        /// <summary>
        /// 保存随行付支付方式的支付信息到数据
        /// </summary>
        public void SaveSuiXingFuPayment()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.suiXingFuControl.judgePaymentInfo();
            // SuiXingFu is saved without an online call; the panel's validation is the only check
            // before the record is written.
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                bool isNewRecord = false;
                // The type-only overload returns a list. When the list is non-empty, its first
                // record is reused, and the other list entries are ignored.
                var list = ZENRARENPaymentManager.Instance.getOtherModel((int)this.m_PaymentType);
                zenraren_pay_other tzx = null;
                if (list != null && list.Count > 0)
                {
                    tzx = list.FirstOrDefault();
                }
                else
                {
                    tzx = new zenraren_pay_other();
                    isNewRecord = true;
                }

                tzx.v_merchant_no = this.suiXingFuControl.m_merchant_no;
                tzx.v_code = this.suiXingFuControl.m_code;
                tzx.v_terminal_no = this.suiXingFuControl.m_terminal_no;
                tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
                tzx.t_create_time = DateTime.Now;
                tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
                // i_type comes from m_PaymentType rather than a fixed value, so the two SuiXingFu
                // variants are stored as separate records.
                tzx.i_type = (int)this.m_PaymentType;
                tzx.v_mac = this.m_strLocalMacAddress;

                if (isNewRecord)
                {
                    ZENRARENPaymentManager.Instance.AddPayOther(tzx);
                }
                else
                {
                    ZENRARENPaymentManager.Instance.UpdatePayOther(tzx);
                }

                // For the DuiJie variant, the udid, private key and public key must already be
                // present on the record, because this routine does not set them. If any is empty,
                // an error is shown after the record has been saved, and the default-platform step
                // and the closing of the window are skipped.
                if (m_PaymentType == ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFuDuiJie)
                {
                    if (string.IsNullOrEmpty(tzx.v_udid) || string.IsNullOrEmpty(tzx.v_private_key) || string.IsNullOrEmpty(tzx.v_public_key))
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("证书文件未上传");
                        return;
                    }
                }

                this.SaveAndSetPayMentInfo();
            }
        }
        #endregion

        #region 微信好嗨奇
        /// <summary>
        /// 保存微信好嗨奇支付方式的支付信息到数据
        /// </summary>
        private void SaveHaoMaQiWeiXinPayment()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.haoMaQiControl.judgePaymentInfo();
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                // The appid is stored in a global parameter record with an empty mac. The record
                // is updated when the lookup finds one, and otherwise added with the key string
                // and value shown.
                var sqb_appidModel = SystemParameterSettingManager.Instance.jccsGetModelByKeymMac(SystemParameterSetting.i_enabled_payment_platform_paycode, "");
                if (sqb_appidModel == null)
                {
                    sqb_appidModel = new sys_basic_parameter();
                    sqb_appidModel.v_key = "v_payment_platform_wx_app_id";
                    sqb_appidModel.v_value = this.haoMaQiControl.m_appid;
                    sqb_appidModel.v_mac = "";
                    SystemParameterSettingManager.Instance.jccsAdd(sqb_appidModel);
                }
                else
                {
                    sqb_appidModel.v_value = this.haoMaQiControl.m_appid;
                    SystemParameterSettingManager.Instance.jccsUpdate(sqb_appidModel);
                }

                // The pay key goes into its own global parameter record in the same way, either
                // updated or added.
                var sqb_key_paymodel = SystemParameterSettingManager.Instance.jccsGetModelByKeymMac(SystemParameterSetting.v_payment_platform_paykey, "");
                if (sqb_key_paymodel == null)
                {
                    sqb_key_paymodel = new sys_basic_parameter();
                    sqb_key_paymodel.v_key = "v_payment_platform_paykey";
                    sqb_key_paymodel.v_value = this.haoMaQiControl.m_key;
                    sqb_key_paymodel.v_mac = "";
                    SystemParameterSettingManager.Instance.jccsAdd(sqb_key_paymodel);
                }
                else
                {
                    sqb_key_paymodel.v_value = this.haoMaQiControl.m_key;
                    SystemParameterSettingManager.Instance.jccsUpdate(sqb_key_paymodel);
                }

                // The per-site HaoMaQi record keeps the panel's openid in v_udid. Only the openid
                // and the operator fields are rewritten on update.
                zenraren_pay_other tzx = ZENRARENPaymentManager.Instance.getOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi, this.m_strLocalMacAddress);
                if (tzx == null)
                {
                    tzx = new zenraren_pay_other();
                    tzx.v_udid = this.haoMaQiControl.m_openid;
                    tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
                    tzx.t_create_time = DateTime.Now;
                    tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
                    tzx.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi;
                    tzx.v_mac = this.m_strLocalMacAddress;
                    ZENRARENPaymentManager.Instance.AddPayOther(tzx);
                }
                else
                {
                    tzx.v_udid = this.haoMaQiControl.m_openid;
                    tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
                    tzx.t_create_time = DateTime.Now;
                    tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
                    ZENRARENPaymentManager.Instance.UpdatePayOther(tzx);
                }

                this.SaveAndSetPayMentInfo();
            }
        }
        #endregion

        #region 合众好打支付宝
        /// <summary>
        /// 保存合众好打支付宝支付方式的支付信息到数据
        /// </summary>
        public void SaveHeZiHaoDaPayment()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.heZiHaoDaControl.judgePaymentInfo();
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                bool isNewRecord = false;
                // Like SuiXingFu, this looks up the HeZiHaoDa records by type alone and reuses the
                // first one found. A new record is created only when the list is null or empty.
                var list = ZENRARENPaymentManager.Instance.getOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa);
                zenraren_pay_other tzx = null;
                if (list != null && list.Count > 0)
                {
                    tzx = list.FirstOrDefault();
                }
                else
                {
                    tzx = new zenraren_pay_other();
                    isNewRecord = true;
                }
                tzx.v_merchant_no = this.heZiHaoDaControl.m_merchant_no;
                tzx.v_code = this.heZiHaoDaControl.m_code;
                tzx.v_app_id = this.heZiHaoDaControl.m_appid;
                tzx.v_key = this.heZiHaoDaControl.m_key;
                tzx.i_operator_pk = PublicVariables.CurrentUser.pk;
                tzx.t_create_time = DateTime.Now;
                tzx.v_operator_name = PublicVariables.CurrentUser.v_name;
                tzx.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa;
                tzx.v_mac = this.m_strLocalMacAddress;

                if (isNewRecord)
                {
                    ZENRARENPaymentManager.Instance.AddPayOther(tzx);
                }
                else
                {
                    ZENRARENPaymentManager.Instance.UpdatePayOther(tzx);
                }

                // Reached only after validation has passed and the record has been added or
                // updated.
                this.SaveAndSetPayMentInfo();
            }
        }
        #endregion

        #region 京东
        /// <summary>
        /// 保存京东支付方式的支付信息到数据
        /// </summary>
        public void SaveJingDongPayment()
        {
            // Here the panel both validates and persists the data, keyed by the site number. A
            // false result stops the save with the window still open, and any message comes from
            // the panel itself.
            if (this.jingDongControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 秦皇岛银行
        /// <summary>
        /// 保存秦皇岛银行支付方式的支付信息到数据
        /// </summary>
        public void SaveQinHuangDaoBankPayment()
        {
            // The QinHuangDaoBank panel follows the same pattern: it saves by site number, and a
            // false result stops before the default-platform step.
            if (this.qinHuangDaoBankControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 才科多
        /// <summary>
        /// 保存才科多支付方式的支付信息到数据
        /// </summary>
        public void SaveCaiKeDuoPayment()
        {
            // Same pattern as above: the panel saves with the site number, and false aborts.
            if (this.caiKeDuoControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 富友
        /// <summary>
        /// 保存富友支付方式的支付信息到数据
        /// </summary>
        private void FuYouPayment()
        {
            // Same pattern: the FuYou panel's savePaymentInfo decides whether the window finishes
            // the save.
            if (this.fuYouControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 立码付
        /// <summary>
        /// 保存立码付支付方式的支付信息到数据
        /// </summary>
        private void liMaFuPayment()
        {
            // Same pattern: the LiMaFu panel persists its own data keyed by the site number.
            if (this.liMaFuControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 益幸支付
        /// <summary>
        /// 益幸支付激活
        /// </summary>
        private void yiXinZhiFuBtn_Click()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.yiXinZhiFuControl.judgePaymentInfo();
            // YiXinZhiFu activation starts only when the panel's input passes judgePaymentInfo.
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                // 对没确保的支付信息进行确保
                this.YiXinZhiFuSaveActivation();
            }
        }

        /// <summary>
        /// 益幸支付激活
        /// </summary>
        private void YiXinZhiFuSaveActivation()
        {
            // 这里进行激活
            string key = this.yiXinZhiFuControl.m_key;
            // Unlike ShouQianBa, no merchant number is sent; the key, appid, code and udid come
            // from the panel.
            string appid = this.yiXinZhiFuControl.m_appid;
            string code = this.yiXinZhiFuControl.m_code;
            string udid = this.yiXinZhiFuControl.m_udid;

            this.IsBusyVisibility = Visibility.Visible;

            // The logged store code here is the panel's m_code, and the entry is written before
            // the activation request is sent.
            string logMemo = string.Format("门店激活操作人：{0} 人员编号：{1}；门店编码：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, code);
            SystemLogger.InsertLoggerToSystem(Constants.Update, logMemo);

            // The terminal values come back in OnlinePaymentYiXinZhiFuPayActivateResultDelegate,
            // which receives the same SQBTerminalInfo type as the ShouQianBa callback.
            OnlinePaymentManager.YiXinPayActivate(
               key,
               appid,
               code,
               udid, OnlinePaymentYiXinZhiFuPayActivateResultDelegate);
        }

        /// <summary>
        /// 支付结果
        /// </summary>
        /// <param name="sqbTerminalInfo"></param>
        public void OnlinePaymentYiXinZhiFuPayActivateResultDelegate(SQBTerminalInfo sqbTerminalInfo)
        {
            // A null activation result ends the callback without saving.
            if (sqbTerminalInfo == null)
            {
                return;
            }

            LogHelper.WriteInfoLog(this.GetType(), "终端：" + sqbTerminalInfo.terminal_sn);

            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.IsBusyVisibility = Visibility.Collapsed;

                    // Both the terminal number and the key must be non-empty. They are put into
                    // the panel before saving, because SaveYiXinZhiFuPayment reads them from the
                    // panel.
                    if (!string.IsNullOrEmpty(sqbTerminalInfo.terminal_sn) && !string.IsNullOrEmpty(sqbTerminalInfo.terminal_key))
                    {
                        // 终端
                        this.yiXinZhiFuControl.m_terminal_no = sqbTerminalInfo.terminal_sn;
                        // 秘钥
                        this.yiXinZhiFuControl.m_terminal_key = sqbTerminalInfo.terminal_key;

                        // Saving goes through SavePaymentInfoByType, which for this type calls
                        // SaveYiXinZhiFuPayment.
                        this.SavePaymentInfoByType();
                    }
                    else
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("激活失败：" + sqbTerminalInfo.errorMsg);
                    }
                }));
            });
        }

        /// <summary>
        ///保存益幸支付方式的支付信息到数据
        /// </summary>
        private void SaveYiXinZhiFuPayment()
        {
            // Same add/update rule as ShouQianBa: the lookup is by type only, a record is added
            // only when the terminal values are present, and an update happens only when the
            // stored terminal key differs. Unlike ShouQianBa, no merchant number is written.
            zenraren_pay_other model = ZENRARENPaymentManager.Instance.getTypeOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu);
            if (model == null && !string.IsNullOrEmpty(this.yiXinZhiFuControl.m_terminal_no) && !string.IsNullOrEmpty(this.yiXinZhiFuControl.m_terminal_key))
            {
                model = new zenraren_pay_other();
                model.v_code = this.yiXinZhiFuControl.m_code;
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.t_create_time = DateTime.Now;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu;
                model.v_key = this.yiXinZhiFuControl.m_key;
                model.v_mac = this.m_strLocalMacAddress;
                model.v_udid = this.yiXinZhiFuControl.m_udid;
                model.v_app_id = this.yiXinZhiFuControl.m_appid;
                model.v_terminal_no = this.yiXinZhiFuControl.m_terminal_no;
                model.v_terminal_key = this.yiXinZhiFuControl.m_terminal_key;
                ZENRARENPaymentManager.Instance.AddPayOther(model);
            }
            else if (model != null && model.v_terminal_key != this.yiXinZhiFuControl.m_terminal_key)
            {
                // 需要更新的数据
                model.v_code = this.yiXinZhiFuControl.m_code;
                model.v_key = this.yiXinZhiFuControl.m_key;
                model.v_app_id = this.yiXinZhiFuControl.m_appid;
                model.v_udid = this.yiXinZhiFuControl.m_udid;
                model.t_create_time = DateTime.Now;
                model.v_terminal_no = this.yiXinZhiFuControl.m_terminal_no;
                model.v_terminal_key = this.yiXinZhiFuControl.m_terminal_key;
                ZENRARENPaymentManager.Instance.UpdatePayOther(model);
            }

            // 判断这里是否修改了sqb
            this.judgeYiXinZhiFuIDModify();
        }

        /// <summary>
        /// 判断益幸支付是否进行修改sqb
        /// </summary>
        private void judgeYiXinZhiFuIDModify()
        {
            #region 判断之前是否存在
            // This reads the same global modify-flag record that the ShouQianBa path writes, so
            // saving either platform changes the flag for both.
            sys_basic_parameter measureDataModel = SystemParameterSettingManager.Instance.jccsGetModelByKeymMac(SystemParameterSetting.i_payment_modify_sqb_paycode, "");
            #endregion

            #region 激活判断
            // 首先激活判断，然后判断
            zenraren_pay_other model = ZENRARENPaymentManager.Instance.getTypeOtherModel((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu);
            // Without a stored YiXinZhiFu record, an error is shown and the flag is set to "0".
            // The window is not closed.
            if (model == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("益幸支付激活信息不存在，请重新激活");
                if (measureDataModel != null)
                {
                    measureDataModel.v_value = "0";
                    SystemParameterSettingManager.Instance.jccsUpdate(measureDataModel);
                }
            }
            else
            {
                // 有了修改则为1不修改未0-默认为0
                if (measureDataModel != null)
                {
                    // With a stored record, the flag is set to "1" and the save is finished.
                    measureDataModel.v_value = "1";
                    SystemParameterSettingManager.Instance.jccsUpdate(measureDataModel);
                }

                this.SaveAndSetPayMentInfo();
            }

            #endregion
        }

        #endregion

        #region 拉卡拉

        /// <summary>
        /// 保存拉卡拉支付方式的支付信息到数据
        /// </summary>
        private void laKaLaPaymentPayment()
        {
            // The LaKaLa panel saves by site number, and false keeps the window open.
            if (this.laKaLaControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 银联全民

        /// <summary>
        /// 保存银联全民支付方式的支付信息到数据
        /// </summary>
        private void yinLianQuanMianPayment()
        {
            // The panel used here is zhangYinControl, the same one shown for the ZhangYin type at
            // load.
            if (this.zhangYinControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 易生支付

        /// <summary>
        /// 保存易生支付支付方式的支付信息到数据
        /// </summary>
        private void yiShengZhiFuPayment()
        {
            // Same pattern: the panel's save result decides whether the save finishes.
            if (this.yiShengZhiFuControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 开店宝支付

        /// <summary>
        /// 保存开店宝支付方式的支付信息到数据
        /// </summary>
        private void kaiDianBaoPayment()
        {
            // Same pattern: the KaiDianBao panel saves with the site number first.
            if (this.kaiDianBaoControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 星驿付

        /// <summary>
        /// 保存星驿付支付方式的支付信息到数据
        /// </summary>
        private void xingYiPayment()
        {
            // Same pattern: the XingYiFu panel validates and saves.
            if (this.xingYiFuControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 网谱

        /// <summary>
        /// 保存网谱支付方式的支付信息到数据
        /// </summary>
        private void wangPuGuanJiaPayment()
        {
            // Same pattern: the WangPuGuanJia panel validates and saves.
            if (this.wangPuGuanJiaControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 壹宝

        /// <summary>
        /// 保存壹宝支付方式的支付信息到数据
        /// </summary>
        private void yiBaoPayment()
        {
            // Same pattern: the YiBaoControl panel saves with the site number.
            if (this.YiBaoControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 乐刷

        /// <summary>
        /// 保存乐刷支付方式的支付信息到数据
        /// </summary>
        private void leShuaPayment()
        {
            // Same pattern: the LeShua panel saves, and false aborts.
            if (this.leShuaControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 富小满

        /// <summary>
        /// 富小满激活
        /// </summary>
        private void fuXiaomanActivateBtn_Click()
        {
            // 判断是否保存成功
            var isJudgePaymentInfo = this.fuXiaoManUserControl.judgePaymentInfo();
            // FuXiaoMan activation starts only after the panel's input has been validated.
            if (!isJudgePaymentInfo)
            {
                return;
            }
            else
            {
                // 调用接口进行终端签到
                // 对没确保的支付信息进行确保
                this.FuXiaoManSaveActivation();
            }
        }

        /// <summary>
        /// 富小满激活
        /// </summary>
        private void FuXiaoManSaveActivation()
        {
            // Only the panel's m_code is sent; FuXiaoManPayActivate needs no other credential.
            string paykey = this.fuXiaoManUserControl.m_code;

            this.IsBusyVisibility = Visibility.Visible;
            // The busy state is cleared in OnlinePaymentFuXiaoManPayActivateResultDelegate once
            // the result has been posted to the dispatcher.
            OnlinePaymentManager.FuXiaoManPayActivate(paykey, OnlinePaymentFuXiaoManPayActivateResultDelegate);
        }

        /// <summary>
        /// 支付结果显示
        /// </summary>
        /// <param name="dataInfo"></param>
        public void OnlinePaymentFuXiaoManPayActivateResultDelegate(FXMPluginActive dataInfo)
        {
            // A null activation result ends the callback without saving.
            if (dataInfo == null)
            {
                return;
            }

            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.IsBusyVisibility = Visibility.Collapsed;

                    // Activation counts as successful only when data is present and its state
                    // equals the string "0". The whole result object is handed to the panel, which
                    // uses it in SavePaymentInfoData.
                    if (dataInfo.data != null && dataInfo.data.state == "0")
                    {
                        this.fuXiaoManUserControl.m_fxmPluginActive = dataInfo;
                        // 保存
                        this.SavePaymentInfoByType();
                    }
                    else
                    {
                        // On failure the returned msg is shown and nothing is saved.
                        FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("登录失败：" + dataInfo.msg);
                    }
                }));
            });
        }


        /// <summary>
        /// 富小满支付
        /// </summary>
        private void FuXiaoManPayment()
        {
            // The modify-flag record is fetched before the panel saves. Its value is then set from
            // the result of that save.
            var sqb_appidModel = SystemParameterSettingManager.Instance.jccsGetModelByKeymMac(SystemParameterSetting.i_payment_modify_sqb_paycode, "");

            // The panel persists its data with the site number and reports success as a bool.
            var isSavePaymentInfo = this.fuXiaoManUserControl.SavePaymentInfoData(this.m_strLocalMacAddress);
            // 如果保存失败则将标记值重置为没有修改
            if (isSavePaymentInfo == false)
            {
                // A failed save shows an error and resets the flag to "0". SaveAndSetPayMentInfo
                // is skipped, so the window stays open.
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("富小满保存失败，将切换标记值置为未修改");
                if (sqb_appidModel != null)
                {
                    sqb_appidModel.v_value = "0";
                    SystemParameterSettingManager.Instance.jccsUpdate(sqb_appidModel);
                }
            }
            else
            {
                // 有了修改则为1不修改未0-默认为0
                if (sqb_appidModel != null)
                {
                    // A successful save sets the flag to "1", which selects the reactivation
                    // caption on the next load when SoftRegInfo is present.
                    sqb_appidModel.v_value = "1";
                    SystemParameterSettingManager.Instance.jccsUpdate(sqb_appidModel);
                }

                this.SaveAndSetPayMentInfo();
            }
        }
        #endregion

        #region 盛付通
        /// <summary>
        ///保存盛付通支付方式的支付信息到数据
        /// </summary>
        private void ShengFuTongPayment()
        {
            // The ShengFuTong panel saves by site number, and false aborts.
            if (this.shengFuTongControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 爱收银支付方式

        /// <summary>
        /// 爱收银支付方式
        /// </summary>
        private void aiShouYinPayment()
        {
            // Same pattern: the AiShouYin panel validates and saves before the default-platform
            // step.
            if (this.aiShouYinControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion

        #region 海科融通
        /// <summary>
        /// 海科融通支付方式
        /// </summary>
        private void haiKeTongRongPayment()
        {
            // Same pattern: the HaiKeTongRong panel saves, and only on success does the window
            // finish and close.
            if (this.haiKeTongRongControl.savePaymentInfo(this.m_strLocalMacAddress) == false)
            {
                return;
            }

            this.SaveAndSetPayMentInfo();
        }
        #endregion
    }
}
