/*
 * Carries five values together as a plain holder: a room record, a shop registration record, a
 * decimal amount, an integer index and a hand number string; each property only reads or writes
 * its own field, with no checks or shared state.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GarviTro;

namespace VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrint
{
	public class OpenTableDepositPrintParam
	{
		/// <summary>
		/// Hidden from the debugger's variable view, so the properties show instead of their
		/// fields.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private base_room_Info roomModel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private sys_shop_reg_info shopInfo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private decimal inputValueField;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int selectedIndexField;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string handNoField;

		public base_room_Info m_roomModel
		{
			// NoInlining keeps each accessor a real call the JIT will not inline.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return roomModel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				roomModel = value;
			}
		}

		public sys_shop_reg_info shop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return shopInfo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				shopInfo = value;
			}
		}

		/// <summary>
		/// Stored as given; zero or negative amounts are not rejected.
		/// </summary>
		public decimal inputValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return inputValueField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				inputValueField = value;
			}
		}

		/// <summary>
		/// Defaults to 0 until set, and is not checked against any list bounds.
		/// </summary>
		public int selectedIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return selectedIndexField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				selectedIndexField = value;
			}
		}

		/// <summary>
		/// Null until assigned.
		/// </summary>
		public string handNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return handNoField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				handNoField = value;
			}
		}
	}
}
