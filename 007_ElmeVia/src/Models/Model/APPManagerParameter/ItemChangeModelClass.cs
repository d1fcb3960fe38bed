/*
 * Holds itemKey, itemNo and bizNo, each an empty string until set.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemChangeModelClass
    {
        public string itemKey = "";

        public string itemNo = "";

        public string bizNo = "";
    }
}
