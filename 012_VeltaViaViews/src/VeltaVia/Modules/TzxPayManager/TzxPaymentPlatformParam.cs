/*
 * Carries one set of platform credentials (merchant number, terminal id and access token), which
 * all start null, plus a platformType code that starts at 1.
 */
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.TzxPayManager
{
    public class TzxPaymentPlatformParam
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TzxPaymentPlatformParam()
        {
            this.merchantNo = null;
            this.terminalId = null;
            this.accessToken = null;
            this.platformType = 1;
        }

        public string merchantNo;


        public string terminalId;


        public string accessToken;


        public int platformType;
    }
}
