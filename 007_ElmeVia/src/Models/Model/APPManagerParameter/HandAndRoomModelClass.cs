/*
 * Groups handNo, handName, roomNo, roomName and bizNo as strings that start empty, not null.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class HandAndRoomModelClass
    {
        public string handNo = "";

        public string handName = "";

        public string roomNo = "";

        public string roomName = "";

        public string bizNo = "";
    }
}
