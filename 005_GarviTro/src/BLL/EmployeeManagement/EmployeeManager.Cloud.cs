using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        /// <summary>
        /// 获取全部其它收益列表
        /// </summary>
        public List<emp_salary_money> GetSalaryMoneyModelList()
        {
            List<emp_salary_money> list = null;
            using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                list = zenraren_vip_proEntitiesConn.emp_salary_money.ToList();
            }
            return list;
        }

        /// <summary>
        /// 按主键获取其它收益
        /// </summary>
        public emp_salary_money GetSalaryMoneyModel(int pk)
        {
            emp_salary_money model = null;
            using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                model = zenraren_vip_proEntitiesConn.emp_salary_money.FirstOrDefault(c => c.pk == pk);
            }
            return model;
        }

        /// <summary>
        /// 修改其它收益
        /// </summary>
        public bool UpdateSalaryMoney(emp_salary_money model)
        {
            if (model == null)
            {
                return false;
            }
            using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                zenraren_vip_proEntitiesConn.emp_salary_money.Attach(model);
                zenraren_vip_proEntitiesConn.Entry(model).State = EntityState.Modified;
                return zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 新增其它收益（保存后 pk 回填到实体）
        /// </summary>
        public bool AddSalaryMoney(emp_salary_money model)
        {
            if (model == null)
            {
                return false;
            }
            using (zenraren_vip_proEntitiesConn zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                zenraren_vip_proEntitiesConn.emp_salary_money.Add(model);
                return zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
        }
    }
}
