/*
 * Carries the past and current roomNo and roomName, plus rule and bizNo, all defaulting to empty
 * strings rather than null.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ChangeRoomModelClass
    {
        public string pastRoomNo = "";

        public string pastRoomName = "";

        public string roomNo = "";

        public string roomName = "";

        public string rule = "";

        public string bizNo = "";
    }
}
