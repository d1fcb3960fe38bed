namespace IxdaVio.Model
{
    /// <summary>
    /// CardOverTime is kept as text, so the expiry is neither parsed nor compared with the clock
    /// here.
    /// </summary>
    public class QrCodeCardInfo
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo { get; set; }


        /// <summary>
        /// 有效期截止时间
        /// </summary>
        public string CardOverTime { get; set; }


        /// <summary>
        /// 二维码内容（base64 编码），只有私有云平台用到该字段。本地版不含该字段
        /// </summary>
        public string CardQrCode { get; set; }
    }
}
