/*
 * Describes one room with its business number and the clock entries listed under it, each entry
 * holding a number and a name.
 */
using System.Collections.Generic;

namespace ElmeVia.Models.Model.APPManagerParameter
{
    /// <summary>
    /// 服务员对应的房间和点钟列表
    /// </summary>
    public class RoomAndHandModelClass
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
        /// 点钟列表
        /// </summary>
        public List<RoomAndHandModelClassList> handList;

        /// <summary>
        /// Strings start empty rather than null, but handList stays null until a caller assigns it.
        /// </summary>
        public RoomAndHandModelClass()
        {
            roomNo = "";
            roomName = "";
            bizNo = "";
        }
    }

    public class RoomAndHandModelClassList
    {
        public string no;
        public string name;

        /// <summary>
        /// Both fields of an entry start empty rather than null.
        /// </summary>
        public RoomAndHandModelClassList()
        {
            no = "";
            name = "";
        }
    }

}
