/*
 * A plain ID and name pair stored in two string fields behind get/set properties; the constructor
 * runs the static InitializeGroup step and then hands the instance to InitializeInstance.
 */
using System.Runtime.CompilerServices;
using Bootstrap;

namespace BribeRo
{
	public partial class Group
	{
		/// <summary>
		/// Nothing in this class assigns these fields, so they read null until set.
		/// </summary>
		private string id;

		private string name;

		public string ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return id;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				id = value;
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				name = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Group()
		{
			InitializeGroup();
			InitializeInstance(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeGroup()
		{
			StartupHelper.Warmup();
		}
	}
}
