/*
 * Holds an old employee number plus a nested object of new string values.
 */
namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public class AppHuanEmpParam
    {
        public string oldEmpNo;
        public AppHuanEmpNewInfoParam newInfo;
    }
    public class AppHuanEmpNewInfoParam {
        public string clockType;
        public string empMale;
        public string empNo;
    }
}
