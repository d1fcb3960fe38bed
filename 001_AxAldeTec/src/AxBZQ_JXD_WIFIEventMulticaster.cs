/*
 * Receives event callbacks from the COM WiFi control and forwards each one to the owning
 * AxWifiPort, packing the message and its length into an event-args object with the wrapper as
 * sender.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AldeTec;

namespace AxAldeTec
{
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented event interface to COM.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxBZQ_JXD_WIFIEventMulticaster :_DBZQ_BRAVAVEX_WIFIEvents
	{
		private AxWifiPort parent;
		public AxBZQ_JXD_WIFIEventMulticaster(AxWifiPort parent)
		{
			// A null parent fails at the first callback.
			this.parent = parent;
		}
		public virtual void errormessage(string strMsg, int nLen)
		{
			_DBZQ_BRAVAVEX_WIFIEvents_errormessageEvent args = new _DBZQ_BRAVAVEX_WIFIEvents_errormessageEvent(strMsg, nLen);
			this.parent.RaiseOnerrormessage(this.parent, args);
		}
		public virtual void dataarrival(string strMsg, int nLen)
		{
			_DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEvent args = new _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEvent(strMsg, nLen);
			this.parent.RaiseOndataarrival(this.parent, args);
		}
	}
}
