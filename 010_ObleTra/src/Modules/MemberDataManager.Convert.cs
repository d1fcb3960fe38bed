using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class MemberDataManager
    {
        // The cloud sends a record's version as text; empty or unreadable text gives version 0.
        private static int ChangeVersionStringToInt(string version)
        {
            return version.ConvertStringToInt();
        }
    }
}
