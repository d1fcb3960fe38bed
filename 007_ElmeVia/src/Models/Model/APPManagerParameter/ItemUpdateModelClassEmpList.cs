/*
 * Each entry of ItemUpdateModelClass.empList is a no and name pair, both empty by default.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemUpdateModelClassEmpList
    {
        public string no = "";
        public string name = "";
    }
}
