/*
 * Receives command frames from native terminal code through a callback, turns each frame into a
 * T_COMMAND_PARAM, and picks a log line and a reply text by the frame's command type.
 * ProcessBellCommand first raises the PG event. It then fills the shared static fields
 * FormattedLog, LastMessage, Succeeded and UpdateCount, raises the info event with the log and
 * reply, and sends the reply back to the same id and port through SendTextMessage. Listeners for
 * both events are attached and detached with lock-free compare-and-swap loops, so registration can
 * run on any thread. Every text fragment comes from a string table through GetText.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

using BribeRo;
using MelbeToDevice = BribeRo.MelbeToDevice;

namespace SmartBellGateway
{
    /// <summary>
    /// All state is static; an instance adds nothing beyond one more Warmup call in its
    /// constructor.
    /// </summary>
    internal class BellCommandDispatcher
    {
        /// <summary>
        /// Multicast list raised after the switch in ProcessBellCommand with the log line and the
        /// reply; it is null while no listener is attached.
        /// </summary>
        private static MelbeToDevice.InfoEventHandler infoEvent;
        /// <summary>
        /// Starts at 1 in the static constructor and grows by one for each frame whose command type
        /// matches a case, so after the first recognized frame it reads 2.
        /// </summary>
        public static int UpdateCount;
        /// <summary>
        /// Result of the most recent frame: reset to false on entry and set true only by a matched
        /// case.
        /// </summary>
        public static bool Succeeded;
        /// <summary>
        /// Reply text of the most recent frame, sent to the terminal and passed to info listeners.
        /// It is typed object but read back with string casts, so it must hold a string or null.
        /// </summary>
        public static object LastMessage;
        public static object FormattedLog;
        /// <summary>
        /// Multicast list raised near the start of ProcessBellCommand, before the command type is
        /// examined.
        /// </summary>
        private static MelbeToDevice.PGEventHandler pgEvent;
        /// <summary>
        /// Holds ProcessBellCommand wrapped as a ComPortMessageCallback; the static field keeps
        /// that delegate reachable for as long as the class is loaded.
        /// </summary>
        public static object CommandDelegate;

        /// <summary>
        /// Runs once, before the first access to any static member, so the fields below have their
        /// starting values before any frame is processed.
        /// </summary>
        static BellCommandDispatcher()
        {
            Bootstrap.StartupHelper.Warmup();

            UpdateCount = 1;
            Succeeded = false;
            LastMessage = "";
            FormattedLog = "";

            // This construction compiles only while ProcessBellCommand's parameter list and return
            // type match the ComPortMessageCallback signature.
            CommandDelegate = new SmartBellInterop.SmartBellNative.ComPortMessageCallback(ProcessBellCommand);
        }

        public BellCommandDispatcher()
        {
            // Warmup runs here as well as in the static constructor, so it is called once per
            // instance on top of the first static use.
            Bootstrap.StartupHelper.Warmup();
        }

        /// <summary>
        /// Adds handler to infoEvent without a lock. The loop reads the current list, builds a
        /// combined list and swaps it in only if infoEvent still holds the list it read. If another
        /// thread changed it in between, CompareExchange returns the newer list and the loop
        /// retries from it. handler must be an InfoEventHandler: a non-delegate fails the cast, and
        /// a delegate of another type makes Delegate.Combine throw. Adding the same handler twice
        /// makes it run twice per frame.
        /// </summary>
        public static void AddInfoListener(object handler)
        {
            MelbeToDevice.InfoEventHandler current = infoEvent;
            MelbeToDevice.InfoEventHandler previous;
            do
            {
                previous = current;
                // With previous null, Delegate.Combine returns handler itself, so the first
                // listener becomes the whole list.
                MelbeToDevice.InfoEventHandler combined = (MelbeToDevice.InfoEventHandler)Delegate.Combine(previous, (Delegate)handler);
                current = Interlocked.CompareExchange(ref infoEvent, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Same retry loop as AddInfoListener, built on Delegate.Remove. Removing a handler that is
        /// not in the list leaves the list unchanged. With duplicates, each call removes one
        /// occurrence, and removing the last one leaves infoEvent null.
        /// </summary>
        public static void RemoveInfoListener(object handler)
        {
            MelbeToDevice.InfoEventHandler current = infoEvent;
            MelbeToDevice.InfoEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.InfoEventHandler remaining = (MelbeToDevice.InfoEventHandler)Delegate.Remove(previous, (Delegate)handler);
                current = Interlocked.CompareExchange(ref infoEvent, remaining, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Same compare-and-swap pattern as AddInfoListener, applied to pgEvent with PGEventHandler
        /// delegates.
        /// </summary>
        public static void AddPgListener(object handler)
        {
            MelbeToDevice.PGEventHandler current = pgEvent;
            MelbeToDevice.PGEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.PGEventHandler combined = (MelbeToDevice.PGEventHandler)Delegate.Combine(previous, (Delegate)handler);
                current = Interlocked.CompareExchange(ref pgEvent, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Removing the last PG handler leaves pgEvent null, and then ProcessBellCommand raises no
        /// PG event.
        /// </summary>
        public static void RemovePgListener(object handler)
        {
            MelbeToDevice.PGEventHandler current = pgEvent;
            MelbeToDevice.PGEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.PGEventHandler remaining = (MelbeToDevice.PGEventHandler)Delegate.Remove(previous, (Delegate)handler);
                // CompareExchange returns the value it found; when that equals previous the swap
                // took place and the loop ends.
                current = Interlocked.CompareExchange(ref pgEvent, remaining, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Native callback for one incoming frame. id and port identify the terminal, appear in the
        /// log and serve as the reply address; equport selects the command type; buffer holds the
        /// frame. pUser is not read. The PG event receives port before id, the reverse of this
        /// method's order. Returns Succeeded, which is true only when equport matched one of the
        /// cases below.
        /// </summary>
        public static bool ProcessBellCommand(int id, int port, int equport, IntPtr buffer, int size, IntPtr pUser)
        {
            T_COMMAND_PARAM TrgParam;

            byte[] cmd_data;
            int param_size;

            // The copy length is the marshaled size of T_COMMAND_PARAM, so buffer must point at at
            // least that many readable bytes; size is not consulted here.
            param_size = Marshal.SizeOf(typeof(T_COMMAND_PARAM));

            cmd_data = new byte[param_size];

            Marshal.Copy(buffer, cmd_data, 0, param_size);

            // BytesToStruct turns the copied bytes into a T_COMMAND_PARAM, and the cases below
            // read only its fields.
            TrgParam = StructMarshalling.StructMarshaler.BytesToStruct<T_COMMAND_PARAM>(cmd_data);

            // Clears the previous frame's result first, so a frame of unknown type reports false
            // and sends an empty reply instead of repeating the last one.
            Succeeded = false;
            FormattedLog = "";
            LastMessage = "";

            // These string forms are built for every frame, though each case uses only some of
            // them.
            string strCardID = Convert.ToString(TrgParam.JiShi_Card_ID);
            string strKeRenID = Convert.ToString(TrgParam.KeRen_Card_ID);
            string strMoshi = Convert.ToString(TrgParam.MoShi_ID);
            string strShangZhongName = Convert.ToString(TrgParam.ShangZhong_Type);
            string strJiaZhongTime = Convert.ToString(TrgParam.JiaZhong_Count);

            // Listeners are called through a null check, so a frame that arrives with no PG
            // listener registered raises no PG event.
            pgEvent?.Invoke(port, id, 0, null);

            // Any int converts to Command_Type without a check; a value that matches no case below
            // goes to default.
            Command_Type MyCmdType = (Command_Type)equport;

            switch (MyCmdType)
            {
                // Each matched case builds FormattedLog from string-table fragments alternating
                // with frame values, picks a fixed reply text, counts the frame and marks success.
                // For example, a COMMAND_QI_ZHONG frame with id 3 and port 5 yields GetText(2836)
                // + "3" + GetText(2850) + "5" + …, and as the first recognized frame it raises
                // UpdateCount from 1 to 2.
                case Command_Type.COMMAND_QI_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(2860) + strCardID
                        + GetText(2882) + strKeRenID
                        + GetText(2896) + TrgParam.BedNumber
                        + GetText(2910) + strMoshi
                        + GetText(2926) + strShangZhongName;

                    LastMessage = GetText(2942);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_JIA_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(2954) + strCardID
                        + GetText(2882) + strKeRenID
                        + GetText(2896) + TrgParam.BedNumber
                        + GetText(2910) + strMoshi
                        + GetText(2976) + strJiaZhongTime;

                    LastMessage = GetText(2992);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_CHU_ZHONG:

                    // The cases from here through COMMAND_CLEAN, plus the BUZHANG sale and gift
                    // cases, open the log with GetText(3004) instead of GetText(2836).
                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3024) + strCardID;

                    LastMessage = GetText(3046);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_CHANGE_JI_SHI:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3058) + strCardID
                        + GetText(3082) + TrgParam.New_JiShi_Number.ToString();

                    LastMessage = GetText(3096);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_SERVICE:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3114) + TrgParam.BedNumber
                        + GetText(3136) + TrgParam.Service_Type.ToString();

                    LastMessage = GetText(3154);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_TIS:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3114) + TrgParam.BedNumber
                        + GetText(3166) + strCardID
                        + GetText(2882) + strKeRenID
                        + GetText(3178) + TrgParam.XiaoFei_Count.ToString();

                    LastMessage = GetText(3194);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_SALE:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3206) + TrgParam.BedNumber
                        + GetText(3166) + strCardID
                        + GetText(2882) + strKeRenID
                        + GetText(3230) + TrgParam.ShangPin_ID.ToString()
                        + GetText(3246) + TrgParam.ShangPin_Count.ToString();

                    LastMessage = GetText(3256);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_CLEAN:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3272) + TrgParam.BedNumber
                        + GetText(3294) + TrgParam.FuWuYuan_Card_ID.ToString();

                    LastMessage = GetText(3308);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_OPEN_ROOM:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3936) + TrgParam.BedNumber
                        + GetText(3618) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID;

                    LastMessage = GetText(3962);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_SET_LUN_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3320) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(2896) + TrgParam.BedNumber
                        + GetText(2910) + strMoshi
                        + GetText(3346) + TrgParam.Male_JiShi_Count.ToString()
                        + GetText(3358) + TrgParam.FeMale_JiShi_Count.ToString()
                        + GetText(3364) + TrgParam.Any_JiShi_Count.ToString();

                    LastMessage = GetText(3376);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_SET_DIAN_ZHONG:

                    // JiShi_Number and BedNumber are appended back to back with no table text
                    // between them; the next two cases do the same.
                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3388) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(3414) + TrgParam.JiShi_Number.ToString()
                        + TrgParam.BedNumber
                        + GetText(2910) + strMoshi;

                    LastMessage = GetText(3436);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_SET_XUAN_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3448) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(3414) + TrgParam.JiShi_Number.ToString()
                        + TrgParam.BedNumber
                        + GetText(2910) + strMoshi;

                    LastMessage = GetText(3474);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_SET_CALL_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3486) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(3414) + TrgParam.JiShi_Number.ToString()
                        + TrgParam.BedNumber
                        + GetText(2910) + strMoshi;

                    LastMessage = GetText(3518);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_SET_CHE_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3536) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(3562) + TrgParam.JiShi_Number.ToString();

                    LastMessage = GetText(3578);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_SALE:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3590) + TrgParam.BedNumber
                        + GetText(3618) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(3230) + TrgParam.ShangPin_ID.ToString()
                        + GetText(3246) + TrgParam.ShangPin_Count.ToString();

                    LastMessage = GetText(3630);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_GIFT:

                    FormattedLog = GetText(3004) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3648) + TrgParam.BedNumber
                        + GetText(3618) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(3230) + TrgParam.ShangPin_ID.ToString()
                        + GetText(3246) + TrgParam.ShangPin_Count.ToString();

                    LastMessage = GetText(3674);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHECK_JI_SHI:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3690) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(3724) + TrgParam.JiShi_Number.ToString();

                    // Unlike every other case, this reply begins with a frame value, JiShi_Number,
                    // followed by table text.
                    LastMessage = TrgParam.JiShi_Number.ToString() + GetText(3738);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHECK_PAI_ZHONG:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3752) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(3786) + TrgParam.JiShi_Type.ToString();

                    LastMessage = GetText(3800);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHECK_BILL:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3824) + TrgParam.BedNumber
                        + GetText(3618) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID;

                    LastMessage = GetText(3860);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHECK_VIP_CARD:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3884) + TrgParam.VIP_Card_ID.ToString();

                    LastMessage = GetText(3916);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHANGE_ROOM:

                    FormattedLog = GetText(2836) + id.ToString() + GetText(2850) + port.ToString()
                        + GetText(3978) + TrgParam.BedNumber
                        + GetText(3618) + TrgParam.BuZhang_Card_ID.ToString()
                        + GetText(2882) + strKeRenID
                        + GetText(4006) + TrgParam.RoomNumber;

                    LastMessage = GetText(4020);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                // This case and the two after it set only the reply, so FormattedLog stays the
                // empty string set on entry and info listeners receive an empty log.
                case Command_Type.COMMAND_BUZHANG_CHECKOUT:

                    LastMessage = GetText(4036);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHANGE_MODE:

                    LastMessage = GetText(4048);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                case Command_Type.COMMAND_BUZHANG_CHANGE_JI_SHI:

                    LastMessage = GetText(4066);
                    UpdateCount++;
                    Succeeded = true;

                    break;

                // An unknown type leaves Succeeded false and both texts empty; the code below
                // still raises the info event and sends the empty reply.
                default:

                    break;
            }

            // The log and reply are raised to listeners before the reply is sent to the terminal.
            // As with pgEvent, nothing is raised when no info listener is attached.
            infoEvent?.Invoke((string)FormattedLog, (string)LastMessage);

            // CountEncodedBytes measures the same LastMessage that is converted below, and its
            // result travels with the pointer to SendTextMessage.
            int message_size = StructMarshalling.StructMarshaler.CountEncodedBytes(LastMessage);

            // The unmanaged copy made by StringToCoTaskMemAnsi is released once it has been sent.
            IntPtr messagePtr = Marshal.StringToCoTaskMemAnsi((string)LastMessage);
            // The finally block frees the unmanaged string even when SendTextMessage throws; the
            // exception then propagates out of the callback.
            try
            {
                SmartBellInterop.SmartBellNative.SendTextMessage(id, port, messagePtr, message_size);
            }
            finally
            {
                Marshal.FreeCoTaskMem(messagePtr);
            }

            // The static field is read after the listeners have run, so a listener that writes
            // Succeeded changes what is returned.
            return Succeeded;
        }

        /// <summary>
        /// Looks up a text fragment by index in ObjectFactory.StringTable and casts it to string;
        /// every log fragment and reply in this class comes through here.
        /// </summary>
        internal static string GetText(int index)
        {
            return (string)ObjectFactory.StringTable.NjHTpf4qSg(index);
        }
    }
}
