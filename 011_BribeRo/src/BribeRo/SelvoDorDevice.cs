/*
 * Declares sender-plus-arguments delegates for error-message and data-arrival events, with
 * argument types taken from the imported namespace.
 */
using System;
using AxAldeTec;

namespace BribeRo
{
	namespace SelvoDorDeviceAPI
	{
		public delegate void _DBZQ_JXD_WIFIEvents_errormessageEventHandler(Object sender, _DBZQ_JXD_WIFIEvents_errormessageEvent e);
		public delegate void _DBZQ_JXD_WIFIEvents_dataarrivalEventHandler(Object sender, _DBZQ_JXD_WIFIEvents_dataarrivalEvent e);
	}
}
