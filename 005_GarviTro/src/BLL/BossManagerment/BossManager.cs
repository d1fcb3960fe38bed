using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.BossManagerment{
    public class BossManager{
        /// <summary>
        /// Created once when the class is first used and handed out through Instance; the class
        /// keeps no other state, so every call opens and disposes its own database context.
        /// </summary>
        private static BossManager instance = new BossManager();
        public static BossManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BossManager.instance; }
        }

        #region boss_data_status是最新的status 表格

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddBossStatus(boss_data_status model)
        {
            bool result = false;
            // The existing rows are read in a separate context that is disposed before db opens,
            // so the model is not already tracked by db and Attach below does not conflict.
            List<boss_data_status> bossStatus = GetBossStatusModelList();
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                if (bossStatus != null && bossStatus.Count > 0)
                {
                    // The caller's pk is ignored and replaced. For example, with stored rows in
                    // the order pk 3 and pk 7, the model takes pk 3 and replaces every column of
                    // that row.
                    model.pk = bossStatus.FirstOrDefault().pk;
                    db.boss_data_status.Attach(model);
                    // Marking the whole entity Modified writes every property, so any property
                    // left null or default on the model overwrites the stored value.
                    db.Entry(model).State = EntityState.Modified;
                    result = db.SaveChanges() > 0;
                }
                else
                {
                    db.boss_data_status.Add(model);
                    result = db.SaveChanges() > 0;
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBossStatus(boss_data_status model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.boss_data_status.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBossStatus(int pk)
        {
            bool result = false;
            boss_data_status deleteModel = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                deleteModel = db.boss_data_status.FirstOrDefault(a => a.pk == pk);
                if (deleteModel == null)
                {
                    return false;
                }

                db.boss_data_status.Remove(deleteModel);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBossStatus()
        {
            bool result = false;
            boss_data_status deleteModel = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                deleteModel = db.boss_data_status.FirstOrDefault();
                if (deleteModel == null)
                {
                    return false;
                }

                db.boss_data_status.Remove(deleteModel);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public boss_data_status GetBossStatusModel(int pk)
        {
            boss_data_status model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                model = db.boss_data_status.FirstOrDefault(a => a.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<boss_data_status> GetBossStatusModelList()
        {
            List<boss_data_status> result = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Loads every row. AddBossStatus relies on this list to decide between update and
                // insert.
                result = db.boss_data_status.ToList();
            }
            return result;
        }
        #endregion

        #region boss_data_update_records 是查询记录

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddBossRecord(boss_data_update_records model)
        {
            bool result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                if (String.IsNullOrEmpty(model.v_msg_id))
                {
                    model.v_msg_id = getMessageID();
                }
                db.boss_data_update_records.Add(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBossRecord(boss_data_update_records model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.boss_data_update_records.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBossRecord(int pk)
        {
            bool result = false;
            boss_data_update_records deleteModel = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                deleteModel = db.boss_data_update_records.FirstOrDefault(a => a.pk == pk);
                if (deleteModel == null)
                {
                    return false;
                }

                db.boss_data_update_records.Remove(deleteModel);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public boss_data_update_records GetBossRecordModel(int pk)
        {
            boss_data_update_records model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                model = db.boss_data_update_records.FirstOrDefault(a => a.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<boss_data_update_records> GetBossRecordModelList()
        {
            List<boss_data_update_records> result = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Returns at most 50 rows, and without an OrderBy the database decides which rows
                // and in what order.
                result = db.boss_data_update_records.Take<boss_data_update_records>(50).ToList();
            }
            return result;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getMessageID()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Convert.ToInt64 rounds the fractional milliseconds to the nearest whole number
            // instead of truncating them.
            long timeStamp = Convert.ToInt64(ts.TotalMilliseconds);

            Random an = new Random();
            // Next excludes its upper bound, so the draw is 1 to 998 and never 000 or 999.
            int num = an.Next(1,999);
            String numStr = "";
            // Left-pads the draw with zeros to three digits, for example 42 becomes "042", so
            // every ID has the timestamp's length plus three.
            if(num>99){
                numStr = num.ToString();
            }else if(num>9){
                numStr = "0" + num.ToString();
            }else{
                numStr = "00" + num.ToString();
            }
            return timeStamp.ToString() + numStr;
        }
    }
}
