namespace GarviTro.Resource
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
	internal class Resource
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (Resource.resourceMan == null)
				{
					Resource.resourceMan = new ResourceManager("GarviTro.Resource.Resource", typeof(Resource).Assembly);
				}
				return Resource.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Resource.resourceCulture = value;
			}
		}

		internal static string background_authority
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("background_authority", Resource.resourceCulture);
			}
		}

		internal static string DemoDataScript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("DemoDataScript", Resource.resourceCulture);
			}
		}

		internal static string DemoDataScript_KF
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("DemoDataScript_KF", Resource.resourceCulture);
			}
		}

		internal static string DemoDataScript_TQT
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("DemoDataScript_TQT", Resource.resourceCulture);
			}
		}

		internal static string DemoDataScript_XY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("DemoDataScript_XY", Resource.resourceCulture);
			}
		}

		internal static string DemoDataScript_ZY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("DemoDataScript_ZY", Resource.resourceCulture);
			}
		}

		internal static string front_authority
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("front_authority", Resource.resourceCulture);
			}
		}

		internal static string MySqlScript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("MySqlScript", Resource.resourceCulture);
			}
		}

		internal static string String
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("String", Resource.resourceCulture);
			}
		}

		internal static string UpdataScript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Resource.ResourceManager.GetString("UpdataScript", Resource.resourceCulture);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resource()
		{
		}
	}
}
