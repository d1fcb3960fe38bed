/*
 * Pairs pastHandNo with handNo and bizNo; fields left unset stay empty strings.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ChangeHandModelClass
    {
        public string pastHandNo = "";

        public string handNo = "";

        public string bizNo = "";
    }
}
