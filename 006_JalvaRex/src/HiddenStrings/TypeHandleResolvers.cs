// Type lookups by metadata token left by the obfuscator (BossDataUploader, APIUpdateOrder use them
// for the type a log line is written under): the token is resolved against this assembly's module.
namespace TypeHandleHelper
{
    internal static class TypeHandleResolver
    {
        internal static System.RuntimeTypeHandle OhdQPhA0nxHOw(int token)
        {
            return typeof(TypeHandleResolver).Module.ModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }
    }
}

namespace jdbEb0dJZP5PxDbkW0
{
    internal static class Jpa88R5wZQgUXQWDEc
    {
        internal static System.RuntimeTypeHandle XLpgix32Pg9Za(int token)
        {
            return typeof(Jpa88R5wZQgUXQWDEc).Module.ModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }
    }
}
