/*
 * An ID and name pair that also owns a list of SubGroup entries, each kept in a field behind a
 * plain get/set property. Construction runs InitializeMainGroup, then InitializeInstance, then
 * creates the empty list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Bootstrap;

namespace BribeRo
{
	public partial class MainGroup
	{
		private string id;

		private string name;

		private List<SubGroup> subGroups;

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

		public List<SubGroup> SubGroups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return subGroups;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				subGroups = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MainGroup()
		{
			InitializeMainGroup();
			InitializeInstance(this);
			// Set last, so a new MainGroup starts with an empty, non-null list that replaces
			// anything assigned earlier; the setter can still store null later.
			SubGroups = new List<SubGroup>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeMainGroup()
		{
			StartupHelper.Warmup();
		}
	}
}
