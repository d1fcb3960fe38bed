/*
 * Gives managed code the Windows user32 SetParent call, which moves a native window under another.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaVia.Modules.MDIHepler
{
    public class MDIWin32Native
    {
        /// <summary>
        /// Per Win32, this returns the previous parent's handle, or zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        public static extern IntPtr SetParent(IntPtr childPtr, IntPtr parentPtr);
    }
}
