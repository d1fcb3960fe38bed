using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager
{
    /// <summary>
    /// 支付方式名称：按收银方式的支付类型（base_cashier_way.i_payment_type）查找
    /// </summary>
    public static class PayModeManager
    {
        /// <summary>
        /// 数据库里保存的支付类型值，直接作为支付方式的类型使用
        /// </summary>
        public static int ConvertDataBaseParamsToConsts(int dbValue)
        {
            return dbValue;
        }

        /// <summary>
        /// 该支付类型的第一个收银方式名称；没有时为空字符串
        /// </summary>
        public static string FindPayModeNameBySpecialType(int paymentType)
        {
            var list = CashierWayManager.Instance.GetCashierWayModelList();
            base_cashier_way way = list == null ? null : list.FirstOrDefault(w => w.i_payment_type == paymentType);
            return way == null ? "" : way.v_payment_way;
        }
    }
}
