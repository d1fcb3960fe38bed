/*
 * Holds a room's no and name, bizNo, and a list of MergeRoomModelClassList entries.
 */
using System.Collections.Generic;

namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class MergeRoomModelClass
    {
        public string roomNo = "";

        public string roomName = "";

        public string bizNo = "";

        /// <summary>
        /// Unlike the string fields, this list is null until assigned.
        /// </summary>
        public List<MergeRoomModelClassList> roomList;

    }
}
