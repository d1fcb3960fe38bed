// Owner-app API paths the boss uploaders post to. The cloud's own paths are not in this program's
// sources: a path is "/api/" and the lower-cased path name.
namespace QuaviNex.Common
{
    public static class PublicDataBinRetrValue
    {
        public const string api_boss_update_staff = "/api/boss_update_staff";
    }
}
