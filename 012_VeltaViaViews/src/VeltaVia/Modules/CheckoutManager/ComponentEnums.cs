namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// Explicit values keep each checkout kind's number fixed wherever it is stored or compared.
    /// </summary>
    public enum CheckoutType
    {
        CheckoutTypeNormal = 0, /// 正常结账
        CheckoutTypeClearTable = 1, /// 消台结账
        CheckoutTypeNowPayment = 2 /// 即时结账
    }

    /// <summary>
    /// 需要特殊处理的消费情况
    /// </summary>
    public enum SpecialPayment
    {
        SpecialPaymentNormalBills = 0,  ///默认情况下的结账单
        SpecialPaymentFreeBills = 1,    ///免台费的结账单
        SpecialPaymentRunBills = 2,     ///超时的结账单
        SpecialPaymentReturnBills = 3   ///退费的结账单
    }

    ///小票的打印类型
    public enum EPrintType
    {
        /// <summary>
        /// Report_58 and Report_80 are receipt widths. Several namespaces declare their own copy of
        /// EPrintType, and the copies don't convert to each other implicitly.
        /// </summary>
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }

    /// <summary>
    /// 前台房台的多台状态与计费类型（与 GuestRoomManagerWinodw 结账时的判断同值）
    /// </summary>
    public static class FrontOfficeCommon
    {
        /// <summary>
        /// base_room_Info.i_op_status：0 空闲，1 使用中（多台中的主台）
        /// </summary>
        public enum RoomStatus
        {
            Idle = 0,
            InUse = 1
        }

        /// <summary>
        /// base_room_Info.i_op_type：3 计时台，4 倒计时台
        /// </summary>
        public enum RoomType
        {
            Table_OpenTime = 3,
            Table_Countdown = 4
        }
    }
}
