/*
 * Runs as a WebSocketSharp behavior, one instance per client session. On connect it sends a
 * JSON-serialized FaceModel as a greeting, logs the session, and records its ID in the shared
 * PublicVariables.CurrentWSClientMap. On close it broadcasts a disconnect notice to the remaining
 * sessions, logs it, and removes the ID from that map. Incoming messages are ignored.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using QuaviNex.Log;
using ElmeVia.Modules.StaticVariables;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace ElmeVia.Modules.Modules
{
    public class CustomWebSocketService : WebSocketBehavior
    {
        protected override void OnOpen()
        {
            FaceModel entity = new FaceModel();
            // Newtonsoft serializes the public field, so the client receives an object with a
            // single "code" property.
            string jsonStr = JsonConvert.SerializeObject(entity);
            // 发送欢迎消息  
            Send(jsonStr);
            LogHelper.WriteInfoLog(GetType(), this.GetType() + "," + ID + "连接成功！");
            // 接受客户端连接数据
            string websocketClientSN = ID;
            if (!string.IsNullOrEmpty(websocketClientSN))
            {
                // The map is static and shared across all sessions, so both adding and removing
                // lock on it; the ContainsKey check keeps a repeated ID from making Add throw.
                lock (PublicVariables.CurrentWSClientMap)
                {
                    if (!PublicVariables.CurrentWSClientMap.ContainsKey(websocketClientSN))
                    {
                        PublicVariables.CurrentWSClientMap.Add(websocketClientSN, websocketClientSN);
                    }
                }
            }
        }
        /// <summary>
        /// Client messages are accepted but discarded; the service only pushes data.
        /// </summary>
        protected override void OnMessage(MessageEventArgs e)
        {
        }
        protected override void OnClose(CloseEventArgs e)
        {
            // 接受客户端断开数据
            Sessions.Broadcast(this.GetType() + "," + ID + "已断开连接");
            LogHelper.WriteInfoLog(GetType(), this.GetType() + "," + ID + "断开连接！");
            // Any exception during removal is swallowed, so OnClose itself does not throw.
            try
            {
                lock (PublicVariables.CurrentWSClientMap)
                {
                    if (PublicVariables.CurrentWSClientMap.ContainsKey(ID))
                    {
                        PublicVariables.CurrentWSClientMap.Remove(ID);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
