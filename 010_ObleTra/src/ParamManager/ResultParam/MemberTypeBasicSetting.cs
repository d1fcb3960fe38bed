using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 会员类型基本设置
    /// </summary>
    public class MemberTypeBasicSetting
    {
        /// <summary>
        /// 编码 6-14位  （会员类型编码未启用新编码规则，为6位；已启用新编码规则，为14位）
        /// </summary>
        public string no;
        /// <summary>
        /// 名称 1-20字符
        /// </summary>
        public string name;
        /// <summary>
        /// 会员卡类型
        /// </summary>
        public string cardType;
        /// <summary>
        /// 类型 实体卡：1  珠宝卡：3
        /// </summary>
        public string kind;
        /// <summary>
        /// 卡成本 0-1,000,000.00
        /// </summary>
        public string cardMoney;
        /// <summary>
        /// 充值赠送方式 0: 梯度：1  固定：2  赠送优惠券：3   此值暂和rechargeZsMoney校验相同,暂优先取rechargeZsMoney
        /// </summary>
        public string zsType;
        /// <summary>
        /// 梯度倍数 次数大于0  只撤不退
        /// </summary>
        public string zsMoney;
        /// <summary>
        /// 梯度比例 0-100,只撤不退 充值送优惠券时候该值为优惠券编码
        /// </summary>
        public string zsRate;
        /// <summary>
        /// 预存金额 0-9,999,999.00
        /// </summary>
        public string money;
        /// <summary>
        /// 付款幅度系数  0至200
        /// </summary>
        public string skRate;
        /// <summary>
        /// 优惠方式 0：优惠价  1：组合优惠  3： （全部项）  5：优惠折扣（商品项） 7： 固定折扣  9：无折扣优惠价
        /// </summary>
        public string youhuiType;
        /// <summary>
        /// 会员价格
        /// </summary>
        public string hyPriceType;
        /// <summary>
        /// 固定折扣
        /// </summary>
        public string gudingZhekou;
        /// <summary>
        /// 折扣方案编号 新本地版：查询折扣方案接口返回的折扣方案list里的ids
        /// </summary>
        public string zkfaNo;
        /// <summary>
        /// 折扣使用次数  1-1000
        /// </summary>
        public string timeCounts;
        /// <summary>
        /// 时间范围开始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 时间范围结束时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 每天使用次数
        /// </summary>
        public string dayCounts;
        /// <summary>
        /// 首消费时间限制类型 无限制：0   在xx天内有效：1   在商品JIT日结时间xx小时内有效：2   在领券时间xx分钟内有效：3   6个月内有效：6
        /// </summary>
        public string firstConsLimit;
        /// <summary>
        /// 首消费时间限制值 0-1000   首消费时间限制类型为1时1-365   首消费时间限制类型为2时1-23   首消费时间限制类型为3时1-59   首消费时间限制类型为6时无此字段
        /// </summary>
        public string firstConsLimitValue;
        /// <summary>
        /// 余额不足提示 1取消2提示3强制
        /// </summary>
        public string balanceDeficiencyHint;
        /// <summary>
        /// 无档消费处理 不允许：0  使用零售折扣：1   商品按零售价结算：2   通知前台人工处理：3
        /// </summary>
        public string balanceNoSlotCard;
        /// <summary>
        /// 欠款类型 取消：0不允许开钱柜：1允许开钱柜：2
        /// </summary>
        public string qkFlag;
        /// <summary>
        /// 余额消费无折扣处理
        /// </summary>
        public string balanceNoDiscount;
        /// <summary>
        /// 有效期约束条件 注：有效期约束条件开启时，会员类型可选择有效期约束方式，可以选择一种方式生效，也可以选择指定时间段内生效，也可以两种方式都选择生效，此时，无档时间段内使用零售折扣          1：首消费时间约束                       2：满足时间段使用有效期
        /// </summary>
        public string xzfs;
        /// <summary>
        /// 购买折扣使用时限选择 1：一个月后 2：自定义时间
        /// </summary>
        public string xzlx;
        /// <summary>
        /// 购买折扣一个月后 1-1000
        /// </summary>
        public string time1;
        /// <summary>
        /// 购买折扣自定义开始时间至结束时间 固定长度2000              开始时间(yyyyMMdd-HHmmss)               结束时间(yyyyMMdd-HHmmss)
        /// </summary>
        public string time2;
        /// <summary>
        /// 自定义期限可设置时间段的个数 0-6
        /// </summary>
        public string time3;
        /// <summary>
        /// 购买折扣一个月后值 1-1000
        /// </summary>
        public string time1Value;
        /// <summary>
        /// 购买折扣自定义开始时间至结束时间 固定长度2000            注：开始时间 yyyyMMdd时间格式
        /// </summary>
        public string time2Value;
        /// <summary>
        /// 可设置时间段的个数 0-6
        /// </summary>
        public string time3Value;
        /// <summary>
        /// 时间1开始时间1 yyMMdd
        /// </summary>
        public string time1Start;
        /// <summary>
        /// 时间2开始时间2  yyMMdd
        /// </summary>
        public string time2Start;
        /// <summary>
        /// 时间3开始时间3 yyMMdd
        /// </summary>
        public string time3Start;
        /// <summary>
        /// 时间1结束时间1 yyMMdd
        /// </summary>
        public string time1End;
        /// <summary>
        /// 时间2结束时间2  yyMMdd
        /// </summary>
        public string time2End;
        /// <summary>
        /// 时间3结束时间3 yyMMdd
        /// </summary>
        public string time3End;
        /// <summary>
        /// 每天消费限额 1-1,000,000
        /// </summary>
        public string dayMoney;
        /// <summary>
        /// 行版本
        /// </summary>
        public string version;
        /// <summary>
        /// 付款渠道类型
        /// </summary>
        public string skType;
        /// <summary>
        /// 商家编号
        /// </summary>
        public string scode;
        /// <summary>
        /// 商家名称
        /// </summary>
        public string scodeName;
        /// <summary>
        /// 指定店铺
        /// </summary>
        public List<MemberTypeBasicSettingShops> shops;
    }

    /// <summary>
    /// 指定店铺
    /// </summary>
    public class MemberTypeBasicSettingShops
    {
        /// <summary>
        /// 指定店铺编码
        /// </summary>
        public string scode;
        /// <summary>
        /// 指定店铺类型
        /// </summary>
        public string relation;

    }
}
