using System;
using System.Text;
using System.Threading;
using mosquitto.net;
using Xunit;

namespace Zenraren.Tests.Mosquitto
{
    public class MosquittoTests
    {
        [Fact]
        public void PublishedMessageComesBackToTheSubscriber()
        {
            string topic = "zenraren/test/" + Guid.NewGuid().ToString("N");
            using (IMosquitto mqtt = MosquittoFactory.Default("test-" + Guid.NewGuid().ToString("N").Substring(0, 8), true))
            {
                var connected = new ManualResetEventSlim();
                var received = new ManualResetEventSlim();
                Message got = default(Message);
                mqtt.OnConnection += (m, rc) => connected.Set();
                Assert.True(mqtt.Connect("127.0.0.1", 1883, 60) == ReturnCode.Code.Success);
                mqtt.Start();
                Assert.True(connected.Wait(5000), "connected");

                mqtt.Subscribe(topic, Qos.Confirmation, m => { got = m; received.Set(); });
                Thread.Sleep(300);
                ushort mid = 0;
                Assert.True(mqtt.Publish(ref mid, topic, Encoding.UTF8.GetBytes("open room 8"), Qos.Confirmation, false) == ReturnCode.Code.Success);

                Assert.True(received.Wait(5000), "received");
                Assert.Equal(topic, got.Topic);
                Assert.Equal("open room 8", Encoding.UTF8.GetString(got.Payload));
            }
        }
    }
}
