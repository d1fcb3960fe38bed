/*
 * Turns integer metadata tokens into runtime type and field handles by resolving each token
 * against one module handle. That handle belongs to the first module of this class's own assembly.
 */
namespace GarviTro.ConcealAssist
{
	using System;
	using System.Runtime.CompilerServices;
	
	
	internal class MetadataTokenHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle GetTypeHandle(int token)
		{
			return MetadataTokenHelper.MainModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle GetFieldHandle(int token)
		{
			return MetadataTokenHelper.MainModuleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetadataTokenHelper()
		{
		}

		/// <summary>
		/// Computed once when the type initializes and shared by both lookups; index 0 picks the
		/// first module.
		/// </summary>
		internal static ModuleHandle MainModuleHandle = typeof(MetadataTokenHelper).Assembly.GetModules()[0].ModuleHandle;
	}
}
