// Names APIBatchUploadData.3.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.BatchUploadManager
{
    public static class LXConfig
    {
        public const string DEFAULT_DATA_MEMBER_ZENRAREN = "DEFAULT_DATA_MEMBER_ZENRAREN";
    }
}
