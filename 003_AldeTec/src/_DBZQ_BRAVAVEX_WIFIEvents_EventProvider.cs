/*
 * Connects .NET handlers to a COM object's outgoing event interface through its connection point,
 * exposing two .NET events. The constructor keeps the object as a connection-point container, and
 * the first add to either event calls Init to find the connection point and create the sink-helper
 * list. Each subscription gets its own sink helper, advised separately, which holds its cookie and
 * delegate. Removing the last helper releases the connection point, so a later add starts over.
 * Every add and remove locks on this instance.
 */
namespace AldeTec
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;


    internal sealed class _DBZQ_BRAVAVEX_WIFIEvents_EventProvider :
           _DBZQ_BRAVAVEX_WIFIEvents_Event, IDisposable
    {
	  private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per subscribed handler of either event. Null before the first add and
        /// again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
	  /// <summary>
	  /// Null until Init runs and after the last sink is removed. The add accessors use a null
	  /// value here as the signal to call Init.
	  /// </summary>
	  private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Requires the constructor's container. Finds the connection point for the interface ID
        /// built from the fixed bytes below and starts an empty helper list.
        /// </summary>
        private void Init()
        {
		IConnectionPoint pCP= null;
		Guid tmp;
		byte[]tmpArray = new byte[16];
		tmpArray[0] = 214;
		tmpArray[1] = 58;
		tmpArray[2] = 247;
		tmpArray[3] = 79;
		tmpArray[4] = 167;
		tmpArray[5] = 166;
		tmpArray[6] = 86;
		tmpArray[7] = 69;
		tmpArray[8] = 176;
		tmpArray[9] = 124;
		tmpArray[10] = 114;
		tmpArray[11] = 176;
		tmpArray[12] = 25;
		tmpArray[13] = 60;
		tmpArray[14] = 56;
		tmpArray[15] = 96;
		tmp = new Guid(tmpArray);
		m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
		m_ConnectionPoint = pCP;
		m_aEventSinkHelpers = new ArrayList();
        }

        public event _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler errormessage
        {
        add
        {
		_DBZQ_BRAVAVEX_WIFIEvents_SinkHelper aEventSinkHelper;
		int dwCookie;
		lock(this)
		{
			if (m_ConnectionPoint == null) Init();

			aEventSinkHelper = new _DBZQ_BRAVAVEX_WIFIEvents_SinkHelper();
			dwCookie = 0;
			// Each handler gets its own advise and cookie, so adding the same delegate twice
			// creates two helpers and two COM connections.
			m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
			aEventSinkHelper.m_dwCookie = dwCookie;
			// Only this delegate is set on the helper, so a remove of dataarrival never matches
			// it.
			aEventSinkHelper.m_errormessageDelegate = value;
			m_aEventSinkHelpers.Add(aEventSinkHelper);
		}
        }
        remove
        {
		// Walk the sink helper list, looking for matches.
		int nCount, i;
		_DBZQ_BRAVAVEX_WIFIEvents_SinkHelper aEventSinkHelper;
		lock(this)
		{
			if(m_aEventSinkHelpers != null)
			{
				nCount = m_aEventSinkHelpers.Count;
				for (i = 0; i < nCount; i++)
				{
					aEventSinkHelper = (_DBZQ_BRAVAVEX_WIFIEvents_SinkHelper)m_aEventSinkHelpers[i];
					// Reference or delegate equality picks the first matching helper, so one
					// remove drops one subscription even when the same handler was added more than
					// once.
					if((aEventSinkHelper.m_errormessageDelegate != null) && (aEventSinkHelper.m_errormessageDelegate == value))
					{
						// Safe inside the loop only because of the break that follows.
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);

						// If this is the last sink, tear down the connection point.
						if(nCount == 1)
						{
							// nCount is the count before removal, so this runs when the list has
							// just become empty.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
        }
        }
        public event _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler dataarrival
        {
        add
        {
		_DBZQ_BRAVAVEX_WIFIEvents_SinkHelper aEventSinkHelper;
		int dwCookie;
		lock(this)
		{
			if (m_ConnectionPoint == null) Init();

			aEventSinkHelper = new _DBZQ_BRAVAVEX_WIFIEvents_SinkHelper();
			dwCookie = 0;
			m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
			aEventSinkHelper.m_dwCookie = dwCookie;
			aEventSinkHelper.m_dataarrivalDelegate = value;
			m_aEventSinkHelpers.Add(aEventSinkHelper);
		}
        }
        remove
        {
		// Walk the sink helper list, looking for matches.
		int nCount, i;
		_DBZQ_BRAVAVEX_WIFIEvents_SinkHelper aEventSinkHelper;
		lock(this)
		{
			if(m_aEventSinkHelpers != null)
			{
				nCount = m_aEventSinkHelpers.Count;
				for (i = 0; i < nCount; i++)
				{
					aEventSinkHelper = (_DBZQ_BRAVAVEX_WIFIEvents_SinkHelper)m_aEventSinkHelpers[i];
					if((aEventSinkHelper.m_dataarrivalDelegate != null) && (aEventSinkHelper.m_dataarrivalDelegate == value))
					{
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);

						// If this is the last sink, tear down the connection point.
						if(nCount == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}	
			}
		}
        }
        }

        /// <summary>
        /// The object must implement IConnectionPointContainer, or this cast throws.
        /// </summary>
        public _DBZQ_BRAVAVEX_WIFIEvents_EventProvider(object RCWObject)
        {
		m_ConnectionPointContainer = (IConnectionPointContainer) RCWObject;
        }
        /// <summary>
        /// Only suppresses finalization. Advised sinks and the connection point are left as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
