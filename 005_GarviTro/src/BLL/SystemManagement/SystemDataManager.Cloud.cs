using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.SystemManagement
{
    public partial class SystemDataManager
    {
        /// <summary>
        /// 初始化数据库表：清空给出的表，清空了的表名加入 clearedTables
        /// Empties each named table of this database; a name that is no table of it is skipped.
        /// </summary>
        public bool InitDataBaseFormTable(List<string> tableNames, ref List<string> clearedTables)
        {
            if (clearedTables == null) clearedTables = new List<string>();
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                foreach (string tableName in tableNames)
                {
                    long found = ent.Database.SqlQuery<long>(
                        "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = ?table_name",
                        new MySql.Data.MySqlClient.MySqlParameter("?table_name", tableName)).FirstOrDefault();
                    if (found == 0)
                    {
                        continue;
                    }
                    ent.Database.ExecuteSqlCommand("DELETE FROM `" + tableName + "`");
                    clearedTables.Add(tableName);
                }
            }
            return true;
        }
    }
}
