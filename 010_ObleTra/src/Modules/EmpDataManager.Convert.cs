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
    }
}
