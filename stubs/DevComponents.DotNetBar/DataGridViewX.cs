// Stands in for DevComponents DotNetBar's DataGridViewX (a styled WinForms grid; the suite is not
// served). It is the plain WinForms DataGridView.
namespace DevComponents.DotNetBar.Controls
{
    public class DataGridViewX : System.Windows.Forms.DataGridView
    {
    }
}
