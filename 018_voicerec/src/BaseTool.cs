using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using MySql.Data.MySqlClient;

namespace voice_rec
{
    /// <summary>
    /// 数据库底层操作：SQL SERVER 用 con，MYSQL 用 con_mysql；一条连接给全部线程共用，逐条加锁执行。
    /// </summary>
    public class BaseTool
    {
        public SqlConnection con;
        public MySqlConnection con_mysql;
        public string g_databasetype = "MYSQL";
        public string g_connstring = "";

        //打开数据库连接
        public int wf_sql_init()
        {
            try
            {
                if (g_databasetype == "SQL SERVER")
                {
                    con = new SqlConnection(g_connstring);
                    con.Open();
                }
                else
                {
                    con_mysql = new MySqlConnection(g_connstring);
                    con_mysql.Open();
                }
            }
            catch (Exception ee)
            {
                wf_writelog(DateTime.Now.ToString() + " 数据库连接失败:" + ee.Message);
                return -1;
            }
            return 0;
        }

        //关闭数据库连接
        public void wf_sql_close()
        {
            if (con != null) con.Close();
            if (con_mysql != null) con_mysql.Close();
        }

        private IDbCommand wf_command(string strsql)
        {
            IDbCommand cmd;
            if (g_databasetype == "SQL SERVER")
                cmd = new SqlCommand(strsql, con);
            else
                cmd = new MySqlCommand(strsql, con_mysql);
            return cmd;
        }

        //执行不返回数据的语句，返回影响行数，出错返回-1；values 依次绑定到 @p0, @p1 …
        public int wf_sqldo(string strsql, params object[] values)
        {
            lock (this)
            {
                try
                {
                    using (IDbCommand cmd = wf_command(strsql))
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            IDbDataParameter p = cmd.CreateParameter();
                            p.ParameterName = "@p" + i;
                            p.Value = values[i];
                            cmd.Parameters.Add(p);
                        }
                        return cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ee)
                {
                    wf_writelog(DateTime.Now.ToString() + " " + strsql + " " + ee.Message);
                    return -1;
                }
            }
        }

        //执行查询，返回 行数 x colqty 的文本数组，出错或无数据返回空数组
        public string[,] wf_sqldo_fh(string strsql, int colqty)
        {
            lock (this)
            {
                DataTable dt = new DataTable();
                try
                {
                    using (IDbCommand cmd = wf_command(strsql))
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        dt.Load(dr);
                    }
                }
                catch (Exception ee)
                {
                    wf_writelog(DateTime.Now.ToString() + " " + strsql + " " + ee.Message);
                    return new string[0, colqty];
                }
                string[,] fh = new string[dt.Rows.Count, colqty];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < colqty && j < dt.Columns.Count; j++)
                    {
                        fh[i, j] = dt.Rows[i][j].ToString();
                    }
                }
                return fh;
            }
        }

        //查询第一行第一列的二进制数据
        public byte[] wf_sqldo_fhbyte(string strsql)
        {
            lock (this)
            {
                try
                {
                    using (IDbCommand cmd = wf_command(strsql))
                    {
                        object o = cmd.ExecuteScalar();
                        if (o is byte[])
                            return (byte[])o;
                    }
                }
                catch (Exception ee)
                {
                    wf_writelog(DateTime.Now.ToString() + " " + strsql + " " + ee.Message);
                }
                return new byte[0];
            }
        }

        //写运行日志到程序目录的 voicerec.log
        public void wf_writelog(string text)
        {
            try
            {
                string logfile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "voicerec.log");
                lock (typeof(BaseTool))
                {
                    File.AppendAllText(logfile, text + "\r\n");
                }
            }
            catch { }
        }
    }
}
