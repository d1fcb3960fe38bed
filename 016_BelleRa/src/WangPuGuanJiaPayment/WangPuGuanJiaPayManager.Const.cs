namespace BelleRa.WangPuGuanJiaPayment
{
    partial class WangPuGuanJiaPayManager
    {
        //空字符串
        private const string stringEmpty = "";
        //支付失败结果码
        private const string plus = "FAIL";

        /// <summary>
        /// Decoder of the hidden strings this class reads by number. The hidden text is not part
        /// of this program's sources: this body decodes nothing and gives an empty string for
        /// every number.
        /// </summary>
        private static string eHEYLKrShjxf(int id)
        {
            return string.Empty;
        }
    }
}
