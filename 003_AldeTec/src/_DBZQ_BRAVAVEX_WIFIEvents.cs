namespace AldeTec
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Event interface of the WiFi bell control. Its id is the one the event provider looks up on
    /// the control's connection point container.
    /// </summary>
    [Guid("4ff73ad6-a6a7-4556-b07c-72b0193c3860")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DBZQ_BRAVAVEX_WIFIEvents
    {
        void errormessage(string strMsg, int nLen);

        void dataarrival(string strMsg, int nLen);
    }

    public delegate void _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler(string strMsg, int nLen);

    public delegate void _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler(string strMsg, int nLen);

    /// <summary>
    /// The control's events as .NET events; the event provider connects each handler to the
    /// control through its own sink helper.
    /// </summary>
    [ComEventInterface(typeof(_DBZQ_BRAVAVEX_WIFIEvents), typeof(_DBZQ_BRAVAVEX_WIFIEvents_EventProvider))]
    [ComVisible(false)]
    public interface _DBZQ_BRAVAVEX_WIFIEvents_Event
    {
        event _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler errormessage;

        event _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler dataarrival;
    }

    /// <summary>
    /// One sink per added handler: the control calls it through the event interface, and it hands
    /// the call to the one delegate it holds. The cookie is the one Advise returned for it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DBZQ_BRAVAVEX_WIFIEvents_SinkHelper : _DBZQ_BRAVAVEX_WIFIEvents
    {
        public _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler m_errormessageDelegate;
        public _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler m_dataarrivalDelegate;
        public int m_dwCookie;

        internal _DBZQ_BRAVAVEX_WIFIEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_errormessageDelegate = null;
            m_dataarrivalDelegate = null;
        }

        public void errormessage(string strMsg, int nLen)
        {
            if (m_errormessageDelegate != null)
            {
                m_errormessageDelegate(strMsg, nLen);
            }
        }

        public void dataarrival(string strMsg, int nLen)
        {
            if (m_dataarrivalDelegate != null)
            {
                m_dataarrivalDelegate(strMsg, nLen);
            }
        }
    }
}
