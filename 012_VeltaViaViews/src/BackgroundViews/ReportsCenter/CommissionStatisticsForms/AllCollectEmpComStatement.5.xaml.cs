using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class AllCollectEmpComStatement : WindowBase
    {
    }
}
