using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro{
    /// <summary>
    ///新建工作人员调钟信息数据实体类
    /// </summary>
    public class base_new_server_work
    {
        /// <summary>
        /// Every count and key starts at zero rather than null, so a fresh adjustment record reads
        /// as "no change" across all clock counts.
        /// </summary>
        public base_new_server_work()
        {
            this.i_emp_pk=0;
            this.i_operater_pk=0;
            // i_original_number holds the count before the adjustment and i_now_number the count
            // after it. For example, 3 before and 5 after records an increase of 2.
            this.i_original_number=0;
            this.i_now_number=0;
            this.i_turn_number=0;
            // The field name spells "colck" as written. Anything that maps it by name, such as a
            // database column or serializer, must use this spelling.
            this.i_send_colck_number=0;
            this.i_bye_clock_number=0;
            this.i_clock_number=0;
            this.i_oclock_number=0;
            this.i_overtime_number=0;
            // A shift key of 0 is not a null. Queries that test for a missing shift have to treat
            // 0 as unset as well.
            this.i_bc_pk=0;
            // Gender is stored as an int that defaults to 0, so 0 is indistinguishable from a
            // value that was really set to 0.
            this.i_gender=0;
            // i_pz_number starts at zero, but t_pz_clock_time is left null, so a record can carry
            // a count with no scheduling time.
            this.i_pz_number=0;
            this.i_fixed_number=0;
            this.i_select_clock_number=0;
            this.i_call_clock_number=0;
            // This is the last counter set. Any new count property added later also needs a zero
            // here to keep the non-null default.
            this.i_jia_clock_number=0;
        }
        #region 属性
        ///<summary>
        ///编码
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }
        ///<summary>
        ///职员编码
        /// </summary>
        public int? i_emp_pk { get; set; }
        ///<summary>
        ///职员姓名
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_emp_name { get; set; }
        ///<summary>
        ///操作时间
        /// </summary>
        public DateTime? t_create_time { get; set; }
        ///<summary>
        ///操作员编码
        /// </summary>
        public int? i_operater_pk { get; set; }
        ///<summary>
        ///操作员姓名
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_operater { get; set; }
        ///<summary>
        ///操作前调整的数量
        /// </summary>
        public int? i_original_number { get; set; }
        ///<summary>
        ///当前的数量
        /// </summary>
        public int? i_now_number { get; set; }
        ///<summary>
        ///轮钟数量
        /// </summary>
        public int? i_turn_number { get; set; }
        ///<summary>
        ///上钟数量
        /// </summary>
        public int? i_send_colck_number { get; set; }
        ///<summary>
        ///拜钟数量
        /// </summary>
        public int? i_bye_clock_number { get; set; }
        ///<summary>
        ///点钟数量
        /// </summary>
        public int? i_clock_number { get; set; }
        ///<summary>
        ///钟数量
        /// </summary>
        public int? i_oclock_number { get; set; }
        ///<summary>
        ///钟超数量
        /// </summary>
        public int? i_overtime_number { get; set; }
        ///<summary>
        ///班次编码
        /// </summary>
        public int? i_bc_pk { get; set; }
        ///<summary>
        ///班次名称
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_bc_name { get; set; }
        ///<summary>
        ///性别
        /// </summary>
        public int? i_gender { get; set; }
        ///<summary>
        ///排钟时间
        /// </summary>
        public DateTime? t_pz_clock_time { get; set; }
        ///<summary>
        ///排钟次数
        /// </summary>
        public int? i_pz_number { get; set; }
        ///<summary>
        ///固定次数
        /// </summary>
        public int? i_fixed_number { get; set; }
        ///<summary>
        ///选钟次数
        /// </summary>
        public int? i_select_clock_number { get; set; }
        ///<summary>
        ///叫钟次数
        /// </summary>
        public int? i_call_clock_number { get; set; }
        ///<summary>
        ///加钟次数
        /// </summary>
        public int? i_jia_clock_number { get; set; }

        #endregion
        public int? i_state { get; set; }
        public int? i_class_flag { get; set; }
        public int? i_call_flag { get; set; }
        public int? i_real_clock_type { get; set; }
        public int? i_last_clock_number { get; set; }
        public DateTime? t_last_clock_time { get; set; }
    }
}
