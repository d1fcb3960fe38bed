/*
 * Holds three string values that default to empty strings rather than null.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemTransferOrderModelClass
    {
        public string itemKey = "";
        public string newOrderNo = "";
        public string bizNo = "";
    }
}
