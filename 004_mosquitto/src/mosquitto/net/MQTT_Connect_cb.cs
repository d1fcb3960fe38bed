/*
 * Declares the managed signature for the native connect callback and the result codes a connect
 * attempt can report. Each result carries a DescriptionAttribute holding display text.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace mosquitto.net
{
    /// <summary>
    /// Cdecl makes the marshalled function pointer use the C calling convention the native side
    /// expects.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ConnectCallback(IntPtr mosquitto, IntPtr cookie, int rc);

    /// <summary>
    /// Values 0 to 5 follow the MQTT 3.1 CONNACK return codes; 6 is a local catch-all.
    /// </summary>
    public enum ConnectionResult
    {
        [Description("Success")]
        Success = 0,
        [Description("Unacceptable protocol version")]
        IncorrectProtocol = 1,
        [Description("Identifier rejected")]
        IndentifierRejected = 2,
        [Description("Broker unavailable")]
        BrokerUnavailable = 3,
        [Description("Bad username or password")]
        BadUsernameOrPassword = 4,
        [Description("Not authorized")]
        NotAuthorized = 5,
        [Description("Unknown")]
        Unknown = 6
    }
}
