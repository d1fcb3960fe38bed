/*
 * Holds two plain data carriers nested in CheckoutManager for checkout: a payment-way model that
 * carries deposit and coupon records, and a parameter class of decimal amounts, a mem_type and a
 * list of bill_payment rows. Neither type computes anything; each only stores what its callers
 * assign.
 */
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using FenteTia;
using GarviTro;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Modules.CheckoutManager;
using BelleRa;
using BribeRo;

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 结账管理器模型
    /// </summary>
    public partial class CheckoutManager
    {
        #region 父辈功能介绍
        public partial class CheckOutPaymentWayModel
        {
            /// <summary>
            /// Starts with baseCashierWay and payOrdersData null, IsShowOrHide true and IsMember
            /// false, so callers must assign data before relying on it.
            /// </summary>
            public CheckOutPaymentWayModel()
            {
                baseCashierWay = null;
                payOrdersData = null;
                IsShowOrHide = true;
                IsMember = false;
            }

            /// <summary>
            /// Backing field for DepositData; it stays null until assigned, because neither the
            /// constructor nor the setter fills or checks it.
            /// </summary>
            private bill_deposit_data depositData;

            private bill_coupon_verification_record couponData;

            /// <summary>
            /// 定金数据
            /// </summary>
            public bill_deposit_data DepositData
            {
                get { return depositData; }
                set { depositData = value; }
            }

            /// <summary>
            /// 优惠券数据
            /// </summary>
            public bill_coupon_verification_record CouponData
            {
                get { return couponData; }
                set { couponData = value; }
            }
        }

        /// <summary>
        /// 结账获取对应参数
        /// </summary>
        public class CheckoutMemberParam
        {
            /// <summary>
            /// Every decimal amount starts at zero, while lxModel and billPayment are not set here
            /// and stay null, so callers must assign billPayment before adding to it.
            /// </summary>
            public CheckoutMemberParam()
            {
                memPayMoney = 0M;
                memZSMoney = 0M;
                memSCMoney = 0M;
                memKyZSMoney = 0M;
                jfgzjrjfMoney = 0M;
                jfgzbjrjfMoney = 0M;
                jifen = 0M;
            }

            public decimal memPayMoney;

            public decimal memZSMoney;

            public decimal memSCMoney;

            public decimal memKyZSMoney;

            public decimal jfgzjrjfMoney;

            public decimal jfgzbjrjfMoney;

            public decimal jifen;

            public mem_type lxModel;

            public List<bill_payment> billPayment;
        }
        #endregion
    }
}
