using System.Collections.Generic;

namespace mosquitto.net
{
    public class Arguments
    {
        public const int DefaultKeepAlive = 300;
        public const int DefaultPort = 1883;
        public const string DefaultHost = "localhost";
        public const string DefaultUsername = "";
        public const string DefaultPassword = null;
        public const bool DefaultDebug = false;
        public const bool DefaultClean = true;
        public const Qos DefaultQos = Qos.Once;

        /// <summary>
        /// Created lazily by Handlers on first use; its lambdas set the properties of this
        /// instance.
        /// </summary>
        private Dictionary<string, System.Action<string, string>> _handlers;
        private readonly int _processId;

        public Arguments(System.Uri uri, int processId)
        {
            _processId = processId;

            //init default values
            KeepAlive = DefaultKeepAlive;
            Username = null;
            Password = DefaultPassword;
            Qos = DefaultQos;
            Debug = DefaultDebug;
            Clean = DefaultClean;

            //init from uri
            Port = uri.Port == -1 ? DefaultPort : uri.Port;
            Host = uri.Host;
            // Drops the leading slash of the path, so a URI with no path gives an empty topic.
            Topic = uri.LocalPath.Substring(1);
            Id = string.Format("mosq_sub_{0}", _processId);

            var query = uri.Query;
            if (!string.IsNullOrEmpty(query))
            {
                query = query.Remove(0, 1); //remove questionmark
                string[] args = query.Split('&');
                foreach (var arg in args)
                {
                    // Known keys need text after '='. int.Parse and bool.Parse throw on text they
                    // cannot read, which ends the constructor.
                    var keyValue = arg.Split('=');
                    if (Handlers.ContainsKey(keyValue[0]))
                    {
                        Handlers[keyValue[0]].Invoke(keyValue[0], keyValue[1]);
                    }
                }
            }
        }

        public int KeepAlive { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public Qos Qos { get; private set; }
        public bool Debug { get; private set; }
        public bool Clean { get; private set; }
        public int Port { get; private set; }
        public string Topic { get; private set; }
        public string Host { get; private set; }

        private Dictionary<string, System.Action<string, string>> Handlers
        {
            get
            {
                return _handlers
                       ?? (_handlers = new Dictionary<string, System.Action<string, string>>
                       {
                           {"keepalive", (key, value) => KeepAlive = int.Parse(value)},
                           {"username", (key, value) => Username = value},
                           {"password", (key, value) => Password = value},
                           {"qos", (key, value) => Qos = (Qos) int.Parse(value)},
                           {"debug", (key, value) => Debug = bool.Parse(value)},
                           {"clean", (key, value) => Clean = bool.Parse(value)},
                           {"id", (key, value) => Id = value},
                           {"prefix", (key, value) => Id = string.Format("{0}_{1}", value, _processId)}
                       });
            }
        }

        public string Id { get; private set; }
    }
}
