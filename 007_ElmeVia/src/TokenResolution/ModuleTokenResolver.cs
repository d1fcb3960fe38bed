/*
 * Turns metadata tokens into runtime type and field handles for a module of the assembly that
 * holds this class. The static constructor finds that module once, through the small wrapper
 * methods below, and stores its handle in moduleHandle. ResolveTypeHandle and ResolveFieldHandle
 * then read that shared field on each call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace TokenResolution
{
	internal partial class ModuleTokenResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return ModuleTokenResolver.moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			return ModuleTokenResolver.moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModuleTokenResolver()
		{
			mfM6XtasZ8SEq9XfgNkT(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ModuleTokenResolver()
		{
			// Takes the first module that GetModules returns for this class's own assembly and
			// keeps only its ModuleHandle.
			ModuleTokenResolver.moduleHandle = ModuleTokenResolver.GetModuleHandle(((object[])ModuleTokenResolver.GetAssemblyModules(ModuleTokenResolver.GetTypeFromHandle(typeof(ModuleTokenResolver).TypeHandle).Assembly))[0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle e)
		{
			return Type.GetTypeFromHandle(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyModules(object e)
		{
			return ((Assembly)e).GetModules();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ModuleHandle GetModuleHandle(object e)
		{
			return ((Module)e).ModuleHandle;
		}

		/// <summary>
		/// Set once by the static constructor, which the runtime runs before either Resolve method
		/// can read this field.
		/// </summary>
		internal static ModuleHandle moduleHandle;
	}
}
