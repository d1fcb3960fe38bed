/*
 * Declares a class whose constructors and Initialize method have empty bodies and are kept from
 * inlining, so calling Initialize only triggers the class's static initialization.
 */
using System.Runtime.CompilerServices;

namespace RuntimeSupport;

internal class RuntimeInitializer
{
    private static bool initialized;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RuntimeInitializer()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static RuntimeInitializer()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void Initialize()
    {
    }
}
