// API paths of the cloud's hardware notifications (ccode and scode filled in) and member
// registration. The cloud's own paths are not in this program's sources: a path is "/api/" and the
// lower-cased path name.
namespace ObleTra.Common
{
    public static class URLProperty
    {
        public const string URL_UPDATE_DHARDWAREONLINE_HARDWARENOTIFICATION_SAVECONFIG = "/api/update_dhardwareonline_hardwarenotification_saveconfig/{0}/{1}";
        public const string URL_UPDATE_DHARDWAREONLINE_HARDWARENOTIFICATION_SAVESETTING = "/api/update_dhardwareonline_hardwarenotification_savesetting/{0}/{1}";
    }

    public static class Cons_HttpActionName
    {
        public const string MEM_REGISTERED = "/api/mem_registered";
    }
}
