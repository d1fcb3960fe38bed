/*
 * Holds two string values, each starting as an empty string.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemRefundModelClass
    {
        public string itemKey = "";

        public string bizNo = "";
    }
}
