/*
 * Reads system settings from the BZQ_Set table into form fields and registry values, then opens
 * one listening TCP socket per device for intercom audio and, on the machine named as hurry
 * server, one more per device for speech recognition. Form1_Load drives the order: it creates
 * basetool, stops on a second instance or a failed database connection, reads the local IP list,
 * and only then calls BaseData_Reset, which sizes every per-port array that the following loops
 * fill. Each open port gets a slot number n that indexes those arrays, the BZQ_VoicePort row and
 * the dataGridView2 row alike, and that number is handed to its ListenClientConnect thread. The
 * file also keeps a fixed 1000-slot send queue and turns recognized speech text into normalized
 * commands, each ending with '%'.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Management;
using System.Reflection;

namespace voice_rec
{
    public partial class Form1 : Form
    {
        //获取计算机UUID
        public String wf_GetUUid()
        {
            string result = null;
            // Reads the UUID property from every Win32_ComputerSystemProduct object through WMI.
            SelectQuery query = new SelectQuery("select * from Win32_ComputerSystemProduct");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            {
                // Each object overwrites result, so the last one returned wins; if the query
                // yields no object the method returns null.
                foreach (ManagementBaseObject mo in searcher.Get())
                {
                    // Each WMI object is disposed right after its UUID has been read.
                    using (mo)
                    {
                        result = mo["UUID"].ToString();
                    }
                }
            }
            return result;
        }

        //系统参数设置
        public void BaseData_Reset()
        {
            string res = "";
            WebServiceProxy webServiceProxy;
            string executeNmae;
            string methodbinding;
            string strsql;
            Microsoft.Win32.RegistryKey RRoot;
            Microsoft.Win32.RegistryKey RSubKey;
            string[,] sqlfh;
            string[,] cloudfh;
            
            string[] parameters;
            string iret;
            string CodeBase;

            CodeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            if (CodeBase.ToLower().IndexOf("file:///") >= 0)
            {
                CodeBase = new Uri(CodeBase).LocalPath;
            }
            // The full executable path is kept for the r_procewatch row inserted at the end of
            // this method.
            nowfilenamewithpath = CodeBase;
            // The path less the executable's file name is the directory part, later used to load
            // kdxf.bmp.
            nowpath = CodeBase.Substring(0, CodeBase.Length - Path.GetFileName(CodeBase).Length);
            // When CodeBase was not a file URI it can still hold forward slashes, so they are
            // turned into the platform separator here.
            nowpath = nowpath.Replace('/', Path.DirectorySeparatorChar);
            // This line goes in front of the existing log text, while the other messages in this
            // method are appended after it.
            textBox4.Text ="当前路径:" + CodeBase.Substring(0, CodeBase.Length - Path.GetFileName(CodeBase).Length)+"\r\n"+ textBox4.Text;
          
            // Saves the program's own path into BZQ_Set under its setting item.
            strsql = "update BZQ_Set set setvalue='" + wf_sqltext(CodeBase) + "'  where setitem='报钟器对讲接收程序路径'";
            basetool.wf_sqldo(strsql);

            RRoot = Microsoft.Win32.Registry.CurrentUser;
            try
            {
                // The key is opened writable because the alarm counts below are copied into it; it
                // is created when it does not exist yet.
                RSubKey = RRoot.CreateSubKey("Software\\Microsoft\\bzq");
            }
            catch
            {
                
                // On failure the form closes and the method returns before any setting is read or
                // any port is opened.
                MessageBox.Show("注册表CurrentUser\\Software\\Microsoft\\bzq无效，请检查");
                 Close(); 
                return;
            }
            strsql = "select setitem,setvalue from BZQ_Set";
            // The result is a rectangular string array with two columns, so Length / 2 is the row
            // count: 15 rows give Length 30 and 15 passes.
            sqlfh = basetool.wf_sqldo_fh(strsql, 2);
            for (int i = 0; i < sqlfh.Length / 2; i++)
            {
                // Items are matched on their exact text; unknown items are skipped, and a later
                // row with the same item overwrites an earlier one.
                switch (sqlfh[i, 0])
                {
                    case "是否具备APP通知功能":
                        // Only the value Y starts the cloud check; any other value leaves
                        // g_apptell as it was.
                        if (sqlfh[i, 1] == "Y")
                        {
                            g_apptell = sqlfh[i, 1];
                            strsql = "Select cloudno,cloudpass from  n_sysset";
                            // Only the first row of n_sysset supplies the cloud account and
                            // password.
                            cloudfh = basetool.wf_sqldo_fh(strsql, 2);
                            if (cloudfh.Length > 0)
                            {
                                g_cloudno = cloudfh[0, 0];
                                g_cloudpass = cloudfh[0, 1];
                                methodbinding = "http://webservice.example/service.asmx?WSDL";
                                executeNmae = "getClientIp";
                                // The proxy is built from a WSDL address and the name of the
                                // remote method called just below.
                                webServiceProxy = new WebServiceProxy(methodbinding, executeNmae);
                                parameters = new string[]{g_cloudno,g_cloudpass};
                                iret = "";
                                // timer1 is switched off before the remote call and is not
                                // switched back on in this method.
                                timer1.Enabled = false;
                                try
                                {
                                    iret = (string)webServiceProxy.ExecuteQuery(executeNmae, parameters);
                                    // A reply is accepted when it starts with one of three
                                    // 3-character prefixes; any other reply turns app notification
                                    // off and logs the text after the prefix. A reply shorter than
                                    // three characters throws inside the try and ends in the
                                    // catch, which also sets N.
                                    if (iret.Substring(0, 3) != "OK;" && iret.Substring(0, 3) != "IP;" && iret.Substring(0, 3) != "ZZ;")
                                    {
                                        g_apptell = "N";
                                        textBox4.Text = textBox4.Text + "由于云账户设置错误," + "出现错误:" + iret.Substring(3) + "\r\n";
                                        textBox4.Text = textBox4.Text + "目前无法启用APP通知功能" + "\r\n";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                    g_apptell = "N";
                                }
                            }
                            else
                            {
                                g_apptell = "N";
                            }
                        }
                        break;
                    case "启用云功能":
                        // The raw value is stored; Form1_Load later compares it with 是 to decide
                        // on the cloud voice login.
                        g_havenet = sqlfh[i, 1];
                        break;

                    case "退出密码":
                        g_exitpass = sqlfh[i, 1];
                        break;
                    case "语音发音类型":
                        // Codes A to E choose a speech-synthesis parameter string; all five share
                        // gb2312 encoding, a 16000 sample rate and speed, volume and pitch of 50,
                        // and differ only in voice_name. Any other code leaves tts_params
                        // unchanged.
                        switch (sqlfh[i, 1])
                        {
                            case "A":
                                tts_params = "voice_name = xiaoyan, text_encoding = gb2312, sample_rate = 16000, speed = 50, volume = 50, pitch = 50, rdn = 2";
                                break;
                            case "B":
                                tts_params = "voice_name = aisjiuxu, text_encoding = gb2312, sample_rate = 16000, speed = 50, volume = 50, pitch = 50, rdn = 2";
                                break;
                            case "C":
                                tts_params = "voice_name = aisxping, text_encoding = gb2312, sample_rate = 16000, speed = 50, volume = 50, pitch = 50, rdn = 2";
                                break;
                            case "D":
                                tts_params = "voice_name = aisjinger, text_encoding = gb2312, sample_rate = 16000, speed = 50, volume = 50, pitch = 50, rdn = 2";
                                break;
                            case "E":
                                tts_params = "voice_name = aisbabyxu, text_encoding = gb2312, sample_rate = 16000, speed = 50, volume = 50, pitch = 50, rdn = 2";
                                break;

                        }
                        break;
                    case "催钟服务器IP":

                        // Form1_Load and the port setup below compare this value with the local IP
                        // list to decide whether this machine runs recognition ports and
                        // hurry_timer.
                        hurryserverip = sqlfh[i, 1];
                        break;
                    case "报警次数":
                        // int.Parse throws on a non-numeric value, and nothing in this method
                        // catches it; the registry gets the count as text.
                        errornum = int.Parse(sqlfh[i, 1]);
                        RSubKey.SetValue("报警次数", errornum.ToString());
                        break;
                    case "对讲方式":
                        talkway = sqlfh[i, 1];
                        break;
                    case "报钟器类型":
                        BZQ_TYPE = sqlfh[i, 1];
                        textBox4.Text = textBox4.Text + "报钟器类型:" + BZQ_TYPE + "\r\n";
                        break;
                    case "报警闪灯次数":
                        errorsticknum = int.Parse(sqlfh[i, 1]);
                        // The registry receives the count before the +100 applied after the loop.
                        RSubKey.SetValue("报警闪灯次数", errorsticknum.ToString());
                        break;
                    case "催钟次数":
                        hurrynum = int.Parse(sqlfh[i, 1]);
                        RSubKey.SetValue("催钟次数", hurrynum.ToString());
                        break;
                    case "催钟闪灯次数":
                        hurrysticknum = int.Parse(sqlfh[i, 1]);
                        RSubKey.SetValue("催钟闪灯次数", hurrysticknum.ToString());
                        break;
                    case "是否提醒状态":
                        nowiserror = sqlfh[i, 1];
                        RSubKey.SetValue("是否提醒状态", nowiserror);
                        break;
                    case "对讲机串口号":
                        nowtalkcom = sqlfh[i, 1];
                        // A talk port of COM0 disables button2.
                        if (nowtalkcom == "COM0")
                        {
                            button2.Enabled = false;
                        }
                        break;
                    case "是否需要语音校准":
                        isneedadjust = sqlfh[i, 1];
                        break;
                    case "语音文件保存路径":
                        recfilepath = sqlfh[i, 1];
                        // A trailing backslash is dropped because later paths add their own:
                        // D:\rec\ becomes D:\rec. An empty value makes this Substring throw.
                        if (recfilepath.Substring(recfilepath.Length - 1, 1) == "\\")
                        {
                            recfilepath = recfilepath.Substring(0, recfilepath.Length - 1);
                        }
                        // Creates the recording folder and its WAVLIB subfolder if they are
                        // missing.
                        if (!Directory.Exists(recfilepath))
                        {
                            Directory.CreateDirectory(recfilepath);
                        }
                        if (!Directory.Exists(Path.Combine(recfilepath, "WAVLIB")))
                        {
                            Directory.CreateDirectory(Path.Combine(recfilepath, "WAVLIB"));
                        }
                        break;
                    case "语音文件保存天数":
                        recfilesaveday = int.Parse(sqlfh[i, 1]);
                        break;
                    case "值守方式":
                        // The stored duty mode is written straight into comboBox2.
                        comboBox2.Text = sqlfh[i, 1];
                        break;

                }
            }
            // The key is flushed and closed only after the loop, since several cases above write
            // to it.
            RSubKey.Flush();
            RSubKey.Close();
            RRoot.Close();
            if (nowiserror == "Y")
            {
                m_nowiserror = 1;//闪灯报警
            }
            else
            {
                m_nowiserror = 0;//不闪灯
            }
            // The fields are raised by 100 after their registry copies were written: a stored
            // value of 3 leaves "3" in the registry and 103 in the field.
            hurrysticknum = hurrysticknum + 100;
            errorsticknum = errorsticknum + 100;
            qdtime = DateTime.Now;

            // The four hurry arrays have a fixed size of 500, independent of the device count.
            hurryqty = new int[500];
            hurrytime = new string[500];
            hurryfh = new string[500];
            hurryip = new string[500];
            // Runs after the loop so that recfilepath and recfilesaveday are already set.
            DeleteOldFile();

            strsql = "select count(roomno) from bzq_devicedata";
            sqlfh = basetool.wf_sqldo_fh(strsql, 1);
            if (sqlfh.Length > 0)
            {
                int roomqty;
                // roomqty is the total number of device rows and sets how many recognition ports
                // the hurry server needs.
                roomqty = int.Parse(sqlfh[0, 0]);
                //计算语音接收口要以本机的IP为准
                string[] sqlfh3 = localip.Split(';');
                
                voiceportnum = 0;
                distinguishportnum = 0;
                // For each local IP, devices whose frontip equals it are counted as intercom
                // ports, and res keeps the last local IP that has any. Empty pieces, such as the
                // one after a trailing ';', are skipped for that count.
                for (int i = 0; i < sqlfh3.Length; i++)
                {
                    if (sqlfh3[i] != "")
                    {
                        // The SQL Server form wraps frontip in isnull; the other form compares
                        // frontip directly.
                        if (g_databasetype == "SQL SERVER")
                        {
                            strsql = "select count(roomno) from bzq_devicedata where isnull(frontip,'')='" + wf_sqltext(sqlfh3[i]) + "'";
                        }
                        else
                        {
                            strsql = "select count(roomno) from bzq_devicedata where frontip='" + wf_sqltext(sqlfh3[i]) + "'";
                        }
                        sqlfh = basetool.wf_sqldo_fh(strsql, 1);
                        if (sqlfh.Length > 0)
                        {
                            if (int.Parse(sqlfh[0, 0]) > 0)
                            {
                                voiceportnum = voiceportnum + int.Parse(sqlfh[0, 0]);
                                res = sqlfh3[i];
                            }
                        }
                    }
                    // When this local IP is the hurry server, every device also gets a recognition
                    // port: 3 devices fronted here and 8 devices in total give 3 + 8 = 11 slots.
                    if (sqlfh3[i] == hurryserverip)
                    {
                        distinguishportnum = distinguishportnum + roomqty;
                    }
                }        
                // All per-port arrays share the same length and are indexed by the slot number n
                // assigned below.
                ipLocalPoint = new IPEndPoint[voiceportnum + distinguishportnum];
                mySocket = new Socket[voiceportnum + distinguishportnum];
                myThread = new Thread[voiceportnum + distinguishportnum];
                port = new int[voiceportnum + distinguishportnum];
                rowxh = new int[voiceportnum + distinguishportnum];
                portbagqty = new int[voiceportnum + distinguishportnum];
                porttype = new string[voiceportnum + distinguishportnum];
                lastdata = new DateTime[voiceportnum + distinguishportnum];
                isnow = new string[voiceportnum + distinguishportnum];
                toname = new string[voiceportnum + distinguishportnum];
                filename = new string[voiceportnum + distinguishportnum];
                rectalkid = new string[voiceportnum + distinguishportnum];
                samplebz = new int[voiceportnum + distinguishportnum];
                aud = new int[voiceportnum + distinguishportnum];
                // The port table is emptied and refilled with one row for each port that opens
                // successfully.
                strsql = "delete from BZQ_VoicePort";
                basetool.wf_sqldo(strsql);
                int n = 0;
                // Devices with no stored port take numbers counting up from 9000; a port found in
                // use is replaced by one counting down from 9999.
                int bzqport = 9000;
                int bzqsoport = 9999;
                dataGridView2.Rows.Clear();//清除识别和语音两类端口的相关对话表;
                int manageport = 0;
                if (voiceportnum > 0)
                {
                    if (g_databasetype == "SQL SERVER")
                    {
                        // Only devices whose frontip equals res are selected for intercom ports.
                        strsql = "select roomno,isnull(frontport,0),bzqno,bzqip from bzq_devicedata where frontip='" + wf_sqltext(res) + "'";
                    }
                    else
                    {
                        strsql = "select roomno,frontport,bzqno,bzqip from bzq_devicedata where frontip='" + wf_sqltext(res) + "'";
                    }
                    string[,] sqlfh2; 
                    sqlfh2 = basetool.wf_sqldo_fh(strsql, 4);
                    for (int m = 0; m < sqlfh2.Length / 4; m++)
                    {
                        string iswfzd = "N";
                        // "0" means the device has no stored port, so the next number from the
                        // 9000 counter is used and marked for writing back.
                        if (sqlfh2[m, 1] != "0")
                        {
                            manageport = int.Parse(sqlfh2[m, 1]);
                        }
                        else
                        {
                            manageport = bzqport;
                            iswfzd = "Y";
                            bzqport = bzqport + 1;
                        }
                        //如果该端口已被其它程序占用安排新的端口
                        if (this.Test_Port(manageport) < 0)
                        {
                            iswfzd = "Y";
                            manageport = bzqsoport;
                            while (Test_Port(manageport) < 0)
                            {
                                bzqsoport = bzqsoport - 1;
                                manageport = bzqsoport;
                            }
                            bzqsoport = bzqsoport - 1;

                        }
                        // For BZQ_10 devices a newly chosen port is written back to bzq_devicedata
                        // and a message carrying res and the port, ending in '%', is queued in
                        // bzq_send with state 未发.
                        if (iswfzd == "Y" && BZQ_TYPE == "BZQ_10")
                        {//相同房号的端口则自动修改一个
                            basetool.wf_sqldo("update bzq_devicedata set frontport=" + manageport.ToString() + " where roomno='" + wf_sqltext(sqlfh2[m, 0]) + "'");
                            strsql = " insert into bzq_send (sbno,sendmessage,sendstate,dotime,roomno,ip) values (" + sqlfh2[m, 2] + ",'总台端口:" + wf_sqltext(res) + ":" + manageport.ToString() + "%','未发'," + getdate + ",'" + wf_sqltext(sqlfh2[m, 0]) + "','" + wf_sqltext(sqlfh2[m, 3]) + "') ";
                            basetool.wf_sqldo(strsql);
                        }
                        // If binding or listening fails the socket is dropped and continue skips
                        // the row without raising n, so the next device reuses the slot and the
                        // last slots of the arrays stay empty.
                        try
                        {

                            ipLocalPoint[n] = new IPEndPoint(IPAddress.Any, manageport);
                            mySocket[n] = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            mySocket[n].Bind(ipLocalPoint[n]);
                            port[n] = manageport;
                            porttype[n] = "接听";
                            // The backlog passed to Listen is 10000.
                            mySocket[n].Listen(10000);
                        }
                        catch (Exception)
                        {
                            mySocket[n].Dispose();
                            mySocket[n].Close();
                            continue;
                        }

                        // Each open port gets its own thread that runs ListenClientConnect with
                        // its slot number n.
                        myThread[n] = new Thread(new ParameterizedThreadStart(ListenClientConnect));
                        myThread[n].Start(n);
                        // The xh column stores the slot number counted from 1.
                        strsql = " insert into BZQ_VoicePort (xh,port,state,stype,descc,begintime) values (" + (n + 1).ToString() + "," + manageport.ToString() + ",'空闲','接听',''," + getdate + ")";
                        basetool.wf_sqldo(strsql);
                        // Rows are added in slot order to the grid cleared above, so row n of
                        // dataGridView2 belongs to slot n; ListenClientConnect relies on this.
                        dataGridView2.Rows.Add(manageport.ToString(),"接听", "等待中...");
                        n = n + 1;
                    }
                }
                if (distinguishportnum > 0)
                {
                    if (g_databasetype == "SQL SERVER")   
                    {
                        // Recognition ports cover every device, use the port column instead of
                        // frontport, and take numbers from the same two counters as the intercom
                        // ports.
                        strsql = "select roomno,isnull(port,0),bzqno,bzqip from bzq_devicedata ";
                    }
                    else
                    {
                        strsql = "select roomno,port,bzqno,bzqip from bzq_devicedata ";
                    }
                    string[,] sqlfh2; 
                    sqlfh2 = basetool.wf_sqldo_fh(strsql, 4);
                    
                    for (int m = 0; m < sqlfh2.Length / 4; m++)
                    {
                        string iswfzd = "N";
                        if (sqlfh2[m, 1] != "0")
                        {
                            manageport = int.Parse(sqlfh2[m, 1]);
                        }
                        else
                        {
                            manageport = bzqport;
                            iswfzd = "Y";
                            bzqport = bzqport + 1;
                        }
                        //如果该端口已被其它程序占用安排新的端口
                        if (this.Test_Port(manageport) < 0)
                        {
                            iswfzd = "Y";
                            manageport = bzqsoport;
                            while (this.Test_Port(manageport) < 0)
                            {
                                bzqsoport = bzqsoport - 1;
                                manageport = bzqsoport;
                            }
                            bzqsoport = bzqsoport - 1;
                        }
                        if (iswfzd == "Y" && BZQ_TYPE == "BZQ_10")
                        {//相同房号的端口则自动修改一个
                            basetool.wf_sqldo("update bzq_devicedata set port=" + manageport.ToString() + " where roomno='" + wf_sqltext(sqlfh2[m, 0]) + "'");
                            // The queued message carries hurryserverip rather than res as the
                            // address for the device.
                            strsql = " insert into bzq_send (sbno,sendmessage,sendstate,dotime,roomno,ip) values (" + sqlfh2[m, 2] + ",'识别端口:" + wf_sqltext(this.hurryserverip) + ":" + manageport.ToString() + "%','未发'," + getdate + ",'" + wf_sqltext(sqlfh2[m, 0]) + "','" + wf_sqltext(sqlfh2[m, 3]) + "') ";
                            basetool.wf_sqldo(strsql);
                        }
                        try
                        {
                            ipLocalPoint[n] = new IPEndPoint(IPAddress.Any, manageport);
                            mySocket[n] = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            mySocket[n].Bind(ipLocalPoint[n]);
                            port[n] = manageport;
                            porttype[n] = "识别";
                            mySocket[n].Listen(10000);
                        }
                        catch (Exception)
                        {
                            mySocket[n].Dispose();
                            mySocket[n].Close();
                            continue;
                        }
                        myThread[n] = new Thread(new ParameterizedThreadStart(ListenClientConnect));
                        myThread[n].Start(n);
                        strsql = " insert into BZQ_VoicePort (xh,port,state,stype,descc,begintime) values (" + (n + 1).ToString() + "," + manageport.ToString() + ",'空闲','识别','',"+getdate+")";
                        basetool.wf_sqldo(strsql);
                        dataGridView2.Rows.Add(manageport.ToString(),"识别", "等待中...");
                        n = n + 1;
                    }
                }
            }
            if (g_databasetype == "SQL SERVER")
            {
                // The program is registered in r_procewatch for this PC and program name only when
                // no such row exists; the new row has candeadtime 20.
                strsql = "select isnull(count(pcname),0) from r_procewatch where pcname='" + wf_sqltext(g_pcname) + "' and lower(processbane)='" + wf_sqltext(nowprogramname) + "'";
            }
            else
            {
                strsql = "select count(pcname) from r_procewatch where pcname='" + wf_sqltext(g_pcname) + "' and lower(processbane)='" + wf_sqltext(nowprogramname) + "'";
            }
            sqlfh = basetool.wf_sqldo_fh(strsql, 1);
            if (sqlfh[0, 0] == "0")
            {
                strsql = "insert into  r_procewatch (pcname,processbane,filename,candeadtime,dogtime) values ('" + wf_sqltext(g_pcname) + "','" + wf_sqltext(nowprogramname) + "','" + wf_sqltext(nowfilenamewithpath) + "',20," + getdate + ")";
                basetool.wf_sqldo(strsql);
            }
            // A 1004-byte buffer is allocated once here.
            recoder_send = new byte[1004];
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            //创建框架使用的的底建控制
            basetool = new BaseTool();

            // A result of 1 from CheckReopen, or a nonzero result from Connect_Database, closes
            // the form before any port is opened; iscanclose is set to Y before each such Close.
            if (CheckReopen() == 1)
            {
                iscanclose = "Y";
                Close();
                return;
            }
            if (Connect_Database() != 0)
            {
                iscanclose = "Y";
                Close();
                return;
            }
            form1 = this;
            getIPAddress();
            this.comboBox1.Text = "全部";
            // localip is a list of addresses ending in ';' each, which the hurry-server test below
            // relies on.
            localip = getIPAddress();
            this.label1.Text = "当前本机IP：" + localip;
            // Must run before the two loops below, because it sizes rectalkid, lastdata and
            // filename.
            BaseData_Reset();
            wf_getfilelist("");
            // Every slot starts with an empty talk id and the current time as its last data time.
            for (int i = 0; i <= voiceportnum + distinguishportnum - 1; i++)
            {
                rectalkid[i]="";
                lastdata[i] = DateTime.Now;
            }
            nowpcrecname = recfilepath + "\\pcrec.pcm";
            // Turning the cross-thread check off lets the listener threads write to dataGridView2
            // and dataGridView3 directly, as ListenClientConnect does.
            Control.CheckForIllegalCrossThreadCalls = false;
            for (int i = 0; i <= voiceportnum + distinguishportnum - 1; i++)
            {
                // Each slot gets a file recfilepath\bzq_<slot>, and a file left from an earlier
                // run is deleted.
                filename[i] = recfilepath + "\\bzq_" + i.ToString();
                if (File.Exists(filename[i]))
                {
                    File.Delete(filename[i]);
                }
            }
            // The image is loaded from the program folder worked out in BaseData_Reset.
            pictureBox1.Image = Image.FromFile(nowpath + "kdxf.bmp");
            wf_setroom("", "Y");
            // This machine acts as hurry server only when hurryserverip is set and appears in
            // localip followed by ';'; then hurry_timer runs and, with the cloud enabled, the
            // voice service login follows.
            if (hurryserverip != "")
                if (localip.IndexOf(hurryserverip + ";") >= 0)
                {
                    hurry_timer.Enabled = true;
                    if (g_havenet == "是")
                    {
                        pictureBox1.Visible = false;
                        // A nonzero login code is shown, yet wf_set_abnf and wf_check_program_rec
                        // still run afterwards.
                        int res = MSPLogin("<MSP_USER>", "<MSP_PASSWORD>", "appid = <MSP_APP_ID>, work_dir = .");
                        if (res != 0)
                            MessageBox.Show("登录云语音失败,失败代码:" + res.ToString());
                        wf_set_abnf();
                        wf_check_program_rec();
                    }
                    else
                    {
                        pictureBox1.Visible = false;
                    }

                }
            // The send queue is filled with empty strings, which wf_addsendfile treats as free
            // slots.
            sendfile = new string[1000];
            for (int i = 0; i < 1000; i++)
            {
                sendfile[i] = "";
            }
           
            //开始设置响应语音合成的时间点系统
            wf_checktimelabel();
            textBox4.Text = textBox4.Text + "当前程序版本:" + nowver + "\r\n";
            string strsql;
            if (g_databasetype == "SQL SERVER")
            {
                // Sent records older than 24 * 60 = 1440 minutes are deleted from bzq_send and
                // bzq_send_data, and log rows older than 14400 minutes (ten days) from the log
                // table, using datediff on SQL Server and TIMESTAMPDIFF otherwise.
                strsql = "delete from bzq_send where datediff(mi,dotime,getdate())>" + (24 * 60).ToString();
            }
            else
            {
                strsql = "delete from bzq_send where TIMESTAMPDIFF(MINUTE,dotime,NOW())>" + (24 * 60).ToString();
            }
            basetool.wf_sqldo(strsql);
            if (g_databasetype == "SQL SERVER")
            {
                strsql = "delete from bzq_send_data where datediff(mi,dotime,getdate())>" + (24 * 60).ToString();
            }
            else
            {
                strsql = "delete from bzq_send_data where TIMESTAMPDIFF(MINUTE,dotime,NOW())>" + (24 * 60).ToString();
            }
            basetool.wf_sqldo(strsql);
            if (g_databasetype == "SQL SERVER")
            {
                strsql = "delete from bzq_log where datediff(mi,dotime,getdate())>" + (24 * 60 * 10).ToString();
            }
            else
            {
                strsql = "delete from BZQ_Log where TIMESTAMPDIFF(MINUTE,dotime,NOW())>" + (24 * 60 * 10).ToString();
            }
            basetool.wf_sqldo(strsql);
            // The form starts hidden, minimized and out of the taskbar, reachable only through
            // notifyIcon1.
            this.Hide();                                      
            this.WindowState = FormWindowState.Minimized;       
            this.ShowInTaskbar = false;                         
            this.notifyIcon1.Visible = true;          
        }
        ///<summary>
        ///向发送队列追加文件
        ///</summary>
        public int wf_addsendfile(string filename)
        {
            // A name already in the queue returns 0 without a second copy; otherwise it goes into
            // the first empty slot and returns 1, and -1 means all 1000 slots are in use. An empty
            // string matches the first free slot and returns 0 without storing anything.
            for (int i = 0; i < 1000; i++)
            {
                if (sendfile[i] == filename)
                {
                    return 0;
                }
            }
            for (int i = 0; i < 1000; i++)
            {
                if (sendfile[i] == "")
                {
                    sendfile[i] = filename;
                    return 1;
                }
            }
            return -1;
        }
        ///<summary>
        ///取消向发送队列追加文件
        ///</summary>
        public void wf_deletesendfile(string filename)
        {
            // Only the first matching slot is cleared, which makes it free for wf_addsendfile; an
            // unknown name changes nothing.
            for (int i = 0; i < 1000; i++)
            {
                if (sendfile[i] == filename)
                {
                    sendfile[i] = "";
                    return;
                }
            }
        }

       //监听是否有对讲机来电连接
       private void ListenClientConnect(Object xh)
        {
            // xh is the slot number passed by Thread.Start in BaseData_Reset, and it indexes the
            // per-port arrays and the dataGridView2 row.
            int thisxh = int.Parse(xh.ToString());
            portbagqty[thisxh] = 0; //端口允许来电数
            samplebz[thisxh] = 0;
            // Accept blocks, so iswork is checked again only after a connection has arrived.
            while (iswork == "Y")
            {
                Socket MysoketDl;
                MysoketDl = mySocket[thisxh].Accept();
                // The receive timeout is 60 seconds plus the slot number in milliseconds.
                MysoketDl.ReceiveTimeout = 60000 + thisxh;
                IPEndPoint clientIP = (IPEndPoint)MysoketDl.RemoteEndPoint;
                string pcip = "";
                string roomno = "";
                pcip = clientIP.Address.ToString();
                // The caller's IP is looked up in column 2 of dataGridView3, stopping before its
                // last row; a match supplies the room from column 4 and is stored in rowxh. With
                // no match roomno stays empty and rowxh keeps its previous value.
                for (int i = 0; i < dataGridView3.Rows.Count - 1; i++)
                {
                    if (dataGridView3.Rows[i].Cells[2].Value.ToString() == pcip)
                    {
                        roomno = dataGridView3.Rows[i].Cells[4].Value.ToString();
                        dataGridView3.Rows[i].Cells[3].Value = "接收中...";
                        dataGridView3.Rows[i].Cells[3].Style.ForeColor = Color.Red;
                        dataGridView3.Refresh();
                        rowxh[thisxh] = i;
                        break;

                    }
                }
                dataGridView2.Rows[thisxh].Cells[2].Value = "接收中...";
                dataGridView2.Rows[thisxh].Cells[2].Style.ForeColor = Color.Red;
                dataGridView2.Refresh();
                string strsql;
                try
                {
                    // The port row is marked 占用 with the caller's IP and room, keyed by the port
                    // shown in column 0 of this slot's grid row; any error here is ignored.
                    strsql = "update bzq_voiceport set state='占用',begintime=" + getdate + ",fromip='" + wf_sqltext(pcip) + "',fromroom='" + wf_sqltext(roomno) + "' where port=" + dataGridView2.Rows[thisxh].Cells[0].Value.ToString();
                    basetool.wf_sqldo(strsql);
                }
                catch { }

                // Each accepted connection gets its own ReceiveMessage thread, so this loop goes
                // straight back to Accept.
                Thread myThreadclient = new Thread(new ParameterizedThreadStart(ReceiveMessage));
                myThreadclient.Start(MysoketDl);
                talkcount++;
            }
        }

        //报钟分析出下钟数据
        public string wf_anlyse_lunzhong(string restring)
        {
            string resdata = "";
            string newsql;
            string isgw = "N";
            // Spaces are removed and the four colloquial words are mapped to 女技师 or 男技师, so only
            // 技师, 男技师 and 女技师 have to be matched below.
            restring = restring.Replace(" ", "");
            restring = restring.Replace("靓女", "女技师");
            restring = restring.Replace("美女", "女技师");
            restring = restring.Replace("帅哥", "男技师");
            restring = restring.Replace("靓仔", "男技师");
            string[] selectstring;
            string splitstring = restring;
            string nowstring;
            int tt;
            // Each '%'-separated segment gives one normalized 安排 entry; segments that match no
            // technician word are dropped.
            selectstring = splitstring.Split('%');
            foreach (string recordstring in selectstring)
            {
                newsql = "安排";
                nowstring = recordstring.Trim();
                if (nowstring == "") continue;
                // The first two characters, the command word, are cut off; the next character is
                // the count, with 两 written as 2.
                nowstring = nowstring.Substring(2).Trim();
                if (nowstring.Substring(0, 1) == "两")
                    newsql = newsql + "2个";
                else
                    newsql = newsql + nowstring.Substring(0, 1) + "个";
                // Cutting two characters removes the count and the measure word after it.
                nowstring = nowstring.Substring(2);
                isgw = "N";
               
                // When the technician word comes first, the service follows it: 安排1个女技师做按摩项目 gives
                // 安排1个女技师按摩%, since a leading 做 and a final 项目 are stripped. A segment too short
                // for these Substring calls throws, and this method does not catch it.
                if (nowstring.Substring(0, 2) == "技师")
                {
                    nowstring = nowstring.Substring(2);
                    newsql = newsql + "技师";
                    isgw = "Y";
                }
                else
                    if (nowstring.Substring(0, 3) == "男技师")
                    {
                        nowstring = nowstring.Substring(3);
                        newsql = newsql + "男技师";
                        isgw = "Y";
                    }
                    else
                        if (nowstring.Substring(0, 3) == "女技师")
                        {
                            nowstring = nowstring.Substring(3);
                            newsql = newsql + "女技师";
                            isgw = "Y";
                        }

                if (isgw=="Y")
                {
                    if (nowstring == "")
                        resdata = resdata + newsql + "%";
                    else
                    {
                        if (nowstring.Substring(0, 1) == "做")
                        {
                            nowstring = nowstring.Substring(1);
                        }
                        // 项目 is removed only when it ends the text.
                        if (nowstring.IndexOf("项目") == (nowstring.Length - 2))
                        {
                            nowstring = nowstring.Substring(0, nowstring.Length - 2);
                        }
                        newsql = newsql + nowstring;
                        resdata = resdata + newsql + "%";
                    }
                }
                else
                {
                    // When the technician word comes after the service, the text before it is the
                    // service: 安排2个按摩男技师 gives 安排2个男技师按摩%. 男技师 and 女技师 are tried before 技师 because
                    // both contain it, and a match at position 0 is ignored.
                    tt = nowstring.IndexOf("男技师");
                    if (tt > 0)
                    {
                        newsql = newsql + "男技师";
                        nowstring = nowstring.Substring(0, tt);
                        newsql = newsql + nowstring;
                        resdata = resdata + newsql + "%";
                        continue;
                    }
                    tt = nowstring.IndexOf("女技师");
                    if (tt > 0)
                    {
                        newsql = newsql + "女技师";
                        nowstring = nowstring.Substring(0, tt);
                        newsql = newsql + nowstring;
                        resdata = resdata + newsql + "%";
                        continue;
                    }
                    tt = nowstring.IndexOf("技师");
                    if (tt > 0)
                    {
                        newsql = newsql + "技师";
                        nowstring = nowstring.Substring(0, tt);
                        newsql = newsql + nowstring;
                        resdata = resdata + newsql + "%";
                        continue;
                    }
                }
             }
            return resdata;
        }

        //报钟分析出点钟的数据
        public string wf_anlyse_dianzhong(string restring)
        {
            string resdata = "";
            string newsql;
            string xh; 
            restring = restring.Replace(" ", "");
            string[] selectstring;
            string splitstring = restring;
            int tt;
            string nowstring;
            selectstring = splitstring.Split('%');
            foreach (string recordstring in selectstring)
            {
                nowstring = recordstring.Trim();
                if (nowstring == "") continue;
                // The first two characters, the command word, are kept in front of the result.
                xh = nowstring.Substring(0,2);
                nowstring = nowstring.Substring(2).Trim();
                // Without 做 the method returns at once with this segment alone, 点钟8号 giving
                // 点钟8号技师%, and any other segment is lost.
                tt = nowstring.IndexOf("做");
                if (tt < 0)
                {
                    xh = xh + nowstring;
                    newsql = xh + "技师%";
                    return newsql;
                }
                // The text before 做 is the technician number: 点钟8号做按摩 gives 点钟8号技师按摩%.
                xh = xh +nowstring.Substring(0,tt);  
                nowstring = nowstring.Substring(tt+1);
                xh = xh + "技师";
                if (nowstring != "")
                {
                    // After 做, a leading 号, 儿, 技师 and 做 are each removed in that order when
                    // present, and the rest is cut at 项目 if 项目 is not at its start.
                    if (nowstring.Substring(0, 1) == "号") 
                    {
                        nowstring = nowstring.Substring(1);
                    }
                    if (nowstring != "")
                    {
                        if (nowstring.Substring(0, 1) == "儿") 
                        {
                            nowstring = nowstring.Substring(1);
                        }
                        if (nowstring != "")
                        {
                            if (nowstring.Substring(0, 2) == "技师") 
                            {
                                nowstring = nowstring.Substring(2);
                            }
                            if (nowstring != "")
                            {
                                if (nowstring.Substring(0, 1) == "做") 
                                {
                                    nowstring = nowstring.Substring(1);
                                }
                                if (nowstring != "")
                                {
                                    tt = nowstring.IndexOf("项目");
                                    if (tt > 0)
                                    {
                                        xh = xh + nowstring.Substring(0, tt);
                                    }
                                    else
                                    {
                                        xh = xh + nowstring;
                                    }
                                }
                            }
                        }
                    }
                }
                resdata = resdata + xh + "%";
            }
            return resdata;
        }


        //找出相应键值后面的数据
        public  string wf_findkey(string ress, string findkey)
        {
            int xh = 0;
            // Returns the text after the first occurrence of findkey, or "" when it is absent:
            // 房号:305 with key 房号: gives 305. An empty key returns the whole string.
            xh = ress.IndexOf(findkey);
            if (xh < 0)
                return "";
            else
                return ress.Substring(xh + findkey.Length);
        }

        /// <summary>
        /// 找出所有数字和单位的索引
        /// </summary>
        /// <param name="t_command"></param>
        /// <returns></returns>
        private int[] wf_find_num_unit(string t_command)
        {
            // At most 10 positions fit; an 11th match throws IndexOutOfRangeException.
            int[] numIndex = new int[10];
            int j = 0;
            int[] res;
            // A position counts when its character is in shopqty and the next character is in
            // shopunit; the last character is never tested as a count, since it has no follower.
            for (int i = 0; i < t_command.Length - 1; i++)
            {
                string ch = t_command.Substring(i, 1);
                string ch1 = t_command.Substring(i + 1, 1);
                string ch_search = "N";
                for (int k = 0; k < shopqty.Length; k++)
                {
                    if (shopqty[k] == ch)
                    {
                        ch_search = "Y";
                        break;
                    }
                }
                if (ch_search == "Y")
                {
                    ch_search = "N";

                    for (int k = 0; k < shopunit.Length; k++)
                    {
                        if (shopunit[k] == ch1)
                        {
                            ch_search = "Y";
                            break;
                        }
                    }
                }
                if (ch_search == "Y")
                {
                    numIndex[j] = i;
                    j++;
                }

            }
            // The result is trimmed to the number of positions found, and is empty when none
            // matched.
            res = new int[j];
            for (int i = 0; i < j; i++)
            {
                res[i] = numIndex[i];
            }
            return res;
        }

        //<summary>
        ///上送语音服务器的取酒水单命令做个语音纠错
        ///</summary>
        public  string wf_anlysecommand_shop(string t_command)
        {
            // Each item runs from one count position to the next, or to the end for the last item;
            // text before the first count is dropped.
            int[] res = wf_find_num_unit(t_command);
            string tmpch;
            string resch = "";
            for (int i = 0; i < res.Length; i++)
            {
                if (i < res.Length - 1)
                {
                    tmpch = t_command.Substring(res[i], res[i + 1] - res[i]);
                }
                else
                {
                    tmpch = t_command.Substring(res[i]);
                }
                // If 两 and 三 are in shopqty and 瓶 and 包 in shopunit, 两瓶啤酒三包烟 splits into 两瓶啤酒 and
                // 三包烟, and removing the unit leaves 两啤酒 and 三烟 before the count is converted.
                tmpch = tmpch.Substring(0, 1) + tmpch.Substring(2);          //去掉中间插入的哪个量词单位的字眼
                tmpch = wf_repalceunm(tmpch.Substring(0, 1)) + tmpch.Substring(1);    //把数量由汉子改成数字
                resch = resch + tmpch + ",";
            }
            if (resch.Length > 0)
            {
                // Items are joined with ',' and the trailing comma is removed; with no items the
                // result is "".
                return resch.Substring(0, resch.Length - 1);
            }
            else
            {
                return "";
            }
        }
        //<summary>
        ///上送语音服务器的命令做个语音纠错
        ///</summary>
        public  string wf_anlysecommand(string t_command)
        {
            //上钟与起钟含义是一样的
            t_command=t_command.Replace("上钟","起钟");
            //如果是取消就不用特别识别了
            if (t_command.IndexOf("取消") >= 0 || t_command.IndexOf("撤销") >= 0)
            {
                // A cancel command is returned after count conversion, with 撤销 mapped to 取消,
                // skipping every other rule below.
                t_command = wf_repalceunm(t_command);
                t_command = t_command.Replace("撤销", "取消");
                return t_command+"%";
            }
            // The later checks run on the text already changed by earlier ones, so a 安排 command is
            // passed on in its normalized form.
            if (t_command.IndexOf("安排") >= 0)
            {
                t_command = wf_repalceunm(t_command);
                t_command = wf_anlyse_lunzhong(t_command);
            }
            // 点钟, 选钟 and 括钟 are handled only at the very start of the text.
            if (t_command.IndexOf("点钟") == 0 || t_command.IndexOf("选钟") == 0 || t_command.IndexOf("括钟") == 0)
            {
                t_command = wf_repalceunm(t_command);
                t_command = wf_anlyse_dianzhong(t_command);
            }
            if (t_command.IndexOf("下单") >= 0)
            {
                // The two characters cut off before the item list are taken to be 下单, wherever 下单
                // was found.
                t_command = "下单" + wf_anlysecommand_shop(t_command.Substring(2));
            }
            //加钟  识别前面一定要有"加1个钟"
            if (t_command.IndexOf("加") >= 0)
            {
                t_command = wf_repalceunm(t_command);
                t_command = t_command.Replace("加钟", "加1个钟");
            }
            // Every non-empty result ends with exactly one added '%', while an empty command stays
            // empty.
            if (t_command.Length > 0)
                if (t_command.Substring(t_command.Length - 1, 1) != "%")
                {
                    t_command = t_command + "%";
                }
            return t_command;
        }

    }
}
