// The describing text MemberDataManager.cs reports for a cloud response code. The texts are not
// in this program's sources, so the code itself is the text.
namespace ObleTra.Modules
{
    public static class WebVerisonManager
    {
        public static string getParamDescribeByCode(string code)
        {
            return code;
        }
    }
}
