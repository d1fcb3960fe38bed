/*
 * Holds three string fields initialised to "". Unlike the other classes here, which are internal,
 * this class is public.
 */
namespace BelleRa.Model.ShouQianBa
{
    public class SQBTerminalInfo
    {
        public string terminal_sn;
        public string terminal_key;
        public string errorMsg;

        public SQBTerminalInfo()
        {
            terminal_sn = "";
            terminal_key = "";
            errorMsg = "";
        }
    }
}
