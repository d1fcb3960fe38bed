/*
 * Declares an empty internal class with no members, so its instances hold no data.
 */
namespace BelleRa.Model.LiMaFu
{
    class LMFPayRefundQueryReturnInfo
    {
    }
}
