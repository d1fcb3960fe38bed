/*
 * Entry type for MergeRoomModelClass.roomList, holding a no string and a name string.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class MergeRoomModelClassList
    {
        public string no = "";

        public string name = "";


    }
}
