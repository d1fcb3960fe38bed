/*
 * Carries four public string fields, ccode, no, placeNo and scode, without logic.
 */
namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public class AppOrderInfoParam
    {
        public string ccode;
        public string no;
        public string placeNo;
        public string scode;
    }
}
