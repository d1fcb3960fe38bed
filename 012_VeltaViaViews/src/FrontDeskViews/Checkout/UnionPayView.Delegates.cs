/*
 * Declares the delegate signatures nested in this partial checkout window: a parameterless close
 * callback, a public callback carrying a checkout model, and two private fingerprint callbacks,
 * one for a verification result and one for a device-open code.
 */
using VeltaVia.Modules.DeviceInterface;
#pragma warning disable CS1591

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    using System.Windows;
    using System.Windows.Controls;
    using NPOI.SS.Formula.Functions;
    using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
    using FenteTia.Template;
    using ElmeVia;
    using GarviTro;
    using ElmeVia.Models.Model;
    using ElmeVia.Common;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.MemberManagement;
    using ElmeVia.Modules.CheckoutManager;
    using VeltaVia.Modules.CheckoutManager;
    using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
    using VeltaVia.Views.FrontDeskViews.DoubleScreen;
    using System.Windows.Threading;

    using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
    using static VeltaVia.Modules.CheckoutManager.CheckoutManager;

    public partial class UnionPayView : WindowBase
    {
        /// <summary>
        /// 关闭回调
        /// </summary>
        public delegate void DelegateCloseReturn();

        /// <summary>
        /// Handlers receive the whole CheckInfoModel as a single argument rather than separate
        /// fields.
        /// </summary>
        public delegate void DoubleScreenCheckOutDelegate(CheckInfoModel checkInfoModel);

        /// <summary>
        /// Carries three values together: a success flag, the identified fingerprint as a Base64
        /// string, and an integer identify score.
        /// </summary>
        private delegate void FingerprintVerifyResultDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

        /// <summary>
        /// Reports the device-open outcome only as a FingerprintDeviceOpenCode value, with no
        /// message text.
        /// </summary>
        private delegate void FingerprintDeviceOpenDelegate(FingerprintDeviceOpenCode openCode);
    }
}
#pragma warning restore CS1591
