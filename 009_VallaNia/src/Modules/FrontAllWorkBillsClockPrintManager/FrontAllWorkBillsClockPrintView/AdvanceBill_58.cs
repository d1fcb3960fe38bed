/*
 * A WPF Page with no logic of its own; InitializeComponent builds its content from the markup.
 */
using System.Windows.Controls;

namespace VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrintView {
    public partial class AdvanceBill_58 : Page {
        public AdvanceBill_58() {
            InitializeComponent();
        }
    }
}
