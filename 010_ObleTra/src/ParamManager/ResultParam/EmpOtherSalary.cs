/*
 * Carries one employee's other-salary amount for a year, every value a string.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class EmpOtherSalary
    {
        public string webId;
        public string year;
        public string empNo;
        public string money;
        public string version;
    }
}
