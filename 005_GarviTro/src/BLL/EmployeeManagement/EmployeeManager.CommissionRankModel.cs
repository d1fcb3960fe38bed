/*
 * Declares an empty part of EmployeeManager and a data carrier that pairs an employee and their
 * duty with a commission amount, with properties that store and return backing fields unchanged.
 */
using System.Data.Entity;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
    }
    public class EmpCommissionRankModel
    {
        private int _EmpPk;
        private string _EmpNo;
        private string _EmpName;
        private int _EmpDutyPk;
        private string _EmpDutyName;
        /// <summary>
        /// Decimal keeps commission amounts exact in base ten, avoiding binary floating-point
        /// rounding.
        /// </summary>
        private decimal _EmpCommissionMoney;

        public int EmpPk { get => _EmpPk; set => _EmpPk = value; }
        public string EmpNo { get => _EmpNo; set => _EmpNo = value; }
        public string EmpName { get => _EmpName; set => _EmpName = value; }
        public int EmpDutyPk { get => _EmpDutyPk; set => _EmpDutyPk = value; }
        public string EmpDutyName { get => _EmpDutyName; set => _EmpDutyName = value; }
        public decimal EmpCommissionMoney { get => _EmpCommissionMoney; set => _EmpCommissionMoney = value; }
    }
}
