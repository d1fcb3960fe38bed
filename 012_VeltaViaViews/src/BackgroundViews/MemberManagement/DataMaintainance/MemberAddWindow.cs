/*
 * Declares two delegate types nested in the member-add window. One carries a System.Drawing.Image
 * for a member photo. The other carries the window and a bool that marks an up or down state of a
 * rounded button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.Common;
using BelleRa;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using Newtonsoft.Json;
using FenteTia.Controls.TextBoxs;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    public partial class MemberAddWindow : WindowBase, IComponentConnector, IStyleConnector
    {
        public delegate void MemberPhotoFormDelegate(System.Drawing.Image photoImage);
        /// <summary>
        /// isUp tells the handler which of the two states applies to the window passed as form.
        /// </summary>
        public delegate void zenrarenRoundedButtonUpDownDelegate(MemberAddWindow form, bool isUp);
    };
}
