/*
 * Splits a member's profile into six parts: basic profile, subsidiary data, commission list, gift
 * items, card payment and coupons, each held in its own class below. The root holds one object for
 * each single part and a list for the commission, gift and coupon entries. None of these has an
 * initializer, so any part that is absent stays null and callers must check it before use. Every
 * leaf value is a string, including money, counts and dates.
 */
using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    public class MemberProfileParam
    {
        /// <summary>
        /// 基本信息
        /// </summary>
        public MemberProfileParamBasicProfile basicProfile;
        /// <summary>
        /// 会员附属资料
        /// </summary>
        public MemberProfileParamSubsidiaryData subsidiaryData;
        /// <summary>
        /// 提成列表
        /// </summary>
        public List<MemberProfileParamCommissionData> commissionData;
        /// <summary>
        /// 赠品项目表
        /// </summary>
        public List<MemberProfileParamGiftItems> giftItems;
        /// <summary>
        /// 买卡支付方式
        /// </summary>
        public MemberProfileParamCardPay cardPay;

        /// <summary>
        /// 卡券信息
        /// </summary>
        public List<MemberCoupons> coupons;
    }

    /// <summary>
    /// 卡券
    /// </summary>
    public class MemberCoupons
    {
        /// <summary>
        /// Coupon values are all strings, so dqMoney and amount must be parsed before any
        /// arithmetic.
        /// </summary>
        public string dqMoney;
        public string no;
        public string amount;
        public string scode;
        public string name;
        public string status;
    }


    //会员档案基本信息
    public class MemberProfileParamBasicProfile
    {
        /// <summary>
        /// The basic profile keeps identity, balance and card-state strings together in one object,
        /// and any field left unset is null rather than empty.
        /// </summary>
        public string no;
        public string cardNo;
        public string lxNo;
        public string cardType;
        public string inlayNo;
        public string sex;
        public string status;
        public string name;
        public string password;
        public string telephone;
        public string mobile;
        public string idCard;
        public string ylBirthday;
        public string photoData;
        /// <summary>
        /// qiankuan, maxQkMoney and currentQkMoney are independent strings, and nothing in this
        /// class checks one against another.
        /// </summary>
        public string qiankuan;
        public string maxQkMoney;
        public string nlBirthday;
        public string address;
        public string remark;
        public string qyyxq;
        public string timeLimitType;
        public string youxiaoTime;
        public string introducerNo;
        public string introducerName;
        public string introducer;
        public string payKind;
        public string zhiwen1;
        public string zhiwen2;
        public string zhiwen3;
        public string sendSms;
        public string scMoney;
        public string zsMoney;
        public string totalMoney;
        public string totalJifen;
        public string totalTime;
        public string birthdayType;
        public string cardStatus;
        public string pwdType;
        public string version;
        public string currentQkMoney;
        public string fakaTime;
        public string scode;
        /// <summary>
        /// 签到
        /// </summary>
        public string checkIn;
        /// <summary>
        /// 卡券金额
        /// </summary>
        public string totalCouponAmount;
        /// <summary>
        /// 多次消费、存储退换卡标识
        /// </summary>
        public string checkoutVersion;
    }
    //会员附属资料
    public class MemberProfileParamSubsidiaryData
    {
        /// <summary>
        /// There are exactly two child slots, each with a name, a sex and two birthday strings, so
        /// a third child has no place here.
        /// </summary>
        public string children1Name;
        public string children1Sex;
        public string children1BirthdayGl;
        public string children1BirthdayNl;
        public string children2Name;
        public string children2Sex;
        public string children2BirthdayGl;
        public string children2BirthdayNl;
    }
    //会员提成列表
    public class MemberProfileParamCommissionData
    {
        /// <summary>
        /// Each list element is one commission entry. commissionRate, commissionRateMoney,
        /// commissionMoney and money are independent strings, so this class does not tie them
        /// together.
        /// </summary>
        public string staffNo;
        public string operationType;
        public string commissionWay;
        public string commissionRate;
        public string commissionRateMoney;
        public string commissionMoney;
        public string money;
    }
    //赠品列表
    public class MemberProfileParamGiftItems
    {
        /// <summary>
        /// One gift line: amount and price are separate strings, and no total is stored.
        /// </summary>
        public string type;
        public string goodNo;
        public string goodName;
        public string amount;
        public string price;
    }
    //买卡支付方式
    public class MemberProfileParamCardPay
    {
        /// <summary>
        /// A single payment record holds one payMoney with one payKind, not a list of payments.
        /// </summary>
        public string payMoney;
        public string payKind;
    }

}
