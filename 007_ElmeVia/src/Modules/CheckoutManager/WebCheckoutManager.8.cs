using Domain.Model;
using Domain.Model.CheckOut;
using QuaviNex.Common;
using QuaviNex.Database.SQLConfig;
using QuaviNex.Websocket.DadaskTaxi;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.SapClient;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.User;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BathCenterLineUpManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BookFoodOrderManagement;
using GarviTro.BLL.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.HandwareControlManagement;
using GarviTro.BLL.OpenRoomSequenceManagement;
using GarviTro.BLL.PackageManagement;
using GarviTro.BLL.ReportFormsManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.Common.Tools;
using GarviTro.Dal;
using QuaviNex.Driver.CashFactory;
using ElmeVia.Modules.SapClient.ScClientData;
using static GarviTro.Common.EnumData;
using System.Windows;
using ElmeVia.Tools;
using System.Windows.Interop;
using System.Printing;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
    }
}
