/*
 * Reads every mem_data row through a column projection, copies each into a new mem_data object,
 * and returns that list from getAllZLZhiWenList. Before returning, it fills some null text fields
 * with empty text on rows whose v_no equals some row's v_card_no. Then, for each row whose v_no is
 * null, it copies v_card_no into v_no and saves that one column. The blank-filling must run before
 * the save step, and both run inside one zenraren_vip_proEntitiesConn context that is disposed
 * when the method ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MySql.Data;
using MySql.Data.MySqlClient;
using System.Data.Common;
using System.Data.Entity;
using GarviTro.BLL.MemberManagement;
using System.Runtime.CompilerServices;
using System.Data.Entity.Core.Objects;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// 会员信息管理
    /// </summary>
    public partial class MemberProfileManager
    {
        #region ZZAPI主题接口

        /// <summary>
        /// 获取所有左乐指纹列表
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<mem_data> getAllZLZhiWenList()
        {
            // A query expression always yields a query object, so the check below passes and this
            // is always assigned; an empty table gives an empty list.
            List<mem_data> resultList = null;
            // The saves further down use this same context, so they have to stay inside this
            // block; the context is disposed once it ends.
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // Projecting into an anonymous type makes the query read only these columns and
                // leaves the results untracked, so nothing is linked to the context until it is
                // attached.
                var query = from c in dbc.mem_data
                            select new
                            {
                                c.i_birthday_type,
                                c.i_card_status,
                                c.i_card_type,
                                c.i_delete,
                                c.i_hy_cp_pc,
                                c.i_Introducer,
                                c.i_operator_pk,
                                c.i_pwd_type,
                                c.i_qiankuan,
                                c.i_qyyxq,
                                c.i_sex,
                                c.i_status,
                                c.i_time_limit_type,
                                c.i_total_time,
                                c.pk,
                                c.t_create_time,
                                c.t_faka_time,
                                c.t_youxiao_time,
                                c.v_address,
                                c.v_card_no,
                                c.v_hy_lx_name,
                                c.v_hy_lx_no,
                                c.v_id_card,
                                c.v_inlay_no,
                                c.v_Introducer_name,
                                c.v_Introducer_no,
                                c.v_mobile,
                                c.v_name,
                                c.v_nl_birthday,
                                c.v_no,
                                c.v_operator_name,
                                c.v_remark,
                                c.v_password,
                                c.v_telephone,
                                c.v_yl_birthday,
                                c.f_card_pay_money,
                                c.f_current_qk_money,
                                c.f_max_qk_money,
                                c.f_sc_money,
                                c.f_total_jifen,
                                c.f_total_money,
                                c.f_zs_money,
                                c.v_zhiwen1,
                                c.v_zhiwen2,
                                c.v_zhiwen3
                            };

                if (query != null)
                {
                    // ToList runs the SQL; the Select after it runs in memory and builds one plain
                    // mem_data per row read.
                    resultList = query.ToList().Select(m => new mem_data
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
                        v_zhiwen1 = m.v_zhiwen1,
                        v_zhiwen2 = m.v_zhiwen2,
                        v_zhiwen3 = m.v_zhiwen3

                    }).ToList();

                    if (resultList != null && resultList.Count > 0)
                    {
                        // Only rows with a non-empty v_no or v_card_no act as the source of a
                        // match below, although any row can still be the row that is matched.
                        var repeatInfos = resultList.Where(x => !string.IsNullOrEmpty(x.v_no) || !string.IsNullOrEmpty(x.v_card_no)).ToList();

                        if (repeatInfos != null && repeatInfos.Count > 0)
                        {
                            foreach (var item in repeatInfos)
                            {
                                // Strings are compared by value, and the first hit wins if several
                                // rows share that v_no. If item.v_card_no is null, the first row
                                // with a null v_no is matched. Example: a row with v_card_no "A7"
                                // matches the row whose v_no is "A7", and that may be the row
                                // itself.
                                var repeatItem = resultList.FirstOrDefault(m => m.v_no == item.v_card_no);

                                if (repeatItem != null)
                                {
                                    // Only these six fields go from null to empty text; other null
                                    // fields keep their nulls.
                                    if (repeatItem.v_card_no == null)
                                    {
                                        repeatItem.v_card_no = "";
                                    }

                                    if (repeatItem.v_name == null)
                                    {
                                        repeatItem.v_name = "";
                                    }

                                    if (repeatItem.v_inlay_no == null)
                                    {
                                        repeatItem.v_inlay_no = "";
                                    }

                                    if (repeatItem.v_telephone == null)
                                    {
                                        repeatItem.v_telephone = "";
                                    }

                                    if (repeatItem.v_mobile == null)
                                    {
                                        repeatItem.v_mobile = "";
                                    }

                                    if (repeatItem.v_id_card == null)
                                    {
                                        repeatItem.v_id_card = "";
                                    }
                                }
                            }
                        }
                    }

                    // Any exception from Attach or SaveChanges ends this loop and is discarded.
                    // Rows saved before it stay saved, and the list is returned either way.
                    try
                    {
                        if (resultList != null && resultList.Count > 0)
                        {
                            // This runs after the blank-filling above. A null-v_no row that was
                            // matched there and had a null v_card_no now holds empty text, so
                            // empty text is what gets saved as its v_no.
                            var fixNullResult = resultList.Where(m => m.v_no == null).ToList();

                            if (fixNullResult != null && fixNullResult.Count > 0)
                            {
                                foreach (var m in fixNullResult)
                                {
                                    // This is always true here, because the filter above picked
                                    // only rows whose v_no is null.
                                    if (string.IsNullOrEmpty(m.v_no))
                                    {
                                        // The copy holds only the columns read above, so only
                                        // v_no is written; the row's other columns stay as stored.
                                        dbc.mem_data.Attach(m);
                                        // If v_card_no is also null, v_no stays null and null is
                                        // written.
                                        m.v_no = m.v_card_no;
                                        // An attached entity starts as Unchanged, so without this
                                        // flag SaveChanges would write nothing for it.
                                        dbc.Entry(m).Property(p => p.v_no).IsModified = true;
                                        // Each row is saved in its own call, so each update is
                                        // committed on its own, and a failure part way leaves the
                                        // earlier rows written.
                                        dbc.SaveChanges();
                                    }
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
            }

            // Returns detached mem_data objects. Rows whose member number was null get it from
            // the card number, and only that column is saved. Apart from that, some matched rows
            // have null card, name, chip, phone, mobile or ID fields set to empty text. Those
            // changes are not written back to the database.
            return resultList;
        }

        #endregion
    }
}
