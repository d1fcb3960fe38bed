using System.Windows;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Common;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.ParameterSetting
{
    public partial class MemberManagerParameterSetting
    {
        #region 参数定义

        /// <summary>
        /// IC卡读卡器通讯波特率
        /// </summary>
        public static string s_ic_card_device_baud_rate = "";
        /// <summary>
        /// IC卡读卡器接口方式
        /// </summary>
        public static string i_ic_card_device_interface_index = "";
        /// <summary>
        /// 读卡设备类型
        /// </summary>
        public static string i_ic_card_device_types_index = "";
        /// <summary>
        /// 读卡设备名称
        /// </summary>
        public static string i_ic_card_device_name_index = "";
        /// <summary>
        /// 充值打印份数
        /// </summary>
        public static string s_chongzhi_print_count = "";
        /// <summary>
        /// 充值最大限额
        /// </summary>
        public static string s_chongzhi_max_momey = "";
        /// <summary>
        /// 读卡器读写密钥
        /// </summary>
        public static string s_ic_card_device_read_write_password = "";
        /// <summary>
        /// 结算打印排序
        /// </summary>
        public static string i_unitsettle_receipt_page_index = "";
        /// <summary>
        /// 结算打印份数
        /// </summary>
        public static string i_unitsettle_print_type_index = "";
        /// <summary>
        /// 预存打印份数
        /// </summary>
        public static string i_unitprepay_print_type_index = "";
        /// <summary>
        /// 预存打印设备
        /// </summary>
        public static string v_unitprepay_printer_name = "";
        /// <summary>
        /// 结算打印设备
        /// </summary>
        public static string v_unitsettle_printer_name = "";
        /// <summary>
        /// 预存打印排序
        /// </summary>
        public static string i_unitprepay_receipt_page_index = "";
        /// <summary>
        /// 小票打印份数
        /// </summary>
        public static string i_member_print_type_index = "";
        /// <summary>
        /// 小票打印设备
        /// </summary>
        public static string v_member_printer_name = "";
        /// <summary>
        /// 小票打印排序
        /// </summary>
        public static string i_member_receipt_page_index = "";
        /// <summary>
        /// 打印提成
        /// </summary>
        public static string i_print_marketers_commission = "";
        /// <summary>
        /// 预约短信提醒是否启用
        /// </summary>
        public static string i_appointment_sms_notify = "";
        /// <summary>
        /// 预约短信
        /// </summary>
        public static string v_appointment_sms_content = "";
        /// <summary>
        /// 消费短信开关
        /// </summary>
        public static string i_enable_xiao_fei_notify = "";
        /// <summary>
        /// 消费短信
        /// </summary>
        public static string v_xiao_fei_sms_content = "";
        /// <summary>
        /// 充值短信开关
        /// </summary>
        public static string i_enable_chong_zhi_notify = "";
        /// <summary>
        /// 充值短信
        /// </summary>
        public static string v_chong_zhi_sms_content = "";
        /// <summary>
        /// 取卡短信开关
        /// </summary>
        public static string i_withdraw_money_sms_notify = "";
        /// <summary>
        /// 取卡短信
        /// </summary>
        public static string v_withdraw_money_sms_content = "";
        /// <summary>
        /// 发卡短信开关
        /// </summary>
        public static string i_enable_send_card_notify = "";
        /// <summary>
        /// 发卡短信
        /// </summary>
        public static string v_send_card_sms_content = "";
        /// <summary>
        /// 时包时长短信开关
        /// </summary>
        public static string i_package_time_sms_notify = "";
        /// <summary>
        /// 时包时长短信
        /// </summary>
        public static string v_package_time_sms_content = "";
        /// <summary>
        /// 扣除时长短信开关
        /// </summary>
        public static string i_enable_deduction_time = "";
        /// <summary>
        /// 扣除时长短信
        /// </summary>
        public static string v_deduction_time_content = "";
        /// <summary>
        /// 验证码短信开关
        /// </summary>
        public static string i_enable_verification_code = "";
        /// <summary>
        /// 验证码短信
        /// </summary>
        public static string v_verification_code_content = "";
        /// <summary>
        /// 退款验证码短信
        /// </summary>
        public static string v_verification_code_content_tuiKuan = "";
        /// <summary>
        /// 退款短信开关
        /// </summary>
        public static string i_reverse_checkout_sms_notify = "";
        /// <summary>
        /// 退款短信
        /// </summary>
        public static string v_reverse_checkout_sms_content = "";
        /// <summary>
        /// 充值时长短信开关
        /// </summary>
        public static string i_enable_recharge_times = "";
        /// <summary>
        /// 充值时长短信
        /// </summary>
        public static string v_recharge_times_content = "";
        /// <summary>
        /// 次数变更记录
        /// </summary>
        public static string i_allow_consume_time_update_number = "";
        /// <summary>
        /// 验证码
        /// </summary>
        public static string s_verification_code;
        /// <summary>
        /// 验证码
        /// </summary>
        public static string m_strVerificationCode = "";
        /// <summary>
        /// 时包时长天数
        /// </summary>
        public static string m_strPackageTimeCount = "";
        /// <summary>
        /// 取卡天数
        /// </summary>
        public static string m_strWithdrawMoneyCount = "";
        /// <summary>
        /// 退款天数
        /// </summary>
        public static string m_strReverseCheckoutCount = "";
        /// <summary>
        /// 预约开通天数
        /// </summary>
        public static string m_strAppointmentCount = "";
        /// <summary>
        /// 退款验证码
        /// </summary>
        public static string m_strVerificationCodeTuiKuan = "";
        /// <summary>
        /// 充值通知模板
        /// </summary>
        public static string m_strChongZhiNotifyTemplateContent = "";
        /// <summary>
        /// 消费通知模板
        /// </summary>
        public static string m_strXiaoFeiNotifyTemplateContent = "";
        /// <summary>
        /// 发卡通知模板
        /// </summary>
        public static string m_strSendCardNotifyTemplateContent = "";
        /// <summary>
        /// 充值时长通知模板
        /// </summary>
        public static string m_strRechargetimesNotifyTemplateContent = "";
        /// <summary>
        /// 允许开启充值赠送短信通知
        /// </summary>
        public static string i_enable_chong_zhi_zeng_song = "";
        /// <summary>
        /// 充值赠送
        /// </summary>
        public static string i_chong_zhi_zeng_song_mode_index = "";
        /// <summary>
        /// 允许修改充值赠送优惠券金额
        /// </summary>
        public static string i_enable_update_chongzhi_zengsong_fangan_money = "";
        /// <summary>
        /// 允许修改充值赠送时间
        /// </summary>
        public static string i_allow_update_rechage_time_money = "";
        /// <summary>
        /// 会员卡类型（充值赠送）
        /// </summary>
        public static string i_chongzhi_card_medium = "";
        /// <summary>
        /// 允许开启充值赠送拼享模式
        /// </summary>
        public static string i_enable_chong_zhi_zeng_song_pin_xiang = "";
        /// <summary>
        /// 允许修改计时项目
        /// </summary>
        public static string i_allow_update_time_item = "";
        /// <summary>
        /// 允许修改充值优惠券
        /// </summary>
        public static string i_allow_update_recharge_youhuiquan = "";
        /// <summary>
        /// 允许充值优惠券商品额度存入余额
        /// </summary>
        public static string i_recharge_preferential_cupon_store_balance;
        /// <summary>
        /// 取款退款保留金额
        /// </summary>
        public static string i_enable_withdrawal_refund_preservation_amount = "";
        /// <summary>
        /// 退卡保留金额
        /// </summary>
        public static string i_enable_cancel_card_capital_preservation_amount = "";
        /// <summary>
        /// 消费保留金额
        /// </summary>
        public static string i_enable_consume_usable_capital_preservation_amount = "";
        /// <summary>
        /// IC卡卡号登录
        /// </summary>
        public static string i_enable_ic_card = "";
        /// <summary>
        /// 磁卡登录
        /// </summary>
        public static string i_enable_magcard = "";
        /// <summary>
        /// 会员默认卡类型
        /// </summary>
        public static string i_mem_acquiesce_card_type = "";
        /// <summary>
        /// IC卡制卡自动发卡
        /// </summary>
        public static string i_enable_ic_create_auto_send = "";
        /// <summary>
        /// 磁卡制卡自动发卡
        /// </summary>
        public static string i_enable_magcard_create_auto_send = "";
        /// <summary>
        /// 磁卡卡号登录
        /// </summary>
        public static string i_enable_magcard_number_ic_inlay_code = "";

        /// <summary>
        /// 磁卡手输登录
        /// </summary>
        public static string i_enable_magcard_manual_input_num = "";

        /// <summary>
        /// 允许快速开通会员
        /// </summary>
        public static string i_enable_qt_create_ic_member = "";
        /// <summary>
        /// 贵宾卡寄语
        /// </summary>
        public static string m_strAppreciationWord;
        /// <summary>
        /// 过期提醒 (单位：天)
        /// </summary>
        public static string i_expired_reminder_days = "";
        /// <summary>
        /// 回访提醒 (单位：天)
        /// </summary>
        public static string i_return_visit_days = "";
        /// <summary>
        /// 会员生日提醒开关
        /// </summary>
        public static string i_enable_member_birthday_reminder = "";
        /// <summary>
        /// 会员生日提前提醒天数
        /// </summary>
        public static string i_member_birthday_advance_reminder_days = "";
        /// <summary>
        /// 会员充值赠送优惠券
        /// </summary>
        public static string i_mem_reachage_give_discount_coupon = "";
        /// <summary>
        /// 允许开启清空过期的储值卡金额
        /// </summary>
        public static string i_enable_clear_money_mem_expired = "";
        /// <summary>
        /// 允许开启清空过期的计时卡金额
        /// </summary>
        public static string i_enable_clear_times_mem_expired = "";
        /// <summary>
        /// ic指纹卡设备名称
        /// </summary>
        public static string i_fingerprint_card_device_name_index = "";
        /// <summary>
        /// ic指纹卡设备接口
        /// </summary>
        public static string i_fingerprint_card_device_interface_index = "";
        /// <summary>
        /// 启用指纹卡
        /// </summary>
        public static string i_enable_fingerprint_card = "";
        /// <summary>
        /// IC卡类型
        /// </summary>
        public static string[] m_strICCardTypes1Array = { "非接IC卡", "内线IC卡" };
        /// <summary>
        /// IC卡类型
        /// </summary>
        public static string[] m_strICCardTypes2Array = { "非接IC卡" };
        /// <summary>
        /// ic卡接口
        /// </summary>
        public static string i_ic_card_device_interface_name_index;
        /// <summary>
        /// The reader device names in this list are static and publicly writable, so a change to an
        /// element is seen by every user of the class. Reordering or inserting entries shifts their
        /// positions, so any stored position would then pick a different device. The fingerprint
        /// device list holds only the first of these names.
        /// </summary>
        public static string[] m_strICCardArray = { "200点", "400点", "1000点" };
        /// <summary>
        /// Interface choices are listed as USB first, then serial ports COM1 to COM5, then a vendor
        /// interface. The fingerprint interface list holds only that last entry. Keep the two
        /// spellings identical if either is matched against the other as text. As with the device
        /// list, inserting or reordering entries moves the position of every later choice.
        /// </summary>
        public static string[] m_strICCardInterfaceArray = { "USB", "COM1", "COM2", "COM3", "COM4", "COM5", "以大恒丰接口" };
        /// <summary>
        /// 假如使用磁卡登录时默认使用指纹密码登录
        /// </summary>
        public static string i_enable_magcard_use_fingerprint_password = "";

        /// <summary>
        /// 假如使用IC卡登录时默认使用指纹密码登录
        /// </summary>
        public static string i_enable_ic_card_use_fingerprint_password = "";

        /// <summary>
        /// 员工提成方式
        /// </summary>
        public static string i_emp_commission_type = "";

        /// <summary>
        /// 员工提成开关
        /// </summary>
        public static string i_enable_yuan_gong_ti_cheng = "";

        /// <summary>
        /// 员工提成方式
        /// </summary>
        public static string i_yuan_gong_ti_cheng_index = "";

        /// <summary>
        /// ic指纹卡接口
        /// </summary>
        public static string[] m_strFingerprintCardInterfaceArray =  { "以大恒丰接口" };
        /// <summary>
        /// ic指纹卡设备名称
        /// </summary>
        public static string[] m_strFingerprintCardArray = { "200点" };
        /// <summary>
        /// 扣除时长通知模板
        /// </summary>
        public static string m_strDeductionTimeNotifyTemplateContent = "";
        /// <summary>
        /// 会员签到赠送积分数
        /// </summary>
        public static string i_member_signin_given_integral_amount = "";

        /// <summary>
        /// 允许启用会员签到
        /// </summary>
        public static string i_enable_signin_given_integral = "";

        /// <summary>
        /// 会员辅助信息开关
        /// </summary>
        public static string i_enable_membership_assistance_information = "";

        /// <summary>
        /// 假如允许模糊搜索会员
        /// </summary>
        public static string i_enable_fuzzy_search_member = "";
        /// <summary>
        ///假如允许隐藏会员卡号
        /// </summary>
        public static string i_enable_hide_member_number = "";
        /// <summary>
        ///假如允许修改会员上机记录应收金额
        /// </summary>
        public static string i_enable_preferred_consumer_shishou_momey = "";

        /// <summary>
        ///假如允许员工优惠变更实收金额为0
        /// </summary>
        public static string i_enable_allow_shishou_momey_is_ling = "";
        /// <summary>
        /// 优惠码不需短信验证
        /// </summary>
        public static string i_built_code_no_verify_sms = "";
        /// <summary>
        /// 会员级吉信通短信帐号
        /// </summary>
        public static string v_member_jxt_sms_account = "";
        /// <summary>
        /// 会员级吉信通短信密码
        /// </summary>
        public static string v_member_jxt_sms_password = "";
        /// <summary>
        /// 会员级吉信通短信签名
        /// </summary>
        public static string v_member_jxt_sms_message_signatures = "";

        /// <summary>
        /// The cache starts as null and is private to this class, so any reader of it must treat
        /// null as "not yet filled".
        /// </summary>
        private static object m_objCache = null;
        #endregion
    }
}
