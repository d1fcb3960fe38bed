/*
 * Loads this page's XAML content and makes the page its own binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.GateQRCodePrintManager.GateQRCodePrintView
{
    public partial class GateQRCode_80 : Page
	{
		public GateQRCode_80()
		{
    		InitializeComponent();
    		this.DataContext = this;
		}
	}
}
