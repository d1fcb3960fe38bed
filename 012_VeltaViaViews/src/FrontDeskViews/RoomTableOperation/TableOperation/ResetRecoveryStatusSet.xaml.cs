/*
 * Says which room setting an edit changes: opening time, timing rule or employee start time.
 */
using System.Windows;
using System.Windows.Controls;



namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    public enum UpdateRoomInfo
    {
        UpdateRoomOpenTime = 0, //修改开台时间
        UpdateRoomTimeRule = 1, //修改计时规则
        UpdateEmpStartTime = 2 //修改上班时间
    }
}
