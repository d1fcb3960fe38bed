/*
 * A WPF page whose constructor only builds the controls declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;

namespace VallaNia.Modules.MemBatchRechageManager.MemBatchRechageView
{
    /// <summary>
    /// MemberCharge_80.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCharge_80 : Page
    {
        public MemberCharge_80()
        {
            // Loads the XAML; named elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
