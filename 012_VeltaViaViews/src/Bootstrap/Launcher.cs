/*
 * Provides a static Configure method taking a name, ManagerType and argument.
 */
using VeltaVia.Modules;

namespace Bootstrap
{
	internal class Launcher
	{
		public static void Configure(string name, ManagerType managerType, string argument)
		{
		}
	}
}
