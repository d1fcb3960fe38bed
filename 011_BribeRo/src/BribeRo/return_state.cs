/*
 * Groups a command type, reply code and reply text into one result.
 */
namespace BribeRo
{
    public class return_state
    {
        public Config_Command_Type Config_Command;

        public return_Type Reply_Code;

        public string Reply_Info;
    }
}
