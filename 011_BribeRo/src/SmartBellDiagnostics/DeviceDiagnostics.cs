using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace SmartBellDiagnostics
{
	partial class DeviceDiagnostics
	{
		private static object instance;

		public static DeviceDiagnostics GetInstance()
		{
			// Returns null only if the static constructor failed, in which case the type is
			// unusable anyway.
			return (DeviceDiagnostics)instance;
		}

		public DeviceDiagnostics()
		{
			InitializeNative();
			InitializeInstance(this);
			RegisterPgHandler(new BribeRo.MelbeToDevice.PGEventHandler(OnPgEvent));
			RegisterInfoHandler(new BribeRo.MelbeToDevice.InfoEventHandler(OnInfoEvent));
		}

		public void AdvertiseService(IntPtr handle, int port = 8900)
		{
			// The address text is built before Init, so the port check sees the port before the
			// native library binds it.
			string addressInfo = BuildAddressInfo(port);
			SmartBellInterop.SmartBellNative.Init();
			// The callback is wired after Init and before the port is added, so messages arriving
			// on the new port have a handler. The window handle is passed through to the native
			// library.
			SmartBellInterop.SmartBellNative.SetMessageCallbackIF8((SmartBellInterop.SmartBellNative.EquipmentMessageCallback)BellDeviceBridge.DeviceEventHub.CommandCallback, handle);
			// The port is cast to uint, so a negative argument becomes a large unsigned value
			// rather than failing here.
			SmartBellInterop.SmartBellNative.AddEquipmentIpPort((uint)port, 1);
			LogInfo(ToType(ResolveTypeHandle(0x200004F)), ConcatStrings(LoadString(0x1D38), addressInfo));
		}

		public void LogStatus()
		{
			// Despite the name, this shuts the native library down; calling it before
			// AdvertiseService calls UnInit without a matching Init.
			SmartBellInterop.SmartBellNative.UnInit();
			LogInfo(ToType(ResolveTypeHandle(0x200004F)), LoadString(0x1D7A));
		}

		public void ForwardRecord(string message, uint address, int port)
		{
			// Message, address and port go to the native library unchanged; the address is a uint,
			// not an IPAddress.
			SmartBellInterop.SmartBellNative.SendUpdateTimeMessage(message, address, port);
		}

		private string BuildAddressInfo(int port)
		{
			string result = "";
			IPAddress[] addresses = (IPAddress[])GetHostAddresses(GetHostName());
			for (int index = 0; index < addresses.Length; index++)
			{
				IPAddress address = addresses[index];
				if (GetAddressFamily(address) == AddressFamily.InterNetwork)
				{
					// Each IPv4 address overwrites the previous one, so only the last IPv4 address
					// in the DNS result is logged; with none, the prefix is empty.
					result = (string)ConcatStrings(LoadString(0x1DB6), address.ToString());
				}
			}
			// Only UDP listeners are checked, so a TCP listener on the same port reports the port
			// as free. The text differs: a free port appends its number, a used port appends only
			// a fixed message.
			if (!IsPortListening(port))
			{
				result = (string)ConcatThreeStrings(result, LoadString(0x1DE0), port.ToString());
			}
			else
			{
				result = (string)ConcatStrings(result, LoadString(0x1DC8));
			}
			return result;
		}

		private static bool IsUdpPortInUse(int port)
		{
			bool inUse = false;
			// The listener table is a snapshot; the port can be taken or freed right after the
			// check.
			IPEndPoint[] listeners = (IPEndPoint[])GetActiveUdpListeners2(GetIPGlobalProperties());
			for (int index = 0; index < listeners.Length; index++)
			{
				if (GetPort(listeners[index]) == port)
				{
					inUse = true;
					break;
				}
			}
			return inUse;
		}

		public static int MeasureDisplayWidth(object text)
		{
			int width = 0;
			// Null text throws from the length cast; empty text returns 0.
			for (int index = 0; index < GetStringLength(text); index++)
			{
				// One UTF-16 unit is taken at a time and encoded with the system ANSI code page;
				// one byte counts as width 1, more as width 2. "ab" gives 2, a CJK character that
				// encodes to two bytes gives 2. A character the code page lacks still encodes to
				// its replacement, usually one byte, so it counts as 1.
				if (((Array)GetBytes(GetDefaultEncoding(), GetSubstring(text, index, 1))).Length <= 1)
				{
					width++;
				}
				else
				{
					width += 2;
				}
			}
			return width;
		}

		private void OnPgEvent(int type, int value1, int value2, string text)
		{
		}

		private void OnInfoEvent(string type, string text)
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static DeviceDiagnostics()
		{
			InitializeNative();
			// The static constructor builds the only instance that GetInstance returns. The
			// instance constructor also calls InitializeInstance, so building a second instance
			// registers a second pair of handlers.
			instance = new DeviceDiagnostics();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeNative()
		{
			Bootstrap.StartupHelper.Warmup();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void RegisterPgHandler(object handler)
		{
			BellDeviceBridge.DeviceEventHub.AddPgListener(handler);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void RegisterInfoHandler(object handler)
		{
			BellDeviceBridge.DeviceEventHub.AddInfoListener(handler);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return MetadataResolver.TokenResolver.ResolveTypeHandle(token);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Type ToType(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object LoadString(int id)
		{
			return ObjectFactory.StringTable.NjHTpf4qSg(id);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void LogInfo(Type type, object message)
		{
			QuaviNex.Log.LogHelper.WriteInfoLog(type, (string)message);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHostName()
		{
			return Dns.GetHostName();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHostAddresses(object hostName)
		{
			return Dns.GetHostAddresses((string)hostName);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static AddressFamily GetAddressFamily(object address)
		{
			return ((IPAddress)address).AddressFamily;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsPortListening(int port)
		{
			return IsUdpPortInUse(port);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatThreeStrings(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetIPGlobalProperties()
		{
			return IPGlobalProperties.GetIPGlobalProperties();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetActiveUdpListeners2(object properties)
		{
			return ((IPGlobalProperties)properties).GetActiveUdpListeners();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetPort(object endPoint)
		{
			return ((IPEndPoint)endPoint).Port;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetDefaultEncoding()
		{
			return Encoding.Default;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSubstring(object text, int start, int length)
		{
			return ((string)text).Substring(start, length);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetBytes(object encoding, object text)
		{
			return ((Encoding)encoding).GetBytes((string)text);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetStringLength(object text)
		{
			return ((string)text).Length;
		}
	}
}
