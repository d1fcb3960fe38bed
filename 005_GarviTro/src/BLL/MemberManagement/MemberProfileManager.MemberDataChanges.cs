/*
 * Maintains member data in mem_data. Raw SQL sent through MySqlHelper rewrites or replaces code
 * values across several columns. Entity Framework contexts add, update and delete individual
 * mem_data rows. A cascading delete removes a member's rows by member number and then calls other
 * managers' delete methods for related records. Any string spliced into SQL passes through
 * EscapeSqlValue first, and the Entity Framework methods each open and dispose their own context,
 * so no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro.Common;
using GarviTro.BLL.PointManagement;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 会员来源删除
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int modifyHyglzlLxValue(string newNo, string oldNo)
        {
            MySqlHelper mySql = new MySqlHelper();
            // A null code escapes to null, and concatenating null in C# adds nothing, so it
            // becomes '' inside the SQL literals below.
            string safeNewNo = EscapeSqlValue(newNo);
            string safeOldNo = EscapeSqlValue(oldNo);

            //惠友卡/小票/来源
            using (new zenraren_vip_proEntitiesConn())
            {
                // Each column is rewritten by its own UPDATE; REPLACE is a substring match, so any
                // occurrence of newNo inside a longer code is rewritten too, not only whole-value
                // matches. The mobile and ID card columns are changed only on a whole-value match.
                string sql = "update mem_data set v_hyk_no=replace(v_hyk_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                mySql.ExecuteSql(sql);

                // Example: with newNo "01" and oldNo "09", a v_xp_no of "A01B" becomes "A09B".
                sql = "update mem_data set v_xp_no=replace(v_xp_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                mySql.ExecuteSql(sql);

                // Unlike the REPLACE updates, this update and the ones for v_mobile_2 and
                // v_id_card change only cells that equal newNo exactly.
                sql = "update mem_data set v_mobile_1='" + safeOldNo + "' where v_mobile_1='" + safeNewNo + "'";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_mobile_2='" + safeOldNo + "' where v_mobile_2='" + safeNewNo + "'";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_lxbg_no=replace(v_lxbg_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_type_no=replace(v_type_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_attr_no=replace(v_attr_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_attr_no=replace(v_attr_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_id_card='" + safeOldNo + "' where v_id_card='" + safeNewNo + "'";
                mySql.ExecuteSql(sql);

                sql = "update mem_data set v_level_no=replace(v_level_no,'" + safeNewNo + "','" + safeOldNo + "') ";
                // Only the row count of this last statement is returned, and the counts from the
                // earlier updates are discarded.
                return mySql.ExecuteSql(sql);
            }
        }

        /// <summary>
        /// 清理会员来源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void deleteHyglzlLxValue()
        {
            List<mem_type> lxDataList = MemberProfileManager.Instance.GetAllAndDeleteLxModelList();
            // A null or empty list returns at once without deleting anything.
            if (lxDataList == null || lxDataList.Count == 0)
            {
                return;
            }
            foreach (var lxModel in lxDataList)
            {
                // Only entries whose i_web_upload is nonzero are passed to DeleteType, and entries
                // with 0 are left alone.
                if (lxModel.i_web_upload != 0)
                {
                    DeleteType(lxModel.v_no);
                }
            }
        }

        /// <summary>
        /// 判断会员类别是否存在于等级规则表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetMemTypeToDiscount(int pk)
        {
            // Starts as true and turns false once any mem_type row has i_zkfa_pk equal to pk. For
            // example, if a type row has i_zkfa_pk 5, GetMemTypeToDiscount(5) returns false.
            bool flag = true;

            using (zenraren_vip_proEntitiesConn vipDB = new zenraren_vip_proEntitiesConn())
            {
                var model = vipDB.mem_type.FirstOrDefault(m => m.i_zkfa_pk == pk);
                if (model != null)
                {
                    flag = false;
                }

            }
            return flag;
        }

        /// <summary>
        /// 修改会员共有来源对应的值
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int modifyLxAndHyglzlDeleteValue(string newNo, int delete)
        {
            MySqlHelper mySql = new MySqlHelper();
            // The integer is written as a quoted string, and only rows whose v_lxbg_no equals
            // newNo exactly are changed. For example, delete 0 sets those cells to '0'.
            string sql = "update mem_data set v_lxbg_no='" + delete.ToString() + "' where v_lxbg_no='" + EscapeSqlValue(newNo) + "'";
            return mySql.ExecuteSql(sql);
        }

        /// <summary>
        /// 获取会员属性列表(版本)
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_type> GetMemberTypeListWebVersion()
        {
            List<mem_type> typeList = null;
            using (zenraren_vip_proEntitiesConn vipDB = new zenraren_vip_proEntitiesConn())
            {
                // Projecting to an anonymous type first limits the query to four columns. The
                // first ToList runs it, and the mem_type objects are then built in memory. Every
                // other property keeps its default value.
                typeList = vipDB.mem_type.Select(m => new { m.i_version, m.pk, m.v_no, m.v_name }).ToList().Select(m => new mem_type
                {
                    i_version = m.i_version,
                    pk = m.pk,
                    v_no = m.v_no,
                    v_name = m.v_name
                }).ToList();
            }

            return typeList;
        }

        /// <summary>
        /// 增资
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zlAdd(mem_data model)
        {
            bool isExit = false;
            using (zenraren_vip_proEntitiesConn zlDB = new zenraren_vip_proEntitiesConn())
            {
                // The six string columns are set from null to "" on the caller's object before the
                // insert, so the caller sees these changes.
                if (model.v_card_no == null)
                {
                    model.v_card_no = "";
                }
                if (model.v_name == null)
                {
                    model.v_name = "";
                }
                if (model.v_inlay_no == null)
                {
                    model.v_inlay_no = "";
                }
                if (model.v_telephone == null)
                {
                    model.v_telephone = "";
                }
                if (model.v_mobile == null)
                {
                    model.v_mobile = "";
                }
                if (model.v_id_card == null)
                {
                    model.v_id_card = "";
                }
                zlDB.mem_data.Add(model);
                // Returns true when at least one row was written.
                isExit = zlDB.SaveChanges() > 0;
            }
            return isExit;
        }

        /// <summary>
        /// 增资修改
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zlUpdate(mem_data model)
        {
            // A null model returns false without opening a context.
            if (model == null)
            {
                return false;
            }
            bool isExit = false;
            using (zenraren_vip_proEntitiesConn zlDB = new zenraren_vip_proEntitiesConn())
            {
                if (model.v_card_no == null)
                {
                    model.v_card_no = "";
                }
                if (model.v_name == null)
                {
                    model.v_name = "";
                }
                if (model.v_inlay_no == null)
                {
                    model.v_inlay_no = "";
                }
                if (model.v_telephone == null)
                {
                    model.v_telephone = "";
                }
                if (model.v_mobile == null)
                {
                    model.v_mobile = "";
                }
                if (model.v_id_card == null)
                {
                    model.v_id_card = "";
                }
                // When v_no is null or empty, v_mobile is replaced by v_card_no, which is at least
                // "" at this point because of the step above.
                if (String.IsNullOrEmpty(model.v_no))
                {
                    model.v_mobile = model.v_card_no;
                }
                zlDB.mem_data.Attach(model);
                // Marking the whole entry Modified makes the UPDATE write every mapped column from
                // model, so any field the caller left unset overwrites the stored value.
                zlDB.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isExit = zlDB.SaveChanges() > 0;
            }
            return isExit;
        }

        /// <summary>
        /// 增资删除
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zlDelete(int pk)
        {
            bool flag = false;
            mem_data modle = null;
            using (zenraren_vip_proEntitiesConn zlDB = new zenraren_vip_proEntitiesConn())
            {
                // Looks the row up by pk, and returns false if no row matches. That return still
                // disposes the context.
                modle = zlDB.mem_data.FirstOrDefault(m => m.pk == pk);
                if (modle == null)
                {
                    return false;
                }
                zlDB.mem_data.Remove(modle);
                flag = zlDB.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 根据会员编号删除相应会员及相关记录
        /// </summary>
        /// <param name="no"></param>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zlDeleteByNo(string no, string cardNo)
        {
            // No matching mem_data rows counts as success, so flag stays true in that case.
            bool flag = true;
            List<mem_data> memModels = null;
            using (zenraren_vip_proEntitiesConn vipDB = new zenraren_vip_proEntitiesConn())
            {
                memModels = vipDB.mem_data.Where(m => m.v_no == no).ToList();
                if (memModels == null || memModels.Count == 0)
                {
                    flag = true;
                }
                else
                {
                    // All rows sharing the member number are removed in one SaveChanges, so the
                    // result is true when at least one row was deleted.
                    vipDB.mem_data.RemoveRange(memModels);
                    flag = vipDB.SaveChanges() > 0;
                }


                //积分
                IntegralManager.Instance.hyJfDeleteByNo(no);
                // Points, sign-in, change history, balances, recharges, consumption, timed cards
                // and card-class records are deleted whether or not mem_data rows were found.
                // Their results do not affect the return value, and only the coupon deletion uses
                // cardNo rather than no.
                IntegralManager.Instance.hySignInDeleteByNo(no);
                //变更历史
                MemberProfileManager.Instance.hyLxbgDeleteByNo(no);
                //会员卡余额
                MemberProfileManager.Instance.hykCzDeleteByNo(no);
                //会员充值信息
                MemberProfileManager.Instance.hyCzjlDeleteByNo(no);
                //会员消费记录
                MemberProfileManager.Instance.hyXfDeleteByMembenNo(no);
                //会员卡消费记录
                MemberProfileManager.Instance.hyCouponDeleteByMembenNo(cardNo);
                //时效卡
                MemberProfileManager.Instance.hyTimeDataDeleteByMembenNo(no);


                #region 删除卡类信息  delete  

                //删除充值信息
                MemberProfileManager.Instance.delRechargeModelList(no);
                //删除充值套餐卡信息
                MemberProfileManager.Instance.delRechargePackageModelList(no);
                //删除充值次数卡信息
                MemberProfileManager.Instance.delRechargeTimesModelList(no);
                //刷卡消费记录表
                MemberProfileManager.Instance.DeleteCardPayRecord(no);
                #endregion

            }
            return flag;
        }

        private static string EscapeSqlValue(string value)
        {
            // The connector's helper is named in full so that this call does not resolve to the
            // MySqlHelper used above for ExecuteSql. A null input comes back as null.
            return value == null ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
        }

    }
}
