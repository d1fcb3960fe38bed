using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace QuaviNex.Runtime
{
	internal class DelegateProxyLoader
	{
		internal delegate void ObjectCallback(object o);

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeDelegates(int typeToken)
		{
			// Each public field of the resolved type receives a delegate to the method found from
			// that field's token plus the offset.
			Type delegateType = ManifestModule.ResolveType(33554432 + typeToken);
			FieldInfo[] fields = delegateType.GetFields();
			foreach (FieldInfo field in fields)
			{
				MethodInfo method = (MethodInfo)ManifestModule.ResolveMethod(field.MetadataToken + 100663296);
				field.SetValue(null, Delegate.CreateDelegate(delegateType, method));
			}
		}

		internal static Module ManifestModule = typeof(DelegateProxyLoader).Assembly.ManifestModule;
	}
}
