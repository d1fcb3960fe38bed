/*
 * Targets one itemKey with empNo and empType under bizNo; all four strings start empty.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemChangeEmpModelClass
    {
        public string itemKey = "";

        public string empNo = "";

        public string empType = "";

        public string bizNo = "";
    }
}
