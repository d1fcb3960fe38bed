/*
 * Receives commands through a native-style callback, decodes a raw parameter block into a
 * T_COMMAND_PARAM, builds a text record and a status message for the command type, and sends the
 * status text back through SmartBellInterop.SmartBellNative.SendTextMessage. The static
 * constructor wraps ExecuteCommand in a ComPortMessageCallback held in commandCallback.
 * Subscribers attach to two delegate fields through lock-free add and remove methods.
 * ExecuteCommand raises the progress delegate before its switch and the info delegate after it.
 * The result fields succeeded, payloadText and statusMessage are shared statics that every call
 * resets and then overwrites, and attemptCount counts the commands that a switch case handled.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using BribeRo;
using MelbeToDevice = BribeRo.MelbeToDevice;
namespace SmartBellCommands
{
    internal partial class CommandDispatcher
    {
        /// <summary>
        /// Subscribers for the info event, invoked by ExecuteCommand with the built payload text
        /// and the status message once per call; null while nobody is subscribed.
        /// </summary>
        private static MelbeToDevice.InfoEventHandler m_InfoCallbackEvent;
        /// <summary>
        /// Starts at 1 in the static constructor and goes up by one each time a switch case in
        /// ExecuteCommand handles a command, so after three handled commands it reads 4; ignored
        /// and unknown command types leave it unchanged.
        /// </summary>
        public static int attemptCount;
        /// <summary>
        /// Result of the latest ExecuteCommand call, and also its return value: reset to false at
        /// the start of each call and set to true only by a case that handles the command.
        /// </summary>
        public static bool succeeded;
        /// <summary>
        /// Typed as object but always given a string here: either an empty string or a text built
        /// in ExecuteCommand. Its content is what gets converted to ANSI and sent to the device.
        /// </summary>
        public static object statusMessage;
        /// <summary>
        /// Text built from resource labels and command values in ExecuteCommand and passed only to
        /// the info event, not to the device; it stays empty for ignored commands and for the three
        /// cases that set only a status.
        /// </summary>
        public static object payloadText;
        /// <summary>
        /// Subscribers for the progress event, raised once at the start of each ExecuteCommand call
        /// before the command type is examined.
        /// </summary>
        private static MelbeToDevice.PGEventHandler m_DebugCallbackEvent;
        /// <summary>
        /// Filled by the static constructor with a ComPortMessageCallback that wraps
        /// ExecuteCommand; because the field is static, that delegate instance stays reachable for
        /// as long as the type is loaded.
        /// </summary>
        public static object commandCallback;

        /// <summary>
        /// Adds a subscriber without a lock. Each pass combines the handler with a snapshot of the
        /// field, and CompareExchange stores the result only if the field still equals that
        /// snapshot. If another thread changed the field in between, the loop retries with the
        /// newer value, so neither thread's change is lost. A handler of a different delegate type
        /// fails in Delegate.Combine or in the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddInfoHandler(object handler)
        {
            MelbeToDevice.InfoEventHandler current = CommandDispatcher.m_InfoCallbackEvent;
            MelbeToDevice.InfoEventHandler infoEventHandler;
            do
            {
                infoEventHandler = current;
                // CompareExchange returns the value the field held before the exchange. When that
                // value equals the snapshot, the write succeeded and the loop condition ends the
                // loop.
                current = Interlocked.CompareExchange<MelbeToDevice.InfoEventHandler>(ref CommandDispatcher.m_InfoCallbackEvent, (MelbeToDevice.InfoEventHandler)CombineDelegates(infoEventHandler, handler), infoEventHandler);
            }
            while (current != infoEventHandler);
        }

        /// <summary>
        /// Removes a subscriber with the same compare-and-swap retry as AddInfoHandler.
        /// Delegate.Remove drops the last matching occurrence, so a handler added twice must be
        /// removed twice. Removing a handler that was never added leaves the field unchanged, and
        /// removing the only handler sets the field back to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveInfoHandler(object handler)
        {
            MelbeToDevice.InfoEventHandler current = CommandDispatcher.m_InfoCallbackEvent;
            MelbeToDevice.InfoEventHandler infoEventHandler;
            do
            {
                infoEventHandler = current;
                current = Interlocked.CompareExchange<MelbeToDevice.InfoEventHandler>(ref CommandDispatcher.m_InfoCallbackEvent, (MelbeToDevice.InfoEventHandler)RemoveDelegate(infoEventHandler, handler), infoEventHandler);
            }
            while (current != infoEventHandler);
        }

        /// <summary>
        /// Same lock-free add as AddInfoHandler, but applied to the progress delegate field and the
        /// PGEventHandler type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddProgressHandler(object handler)
        {
            MelbeToDevice.PGEventHandler current = CommandDispatcher.m_DebugCallbackEvent;
            MelbeToDevice.PGEventHandler pgEventHandler;
            do
            {
                pgEventHandler = current;
                current = Interlocked.CompareExchange<MelbeToDevice.PGEventHandler>(ref CommandDispatcher.m_DebugCallbackEvent, (MelbeToDevice.PGEventHandler)CombineDelegates(pgEventHandler, handler), pgEventHandler);
            }
            while (current != pgEventHandler);
        }

        /// <summary>
        /// Same lock-free removal as RemoveInfoHandler, applied to the progress delegate field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveProgressHandler(object handler)
        {
            MelbeToDevice.PGEventHandler current = CommandDispatcher.m_DebugCallbackEvent;
            MelbeToDevice.PGEventHandler pgEventHandler;
            do
            {
                pgEventHandler = current;
                current = Interlocked.CompareExchange<MelbeToDevice.PGEventHandler>(ref CommandDispatcher.m_DebugCallbackEvent, (MelbeToDevice.PGEventHandler)RemoveDelegate(pgEventHandler, handler), pgEventHandler);
            }
            while (current != pgEventHandler);
        }

        /// <summary>
        /// Handles one incoming command. It copies a T_COMMAND_PARAM out of paramBuffer, resets the
        /// shared result fields and selects a case by commandType. A handled case builds
        /// payloadText and statusMessage, counts the attempt and sets succeeded. Every call then
        /// raises the info event and sends statusMessage to the same deviceId and port, including
        /// calls whose command type matched no case. The return value is succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExecuteCommand(int deviceId, int port, int commandType, IntPtr paramBuffer, int dataLength, IntPtr dataBuffer)
        {
            // A default instance used only for sizing: Marshal.SizeOf gives the unmanaged size of
            // the struct, which is the number of bytes read from paramBuffer. The buffer must hold
            // at least that many readable bytes.
            T_COMMAND_PARAM emptyParam = default(T_COMMAND_PARAM);
            int num = Marshal.SizeOf<T_COMMAND_PARAM>(emptyParam);
            byte[] array = new byte[num];
            // Copies the native bytes into a managed array first, so StructMarshaler.BytesToStruct
            // can build the struct from managed memory.
            CopyFromPointer(paramBuffer, array, 0, num);
            T_COMMAND_PARAM tCommandParam = StructMarshalling.StructMarshaler.BytesToStruct<T_COMMAND_PARAM>(array);
            // Resetting these before the switch means that ignored commands report false and send
            // an empty status, rather than the values left by the previous call.
            CommandDispatcher.succeeded = false;
            CommandDispatcher.payloadText = "";
            CommandDispatcher.statusMessage = "";
            // These IDs are converted once here because several cases reuse them. Convert.ToString
            // on a uint yields plain decimal digits, for example 1005 becomes "1005".
            string jiShiCardId = (string)UIntToString(tCommandParam.JiShi_Card_ID);
            string keRenCardId = (string)UIntToString(tCommandParam.KeRen_Card_ID);
            string moShiId = (string)UIntToString(tCommandParam.MoShi_ID);
            string shangZhongType = (string)UIntToString(tCommandParam.ShangZhong_Type);
            // Convert.ToString on a float follows the current culture, so 2.5 can become "2,5"
            // under a culture that uses a comma as its decimal separator.
            string jiaZhongCount = (string)FloatToString(tCommandParam.JiaZhong_Count);
            // Raised before dispatch with a zero value and a null message, so subscribers see
            // every call, including calls that end up ignored.
            RaiseProgress(CommandDispatcher.m_DebugCallbackEvent, port, deviceId, 0, null);
            // Casting an int to an enum does no range check; a value with no matching case falls
            // through to default.
            Command_Type command_Type = (Command_Type)commandType;
            switch (command_Type)
            {
                // Each handled case follows one pattern: alternate resource labels with values to
                // build payloadText, pick a status text, increment attemptCount and set succeeded.
                // This case ends with moShiId and shangZhongType.
                case Command_Type.COMMAND_QI_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(2860),
                        jiShiCardId,
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(2896),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(2910),
                        moShiId,
                        (string)GetResourceText(2926),
                        shangZhongType
                    });
                    CommandDispatcher.statusMessage = GetResourceText(2942);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Same layout as the case above, but with its own labels after the port, and it
                // ends with jiaZhongCount, the only field read as a float.
                case Command_Type.COMMAND_JIA_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(2954),
                        jiShiCardId,
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(2896),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(2910),
                        moShiId,
                        (string)GetResourceText(2976),
                        jiaZhongCount
                    });
                    CommandDispatcher.statusMessage = GetResourceText(2992);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // A short record: device, port and one card ID. This case and several after it
                // open with resource 3004, where others open with 2836.
                case Command_Type.COMMAND_CHU_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3024),
                        jiShiCardId
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3046);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // The last value is New_JiShi_Number from the parameter block, converted with its
                // own ToString rather than one of the converted IDs.
                case Command_Type.COMMAND_CHANGE_JI_SHI:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3058),
                        jiShiCardId,
                        (string)GetResourceText(3082),
                        tCommandParam.New_JiShi_Number.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3096);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Carries the bed number and Service_Type; no card IDs are included.
                case Command_Type.COMMAND_SERVICE:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3114),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3136),
                        tCommandParam.Service_Type.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3154);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Adds the bed number, both card IDs and XiaoFei_Count.
                case Command_Type.COMMAND_TIS:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3114),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3166),
                        jiShiCardId,
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3178),
                        tCommandParam.XiaoFei_Count.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3194);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // The product ID and count follow both card IDs. COMMAND_BUZHANG_SALE below reuses
                // the same trailing labels 3230 and 3246, with BuZhang_Card_ID in place of
                // jiShiCardId.
                case Command_Type.COMMAND_SALE:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3206),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3166),
                        jiShiCardId,
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3230),
                        tCommandParam.ShangPin_ID.ToString(),
                        (string)GetResourceText(3246),
                        tCommandParam.ShangPin_Count.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3256);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Uses FuWuYuan_Card_ID, a card field that no other case reads.
                case Command_Type.COMMAND_CLEAN:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3272),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3294),
                        tCommandParam.FuWuYuan_Card_ID.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3308);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Takes BuZhang_Card_ID behind label 3618 and keRenCardId behind label 2882, the
                // same pairing used by the later BUZHANG sale, gift, bill and room-change cases.
                case Command_Type.COMMAND_OPEN_ROOM:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3936),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3618),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3962);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // These types are accepted but do nothing: succeeded stays false, attemptCount is
                // unchanged, and an empty status is still sent after the switch.
                case Command_Type.COMMAND_CHECK_ROOM_STATUS:
                case Command_Type.COMMAND_CHECK_PAI_GONG_JI_SHI:
                case Command_Type.COMMAND_CHECK_BOOK_JI_SHI:
                case Command_Type.COMMAND_CHECK_JI_SHI_ZHONG_COUNT:
                case Command_Type.COMMAND_XUAN_MEI:
                case Command_Type.COMMAND_JI_SHI_FAN_TAN:
                case Command_Type.COMMAND_CHECK_XIA_ZHONG:
                    break;
                // The longest record: besides the usual IDs, it adds the three JiShi counts taken
                // from the parameter block.
                case Command_Type.COMMAND_BUZHANG_SET_LUN_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3320),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(2896),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(2910),
                        moShiId,
                        (string)GetResourceText(3346),
                        tCommandParam.Male_JiShi_Count.ToString(),
                        (string)GetResourceText(3358),
                        tCommandParam.FeMale_JiShi_Count.ToString(),
                        (string)GetResourceText(3364),
                        tCommandParam.Any_JiShi_Count.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3376);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Shares its layout with the next two cases; only the label after the port and the
                // status text differ.
                case Command_Type.COMMAND_BUZHANG_SET_DIAN_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3388),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3414),
                        tCommandParam.JiShi_Number.ToString(),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(2910),
                        moShiId
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3436);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_XUAN_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3448),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3414),
                        tCommandParam.JiShi_Number.ToString(),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(2910),
                        moShiId
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3474);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_SET_CALL_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3486),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3414),
                        tCommandParam.JiShi_Number.ToString(),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(2910),
                        moShiId
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3518);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // A short form with only BuZhang_Card_ID and JiShi_Number after the port.
                case Command_Type.COMMAND_BUZHANG_SET_CHE_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3536),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(3562),
                        tCommandParam.JiShi_Number.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3578);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Accepted without any effect, just like the earlier group of no-op command types.
                case Command_Type.COMMAND_BUZHANG_TUI_JI_SHI:
                case Command_Type.COMMAND_BUZHANG_TUI_SHANG_PIN:
                    break;
                case Command_Type.COMMAND_BUZHANG_SALE:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3590),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3618),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3230),
                        tCommandParam.ShangPin_ID.ToString(),
                        (string)GetResourceText(3246),
                        tCommandParam.ShangPin_Count.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3630);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_GIFT:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(3004),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3648),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3618),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(3230),
                        tCommandParam.ShangPin_ID.ToString(),
                        (string)GetResourceText(3246),
                        tCommandParam.ShangPin_Count.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3674);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // This is the only case whose status text includes a value. With JiShi_Number 12,
                // statusMessage is "12" followed by resource text 3738.
                case Command_Type.COMMAND_BUZHANG_CHECK_JI_SHI:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3690),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(3724),
                        tCommandParam.JiShi_Number.ToString()
                    });
                    CommandDispatcher.statusMessage = ConcatPair(tCommandParam.JiShi_Number.ToString(), GetResourceText(3738));
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Reports JiShi_Type rather than any of the card IDs.
                case Command_Type.COMMAND_BUZHANG_CHECK_PAI_ZHONG:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3752),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(3786),
                        tCommandParam.JiShi_Type.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3800);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_CHECK_BILL:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3824),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3618),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3860);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // The only case that reads VIP_Card_ID.
                case Command_Type.COMMAND_BUZHANG_CHECK_VIP_CARD:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3884),
                        tCommandParam.VIP_Card_ID.ToString()
                    });
                    CommandDispatcher.statusMessage = GetResourceText(3916);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // A third group of accepted no-op command types, with the same results as the
                // other empty groups.
                case Command_Type.COMMAND_CANCEL_BOOK_JI_SHI:
                case Command_Type.COMMAND_CHECKOUT_ROOM:
                case Command_Type.COMMAND_CHECK_ORDER_SHANG_PIN:
                case Command_Type.COMMAND_JI_SHI_SCORE:
                    break;
                // The only case that reads RoomNumber, which is appended after label 4006 as it
                // is, with no conversion.
                case Command_Type.COMMAND_BUZHANG_CHANGE_ROOM:
                    CommandDispatcher.payloadText = ConcatParts(new string[]
                    {
                        (string)GetResourceText(2836),
                        deviceId.ToString(),
                        (string)GetResourceText(2850),
                        port.ToString(),
                        (string)GetResourceText(3978),
                        tCommandParam.BedNumber,
                        (string)GetResourceText(3618),
                        tCommandParam.BuZhang_Card_ID.ToString(),
                        (string)GetResourceText(2882),
                        keRenCardId,
                        (string)GetResourceText(4006),
                        tCommandParam.RoomNumber
                    });
                    CommandDispatcher.statusMessage = GetResourceText(4020);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // This case and the next two set only a status. payloadText keeps the empty string
                // from the reset, so the info event gets an empty payload, but the command still
                // counts as handled.
                case Command_Type.COMMAND_BUZHANG_CHECKOUT:
                    CommandDispatcher.statusMessage = GetResourceText(4036);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_CHANGE_MODE:
                    CommandDispatcher.statusMessage = GetResourceText(4048);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                case Command_Type.COMMAND_BUZHANG_CHANGE_JI_SHI:
                    CommandDispatcher.statusMessage = GetResourceText(4066);
                    CommandDispatcher.attemptCount++;
                    CommandDispatcher.succeeded = true;
                    break;
                // Unknown command types behave like the no-op groups: false is returned and an
                // empty status is sent.
                default:
                    break;
            }
            // This runs for every command type. The field is passed by value, so a handler removed
            // on another thread during the call cannot cause a null dereference inside RaiseInfo.
            RaiseInfo(CommandDispatcher.m_InfoCallbackEvent, CommandDispatcher.payloadText, CommandDispatcher.statusMessage);
            // The byte count is taken from the managed string and passed with the pointer, so the
            // receiver gets an explicit length instead of having to scan for the terminator.
            int statusLength = GetByteCount(CommandDispatcher.statusMessage);
            // Allocates a copy in COM task memory; it must stay alive until the send returns and
            // must be released with FreeCoTaskMem, which matches this allocator.
            IntPtr statusPtr = StringToNativeAnsi(CommandDispatcher.statusMessage);
            SmartBellInterop.SmartBellNative.SendTextMessage(deviceId, port, statusPtr, statusLength);
            // Freed only after the send, because freeing earlier would hand the native call
            // released memory; every path reaches this line, so the allocation is always released.
            Marshal.FreeCoTaskMem(statusPtr);
            return CommandDispatcher.succeeded;
        }

        /// <summary>
        /// Runs InitializeLibrary again for each instance, then InitializeInstance with the new
        /// object; the static constructor has already run by this point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommandDispatcher()
        {
            CommandDispatcher.InitializeLibrary();
            CommandDispatcher.InitializeInstance(this);
        }

        /// <summary>
        /// Runs once, before the first static member access or the first instance.
        /// InitializeLibrary is called first, then the result fields get their starting values, so
        /// the first ExecuteCommand call begins with the counter at 1 and empty strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CommandDispatcher()
        {
            CommandDispatcher.InitializeLibrary();
            CommandDispatcher.attemptCount = 1;
            CommandDispatcher.succeeded = false;
            CommandDispatcher.statusMessage = "";
            CommandDispatcher.payloadText = "";
            // The delegate's signature must match ExecuteCommand's six parameters and bool return,
            // otherwise this line does not compile.
            CommandDispatcher.commandCallback = new SmartBellInterop.SmartBellNative.ComPortMessageCallback(CommandDispatcher.ExecuteCommand);
        }

        /// <summary>
        /// Wraps Delegate.Combine on object arguments. A null on either side yields the other
        /// value, and two delegates of different types raise an ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object first, object second)
        {
            return Delegate.Combine((Delegate)first, (Delegate)second);
        }

        /// <summary>
        /// Wraps Delegate.Remove. If value does not occur in the invocation list, source is
        /// returned unchanged, and removing the only entry returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object source, object value)
        {
            return Delegate.Remove((Delegate)source, (Delegate)value);
        }

        /// <summary>
        /// Marshal.Copy reads length bytes starting at source and writes them into the array
        /// starting at startIndex; destination must be a byte array large enough to hold them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyFromPointer(IntPtr source, object destination, int startIndex, int length)
        {
            Marshal.Copy(source, (byte[])destination, startIndex, length);
        }

        /// <summary>
        /// Boxes the converted string as object; callers cast the result back to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UIntToString(uint value)
        {
            return Convert.ToString(value);
        }

        /// <summary>
        /// Culture-dependent conversion, as noted where jiaZhongCount is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FloatToString(float value)
        {
            return Convert.ToString(value);
        }

        /// <summary>
        /// Invokes the progress delegate only when it is non-null, so having no subscribers is
        /// allowed. The parameters are passed to Invoke in the order they are received.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseProgress(object handler, int id, int port, int equport, object message)
        {
            ((MelbeToDevice.PGEventHandler)handler)?.Invoke(id, port, equport, (string)message);
        }

        /// <summary>
        /// Every label and status text in ExecuteCommand comes through here, using the value that
        /// ObjectFactory.StringTable.NjHTpf4qSg returns for the numeric id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceText(int id)
        {
            return ObjectFactory.StringTable.NjHTpf4qSg(id);
        }

        /// <summary>
        /// parts must be a string array. string.Concat treats null elements as empty, so a null
        /// label or value simply disappears from the joined text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatParts(object parts)
        {
            return string.Concat((string[])parts);
        }

        /// <summary>
        /// Joins two strings; used only for the status of COMMAND_BUZHANG_CHECK_JI_SHI.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatPair(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        /// <summary>
        /// Invokes the info delegate with the payload and status when there is at least one
        /// subscriber; otherwise it does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseInfo(object handler, object message, object status)
        {
            ((MelbeToDevice.InfoEventHandler)handler)?.Invoke((string)message, (string)status);
        }

        /// <summary>
        /// Supplies the length that ExecuteCommand sends with the status pointer, using the count
        /// returned by StructMarshaling.StructMarshaler.CountEncodedBytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetByteCount(object text)
        {
            return StructMarshalling.StructMarshaler.CountEncodedBytes(text);
        }

        /// <summary>
        /// Marshal.StringToCoTaskMemAnsi returns a null-terminated ANSI copy, or IntPtr.Zero for a
        /// null string. The caller owns the memory and must free it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr StringToNativeAnsi(object text)
        {
            return Marshal.StringToCoTaskMemAnsi((string)text);
        }

        /// <summary>
        /// Called by both constructors, so Bootstrap.StartupHelper.Warmup runs once when the type
        /// initializes and once more for every instance created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeLibrary()
        {
            Bootstrap.StartupHelper.Warmup();
        }
    }
}
