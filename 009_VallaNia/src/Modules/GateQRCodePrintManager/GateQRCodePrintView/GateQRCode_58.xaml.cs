/*
 * Loads this page's XAML content and makes the page its own binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.GateQRCodePrintManager.GateQRCodePrintView
{
    public partial class GateQRCode_58 : Page
	{
		public GateQRCode_58()
		{
    		InitializeComponent();
    		this.DataContext = this;
		}
	}
}
