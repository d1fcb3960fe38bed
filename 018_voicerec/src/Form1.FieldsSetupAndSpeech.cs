using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NAudio.Wave;

namespace voice_rec
{
    public partial class Form1 : Form
    {
        public static Form1 form1;
        public BaseTool basetool;
        public string g_databasetype = "MYSQL";
        public string getdate = "NOW()";
        public string nowver = "1.0";
        public string g_pcname = Environment.MachineName;
        public string nowprogramname = Process.GetCurrentProcess().ProcessName.ToLower();
        public string nowpath = "";
        public string nowfilenamewithpath = "";
        public string localip = "";
        public string iswork = "Y";
        public string iscanclose = "N";

        //系统参数
        public string g_apptell = "N";
        public string g_cloudno = "";
        public string g_cloudpass = "";
        public string g_havenet = "否";
        public string g_exitpass = "";
        public string tts_params = "voice_name = xiaoyan, text_encoding = gb2312, sample_rate = 16000, speed = 50, volume = 50, pitch = 50, rdn = 2";
        public string hurryserverip = "";
        public int errornum = 0;
        public int errorsticknum = 0;
        public int hurrynum = 0;
        public int hurrysticknum = 0;
        public string talkway = "";
        public string BZQ_TYPE = "";
        public string nowiserror = "N";
        public byte m_nowiserror = 0;
        public string nowtalkcom = "COM0";
        public string isneedadjust = "否";
        public string recfilepath;
        public int recfilesaveday = 7;

        //端口与接收
        public int voiceportnum = 0;
        public int distinguishportnum = 0;
        public IPEndPoint[] ipLocalPoint;
        public Socket[] mySocket;
        public Thread[] myThread;
        public int[] port;
        public int[] rowxh;
        public int[] portbagqty;
        public string[] porttype;
        public DateTime[] lastdata;
        public string[] isnow;
        public string[] toname;
        public string[] filename;
        public string[] rectalkid;
        public int[] samplebz;
        public int[] aud;
        public byte[] buffer = new byte[10240];
        public byte[] recoder_send;
        public int talkcount = 0;
        public string[] sendfile;

        //催钟发送
        public DateTime qdtime;
        public int[] hurryqty;
        public string[] hurrytime;
        public string[] hurryfh;
        public string[] hurryip;
        public int nowroomqty = 0;
        public int hurrycs = 0;
        public int threadnum = 0;
        public byte lasthurryxh = 0;
        public string robot_roomstate = "";

        //对讲与识别
        public string nowrecordname = "";
        public string nowrecordip = "";
        public string nowpcrecname = "";
        public FileStream nowpcrec;
        public string nowfiletotalk = "";
        public string g_wavfilename = "";
        public string isrecstate = "N";
        public string g_isrec = "N";
        public Socket toSocket;
        private WaveInEvent waveIn;

        //语音下单识别用的数量字和量词
        public string[] shopqty = { "一", "二", "两", "三", "四", "五", "六", "七", "八", "九", "十", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
        public string[] shopunit = { "个", "瓶", "杯", "份", "包", "盒", "罐", "听", "支", "条", "碗", "盘", "壶", "斤" };

        public Form1()
        {
            InitializeComponent();
        }

        //双击托盘图标显示主窗口
        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Activate();
        }

        //检查本程序是否已在运行
        private int CheckReopen()
        {
            Process nowprocess = Process.GetCurrentProcess();
            if (Process.GetProcessesByName(nowprocess.ProcessName).Length > 1)
            {
                return 1;
            }
            return 0;
        }

        //连接数据库：参数在程序目录的 voicerec.ini（databasetype=MYSQL 或 SQL SERVER，connstring=连接串）
        private int Connect_Database()
        {
            string inifile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "voicerec.ini");
            string connstring = "";
            if (File.Exists(inifile))
            {
                foreach (string line in File.ReadAllLines(inifile))
                {
                    int pos = line.IndexOf('=');
                    if (pos < 0) continue;
                    string key = line.Substring(0, pos).Trim().ToLower();
                    if (key == "databasetype") g_databasetype = line.Substring(pos + 1).Trim().ToUpper();
                    if (key == "connstring") connstring = line.Substring(pos + 1).Trim();
                }
            }
            getdate = g_databasetype == "SQL SERVER" ? "getdate()" : "NOW()";
            basetool.g_databasetype = g_databasetype;
            basetool.g_connstring = connstring;
            if (basetool.wf_sql_init() != 0)
            {
                MessageBox.Show("无法连接数据库，请检查" + inifile);
                return -1;
            }
            return 0;
        }

        //取本机全部IPv4地址，以分号结尾逐个连接
        private string getIPAddress()
        {
            string res = "";
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation ua in ni.GetIPProperties().UnicastAddresses)
                {
                    if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        res = res + ua.Address.ToString() + ";";
                    }
                }
            }
            return res;
        }

        //端口可用返回0，已被占用返回-1
        private int Test_Port(int testport)
        {
            try
            {
                TcpListener tl = new TcpListener(IPAddress.Any, testport);
                tl.Start();
                tl.Stop();
            }
            catch (SocketException)
            {
                return -1;
            }
            return 0;
        }

        //列出录音文件：文件名为 时间_房间_no/yes/to.wav，留言为 LY收件房间_时间_房间_no.wav
        public void wf_getfilelist(string roomname)
        {
            dataGridView1.Rows.Clear();
            if (string.IsNullOrEmpty(recfilepath) || !Directory.Exists(recfilepath))
            {
                return;
            }
            string[] files = Directory.GetFiles(recfilepath, "*.wav");
            Array.Sort(files);
            Array.Reverse(files);
            foreach (string onefile in files)
            {
                string name = Path.GetFileName(onefile);
                string[] part = name.Split('_');
                if (part.Length < 3) continue;
                DateTime filetime;
                if (!DateTime.TryParseExact(part[part.Length - 3], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out filetime)) continue;
                string room = part[part.Length - 2];
                string state = part[part.Length - 1] == "no.wav" ? "未播放" : "已播放";
                string sf = part[part.Length - 1] == "to.wav" ? "发" : "收";
                if (roomname != "" && room != roomname) continue;
                if (comboBox1.Text != "全部" && comboBox1.Text != "" && comboBox1.Text != state) continue;
                dataGridView1.Rows.Add(filetime.ToString("HH:mm:ss"), room, state, sf, name);
            }
        }

        //装入房间设备表；isclear 为 Y 时先清空
        private void wf_setroom(string roomno, string isclear)
        {
            string strsql = "select roomname,bzqno,bzqip,roomno from bzq_devicedata";
            if (roomno != "")
            {
                strsql = strsql + " where roomno='" + wf_sqltext(roomno) + "'";
            }
            strsql = strsql + " order by roomno";
            if (isclear == "Y")
            {
                dataGridView3.Rows.Clear();
            }
            string[,] sqlfh = basetool.wf_sqldo_fh(strsql, 4);
            for (int i = 0; i < sqlfh.Length / 4; i++)
            {
                dataGridView3.Rows.Add(sqlfh[i, 0], sqlfh[i, 1], sqlfh[i, 2], "等待中...", sqlfh[i, 3]);
            }
        }

        //删除超过保存天数的语音文件
        private void DeleteOldFile()
        {
            if (string.IsNullOrEmpty(recfilepath) || !Directory.Exists(recfilepath))
            {
                return;
            }
            DateTime lastday = DateTime.Now.AddDays(-recfilesaveday);
            foreach (string onefile in Directory.GetFiles(recfilepath, "*.wav"))
            {
                if (File.GetLastWriteTime(onefile) < lastday)
                {
                    try
                    {
                        File.Delete(onefile);
                    }
                    catch { }
                }
            }
        }

        private void writelog(string text)
        {
            basetool.wf_writelog(text);
        }

        //开始电脑麦克风录音（16K 16位单声道），写入 nowpcrecname
        private void Start()
        {
            isrecstate = "Y";
            nowpcrec = new FileStream(nowpcrecname, FileMode.Create, FileAccess.Write);
            try
            {
                waveIn = new WaveInEvent();
                waveIn.WaveFormat = new WaveFormat(16000, 16, 1);
                FileStream pcrec = nowpcrec;
                waveIn.DataAvailable += (s, a) => { try { pcrec.Write(a.Buffer, 0, a.BytesRecorded); } catch { } };
                waveIn.StartRecording();
            }
            catch (Exception ee)
            {
                waveIn = null;
                label7.Text = "无法录音:" + ee.Message;
            }
        }

        //停止电脑麦克风录音
        private void Stop()
        {
            isrecstate = "N";
            if (waveIn != null)
            {
                waveIn.StopRecording();
                waveIn.Dispose();
                waveIn = null;
            }
        }

        //检查语音识别程序的交换目录和状态，识别状态复位为3（空闲）
        private void wf_check_program_rec()
        {
            Directory.CreateDirectory(Path.Combine(nowpath, "voicerec_do", "wav"));
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\bzq");
            rk.SetValue("识别状态", "3");
            rk.Flush();
            rk.Close();
        }

        //生成语音识别用的语法文件 voicerec_do\call.bnf
        private void wf_set_abnf()
        {
            Directory.CreateDirectory(Path.Combine(nowpath, "voicerec_do"));
            StringBuilder bnf = new StringBuilder();
            bnf.Append("#BNF+IAT 1.0 UTF-8;\r\n!grammar call;\r\n!slot <qty>;\r\n!slot <unit>;\r\n!start <callstart>;\r\n");
            bnf.Append("<callstart>:[<cmd>]<qty>[<unit>]<text>;\r\n");
            bnf.Append("<cmd>:取消|撤销|安排|点钟|选钟|括钟|下单|加钟|起钟|上钟;\r\n");
            bnf.Append("<qty>:" + string.Join("|", shopqty) + ";\r\n");
            bnf.Append("<unit>:" + string.Join("|", shopunit) + ";\r\n");
            bnf.Append("<text>:技师|男技师|女技师|项目;\r\n");
            File.WriteAllText(Path.Combine(nowpath, "voicerec_do", "call.bnf"), bnf.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// TTS语音合成16k采样率
        /// </summary>
        private int text_to_speech(string src_text, string des_path, string doparams)
        {
            int[] ret = new int[1];
            long[] audioLen = new long[1];
            int[] synthStatus = new int[1];
            IntPtr sessionID = QTTSSessionBegin(doparams, ret);
            if (ret[0] != 0)
            {
                textBox4.Text = "TTS启动失败, 错误代码:" + ret[0].ToString() + "\r\n" + textBox4.Text;
                return 1;
            }
            string _sessionID = Marshal.PtrToStringAnsi(sessionID);
            ret[0] = QTTSTextPut(_sessionID, src_text, Encoding.Default.GetBytes(src_text).Length, null);
            if (ret[0] != 0)
            {
                QTTSSessionEnd(_sessionID, "TextPutError");
                textBox4.Text = "文本上传失败, 错误代码:" + ret[0].ToString() + "\r\n" + textBox4.Text;
                return 1;
            }
            MemoryStream pcm = new MemoryStream();
            while (true)
            {
                IntPtr pAudioData = QTTSAudioGet(_sessionID, audioLen, synthStatus, ret);
                if (ret[0] != 0) break;
                if (audioLen[0] > 0)
                {
                    byte[] chunk = new byte[audioLen[0]];
                    Marshal.Copy(pAudioData, chunk, 0, chunk.Length);
                    pcm.Write(chunk, 0, chunk.Length);
                }
                if (2 == synthStatus[0]) break;
                Thread.Sleep(150);
            }
            if (ret[0] != 0)
            {
                QTTSSessionEnd(_sessionID, "AudioGetError");
                textBox4.Text = "音频数据获取错误, 错误代码:" + ret[0].ToString() + "\r\n" + textBox4.Text;
                return 1;
            }
            QTTSSessionEnd(_sessionID, "Normal");
            if (File.Exists(des_path))
            {
                File.Delete(des_path);
            }
            using (WaveFileWriter wr = new WaveFileWriter(des_path, new WaveFormat(16000, 16, 1)))
            {
                wr.Write(pcm.ToArray(), 0, (int)pcm.Length);
            }
            return 0;
        }

        //讯飞云语音接口（msc）
        private static int MSPLogin(string usr, string pwd, string parameters) { return msc.Msc.MSPLogin(usr, pwd, parameters); }
        private static int MSPLogout() { return msc.Msc.MSPLogout(); }
        private static IntPtr QTTSSessionBegin(string parameters, int[] ret) { return msc.Msc.QTTSSessionBegin(parameters, ret); }
        private static int QTTSTextPut(string sessionID, string textString, int textLen, string parameters) { return msc.Msc.QTTSTextPut(sessionID, textString, textLen, parameters); }
        private static IntPtr QTTSAudioGet(string sessionID, long[] audioLen, int[] synthStatus, int[] ret) { return msc.Msc.QTTSAudioGet(sessionID, audioLen, synthStatus, ret); }
        private static int QTTSSessionEnd(string sessionID, string hints) { return msc.Msc.QTTSSessionEnd(sessionID, hints); }

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);
    }
}
