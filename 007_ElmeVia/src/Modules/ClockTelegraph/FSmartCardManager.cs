using GarviTro;
using GarviTro.BLL.EmployeeManagement;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 智能卡判断：刷卡号是否员工卡
    /// </summary>
    public static class FSmartCardManager
    {
        /// <summary>
        /// 卡号属于员工（员工工卡），不能当作客人手牌卡或部长卡
        /// </summary>
        public static bool JudgeSpecialEmployeeCard(string cardNo)
        {
            if (string.IsNullOrEmpty(cardNo))
            {
                return false;
            }
            emp_staff_info staff = EmployeeManager.Instance.GetEmployeeInfoModel(cardNo);
            return staff != null;
        }
    }
}
