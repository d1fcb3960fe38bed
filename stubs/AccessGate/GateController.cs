// Stand-in for the access-gate controller, a device that is not here: a websocket server on
// 127.0.0.1 that keeps every frame its client sends and pushes the frames it is given.
using System.Collections.Concurrent;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace AccessGate
{
    public sealed class GateController : System.IDisposable
    {
        private readonly WebSocketServer _server;

        public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

        public GateController(int port)
        {
            _server = new WebSocketServer(System.Net.IPAddress.Loopback, port, false);
            _server.AddWebSocketService<Session>("/", () => new Session(this));
            _server.Start();
        }

        /// <summary>Sends a frame to every connected client.</summary>
        public void Push(string frame)
        {
            _server.WebSocketServices["/"].Sessions.Broadcast(frame);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private sealed class Session : WebSocketBehavior
        {
            private readonly GateController _owner;

            public Session(GateController owner)
            {
                _owner = owner;
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                _owner.Received.Add(e.Data);
            }
        }
    }
}
