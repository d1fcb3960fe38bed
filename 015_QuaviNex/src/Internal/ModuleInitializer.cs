/*
 * Initialize, the instance constructor and the static constructor all have empty bodies, so
 * calling Initialize only triggers the type's static initialization and otherwise has no effect.
 */
namespace QuaviNex.Internal {
    
    internal class ModuleInitializer {
        
        private static bool initialized;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ModuleInitializer() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ModuleInitializer() {
        }
    }
}
