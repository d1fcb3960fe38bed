/*
 * Holds five string fields, each an empty string until assigned, with no validation or behaviour.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class MaintenanceRoomModelClass
    {
        public string roomNo = "";

        public string roomName = "";

        public string mark = "";

        public string type = "";

        public string bizNo = "";
    }
}
