using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using mosquitto.net;
using QuaviNex.Log;

namespace QuaviNex.Mosquitto
{
    public class MosquittoClient
    {
        public delegate void MosquittoClientConnectionDelegate(ConnectionResult connectionResultCode);

        public delegate void MosquittoClientDisconnectDelegate(ReturnCode disconnectReturnCode);

        public delegate void MosquittoClientMessageDelegate(string strTopic, string strPayload);

        /// <summary>
        /// Each delegate may be null and is then skipped. Assign it before calling mqtt_Connect, or
        /// the connection callback raised during connecting finds nothing to call.
        /// </summary>
        public static MosquittoClientConnectionDelegate delegateMosquittoClientConnection;

        public static MosquittoClientDisconnectDelegate delegateMosquittoClientDisconnect;

        public static MosquittoClientMessageDelegate delegateMosquittoClientMessage;

        /// <summary>
        /// Replaced by each mqtt_Connect call that passes validation and never cleared.
        /// mqtt_OnMessage reads its Qos after the connect has returned.
        /// </summary>
        private static Arguments arguments;

        /// <summary>
        /// Null before the first connect and after mqtt_Disconnect finishes. mqtt_Disconnect tests
        /// this field to return false early.
        /// </summary>
        private static IMosquitto mqtt;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool mqtt_Connect(string host, int port, Qos qos, string topicname, bool isDebug, string username = "<MQTT_USERNAME>", string passwrod = "<MQTT_PASSWORD>")
        {
            bool result = false;
            // Rejects an empty host, username or passwrod, port 0 and a qos whose int value is
            // negative, before any static state changes. After a rejection, arguments and mqtt
            // keep their earlier values.
            if (string.IsNullOrEmpty(host) || port == 0 || (int)qos < 0 || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(passwrod))
            {
                return result;
            }
            string arg = isDebug ? "true" : "false";
            string uriString = string.Format("mqtt://{0}:{1}/{2}?debug={3}&qos={4}&username={5}&password={6}&keepalive={7}&clean=true", new object[]
            {
                host,
                port,
                topicname,
                arg,
                (int)qos,
                username,
                passwrod,
                60
            });
            // The Uri and arguments are built outside the try block, so anything thrown here
            // reaches the caller instead of producing a false return.
            Uri uri = new Uri(uriString);
            arguments = new Arguments(uri, Process.GetCurrentProcess().Id);
            // The logged values are read back from arguments, so they show what was parsed out of
            // the URI rather than the raw parameters.
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "mqtt_Connect(...)");
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Host = " + arguments.Host);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Port = " + arguments.Port);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Qos = " + arguments.Qos);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "debug = " + arguments.Debug);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "username = " + arguments.Username);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "topic = " + arguments.Topic);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "KeepAlive = " + arguments.KeepAlive);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Clean = " + arguments.Clean);
            try
            {
                // mqtt is replaced before Connect runs. It therefore stays set if Connect fails or
                // throws, and mqtt_Disconnect will still disconnect and dispose it.
                mqtt = MosquittoFactory.Default(arguments.Id, arguments.Clean);
                LogHelper.WriteInfoLog(typeof(MosquittoClient), "Version = " + mqtt.Version);
                if (arguments.Debug)
                {
                    mqtt.InitialiseLog();
                }
                if (!string.IsNullOrEmpty(arguments.Username))
                {
                    mqtt.SetUserNamePassword(arguments.Username, arguments.Password);
                }
                // These handlers are attached before Connect so that callbacks raised while
                // connecting are caught.
                mqtt.OnError += mqtt_OnError;
                mqtt.OnConnection += mqtt_OnConnection;
                mqtt.OnDisconnect += mqtt_OnDisconnect;
                mqtt.OnLog += mqtt_OnLog;
                ReturnCode returnCode = mqtt.Connect(arguments.Host, arguments.Port, arguments.KeepAlive);
                // Only a Success code starts the client and subscribes. Any other code returns
                // false without an exception.
                if (returnCode.Value == ReturnCode.Code.Success)
                {
                    mqtt.Start();
                    // The subscribe and message handlers go on after Start but before Subscribe,
                    // so the subscription acknowledgement and messages on the topic reach them.
                    mqtt.OnSubscribe += mqtt_OnSubscribe;
                    mqtt.OnMessage += mqtt_OnMessage;
                    Subscribe(mqtt, arguments);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere from client creation to Subscribe is logged, and the
                // method returns false.
                LogHelper.WriteErrorLog(typeof(MosquittoClient), "ex: " + ex + "ex.Message: " + ex.Message, ex);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool mqtt_Disconnect()
        {
            bool result = false;
            if (mqtt == null)
            {
                return result;
            }
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "mqtt_Disconnect()");
            try
            {
                // result reflects only the Disconnect return code. Dispose and the reset to null
                // run whatever that code is, but if Disconnect or Dispose throws, mqtt stays set.
                ReturnCode returnCode = mqtt.Disconnect();
                if (returnCode.Value == ReturnCode.Code.Success)
                {
                    result = true;
                }
                mqtt.Dispose();
                mqtt = null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(MosquittoClient), "mqtt_Disconnect(), ex.Message = " + ex.Message, ex);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mqtt_OnLog(IMosquitto mqtt, LogPriority priority, string strDebugMessage)
        {
            // The local timestamp with milliseconds is embedded in the text, in addition to
            // whatever the logger itself records.
            string text = string.Format("mqtt_OnLog({0}: {1} - [{2}])", priority, strDebugMessage, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff"));
            LogHelper.WriteDebugLog(typeof(MosquittoClient), text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mqtt_OnError(IMosquitto mqtt, ReturnCode errorCode)
        {
            string strMessage = string.Format("mqtt_OnError(mqtt = {0}, ReturnCode = {1}", mqtt, errorCode);
            LogHelper.WriteErrorLog(typeof(MosquittoClient), strMessage, null);
            // Errors go to the disconnect delegate with their code, so a handler cannot tell an
            // error from a disconnect by the call alone.
            if (delegateMosquittoClientDisconnect != null)
            {
                delegateMosquittoClientDisconnect(errorCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Subscribe(IMosquitto mqtt, Arguments args)
        {
            string arg = string.Format("Publish(mqtt = {0}, args = {1}", mqtt, args);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Subscribe: " + arg);
            int num = 0;
            // num is passed by ref and not read afterwards. The topic and Qos come from args,
            // which mqtt_Connect supplies as the static arguments.
            mqtt.Subscribe(ref num, args.Topic, args.Qos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mqtt_OnDisconnect(IMosquitto mqtt, ReturnCode returnCode)
        {
            string arg = string.Format("mqtt_OnDisconnect(mqtt = {0}, ReturnCode = {1}", mqtt, returnCode);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Disconnected: " + arg);
            if (delegateMosquittoClientDisconnect != null)
            {
                delegateMosquittoClientDisconnect(returnCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mqtt_OnConnection(IMosquitto mqtt, ConnectionResult connectionResultCode)
        {
            // Description() is used only for the log text; the delegate receives the raw
            // ConnectionResult.
            string arg = string.Format("mqtt_OnConnection(mqtt = {0}, ConnectionResult = {1}", mqtt, connectionResultCode.Description());
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Connected: " + arg);
            if (delegateMosquittoClientConnection != null)
            {
                delegateMosquittoClientConnection(connectionResultCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mqtt_OnMessage(IMosquitto mqtt, Message message)
        {
            // A retained message is answered by publishing an empty, retained payload to the
            // message's own topic and is not passed on to the message delegate.
            if (message.Retain)
            {
                // The empty retained publish uses the Qos of the last connect. GetBytes("") yields
                // a zero-length array, and num is discarded.
                ushort num = 0;
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes("");
                mqtt.Publish(ref num, message.Topic, bytes, arguments.Qos, true);
            }
            else
            {
                string arg = string.Format("mqtt_OnMessage(mqtt = {0}, Message = {1}", mqtt, message);
                LogHelper.WriteInfoLog(typeof(MosquittoClient), "Message: " + arg);
                LogHelper.WriteDebugLog(typeof(MosquittoClient), "#Mid = " + message.Mid);
                LogHelper.WriteDebugLog(typeof(MosquittoClient), "Topic = " + message.Topic);
                // The payload is decoded as UTF-8, both for this log line and for the string
                // handed to the delegate.
                LogHelper.WriteDebugLog(typeof(MosquittoClient), "Payload = " + System.Text.Encoding.UTF8.GetString(message.Payload));
                LogHelper.WriteDebugLog(typeof(MosquittoClient), "Time = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff"));
                if (delegateMosquittoClientMessage != null)
                {
                    delegateMosquittoClientMessage(message.Topic, System.Text.Encoding.UTF8.GetString(message.Payload));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mqtt_OnSubscribe(IMosquitto mqtt, int subId, byte[] grantedQos)
        {
            // Nothing here is passed to the delegates; the subscription id and granted QoS are
            // only logged.
            string arg = string.Format("mqtt_OnSubscribe(mqtt = {0}, arg2 = {1}, arg3 = {2}", mqtt, subId, grantedQos);
            LogHelper.WriteInfoLog(typeof(MosquittoClient), "Subscribe: " + arg);
            LogHelper.WriteDebugLog(typeof(MosquittoClient), "mqtt_OnSubscribe(...) #Number subs. " + subId + ", " + grantedQos);
        }
    }
}
