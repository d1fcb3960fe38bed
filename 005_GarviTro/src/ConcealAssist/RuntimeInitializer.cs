/*
 * The static constructor sets the initialized flag to false, and Initialize has an empty body, so
 * calling Initialize only ensures that type initialization has run.
 */
namespace GarviTro.ConcealAssist
{
	using System.Runtime.CompilerServices;
	
	
	internal class RuntimeInitializer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeInitializer()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static RuntimeInitializer()
		{
			RuntimeInitializer.initialized = false;
		}
		
		static bool initialized;
	}
}
