using System;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Runtime.InteropServices;
using System.Media;
using System.Diagnostics;


using System.Management;
using System.IO;
using System.Data.Common;
using Microsoft.Win32;

namespace voice_rec
{
    public partial class Form1 : Form
    {
        #region 对讲方法

        private int wf_connect_todev(string devip)
        {
            if (talkway != "实时")
            {
                return 0;
            }
            IPAddress serverip = IPAddress.Parse(devip);
            while (true)
            {
                toSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    toSocket.Connect(new IPEndPoint(serverip, 8000));
                }
                catch (Exception ex)
                {
                    label7.Text = "连接失败，错误：" + ex.ToString();
                    label7.Refresh();
                    System.Threading.Thread.Sleep(1);
                    continue;
                }
                break;
            }
            return 0;
        }

        #endregion

        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            if (textBox3.Text == "")
            {
                button1.Text = "没有正确选择房间";
                return;
            }
            for (int i = 0; i < this.dataGridView3.RowCount; i++)
            {
                if (this.dataGridView3.Rows[i].Cells[0].Value.ToString() == textBox3.Text)
                {
                    label7.Text = "向" + this.dataGridView3.Rows[i].Cells[0].Value.ToString() + "房间对讲，正在连接...";
                    label7.Refresh();
                    nowrecordip = this.dataGridView3.Rows[i].Cells[2].Value.ToString();
                    nowrecordname = recfilepath + "\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + this.dataGridView3.Rows[i].Cells[0].Value.ToString() + "_to.wav";
                    dataGridView3.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.Blue;
                    if (wf_connect_todev(this.dataGridView3.Rows[i].Cells[2].Value.ToString()) == 0)
                    {
                        label7.Text = "向" + dataGridView3.Rows[i].Cells[0].Value.ToString() + "房间对讲，正在录音...";
                        label7.Refresh();
                        Start();
                    }
                    else
                    {
                        label7.Text = "无法连接设备...";
                        return;
                    }
                    textBox4.Text = "当前语音文件:" + nowrecordname + "\r\n" + textBox4.Text;
                    break;
                }
            }
        }

        private void button1_MouseUp(object sender, MouseEventArgs e)
        {
            if (button1.Text != "按下对讲")
            {
                button1.Text = "按下对讲";
                return;
            }
            Stop();
            #region 发送语音文件
            if (nowpcrec != null)
            {
                if (nowpcrec.Length > 2000)
                {
                    nowpcrec.Flush();
                    nowpcrec.Close();
                    if (savewavfile(nowrecordname, nowpcrecname, 16000) > 0)
                    {
                        if (talkway != "实时")
                        {
                            wf_sendwav(nowrecordname, nowrecordip);
                        }
                        else
                        {
                            toSocket.Disconnect(false);
                            toSocket.Close();
                        }
                    }
                }
                else
                {
                    nowpcrec.Flush();
                    nowpcrec.Close();
                }
                nowpcrec = null ;
                File.Delete(nowpcrecname);
            }
            #endregion
            label7.Text = "音频情况：待机中...";
        }
  

        private void textBox3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.ToString() == "ControlKey")
            {
                if (textBox3.Text == "")
                {
                    button1.Text = "没有正确选择房间";
                    return;
                }
                for (int i = 0; i < this.dataGridView3.RowCount; i++)
                {
                    if (this.dataGridView3.Rows[i].Cells[0].Value.ToString() == textBox3.Text)
                    {
                        label7.Text = "向" + this.dataGridView3.Rows[i].Cells[0].Value.ToString() + "房间对讲，正在录音...";
                        nowrecordip = this.dataGridView3.Rows[i].Cells[2].Value.ToString();
                        nowrecordname = recfilepath + "\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + this.dataGridView3.Rows[i].Cells[0].Value.ToString() + "_to.wav";
                        dataGridView3.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.Blue;
                        Start();
                        textBox4.Text = "当前语音文件:" + nowrecordname + "\r\n" + textBox4.Text;
                        break;
                    }
                }
            }
        }

        private void button1_Click_1(object sender, EventArgs e)
        {

        }

        private void textBox3_KeyUp(object sender, KeyEventArgs e)
        {
            if (button1.Text != "按下对讲")
            {
                button1.Text = "按下对讲";
                return;
            }
            Stop();
       
            #region 发送语音文件
            if (nowpcrec != null)
            {
                if (nowpcrec.Length > 2000)
                {
                    nowpcrec.Flush();
                    nowpcrec.Close();
                    if (savewavfile(nowrecordname, nowpcrecname, 16000) > 0)
                    {
                        wf_sendwav(nowrecordname, nowrecordip);

                    }
                }
                else
                {
                    nowpcrec.Flush();
                    nowpcrec.Close();
                }
                File.Delete(nowpcrecname);
                nowpcrec = null ;
            }
            #endregion

        }

        private void dataGridView3_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            int nowrow;
            nowrow = e.RowIndex;
            if (nowrow < 0)
            {
                return;
            }
            if (nowrow >= this.dataGridView3.RowCount - 1)
            {
                return;
            }
            for (int i = 0; i < this.dataGridView3.RowCount - 1; i++)
            {
                this.dataGridView3.Rows[i].DefaultCellStyle.BackColor = Color.White;
            }
            this.dataGridView3.Rows[nowrow].DefaultCellStyle.BackColor = System.Drawing.Color.Blue;
            this.wf_getfilelist(this.dataGridView3.Rows[nowrow].Cells[0].Value.ToString());
            this.textBox3.Text = this.dataGridView3.Rows[nowrow].Cells[0].Value.ToString();
        }

        private void button2_Click_1(object sender, EventArgs e)
        {
            SoundPlayer sp = new SoundPlayer("提示音.wav");
            sp.PlaySync();
            sp.Dispose();
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.wf_getfilelist("");
        }

        private void dataGridView4_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                string nowfilename;
                string nowroomname;
                int nowrow;
                nowrow = e.RowIndex;
                if (nowrow < 0)
                {
                    return;
                }
                nowfilename = dataGridView4.Rows[nowrow].Cells[4].Value.ToString();
                SoundPlayer sp = new SoundPlayer(recfilepath + "\\" + nowfilename);
                nowroomname = dataGridView4.Rows[nowrow].Cells[1].Value.ToString();
                label7.Text = "正在播放" + nowroomname + "的语音...";
                textBox3.Text = nowroomname;
                label7.Refresh();
                sp.Play();
                if (dataGridView4.Rows[nowrow].Cells[2].Value.ToString() == "未播放")
                {
                    nowfilename = nowfilename.Replace("no", "yes");
                    File.Move(recfilepath + "\\" + dataGridView4.Rows[nowrow].Cells[4].Value.ToString(), recfilepath + "\\" + nowfilename);
                    nowfiletotalk = recfilepath + "\\" + nowfilename;
                    dataGridView4.Rows.RemoveAt(nowrow);
                    this.wf_getfilelist(nowroomname);
                }
            }
            catch (Exception ct)
            {
                MessageBox.Show("发生播放错误:" + ct.ToString());
            }

        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
           
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            string sql = "update BZQ_Set set setvalue='" + comboBox2.Text.Replace("'", "''") + "' where setitem='值守方式'";
            basetool.wf_sqldo(sql);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            if (!System.IO.File.Exists(nowfiletotalk))
            {
                MessageBox.Show("请先选择要播放的语音文件"); return;
            }
            try
            {
                System.IO.Ports.SerialPort com = new SerialPort(nowtalkcom);
                com.BaudRate = 9600;
                com.StopBits = StopBits.One;
                com.Parity = Parity.None;
                com.DataBits = 8;
                com.Open();
                byte[] b1 = { 0xff, 0x55, 0x55, 0x55, 0xff };
                byte[] b2 = { 0xff, 0xaa, 0xaa, 0xaa, 0xff };
                com.Write(b1, 0, 5);
                System.Threading.Thread.Sleep(20);
                System.Media.SoundPlayer sp = new SoundPlayer(nowfiletotalk);
                sp.PlaySync();
                sp.Dispose();
                com.Write(b2, 0, 5);
                com.Close();
            }
            catch
            {
                MessageBox.Show(nowtalkcom + "不正常"); return;
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (iscanclose != "Y")
            {
                e.Cancel = true;
            }
        }
        public void unCompressRAR(String unRarPatch, String rarPatch, string rarName)
        {
            String rarexe;//WinRAR.exe程序的路径

            RegistryKey getrar = null;
            try
            {
                //从注册表中读取WinRAR.exe程序路径
                getrar = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe");
                object obrar = getrar.GetValue("");
                rarexe = obrar.ToString();
                getrar.Close();
            }
            catch
            {
                if (getrar != null)
                {
                    getrar.Close();
                }
                MessageBox.Show("当前电脑没有正式安装WINRAR解压软件,请在安装目录中手工解压文件" + rarName + "\r\n右击改文件,解压到当前文件夹即可");
                return;
            }
            //是否存在路径及文件
            if (!Directory.Exists(unRarPatch))
                Directory.CreateDirectory(unRarPatch);

            //设置参数 s为解压全部，x为带路径解压，e为不带路径解压
            string Command = "x -y " + rarName + " " + unRarPatch;

            //设置命令行的参数
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = rarexe;//设置启动动程序名称
            startInfo.Arguments = Command;//设置启动参数
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;//隐藏执行解压命令的dos窗口
            startInfo.WorkingDirectory = rarPatch;//设置启动动程序的路径

            Process P = new Process();
            P.StartInfo = startInfo;
            P.Start();
            P.WaitForExit();//等待命令行解压完成
            P.Close();//结束并关闭进程
        }

        public string run_asr_do(string filename)
        {
            if (!System.IO.File.Exists(filename))
            {
                textBox4.Text = "语音文件:" + filename + "不存在\r\n" + textBox4.Text;
                return "";
            }
           

            DateTime nowt = System.DateTime.Now;
            while (g_isrec == "Y")
            {
                System.Threading.Thread.Sleep(100);
            }
            g_isrec = "Y";
            string des;
            RegistryKey rk = Registry.CurrentUser;
            RegistryKey rsg_asr = null;
            string state;
            while (true)
            {
                rsg_asr = rk.OpenSubKey("Software\\Microsoft\\bzq", true);
                try
                {

                    state = rsg_asr.GetValue("识别状态").ToString().Trim();
                }
                catch
                {
                    rsg_asr.SetValue("识别状态", "3");
                    rsg_asr.Flush();
                    state = "3";
                }
                if (state.IndexOf("3") == 0)
                {
                    if (File.Exists(nowpath + "voicerec_do\\wav\\1.wav"))
                    {
                        File.Delete(nowpath + "voicerec_do\\wav\\1.wav");
                    }
                    if (File.Exists(nowpath + "voicerec_do\\voicerec.txt"))
                    {
                        File.Delete(nowpath + "voicerec_do\\voicerec.txt");
                    }
                    File.Copy(filename, nowpath + "voicerec_do\\wav\\1.wav");
                    rsg_asr.SetValue("识别状态", "1");
                    rsg_asr.Flush();
                    rsg_asr.Close();
                    System.Threading.Thread.Sleep(300);
                    while (true)
                    {
                        rsg_asr = rk.OpenSubKey("Software\\Microsoft\\bzq", true);

                        if (rsg_asr.GetValue("识别状态").ToString().IndexOf("3") == 0)
                        {
                            if (!File.Exists(nowpath + "voicerec_do\\voicerec.txt"))
                            {
                                rsg_asr.Close();
                                g_isrec = "N";
                                return "";
                            }
                            StreamReader voicetxt = new StreamReader(nowpath + "voicerec_do\\voicerec.txt", System.Text.Encoding.Default);
                            des = voicetxt.ReadLine();
                            while (des.IndexOf("<rawtext>") < 0 && des.Length > 0)
                            {
                                des = voicetxt.ReadLine();
                            }
                            voicetxt.Close();
                            if (des.IndexOf("<rawtext>") >= 0)
                            {
                                des = des.Substring(des.IndexOf("<rawtext>") + 9);
                                des = des.Substring(0, des.IndexOf("</rawtext>"));

                              
                            }
                            textBox4.Text = "本次识别耗时:"+(System.DateTime.Now - nowt).ToString();
                            g_isrec = "N";
                            return des;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(200);
                        }
                        rsg_asr.Close();

                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(rsg_asr.GetValue("识别状态").ToString());
                    rsg_asr.Close();
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        private void button3_Click_2(object sender, EventArgs e)
        {
            string txt = "";
            wf_anlysecommand(txt);
            textBox4.Text = System.DateTime.Now.Second.ToString() + "修正文本\r\n" + textBox4.Text;
          
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
           
        }

        private void button3_Click_3(object sender, EventArgs e)
        {
            string sourceFile = "c:/bzq_voice/wavlib/好日子.wav";
            string toPath = "wx.cloudhost.example/wavlib/好日子.wav";
            try
            {
                FileInfo f = new FileInfo(sourceFile);
                string fileName = f.Name;

                using (FileStream fsRead = new FileStream(sourceFile, FileMode.Open))
                {
                    using (FileStream fsWrite = new FileStream(toPath,FileMode.OpenOrCreate))
                    {
                        byte[] buffer = new byte[fsRead.Length];
                        while (fsRead.Position < fsRead.Length)
                        {
                            int r = fsRead.Read(buffer, 0, buffer.Length);
                            if (r == 0)
                            {
                                break;
                            }
                            fsWrite.Write(buffer, 0, r);
                        }
                        fsWrite.Close();
                        fsRead.Close();
                    }
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
        }

        private string wf_checkkfisuse(string roomno, string roomip, int sc)
        {
            int i;
            string isuse = "Y";
            while (true)
            {
                try
                {
                    for (i = 0; i < this.nowroomqty; i++)
                    {
                        if (hurryfh[i] == roomno || hurryip[i] == roomip)
                        {
                            DateTime wftime = DateTime.Now;
                            if (wftime.AddSeconds(-sc).ToString("yyyy-MM-dd HH:mm:ss").CompareTo(hurrytime[i]) < 0)
                            {
                                isuse = "N";
                            }
                        }
                    }
                }
                catch
                {
                    continue;
                }
                break;
            }
            if (isuse == "Y")
            {
                this.wf_setkfsend(roomno, roomip);
            }
            return isuse;
        }

        private void hurry_timer_Tick(object sender, EventArgs e)
        {

            #region 本地催办线程
            string sql;
            string roomname;
            string ipaddress;

            int readyhurry = 0;
            int hurryed = 0;

            if (this.g_databasetype == "SQL SERVER" )
            {
                while (this.basetool.con.State != ConnectionState.Open)
                {
                    try
                    {
                        this.basetool.wf_sql_close();
                    }
                    catch
                    {

                    }
                    finally
                    {
                        this.basetool.wf_sql_init();

                    }
                }

            }
            else
            {

                while (this.basetool.con_mysql.State != ConnectionState.Open)
                {
                    basetool.wf_writelog("数据库状态是:" + this.basetool.con_mysql.State.ToString());
                    try
                    {
                        this.basetool.wf_sql_close();
                    }
                    catch
                    {

                    }
                    finally
                    {
                        this.basetool.wf_sql_init();
                        while (this.basetool.con_mysql.State != ConnectionState.Open) ;

                    }


                }
            }

            sql = "update  r_procewatch set dogtime=" + this.getdate + " where lower(pcname)=lower('" + this.g_pcname + "') and lower(processbane)='" + this.nowprogramname + "'";
            this.basetool.wf_sqldo(sql);
         
            if (g_databasetype == "SQL SERVER")
            {
                sql = "select top 1 roomstate from robot_roomstate where isnew='Y'";
            }
            else
            {
                sql = "select  roomstate from robot_roomstate where isnew='Y' LIMIT 1";
            }
            try
            {
                string[,] roomstate = this.basetool.wf_sqldo_fh(sql, 1);
                if (roomstate.Length > 0 && roomstate[0, 0] != robot_roomstate)
                {
                    robot_roomstate = roomstate[0, 0];
                    sql = "update robot_roomstate set isnew='N',tocloudtime=" + getdate;
                    this.basetool.wf_sqldo(sql);
                    string wsurl = "http://webservice.cloudhost.example/service.asmx?WSDL";
                    string fun = "Robot_roomstate";
                    WebServiceProxy da = new WebServiceProxy(wsurl, fun);
                    object[] parms = new object[] { g_cloudno, g_cloudpass, roomstate[0, 0] };
                    string info = "";
                    this.timer1.Enabled = false;
                    try
                    {
                         info = (string)da.ExecuteQuery(fun, parms);
                         if (!info.Substring(0, 3).Equals("OK;"))
                         {

                             textBox4.Text += "更新机器人房态,出现错误:" + info.Substring(3);

                         }

                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            sql = "select setvalue from BZQ_Set where setitem='是否提醒状态'";
            try
            {
                string[,] iserr = this.basetool.wf_sqldo_fh(sql, 1);
                this.nowiserror = iserr[0, 0];
                if (this.nowiserror == "Y")
                {
                    this.m_nowiserror = 1;
                }
                else
                {
                    this.m_nowiserror = 0;

                }
            }
            catch
            {


            }

            if (this.g_databasetype == "SQL SERVER")
            {
                sql = "select top 1 b.bzqip ,a.wavfilename,a.id from bzq_voicemessage a,bzq_devicedata b where a.toroom=b.roomname and a.readstate='请求'";
                string[,] message = this.basetool.wf_sqldo_fh(sql, 3);
                for (int mesrow = 0; mesrow < message.Length / 3; mesrow++)
                {
                    this.wf_sendwav(message[mesrow, 1], message[mesrow, 0]);
                     sql = "update bzq_voicemessage set readstate='已读' where id='" + wf_sqltext(message[mesrow, 2]) + "'";
                    this.basetool.wf_sqldo(sql);
                }
            }
        
         


            while (true)
            {
                try
                {
                    if (g_databasetype == "SQL SERVER")
                    {
                        sql = "update  bzq_send_data set sendstate='未发',dotime=" + getdate + " where sendstate='正发' and  datediff(mi,dotime," + getdate + ")>2 and datediff(mi,dotime," + getdate + ")<=60";
                    }
                    else
                    {
                        sql = "update  bzq_send_data set sendstate='未发',dotime=" + getdate + " where sendstate='正发' and  TIMESTAMPDIFF(MINUTE,dotime," + getdate + ")>2 and TIMESTAMPDIFF(MINUTE,dotime," + getdate + ")<=60";

                    }
                    this.basetool.wf_sqldo(sql);
                }
                catch
                {
                    continue;
                }
                break;
            }

            int i1;
            try
            {
                ipaddress = "";
                for (i1 = 0; i1 < this.nowroomqty; i1++)
                {
                    hurryqty[i1] += 1;
                    DateTime wftime1 = DateTime.Now;
                    DateTime wftime2 = wftime1.AddSeconds(-10);
                    if (wftime2.ToString("yyyy-MM-dd HH:mm:ss").CompareTo(hurrytime[i1]) >= 0 || hurryqty[i1] >= 12)
                    {
                        ipaddress = ipaddress + hurryfh[i1] + ",";

                    }
                }
                DateTime dt = DateTime.Now;
                TimeSpan dtspan = dt.Subtract(this.qdtime);
                TimeSpan c = dtspan.Duration();
                long shichang = c.Days * 1440 + c.Hours * 60 + c.Minutes;
                this.label12.Text = dt.ToString("HH:mm") + " 本程序工作了:" + shichang.ToString() + "分钟；主发了：" + this.hurrycs + "次；当前有：" + threadnum + "个线程工作。";
                label2.Text = "当前正工作的房间:" + ipaddress;

            }
            catch
            {
                return;
            }


            if (g_databasetype == "SQL SERVER")
            {
                sql = "update bzq_send_data set dotime=getdate() where (isnull(sendstate,'未发')='未发' and datediff(mi,dotime,getdate())<10) and datediff(mi,dotime,getdate())>=0 ";
            }
            else
            {
                sql = "update bzq_send_data set dotime=NOW() where (sendstate='未发' and TIMESTAMPDIFF(MINUTE,dotime,NOW())<10) and TIMESTAMPDIFF(MINUTE,dotime,NOW())>=0 ";

            }

            this.basetool.wf_sqldo(sql);
            if (this.g_databasetype == "SQL SERVER")
            {
                sql = "select  isnull(roomno,''),isnull(sbno,0),isnull(sendmessage,''),dotime,id,ip,datediff(ss,dotime,getdate()) from bzq_send where ((isnull(sendstate,'未发')='未发' and datediff(mi,dotime,getdate())<5) or  (isnull(sendstate,'未发')='已发' and datediff(mi,dotime,getdate())<5 and datediff(mi,sendtime,getdate())>=1 and senddesc='远程设备无响应')) and (sendmessage like '紧急情况%') and retrynum<7 order by dotime asc";
            }
            else
            {
                sql = "SELECT  roomno,sbno,sendmessage,dotime,id,ip,TIMESTAMPDIFF(SECOND,dotime,NOW()) FROM bzq_send WHERE ((sendstate='未发' AND TIMESTAMPDIFF(MINUTE,dotime,NOW())<5)  OR  (sendstate='已发' AND TIMESTAMPDIFF(MINUTE,dotime,NOW())<5 AND TIMESTAMPDIFF(MINUTE,sendtime,NOW())>=1 AND senddesc='远程设备无响应'))   AND (sendmessage LIKE '紧急情况%') AND retrynum<7 ORDER BY dotime ASC";

            }
            if (this.wf_hurry(sql, "Y") == 1)
            {
                return;
            }
          

            if (g_databasetype == "SQL SERVER")
            {
                sql = "select  isnull(roomno,''),isnull(sbno,0),isnull(sendmessage,''),dotime,id,ip,datediff(ss,dotime,getdate()) from bzq_send where dotime<getdate() and ((isnull(sendstate,'未发')='未发' and datediff(mi,dotime,getdate())<5) or  (isnull(sendstate,'未发')='已发' and datediff(mi,dotime,getdate())<5 and datediff(mi,sendtime,getdate())>=1 and senddesc='远程设备无响应')) and (sendmessage not like '紧急情况%') and retrynum<7 order by dotime asc";
            }
            else
            {
                sql = "SELECT  roomno,sbno,sendmessage,dotime,id,ip,TIMESTAMPDIFF(SECOND,dotime,NOW()) FROM bzq_send WHERE dotime<NOW() AND ((sendstate='未发' AND TIMESTAMPDIFF(MINUTE,dotime,NOW())<5) OR  (sendstate='已发' AND TIMESTAMPDIFF(MINUTE,dotime,NOW())<5 AND TIMESTAMPDIFF(MINUTE,sendtime,NOW())>=1 AND senddesc='远程设备无响应')) AND (sendmessage NOT LIKE '紧急情况%') AND retrynum<7 ORDER BY dotime ASC";
            }


            if (this.wf_hurry(sql, "N") == 1)
            {
                return;
            }

            try
            {
                if (g_databasetype == "SQL SERVER")
                {
                    sql = "select  distinct roomno,ip from bzq_send_data where (isnull(sendstate,'未发')='未发' and datediff(mi,dotime,getdate())<5) and datediff(mi,dotime,getdate())>=0";
                }
                else
                {
                    sql = "select  distinct roomno,ip from bzq_send_data where (sendstate='未发' and TIMESTAMPDIFF(MINUTE,dotime,NOW())<5) and TIMESTAMPDIFF(MINUTE,dotime,NOW())>=0";

                }
                string[,] roomdatrs = this.basetool.wf_sqldo_fh(sql, 2);
                for (i1 = 0; i1 < roomdatrs.Length / 2; i1++)
                {
                    readyhurry += 1;
                    roomname = roomdatrs[i1, 0];
                    ipaddress = roomdatrs[i1, 1];
                    string cankill = "Y";
                    cankill = this.wf_checkkfisuse(roomname, ipaddress, 60);
                    if (cankill == "Y")
                    {
                        this.wf_setkfsend(roomname, ipaddress);
                        Thread newthread = new Thread(this.wf_senddata);
                        newthread.Start(roomname);
                        System.Threading.Thread.Sleep(100);
                        hurryed += 1;
                        hurrycs += 1;
                    }
                    else
                    {
                        if (g_databasetype == "SQL SERVER")
                        {
                            sql = "update bzq_send_data set dotime=getdate() where (isnull(sendstate,'未发')='未发' and datediff(mi,dotime,getdate())<5) and datediff(mi,dotime,getdate())>=0 and roomno='" + wf_sqltext(roomname) + "' and ip='" + wf_sqltext(ipaddress) + "'";
                        }
                        else
                        {
                            sql = "update bzq_send_data set dotime=NOW() where (sendstate='未发' and TIMESTAMPDIFF(MINUTE,dotime,NOW())<5) and TIMESTAMPDIFF(MINUTE,dotime,NOW())>=0 and roomno='" + wf_sqltext(roomname) + "' and ip='" + wf_sqltext(ipaddress) + "'";

                        }
                        this.basetool.wf_sqldo(sql);
                    }
                }
            }
            catch (Exception ex)
            {
                textBox4.Text = ex.ToString();
                writelog(System.DateTime.Now.ToString() + "异常:" + textBox4.Text);
            }
            if (this.g_apptell == "Y")
            {
                sql = "select ygh,ms,xh,title,descc from  n_message_tell where istell='N'  order by telltime asc";
                string[,] tellys = this.basetool.wf_sqldo_fh(sql, 5);
                for (int telli = 0; telli < tellys.Length / 5; telli++)
                {
                    sql = "update n_message_tell set istell='Y' ,telltime=getdate() where ygh='" + wf_sqltext(tellys[telli, 0]) + "' and xh= '" + wf_sqltext(tellys[telli, 2]) + "'";
                    this.basetool.wf_sqldo(sql);
                    try
                    {
                        string wsurl = "http://webservice.cloudhost.example/service.asmx?WSDL";
                        string fun = "App_SendMessage";
                        WebServiceProxy da = new WebServiceProxy(wsurl, fun);
                        object[] parms = new object[] { this.g_cloudno, tellys[telli, 0], tellys[telli, 3], tellys[telli, 4], tellys[telli, 1] };
                        string info = "";
                        this.timer1.Enabled = false;
                        try
                        {
                            info = (string)da.ExecuteQuery(fun, parms);
                            if (info.IndexOf("成功推送") <= 0)
                            {
                                textBox4.Text = "工号:" + tellys[telli, 0] + ";信息:" + tellys[telli, 1] + ";推送失败" + info + "\r\n" + textBox4.Text;
                            }
                        }
                        catch (Exception ex1)
                        {

                            writelog(System.DateTime.Now.ToString() + "异常:" + ex1.Message);
                            g_apptell = "N";

                        }

                    }
                    catch (Exception tex)
                    {
                        Console.WriteLine(tex.Message);
                        writelog(System.DateTime.Now.ToString() + "异常:" + tex.Message);

                    }
                }
            }


            #endregion





        }
        private void wf_checktimelabel()
        {
            string sql;
            if (this.g_databasetype == "SQL SERVER")
            {
                sql = "select top 1 ip,kfname from bzq_hurrytimelabel ";
            }
            else
            {
                sql = "select  ip,kfname from bzq_hurrytimelabel LIMIT 1";

            }
            string[,] haverow = this.basetool.wf_sqldo_fh(sql, 1);
            if (haverow.Length == 0)
            {
                sql = "drop table bzq_hurrytimelabel";
                this.basetool.wf_sqldo(sql);
                sql = "CREATE TABLE bzq_hurrytimelabel(ip varchar(50)  NULL,kfname varchar(50) null ,timelabel varchar(50) NULL)";
                this.basetool.wf_sqldo(sql);
                sql = "insert into bzq_hurrytimelabel(ip,kfname,timelabel) values ('127.0.0.1','','123')";
                this.basetool.wf_sqldo(sql);
            }
            else
            {
                string tm;
                DateTime dt = DateTime.Now;
                tm = dt.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                sql = "delete from bzq_hurrytimelabel where timelabel<'" + tm + "'";
                this.basetool.wf_sqldo(sql);
            }



        }
    }
}
