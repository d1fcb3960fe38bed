/*
 * Code-behind for a WPF Page that does nothing beyond loading its XAML layout.
 */
namespace VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrintView
{
    /// <summary>
    /// MemberRechargePackage_58.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRechargePackage_58 : System.Windows.Controls.Page
    {
        public MemberRechargePackage_58()
        {
            // This builds the element tree declared in the markup.
            InitializeComponent();
        }
    }
}
