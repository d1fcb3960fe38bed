/*
 * Resolves metadata tokens into runtime type and field handles. The lookup uses one module handle,
 * cached in a static field by the static constructor. That handle comes from the first module of
 * the assembly that declares MetadataTokenResolver. RuntimeInitializer's instance constructor
 * passes itself to InitializeInstance, and its other members have empty bodies. The file also
 * declares the enums that the models use for print formats, print sources, commodity status and
 * checkout kinds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Diagnostics;

namespace VallaNia.Internal
{
	internal partial class RuntimeInitializer
	{
		/// <summary>
		/// The body is empty, and NoInlining keeps each call to it a real call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static void Initialize()
		{
		}
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public RuntimeInitializer() => InitializeInstance(this);

		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		static RuntimeInitializer()
		{
		}

		private static bool initialized;
	}
}
namespace VallaNia.Internal.Metadata
{
	internal partial class MetadataTokenResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			// The token is looked up only in CurrentModuleHandle, so it must come from that
			// module's metadata.
			return CurrentModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        internal static RuntimeFieldHandle ResolveFieldHandle(int token)
        {
            return CurrentModuleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public MetadataTokenResolver() => InitializeInstance(this);
		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		static MetadataTokenResolver()
		{
            // The runtime runs this before any static member is first used, so CurrentModuleHandle
            // is set before either Resolve method reads it. Index 0 takes the first entry of the
            // array that Assembly.GetModules returns.
            CurrentModuleHandle = GetModuleHandle(((object[])GetAssemblyModules(GetTypeFromHandle(typeof(MetadataTokenResolver).TypeHandle).Assembly))[0]);
		}


		/// <summary>
		/// Returns a fixed value from behind a non-inlined call, so callers cannot see it as a
		/// constant.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static bool ReturnTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static bool ReturnFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static object GetAssemblyModules(object o)
		{
			// Casts the argument to Assembly, so any other object type throws
			// InvalidCastException.
			return ((Assembly)o).GetModules();
		}

		[MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static ModuleHandle GetModuleHandle(object o)
		{
			return ((Module)o).ModuleHandle;
		}

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle o)
		{
			return Type.GetTypeFromHandle(o);
		}

		/// <summary>
		/// Shared by both Resolve methods, and assigned only by the static constructor.
		/// </summary>
		internal static ModuleHandle CurrentModuleHandle;
	}
}
namespace VallaNia.Models.Model
{
	/// <summary>
	/// Enum members have no explicit values and are numbered from 0 in order of declaration, so
	/// inserting or reordering members changes their numbers.
	/// </summary>
	public static class EnumManager
	{
		public enum EPrintType
		{
			Report_58,
			Report_80,
			Report_76
		}

		/// <summary>
		/// With 30 members, CheckOutPrint is 0 and TakeHandNoPrint is 29.
		/// </summary>
		public enum PrintSourceType
		{
			CheckOutPrint,
			MemberRechage,
			MemberRechageTime,
			MemberRechagePackage,
			MemberBatchRechageTime,
			MemberBatchRechage,
			MemberIntegralOperation,
			BeAlonePrint,
			GoodTypePrint,
			FrontUpClockPrint,
			FrontNetBellPrint,
			AddClockPrint,
			PrePrintBill,
			BackItemPrint,
			OpenTableDepositPrint,
			SendHandDepositPrint,
			BellSendClockTelegraphPrint,
			BellUpClockPrint,
			BellClockNextPrint,
			BellGoodsPrint,
			FrontAllWorkBillsClockPrint,
			MakeUpForPrint,
			UpdateDepositPrint,
			MeteringConsumptionPrint,
			MemCardTransferPrint,
			TicketInfoPrint,
			BeOnTheSceneHandPrint,
			MemRefundPrint,
			LineUpPrint,
			TakeHandNoPrint
		}

		public enum CommodityStatus
		{
			CommodityStatusNormal,
			CommodityStatusTuiCai,
			CommodityStatusZengSong
		}

		public enum CheckOutPrintSource
		{
			CheckOutSource_CS,
			CheckOutSource_APP
		}

		public enum CheckoutPrintType
		{
			CheckoutTypeNormal,
			CheckoutTypeClearTable,
			CheckoutTypeNowPayment
		}
	}
}
