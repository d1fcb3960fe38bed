/*
 * Reads and updates emp_staff_info rows and adds, updates and deletes emp_member_commission rows.
 * Each database method opens its own zenraren_vip_proEntitiesConn and disposes it before
 * returning. Reads are LINQ filters that are turned into lists with ToList while the context is
 * still open. Two updates skip change tracking and run parameterized SQL, reporting success when
 * at least one row is affected. Switch helpers turn numeric type, status and serve-state codes
 * into display labels.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using GarviTro.Common;
namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        /// <summary>
        /// 获取员工最大排序值
        /// </summary>
        /// <returns></returns>
        public int getEmpSortNumber()
        {
            // Starting at 0 means an empty table gives 0 as the first sort number.
            int iNum = 0;
            using (var zenraren = new zenraren_vip_proEntitiesConn())
            {
                // The Max call has no row to work on for an empty table, so the count check guards
                // it. The count and the Max are two separate queries.
                if (zenraren.emp_staff_info.Count() > 0)
                {
                    iNum = zenraren.emp_staff_info.Max(n => n.i_sort_number.Value).ConvertObjectToInt();
                    // Returns one more than the current largest value, so a maximum of 7 gives 8.
                    iNum++;
                }
            }
            return iNum;
        }

		/// <summary>
        /// 获取单号员工
        /// </summary>
        /// <param name="ddno">单号</param>
        /// <returns></returns>
		public  List<emp_staff_info> GetBillNoEmployeeInfoModelList(String ddno)
        {
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // Contains becomes a substring match. A ddno of "12" also matches a stored "A123"
                // or "12B7". This suits v_no_dd_no, which UpdateEmployeeNODdNO builds by appending
                // numbers with no separator.
                list = zenraren.emp_staff_info.Where(n => n.v_no_dd_no.Contains(ddno)).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取空闲员工
        /// </summary>
        /// <returns></returns>
        public List<emp_staff_info> GetKongXianModelList()
        {
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Selects rows with i_state_type 0, i_status 1 (labelled 在职 by GetEmpStatus),
                    // i_type 0 (labelled 工程师 by GetEmpType) and i_js_flag 1. Any exception is
                    // swallowed and list stays null. Callers get null on failure and an empty list
                    // when nothing matches.
                    list = zenraren.emp_staff_info.Where(n => n.i_state_type == 0 && n.i_status == 1 && n.i_type==0 && n.i_js_flag==1 ).ToList();
                }
                catch
                {

                }
            }
            return list;
        }
		
		
		
		/// <summary>
        /// 获取空闲且带计费规则的员工
        /// </summary>
        /// <returns></returns>
        public List<emp_staff_info> GetKongXianModelsList()
        {
            // There is no try/catch here, unlike GetKongXianModelList, so query exceptions reach
            // the caller instead of producing null.
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                    // A row with i_mr_jfgz_pk of 0 counts only when v_mr_jfgz_name is exactly
                    // "zenraren_sales"; negative keys never count. Unlike GetKongXianModelList,
                    // i_type 1 rows are included here.
                    list = zenraren.emp_staff_info.Where(n => n.i_state_type == 0 && n.i_status == 1 && n.i_type != 2 && n.i_js_flag == 1 && (n.i_mr_jfgz_pk > 0 || (n.i_mr_jfgz_pk==0 && n.v_mr_jfgz_name=="zenraren_sales"))).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取员工服务状态
        /// </summary>
        /// <param name="i_serve_state"></param>
        /// <returns></returns>
        public string getEmpServevStatus(int i_serve_state)
        {
            var strState = "";
            // Codes outside 1–6, including 0 and negatives, match no case and return the empty
            // string.
            switch (i_serve_state)
            {
                case 1://客满
                    strState = "客满";
                    break;
                case 2://在店休息
                    strState = "在店休息";
                    break;
                case 3://请假
                    strState = "请假";
                    break;
                case 4://离店
                    strState = "离店";
                    break;
                case 5://会员登记
                    strState = "会员登记";
                    break;
                case 6://赠送
                    strState = "赠送";
                    break;
            }
            return strState;
        }







        /// <summary>
        /// 获取员工订单信息
        /// </summary>
        /// <param name="v_dd_no"></param>
        /// <returns></returns>
        public List<emp_staff_info> GetEmployeeInfoModelListsByDdNo(String v_dd_no)
        {
            // The empty list is replaced by the query result. The match is exact equality on
            // v_sparring_dd_no, unlike the substring match on v_no_dd_no above.
            List<emp_staff_info> list = new List<emp_staff_info>();
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // Finds employees whose v_sparring_dd_no was set by UpdateEmployeeSprringDdNO.
                list = zenraren.emp_staff_info.Where(n => n.v_sparring_dd_no == v_dd_no).ToList();
            }
            return list;
        }

        /// <summary>
        /// 更新从销单号和类型
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="v_sparring_dd_no"></param>
        /// <param name="i_type"></param>
        /// <returns></returns>
        public bool UpdateEmployeeSprringDdNO(int pk, String v_sparring_dd_no, int i_type)
        {
            var iResult = false;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // The row is matched only by pk; false means no row was changed.
                var sqlCmd = @"UPDATE emp_staff_info SET i_type=@i_type,v_sparring_dd_no=@v_sparring_dd_no,d_sparring_date=now()  WHERE pk=@v_pk";
                // ExecuteSqlCommand returns the affected row count. d_sparring_date comes from the
                // MySQL server clock through now(), not from the application's clock.
                var iRow = zenraren.Database.ExecuteSqlCommand(sqlCmd,
                    new MySqlParameter("@i_type", i_type)
                    , new MySqlParameter("@v_sparring_dd_no", v_sparring_dd_no)
                    , new MySqlParameter("@v_pk", pk)
                    );
                if (iRow > 0)
                {
                    iResult = true;
                }
            }
            return iResult;
        }

        /// <summary>
        /// 更新单号
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="v_no_dd_no"></param>
        /// <returns></returns>
        public bool UpdateEmployeeNODdNO(int pk, String v_no_dd_no)
        {
            var iResult = false;
            // Only the fragment being appended is cut to 240 characters. A 300-character input
            // keeps its first 240, but repeated calls still lengthen the stored column.
            if (!string.IsNullOrEmpty(v_no_dd_no))
            {
                if (v_no_dd_no.Length>240)
                {
                    v_no_dd_no = v_no_dd_no.Substring(0, 240);
                }
            }
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // CONCAT appends with no separator: a stored "A1" plus "B2" becomes "A1B2". In
                // MySQL, CONCAT returns NULL if either argument is NULL.
                var sqlCmd = @"UPDATE emp_staff_info SET v_no_dd_no=concat(v_no_dd_no,@v_no_dd_no)  WHERE pk=@v_pk";
                var iRow = zenraren.Database.ExecuteSqlCommand(sqlCmd,
                    new MySqlParameter("@v_no_dd_no", v_no_dd_no)
                    , new MySqlParameter("@v_pk", pk)
                    );
                if (iRow > 0)
                {
                    iResult = true;
                }
            }
            return iResult;
        }


        /// <summary>
        /// 获取员工信息
        /// </summary>
        /// <returns></returns>
        public List<emp_staff_info> GetEmployeeInfoListWebVersion()
        {
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // Only four columns are selected in SQL. The emp_staff_info objects are built in
                // memory after the first ToList, because LINQ to Entities can't construct a mapped
                // entity inside a query. Every other property keeps its default value.
                list = zenraren.emp_staff_info.Select(n => new { iVersion = n.i_version, pk = n.pk, v_no = n.v_no, v_name = n.v_name }).ToList().Select(n => new emp_staff_info
                {
                    i_version = n.iVersion,
                    pk = n.pk,
                    v_no = n.v_no,
                    v_name = n.v_name
                }).ToList();
            }
            return list;
        }


        /// <summary>
        /// 查询隐账时候检测手机号会员注册
        /// </summary>
        /// <param name="v_mobile_telephone"></param>
        /// <returns></returns>
        public  List<emp_staff_info> GetEmployeeMobileTelephoneList(String v_mobile_telephone)
        {
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on the phone number. The result is a list because several rows may
                // share one number.
                list = zenraren.emp_staff_info.Where(n => n.v_mobile_telephone == v_mobile_telephone).ToList();
            }
            return list;
        }




        /// <summary>
        /// 获取员工类型
        /// </summary>
        /// <param name="i_type"></param>
        /// <returns></returns>
        public string GetEmpType(int i_type)
        {
            // Every switch branch assigns strStatus, so the initial value is never returned.
            // Unknown codes get the "&&&&&&" label.
            var strStatus = "工程师";
            switch (i_type)
            {
                case 0:
                    strStatus = "工程师";
                    break;
                case 1:
                    strStatus = "冷棒";
                    break;
                case 2:
                    strStatus = "储值";
                    break;
                default:
                    strStatus = "&&&&&&";
                    break;
            }
            return strStatus;
        }

        /// <summary>
        /// 获取员工状态
        /// </summary>
        /// <param name="i_status"></param>
        /// <returns></returns>
        public string GetEmpStatus(int i_status)
        {
            // As in GetEmpType, the initial value is always overwritten. A code such as 4 or -1
            // returns "&&&&&&".
            var strStatus = "在职";
            switch (i_status)
            {
                case 0:
                    strStatus = "离职";
                    break;
                case 1:
                    strStatus = "在职";
                    break;
                case 2:
                    strStatus = "养生";
                    break;
                case 3:
                    strStatus = "产假";
                    break;
                default:
                    strStatus = "&&&&&&";
                    break;
            }
            return strStatus;
        }

        /// <summary>
        /// 增加员工类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddEmpMember(emp_member_commission model)
        {
            var bResult = false;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the model as new. SaveChanges returns the number of entries written,
                // so true means the insert reached the database.
                zenraren.emp_member_commission.Add(model);
                bResult = zenraren.SaveChanges() > 0;
            }
            return bResult;
        }

        /// <summary>
        /// 更新员工类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateEmpMember(emp_member_commission model)
        {
            if (model == null)
            {
                return false;
            }
            var bResult = false;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the model and setting its state to Modified marks every scalar
                // property as changed. The UPDATE writes all columns from the model, so any field
                // left unset overwrites the stored value. The row is found by the model's key.
                zenraren.emp_member_commission.Attach(model);
                zenraren.Entry<emp_member_commission>(model).State = System.Data.Entity.EntityState.Modified;
                bResult = zenraren.SaveChanges() > 0;
            }
            return bResult;

        }


        /// <summary>
        /// 删除员工到店方式
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteEmpMember(int pk)
        {
            var bResult = false;
            emp_member_commission model = null;
            using (zenraren_vip_proEntitiesConn zenraren = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded before it is removed, so deleting takes two round trips. A
                // missing pk returns false without calling SaveChanges.
                model = zenraren.emp_member_commission.FirstOrDefault(n => n.pk == pk);
                if (model == null)
                {
                    return false;
                }
                zenraren.emp_member_commission.Remove(model);
                bResult = zenraren.SaveChanges() > 0;
            }
            return bResult;

        }
    }
}
