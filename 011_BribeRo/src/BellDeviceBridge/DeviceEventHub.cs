/*
 * Collects listeners for three kinds of device events and passes messages from the bell library's
 * equipment callback on to them. Listeners are added and removed through lock-free
 * compare-and-exchange loops on static multicast delegate fields. The callback reads the current
 * equipment delegate once, then raises it. The static constructor sets up shared state and builds
 * the callback delegate before any instance exists. Most of the small internal wrappers cast
 * object arguments to concrete types and call one framework or library method, so callers pass and
 * receive untyped values.
 */
namespace BellDeviceBridge
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Bootstrap;
    using ObjectFactory;
    using SmartBellInterop;
    using StructMarshalling;
    using QuaviNex.Common;
    using BribeRo.DelegateModel;
    using BribeRo.MelbeToDevice;
    using BribeRo.Model;
    using static BribeRo.MiriRix;

    internal partial class DeviceEventHub
    {
        /// <summary>
        /// Multicast delegate chains, where null means no listener. Delegates are immutable, so the
        /// add and remove methods below replace these fields whole instead of changing a chain in
        /// place.
        /// </summary>
        private static PGEventHandler pgEventHandlers;
        private static InfoEventHandler infoEventHandlers;
        private static EquipmentCommandHandler equipmentCommandHandlers;

        public static int InitStep;
        public static bool IsEnabled;
        public static int RetryCount;
        public static object EmptyLabel;
        public static object StatusText;
        public static object ErrorText;
        public static object DataBuffer;
        public static bool IsRunning;
        public static object LastMessage;
        public static nint NativeHandle;
        public static nint BufferPointer;
        public static int PendingCount;
        public static bool IsPgRegistered;
        public static object CommandCallback;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeviceEventHub()
        {
            // The static constructor always runs before this body and has already called the
            // warm-up, so the warm-up runs again for every new instance before InitializeInstance
            // receives the object.
            InitializeDevice();
            InitializeInstance(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DeviceEventHub()
        {
            InitializeDevice();
            InitStep = 1;
            IsEnabled = false;
            RetryCount = 0;
            EmptyLabel = "";
            StatusText = "";
            ErrorText = "";
            DataBuffer = AllocateBuffer(6512);
            IsRunning = true;
            LastMessage = "";
            NativeHandle = IntPtr.Zero;
            BufferPointer = IntPtr.Zero;
            // Keeping the callback delegate in a static field keeps it reachable while the type is
            // loaded. This matters if it is handed to native code, because the garbage collector
            // does not track native copies of a delegate.
            CommandCallback = new SmartBellNative.EquipmentMessageCallback(OnEquipmentMessage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPgListener(object handler)
        {
            // Lock-free add: read the chain, build a combined chain, and publish it only if the
            // field still holds what was read. For example, if thread A reads X and thread B swaps
            // in X+h2 first, A's exchange returns X+h2 rather than X, so A loops and combines onto
            // X+h2 instead of dropping h2.
            PGEventHandler current = pgEventHandlers;
            PGEventHandler expected;
            do
            {
                expected = current;
                // Combining onto a null chain returns the handler itself. A handler of a different
                // delegate type makes Delegate.Combine throw ArgumentException.
                PGEventHandler combined = (PGEventHandler)CombineDelegates(expected, handler);
                current = Interlocked.CompareExchange(ref pgEventHandlers, combined, expected);
            }
            while ((object)current != (object)expected);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemovePgListener(object handler)
        {
            PGEventHandler current = pgEventHandlers;
            PGEventHandler expected;
            do
            {
                expected = current;
                // Delegate.Remove takes out the last occurrence of the handler. If the handler is
                // absent, it returns the chain unchanged, so the exchange still succeeds and the
                // loop ends. Removing the only handler leaves null.
                PGEventHandler remaining = (PGEventHandler)RemoveDelegate(expected, handler);
                current = Interlocked.CompareExchange(ref pgEventHandlers, remaining, expected);
            }
            while ((object)current != (object)expected);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddInfoListener(object handler)
        {
            // Same compare-and-exchange loop as AddPgListener, applied to the info chain.
            InfoEventHandler current = infoEventHandlers;
            InfoEventHandler expected;
            do
            {
                expected = current;
                InfoEventHandler combined = (InfoEventHandler)CombineDelegates(expected, handler);
                current = Interlocked.CompareExchange(ref infoEventHandlers, combined, expected);
            }
            while ((object)current != (object)expected);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveInfoListener(object handler)
        {
            InfoEventHandler current = infoEventHandlers;
            InfoEventHandler expected;
            do
            {
                expected = current;
                InfoEventHandler remaining = (InfoEventHandler)RemoveDelegate(expected, handler);
                current = Interlocked.CompareExchange(ref infoEventHandlers, remaining, expected);
            }
            while ((object)current != (object)expected);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddEquipmentListener(object handler)
        {
            // Same compare-and-exchange loop, applied to the equipment chain that
            // OnEquipmentMessage raises.
            EquipmentCommandHandler current = equipmentCommandHandlers;
            EquipmentCommandHandler expected;
            do
            {
                expected = current;
                EquipmentCommandHandler combined = (EquipmentCommandHandler)CombineDelegates(expected, handler);
                current = Interlocked.CompareExchange(ref equipmentCommandHandlers, combined, expected);
            }
            while ((object)current != (object)expected);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveEquipmentListener(object handler)
        {
            EquipmentCommandHandler current = equipmentCommandHandlers;
            EquipmentCommandHandler expected;
            do
            {
                expected = current;
                EquipmentCommandHandler remaining = (EquipmentCommandHandler)RemoveDelegate(expected, handler);
                current = Interlocked.CompareExchange(ref equipmentCommandHandlers, remaining, expected);
            }
            while ((object)current != (object)expected);
        }

        /// <summary>
        /// IF8 message callback of the bell library: every message is handed to the equipment
        /// listeners with the sender's address, equipment id and command code. The library is told
        /// the message was taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool OnEquipmentMessage(string lpszEquAddress, uint nEquPort, uint nRevPort,
            int nEquID, int nCommand, IntPtr pParam, int nLen, IntPtr pContext)
        {
            // Reading the field once into a local means a concurrent remove that sets the field to
            // null cannot cause a null dereference between the check and the call.
            EquipmentCommandHandler handlers = equipmentCommandHandlers;
            if (handlers != null)
            {
                // Listeners run in order on the library's calling thread. If one throws, the later
                // ones are skipped and the exception leaves this callback.
                RaiseEquipmentEvent(handlers, lpszEquAddress, nEquID, nCommand);
            }
            // Returns true even when no listener is registered.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object first, object second)
            => Delegate.Combine((Delegate)first, (Delegate)second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object source, object value)
            => Delegate.Remove((Delegate)source, (Delegate)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeLogger() => Logger.InitLogger(nameof(DeviceEventHub));

        /// <summary>
        /// Marshal.Copy reads length bytes from the unmanaged address into the byte array from
        /// startIndex on. An array too short for startIndex plus length throws
        /// ArgumentOutOfRangeException, and a destination that is not a byte array throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyToManagedBuffer(nint source, object destination, int startIndex, int length)
            => Marshal.Copy(source, (byte[])destination, startIndex, length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UIntToString(uint value)
            => Convert.ToString(value);

        /// <summary>
        /// Convert.ToString uses the current culture, so 1.5f may come out as "1,5" on some
        /// systems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FloatToString(float value)
            => Convert.ToString(value);

        /// <summary>
        /// Encoding.UTF8 replaces invalid byte sequences with U+FFFD when decoding instead of
        /// throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding() => Encoding.UTF8;

        /// <summary>
        /// Decodes count bytes starting at index. For example, the bytes 0x41 0x42 0x43 with index
        /// 1 and count 2 give "BC".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DecodeBytes(object encoding, object bytes, int index, int count)
            => ((Encoding)encoding).GetString((byte[])bytes, index, count);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaisePgEvent(object handler, int id, int port, int equport, object text)
            => ((PGEventHandler)handler).Invoke(id, port, equport, (string)text);

        /// <summary>
        /// Invokes the whole multicast chain with the address and the two codes taken from the
        /// library callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseEquipmentEvent(object handler, object address, int cEquID, int cCommand)
            => ((EquipmentCommandHandler)handler).Invoke((string)address, cEquID, cCommand);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AllocateBuffer(int size)
            => StringTable.NjHTpf4qSg(size);

        /// <summary>
        /// Null elements of the array count as empty strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object values)
            => string.Concat((string[])values);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyText(object value)
            => string.IsNullOrEmpty((string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object JoinStrings(object first, object second)
            => string.Concat((string)first, (string)second);

        /// <summary>
        /// The memory comes from the COM task allocator and must be released with
        /// Marshal.FreeCoTaskMem. A null string gives IntPtr.Zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static nint StringToNativeAnsi(object value)
            => Marshal.StringToCoTaskMemAnsi((string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeCode(object value)
            => StructMarshaler.CountEncodedBytes(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseInfoEvent(object handler, object first, object second)
            => ((InfoEventHandler)handler).Invoke((string)first, (string)second);

        /// <summary>
        /// For a multicast chain, the returned int is the result of the last handler invoked, and
        /// the earlier results are discarded. The same holds for the other Invoke wrappers that
        /// return int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeChangeTechnician(object handler, object result)
            => ((BellDeviceChangeTechnicianDelegate)handler).Invoke((ChangeTechnicianResult)result);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeServiceCall(object handler, object result)
            => ((BellDeviceServiceCallDelegate)handler).Invoke((ServiceCallInfoResult)result);

        /// <summary>
        /// string.Format throws FormatException if the format refers to a placeholder index above
        /// 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText4(object format, object arg0, object arg1, object arg2)
            => string.Format((string)format, arg0, arg1, arg2);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeClean(object handler, object result)
            => ((BellDeviceCleanDelegate)handler).Invoke((CleanInfoResult)result);

        /// <summary>
        /// ToArray copies the bytes into a new array, so later changes to the list do not reach the
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ListToArray(object list)
            => ((List<byte>)list).ToArray();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int TechnicianInfoCount(object list)
            => ((List<TechnicianInfoResult>)list).Count;

        /// <summary>
        /// Any placeholder index above 1 in the format makes string.Format throw FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText3(object format, object arg0, object arg1)
            => string.Format((string)format, arg0, arg1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeBackTechnician(object handler, object result)
            => ((BellDeviceBackTechnicianDelegate)handler).Invoke((ReturnTechnicianResult)result);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeBackGoods(object handler, object result)
            => ((BellDeviceBackGoodsDelegate)handler).Invoke((ReturnGoodsResult)result);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GoodsCount(object list)
            => ((List<GoodsInfo>)list).Count;

        /// <summary>
        /// The three strings are cast and passed in the same order they are received.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeChangeRoom(object handler, object result, object first, object second, object third)
            => ((BellDeviceChangeRoomDelegate)handler).Invoke((TechnicianStatusResult)result, (string)first, (string)second, (string)third);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeChangeMode(object handler, object result)
            => ((BellDeviceChangeModeDelegate)handler).Invoke((ChangeModeResult)result);

        /// <summary>
        /// The string == operator compares contents ordinally. Two nulls compare equal, and null
        /// does not equal an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreStringsEqual(object first, object second)
            => (string)first == (string)second;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteLog(LogLevel level, object message)
            => Logger.Write(level, (string)message);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeUpdateTime(object handler, object info)
            => ((BellDeviceUpdateTimeDelegate)handler).Invoke((BellDeviceInfo)info);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeDevice() => StartupHelper.Warmup();

        /// <summary>
        /// Matches the three values OnEquipmentMessage forwards from the library callback: address,
        /// equipment id and command code.
        /// </summary>
        public delegate void EquipmentCommandHandler(string lpszEquAddress, int cEquID, int cCommand);
    }
}
