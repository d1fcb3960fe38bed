using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Effects;

using CommonFucationLib;
using ElmeVia;

using ZENRARENVipLocalDB;
using TZXDALLib.MemberManager;
using ControlComponentLib;
using TZXDBModel;
using ZENRARENInterFaceLib.MemberInterface;
using ZENRARENVipLocalDB.MemberManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;

using VeltaVia.Modules;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.Member;
using System.Data.Entity;
using ZENRARENDaoLibrary.CommonDaoLib.Component.VoiceComponent;

using System.Speech.Synthesis;
using ZenrarenDialog.ALLUserListDialog;
using ZenrarenDialog.SMSLoginDialog;
using NAudio.Wave;

using ZenrarenCardLockEngineLibrary.V69;
using ZenrarenShoeCabinetLockLibrary.FanDuSDK;
using VeltaVia.Modules.ShoeCabinetLock;
using ZenrarenSmartDoorCardLockLibrary;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.SmartDoorCardLock;
using ZenrarenSmartCabinetLockLibrary;
using VeltaVia.Modules.ZenrarenPayManager;
using ZenrarenPayLibrary;
using ZenrarenSmartDoorLockLibrary;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// 小票的打印类型
    /// </summary>
    public enum EPrintType
    {
        /// <summary>
        /// This file imports MemberCharge and CheckoutManager, each with its own EPrintType. An
        /// unqualified EPrintType here still resolves to this declaration, because types in the
        /// enclosing namespace take precedence over using imports.
        /// </summary>
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}
