/*
 * Carries a session id and start and end times as strings; the constructor sets each to an empty
 * string, never null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvaRex.API.BussinessTime
{
    public class BusinessTimeParam
    {
        public string sessionId;
        public string startTime;
        public string endTime;

        public BusinessTimeParam()
        {
            sessionId = "";
            startTime = "";
            endTime = "";
        }
    }
}
