/*
 * Declares an internal class whose static Initialize method and static constructor have empty
 * bodies, and whose instance constructor passes the new object to lDJa9CasQg9R9wGsJKdl.
 */
using System.Runtime.CompilerServices;

namespace RuntimeSupport
{
	internal partial class RuntimeInitializer
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeInitializer()
		{
			lDJa9CasQg9R9wGsJKdl(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static RuntimeInitializer()
		{
		}
	}
}
