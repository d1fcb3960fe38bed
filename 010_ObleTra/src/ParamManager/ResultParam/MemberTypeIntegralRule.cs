using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 会员类型积分规则
    /// </summary>
    public class MemberTypeIntegralRule
    {
        /// <summary>
        /// 积分规则    0：消费多少积分 1：消费积累多少积分 2：不累计
        /// </summary>
        public string kind;
        /// <summary>
        /// 消费多少元 1-100,000,000 
        /// </summary>
        public string xiaofeiMoney;
        /// <summary>
        /// 计分系数 0-100,000               若积分规则选择不累计，此字段传空
        /// </summary>
        public string jifeiValue;
        /// <summary>
        /// 积分支持折抛 true：是  false：否 
        /// </summary>
        public string jfZcz;
        /// <summary>
        /// 特价品是否计分
        /// </summary>
        public string tjcpFlag;
        /// <summary>
        /// 会员消费排除部分积分 0：关闭 1：启动
        /// </summary>
        public string hyxfBjf;
        /// <summary>
        /// 计分起点 0-100,000.00 
        /// </summary>
        public string jfqz;
        /// <summary>
        /// 最低金额 0-1,000,000,000
        /// </summary>
        public string zdzye;
        /// <summary>
        /// 指定生日当天 0-100.00             启用生日设置
        /// </summary>
        public string birthdayDay;
        /// <summary>
        /// 指定生日当天计分系数 1-10,000           启用生日送积分，不启用生日设置
        /// </summary>
        public string birthdayDayJf;
        /// <summary>
        /// 生日当月 0-100.00    启用生日设置
        /// </summary>
        public string birthdayMonth;
        /// <summary>
        /// 生日当月计分系数 1-10,000  启用生日送积分，不启用生日设置
        /// </summary>
        public string birthdayMonthJf;
        /// <summary>
        /// 当月 0-100.00    启用生日设置
        /// </summary>
        public string month;
        /// <summary>
        /// 每月几号 01-31   启用生日设置
        /// </summary>
        public string monthDay;
        /// <summary>
        /// 每月几号计分系数 1-1,000.00   启用生日设置               启用生日送积分，不启用生日设置
        /// </summary>
        public string monthDayJf;
        /// <summary>
        /// 每周 0-100.00    启用生日设置
        /// </summary>
        public string week;
        /// <summary>
        /// 每周星期几 0-6            启用生日设置
        /// </summary>
        public string weekDay;
        /// <summary>
        /// 每周星期几计分系数 1-1,000.00 启用生日设置
        /// </summary>
        public string weekDayJf;
        /// <summary>
        /// 每日 0-100.00    启用生日设置                    注：只有本地版可以配置多个时段及多个时段的计分系数
        /// </summary>
        public string time;
        /// <summary>
        /// 时段1开始时间 hh:mm 启用生日设置
        /// </summary>
        public string startTime;
        /// <summary>
        /// 时段1结束时间 hh:mm   启用生日设置
        /// </summary>
        public string endTime;
        /// <summary>
        /// 时段1计分系数 1-1,000.00   启用生日设置      注：只有本地版可以配置多个时段及多个时段的计分系数  时段、时段计分系数开始、结束、计分系数、计分者使用逗号分隔
        /// </summary>
        public string timeJf;
        /// <summary>
        /// 指定日期 0-100.00    启用生日设置
        /// </summary>
        public string date;
        /// <summary>
        /// 日期1开始日期 yyMMdd 启用生日设置
        /// </summary>
        public string startDate;
        /// <summary>
        /// 日期1结束日期 yyMMdd 启用生日设置
        /// </summary>
        public string endDate;
        /// <summary>
        /// 日期1计分系数  1-1,000.00  启用生日设置    注：只有本地版可以配置多个时段及多个时段的计分系数  时段、时段计分系数开始、结束、计分系数、计分者使用逗号分隔
        /// </summary>
        public string dateJf;
        /// <summary>
        /// 商品类型
        /// </summary>
        public List<MemberTypeIntegralRulegGoodType> goodType;
    } // 会员类型积分规则
}
