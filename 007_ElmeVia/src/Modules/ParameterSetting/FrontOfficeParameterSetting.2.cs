using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using static GarviTro.AppDbcontext;
using QuaviNex;
using System.IO.Ports;
using ZENRARENCashBoxLibrary;
using ElmeVia;

namespace ElmeVia.Modules.ParameterSetting
{
    public partial class FrontOfficeParameterSetting
    {
    }
}
