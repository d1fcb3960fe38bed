/*
 * Static helpers that each open and dispose their own Entity Framework context and work on the
 * sys_connection table. InitializeMySql forces model initialization and pre-generates the mapping
 * views, then runs one query so that work is done before later queries need it. KeepConnMySql and
 * InitMySqlConnection insert a single row with pk 1 only when the table is empty. GetConnDate
 * reads the first row, and UpdateConnMySql writes a row back. Because every context is disposed
 * before returning, the entity GetConnDate hands out is detached, which is why UpdateConnMySql
 * attaches it again.
 */
using System;
using System.Linq;
using System.Data;
using GarviTro.BLL;
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;


namespace GarviTro.BLL.App
{
    public class StartupMangerment
    {
        /// <summary>
        /// 启动时连接数据库
        /// </summary>
        public static void InitializeMySql()
        {
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    //生成连接视图，减少首次连接时间
                    conn.Database.Initialize(force: true);

                    ((System.Data.Entity.Core.Mapping.StorageMappingItemCollection)((System.Data.Entity.Infrastructure.IObjectContextAdapter)conn).ObjectContext.MetadataWorkspace.GetItemCollection(System.Data.Entity.Core.Metadata.Edm.DataSpace.CSSpace)).GenerateViews(new List<System.Data.Entity.Core.Metadata.Edm.EdmSchemaError>());

                    // Runs a real query so the connection is opened and the generated views are
                    // used at startup; the list itself is discarded.
                    var model = conn.sys_connection.ToList();                
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, a failure is passed on to the caller instead of
                // being absorbed.
                throw ex;
            }
        }

        /// <summary>
        /// 保持数据库连接
        /// </summary>
        public static void KeepConnMySql()
        {
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    var list = conn.sys_connection.ToList();

                    // ToList never yields null, so only the empty check decides; if any row
                    // already exists, nothing is written.
                    if (list == null || list.Count == 0)
                    {
                        var model = new sys_connection();

                        model.pk = 1;//此表添加一行数据，反复更新此行数据以保持连接
                        model.t_create = DateTime.Now;

                        conn.sys_connection.Add(model);

                        // An exception here, such as a failed insert, is absorbed by the empty
                        // catch below, so the caller gets no sign of it.
                        conn.SaveChanges();
                    }
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 初始化数据库连接
        /// </summary>
        public static void InitMySqlConnection()
        {
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    var list = conn.sys_connection.ToList();

                    if (list == null || list.Count == 0)
                    {
                        var model = new sys_connection();

                        model.pk = 1;//此表添加一行数据，反复更新此行数据以保持连接
                        model.t_create = DateTime.Now;

                        conn.sys_connection.Add(model);

                        conn.SaveChanges();
                    }

                    var na = conn.Database.GetEntityConnection();
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 获取连接数据
        /// </summary>
        public static sys_connection GetConnDate()
        {
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    // FirstOrDefault yields null on an empty table.
                    return conn.sys_connection.FirstOrDefault(); ;

                }
            }
            catch
            {
                // A failed query also yields null, so a null result cannot tell an empty table
                // from an error.
                return null;
            }
        }

        /// <summary>
        /// 保持数据库连接
        /// </summary>
        public static bool UpdateConnMySql(sys_connection model)
        {
            bool isSuccess = false;

            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    if (model != null)
                    {
                        // Attach plus the Modified state writes every mapped column from model, so
                        // model must carry the pk of an existing row.
                        conn.sys_connection.Attach(model);

                        conn.Entry(model).State = System.Data.Entity.EntityState.Modified;

                        // SaveChanges returns the number of affected rows; if no row matches the
                        // key, Entity Framework throws, the catch absorbs it and false is
                        // returned.
                        isSuccess = conn.SaveChanges() > 0;
                    }

                }
            }
            catch
            {
                
            }

            // False for a null model, for zero affected rows and for any exception.
            return isSuccess;
        }
    }
}
