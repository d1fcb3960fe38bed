/*
 * Entry type for OpenHandModelClass.handList, pairing handNo with handName.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class OpenHandModelClassDataHandList
    {
        public string handNo = "";

        public string handName = "";
    }
}
