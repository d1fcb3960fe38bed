/*
 * Holds the text and length from an error-message callback; the multicaster creates one per call
 * for the parent.
 */
using System;

namespace BribeRo.SelvoDorDeviceAPI
{
    public class _DBZQ_JXD_WIFIEvents_errormessageEvent
    {
        public string strMsg;
        public int nLen;

        public _DBZQ_JXD_WIFIEvents_errormessageEvent(System.String strMsg, System.Int32 nLen)
        {
            this.strMsg = strMsg;
            this.nLen = nLen;
        }

    }
}
