/*
 * Holds the front-office settings as one flat set of public static fields. Their names cover the
 * cash drawer, customer display, scale, secondary screen, receipt layout, amount rounding, voice
 * prompts, appointments, handover printing and many display switches. Nearly every setting is a
 * string, so on/off values are text such as the "1" in DEVICE_IS, and numeric ones must be
 * converted by whoever reads them. Fields without an initializer stay null until assigned. The
 * option arrays come from static initializers that run once when the type is first touched, and a
 * throw there surfaces as TypeInitializationException and leaves the whole type unusable. Nothing
 * here locks, so threads that read and write these fields must coordinate among themselves.
 */
using System.Collections.Generic;
using GarviTro.BLL.FrontSettingManagement;
using System.Windows.Media;
using System.Windows;
using System.Windows.Threading;
using System.Drawing.Imaging;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 前台设定参数
    /// </summary>
    public partial class FrontOfficeParameterSetting
    {
        #region 接收外部参数
        /// <summary>
        /// 接收外部窗体的参数
        /// </summary>
        public static string m_formArgs = null;
        #endregion

        /// <summary>
        /// 设备参数“是”的取值（参数按 1/0 保存）
        /// </summary>
        public static string DEVICE_IS = "1";

        /// <summary>
        /// 通知结账界面重新加载公共数据（传给 moreHandDalegate）
        /// </summary>
        public const string ReloadPublicData = "ReloadPublicData";

        /// <summary>
        /// Four string-to-string maps with no initializer, so each is null until some code assigns
        /// it, and a reader must check for null first. The default comparer for string keys is
        /// ordinal and case-sensitive, so "Key" and "key" are separate entries. Add throws
        /// ArgumentException on a duplicate key, while the indexer silently overwrites the old
        /// value. Many threads may read one map at once, but a write alongside any other access is
        /// unsafe, so refilling a map that others are reading needs coordination.
        /// </summary>
        private static Dictionary<string, string> m_deviceSettingCache;
        /// <summary>
        /// A separate map from the other three. A value stored here is not visible through
        /// m_deviceSettingCache, so the same key can hold different values in different maps at the
        /// same time.
        /// </summary>
        private static Dictionary<string, string> m_generalSettingCache;
        /// <summary>
        /// Private, so only members of FrontOfficeParameterSetting can fill or read it, unlike the
        /// public setting fields around it.
        /// </summary>
        private static Dictionary<string, string> m_successionSettingCache;
        /// <summary>
        /// Static, so a single instance is shared by every caller in the application domain.
        /// Swapping the reference to a new dictionary is atomic, but changes made to a shared
        /// instance are not synchronized.
        /// </summary>
        private static Dictionary<string, string> m_paramSettingCache;

        #region 前后台通用参数

        #region 钱柜参数

        /// <summary>
        /// 钱柜端口索引
        /// </summary>
        public static string i_cashbox_port_index;
        /// <summary>
        /// 开启钱柜命令
        /// </summary>
        public static string v_cashbox_command;
        /// <summary>
        /// 开启钱柜命令
        /// </summary>
        public static string i_local_printer_driver_open_cashbox;

        /// <summary>
        /// 钱柜驱动路径（本地名称）
        /// </summary>
        public static string v_cashbox_driver_path_name;
        /// <summary>
        /// 钱柜端口集合
        /// </summary>
        public static string[] m_strCashboxPortArray = EnumHelper.GetRemarkArray<EnumCashboxPort>();
        #endregion

        #region 前台客显
        /// <summary>
        /// 客显展示类型索引
        /// </summary>
        public static string i_guest_show_type_index;
        /// <summary>
        /// 客显端口索引
        /// </summary>
        public static string i_guest_show_port_index;
        /// <summary>
        /// 客显波特率
        /// </summary>
        public static string i_guest_show_baud_rate;
        /// <summary>
        /// 客显展示类型
        /// </summary>
        public static string i_guest_show_dispiay_type;
        /// <summary>
        /// 客显展示价格
        /// </summary>
        public static string i_guest_show_dispiay_price;
        /// <summary>
        /// 客显类型集合
        /// </summary>
        public static string[] m_strGuestShowTypeArray = new string[] { "是", "否" };
        /// <summary>
        /// 客显端口集合
        /// </summary>
        public static string[] m_strGuestShowPortArray = EnumHelper.GetRemarkArray<EnumCashboxPort>();


        /// <summary>
        /// 客显波特率集合
        /// </summary>
        public static string[] m_strGuestShowBaudRateArray = new string[] { "4800", "9600", "19200", "38400" };

        /// <summary>
        /// 客显展示类型集合
        /// </summary>
        public static string[] m_strGuestShowDispiayTypeArray = new string[] { "拟声", "掉电", "滚动", "闪烁", "左移", "右移", "下坠" };
        #endregion

        #region 称重参数
        /// <summary>
        /// 启用电子秤
        /// </summary>
        public static string i_price_computing_instrument_enable;
        /// <summary>
        /// 启用斤秤
        /// </summary>
        public static string i_price_computing_weighing_unit_jin_enable;

        /// <summary>
        /// 称重小数位移动索引
        /// </summary>
        public static string i_price_computing_decimal_shift_index;
        /// <summary>
        /// 自动称重
        /// </summary>
        public static string i_price_computing_automatic_weight;
        /// <summary>
        /// 自动称重延时秒
        /// </summary>
        public static string i_automatic_weight_delay_second;

        /// <summary>
        /// 型号型号
        /// </summary>
        public static string i_machine_model_index;


        /// <summary>
        /// 端口索引 
        /// </summary>
        public static string i_machine_port_index;

        /// <summary>
        /// 波特率索引
        /// </summary>
        public static string i_machine_baud_rate_index;

        /// <summary>
        /// 数据位索引
        /// </summary>
        public static string i_machine_data_bits_index;

        /// <summary>
        /// 停止位索引
        /// </summary>
        public static string i_machine_stop_bits_index;

        /// <summary>
        /// 校验位索引
        /// </summary>
        public static string i_machine_check_bits_index;

        /// <summary>
        /// 缓存索引
        /// </summary>
        public static string i_machine_cache_index;


        /// <summary>
        /// 称度量衡集合
        /// </summary>
        public static string[] m_strDecimalShiftArray = EnumHelper.GetRemarkArray<EnumDecimalShiftType>();
        /// <summary>
        /// 称量衡型号集合
        /// </summary>
        public static string[] m_strMachineModelsArray = EnumHelper.GetRemarkArray<EnumLocalWeighingMachineModelType>();
        /// <summary>
        /// 电子秤端口集合
        /// </summary>
        public static string[] m_strMachinePortArray = EnumHelper.GetRemarkArray<EnumWeighingPortType>();
        /// <summary>
        /// 电子秤波特率集合
        /// </summary>
        public static string[] m_strMachineBaudRateArray = EnumHelper.GetRemarkArray<EnumWeighingMachineBaudRateType>();
        /// <summary>
        /// 电子秤数据位集合
        /// </summary>
        public static string[] m_strMachineDataBitsArray = EnumHelper.GetRemarkArray<EnumWeighingMachineDataBitsType>();
        /// <summary>
        /// 电子秤停止位集合
        /// </summary>
        public static string[] m_strMachineStopBitsArray = EnumHelper.GetRemarkArray<EnumWeighingMachineStopBitsType>();

        /// <summary>
        /// 电子秤校验位集合
        /// </summary>
        public static string[] m_strMachineCheckBitsArray = EnumHelper.GetRemarkArray<EnumWeighingMachineCheckBitsType>();

        /// <summary>
        /// 电子秤缓存集合
        /// </summary>
        public static string[] m_strMachineCacheArray = EnumHelper.GetRemarkArray<EnumWeighingMachineCacheType>();


        #endregion

        #region 副屏参数
        /// <summary>
        /// The secondary-screen settings below have no doc comments and, like the rest, start as
        /// null. A reader that needs a number must convert each one. int.Parse(null) throws
        /// ArgumentNullException and int.Parse("") throws FormatException, while int.TryParse
        /// returns false and yields 0 for both, so the conversion chosen decides how an unset value
        /// behaves.
        /// </summary>
        public static string i_decimal_screen_enable;
        /// <summary>
        /// Held apart from i_decimal_screen_enable. Nothing in this class ties the two, so a model
        /// value can stay stored while the enable switch is off.
        /// </summary>
        public static string i_decimal_screen_model;
        /// <summary>
        /// The interval is plain text with no unit recorded in code. Writer and reader must agree
        /// on the unit, because "5" read as seconds and "5" read as milliseconds differ a
        /// thousandfold.
        /// </summary>
        public static string i_decimal_screen_show_time_interval;
        /// <summary>
        /// Independent of the interval above. Changing one does not adjust the other, so a reader
        /// that relates the two must take both values as they are.
        /// </summary>
        public static string i_decimal_screen_switch_to_ads_interval;
        /// <summary>
        /// A single string, not two numbers, so splitting or parsing its parts happens in the
        /// reader, which must cope with null and with text in an unexpected format.
        /// </summary>
        public static string v_decimal_screen_resolution_ratio;
        /// <summary>
        /// A path held as text. No check is made here that it exists, so a reader opening files
        /// from it must handle a missing or empty folder.
        /// </summary>
        public static string v_decimal_screen_show_dishes_picture_path;
        /// <summary>
        /// Another on/off switch in text form. When compared with DEVICE_IS using ==, only the
        /// exact text "1" counts as on; null, "0", " 1" and "true" all read as off.
        /// </summary>
        public static string i_decimal_screen_test_show_model_enable;
        #endregion

        #region 打小票设置
        /// <summary>
        /// 消费账单打印给服务员
        /// </summary>
        public static string i_bills_print_server;
        /// <summary>
        /// 消费账单剩余积分
        /// </summary>
        public static string i_bills_print_jifen;
        /// <summary>
        /// 消费账单顾客累计积分
        /// </summary>
        public static string i_bills_print_totajifen;
        /// <summary>
        /// 剩余金额
        /// </summary>
        public static string i_bills_print_lastmoney;
        /// <summary>
        /// 总计金额
        /// </summary>
        public static string i_bills_print_totalmoney;
        /// <summary>
        /// 消费账单打印店铺电话
        /// </summary>
        public static string i_bills_print_shoptel;
        /// <summary>
        /// 消费账单店铺地址
        /// </summary>
        public static string i_bills_print_shopaddr;
        /// <summary>
        /// 消费账单房间名称
        /// </summary>
        public static string i_bills_print_roomname;
        /// <summary>
        /// 消费账单房间编码
        /// </summary>
        public static string i_bills_print_handno;
        /// <summary>
        /// 消费账单手牌名称
        /// </summary>
        public static string i_bills_print_handname;
        /// <summary>
        /// 打印剩余积分
        /// </summary>
        public static string i_bills_print_remaining_server;
        /// <summary>
        /// 账单打印会员卡折扣
        /// </summary>
        public static string i_bills_print_memberDiscount;
        /// <summary>
        /// 账单打印会员折扣时，是否打印优惠券减免
        /// </summary>
        public static string i_bills_print_member_coupon;
        /// <summary>
        /// 会员类型
        /// </summary>
        public static string i_bills_print_membertype;
        /// <summary>
        /// 欢迎光临
        /// </summary>
        public static string v_bills_print_welcome;
        /// <summary>
        /// 总消费金额
        /// </summary>
        public static string i_bills_print_conExpenses;
        /// <summary>
        /// 房费金额+
        /// </summary>
        public static string i_bills_print_roomCharge;
        /// <summary>
        /// 服务费金额
        /// </summary>
        public static string i_bills_print_serviceCharge;
        /// <summary>
        /// 可用积分金额
        /// </summary>
        public static string i_bills_print_plMoney;
        /// <summary>
        /// 可用欠次金额
        /// </summary>
        public static string i_bills_print_qcMoney;
        /// <summary>
        /// 可用点钟金额
        /// </summary>
        public static string i_bills_print_dxcMoney;
        /// <summary>
        /// 开台时间
        /// </summary>
        public static string i_bill_print_openTableTime;
        /// <summary>
        /// 消费时长时间
        /// </summary>
        public static string i_bill_print_consumptionTime;
        /// <summary>
        /// 团号
        /// </summary>
        public static string i_bill_print_groupNumber;
        /// <summary>
        /// 退项目
        /// </summary>
        public static string i_bill_print_returnItem;

        /// <summary>
        /// 压台时间
        /// </summary>
        public static string i_bill_print_ladderplayer;

        /// <summary>
        /// 项目备注
        /// </summary>
        public static string i_bill_print_item_remake;
        /// <summary>
        /// 结算时间
        /// </summary>
        public static string i_print_billing_time;
        /// <summary>
        /// 结算人员
        /// </summary>
        public static string i_print_billing_operator;
        /// <summary>
        /// 结算人员
        /// </summary>
        public static string i_print_billing_cashier;
        /// <summary>
        /// 罚款打印服务员
        /// </summary>
        public static string i_bills_print_server_name;
        /// <summary>
        /// 未消费房间费用
        /// </summary>
        public static string i_bills_print_room_gd_Money;
        /// <summary>
        /// 打印明细
        /// </summary>
        public static string i_bill_print_package_item;
        /// <summary>
        /// Receipt size settings kept as strings. Converting them with double.Parse or float.Parse
        /// uses the current culture by default, so "10.5" fails or is misread where the decimal
        /// separator is a comma, unless CultureInfo.InvariantCulture is passed.
        /// </summary>
        public static string i_bill_print_default_info_size;
        /// <summary>
        /// A base size stored independently of the order, member and title sizes that follow.
        /// Setting one leaves the others null or unchanged, so a renderer needs a fallback for any
        /// it finds unset.
        /// </summary>
        public static string v_print_base_size;
        public static string v_print_order_info_size;
        public static string v_print_mem_info_size;
        /// <summary>
        /// The title size is a separate field from the i_bill_print_contain_title switch below. A
        /// size can be stored while titles are switched off.
        /// </summary>
        public static string v_print_title_size;
        /// <summary>
        /// Its own switch, separate from i_bill_print_contain_title_branch. Clearing this field
        /// does not clear that one, so the two can hold any combination of values.
        /// </summary>
        public static string i_bill_print_contain_title;
        public static string i_bill_print_contain_title_branch;
        #endregion

        #region 消费金额设定 
        /// <summary>
        /// 消费金额设定
        /// </summary>
        public static string i_cpje_setting;
        /// <summary>
        /// 抹零设定
        /// </summary>
        public static string i_cpje_wipe_change_setting;
        /// <summary>
        /// 四舍五入设定
        /// </summary>
        public static string i_cpje_round_setting;
        /// <summary>
        /// 进整设定
        /// </summary>
        public static string i_jzzl_setting;
        /// <summary>
        /// 抹零设定
        /// </summary>
        public static string i_moling_setting;
        /// <summary>
        /// 四舍五入设定
        /// </summary>
        public static string i_rounding_off_setting;
        /// <summary>
        /// 进整设定
        /// </summary>
        public static string i_fraction_carry_setting;
        #endregion
        #region 顾客联序号参数
        /// <summary>
        /// 打印单票据内项目序号与账单结单明细保持一致
        /// </summary>
        public static string i_print_number_info_type;
        /// <summary>
        /// 负方向从"-1"开始递增
        /// </summary>
        public static string i_print_number_info_type_zf;

        #endregion

        /// <summary>
        /// Sits outside any region. Like the other flags it is null until assigned, and comparing
        /// null with "1" using == gives false, so an unassigned flag reads as off.
        /// </summary>
        public static string i_leave_after_transfer; 

        #region 消费单及员工单打印项
        /// <summary>
        /// The xf print-item switches run to i_xf_print_shop_info_size, followed by the emp print
        /// group and the emp work group. Each field is independent, so switching a field on in one
        /// group leaves the same-named field in another group unchanged.
        /// </summary>
        public static string i_xf_print_billNo;
        public static string i_xf_print_roomNo;
        public static string i_xf_print_handNo;
        public static string i_xf_print_operator;
        public static string i_xf_print_time;
        public static string i_xf_print_remarks;
        /// <summary>
        /// The name's casing differs from its neighbours. C# identifiers are case-sensitive, so any
        /// code that refers to this field must match HandName exactly.
        /// </summary>
        public static string i_xf_print_HandName;
        public static string i_xf_print_StaffCommission;
        public static string i_xf_print_tel;
        public static string i_xf_print_adress;
        /// <summary>
        /// Named as a size, but it sits among on/off switches of the same type. The type alone does
        /// not tell them apart, so a reader must know which values are numeric.
        /// </summary>
        public static string i_xf_print_base_size;
        public static string i_xf_print_shop_info_size;
        /// <summary>
        /// The emp print group repeats several xf items, such as bill, room and hand numbers,
        /// operator, time, phone and address, as separate fields. Each slip is configured on its
        /// own.
        /// </summary>
        public static string i_emp_print_billNo;
        public static string i_emp_print_roomNo;
        public static string i_emp_print_handNo;
        public static string i_emp_print_operator;
        public static string i_emp_print_time;
        public static string i_emp_print_tel;
        public static string i_emp_print_adress;
        /// <summary>
        /// Staff number and staff name are separate switches, so a slip can show either one, both
        /// or neither.
        /// </summary>
        public static string i_emp_print_staff_no;
        public static string i_emp_print_staff_name;
        /// <summary>
        /// The emp work group is a third independent set with its own bill, room and hand switches.
        /// Values here do not follow the emp print fields above.
        /// </summary>
        public static string i_emp_work_billNo;
        public static string i_emp_work_roomNo;
        public static string i_emp_work_handNo;
        public static string i_emp_work_empName;
        public static string i_emp_work_shopTel;
        public static string i_emp_work_shopAddress;
        #endregion

        #region 界面显示参数
        /// <summary>
        /// The display-settings block: a long run of independent string fields, all null until
        /// assigned. Plain static fields raise no change notifications, so WPF bindings and open
        /// windows do not see a new value until the field is read again.
        /// </summary>
        public static string i_front_window_max;
        public static string i_front_view_max;
        /// <summary>
        /// A negated on/off name. When the stored text is "1", the behaviour it names is
        /// suppressed, so readers must not invert it a second time.
        /// </summary>
        public static string i_place_an_order_no_upper_bell;
        public static string i_emp_order_accredit;
        /// <summary>
        /// Two similarly named commission fields follow, and they are distinct. Assigning
        /// i_default_commission_staff leaves i_default_commission_personnel as it was.
        /// </summary>
        public static string i_default_commission_staff;
        public static string i_default_commission_personnel;
        public static string i_hide_commission_amount;
        public static string i_hand_view_nav_hide;
        public static string i_room_view_nav_hide;
        /// <summary>
        /// Width and height are stored as two separate strings. A reader that builds a size from
        /// them must parse both, and one can be set while the other is still null.
        /// </summary>
        public static string i_table_area_size_width;
        public static string i_table_area_size_height;
        /// <summary>
        /// A font size kept as text. Converting it with the current culture has the same
        /// decimal-separator pitfall as the print sizes.
        /// </summary>
        public static string i_table_font_size;
        public static string i_open_table_Single_Point;
        public static string i_staff_font_size;
        public static string i_table_type_show_set;
        /// <summary>
        /// Paired with v_select_room_type_show only by name. The two are separate fields, and
        /// nothing here keeps the switch and the stored selection consistent.
        /// </summary>
        public static string i_select_room_type_show;
        /// <summary>
        /// Holds the selection itself as one string, so any list of types inside it is encoded by
        /// the writer and decoded by the reader in the same format.
        /// </summary>
        public static string v_select_room_type_show;
        public static string i_table_hide_room_money;
        /// <summary>
        /// Same switch-plus-selection pattern as the room pair above, with its own independent
        /// values.
        /// </summary>
        public static string i_select_hand_type_show;
        public static string v_select_hand_type_show;
        public static string i_line_up_call_and_revocation;
        /// <summary>
        /// Another width and height pair for a separate area, parsed on its own and not derived
        /// from the table-area sizes above.
        /// </summary>
        public static string i_hand_line_up_width;
        public static string i_hand_line_up_height;
        public static string i_hand_Information;
        public static string i_hide_consum_Infor;
        public static string v_select_dep_show;
        public static string i_hand_open_self_motion_deal;
        public static string i_auto_merge_group;
        public static string i_start_enabled_hand_pattern;
        public static string i_confirm_hand_infor;
        public static string i_open_hand_Single_Point;
        /// <summary>
        /// Paired with i_open_start_deposit_money further down. The amount can hold a value while
        /// this switch is off.
        /// </summary>
        public static string i_open_start_deposit_flag;
        public static string i_transfer_bill_one_group;
        public static string i_hand_open_self_motion_deal_smart_lock;
        public static string i_hand_checkout_belt_guest_info;
        public static string i_read_hand_ins;
        public static string i_enable_hand_open_room;
        public static string i_sort_send_time;
        public static string i_hand_smart_lock_checkout_clear;
        /// <summary>
        /// A money amount kept as text. decimal.Parse with the current culture misreads "50.00"
        /// where a comma is the decimal separator, so writer and reader must use the same culture.
        /// </summary>
        public static string i_open_start_deposit_money;
        public static string i_deposit_money_cashier_way;
        /// <summary>
        /// Four colour values kept as text. Their format, such as a named colour or a hex string,
        /// is fixed only by agreement between writer and reader, and text neither side understands
        /// fails at conversion time.
        /// </summary>
        public static string v_empty_hand_color;
        public static string v_user_hand_color;
        public static string v_maintain_hand_color;
        public static string v_lock_hand_color;
        public static string i_show_hand_user_time;
        public static string i_consumption_item_set;
        public static string i_start_goods_item_select_marketing_emp;
        public static string i_open_table_is_server_staff;
        /// <summary>
        /// The staff area has its own width and height, separate from the table and hand areas, so
        /// each layout is sized independently.
        /// </summary>
        public static string i_staff_area_size_width;
        public static string i_staff_area_size_height;
        public static string i_staff_automatic_managementopen_state;
        public static string i_staff_autosort_staff_state;
        /// <summary>
        /// Two related gender-display switches follow. They are separate fields, so they can hold
        /// conflicting values, and the reader settles which one applies.
        /// </summary>
        public static string i_staff_gender_whole_or_sex_dep;
        public static string i_staff_gender_whole_or_boy_girl;
        /// <summary>
        /// Item-time accumulation and add-clock accumulation are distinct switches, so either can
        /// be on without the other.
        /// </summary>
        public static string i_enable_accumulate_item_time;
        public static string i_enable_add_clock_accumulate_time;
        /// <summary>
        /// i_display_staff_name and i_display_staff_no are separate from i_show_staff_name and
        /// i_show_staff_no below despite the similar names, and each pair is set on its own.
        /// </summary>
        public static string i_display_staff_name;
        public static string i_display_staff_no;
        public static string i_show_staff_all;
        public static string i_show_staff_name;
        public static string i_show_staff_no;
        public static string i_show_room_name;
        public static string i_show_room_no;
        /// <summary>
        /// Six switches with two-letter suffixes stand side by side. Each is an independent flag
        /// with no grouping in code.
        /// </summary>
        public static string i_show_staff_kx;
        public static string i_show_staff_pg;
        public static string i_show_staff_sz;
        public static string i_show_staff_xb;
        public static string i_show_staff_xj;
        public static string i_show_staff_xx;
        /// <summary>
        /// A run of clock-related show switches. Any subset can be on, since no field here
        /// constrains another.
        /// </summary>
        public static string i_show_lun_clock;
        public static string i_show_dian_clock;
        public static string i_show_jia_ban;
        public static string i_show_call_clock;
        public static string i_show_select_clock;
        public static string i_show_jia_clock;
        public static string i_staff_type_show_set;
        /// <summary>
        /// Chime and down-bell switches for the same swipe are stored apart, so one can sound while
        /// the other is silent.
        /// </summary>
        public static string i_staff_main_swipe_chime;
        public static string i_staff_main_swipe_down_bell;
        public static string i_show_item_no;
        public static string i_show_item_price;
        /// <summary>
        /// Item tile width and height, then two font sizes, all kept as text and converted by the
        /// reader.
        /// </summary>
        public static string i_item_show_width;
        public static string i_item_show_height;
        public static string i_item_name_fontsize;
        public static string i_item_price_fontsize;
        /// <summary>
        /// Panel dimensions for different screen patterns are separate fields, so changing one
        /// panel's size never resizes another.
        /// </summary>
        public static string i_room_pattern_panel_body_right_width;
        public static string i_staff_pattern_panel_body_button_height;
        public static string i_PreDispatch_pattern_panel_body_button_height;
        public static string i_staff_panel_show;
        public static string i_hand_pattern_panel_body_right_width;
        /// <summary>
        /// One field whose name covers two alternatives. The stored text selects between them, and
        /// the reader alone decides which value means which choice.
        /// </summary>
        public static string i_display_hand_no_or_name;
        public static string i_hand_area_size_width;
        public static string i_hand_area_size_height;
        /// <summary>
        /// A corner-radius value stored beside the hand-area width and height, and parsed
        /// independently of them.
        /// </summary>
        public static string i_hand_area_size_corner_redius;
        /// <summary>
        /// Member payment switches follow. Each is an on/off value checked separately by the code
        /// that uses it.
        /// </summary>
        public static string i_member_card_balance_allow_else_pay;
        public static string i_member_auto_deduction_fee;
        public static string i_hand_swipe_enter_checkout;
        public static string i_enable_member_jzjm;
        /// <summary>
        /// i_alone_lock_screen and i_login_lock_screen are separate lock-screen switches and can be
        /// on together.
        /// </summary>
        public static string i_alone_lock_screen;
        public static string i_login_lock_screen;
        public static string i_technician_login_card;
        public static string i_show_handInput_view;
        #endregion

        #region 支取客户预约金参数
        /// <summary>
        /// 启用支取客户预约金
        /// </summary>
        public static string i_leave_after_being_single;
        /// <summary>
        /// 预约单提成人员与创建人员相同
        /// </summary>
        public static string i_change_price_not_youhui;
        /// <summary>
        /// 退项强制录入回访
        /// </summary>
        public static string i_return_visit_record;
        /// <summary>
        /// 预约单结单序时时间
        /// </summary>
        public static string i_show_portion_checkout;
        /// <summary>
        /// 允许账单部分结算
        /// </summary>
        public static string i_show_part_checkout;
        /// <summary>
        /// Has no doc comment, unlike its sibling i_checkout_auto_hand_transfer_guest_room_liu
        /// below. The two are separate fields and either can be set alone.
        /// </summary>
        public static string i_checkout_auto_hand_transfer_guest_room;
        /// <summary>
        /// 禁止停房时间查看留客与转迟
        /// </summary>
        public static string i_checkout_auto_hand_transfer_guest_room_liu;
        /// <summary>
        /// 启用手动调整组合套票
        /// </summary>
        public static string i_enable_manual_adjust_combo_meal;
        /// <summary>
        /// 禁止活动合并过单
        /// </summary>
        public static string i_show_merge_overitem;
        /// <summary>
        /// 禁止服务结束后取消已开的预约
        /// </summary>
        public static string i_show_clear_checkout;
        /// <summary>
        /// These two lock-screen switches are separate from i_alone_lock_screen and
        /// i_login_lock_screen declared earlier, and none of the four affects another.
        /// </summary>
        public static string i_add_clock_lock_screen;
        public static string i_lower_bell_lock_screen;
        public static string i_uclock_order;
        public static string i_show_bottom_statues;
        /// <summary>
        /// An on/off value for showing an interface, kept independent of i_default_portion_check
        /// and the part-checkout switches above.
        /// </summary>
        public static string i_show_checkout_interface;
        public static string i_default_portion_check;
        public static string i_iccard_read_auto;
        /// <summary>
        /// An enable switch and its amount in the next field are stored apart. The amount can keep
        /// a value while the switch is off.
        /// </summary>
        public static string i_enable_card_brush_remind;
        public static string i_enable_card_brush_remind_money;
        public static string i_member_checkout_close;
        /// <summary>
        /// Another switch-plus-selection pair like the room and hand type pairs, with the selection
        /// held as one string in v_select_Items_type_show.
        /// </summary>
        public static string i_select_Items_type_show;
        public static string v_select_Items_type_show;
        /// <summary>
        /// Unlike the daily statistics switches just below, which start as "0", this field has no
        /// initializer and starts as null. A reader cannot treat the two groups the same way when
        /// nothing has been loaded.
        /// </summary>
        public static string i_default_consumption_type;
        /// <summary>
        /// 每日打印系统统计-账单类型统计
        /// </summary>
        public static string i_shift_bills_type = "0";
        /// <summary>
        /// 每日打印系统统计-业绩营业额统计
        /// </summary>
        public static string i_shift_payment = "0";
        /// <summary>
        /// 每日打印系统统计-消费统计
        /// </summary>
        public static string i_shift_consumption_statistics = "0";
        /// <summary>
        /// 每日打印系统统计-退款统计票据
        /// </summary>
        public static string i_shift_refund_statistics_bills = "0";
        /// <summary>
        /// 每日打印系统统计-　包房统计
        /// </summary>
        public static string i_shift_room_money = "0";

        /// <summary>
        /// 每日打印系统统计－服务员线上充值额
        /// </summary>
        public static string i_shift_waive_payment = "0";
        /// <summary>
        /// 每日打印系统统计－换电统计
        /// </summary>
        public static string i_shift_ladder_player = "0";

        /// <summary>
        /// 每日打印系统统计－重开统计
        /// </summary>
        public static string i_shift_rechage_time = "0";





        /// <summary>
        /// 右部留白
        /// </summary>
        public static string f_bzq_print_margin_left;



        #endregion

        #region 结算收银话术
        /// <summary>
        /// 启用-结算语音提示标记
        /// </summary>
        public static string i_checkout_prompt_voice_flag;
        /// <summary>
        /// 交互顾客的会员卡消费结算完毕后-启用会员信息播报
        /// </summary>
        public static string i_checkout_reminder_mem_info;
        /// <summary>
        /// 交互顾客的会员卡消费结算完毕后－启用会员客户名称播报
        /// </summary>
        public static string i_checkout_reminder_mem_name;
        /// <summary>
        /// 交互顾客的会员卡消费结算完毕后－启用会员卡号播报
        /// </summary>
        public static string i_checkout_reminder_mem_card_no;
        /// <summary>
        /// 交互顾客的会员卡消费结算完毕后－启用会员联系方式播报
        /// </summary>
        public static string i_checkout_reminder_mem_phone;
        /// <summary>
        /// 启用-交互顾客的会员卡消费结算完毕后－消费信息播报
        /// </summary>
        public static string i_checkout_reminder_consumption_info;
        /// <summary>
        /// 交互顾客的会员卡消费结算完毕后－启用本次消费金额播报
        /// </summary>
        public static string i_checkout_reminder_consumption_money;
        /// <summary>
        /// 交互顾客的会员卡消费结算完毕后－启用剩余金额播报
        /// </summary>
        public static string i_checkout_reminder_remaining_money;
        /// <summary>
        /// 启用-交互顾客的会员卡消费结算完毕后播报信息-语音播报结账
        /// </summary>
        public static string i_checkout_reminder_finish;
        /// <summary>
        /// 交互顾客结算完毕后播报信息-播报文案
        /// </summary>
        public static string v_checkout_reminder_finish_info;
        /// <summary>
        /// 启用-顾客消费结算后未支付超时弹窗确认
        /// </summary>
        public static string i_payment_timeout_confirm_flag;
        #endregion

        #region 序号重置设置
        /// <summary>
        /// 启用-序号重制时间
        /// </summary>
        public static string i_serial_number_reset_setting;
        #endregion

        #region 接收到客户端发来的 下单信息 时，前台窗体是否需要动态间隔变色以示提醒。
        /// <summary>
        /// 前台窗体是否需要动态间隔变色以示提醒。
        /// </summary>
        public static string i_order_dishes_overlay_show;
        #endregion

        #region 结算前集点功能
        /// <summary>
        /// 结算前抵扣押金
        /// </summary>
        public static string i_check_out_cash_pledge_show;
        /// <summary>
        /// 结算 剩余押金允许 抵扣 金额
        /// </summary>
        public static string v_check_out_cash_pledge_money;
        #endregion
        #region 结算打印
        /// <summary>
        /// 默认结算打印模式
        /// </summary>
        public static string f_checkout_bills_margin_left;
        #endregion
        #region 打印机品牌
        /// <summary>
        /// 只有启用钱柜打印机打印时，能后确定
        /// </summary>
        public static string i_printer_brand;
        #endregion

        #region 热敏打开钱箱键盘事件
        /// <summary>
        /// 热敏打开钱箱键盘键盘事件是否启用
        /// </summary>
        public static string i_open_casher;
        /// <summary>
        /// 设置打开钱箱的键盘键值
        /// </summary>
        public static string v_open_casher;
        #endregion
        #region 餐厅等候叫号参数
        /// <summary>
        /// 微信扫码支付路径
        /// </summary>
        public static string v_pay_mode_wechat_or_code_path;
        /// <summary>
        /// 支付方式-支付宝支付路径文件夹或者其是否为扫二位码
        /// </summary>
        public static string v_pay_mode_alipay_or_code_path;
        /// <summary>
        /// A serial number held as text. Leading zeros such as "0007" survive only as a string;
        /// converting it to int gives 7.
        /// </summary>
        public static string v_order_serial_number;
        /// <summary>
        /// A status code kept as text, so comparisons against it are string comparisons: "01" and
        /// "1" do not match.
        /// </summary>
        public static string i_kitchen_print_status_code;
        /// <summary>
        /// Two payment-related on/off switches. Each is independent and null until assigned.
        /// </summary>
        public static string i_payment_success_prompt_voice_flag;
        public static string i_payment_user_scan_qrcode_flag;
        #endregion

        /// <summary>
        /// 取件手牌打印型号
        /// </summary>
        public static string i_take_hand_no_print;

        /// <summary>
        /// 取牌手牌打印名称
        /// </summary>
        public static string i_take_hand_no_print_name;
        /// <summary>
        /// 取件手牌联数
        /// </summary>
        public static string i_take_hand_no_print_page;
        /// <summary>
        /// 取件手牌张数
        /// </summary>
        public static string i_take_hand_no_print_amount;
        /// <summary>
        /// 取件手牌合并打印
        /// </summary>
        public static string i_take_hand_no_print_merge;

        #endregion
        #region APP客户端参数

        /// <summary>
        /// 启用－小程序/APP支付单打印
        /// </summary>
        public static string i_app_pay_bills_print;
        /// <summary>
        /// 启用－小程序/APP消费单打印
        /// </summary>
        public static string i_app_HandDeposit_Print;
        /// <summary>
        /// 启用－小程序/APP寄存单打印
        /// </summary>
        public static string i_app_KeepHand_Print;
        /// <summary>
        /// 小程序/APP支付单联数
        /// </summary>
        public static string i_app_pay_bills_page;
        /// <summary>
        /// 小程序/APP支付机打印联数
        /// </summary>
        public static string i_app_bills_print_amount;
        /// <summary>
        /// 小程序/APP打印制式
        /// </summary>
        public static string i_app_print_type;
        /// <summary>
        /// 小程序/APP打印名称
        /// </summary>
        public static string i_app_printer_name;

        /// <summary>
        /// 支付方式-显示图标或者二维码
        /// </summary>
        public static string v_app_pay_bills_page_or_code_path;
        /// <summary>
        /// 小程序/APP款台打印结算汇总留白
        /// </summary>
        public static string f_app_checkout_bills_margin_left;

        /// <summary>
        /// 默认打印机索引
        /// </summary>
        public static string i_print_type;

        /// <summary>
        /// 打印机名称
        /// </summary>
        public static string i_printer_name;


        /// <summary>
        /// 支付单 打印份数
        /// </summary>
        public static string i_pay_bills_page;

        /// <summary>
        /// 出单打印份数
        /// </summary>
        public static string i_chuda_page;
        /// <summary>
        /// 外送单打印份数
        /// </summary>
        public static string i_waisong_page;

        /// <summary>
        /// 支付单的支付方式显示左法：图标：或或者返回的二维码
        /// </summary>
        public static string i_pay_bills_page_show_zuofa;
        /// <summary>
        /// 支付方式-显示图标或者二维码
        /// </summary>
        public static string i_pay_bills_page_show_or_code;

        /// <summary>
        /// 支付方式-支付宝支付路径文件夹或者其是否为扫二位码
        /// </summary>
        public static string v_pay_bills_page_or_code_path;

        /// <summary>
        /// 支付方式-储藏酒水的宣言   更加具体的版本(不要留言，不要留名，不要把喝过的酒放回去!!!)
        /// </summary>
        public static string i_pay_bills_page_storage_wine;
        /// <summary>
        /// 传普拉特打印机的端口号
        /// </summary>
        public static string v_ltpport_name;


        /// <summary>
        /// 支付单打印模板索引
        /// </summary>
        public static string i_pay_bills_print_template_index;

        /// <summary>
        /// 出单打印模板索引
        /// </summary>
        public static string i_chuda_page_print_template_index;
        /// <summary>
        /// 外送单打印模板索引
        /// </summary>
        public static string i_waisong_bills_print_template_index;
        #endregion

        #region 前台语音设定

        /// <summary>
        /// 启用出品项目语音播报
        /// </summary>
        public static string i_voice_item;
        /// <summary>
        /// 启用出品项目类型语音播报
        /// </summary>
        public static string i_voice_item_type;

        /// <summary>
        /// 语音设置次数
        /// </summary>
        public static string i_voice_times;
        #endregion
        #region 界面常规设定

        /// <summary>
        /// 语音播放内容
        /// </summary>
        public static string i_voice_room_name_no;
        /// <summary>
        /// 换房时更新房费开关
        /// </summary>
        public static string i_update_room_money;
        /// <summary>
        /// 启用出品项目类型语音播报
        /// </summary>
        public static string i_show_item_role;

        /// <summary>
        /// 启用出品项目语音播报
        /// </summary>
        public static string i_new_or_old_hall_bealone_interface;
        /// <summary>
        /// 新零点界面－隐藏列表金额
        /// </summary>
        public static string i_hide_list_money;
        /// <summary>
        /// 启用－零点单未叫房前强制狂暴所有未送的项目（立即停费
        /// </summary>
        public static string i_order_call_hand;
        /// <summary>
        /// 启用－所有叫房的项目送完最后一单才出现引钥匙的页面
        /// </summary>
        public static string i_order_completion_queue;
        /// <summary>
        /// 新老零点界面选择
        /// </summary>
        public static string i_new_or_old_Order;
        /// <summary>
        /// 零点界面快捷键设置
        /// </summary>
        public static string i_double_click_bealone;
        #region 倒钟超时设置
        #region 倒钟超时设置
        /// <summary>
        /// 服务项目下钟超时时间
        /// </summary>
        public static string i_back_serve_item_over_time;
        /// <summary>
        /// 下钟单项目超时后允许强制授权下钟
        /// </summary>
        public static string i_clock_down_authorization;
        /// <summary>
        /// 当服务员悬浮窗点击下钟时不再弹出下钟窗口
        /// </summary>
        public static string i_check_noAutomatic_theClock;
        /// <summary>
        /// 选定当前项目到点提示下钟的开关
        /// </summary>
        public static string i_arrival_time_lower_clock;
        /// <summary>
        /// 启用服务项目到达时间下钟提醒的开关
        /// </summary>
        public static string i_check_enabled_serve_arrival_time_the_clock;
        /// <summary>
        /// 距离服务时长剩余多少分钟提前下钟
        /// </summary>
        public static string i_residue_serve_minute_the_clock;
        #endregion
        #endregion


        #region 先分手后结账門牌
        #region 先分手后结账門牌
        /// <summary>
        /// 先分手后结账门牌时间
        /// </summary>
        public static string i_checkout_takeshoe_time;

        /// <summary>
        /// 是否打印账单编码
        /// </summary>
        public static string i_takeshoe_print_bill_no;

        /// <summary>
        /// 是否打印手牌编码
        /// </summary>
        public static string i_takeshoe_print_hand_no;

        /// <summary>
        /// 是否打印手牌名称
        /// </summary>
        public static string i_takeshoe_print_hand_name;

        /// <summary>
        /// 是否打印操作人员
        /// </summary>
        public static string i_takeshoe_print_operation;
        #region 项目销售统计参数
        /// <summary>
        /// 输出报表查询开始时间
        /// </summary>
        public static string i_item_sales_start_time;
        /// <summary>
        /// 输出报表查询结束时间
        /// </summary>
        public static string i_item_sales_end_time;
        /// <summary>
        /// 项目提成开关
        /// </summary>
        public static string i_item_sales_staff_name;
        /// <summary>
        /// 即时项目统计
        /// </summary>
        public static string i_item_sales_total;
        /// <summary>
        /// 优惠项目统计
        /// </summary>
        public static string i_item_sales_total_yhMoney;
        /// <summary>
        /// 屏广项目统计
        /// </summary>
        public static string i_item_sales_total_money;
        /// <summary>
        /// 打印时间
        /// </summary>
        public static string i_item_sales_print_time;
        /// <summary>
        /// 现金统计
        /// </summary>
        public static string i_item_sales_print_YM;
        /// <summary>
        /// 支付宝和微信抹零统计
        /// </summary>
        public static string i_item_sales_print_SR;
        /// <summary>
        /// 会员抹零统计
        /// </summary>
        public static string i_item_sales_print_DJ;

        #endregion
        #endregion
        #endregion

        #region 出单打印小票前验证项目对应的打印机是否存在
        /// <summary>
        /// 出单打印时验证打印机是否存在
        /// </summary>
        public static string i_recheckout_xzf_verify;
        /// <summary>
        /// 出单打印验证模式
        /// </summary>
        public static string i_recheckout_xzf_verify_mode;
        /// <summary>
        /// 出单打印验证短信接收号码
        /// </summary>
        public static string i_recheckout_xzf_verify_sms_phone;
        #endregion
        #endregion

        #region 大堂服務中心有關時間單設置
        #region 大堂服務中心有關時間單設置
        /// <summary>
        /// 搓澡項目叫鐘次數：
        /// </summary>
        public static string i_bath_center_call_times;
        /// <summary>
        /// 大堂时间单显示时长
        /// </summary>
        public static string i_bath_center_outmoded_time;
        /// <summary>
        /// 大堂时间单显示时长
        /// </summary>
        public static string i_bath_center_outmoded_auto_stop;
        #endregion
        #endregion

        #region 预约相关设置　启用预约提醒
        #region 预约相关
        #region 使用本机提醒
        /// <summary>
        /// 本机提醒启用
        /// </summary>
        public static string i_enable_native_appointment_remind;
        /// <summary>
        /// 本机提醒开始时间
        /// </summary>
        public static string i_appointment_remind_time;
        /// <summary>
        /// 本机提醒状态间隔时间（默认最少2分钟）
        /// </summary>
        public static string i_appointment_remind_time_interval;
        #endregion
        #region 启用预约单进入首页
        /// <summary>
        /// 启用预约单进入首页
        /// </summary>
        public static string i_enable_appointment_show_home;
        #endregion
        #region 启用预约时间单 根据预约时间计算到店时间
        /// <summary>
        /// 预约时间单的到店时间属性取值取预约时间
        /// </summary>
        public static string i_appointment_reserve_time;
        #endregion
        #region 无预约仍然允许开单
        /// <summary>
        /// 无预约仍然允许开单
        /// </summary>
        public static string i_enable_no_appointment_open_table;
        /// <summary>
        /// 预约时间为空时默认使用的服务时间
        /// </summary>
        public static string i_appointment_acquiescere_serve_time;
        #endregion
        #region 新增预约后允许马上分配销售员
        /// <summary>
        /// 新增预约后允许马上分配销售员
        /// </summary>
        public static string i_enable_appointment_select_salesman;
        #endregion
        #region 除前档外的所有技师预约时间根据前档间隔时间顺推
        /// <summary>
        /// 预约时间允许手动修改
        /// </summary>
        public static string i_appointment_acquiesce_time;
        #endregion
        #region 预约单页面微信间隔提醒
        /// <summary>
        /// 启用预约单页面微信间隔提醒
        /// </summary>
        public static string i_enable_appointment_interva_time;
        #endregion
        #region 启用预约单页面微信间隔提醒的具体次数
        /// <summary>
        /// 启用预约单页面微信间隔提醒的具体次数
        /// </summary>
        public static string i_enable_appointment_interva_time_num;
        #endregion
        #endregion
        #region 手表房围绕警示灯控制
        #region 手表房围绕警示灯控制
        /// <summary>
        /// 开表开钟时正常开启警示灯
        /// </summary>
        public static string i_ztjs_gbdk;
        /// <summary>
        /// 充值开钟时正常开启警示灯
        /// </summary>
        public static string i_czkt_czkz;
        /// <summary>
        /// 震停计时开启时正常开启警示灯
        /// </summary>
        public static string i_czkt_ztjf;

        /// <summary>
        /// 结单关闭警示等
        /// </summary>
        public static string i_czkt_gbdk;
        /// <summary>
        /// 充值消费不足发出警示灯闪烁
        /// </summary>
        public static string i_czkt_czkz_remind;
        #endregion
        #endregion



        /// <summary>
        /// 手牌排队指示灯控制时间
        /// </summary>
        public static string i_lamp_duration_control;

        /// <summary>
        /// 执行时间
        /// </summary>
        public static string i_lamp_duration;
        /// <summary>
        /// 执行时间
        /// </summary>
        public static string i_front_msg_tips;

        /// <summary>
        /// 手牌房时间单提示
        /// </summary>
        public static string i_room_flash_light_tips;
        #endregion

        #region 滿減
        /// <summary>
        /// 满减抵用项目ID
        /// </summary>
        public static string i_start_reduced_Tickets_item;
        /// <summary>
        /// 满减项目金额
        /// </summary>
        public static string i_FullReductionMoney;
        /// <summary>
        /// 不计算免入费用的消费金额
        /// </summary>
        public static string i_free_entry_consumption_money;
        /// <summary>
        /// 设置是否启用免入功能
        /// </summary>
        public static string i_free_entry_way;
        /// <summary>
        /// 设定当服务时间结束后返还的方式
        /// </summary>
        public static string i_free_entry_way_type;
        #endregion
        #region 满减超时操作设定
        /// <summary>
        /// 满减超时操作账单服务项目ID
        /// </summary>
        public static string i_start_reduced_Over_Time_item;
        /// <summary>
        /// 满减超时操作设定金额
        /// </summary>
        public static string i_free_entry_consumption_Over_Time_money;
        /// <summary>
        /// 满减超时操作优惠方式
        /// </summary>
        public static string i_free_entry_Over_Time_way;
        /// <summary>
        /// 满减超时操作优惠方式
        /// </summary>
        public static string i_free_entry_Over_Time_way_type;


        /// <summary>
        /// A switch and, in the next field, an amount are stored as a pair. The amount can be set
        /// while the switch is off.
        /// </summary>
        public static string i_start_cash_pledge_insufficient_no_consumption;
        /// <summary>
        /// The amount stays a string. Comparing it with a numeric balance needs decimal.Parse,
        /// where the culture decides whether "." or "," is the decimal point.
        /// </summary>
        public static string i_cash_pledge_insufficient_money_no_consumption;

        #endregion
        #region 过夜费账单参数
        /// <summary>
        /// 过夜费账单参数
        /// </summary>
        public static string i_overnight_fee_item;
        #endregion
        #region 减免设置
        /// <summary>
        /// 减免项目类型
        /// </summary>
        public static string v_reduction_Items_type_show;
        /// <summary>
        /// 是否启用减免包房费?
        /// </summary>
        public static string i_start_reduced_room_money;
        /// <summary>
        /// 包房费减免类型
        /// </summary>
        public static string i_room_money_reduced_type;
        /// <summary>
        /// 账单消费条件
        /// </summary>
        public static string i_room_money_consumption_money = "0";
        /// <summary>
        /// 包房费减免类型
        /// </summary>
        public static string v_reduction_room_money_type_show;
        #endregion

        /// <summary>
        /// 打印成功提示
        /// </summary>
        public static string i_derate_server;

        #region 二维码图片
        /// <summary>
        /// ImageSource derives from Freezable. An unfrozen instance can be used only on the thread
        /// that created it, so an image stored here should be created on the UI thread or frozen
        /// first. The field starts as null, which any binding or drawing code must allow for.
        /// </summary>
        public static ImageSource CurrentBillsORCodeImage;
        /// <summary>
        /// Separate from CurrentBillsORCodeImage, so assigning one leaves the other unchanged. Both
        /// hold references, so one frozen instance may be shown by several controls at once.
        /// </summary>
        public static ImageSource CurrentGateORCodeImage;
        #endregion

        #region 交班打印金额项
        /// <summary>
        /// Named as an index. A stored value stays meaningful only while the list it indexes keeps
        /// its order, so inserting an entry in that list shifts what old values select.
        /// </summary>
        public static string i_print_page_size_index;
        /// <summary>
        /// The eleven money switches that follow are grouped by their region as handover print
        /// amount items. Each is an independent field and null until assigned.
        /// </summary>
        public static string i_money_xiaofei_check;
        public static string i_money_zhekou_check;
        public static string i_money_zengsong_check;
        public static string i_money_moling_check;
        public static string i_money_youhui_check;
        public static string i_money_paodan_check;
        public static string i_money_shishou_check;
        public static string i_money_tuicai_check;
        /// <summary>
        /// Two member-related amount switches with similar names, stored separately so either line
        /// can be printed alone.
        /// </summary>
        public static string i_money_huiyuan_chongzhi_check;
        public static string i_money_huiyuan_shichong_check;
        /// <summary>
        /// The last of the amount switches. Like the others it is checked on its own, with no total
        /// or dependency computed here.
        /// </summary>
        public static string i_money_sum_xianjin_check;
        #endregion

        #region 新班　交班新增字段
        /// <summary>
        /// 启用自动日报表对象更新
        /// </summary>
        public static string i_jiaoban_auto_day_report;
        /// <summary>
        /// 启用强制交班开关
        /// </summary>
        public static string i_qiangzhi_jiaoban;
        /// <summary>
        /// 显示会员账户按会员类型统计
        /// </summary>
        public static string i_jiaoban_show_member_by_memberType;

        /// <summary>
        /// A handover switch without a doc comment, declared among documented ones. It has the same
        /// string form and null default.
        /// </summary>
        public static string i_jiaoban_show_yj_total_money;
        /// <summary>
        /// 按项目类型完成大类统计餐饮一栏
        /// </summary>
        public static string i_jiaoban_show_item_type;
        /// <summary>
        /// 显示多种付款组合枚举进日报表对象
        /// </summary>
        public static string i_jiaoban_show_pay_combined;
        /// <summary>
        /// 显示会员账户充值
        /// </summary>
        public static string i_jiaoban_show_shift_chage_time;
        /// <summary>
        /// 打印重开统计
        /// </summary>
        public static string i_jiaoban_show_shift_reChage_time;
        /// <summary>
        /// 开关显示考勤数据
        /// </summary>
        public static string i_jiaoban_show_shift_KC_time;
        /// <summary>
        /// 按每个手牌分开统计各项参数
        /// </summary>
        public static string i_jiaoban_show_shift_handStatistical;

        /// <summary>
        /// 显示实收现金，实收欠次
        /// </summary>
        public static string i_jiaoban_show_shift_ss_xs;
        /// <summary>
        /// 显示截止交接班日期点前还有多少账单尚未结算
        /// </summary>
        public static string i_jiaoban_show_not_checkout_money;
        #endregion

        #region 购物车参数
        /// <summary>
        /// 商品超时时间
        /// </summary>
        public static string i_mr_jm_hand_mp;
        #endregion
        #region 大堂多张台账
        /// <summary>
        /// 允许多张台账
        /// </summary>
        public static string i_allow_multiple_tables;
        #endregion

        #region 启用选择数据库交互界面

        /// <summary>
        /// Its name refers to database selection. As an on/off value it reads as off under an ==
        /// comparison with "1" until something assigns it.
        /// </summary>
        public static string i_show_choice_database;
        #endregion

        #region 打印参数
        /// <summary>
        /// Each print job below is described by several loose fields, such as a switch, a printer
        /// name in a str-prefixed field, a format and a count. They are not grouped into an object,
        /// so a caller must read them as a set and update them together to avoid a mismatched
        /// combination.
        /// </summary>
        public static string i_print_line_up;
        /// <summary>
        /// Printer names are plain text. A name that no longer matches an installed printer is not
        /// detected here, only when printing is attempted.
        /// </summary>
        public static string strLineUpPrintName;
        public static string i_PrintLineUpformat;
        /// <summary>
        /// A count kept as text. Nothing here restricts its range, so a reader converting it must
        /// decide what null, "0" or a negative number means.
        /// </summary>
        public static string i_bills_print_count;
        public static string i_bealone_bills_print;
        public static string i_clock_bill_print;
        /// <summary>
        /// A general printer name and format pair, separate from the per-job fields around it. Jobs
        /// with their own name field do not fall back to it unless the reader does so.
        /// </summary>
        public static string strPrintName;
        public static string i_Printformat;
        public static string i_totalDocumentsPrint;
        /// <summary>
        /// The back-item job has its own switch, printer name, an extra field and a page count in
        /// i_back_item_print_page_count, independent of the general print settings.
        /// </summary>
        public static string i_back_item_print;
        public static string strBackItemPrintName;
        public static string i_BackItemCasher;
        public static string i_back_item_print_page_count;
        /// <summary>
        /// The project-type print switch comes with a stored type selection in
        /// v_order_print_item_type_show, and the tui variants form a second, independent pair.
        /// </summary>
        public static string i_project_type_print;
        public static string i_alone_print_work_order;
        /// <summary>
        /// The selected types are held in one string, so the list format is shared knowledge
        /// between the writer and the print code.
        /// </summary>
        public static string v_order_print_item_type_show;
        public static string i_project_type_tui_print;
        public static string v_order_print_tui_item_type_show;
        public static string i_alone_print_ticket;
        public static string i_consumption_area_print;
        /// <summary>
        /// A voice type selection stored beside the print settings. It is a string like the others
        /// and is parsed by whoever uses it.
        /// </summary>
        public static string v_item_type_voice;
        /// <summary>
        /// A reception-bill printer name and format pair with its own values.
        /// </summary>
        public static string strReceptionBillsPrintName;
        public static string i_ReceptionBillsPrintFormat;
        public static string i_pai_zhong_pring;
        /// <summary>
        /// A further trio of name, format and count, separate from strPrintName and i_Printformat
        /// above, so both sets coexist and can disagree.
        /// </summary>
        public static string v_print_name;
        public static string i_print_format;
        public static string i_print_count;
        #endregion

        #region 下一档响铃时间设定

        #region 下一档打铃打印账单模板

        /// <summary>
        /// 下一档打印账单
        /// </summary>
        public static string i_cbNextBellPrintBill;

        /// <summary>
        /// 下一档打印赠送数量量
        /// </summary>
        public static string i_NextBell_print_count;

        /// <summary>
        /// 下一档打印机指定打印机
        /// </summary>
        public static string strNextBellPrintName;
        /// <summary>
        ///打印模板类型
        /// </summary>
        public static string i_PrintformatType;
        #endregion

        #endregion
        #region 手牌房小票打印

        /// <summary>
        /// 所有班次指定打印上下钟小票
        /// </summary>
        public static string i_all_emp_print_The_clock_bills;

        /// <summary>
        /// 手电筒小票打印机名称
        /// </summary>
        public static string v_beonthescenehand_printer_name;

        /// <summary>
        /// 指定手电筒小票打印机页数
        /// </summary>
        public static string i_beonthescenehand_receipt_page_index;
        #endregion

        #region 入住、上钟、取鞋及交班打印
        /// <summary>
        /// Check-in, up-clock, take-shoe and shift-over printing each get a copy count, a printer
        /// name and a format field, and all but shift-over also have a switch. Every field is set
        /// independently.
        /// </summary>
        public static string i_check_in_print_bill;
        public static string i_checkin_printpage_count;
        public static string i_check_in_format;
        public static string v_check_in_Name;
        /// <summary>
        /// The up-clock group uses a str-prefixed printer name and an i_ format type, and its
        /// values are stored apart from the next-bell group above.
        /// </summary>
        public static string i_cbUpClockPrintBill;
        public static string i_Up_clock_print_count;
        public static string strUpClockPrintName;
        public static string i_UpClockPrintformatType;
        /// <summary>
        /// The take-shoe group mirrors the up-clock group with its own switch, count, printer name
        /// and format type.
        /// </summary>
        public static string i_cbTakeShoePrintBill;
        public static string i_take_shoe_print_count;
        public static string strTakeShoePrintName;
        public static string i_TakeShoePrintformatType;
        /// <summary>
        /// The shift-over job has a count, printer name and format type but no enable field of its
        /// own here.
        /// </summary>
        public static string i_ShiftOver_print_count;
        public static string strShiftOverPrintName;
        public static string i_ShiftOver_PrintformatType;
        /// <summary>
        /// Ticket printing keeps its name and type in two plain fields, without the count or switch
        /// found in the other groups.
        /// </summary>
        public static string ticket_print_name;
        public static string ticket_print_type;
        /// <summary>
        /// Separate from i_bills_print_count declared earlier. Despite the similar names, the two
        /// fields can hold different values.
        /// </summary>
        public static string i_bills_print_amount;
        /// <summary>
        /// A run of on/off print switches. Each is checked by its own reader and none implies
        /// another.
        /// </summary>
        public static string i_pay_bills_print;
        public static string i_HandDeposit_Print;
        public static string i_TakeShoes_Print;
        /// <summary>
        /// The merged take-shoe switch is a separate field from i_TakeShoes_Print, so both can be
        /// on at once.
        /// </summary>
        public static string i_MergeTakeShoes_Print;
        public static string i_KeepHand_Print;
        /// <summary>
        /// The last two hand-print switches. Like every field in the class they are null until
        /// assigned.
        /// </summary>
        public static string i_plan_print_hand_noshow_name;
        public static string i_plan_print_hand_no;
        #endregion
    }
}
