/*
 * Keeps local department and operator records in step with lists that arrive as JSON strings.
 * Incoming departments are matched by number against the locally stored set and then updated in
 * place or inserted. Listed department numbers are deleted through their local key. For operators,
 * the incoming number-and-version list is compared with the local records. Local operators missing
 * from it are removed together with their login account and authorities, and the numbers that are
 * new or carry a higher version are returned so the caller can fetch their full data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 接收-更新 出警单位
        /// </summary>
        /// <param name="dataString"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultOperDepartment(string dataString)
        {
            // Null or empty input does nothing, and a payload that parses to null or to an empty
            // list also returns before any database access.
            if (string.IsNullOrEmpty(dataString)) return;
            List<OperDepartmentParam> operList = JsonHelper.FromJson<List<OperDepartmentParam>>(dataString);
            if (null == operList || operList.Count == 0) return;

            List<base_department_info> dt = new DepartmentManager().GetOperDepartmentModelList();
            if (dt == null)
            {
                dt = new List<base_department_info>();
            }

            foreach (OperDepartmentParam param in operList)
            {
                // Match is by number against the local list loaded once before the loop; a record
                // inserted earlier in this loop is not in that list, so a duplicate number in one
                // payload inserts twice.
                GarviTro.base_department_info departModel = dt.FirstOrDefault(p => p.v_no == param.no);

                if (departModel == null)
                {
                    //新增
                    departModel = new base_department_info();
                    // Only new records get a creation time; an existing record keeps its stored
                    // one, while every field set below is overwritten from the payload.
                    departModel.t_create_time = DateTime.Now;
                }

                departModel.v_no = param.no;
                departModel.v_name = param.name;
                // If a conversion throws, the exception leaves the loop, so departments already
                // written stay written and the rest of the payload is not processed.
                departModel.i_sort_num = Convert.ToInt32(param.sortNum);
                departModel.v_parent_no = param.parentNo;
                departModel.i_version = Convert.ToInt32(param.version);
                departModel.i_czy_flag = 1;
                departModel.v_remark = param.remark;

                // A department found locally carries its pk and is updated; a new one is
                // inserted.
                if (departModel.pk > 0)
                {
                    //更新
                    string logTitle = string.Format("更新-操作员,{0},{1},", departModel.v_name, departModel.v_no);
                    // The log entry is written before the update call is made.
                    SystemLogger.InsertLoggerToSystem("更新出警单位-更新", logTitle, 0);
                    new DepartmentManager().UpdateDepartment(departModel);
                }
                else
                {
                    string logTitle = string.Format("增加出警单位,{0},{1}", departModel.v_name, departModel.v_no);
                    SystemLogger.InsertLoggerToSystem("进出警单位-更新", logTitle, 0);
                    new DepartmentManager().AddDepartment(departModel);
                }
            }
        }

        #region 操作员接收-更新
        /// <summary>
        /// 删除出警单位---5.8.3.21
        /// </summary>
        /// <param name="dataString"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void deleteOperDepartment(string dataString)
        {
            List<VersionParam> operList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (null == operList || operList.Count == 0) return;

            List<base_department_info> dt = new DepartmentManager().GetOperDepartmentModelList();
            if (dt == null)
            {
                dt = new List<base_department_info>();
            }

            foreach (VersionParam param in operList)
            {
                GarviTro.base_department_info departModel = dt.FirstOrDefault(p => p.v_no == param.no);
                if (departModel != null)
                {
                    string strTitle = $"删除 :{departModel.v_no},{departModel.v_name}";
                    SystemLogger.InsertLoggerToSystem("出警单位-删除", strTitle, 0);
                    // Deletion is by pk, while matching is by number; numbers with no local match
                    // are skipped silently.
                    new DepartmentManager().DeleteDepartment(departModel.pk);
                }
            }
        }  
        #endregion

        #region 接收操作员版本对比接口---5.8.3.22
        /// <summary>
        /// Compares the incoming number-and-version list with the local operators and returns the
        /// numbers whose full data must be requested. A null string or an empty list counts as an
        /// empty server set, so every local operator with a positive version is deleted and an
        /// empty list is returned. Example: incoming A version 3 and B version 1 against local A
        /// version 2 and C version 1 gives update A (3 &gt; 2), add B and delete C, and the result
        /// is A then B.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<String> parseUpdateDataVersionOperResult(string dataString)
        {
            List<string> operatorIDList = new List<string>();

            List<GarviTro.sys_oper_info> recDB = OperatorManager.Instance.GetOperatorModelList();
            if (null == dataString)
            {
                deleteOperatorModelList(recDB);
                return operatorIDList;
            }
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (null == list || list.Count == 0)
            {
                deleteOperatorModelList(recDB);

                return operatorIDList;
            }

            // With an empty local list, the join finds no updates and every distinct incoming
            // number is returned as new.
            if (null == recDB) recDB = new List<GarviTro.sys_oper_info>();

            //服务器存在->本地存在
            List<string> idListUpdate = (from c in list join e in recDB on c.no equals e.v_no where Convert.ToInt32(c.version) > e.i_version select c.no).ToList();

            //服务器存在->本地不存在
            List<string> idListAdd = list.Select(p => p.no).Except(recDB.Select(p => p.v_no)).ToList();

            //服务器不存在->本地存在
            List<string> idListDelete = recDB.Select(p => p.v_no).Except(list.Select(p => p.no)).ToList();
            // recDB is narrowed to the records whose number is absent from the incoming list, and
            // these are the only ones handed to the delete helper. Every local record with such a
            // number is kept here, even if numbers repeat.
            recDB = recDB.Where(p => idListDelete.Contains(p.v_no)).ToList();

            //删除服务器不存在的人员
            deleteOperatorModelList(recDB);

            //增加新增数据
            operatorIDList.AddRange(idListUpdate);
            // Updates come first in the result, then additions. A number cannot be in both,
            // because additions exclude every local number.
            operatorIDList.AddRange(idListAdd);

            return operatorIDList;
        }
        #endregion

        /// <summary>
        /// Removes each given operator with a positive version, together with its login account and
        /// that account's authority links. Operators with version zero or below are left in place,
        /// and null or empty input does nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void deleteOperatorModelList(List<GarviTro.sys_oper_info> recDB)
        {
            if (recDB == null || recDB.Count == 0) return;

            foreach (GarviTro.sys_oper_info model in recDB)
            {
                if (model.i_version > 0)
                {
                    OperatorManager.Instance.DeleteOperatorModel(model.pk);

                    string strTitle = string.Format("{0}{1}\"{2}\"工号{3}", "删除", "操作员", model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem("操作员-删除", strTitle, 0);
                    OperatorManager.Instance.DeleteOperatorModel(model.pk);

                    //删除账号以及权限关系
                    GarviTro.base_user_account userModel = LoginManager.Instance.GetModelByUserPK(model.pk);
                    // Authorities are keyed by the account's pk, so they are removed while the
                    // account can still be looked up. The account deletion that follows is keyed
                    // by the operator pk and runs even when no account was found.
                    if (null != userModel)
                    {
                        //删除账号的权限
                        AuthorityManager.Instance.DeleteAuthorityByUserPk(userModel.pk);
                    }
                    LoginManager.Instance.DeleteAccountByUserPK(model.pk);

                }

            }
        }
    }
}
