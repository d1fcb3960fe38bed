using System;

namespace mosquitto.net {
    /// <summary>
    /// Contract for a client bound to one native instance. Dispose is expected to release that
    /// instance; no member should be used after it.
    /// </summary>
    public interface IMosquitto : IDisposable {
        String Version { get; }

        event Action<IMosquitto, ConnectionResult> OnConnection;
        event Action<IMosquitto, ReturnCode>       OnDisconnect;
        event Action<IMosquitto, ReturnCode>       OnError;
        event Action<IMosquitto, LogPriority, String> OnLog;

        ReturnCode InitialiseLog();
        /// <summary>
        /// payloadlen is passed on separately from payload, so it has to match the array length. A
        /// larger value makes native code read past the end of the array.
        /// </summary>
        ReturnCode SetWill(String topic, uint payloadlen, byte[] payload, Qos qos, Boolean retain);
        ReturnCode SetUserNamePassword(String username, String password);
        /// <summary>
        /// keepalive is in seconds. A nonzero ReturnCode is a failure code to check, not an
        /// exception.
        /// </summary>
        ReturnCode Connect    (String host, Int32 port, Int32 keepalive);
        /// <summary>
        /// The result goes to callback instead of the return value, so the caller must not assume a
        /// connection when this method returns.
        /// </summary>
        void       ConnectAsync(String host, Int32 port, Int32 keepalive, Action<ReturnCode> callback);
        /// <summary>
        /// Network traffic is handled by a loop over the native instance. Without it, no callback
        /// events such as OnMessage or OnPublished are raised.
        /// </summary>
        void       Start();
        ReturnCode Reconnect();
        ReturnCode Disconnect();

        // subscribe to a topic
        event Action<IMosquitto, Int32, Byte[]>  OnSubscribe;
        /// <summary>
        /// Raised for every message received, whatever the topic. The observable Subscribe
        /// overloads narrow this to a single topic.
        /// </summary>
        event Action<IMosquitto, Message>       OnMessage;
        event Action<IMosquitto, Int32>          OnUnsubscribe;
        // sub = "my/topic/#"
        // qos is the maximum qos that will be received for this subscription.
        ReturnCode Subscribe(ref Int32 mid, String sub, Qos qos);
        /// <summary>
        /// mid is set to the message id that OnUnsubscribe reports later, so the two can be
        /// matched.
        /// </summary>
        ReturnCode Unsubscribe(ref Int32 mid, String sub);

        // Reactive Subscribe returns an observable object for observing topics and disposing when complete.
        IObservable<Message> Subscribe(String topic, Qos qos);
        /// <summary>
        /// Disposing the returned object stops the callback; the action is not called again after
        /// that.
        /// </summary>
        IDisposable Subscribe(String topic, Qos qos, Action<Message> subscribe);
        IDisposable Subscribe(String topic, Qos qos, Action<Message> subscribe, Func<Message, Boolean> @where);

        // publish a message
        event Action<IMosquitto, ushort>     OnPublished;
        /// <summary>
        /// mid is set even for Qos.Once, so OnPublished can be matched for every qos level.
        /// </summary>
        ReturnCode Publish(ref UInt16 mid, String topic, Byte[] payload, Qos qos, Boolean retain);
    }
}
