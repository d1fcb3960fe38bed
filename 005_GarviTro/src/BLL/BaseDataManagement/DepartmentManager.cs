/*
 * Reads and writes rows of base_department_info through an Entity Framework context, opening a new
 * zenraren_vip_proEntitiesConn for every call and disposing it before returning, so any entity
 * handed back is no longer tracked by a context. Most queries split rows by whether v_parent_no is
 * "-1" and whether i_czy_flag equals 1, and lists come back sorted by i_sort_num. One method
 * builds raw SQL for MySqlHelper, and MaxGetDepartmentNo derives the next numeric department
 * number within one i_czy_flag group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarviTro.Common;

namespace GarviTro.BLL.BaseDataManagement
{
    public class DepartmentManager
    {
        /// <summary>
        /// The class has no fields, so this one shared instance carries no state from one call to
        /// the next.
        /// </summary>
        public static DepartmentManager Instance { get; } = new DepartmentManager();

        /// <summary>
        /// 增加一个实体
        /// </summary>
        public bool AddDepartment(base_department_info model)
        {
            bool _result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.base_department_info.Add(model);
                // SaveChanges returns the count of written entries, so true means at least one row
                // was inserted; exceptions are not caught here and reach the caller.
                _result = db.SaveChanges() > 0;
            }
            return _result;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool UpdateDepartment(base_department_info model)
        {
            if (model == null)
            {
                return false;
            }

            bool bReul = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified makes the context send every
                // mapped column in the UPDATE, so properties the caller left unset overwrite the
                // stored values with their defaults.
                db.base_department_info.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                bReul = db.SaveChanges() > 0;
            }
            return bReul;
        }

        /// <summary>
        /// 删除一个实体
        /// </summary>
        public bool DeleteDepartment(int pk)
        {
            bool bReul = false;
            base_department_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; an unknown pk
                // returns false without any write.
                model = db.base_department_info.FirstOrDefault(u => u.pk == pk);
                if (model == null)
                {
                    return false;
                }

                db.base_department_info.Remove(model);
                bReul = db.SaveChanges() > 0;
            }
            return bReul;
        }

        /// <summary>
        /// 按流水号读一个部门信息
        /// </summary>
        /// <param name="pk">流水号</param>
        public base_department_info GetDepartmentModel(int pk)
        {
            base_department_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {

                model = db.base_department_info.FirstOrDefault(u => u.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 按部门编号读一个部门信息
        /// </summary>
        /// <param name="no">部门编号</param>
        public base_department_info GetDepartmentModel(string no, int i_czy_flag = 0)
        {
            base_department_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {

                // i_czy_flag defaults to 0, so a call with only a number finds rows in group 0
                // alone, and the same v_no may exist again in group 1.
                model = db.base_department_info.FirstOrDefault(u => u.v_no == no && u.i_czy_flag == i_czy_flag);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 得到部门列表
        /// </summary>
        public List<base_department_info> GetDepartmentModelList()
        {
            List<base_department_info> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                listModel = db.base_department_info.OrderBy(u => u.i_sort_num).ToList();
            }
            return listModel;
        }

        /// <summary>
        /// 得到部门列表，剔除掉根节点和操作员部门
        /// </summary>
        public List<base_department_info> GetAllDepartmentModelList()
        {
            List<base_department_info> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The "-1" parent test drops the top-level row, and the flag test drops rows whose
                // i_czy_flag is 1.
                var data = db.base_department_info.Where(u =>  (u.v_parent_no != "-1") 
                && (u.i_czy_flag != (int?)1) );
                listModel = data.OrderBy(u => u.i_sort_num).ToList();
            }
            return listModel;
        }

        /// <summary>
        /// 获得所有操作员部门（不含根节点）
        /// </summary>
        public List<base_department_info> GetOperDepartmentModelList()
        {
            List<base_department_info> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Keeps only rows with i_czy_flag equal to 1, again leaving out the row whose
                // parent is "-1".
                var data = db.base_department_info.Where(u => (u.v_parent_no != "-1") && u.i_czy_flag == 1);
                listModel = data.OrderBy(u => u.i_sort_num).ToList();
            }
            return listModel;
        }

        /// <summary>
        /// 获得所有非操作员部门
        /// </summary>
        public List<base_department_info> GetEmpDepartmentModelList()
        {
            List<base_department_info> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Unlike GetAllDepartmentModelList, no parent test is applied here, so the "-1"
                // row stays in the result.
                var data = db.base_department_info.Where(u =>  (u.i_czy_flag != (int?)1));
                listModel = data.OrderBy(u => u.i_sort_num).ToList();
            }
            return listModel;
        }

        /// <summary>
        /// 得到指定上级部门下的部门列表
        /// </summary>
        public List<base_department_info> GetDepartmentInfoModelList(string parent_no)
        {
            List<base_department_info> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                var data = db.base_department_info.Where(u => u.v_parent_no == parent_no);
                // Count() runs its own query before the ordered fetch; when no row has this
                // parent, listModel stays null, so callers get null rather than an empty list.
                if (data != null && data.Count() > 0)
                {
                    listModel = data.OrderBy(u => u.i_sort_num).ToList<base_department_info>();
                }
            }
            return listModel;
        }

        /// <summary>
        /// 得到部门列表（WEB端优化）
        /// </summary>
        public List<base_department_info> GetDepartmentInfoListWebVersion()
        {
            List<base_department_info> data;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only four columns are selected in SQL and entities are then rebuilt in memory,
                // because LINQ to Entities cannot construct a mapped entity type inside a query;
                // every other property of the returned objects holds its default value.
                var listModel = db.base_department_info.Select(u =>
                        new
                        {
                            i_version = u.i_version
                            ,pk = u.pk
                            ,v_no = u.v_no
                            ,v_name = u.v_name
                        }).ToList();

                data = listModel.Select(e => new base_department_info() {
                        i_version = e.i_version
                        ,pk = e.pk
                        ,v_no = e.v_no
                        ,v_name = e.v_name
                }).ToList();
            }
            return data;
        }

        /// <summary>
        /// 修改部门表内的值
        /// </summary>
        public int modifyDataDepartmentValue(string Name, int pk)
        {
            try
            {
                MySqlHelper _MysqlHelper = new MySqlHelper();
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // Name is placed in the text as a complete SET clause, so Name
                    // "v_name='Sales'" with pk 5 runs "UPDATE base_department_info set
                    // v_name='Sales'  where pk= 5"; the open context is not used for this
                    // statement.
                    string _sql = " UPDATE base_department_info set " + Name + "  where pk= " + pk;
                    // Whatever ExecuteSql returns is passed back; any exception is swallowed and
                    // yields 0, the same value as an update that touched no row.
                    return _MysqlHelper.ExecuteSql(_sql);
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// 获取最大新部门号
        /// </summary>
        public string MaxGetDepartmentNo(int i_czy_flag)
        {
            string _newMaxDepNo = "";
            try
            {
                List<base_department_info> _depList = null;
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // Every row of the group is loaded so that sorting happens in memory through
                    // ConvertStringToInt, which orders "1000" above "999" where a text sort would
                    // not.
                    _depList = db.base_department_info.Where(u => u.i_czy_flag == i_czy_flag).ToList<base_department_info>();
                    if (_depList != null && _depList.Count > 0)
                    {
                        var model = _depList.OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                        int i = 0;
                        // If the highest v_no does not parse, i stays 0 and the result is "1";
                        // otherwise the highest "1007" gives "1008".
                        int.TryParse(model.v_no, out i);
                        _newMaxDepNo = (i + 1).ToString();
                    }
                    else
                    {
                        // An empty group starts at 1000 when i_czy_flag is 0 and at 2000 for any
                        // other value, so the first number handed out is the base itself.
                        if (i_czy_flag == 0)
                        {
                            _newMaxDepNo = 1000.ToString();
                        }
                        else
                        {
                            _newMaxDepNo = 2000.ToString();
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception leaves the empty string in place, so callers must check for "" before
            // using the value as a department number.
            return _newMaxDepNo;
        }
    }
}
