using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using QuaviNex;
using System.IO.Ports;
using ElmeVia;

namespace ElmeVia.Modules.ParameterSetting
{
    public partial class FrontOfficeParameterSetting
    {
    }
}
