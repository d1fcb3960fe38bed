using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Services.Protocols;
using MySql.Data.MySqlClient;
using System.Management;
namespace voice_rec
{
    public partial class Form1 : Form
    {
        #region 服务器端初始化函数

        /// <summary>
        /// 将PCM数据保存为WAV文件
        /// </summary>
        public int savewavfile(string wavname, string pcmname, int sample)
        { 
            if (File.Exists(wavname))
            {
                File.Delete(wavname);
            }
            FileStream fs = new FileStream(pcmname, FileMode.Open, FileAccess.Read);
            if (fs.Length < 16000)
            {
                fs.Close();
                return -1;
            }
            FileStream fw = new FileStream(wavname, FileMode.Append, FileAccess.Write);

            byte[] bty = System.Text.ASCIIEncoding.ASCII.GetBytes("RIFF");
            fw.Write(bty, 0, 4);
            Int64 xc;
            xc = fs.Length + 36 - 3200;
            byte aa = (byte)(xc & 0XFF);
            fw.WriteByte(aa);
            aa = (byte)((xc >> 8) & 0XFF);
            fw.WriteByte(aa);
            aa = (byte)((xc >> 16) & 0XFF);
            fw.WriteByte(aa);
            aa = (byte)((xc >> 24) & 0XFF);
            fw.WriteByte(aa);
            bty = System.Text.ASCIIEncoding.ASCII.GetBytes("WAVEfmt ");
            fw.Write(bty, 0, 8);
            fw.WriteByte(0x10);
            fw.WriteByte(0x00);
            fw.WriteByte(0x00);
            fw.WriteByte(0x00);
            fw.WriteByte(0x01);
            fw.WriteByte(0x00);
            fw.WriteByte(0x01);
            fw.WriteByte(0x00);
            if (sample == 8000)
            {
                fw.WriteByte(0x40);
                fw.WriteByte(0x1f);
            }
            else
            {
                fw.WriteByte(0x80);
                fw.WriteByte(0x3e);
            }
            fw.WriteByte(0x00);
            fw.WriteByte(0x00);
            if (sample == 8000)
            {
                fw.WriteByte(0x80);
                fw.WriteByte(0x3e);
            }
            else
            {
                fw.WriteByte(0x00);
                fw.WriteByte(0x7d);
            }
            fw.WriteByte(0x00);
            fw.WriteByte(0x00);
            fw.WriteByte(0x02);
            fw.WriteByte(0x00);
            fw.WriteByte(0x10);
            fw.WriteByte(0x00);
            bty = System.Text.ASCIIEncoding.ASCII.GetBytes("data");
            fw.Write(bty, 0, 4);
            xc = fs.Length - 3200;
            aa = (byte)(xc & 0XFF);
            fw.WriteByte(aa);
            aa = (byte)((xc >> 8) & 0XFF);
            fw.WriteByte(aa);
            aa = (byte)((xc >> 16) & 0XFF);
            fw.WriteByte(aa);
            aa = (byte)((xc >> 24) & 0XFF);
            fw.WriteByte(aa);

            int recbyte;
            byte[] bu = new byte[1024];
            fs.Seek(3200, SeekOrigin.Begin);
            recbyte = fs.Read(bu, 0, 1024);
            while (recbyte > 0)
            {
                fw.Write(bu, 0, recbyte);
                recbyte = fs.Read(bu, 0, 1024);
            }
            fs.Close();
            fw.Close();
            return 1;
        }
        /// <summary>
        /// 处理完自动恢复
        /// </summary>
        /// <param name="i_xh"></param>
        public void wf_recover(int i_xh)
        {
            string isrec;
            isrec = "N";
            talkcount--;
            if (talkcount == 0)
            {
                progressBar1.Value = 0;
                label11.Text = "准备就绪...";
            }

            dataGridView2.Rows[i_xh].Cells[2].Value = "等待中...";
            dataGridView2.Rows[i_xh].Cells[2].Style.ForeColor = Color.Black;
            dataGridView2.Refresh();

            dataGridView3.Rows[rowxh[i_xh]].Cells[3].Value = "等待中...";
            dataGridView3.Rows[rowxh[i_xh]].Cells[3].Style.ForeColor = Color.Black;
            dataGridView3.Refresh();
            if (textBox4.Text.Length > 3000)
            {
                textBox4.Text = textBox4.Text.Substring(0, 3000);
            }
            if (porttype[i_xh] == "接听" )
            {
                if (isnow[i_xh] == "Y")
                {
                    string newfilename;
                    newfilename = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value + "_no.wav";
                    int i;
                    for (i = 0; i < dataGridView2.RowCount - 1; i++)
                    {
                        if (dataGridView2.Rows[i].Cells[2].Value.ToString() != "等待中...")
                        {
                            isrec = "Y";
                        }
                    }
                    if (isrec != "Y" && comboBox2.Text == "有人值守")
                    {
                        newfilename = newfilename.Replace("no", "yes");
                    }
                    string resfile = recfilepath + "\\" + newfilename;

                    if (File.Exists(filename[i_xh]))
                    {
                        if (savewavfile(resfile, filename[i_xh], 16000) > 0)
                        {
                            File.Delete(filename[i_xh]);
                            if (isrec != "Y" && comboBox2.Text == "有人值守")
                            {
                                dataGridView1.Rows.Insert(0, DateTime.Now.ToString("HH:mm:ss"), dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value, "已播放", "收", newfilename);
                            }
                            else
                            {
                                dataGridView1.Rows.Insert(0, DateTime.Now.ToString("HH:mm:ss"), dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value, "未播放", "收", newfilename);
                            }
                            if (isrec == "Y" || comboBox2.Text == "无人值守")
                            {
                                dataGridView4.Rows.Add(DateTime.Now.ToString("HH:mm:ss"), dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value, "未播放", "收", newfilename);
                                if (isrec != "Y")
                                {
                                    SoundPlayer m1 = new SoundPlayer(nowpath + "提示音.wav");
                                    m1.PlaySync();
                                }
                            }
                            else
                            {
                                SoundPlayer m = new SoundPlayer(resfile);
                                m.PlaySync();
                                textBox3.Text = dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value.ToString();
                            }
                        }
                    }
                }
                else
                {
                    string newfilename = "LY" + toname[i_xh] + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value + "_no.wav";
                    string resfile = recfilepath + "\\" + newfilename;
                    if (File.Exists(filename[i_xh]))
                    {
                        if (savewavfile(resfile, filename[i_xh], 16000) > 0)
                        {
                            File.Delete(filename[i_xh]);
                            string fromname;
                            string selectsql;
                            selectsql = "select fromroom from bzq_voiceport where port=" + port[i_xh];
                            string[,] v = new string[1, 1];
                            v = basetool.wf_sqldo_fh(selectsql, 1);
                            if (v.Length > 0)
                            {
                                fromname = v[0, 0];
                                selectsql = "insert into bzq_voicemessage (fromroom,toroom,calltime,descc,state,wavfilename) values ('" + MySqlHelper.EscapeString(fromname ?? "") + "','" + MySqlHelper.EscapeString(toname[i_xh] ?? "") + "'," + getdate + ",'','未读','" + MySqlHelper.EscapeString(resfile) + "')";
                                basetool.wf_sqldo(selectsql);
                            }
                        }
                    }
                }
            }
            else
            {
                TimeSpan timeout = new TimeSpan(0, 0, 0, 15);
                DateTime d = DateTime.Now;
                DateTime dout = d.Add(timeout);
                string lastime;
                lastime = dout.ToString("yyyyMMddHHmmss");
                string xfile;
                xfile = recfilepath + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + dataGridView3.Rows[rowxh[i_xh]].Cells[0].Value + "_yes.wav";
                string getcommand = "";
                string commandselect = "";

                string st = "update bzq_voiceport set state='空闲' where port=" + dataGridView2.Rows[i_xh].Cells[0].Value.ToString();
                basetool.wf_sqldo(st);

                if (File.Exists(filename[i_xh]))
                {
                    savewavfile(xfile, filename[i_xh], 16000);
                    File.Delete(filename[i_xh]);
                    getcommand = run_asr_do(xfile);
                    rectalkid[i_xh] = "";
                    if (getcommand == "")
                    {
                        wf_check_program_rec();
                        wf_sendcommand(Convert.ToInt32(dataGridView3.Rows[rowxh[i_xh]].Cells[1].Value), dataGridView3.Rows[rowxh[i_xh]].Cells[2].Value.ToString(), "NG");
                    }
                    else
                    {
                        commandselect = wf_anlysecommand(getcommand);
                        textBox4.Text = System.DateTime.Now.Second +"修正文本\r\n" + textBox4.Text;
                        textBox4.Text = System.DateTime.Now.ToString() + "收到" + commandselect + " 时间限制:" + lastime + "\r\n" + textBox4.Text;
                        if (commandselect != "")
                        {
                            if (System.DateTime.Now.ToString("yyyyMMddHHmmss").CompareTo(lastime) < 0)
                            {
                                wf_sendcommand(Convert.ToInt32(dataGridView3.Rows[rowxh[i_xh]].Cells[1].Value), dataGridView3.Rows[rowxh[i_xh]].Cells[2].Value.ToString(), commandselect);
                            }
                        }
                    }
                }
                else
                {
                    rectalkid[i_xh] = "";
                }

            }
        }

        /// <summary>
        /// 判断文件是否位于录音目录内
        /// </summary>
        private bool wf_inrecpath(string path)
        {
            try
            {
                string basedir = Path.GetFullPath(string.IsNullOrEmpty(recfilepath) ? "." : recfilepath).TrimEnd('\\', '/') + "\\";
                string full = Path.GetFullPath(path);
                return full.StartsWith(basedir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 处理接收数据
        /// </summary>
        /// <param name="clientSocket"></param>
        private void ReceiveMessage(object clientSocket)
        {
            if (iswork == "Y")
            {


                Socket myClientSocket1 = (Socket)clientSocket;
                int portt;
                bool connectionOpen = true;
                // The slot is the one whose port the call came in on; the timeout read back from
                // the socket is rounded by the system and does not keep the slot offset.
                portt = Array.IndexOf(port, ((IPEndPoint)myClientSocket1.LocalEndPoint).Port);
                isnow[portt] = "Y";
                lastdata[portt] = System.DateTime.Now;
                FileStream fs = null;
                string canopen = "N";
                portbagqty[portt] = 0;
                while (connectionOpen)
                {
                    try
                    {
                        if (!myClientSocket1.Connected)
                        {
                            break;
                        }
                        int iRecLen;
                        iRecLen = myClientSocket1.Receive(buffer);
                        if (iRecLen > 0)//每次读到数据之后不管三七二十一，去解析下
                        {
                            string XieGanWan = "";

                            if (iRecLen > 8 && Encoding.Default.GetString(buffer, 0, iRecLen).Substring(0, 4) == "留言文件")
                            {
                                myClientSocket1.Send(System.Text.Encoding.Default.GetBytes("OK"), SocketFlags.None);
                                myClientSocket1.Shutdown(SocketShutdown.Both);
                                myClientSocket1.Close();
                                XieGanWan = Encoding.Default.GetString(buffer, 0, iRecLen).Substring(5);
                                string[] info = new string[2];
                                string filepath, toip;
                                int ipos = XieGanWan.IndexOf(",");
                                info[0] = XieGanWan.Substring(0, ipos);
                                info[1] = XieGanWan.Substring(ipos + 6);
                                filepath = info[0];
                                toip = info[1];
                                if (wf_inrecpath(filepath))
                                {
                                    wf_sendwav(filepath, toip);
                                    if (filepath.IndexOf("_no.wav") > 0)
                                    {
                                        string t;
                                        t = filepath.Replace("no", "yes");
                                        File.Move(filepath, t);
                                    }
                                }
                                talkcount--;
                                if (talkcount == 0)
                                {
                                    progressBar1.Value = 0;
                                    label11.Text = "准备就绪...";
                                }

                                break;
                            }
                            else
                            {
                                int i, j, k;
                                byte[] replybyte = new byte[iRecLen];
                                k = 0;
                                i = 0;
                                while (i < iRecLen)
                                {
                                    if (buffer[i] == 0XBB && buffer[i + 1] == 0XBB && buffer[i + 2] == 0XBB && buffer[i + 3] == 0XBB)
                                    {
                                        myClientSocket1.Shutdown(SocketShutdown.Both);
                                        myClientSocket1.Close();
                                        if (canopen == "Y")
                                        {
                                            fs.Close();
                                        }
                                        canopen = "N";
                                        wf_recover(portt);
                                        i = iRecLen;
                                        connectionOpen = false;
                                        break;
                                    }
                                    else if (buffer[i] == 0XAA && buffer[i + 1] == 0XAA && buffer[i + 2] == 0XAA && buffer[i + 3] == 0XAA)
                                    {
                                        i = i + 4;
                                    }
                                    else if (buffer[i] == 0XCC && buffer[i + 1] == 0XCC && buffer[i + 2] == 0XCC && buffer[i + 3] == 0XCC)
                                    {
                                        i = i + 4;
                                        isnow[portt] = "N";
                                        byte[] bytebuf = new byte[20];
                                        j = i;
                                        while (buffer[i] != 0x00)
                                        {
                                            bytebuf[i - j] = buffer[i];
                                            i++;
                                        }
                                        bytebuf[i - j] = 0x00;
                                        toname[portt] = System.Text.Encoding.Default.GetString(bytebuf, 0, i - j);
                                        i++;
                                    }
                                    else
                                    {
                                        replybyte[k] = buffer[i];
                                        replybyte[k + 1] = buffer[i + 1];
                                        i = i + 2;
                                        k = k + 2;
                                    }
                                }
                                if (connectionOpen == false)
                                {
                                    break;
                                }
                                int sendlen = k;
                                if (portbagqty[portt] == 0 && sendlen > 0)
                                {
                                    if (isneedadjust == "是")
                                    {
                                        double x = 0;
                                        for (k = 0; k < sendlen / 2; k++)
                                        {
                                            x += BitConverter.ToInt16(replybyte, k * 2);
                                        }
                                        samplebz[portt] = (int)(x * 2.0 / sendlen);
                                    }
                                    fs = new FileStream(filename[portt], FileMode.Append, FileAccess.Write);
                                    canopen = "Y";
                                }
                                if (sendlen > 0)
                                {
                                    portbagqty[portt] = portbagqty[portt] + 1;
                                    if (progressBar1.Value < 99)
                                        progressBar1.Value += 1;
                                    else
                                    {
                                        progressBar1.Value = 0;
                                    }
                                    label11.Text = "正在数据接收...";
                                }
                                if (isneedadjust == "是")
                                {
                                    for (k = 0; k < sendlen / 2; k++)
                                    {
                                        short kk;
                                        kk = (short)(BitConverter.ToInt16(replybyte, k * 2) - samplebz[portt]);
                                        byte[] kkk = BitConverter.GetBytes((Int32)(kk * 3.0));
                                        replybyte[k * 2] = kkk[0];
                                        replybyte[k * 2 + 1] = kkk[1];
                                    }
                                }
                                if (dataGridView2.Rows[portt].Cells[1].Value.ToString() == "识别")
                                {
                                    if (rectalkid[portt] == "")
                                    {
                                        aud[portt] = 1;
                                        dataGridView2.Rows[portt].Cells[2].Value = rectalkid[portt].ToString();
                                    }
                                    if (rectalkid[portt] != "NG")
                                    {
                                        aud[portt] = 2;
                                    }
                                    if (canopen == "Y")
                                    {
                                        fs.Write(replybyte, 0, sendlen);
                                    }
                                }
                                else
                                {
                                    if (canopen == "Y")
                                    {
                                        fs.Write(replybyte, 0, sendlen);
                                    }
                                }
                            }
                        }
                        else
                        {
                            connectionOpen = false;
                            if (canopen == "Y")
                            {
                                fs.Close();
                                canopen = "N";
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        textBox4.Text = ee.ToString() + "\r\n" + textBox4.Text;
                        myClientSocket1.Shutdown(SocketShutdown.Both);
                        myClientSocket1.Close();
                        if (canopen == "Y")
                        {
                            fs.Close();
                            canopen = "N";
                        }
                        wf_recover(portt);
                    }
                }
            }
        }
        #region 语音函数

        ///   <summary>   
        ///文件关闭时停止所有线路
        ///   </summary>   
        private void  Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            do { System.Threading.Thread.Sleep(50); } while (talkcount != 0);//等待最后一条发送完成
            iswork = "N";
            System.Threading.Thread.Sleep(100);//等待线程全部终止
            try
            {
                int i;
                for (i = 0; i < voiceportnum + distinguishportnum; i++)
                {
                    try
                    {
                        wf_send(port[i]);
                        System.Threading.Thread.Sleep(200);
                        mySocket[i].Close();
                    }
                    catch (Exception ee)
                    {
                        textBox4.Text = "共有" + (voiceportnum + distinguishportnum) + "SOCKET需要关闭,当前正关闭第" + i + "个发生异常:" + ee.ToString() + "\r\n" + textBox4.Text;
                    }

                }
                basetool.wf_sql_close();
                if (g_havenet == "是")
                {
                    MSPLogout();
                }
            }
            catch(Exception ee)
            {
                basetool.wf_writelog(System.DateTime.Now.ToShortTimeString() + " " + ee.ToString());
            }
        }

        #endregion

        /// <summary>
        /// 定时检测快捷键
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            label2.Text = System.DateTime.Now.ToString("hh:mm:ss") + "  收到第" + talkcount + "发送请求\r\n";
            if (GetAsyncKeyState((int)Keys.Space) != 0)
            {
                if (isrecstate == "N")
                {
                    Start();
                }
            }
            else
            {
                if (isrecstate == "Y")
                {
                    Stop();
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 大声音
        /// </summary>
        /// <param name="readfile"></param>
        private void bigfile(string readfile)
        {
            FileStream fs = new FileStream(readfile, FileMode.Open, FileAccess.ReadWrite);
            Int64 filelen;
            filelen = fs.Length - 44;
            fs.Seek(44, SeekOrigin.Begin);
            byte[] readbyte = new byte[33554432];
            byte[] readbyte2 = new byte[33554432];
            byte[] writebyte = new Byte[3200];
            int i;
            double avg;
            double sum = 0, kkk;
            for (i = 0; i < 3200; i++)
            {
                writebyte[i] = 0;
            }
            fs.Seek(44, SeekOrigin.Begin);
            int ii = fs.Read(readbyte2, 0, 1024 * 1024 * 32);
            for (i = 0; i < ii / 2; i++)
            {
                sum += BitConverter.ToInt16(readbyte2, i * 2);

            }
            avg = sum * 2 / filelen;
            for (i = 0; i < ii / 2; i++)
            {
                short kk;
                kk = (short)(BitConverter.ToInt16(readbyte2, i * 2) - avg);
                kkk = kk * 6;
                byte[] kkkk = BitConverter.GetBytes((Int32)kkk);
                readbyte[i * 2] = kkkk[0];
                readbyte[i * 2 + 1] = kkkk[1];
            }
            fs.Seek(44, SeekOrigin.Begin);
            fs.Write(writebyte, 0, 3200);
            fs.Write(readbyte, 3200, ii - 3200);
            fs.Close();
        }
        /// <summary>
        /// 发送关闭语音请求
        /// </summary>
        /// <param name="port"></param>
        public void wf_send(int port)
        {
            byte[] my_send = new Byte[5];
            IPAddress ip = IPAddress.Parse("127.0.0.1");
            Socket st = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                st.Connect(new IPEndPoint(ip, port));
            }
            catch (Exception ee)
            {

            }
            st.Send(my_send);
            st.Close();
        }
        /// <summary>
        /// 判断网络是否通
        /// </summary>
        public static bool PingIpOrDomainName(string strIpOrDName)
        {
            try
            {
                Ping objPingSender = new Ping();
                PingOptions objPinOptions = new PingOptions();
                objPinOptions.DontFragment = true;
                string data = "";
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                int intTimeout = 120;
                PingReply objPinReply = objPingSender.Send(strIpOrDName, intTimeout, buffer, objPinOptions);
                string strInfo = objPinReply.Status.ToString();
                if (strInfo == "Success")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ee)
            {
                return false;
            }
        }
        /// <summary>
        /// 向设备发送音频
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="devip"></param>
        private void wf_sendwav(string filename, string devip)
        {
            int devj = 0;
            int k3 = 500;
            if (BZQ_TYPE == "BZQ_10") k3 = 1000;
            FileStream fsa = null;
            if (File.Exists(filename) == false)
            {
                MessageBox.Show("音频文件不存在");
                return;
            }
            int j;
            for (j = 0; j < voiceportnum + distinguishportnum; j++)
            {
                // 目标设备刚有数据往来时稍作等待
                string portip = dataGridView3.Rows[rowxh[j]].Cells[2].Value.ToString();
                if (portip == devip && lastdata[j].AddSeconds(2) >= System.DateTime.Now)
                {
                    System.Threading.Thread.Sleep(200);
                    break;
                }
            }
            // 判断网络是否通
            while (PingIpOrDomainName(devip) == false)
            {
                devj++;
                if (devj >= 30)
                {
                    MessageBox.Show("目标设备" + devip + "网络不通");
                    return;
                }
                System.Threading.Thread.Sleep(200);
            }
            label10.Text = System.DateTime.Now.ToString();
            j = 0;
            byte[] readbyte = new byte[k3];
            byte[] readbyte2 = new byte[k3 + 4];
            readbyte2[0] = 0xbb;
            readbyte2[1] = 0xbb;
            readbyte2[2] = 0xbb;
            readbyte2[3] = 0xbb;
            Socket st;
            IPAddress ip = IPAddress.Parse(devip);
            int i;
            while (true)
            {
                st = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {

                    st.Connect(new IPEndPoint(ip, 8000));
                    j++;
                    label7.Text = "连接成功,发包序号：" + j;
                    label7.Refresh();
                    break;
                }
                catch (Exception ee)
                {
                    label7.Text = "连接失败，错误：" + ee.ToString();
                    label7.Refresh();
                    Thread.Sleep(1);
                }
            }

            fsa = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            i = fsa.Read(readbyte, 0, 44);
            while (true)
            {
                try
                {
                    i = fsa.Read(readbyte, 0, k3);
                    while (i > 0)
                    {
                        
                        readbyte.CopyTo(readbyte2, 4);

                        st.Send(readbyte2, 0, k3+4, SocketFlags.None);
                        Thread.Sleep(k3 / 32-5);
                        j++;
                        label7.Text = "连接成功，发包序号：" + j.ToString();
                        label7.Refresh();
                        i = fsa.Read(readbyte, 0, k3);
                    }
                    fsa.Close();
                    st.Close();
                }
                catch (Exception ee)
                {
                    st.Close();
                    j = 0;
                    while (true)
                    {
                        st = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        try
                        {
                            st.Connect(new IPEndPoint(ip, 8000));
                            j++;
                            label7.Text = "连接成功,发包序号：" + j;
                            label7.Refresh();
                            break;
                        }
                        catch (Exception ee1)
                        {
                            label7.Text = "连接失败，错误：" + ee1.ToString();
                            label7.Refresh();
                            Thread.Sleep(1);
                        }

                    }
                    continue;
                }

                break;
            }

            if (BZQ_TYPE == "BZQ_10")
            {
                readbyte2[0] = 0xdd;
                readbyte2[1] = 0xdd;
                readbyte2[2] = 0xdd;
                readbyte2[3] = 0xdd;
            }
            j = 0;

            while (true)
            {
                st = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    st.Connect(new IPEndPoint(ip, 8000));
                    j++;
                    st.Send(readbyte2, 0, 4, SocketFlags.None);
                }
                catch (Exception ee)
                {
                    Thread.Sleep(1);
                    continue;
                }
                break;
            }
            label9.Text = System.DateTime.Now.ToString();
        }
        /// <summary>
        /// 双击文本播放语音文件
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int i = e.RowIndex;
            if (i < 0) return;
            string fullname;
            fullname = dataGridView1.Rows[i].Cells[4].Value.ToString();
            g_wavfilename = recfilepath + "\\" + fullname;
            SoundPlayer m = new SoundPlayer(recfilepath + "\\" + fullname);
            string showname;
            showname = dataGridView1.Rows[i].Cells[1].Value.ToString();
            label7.Text = "正在播放" + showname + "的语音...";
            label7.Refresh();
            m.PlaySync();
            if (dataGridView1.Rows[i].Cells[2].Value.ToString() == "未播放")
            {
                for (int j = 0; j < dataGridView4.RowCount; j++)
                {
                    if (dataGridView4.Rows[j].Cells[4].Value.ToString() == fullname)
                    {
                        dataGridView4.Rows.RemoveAt(j);
                        j = dataGridView4.RowCount;
                    }
                }
                fullname = fullname.Replace("no", "yes");

                File.Move(recfilepath + "\\" + dataGridView1.Rows[i].Cells[4].Value.ToString(), recfilepath + "\\" + fullname);
                nowfiletotalk = recfilepath + "\\" + fullname;
                dataGridView1.Rows[i].Cells[2].Value = "已播放";
                dataGridView1.Rows[i].Cells[4].Value = fullname;
            }
            textBox3.Text = showname;
        }

        /// <summary>
        /// 发送控制指令
        /// </summary>
        private void wf_sendtobzq(int devno, string ip, byte[] dz)
        {
            IPAddress serverip = IPAddress.Parse(ip);
            IPEndPoint iep = new IPEndPoint(serverip, 8000);
            Socket st = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                st.Connect(iep);
                st.Send(dz);
                System.Threading.Thread.Sleep(200);
                st.Disconnect(false);
            }
            catch (SocketException e)
            {
                label1.Text = "链接错误：" + e.Message;
            }
            st.Close();
        }

        /// <summary>
        /// 根据通知内容发通知代号--留言播放控制板响应
        /// </summary>
        /// <param name="toname"></param>
        private void wf_sendcommand_ly(string toname)
        {
            int i;
            string getip;
            getip = "N";
            i = 0;
            while (i < dataGridView3.RowCount - 1 && getip == "N")
            {
                if (dataGridView3.Rows[i].Cells[0].Value.ToString() == toname || dataGridView3.Rows[i].Cells[4].Value.ToString() == toname)
                {
                    getip = "Y";
                }
                else
                {
                    i++;
                }
            }
            if (getip == "Y")
            {
                int j;
                int printlen;
                string ip;
                ip = "";
                byte[] printbyte;
                byte sum = (Byte)0x00;
                printbyte = new byte[1024];
                j = Convert.ToInt32(dataGridView3.Rows[i].Cells[1].Value.ToString());
                ip = dataGridView3.Rows[i].Cells[2].Value.ToString();
                printbyte[0] = 0x24;
                printbyte[1] = (byte)(j / 256);
                printbyte[2] = (byte)(j % 256);
                printbyte[3] = 0x20;
                printbyte[4] = 0x00;
                printbyte[5] = 0x00;
                printbyte[6] = 0xFF;
                printlen = 7;

                printbyte[printlen] = (byte)System.DateTime.Now.Hour;
                printbyte[printlen + 1] = (byte)System.DateTime.Now.Minute;
                printbyte[printlen + 2] = (byte)System.DateTime.Now.Second;
                printlen = printlen + 3;
                printbyte[4] = (byte)(printlen - 5);
                for (i = 0; i < printlen; i++)
                {
                    sum += printbyte[i];
                }
                printbyte[printlen] = sum;
                printbyte[printlen + 1] = 0x2A;
                printbyte[printlen + 2] = 0x00;
                printlen = printlen + 3;
                wf_sendtobzq(j, ip, printbyte);
            }
        }
        /// <summary>
        /// 根据通知内容发通知代号
        /// </summary>
        /// <param name="devno"></param>
        /// <param name="ip"></param>
        /// <param name="commandselect"></param>
        private void wf_sendcommand(int devno, string ip, string commandselect)
        {
            int i;
            long j;
            byte sum = (Byte)0x00;
            byte[] printbyte;
            printbyte = new byte[1024];

            printbyte[0] = 0x24;
            printbyte[1] = (byte)(devno / 256);
            printbyte[2] = (byte)(devno % 256);
            printbyte[3] = 0x21;
            printbyte[4] = 0x00;
            printbyte[5] = 0x00;
            printbyte[6] = 0xFF;
            j = 7;
            byte[] bytestr;
            bytestr = Encoding.Default.GetBytes(commandselect);
            for (i = 0; i < bytestr.Length; i++)
            {
                printbyte[j] = bytestr[i];
                j++;
            }
            printbyte[j] = (byte)System.DateTime.Now.Hour;
            printbyte[j + 1] = (byte)System.DateTime.Now.Minute;
            printbyte[j + 2] = (byte)System.DateTime.Now.Second;
            j = j + 3;
            printbyte[4] = (byte)(j - 5);
            for (i = 0; i < j; i++)
            {
                sum += printbyte[i];
            }
            printbyte[j] = sum;
            printbyte[j + 1] = 0x2A;
            printbyte[j + 2] = 0x00;
            j = j + 3;
            wf_sendtobzq(devno, ip, printbyte);
        }
        /// <summary>
        /// 替换语音汉字为数字
        /// </summary>
        public string wf_repalceunm(string getcommand)
        {
            getcommand = getcommand.Replace("一", "1");
            getcommand = getcommand.Replace("零", "0");
            getcommand = getcommand.Replace("二", "2");
            getcommand = getcommand.Replace("两", "2");
            getcommand = getcommand.Replace("妖", "1");
            getcommand = getcommand.Replace("三", "3");
            getcommand = getcommand.Replace("四", "4");
            getcommand = getcommand.Replace("五", "5");
            getcommand = getcommand.Replace("六", "6");
            getcommand = getcommand.Replace("七", "7");
            getcommand = getcommand.Replace("八", "8");
            getcommand = getcommand.Replace("九", "9");
            getcommand = getcommand.Replace("半", "0.5");
            return getcommand;
        }
        /// <summary>
        /// 替换语气词汉字为空
        /// </summary>
        public string wf_replaceyf(string getcommand)
        {
            getcommand = getcommand.Replace(" ", "");
            getcommand = getcommand.Replace("儿", "");
            getcommand = getcommand.Replace("号", "");
            getcommand = getcommand.Replace("项目", "");
            getcommand = getcommand.Replace("做", "");
            return getcommand;
        }
        /// <summary>
        /// 调用语音识别
        /// </summary>
        /// <param name="wavfile"></param>
        /// <returns></returns>
        public string wf_getrec(string wavfile)
        {
            Console.ReadLine();

            textBox4.Text = System.DateTime.Now.Second +"开始转换文件\r\n" + textBox4.Text;
            bigfile(wavfile);
            textBox4.Text = System.DateTime.Now.Second + "转换文件结束\r\n" + textBox4.Text;
            string iresutl = "";
            string presult = "";
            textBox4.Text = System.DateTime.Now.Second + "得到文本\r\n" + textBox4.Text;
            int i = presult.IndexOf("input=");
            string ii;
            while (i > 0)
            {
                presult = presult.Substring(i + 6);
                i = presult.IndexOf("\n");
                ii = presult.Substring(0, i) + "%";
                ii = wf_replaceyf(ii);
                if (iresutl.IndexOf(ii) != 0)
                {
                    if (iresutl.IndexOf(ii) <= 0 || iresutl.IndexOf("%" + ii) <= 0)
                    {
                        iresutl += ii;
                    }
                }
                i = presult.IndexOf("input=");
            }
            textBox4.Text = System.DateTime.Now.Second + "修正文本\r\n" + textBox4.Text;
            return iresutl;
        }
        /// <summary>
        /// 重新计算控件尺寸
        /// </summary>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            dataGridView1.Width = this.Width - dataGridView1.Left - 30;
            dataGridView4.Width = this.Width - dataGridView1.Left - 30;
            label8.Top = this.Height - 85;
            textBox3.Top = this.Height - 85;
            dataGridView3.Height = this.Height - 123;
            dataGridView4.Height = this.Height - dataGridView4.Top - 95;
            textBox4.Height = this.Height - 470;
            button1.Top = this.Height - 85;
            button2.Top = this.Height - 85;
            label6.Top = this.Height - 85;
            textBox5.Top = this.Height - 85;
            comboBox1.Top = this.Height - 85;
            comboBox2.Top = this.Height - 85;
            pictureBox1.Top = this.Height - 85;
            pictureBox1.Left = this.Width - 155;
        }
        /// <summary>
        /// 播放文本时同步显示文件名称，便于人工在演示软件查找录音文件
        /// </summary>
        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            wf_getfilelist(textBox3.Text);
        }
        #endregion
    }
}
