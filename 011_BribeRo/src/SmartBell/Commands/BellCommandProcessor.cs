/*
 * Decodes command packets that the native bell layer passes to a COM-port callback, turns each one
 * into a readable command line and a status line, notifies listeners, and sends the status text
 * back to the same port and device. The static constructor wraps ProcessCommand in a
 * ComPortMessageCallback delegate and keeps it in ProcessCommandDelegate. Each call copies the raw
 * bytes into a T_COMMAND_PARAM, resets the shared static text and flag, raises the PG event,
 * chooses labels by command type, raises the info event and finally sends the reply. Listeners
 * join or leave through add and remove methods that swap the handler chains without locks, using
 * compare-and-exchange. All processing state is static, so every instance and every callback reads
 * and writes the same fields.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Startup;
using BribeRo;
using MelbeToDevice = BribeRo.MelbeToDevice;

namespace SmartBell.Commands
{
    internal partial class BellCommandProcessor
    {
        /// <summary>
        /// Chain of listeners invoked after each command with the command text and the status text.
        /// It changes only through AddInfoHandler and RemoveInfoHandler, and it stays null until
        /// the first listener is added.
        /// </summary>
        private static MelbeToDevice.InfoEventHandler infoHandler;

        /// <summary>
        /// Goes up by one for each command whose type matches a named case; the default branch
        /// leaves it unchanged. The static constructor starts it at 1, so after the first
        /// recognized command it reads 2.
        /// </summary>
        public static int ProcessedCount;

        /// <summary>
        /// This is the value ProcessCommand returns. It is reset to false at the start of each
        /// call, and every named case sets it to true, so it ends false only when the command type
        /// falls through to the default branch.
        /// </summary>
        public static bool HasError;

        /// <summary>
        /// Declared as object but always assigned a string. It holds the reply that is sent back to
        /// the device and also passed to info listeners.
        /// </summary>
        public static object StatusText;

        /// <summary>
        /// Description of the last command, built from pairs of localized label and value. A few
        /// cases set only the status, so for those it keeps the empty value from the reset.
        /// </summary>
        public static object CommandText;

        /// <summary>
        /// Chain of listeners raised at the start of every ProcessCommand call, before the command
        /// type is examined, so they fire for unknown types too.
        /// </summary>
        private static MelbeToDevice.PGEventHandler pgHandler;

        /// <summary>
        /// Native code can call a managed delegate only while that delegate is alive. This static
        /// field keeps the callback wrapping ProcessCommand reachable for the lifetime of the
        /// class.
        /// </summary>
        public static object ProcessCommandDelegate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static BellCommandProcessor()
        {
            // The startup warmup runs before any field is assigned or the callback delegate is
            // created.
            InitializeDependencies();
            // The counter starts at 1, not 0.
            ProcessedCount = 1;
            HasError = false;
            StatusText = "";
            CommandText = "";
            // ProcessCommand's parameter list must match ComPortMessageCallback for this
            // construction to compile. The delegate is created last, after the text fields already
            // hold empty strings.
            ProcessCommandDelegate = new SmartBellInterop.SmartBellNative.ComPortMessageCallback(ProcessCommand);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BellCommandProcessor()
        {
            // The instance constructor repeats the warmup before InitializeInstance runs on the
            // new object. Instances hold no processing state of their own; everything
            // ProcessCommand touches is static.
            InitializeDependencies();
            InitializeInstance(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void AddInfoHandler(object handler)
        {
            // Adds a listener without a lock. The method reads the current chain, builds a
            // combined chain, and publishes it only if the field still holds the chain it read. If
            // another thread changed the field in between, the loop retries against the newer
            // chain, so a concurrent add or remove is never overwritten. Delegate chains are
            // immutable, so a thread already invoking the old chain keeps a consistent list.
            MelbeToDevice.InfoEventHandler current = infoHandler;
            MelbeToDevice.InfoEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.InfoEventHandler combined =
                    (MelbeToDevice.InfoEventHandler)CombineDelegates(previous, handler);
                // CompareExchange returns the value the field held before the call. When that
                // value equals previous, the swap happened and the loop ends.
                current = Interlocked.CompareExchange(ref infoHandler, combined, previous);
            } while ((object)current != (object)previous);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void RemoveInfoHandler(object handler)
        {
            // Uses the same retry loop as AddInfoHandler. Removing a handler that is not in the
            // chain leaves the chain as it is, and removing the only handler sets the field back
            // to null.
            MelbeToDevice.InfoEventHandler current = infoHandler;
            MelbeToDevice.InfoEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.InfoEventHandler remaining =
                    (MelbeToDevice.InfoEventHandler)RemoveDelegate(previous, handler);
                current = Interlocked.CompareExchange(ref infoHandler, remaining, previous);
            } while ((object)current != (object)previous);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void AddPgHandler(object handler)
        {
            // Uses the same compare-and-exchange loop for the PG chain. The handler arrives as
            // object. A delegate of a different type makes Combine or the cast throw before the
            // exchange, so the field is left untouched.
            MelbeToDevice.PGEventHandler current = pgHandler;
            MelbeToDevice.PGEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.PGEventHandler combined =
                    (MelbeToDevice.PGEventHandler)CombineDelegates(previous, handler);
                current = Interlocked.CompareExchange(ref pgHandler, combined, previous);
            } while ((object)current != (object)previous);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void RemovePgHandler(object handler)
        {
            // Works the same way as RemoveInfoHandler, but on the PG chain.
            MelbeToDevice.PGEventHandler current = pgHandler;
            MelbeToDevice.PGEventHandler previous;
            do
            {
                previous = current;
                MelbeToDevice.PGEventHandler remaining =
                    (MelbeToDevice.PGEventHandler)RemoveDelegate(previous, handler);
                current = Interlocked.CompareExchange(ref pgHandler, remaining, previous);
            } while ((object)current != (object)previous);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ProcessCommand(int port, int deviceId, int commandType, IntPtr data,
            int reserved, IntPtr context)
        {
            // The copy size comes from the marshaling layout of T_COMMAND_PARAM, and exactly that
            // many bytes are read from data. The caller must therefore pass a non-null pointer to
            // at least that many readable bytes. Copying into a managed array first lets
            // BytesToStruct do the conversion from that byte layout.
            T_COMMAND_PARAM emptyParam = default(T_COMMAND_PARAM);
            int size = Marshal.SizeOf<T_COMMAND_PARAM>(emptyParam);
            byte[] buffer = new byte[size];
            CopyBytesFromPointer(data, buffer, 0, size);
            T_COMMAND_PARAM param = StructMarshalling.StructMarshaler.BytesToStruct<T_COMMAND_PARAM>(buffer);

            // Resets the shared fields so that text from the previous command cannot carry into
            // this reply or reach the listeners.
            HasError = false;
            CommandText = "";
            StatusText = "";

            // The uint card and mode ids are converted once, up front, with Convert.ToString. Only
            // some cases use each result. The float count is formatted with the current culture,
            // so a value of 1.5 may appear as "1,5".
            string jiShiCardId = (string)UintToString(param.JiShi_Card_ID);
            string keRenCardId = (string)UintToString(param.KeRen_Card_ID);
            string moShiId = (string)UintToString(param.MoShi_ID);
            string shangZhongType = (string)UintToString(param.ShangZhong_Type);
            string jiaZhongCount = (string)FloatToString(param.JiaZhong_Count);

            // deviceId goes into the first argument (named id) and port into the second. The
            // remaining two arguments are fixed at 0 and null. This event fires for every packet,
            // recognized or not.
            RaisePgEvent(pgHandler, deviceId, port, 0, null);

            // An int that matches no member of Command_Type falls to the default branch. That
            // leaves both texts empty, the counter unchanged and HasError false.
            switch ((Command_Type)commandType)
            {
                case Command_Type.COMMAND_BUZHANG_CHECK_JI_SHI:
                    {
                        // Labels and values alternate and are joined with no separator, so any
                        // spacing must come from the labels. For example, labels "A" and "B" with
                        // port 3 and device 7 begin the text as "A3B7".
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3690), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(3724), param.JiShi_Number.ToString()
                        });
                        // Unlike the other cases, this status starts with the JiShi_Number value,
                        // followed by a label.
                        StatusText = ConcatPair(param.JiShi_Number.ToString(), GetLocalizedText(3738));
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHANGE_MODE:
                    {
                        // Only the status is set here. CommandText keeps the empty value from the
                        // reset, so info listeners receive an empty command line.
                        StatusText = GetLocalizedText(4048);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_SET_CHE_ZHONG:
                    {
                        // Uses the same four-pair layout as the check case above, with different
                        // labels for the card id and the number.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3536), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(3562), param.JiShi_Number.ToString()
                        });
                        StatusText = GetLocalizedText(3578);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHECK_VIP_CARD:
                    {
                        // The VIP card id is printed with ToString on the field directly, not
                        // through UintToString.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3884), param.VIP_Card_ID.ToString()
                        });
                        StatusText = GetLocalizedText(3916);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHECK_PAI_ZHONG:
                    {
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3752), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(3786), param.JiShi_Type.ToString()
                        });
                        StatusText = GetLocalizedText(3800);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_GIFT:
                    {
                        // This text opens with label 3004, where most cases use 2836. BedNumber is
                        // placed into the array as it is, because the field is already a string.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3648), param.BedNumber,
                            (string)GetLocalizedText(3618), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3230), param.ShangPin_ID.ToString(),
                            (string)GetLocalizedText(3246), param.ShangPin_Count.ToString()
                        });
                        StatusText = GetLocalizedText(3674);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_SET_LUN_ZHONG:
                    {
                        // This is the longest description, with ten label and value pairs. The
                        // customer card id comes from the keRenCardId string prepared before the
                        // switch.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3320), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(2896), param.BedNumber,
                            (string)GetLocalizedText(2910), moShiId,
                            (string)GetLocalizedText(3346), param.Male_JiShi_Count.ToString(),
                            (string)GetLocalizedText(3358), param.FeMale_JiShi_Count.ToString(),
                            (string)GetLocalizedText(3364), param.Any_JiShi_Count.ToString()
                        });
                        StatusText = GetLocalizedText(3376);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_OPEN_ROOM:
                    {
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3936), param.BedNumber,
                            (string)GetLocalizedText(3618), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId
                        });
                        StatusText = GetLocalizedText(3962);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_JIA_ZHONG:
                    {
                        // This is the only case that uses jiaZhongCount, so it is the only text
                        // affected by culture-dependent float formatting.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(2954), jiShiCardId,
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(2896), param.BedNumber,
                            (string)GetLocalizedText(2910), moShiId,
                            (string)GetLocalizedText(2976), jiaZhongCount
                        });
                        StatusText = GetLocalizedText(2992);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHANGE_JI_SHI:
                    {
                        // Only the status is set; the command line stays empty.
                        StatusText = GetLocalizedText(4066);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_CLEAN:
                    {
                        // The bed number and the FuWuYuan_Card_ID field are the only
                        // command-specific values here.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3272), param.BedNumber,
                            (string)GetLocalizedText(3294), param.FuWuYuan_Card_ID.ToString()
                        });
                        StatusText = GetLocalizedText(3308);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_SET_CALL_ZHONG:
                    {
                        // BedNumber follows the JiShi_Number value with no label of its own, so
                        // the two values run together. For example, number 12 and bed "A5" appear
                        // as "12A5".
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3486), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3414), param.JiShi_Number.ToString(),
                            param.BedNumber,
                            (string)GetLocalizedText(2910), moShiId
                        });
                        StatusText = GetLocalizedText(3518);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_CHANGE_JI_SHI:
                    {
                        // The new number comes from New_JiShi_Number, while the card id comes from
                        // the jiShiCardId string prepared earlier.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3058), jiShiCardId,
                            (string)GetLocalizedText(3082), param.New_JiShi_Number.ToString()
                        });
                        StatusText = GetLocalizedText(3096);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_SERVICE:
                    {
                        // Service_Type is printed as a number with ToString.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3114), param.BedNumber,
                            (string)GetLocalizedText(3136), param.Service_Type.ToString()
                        });
                        StatusText = GetLocalizedText(3154);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_SALE:
                    {
                        // Uses the same product id and count pairs as COMMAND_BUZHANG_GIFT and
                        // COMMAND_SALE, but with different location and status labels.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3590), param.BedNumber,
                            (string)GetLocalizedText(3618), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3230), param.ShangPin_ID.ToString(),
                            (string)GetLocalizedText(3246), param.ShangPin_Count.ToString()
                        });
                        StatusText = GetLocalizedText(3630);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_SET_DIAN_ZHONG:
                    {
                        // Like the SET_CALL_ZHONG case, the bed number directly follows the
                        // JiShi_Number value with no label between them.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3388), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3414), param.JiShi_Number.ToString(),
                            param.BedNumber,
                            (string)GetLocalizedText(2910), moShiId
                        });
                        StatusText = GetLocalizedText(3436);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHANGE_ROOM:
                    {
                        // RoomNumber is a string field and is inserted as it is, after the
                        // customer card id.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3978), param.BedNumber,
                            (string)GetLocalizedText(3618), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(4006), param.RoomNumber
                        });
                        StatusText = GetLocalizedText(4020);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_SET_XUAN_ZHONG:
                    {
                        // This case has the same layout as the two SET cases above and differs
                        // only in its labels.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3448), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3414), param.JiShi_Number.ToString(),
                            param.BedNumber,
                            (string)GetLocalizedText(2910), moShiId
                        });
                        StatusText = GetLocalizedText(3474);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_TIS:
                    {
                        // Uses the same bed label as COMMAND_SERVICE and adds both card ids and
                        // the XiaoFei_Count value.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3114), param.BedNumber,
                            (string)GetLocalizedText(3166), jiShiCardId,
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3178), param.XiaoFei_Count.ToString()
                        });
                        StatusText = GetLocalizedText(3194);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_CHU_ZHONG:
                    {
                        // This is the shortest description: after port and device it carries only
                        // the jiShiCardId string.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3024), jiShiCardId
                        });
                        StatusText = GetLocalizedText(3046);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_QI_ZHONG:
                    {
                        // This is the only case that uses shangZhongType.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(2860), jiShiCardId,
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(2896), param.BedNumber,
                            (string)GetLocalizedText(2910), moShiId,
                            (string)GetLocalizedText(2926), shangZhongType
                        });
                        StatusText = GetLocalizedText(2942);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHECKOUT:
                    {
                        // Only the status is set; the command line stays empty.
                        StatusText = GetLocalizedText(4036);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_SALE:
                    {
                        // Same pairs as COMMAND_TIS, with a product id and count in place of the
                        // XiaoFei_Count value.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(3004), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3206), param.BedNumber,
                            (string)GetLocalizedText(3166), jiShiCardId,
                            (string)GetLocalizedText(2882), keRenCardId,
                            (string)GetLocalizedText(3230), param.ShangPin_ID.ToString(),
                            (string)GetLocalizedText(3246), param.ShangPin_Count.ToString()
                        });
                        StatusText = GetLocalizedText(3256);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                case Command_Type.COMMAND_BUZHANG_CHECK_BILL:
                    {
                        // Uses the same bed, BuZhang card and customer card layout as
                        // COMMAND_OPEN_ROOM.
                        CommandText = ConcatParts(new string[]
                        {
                            (string)GetLocalizedText(2836), port.ToString(),
                            (string)GetLocalizedText(2850), deviceId.ToString(),
                            (string)GetLocalizedText(3824), param.BedNumber,
                            (string)GetLocalizedText(3618), param.BuZhang_Card_ID.ToString(),
                            (string)GetLocalizedText(2882), keRenCardId
                        });
                        StatusText = GetLocalizedText(3860);
                        ProcessedCount++;
                        HasError = true;
                        break;
                    }
                default:
                    {
                        // Unknown types still get the PG event, the info event and a reply, all
                        // built from the reset values.
                        break;
                    }
            }

            // Both listener calls go through a null check, so with no handler added through
            // AddInfoHandler or AddPgHandler nothing is raised and the reply is still sent.
            RaiseInfoEvent(infoHandler, CommandText, StatusText);
            // This length is sent to SendTextMessage together with the pointer.
            int statusLength = GetByteCount(StatusText);
            // The status text is copied into a fresh ANSI buffer from the COM task allocator, and
            // only the pointer goes to the native layer. The buffer is freed once it has been sent.
            // The length comes from GetByteCount rather than string.Length, so it is a byte count,
            // not a character count.
            IntPtr statusPtr = StringToAnsiPointer(StatusText);
            // The reply goes to the same port and deviceId that the packet came from. It is sent
            // for every packet, including those with unknown types.
            SmartBellInterop.SmartBellNative.SendTextMessage(port, deviceId, statusPtr, statusLength);
            Marshal.FreeCoTaskMem(statusPtr);
            // The flag returns to the native caller through the callback. It is true for every
            // recognized command type.
            return HasError;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object first, object second)
        {
            // When either argument is null, Combine returns the other one, so the first subscriber
            // produces a chain of one.
            return Delegate.Combine((Delegate)first, (Delegate)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object source, object value)
        {
            // When the chain holds the value more than once, only the last occurrence is removed.
            return Delegate.Remove((Delegate)source, (Delegate)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyBytesFromPointer(IntPtr source, object destination, int startIndex,
            int length)
        {
            // The destination must be a byte[] that can hold startIndex plus length bytes.
            // Otherwise the cast or Marshal.Copy throws before any bytes are written.
            Marshal.Copy(source, (byte[])destination, startIndex, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UintToString(uint value)
        {
            // Produces plain decimal digits; for example, 305 becomes "305".
            return Convert.ToString(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FloatToString(float value)
        {
            // Uses the current culture, so the decimal separator can vary between machines.
            return Convert.ToString(value);
        }

        /// <summary>
        /// The null-conditional invoke does nothing when no listener is subscribed. An exception
        /// thrown by a listener propagates out of ProcessCommand before the reply is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaisePgEvent(object handler, int id, int port,
            int equport, object text)
        {
            ((MelbeToDevice.PGEventHandler)handler)?.Invoke(id, port, equport, (string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLocalizedText(int id)
        {
            // Looks up the text for the numeric id in ObjectFactory.StringTable. The callers cast
            // the result to string.
            return ObjectFactory.StringTable.NjHTpf4qSg(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatParts(object parts)
        {
            // string.Concat treats null elements of the array as empty strings.
            return string.Concat((string[])parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatPair(object first, object second)
        {
            // Used only for the status of the JiShi check case, which puts the value before the
            // label.
            return string.Concat((string)first, (string)second);
        }

        /// <summary>
        /// Both arguments are cast back to string before the listeners run. The call happens after
        /// the switch, so listeners see the final texts for this command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseInfoEvent(object handler, object command, object status)
        {
            ((MelbeToDevice.InfoEventHandler)handler)?.Invoke((string)command, (string)status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetByteCount(object text)
        {
            // Returns the byte length of the status text for SendTextMessage.
            return StructMarshalling.StructMarshaler.CountEncodedBytes(text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr StringToAnsiPointer(object text)
        {
            // Allocates an ANSI copy with a terminating null from the COM task allocator. The
            // caller releases it with Marshal.FreeCoTaskMem. A null string yields IntPtr.Zero.
            return Marshal.StringToCoTaskMemAnsi((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeDependencies()
        {
            // The warmup is called from both the static and the instance constructor.
            Bootstrap.StartupHelper.Warmup();
        }
    }
}
