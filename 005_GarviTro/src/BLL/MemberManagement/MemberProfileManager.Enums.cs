/*
 * Holds enums nested in MemberProfileManager for password kinds, points rules, member and card
 * states, price levels, spending limits, card kinds and media, discount ways and operation types,
 * plus a flat model for member spending ranks. Most members carry a System.ComponentModel
 * Description attribute with a Chinese label, which code reading the attribute can show in place
 * of the identifier. Members without an explicit value are numbered from 0 in declaration order,
 * so inserting or reordering them shifts every later number. Several enums place extra members at
 * 100 so those cases stay outside the ordinary range.
 */
using System.ComponentModel;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 会员密码类型
        /// <para>None：没有密码</para>
        /// <para>OrdinaryPwd：普通密码</para>
        /// <para>FingerPwd：指纹密码</para>
        /// </summary>
        public enum EMemberPasswordType
        {
            /// <summary>
            /// 没有密码
            /// </summary>
            [Description("没有密码")]
            None,
            
            /// <summary>
            /// 普通密码
            /// </summary>
            [Description("普通密码")]
            OrdinaryPwd,
            
            /// <summary>
            /// 指纹密码
            /// </summary>
            [Description("指纹密码")]
            FingerPwd,
        }

        /// <summary>
        /// 积分类型
        /// <para>IntegralNone：不积分</para>
        /// <para>IntegralByMoney：按照消费积分</para>
        /// <para>IntegralByDishesBigClass：按照商品类别积分</para>
        /// </summary>
        public enum MemberIntegralTypes
        {
            /// <summary>
            /// 不积分
            /// </summary>
            [Description("不积分")]
            IntegralNone,
            
            /// <summary>
            /// 按照消费积分
            /// </summary>
            [Description("按照消费积分")]
            IntegralByMoney,
            
            /// <summary>
            /// 按照商品类别积分
            /// </summary>
            [Description("按照商品类别积分")]
            IntegralByDishesBigClass,

            // 会员类型字段转换器按另一套积分名分支；会员类型不保存这些值，取值在以上之后
            BeforeDiscounts = 100,
            /// <summary>
            /// It is numbered implicitly after BeforeDiscounts, so its value is 101. Neither of
            /// these two members carries a Description attribute.
            /// </summary>
            AfterDiscounts,
        }

        /// <summary>
        /// 会员状态
        /// <para>MemberStatusNormal：正常</para>
        /// <para>MemberStatusLoss：挂失</para>
        /// <para>MemberStatusInvalid：作废</para>
        /// <para>MemberStatusStop：止付</para>
        /// <para>MemberStatusExpired：过期</para>
        /// <para>MemberStatusPause：暂停</para>
        /// </summary>
        public enum MemberStatus
        {
            /// <summary>
            /// 0正常
            /// </summary>
            [Description("正常")]
            MemberStatusNormal,

            /// <summary>
            /// 1挂失
            /// </summary>
            [Description("挂失")]
            MemberStatusLoss,

            /// <summary>
            /// 2作废
            /// </summary>
            [Description("作废")]
            MemberStatusInvalid,

            /// <summary>
            /// 3止付
            /// </summary>
            [Description("止付")]
            MemberStatusStop,

            /// <summary>
            /// 4过期
            /// </summary>
            [Description("过期")]
            MemberStatusExpired,

            /// <summary>
            /// 5暂停
            /// </summary>
            [Description("暂停")]
            MemberStatusPause,
        }

        /// <summary>
        /// 会员价格
        /// <para>MemberPrice1：会员价1</para>
        /// <para>MemberPrice2：会员价2</para>
        /// <para>MemberPrice3：会员价3</para>
        /// </summary>
        public enum EMemberPrice
        {
            /// <summary>
            /// These take the values 0, 1 and 2 in the order written.
            /// </summary>
            [Description("会员价1")] MemberPrice1,
            [Description("会员价2")] MemberPrice2,
            [Description("会员价3")] MemberPrice3,
        }

        /// <summary>
        /// 消费限制
        /// <para>LimitNone：无限制</para>
        /// <para>LimitByMoney：按金额限制</para>
        /// <para>LimitByRate：按比例限制</para>
        /// </summary>
        public enum EConsumptionLimitMode
        {
            /// <summary>
            /// LimitNone is 0, so a field of this type that was never set reads as no limit.
            /// </summary>
            [Description("无限制")] LimitNone,
            [Description("按金额限制")] LimitByMoney,
            [Description("按比例限制")] LimitByRate,
        }

        /// <summary>
        /// 卡类型
        /// <para>MemberCardKindDiscounts：优惠卡</para>
        /// <para>MemberCardKindStored：储值卡</para>
        /// <para>MemberCardKindCredit：挂账卡</para>
        /// </summary>
        public enum MemberCardKind
        {
            /// <summary>
            /// The three ordinary kinds run from 0 to 2. A default value of this type reads as
            /// MemberCardKindDiscounts.
            /// </summary>
            [Description("优惠卡")] MemberCardKindDiscounts,
            [Description("储值卡")] MemberCardKindStored,
            [Description("挂账卡")] MemberCardKindCredit,

            // 会员类型字段转换器按卡介质分支（IC卡、管理卡）；会员类型不保存这些值，取值在以上之后
            IcCard = 100,
            /// <summary>
            /// It follows IcCard at 100, so its value is 101. Like IcCard, it has no Description
            /// attribute.
            /// </summary>
            ManageCard,
        }

        /// <summary>
        /// 会员卡类型
        /// <para>MemberCardMediumTypesMagcard：磁卡</para>
        /// <para>MemberCardMediumTypesICCard：IC卡</para>
        /// <para>MemberCardMediumTypesFingerprintsCard：指纹卡</para>
        /// </summary>
        public enum MemberCardMediumTypes
        {
            /// <summary>
            /// The first six members count up from 0, so the IC card is 1, Faces is 3, Password is
            /// 4 and OneCode is 5.
            /// </summary>
            [Description("磁卡")] MemberCardMediumTypesMagcard,
            [Description("IC卡")] MemberCardMediumTypesICCard,
            [Description("指纹卡")] MemberCardMediumTypesFingerprintsCard,
            [Description("人脸")] Faces,
            [Description("密码")] Password,
            [Description("一码通")] OneCode,
            /// <summary>
            /// None is pinned to -1 so it does not shift the other values. A default value of this
            /// type is still 0, which is the magnetic card and not None.
            /// </summary>
            [Description("无")] None = -1,
        }

        /// <summary>
        /// 会员优惠方式
        /// <para>MemberDiscountsTypesNone：无</para>
        /// <para>MemberDiscountsTypesSpecialOffer：会员特价</para>
        /// <para>MemberDiscountsTypesFixedDiscount：固定折扣</para>
        /// <para>MemberDiscountsTypesPlanDiscount：方案折扣</para>
        /// </summary>
        public enum MemberDiscountsTypes
        {
            /// <summary>
            /// These run from 0 to 3. The default value 0 is the none case.
            /// </summary>
            [Description("无")] MemberDiscountsTypesNone,
            [Description("会员特价")] MemberDiscountsTypesSpecialOffer,
            [Description("固定折扣")] MemberDiscountsTypesFixedDiscount,
            [Description("方案折扣")] MemberDiscountsTypesPlanDiscount,
        }

        /// <summary>
        /// 会员卡状态
        /// <para>MemberCardStatusNoCard：未制卡</para>
        /// <para>MemberCardStatusHaveCard：已制卡</para>
        /// <para>MemberCardStatusSendCard：已发卡</para>
        /// <para>MemberCardStatusCancelCard：已退卡</para>
        /// </summary>
        public enum MemberCardStatus
        {
            /// <summary>
            /// Values 0 to 3 follow the order written. IsLost sits apart at 100 and has no
            /// Description.
            /// </summary>
            [Description("未制卡")] MemberCardStatusNoCard,
            [Description("已制卡")] MemberCardStatusHaveCard,
            [Description("已发卡")] MemberCardStatusSendCard,
            [Description("已退卡")] MemberCardStatusCancelCard,

            // 会员类型字段转换器的挂失分支；卡状态不保存此值，取值在以上之后
            IsLost = 100,
        }

        /// <summary>
        /// 会员操作类型
        /// <para>MemberOperationTypeCancelMoney：清零余额</para>
        /// <para>MemberOperationTypeNormal：正常</para>
        /// <para>MemberOperationTypeLoss：挂失</para>
        /// <para>MemberOperationTypeInvalid：作废</para>
        /// <para>MemberOperationTypeStop：止付</para>
        /// <para>MemberOperationTypeRefund：退现</para>
        /// <para>MemberOperationTypeWithdrawal：取款</para>
        /// <para>MemberOperationTypeCancelCard：退卡</para>
        /// <para>MemberOperationTypeReMakeCard：补卡</para>
        /// <para>MemberOperationTypeRushRed：冲红</para>
        /// <para>MemberOperationTypePayment：充值</para>
        /// <para>MemberOperationTypeQKPayment：欠款充值</para>
        /// <para>MemberOperationTypeFJZPayment：反结账充值</para>
        /// <para>MemberOperationTypeConsume：消费</para>
        /// <para>MemberOperationTypeFabrication：制卡</para>
        /// <para>MemberOperationTypeSendCard：发卡</para>
        /// <para>MemberOperationTypeJFDH：积分兑换</para>
        /// <para>MemberOperationTypeTransferOutMoney：账转出</para>
        /// <para>MemberOperationTypeTransferInMoney：账转入</para>
        /// <para>MemberOperationTypeFCCTime：反充次</para>
        /// <para>MemberOperationTypeKCTime：扣次</para>
        /// <para>MemberOperationTypeClearing：清零</para>
        /// <para>MemberOperationTypeCCTime：充次</para>
        /// <para>MemberOperationTypePause：暂停</para>
        /// </summary>
        public enum MemberOperationType
        {
            /// <summary>
            /// Every member has an explicit number, so reordering the lines keeps each value.
            /// Entries 0 to 3 share their numbers with the normal, lost, voided and stopped members
            /// of MemberStatus. Pause differs: it is 22 here but 5 there, so a value cannot be cast
            /// between the two enums.
            /// </summary>
            [Description("清零余额")] MemberOperationTypeCancelMoney = -1,
            [Description("正常")] MemberOperationTypeNormal = 0,
            [Description("挂失")] MemberOperationTypeLoss = 1,
            [Description("作废")] MemberOperationTypeInvalid = 2,
            [Description("止付")] MemberOperationTypeStop = 3,
            [Description("退现")] MemberOperationTypeRefund = 4,
            [Description("取款")] MemberOperationTypeWithdrawal = 5,
            [Description("退卡")] MemberOperationTypeCancelCard = 6,
            [Description("补卡")] MemberOperationTypeReMakeCard = 7,
            [Description("冲红")] MemberOperationTypeRushRed = 8,
            [Description("充值")] MemberOperationTypePayment = 9,
            [Description("欠款充值")] MemberOperationTypeQKPayment = 10,
            [Description("反结账充值")] MemberOperationTypeFJZPayment = 11,
            [Description("消费")] MemberOperationTypeConsume = 12,
            [Description("制卡")] MemberOperationTypeFabrication = 13,
            [Description("发卡")] MemberOperationTypeSendCard = 14,
            [Description("积分兑换")] MemberOperationTypeJFDH = 15,
            [Description("账转出")] MemberOperationTypeTransferOutMoney = 16,
            [Description("账转入")] MemberOperationTypeTransferInMoney = 17,
            [Description("反充次")] MemberOperationTypeFCCTime = 18,
            [Description("扣次")] MemberOperationTypeKCTime = 19,
            [Description("清零")] MemberOperationTypeClearing = 20,
            [Description("充次")] MemberOperationTypeCCTime = 21,
            [Description("暂停")] MemberOperationTypePause = 22,
            /// <summary>
            /// The numbers continue from 23 without gaps up to 27. A new operation takes the next
            /// free number, 28.
            /// </summary>
            [Description("裂变")] Fissionable = 23,
            [Description("扣除费别")] KouchuFeibie = 24,
            [Description("修改备注")] EditMemberRemarkType = 25,
            /// <summary>
            /// The identifier is the same Chinese text as its Description, which C# accepts as a
            /// Unicode identifier.
            /// </summary>
            [Description("会员卡导入")] 会员卡导入 = 26,
            [Description("充值赠送")] RechargeGift = 27,
        }

        /// <summary>
        /// 会员管理操作类型（mem_manage_operation.i_operation_type）；0 到 15 见 getMemberOperationTypeName
        /// </summary>
        public enum MemberManageOperationType
        {
            /// <summary>
            /// This is the only member. Any value from 0 to 15 cast to this type has no name here,
            /// so ToString returns just the number.
            /// </summary>
            [Description("数据维护")] 数据维护 = 16,
        }
    }

    /// <summary>
    /// A plain holder with no logic. The decimal totals default to 0 and the strings to null until
    /// they are set.
    /// </summary>
    public class MemberConsumptionRankModel
    {
        /// <summary>
        /// 会员号
        /// </summary>
        public string MemberNo { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string MemberCardNo { get; set; }
        /// <summary>
        /// 会员类型编码
        /// </summary>
        public string MemberTypeNo { get; set; }
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string MemberTypeName { get; set; }
        /// <summary>
        /// 实际消费总金额
        /// </summary>
        public decimal MemberXFTotalMoney { get; set; }
        /// <summary>
        /// 实际消费总金额(现金)
        /// </summary>
        public decimal MemberXFSCTotalMoney { get; set; }
        /// <summary>
        /// 实际消费总金额(储值账户)
        /// </summary>
        public decimal MemberXFZSTotalMoney { get; set; }
    }
}
