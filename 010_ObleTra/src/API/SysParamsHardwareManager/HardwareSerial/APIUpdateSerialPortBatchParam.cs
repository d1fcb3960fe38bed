/*
 * Two plain holders of public string fields, with no logic between them. Each constructor sets
 * every field to an empty string so that none starts as null. One carries a key, site and version;
 * the other also adds id, paramValue, optName and optAccountId.
 */
namespace ObleTra.API.SysParamsHardwareManager.HardwareSerial
{
    public class UpdateDeviceParams
    {
        public string paramKey;
        public string site;

        public string version;

        public UpdateDeviceParams()
        {
            paramKey = "";
            site = "";
            version = "";
        }

    }

    public class SerialPortBatchParam
    {
        public string id;

        public string paramKey;

        public string paramValue;
        public string optName;
        public string optAccountId;
        public string version;
        public string site;

        public SerialPortBatchParam()
        {
            id = "";
            paramKey = "";
            paramValue = "";
            optName = "";
            optAccountId = "";
            version = "";
            site = "";
        }
    }
}
