using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace mosquitto.net
{
    /// <summary>
    /// Provides methods and properties to create and operate a Mosquitto MQTT client.
    /// </summary>
    public class Mosquitto : IMosquitto, IDisposable
    {
        #region Fields

        /// <summary>
        /// The native library holds only raw function pointers to these delegates. They are kept in
        /// static fields for the life of the process, because a collected delegate would leave the
        /// library calling freed thunks.
        /// </summary>
        private static readonly MessageCallback MessageCallback;
        private static readonly SubscribeCallback SubscribeCallback;
        private static readonly UnsubscribeCallback UnsubscribeCallback;
        private static readonly PublishCallback PublishCallback;
        private static readonly DisconnectCallback DisconnectCallback;
        private static readonly ConnectCallback ConnectCallback;
        private static readonly LogCallback LogCallback;
        private static int _libraryRefCounter = 0;

        private readonly IntPtr _handle;
        private IObservable<Message> _observable;
        private Task _task;
        private bool _disposed = false;
        private GCHandle _this;
        private CancellationTokenSource _token;
        private readonly Dictionary<string, Qos> _subscriptions = new Dictionary<string, Qos>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="Mosquitto"/> class.
        /// </summary>
        static Mosquitto()
        {
            MessageCallback = new MessageCallback(OnMessageCallback);
            SubscribeCallback = new SubscribeCallback(OnSubscribeCallback);
            UnsubscribeCallback = new UnsubscribeCallback(OnUnsubscribeCallback);
            PublishCallback = new PublishCallback(OnPublishCallback);
            DisconnectCallback = new DisconnectCallback(OnDisconnectCallback);
            ConnectCallback = new ConnectCallback(OnConnectCallback);
            LogCallback = new LogCallback(OnLogCallback);
        }

        /// <summary>
        /// Called when [subscribed].
        /// </summary>
        public event Action<IMosquitto, int, byte[]> OnSubscribe
        {
            add { _onSubscribe = (Action<IMosquitto, int, byte[]>)Delegate.Combine(_onSubscribe, value); }
            remove { _onSubscribe = (Action<IMosquitto, int, byte[]>)Delegate.Remove(_onSubscribe, value); }
        }

        /// <summary>
        /// Called when [on message].
        /// </summary>
        public event Action<IMosquitto, Message> OnMessage
        {
            add { _onMessage = (Action<IMosquitto, Message>)Delegate.Combine(_onMessage, value); }
            remove { _onMessage = (Action<IMosquitto, Message>)Delegate.Remove(_onMessage, value); }
        }

        /// <summary>
        /// Called when [unsubscribed].
        /// </summary>
        public event Action<IMosquitto, int> OnUnsubscribe
        {
            add { _onUnsubscribe = (Action<IMosquitto, int>)Delegate.Combine(_onUnsubscribe, value); }
            remove { _onUnsubscribe = (Action<IMosquitto, int>)Delegate.Remove(_onUnsubscribe, value); }
        }

        /// <summary>
        /// Called when [log].
        /// </summary>
        public event Action<IMosquitto, LogPriority, string> OnLog
        {
            add { _onLog = (Action<IMosquitto, LogPriority, string>) Delegate.Combine(_onLog, value); }
            remove { _onLog = (Action<IMosquitto, LogPriority, string>)Delegate.Remove(_onLog, value); }
        }

        /// <summary>
        /// Each event starts with an empty handler, so the callbacks can invoke it without a null
        /// check.
        /// </summary>
        private Action<IMosquitto, int, byte[]> _onSubscribe = (mqtt,mid,qos) => { };
        private Action<IMosquitto, Message> _onMessage = (mqtt,message) => { };
        private Action<IMosquitto, int> _onUnsubscribe = (mqtt,mid) => { };
        private Action<IMosquitto, LogPriority, string> _onLog = (mqtt,p,msg) => { };
        private Action<IMosquitto, ConnectionResult> _onConnection = (c,rc) => { };
        private Action<IMosquitto, ReturnCode> _onDisconnect = (c,rc) => { };
        private Action<IMosquitto, ReturnCode> _onError = (c,rc) => { };
        private Action<IMosquitto, ushort> _onPublished = (mqtt,mid) => { };

        public Mosquitto(string id, bool clean)
        {
            // Counted so that the last instance to be disposed runs the library cleanup, and the
            // first live instance runs the library init before calling mosquitto_new.
            if (_libraryRefCounter++ == 0)
            {
                libmosquitto.mosquitto_lib_init();
            }

            // A Normal handle roots this instance and gives it a stable pointer. The library hands
            // that pointer back as the cookie in every callback. The handle is freed only in
            // Dispose.
            _this = GCHandle.Alloc(this, GCHandleType.Normal);
            var ptr = GCHandle.ToIntPtr(_this);
            _handle = libmosquitto.mosquitto_new(id, clean, ptr);

            libmosquitto.mosquitto_connect_callback_set(_handle, ConnectCallback);
            libmosquitto.mosquitto_disconnect_callback_set(_handle, DisconnectCallback);
            libmosquitto.mosquitto_unsubscribe_callback_set(_handle, UnsubscribeCallback);
            libmosquitto.mosquitto_publish_callback_set(_handle, PublishCallback);
            libmosquitto.mosquitto_subscribe_callback_set(_handle, SubscribeCallback);
            libmosquitto.mosquitto_message_callback_set(_handle, MessageCallback);
            libmosquitto.mosquitto_log_init(_handle, LogCallback);

            _token = new CancellationTokenSource();
            // The task is only created here, never started. Start replaces it with a running one,
            // and Stop skips it because its status is not Running.
            _task = new Task(Loop, _token.Token, TaskCreationOptions.LongRunning);
      }

        private void Loop()
        {
            while (!_token.IsCancellationRequested)
            {
                // Waits up to 100 ms between polls and returns early once Stop cancels the token.
                _token.Token.WaitHandle.WaitOne(100);
                Poll();
            }
        }

        private void Poll()
        {
            // A negative timeout makes mosquitto_loop use the library default wait for network
            // activity, so this call blocks the loop thread for up to that long.
            ReturnCode rc = libmosquitto.mosquitto_loop(_handle, -1, 1000);
            // NoConnection counts as idle, not as an error. The loop neither reconnects nor raises
            // OnError before the first Connect or after Disconnect.
            if (rc != ReturnCode.Code.Success && rc != ReturnCode.Code.NoConnection )
            {
                Console.WriteLine("mqtt error - {0}", rc);
                // OnError receives the code from the loop, not the one from Reconnect.
                // Subscriptions are restored only after a successful reconnect, since the new
                // session may not carry them.
                if (Reconnect() != ReturnCode.Code.Success)
                {
                    _onError(this as IMosquitto, rc);
                    return;
                }
                
                Resubscribe();

            }
        }

        public void Start()
        {
            // Stopping first keeps a single loop polling the handle. Loop reads _token on every
            // pass, so the token must be replaced before the new task starts.
            Stop();
            _token = new CancellationTokenSource();
            _task = Task.Factory.StartNew(Loop, TaskCreationOptions.LongRunning);
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Called when [on connection].
        /// </summary>
        public event Action<IMosquitto, ConnectionResult> OnConnection
        {
            add { _onConnection = (Action<IMosquitto, ConnectionResult>)Delegate.Combine(_onConnection, value); }
            remove { _onConnection = (Action<IMosquitto, ConnectionResult>)Delegate.Remove(_onConnection, value); }
        }

        /// <summary>
        /// Called when [on disconnect].
        /// </summary>
        public event Action<IMosquitto, ReturnCode> OnDisconnect
        {
            add { _onDisconnect = (Action<IMosquitto, ReturnCode>)Delegate.Combine(_onDisconnect, value); }
            remove { _onDisconnect = (Action<IMosquitto, ReturnCode>)Delegate.Remove(_onDisconnect, value); }
        }

        /// <summary>
        /// Called when [on error].
        /// </summary>
        public event Action<IMosquitto, ReturnCode> OnError
        {
            add { _onError = (Action<IMosquitto, ReturnCode>)Delegate.Combine(_onError, value); }
            remove { _onError = (Action<IMosquitto, ReturnCode>)Delegate.Remove(_onError, value); }
        }

        #endregion Events
         
        #region Properties

        /// <summary>
        /// Gets the version.
        /// </summary>
        public string Version
        {
            get
            {
                int major, minor, revision;
                libmosquitto.mosquitto_lib_version(out major, out minor, out revision);

                return string.Format("{0}.{1}.{2}", major, minor, revision);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initialises the log.
        /// </summary>
        public ReturnCode InitialiseLog()
        {
            return libmosquitto.mosquitto_log_init(_handle, LogCallback);
        }

        /// <summary>
        /// Sets the will.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="payloadlen">The payloadlen.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="qos">The qos.</param>
        /// <param name="retain">if set to <c>true</c> [retain].</param>
        public ReturnCode SetWill(string topic, uint payloadlen, byte[] payload, Qos qos, bool retain)
        {
            return libmosquitto.mosquitto_will_set(_handle, topic, payloadlen, payload, (int) qos, retain);
        }

        /// <summary>
        /// Sets the user name password.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public ReturnCode SetUserNamePassword(string username, string password)
        {
            return libmosquitto.mosquitto_username_pw_set(_handle, username, password);
        }

        /// <summary>
        /// Connects the specified host.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="keepalive">The keepalive.</param>
        public ReturnCode Connect(string host, int port, int keepalive)
        {
            return libmosquitto.mosquitto_connect(_handle, host, port, keepalive);
        }

        /// <summary>
        /// Connects the async.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="keepalive">The keepalive.</param>
        /// <param name="callback">The callback.</param>
        public void ConnectAsync(string host, int port, int keepalive, Action<ReturnCode> callback)
        {
            // Connect runs on a pool thread, and callback runs in a continuation rather than on
            // the caller's thread. If Connect throws, t.Result rethrows inside the continuation
            // and callback is not called.
            Task<ReturnCode>.Factory.StartNew(() => Connect(host, port, keepalive)).ContinueWith(t => callback(t.Result));
        }

        /// <summary>
        /// Reconnects this instance.
        /// </summary>
        public ReturnCode Reconnect()
        {
            return libmosquitto.mosquitto_reconnect(_handle);
        }


        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public ReturnCode Disconnect()
        {
            return libmosquitto.mosquitto_disconnect(_handle);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.
        /// </summary>
        /// <remarks >This code added to correctly implement the disposable pattern.
        /// </remarks>
        public void Dispose()
        {
            //We need to call the dispose method in Mosquitto to close the connection
            Dispose(true);

            //This object will be cleaned up by the Dispose method. Therefore, you should
            //call GC.SuppressFinalize to take this object off the finalization queue and
            //prevent finalization code from executing another time.
            GC.SuppressFinalize(this);
        }
         

        /// <summary>
        /// Called when [public].
        /// </summary>
        public event Action<IMosquitto, ushort> OnPublished
        {
            add { _onPublished = (Action<IMosquitto, ushort>)Delegate.Combine(_onPublished, value); }
            remove { _onPublished = (Action<IMosquitto, ushort>)Delegate.Remove(_onPublished, value); }
        }

        /// <summary>
        /// Publishes the specified topic.
        /// </summary>
        /// <param name="mid">The mid.</param>
        /// <param name="topic">The topic.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="qos">The qos.</param>
        /// <param name="retain">if set to <c>true</c> [retain].</param>
        public ReturnCode Publish(ref ushort mid, string topic, byte[] payload, Qos qos, bool retain)
        {
            // payload must not be null, because its length becomes payloadlen. mid receives the
            // message id assigned by the library.
            return libmosquitto.mosquitto_publish(_handle, ref mid, topic, (uint)payload.Length, payload, (int)qos, retain);
        }

        /// <summary>
        /// Subscribes the specified mid.
        /// </summary>
        /// <param name="mid">The mid.</param>
        /// <param name="topic">The subscription.</param>
        /// <param name="qos">The qos.</param>
        public ReturnCode Subscribe(ref int mid, string topic, Qos qos)
        {
           // The topic is recorded whatever the native call returns. A topic already present keeps
           // the QoS it was first recorded with.
           ReturnCode ret = libmosquitto.mosquitto_subscribe(_handle, ref mid, topic, (int) qos);
            if (!_subscriptions.ContainsKey(topic))
                _subscriptions.Add(topic, qos);
            return ret;
        }

        /// <summary>
        /// Unsubscribe the specified mid.
        /// </summary>
        /// <param name="mid">The mid.</param>
        /// <param name="sub">The sub.</param>
        public ReturnCode Unsubscribe(ref int mid, string sub)
        {
            ReturnCode ret = libmosquitto.mosquitto_unsubscribe(_handle, ref mid, sub);
            // The topic is dropped whatever the native call returns. Removing a topic that was
            // never recorded does nothing.
            _subscriptions.Remove(sub);
            return ret; 
        }

        /// <summary>
        /// Subscribes the specified topic.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="qos">The qos.</param>
        /// <param name="subscribe">The subscribe.</param>
        /// <param name="where">The where.</param>
        public IDisposable Subscribe(string topic, Qos qos, Action<Message> subscribe, Func<Message, bool> where)
        {
            var msgs = Subscribe(topic, qos).Where(where);
            return msgs.Subscribe(subscribe);
        }

        /// <summary>
        /// Subscribes the specified topic.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="qos">The qos.</param>
        /// <param name="subscribe">The subscribe.</param>
        public IDisposable Subscribe(string topic, Qos qos, Action<Message> subscribe)
        {
            var msgs = Subscribe(topic, qos);
            return msgs.Subscribe(subscribe);
        }

        /// <summary>
        /// Subscribes to the specified topic.
        /// </summary>
        /// <param name="topic">The topic.</param>
        /// <param name="qos">The qos.</param>
        public IObservable<Message> Subscribe(string topic, Qos qos)
        {
            int mid = 0;
            ReturnCode ret = Subscribe(ref mid, topic, qos);
            if (ret == ReturnCode.Code.Success)
            {
                // One observable is cached and shared by every topic. Each Rx subscriber attaches
                // its own handlers and receives messages from all subscribed topics, which is why
                // one overload takes a where predicate to filter them.
                return _observable ?? (_observable = Observable.Create<Message>(o =>
                {
                    Action<IMosquitto, Message> handler = (mosquitto, m) => o.OnNext(m);
                    // A disconnect completes the stream. A failed reconnect in Poll fails the
                    // stream with a MosquittoException. Either one ends every current Rx
                    // subscriber.
                    Action<IMosquitto, ReturnCode> disconnect = (mosq, rc) => o.OnCompleted();
                    Action<IMosquitto, ReturnCode> error = (mosq, rc) => o.OnError(new MosquittoException(rc));

                    OnError += error;
                    OnDisconnect += disconnect;
                    OnMessage += handler;
                    // Disposing the Rx subscription detaches only this subscriber's handlers. The
                    // broker subscription stays and remains in _subscriptions.
                    return () =>
                    {
                        this.OnMessage -= handler;
                        this.OnError -= error;
                        this.OnDisconnect -= disconnect;
                    };
                }));
            }
            // Reached only when the native subscribe failed. The topic has still been recorded, so
            // Resubscribe tries it again after a reconnect.
            throw new MosquittoException(ret);
        }

        #endregion Methods

        #region Callbacks

        /// <summary>
        /// Called when [connect callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="rc">The rc.</param>
        private static void OnConnectCallback(IntPtr mosquitto, IntPtr cookie, int rc)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                der._onConnection(der, (ConnectionResult) rc);
            }
        }

        /// <summary>
        /// Called when [disconnect callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="rc">The rc.</param>
        private static void OnDisconnectCallback(IntPtr mosquitto, IntPtr cookie, int rc)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                // The int rc converts implicitly to a ReturnCode here.
                der._onDisconnect(der, rc);
            }
        }

        /// <summary>
        /// Called when [unsubscribe callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="mid">The mid.</param>
        private static void OnUnsubscribeCallback(IntPtr mosquitto, IntPtr cookie, int mid)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                der._onUnsubscribe(der, mid);
            }
        }

        /// <summary>
        /// Called when [public callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="mid">The mid.</param>
        private static void OnPublishCallback(IntPtr mosquitto, IntPtr cookie, ushort mid)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                der._onPublished(der, mid);
            }
        }

        /// <summary>
        /// Called when [subscribe callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="mid">The mid.</param>
        /// <param name="qosCount">The qos count.</param>
        /// <param name="grantedQos">The granted qos, qosCount native ints.</param>
        private static void OnSubscribeCallback(IntPtr mosquitto, IntPtr cookie, int mid, int qosCount, IntPtr grantedQos)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                // qosCount is not forwarded; handlers receive only the granted QoS bytes.
                var qos = new int[qosCount];
                Marshal.Copy(grantedQos, qos, 0, qosCount);
                der._onSubscribe(der, mid, Array.ConvertAll(qos, q => (byte)q));
            }
        }

        /// <summary>
        /// Called when [message callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="message">The message.</param>
        private static void OnMessageCallback(IntPtr mosquitto, IntPtr cookie, IntPtr message)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                // Exceptions from marshalling or from an OnMessage handler are swallowed here so
                // they never unwind into the native caller. A throwing handler loses that message,
                // and any handlers after it in the invocation list are not run.
                try
                {
                    // The native message and its payload belong to the library and are valid only
                    // during this callback. So the fields and payload bytes are copied into a
                    // managed Message before any handler runs.
                    var msg = (_Message)Marshal.PtrToStructure(message, typeof(_Message));
                    var msg2 = new Message()
                        {
                            Mid = msg.mid,
                            Qos = (Qos) msg.qos,
                            Retain = msg.retain,
                            Topic = msg.topic,
                            Payload = new byte[msg.payloadlen]
                        };
                    // Retained messages and messages with an empty payload never reach OnMessage,
                    // so observables returned by Subscribe never see them either.
                    if (msg2.Retain) return;

                    if (msg.payloadlen == 0)
                        return;
                    Marshal.Copy(msg.payload, msg2.Payload, 0, (int) msg.payloadlen);
                    der._onMessage(der, msg2);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Called when [log callback].
        /// </summary>
        /// <param name="mosquitto">The mosquitto.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="level">The level.</param>
        /// <param name="message">The message.</param>
        private static void OnLogCallback(IntPtr mosquitto, IntPtr cookie, int level, string message)
        {
            Mosquitto der = Convert(cookie);
            if (der != null)
            {
                der._onLog(der, (LogPriority) level, message);
            }
        }

        #endregion Callbacks

        #region Helpers

        /// <summary>
        /// Converts the specified cookie.
        /// </summary>
        /// <param name="cookie">The cookie.</param>
        private static Mosquitto Convert(IntPtr cookie)
        {
            // Turns the cookie passed to mosquitto_new back into the owning instance. This depends
            // on _this still being allocated.
            object target = GCHandle.FromIntPtr(cookie).Target;
            return (Mosquitto)target;
        }
        #endregion Helpers


        /// <summary>
        /// Finalizes an instance of the <see cref="Mosquitto"/> class.
        /// </summary>
        ~Mosquitto()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and, optionally, managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged
        /// resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The loop is stopped before the native handle is destroyed, so Poll never runs on
                // a destroyed handle.
                Stop();

                if (disposing)
                {
                    // The token and task are disposed only on the Dispose path, never from the
                    // finalizer.
                    _token.Dispose();
                    if (_task.IsCompleted)
                    {
                        _task.Dispose();
                    }
                }

                _this.Free();
                libmosquitto.mosquitto_destroy(_handle);

                // Library-wide cleanup runs only when every instance counted in the constructor
                // has been disposed.
                if (--_libraryRefCounter == 0)
                {
                    libmosquitto.mosquitto_lib_cleanup();
                }
            }
            // Set on every call, so repeated Dispose calls skip the body.
            _disposed = true;
        }

        private void Resubscribe()
        {
            int mid;
            foreach (var sub in _subscriptions)
            {
                // Each subscribe call gets a fresh id slot.
                mid = 0;
                // This calls the ref overload directly, which never adds a key that is already
                // present, so _subscriptions is not changed while it is being enumerated. The new
                // message ids are discarded.
                Subscribe(ref mid, sub.Key, sub.Value);
            }
        }

        private void Stop()
        {
            // Only a running loop is cancelled and awaited. Waiting on a task that was created but
            // never started would block until someone started it.
            if (_task.Status == TaskStatus.Running)
            {
                _token.Cancel();
                _task.Wait();
            }
        }
    }
}
