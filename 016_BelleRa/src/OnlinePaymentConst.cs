namespace BelleRa
{
    public partial class OnlinePaymentManager
    {
        /// <summary>
        /// 空字符串
        /// </summary>
        protected internal const string m_emptyString = "";
    }
}
