// Start-up hooks of the string-hiding runtime that APIAppTurnTable's constructor calls. That
// runtime is not part of this program's sources: these bodies do nothing.
namespace COlA4ldex7LI11d3iwN
{
    internal static class d1EMPTdUooodyWM1HMV
    {
        internal static void FytNRPszOceSD()
        {
        }
    }
}

namespace ObleTra.API.APPManager
{
    public partial class APIAppTurnTable
    {
        private static void DmTTIfNgngxYF6Hy1y5D(object instance)
        {
        }
    }
}

// Type-token lookup of the same runtime that APIUpdateDuty calls for its log type. The tokens
// are not part of this program's sources: this body resolves nothing and gives the handle of
// object.
namespace e35O2MdyeL6QqNQD5cc
{
    internal static class P0eJV5dThiRLnm7HOfB
    {
        internal static System.RuntimeTypeHandle ehbNRPEBjljXN(int token)
        {
            return typeof(object).TypeHandle;
        }
    }
}
