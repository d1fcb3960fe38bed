/*
 * Resolves metadata tokens to runtime type and field handles, both through one module handle taken
 * from this assembly's first module when the class is initialized.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MetadataTokens;

internal class TokenResolver
{
	/// <summary>
	/// Metadata tokens are scoped to one module, so tokens passed in must come from this module.
	/// </summary>
	internal static ModuleHandle moduleHandle = typeof(TokenResolver).Assembly.GetModules()[0].ModuleHandle;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TokenResolver()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static RuntimeTypeHandle ResolveTypeHandle(int token)
	{
		return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static RuntimeFieldHandle ResolveFieldHandle(int token)
	{
		return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
	}
}
