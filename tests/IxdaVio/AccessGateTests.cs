using System;
using System.Collections.Concurrent;
using System.Threading;
using AccessGate;
using IxdaVio;
using IxdaVio.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Zenraren.Tests.IxdaVio
{
    public class AccessGateTests
    {
        [Fact]
        public void GateOpensOnCommandAndReportsSwipes()
        {
            using (var controller = new GateController(18085))
            {
                var swipes = new BlockingCollection<SwipeCardModelInfo>();
                var connected = new ManualResetEventSlim();
                SmartAccessGateManager.NoticeAccessGateConnResDelegate = (ok, msg) => { if (ok) connected.Set(); };
                SmartAccessGateManager.NoticeGateMessageDelegate = (cmd, card) => swipes.Add(card);
                SmartAccessGateManager.InitSmartGateDevice("127.0.0.1", 18085);
                Assert.True(connected.Wait(5000));

                SmartAccessGateManager.OpenAccessGate(new GateCardInfo { CardNo = "123456", DeviceNo = "223", GateNo = "2", SwipeMode = 1 });
                string frame;
                Assert.True(controller.Received.TryTake(out frame, 5000));
                var sent = JObject.Parse(frame);
                Assert.Equal("SwipeCardToCloudApi", (string)sent["cmd"]);
                Assert.Equal(123456L, (long)sent["data"][0]["cardCode"]);
                Assert.Equal(223L, (long)sent["data"][0]["DeviceNo"]);
                Assert.Equal(2, (int)sent["data"][0]["GateNo"]);

                // A live swipe without its card number is skipped; the next one reaches the desk.
                controller.Push("[{\"key\":1001,\"deviceNo\":223,\"GateNo\":2}]");
                controller.Push("[{\"key\":1001,\"cardCode\":\"778899\",\"deviceNo\":223,\"GateNo\":1,\"swipeMode\":\"1\"}]");
                SwipeCardModelInfo card;
                Assert.True(swipes.TryTake(out card, 5000));
                Assert.Equal("778899", card.CardNo);
                Assert.Equal("223", card.DeviceNo);
                Assert.Equal("1", card.GateNo);
                Assert.Equal(1, card.SwipeMode);
                Assert.False(swipes.TryTake(out card, 300));
            }
        }

        // The echo of a swipe carries no door status, so the door list read before it stays.
        [Fact]
        public void DoorListSurvivesAFrameWithoutStatus()
        {
            // A case run before may have closed its gate; the socket must have seen that first.
            for (int i = 0; i < 50 && SmartAccessGateManager.GetAccessGateConnStatus(); i++) Thread.Sleep(100);
            using (var controller = new GateController(18085))
            {
                var connected = new ManualResetEventSlim();
                SmartAccessGateManager.NoticeAccessGateConnResDelegate = (ok, msg) => { if (ok) connected.Set(); };
                SmartAccessGateManager.InitSmartGateDevice("127.0.0.1", 18085);
                Assert.True(connected.Wait(5000));
                // The controller has taken the connection once it has a request.
                SmartAccessGateManager.GetAccessGateData();
                string frame;
                Assert.True(controller.Received.TryTake(out frame, 5000));

                // Controller 223456789 has two doors.
                controller.Push("[{\"refreshTime\":\"2024-05-01 10:00:00\",\"deviceNo\":223456789}]");
                for (int i = 0; i < 10 && SmartAccessGateManager.GetAccessGateData().Count == 0; i++) { }
                Assert.Equal(2, SmartAccessGateManager.GetAccessGateData().Count);

                controller.Push("[{\"CardNo\":\"123456\",\"description\":\"SwipeCardToCloudApi\"}]");
                Assert.Equal(2, SmartAccessGateManager.GetAccessGateData().Count);
            }
            for (int i = 0; i < 50 && SmartAccessGateManager.GetAccessGateConnStatus(); i++) Thread.Sleep(100);
        }
    }
}
