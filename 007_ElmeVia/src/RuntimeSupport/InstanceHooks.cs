// Per-instance hooks of the obfuscation runtime, called from the constructors of the classes
// below. There is nothing to attach, so each hook returns at once.
namespace RuntimeSupport
{
    internal partial class RuntimeInitializer
    {
        internal static void lDJa9CasQg9R9wGsJKdl(object instance)
        {
        }
    }
}

namespace TokenResolution
{
    internal partial class ModuleTokenResolver
    {
        internal static void mfM6XtasZ8SEq9XfgNkT(object instance)
        {
        }
    }
}

namespace VeltaVia.Models.Model
{
    public partial class ClientVersionModel
    {
        internal static void v53Uaq8pOI3dm5EnxN(object instance)
        {
        }
    }
}
