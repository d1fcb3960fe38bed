/*
 * Receives the two device event callbacks and forwards each to the owning control. Each callback
 * wraps the message text and length in a new argument object, then calls the parent's matching
 * raise method with the parent as sender.
 */
namespace BribeRo.SelvoDorDeviceAPI
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this object only through the events
    /// interface it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxBZQ_JXD_WIFIEventMulticaster : AldeTec._DBZQ_BRAVAVEX_WIFIEvents
    {
        private AxBZQ_JXD_WIFI parent;

        public AxBZQ_JXD_WIFIEventMulticaster(AxBZQ_JXD_WIFI parent)
        {
            this.parent = parent;
        }

        public virtual void errormessage(string strMsg, int nLen)
        {
            _DBZQ_JXD_WIFIEvents_errormessageEvent e = null;
            e = new _DBZQ_JXD_WIFIEvents_errormessageEvent(strMsg, nLen);
            this.parent.RaiseErrormessage(this.parent, e);
        }

        public virtual void dataarrival(string strMsg, int nLen)
        {
            _DBZQ_JXD_WIFIEvents_dataarrivalEvent e = null;
            e = new _DBZQ_JXD_WIFIEvents_dataarrivalEvent(strMsg, nLen);
            this.parent.RaiseDataarrival(this.parent, e);
        }
    }
}
