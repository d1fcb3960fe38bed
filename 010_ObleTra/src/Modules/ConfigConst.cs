// Names RoomDataManager.TimeRules.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.Modules
{
    public static class ConfigConst
    {
        public const string DEFAULT = "DEFAULT";
        public const string MODULE_NAME = "MODULE_NAME";
    }
}
