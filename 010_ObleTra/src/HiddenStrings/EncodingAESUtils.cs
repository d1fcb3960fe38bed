// Decoder of the hidden strings that APIBatchUploadData.MemberPayloadAndBasicTables calls by number (JSON keys). The hidden
// text is not part of this program's sources: this body decodes nothing and gives the number
// itself as text, so keys built from different numbers stay distinct.
namespace ZenrarenCommonV2_DLL.Utils
{
    internal static class EncodingAESUtils
    {
        internal static string MTDecrypt(int id)
        {
            return id.ToString();
        }
    }
}
