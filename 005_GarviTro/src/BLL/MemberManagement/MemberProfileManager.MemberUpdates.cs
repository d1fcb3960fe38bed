/*
 * Writes member rows in the mem_data table with raw parameterized SQL, and maps integer operation
 * codes to display labels. Each update method opens its own context and runs one UPDATE keyed on
 * model.pk. It returns true when the database reports at least one affected row. The methods share
 * no state and can be called in any order. Every written column takes the model's value as it
 * stands, so callers load and adjust a full mem_data before calling. The label lookup touches no
 * database.
 */
using System.Data.Entity;
using MySql.Data.MySqlClient;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        #region 获取操作名
        /// <summary>
        /// 根据类型获取操作名 
        /// </summary> 
        /// <returns></returns>
        public string getMemberOperationTypeName(int opType)
        {
            // This initial value is what the method returns when opType matches none of the cases,
            // for example -1 or 16.
            string type = "";

            // Codes 0 to 15 each have a case. The switch only picks a label and has no side
            // effect, so it is cheap to call for display.
            switch (opType)
            {
                
                case 0://0:注册会员
                    type = "注册会员";
                    break;
                case 1://1:修改会员
                    type = "修改会员";
                    break;
                case 2://2:删除会员
                    type = "删除会员";
                    break;
                case 3://3:激活会员
                    type = "激活会员";
                    break;
                // From here on the cases have no inline code comment, so the label literal is the
                // only description of each code.
                case 4:
                    type = "续费会员";
                    break;
                case 5:
                    type = "充值会员";
                    break;
                case 6:
                    type = "会员退余额";
                    break;
                case 7:
                    type = "会员补余额";
                    break;
                case 8:
                    type = "旧卡拷身份";
                    break;
                case 9:
                    type = "";
                    break;
                case 10:
                    type = "消费会员";
                    break;
                case 11:
                    type = "会员退款";
                    break;
                case 12:
                    type = "会员积分";
                    break;
                case 13:
                    type = "更改会员类型";
                    break;
                case 14:
                    type = "会员发卡时间";
                    break;
                case 15:
                    type = "刷新会员信息";
                    break;
            }

            // The result is never null, because type is initialised before the switch and every
            // case assigns a literal.
            return type;
        }

        #endregion
        #region 修改会员信息
        /// <summary>
        /// 修改会员信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemInfo(mem_data model)
        {
            // Stays false when the UPDATE matches no row, such as a pk that does not exist, so
            // callers can tell a missing member from a completed write.
            bool isSuccess = false;
            // Each call creates and disposes a new context. ExecuteSqlCommand bypasses entity
            // tracking, so a mem_data entity already loaded elsewhere keeps its old values until
            // it is reloaded.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Every listed column is overwritten from the model, including password, photo and
                // fingerprint fields, so the model must carry current values for anything that is
                // not meant to change. Balance, count, points, coupon and repeat columns are left
                // out, so a profile edit cannot reset them. The narrower methods below write those
                // columns.
                string sql = @"update mem_data set i_birthday_type =@i_birthday_type, i_card_status=@i_card_status,i_card_type=@i_card_type,i_delete=@i_delete,
i_hy_cp_pc=@i_hy_cp_pc,i_Introducer=@i_Introducer,i_operator_pk=@i_operator_pk,i_pwd_type=@i_pwd_type,i_qiankuan= @i_qiankuan,
i_qyyxq=@i_qyyxq,i_sex=@i_sex,i_status=@i_status,i_time_limit_type=@i_time_limit_type,t_create_time=@t_create_time,
t_faka_time=@t_faka_time,t_youxiao_time=@t_youxiao_time,v_address=@v_address,v_card_no=@v_card_no,v_hy_lx_name=@v_hy_lx_name,
v_hy_lx_no=@v_hy_lx_no,v_id_card=@v_id_card,v_inlay_no=@v_inlay_no,v_Introducer_name=@v_Introducer_name,v_Introducer_no=@v_Introducer_no,
v_mobile=@v_mobile,v_name=@v_name,v_nl_birthday=@v_nl_birthday,v_no=@v_no,v_operator_name=@v_operator_name,v_password=@v_password,
v_photo_data=@v_photo_data,v_remark=@v_remark,v_telephone=@v_telephone,v_yl_birthday=@v_yl_birthday,v_zhiwen1=@v_zhiwen1,
v_zhiwen2=@v_zhiwen2,v_zhiwen3=@v_zhiwen3,f_card_pay_money=@f_card_pay_money,f_max_qk_money=@f_max_qk_money,
i_version=@i_version,i_send_sms=@i_send_sms where pk=@pk";
                // Each @name in the SQL text is bound by a MySqlParameter with the same name.
                // Adding a column means adding both the assignment and its parameter, and values
                // travel as parameters rather than concatenated text.
                if (db.Database.ExecuteSqlCommand(sql, new MySqlParameter("@i_birthday_type", model.i_birthday_type),
                    new MySqlParameter("@i_card_status", model.i_card_status),
                    new MySqlParameter("@i_card_type", model.i_card_type),
                    new MySqlParameter("@i_delete", model.i_delete),
                    new MySqlParameter("@i_hy_cp_pc", model.i_hy_cp_pc),
                    new MySqlParameter("@i_Introducer", model.i_Introducer),
                    new MySqlParameter("@i_operator_pk", model.i_operator_pk),
                    new MySqlParameter("@i_pwd_type", model.i_pwd_type),
                    new MySqlParameter("@i_qiankuan", model.i_qiankuan),
                    new MySqlParameter("@i_qyyxq", model.i_qyyxq),
                    new MySqlParameter("@i_sex", model.i_sex),
                    new MySqlParameter("@i_status", model.i_status),
                    new MySqlParameter("@i_time_limit_type", model.i_time_limit_type),
                    new MySqlParameter("@t_create_time", model.t_create_time),
                    new MySqlParameter("@t_faka_time", model.t_faka_time),
                    new MySqlParameter("@t_youxiao_time", model.t_youxiao_time),
                    new MySqlParameter("@v_address", model.v_address),
                    new MySqlParameter("@v_card_no", model.v_card_no),
                    new MySqlParameter("@v_hy_lx_name", model.v_hy_lx_name),
                    new MySqlParameter("@v_hy_lx_no", model.v_hy_lx_no),
                    new MySqlParameter("@v_id_card", model.v_id_card),
                    new MySqlParameter("@v_inlay_no", model.v_inlay_no),
                    new MySqlParameter("@v_Introducer_name", model.v_Introducer_name),
                    new MySqlParameter("@v_Introducer_no", model.v_Introducer_no),
                    new MySqlParameter("@v_mobile", model.v_mobile),
                    new MySqlParameter("@v_name", model.v_name),
                    new MySqlParameter("@v_nl_birthday", model.v_nl_birthday),
                    new MySqlParameter("@v_no", model.v_no),
                    new MySqlParameter("@v_operator_name", model.v_operator_name),
                    new MySqlParameter("@v_password", model.v_password),
                    new MySqlParameter("@v_photo_data", model.v_photo_data),
                    new MySqlParameter("@v_remark", model.v_remark),
                    new MySqlParameter("@v_telephone", model.v_telephone),
                    new MySqlParameter("@v_yl_birthday", model.v_yl_birthday),
                    new MySqlParameter("@v_zhiwen1", model.v_zhiwen1),
                    new MySqlParameter("@v_zhiwen2", model.v_zhiwen2),
                    new MySqlParameter("@v_zhiwen3", model.v_zhiwen3),
                    new MySqlParameter("@f_card_pay_money", model.f_card_pay_money),
                    new MySqlParameter("@f_max_qk_money",model.f_max_qk_money),
                    new MySqlParameter("@i_version",model.i_version),
                    new MySqlParameter("@i_send_sms",model.i_send_sms),
                    new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            // Returned after the context is disposed. An exception from ExecuteSqlCommand
            // propagates to the caller instead of producing false.
            return isSuccess;
        }

        #endregion

        #region 修改会员金额(前款、退款、补余额等操作,余额减则为负数)
        /// <summary>
        /// 修改会员金额(前款、退款、补余额等操作,余额减则为负数)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemMoney(mem_data model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The four money columns get absolute values from the model and are not added to
                // the stored amounts, so the caller computes the new balances first. For example,
                // a stored total of 100 and a refund of 30 means setting model.f_total_money to 70
                // before the call.
                string sql = "update mem_data set f_total_money=@f_total_money, f_zs_money=@f_zs_money,f_sc_money=@f_sc_money,f_current_qk_money=@f_current_qk_money where pk = @pk";
                // Only model.pk selects the row. A pk with no match yields zero affected rows, and
                // isSuccess stays false.
                if (db.Database.ExecuteSqlCommand(sql, new MySqlParameter("@f_total_money", model.f_total_money),
                    new MySqlParameter("@f_zs_money", model.f_zs_money),
                    new MySqlParameter("@f_sc_money", model.f_sc_money),
                    new MySqlParameter("@f_current_qk_money", model.f_current_qk_money),
                    new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }
        #endregion

        #region 修改会员次数
        /// <summary>
        /// 修改会员次数 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemTimes(mem_data model)
        {
            // This is the only method here that checks for a null model. It returns false before
            // any connection is opened.
            bool isSuccess = false; if (model == null) { return isSuccess; }
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // i_total_time is replaced rather than incremented, so the caller passes the
                // already adjusted count. For example, 10 remaining minus 1 used means passing 9.
                string sql = "update mem_data set i_total_time=@i_total_time where pk = @pk";
                if (db.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@i_total_time", model.i_total_time),
                     new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 修改会员优惠卷使用次数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemCouponTimes(mem_data model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Sets i_total_coupon_amount to the model's value. This is the same statement
                // UpdateMemCouponAmount runs.
                string sql = "update mem_data set i_total_coupon_amount=@i_total_coupon_amount where pk = @pk";
                if (db.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@i_total_coupon_amount", model.i_total_coupon_amount),
                     new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 修改会员状态
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemStatus(mem_data model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only i_status changes here. UpdateMemInfo also writes i_status, so a later
                // profile save built from an older model would replace the status set by this
                // call.
                string sql = "update mem_data set i_status=@i_status where pk = @pk";
                if (db.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@i_status", model.i_status),
                     new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// 修改会员积分
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemJiFen(mem_data model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Points are stored exactly as given, so the caller adds or subtracts first. For
                // example, 500 stored plus 20 earned means passing 520.
                string sql = "update mem_data set f_total_jifen=@f_total_jifen where pk = @pk";
                if (db.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@f_total_jifen", model.f_total_jifen),
                     new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 修改会员优惠卷金额
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemCouponAmount(mem_data model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Writes i_total_coupon_amount as an absolute value, using the same statement as
                // UpdateMemCouponTimes.
                string sql = "update mem_data set i_total_coupon_amount=@i_total_coupon_amount where pk = @pk";
                if (db.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@i_total_coupon_amount", model.i_total_coupon_amount),
                     new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes only i_repeat for the member with model.pk. It follows the same open, execute and
        /// check pattern as the other single-column updates.
        /// </summary>
        public bool UpdateMemRepeat(mem_data model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                string sql = "update mem_data set i_repeat=@i_repeat where pk = @pk";
                if (db.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@i_repeat", model.i_repeat),
                     new MySqlParameter("@pk", model.pk)) > 0)
                {
                    isSuccess = true;
                }
            }
            // True only when the UPDATE reported at least one affected row for model.pk.
            return isSuccess;
        }
        #endregion
    }
}
