/*
 * Four string fields, retainHand included, each starting as an empty string.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class HandTransferAccountsModelClass
    {
        public string pastHandNo = "";

        public string handNo = "";

        public string retainHand = "";

        public string bizNo = "";
    }
}
