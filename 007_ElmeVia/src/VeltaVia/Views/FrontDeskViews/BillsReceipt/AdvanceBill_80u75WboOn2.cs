/*
 * A page whose constructor only passes the new instance to NkWWC2enfA04BJb20E. It declares no
 * fields or other members.
 */
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
	public partial class AdvanceBill_80 : System.Windows.Controls.Page
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AdvanceBill_80()
		{
			NkWWC2enfA04BJb20E(this);
		}
	}
}
