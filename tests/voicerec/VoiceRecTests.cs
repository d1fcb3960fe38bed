using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using voice_rec;
using Xunit;

namespace Zenraren.Tests.voicerec
{
    // The intercom program on the bzq database (018_voicerec/voicerec_mysql.sql, run by
    // tests/services.sh) and the X display that services.sh starts for WinForms.
    [Collection("voicerec")]
    public class VoiceRecTests : IDisposable
    {
        const string Conn = "server=127.0.0.1;port=3306;database=bzq;user id=bzq;password=bzq;charset=utf8mb4";
        readonly string recdir = Path.Combine(Path.GetTempPath(), "voicerec_" + Guid.NewGuid().ToString("N"));
        Form1 form;

        public VoiceRecTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                Environment.SetEnvironmentVariable("DISPLAY", ":99");
            Directory.CreateDirectory(recdir);
            Sql("update BZQ_Set set setvalue=@v where setitem='语音文件保存路径'", recdir);
            Sql("update BZQ_Set set setvalue=@v where setitem='催钟服务器IP'", "127.0.0.1");
            Sql("update BZQ_Set set setvalue=@v where setitem='报钟器类型'", "BZQ_11");
            Sql("delete from bzq_devicedata");
            Sql("delete from bzq_send");
            Sql("delete from bzq_send_data");
            Sql("delete from bzq_voicemessage");
        }

        public void Dispose()
        {
            if (form != null)
            {
                Call("Form1_FormClosed", null, null);
                form.Dispose();
            }
            Directory.Delete(recdir, true);
            Sql("update BZQ_Set set setvalue='bzq_voice' where setitem='语音文件保存路径'");
            Sql("delete from bzq_devicedata");
        }

        static object Sql(string sql, params object[] values)
        {
            using (var con = new MySqlConnection(Conn))
            using (var cmd = new MySqlCommand(sql, con))
            {
                con.Open();
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue(i == 0 ? "@v" : "@v" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        static void Room(string roomno, int frontport, int port)
        {
            Sql("insert into bzq_devicedata (roomno,roomname,bzqno,bzqip,frontip,frontport,port) values (@v,@v,1,'127.0.0.1','127.0.0.1',@v1,@v2)", roomno, frontport, port);
        }

        object Call(string name, params object[] args)
        {
            return typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
        }

        // Starts the program the way Main does: the form and its Load.
        void Start()
        {
            form = new Form1();
            Call("Form1_Load", form, EventArgs.Empty);
        }

        // A room terminal on 127.0.0.1:8000 that serves the given number of connections.
        static Thread Terminal(int connections, Action<NetworkStream> serve)
        {
            var terminal = new TcpListener(IPAddress.Loopback, 8000);
            terminal.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            terminal.Start();
            var t = new Thread(() =>
            {
                for (int k = 0; k < connections; k++)
                    using (var c = terminal.AcceptTcpClient())
                        serve(c.GetStream());
                terminal.Stop();
            });
            t.Start();
            return t;
        }

        static bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        // A room terminal leaves a voice message for another room: 0xCC marker with the target room,
        // 16 kHz PCM, then the 0xBB end marker.
        static void LeaveMessage(int port, string toroom)
        {
            using (var c = new TcpClient("127.0.0.1", port))
            {
                var s = c.GetStream();
                var head = new byte[] { 0xCC, 0xCC, 0xCC, 0xCC }.Concat(Encoding.Default.GetBytes(toroom)).Concat(new byte[] { 0, 0 }).ToArray();
                s.Write(head, 0, head.Length);
                Thread.Sleep(200);
                for (int n = 0; n < 30; n++)
                {
                    var pcm = new byte[1000];
                    for (int i = 0; i < 500; i++) BitConverter.GetBytes((short)(1000 * Math.Sin(i / 5.0))).CopyTo(pcm, i * 2);
                    s.Write(pcm, 0, pcm.Length);
                    Thread.Sleep(20);
                }
                Thread.Sleep(200);
                s.Write(new byte[] { 0xBB, 0xBB, 0xBB, 0xBB }, 0, 4);
                Thread.Sleep(500);
            }
        }

        [Fact]
        public void VoiceMessageFromTerminalIsStoredAsRowAndFile()
        {
            Room("8001", 19301, 19311);
            Start();

            LeaveMessage(19301, "8002");

            Assert.True(WaitFor(() => Convert.ToInt32(Sql("select count(*) from bzq_voicemessage")) == 1), "message row");
            Assert.Equal("8001", Sql("select fromroom from bzq_voicemessage"));
            Assert.Equal("8002", Sql("select toroom from bzq_voicemessage"));
            Assert.Equal("未读", Sql("select state from bzq_voicemessage"));
            string wav = (string)Sql("select wavfilename from bzq_voicemessage");
            Assert.StartsWith("LY8002_", Path.GetFileName(wav.Replace('\\', '/')));
            Assert.True(File.Exists(wav), wav);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(wav), 0, 4));
        }

        [Fact]
        public void MessageOnTheSecondListeningPortIsStored()
        {
            Room("8001", 19302, 19312);
            Room("8003", 19303, 19313);
            Start();

            // Both rooms share the terminal IP, so the caller is the first room; what matters is
            // that the call on the second slot is stored at all.
            LeaveMessage(19303, "8005");

            Assert.True(WaitFor(() => Convert.ToInt32(Sql("select count(*) from bzq_voicemessage where toroom='8005'")) == 1), "message row");
            Assert.True(File.Exists((string)Sql("select wavfilename from bzq_voicemessage")));
        }

        [Fact]
        public void QueuedSendGoesToTheTerminalAndIsMarkedSent()
        {
            Room("8001", 19304, 19314);
            Start();
            var got = new MemoryStream();
            var t = Terminal(1, s =>
            {
                var buf = new byte[1024];
                got.Write(buf, 0, s.Read(buf, 0, buf.Length));
                s.Write(new byte[] { 0x30 }, 0, 1);
                Thread.Sleep(300);
            });
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,dotime) values (258,'8001','127.0.0.1',@v,'未发',NOW() - INTERVAL 2 SECOND)", "技师通知:8号上钟");

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select sendstate from bzq_send") == "已发"), "sent");
            t.Join(5000);
            Assert.Equal("成功", Sql("select senddesc from bzq_send"));
            byte[] frame = got.ToArray();
            Assert.Equal(new byte[] { 0x24, 1, 2, 20 }, new[] { frame[0], frame[1], frame[2], frame[3] });
            Assert.Contains("8号上钟", Encoding.Default.GetString(frame, 8, frame.Length - 8));
        }

        [Fact]
        public void QueuedTerminalDataGoesOutIn128BytePackets()
        {
            Room("8001", 19307, 19317);
            Start();
            var frames = new System.Collections.Generic.List<byte[]>();
            var t = Terminal(2, s =>
            {
                var buf = new byte[1024];
                int n = s.Read(buf, 0, buf.Length);
                frames.Add(buf.Take(n).ToArray());
                s.Write(new byte[] { 0x30 }, 0, 1);
                s.Read(buf, 0, buf.Length);
            });
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,senddesc) values (1,'8001','127.0.0.1','文件:goods.txt 2:\\\\basedata\\\\商品数据.txt','已发','发送中...')");
            int reid = Convert.ToInt32(Sql("select max(id) from bzq_send"));
            Sql("insert into bzq_send_data (roomno,sbno,ip,senddata,datatype,sendstate,dotime,reid) values ('8001',1,'127.0.0.1',@v,'商品数据','未发',NOW(),@v1)", new string('A', 200), reid);

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(t.Join(10000), "two packets");
            Assert.True(WaitFor(() => Convert.ToInt32(Sql("select count(*) from bzq_send where sendmessage='重启'")) == 1), "restart queued");
            Assert.Equal("成功", Sql("select senddesc from bzq_send_data"));
            Assert.Equal("成功", Sql("select senddesc from bzq_send where id=@v", reid));
            // 0x24, device 1, write, length 128+2, sequence 26208 (goods data) then 26209
            Assert.Equal(new byte[] { 0x24, 0, 1, 1, 130, 0x66, 0x60 }, frames[0].Take(7).ToArray());
            Assert.Equal(new byte[] { 0x24, 0, 1, 1, 74, 0x66, 0x61 }, frames[1].Take(7).ToArray());
        }

        [Fact]
        public void UrgeClockVoiceIsSynthesizedAndPlayedOnTheTerminal()
        {
            Sql("update BZQ_Set set setvalue='是' where setitem='启用云功能'");
            Room("8001", 19306, 19316);
            try { Start(); } finally { Sql("update BZQ_Set set setvalue='否' where setitem='启用云功能'"); }
            var got = new MemoryStream();
            var t = Terminal(2, s =>
            {
                // the voice frames come on one connection, closed at the end; then the 4-byte end mark
                if (got.Length == 0) s.CopyTo(got);
                else got.Write(new byte[4], 0, s.Read(new byte[4], 0, 4));
            });
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,dotime) values (1,'8001','127.0.0.1',@v,'未发',NOW() - INTERVAL 2 SECOND)", "语音:欢迎光临");

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select senddesc from bzq_send") == "成功"), "sent");
            Assert.True(t.Join(5000), "terminal got the voice and the end mark");
            Assert.True(File.Exists(Path.Combine(recdir, "WAVLIB", "欢迎光临.wav")));
            byte[] sent = got.ToArray();
            Assert.Equal(new byte[] { 0xBB, 0xBB, 0xBB, 0xBB }, sent.Take(4).ToArray());
            Assert.True(sent.Length > 1000);
        }

        [Fact]
        public void QueuedSendToSilentTerminalCountsARetry()
        {
            Room("8001", 19305, 19315);
            Start();
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,dotime) values (1,'8001','127.0.0.1',@v,'未发',NOW() - INTERVAL 2 SECOND)", "技师通知:8号上钟");

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select sendstate from bzq_send") == "已发"), "closed");
            Assert.Equal("远程设备无响应", Sql("select senddesc from bzq_send"));
            Assert.Equal(1, Convert.ToInt32(Sql("select retrynum from bzq_send")));
        }

        // A terminal that takes the frame and closes without a reply has not acknowledged it.
        [Fact]
        public void QueuedSendToTerminalClosingWithoutReplyCountsARetry()
        {
            Room("8001", 19321, 19331);
            Start();
            var t = Terminal(3, s => s.Read(new byte[1024], 0, 1024));
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,dotime) values (1,'8001','127.0.0.1',@v,'未发',NOW() - INTERVAL 2 SECOND)", "技师通知:8号上钟");

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select sendstate from bzq_send") == "已发"), "closed");
            t.Join(5000);
            Assert.Equal("远程设备无响应", Sql("select senddesc from bzq_send"));
        }

        // Storing a voice on a terminal that does not answer: the row keeps the failed stage.
        [Fact]
        public void VoiceLibraryToSilentTerminalKeepsTheFailure()
        {
            Sql("update BZQ_Set set setvalue='是' where setitem='启用云功能'");
            Room("8001", 19322, 19332);
            try { Start(); } finally { Sql("update BZQ_Set set setvalue='否' where setitem='启用云功能'"); }
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,dotime) values (1,'8001','127.0.0.1',@v,'未发',NOW() - INTERVAL 2 SECOND)", "语音库:欢迎光临");

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select sendstate from bzq_send") == "失败" || (string)Sql("select senddesc from bzq_send") == "成功"), "closed");
            Thread.Sleep(500);
            Assert.Equal("发送文件头失败", Sql("select senddesc from bzq_send"));
        }

        // The robot speech service cannot be reached: the row is closed with the error.
        [Fact]
        public void RobotSpeechRequestToUnreachableServiceIsClosed()
        {
            Room("8001", 19323, 19333);
            Start();
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,dotime) values (1,'8001','127.0.0.1',@v,'未发',NOW() - INTERVAL 2 SECOND)", "机器人语音库:欢迎");

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select sendstate from bzq_send") == "已发"), "closed");
            Assert.NotEqual("成功", Sql("select senddesc from bzq_send"));
        }

        // Queued data for an address with a part above 255 is closed as an invalid address.
        [Fact]
        public void QueuedTerminalDataForAnInvalidAddressIsClosed()
        {
            Room("8001", 19324, 19334);
            Start();
            Sql("insert into bzq_send (sbno,roomno,ip,sendmessage,sendstate,senddesc) values (1,'8001','127.0.0.300','文件:goods.txt 2:\\\\basedata\\\\商品数据.txt','已发','发送中...')");
            int reid = Convert.ToInt32(Sql("select max(id) from bzq_send"));
            Sql("insert into bzq_send_data (roomno,sbno,ip,senddata,datatype,sendstate,dotime,reid) values ('8001',1,'127.0.0.300',@v,'商品数据','未发',NOW(),@v1)", new string('A', 200), reid);

            Call("hurry_timer_Tick", null, EventArgs.Empty);

            Assert.True(WaitFor(() => (string)Sql("select senddesc from bzq_send_data") == "无效IP"), "closed");
            Assert.Equal("无效IP", Sql("select senddesc from bzq_send where id=@v", reid));
        }

        [Fact]
        public void SettingsResetWritesTheProgramPath()
        {
            Sql("update BZQ_Set set setvalue='' where setitem='报钟器对讲接收程序路径'");
            Sql("update BZQ_Set set setvalue='4' where setitem='报警次数'");
            form = new Form1();
            form.basetool = new BaseTool();
            Assert.Equal(0, Call("Connect_Database"));

            form.BaseData_Reset();

            Assert.Equal(typeof(Form1).Assembly.Location, Sql("select setvalue from BZQ_Set where setitem='报钟器对讲接收程序路径'"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\bzq"))
                Assert.Equal("4", key.GetValue("报警次数"));
            Sql("update BZQ_Set set setvalue='3' where setitem='报警次数'");
        }
    }
}
