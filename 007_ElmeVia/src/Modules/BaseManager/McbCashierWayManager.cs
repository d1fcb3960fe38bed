/*
 * Returns the base_cashier_way record for the system-recognition payment method, creating it on
 * first use. The record's number comes from a resource string. The method looks the record up by
 * that number. If none is found, it builds one with payment type 18, sort order 0 and both coupon
 * flags set to 1, inserts it, then looks it up again. Later calls therefore find the stored row
 * rather than creating duplicates.
 */
using System;
using System.Text;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.EnumDefinition;

namespace ElmeVia.Modules.BaseManager
{
    /// <summary>
    /// M端收费方式管理类
    /// </summary>
    public class McbCashierWayManager
    {
        /// <summary>
        /// 分键卡收费方式编号（base_cashier_way.v_no）
        /// </summary>
        public static string FJCardZfwayNo = "FJK";

        /// <summary>
        /// 获取系统数识模型
        /// </summary>
        /// <returns></returns>
        public static base_cashier_way getSyfsModel()
        {
            // 获先判断数据库中存不存在
            base_cashier_way cashierSyfs = null;
            string pwd = McbResources.GetString(18820);
            // This lookup by number decides whether a new record is created.
            cashierSyfs = (base_cashier_way)CashierWayManager.Instance.GetCashierWayModelByNo(pwd);
            if (cashierSyfs == null)
            {
                cashierSyfs = new base_cashier_way();
                // 油站券
                cashierSyfs.i_dy_coupon = 1;
                // 网券支付方式
                cashierSyfs.i_mt_coupon = 1;
                // 系统识别
                cashierSyfs.v_no = pwd;
                // 支付类型
                cashierSyfs.i_payment_type = 18;
                // 支付类型中文
                cashierSyfs.v_payment_way = PaymentWay.m_strPaymentType[18];
                // 收费方式顺序
                cashierSyfs.i_sort_number = 0;
                // 创建时间
                cashierSyfs.t_create_time = DateTime.Now;
                cashierSyfs.i_fksx = 2;
                // 写入数据库里面
                CashierWayManager.Instance.AddCashierWay(cashierSyfs);
                // Re-reading after the insert returns the stored row rather than the locally built
                // object; the result is whatever this second lookup yields.
                cashierSyfs = (base_cashier_way)CashierWayManager.Instance.GetCashierWayModelByNo(pwd);
            }

            return cashierSyfs;
        }

    }
}
