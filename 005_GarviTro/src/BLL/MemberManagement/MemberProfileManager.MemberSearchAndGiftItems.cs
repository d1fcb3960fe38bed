/*
 * Looks up and maintains member records (mem_data) and handles add, update, delete and fetch for
 * mem_gift_item rows. Most search and report methods load the full member list through
 * getAllZLList, filter it in memory with LINQ, and pass on a null list as null. The fingerprint
 * lookup, the pk maximum, the web list and the v_no update each open their own
 * zenraren_vip_proEntitiesConn and dispose it before returning. The single-record and fuzzy
 * searches reload matches by pk through getZLModel, and the expiry sweep writes each changed
 * member back through UpdateMemStatus. Every gift item method works in its own short-lived
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Transactions;
using GarviTro.Common;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>  
        /// 通过指纹信息或者会员卡号获取会员资料(单条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_data getNormalZLModelByFinger(string finger, string v_card_no)
        {
            mem_data dataModel = null;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                // Runs as one database query. A row must have status 0 and exactly this card
                // number, and the finger text must appear inside at least one of the three
                // fingerprint columns. When no row qualifies the result is null.
                dataModel = vipBaseConn.mem_data.FirstOrDefault(p => p.i_status == 0 && p.v_card_no == v_card_no && (p.v_zhiwen1.Contains(finger) || p.v_zhiwen2.Contains(finger) || p.v_zhiwen3.Contains(finger)));
            }
            return dataModel;
        }
        /// <summary>  
        /// 通过输入码和关键字获取会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getZLModelListByKey(string keyName)
        {
            // Loads every member and filters in memory, so the cost grows with the table size
            // whatever the key is.
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                // The five code fields need an exact match. The name clause runs only for a
                // non-empty key, because (v_name ?? "").Contains("") is true for every name and
                // would return the whole table. The guard also keeps a null key away from
                // string.Contains, which throws on null.
                dataModel = dataModel.Where(p => p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName || ((keyName ?? "") != "" && (p.v_name ?? "").Contains(keyName))).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 通过输入码和关键字获取会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getZLModelListByKey(string keyName, int status)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                long cardNum = keyName.ConvertStringTolong();
                // A negative status means any status.
                if (status > -1)
                {
                    // Unlike the one-argument overload, this one never matches on name. Each
                    // listed field needs an exact match, and the member's status must also equal
                    // the one given.
                    dataModel = dataModel.Where(p => p.i_status == status && (p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName)).ToList();
                }
                else
                {
                    dataModel = dataModel.Where(p => p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName).ToList();
                }
            }
            return dataModel;
        }
        /// <summary>  
        /// 通过输入码和关键字获取会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getZLModelListByKeyAndTypeNo(string keyName, int status, string type_no)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                long cardNum = keyName.ConvertStringTolong();
                if (status > -1)
                {
                    // Adds an exact member-type match (v_hy_lx_no) to the same five-field key
                    // match. With status -1 only the type and key decide the result.
                    dataModel = dataModel.Where(p => p.i_status == status && (p.v_hy_lx_no == type_no) && (p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName)).ToList();
                }
                else
                {
                    dataModel = dataModel.Where(p => (p.v_hy_lx_no == type_no) && (p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName)).ToList();
                }
            }
            return dataModel;
        }
        /// <summary>  
        /// 作废过期的会员卡
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OperateExpiredMemberData()
        {
            List<mem_data> listData = null;
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null && dataModel.Count > 0)
            {
                // Members already at status 4 are skipped, so running the sweep again leaves them
                // untouched.
                listData = dataModel.Where(p => p.i_status != 4).ToList();
                if (listData != null && listData.Count > 0)
                {
                    //变更会员状态
                    foreach (mem_data model in listData)
                    {
                        // All three conditions must hold. For example, a member whose
                        // t_youxiao_time was yesterday and whose i_card_status is 2 becomes status
                        // 4. The same member with i_card_status 1 keeps its status.
                        if (model.t_youxiao_time < DateTime.Now)
                        {
                            if (model.i_card_status == 2)
                            {
                                // The in-memory entity is changed before the save, and
                                // UpdateMemStatus is called once per member, so a long list means
                                // one write per expired card.
                                model.i_status = 4;
                                UpdateMemStatus(model);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>  
        /// 获取指定创建日期区间范围内的会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getMemberListByCreateDate(DateTime dtStart, DateTime dtEnd)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                // Both bounds are inclusive and compare full DateTime values. An end of midnight
                // therefore leaves out members created later that same day.
                dataModel = dataModel.Where(p => p.t_create_time >= dtStart && p.t_create_time <= dtEnd).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 获取指定余额范围内的会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getMemberListByBalance(decimal monery)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                // Lower bound only, and inclusive: with monery 100, a balance of exactly 100 is
                // kept and 99.99 is dropped.
                dataModel = dataModel.Where(p => p.n_blance >= monery).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 获取指定积分范围内的会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getMemberListByJiFen(decimal jiFen)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                // Inclusive lower bound on points, the same as the balance filter: jiFen 500 keeps
                // a member holding exactly 500.
                dataModel = dataModel.Where(p => p.n_jifen >= jiFen).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 获取指定会员类型范围内的会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getMemberListByMemberTypeNo(string type_no)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                dataModel = dataModel.Where(p => p.v_hy_lx_no == type_no).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 获取指纹会员的指纹列表
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> getFingerMemberFingerList()
        {
            //指纹卡
            List<mem_data> dataModelList = getZLListByCardType(2);
            // Returns null, not an empty list, when no card-type-2 members exist, so callers must
            // check for null before iterating.
            if (dataModelList == null || dataModelList.Count == 0)
            {
                return null;
            }

            List<string> listFinger = new List<string>();
            // Each member adds up to three entries in slot order, and empty slots are skipped.
            // Nothing is removed if two members share the same fingerprint text.
            foreach (mem_data dataModel in dataModelList)
            {
                if (!string.IsNullOrEmpty(dataModel.v_zhiwen1))
                {
                    listFinger.Add(dataModel.v_zhiwen1);
                }
                if (!string.IsNullOrEmpty(dataModel.v_zhiwen2))
                {
                    listFinger.Add(dataModel.v_zhiwen2);
                }
                if (!string.IsNullOrEmpty(dataModel.v_zhiwen3))
                {
                    listFinger.Add(dataModel.v_zhiwen3);
                }
            }
            return listFinger;
        }
        /// <summary>  
        /// 获取指定条件的最大会员PK键
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNextMaxMemberPK()
        {
            int nPK = 0;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                // The count check comes first because Max over an empty int sequence throws
                // InvalidOperationException. An empty table therefore yields 0.
                if (vipBaseConn.mem_data != null && vipBaseConn.mem_data.Count() > 0)
                {
                    // Returns the largest existing pk itself, not that value plus one, so the
                    // caller must add any increment. For pks 1, 5 and 9 the result is 9.
                    nPK = vipBaseConn.mem_data.Select(b => b.pk).Max();
                }
            }
            return nPK;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable getGZMemberDataTable(int key)
        {
            return null;
        }

        /// <summary>  
        /// 获取有工资的会员资料
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getGZMemberDataTable()
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                // Uses the sum of the three amounts, not each one alone. Values 50, 0 and -20 add
                // up to 30, so that member is kept.
                dataModel = dataModel.Where(p => p.n_imprest + p.n_imprest_jiangli + p.n_pl_salary > 0).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 通过输入码和关键字获取会员资料(单条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_data getZLModelByText(string keyName)
        {
            mem_data dataModel = null;
            List<mem_data> listData = getAllZLList();
            if (listData != null)
            {
                long cardNum = keyName.ConvertStringTolong();
                // When the key converts to 0, the first member whose code fields equal the key is
                // taken.
                if (cardNum == 0)
                {
                    dataModel = listData.FirstOrDefault(p => p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName);
                }
                else
                {
                    // For a numeric key, the member must match on a code field and also have a pk
                    // equal to the number. A key "1001" that matches a card number belongs to a
                    // member only if that member's pk is 1001; otherwise the result is null.
                    IEnumerable<mem_data> itemDatas = listData.Where(p => p.v_card_no == keyName || p.v_search_code == keyName || p.v_mobile == keyName || p.v_card_no_txt == keyName || p.v_ic == keyName);
                    if (itemDatas == null)
                    {
                        dataModel = null;
                    }
                    else
                    {
                        dataModel = itemDatas.FirstOrDefault(p => p.pk == cardNum);
                    }
                }
            }
            if (dataModel != null)
            {
                // The match from the shared list is replaced by a fresh record loaded by pk, so
                // the caller gets getZLModel's version of the member.
                dataModel = getZLModel(dataModel.pk);
            }
            return dataModel;
        }

        /// <summary>  
        /// 通过输入码和关键字获取会员资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getZLModelByFuzzyMobile(string keyName, int status = -1, int i_enable_fuzzy_search_member = 1)
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                long cardNum = keyName.ConvertStringTolong();
                if (status > -1)
                {
                    // When a status is given, a non-zero numeric key is matched only against pk,
                    // and the text fields are never searched. A non-numeric key returns every
                    // member with that status.
                    dataModel = dataModel.Where(p => p.i_status == status).ToList();
                    if (cardNum != 0)
                    {
                        if (dataModel == null)
                        {
                            dataModel = null;
                        }
                        else
                        {
                            dataModel = dataModel.Where(p => p.pk == cardNum).ToList();
                        }
                    }
                }
                else
                {
                    // A numeric key keeps a member when the pk text starts with the key, or
                    // contains it when i_enable_fuzzy_search_member is 2, or when one of the
                    // card, card text, mobile, search code or IC fields matches the same way.
                    // Key "123" with pk 1234 and mobile "12399" is kept.
                    if (cardNum != 0)
                    {
                        // The pk is compared with the text of the converted number, while the
                        // other fields use keyName exactly as typed. Leading zeros in the key
                        // therefore matter only for the text fields.
                        string cardNumStr = cardNum.ToString();
                        // Keeps the unfiltered list, because dataModel is reassigned here and the
                        // broader match below must run over every member.
                        List<mem_data> allData = dataModel;
                        if (i_enable_fuzzy_search_member == 2)
                        {
                            dataModel = dataModel.Where(p => p.pk.ToString().Contains(cardNumStr)).ToList();
                        }
                        else
                        {
                            dataModel = dataModel.Where(p => p.pk.ToString().StartsWith(cardNumStr)).ToList();
                        }
                        if (dataModel == null)
                        {
                            dataModel = null;
                        }
                        else
                        {
                            if (i_enable_fuzzy_search_member == 2)
                            {
                                // With i_enable_fuzzy_search_member 2, any field may contain the
                                // key anywhere. Null fields are treated as empty strings so
                                // Contains does not throw.
                                dataModel = allData.Where(p => p.pk.ToString().Contains(cardNumStr) || (p.v_card_no ?? "").Contains(keyName) || (p.v_card_no_txt ?? "").Contains(keyName) || (p.v_mobile ?? "").Contains(keyName) || (p.v_search_code ?? "").Contains(keyName) || (p.v_ic ?? "").Contains(keyName)).ToList();
                            }
                            else
                            {
                                // Every other setting matches by prefix only. For example, key
                                // "138" keeps a member whose mobile is "13812345678" but not one
                                // whose mobile is "0138".
                                dataModel = allData.Where(p => p.pk.ToString().StartsWith(cardNumStr) || (p.v_card_no ?? "").StartsWith(keyName) || (p.v_card_no_txt ?? "").StartsWith(keyName) || (p.v_mobile ?? "").StartsWith(keyName) || (p.v_search_code ?? "").StartsWith(keyName) || (p.v_ic ?? "").StartsWith(keyName)).ToList();
                            }
                        }
                    }
                    else
                    {
                        // A key that converts to 0 needs an exact match after trimming both sides.
                        // Key " A12 " matches card "A12", while "A1" does not.
                        dataModel = dataModel.Where(p =>
                          (p.v_card_no ?? "").Trim() == keyName.Trim() ||
                          (p.v_card_no_txt ?? "").Trim() == keyName.Trim() ||
                          (p.v_mobile ?? "").Trim() == keyName.Trim() ||
                          (p.v_search_code ?? "").Trim() == keyName.Trim() ||
                          (p.v_ic ?? "").Trim() == keyName.Trim()).ToList();
                    }
                    // The enrichment runs only when no status is given. It calls getZLModel once
                    // per match and copies the fingerprint and photo fields from the full record
                    // onto each returned item.
                    foreach (mem_data item in dataModel)
                    {
                        mem_data tempModel = getZLModel(item.pk);
                        if (tempModel != null)
                        {
                            item.v_zhiwen1 = tempModel.v_zhiwen1;
                            item.v_zhiwen2 = tempModel.v_zhiwen2;
                            item.v_zhiwen3 = tempModel.v_zhiwen3;
                            item.v_photo_data = tempModel.v_photo_data;
                        }
                    }
                }
            }
            return dataModel;
        }
        /// <summary>  
        /// 获取所有介绍人资料(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> getAllIntroducer()
        {
            List<mem_data> dataModel = getAllZLList();
            if (dataModel != null)
            {
                dataModel = dataModel.Where(p => p.b_introducer == 1).ToList();
            }
            return dataModel;
        }
        /// <summary>  
        /// 获取Web数据中心会员基本信息列表(多条)
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_data> GetMemberInfoListWebVersion()
        {
            List<mem_data> listData = null;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                // Only six columns are read from the database. The anonymous projection is
                // materialized first because LINQ to Entities cannot build mapped entity types
                // inside a query. Every other mem_data property keeps its default value.
                listData = vipBaseConn.mem_data.Select(p => new
                {
                    p.i_version,
                    p.i_web_shop,
                    p.pk,
                    p.v_no,
                    p.v_card_no,
                    p.v_name
                }).ToList().Select(c => new mem_data()
                {
                    i_version = c.i_version,
                    i_web_shop = c.i_web_shop,
                    pk = c.pk,
                    v_no = c.v_no,
                    v_card_no = c.v_card_no,
                    v_name = c.v_name
                }).ToList();
            }
            return listData;
        }
        /// <summary>
        /// 修改会员缴费编号
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateMemDataNo(int pk, string v_no)
        {
            bool ret = false;
            using (zenraren_vip_proEntitiesConn vipConn = new zenraren_vip_proEntitiesConn())
            {
                // A parameterized raw update that bypasses the entity change tracker. Only v_no is
                // written, and any tracked copy elsewhere is not refreshed.
                string sqlCmdUpdate = @"update mem_data set v_no=@v_no where pk=@pk";
                MySql.Data.MySqlClient.MySqlParameter[] paras = {
                    new MySql.Data.MySqlClient.MySqlParameter("v_no",v_no),
                    new MySql.Data.MySqlClient.MySqlParameter("pk",pk)
                };
                int resultCount = vipConn.Database.ExecuteSqlCommand(sqlCmdUpdate, paras);
                // An unknown pk affects no rows, so the result is false rather than an exception.
                if (resultCount > 0)
                {
                    ret = true;
                }
            }
            return ret;
        }


        /// <summary>  
        /// 增加会员姓名_[寄售宝贝展示位置]
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zspxAdd(mem_gift_item model)
        {
            bool ret = false;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                vipBaseConn.mem_gift_item.Add(model);
                // True when SaveChanges reports at least one written row. Validation or database
                // errors propagate to the caller.
                ret = vipBaseConn.SaveChanges() > 0;
            }
            return ret;
        }
        /// <summary>  
        /// 修改会员姓名_[寄售宝贝展示位置]
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zspxUpdate(mem_gift_item model)
        {
            if (model == null)
            {
                return false;
            }
            bool ret = false;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                // The entity is attached to a brand-new context and marked Modified, which writes
                // every mapped column. A model holding only some of its values would blank or
                // reset the other columns of that row.
                vipBaseConn.mem_gift_item.Attach(model);
                vipBaseConn.Entry(model).State = EntityState.Modified;
                ret = vipBaseConn.SaveChanges() > 0;
            }
            return ret;
        }
        /// <summary>  
        /// 删除会员姓名_[寄售宝贝展示位置]
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool zspxDelete(int pk)
        {
            bool ret = false;
            mem_gift_item model = null;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded before removal because Remove needs a tracked entity. A
                // missing pk returns false without calling SaveChanges.
                model = vipBaseConn.mem_gift_item.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                vipBaseConn.mem_gift_item.Remove(model);
                ret = vipBaseConn.SaveChanges() > 0;
            }
            return ret;
        }
        /// <summary>  
        /// 获取会员姓名_[寄售宝贝展示位置]
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_gift_item getzspxModel(int pk)
        {
            mem_gift_item model = null;
            using (zenraren_vip_proEntitiesConn vipBaseConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk. Otherwise the entity is returned after its
                // context has been disposed.
                model = vipBaseConn.mem_gift_item.Where(p => p.pk == pk).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
    }
}
