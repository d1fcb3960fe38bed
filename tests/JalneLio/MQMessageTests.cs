using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Threading;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using JalneLio;
using RabbitMQ.Client;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.JalneLio
{
    public class MQMessageTests
    {
        [Fact]
        public void MessageSentToTheShopExchangeReachesTheBaseCallback()
        {
            // The shop build reads the MQ address from its parameter table, here this machine.
            TestDatabase.EnsureCreated();
            EnvironmentHelper.CurrentEnvironment = EnvironmentType.PRO;
            BaseWebManager.UpdateMQURLAddress("127.0.0.1");

            var received = new BlockingCollection<string>();
            var mq = FWMQMsgManager.Instance;
            mq.delegateMQMsgBASE = json => received.Add(json);
            Assert.True(mq.CreateQueue("C1001", "0002", TZXMQEnum.TZXMQ_BASE));

            string json1 = "{\"MQMsgType\":\"BASE\",\"table\":\"base_room_Info\",\"pk\":7}";
            Assert.True(mq.SendMessage(string.Format(Config.EXCHANGENAME_, "C1001", "0002"), "BASE", 2, Encoding.UTF8.GetBytes(json1)));
            // A message of another kind has no handler here and is dropped.
            mq.SendMessage(string.Format(Config.EXCHANGENAME_, "C1001", "0002"), "BASE", 2, Encoding.UTF8.GetBytes("{\"MQMsgType\":\"MEM\"}"));

            string got;
            Assert.True(received.TryTake(out got, 5000));
            Assert.Equal(json1, got);
            Assert.False(received.TryTake(out got, 500));
            mq.CloseMQDeleteQueue("C1001", "0002", TZXMQEnum.TZXMQ_BASE);

            // Channels left open block the finalizer at exit, so the manager's own teardown runs.
            mq.delegateMQMsgBASE = null;
            typeof(FWMQMsgManager).GetMethod("DestroyMQiModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mq, null);
        }

        [Fact]
        public void AfterTheConnectionDropsTheShopQueueIsConsumedAgain()
        {
            TestDatabase.EnsureCreated();
            EnvironmentHelper.CurrentEnvironment = EnvironmentType.PRO;
            BaseWebManager.UpdateMQURLAddress("127.0.0.1");

            var received = new BlockingCollection<string>();
            var mq = FWMQMsgManager.Instance;
            mq.delegateMQMsgBASE = json => received.Add(json);
            Assert.True(mq.CreateQueue("C1001", "0002", TZXMQEnum.TZXMQ_BASE));
            try
            {
                // The connection goes down; its shutdown handler connects again and rebuilds the
                // queue and consumer of every kind that has a handler.
                ((IConnection)typeof(FWMQMsgManager).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mq)).Close();

                string json1 = "{\"MQMsgType\":\"BASE\",\"table\":\"base_duty_info\",\"pk\":3}";
                bool sent = false;
                for (int i = 0; i < 100 && !sent; i++)
                {
                    sent = mq.SendMessage(string.Format(Config.EXCHANGENAME_, "C1001", "0002"), "BASE", 2, Encoding.UTF8.GetBytes(json1));
                    if (!sent)
                        Thread.Sleep(100);
                }
                Assert.True(sent, "reconnected");

                string got;
                Assert.True(received.TryTake(out got, 5000));
                Assert.Equal(json1, got);
            }
            finally
            {
                mq.CloseMQDeleteQueue("C1001", "0002", TZXMQEnum.TZXMQ_BASE);
                mq.delegateMQMsgBASE = null;
                typeof(FWMQMsgManager).GetMethod("DestroyMQiModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mq, null);
            }
        }
    }
}
