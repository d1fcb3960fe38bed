using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BribeRo;
using BribeRo.DelegateModel;
using BribeRo.Model;
using BribeRo.Model.SelvoDor;
using WifiBellOcx;
using Xunit;

namespace Zenraren.Tests.BribeRo
{
    /// <summary>
    /// Frames from the WiFi bell control go to JXDBellBusinessManager.JXDBellCommand, as the
    /// control's dataarrival handler in SelvoDorBellManager hands them on, and end in the delegate
    /// the front desk registered through MiriRix.Set*Delegate.
    /// </summary>
    public class BellFrameTests
    {
        private readonly WifiBellPort device = new WifiBellPort();
        private readonly JXDBellBusinessManager manager = new JXDBellBusinessManager();
        private Dictionary<string, DateTime> onlineDevices = new Dictionary<string, DateTime>();
        private string lastMsgStr;

        public BellFrameTests()
        {
            device.dataarrival += (strMsg, nLen) =>
            {
                string msgStr;
                manager.JXDBellCommand(strMsg, null, ref onlineDevices, out msgStr);
                lastMsgStr = msgStr;
            };
        }

        [Fact]
        public void OpenRoomFrameOverUdpReachesTheOpenRoomDelegate()
        {
            BellDeviceOpenRoomResult seen = null;
            var arrived = new ManualResetEventSlim();
            MiriRix.SetBellFunctionDelegate((BellDeviceOpenRoomResult info, out bool isBzCard, out string result) =>
            {
                seen = info;
                isBzCard = false;
                result = "开房成功";
                arrived.Set();
                return 0;
            });
            device.localport = 0;
            device.portopen = true;
            try
            {
                byte[] frame = Encoding.Default.GetBytes("192.168.1.20-0102-6013-cmd=openroom;bz=8001");
                using (var bell = new UdpClient())
                {
                    bell.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, device.BoundPort));
                }
                Assert.True(arrived.Wait(5000));
            }
            finally
            {
                device.portopen = false;
            }
            Assert.Equal("0102", seen.bellDeviceInfo.strDeviceID);
            Assert.Equal("8001", seen.strBzCardID);
            Assert.True(onlineDevices.ContainsKey("0102"));
        }

        [Fact]
        public void GoodsOrderFrameReachesTheGoodsBillDelegate()
        {
            GoodsOrderRes order = null;
            MiriRix.SetBellDeviceGoodsBillDelegate((GoodsOrderRes goods, out string errorMsg) =>
            {
                order = goods;
                errorMsg = "";
                return 0;
            });
            device.Arrive("192.168.1.21-0205-6013-cmd=goods;bz=8002;kr=5001;id=12;count=2;sp=1");
            Assert.Equal("0205", order.bellDeviceInfo.strDeviceID);
            Assert.Equal("8002", order.strBzCardID);
            Assert.Equal("5001", order.strKeRenCardID);
            var item = Assert.Single(order.GoodsInfos);
            Assert.Equal(12u, item.nGoodsID);
            Assert.Equal(2u, item.nGoodsCount);
        }

        [Fact]
        public void FrameWithoutPayloadIsRefusedWithoutCallingTheBusiness()
        {
            bool called = false;
            MiriRix.SetBellDeviceGoodsBillDelegate((GoodsOrderRes goods, out string errorMsg) =>
            {
                called = true;
                errorMsg = "";
                return 0;
            });
            device.Arrive("192.168.1.22-0301-6013");
            Assert.False(called);
            Assert.Equal("错误！ComAis的192.168.1.22-0301-6013命令没执行", lastMsgStr);
        }

        [Fact]
        public void RepeatedFrameReplaysTheStoredReplyInsteadOfOrderingTwice()
        {
            int calls = 0;
            MiriRix.SetBellDeviceGoodsBillDelegate((GoodsOrderRes goods, out string errorMsg) =>
            {
                calls++;
                errorMsg = "";
                return 0;
            });
            string frame = "192.168.1.23-0402-6013-cmd=goods;bz=8003;kr=5002;id=7;count=1;sp=1";
            device.Arrive(frame);
            device.Arrive(frame);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void BookingQueryWithElevenTechniciansIsAnsweredAndStored()
        {
            int calls = 0;
            MiriRix.SetBellDeviceQueryReservationTechDelegate((TechnicianStatusResult query, out List<TechnicianInfoResult> techs) =>
            {
                calls++;
                techs = new List<TechnicianInfoResult>();
                for (uint number = 1; number <= 11; number++)
                {
                    techs.Add(new TechnicianInfoResult { uintJiShiNumber = number, ISex = 1 });
                }
                return 0;
            });
            string frame = "192.168.1.24-0503-6013-cmd=querybook;bz=8004;kr=5003";
            device.Arrive(frame);
            device.Arrive(frame);
            Assert.Equal(1, calls);
        }
    }
}
