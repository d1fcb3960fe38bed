/*
 * Holds the text and length from a data-arrival callback, stored as given without checking one
 * against the other.
 */
using System;

namespace BribeRo.SelvoDorDeviceAPI
{
    public class _DBZQ_JXD_WIFIEvents_dataarrivalEvent
    {
        public string strMsg;
        public int nLen;
        public _DBZQ_JXD_WIFIEvents_dataarrivalEvent(System.String strMsg, System.Int32 nLen)
        {
            this.strMsg = strMsg;
            this.nLen = nLen;
        }
    }
}
