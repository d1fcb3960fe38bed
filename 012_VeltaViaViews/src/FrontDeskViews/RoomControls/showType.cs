/*
 * Picks what a room control displays, from items (0) to rooms (3).
 */
namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// 0,项目类型1,计时类型2,包钟器类型3,包厢桌台类型
    /// </summary>
    public enum showType
    {
        itemType = 0,
        timeType = 1,
        bzqType = 2,
        roomType = 3
    }
}
