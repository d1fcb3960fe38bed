// Names APIUpdateTableStatusManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.BossUploadManager
{
    public static class GameConfigKeys
    {
        public const string AttrName = "AttrName";
        public const string Pk = "Pk";
    }
}
