/*
 * Reads and writes job-title records in base_duty_info through an Entity Framework context. Each
 * method opens its own context and disposes it before returning, so no connection or change
 * tracking carries over between calls. Add, update and delete report success when SaveChanges
 * affects at least one row, and reads hand back entities or lists taken from their disposed
 * context. One method runs a hand-built SQL update through MySqlHelper instead, and another
 * proposes the next numeric job number from the stored ones. Callers share the single Instance,
 * which holds no other state.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;
namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 职位 管理类
    /// </summary>
    public class DutyManager
    {
        #region instance
        /// <summary>
        /// Created once when the type is first used, so every caller of Instance gets this same
        /// object.
        /// </summary>
        private static DutyManager instance = new DutyManager();

        public static DutyManager Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region Insert
        /// <param name="model">实体</param>
        /// <returns>0.失败 1.成功</returns>
        public bool AddDutyInfo(base_duty_info model)
        {
            bool result = false;
            using (GarviTro.zenraren_vip_proEntitiesConn zenraren = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                zenraren.base_duty_info.Add(model);
                // SaveChanges returns the number of rows written, so inserting one row gives 1 and
                // true.
                result = zenraren.SaveChanges() > 0;
            }
            return result;
        }
        #endregion

        #region Update
        /// <param name="model">实体</param>
        /// <returns>0.失败 1.成功</returns>
        public bool UpdateDutyInfo(base_duty_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (GarviTro.zenraren_vip_proEntitiesConn zenraren = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                zenraren.base_duty_info.Attach(model);   // 更新实体到ObjectContext缓存， STAE设置为UNCHANGED
                // Marking the attached entity Modified makes SaveChanges write every mapped column
                // from model, matched by its primary key. Left Unchanged, it would send nothing to
                // the database.
                zenraren.Entry<base_duty_info>(model).State = System.Data.Entity.EntityState.Modified;
                result = zenraren.SaveChanges() > 0;
            }
            return result;
        }
        #endregion

        #region Delete
        /// <param name="pk">主键</param>
        /// <returns>0.失败 1.成功</returns>
        public bool DeleteDutyInfo(int pk)
        {
            bool result = false;
            GarviTro.base_duty_info dutyinfo = null;
            using (GarviTro.zenraren_vip_proEntitiesConn zenraren = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The row is loaded into this same context first because Remove works on tracked
                // entities. A pk that matches no row returns false without any write.
                dutyinfo = zenraren.base_duty_info.FirstOrDefault(t => t.pk == pk);
                if (dutyinfo == null)
                {
                    return false;
                }
                zenraren.base_duty_info.Remove(dutyinfo);
                result = zenraren.SaveChanges() > 0;
            }
            return result;
        }
        #endregion

        #region Read
        /// <param name="pk">主键</param>
        /// <returns>Model</returns>
        public GarviTro.base_duty_info GetDutyInfoModel(int pk)
        {
            GarviTro.base_duty_info dutyinfo = null;
            using (GarviTro.zenraren_vip_proEntitiesConn zenraren = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk.
                dutyinfo = zenraren.base_duty_info.FirstOrDefault(t => t.pk == pk);
                if (dutyinfo == null)
                {
                    return null;
                }
            }
            return dutyinfo;
        }

        /// <param name="no">编号</param>
        public base_duty_info GetDutyInfoModel(string no)
        {
            GarviTro.base_duty_info dutyinfo = null;
            using (GarviTro.zenraren_vip_proEntitiesConn zenraren = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Matches the first row whose v_no equals no exactly; if several rows share a
                // number, the query does not order them.
                dutyinfo = zenraren.base_duty_info.FirstOrDefault(t => t.v_no == no);
                if (dutyinfo == null)
                {
                    return null;
                }
            }
            return dutyinfo;
        }

        /// <summary>
        /// 全部职位记录
        /// </summary>
        public List<base_duty_info> GetDutyInfoModelList()
        {
            List<base_duty_info> list = null;
            using (GarviTro.zenraren_vip_proEntitiesConn entity = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                list = entity.base_duty_info.ToList();
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 职位信息列表 web版 中使用
        /// </summary>
        public List<base_duty_info> GetDutyInfoListWebVersion()
        {
            List<base_duty_info> dutys = null;
            using (GarviTro.zenraren_vip_proEntitiesConn entity = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The anonymous-type Select limits the query to four columns. The second Select
                // builds base_duty_info objects in memory after ToList, because Entity Framework
                // will not construct a mapped entity type inside a LINQ to Entities query. All
                // other fields keep their defaults.
                dutys = entity.base_duty_info.Select(t => new { t.i_version, t.pk, t.v_no, t.v_name }).ToList().Select(t =>
                new base_duty_info { i_version = t.i_version, pk = t.pk, v_no = t.v_no, v_name = t.v_name }).ToList();
            }
            return dutys;
        }
        #region 根据数据库中的值 更改标签为字符类型的文本框的值
        /// <summary>
        /// 根据数据库中的值 更改标签为字符类型的文本框的值
        /// 该方法 只用于 用户基本设置 中 职位设置标签
        /// 由于该文本框在 用户基本设置 中 用于 ID号临时记录
        /// 
        /// 人工更改 pk值 以保证不出现 错误
        /// </summary>
        /// <param name="dutyName">职位名称</param>
        /// <param name="dutyPk">职位 pk</param>
        public int modifyDataDutyValue(string dutyName, int dutyPk)
        {
            GarviTro.Common.MySqlHelper mysql = new GarviTro.Common.MySqlHelper();
            using (new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // A null dutyName stays null, and C# concatenates null as nothing, which leaves
                // empty quotes. Otherwise quote and backslash characters are escaped before the
                // value goes into the quoted literal.
                string safeName = dutyName == null ? null : global::MySql.Data.MySqlClient.MySqlHelper.EscapeString(dutyName);
                string sql = "update dbname set pk = '" + safeName + "' where pk = " + dutyPk.ToString();
                // The count from ExecuteSql is passed straight back to the caller.
                int ret = mysql.ExecuteSql(sql);
                return ret;
            }
        }
        #endregion

        /// <summary>
        /// 获取职位编号
        /// </summary>
        public string MaxGetDutyNo()
        {
            string getNo = "";
            
                try
                {
                    List<GarviTro.base_duty_info> listDutyInfo = null;
                    using (GarviTro.zenraren_vip_proEntitiesConn dutyContect =
                        new GarviTro.zenraren_vip_proEntitiesConn())
                    {
                        listDutyInfo = dutyContect.base_duty_info.ToList();
                        if (listDutyInfo != null && listDutyInfo.Count > 0)
                        {
                            GarviTro.base_duty_info model =
                                listDutyInfo.OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                            int num = 0;
                            // If the top v_no does not parse, num stays 0 and the result is "1"; a
                            // top value of "1005" gives "1006".
                            int.TryParse(model.v_no, out num);
                            getNo = (num + 1).ToString();
                        }
                        else
                        {
                            // An empty table starts numbering at 1000.
                            getNo = 1000.ToString();
                        }
                    }
                }
                catch
                {
                }
            // Any exception is swallowed, so an empty string means no number could be produced.
            return getNo;
        }
    }
}
