// Names of the front-desk, member and staff settings the print managers read, and the item type
// codes they compare with. Each key carries its own name as its text; the marks and the date
// format are the forms the bill lists show.
namespace VallaNia.Common
{
    /// <summary>
    /// 账单打印参数
    /// </summary>
    public static class SystemParameter
    {
        public const string PlaceType_CBill = "PlaceType_CBill";
        public const string SetName_BiaoTiDaXiao = "SetName_BiaoTiDaXiao";
        public const string SetName_CunDanFenXiangXiWeiZhi = "SetName_CunDanFenXiangXiWeiZhi";
        public const string SetName_DayinZidingyixinxidaxiao = "SetName_DayinZidingyixinxidaxiao";
        public const string SetName_DingDanLilTongHuaDaXiao = "SetName_DingDanLilTongHuaDaXiao";
        public const string SetName_DuoZhongBillModel = "SetName_DuoZhongBillModel";
        public const string SetName_HuanYingYu = "SetName_HuanYingYu";
        public const string SetName_HuiYuanXinXiXianShi = "SetName_HuiYuanXinXiXianShi";
        public const string SetName_JiChuXinXiDaXiao = "SetName_JiChuXinXiDaXiao";
        public const string SetName_KaiShiJieZhangHeBing = "SetName_KaiShiJieZhangHeBing";
        public const string SetName_XianShiBenSTuiCaiJinE = "SetName_XianShiBenSTuiCaiJinE";
        public const string SetName_XianShiTingYongWeiSh = "SetName_XianShiTingYongWeiSh";
        /// <summary>退菜标记，加在商品名前</summary>
        public const string ShowTuiCaiMark = "[退]";
        /// <summary>违规标记，加在商品名前</summary>
        public const string ShowWeiguiMark = "[违规]";
        /// <summary>账单备注中会员培训信息的起始标记</summary>
        public const string ShowMemberTrainMark = "[培训]";
    }

    public static class SystemPrameter
    {
        public const string DateFormatFull = "yyyy-MM-dd HH:mm:ss";
    }

    public static class MemSystemParameter
    {
        public const string ParameterName_CardNoIsStart = "ParameterName_CardNoIsStart";
    }

    public static class ZenrarenBazhongxintongParameterString
    {
        public const string systemParamBillCodeImgPath = "systemParamBillCodeImgPath";
        public const string systemParamBillCodeAppImgPath = "systemParamBillCodeAppImgPath";
    }

    /// <summary>
    /// 员工提成参数
    /// </summary>
    public static class static_empParamBean
    {
        public const string MEMBER_COMMISSION = "MEMBER_COMMISSION";
        public const string GUEST_COMMISSION = "GUEST_COMMISSION";
        public const string ENABLED_STAFF_OR_DUTY_COMMISSION = "ENABLED_STAFF_OR_DUTY_COMMISSION";
    }

    /// <summary>
    /// 退单打印参数
    /// </summary>
    public static class ParamNameConfig
    {
        public const string BackItemDevice = "BackItemDevice";
        public const string BackItemIsStys = "BackItemIsStys";
        public const string BackItemPrintCount = "BackItemPrintCount";
        public const string BackItemPrintPaperSize = "BackItemPrintPaperSize";
    }

    public static class ParamSetNameConfig
    {
        public const string WebBillsORCodePathName = "WebBillsORCodePathName";
    }

    /// <summary>
    /// 转让单打印参数
    /// </summary>
    public static class Param_VallaNia
    {
        public const string k_AccordingPrintsTypesRemark = "k_AccordingPrintsTypesRemark";
        public const string k_AccordingToType = "k_AccordingToType";
        public const string k_EmpPerformanceGroup = "k_EmpPerformanceGroup";
        public const string k_EmpPerformanceShow = "k_EmpPerformanceShow";
        public const string k_IsShowEmpPerformance = "k_IsShowEmpPerformance";
        public const string k_IsShowNoGiftPrintsRemark = "k_IsShowNoGiftPrintsRemark";
        public const string k_IsShowPrintsAccordingTypes = "k_IsShowPrintsAccordingTypes";
        public const string k_OrCodeImageUrl = "k_OrCodeImageUrl";
    }

    /// <summary>
    /// 门票打印参数
    /// </summary>
    public static class ParamItemInfo
    {
        public const string ITEM_MAIN_TICKET_INFO_PRINT_NUMBER = "ITEM_MAIN_TICKET_INFO_PRINT_NUMBER";
        public const string ITEM_MAIN_TICKET_INFO_PRINT_SIZE = "ITEM_MAIN_TICKET_INFO_PRINT_SIZE";
    }

    /// <summary>
    /// 消费项类别 (bill_prestore_item.i_item_list_type)
    /// </summary>
    public static class FinanceItemListTypes
    {
        public const string Material = "Material";
        public const string VipRecharge = "VipRecharge";
        public const string VipRenew = "VipRenew";
    }

    public static class IdentificationType
    {
        public const string OTHERRECORDS_ITEM_DAYITEM = "OTHERRECORDS_ITEM_DAYITEM";
        public const string OTHERRECORDS_ITEM_KJZF_0 = "OTHERRECORDS_ITEM_KJZF_0";
    }

    public static class ServiceItemConst
    {
        public const string FU_WU_XIANG_MU = "FU_WU_XIANG_MU";
    }

    /// <summary>
    /// 门票支付方式 (ticket_infor_surface.i_payment_type): 0 现金, 1 支付宝, 2 微信, 3 刷卡, 4 挂账
    /// </summary>
    public enum EPaymentType
    {
        Cash = 0,
        Alipay = 1,
        WechatPay = 2,
        UnionPay = 3,
        collect = 4,

        // 本版本的支付方式不使用以下种类，取值在以上种类之后
        储值支付 = 5,
        微信或支付宝 = 6,
        扫码支付 = 7
    }
}

namespace VallaNia.Common
{
    /// <summary>
    /// 服务商联（送钟单）打印参数
    /// </summary>
    public static class ParameterValue
    {
        public const string member_no_ishide_key = "member_no_ishide_key";
        public const string bill_jifen_is_print_key = "bill_jifen_is_print_key";
        public const string bill_yue_leiji_is_print_key = "bill_yue_leiji_is_print_key";
        public const string bill_yue_xianshn_is_print_key = "bill_yue_xianshn_is_print_key";
        public const string bill_suodingjf_is_print_key = "bill_suodingjf_is_print_key";
        public const string bill_print_company_addr_is_allow = "bill_print_company_addr_is_allow";
        public const string bill_print_company_phone_is_allow = "bill_print_company_phone_is_allow";
    }
}

namespace VallaNia.Common
{
    /// <summary>
    /// 参数设置表中的参数名
    /// </summary>
    public static class db
    {
        public static class db_param_setting_info
        {
            public static class SETTING
            {
                public const string PASSAGRE_ROOM_WHETHER_JOIN_TICKETS = "PASSAGRE_ROOM_WHETHER_JOIN_TICKETS";
                public const string DISPLAYED_WHETHER_PRICE_INCLUDES_DISCOUNT = "DISPLAYED_WHETHER_PRICE_INCLUDES_DISCOUNT";
            }
        }

        public static class db_base_bidding_price_param_setting_info
        {
            public static class SETTING
            {
                public const string SettingHandNoNotInGiven = "SettingHandNoNotInGiven";
            }
        }
    }
}
