/*
 * Provides create, read, update and delete access to three tables through an Entity Framework
 * context: role rows, user rows that link a staff member to a role, and work rows. Each method
 * opens its own context in a using block, runs one query or one save, and disposes the context, so
 * no tracking state carries over between calls. Entities a method returns are no longer tracked
 * once it returns, so changes to them must be sent back through an Update method. Write methods
 * report success as SaveChanges affecting at least one row. Deleting a role also removes the user
 * rows whose i_role matches it, in the same save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using System.Linq.Expressions;

namespace GarviTro.BLL.ServerRulesManagment
{
    public class RulesManager
    {
        /// <summary>
        /// Built once when the type is first used; the class keeps no per-instance state, so every
        /// caller of Instance works through the same stateless object.
        /// </summary>
        private static RulesManager instance = new RulesManager();
        public static RulesManager Instance { get { return instance; } }

        /// <summary>
        /// Inserts the role row and returns true when SaveChanges reports at least one affected
        /// row.
        /// </summary>
        public bool AddReservationInfo(base_server_work_role model)
        {
            bool isSuccess = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.base_server_work_role.Add(model);
                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public bool UpdateReservationInfo(base_server_work_role model)
        {
            if (model == null)
            {
                return false;
            }

            bool isSuccess = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then forcing the Modified state writes every mapped column from
                // the passed object, not only the changed ones, so a model filled with default or
                // stale values overwrites what is stored in the row with its key.
                conn.base_server_work_role.Attach(model);
                conn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public bool DeleteReservationInfo(int pk)
        {
            // The query lambda below reads this local.
            var inputPk = pk;
            
            bool isSuccess = false;

            base_server_work_role model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // An early return from inside the using block still disposes the context.
                model = conn.base_server_work_role.FirstOrDefault(io => io.pk == inputPk);
                
                if (model == null)
                {
                    return false;
                }
                
                // Linked user rows are loaded and removed in the same SaveChanges as the role, so
                // the role and its links go together. SaveChanges counts every deleted row, so a
                // role with two linked users yields a count of 3.
                List<base_server_work_user> userList = conn.base_server_work_user.Where(io => io.i_role == inputPk).ToList();
                
                conn.base_server_work_user.RemoveRange(userList);
                
                conn.base_server_work_role.Remove(model);

                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public base_server_work_role GetReservationInfoModel(int pk)
        {
            var inputPk = pk;

            base_server_work_role model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The null check returns the same null that FirstOrDefault already gave, so a
                // missing pk yields null.
                model = conn.base_server_work_role.FirstOrDefault(io => io.pk == inputPk);
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public List<base_server_work_role> GetReservationInfoModelList()
        {
            List<base_server_work_role> modelList = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire table into memory with no filter or ordering.
                modelList = conn.base_server_work_role.ToList();
            }

            return modelList;
        }

        /// <summary>
        /// Inserts a user-role link row; success means at least one row was written.
        /// </summary>
        public bool AddUserReservationInfo(base_server_work_user model)
        {
            bool isSuccess = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.base_server_work_user.Add(model);
                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public bool UpdateUserReservationInfo(base_server_work_user model)
        {
            if (model == null)
            {
                return false;
            }

            bool isSuccess = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // As with roles, every column of the row with the model's key is overwritten from
                // the passed object.
                conn.base_server_work_user.Attach(model);
                conn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public bool DeleteUserReservationInfo(int pk)
        {
            var inputPk = pk;
            
            bool isSuccess = false;

            base_server_work_user model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Removes only the link row; the role it points to is left in place.
                model = conn.base_server_work_user.FirstOrDefault(io => io.pk == inputPk);
                if (model == null)
                {
                    return false;
                }
                
                conn.base_server_work_user.Remove(model);

                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public base_server_work_user GetUserReservationInfoModel(int pk)
        {
            var inputPk = pk;

            base_server_work_user model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Lookup is by the link row's own pk, not by staff or role.
                model = conn.base_server_work_user.FirstOrDefault(io => io.pk == inputPk);
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public base_server_work_user GetUserReservationInfoToStaffModel(int pk)
        {
            var inputPk = pk;

            base_server_work_user model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Matches on i_staff instead of pk. If a staff member has several link rows, for
                // example one per role, FirstOrDefault has no ordering, so which row comes back is
                // not fixed.
                model = conn.base_server_work_user.FirstOrDefault(io => io.i_staff == inputPk);
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public base_server_work_user GetUserRoleModel(int i_staff, int i_role)
        {
            var input_staff = i_staff;
            var input_role = i_role;

            base_server_work_user model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both the staff and the role must match, so this returns null unless that exact
                // pairing exists.
                model = conn.base_server_work_user.FirstOrDefault(
                    io =>
                        io.i_staff == input_staff && io.i_role == input_role
                    );
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public List<base_server_work_user> GetRoleUserModelList(int role_pk)
        {
            var inputPk = role_pk;

            List<base_server_work_user> modelList = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Yields an empty list, not null, when the role has no linked users.
                modelList = conn.base_server_work_user.Where(io => io.i_role == inputPk).ToList();
            }

            return modelList;
        }

        public List<base_server_work_user> GetUserReservationInfoModelList()
        {
            List<base_server_work_user> modelList = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Every link row is loaded, across all roles.
                modelList = conn.base_server_work_user.ToList();
            }

            return modelList;
        }

        public bool AddServerWorkInfo(base_server_work model)
        {
            bool isSuccess = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Inserts a work row; the result is true when SaveChanges wrote at least one row.
                conn.base_server_work.Add(model);
                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public bool UpdateServerWorkInfo(base_server_work model)
        {
            if (model == null)
            {
                return false;
            }

            bool isSuccess = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same full-row overwrite as the other Update methods.
                conn.base_server_work.Attach(model);
                conn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public bool DeleteServerWorkInfo(int pk)
        {
            var inputPk = pk;
            
            bool isSuccess = false;

            base_server_work model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                model = conn.base_server_work.FirstOrDefault(io => io.pk == inputPk);
                if (model == null)
                {
                    return false;
                }
                
                // Only the work row is removed; no related rows are touched here.
                conn.base_server_work.Remove(model);

                isSuccess = conn.SaveChanges() > 0;
            }

            return isSuccess;
        }

        public base_server_work GetServerWorkInfoModel(int pk)
        {
            var inputPk = pk;

            base_server_work model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no work row has this pk.
                model = conn.base_server_work.FirstOrDefault(io => io.pk == inputPk);
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public List<base_server_work> GetServerWorkInfoModelList()
        {
            List<base_server_work> modelList = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Unfiltered: the whole work table is read into a list.
                modelList = conn.base_server_work.ToList();
            }

            return modelList;
        }

        public List<base_server_work> GetServerWorkInfoModelList(DateTime stTime, DateTime endTime)
        {
            var stTimeSection = stTime;
            var endTimeSection = endTime;

            List<base_server_work> modelList = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive and compare full timestamps. If endTime is midnight at
                // the start of a day, rows created later that same day are excluded. If stTime is
                // later than endTime, the list is empty.
                modelList = conn.base_server_work.Where(io => io.t_create >= stTimeSection && io.t_create <= endTimeSection).ToList();
            }

            return modelList;
        }

    }
}
