// Decoder of the hidden strings that ShiftManager.RoomLadderAndWaiveInfo and ShiftManager.GoodsItems call by number. The hidden
// text is not part of this program's sources: this body decodes nothing and gives an empty string
// for every number.
namespace vJiGl01UUJfXfNWas3
{
    internal static class DyyVDbaRvM1YfIq9il
    {
        internal static string KX0HrYNeb(int id)
        {
            return string.Empty;
        }
    }
}
