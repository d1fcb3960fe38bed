/*
 * A page whose constructor only passes the new instance to HwJZ6rYs3CMTpB4FGj. It declares no
 * fields or other members.
 */
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
	public partial class Checkout_80 : System.Windows.Controls.Page
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Checkout_80()
		{
			HwJZ6rYs3CMTpB4FGj(this);
		}
	}
}
