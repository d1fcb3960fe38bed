/*
 * Declares the front-office parameter store of the partial class FrontOfficeParameterSetting as a
 * flat set of public static string fields, grouped into regions by feature such as printing, the
 * customer display, the pricing scale, shift handover, the cash drawer and bill layout. The file
 * holds declarations only, and every field starts as null until some code assigns it. Because the
 * fields are static, each one is a single slot shared by the whole process. Because they are
 * strings, any flag, count, index, size or margin stored in them has to be converted by the code
 * that reads it.
 */
namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 前台参数设置类
    /// </summary>
    public partial class FrontOfficeParameterSetting
    {
        #region --参数保存区
        #region --0.系统服务参数
        /// <summary>
        /// 配置支付方式二维码地址
        /// </summary>
        public static string v_pay_mode_alipay_or_code_path = null;


        /// <summary>
        /// 转账方式二维码地址
        /// </summary>
        public static string v_pay_mode_wechat_or_code_path = null;

        /// <summary>
        /// 执行服务状态
        /// </summary>
        public static string i_staff_autosort_staff_state = null;

        /// <summary>
        /// 客显服务  显示时长间隔参数
        /// </summary>
        public static string i_decimal_screen_show_time_interval = null;

        /// <summary>
        ///客显服务  切换到广告宣传时间参数
        /// </summary>
        public static string i_decimal_screen_switch_to_ads_interval = null;

        /// <summary>
        /// 分辨率比例
        /// </summary>
        public static string v_decimal_screen_resolution_ratio = null;

        /// <summary>
        /// 客显是否使用
        /// </summary>
        public static string i_decimal_screen_enable = null;

        /// <summary>
        /// This field has no summary and sits between the display enable flag and the test-display
        /// flag. Like its neighbours it is a plain string, so a model choice kept here is text, and
        /// a caller comparing it with ordinary string equality must match the stored characters
        /// exactly, including case and spacing.
        /// </summary>
        public static string i_decimal_screen_model = null;

        /// <summary>
        /// A reader that checks this as a switch with a comparison such as value == "1" gets false
        /// while the field is still null. For that kind of test the unassigned state acts as
        /// switched off and does not throw.
        /// </summary>
        public static string i_decimal_screen_test_show_model_enable = null;

        /// <summary>
        /// 客显服务  货架商品的展示图片的路径
        /// </summary>
        public static string v_decimal_screen_show_dishes_picture_path = null;

        /// <summary>
        /// 计价工具  计价工具是否启用参数
        /// </summary>
        public static string i_price_computing_instrument_enable = null;

        /// <summary>
        /// This field sits between the scale enable flag and the delay setting and has no summary.
        /// If a caller turns it into a number with int.Parse before it has been assigned, the null
        /// value makes the call throw ArgumentNullException. int.TryParse instead returns false and
        /// gives 0.
        /// </summary>
        public static string i_price_computing_automatic_weight = null;

        /// <summary>
        /// 计价工具  是否单独称重时间
        /// </summary>
        public static string i_automatic_weight_delay_second = null;

        /// <summary>
        /// 计价工具  称重的单位
        /// </summary>
        public static string i_price_computing_weighing_unit_jin_enable = null;

        /// <summary>
        /// 计价工具  小数点后移参数
        /// </summary>
        public static string i_price_computing_decimal_shift_index = null;

        /// <summary>
        /// This field starts the group of show-choice strings together with the two documented
        /// fields below it. Nothing in this file ties them together, so setting one neither sets
        /// nor clears the others.
        /// </summary>
        public static string v_select_room_type_show = null;

        /// <summary>
        /// 显示房台
        /// </summary>
        public static string v_select_dep_show = null;

        /// <summary>
        /// 显示手牌
        /// </summary>
        public static string v_select_hand_type_show = null;

        #region --临时打印机参数
        /// <summary>
        /// 打印机机型 index
        /// </summary>
        public static string i_machine_model_index = null;

        /// <summary>
        /// 打印机连接口 -- 选择
        /// </summary>
        public static string i_machine_port_index = null;

        /// <summary>
        /// 打印机波特率
        /// </summary>
        public static string i_machine_baud_rate_index = null;

        /// <summary>
        /// 打印机校验位
        /// </summary>
        public static string i_machine_check_bits_index = null;

        /// <summary>
        /// 打印机数据位
        /// </summary>
        public static string i_machine_data_bits_index = null;

        /// <summary>
        /// 打印机停止位
        /// </summary>
        public static string i_machine_stop_bits_index = null;

        /// <summary>
        /// Tcp Server 打印机端口号
        /// </summary>
        public static string v_ltpport_name = null;
        /// <summary>
        /// 打印机数量
        /// </summary>
        public static string i_print_count = null;

        /// <summary>
        /// 打印机品牌
        /// </summary>
        public static string i_printer_brand = null;
        #endregion

        #region --计数传感器设置参数
        /// <summary>
        /// 计数传感器是否开启参数
        /// </summary>
        public static string i_machine_cache_index = null;
        #endregion

        #region --电视屏显示
        /// <summary>
        /// 订单完成上传队列
        /// </summary>
        public static string i_order_completion_queue = null;

        /// <summary>
        /// 输出显示电视屏的方法
        /// </summary>
        public static string i_printer_name = null;
        #endregion


        #region --房海报限制参数
        /// <summary>
        /// --前台海报限制参数
        /// </summary>
        public static string i_front_window_max = null;

        /// <summary>
        /// --台位海报限制参数
        /// </summary>
        public static string i_front_view_max = null;
        #endregion


        #region --ios打印信息下载
        /// <summary>
        /// 接待单打印的格式 1,花布，2纸质打印
        /// </summary>
        public static string i_ReceptionBillsPrintFormat = null;

        /// <summary>
        /// 接待单打印机机型
        /// </summary>
        public static string strReceptionBillsPrintName = null;


        /// <summary>
        /// 交班小票打印格式（ 1，花布回单打印，2纸质打印）
        /// </summary>
        public static string i_ShiftOver_PrintformatType = null;

        /// <summary>
        /// 下单打印格式0，花布，1纸质
        /// </summary>
        public static string i_PrintformatType = null;

        /// <summary>
        /// 餐饮下单打印格式
        /// </summary>
        public static string i_PrintLineUpformat = null;

        /// <summary>
        /// 字体大小
        /// </summary>
        public static string i_Printformat = null;
        /// <summary>
        /// 用户下载的打印机
        /// </summary>
        public static string strPrintName = null;

        /// <summary>
        /// 营业统计退菜打印格式
        /// </summary>
        public static string i_BackItemCasher = null;
        #endregion

        #region ---打印小票的相关参数
        /// <summary>
        /// 家庭办理流水项目名
        /// </summary>
        public static string v_check_in_Name = null;

        /// <summary>
        /// 打印预下单手牌
        /// </summary>
        public static string i_cbUpClockPrintBill = null;
        /// <summary>
        /// 交班小票打印机
        /// </summary>
        public static string strShiftOverPrintName = null;

        /// <summary>
        /// 家庭办理流水打印开关
        /// </summary>
        public static string i_check_in_format = null;

        /// <summary>
        /// 交班小票打印张数
        /// </summary>
        public static string i_ShiftOver_print_count = null;

        /// <summary>
        /// 打印挂操手牌上钟单次打印张数
        /// </summary>
        public static string i_Up_clock_print_count = null;
        /// <summary>
        /// 捡牌单打印张数
        /// </summary>
        public static string i_take_shoe_print_count = null;

        /// <summary>
        /// 是否打印操作时间
        /// </summary>
        public static string i_print_billing_time = null;
        /// <summary>
        ///  是否打印操作操作员编号
        /// </summary>
        public static string i_print_billing_operator = null;
        /// <summary>
        /// 是否打印收银员编号
        /// </summary>
        public static string i_print_billing_cashier = null;
        /// <summary>
        /// 打印预上钟机型
        /// </summary>
        public static string i_UpClockPrintformatType = null;
        /// <summary>
        /// 是否支持呼叫房台打印牌子 0 支持1不支持
        /// </summary>
        public static string i_order_call_hand = null;
        /// <summary>
        /// 下挂小票打印格式
        /// </summary>
        public static string i_NextBell_print_count = null;

        /// <summary>
        /// This field in the receipt group has no summary. Because it is public and not readonly,
        /// any code that can see the class may overwrite it at any time, and later readers see only
        /// the latest value.
        /// </summary>
        public static string i_all_emp_print_The_clock_bills = null;

        /// <summary>
        /// 来店客户
        /// </summary>
        public static string i_new_or_old_Order = null;

        /// <summary>
        /// 预约客户
        /// </summary>
        public static string i_enable_appointment_select_salesman = null;

        /// <summary>
        /// 回店客户
        /// </summary>
        public static string i_new_or_old_hall_bealone_interface = null;
        #endregion

        #region ---办理流水附加功能
        /// <summary>
        /// 办理流水中牌功能
        /// </summary>
        public static string i_pai_zhong_pring = null;

        /// <summary>
        /// 换牌功能打印
        /// </summary>
        public static string i_confirm_hand_infor = null;

        /// <summary>
        /// 开始下抵用券--应用
        /// </summary>
        public static string i_start_reduced_Tickets_item = null;

        /// <summary>
        /// This field has no summary. As a static field of a partial class it is the same storage
        /// for every file that declares part of FrontOfficeParameterSetting; it is not a copy kept
        /// per form or per instance.
        /// </summary>
        public static string i_check_out_cash_pledge_show = null;

        /// <summary>
        /// 下抵冲券的application
        /// </summary>
        public static string i_start_reduced_room_money = null;

        /// <summary>
        /// 时钟器打印机型
        /// </summary>
        public static string strNextBellPrintName = null;
        #endregion

        #region ---打印output的打印机型号
        /// <summary>
        /// 上钟单打印
        /// </summary>
        public static string i_clock_bill_print = null;

        /// <summary>
        /// 捡牌小票打印机
        /// </summary>
        public static string strTakeShoePrintName = null;

        /// <summary>
        /// 辅单打印
        /// </summary>
        public static string i_takeshoe_print_hand_name = null;

        /// <summary>
        /// 上牌功能
        /// </summary>
        public static string i_takeshoe_print_hand_no = null;

        /// <summary>
        /// 辅助打印商品名称
        /// </summary>
        public static string i_takeshoe_print_bill_no = null;

        /// <summary>
        /// 辅助打印操作人
        /// </summary>
        public static string i_takeshoe_print_operation = null;

        /// <summary>
        /// This print-number field has no summary. A similar name without the _zf ending,
        /// i_print_number_info_type, is declared in the ticket group further down. The two are
        /// separate fields, so writing one leaves the other unchanged.
        /// </summary>
        public static string i_print_number_info_type_zf = null;

        /// <summary>
        /// 支付小票打印机型
        /// </summary>
        public static string i_pay_bills_print = null;

        /// <summary>
        /// 换牌打印机型
        /// </summary>
        public static string i_MergeTakeShoes_Print = null;


        /// <summary>
        /// 预付款小票打印
        /// </summary>
        public static string i_HandDeposit_Print = null;

        /// <summary>
        /// 小票打印机型1热敏2喷墨
        /// </summary>
        public static string ticket_print_name = null;

        /// <summary>
        ///小票打印的类型 不打印  出票机 客显 解码 
        /// </summary>
        public static string ticket_print_type = null;

        /// <summary>
        /// 支付小票打印电脑默认页面
        /// </summary>
        public static string v_pay_bills_page_or_code_path = null;
        /// <summary>
        /// This field has no summary and is placed between the computer and phone page paths. A
        /// field with a similar name, i_pay_bills_page, appears in the payment page group below,
        /// and the two are independent strings.
        /// </summary>
        public static string i_app_pay_bills_page = null;

        /// <summary>
        /// 支付小票手机默认页面
        /// </summary>
        public static string v_app_pay_bills_page_or_code_path = null;

        /// <summary>
        /// 检牌方式0格式化1花布
        /// </summary>
        public static string i_TakeShoePrintformatType = null;
        /// <summary>
        /// 退菜小票打印机
        /// </summary>
        public static string strBackItemPrintName = null;
        /// <summary>
        /// 退菜打印模板
        /// </summary>
        public static string i_back_item_print = null;

        /// <summary>
        /// 下单小票打印机
        /// </summary>
        public static string strLineUpPrintName = null;

        /// <summary>
        /// 预下单手牌不选钟不打印
        /// </summary>
        public static string i_cbNextBellPrintBill = null;
        #endregion

        #region ---交班部分
        /// <summary>
        /// 交班显示手牌流水统计
        /// </summary>
        public static string i_jiaoban_show_shift_handStatistical = null;

        /// <summary>
        /// 交班显示商品类型
        /// </summary>
        public static string v_select_Items_type_show = null;

        /// <summary>
        /// This height value in the shift group has no summary and is stored as text, so any layout
        /// use needs a numeric conversion first. int.Parse throws ArgumentNullException for null,
        /// FormatException for an empty string, and gives 40 for "40".
        /// </summary>
        public static string i_item_show_height = null;

        /// <summary>
        /// 交班默认分数取值
        /// </summary>
        public static string i_default_portion_check = null;

        /// <summary>
        /// 交班显示会员充值分数
        /// </summary>
        public static string i_money_huiyuan_chongzhi_check = null;

        /// <summary>
        /// 交班显示预收款
        /// </summary>
        public static string i_money_paodan_check = null;
        #endregion
        #region --单商品营收相关参数
        /// <summary>
        /// 单商品营收开始统计时间
        /// </summary>
        public static string i_item_sales_start_time = null;

        /// <summary>
        /// 单商品营收结束统计时间
        /// </summary>
        public static string i_item_sales_end_time = null;

        /// <summary>
        /// 单商品营收统计
        /// </summary>
        public static string i_item_sales_total = null;

        /// <summary>
        /// 单商品营收统计商品金额
        /// </summary>
        public static string i_item_sales_total_money = null;

        /// <summary>
        /// 打印时间
        /// </summary>
        public static string i_item_sales_print_time = null;

        /// <summary>
        /// 售点
        /// </summary>
        public static string i_item_sales_print_SR = null;

        /// <summary>
        /// 打印人员姓名
        /// </summary>
        public static string i_item_sales_staff_name = null;

        /// <summary>
        /// 单商品营收统计优惠金额
        /// </summary>
        public static string i_item_sales_total_yhMoney = null;

        /// <summary>
        /// 打印单据
        /// </summary>
        public static string i_item_sales_print_DJ = null;

        /// <summary>
        /// 单商品营收统计年月
        /// </summary>
        public static string i_item_sales_print_YM = null;

        /// <summary>
        /// 账单打印工号
        /// </summary>
        public static string i_bills_print_server = null;

        /// <summary>
        /// 账单打印姓名
        /// </summary>
        public static string i_bills_print_server_name = null;

        /// <summary>
        /// 账单打印金额数
        /// </summary>
        public static string i_bills_print_totalmoney = null;

        /// <summary>
        /// 账单打印门店地址
        /// </summary>
        public static string i_bills_print_shopaddr = null;

        /// <summary>
        /// 账单打印门店名
        /// </summary>
        public static string i_bills_print_shoptel = null;
        #endregion

        #region ---包厢管理参数
        /// <summary>
        /// 开台是否按单客人开台
        /// </summary>
        public static string i_open_hand_Single_Point = null;
        #endregion
        #region ---管理主界面右侧面板显示状态
        /// <summary>
        /// Neither field in this region has a summary. Each is an independent string, so the panel
        /// state and the consumption-info state can be set separately.
        /// </summary>
        public static string i_staff_panel_show = null;

        /// <summary>
        /// If a reader tests this with string.IsNullOrEmpty, it treats null and an empty string the
        /// same way, so neither counts as a set value.
        /// </summary>
        public static string i_hide_consum_Infor = null;
        #endregion
        #region --扬声器播报参数
        /// <summary>
        /// 逐单扬声器语音播报
        /// </summary>
        public static string i_voice_item = null;

        /// <summary>
        /// 扬声器语音播报接待客户次数
        /// </summary>
        public static string i_voice_times = null;


        /// <summary>
        /// 档位  微小：ExtrasmallIcons， 小: MinIcon，标准：MidIcon，大：IconMax
        /// </summary>
        public static string i_voice_item_type = null;

        /// <summary>
        /// 是否播报房台名称编号
        /// </summary>
        public static string i_voice_room_name_no = null;
        #endregion
        #region --读卡参数
        /// <summary>
        /// 身份证上读卡参数
        /// </summary>
        public static string i_read_hand_ins = null;
        #endregion

        #region ---计钟表配置参数
        /// <summary>
        /// --计钟表面板客人类型字段
        /// </summary>
        public static string i_guest_show_type_index = null;

        /// <summary>
        /// 计钟表面板显示字段名称
        /// </summary>
        public static string i_guest_show_dispiay_type = null;

        /// <summary>
        /// 计钟表 面版显示客户端口
        /// </summary>
        public static string i_guest_show_port_index = null;

        /// <summary>
        /// 计钟表面板 显示价格
        /// </summary>
        public static string i_guest_show_dispiay_price = null;

        /// <summary>
        /// 计钟表面板 波特率参数
        /// </summary>
        public static string i_guest_show_baud_rate = null;
        #endregion

        #region --顶部状态栏参数
        /// <summary>
        /// 隐藏顶部状态栏
        /// </summary>
        public static string i_show_bottom_statues = null;
        #endregion
        #endregion

        #region -- 权限
        /// <summary>
        /// --交班权限
        /// </summary>
        public static string i_show_jia_ban = null;
        #endregion
        #region ---自助订座相关参数
        /// <summary>
        /// 是否开启自主 登录 功能
        /// </summary>
        public static string i_enable_hand_open_room = null;

        /// <summary>
        /// 是否设置 设置过期时间参数
        /// </summary>
        public static string i_uclock_order = null;

        /// <summary>
        /// 自主订座 应急系统
        /// </summary>
        public static string i_leave_after_transfer = null;
        #endregion

        #region ---判断是否允许多个手牌使用统一的一个房台参数名
        /// <summary>
        /// 允许多个开同一个房台
        /// </summary>
        public static string i_allow_multiple_tables = null;
        #endregion

        #region ---IC读卡相关参数
        /// <summary>
        /// IC读卡开关参数
        /// </summary>
        public static string i_iccard_read_auto = null;
        #endregion

        #region --自主操作台
        /// <summary>
        /// This is the only field in its region and it has no summary. Like every field here it is
        /// a string, whatever its i_ prefix.
        /// </summary>
        public static string i_hand_open_self_motion_deal_smart_lock = null;
        #endregion

        #region --账单打印参数
        /// <summary>
        /// This line opens the bill-printing group, a run of fields without summaries that ends
        /// with the margin settings. The documented bill fields in the single-item revenue group
        /// above, such as i_bills_print_server and i_bills_print_shoptel, use the same naming but
        /// are declared separately.
        /// </summary>
        public static string i_bills_print_count = null;
        /// <summary>
        /// Count and amount are two separate fields. A reader that needs both must read each one,
        /// and either can still be null after the other has been set.
        /// </summary>
        public static string i_bills_print_amount = null;
        public static string i_bills_print_remaining_server = null;
        public static string i_bills_print_conExpenses = null;
        public static string i_bills_print_lastmoney = null;
        public static string i_bills_print_serviceCharge = null;
        public static string i_bills_print_plMoney = null;
        public static string i_bills_print_qcMoney = null;
        public static string i_bills_print_dxcMoney = null;
        public static string i_bills_print_room_gd_Money = null;
        public static string i_bills_print_roomCharge = null;
        public static string i_bills_print_jifen = null;
        public static string i_bills_print_totajifen = null;
        public static string i_bills_print_handno = null;
        public static string i_bills_print_handname = null;
        public static string i_bills_print_roomname = null;
        public static string i_bills_print_membertype = null;
        public static string i_bills_print_member_coupon = null;
        public static string i_bills_print_memberDiscount = null;
        /// <summary>
        /// Unlike most of its neighbours this field uses a v_ prefix, but its declared type is the
        /// same string. The compiler attaches no check to the prefix.
        /// </summary>
        public static string v_bills_print_welcome = null;
        public static string i_bill_print_item_remake = null;
        public static string i_bill_print_ladderplayer = null;
        public static string i_bill_print_openTableTime = null;
        public static string i_bill_print_consumptionTime = null;
        public static string i_bill_print_groupNumber = null;
        public static string i_bill_print_returnItem = null;
        public static string i_bill_print_package_item = null;
        /// <summary>
        /// The size settings start here and continue in the v_print_*_size fields below. Any
        /// numeric use is left to the code that reads them; for example, int.Parse turns "12" into
        /// 12 and throws on null.
        /// </summary>
        public static string i_bill_print_default_info_size = null;
        public static string i_bill_print_contain_title = null;
        public static string i_bill_print_contain_title_branch = null;
        public static string v_print_base_size = null;
        public static string v_print_order_info_size = null;
        public static string v_print_mem_info_size = null;
        public static string v_print_title_size = null;
        /// <summary>
        /// The three margin fields close the region. As text, a value like "2.5" passed to
        /// float.Parse gives 2.5 under the invariant culture, but it may parse differently, or
        /// fail, under a current culture that uses a comma as the decimal separator.
        /// </summary>
        public static string f_checkout_bills_margin_left = null;
        public static string f_app_checkout_bills_margin_left = null;
        public static string f_bzq_print_margin_left = null;
        #endregion

        #region --小票打印参数
        /// <summary>
        /// This line opens the ticket-printing group. The printer-name fields here and in the
        /// groups above, such as strPrintName, strShiftOverPrintName and strTakeShoePrintName, are
        /// each their own string, so choosing one printer does not fill in the others.
        /// </summary>
        public static string strUpClockPrintName = null;
        public static string i_bealone_bills_print = null;
        public static string i_totalDocumentsPrint = null;
        /// <summary>
        /// This page count for returned items is kept as text, so a reader has to convert it before
        /// using it as a number of copies. With int.Parse, "2" gives 2, while null throws
        /// ArgumentNullException.
        /// </summary>
        public static string i_back_item_print_page_count = null;
        public static string i_print_line_up = null;
        public static string v_print_name = null;
        public static string i_print_format = null;
        public static string i_print_type = null;
        public static string i_print_page_size_index = null;
        /// <summary>
        /// This is the counterpart of i_print_number_info_type_zf in the output printer group
        /// above. Each of the two fields holds its own value.
        /// </summary>
        public static string i_print_number_info_type = null;
        public static string i_alone_print_work_order = null;
        public static string i_alone_print_ticket = null;
        public static string i_consumption_area_print = null;
        public static string i_kitchen_print_status_code = null;
        public static string v_order_print_item_type_show = null;
        public static string v_order_print_tui_item_type_show = null;
        public static string v_item_type_voice = null;
        /// <summary>
        /// i_cbTakeShoePrintBill matches i_cbUpClockPrintBill and i_cbNextBellPrintBill, declared
        /// earlier, in naming, but all three are separate fields that can hold different values.
        /// </summary>
        public static string i_cbTakeShoePrintBill = null;
        public static string i_TakeShoes_Print = null;
        public static string i_KeepHand_Print = null;
        public static string i_check_in_print_bill = null;
        public static string i_checkin_printpage_count = null;
        /// <summary>
        /// This printer-name string sits next to its page index field. The index is a separate
        /// string and can be set without setting the name.
        /// </summary>
        public static string v_beonthescenehand_printer_name = null;
        public static string i_beonthescenehand_receipt_page_index = null;
        public static string i_take_hand_no_print = null;
        public static string i_take_hand_no_print_name = null;
        public static string i_take_hand_no_print_page = null;
        public static string i_take_hand_no_print_amount = null;
        public static string i_take_hand_no_print_merge = null;
        /// <summary>
        /// The serial-number string and its reset setting are separate fields. Nothing in this file
        /// links them, so any resetting of the serial number happens in the code that reads and
        /// writes these values.
        /// </summary>
        public static string v_order_serial_number = null;
        public static string i_serial_number_reset_setting = null;
        #endregion

        #region --手机端打印参数
        /// <summary>
        /// This is the phone-side print group. Its names mirror desktop fields such as
        /// i_pay_bills_print, i_HandDeposit_Print and i_KeepHand_Print with an app_ infix, yet each
        /// is a distinct static field, so desktop and phone values can differ.
        /// </summary>
        public static string i_app_pay_bills_print = null;
        public static string i_app_HandDeposit_Print = null;
        public static string i_app_KeepHand_Print = null;
        public static string i_app_bills_print_amount = null;
        public static string i_app_print_type = null;
        public static string i_app_printer_name = null;
        #endregion

        #region --支付页面参数
        /// <summary>
        /// This is the payment page group; i_pay_bills_page here and i_app_pay_bills_page declared
        /// earlier are separate strings. The template index fields hold text that a caller must
        /// convert before using it as an index.
        /// </summary>
        public static string i_pay_bills_page = null;
        public static string i_pay_bills_page_show_zuofa = null;
        public static string i_pay_bills_page_show_or_code = null;
        public static string i_pay_bills_page_storage_wine = null;
        public static string i_pay_bills_print_template_index = null;
        /// <summary>
        /// Two more pairs follow, each made of a page setting and a template index. The two fields
        /// of each pair can be set independently, and nothing here ties a page setting to its
        /// template index.
        /// </summary>
        public static string i_chuda_page = null;
        public static string i_chuda_page_print_template_index = null;
        public static string i_waisong_page = null;
        public static string i_waisong_bills_print_template_index = null;
        #endregion

        #region --钱箱参数
        /// <summary>
        /// The cash drawer group holds four unrelated strings: port index, command text, driver
        /// flag and driver path. Any consistency between them, such as having a path whenever the
        /// driver flag is set, is not enforced in this file.
        /// </summary>
        public static string i_cashbox_port_index = null;
        public static string v_cashbox_command = null;
        public static string i_local_printer_driver_open_cashbox = null;
        public static string v_cashbox_driver_path_name = null;
        #endregion

        #region --消费单打印参数
        /// <summary>
        /// This group holds per-item switches for the consumption slip. Each of its twelve fields
        /// is read on its own, so a layout built from them can combine them in any way.
        /// </summary>
        public static string i_xf_print_billNo = null;
        public static string i_xf_print_roomNo = null;
        public static string i_xf_print_handNo = null;
        public static string i_xf_print_operator = null;
        public static string i_xf_print_time = null;
        public static string i_xf_print_remarks = null;
        public static string i_xf_print_HandName = null;
        public static string i_xf_print_StaffCommission = null;
        public static string i_xf_print_tel = null;
        public static string i_xf_print_adress = null;
        /// <summary>
        /// The two size fields end the group. Like the bill size fields, they only become numbers
        /// after a reader converts them.
        /// </summary>
        public static string i_xf_print_base_size = null;
        public static string i_xf_print_shop_info_size = null;
        #endregion

        #region --派工单打印参数
        /// <summary>
        /// The work-order group holds two similar sets of names, with emp_print and emp_work
        /// prefixes, for example i_emp_print_billNo and i_emp_work_billNo. Setting a field in one
        /// set does not copy its value to the other.
        /// </summary>
        public static string i_emp_print_billNo = null;
        public static string i_emp_print_roomNo = null;
        public static string i_emp_print_handNo = null;
        public static string i_emp_print_operator = null;
        public static string i_emp_print_time = null;
        public static string i_emp_print_tel = null;
        public static string i_emp_print_adress = null;
        public static string i_emp_print_staff_no = null;
        public static string i_emp_print_staff_name = null;
        public static string i_emp_work_billNo = null;
        public static string i_emp_work_roomNo = null;
        public static string i_emp_work_handNo = null;
        public static string i_emp_work_empName = null;
        public static string i_emp_work_shopTel = null;
        public static string i_emp_work_shopAddress = null;
        public static string i_emp_order_accredit = null;
        #endregion

        #region --交班统计参数
        /// <summary>
        /// This shift statistics group adds to the i_money_*_check fields declared in the shift
        /// region above. All of them are separate flags stored as text, so a value of "1" is a
        /// one-character string until a reader converts or compares it.
        /// </summary>
        public static string i_money_xiaofei_check = null;
        public static string i_money_zhekou_check = null;
        public static string i_money_zengsong_check = null;
        public static string i_money_moling_check = null;
        public static string i_money_youhui_check = null;
        public static string i_money_paodan_shishou_placeholder_unused_guard = null;
        #endregion
        #endregion
    }
}
