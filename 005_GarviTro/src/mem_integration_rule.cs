/*
 * Holds one points-strategy rule record as a plain data object. Each private backing field is
 * exposed through a get/set property with no logic of its own, so whatever a caller assigns is
 * stored unchanged. The constructor writes 0 into every nullable int and decimal property, so a
 * new rule reads as zeros rather than null. The string, pk and DateTime members are left at their
 * language defaults. The StringLength and Required attributes only act when a caller runs
 * DataAnnotations validation on the object; the setters never check anything.
 */
using System;
using GarviTro;
using System.ComponentModel.DataAnnotations;


namespace GarviTro
{
    /// <summary>
    /// 积分策略规则表
    /// </summary>
    public class mem_integration_rule
    {
       /// <summary>
       /// The constructor does not set this field, so it starts null. StringLength treats null as
       /// valid and fails only values longer than 256 characters, with {0} replaced by the property
       /// name.
       /// </summary>
       private  string _v_hy_lx_no;
        /// <summary>
        /// 会员类型编码
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no
        {
            get { return  _v_hy_lx_no; }
            set { _v_hy_lx_no = value; }
        }
        /// <summary>
        /// The constructor sets this to 0, which is not one of the kinds 1 to 3 listed in the
        /// summary, so a new rule has no strategy type until a caller assigns one.
        /// </summary>
        private  Nullable<int> _i_kind;
        /// <summary>
        /// 策略类型,1按消费金额积分,2按返回百分比积分,3赠送积分/电子币
        /// </summary>
        public Nullable<int> i_kind
        {
            get { return  _i_kind; }
            set { _i_kind = value; }
        }
        private  Nullable<decimal> _f_xiaofei_money;
        /// <summary>
        /// 消费金额
        /// </summary>
        public Nullable<decimal> f_xiaofei_money
        {
            get { return  _f_xiaofei_money; }
            set { _f_xiaofei_money = value; }
        }
        /// <summary>
        /// The meaning of this number depends on i_kind, and it sits next to f_xiaofei_money. The
        /// class only stores the two values and never combines them.
        /// </summary>
        private  Nullable<decimal> _f_jifei_value;
        /// <summary>
        /// 积分数或百分比数值(如未8%,填写8)或赠送积分数或电子币数
        /// </summary>
        public Nullable<decimal> f_jifei_value
        {
            get { return  _f_jifei_value; }
            set { _f_jifei_value = value; }
        }
        /// <summary>
        /// This flag is stored as an int, not a bool, so any integer is accepted. The constructor
        /// starts it at 0.
        /// </summary>
        private  Nullable<int> _i_tjcp_flag;
        /// <summary>
        /// 是否为特价产品
        /// </summary>
        public Nullable<int> i_tjcp_flag
        {
            get { return  _i_tjcp_flag; }
            set { _i_tjcp_flag = value; }
        }
        /// <summary>
        /// Because pk is a non-nullable int it can never be null, so the Required check passes for
        /// every value, including the default 0.
        /// </summary>
        private  int _pk;
        /// <summary>
        /// 标示主表中此记录的主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return  _pk; }
            set { _pk = value; }
        }
        private  Nullable<int> _i_delete;
        /// <summary>
        /// 删除标志:0未删除,1已删除
        /// </summary>
        public Nullable<int> i_delete
        {
            get { return  _i_delete; }
            set { _i_delete = value; }
        }
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned. The property holds a
        /// DateTime value; the format in the summary applies only where the value is written out as
        /// text.
        /// </summary>
        private  Nullable<DateTime> _t_create_time;
        /// <summary>
        /// 数据产生时间,格式:yyyy-mm-dd hh24:mi:ss
        /// </summary>
        public Nullable<DateTime> t_create_time
        {
            get { return  _t_create_time; }
            set { _t_create_time = value; }
        }
        /// <summary>
        /// From here on, each restriction value is paired with a matching _jf field for doubling.
        /// The constructor sets both halves of every pair to 0.
        /// </summary>
        private  Nullable<int> _i_birthday_day;
        /// <summary>
        /// 生日精权到哪一天 0没有此限制
        /// </summary>
        public Nullable<int> i_birthday_day
        {
            get { return  _i_birthday_day; }
            set { _i_birthday_day = value; }
        }
        private  Nullable<int> _i_birthday_day_jf;
        /// <summary>
        /// 生日精权到哪一天 积分加倍
        /// </summary>
        public Nullable<int> i_birthday_day_jf
        {
            get { return  _i_birthday_day_jf; }
            set { _i_birthday_day_jf = value; }
        }
        private  Nullable<int> _i_birthday_month;
        /// <summary>
        /// 生日精权到哪一月 0没有此限制
        /// </summary>
        public Nullable<int> i_birthday_month
        {
            get { return  _i_birthday_month; }
            set { _i_birthday_month = value; }
        }
        private  Nullable<int> _i_birthday_month_jf;
        /// <summary>
        /// 生日精权到哪一月 积分加倍
        /// </summary>
        public Nullable<int> i_birthday_month_jf
        {
            get { return  _i_birthday_month_jf; }
            set { _i_birthday_month_jf = value; }
        }
        private  Nullable<int> _i_month;
        /// <summary>
        /// 精权到哪一个月 0没有此限制
        /// </summary>
        public Nullable<int> i_month
        {
            get { return  _i_month; }
            set { _i_month = value; }
        }
        private  Nullable<int> _i_month_day;
        /// <summary>
        /// 精权到哪一天 0没有此限制
        /// </summary>
        public Nullable<int> i_month_day
        {
            get { return  _i_month_day; }
            set { _i_month_day = value; }
        }
        private  Nullable<int> _i_month_day_jf;
        /// <summary>
        /// 精权到哪一天 积分加倍
        /// </summary>
        public Nullable<int> i_month_day_jf
        {
            get { return  _i_month_day_jf; }
            set { _i_month_day_jf = value; }
        }
        private  Nullable<int> _i_week;
        /// <summary>
        /// 精权到某一星期 0没有此限制
        /// </summary>
        public Nullable<int> i_week
        {
            get { return  _i_week; }
            set { _i_week = value; }
        }
        private  Nullable<int> _i_week_day;
        /// <summary>
        /// 精权到星期几 0没有此限制
        /// </summary>
        public Nullable<int> i_week_day
        {
            get { return  _i_week_day; }
            set { _i_week_day = value; }
        }
        private  Nullable<int> _i_week_day_jf;
        /// <summary>
        /// 精权到星期几 积分加倍
        /// </summary>
        public Nullable<int> i_week_day_jf
        {
            get { return  _i_week_day_jf; }
            set { _i_week_day_jf = value; }
        }
        private  Nullable<int> _i_time;
        /// <summary>
        /// 精权到哪个 时间段 0无此限制
        /// </summary>
        public Nullable<int> i_time
        {
            get { return  _i_time; }
            set { _i_time = value; }
        }
        /// <summary>
        /// The constructor leaves this field and t_end_time null. Nothing in the class links them
        /// to i_time or checks that the start comes before the end.
        /// </summary>
        private  Nullable<DateTime> _t_start_time;
        /// <summary>
        /// 精权到时间段的起始时间 
        /// </summary>
        public Nullable<DateTime> t_start_time
        {
            get { return  _t_start_time; }
            set { _t_start_time = value; }
        }
        private  Nullable<DateTime> _t_end_time;
        /// <summary>
        /// 精权时间段的结束时间
        /// </summary>
        public Nullable<DateTime> t_end_time
        {
            get { return  _t_end_time; }
            set { _t_end_time = value; }
        }
        private  Nullable<int> _i_time_jf;
        /// <summary>
        /// 精权到哪个 时间段 积分加倍
        /// </summary>
        public Nullable<int> i_time_jf
        {
            get { return  _i_time_jf; }
            set { _i_time_jf = value; }
        }
        private  Nullable<int> _i_date;
        /// <summary>
        /// 精权到某段时间 0无此限制
        /// </summary>
        public Nullable<int> i_date
        {
            get { return  _i_date; }
            set { _i_date = value; }
        }
        /// <summary>
        /// Like the time-of-day range, this date range starts null and has no link to i_date inside
        /// this class.
        /// </summary>
        private  Nullable<DateTime> _t_start_date;
        /// <summary>
        /// 精权到某段时间的开始时间 
        /// </summary>
        public Nullable<DateTime> t_start_date
        {
            get { return  _t_start_date; }
            set { _t_start_date = value; }
        }
        private  Nullable<DateTime> _t_end_date;
        /// <summary>
        /// 精权某段时间的结束时间
        /// </summary>
        public Nullable<DateTime> t_end_date
        {
            get { return  _t_end_date; }
            set { _t_end_date = value; }
        }
        private  Nullable<int> _i_date_jf;
        /// <summary>
        /// 精权到某段时间是否积分加倍
        /// </summary>
        public Nullable<int> i_date_jf
        {
            get { return  _i_date_jf; }
            set { _i_date_jf = value; }
        }
        /// <summary>
        /// This is stored as a plain int. Nothing in this class ever resets it, so any clearing has
        /// to be done by whoever writes the value.
        /// </summary>
        private  Nullable<int> _i_hyxf_bjf;
        /// <summary>
        /// 精权到会员本月消费后积分加倍(应清零)
        /// </summary>
        public Nullable<int> i_hyxf_bjf
        {
            get { return  _i_hyxf_bjf; }
            set { _i_hyxf_bjf = value; }
        }
        /// <summary>
        /// 积分策略规则表
        /// </summary>
        public mem_integration_rule()
        {
            // The constructor assigns through the properties, which only write the backing fields.
            // As a result, all twenty nullable int and decimal members start at 0 instead of null.
            this.i_kind = 0;
            this.f_xiaofei_money = 0;
            this.f_jifei_value = 0;
            this.i_tjcp_flag = 0;
            this.i_delete = 0;
            this.i_birthday_day = 0;
            this.i_birthday_day_jf = 0;
            this.i_birthday_month = 0;
            this.i_birthday_month_jf = 0;
            this.i_month = 0;
            this.i_month_day = 0;
            this.i_month_day_jf = 0;
            this.i_week = 0;
            this.i_week_day = 0;
            this.i_week_day_jf = 0;
            this.i_time = 0;
            this.i_time_jf = 0;
            this.i_date = 0;
            this.i_date_jf = 0;
            this.i_hyxf_bjf = 0;
        }
    }
}
