/*
 * Holds an employee number, a type and a time, all as strings.
 */
namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public class AppMsgContent {
        public string empNo;
        public string type;
        public string time;
    }
}
