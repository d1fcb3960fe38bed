/*
 * Holds the inputs for a goods-type print: an order number string, a list of prestore bill items
 * and an isXFRZ flag, each behind a plain get/set property whose backing field is hidden from the
 * debugger.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GarviTro;

namespace VallaNia.Modules.GoodTypePrintManager.GoodTypePrint;

public partial class GoodTypePrintParam
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _ddno;

	/// <summary>
	/// No list is created here, so this stays null until a caller assigns one.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<bill_prestore_item> _prestoreItemList;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _isXFRZ;

	public string ddno
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _ddno;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_ddno = value;
		}
	}

	public List<bill_prestore_item> prestoreItemList
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _prestoreItemList;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_prestoreItemList = value;
		}
	}

	public bool isXFRZ
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _isXFRZ;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_isXFRZ = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GoodTypePrintParam()
	{
		_isXFRZ = false;
		// Runs last, so it receives the instance with isXFRZ already false.
		InitializeBase(this);
	}
}
