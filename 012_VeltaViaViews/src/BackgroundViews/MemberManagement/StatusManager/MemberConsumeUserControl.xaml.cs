/*
 * Gives this namespace its own receipt print type, matching the imported MemberCharge enum member
 * for member.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Effects;

using ElmeVia;

using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;

using VeltaVia.Modules;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Modules.CheckoutManager;
using System.Data.Entity;

using System.Speech.Synthesis;
using NAudio.Wave;

using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.SmartDoorCardLock;
using VeltaVia.Modules.ZenrarenPayManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// 小票的打印类型
    /// </summary>
    public enum EPrintType
    {
        /// <summary>
        /// Code in this namespace that names EPrintType gets this enum, because C# looks in the
        /// enclosing namespace before it looks at types brought in by using directives.
        /// </summary>
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}
