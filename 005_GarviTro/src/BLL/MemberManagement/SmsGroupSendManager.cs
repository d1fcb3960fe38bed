/*
 * Stores and queries three SMS tables (common phrase texts, parameter settings and the send log)
 * through the Entity Framework context zenraren_vip_proEntitiesConn, exposed as one shared
 * instance. Each method opens its own context and disposes it before returning, so returned
 * entities are detached and no state carries between calls. Updates take a detached model and mark
 * all its columns modified, deletes load the row by pk first, and list queries build a WHERE
 * clause from optional filters. Log inserts shorten long text and, if the first save throws, run a
 * transactional pk-shifting pass and then save again.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using MySql.Data.MySqlClient;
using QuaviNex.Log;

namespace GarviTro.BLL.MemberManagement
{
    public class SmsGroupSendManager
    {
        #region Constructor
        /// <summary>
        /// Created once by the static constructor; the class keeps no other fields, so every call
        /// on it works only through its own short-lived context.
        /// </summary>
        private readonly static SmsGroupSendManager instance;
        public static SmsGroupSendManager Instance
        {
            get { return SmsGroupSendManager.instance; }
        }
        static SmsGroupSendManager()
        {
            SmsGroupSendManager.instance = new SmsGroupSendManager();
        }
        #endregion

        #region 常用短语
        //增加常用短语
        public bool smsCydyAdd(mem_sms_common_text model)
        {
            // Returns true when SaveChanges reports at least one affected row; there is no null
            // check, so a null model fails inside the context.
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                dbconn.mem_sms_common_text.Add(model);
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //修改常用短语
        public bool smsCydyUpdate(mem_sms_common_text model)
        {
            if (model == null)
                return false;

            bool bRes = false;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entry Modified makes SaveChanges write every
                // mapped column from the model, so fields left unset on the caller's object
                // overwrite the stored values.
                dbconn.mem_sms_common_text.Attach(model);
                dbconn.Entry(model).State = EntityState.Modified;
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //删除常用短语
        public bool smsCydyDelete(int pk)
        {
            bool bRes = false;
            mem_sms_common_text model = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; a pk with no row
                // returns false without any write.
                model = dbconn.mem_sms_common_text.FirstOrDefault(s => s.pk == pk);
                if (model == null)
                    return false;

                dbconn.mem_sms_common_text.Remove(model);
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //根据类型和关键字获取常用短语
        public List<mem_sms_common_text> getAllSmsCydyModelListByType(int nType, string strKeyWord)
        {
            List<mem_sms_common_text> listModel = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // "where 1 = 1" lets each optional filter be appended with a leading "and".
                string strSql = string.Format(" where 1 = 1 ");
                List<object> listParam = new List<object>();

                // Zero or a negative type means all types; a positive one is formatted straight
                // into the SQL text as an integer.
                if (nType > 0)
                    strSql += string.Format(" and i_type = {0} ", nType);

                // A null or empty keyword skips the filter. Otherwise it is matched anywhere in
                // v_content, through a parameter rather than in the SQL text.
                if (strKeyWord != null && strKeyWord.Length > 0)
                {
                    strSql += " and v_content like @keyword ";
                    listParam.Add(new MySqlParameter("@keyword", "%" + strKeyWord + "%"));
                }

                // Sorted by type first, then most recently created within each type.
                listModel = dbconn.mem_sms_common_text.SqlQuery(string.Format("select * from mem_sms_common_text {0} order by i_type,t_create_time desc ", strSql), listParam.ToArray()).ToList();
            }
            return listModel;
        }
        #endregion

        #region 参数设置
        //增加参数设置
        public bool smsCsAdd(mem_sms_parameter model)
        {
            // Same pattern as the phrase insert: true only if SaveChanges affects a row.
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                dbconn.mem_sms_parameter.Add(model);
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //修改参数设置
        public bool smsCsUpdate(mem_sms_parameter model)
        {
            if (model == null)
                return false;

            bool bRes = false;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // Writes all columns of the detached model, as in the phrase update.
                dbconn.mem_sms_parameter.Attach(model);
                dbconn.Entry(model).State = EntityState.Modified;
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //删除参数设置
        public bool smsCsDelete(int pk)
        {
            bool bRes = false;
            mem_sms_parameter model = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                model = dbconn.mem_sms_parameter.FirstOrDefault(s => s.pk == pk);
                if (model == null)
                    return false;

                dbconn.mem_sms_parameter.Remove(model);
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //获取所有参数设置  
        public List<mem_sms_parameter> getAllSmsCsModelList()
        {
            List<mem_sms_parameter> listModel = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole parameter table without filtering or ordering.
                listModel = dbconn.mem_sms_parameter.ToList();
            }
            return listModel;
        }

        //根据编码获取参数设置
        public mem_sms_parameter getAllSmsCsModelModel(string code)
        {
            mem_sms_parameter model = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // Returns the first row whose v_code equals code, or null when none matches.
                model = dbconn.mem_sms_parameter.Where(s => s.v_code == code).FirstOrDefault();
            }
            return model;
        }
        #endregion

        #region 日志记录
        //增加日志记录
        public bool smsRzjlAdd(mem_sms_log model)
        {
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Content and title longer than 250 characters are cut to their first 250 and
                    // "..." is appended, so a 300-character content is stored as 253 characters.
                    if (!string.IsNullOrEmpty(model.v_sms_msg_content) && model.v_sms_msg_content.Length > 250)
                    {
                        model.v_sms_msg_content = model.v_sms_msg_content.Substring(0, 250) + "...";
                    }
                    if (!string.IsNullOrEmpty(model.v_sms_msg_title) && model.v_sms_msg_title.Length > 250)
                    {
                        model.v_sms_msg_title = model.v_sms_msg_title.Substring(0, 250) + "...";
                    }
                    // If Add or SaveChanges throws, the model stays tracked by this context and
                    // the catch block below saves it again.
                    dbconn.mem_sms_log.Add(model);
                    bRes = (dbconn.SaveChanges() > 0);
                }
                catch (Exception ec)
                {
                    // The using wraps the whole try/catch, so the transaction is disposed once the
                    // retry finishes or fails; updates run before Commit is reached are not
                    // committed.
                    using (var tran = dbconn.Database.BeginTransaction())
                    try
                    {
                        // Every pk in the log table is lowered by 100000 and later raised by the
                        // same amount, so on commit each row ends with its original pk.
                        string strSql = string.Format(@" update mem_sms_log set pk = pk-100000 ");
                        dbconn.Database.ExecuteSqlCommand(strSql);   //先对统一的sql进行提交修改，最后再重新修改所有的值


                        // n and m are the current maximum pk plus 1 and plus 100, read while the
                        // values are shifted down; they are used only in the debug log message.
                        int n = dbconn.mem_sms_log.Max(s => s.pk) + 1;  //先算最大值，然后+1
                        int m = dbconn.mem_sms_log.Max(s => s.pk) + 100;

                        strSql = @" update mem_sms_log set pk = pk + 100000 ";
                        dbconn.Database.ExecuteSqlCommand(strSql);

                        // Saves the model still tracked from the failed attempt; bRes reflects
                        // this second attempt.
                        bRes = (dbconn.SaveChanges() > 0);
                        tran.Commit();
                        LogHelper.WriteDebugLog(typeof(SmsGroupSendManager), "smsRzjlAdd1:strSql:" + m.ToString() + "test:" + n.ToString());
                    }
                    catch (Exception ep)
                    {
                        // ec is the exception from the first save and is always set here; the
                        // message is the retry exception's first inner message when it has two
                        // levels of inner exceptions, otherwise the first exception's message.
                        string strInfo = "";
                        if (ec != null)
                        {
                            if (ep.InnerException != null && ep.InnerException.InnerException != null)
                                strInfo = ep.InnerException.Message;
                            else
                                strInfo = ec.Message;
                        }
                        // The full first exception is passed along with the message, and the
                        // method reports failure instead of rethrowing.
                        LogHelper.WriteErrorLog(typeof(GarviTro.BLL.Preferential.MemberRecommendRuleManager), "smsRzjlAdd1:err:" + strInfo, ec);
                        bRes = false;
                    }
                }
            }
            return bRes;
        }


        //修改日志记录
        public bool smsRzjlUpdate(mem_sms_log model)
        {
            if (model == null)
                return false;

            bool bRes = false;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // As with the other updates, all columns, including the already shortened text
                // fields, are written exactly as given; no truncation is applied here.
                dbconn.mem_sms_log.Attach(model);
                dbconn.Entry(model).State = EntityState.Modified;
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //删除日志记录
        public bool smsRzjlDelete(int pk)
        {
            bool bRes = false;
            mem_sms_log model = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                model = dbconn.mem_sms_log.FirstOrDefault(s => s.pk == pk);
                if (model == null)
                    return false;

                dbconn.mem_sms_log.Remove(model);
                bRes = (dbconn.SaveChanges() > 0);
            }
            return bRes;
        }

        //根据条件获取所有日志记录  
        public List<mem_sms_log> getAllSmsRzjlModelListByCondition(DateTime startDate, DateTime endDate, string strKeywords, int nSendStatus)
        {
            // An endDate at midnight becomes 23:59:59 of that same day, so the whole end day is
            // included by the "<=" comparison below.
            endDate = endDate.AddDays(1).AddSeconds(-1);      //将时间精准到秒。
            List<mem_sms_log> listModel = null;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                // Starts empty because the outer query text already supplies "where 1= 1", and
                // each filter begins with "and".
                string strSql = "" ;
                List<object> listParam = new List<object>();
                // The dates are passed as parameters and compared as DateTime values by the server.
                strSql += " and d_add_time >= @startDate and d_add_time <= @endDate ";
                listParam.Add(new MySqlParameter("@startDate", startDate));
                listParam.Add(new MySqlParameter("@endDate", endDate));
                // A non-empty keyword matches anywhere in the phone number; null or empty skips
                // the filter.
                if (strKeywords != null && strKeywords.Length > 0)
                {
                    strSql += "   and v_sms_phone like @keywords ";
                    listParam.Add(new MySqlParameter("@keywords", "%" + strKeywords + "%"));
                }

                // Any negative status returns all statuses; zero and above filter on that exact
                // value.
                if (nSendStatus >= 0)
                    strSql += string.Format(" and n_send_status = {0} ", nSendStatus);

                // Newest entries come first, ordered by descending pk.
                listModel = dbconn.mem_sms_log.SqlQuery(string.Format("select * from mem_sms_log where 1= 1 {0} order by pk desc ", strSql), listParam.ToArray()).ToList();
            }
            return listModel;
        }
        #endregion
    }
}
