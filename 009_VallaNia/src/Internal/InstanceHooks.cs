// Per-instance hook of the obfuscation runtime, called from the constructors of the classes
// below. There is nothing to attach, so each hook returns at once.
namespace VallaNia.Internal
{
    internal partial class RuntimeInitializer
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace VallaNia.Internal.Metadata
{
    internal partial class MetadataTokenResolver
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace VallaNia.Modules.GoodTypePrintManager.GoodTypePrint
{
    public partial class GoodTypePrintParam
    {
        internal static void InitializeBase(object instance)
        {
        }
    }
}
