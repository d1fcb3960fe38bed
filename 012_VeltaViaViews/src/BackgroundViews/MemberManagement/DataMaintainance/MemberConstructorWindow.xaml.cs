/*
 * Sets the mode a member window runs in: adding a member, editing a member, making a card or
 * issuing one, valued 0 to 3.
 */
using System.Windows;
using System.Windows.Controls;

using VeltaVia.Modules.SmartDoorCardLock;
using VeltaVia.Modules.SmartCabinetLock;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 会员的操作模式
    /// </summary>
    public enum EMemberOperate
    {
        AddMember = 0,      //新增会员
        EditorMember = 1,   //编辑会员
        MakeCard = 2,       //制作卡
        SendCard = 3        //发卡
    }
}
