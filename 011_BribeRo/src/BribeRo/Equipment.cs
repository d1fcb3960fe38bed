/*
 * Describes one device entry: a name, a number, an address string, two ports, a type code and a
 * last update timestamp, each kept in a field behind a plain get/set property. The constructor
 * runs the static InitializeEquipment step, passes the instance to InitializeInstance, and only
 * then sets both ports to 8900.
 */
using System;
using System.Runtime.CompilerServices;
using Bootstrap;

namespace BribeRo
{
	public partial class Equipment
	{
		private string equipmentName;

		private int equipmentNumber;

		private string equipmentIP;

		private uint equipmentPort;

		private uint serverPort;

		private uint equipmentType;

		/// <summary>
		/// No constructor step here assigns this, so unless it is set elsewhere it holds
		/// default(DateTime), which is DateTime.MinValue.
		/// </summary>
		private DateTime lastRevUpdateTime;

		public string m_nEquName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return equipmentName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				equipmentName = value;
			}
		}

		public int EquipmentNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return equipmentNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				equipmentNumber = value;
			}
		}

		public string m_strEquIP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return equipmentIP;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				equipmentIP = value;
			}
		}

		public uint m_nEquPort
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return equipmentPort;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				equipmentPort = value;
			}
		}

		public uint m_nServerPort
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return serverPort;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				serverPort = value;
			}
		}

		public uint m_nEquType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return equipmentType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				equipmentType = value;
			}
		}

		public DateTime m_dLastRevUpdateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lastRevUpdateTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lastRevUpdateTime = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Equipment()
		{
			InitializeEquipment();
			InitializeInstance(this);
			// These assignments come after InitializeInstance, so a new Equipment ends with both
			// ports at 8900 whatever that call left in them; callers change them through the
			// setters afterwards.
			m_nEquPort = 8900u;
			m_nServerPort = 8900u;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeEquipment()
		{
			StartupHelper.Warmup();
		}
	}
}
