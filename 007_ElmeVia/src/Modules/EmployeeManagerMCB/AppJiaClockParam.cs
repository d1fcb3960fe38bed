/*
 * Holds four public string fields; even clockNum is text, not a number.
 */
namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public class AppJiaClockParam
    {
        public string empNo;
        public string serviceNo;
        public string clockNum;
        public string yxyNo;
    }
}
