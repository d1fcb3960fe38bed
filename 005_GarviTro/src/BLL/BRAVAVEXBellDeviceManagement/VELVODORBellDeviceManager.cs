/*
 * Reads and writes device tables through a fresh context per call: outgoing messages (bzq_send),
 * queued instructions (bzq_send_data), logs (bzq_log), parameters (bzq_set) and process watch rows
 * (r_procewatch). The class is used through one shared static instance. No state is kept between
 * calls except what is in the database. Most writes go through SaveChanges, but parameter insert
 * and update run MySQL statements with named parameters. Some methods pass exceptions to the
 * caller, while the instruction-queue and online-check methods swallow them and return false or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using MySql.Data.MySqlClient;
using System.Net.NetworkInformation;

namespace GarviTro.BLL.BRAVAVEXBellDeviceManagement
{
    public class VELVODORBellDeviceManager
    {
        /// <summary>
        /// Created once when the type is first used and handed out by Instance.
        /// </summary>
        static VELVODORBellDeviceManager instance = new VELVODORBellDeviceManager();
        public static VELVODORBellDeviceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 添加报障器sendMsg信息
        /// </summary>
        /// <param name="model">报障器发送指令实体类</param>
        /// <returns></returns>
        public bool AddBZQSendMsg(bzq_send model)
        {
            bool isSuccess = false; ;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    conn.bzq_send.Add(model);
                    // SaveChanges returns the number of rows written, so one added row gives 1 and
                    // true.
                    isSuccess = conn.SaveChanges() > 0 ? true : false;
                }
                catch (Exception ee)
                {

                    // Failures reach the caller, so false is returned only when nothing was
                    // written.
                    throw ee;
                }

            }
            return isSuccess;
        }
        /// <summary>
        /// 添加报障器指令
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBZQSendDataMsg(bzq_send_data model)
        {
            bool isSuccess = false; ;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    conn.bzq_send_data.Add(model);
                    isSuccess = conn.SaveChanges() > 0 ? true : false;
                }
                catch (Exception ee)
                {

                    throw ee;
                }

            }
            return isSuccess;
        }

        /// <summary>
        /// 清除过期的报障器发送指令
        /// </summary>
        /// <returns>是否清除成功</returns>
        public bool DeleExpiredBZQSendMsgs()
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Cutoff is 30 minutes before local time. At 10:00 the cutoff is 9:30, and a
                    // row stamped exactly 9:30 is also removed.
                    var delTime = DateTime.Now.AddMinutes(-30);

                    List<bzq_send> listModel = new List<bzq_send>();

                    var res = conn.bzq_send;
                    // Matching rows are loaded into memory first because RemoveRange works on
                    // tracked entities.
                    listModel = res.Where(d => d.dotime <= delTime).ToList();

                    conn.bzq_send.RemoveRange(listModel);
                    // The return value reflects only the message deletion. If no messages expired,
                    // the method returns false even when log rows are deleted below.
                    isSuccess = conn.SaveChanges() > 0 ? true : false;


                    List<bzq_log> listLogModel = new List<bzq_log>();


                    // 24 * 60 = 1440 minutes, so log rows older than one day are removed.
                    delTime = DateTime.Now.AddMinutes(-24 * 60);
                    var resLogs = conn.bzq_log;
                    listLogModel = resLogs.Where(d => d.dotime <= delTime).ToList();

                    conn.bzq_log.RemoveRange(listLogModel);

                    // Saved separately, so if this save throws, the message deletions above are
                    // already committed.
                    conn.SaveChanges();
                }
                catch (Exception ee)
                {

                    throw ee;

                }

            }
            return isSuccess;
        }

        /// <summary>
        /// 添加报障器指令
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBZQDownloadData(bzq_send_data model)
        {
            bool isSuccess = false;
            // Same insert as AddBZQSendDataMsg, but any exception is swallowed and reported as
            // false.
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    conn.bzq_send_data.Add(model);
                    isSuccess = conn.SaveChanges() > 0 ? true : false;
                }
            }
            catch 
            {
 
            }
           
            return isSuccess;
        }
        /// <summary>
        /// 清除指令列表
        /// </summary>
        /// <returns></returns>
        public bool DelBZQDownloadData()
        {
            bool isSuccess = false;
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {

                    List<bzq_send_data> listModel = new List<bzq_send_data>();

                    // Loads every row, so the whole instruction table is cleared. An empty table
                    // makes SaveChanges return 0, and the result is false.
                    listModel = conn.bzq_send_data.ToList();

                    conn.bzq_send_data.RemoveRange(listModel);
                    isSuccess = conn.SaveChanges() > 0 ? true : false;
                }
            }
            catch 
            {

            }

            return isSuccess;
        }

        /// <summary>
        /// 获取指令列表
        /// </summary>
        /// <returns></returns>
        public List<bzq_send_data> GetBZQDownloadDatas()
        {
           
            // Stays null if the query throws, while an empty table gives an empty list, so callers
            // must check for null.
            List<bzq_send_data> listModel = null;
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {

                    listModel=  conn.bzq_send_data.ToList();
                }
            }
            catch 
            {

            }

            return listModel;
        }

        /// <summary>
        /// 查询报障器在线返回结果值
        /// </summary>
        /// <param name="sbId">设备编号</param>
        /// <returns></returns>
        public bool GetBZQSendConnedtion(string sbId)
        {
            // The variable name and its comment disagree. The method returns true when the device
            // has no recent non-query message, or when its latest online query is newer than its
            // latest other message.
            bool isOffLine = false;     // true 在线  false 离线
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    // Takes the device's newest 50 messages, newest first. ToList never returns
                    // null, so the check below always passes.
                    var result = conn.bzq_send.Where(d => d.sbno == sbId).OrderByDescending(d => d.dotime).Take(50).ToList();

                    if (result != null)
                    {
                        // Newest message whose description does not contain the online-query text.
                        // Rows with a null description are skipped by both searches.
                        var result1 = result.FirstOrDefault(d => d.senddesc != null && d.senddesc.Contains("查询在线") == false && d.sbno == sbId);
                        // If none of the last 50 messages is a non-query message, the method
                        // returns true at once.
                        if (result1 == null)
                        {
                            isOffLine = true;
                            return isOffLine;
                        }
                        var result2 = result.FirstOrDefault(d => d.senddesc != null && d.senddesc.Contains("查询在线") && d.sbno == sbId);
                        if (result2 != null)
                        {
                            // Query at 10:05 and other message at 10:00 gives true. Equal times,
                            // or no query row at all, fall through to false.
                            if (result2.dotime > result1.dotime)
                            {
                                isOffLine = true;
                                return isOffLine;
                            }
                        }
                    }


                }
            }
            catch { }


            // Also reached when an exception occurs, which yields false.
            return isOffLine;
        }
        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBzqSetMode(bzq_set model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Backticks quote the MySQL table name. A null SetItem or SetValue is stored
                    // as an empty string instead of NULL.
                    string sql = "INSERT INTO `bzq_set`(SetItem,SetValue)VALUES(@SetItem,@SetValue);";
                    isSuccess = conn.Database.ExecuteSqlCommand(
                        sql,
                        new MySqlParameter("@SetItem", (object)model.SetItem ?? string.Empty),
                        new MySqlParameter("@SetValue", (object)model.SetValue ?? string.Empty)
                        ) > 0 ? true : false;
                }
                catch (Exception ee)
                {

                    throw ee;
                }

            }
            return isSuccess;
        }

         /// <summary>
        /// 修改参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateBzqSetMode(bzq_set model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Changes every row with this SetItem and returns false when none matches. No
                    // row is inserted, so a new item must be added with AddBzqSetMode.
                    string sql = "UPDATE `bzq_set` SET SetValue=@SetValue WHERE SetItem=@SetItem; ";
                    isSuccess = conn.Database.ExecuteSqlCommand(
                        sql,
                        new MySqlParameter("@SetValue", (object)model.SetValue ?? string.Empty),
                        new MySqlParameter("@SetItem", (object)model.SetItem ?? string.Empty)
                        ) > 0 ? true : false;
                }
                catch (Exception ee)
                {

                    throw ee;
                }

            }
            return isSuccess;
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <returns></returns>
        public List<bzq_set> GetBellDeviceParams()
        {
            List<bzq_set> listModel = new List<bzq_set>();
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Has no try block, so database errors go straight to the caller.
                listModel = conn.bzq_set.ToList();
            }
            return listModel;
        }

        /// <summary>
        /// Returns the process watch row with the latest dogtime, or null when the table is empty.
        /// </summary>
        public r_procewatch GetBZQProcess()
        {
            r_procewatch model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // The database sorts the rows, but ToList loads the whole table into memory
                    // before the first row is taken.
                    model = conn.r_procewatch.OrderByDescending(d => d.dogtime).ToList().FirstOrDefault();
                }
                catch (Exception ee)
                {

                    throw ee;
                }

            }
            return model;

        }
    }
}
