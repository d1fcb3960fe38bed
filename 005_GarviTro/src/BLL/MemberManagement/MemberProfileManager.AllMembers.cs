/*
 * Loads every member row from the database into fresh mem_data objects and then replaces null text
 * fields with empty strings on some of them. The query reads a fixed set of columns into an
 * anonymous type, runs it, and copies each row into a new mem_data in memory. A second pass looks
 * at rows whose i_repeat is at least 1 and cleans the first row that shares each one's card
 * number. The context exists only inside the method, so the returned objects are not tracked by
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Validation;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        #region 获得会员详细资料 - 会员管理器
        /// <summary>
        /// Returns all rows with no filter on i_delete or i_status, so deleted or inactive members
        /// are included; an empty table gives an empty list.
        /// </summary>
        public List<mem_data> getAllZLList()
        {
            List<mem_data> info = null;
            // The context is disposed before the method returns, so callers cannot save changes to
            // the returned objects through it.
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Entity Framework cannot build an entity type such as mem_data inside a LINQ to
                // Entities query, so the columns go into an anonymous type first. The first ToList
                // runs the SQL, and the second Select builds the mem_data objects in memory. A
                // column added to the table must be added to both lists, or it comes back as its
                // default value.
                info = context.mem_data.Select(m => new
                {
                    m.i_birthday_type,
                    m.i_card_status,
                    m.i_card_type,
                    m.i_delete,
                    m.i_hy_cp_pc,
                    m.i_Introducer,
                    m.i_operator_pk,
                    m.i_pwd_type,
                    m.i_qiankuan,
                    m.i_qyyxq,
                    m.i_sex,
                    m.i_status,
                    m.i_time_limit_type,
                    m.i_total_time,
                    m.i_web_shop,
                    m.i_repeat,
                    m.pk,
                    m.t_create_time,
                    m.t_faka_time,
                    m.t_youxiao_time,
                    m.v_address,
                    m.v_card_no,
                    m.v_hy_lx_name,
                    m.v_hy_lx_no,
                    m.v_id_card,
                    m.v_inlay_no,
                    m.v_Introducer_name,
                    m.v_Introducer_no,
                    m.v_mobile,
                    m.v_name,
                    m.v_nl_birthday,
                    m.v_no,
                    m.v_operator_name,
                    m.v_remark,
                    m.v_password,
                    m.v_telephone,
                    m.v_yl_birthday,
                    m.f_card_pay_money,
                    m.f_current_qk_money,
                    m.f_max_qk_money,
                    m.f_sc_money,
                    m.f_total_jifen,
                    m.f_total_money,
                    m.f_zs_money,
                    m.i_version,
                    m.i_total_coupon_amount,
                    m.v_photo_data
                }).ToList().Select(m => new mem_data()
                {
                    i_birthday_type = m.i_birthday_type,
                    i_card_status = m.i_card_status,
                    i_card_type = m.i_card_type,
                    i_delete = m.i_delete,
                    i_hy_cp_pc = m.i_hy_cp_pc,
                    i_Introducer = m.i_Introducer,
                    i_operator_pk = m.i_operator_pk,
                    i_pwd_type = m.i_pwd_type,
                    i_qiankuan = m.i_qiankuan,
                    i_qyyxq = m.i_qyyxq,
                    i_sex = m.i_sex,
                    i_status = m.i_status,
                    i_time_limit_type = m.i_time_limit_type,
                    i_total_time = m.i_total_time,
                    i_web_shop = m.i_web_shop,
                    i_repeat = m.i_repeat,
                    pk = m.pk,
                    t_create_time = m.t_create_time,
                    t_faka_time = m.t_faka_time,
                    t_youxiao_time = m.t_youxiao_time,
                    v_address = m.v_address,
                    v_card_no = m.v_card_no,
                    v_hy_lx_name = m.v_hy_lx_name,
                    v_hy_lx_no = m.v_hy_lx_no,
                    v_id_card = m.v_id_card,
                    v_inlay_no = m.v_inlay_no,
                    v_Introducer_name = m.v_Introducer_name,
                    v_Introducer_no = m.v_Introducer_no,
                    v_mobile = m.v_mobile,
                    v_name = m.v_name,
                    v_nl_birthday = m.v_nl_birthday,
                    v_no = m.v_no,
                    v_operator_name = m.v_operator_name,
                    v_remark = m.v_remark,
                    v_password = m.v_password,
                    v_telephone = m.v_telephone,
                    v_yl_birthday = m.v_yl_birthday,
                    f_card_pay_money = m.f_card_pay_money,
                    f_current_qk_money = m.f_current_qk_money,
                    f_max_qk_money = m.f_max_qk_money,
                    f_sc_money = m.f_sc_money,
                    f_total_jifen = m.f_total_jifen,
                    f_total_money = m.f_total_money,
                    f_zs_money = m.f_zs_money,
                    i_version = m.i_version,
                    i_total_coupon_amount = m.i_total_coupon_amount,
                    v_photo_data = m.v_photo_data

                }).ToList();

                if (info != null && info.Count > 0)
                {
                    // Picks out the rows marked as repeated. Any value of 1 or more counts,
                    // whether it is 1 or 5.
                    var qaStr = info.Where(s => s.i_repeat >= 1).ToList();

                    if (qaStr != null && qaStr.Count > 0)
                    {
                        foreach (var item in qaStr)
                        {
                            // The lookup returns the first row in list order with the same card
                            // number, and that row may not be the marked one. For example, if row
                            // A has card "001" and i_repeat 0, and row B has card "001" and
                            // i_repeat 2, then B is selected but A is the row that gets cleaned. A
                            // null card number matches the first row whose card number is also
                            // null.
                            var mStr = info.FirstOrDefault(s => s.v_card_no == item.v_card_no);

                            if (mStr != null)
                            {
                                // Only these six text fields are changed from null to ""; all
                                // other fields keep their null values. Because mStr is an element
                                // of info, the change shows up in the returned list.
                                mStr.v_card_no = mStr.v_card_no == null ? "" : mStr.v_card_no;
                                mStr.v_name = mStr.v_name == null ? "" : mStr.v_name;
                                mStr.v_inlay_no = mStr.v_inlay_no == null ? "" : mStr.v_inlay_no;
                                mStr.v_telephone = mStr.v_telephone == null ? "" : mStr.v_telephone;
                                mStr.v_mobile = mStr.v_mobile == null ? "" : mStr.v_mobile;
                                mStr.v_id_card = mStr.v_id_card == null ? "" : mStr.v_id_card;


                            }
                        }
                    }

                }
            }
            // Returns the same list built above, including the rows changed in place by the loop.
            return info;
        }
        #endregion

    }
}
