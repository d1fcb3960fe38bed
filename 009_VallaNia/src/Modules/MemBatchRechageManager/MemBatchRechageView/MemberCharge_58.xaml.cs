/*
 * A WPF page whose constructor only builds the controls declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;

namespace VallaNia.Modules.MemBatchRechageManager.MemBatchRechageView
{
    /// <summary>
    /// MemberCharge_58.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCharge_58 : Page
    {
        public MemberCharge_58()
        {
            // Loads the XAML; named elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
