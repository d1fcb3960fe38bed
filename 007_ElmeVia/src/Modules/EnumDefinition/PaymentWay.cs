/*
 * Converts payment kinds among three forms: the PaymentType enum numbers, Chinese label constants,
 * and an array of those labels indexed by enum number. Going from number to label is a plain index
 * into m_strPaymentType, while going from label to number goes through GetPaymentTypeFromString,
 * which matches the label against the same constants. Both directions rely on the enum values
 * running from 0 to 18 without gaps and on the array listing labels in that same order. A new
 * payment kind therefore needs an enum member, a constant, an array entry at the matching position
 * and a switch case.
 */
namespace ElmeVia.Modules.EnumDefinition
{
    public class PaymentWay
    {
        /// <summary>
        /// Values are explicit and contiguous from 0 to 18, and each value doubles as an index into
        /// m_strPaymentType, so renumbering a member or leaving a gap shifts every label after it.
        /// </summary>
        public enum PaymentType
        {
            PaymentType_Cash = 0,      //现金
            PaymentType_MembershipCard = 1,      //会员卡
            PaymentType_BankCard = 2,      //银行卡
            PaymentType_OnCredit = 3,       //挂账
            PaymentType_FreeCharge = 4,      //免单
            PaymentType_Staff = 5,             //员工
            PaymentType_Vouchers = 6,       //代金券
            PaymentType_PaoDan = 7,     //跑单
            PaymentType_MoLing = 8,         //抹零
            PaymentType_MeiTuan = 9,        //美团
            PaymentType_Elme = 10,          //饿了么
            PaymentType_BaiDuWaiMai = 11,   //百度外卖
            PaymentType_KouBeiWaiMai = 12,   //口碑外卖
            PaymentType_WeiXin = 13,        //微信
            PaymentType_ZhiFuBao = 14,      //支付宝
            PaymentType_ZENRAREN = 15,           //星支付
            PaymentType_DouYin = 16,        //抖音
            PaymentType_QianDan = 17,      //签单
            PaymentType_TuanGouQuan = 18,  //团购券
        };

        /// <summary>
        /// Declared const rather than static readonly so they can serve as case labels in
        /// GetPaymentTypeFromString, since a C# switch only accepts compile-time constants there.
        /// </summary>
        public const string StrPaymentType_Cash = "现金";
        public const string StrPaymentType_MembershipCard = "会员卡";
        public const string StrPaymentType_BankCard = "银行卡";
        public const string StrPaymentType_OnCredit = "挂账";
        public const string StrPaymentType_FreeCharge = "免单";
        public const string StrPaymentType_Staff = "员工";
        public const string StrPaymentType_Vouchers = "代金券";
        public const string StrPaymentType_PaoDan = "跑单";
        public const string StrPaymentType_MoLing = "抹零";
        public const string StrPaymentType_MeiTuan = "美团";
        public const string StrPaymentType_Elme = "饿了么";
        public const string StrPaymentType_BaiDuWaiMai = "百度外卖";
        public const string StrPaymentType_KouBeiWaiMai = "口碑外卖";
        public const string StrPaymentType_WeiXin = "微信";
        public const string StrPaymentType_ZhiFuBao = "支付宝";
        public const string StrPaymentType_ZENRAREN = "星支付";
        public const string StrPaymentType_DouYin = "抖音";
        public const string StrPaymentType_QianDan = "签单";
        public const string StrPaymentType_TuanGouQuan = "团购券";

        /// <summary>
        /// Element i is the label for enum value i:
        /// m_strPaymentType[(int)PaymentType.PaymentType_WeiXin] is m_strPaymentType[13], which is
        /// "微信". The array holds 19 entries, so an index outside 0..18 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string[] m_strPaymentType = { /* 数组内容须与PaymentType类型的枚举值对应 */
            PaymentWay.StrPaymentType_Cash,
            PaymentWay.StrPaymentType_MembershipCard,
            PaymentWay.StrPaymentType_BankCard,
            PaymentWay.StrPaymentType_OnCredit,
            PaymentWay.StrPaymentType_FreeCharge,
            PaymentWay.StrPaymentType_Staff,
            PaymentWay.StrPaymentType_Vouchers,
            PaymentWay.StrPaymentType_PaoDan,
            PaymentWay.StrPaymentType_MoLing,
            PaymentWay.StrPaymentType_MeiTuan,
            PaymentWay.StrPaymentType_Elme,
            PaymentWay.StrPaymentType_BaiDuWaiMai,
            PaymentWay.StrPaymentType_KouBeiWaiMai,
            PaymentWay.StrPaymentType_WeiXin,
            PaymentWay.StrPaymentType_ZhiFuBao,
            PaymentWay.StrPaymentType_ZENRAREN,
            PaymentWay.StrPaymentType_DouYin,
            PaymentWay.StrPaymentType_QianDan,
            PaymentWay.StrPaymentType_TuanGouQuan,
        };

        /// <summary>
        /// Does the reverse of indexing m_strPaymentType and returns the int value of the enum
        /// member whose label equals the argument. Matching is an exact, ordinal string comparison,
        /// so "微信 " with a trailing space does not match.
        /// </summary>
        public static int GetPaymentTypeFromString(string strPaymentType)
        {
            // This starting value is also the result for any unmatched input, including null and
            // the empty string; a switch on a null string goes to default without throwing.
            int iPaymentType = 0;

            switch (strPaymentType)
            {
                case StrPaymentType_Cash:
                    iPaymentType = (int)PaymentType.PaymentType_Cash;
                    break;
                case StrPaymentType_MembershipCard:
                    iPaymentType = (int)PaymentType.PaymentType_MembershipCard;
                    break;
                case StrPaymentType_BankCard:
                    iPaymentType = (int)PaymentType.PaymentType_BankCard;
                    break;
                case StrPaymentType_OnCredit:
                    iPaymentType = (int)PaymentType.PaymentType_OnCredit;
                    break;
                case StrPaymentType_FreeCharge:
                    iPaymentType = (int)PaymentType.PaymentType_FreeCharge;
                    break;
                case StrPaymentType_Staff:
                    iPaymentType = (int)PaymentType.PaymentType_Staff;
                    break;
                case StrPaymentType_Vouchers:
                    iPaymentType = (int)PaymentType.PaymentType_Vouchers;
                    break;
                case StrPaymentType_PaoDan:
                    iPaymentType = (int)PaymentType.PaymentType_PaoDan;
                    break;
                case StrPaymentType_MoLing:
                    iPaymentType = (int)PaymentType.PaymentType_MoLing;
                    break;
                case StrPaymentType_MeiTuan:
                    iPaymentType = (int)PaymentType.PaymentType_MeiTuan;
                    break;
                case StrPaymentType_Elme:
                    iPaymentType = (int)PaymentType.PaymentType_Elme;
                    break;
                case StrPaymentType_BaiDuWaiMai:
                    iPaymentType = (int)PaymentType.PaymentType_BaiDuWaiMai;
                    break;
                case StrPaymentType_KouBeiWaiMai:
                    iPaymentType = (int)PaymentType.PaymentType_KouBeiWaiMai;
                    break;
                case StrPaymentType_WeiXin:
                    iPaymentType = (int)PaymentType.PaymentType_WeiXin;
                    break;
                case StrPaymentType_ZhiFuBao:
                    iPaymentType = (int)PaymentType.PaymentType_ZhiFuBao;
                    break;
                case StrPaymentType_ZENRAREN:
                    iPaymentType = (int)PaymentType.PaymentType_ZENRAREN;
                    break;
                case StrPaymentType_DouYin:
                    iPaymentType = (int)PaymentType.PaymentType_DouYin;
                    break;
                case StrPaymentType_QianDan:
                    iPaymentType = (int)PaymentType.PaymentType_QianDan;
                    break;
                case StrPaymentType_TuanGouQuan:
                    iPaymentType = (int)PaymentType.PaymentType_TuanGouQuan;
                    break;
                // Unknown labels leave iPaymentType at 0, which equals PaymentType_Cash, so
                // callers get the cash value for them.
                default:
                    break;
            }
            // Example: "抖音" hits its case and returns 16, and m_strPaymentType[16] gives "抖音"
            // back, so label and number round-trip for every listed kind.
            return iPaymentType;
        }
    }
}
