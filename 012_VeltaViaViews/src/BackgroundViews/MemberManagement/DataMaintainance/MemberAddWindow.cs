using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.Device;
using VeltaVia.Views.NotifyWindows;
using FenteTia.Functions;
using GarviTro;
using VeltaVia.Modules.SQLOperationHelper;
using GarviTro.BLL.SystemParams;
using GarviTro.BLL.TimeManagement;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.CommonData;
using GarviTro.BLL.Timer;
using VeltaVia.Modules.Devices.DeviceManagementV2;
using VeltaVia.Modules.Devices.DeviceV2.Settings;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.Actions;
using QuaviNex.Configuration;
using VeltaVia.Modules.Common;
using GarviTro.BLL.CardManagement;
using BelleRa;
using GarviTro.BLL.Device.FaceImpl;
using BribeRo.Device;
using BribeRo.Enums;
using BelleRa.Enums;
using VeltaVia.BusinessFunctions.DevelopmentFunctions.TALVOTIX.Models;
using VeltaVia.BusinessFunctions.PaymentProcess;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using VeltaVia.BusinessFunctions.DevelopmentFunctions.ZentaNia.Models;
using Newtonsoft.Json;
using FenteTia.Controls.TextBoxs;
using System.Windows.Markup;
using CalneZa.UI.Controls.Buttons;
using CalneZa.UI.Controls;
using CalneZa.UI.Controls.Labels;
using CalneZa.UI.Controls.ComboBoxes;
using CalneZa.UI.Controls.Grids;
using CalneZa.UI.Controls.Tips;
using CalneZa.UI.Controls.Texts;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    public partial class MemberAddWindow : WindowBase, IComponentConnector, IStyleConnector
    {
        public delegate void MemberPhotoFormDelegate(System.Drawing.Image photoImage);
        public delegate void zenrarenRoundedButtonUpDownDelegate(MemberAddWindow form, bool isUp);
    };
}
