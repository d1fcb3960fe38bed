namespace ElmeVia.Models.Model.APPManagerParameter
{
    /// <summary>
    /// 带扫房间
    /// </summary>
    public class StripSweepRoomModelClass
    {
        /// <summary>
        /// 房间号
        /// </summary>
        public string roomNo;
        /// <summary>
        /// 房间名
        /// </summary>
        public string roomName;
        /// <summary>
        /// 业务号
        /// </summary>
        public string bizNo;

        /// <summary>
        /// All three text fields start empty rather than null, so readers can use them without a
        /// null check.
        /// </summary>
        public StripSweepRoomModelClass()
        {
            roomNo = "";
            roomName = "";
            bizNo = "";
        }
    }
}
