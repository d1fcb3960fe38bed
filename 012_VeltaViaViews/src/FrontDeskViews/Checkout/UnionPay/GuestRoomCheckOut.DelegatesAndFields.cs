/*
 * Holds the delegate signatures, flags and discount settings that the rest of the partial
 * GuestRoomCheckOut window class shares. Code in the class reads and sets this state, and none of
 * it runs here by itself.
 */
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
        /// Public, takes nothing and returns nothing; it is the only delegate type here that code
        /// outside the class can name.
        /// </summary>
        public delegate void DelegateCloseReturn();

        /// <summary>
        /// Carries the outcome of a fingerprint check: a success flag, the identified fingerprint
        /// as Base64 text and an integer score. It is private, so only this class can build
        /// instances.
        /// </summary>
        private delegate void FingerprintVerifyDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

        private delegate void FingerprintDeviceOpenDelegate(FingerprintDeviceOpenCode openCode);

        /// <summary>
        /// 房间合并结账：置位后以合并后的房间列表为准（allCheckboxConfig）。
        /// </summary>
        private bool m_isMergedRoomCheckout;
        /// <summary>
        /// 关闭时由父窗口刷新网格，且不清除已付数据。
        /// </summary>
        private bool m_parentRefreshesOnClose;
        /// <summary>
        /// 套餐小票识别只做一次。
        /// </summary>
        private bool m_packageTicketChecked;
        /// <summary>
        /// 会员指纹验证进行中。
        /// </summary>
        private bool m_isVerifyingFingerprint;
        /// <summary>
        /// Null until the class assigns a handler, so it must be null-checked before it is invoked.
        /// </summary>
        private FingerprintVerifyDelegate m_fingerprintVerifyHandler;

        // 买赠/减免/促销参数，由前台设置读入（见 GuestRoomCheckOut.ReducedMoney）。
        private int m_startReducedTicketsItem;
        /// <summary>
        /// The full-reduction amount is an int while the free-entry amounts below are decimal, so
        /// mixing them in arithmetic gives a decimal result.
        /// </summary>
        private int m_fullReductionMoney;
        private decimal m_freeEntryConsumptionMoney;
        private int m_freeEntryWay;
        private int m_freeEntryWayType;
        private int m_derateServer;
        private int m_startReducedOverTimeItem;
        private decimal m_freeEntryOverTimeMoney;
        private int m_freeEntryOverTimeWay;
        private int m_freeEntryOverTimeWayType;
        private int m_overnightFeeItem;
        /// <summary>
        /// 买赠与减免各自只在置位时执行：换房或合并重建商品列表时置位，执行一次减免后清除。
        /// </summary>
        private bool m_runBuyGiftReduction;
        /// <summary>
        /// The overtime counterpart of the flag above. Both start false, so neither reduction runs
        /// until something sets it.
        /// </summary>
        private bool m_runOverTimeReduction;

        /// <summary>
        /// 结账商品行的来源类型（SellProductInfoModel.m_ItemType）：0 普通点单，1 团购；只有这两类可用代金券抵扣
        /// </summary>
        private enum SellItemType : byte
        {
            /// <summary>
            /// The byte values must match the stored item-type numbers 0 and 1. Casting any other
            /// number gives an unnamed value that matches neither member.
            /// </summary>
            Common = 0,
            Group = 1
        }
    }
}
