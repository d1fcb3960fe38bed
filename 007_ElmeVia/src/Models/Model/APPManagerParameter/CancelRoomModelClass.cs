/*
 * Holds three string fields, each starting empty rather than null.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class CancelRoomModelClass
    {
        public string roomNo = "";

        public string roomName = "";

        public string bizNo = "";
    }
}
