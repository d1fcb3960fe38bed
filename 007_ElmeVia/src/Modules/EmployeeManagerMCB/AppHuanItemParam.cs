/*
 * Carries two strings, empNo and serverNo, as public fields without logic.
 */
namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public class AppHuanItemParam
    {
        public string empNo;
        public string serverNo;
    }
}
