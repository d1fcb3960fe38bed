/*
 * WPF page whose code-behind only builds the page from its XAML markup.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using System.Printing;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;

namespace VallaNia.Modules.TakeHandNoPrintManager.TakeHandNoPrintView
{
    /// <summary>
    /// Interaction logic for TakeHandNoPrint_80.xaml
    /// </summary>
    public partial class TakeHandNoPrint_80 : Page
    {
        public TakeHandNoPrint_80()
        {
            // Without this call, the controls declared in the XAML never load.
            InitializeComponent();
        }
    }
}
