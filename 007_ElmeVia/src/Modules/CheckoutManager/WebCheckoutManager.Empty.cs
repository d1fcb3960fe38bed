using QuaviNex.Common;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BathCenterLineUpManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using System.Windows;
using System.Windows.Interop;
using System.Printing;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
    }
}
