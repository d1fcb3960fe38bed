using System.Windows;
using System.Data.SqlClient;
using System.Data.Entity;

using GarviTro;
using QuaviNex;
using ObleTra;
using System.Drawing.Printing;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
    }
}
