/*
 * Reads and writes base_hand_line_up rows through the Entity Framework context
 * zenraren_vip_proEntitiesConn, reached through the shared Instance. Each method opens its own
 * context in a using block and disposes it before returning, so returned entities are detached and
 * the class keeps no state between calls. Writes report success when SaveChanges affects at least
 * one row. Lookups return the first match or null, and list queries filter on pk, i_hand_pk,
 * i_staff_pk, v_bill_no or i_state. Updates need the caller to pass a complete entity, because it
 * is attached and marked modified as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net.Sockets;

namespace GarviTro.BLL.BathCenterLineUpManagement
{
    public class BathCenterLineUpManager
    {
        /// <summary>
        /// The object is created eagerly by the static initializer and is not reassigned here, so
        /// every caller of Instance gets the same object, and the class has no instance fields to
        /// share.
        /// </summary>
        private static BathCenterLineUpManager instance = new BathCenterLineUpManager();

        public static BathCenterLineUpManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BathCenterLineUpManager.instance;
            }
        }

        ///对外成员
        #region

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddBathCenterLineUp(base_hand_line_up model)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Add only queues the insert; nothing reaches the database until SaveChanges runs
                // below.
                db.base_hand_line_up.Add(model);

                int reslut = db.SaveChanges();

                // SaveChanges returns the number of affected rows, so a single insert gives 1 and
                // true. A database failure throws instead of returning false.
                result = reslut > 0;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBathCenterLineUp(base_hand_line_up model)
        {
            if (model == null)
            {
                return false;
            }

            bool result = false;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Attach followed by setting the state to Modified makes Entity Framework
                    // write every mapped column of model, not just the changed ones. Any property
                    // left at its default is stored as that default.
                    db.base_hand_line_up.Attach(model);
                    db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    int reslut = db.SaveChanges();

                    result = reslut > 0;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBathCenterLineUp(int pk)
        {
            bool result = false;

            base_hand_line_up model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The lookup and Remove use the same context, because Remove needs an entity that
                // this context tracks. A pk with no row returns false before anything is removed
                // or saved.
                model = db.base_hand_line_up.FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return false;
                }

                db.base_hand_line_up.Remove(model);

                int reslut = db.SaveChanges();

                result = reslut > 0;
            }

            return result;

        }

        #endregion

        //查询订单排钟功能 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_hand_line_up GetBathCenterLineUpModel(int handPk)
        {
            base_hand_line_up model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Matches on i_hand_pk rather than pk with no ordering. If several rows share a
                // hand, whichever the database returns first is used.
                model = db.base_hand_line_up.FirstOrDefault(p => p.i_hand_pk == handPk);
            }

            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_hand_line_up GetBathCenterLineUpModels(int handPk)
        {
            base_hand_line_up model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup as GetBathCenterLineUpModel, but rows whose i_state is 3 are
                // skipped.
                model = db.base_hand_line_up.FirstOrDefault(p => p.i_hand_pk == handPk && p.i_state != 3);
            }

            return model;
        }

        //查询员工上钟功能

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_hand_line_up GetBathCenterLineUpModelToStaff(int staffPk)
        {
            base_hand_line_up model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                if (db.base_hand_line_up.Where(p => p.t_call_time != null).ToList() == null)
                {
                    return null;
                }

                // Sorting by t_call_time descending before filtering picks the staff member's
                // latest call. For example, rows for staffPk 7 called at 10:00 and at 11:30 yield
                // the 11:30 row.
                model = db.base_hand_line_up.OrderByDescending(p => p.t_call_time).FirstOrDefault(p => p.i_staff_pk == staffPk);
            }
            return model;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_hand_line_up GetBathCenterLineUpModelToHand(int Pk)
        {
            base_hand_line_up model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks up by pk, the same key that DeleteBathCenterLineUp uses.
                model = db.base_hand_line_up.FirstOrDefault(p => p.pk == Pk);
            }

            return model;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_hand_line_up GetBathCenterLineUpModelToStaff(int handPk, string ddno)
        {
            base_hand_line_up model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // This overload filters by hand and v_bill_no, and both must match.
                model = db.base_hand_line_up.FirstOrDefault(p => p.i_hand_pk == handPk && p.v_bill_no == ddno);
            }

            return model;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<base_hand_line_up> GetBathCenterLineUpList()
        {
            List<base_hand_line_up> modelList = null;
            try
            {
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // ToList runs the query inside the using block, so the caller gets
                    // materialized rows rather than a query tied to a disposed context.
                    modelList = db.base_hand_line_up.Where(p => p.i_state != 3).ToList();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return modelList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetBathCenterLineUpNo()
        {
            // Starts at "0", so an empty set reports "0". Otherwise it returns the count of rows
            // whose i_state is not 3; for example, five such rows give "5". All matching rows are
            // loaded just to be counted.
            string IndexNo = "0";
            List<base_hand_line_up> modelList = null;
            try
            {
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    modelList = db.base_hand_line_up.Where(p => p.i_state != 3).ToList();
                    if (modelList !=null && modelList.Count > 0)
                    {
                        IndexNo = modelList.Count().ToString();
                    }
                    
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return IndexNo;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<base_hand_line_up> GetBathCenterLineUpList(int handPk)
        {
            List<base_hand_line_up> modelList = null;
            try
            {
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // Unlike the parameterless overload, this returns the hand's rows in every
                    // i_state, including 3.
                    modelList = db.base_hand_line_up.Where(p => p.i_hand_pk == handPk).ToList();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return modelList;
        }

    }
}
