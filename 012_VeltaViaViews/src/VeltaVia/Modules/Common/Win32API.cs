using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.Common
{
	/// <summary>
	/// Thin wrappers over user32, kernel32 and shell32, plus locale and address helpers.
	/// </summary>
	public class Win32API
	{
		public const int WM_KEYDOWN = 0x0100;

		public const int LOCALE_SLONGDATE = 0x20; // long date format string
		public const int LOCALE_SSHORTDATE = 0x1F; // short date format string
		public const int LOCALE_STIME = 0x1003;   // time format string

		/// <summary>
		/// Window handles are declared as int, which only holds 32 bits.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessageW")]
		public static extern int SendMessage(int hwnd, int wMsg, int wParam, int lParam);

		[DllImport("user32.dll", EntryPoint = "PostMessageW")]
		public static extern int PostMessage(int hwnd, int wMsg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern int GetForegroundWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr GetLastActivePopup(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int GetFocus();

		[DllImport("user32.dll")]
		public static extern int AttachThreadInput(int idAttach, int idAttachTo, int fAttach);

		[DllImport("user32.dll")]
		public static extern int GetWindowThreadProcessId(int hwnd, int lpdwProcessId);

		[DllImport("Kernel32.dll")]
		public static extern int GetCurrentThreadId();

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("Kernel32.dll")]
		public static extern int GetSystemDefaultLCID();

		[DllImport("Kernel32.dll", EntryPoint = "SetLocaleInfoA")]
		public static extern int SetLocaleInfo(int Locale, int LCType, string lpLCData);

		[DllImport("shell32.dll")]
		public static extern IntPtr ShellExecute(
								int hwnd,
								string lpOperation,
								string lpFile,
			string lpParameters,
				string lpDirectory,
				int nShowCmd
		);


		public enum ShowWindowCommands
		{
			/// <summary>
			/// Hides the window and activates another window.
			/// </summary>
			SW_HIDE = 0,
			/// <summary>
			/// Activates and displays a window. If the window is minimized or 
			/// maximized, the system restores it to its original size and position.
			/// An application should specify this flag when displaying the window 
			/// for the first time.
			/// </summary>
			SW_SHOWNORMAL = 1,
			/// <summary>
			/// Aliases share the value of the preceding member, so converting the number back to a
			/// name may give either one.
			/// </summary>
			SW_NORMAL = 1,
			/// <summary>
			/// Activates the window and displays it as a minimized window.
			/// </summary>
			SW_SHOWMINIMIZED = 2,
			/// <summary>
			/// Maximizes the specified window.
			/// </summary>
			SW_SHOWMAXIMIZED = 3,
			SW_MAXIMIZE = 3,
			/// <summary>
			/// Displays a window in its most recent size and position. This value 
			/// is similar to the SW_SHOWNORMAL, except the window is not activated.
			/// </summary>
			SW_SHOWNOACTIVATE = 4,
			/// <summary>
			/// Activates the window and displays it in its current size and position.
			/// </summary>
			SW_SHOW = 5,
			/// <summary>
			/// Minimizes the specified window and activates the next top-level 
			/// window in the Z order.
			/// </summary>
			SW_MINIMIZE = 6,
			/// <summary>
			/// Displays the window as a minimized window. This value is similar to
			/// the SW_SHOWMINIMIZED, except the window is not activated.
			/// </summary>
			SW_SHOWMINNOACTIVE = 7,
			/// <summary>
			/// Displays the window in its current size and position. This value is 
			/// similar to the SW_SHOW, except the window is not activated.
			/// </summary>
			SW_SHOWNA = 8,
			/// <summary>
			/// Activates and displays the window. If the window is minimized or 
			/// maximized, the system restores it to its original size and position.
			/// An application should specify this flag when restoring a minimized window.
			/// </summary>
			SW_RESTORE = 9,


			SW_SHOWDEFAULT = 10,
			SW_MAX = 10

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDateTimeFormat()
		{
			// Failures are only written to the console; a failed call returns zero instead of
			// throwing, so it passes silently.
			try
			{
				// Changes the system-wide default locale rather than this process's culture, so
				// every program that reads these settings sees the new formats.
				int sysLocale = GetSystemDefaultLCID();
				// Times become 24-hour with seconds; both date formats become year-month-day, e.g.
				// 2024-03-05.
				SetLocaleInfo(sysLocale, LOCALE_STIME, "HH:mm:ss");
				SetLocaleInfo(sysLocale, LOCALE_SSHORTDATE, "yyyy-MM-dd");
				// The ANSI entry point is used, so the format strings must stay plain ASCII.
				SetLocaleInfo(sysLocale, LOCALE_SLONGDATE, "yyyy-MM-dd");
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLocalIp()
		{
			// Resolves this machine's own host name and returns the first IPv4 entry in resolver
			// order.
			string ip = Dns.GetHostName();

			IPHostEntry ipHE = Dns.GetHostEntry(ip);
			if (ipHE != null)
			{
				foreach (IPAddress _IPAddress in ipHE.AddressList)
				{
					if (_IPAddress.AddressFamily == AddressFamily.InterNetwork)
					{
						// The address is already IPv4 here, so the mapping leaves it unchanged.
						return _IPAddress.MapToIPv4().ToString();
					}
				}
			}
			// Falls back to loopback when the host has no IPv4 address.
			return "127.0.0.1";
		}
	}
}
