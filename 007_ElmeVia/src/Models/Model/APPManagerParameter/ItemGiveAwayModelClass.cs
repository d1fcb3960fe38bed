/*
 * Holds itemKey, bizNo and type; type is free text and starts empty.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemGiveAwayModelClass
    {
        public string itemKey = "";

        public string bizNo = "";

        public string type = "";
    }
}
