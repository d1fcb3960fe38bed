/*
 * Declares the Cdecl managed signature for the native disconnect callback.
 */
using System;
using System.Runtime.InteropServices;

namespace mosquitto.net
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DisconnectCallback(IntPtr mosquitto, IntPtr cookie, int rc);
}
