using FenteTia.Template;
using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
using VeltaVia.Modules.DeviceInterface;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的互动逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : WindowBase
    {
        /// <summary>
        /// Callback with no arguments, invoked when the check-out window closes.
        /// </summary>
        public delegate void DelegateCloseReturn();

        /// <summary>
        /// Carries the fingerprint match result, the matched template as Base64 and its score.
        /// </summary>
        private delegate void FingerprintVerifyDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

        private delegate void FingerprintDeviceOpenDelegate(FingerprintDeviceOpenCode openCode);
    }
}
