using System;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using QuaviNex.Log;
using GarviTro.ConfigManagment;
using System.Data;
using System.Data.Common;
using GarviTro.Resource;
using GarviTro.VersionManager;
namespace GarviTro.Common
{
    public class MySqlHelper
    {
        /// <summary>
        /// 数据库的版本
        /// 加载版本号
        /// </summary>
        private int ZenrarenDatabaseVersion;
        private string connStr;
        private string dbConnStr;
        private string connResetStr;

        public MySqlHelper()
        {
            GarviTro.VersionManager.VersionManage versionMag = new VersionManage();
            if (!string.IsNullOrEmpty(versionMag.CurrentDBName))
            {
                DatabaseConfig.STR_DB_NAME = versionMag.CurrentDBName;
            }
#if (USE_SSL)
            connStr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + ";SslMode=None";
            dbConnStr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_ROOT_PWD+ "; database="+DatabaseConfig.STR_DB_NAME+ ";SslMode=None";
            connResetStr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + ";SslMode=None";
#else
            connStr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + ";";
            dbConnStr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_ROOT_PWD + "; database=" + DatabaseConfig.STR_DB_NAME + ";";
            connResetStr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + ";";
#endif
            ZenrarenDatabaseVersion = 222;
        }
        /// <summary>
        /// 连接初始化数据库
        /// </summary>
        /// <returns></returns>
        public bool InitMySqlDataBase()
        {
            try
            {
                LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库成功,开始验证密码*****");
                MySqlConnection conn = new MySqlConnection(connStr);
                conn.Open();
                MySqlCommand cmd = new MySqlCommand("SET PASSWORD FOR 'root'@'%' = PASSWORD(@pwd);", conn);
                cmd.Parameters.AddWithValue("@pwd", DatabaseConfig.STR_DB_PWD);
                cmd.ExecuteNonQuery();
                conn.Close();
                LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****验证root信息成功*****");
                setPasswordExpireNever(true);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库，Mysql配置信息错误，请检查config配置信息" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 修改Mysql用户密码设置为永不过期
        /// </summary>
        private void setPasswordExpireNever(bool isRest)
        {
            try
            {
                string strConn = "";
                if (!isRest)
                {
                    strConn = dbConnStr;

                }
                else
                {
                    strConn = connResetStr;
                }
                using (MySqlConnection conn = new MySqlConnection(strConn))
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand("UPDATE mysql.user SET `password_lifetime` = '0', `password_expired` = 'N'", conn);
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****设置数据密控信息失败*****" + ex.Message);
            }
        }
        /// <summary>
        /// 是否存在Vip数据库
        /// </summary>
        /// <returns>默认为false</returns>
        public bool HasVipDataBaseExits()
        {
            bool isSuccessed = false;
            using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
            {
                try
                {
                    Conn.Open();
                    isSuccessed = true;
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "数据库不存在" + ex.Message);
                    isSuccessed = false;
                }
                try
                {
                    if (isSuccessed)
                    {
                        this.setPasswordExpireNever(true);
                    }
                }
                catch
                {

                }
            }
            return isSuccessed;
        }
        /// <summary>
        /// 是否存在打印机表，来判断是否在更新时才创建
        /// </summary>
        /// <returns></returns>
        public bool HasLogTableExits()
        {
            bool result = false;
            string sql = "SELECT COUNT(*) FROM ts_bill_printstyle";
            using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
            {
                try
                {
                    Conn.Open();
                    DbCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.CommandTimeout = 200;
                    result = Convert.ToInt32(cmd.ExecuteScalar()) > 130;
                }
                catch
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// 创建数据库sql 语句处理
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="isReset"></param>
        /// <returns></returns>
        public bool CreateDBCommand(string sql, bool isReset)
        {
            bool result = false;
            string strConn = connStr;
            if (isReset)
            {
                strConn = connResetStr;
            }
            using(MySqlConnection Conn = new MySqlConnection(strConn))
            {
                try
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库[" + DatabaseConfig.STR_DB_NAME);

                    Conn.Open();

                    DbCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.CommandTimeout = 200;
                    result = cmd.ExecuteNonQuery() > 0 ? true : false;

                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库[" + DatabaseConfig.STR_DB_NAME + "]成功*****");
                    setPasswordExpireNever(false);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库[" + DatabaseConfig.STR_DB_NAME+ "]失败*****" + ex.Message);
                    result = false;
                }
                Conn.Close();
            }
            return result;
        }
        /// <summary>
        /// 执行SQL 语句处理
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="isReset"></param>
        /// <returns></returns>
        public bool ExecMysqlCommand(string sql, bool isReset)
        {
            bool result = false;
            string strConn = dbConnStr;
            if (isReset)
            {
                strConn = connResetStr;
            }
            using(MySqlConnection Conn = new MySqlConnection(strConn))
            {
                try
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库表*****");
                    Conn.Open();
                    DbCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.CommandTimeout = 200;
                    result = cmd.ExecuteNonQuery() > 0 ? true : false;
                    try
                    {
                        MySqlCommand cmd2 = new MySqlCommand("Update  ts_version_old_info set UpdateDate = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff")+"' where ver=222", Conn);
                        cmd2.ExecuteNonQuery();
                    }
                    catch(Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****更新升级日志失败*****"+ex.Message);
                    }
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库表成功*****");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建数据库表失败*****" + ex.Message);
                    result = false;
                    throw ex;
                }
                Conn.Close();
            }
            return result;
        }
        //执行sql语句处理
        public int ExecuteSql(string SQLString)
        {
            if (ExecUseDataBase(SQLString))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 删除数据库
        /// </summary>
        /// <returns></returns>
        public bool DeleteDataBase()
        {
            bool result = false;
            using(MySqlConnection Conn = new MySqlConnection(connResetStr))
            {
                try
                {
                    Conn.Open();
                    DbCommand cmd = new MySqlCommand("DROP DATABASE `" + (DatabaseConfig.STR_DB_NAME ?? "").Replace("`", "``") + "`;", Conn);
                    cmd.CommandTimeout = 200;
                    result = (cmd.ExecuteNonQuery() > 0 ? true : false);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                Conn.Close();
            }
            return result;
        }
        /// <summary>
        /// 更新数据库脚本sql执行
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="isMust"></param>
        /// <returns></returns>
        public bool ExecUpdateDBScript(string sql, bool isMust = false)
        {
            changeMysqlPwd();
            bool result = false;
            if (EfConstantHelper.GetDBVersion() != ZenrarenDatabaseVersion || isMust)
            {
                LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****开始更新****");
                using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
                {
                    try
                    {
                        Conn.Open();
                        DbCommand cmd = new MySqlCommand(sql, Conn);
                        cmd.CommandTimeout = 200;
                        cmd.ExecuteNonQuery();
                        result = true;
                        EfConstantHelper.SetDBVersion(ZenrarenDatabaseVersion.ToString());
                        LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****更新完成****");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****更新失败****" + ex.Message);
                    }
                    Conn.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// 重新执行数据库更新脚本
        /// </summary>
        /// <param name="isMust"></param>
        /// <returns></returns>
        public static bool UpdateDatabase(bool isMust)
        {
            return new MySqlHelper().ExecUpdateDBScript(GarviTro.Resource.Resource.MySqlScript, isMust);
        }
        /// <summary>
        /// 执行自定义的命令
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string ExecCustomizeCommand(string sql)
        {
            string result = "";
            using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
            {
                try
                {
                    Conn.Open();
                    string lowerSql = sql.ToLower();
                    MySqlCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.CommandTimeout = 200;
                    int count = 0;
                    DataTable dataTable = new DataTable();
                    if (lowerSql.Contains("select"))
                    {
                        if (lowerSql.Contains(";"))
                        {
                            result = "select字符只能是一句";
                            return result;
                        }
                        else
                        {
                            LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****开始执行自定义命令****");
                            MySqlDataAdapter ada = new MySqlDataAdapter(cmd);
                            ada.Fill(dataTable);
                            if (dataTable != null && dataTable.Rows.Count > 0)
                            {
                                result = dataTableToJson(dataTable);
                            }
                            else
                            {
                                result = "不存在相关的数据";
                            }
                            LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****自定义命令执行完成****");
                        }
                    }
                    else if (lowerSql.Contains("update"))
                    {
                        if (lowerSql.Contains(";"))
                        {
                            result = "Update字符只能是一句";
                            return result;
                        }
                        else if (!lowerSql.Contains("where"))
                        {
                            result = "Update字符串必需包含where 字符";
                        }
                        else
                        {
                            LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****开始执行自定义命令****");
                            count = cmd.ExecuteNonQuery();
                            result = "成功修改" + count.ToString() + "条数据";
                            LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****自定义命令执行完成****");
                        }
                    }
                    else
                    {
                        LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****开始执行自定义命令****");
                        count = cmd.ExecuteNonQuery();
                        result = "成功修改" + count.ToString() + "条数据";
                        LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****自定义命令执行完成****");
                    }
                }
                catch (Exception ex)
                {
                    if (ex.InnerException == null)
                    {
                        result = ex.Message;
                    }
                    else
                    {
                        result = ex.InnerException.Message;
                    }
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "******自定义命令语句内容*****" + ex.Message);
                }
                Conn.Close();
            }
            return result;
        }
        ///<summary>
        ///执行csv数据库脚本sql执行
        ///</summary>
        ///<param name="sql"></param>
        ///<returns></returns>
        public bool ExecBaseCommand(string sql)
        {
            bool result = false;
            try
            {
                using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
                {
                    try
                    {
                        Conn.Open();
                        MySqlCommand cmd = new MySqlCommand(sql, Conn);
                        cmd.CommandTimeout = 200;
                        result = cmd.ExecuteNonQuery() > 0 ? true : false;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****更新失败****" + ex.Message);
                    }
                    Conn.Close();
                }
            }
            catch
            {

            }
            return result;
        }
        /// <summary>
        /// 执行csv数据库脚本sql 用于创建演示数据
        /// </summary>
        /// <returns></returns>
        public bool ExecDemoData()
        {
            bool result = false;
            using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
            {
                try
                {
                    Conn.Open();
                    string str_sql = GarviTro.Resource.Resource.DemoDataScript;
                    VersionManage versionMag = new VersionManage();
                    switch (versionMag.CurrentSoftVersion)
                    {
                        case SoftVersionType.SoftVersionTypeVipPro:
                            str_sql = GarviTro.Resource.Resource.DemoDataScript;
                            break;
                        case SoftVersionType.SoftVersionTypeFootBath:
                            str_sql = GarviTro.Resource.Resource.DemoDataScript_ZY;
                            break;
                        case SoftVersionType.SoftVersionTypeBeautySalons:
                            str_sql = GarviTro.Resource.Resource.DemoDataScript;
                            break;
                        case SoftVersionType.SoftVersionTypeBathCenter:
                            str_sql = GarviTro.Resource.Resource.DemoDataScript_XY;
                            break;
                        case SoftVersionType.SoftVersionGuestRoom:
                            str_sql = GarviTro.Resource.Resource.DemoDataScript_KF;
                            break;
                        case SoftVersionType.SoftVersionBilliards:
                            str_sql = GarviTro.Resource.Resource.DemoDataScript_TQT;
                            break;
                    }
                    DbCommand cmd = new MySqlCommand(str_sql, Conn);
                    cmd.CommandTimeout = 200;
                    result = cmd.ExecuteNonQuery() > 0 ? true : false;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****创建演示数据失败"+ex.Message);
                }
                Conn.Close();
            }
            return result;
        }
        /// <summary>
        /// 设置setPassword
        /// </summary>
        private void changeMysqlPwd()
        {
            try
            {
                MySqlConnection conn1 = new MySqlConnection(connResetStr);
                conn1.Open();
                MySqlCommand cmd = new MySqlCommand("SET PASSWORD FOR 'root'@'%' = PASSWORD(@pwd);", conn1);
                cmd.Parameters.AddWithValue("@pwd", DatabaseConfig.STR_DB_PWD);
                cmd.ExecuteNonQuery();
                conn1.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// 修复表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool RepairTable(string tableName)
        {
            bool result = true;
            string sql = "repair table " + tableName;
            using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
            {
                try
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****正在校验表" + tableName + ";使用Sql=" + sql);
                    Conn.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.CommandTimeout = 200;
                    cmd.ExecuteNonQuery();
                    result = true;
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****校验表" + tableName + "完成*****");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****校验表" + tableName + "结果" + ex.Message);
                }
                Conn.Close();
            }
            return result;
        }
        /// <summary>
        /// 转换Json
        /// datatable转换
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private string dataTableToJson(DataTable table)
        {
            StringBuilder JsonString = new StringBuilder();
            if (table.Rows.Count > 0)
            {
                JsonString.Append("[ ");
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    JsonString.Append(" {");
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        if (j < table.Columns.Count - 1)
                        {
                            JsonString.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + table.Rows[i][j].ToString() + "\",");
                        }
                        else if (j == table.Columns.Count - 1)
                        {
                            JsonString.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + table.Rows[i][j].ToString() + "\"");
                        }
                    }
                    if (i == table.Rows.Count - 1)
                    {
                        JsonString.Append("} ");
                    }
                    else
                    {
                        JsonString.Append("}, ");
                    }
                }
                JsonString.Append("]");
            }
            return JsonString.ToString();
        }

        /// <summary>
        /// 重置Mysql密码
        /// </summary>
        /// <returns>返回布尔</returns>
        public bool ResetMySqlPassword()
        {
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connResetStr))
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand("UPDATE mysql.user SET `password_expired`='N';", conn);
                    if (conn.IsPasswordExpired)
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                setPasswordExpireNever(true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 校验表
        /// </summary>
        /// <param name="sqlString"></param>
        public void CheckTable(string sqlString)
        {
            using (MySqlConnection Conn = new MySqlConnection(dbConnStr))
            {
                try
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****正在校验表*****" + sqlString + ";使用Sql=" + sqlString);
                    Conn.Open();
                    DbCommand cmd = new MySqlCommand(sqlString, Conn);
                    cmd.CommandTimeout = 200;
                    cmd.ExecuteNonQuery();
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****校验表完成******");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(MySqlHelper), "*****校验表结果" + ex.Message);
                }
                Conn.Close();
            }
        }
        /// <summary>
        /// 是否存在目的Vip数据库
        /// </summary>
        /// <returns>默认为false</returns>
        public bool IsHasVipDataBaseExits(string IdAdress)
        {
#if (USE_SSL)
            string connstr2 = "server=" + IdAdress + ";port=" + DatabaseConfig.STR_DB_PORT.ToString () + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + "; database=" + DatabaseConfig.STR_DB_NAME + ";SslMode=None";
#else
              string connstr2 = "server=" + IdAdress + ";port=" + DatabaseConfig.STR_DB_PORT.ToString () + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + "; database=" + DatabaseConfig.STR_DB_NAME + ";";
#endif
            bool isSuccessed = false;
            using (MySqlConnection Conn = new MySqlConnection(connstr2))
            {
                try
                {
                    Conn.Open();
                    isSuccessed = true;
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "数据库不存在" + ex.Message);
                    isSuccessed = false;
                }
                try
                {
                    if (isSuccessed)
                    {
                        this.setPasswordExpireNever(true);
                    }
                }
                catch
                {

                }
            }
            return isSuccessed;
        }
        public bool ExecUseDataBase(string sql)
        {
            bool result = false;
            using (MySqlConnection Conn = new MySqlConnection("server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + "; database=" + DatabaseConfig.STR_DB_NAME + ";SslMode=None"))
            {
                try
                {
                    Conn.Open();
                    DbCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.CommandTimeout = 200;
                    var res = cmd.ExecuteNonQuery();
                    Conn.Close();
                    result = res > 0 ? true : false;
                }
                catch
                {

                }
            }
            return result;
        }

        /// <summary>
        /// 关闭所有连接
        /// </summary>
        /// <returns></returns>
        public bool CloseAllConection()
        {
            bool result = false;
            try
            {
#if (USE_SSL)
                string connstr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + "; database=" + DatabaseConfig.STR_DB_NAME + ";SslMode=None";
#else
                  string connstr = "server=" + DatabaseConfig.STR_DB_HOST + ";port=" + DatabaseConfig.STR_DB_PORT.ToString() + ";user id=root;password=" + DatabaseConfig.STR_DB_PWD + "; database=" + DatabaseConfig.STR_DB_NAME + ";";
#endif
                //查询所有连接的用户
                string sql = "select * from performance_schema.processlist where DB=@dbName and ID<>CONNECTION_ID();";
                int index = 0;
                using (MySqlConnection Conn = new MySqlConnection(connstr))
                {
                    Conn.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, Conn);
                    cmd.Parameters.AddWithValue("@dbName", DatabaseConfig.STR_DB_NAME);
                    MySqlDataReader reader = cmd.ExecuteReader();
                    DataSet dsUser = new DataSet();
                    string[] TableMapping = new string[]{ 
                       "table"
                    };
                    dsUser.Load(reader, LoadOption.OverwriteChanges, TableMapping);
                    //关闭连接
                    if (dsUser != null && dsUser.Tables != null && dsUser.Tables.Count > 0 && dsUser.Tables[0].Rows.Count > 0)
                    {
                        GarviTro.VersionManager.VersionManage mag = new VersionManage();
                        foreach (DataRow dr in dsUser.Tables[0].Rows)
                        {
                            if (dr["db"].ToString().ToLower() == mag.CurrentDBName.ToLower())
                            {
                                try
                                {
                                    string mysqlId = dr["id"].ToString();
                                    string killSql = "kill " + mysqlId;
                                    DbCommand killCmd = Conn.CreateCommand();
                                    killCmd.CommandText = killSql;
                                    killCmd.CommandType = CommandType.Text;
                                    int res = killCmd.ExecuteNonQuery();
                                    killCmd.Cancel();
                                    result = res > 0 ? true : false;
                                    index++;
                                }
                                catch
                                { }
                            }
                        }
                    }
                    DbCommand cmd2 = Conn.CreateCommand();
                    cmd2.CommandText = "call sys.ps_truncate_all_tables(reset_counters:=true)";
                    cmd2.CommandType = CommandType.Text;
                    cmd2.ExecuteNonQuery();
                    Conn.Close();
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "***关闭连接" + index.ToString());

                }
            }
            catch
            {

            }
            return result;
        }
    }


}
