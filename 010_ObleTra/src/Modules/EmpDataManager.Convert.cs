using System;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        // An attendance time the cloud leaves unset is stored as no time.
        private static DateTime? MakeDateTimeNull()
        {
            return null;
        }

        // A date the cloud sends as text; text that is no date is stored as no time.
        private static DateTime? MakeDateTimeNullForDB(string value)
        {
            DateTime result;
            return DateTime.TryParse(value, out result) ? result : (DateTime?)null;
        }
    }
}
