namespace BelleRa.Model.AnHuiNongJin
{
    /// <summary>
    /// 终端信息
    /// </summary>
    public class AHNongJinTerminalInfo
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchant_no = "";
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminal_no = "";
        /// <summary>
        /// 商户密钥
        /// </summary>
        public string merchant_key = "";
        /// <summary>
        /// 批次号
        /// </summary>
        public string batch_no = "";
        /// <summary>
        /// session_id
        /// </summary>
        public string session_id = "";
    }
}
