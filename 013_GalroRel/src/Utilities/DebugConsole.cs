/*
 * Writes to the console only in builds that define DEBUG; in other builds the Conditional
 * attribute removes each call, including evaluation of its arguments.
 */
using System;
using System.Diagnostics;

namespace GalroRel.Utilities
{
	public class DebugConsole
	{
		private DebugConsole() {}

		[Conditional("DEBUG")]
		public static void Write(string s)
		{
			Console.Write(s);
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}
	}
}
