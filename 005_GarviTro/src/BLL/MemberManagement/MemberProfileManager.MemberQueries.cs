/*
 * Member queries for a partial class: most methods load the full member list through getAllZLList
 * (or getAllZLZhiWenList for card type 2) and filter it in memory with LINQ, while the
 * single-record and raw SQL lookups query mem_data directly through a zenraren_vip_proEntitiesConn
 * that each call creates and disposes itself. Methods share no state, so they can be called in any
 * order. Every method is marked NoInlining. Returned lists are new lists built by ToList, or
 * whatever getAllZLList returned when no filter was applied.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;

using System.Data;
using System.Linq;
using System.Data.Entity;

using System.Security.Cryptography;
using System.Data.Entity.Core.Metadata.Edm;

namespace GarviTro.BLL.MemberManagement {
    public partial class MemberProfileManager {
        /// <summary>
        /// Returns getAllZLList's result unchanged, including a null or empty list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getAllZLListData() {
            return getAllZLList();
        }
        /// <summary>
        /// Keeps only the members for which GetEmailMobilephone returns true. A null or empty list
        /// is returned as is rather than filtered.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getRepeatAllData() {
            var _list = getAllZLList();
            if (_list != null && _list.Count > 0) {
                _list = _list.Where(s => GetEmailMobilephone(s)).ToList();
            }
            return _list;
        }
        /// <summary>
        /// The window excludes stTime and includes endTime, so a member whose d_first_date equals
        /// stTime is dropped, while one equal to endTime is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getAllZLListByTime(DateTime stTime,DateTime endTime) {
            var _list = getAllZLList();
            if (_list != null) {
                _list = _list.Where(s => s.d_first_date > stTime && s.d_first_date <= endTime).ToList();
            }
            return _list;
        }
        /// <summary>
        /// Builds a lookup keyed by v_card_no, returning null rather than an empty dictionary when
        /// there are no members. Every value is true, so callers can only test whether a card
        /// number is present. When card numbers repeat, the first member with that number adds the
        /// key and later ones are skipped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Dictionary<string,bool> getAllZLDic() {
            var _list = getAllZLList();
            if (_list == null || _list.Count == 0) {
                return null;
            }
            Dictionary<string, bool> _dic = new Dictionary<string, bool>();
            foreach (var _item in _list) {
                var _key = _item.v_card_no;
                if (!_dic.ContainsKey(_key)) {
                    _dic.Add(_key,true);
                }
            }
            return _dic;
        }
        /// <summary>
        /// 根据卡片类型筛选
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getZLListByCardType(int cardType) {
            List<mem_data> _list = null;
            if (cardType == 2) {
                _list = getAllZLZhiWenList();
            } else {
                _list = getAllZLList();
            }
            if (_list != null) {
                _list = _list.Where(s=>s.i_card_type==cardType).ToList();
            }
            return _list;
        }
        /// <summary>
        /// Dates are compared as yyyy-MM-dd strings, whose fixed width makes string order match
        /// calendar order and ignores the time of day. With days = 3, a card date of tomorrow or of
        /// three days from now passes, while today or four days from now fails. With days &lt;= 0,
        /// _futureDay equals _nowDay, so no date can be after today and no later than today, and
        /// the result is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getZLListByDay(int days) {
            DateTime _now = DateTime.Now;
            string _nowDay = _now.ToString("yyyy-MM-dd");
            string _futureDay = _nowDay;
            if (days > 0) {
                _futureDay = _now.AddDays(days).ToString("yyyy-MM-dd");
            }
            List<mem_data> _list = getAllZLList();
            if (_list != null) {
                // The null check must come before .Value, because && short-circuits so that
                // members without a card date are skipped instead of throwing.
                _list = _list.Where(s=>s.d_card_date != null && s.d_card_date.Value.ToString("yyyy-MM-dd").CompareTo(_nowDay) > 0
                    && s.d_card_date != null && s.d_card_date.Value.ToString("yyyy-MM-dd").CompareTo(_futureDay) <= 0)
                    .ToList();
            }
            return _list;
        }
        /// <summary>
        /// 根据状态查询会员
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getZLListByStatus(int status) {
            List<mem_data> _list = getAllZLList();
            if (_list != null) {
                // Any negative status means no status filter, and ToList still hands back a new
                // list.
                if (status < 0) {
                    return _list.ToList();
                }
                _list = _list.Where(s => s.i_status==status).ToList();
            }
            return _list;
        }
        /// <summary>
        /// 根据sql语句查询
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getZLList(string sqlStr) {
            // The text in sqlStr is run as-is through SqlQuery, so it must select columns that map
            // onto mem_data. The context is disposed only after ToList has materialized the rows.
            List<mem_data> _list = null;
            using (zenraren_vip_proEntitiesConn _db = new zenraren_vip_proEntitiesConn()) {
                _list = _db.mem_data.SqlQuery(string.Format(@"{0}", sqlStr)).ToList();
            }
            return _list;
        }
        /// <summary>
        ///  根据pk查找
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mem_data getZLModel(int pk) {
            // Returns null when no row has this pk.
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn _db = new zenraren_vip_proEntitiesConn()) {
                model = _db.mem_data.FirstOrDefault(s=>s.pk==pk);
                if (model == null) {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据名称查找
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getZLModelListByNameKey(string keyName,int status) {
            // Contains is an ordinal, case-sensitive substring match on v_name. A status of -1 or
            // lower searches members of every status.
            List<mem_data> _list = getAllZLList();
            if (_list != null) {
                if (status > -1) {
                    _list = _list.Where(s => s.v_name.Contains(keyName) && s.i_status == status).ToList();
                } else {
                    _list = _list.Where(s => s.v_name.Contains(keyName)).ToList();
                }
            }
            return _list;
        }
        /// <summary>
        /// 根据会员类型编号查找
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<mem_data> getZLModelListByLxNo(string lxNo, int status) {
            // Requires v_hy_lx_no to match lxNo exactly. A negative status disables the status
            // filter.
            List<mem_data> _list = getAllZLList();
            if (_list != null) {
                if (status > -1) {
                    _list = _list.Where(s => s.v_hy_lx_no == lxNo && s.i_status == status).ToList();
                } else {
                    _list = _list.Where(s => s.v_hy_lx_no == lxNo).ToList();
                }
            }
            return _list;
        }
        /// <summary>
        ///  根据编号查找
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mem_data getZLModelByNo(string vNo) {
            // Only members with i_status 0 are matched, and an empty or null number returns null
            // without touching the database.
            if (vNo == null || vNo.Length == 0) {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn _db = new zenraren_vip_proEntitiesConn()) {
                model = _db.mem_data.FirstOrDefault(s => s.v_no == vNo && s.i_status==0);
            }
            return model;
        }
        /// <summary>
        /// 根据卡号查找
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mem_data getZLModelByCardNoModel(string vCardNo) {
            // Matches on card number like getZLModelByNo does on number, also limited to i_status
            // 0.
            if (vCardNo == null || vCardNo.Length == 0) {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn _db = new zenraren_vip_proEntitiesConn()) {
                model = _db.mem_data.FirstOrDefault(s => s.v_card_no == vCardNo && s.i_status == 0);
            }
            return model;
        }
        /// <summary>
        /// 根据卡号和编号查找
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mem_data getZLModelByCardNoAndNo(string vCardNo,string vNo) {
            // Only vCardNo is checked for emptiness, and there is no status condition, so a member
            // of any status with both values matching is returned.
            if (vCardNo == null || vCardNo.Length == 0) {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn _db = new zenraren_vip_proEntitiesConn()) {
                model = _db.mem_data.FirstOrDefault(s => s.v_card_no == vCardNo && s.v_no==vNo);
            }
            return model;
        }

        /// <summary>
        /// A negative i_status matches the number regardless of status, while zero or above
        /// requires that exact status. For example, -1 can return a member whose i_status is 1,
        /// which getZLModelByNo would not find.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mem_data getZLModelByNoStatus(string vNo,int i_status) {
            if (vNo == null || vNo.Length == 0) {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn _db = new zenraren_vip_proEntitiesConn()) {
                if (i_status < 0) {
                    model = _db.mem_data.FirstOrDefault(s => s.v_no == vNo);
                } else {
                    model = _db.mem_data.FirstOrDefault(s => s.v_no == vNo && s.i_status == i_status);
                }
            }
            return model;
        }
    }
}
