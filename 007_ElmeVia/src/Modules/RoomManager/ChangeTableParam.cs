/*
 * Holds a table change's room money and service money, plus a room-time flag.
 */
namespace ElmeVia.Modules.RoomManager
{
    public class ChangeTableParam
    {
        public decimal roomMoney;

        public decimal serviceMoney;

        /// <summary>
        /// 包厢自动转时间
        /// </summary>
        public bool b_roomTime;
    }
}
