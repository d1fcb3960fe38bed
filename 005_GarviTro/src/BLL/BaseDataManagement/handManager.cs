/*
 * Reads and writes the hand-tag tables through Entity Framework over MySQL: the base_hand_info
 * rows themselves, plus the related type, type-to-result-scheme, virtual role, parameter, colour,
 * box-setting and cabinet-lock tables. Most methods create their own context in a using block, do
 * one lookup or one save, and dispose it. Entities handed back are therefore no longer tracked,
 * and any later change must come back through an Update method. Whole-entity updates attach the
 * caller's object and mark it Modified, while the single-column updates run parameterised SQL that
 * leaves other columns alone. The lookups by hand number, lock number or MAC load the table into
 * memory and compare there. Success is reported as an affected-row count above zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// Has no instance fields, so calls share nothing except the database rows they touch; the
    /// order of calls matters only through those rows.
    /// </summary>
    public class HandManager
    {
        /// <summary>
        /// Built during type initialisation. HandManager has no fields, so this one shared object
        /// carries no state that concurrent callers could disturb.
        /// </summary>
        private static HandManager instance = new HandManager();

        public static HandManager Instance { get { return instance; } }
        /// <summary>
        /// 新增手牌
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool AddHand(base_hand_info model)
        {
            // There is no null check here: a null model makes DbSet.Add throw, whereas UpdateHand
            // returns false for null.
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the caller's object as Added in this short-lived context. If pk is
                // generated by the database, SaveChanges writes the new key back into that same
                // object.
                context.base_hand_info.Add(model);
                // SaveChanges returns the number of rows written, so one inserted row gives true.
                // Database errors are not caught and reach the caller.
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateHand(base_hand_info model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Attach starts tracking the caller's detached object in a brand-new context, so
                // no earlier copy with the same key is there to clash with it.
                context.base_hand_info.Attach(model);
                // Marking the whole entity Modified makes the UPDATE write every mapped column
                // from the caller's object. A property the caller left at its default overwrites
                // the stored value; the single-column Update methods below change only the columns
                // they name.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // In Entity Framework 6 an UPDATE that matches no row raises a concurrency
                // exception instead of returning 0, so a missing pk surfaces as an exception
                // rather than as false.
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 清空手牌的编码
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <returns>true 成功，false 失败</returns>
        public bool ClearHandLockIsn(int hand_pk)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The SQL sets only v_cabinet_lock_isn to NULL for the given pk and bypasses
                // change tracking, so an entity the caller already holds keeps its old lock number
                // in memory.
                string sql = "update base_hand_info set v_cabinet_lock_isn = null where  pk=@pk";
                // ExecuteSqlCommand returns 0 when no row has this pk, which leaves returnValue
                // false.
                if (context.Database.ExecuteSqlCommand(sql, new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }


        /// <summary>
        /// 更新手牌柜锁
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="codeIns">柜锁编号</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandLockIsn(int hand_pk,string codeIns)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Writes the lock number that GetLockHandModel later searches on; ClearHandLockIsn
                // is the counterpart that empties it. Only this column changes.
                string sql = "update base_hand_info set v_cabinet_lock_isn = @codeIns where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql, 
                    new MySql.Data.MySqlClient.MySqlParameter("@codeIns", codeIns), 
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk))>0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌编号
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="v_hand_isn">手牌编号</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandIsnCode(int hand_pk, string v_hand_isn)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // v_hand_isn is the first field compared by GetNoHandModel and
                // GetNoAndNameHandModel, so a new code takes effect in those lookups at once. No
                // uniqueness check is made here; isGetISNHandModel is the existing way to test
                // whether a code is already in use.
                string sql = "update base_hand_info set v_hand_isn = @v_hand_isn where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@v_hand_isn", v_hand_isn),
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 更新手牌金额
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="f_sp_money">水品金额</param>
        /// <param name="f_dd_money">登记金额</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandItemMoney( int hand_pk, decimal f_sp_money ,decimal f_dd_money)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Both amounts replace the stored values rather than being added to them, so a
                // caller accumulating charges passes the new totals. f_dd_money is also written by
                // UpdateHandTimesRuleInfo, and whichever call runs later wins.
                string sql = "update base_hand_info set f_sp_money = @f_sp_money,f_dd_money = @f_dd_money where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@f_sp_money", f_sp_money),
                    new MySql.Data.MySqlClient.MySqlParameter("@f_dd_money", f_dd_money),
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 最新手牌-计时规则信息
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="f_room_money">开房金额</param>
        /// <param name="f_dd_money">定单金额</param>
        /// <param name="i_jfsc">计费时长</param>
        /// <param name="f_fwf_money">服务费</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandTimesRuleInfo(int hand_pk , decimal f_room_money,decimal f_dd_money ,int i_jfsc, decimal f_fwf_money)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Room charge, order amount, billing duration i_jfsc and service fee are replaced
                // in one UPDATE statement, so for this pk the four values change together or not
                // at all.
                string sql = "update base_hand_info set f_room_money = @f_room_money ,f_dd_money = @f_dd_money,"
                    + "i_jfsc = @i_jfsc,f_fwf_money = @f_fwf_money where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@f_room_money", f_room_money),
                    new MySql.Data.MySqlClient.MySqlParameter("@f_dd_money", f_dd_money),
                    new MySql.Data.MySqlClient.MySqlParameter("@i_jfsc", i_jfsc),
                    new MySql.Data.MySqlClient.MySqlParameter("@f_fwf_money", f_fwf_money),
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 更新手牌包间信息
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="i_room_pk">包间pk</param>
        /// <param name="v_room_no">包间编号</param>
        /// <param name="v_room_name">包间名称</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandRoomInfo( int hand_pk, int i_room_pk ,string v_room_no, string v_room_name)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Links the hand to a room by pk and copies the room number and name onto the hand
                // row. ClearHistoryHandInfo later sets these same three columns back to 0 and
                // NULL.
                string sql = "update base_hand_info set i_room_pk = @i_room_pk ,v_room_no = @v_room_no,"
                    + "v_room_name = @v_room_name where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@i_room_pk", i_room_pk),
                    new MySql.Data.MySqlClient.MySqlParameter("@v_room_no", v_room_no),
                    new MySql.Data.MySqlClient.MySqlParameter("@v_room_name", v_room_name),
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 更新手牌状态
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="i_status">状态：0：正常，1：使用中</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandStatus(int hand_pk ,int i_status)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Several reads below depend on i_status. GetHandStatusList, GetBillNoHandModel
                // and GetZuHaoNoHandModel look for 1, and GetSexToHandModelList offers only 0.
                // GetHandStateByLockState reports any non-zero value as in use.
                string sql = "update base_hand_info set i_status = @i_status where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@i_status", i_status),
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 修改手牌类型信息
        /// </summary>
        /// <param name="hand_pk">手牌pk</param>
        /// <param name="v_type_name">手牌类型名称</param>
        /// <returns>true 成功，false 失败</returns>
        public bool UpdateHandType(int hand_pk, string v_type_name)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Only the type name stored on the hand row changes; i_type_pk, which the
                // type-based list queries filter on, stays as it was.
                string sql = "update base_hand_info set v_type_name = @v_type_name where  pk=@pk";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@v_type_name", v_type_name),
                    new MySql.Data.MySqlClient.MySqlParameter("@pk", hand_pk)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 删除手牌
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHand(int pk)
        {
            bool returnValue = false;
            base_hand_info model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first so that Remove has a tracked entity to delete. A pk with
                // no row returns false before any delete is issued.
                model = context.base_hand_info.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.base_hand_info.Remove(model);
                // Only this base_hand_info row is deleted. Lock rows keyed by its number and
                // parameter rows keyed by its pk stay until they are removed with their own
                // methods.
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌实体
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>手牌实体</returns>
        public base_hand_info GetHandModel(int pk)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk. A found entity comes out of a disposed
                // context untracked, so edits to it are saved only through UpdateHand or the
                // column updates.
                returnValue = context.base_hand_info.FirstOrDefault(q => q.pk == pk);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 根据手牌号码获取手牌实体信息
        /// </summary>
        /// <param name="strNo">手牌code或手牌no实体</param>
        /// <returns>手牌实体</returns>
        public base_hand_info GetNoHandModel(string strNo)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The whole table is read before the try, so a database failure propagates to the
                // caller. The comparisons below run in memory, where the conversion helpers can be
                // applied to each row.
                List<base_hand_info> list = context.base_hand_info.ToList();
                try
                {
                    // First pass: an exact text match on v_hand_isn (empty codes are skipped) or
                    // on v_no. The list is not sorted, so when numbers are duplicated the first
                    // matching row in database order wins.
                    returnValue = list.FirstOrDefault(q => (!string.IsNullOrEmpty(q.v_hand_isn)&& q.v_hand_isn == strNo) || q.v_no == strNo);

                    if (returnValue == null)
                    {
                        // Reached only when no exact text matched. strNo is converted with the
                        // common helper, and the numeric pass runs only for a positive result.
                        long h_no = strNo.ConvertObjectToLong();
                        // A conversion result of zero or less skips the numeric pass, and the
                        // method returns null.
                        if (h_no > 0)
                        {
                            // The second pass compares converted forms, so a row whose code or
                            // number differs from strNo as text but converts to the same value
                            // matches. For instance, if "01" and "1" both convert to 1, searching
                            // "01" finds the hand numbered "1".
                            returnValue = list.FirstOrDefault(q => (!string.IsNullOrEmpty(q.v_hand_isn) &&q.v_hand_isn.ConvertObjectToLong() == h_no) || q.v_no.ConvertObjectToLong() == h_no);
                            if (returnValue == null)
                            {
                                return null;
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception inside the try lands here and reruns only the exact-text pass.
                    // That call therefore loses the numeric match, and it returns null when no
                    // text matches.
                    returnValue = list.FirstOrDefault(q => (!string.IsNullOrEmpty(q.v_hand_isn) && q.v_hand_isn == strNo) || q.v_no == strNo);
                    if (returnValue == null)
                    {
                        return null;
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 根据手牌号码或者手牌编码获取手牌信息实体
        /// </summary>
        /// <param name="search">手牌编码(01、1号等)或手牌(号)(01、1等)</param>
        /// <returns>手牌实体</returns>
        public base_hand_info GetNoAndNameHandModel(string search)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Works like GetNoHandModel but adds v_name as a third field in both the exact and
                // the converted comparison, so a hand can also be found by its name.
                List<base_hand_info> list = context.base_hand_info.ToList();
                try
                {
                    // Exact text match on code, number or name. The row returned is the first in
                    // list order that satisfies any of the three; the order of the fields inside
                    // the OR does not rank them.
                    returnValue = list.FirstOrDefault(q => (!string.IsNullOrEmpty(q.v_hand_isn) && q.v_hand_isn == search) || q.v_no == search || q.v_name == search);

                    if (returnValue == null)
                    {
                        long h_no = search.ConvertObjectToLong();
                        if (h_no > 0)
                        {
                            // Numeric pass over all three fields, run only when no text matched
                            // and search converts to a positive value. A row matching on its name
                            // can win over a later row matching on its number, because list order
                            // decides.
                            returnValue = list.FirstOrDefault(q => (!string.IsNullOrEmpty(q.v_hand_isn) && q.v_hand_isn.ConvertObjectToLong() == h_no) || q.v_no.ConvertObjectToLong() == h_no || q.v_name.ConvertObjectToLong() == h_no);
                            if (returnValue == null)
                            {
                                return null;
                            }
                        }
                    }
                }
                catch
                {
                    // Fallback after any exception in the try: exact text only, and null when
                    // nothing matches.
                    returnValue = list.FirstOrDefault(q =>( !string.IsNullOrEmpty(q.v_hand_isn) && q.v_hand_isn == search) || q.v_no == search || q.v_name == search);
                    if (returnValue == null)
                    {
                        return null;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 根据柜锁号码获取手牌实体信息
        /// </summary>
        /// <param name="lockNo">柜锁号码</param>
        /// <returns>手牌实体</returns>
        public base_hand_info GetLockHandModel(string lockNo)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // The lock number is tried as a number first. If it converts to a positive
                    // value, only the converted comparison runs and there is no text fallback.
                    long h_no = lockNo.ConvertObjectToLong();
                    if (h_no > 0)
                    {
                        // Rows without a lock number are skipped before conversion, and the first
                        // converted match in table order is returned.
                        returnValue = context.base_hand_info.ToList().FirstOrDefault(q => !string.IsNullOrEmpty(q.v_cabinet_lock_isn) && q.v_cabinet_lock_isn.ConvertObjectToLong() == h_no);
                        if (returnValue == null)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Non-numeric input is compared in three spellings: lower case, as given,
                        // and upper case. This is not a full case-insensitive match: stored "Ab"
                        // against input "AB" compares "ab", "AB" and "AB", none of which is equal,
                        // so null is returned.
                        returnValue = context.base_hand_info.ToList().FirstOrDefault(q =>
                        !string.IsNullOrEmpty(q.v_cabinet_lock_isn) && (q.v_cabinet_lock_isn == lockNo.ToLower() || q.v_cabinet_lock_isn == lockNo || q.v_cabinet_lock_isn == lockNo.ToUpper()));
                        if (returnValue == null)
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    // After an exception the table is queried again, and only the exact spelling
                    // is tried.
                    returnValue = context.base_hand_info.ToList().FirstOrDefault(q =>
                       !string.IsNullOrEmpty(q.v_cabinet_lock_isn) && q.v_cabinet_lock_isn == lockNo);
                    if (returnValue == null)
                    {
                        return null;
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 根据组号获取手牌信息
        /// </summary>
        /// <param name="strNo">组号</param>
        /// <returns></returns>
        public List<base_hand_info> GetZuHaoNoHandModel(string strNo)
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // Keeps hands in group strNo that are in use (i_status 1), carry an order
                    // number other than the empty string, and have i_op_type 0. The whole filter
                    // runs in the database.
                    returnValue = context.base_hand_info.Where(q => q.v_zuhao_no == strNo && q.i_status == 1 && q.v_dd_no != "" && q.i_op_type == 0).ToList();
                    if (returnValue.Count == 0)
                    {
                        // No match returns null while a failure returns an empty list, so callers
                        // have to handle both.
                        return null;
                    }
                }
            }
            catch
            {
                returnValue = new List<base_hand_info>();
            }
            return returnValue;
        }
        /// <summary>
        /// 根据手牌编码获取手牌信息实体
        /// </summary>
        /// <param name="strISN">手牌编码(01、1号等)</param>
        /// <returns>手牌实体</returns>
        public base_hand_info GetISNHandModel(string strISN)
        {
            // Delegates to GetNoHandModel, so the match is not limited to the code: a hand whose
            // v_no equals strISN, or converts to the same number, is returned too.
            return GetNoHandModel(strISN);
        }
        /// <summary>
        /// 根据手牌编码判断编码是否存在
        /// </summary>
        /// <param name="strISN">手牌编码(01、1号等)</param>
        /// <returns></returns>
        public bool isGetISNHandModel(string strISN)
        {
            bool returnValue = false;
            // The existence check reuses GetNoHandModel. A candidate code therefore counts as
            // taken if it equals, or converts to the same number as, any hand's code or number.
            if (GetNoHandModel(strISN) != null)
            {
                returnValue = true;
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌列表信息
        /// </summary>
        /// <returns>实体列表</returns>
        public List<base_hand_info> GetHandModelList()
        {
            List<base_hand_info> returnValue =new List<base_hand_info>();
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // Never returns null: the list starts empty, ToList yields a list, and a
                    // failure leaves an empty list. An empty result therefore cannot tell "no
                    // hands" from "query failed".
                    returnValue = context.base_hand_info.ToList();
                }
            }
            catch
            {
                returnValue = new List<base_hand_info>();
            }
            return returnValue;
        }
        /// <summary>
        /// 通过性别获取手牌位置
        /// </summary>
        /// <param name="type">性别</param>
        /// <param name="childType">儿童类型</param>
        /// <returns></returns>
        public List<base_hand_info> GetSexToHandModelList(int type, int childType)
        {
            List<base_hand_info> returnValue = new List<base_hand_info>();
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // childType -1 means any child setting, so types are filtered by gender only;
                    // any other value also requires i_child to equal it.
                    if (childType == -1)
                    {
                        // Type rows come back in database order, and hands are appended type by
                        // type in that order. For types with pk 3 and 5, all free hands of type 3
                        // come before those of type 5.
                        List<base_hand_type> listType = context.base_hand_type.Where(q => q.i_gender == type).ToList();
                        if (listType == null)
                        {
                            return returnValue;
                        }
                        foreach (var item in listType)
                        {
                            // Each type triggers its own query, which keeps only hands with
                            // i_status 0, the not-in-use value used by the other status reads.
                            List<base_hand_info> listHand = context.base_hand_info.Where(q => q.i_type_pk == item.pk &&q.i_status == 0).ToList();
                            if (listHand != null && listHand.Count > 0)
                            {
                                returnValue.AddRange(listHand);
                            }
                        }
                        return returnValue;
                    }
                    List<base_hand_type> list = context.base_hand_type.Where(q => q.i_gender == type && q.i_child == childType).ToList();
                    if (list == null)
                    {
                        return returnValue;
                    }
                    foreach (var item in list)
                    {
                        List<base_hand_info> listHand = context.base_hand_info.Where(q => q.i_type_pk == item.pk && q.i_status == 0).ToList();
                        if (listHand != null && listHand.Count > 0)
                        {
                            returnValue.AddRange(listHand);
                        }
                    }
                }
            }
            catch
            {
                // A failure, even after some types were already added, replaces the partial result
                // with an empty list.
                returnValue = new List<base_hand_info>();
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌状态（查出使用中的）
        /// </summary>
        /// <returns></returns>
        public List<base_hand_info> GetHandStatusList()
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // Never null: a successful query gives the rows with i_status 1, and a failure
                    // gives an empty list.
                    returnValue = context.base_hand_info.Where(q => q.i_status == 1).ToList();
                }
            }
            catch
            {
                returnValue = new List<base_hand_info>();
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌禁用模式列表(查询未被禁用的手牌)
        /// </summary>
        /// <returns></returns>
        public List<base_hand_info> GetHandDisableModelList()
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // Keeps rows whose i_disable is 0, the enabled ones according to the summary;
                    // a failure returns an empty list rather than null.
                    returnValue = context.base_hand_info.Where(q => q.i_disable == 0).ToList();
                }
            }
            catch
            {
                returnValue = new List<base_hand_info>();
            }
            return returnValue;
        }
        /// <summary>
        /// 通过手牌编号查找手牌
        /// </summary>
        /// <param name="no">手牌编号</param>
        /// <returns></returns>
        public base_hand_info GetHandInfoModelToNo(string no)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup as GetHandInfoModelByNo, but disabled hands are skipped, so the
                // result is null when the only match is disabled.
                returnValue = context.base_hand_info.FirstOrDefault(q => q.i_disable == 0 && q.v_no == no);
            }
            return returnValue;
        }
        /// <summary>
        /// 通过编号查找手牌
        /// </summary>
        /// <param name="no">编号</param>
        /// <returns></returns>
        public base_hand_info GetHandInfoModelByNo(string no)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_no exactly, whether the hand is disabled or not, with no numeric
                // conversion. Here "01" does not find "1" the way it can in GetNoHandModel.
                returnValue = context.base_hand_info.FirstOrDefault(q => q.v_no == no);
            }
            return returnValue;
        }
        /// <summary>
        /// 通过手牌类型查找手牌列表
        /// </summary>
        /// <param name="pk">手牌类型</param>
        /// <returns></returns>
        public List<base_hand_info> GetHandInfoModelList(int pk)
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // A positive pk filters by type and hides disabled hands. Zero or a negative
                    // pk returns the whole table, disabled hands included.
                    if (pk > 0)
                    {
                        returnValue = context.base_hand_info.Where(q => q.i_type_pk == pk && q.i_disable == 0).ToList();
                    }
                    else
                    {
                        returnValue = context.base_hand_info.ToList();
                    }
                }
            }
            catch
            {
            }
            // The empty catch leaves returnValue null, so a failure returns null rather than an
            // empty list.
            return returnValue;
        }
        /// <summary>
        ///     获取手牌列表(不过滤禁用状态)..
        /// </summary>
        /// <param name="pk"> 手牌类型 </param>
        /// <returns> </returns>
        public List<base_hand_info> GetHandInfoModelListNoDisable(int pk)
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // Branches on pk the same way as GetHandInfoModelList but without the
                    // i_disable filter; a failure returns null.
                    if (pk > 0)
                    {
                        returnValue = context.base_hand_info.Where(q => q.i_type_pk == pk).ToList();
                    }
                    else
                    {
                        returnValue = context.base_hand_info.ToList();
                    }
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// 通过房间类型查找手牌列表(手牌属性与房间类别相同)
        /// </summary>
        /// <param name="pk">房间类型</param>
        /// <returns></returns>
        public List<base_hand_info> GetRoomPkHandInfoModelList(int pk)
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // A pk of zero or less runs no query and returns null, as does a failure.
                    // Otherwise the result is the enabled hands linked to that room.
                    if (pk > 0)
                    {
                        returnValue = context.base_hand_info.Where(q => q.i_room_pk == pk && q.i_disable == 0).ToList();
                    }
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// 三部曲，根据服务项目类型查询推荐的手牌
        /// </summary>
        /// <param name="guestPk">服务类型 12.女(其他)  13.男</param>
        /// <returns></returns>
        public List<base_hand_info> GetGuestRoomPkHandInfoModelList(int guestPk)
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    if (guestPk > 0)
                    {
                        // Selects enabled hands whose i_guest_room_pk equals the given service
                        // type. A non-positive value or a failure returns null.
                        returnValue = context.base_hand_info.Where(q => q.i_guest_room_pk == guestPk && q.i_disable == 0).ToList();
                    }
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        ///     通过手牌类型查找手牌列表
        /// </summary>
        /// <param name="pk"> 手牌类型 </param>
        /// <param name="stauts"> 手牌状态 </param>
        /// <returns> </returns>
        public List<base_hand_info> GetStatusHandInfoModelList(int pk, int stauts)
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // The database query filters by type only when pk is positive and always keeps
                    // enabled hands only; the status filter is applied afterwards in memory.
                    if (pk > 0)
                    {
                        returnValue = context.base_hand_info.Where(q => q.i_type_pk == pk && q.i_disable == 0).ToList();
                    }
                    else
                    {
                        returnValue = context.base_hand_info.Where(q => q.i_disable == 0).ToList();
                    }


                    // Any status below 0 means all statuses. Example: pk 0 with stauts 1 loads
                    // every enabled hand, then keeps those with i_status 1. A failure in either
                    // step returns null.
                    if (stauts >-1)
                    {
                        returnValue = returnValue.Where(p => p.i_status == stauts).ToList();
                    }
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// 通过手牌位置区域查找手牌列表
        /// </summary>
        /// <param name="pk">手牌位置区域</param>
        /// <returns></returns>
        public List<base_hand_info> GetAreaHandInfoModelList(int pk) 
        {
            List<base_hand_info> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // pk is not guarded, so 0 returns the hands whose i_room_area_pk is 0. A
                    // failure returns null.
                    returnValue = context.base_hand_info.Where(q => q.i_room_area_pk == pk).ToList();
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌组号
        /// </summary>
        /// <returns></returns>
        public string GetHandGroup()
        {
            long groupNo = 0;
            int time = 0;
            var IP = QuaviNex.Common.Computer.IpAddress;

            try
            {
                // The suffix comes from the last dot-separated part of the first address resolved
                // for this host name. If that address is IPv6 it has no dots, the single part
                // fails int.TryParse, and time stays 0.
                var name = System.Net.Dns.GetHostName();
                var ipadress = System.Net.Dns.GetHostEntry(name);
                var array = ipadress.AddressList[0].ToString();
                var ip = array.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                int.TryParse(ip[ip.Length - 1], out time);
            }
            catch
            {
            }
            // A zero suffix, whether from the IPv6 case, a failed resolution or an address ending
            // in 0, is replaced by a random value from 1 to 99, since Random.Next excludes its
            // upper bound.
            if (time == 0)
            {
                var rnd = new Random();
                time =   rnd.Next(1, 100);
            }
            // The group number is the Unix time in milliseconds followed by the suffix taken above
            // as three digits. For example, 1700000000000 ms with a suffix of 25 gives
            // "1700000000000025". Two terminals with different last address octets get different
            // numbers for the same millisecond.
            groupNo = getCurrentTimeStamp(DateTime.Now, true) * 1000 + time;
            // The 50 ms pause means two calls made one after another on the same thread read times
            // at least 50 ms apart, so their timestamp parts differ.
            System.Threading.Thread.Sleep(50);
            // A current millisecond stamp has 13 digits, so after the multiplication the result
            // has 16 digits and stays far inside the range of a long.
            return groupNo.ToString();
        }
        /// <summary>
        /// 获取当前时间戳
        /// </summary>
        /// <param name="dtime">时间</param>
        ///  <param name="isMinseconds">是否加入毫秒</param>
        /// <returns></returns>
        private long getCurrentTimeStamp(DateTime dtime, bool isMinseconds = false)
        {
            // The epoch has unspecified kind and DateTime.Now is local, so the subtraction works
            // in local wall-clock time. At UTC+8 the value is 8 × 3,600,000 = 28,800,000 ms larger
            // than the UTC-based Unix time.
            var startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            var timeSpan = dtime - startTime;
            // Convert.ToInt64 rounds the double to the nearest integer, with ties going to even,
            // rather than truncating it.
            return Convert.ToInt64(isMinseconds ? timeSpan.TotalMilliseconds : timeSpan.TotalSeconds);
        }
        /// <summary>
        /// 根据单号查找手牌
        /// </summary>
        /// <param name="strNo">单号</param>
        /// <returns></returns>
        public base_hand_info GetBillNoHandModel(string strNo)
        {
            base_hand_info returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Only an in-use hand (i_status 1) matches the order number; if several do, the
                // first one the database returns is used.
                returnValue = context.base_hand_info.FirstOrDefault(q => q.i_status == 1 && q.v_dd_no == strNo);
            }
            return returnValue;
        }
        /// <summary>
        /// 获取web版本手牌号
        /// </summary>
        /// <returns></returns>
        public List<base_hand_info> GetHandInfoListWebVersion()
        {
            List<base_hand_info> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The anonymous projection runs in SQL and fetches four columns. LINQ to Entities
                // does not allow building a mapped entity type inside the query, hence the second
                // Select after ToList. The objects carry only pk, i_version, v_no and v_name, so
                // passing one to UpdateHand would write defaults into every other column.
                returnValue = context.base_hand_info.Select(p => new { pk = p.pk, i_version = p.i_version,v_no = p.v_no,v_name = p.v_name }).ToList()
                    .Select(e => new base_hand_info { pk = e.pk , i_version =e.i_version ,v_no = e.v_no,v_name=e.v_name }).ToList();
            }
            return returnValue;
        }
        #region 【手牌类型操作】
        /// <summary>
        /// 新增手牌类型
        /// </summary>
        /// <param name="model">手牌类型实体</param>
        /// <returns>true表示成功，false表示失败</returns>
        public bool AddHandType(base_hand_type model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type.Add(model);
                // Same pattern as AddHand: a null model throws, and database errors reach the
                // caller.
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌类型
        /// </summary>
        /// <param name="model">手牌类型实体</param>
        /// <returns>true表示成功，false表示失败</returns>
        public bool UpdateHandType(base_hand_type model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type.Attach(model);
                // Writes every column of base_hand_type from the caller's object. Renaming a type
                // here does not change the v_type_name copies on hand rows; UpdateHandType(int,
                // string) updates those one hand at a time.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }


        /// <summary>
        /// 删除手牌类型
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteHandType(int pk)
        {
            bool returnValue = false;
            base_hand_type model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Loaded first so that Remove has a tracked entity; a missing pk returns false.
                model = context.base_hand_type.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                // Only the type row is deleted. Hands with this i_type_pk, its colours, its
                // result-scheme link and its parameters (i_type 2) remain; the parameters can be
                // removed with DeleteHandTypeParameterList(pk, 2).
                context.base_hand_type.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 获取手牌类型
        /// </summary>
        /// <param name="pk">手牌类型pk</param>
        /// <returns>手牌类型实体</returns>
        public base_hand_type GetHandTypeModel(int pk)
        {
            base_hand_type returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                returnValue = context.base_hand_type.FirstOrDefault(q => q.pk == pk);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 通过手牌类型编号获取手牌类型
        /// </summary>
        /// <param name="No">编号</param>
        /// <returns></returns>
        public base_hand_type GetHandTypeModelByNo(string No)
        {
            base_hand_type returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Exact v_no match in the database; null when no type has that number.
                returnValue = context.base_hand_type.FirstOrDefault(q => q.v_no == No);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌类型列表信息(排序)
        /// </summary>
        /// <returns></returns>
        public List<base_hand_type> GetHandTypeModelList()
        {
            List<base_hand_type> returnValue = null;
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // Sorted by i_sort_num ascending in SQL; a failure is swallowed and returns
                    // null.
                    returnValue = context.base_hand_type.OrderBy(q => q.i_sort_num).ToList();
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// 手牌是否使用对应的消费规则
        /// </summary>
        /// <param name="rulePk">规则Pk</param>
        /// <returns></returns>
        public bool IsUseConsumRules(int rulePk)
        {
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // True if at least one type has i_hand_role equal to rulePk. Exceptions are not
                // caught here.
                if (context.base_hand_type.FirstOrDefault(q => q.i_hand_role == rulePk) == null)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 获取web版本手牌类型
        /// </summary>
        /// <returns></returns>
        public List<base_hand_type> GetHandTypeListWebVersion()
        {
            List<base_hand_type> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Same two-step projection as GetHandInfoListWebVersion: only four columns are
                // filled, so these objects are not fit for a full-row update.
                returnValue = context.base_hand_type.Select(p => new { pk = p.pk, i_version = p.i_version, v_no = p.v_no, v_name = p.v_name }).ToList()
                    .Select(e => new base_hand_type { pk = e.pk, i_version = e.i_version, v_no = e.v_no, v_name = e.v_name }).ToList();
            }
            return returnValue;
        }
        /// <summary>
        /// 获取编号最大的
        /// </summary>
        /// <returns></returns>
        public string MaxGetHandTypeNo()
        {
            string No = "";
            try
            {
                List<base_hand_type> list = null;
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // All types are loaded so that the numeric ordering can use the common
                    // string-to-int helper in memory.
                    list = context.base_hand_type.ToList();
                    if (list != null && list.Count > 0)
                    {
                        // Picks the highest v_no by its converted value, not by text, so "999"
                        // sorts below "1000".
                        base_hand_type model = list.OrderByDescending(q => q.v_no.ConvertStringToInt()).FirstOrDefault();
                        int no = 0;
                        // The increment uses int.TryParse on the chosen row's text. If that text
                        // is not a plain integer, no becomes 0 and the result is "1". Example:
                        // numbers "1000", "1003" and "999" give "1004".
                        int.TryParse(model.v_no, out no);
                        No = (no + 1).ToString();
                    }
                    else
                    {
                        // An empty table starts numbering at 1000, and a failure leaves the empty
                        // string. The number is only computed, not reserved, so two callers that
                        // run before either saves get the same value.
                        No = (1000).ToString();
                    }
                }
            }
            catch
            {
            }
            return No;
        }
        #endregion

        #region 【手牌-结果方案的关系操作】
        /// <summary>
        /// 新增手牌类型-结果方案实体
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>true表示成功，false表示失败</returns>
        public bool AddHandTypeJM(base_hand_type_jm model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type_jm.Add(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌类型-结果方案实体
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>true表示成功，false表示失败</returns>
        public bool UpdateHandTypeJM(base_hand_type_jm model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type_jm.Attach(model);
                // Full-row update as in UpdateHand: every column comes from the caller's object.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }


        /// <summary>
        /// 删除手牌类型-结果方案实体信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteHandTypeJM(int pk)
        {
            bool returnValue = false;
            base_hand_type_jm model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Loaded first so that there is a tracked entity to remove; a missing pk returns
                // false.
                model = context.base_hand_type_jm.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.base_hand_type_jm.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 获取手牌类型-结果方案实体
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns>手牌类型实体</returns>
        public base_hand_type_jm GetHandTypeJMmodel(int pk)
        {
            base_hand_type_jm returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                returnValue = context.base_hand_type_jm.FirstOrDefault(q => q.pk == pk);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 通过手牌类型获取手牌类型-结果方案实体
        /// </summary>
        /// <param name="handTypepk">pk</param>
        /// <returns>手牌类型实体</returns>
        public base_hand_type_jm GetHandTypeToJMmodel(int handTypepk)
        {
            base_hand_type_jm returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Returns the first link for the type. If a type has several rows, the others
                // cannot be reached through this method.
                returnValue = context.base_hand_type_jm.FirstOrDefault(q => q.i_hand_type_pk  == handTypepk);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 获取手牌类型-结果方案实体列表
        /// </summary>
        /// <returns>实体列表</returns>
        public List<base_hand_type_jm> GetHandTypeJMmodelList()
        {
            List<base_hand_type_jm> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // There is no try here, so database errors reach the caller, unlike the hand list
                // methods, which swallow them.
                returnValue = context.base_hand_type_jm.ToList();
            }
            return returnValue;
        }
        #endregion

        #region 【手牌-虚拟角色的关系操作】

        /// <summary>
        /// 新增手牌虚拟角色
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool AddHandRole(base_hand_role model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_role.Add(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌虚拟角色
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateHandRole(base_hand_role model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_role.Attach(model);
                // Full-row update: every column of the role comes from the caller's object.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }


        /// <summary>
        /// 删除手牌虚拟角色
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHandRole(int pk)
        {
            bool returnValue = false;
            base_hand_role model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Loaded first so that Remove has a tracked entity; a missing pk returns false.
                model = context.base_hand_role.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.base_hand_role.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 获取手牌虚拟角色模式
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>手牌实体</returns>
        public base_hand_role GetHandRoleModel(int pk)
        {
            base_hand_role returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                returnValue = context.base_hand_role.FirstOrDefault(q => q.pk == pk);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌虚拟角色模式(根据编号)
        /// </summary>
        /// <param name="No">手牌编号</param>
        /// <returns>手牌实体</returns>
        public base_hand_role GetHandRoleNoModel(string No)
        {
            base_hand_role returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Exact v_no match, the same numbering that MaxGetHandRoleNo produces; null when
                // absent.
                returnValue = context.base_hand_role.FirstOrDefault(q => q.v_no == No);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 获取虚拟角色模式列表
        /// </summary>
        /// <returns>实体列表</returns>
        public List<base_hand_role> GetHandRolesList()
        {
            List<base_hand_role> returnValue = new List<base_hand_role>();
            try
            {
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    // If ToList throws, the assignment never happens and the initial empty list is
                    // returned, so a failure looks like an empty role table.
                    returnValue = context.base_hand_role.ToList();
                    if (returnValue == null)
                    {
                        return null;
                    }
                }
            }
            catch
            {
            }
            return returnValue;
        }
        /// <summary>
        /// 获取web版本虚拟角色模式列表
        /// </summary>
        /// <returns>实体列表</returns>
        public List<base_hand_role> GetHandRolesListWebVersion()
        {
            List<base_hand_role> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Four-column projection built after ToList; the resulting roles lack every other
                // field.
                returnValue = context.base_hand_role.Select(p => new { pk = p.pk, i_version = p.i_version, v_no = p.v_no, v_name = p.v_name }).ToList()
                    .Select(e => new base_hand_role { pk = e.pk, i_version = e.i_version, v_no = e.v_no, v_name = e.v_name }).ToList();
            }
            return returnValue;
        }

        /// <summary>
        /// 获取编号最大的
        /// </summary>
        /// <returns></returns>
        public string MaxGetHandRoleNo()
        {
            string No = "";
            try
            {
                List<base_hand_role> list = null;
                using (var context = new zenraren_vip_proEntitiesConn())
                {
                    list = context.base_hand_role.ToList();
                    if (list != null && list.Count > 0)
                    {
                        // Same numbering rule as MaxGetHandTypeNo, applied to roles: the highest
                        // converted v_no is found in memory.
                        base_hand_role model = list.OrderByDescending(q => q.v_no.ConvertStringToInt()).FirstOrDefault();
                        int no = 0;
                        int.TryParse(model.v_no, out no);
                        // The increment parses the text with int.TryParse, so a non-integer top
                        // number yields "1". An empty table gives "1000", and a failure gives the
                        // empty string.
                        No = (no + 1).ToString();
                    }
                    else
                    {
                        No = (1000).ToString();
                    }
                }
            }
            catch
            {
            }
            return No;
        }
        #endregion

        #region 【手牌类型手牌的属性操作】

        /// <summary>
        /// 新增手牌手牌属性
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool AddHandTypeParameter(base_hand_type_parameter model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type_parameter.Add(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌手牌属性
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateHandTypeParameter(base_hand_type_parameter model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type_parameter.Attach(model);
                // Full-row update of the parameter row from the caller's object.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }


        /// <summary>
        /// 删除手牌手牌属性
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHandTypeParameter(int pk)
        {
            bool returnValue = false;
            base_hand_type_parameter model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                model = context.base_hand_type_parameter.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.base_hand_type_parameter.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }
        /// <summary>
        /// 根据手牌或者手牌类型删除对于的手牌属性信息
        /// </summary>
        /// <param name="i_type_pk">类型pk</param>
        /// <param name="i_type">类型：1，手牌；2手牌类型</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHandTypeParameterList(int i_type_pk,int i_type)
        {
            bool returnValue = false;
            List<base_hand_type_parameter> model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // i_hand_type_pk holds a hand pk when i_type is 1 and a type pk when i_type is 2,
                // so both values are needed to pick the right rows.
                model = context.base_hand_type_parameter.Where(q => q.i_hand_type_pk == i_type_pk && q.i_type == i_type).ToList();
                if (model == null || model.Count ==0)
                {
                    // Nothing to delete counts as success, unlike the single-row delete methods,
                    // which return false for a missing pk.
                    return returnValue = true;
                }
                // All matching rows are removed in one SaveChanges, which Entity Framework wraps
                // in one transaction, so either all of them go or none do.
                context.base_hand_type_parameter.RemoveRange(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌手牌属性模式
        /// </summary>
        /// <param name="i_type_pk">手牌或手牌类型pk</param>
        /// <param name="mac">手牌机器码</param>
        /// <param name="i_type">类型：1，手牌；2手牌类型</param>
        /// <returns>手牌实体</returns>
        public base_hand_type_parameter GetMACHandTypeParameterModel(int i_type_pk,string mac,int i_type)
        {
            base_hand_type_parameter returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The table is loaded and filtered in memory, so the MAC comparison is an ordinal,
                // case-sensitive string match whatever the database collation is: "AA-BB" does not
                // match "aa-bb".
                returnValue = context.base_hand_type_parameter.ToList().FirstOrDefault(q => q.i_hand_type_pk == i_type_pk && q.v_mac == mac && q.i_type == i_type);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        #endregion

        #region 【手牌类型颜色的操作】

        /// <summary>
        /// 新增手牌颜色
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool AddHandTypeColour(base_hand_type_colour model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type_colour.Add(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌颜色
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateHandTypeColour(base_hand_type_colour model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.base_hand_type_colour.Attach(model);
                // Full-row update of the colour row from the caller's object.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }


        /// <summary>
        /// 删除手牌颜色
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHandTypeColour(int pk)
        {
            bool returnValue = false;
            base_hand_type_colour model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                model = context.base_hand_type_colour.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.base_hand_type_colour.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 获取手牌颜色模式
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>手牌实体</returns>
        public base_hand_type_colour GetHandTypeModelColour(int pk)
        {
            base_hand_type_colour returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Looks up the colour row by its own pk; the overload below finds one by type and
                // status instead.
                returnValue = context.base_hand_type_colour.FirstOrDefault(q => q.pk == pk);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌颜色模式
        /// </summary>
        /// <param name="i_hand_type_pk">手牌颜色类型pk</param>
        /// <returns>手牌实体</returns>
        public List< base_hand_type_colour> GetHandTypeModelColourList(int i_hand_type_pk)
        {
            List<base_hand_type_colour> returnValue =null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // ToList never yields null, so an unknown type gives an empty list.
                returnValue = context.base_hand_type_colour.Where(q => q.i_hand_type_pk == i_hand_type_pk).ToList();
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌颜色模式（状态）
        /// </summary>
        /// <param name="i_hand_type_pk">手牌类型pk</param>
        /// <param name="status">状态：1、店内；2、客户；3、停用</param>
        /// <returns>手牌实体</returns>
        public base_hand_type_colour GetHandTypeModelColour(int i_hand_type_pk, int status)
        {
            base_hand_type_colour returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // First colour row for the type and status pair; null means no colour is defined
                // for that status.
                returnValue = context.base_hand_type_colour.FirstOrDefault(q => q.i_hand_type_pk == i_hand_type_pk&& q.i_status == status);
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 获取所有的手牌颜色
        /// </summary>
        /// <returns></returns>
        public List<base_hand_type_colour> GetAllHandTypeColourList()
        {
            List<base_hand_type_colour> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                returnValue = context.base_hand_type_colour.ToList();
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        #endregion

        #region 【手牌采用方式操作】
        /// <summary>
        /// 新增手牌类型采用方式
        /// </summary>
        /// <param name="model">手牌类型采用方式</param>
        /// <returns>true成功，false失败</returns>
        public bool AddHandBox(hand_box_setting model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.hand_box_setting.Add(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 设置手牌采用方式
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateHandBox(hand_box_setting model)
        {
            if (model == null)
            {
                return false;
            }
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                context.hand_box_setting.Attach(model);
                // Full-row update of the box setting from the caller's object.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }


        /// <summary>
        /// 删除手牌采用方式
        /// </summary>
        /// <param name="pk">手牌pk</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHandBox(int pk)
        {
            bool returnValue = false;
            hand_box_setting model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                model = context.hand_box_setting.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.hand_box_setting.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }
        /// <summary>
        /// 获取手牌采用方式
        /// </summary>
        /// <returns>实体列表</returns>
        public List<hand_box_setting> GetHandBoxList()
        {
            List<hand_box_setting> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // There is no try, so database errors reach the caller.
                returnValue = context.hand_box_setting.ToList();
            }
            return returnValue;
        }
        #endregion

        #region 【手牌柜锁信息操作】

        /// <summary>
        /// 新增手牌柜锁信息
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool AddHandLock(base_hand_lock_info model)
        {
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                try {
                    // Existing rows with the same v_hand_no are queued for removal before the new
                    // row is added, so this method does not leave a hand number on two lock rows.
                    var list= context.base_hand_lock_info.Where(p => p.v_hand_no ==model.v_hand_no).ToList();
                    if (list != null && list.Count > 0) {
                        context.base_hand_lock_info.RemoveRange(list);
                    }
                }
                catch
                {
                }
                // If the lookup above threw, the exception is swallowed and the insert still goes
                // ahead without removing older rows.
                context.base_hand_lock_info.Add(model);
                // The removals and the insert share one SaveChanges and so one transaction; if the
                // insert fails, the removals are rolled back too.
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新手牌柜锁信息
        /// </summary>
        /// <param name="model">手牌实体</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateHandLockInfo(base_hand_lock_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Other rows with this hand number, excluding this lock's own pk, are removed,
                    // so the number stays on this lock alone. As in AddHandLock, a lookup failure
                    // is ignored.
                    var list = context.base_hand_lock_info.Where(p => p.v_hand_no == model.v_hand_no && p.pk !=model.pk).ToList();
                    if (list != null && list.Count > 0)
                    {
                        context.base_hand_lock_info.RemoveRange(list);
                    }
                }
                catch
                {
                }
                context.base_hand_lock_info.Attach(model);
                // The removals and the full-row update of the caller's object are saved together
                // in one transaction.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 删除手牌柜锁信息
        /// </summary>
        /// <param name="pk">柜锁pk</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteHandLockInfo(int pk)
        {
            bool returnValue = false;
            base_hand_lock_info model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                model = context.base_hand_lock_info.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                context.base_hand_lock_info.Remove(model);
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }
        /// <summary>
        /// 获取柜锁列表
        /// </summary>
        /// <returns></returns>
        public List<base_hand_lock_info> GetHandLockList()
        {
            List<base_hand_lock_info> returnValue = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // There is no try, so database errors reach the caller.
                returnValue = context.base_hand_lock_info.ToList();
            }
            return returnValue;
        }
        /// <summary>
        /// 根据箱子编号获取可用柜锁
        /// </summary>
        /// <param name="ctrlNo">箱子编号</param>
        /// <returns></returns>
        public base_hand_lock_info GetTakeShoeLockHand(string ctrlNo)
        {
            base_hand_lock_info returnValue = new base_hand_lock_info();
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The new object assigned above is replaced by FirstOrDefault. Null, not an empty
                // object, comes back when no lock on this controller has i_shoe_state 1 (free) or
                // 4 (used).
                returnValue = context.base_hand_lock_info.FirstOrDefault(q => q.v_shoe_ctrl == ctrlNo && (q.i_shoe_state == 1 || q.i_shoe_state == 4));
            }
            return returnValue;
        }
        /// <summary>
        /// 根据箱子编号获取可用柜锁(有箱子在里面的)
        /// </summary>
        /// <param name="ctrlNo">箱子编号</param>
        /// <returns></returns>
        public base_hand_lock_info GetWaitOpenLockBox(string ctrlNo)
        {
            base_hand_lock_info returnValue = new base_hand_lock_info();
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Finds a lock on this controller whose remark is not the empty string, which
                // SetHandLockRemark sets when called with openLock true; null when there is none.
                returnValue = context.base_hand_lock_info.FirstOrDefault(q => q.v_shoe_ctrl == ctrlNo && q.remark != "");
            }
            return returnValue;
        }

        /// <summary>
        /// 根据柜锁编码设置状态
        /// </summary>
        /// <param name="handLock_no">柜锁编号</param>
        /// <param name="state">状态：1.空闲，2.暂存，3.送箱拿出，4.已使用</param>
        /// <returns></returns>
        public bool SetHandLockState(string handLock_no, string state)
        {
            var model = new base_hand_lock_info();
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Only the first lock row with this hand number is changed. AddHandLock and
                // UpdateHandLockInfo are the paths that remove duplicate numbers.
                model = context.base_hand_lock_info.FirstOrDefault(q => q.v_hand_no == handLock_no);
                if (model != null)
                {
                    int iState = 0;
                    // A state that is not an integer string becomes 0, which is outside the states
                    // listed in the summary; nothing rejects it.
                    int.TryParse(state, out iState);
                    model.i_shoe_state = iState;

                    context.base_hand_lock_info.Attach(model);
                    // Marking the loaded entity Modified makes SaveChanges write all of its
                    // columns, not only i_shoe_state. The other values come from this same read,
                    // so they are rewritten as read, including over any change another writer made
                    // in between.
                    context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    returnValue = context.SaveChanges() > 0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 设置手牌柜状态
        /// </summary>
        /// <param name="pk">柜锁pk</param>
        /// <param name="state">状态：1.空闲，2.暂存，3.送箱拿出，4.已使用</param>
        /// <returns>true,false</returns>
        public bool SetHandLockState(int pk, string state)
        {
            var model = new base_hand_lock_info();
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Same steps as the string overload, but the row is chosen by its pk, so duplicate
                // hand numbers do not matter here.
                model = context.base_hand_lock_info.FirstOrDefault(q => q.pk == pk);
                if (model != null)
                {
                    int iState = 0;
                    int.TryParse(state, out iState);
                    model.i_shoe_state = iState;

                    context.base_hand_lock_info.Attach(model);
                    context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    returnValue = context.SaveChanges() > 0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 设置柜锁信息
        /// </summary>
        /// <param name="handLock_no">柜锁编号</param>
        /// <param name="openLock">是否开过</param>
        /// <returns></returns>
        public bool SetHandLockRemark(string handLock_no, bool openLock)
        {
            var model = new base_hand_lock_info();
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                model = context.base_hand_lock_info.FirstOrDefault(q => q.v_hand_no == handLock_no);
                if (model != null)
                {
                    // The remark doubles as a flag read by GetWaitOpenLockBox: non-empty text
                    // marks a box inside, and the empty string clears the flag.
                    if (openLock)
                    {
                        model.remark = "有箱子";
                    }
                    else
                    {
                        model.remark = "";
                    }

                    context.base_hand_lock_info.Attach(model);
                    context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    returnValue = context.SaveChanges() > 0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 根据柜锁编码设置状态
        /// </summary>
        /// <param name="ctrlNo">箱子编号</param>
        /// <param name="state">状态：1.空闲，2.暂存，3.送箱拿出，4.已使用</param>
        /// <returns></returns>
        public bool SetHandLockStateFotCtrl(string ctrlNo, string state)
        {
            var model = new base_hand_lock_info();
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Unlike SetHandLockState, this updates every lock row on the controller in one
                // statement. The state string is sent as given, without the int.TryParse step.
                string sql = "UPDATE base_hand_lock_info  set i_shoe_state=@i_shoe_state where v_shoe_ctrl =@v_shoe_ctrl";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@i_shoe_state", state), 
                    new MySql.Data.MySqlClient.MySqlParameter("@v_shoe_ctrl", ctrlNo)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 根据柜锁编码设置状态
        /// </summary>
        /// <param name="v_hand_no">箱子编号</param>
        /// <param name="state">状态：1.空闲，2.暂存，3.送箱拿出，4.已使用</param>
        /// <returns></returns>
        public bool SetHandLockStateFotHandNo(string v_hand_no, string state)
        {
            var model = new base_hand_lock_info();
            bool returnValue = false;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Updates every lock row with this hand number and returns true if at least one
                // row was affected.
                string sql = "UPDATE base_hand_lock_info  set i_shoe_state=@i_shoe_state where v_hand_no =@v_hand_no";
                if (context.Database.ExecuteSqlCommand(sql,
                    new MySql.Data.MySqlClient.MySqlParameter("@i_shoe_state", state),
                    new MySql.Data.MySqlClient.MySqlParameter("@v_hand_no", v_hand_no)) > 0)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 根据箱子编号或者手牌编号查询柜锁信息
        /// </summary>
        /// <param name="ctrlNo">箱子编号</param>
        /// <param name="v_hand_no">手牌编号</param>
        /// <returns></returns>
        public base_hand_lock_info GetHandLockInfo(string ctrlNo,string v_hand_no)
        {
            base_hand_lock_info returnValue = new base_hand_lock_info();
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Both the controller and the hand number must match; null when no row does.
                returnValue = context.base_hand_lock_info.FirstOrDefault(q => q.v_shoe_ctrl ==ctrlNo&&q.v_hand_no == v_hand_no);
            }
            return returnValue;
        }
        /// <summary>
        /// 根据手牌编号查询柜锁信息
        /// </summary>
        /// <param name="v_hand_no">手牌编号</param>
        /// <returns></returns>
        public base_hand_lock_info GetHandLockInfo(string v_hand_no)
        {
            base_hand_lock_info returnValue = new base_hand_lock_info();
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // First row with this hand number, or null when there is none.
                returnValue = context.base_hand_lock_info.FirstOrDefault(q => q.v_hand_no == v_hand_no);
            }
            return returnValue;
        }
        /// <summary>
        /// 根据柜子编码查询手牌的状态
        /// </summary>
        /// <param name="ctrlNo">柜子编码</param>
        /// <param name="boxId">柜子Id</param>
        /// <returns>返回0为空闲，返回1为使用中，返回-1为找不到该手牌</returns>
        public int GetHandStateByLockState(string ctrlNo ,string boxId)
        {
            int state = -1;
            var model = new base_hand_lock_info();
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                string controlLog = "";
                // The lock is found by controller and box number, and the hand is then found by
                // matching base_hand_info.v_no to the lock's v_hand_no.
                model = context.base_hand_lock_info.FirstOrDefault(q => q.v_shoe_ctrl == ctrlNo && q.v_shoe_box_no == boxId);
                if (model!=null)
                {
                    controlLog +="柜子标识查找到手牌" +boxId;
                    var handModel = context.base_hand_info.FirstOrDefault(q => q.v_no == model.v_hand_no);
                    if (handModel != null)
                    {
                        // Any status other than 0 reports 1, so a value outside 0 and 1 also
                        // counts as in use.
                        if (handModel.i_status == 0)
                        {
                            state = 0;
                            controlLog += "，状态为：空闲";
                        }
                        else
                        {
                            state = 1;
                            controlLog += "，状态为：使用中";
                        }
                    }
                    else
                    {
                        // state stays -1 here as well, so -1 covers both a missing lock and a lock
                        // whose hand number has no hand row; only the log text tells them apart.
                        controlLog += "，该手牌编码不存在";
                    }
                }
                else
                {
                    controlLog +="没有找到柜锁使用的编号" + boxId;
                }
                try
                {
                    // The shared logger is set up at level "Info" on first use. Logging errors are
                    // swallowed, so they never change the returned state.
                    if (!QuaviNex.Common.Logger.IsInitLogger)
                    {
                        QuaviNex.Common.Logger.InitLogger("Info");
                    }
                    QuaviNex.Common.Logger.Write(controlLog);
                }
                catch
                {          
                }
            }
            return state;
        }
        #endregion

        /// <summary>
        /// 清理历史手牌：解除仍挂在该房间、但已不在使用中（i_status 不为 1）的手牌与房间的关联
        /// </summary>
        /// <param name="roomPk">房间pk</param>
        /// <returns>true 有手牌被清理，false 没有</returns>
        public bool ClearHistoryHandInfo(int roomPk)
        {
            bool returnValue = false;
            // Querying with 0 would match hands already cleared to room 0, so a non-positive room
            // pk returns false without touching the database.
            if (roomPk <= 0)
                return returnValue;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Rows are loaded as tracked entities so that the changes below are saved through
                // change tracking. Hands in use (i_status 1) keep their room.
                List<base_hand_info> hands = context.base_hand_info.Where(q => q.i_room_pk == roomPk && q.i_status != 1).ToList();
                foreach (base_hand_info hand in hands)
                {
                    hand.i_room_pk = 0;
                    hand.v_room_no = null;
                    hand.v_room_name = null;
                }
                // Change tracking writes only the changed room columns of each loaded hand, all in
                // one transaction. Each loaded hand had i_room_pk equal to a roomPk above zero, so
                // setting it to 0 is a real change, and any match makes the result true.
                returnValue = context.SaveChanges() > 0;
            }
            return returnValue;
        }

    }
}
