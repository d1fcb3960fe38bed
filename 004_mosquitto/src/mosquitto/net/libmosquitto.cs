using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;

namespace mosquitto.net
{
    /// <summary>
    /// All native callbacks use Cdecl to match the library. A delegate passed to native code must
    /// stay referenced from managed code for as long as the library may call it, or it may be
    /// collected while native code still holds a pointer to it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogCallback(IntPtr mosquitto, IntPtr cookie, Int32 level, String message);

    /// <summary>
    /// message points to a native message structure that can be read through _Message. It belongs
    /// to the library, so the payload should be copied out before the callback returns.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void MessageCallback(IntPtr mosquitto, IntPtr cookie, IntPtr message);

    /// <summary>
    /// grantedQos points to qosCount native ints.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SubscribeCallback(IntPtr mosquitto, IntPtr cookie, Int32 mid, Int32 qosCount, IntPtr grantedQos);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsubscribeCallback(IntPtr mosquitto, IntPtr cookie, Int32 mid);

    /// <summary>
    /// mid is a UInt16 here, matching the ref UInt16 in mosquitto_publish, so the id reported here
    /// can be compared with the one Publish returned.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PublishCallback(IntPtr mosquitto, IntPtr cookie, UInt16 mid);

    /// <summary>
    /// The values are the wire-level QoS numbers 0 to 2 and are passed to native code as Int32, so
    /// they must not be renumbered.
    /// </summary>
    public enum Qos {
        Once         = 0,
        Confirmation = 1,
        Handshake    = 2,
    }

    [Flags]
    public enum LogPriority : int {
        Info    =  1,
        Notice  =  2,
        Warning =  4,
        Error   =  8,
        Debug   = 16,
        All     =255
    }

    [Flags]
    public enum LogDestination : int {
        MosqLogNone   = 0,  // 0
        MosqLogStdout = 4,  // 1 << 2;
        MosqLogStderr = 8,  // 1 << 3;
    }

    /// <summary>
    /// Field order, types and packing must match the native message structure exactly, because it
    /// is read in place from the pointer given to MessageCallback. Reordering fields or changing a
    /// type would shift every later field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct _Message {
        public UInt16 mid;
        public String topic;
        public IntPtr payload;
        public UInt32 payloadlen;
        public Int32  qos;
        public Boolean retain;
    }

    /// <summary>
    /// Raw P/Invoke declarations. The Int32 results are native error codes, where 0 means success.
    /// mosquitto_lib_init is expected to run before any instance is created, and
    /// mosquitto_lib_cleanup after the last one is destroyed.
    /// </summary>
    public static class libmosquitto
    {
        /// <summary>
        /// These duplicate the LogDestination and LogPriority enum values for code that works with
        /// raw ints, so the two sets must be kept in step.
        /// </summary>
        public const Int32 MOSQ_LOG_NONE   =  0;
        public const Int32 MOSQ_LOG_STDOUT =  4;
        public const Int32 MOSQ_LOG_STDERR =  8;
        public const Int32 MOSQ_LOG_INFO   =  1;
        public const Int32 MOSQ_LOG_NOTICE =  2;
        public const Int32 MOSQ_LOG_WARNING=  4;
        public const Int32 MOSQ_LOG_ERR    =  8;
        public const Int32 MOSQ_LOG_DEBUG  = 16;
        public const Int32 MOSQ_LOG_ALL    = 255;

        // Connect to a remote host and enable this library to receive messages on the subscribed topics
        // 
        // mosq:     IntPtr, a valid mosquitto instance.
        // host:     String, the hostname or ip address of the broker to connect to.
        // port:     Int32,  the network port to connect to.Usually this would be 1883.
        // keepalive Int32,  the number of seconds after which the broker should send a PING message
        // to the client if no other messages have been exchanged in that time.
        // 
        // Return:   ReturnCode, on success returns MOSQ_ERR_SUCCESS. 
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_connect", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern Int32 mosquitto_connect(
            [In] IntPtr mosq, 
            [In] String host, 
            [In] Int32 port, 
            [In] Int32 keepalive);

        // The callback is called when the client receives a CONNACK message from the broker.
        //
        // callback  void callback(struct mosquitto *mosq)
        //           mosq: the mosquitto instance making the callback.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_connect_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_connect_callback_set([In] IntPtr mosq, [In] ConnectCallback on_connect);

        // Cleanup mosqutto instance
        // Make mosquitto unusable.Any previous callback functions set are unset.
        //
        // mosq:     IntPtr, a valid mosquitto inaststnce
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_destroy", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_destroy([In] IntPtr mosq);

        // Disconnect from a broker that was previously connected to by mosquitto_connect
        // It is safe to use this function in a callback, for example when the message callback or when being called due to the broker disconnecting unexpectedly.
        // 
        // mosq:     IntPtr, a valid mosquitto instance.
        // 
        // Return:   ReturnCode, on success returns MOSQ_ERR_SUCCESS.It can return MOSQ_ERR_INVAL if the first argument is invalid.
        //           In that case you must stop using that mosquitto instance immediately, as it has been cleaned up.If this function is called in a message callback the return code may be ignored, as the mosquitto instance has already been cleaned up and is no longer usable.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_disconnect", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_disconnect([In] IntPtr mosq);

        // The callback called when the client has disconnected, either due to a mosquitto_disconnect call or an error.
        //
        // callback  void mosquitto_disconnect_callback(struct mosquitto *mosq)
        //           mosq      : the mosquitto instance making the callback
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_disconnect_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_disconnect_callback_set([In] IntPtr mosq, [In] DisconnectCallback on_disconnect);

        // Shutdown 
        // 
        // Return:   ReturnCode, on success returns MOSQ_ERR_SUCCESS.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_lib_cleanup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_lib_cleanup();

        // Initialise the library
        // Return:   ReturnCode,  on success returns MOSQ_ERR_SUCCESS.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_lib_init", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_lib_init();

        // Retrieve the current version of the library - get version numbers into passed pointers.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_lib_version", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_lib_version(out Int32 major, out Int32 minor, out Int32 revision);

        // Set the logging callback function.
        // This allows you to provide a callback supplied with the library user to trap log messages
        // in whatever manner is most suitable- for example, it might be sent to a dedicated logfile or syslog.
        // 
        // mosq:     IntPtr, a valid mosquitto instance.
        // callback  void mosquitto_log_callback(struct mosquitto *mosq, void *obj, int level, const char *str);
        //           mosq      : the mosquitto instance making the callback.
        //           obj       : the user data provided in mosquitto_new
        //           level     : the log message level from the values
        //           MOSQ_LOG_INFO, MOSQ_LOG_NOTICE, MOSQ_LOG_WARNING, MOSQ_LOG_ERR and MOSQ_LOG_DEBUG.
        //           str       : the message string.
        //
        // Return:   ReturnCode, on success returns MOSQ_ERR_SUCCESS.It can return MOSQ_ERR_INVAL if the first argument is an invalid instance.
        //                       In that case you must stop using that mosquitto instance immediately, as it has been cleaned up.
        //                       If this function is called in a message callback the return code may be ignored, as the mosquitto instance
        //                       has already been cleaned up and is no longer usable.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_log_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_log_init([In] IntPtr mosq, [In] LogCallback onLog);

        // Process the socket connection
        //
        // mosq      : IntPtr, a valid mosquitto instance.
        // timeout   : Int32,  number of milliseconds to wait for network activity.
        //                     Use 0 for instant return. Negative values represent an infinite timeout.
        // max_packets :       This parameter is currently unused and should be set to 1
        //                     for future library compatibility.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_loop", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_loop([In] IntPtr mosq, [In] Int32 timeout, [In] Int32 maxpackets);

        // A function to periodically check the liveness of the connection to the server. 
        // The best method for using this function is to call it regularly on a timer
        //
        // mosq      : IntPtr, a valid mosquitto instance.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_loop_misc", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_loop_misc([In] IntPtr mosq);

        // Carry out network reads.
        // This function will attempt to call all appropiate (not all reads may be appropiate) callbacks.
        //
        // mosq      : IntPtr, a valid mosquitto instance.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_loop_read", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_loop_read([In] IntPtr mosq);

        // Carry out network writes
        //
        // mosq      : IntPtr, a valid mosquitto instance.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_loop_write", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_loop_write([In] IntPtr mosq);

        // The callback is called when the client receives a message.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_message_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void mosquitto_message_callback_set([In] IntPtr mosq, [In] MessageCallback on_message);

        // Set the number of seconds to wait before retrying messages.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_message_retry_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_message_retry_set([In] IntPtr mosq, [In] Int32 message_retry);

        // Create a new instance of libmosquitto
        //
        // id:               String, the client ID used. 
        //                   If NULL is supplied then a random name is generated. Must be unique on connection to a broker.
        // clean_session     bool, set to true to instruct the broker to clean all messages and subscriptions on disconnect,
        //                   false to instruct it to keep them. This MUST be true (or default) if the id parameter is NULL.
        // obj               IntPtr, a user pointer that will be passed as an argument to any callbacks that are specified.
        //
        // Return:
        // On success, returns a mosquitto INstance pointer.
        // On failure, returns a null pointer.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_new", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr mosquitto_new([In] String id, [In, MarshalAs(UnmanagedType.I1)]bool clean_session, [In] IntPtr obj);

        // Publish a message on a given topic.
        //
        // mosq      : IntPtr, a valid mosquitto instance.
        // mid       : UInt16, pointer to an int.  If not NULL, the function will set this to the message id of this particular message. 
        //                   This can be then used with the publish callback to determine when the message has been sent.
        //                   Note that although the MQTT protocol doesn't use message ids for messages with QoS=0, 
        //                   libmosquitto assigns them message ids so they can be tracked with this parameter.
        // topic     : String, null terminated string of the topic to publish to.
        // payloadlen: UInt32, the size of the payload(bytes). Valid values are between 0 and 268,435,455.
        // payload   : IntPtr, pointer to the data to send.  If payloadlen > 0 this must be a valid memory location.
        // qos       : Int32, the qos to use for the publish.
        // retain    : bool,  set to true to make the message retained.
        //
        // Return:   ReturnCode, on success returns MOSQ_ERR_SUCCESS.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_publish", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern Int32 mosquitto_publish_native([In] IntPtr mosq, [In] ref Int32 mid, 
            [In] String topic, [In] UInt32 payloadlen, [In] Byte[] payload, [In] Int32 qos, [In, MarshalAs(UnmanagedType.I1)]bool retain);

        public static Int32 mosquitto_publish([In] IntPtr mosq, [In] ref UInt16 mid, 
            [In] String topic, [In] UInt32 payloadlen, [In] Byte[] payload, [In] Int32 qos, [In, MarshalAs(UnmanagedType.I1)]bool retain)
        {
            Int32 nativeMid = mid;
            Int32 rc = mosquitto_publish_native(mosq, ref nativeMid, topic, payloadlen, payload, qos, retain);
            mid = unchecked((UInt16)nativeMid);
            return rc;
        }

        /// <summary>
        /// The delegate passed here is kept by native code, so the caller must hold a reference to
        /// it until mosquitto_destroy.
        /// </summary>
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_publish_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_publish_callback_set([In] IntPtr mosq, [In] PublishCallback on_publish);

        /// <summary>
        /// Reuses the host, port and keepalive from the last mosquitto_connect, so that call has to
        /// come first.
        /// </summary>
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_reconnect", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_reconnect([In] IntPtr mosq);

        /// <summary>
        /// Returns the instance's network socket handle, for callers that run their own read and
        /// write loop with mosquitto_loop_read and mosquitto_loop_write.
        /// </summary>
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_socket", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_socket([In] IntPtr mosq);

        // Subscribe to a topic
        //
        // mosq              IntPtr, valid mosquitto instance.
        // mid               pointer to an int.  If not NULL, the function will set this to the message id of this particular message. 
        //                   This can be then used with the subscribe callback to determine when the message has been sent.
        // sub               the subscription or pattern to subscribe to.
        // qos               the requested Quality of Service for this subscription.
        //
        // Return:
        // MOSQ_ERR_SUCCESS  on success.
        // MOSQ_ERR_INVAL    if the input parameters were invalid.
        // MOSQ_ERR_NOMEM    if an out of memory condition occurred.
        // MOSQ_ERR_NO_CONN  if the client isn’t connected to a broker.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_subscribe", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int32 mosquitto_subscribe([In] IntPtr mosq, [In] ref Int32 mid, [In]        String sub, [In] Int32 qos);

        // Set the subscribe callback.  This is called when the broker sends a SUBACK in response to a subscription.
        //
        // mosq              IntPtr, valid mosquitto instance.
        // on_subscribe      function to call.
        //                   void subscribe_callback(struct mosquitto *mosq, void *userdata, int mid, int qos_count, const uint8_t *granted_qos) 
        //
        //                   mosq:        the mosquitto instance making the callback.
        //                   userdata:    the user data provided in mosquitto new.
        //                   mid:         the message id of the subscribe message.
        //                   qos_count:   the number of granted subscriptions (size of granted_qos).
        //                   granted_qos: an array of integers indicating the granted QoS for each of the subscriptions.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_subscribe_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_subscribe_callback_set([In] IntPtr mosq, [In] SubscribeCallback on_subscribe);

        // Unsubscribe from a topic
        //
        // mosq:     IntPtr, valid mosquitto instance.
        // mid:      pointer to an int.  If not NULL, the function will set this to the message id of this particular message.
        //           This can be then used with the unsubscribe callback to determine when the message has been sent.
        // sub:      the unsubscription pattern.
        //
        // Return:
        // MOSQ_ERR_SUCCESS on success.
        // MOSQ_ERR_INVAL   if the input parameters were invalid.
        // MOSQ_ERR_NOMEM   if an out of memory condition occurred.
        // MOSQ_ERR_NO_CONN if the client isn’t connected to a broker.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_unsubscribe", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int32 mosquitto_unsubscribe([In] IntPtr mosq, [In] ref Int32 mid, [In] String sub);

        // Set the unsubscribe callback.This is called when the broker receives an UNSUBACK message in response to an unsubscribe.
        //
        // mosq:     IntPtr, valid mosquitto instance.
        // callback  void unsubscribe_callback(struct mosquitto *mosq, void *userdata, int mid);
        //           mosq: the mosquitto instance making the callback.
        //           obj:  the user data provided in mosquitto_new
        //           mid:  the message id of the unsubscribe message.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_unsubscribe_callback_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void mosquitto_unsubscribe_callback_set([In] IntPtr mosq, [In] UnsubscribeCallback on_unsubscribe);

        // Username and password
        // These functions are used to configure the username and password used by the client to authenticate with the broker.
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_username_pw_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int32 mosquitto_username_pw_set([In] IntPtr mosq, [In] String username, [In]String password);

        /// <summary>
        /// payloadlen must not exceed payload.Length. The will is sent during connect, so it has to
        /// be set before mosquitto_connect.
        /// </summary>
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_will_set", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int32 mosquitto_will_set([In] IntPtr mosq, [In] String topic, [In] UInt32 payloadlen, [In] Byte[] payload, [In] Int32 qos, [In, MarshalAs(UnmanagedType.I1)]bool retain);

        /// <summary>
        /// Declared with no instance argument, so the value is not tied to any one mosquitto
        /// instance.
        /// </summary>
        [DllImport("libmosquitto.dll", EntryPoint = "mosquitto_errno", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 mosquitto_errno();
    }
}
