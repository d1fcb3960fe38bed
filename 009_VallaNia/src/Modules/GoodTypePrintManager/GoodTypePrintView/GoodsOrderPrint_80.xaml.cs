using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace VallaNia.Modules.GoodTypePrintManager.GoodTypePrintView;

public partial class GoodsOrderPrint_80 : Page
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public GoodsOrderPrint_80()
	{
		// The constructor's only step is InitializeComponent(); it sets no page data.
		InitializeComponent();
	}
}
