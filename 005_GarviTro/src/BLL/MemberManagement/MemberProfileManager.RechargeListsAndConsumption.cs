/*
 * Reads and writes member recharge and consumption records through the
 * `zenraren_vip_proEntitiesConn` context; each method that reaches the database opens its own
 * context and disposes it before returning. `get_chongzhi_list_check` is the reporting query. It
 * builds SQL by hand, fills a DataSet and then adds a pay-type label to every row. It also appends
 * a one-row totals table. The other recharge methods are single LINQ lookups by member number,
 * shift key, primary key or key list. The consumption methods add, update, delete and list
 * `mem_consumption` rows, and the add path has a retry step that resets the table's auto-increment
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using QuaviNex.Log;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// 会员档案管理类
    /// 功能：
    /// 会员资料管理：
    /// 1、会员添加；
    /// 2、会员修改；
    /// 3、会员详情；
    /// 4、会员充值；
    /// 5、会员消费；
    /// 6、会员积分修改。
    /// 7、会员解挂失；
    /// 8、会员挂失补办；
    /// 9、会员退卡。
    /// 10.会员年卡工本费
    /// </summary>
    public partial class MemberProfileManager
    {
        #region 查询方法
        /// <summary>
        /// 得到会员充值记录。
        /// 表 mem_recharge_record
        /// 由于表中含有设备信息，使用sql返回值为ds。内有datatable[0]
        /// </summary>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="iPayType">支付方式：-1-全部；1-现金，2-刷卡，3-微信，4-支付宝。</param>
        /// <param name="hyName">会员姓名</param>
        /// <param name="lxNo">流水号。</param>
        /// <param name="ygPK">操作员编号。</param>
        /// <returns></returns>
        public DataSet get_chongzhi_list_check(string starttime,
                                               string endtime,
                                               int iPayType
                                               , string hyName,
                                               string lxNo, int ygPK = -1)
        {
            List<MySqlParameter> parameters = new List<MySqlParameter>();
            // The left joins keep recharge rows that have no matching device, member or operator;
            // the joined columns are then null. BETWEEN includes both ends, so a record stamped
            // exactly at endtime is returned.
            string strSql = @"select a.*, b.v_name as v_name2, b.v_mj_no, c.v_hy_name, d.v_name as v_ygy_name,d.pk as yg_pk from mem_recharge_record as a LEFT JOIN sys_device as b ON a.v_device_no=b.v_mj_no LEFT JOIN mem_man as c on a.v_hy_no=c.v_hy_no LEFT JOIN sys_operator as d on a.i_operator_pk=d.pk where (a.t_pay_time BETWEEN @starttime AND @endtime)";
            parameters.Add(new MySqlParameter("@starttime", starttime));
            parameters.Add(new MySqlParameter("@endtime", endtime));

            // The default of -1 means every pay kind; any value of 0 or more adds an exact match
            // on i_pay_kind.
            if (iPayType > -1)
            {
                strSql += string.Format(" AND a.i_pay_kind ={0} ", iPayType);
            }

            // The serial-number and member-name filters are added only for non-empty input and are
            // passed as parameters, so an empty string means no filter rather than matching an
            // empty value.
            if (!string.IsNullOrEmpty(lxNo))
            {
                strSql += " AND a.v_lx_no =@lxNo ";
                parameters.Add(new MySqlParameter("@lxNo", lxNo));
            }

            if (!string.IsNullOrEmpty(hyName))
            {
                strSql += " AND c.v_hy_name=@hyName ";
                parameters.Add(new MySqlParameter("@hyName", hyName));
            }

            // When ygPK is left at its default of -1, rows from every operator are returned,
            // including rows with no operator match.
            if (ygPK > -1)
            {
                strSql += string.Format(" AND d.pk ='{0}' ", ygPK);
            }


            string strSql2 = string.Format("select SUM(a.f_fact_pay) as f_fact_pay_total, SUM(a.f_buhuan_money) as f_buhue_total, SUM(a.f_today_total) as f_today_total_total from ({0}) as a ", strSql);

            DataSet ds;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                ds = new DataSet();
                // Only strSql, with its optional filters, is executed here; the parameter list
                // must be attached before Fill because the SQL text refers to those names.
                MySqlDataAdapter adapter = new MySqlDataAdapter(strSql, (MySqlConnection)dbs.Database.Connection);
                adapter.SelectCommand.Parameters.AddRange(parameters.ToArray());
                adapter.Fill(ds);
            }

            float f_fact_total = 0; //实缴金额
            float f_buhue_total = 0; //补缴总金额
            float f_today_total_total = 0; //今日充值额总金额

            if (ds != null)
            {
                // Fill places the result set in Tables[0], and the totals table added below
                // becomes Tables[1].
                DataTable dt = ds.Tables[0];
                if (dt != null)
                {
                    // The label column is added after Fill, so it is empty until the loop below
                    // sets it on each row.
                    dt.Columns.Add("pay_type", typeof(string));
                    string payTypeName = null;
                    string payTypeStr = null;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The label stays "unknown" unless i_pay_kind holds a value; a database
                        // null turns into an empty string through ToString and is skipped.
                        payTypeName = "unknown";
                        if (dr["i_pay_kind"] != null)
                        {
                            payTypeStr = dr["i_pay_kind"].ToString();
                            if (!string.IsNullOrEmpty(payTypeStr) && !payTypeStr.Equals("null"))
                            {
                                // The numeric pay kind is turned into display text by
                                // getMemberOperationTypeName.
                                payTypeName = getMemberOperationTypeName(int.Parse(payTypeStr));
                            }
                        }

                        dr["pay_type"] = payTypeName;


                        // Empty amounts are skipped rather than counted as zero. For example, rows
                        // with f_fact_pay 100, 50 and null give f_fact_total = 150.
                        string f_fact_pay = dr["f_fact_pay"].ToString(); //实缴
                        string f_buhue_pay = dr["f_buhuan_money"].ToString(); //补缴总金额
                        string f_today_total_pay = dr["f_today_total"].ToString(); //今日充值额

                        if (!string.IsNullOrEmpty(f_fact_pay))
                        {
                            f_fact_total = f_fact_total + float.Parse(f_fact_pay);
                        }

                        if (!string.IsNullOrEmpty(f_buhue_pay))
                        {
                            f_buhue_total = f_buhue_total + float.Parse(f_buhue_pay);
                        }

                        if (!string.IsNullOrEmpty(f_today_total_pay))
                        {
                            f_today_total_total = f_today_total_total + float.Parse(f_today_total_pay);
                        }
                    }
                }

                // The totals table holds exactly one row, and its column names match the keys the
                // caller reads: f_fact_pay_total, f_buhue_total and f_today_total_total.
                DataTable dtTotal = new DataTable();
                dtTotal.TableName = "total_list";
                dtTotal.Columns.Add("f_fact_pay_total", typeof(float));
                dtTotal.Columns.Add("f_buhue_total", typeof(float));
                dtTotal.Columns.Add("f_today_total_total", typeof(float));
                DataRow drTotal = dtTotal.NewRow();
                drTotal.BeginEdit();
                drTotal["f_fact_pay_total"] = f_fact_total;
                drTotal["f_buhue_total"] = f_buhue_total;
                drTotal["f_today_total_total"] = f_today_total_total;
                drTotal.EndEdit();
                dtTotal.Rows.Add(drTotal);
                dtTotal.AcceptChanges();

                // Callers reach the totals through ds.Tables[1] or by the table name "total_list".
                ds.Tables.Add(dtTotal);
            }

            return ds;
        }
        #endregion

        #region 会员充值操作

        /// <summary>
        /// 会员续费，消费等信息
        /// </summary>
        /// <param name="strMemberNo"></param>
        /// <returns></returns>
        public mem_recharge_record getLastChongZhiModelForMember(string strMemberNo)
        {
            // A null or empty member number returns null without opening a connection.
            if (strMemberNo == null || strMemberNo.Length == 0)
            {
                return null;
            }
            mem_recharge_record chongzhi_model = null;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                // Sorting by pay time in descending order and taking the first row gives the
                // latest record; null means the member has no records.
                chongzhi_model = dbs.mem_recharge_record.Where(a => a.v_hy_no == strMemberNo).OrderByDescending(a => a.t_pay_time).FirstOrDefault();
            }
            return chongzhi_model;
        }

        #endregion
        #region 会员年卡工本

        /// <summary>
        /// 会员续费，消费等信息
        /// </summary>
        /// <param name="jbPk"></param>
        /// <returns></returns>
        public List<mem_recharge_record> GetRechargeModelListByShiftPk(int jbPk)
        {
            List<mem_recharge_record> recharge_model_list = null;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                // Returns every recharge record for the given shift key, and an empty list when
                // none match.
                recharge_model_list = dbs.mem_recharge_record.Where(a => (a.i_jb_pk == jbPk)).ToList();
            }
            return recharge_model_list;
        }

        #endregion

        #region 会员-消费

        /// <summary>
        /// 会员续费，消费等信息
        /// </summary>
        /// <param name="strHyNo"></param>
        /// <returns></returns>
        public List<mem_recharge_record> GetRechargeModelListPayXZF(string strHyNo)
        {
            List<mem_recharge_record> recharge_model_list = null;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                // Selects the member's records that have pay kind 6 and status 0; both conditions
                // must hold.
                recharge_model_list = dbs.mem_recharge_record.Where(a => (a.v_hy_no == strHyNo) && (a.i_pay_kind == 6) && (a.i_zenraren_status == 0)).ToList();
            }
            return recharge_model_list;
        }

        #endregion

        /// <summary>
        /// 根据主键得到会员充值记录model
        /// </summary> 
        public mem_recharge_record getChongZhiModel(int pk)
        {
            mem_recharge_record chongzhi_model = null;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no record has this primary key.
                chongzhi_model = dbs.mem_recharge_record.FirstOrDefault(a => (a.pk == pk));
            }
            return chongzhi_model;
        }


        #region 会员找零

        /// <summary>
        /// 根据主键列表得到会员充值记录。
        /// </summary>
        /// <param name="pkList"></param>
        /// <returns></returns>
        public List<mem_recharge_record> GetRechargeModelListByPk(List<int> pkList)
        {
            List<mem_recharge_record> recharge_model_list = null;
            // Copying the keys to an array lets Entity Framework translate Contains into an SQL IN
            // list. An empty list returns an empty result, each matching record appears once even
            // if its key repeats, and a null list throws before any connection opens.
            var ddpks = pkList.ToArray();
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                recharge_model_list = dbs.mem_recharge_record.Where(a => ddpks.Contains(a.pk)).ToList();
            }
            return recharge_model_list;
        }

        #endregion

        #region 会员消费
        /// <summary>
        /// 会员消费 - 添加
        /// </summary>
        /// <returns></returns>
        public bool hyXfAdd(mem_consumption model)
        {
            bool res = false;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Long content is cut to 250 characters and "..." is appended. For example, a
                    // 300-character text is stored as 253 characters.
                    if (!string.IsNullOrEmpty(model.v_consume_content) && model.v_consume_content.Length > 250)
                    {
                        model.v_consume_content = model.v_consume_content.Substring(0, 250) + "...";
                    }
                    context.mem_consumption.Add(model);
                    res = context.SaveChanges() > 0;
                }
                catch (Exception ex)
                {
                    // When the first save fails, the model is still tracked as Added in the same
                    // context, so the SaveChanges call below retries the same insert after the key
                    // column is altered.
                    try
                    {
                        string strsql = "ALTER TABLE `mem_consumption` CHANGE COLUMN `PK` `PK` BIGINT(20) UNSIGNED NOT NULL AUTO_INCREMENT;";
                        context.Database.ExecuteSqlCommand(strsql);

                        // Both values come from the current maximum key. For example, with a
                        // maximum of 500, oldpk = 501 and newpk = 600, so the counter restarts 100
                        // above the largest key. On an empty table, Max throws and control goes to
                        // the logging catch.
                        int oldpk = context.mem_consumption.Max(a => a.pk) + 1;
                        int newpk = context.mem_consumption.Max(a => a.pk) + 100;

                        strsql = "ALTER TABLE `mem_consumption` CHANGE COLUMN `PK` `PK` BIGINT(20) NOT NULL;";
                        // The first statement removes auto-increment from the column, and the
                        // second adds it back with the counter explicitly set to newpk.
                        strsql += "ALTER TABLE `mem_consumption` CHANGE COLUMN `PK` `PK` BIGINT(20) UNSIGNED NOT NULL AUTO_INCREMENT,AUTO_INCREMENT=" + newpk.ToString() + ";";
                        context.Database.ExecuteSqlCommand(strsql);

                        // The method returns true only if this second save writes a row.
                        res = context.SaveChanges() > 0;

                        LogHelper.WriteDebugLog(typeof(MemberProfileManager), "修正自增索引为：" + newpk.ToString() + "，原自增索引为:" + oldpk.ToString());

                    }
                    catch (Exception ex1)
                    {
                        // The logged text is the message of the retry exception when that
                        // exception has two levels of inner exception; otherwise it is the message
                        // of the first failure. The first exception is logged as the error object
                        // in both cases.
                        string innerexception = "";
                        if (ex != null)
                        {
                            if (ex1.InnerException != null && ex1.InnerException.InnerException != null)
                            {
                                innerexception = ex1.InnerException.Message;
                            }
                            else
                            {
                                innerexception = ex.Message;
                            }
                        }
                        LogHelper.WriteErrorLog(typeof(MemberProfileManager), "添加会员消费记录异常：" + innerexception, ex);
                        res = false;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// 会员消费 - 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool hyXfUpdate(mem_consumption model)
        {
            // A null model returns false without opening a connection.
            if (model == null) { return false; }
            bool res = false;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Attaching the model and marking it Modified writes every column from the
                    // model, so fields left unset overwrite the stored values. Any exception is
                    // swallowed and the method returns false.
                    dbs.mem_consumption.Attach(model);
                    dbs.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    res = dbs.SaveChanges() > 0;
                }
                catch
                {
                }
            }
            return res;
        }
        /// <summary>
        /// 会员消费 - 删除
        /// </summary>
        /// <returns></returns>
        public bool hyXfDelete(int pk)
        {
            bool res = false;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                mem_consumption model = dbs.mem_consumption.FirstOrDefault(a => a.pk == pk);
                // A missing key returns false, and the delete is saved only when the row exists.
                if (model == null) { return false; }

                dbs.mem_consumption.Remove(model);
                res = dbs.SaveChanges() > 0;
            }
            return res;
        }
        /// <summary>
        /// 会员消费 - 得到消费记录
        /// </summary>
        public List<mem_consumption> GetMemberConsumptionModelList()
        {
            List<mem_consumption> consume_model_list = null;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole consumption table into memory with no filter.
                consume_model_list = dbs.mem_consumption.ToList();
            }
            return consume_model_list;
        }
        /// <summary>
        /// 会员消费 - 按时间得到消费记录
        /// </summary>
        public List<mem_consumption> GetMemberConsumptionModelList(DateTime dtStart, DateTime dtEnd)
        {
            List<mem_consumption> consume_model_list = null;
            using (zenraren_vip_proEntitiesConn dbs = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive on t_create_time.
                consume_model_list = dbs.mem_consumption.Where(a => (a.t_create_time >= dtStart) && (a.t_create_time <= dtEnd)).ToList();
            }
            return consume_model_list;
        }
        #endregion
    }
}
