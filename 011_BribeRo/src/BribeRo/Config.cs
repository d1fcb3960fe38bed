/*
 * Holds configuration values in plain fields behind get/set properties: two strings, several Group
 * arrays, a string array and two lists of MainGroup entries. Each accessor only reads or writes
 * its backing field, so the values are whatever gets assigned through the properties after
 * construction. The constructor runs the static InitializeConfig step first and then passes the
 * new instance to InitializeInstance, in that order.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Bootstrap;

namespace BribeRo
{
	public partial class Config
	{
		private string welcome;

		private string proposal;

		/// <summary>
		/// Getters return the stored array itself, not a copy, so changing an element through the
		/// returned array changes this Config's data.
		/// </summary>
		private Group[] freeShangPin;

		private Group[] jishiType;

		private string[] jishiLevel;

		private Group[] service;

		private Group[] roomType;

		private Group[] roomName;

		/// <summary>
		/// Unlike MainGroup.SubGroups, neither this list nor shangPins is created by the
		/// constructor here, so both stay null until assigned.
		/// </summary>
		private List<MainGroup> moshis;

		private List<MainGroup> shangPins;

		public string IF8DlWelcom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return welcome;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				welcome = value;
			}
		}

		public string IF8DlPoposal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return proposal;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				proposal = value;
			}
		}

		public Group[] IF8DlFreeShangPin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return freeShangPin;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				freeShangPin = value;
			}
		}

		public Group[] IF8DlJishiType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jishiType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jishiType = value;
			}
		}

		public string[] IF8DlJishiLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jishiLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jishiLevel = value;
			}
		}

		public Group[] IF8DlService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return service;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				service = value;
			}
		}

		public Group[] IF8DlRoomType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return roomType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				roomType = value;
			}
		}

		public Group[] IF8DlRoomName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return roomName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				roomName = value;
			}
		}

		public List<MainGroup> IF8DlMoshis
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return moshis;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				moshis = value;
			}
		}

		public List<MainGroup> IF8DlShangPins
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return shangPins;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				shangPins = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Config()
		{
			// InitializeConfig runs on every construction, not once per type, and always before
			// InitializeInstance receives this object.
			InitializeConfig();
			InitializeInstance(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeConfig()
		{
			StartupHelper.Warmup();
		}
	}
}
