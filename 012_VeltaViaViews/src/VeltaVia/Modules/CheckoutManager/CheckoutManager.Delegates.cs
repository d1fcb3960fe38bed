/*
 * Declares delegate types for the partial CheckoutManager class: a checkout signature that takes a
 * clearing callback and a special payment kind, defaulting to normal bills, and returns a bool,
 * plus two parameterless clearing signatures for the checkout and the payment-method view.
 */
using System;
using QuaviNex.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.PrintManagerHelper;
using QuaviNex.Log;

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 此类为普通其它收银方式收银管理类
    /// 混合支付（银行卡支付+其他方式） 
    /// </summary>
    public partial class CheckoutManager
    {
        #region 委托申明

        /// <summary>
        /// 封装收现金收银方法
        /// </summary>
        /// <param name="clearMethod"></param>
        public delegate bool CheckoutDelegate(Action clearMethod, SpecialPayment spPayment = SpecialPayment.SpecialPaymentNormalBills);

        /// <summary>
        /// 清空收银
        /// </summary>
        public delegate void DelegateClearMethod();

        /// <summary>
        /// 清空付款方式视图（其它支付窗口调用）
        /// </summary>
        public delegate void DelegateUnionPayViewClearMethod();


        #endregion

        /// <summary>
        /// Private signature bundling a print dialog, a document paginator and a printer name, so a
        /// print command can be passed as one callable.
        /// </summary>
        private delegate void SetPrintCommandDelegate(PrintDialog pdlg, DocumentPaginator paginator, string printName);
    }
}
