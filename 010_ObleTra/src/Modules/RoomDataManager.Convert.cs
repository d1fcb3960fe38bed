using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class RoomDataManager
    {
        // Numbers of the cloud's time-rule JSON arrive as text; empty or unreadable text gives 0.
        private static int toInt(string value)
        {
            return value.ConvertStringToInt();
        }

        private static decimal toDecimal(string value)
        {
            return value.ConvertStringToDecimal();
        }
    }
}
