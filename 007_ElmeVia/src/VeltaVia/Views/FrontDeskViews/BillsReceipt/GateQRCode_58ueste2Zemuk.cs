/*
 * A page whose constructor only passes the new instance to YkLNSNCFtSJeZOFPXO. It declares no
 * fields or other members.
 */
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
	public partial class GateQRCode_58 : System.Windows.Controls.Page
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GateQRCode_58()
		{
			YkLNSNCFtSJeZOFPXO(this);
		}
	}
}
