/*
 * A window derived from WindowBase whose code-behind only loads its XAML layout, adding no logic
 * or state of its own.
 */
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using BribeRo;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.Handwindow
{
    /// <summary>
    /// HandToSettleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandToSettleWindow : WindowBase
    {
        public HandToSettleWindow()
        {
            InitializeComponent();
        }
    }
}
