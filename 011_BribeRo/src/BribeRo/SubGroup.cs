/*
 * Same shape as Group: an ID and name in string fields behind plain get/set properties, set up by
 * InitializeSubGroup and then InitializeInstance when constructed.
 */
using Bootstrap;
using System.Runtime.CompilerServices;

namespace BribeRo
{
	public partial class SubGroup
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
		public SubGroup()
		{
			InitializeSubGroup();
			InitializeInstance(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeSubGroup()
		{
			StartupHelper.Warmup();
		}
	}
}
