/*
 * Dumps the data of the application's database tables into a MySQL script and packs it as a zip
 * file. StartExportData finds each DbSet property on the context whose name contains "t_" and runs
 * SELECT * on each. getColumnsValue turns each row into a SQL value list, and
 * getDataInsertSqlScript joins them into one multi-row INSERT per table. All statements go into
 * one timestamped .sql file in a temp folder, which is zipped under the web root, and the zip path
 * is returned. GetPropertyValue and getDataTableNames are standalone reflection helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using QuaviNex.Log;
using QuaviNex.Common;
using System.Threading.Tasks;
using System.Reflection;
using MySql.Data.MySqlClient;
using MySql.Data.Types;

namespace GarviTro.BLL.DataExportManager
{
    public class DataExportManager
    {
        //将实体对象转换成字典型
        public static Dictionary<string, string> GetPropertyValue<T>(T obj)
        {
            // A null object yields null rather than an empty dictionary.
            if (obj != null)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                foreach (PropertyInfo p in obj.GetType().GetProperties())
                {
                    // Keys are public property names; a null property value is stored as an empty
                    // string, any other value as its ToString().
                    dict.Add(p.Name, (p.GetValue(obj, null) == null ? "" : p.GetValue(obj, null)).ToString());
                }
                return dict;
            }
            return null;
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        private static List<string> getDataTableNames()
        {
            List<string> lstTableNames = new List<string>();
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                foreach (PropertyInfo p in context.GetType().GetProperties())
                {
                    // Matches on the property type's name, so each generic DbSet property counts
                    // and its property name is taken as the table name.
                    if (p.PropertyType.Name.Contains("DbSet"))
                    {
                        lstTableNames.Add(p.Name);
                    }
                }
            }
            return lstTableNames;
        }

        /// <summary>
        /// 开始导出标准数据
        /// </summary>
        /// <returns></returns>
        public async static Task<string> StartExportData()
        {
            string savePath = "";
            List<string> lstTableNames = new List<string>();
            //文件夹路径
            string folderPath = Path.Combine(Path.GetTempPath(), "standdata");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            //拼接名
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                foreach (PropertyInfo p in context.GetType().GetProperties())
                {
                    // "t_" may appear anywhere in the property name, not only as a prefix.
                    if (p.PropertyType.Name.Contains("DbSet") && p.Name.Contains("t_"))
                    {
                        lstTableNames.Add(p.Name);
                    }
                }

                StringBuilder sbSql = new StringBuilder();
                foreach (var item in lstTableNames)
                {
                    // Every table whose name contains t_searchtags_library is left out of the
                    // export.
                    if (item == "t_searchtags_library" || item.Contains("t_searchtags_library")) continue;

                    string exportSql = "SELECT * FROM " + item;
                    // The command is built on the context's own connection and cast to
                    // MySqlCommand for the MySQL adapter; Fill opens and closes that connection
                    // itself when it is closed.
                    var conn = context.Database.Connection.CreateCommand();
                    conn.CommandText = exportSql;
                    conn.CommandType = CommandType.Text;
                    MySqlDataAdapter da = new MySqlDataAdapter();
                    da.SelectCommand = conn as MySqlCommand;
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    // Tables with no rows emit no statement.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        Dictionary<int, string> dicColumnValue = getColumnsValue(dt);
                        List<string> lstColumns = getColumns(dt);
                        StringBuilder sbColumnsName = new StringBuilder();
                        foreach (string columnName in lstColumns)
                        {
                            // DataTable column names are unique, so only the final column skips
                            // the comma; columns id and name give "id,name".
                            if (columnName == lstColumns.LastOrDefault())
                            {
                                sbColumnsName.Append(columnName);
                            }
                            else
                            {
                                sbColumnsName.Append(columnName + ",");
                            }
                        }
                        // Statements are appended back to back with no newline, each ending in its
                        // own semicolon.
                        string sql = getDataInsertSqlScript(dicColumnValue, item, sbColumnsName.ToString());
                        if(!string.IsNullOrEmpty(sql))
                        sbSql.Append(sql);
                    }
                }
                string sqlText = sbSql.ToString();

                // If no table had rows, no file is written and the method returns an empty string.
                if (!string.IsNullOrEmpty(sqlText))
                {
                    try
                    {
                        LogHelper.WriteInfoLog(typeof(DataExportManager), "开始存储sql语句");

                        string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wwwroot/FileUploads/files/Data_Export/");
                        // The millisecond timestamp in the file name keeps runs from overwriting
                        // each other; the zip reuses this base name.
                        string recordSaveSql = Path.Combine(folderPath, "data_transfer_sql_" + DateTime.Now.ToString("yyMMddHHmmssfff") + ".sql");
                        // Encoding.Default writes the script in the platform's default encoding.
                        StreamWriter sw = new StreamWriter(recordSaveSql, false, Encoding.Default);
                        sw.WriteLine(sqlText);
                        sw.Close();
                        LogHelper.WriteInfoLog(typeof(DataExportManager), "结束存储sql语句");

                        string fileName = Path.GetFileNameWithoutExtension(recordSaveSql);
                        if (!Directory.Exists(root))
                        {
                            Directory.CreateDirectory(root);
                        }
                        string zipPath = Path.Combine(root, fileName + ".zip");
                        SharpZipHelper.ZipFile(recordSaveSql, zipPath, "", 5, 2048, true);
                        savePath = zipPath;
                        // A failed delete is ignored, leaving the .sql file in the temp folder
                        // while the zip path is still returned.
                        try
                        {
                            File.Delete(recordSaveSql);
                        }
                        catch { }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteWarningLog(typeof(DataExportManager), "导出数据报错：" + ex.Message, null);
                    }
                }
            }
            // This delay is the method's only await, so all export work runs synchronously before
            // the caller gets control back.
            await Task.Delay(10);
            return savePath;
        }

        /// <summary>
        /// 获取全部列名
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static List<string> getColumns(DataTable dt)
        {
            List<string> lstColumns = new List<string>();
            foreach (DataColumn column in dt.Columns)
            {
                lstColumns.Add(column.ColumnName);
            }
            return lstColumns;
        }

        /// <summary>
        /// 列名和列值的属性拼接
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static Dictionary<int, string> getColumnsValue(DataTable dt)
        {
            Dictionary<int, string> dic = new Dictionary<int, string>();
            List<string> lstColumns = getColumns(dt);
            // Keys are row positions starting at 1, in DataTable row order, one entry per row.
            int pos = 1;
            foreach (DataRow row in dt.Rows)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string name in lstColumns)
                {
                    string flag = ",";
                    if (name == lstColumns.LastOrDefault())
                    {
                        flag = "";
                    }
                    // A column named "流转状态" gets the fixed literal '下架' in every row, whatever the
                    // stored value.
                    if (name == "流转状态")
                    {
                        sb.Append("'下架'" + flag);
                    }
                    else
                    {
                        // Database NULL arrives as DBNull.Value, not null; its ToString() is
                        // empty, so the next test writes it as null.
                        if (row[name] == null)
                        {
                            sb.Append("null" + flag);
                        }
                        else if (string.IsNullOrEmpty(row[name].ToString()))
                        {
                            sb.Append("null" + flag);
                        }
                        else if (row[name] is byte[])
                        {
                            // Binary values become MySQL hex literals: bytes 0x01 and 0xAB give
                            // "01-AB" from BitConverter, then X'01AB'.
                            sb.Append("X'" + BitConverter.ToString((byte[])row[name]).Replace("-", "") + "'" + flag);
                        }
                        else if (row[name] is bool)
                        {
                            // Booleans are written unquoted as 1 or 0.
                            sb.Append(((bool)row[name] ? "1" : "0") + flag);
                        }
                        else if (row[name] != null)
                        {
                            // Every other non-empty value is quoted as a string, numbers included,
                            // written without the machine's culture; dates as 'yyyy-MM-dd HH:mm:ss'.
                            // Backslashes are doubled before quotes are doubled, so a value like
                            // O'B\x becomes 'O''B\\x'.
                            string value = row[name] is MySqlDateTime ? ((MySqlDateTime)row[name]).GetDateTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(row[name], CultureInfo.InvariantCulture);
                            sb.Append("'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'" + flag);
                        }
                    }
                }
                if (!dic.ContainsKey(pos))
                {
                    dic.Add(pos, sb.ToString());
                }
                pos++;
            }
            return dic;
        }

        /// <summary>
        /// 得到插入的sql脚本
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string getDataInsertSqlScript(Dictionary<int, string> dic, string tbName, string columnsNames)
        {
            // For table t_a with rows (1,x) and (2,y) the result is INSERT INTO t_a (id,name)
            // VALUES('1','x'),('2','y'); with table and column names left unquoted.
            StringBuilder sbSql = new StringBuilder();
            //开头
            sbSql.Append("INSERT INTO " + tbName + " ");
            //表头
            sbSql.Append("(" + columnsNames + ") ");
            sbSql.Append("VALUES");
            //填充值
            foreach (var item in dic)
            {
                sbSql.Append("(" + item.Value + "),");
            }
            // Drops the comma after the last row tuple before the closing semicolon; callers pass
            // only non-empty row sets.
            sbSql = sbSql.Remove(sbSql.Length - 1, 1);
            sbSql.Append(";");

            return sbSql.ToString();
        }
    }
}
