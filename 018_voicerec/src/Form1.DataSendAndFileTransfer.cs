/*
 * Moves queued configuration data and audio files from the database to networked devices over TCP
 * port 8000, and writes the outcomes back to the bzq_send and bzq_send_data tables. wf_senddata
 * runs for one room at a time. It takes the oldest recent unsent bzq_send_data row, cuts its text
 * into 128-byte frames with a header, checksum and end marker, and waits for each frame to be
 * acknowledged before sending the next. wf_sendfile_MINI feeds it by queuing file or message text
 * as such a row, whose reid points back to the bzq_send request. wf_sendfile instead streams a
 * file itself as a begin frame, 500-byte data frames and an end frame, each delivered with retries
 * by wf_net_senddata; wf_getwavlib synthesizes a missing voice file before handing it on.
 * text_to_speech_32k turns text into a trimmed 32 kHz mono WAV, and all SQL is built as text,
 * switching syntax on g_databasetype and escaping values through wf_sqlstr.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;    //使用系统动态链接库时用到该命名空间

namespace voice_rec
{
    public partial class Form1 : Form
    {
        //发送数据线程
        
        private void wf_senddata(object ss)
        {
            // Thread body for one room, whose number arrives as ss. It loops from run_com1: each
            // pass takes one due row, checks its data type and IP, sends it, writes the result and
            // jumps back. When nothing is due it leaves through tostopcom1. A send failure instead
            // closes the rest of the device's queue and returns at once.
            String roomno = "";
            string sendip = "";
            int ki;
            int errornum;
            int jj;
            // Payload bytes per frame. A frame is 7 header bytes, the payload, a checksum, the
            // 0x2a end marker and two trailing bytes, so payload + 11 bytes in all.
            int packlen = 128;
            Int64 sbno;
            Int64 sendnowpos;
            Int64 sendcount = 0;
            Int64 sendov = 0;

            string ts;
            string tname="";
            string sbidname = "";
            string sbnotext = "";
            string q7;

            string sentsuccess = "成功";
            string sentfalse = "N";
            string sentdozt = "Y";

            // Counts running sender threads. Both return paths, the failure exit and tostopcom1,
            // decrement it again.
            threadnum++;
            string dotime;

            string[,] filename;
            string[] ip;
            string[] ipsplit = { "." };

            roomno = ss.ToString();

        // Loop head. These flags are reset for each row, so one row's failure text or invalid mark
        // never carries into the next.
        run_com1:
            sendcount = 0;
            ts = "";
            sentsuccess = "成功";
            sentfalse = "N";
            sentdozt = "Y";

            // Only rows still unsent and stamped between 0 and 5 minutes ago qualify, lowest id
            // first; older rows are never picked up here. The SQL Server query treats a null
            // sendstate as unsent and a null reid as 0, while the other branch uses MySQL-style
            // TIMESTAMPDIFF and LIMIT.
            if (g_databasetype == "SQL SERVER")
            {
                q7 = "select top 1 roomno,sbno,senddata,dotime,id,datatype,ip,isnull(reid,0) from bzq_send_data where roomno='"+wf_sqlstr(roomno)+"' and (isnull(sendstate,'未发')='未发' and datediff(mi,dotime,getdate())<5) and datediff(mi,dotime,getdate())>=0 order by id asc";
                filename = basetool.wf_sqldo_fh(q7, 8);
            }
            else
            {
                q7 = "select roomno,sbno,senddata,dotime,id,datatype,ip,reid from bzq_send_data where roomno='" + wf_sqlstr(roomno) + "' and (sendstate='未发' and TIMESTAMPDIFF(MINUTE,dotime,NOW())<5) and TIMESTAMPDIFF(MINUTE,dotime,NOW())>=0 order by id asc LIMIT 1";
                filename = basetool.wf_sqldo_fh(q7, 8);
            }
            

            // The result is a rows-by-8 array read in select order, so its Length is 0 when no row
            // is due, which ends the thread.
            if (filename.Length <= 0) goto tostopcom1;
            // Column 4 is the data row's own id, used in every later update of this row.
            string filenameid = filename[0, 4];
            roomno = filename[0, 0];
            sbnotext = filename[0, 1];     // 报钟器序列号为 sbno
            ts = filename[0, 2];        // 数据为 ts
            dotime = filename[0, 3];
            tname = filename[0, 5];
            sendip = filename[0, 6];
            // Column 7 is reid, the id of the bzq_send request this row belongs to; the status
            // updates below write back to that row.
            sbidname = filename[0, 7];
            // wf_setkfsend is called with the room and IP before each frame and status step, and
            // wf_unsetkfsend once at each thread exit.
            wf_setkfsend(roomno, sendip);

            // Marking the row as in progress keeps the next pass of the query, which selects only
            // unsent rows, from taking it again.
            q7 = "update bzq_send_data set sendstate='正发' where id=" + filenameid;
            basetool.wf_sqldo(q7);

            // Each known data type sets the starting counter written into bytes 5 and 6 of every
            // frame; it rises by one per acknowledged frame. An unknown type skips sending and is
            // recorded as invalid.
            switch (tname)
            {
                case "报钟器流程数据":
                    sendcount = 24896; break;
                case "服务项目数据":
                    sendcount = 26112; break;
                case "服务类型数据":
                    sendcount = 26144; break;
                case "技师类型数据":
                    sendcount = 26176; break;
                case "商品数据":
                    sendcount = 26208; break;
                case "房间类型数据":
                    sendcount = 26528; break;
                case "房间数据":
                    sendcount = 65024; break;
                case "小项目数据":
                    sendcount = 65504; break;

                case "本机设置数据":
                    sendcount = 24864; break;
                case "功能定制数据":
                    sendcount = 26720; break;
                case "术语定制数据":
                    sendcount = 26752; break;
                case "门牌配对":
                    // Values above 65535 spill over. 122976 gives byte 5 = 480 cast to byte = 224
                    // and byte 6 = 96, and 122976 / 65536 = 1 lands in the byte after the end
                    // marker.
                    sendcount = 122976; break;
                case "房控设置数据":
                    sendcount = 122944; break;

                default:
                    sentdozt = "N";
                    tname = "无效数据类型";
                    break;
            }
            // An empty IP marks the row invalid, which also keeps the trailing-NUL loop below from
            // starting on an empty string.
            if (sendip == "")
            {
                sentdozt = "N";
                tname = "无效IP";
            }

            if (sentdozt == "Y")
            {
                // Trailing '\0' characters are removed so the text splits and parses as a plain
                // dotted address.
                while (sendip.Substring(sendip.Length - 1, 1) == "\0")                //删除末尾的'\0'
                {
                    sendip = sendip.Substring(0, sendip.Length - 1);
                }
                try
                {
                    // The text must split into exactly four parts that parse as integers from 0
                    // to 255. A non-numeric part throws and lands in the catch, which marks it
                    // '无效IP' the same way.
                    ip = sendip.Split(ipsplit, StringSplitOptions.None);
                    if (ip.Length != 4)
                    {
                        sentdozt = "N";
                        tname = "无效IP";
                    }
                    // With fewer than four parts the index runs past the array; that exception is
                    // caught too, with the same result.
                    for (jj = 0; jj < 4; jj++)
                    {
                        if (int.Parse(ip[jj]) < 0 || int.Parse(ip[jj]) > 255)
                        {
                            sentdozt = "N";
                            tname = "无效IP";
                        }
                    }

                }
                catch
                {
                    sentdozt = "N";
                    tname = "无效IP";
                }
            }

            // Invalid rows are closed as sent, with the reason as senddesc, on both the data row
            // and its bzq_send parent. Any database error retries the same updates without limit,
            // and then the loop moves on to the next row.
            if (sentdozt == "N")
            {
            testco11_N_1:
                try
                {
                    // getdate is inserted into the statement as raw SQL text, without quotes.
                    q7 = "update bzq_send_data set sendstate='已发',senddesc='" + tname + "',sendtime=" + getdate + " where id=" + filenameid;
                    basetool.wf_sqldo(q7);
                    q7 = "update bzq_send set sendstate='已发',senddesc='" + tname + "' where id=" + sbidname;
                    basetool.wf_sqldo(q7);
                }
                catch
                {
                    goto testco11_N_1;
                }
                wf_setkfsend(roomno, sendip);
                goto run_com1;
            }

        // Restart point for a 0x31 reply. sbno, the padding and the bytes are recomputed and
        // sending starts again at the first byte; sendcount is not reset here, and lasthurryxh
        // rises again.
        testco11_1:

            sbno = Int64.Parse(filename[0, 1]);                         // 报钟器序列号为 sbno

            lasthurryxh++;
            //判断并调整传送的数据是不是能被128整除
            errornum = Encoding.Default.GetBytes(ts).Length % packlen;
            if (errornum != 0 && errornum < 10)
            {
                ts = ts + "          ";
            }
            //把要传送的数据从头开始传，每次传128字节。

            byte[] words = Encoding.Default.GetBytes(ts);

            sendnowpos = 0;
            // One frame per iteration, each on its own TCP connection. For 270 bytes the offsets
            // are 0, 128 and 256, giving payloads of 128, 128 and 14.
            while (sendnowpos < words.Length)
            {
                if (sendnowpos + packlen <= words.Length)
                {
                    sendov = packlen;
                }
                else
                {
                    sendov = words.Length - sendnowpos;
                }
                // Frame layout: 0x24 start, device number high and low, operation 1, length =
                // payload + 2, counter high and low, payload, checksum, 0x2a end, counter / 65536,
                // then 0. A device number of 300 gives bytes 1 and 44.
                byte[] sendbyte = new byte[1024];
                Int64 sendallcount;
                sendallcount = 0;
                sendbyte[0] = 0x24;               //36 帧起始标志
                sendbyte[1] = (byte)(sbno / 256);  //高位
                sendbyte[2] = (byte)(sbno % 256);  //低位
                sendbyte[3] = 1;          //写操作 (数据操作)
                // sendallcount sums every byte from the start marker to the end of the payload,
                // and only its low byte is sent. Adding the uncast quotients changes the sum only
                // by multiples of 256, which leaves that low byte unchanged.
                sendallcount = 0x24 + (int)(sbno / 256) + (int)(sbno % 256) + 1;

                // A full frame gives 130 here, and the 14-byte tail in the example gives 16.
                sendbyte[4] = (byte)(sendov + 2);   //长度
                sendallcount = sendallcount + sendov + 2;

                sendbyte[5] = (byte)(sendcount / 256);
                sendallcount = sendallcount + sendcount / 256;
                sendbyte[6] = (byte)(sendcount % 256);
                sendallcount = sendallcount + sendcount % 256;


                for (ki = 0; ki < sendov; ki++)
                {
                    sendbyte[ki + 7] = words[sendnowpos + ki];
                    sendallcount = sendallcount + words[sendnowpos + ki];
                }
                // After the copy loop ki equals sendov, so the trailer indexes follow the payload
                // directly and ki + 11 below is the frame length.
                sendbyte[ki + 7] = (byte)(sendallcount);          //校验和

                sendbyte[ki + 8] = 0x2a;         //42 帧结束值

                sendbyte[ki + 9] = (byte)(sendcount / 65536);
                sendbyte[ki + 10] = 0x00;


                wf_setkfsend(roomno, sendip);

                //创建网络连接
                IPEndPoint ie = new IPEndPoint(IPAddress.Parse(sendip), 8000);
                Socket server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                //read        
                try
                {
                    // A 3-second receive timeout raises a SocketException, which the inner catch
                    // turns into errornum 20 and so a failed frame.
                    server.ReceiveTimeout = 3000;
                    server.Connect(ie);
                    server.Send(sendbyte, 0, ki + 11, SocketFlags.None);
                    System.Threading.Thread.Sleep(10);

                    //等待AA
                    bool s_connect = true;
                    errornum = 0;
                    // Replies reuse sendbyte. 0x30 means accepted, 0x31 means resend from the
                    // start of the payload, and any other first byte is read past without
                    // counting. An empty read counts as a miss after 100 ms, and three misses fail
                    // the frame.
                    while (s_connect && server.Connected && errornum < 3)
                    {
                        try
                        {
                            int response = server.Receive(sendbyte);
                            if (response > 0)
                            {
                                if (sendbyte[0] == 0x30)  //AA为成功
                                {
                                    server.Disconnect(false);
                                    s_connect = false;
                                }
                                else if (sendbyte[0] == 0x31)
                                {
                                    server.Disconnect(false);
                                    server.Close();
                                    s_connect = false;
                                    goto testco11_1;
                                }
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(100);
                                errornum++;
                            }
                        }
                        catch (SocketException receive_err)
                        {
                            sentsuccess = "远程设备无响应";
                            server.Disconnect(false);
                            writelog("设备" + sbnotext + "链接错误5：" + receive_err.Message);
                            errornum = 20;
                        } 

                    }
                }
                catch (SocketException recon_err)
                {
                    // Connect or send failed: the socket is disconnected if still connected, and
                    // the frame is counted as failed through errornum 20.
                    if (server.Connected)
                    {
                        server.Disconnect(false);
                    }
                    sentsuccess = "远程设备无响应";
                    errornum = 20;
                    writelog("设备" + sbnotext + "链接错误4：" + recon_err.Message);
                } 


                // Closed on every path that reaches here; the 0x31 path closes its own socket
                // before jumping.
                server.Close();
                

                // An errornum of 3 or more ends the block: sendnowpos is pushed past the end to
                // leave the loop, and sentfalse records the failure. Otherwise the counter rises
                // and the next 128 bytes follow.
                if (errornum >= 3)
                {
                    sentsuccess = "远程设备无响应";
                    sentfalse = "Y";
                    sendnowpos = words.Length + 1;
                }
                else
                {
                    sendcount = sendcount + 1; 
                    sendnowpos = sendnowpos + packlen;
                }
            }

            // On failure, every row of this device with an id at or above the current one is
            // closed with the failure text, including rows not yet tried. Their parent requests
            // whose senddesc is not '成功' get retrynum + 1 and a dotime one minute ahead. The
            // thread then ends without queuing the '重启' request.
            if (sentfalse == "Y")
            {
            testco11_N1:
                try
                {
                    if (g_databasetype == "SQL SERVER")
                    {
                        q7 = "update bzq_send_data set sendstate='已发',senddesc='" + sentsuccess + "',sendtime="+getdate+" where sbno=" + sbno.ToString() + " and id>=" + filenameid.ToString();
                    }
                    else
                    {
                        q7 = "update bzq_send_data set sendstate='已发',senddesc='" + sentsuccess + "',sendtime="+getdate+" where sbno=" + sbno.ToString() + " and id>=" + filenameid.ToString();
                    }
                    basetool.wf_sqldo(q7);

                    if (g_databasetype == "SQL SERVER")
                    {
                        q7 = "update bzq_send set retrynum=retrynum+1,dotime=dateadd(mi,1,getdate()),sendstate='已发',senddesc='" + sentsuccess + "' where senddesc<>'成功' and sbno=" + sbno.ToString() + " and id in (select reid from bzq_send_data where sbno=" + sbno.ToString() + " and id>=" + filenameid.ToString() + " )";
                    }
                    else
                    {
                        q7 = "update bzq_send set retrynum=retrynum+1,dotime=ADDTIME(NOW(),'00:01:00'),sendstate='已发',senddesc='" + sentsuccess + "' where senddesc<>'成功' and sbno=" + sbno.ToString() + " and id in (select reid from bzq_send_data where sbno=" + sbno.ToString() + " and id>=" + filenameid.ToString() + " )";
                    }

                    basetool.wf_sqldo(q7);
                    wf_unsetkfsend(roomno, sendip);
                    threadnum--;

                }
                catch
                {
                    // Database errors retry the whole block without limit, so the return below is
                    // reached only after it completes.
                    goto testco11_N1;
                }
                return;
            }
            else
            {
            // Success closes the data row and its parent with '成功', then the loop fetches the next
            // due row.
            testco11_O_1:
                try
                {
                    q7 = "update bzq_send_data set sendstate='已发',senddesc='" + sentsuccess + "',sendtime="+getdate+" where id=" + filenameid;
                    basetool.wf_sqldo(q7);
                    q7 = "update bzq_send set sendstate='已发',senddesc='" + sentsuccess + "' where id=" + sbidname;
                    basetool.wf_sqldo(q7);
                }
                catch
                {
                    goto testco11_O_1;
                }
                goto run_com1;
            }


        // Reached when no row is due. Any earlier '重启' request for the room is replaced by one
        // fresh unsent one, using the device number and IP of the last row this thread handled, or
        // empty strings if it handled none. The delete and insert retry together until both
        // succeed.
        tostopcom1:
        testco11_22:
            try
            {
                q7 = "delete from bzq_send where sendmessage='重启' and roomno='" + wf_sqlstr(roomno) + "'";
                basetool.wf_sqldo(q7);
                q7 = "insert into  bzq_send (sbno,sendmessage,dotime,sendstate,roomno,ip) values ('" + wf_sqlstr(sbnotext) + "','重启'," + getdate + ",'未发','" + wf_sqlstr(roomno) + "','" + wf_sqlstr(sendip) + "')";
                basetool.wf_sqldo(q7);

            }

            catch
            {
                goto testco11_22;
            }
            wf_unsetkfsend(roomno, sendip);
            threadnum--;
            return;
        }

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal. Null becomes an empty string; on
        /// databases other than SQL Server backslashes are doubled first, then quotes are doubled.
        /// Example outside SQL Server: a'b\c becomes a''b\\c.
        /// </summary>
        private string wf_sqlstr(string value)
        {
            if (value == null) return "";
            if (g_databasetype != "SQL SERVER") value = value.Replace("\\", "\\\\");
            return value.Replace("'", "''");
        }

        //下载语音文件
        private int wf_getwavlib(string id, string roomno, string dotime, Int64 devno, string ip, string selectcommand,string needcreatelib)
        {
            // Voice files are cached by command text under recfilepath\WAVLIB. Synthesis runs only
            // when the file is missing, and a failure marks the bzq_send row and returns 1.
            string wavfilename = recfilepath+"\\WAVLIB\\" + selectcommand + ".wav";
            string wavname = selectcommand;
            string sqlg;

            if (!File.Exists(wavfilename))
            {
                if (text_to_speech(wavname, wavfilename, tts_params) != 0)
                {
                    //获取数据失败
                    sqlg = "update bzq_send set sendstate='已发',senddesc='云端获取数据失败' where id=" + id.ToString();
                    basetool.wf_sqldo(sqlg);
                    return 1;
                }
            }


            // 需要生成语音库的命令
            if (needcreatelib == "Y")
            {
                // The command string is built for wf_sendfile, which drops its first three
                // characters ('文件:') and splits source from destination at the first space, so the
                // source path must contain no space.
                wf_sendfile(id, roomno, dotime, devno, ip, "文件:" + wavfilename + " 2:\\WAVLIB\\" + wavname + ".wav");
            }
            else 
            {
                wf_sendwav(wavfilename,ip);                
            }

            // 设置为发送完成
            sqlg = "update bzq_send set sendstate='已发',senddesc='成功',sendtime=" + getdate + " where id=" + id;
            // Only the direct path is marked here, because with 'Y' wf_sendfile has already
            // written its own outcome; 0 is returned either way.
            if (needcreatelib != "Y") basetool.wf_sqldo(sqlg);
            wf_setkfsend(roomno, ip);
            return 0;
        }

        private int wf_sendfilebegin(string id, string roomno, string dotime, Int64 devno, string ip, string tofilename)
        {
            // Builds the file-start frame, command 0x2c, with the device field fixed at 1 and the
            // destination name as payload. It sends the frame through wf_net_senddata and returns
            // that call's 1 or -1.
            Int64 sendnowpos;
            int ki;
            int sendov;
            int sendcount;

            byte[] sendbyte = new byte[1024];

            sendcount = 0;

            wf_setkfsend(roomno, ip);
            sendbyte[0] = 0x24;               //36 帧起始标志
            sendbyte[1] = (byte)(1 / 256);  //高位
            sendbyte[2] = (byte)(1 % 256);  //低位
            sendbyte[3] = 0x2c;


            // Checksum seed: 0x24 + 0 + 1 + 0x2c = 81 = 0x51, the first four bytes already summed.
            sendnowpos = 0x51;


            byte[] words = Encoding.Default.GetBytes(tofilename);
            //重新修改长度
            sendov = words.Length + 2 + 8;
            sendbyte[4] = (byte)(sendov / 256);
            sendnowpos = sendnowpos + sendov / 256;
            sendbyte[5] = (byte)(sendov % 256);
            sendnowpos = sendnowpos + sendov % 256;

            // The counter is always 0 for the start frame.
            sendbyte[6] = (byte)(sendcount / 256);
            sendnowpos = sendnowpos + sendcount / 256;
            sendbyte[7] = (byte)(sendcount % 256);
            sendnowpos = sendnowpos + sendcount % 256;

            for (ki = 0; ki < words.Length; ki++)
            {
                sendbyte[ki + 8] = words[ki];
                sendnowpos = sendnowpos + words[ki];
            }

            //减掉HIGH WORD的长度
            ki = words.Length;

            // The checksum is the low byte of the sum of all bytes before it. The trailing byte is
            // 0 here but 1 in data and end frames.
            sendbyte[ki + 8] = (byte)(sendnowpos % 256);
            sendbyte[ki + 9] = 0x2a;
            sendbyte[ki + 10] = 0;
            int iresend = wf_net_senddata(ip, sendbyte, ki + 11, devno.ToString());
            
            return iresend;

        }

        private int wf_sendfiledata(string id, string roomno, string dotime, Int64 devno, string ip, string refilename)
        {
            // Streams the file in 500-byte chunks, command 0x2d, with counter 0, 1, 2 and so on,
            // waiting for each chunk to be accepted through wf_net_senddata. Any -1 aborts with
            // -1; otherwise 1 is returned.
            Int64 sendnowpos;
            int filepos;
            int ki;
            int sendov;
            int sendcount;
            int sendlen = 500;
            byte[] sendbyte = new byte[1024];

            sendcount = 0;

            FileStream samplesFile = null;      //FileStream 文件流
            int totallen;

        // Opening is retried every second without limit while the file cannot be opened, disposing
        // the earlier stream first. An empty file is waited on the same way.
        test_count0:
            try
            {
                if (samplesFile != null)
                {
                    samplesFile.Dispose();
                    samplesFile.Close();
                }
                samplesFile = new FileStream(refilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                totallen = (int)samplesFile.Length;
            }
            catch
            {
                wf_setkfsend(roomno, ip);
                System.Threading.Thread.Sleep(1000);
                goto test_count0;
            }
            if (samplesFile == null) { wf_setkfsend(roomno, ip); System.Threading.Thread.Sleep(1000); goto test_count0; }
            if (totallen == 0) { wf_setkfsend(roomno, ip); System.Threading.Thread.Sleep(1000); goto test_count0; }

            byte[] words = new byte[totallen];
            // The whole file is read in a single call, and only the bytes that call returns are
            // sent.
            int wordslen = samplesFile.Read(words, 0, words.Length);
            filepos = 0;
            while (filepos < wordslen)
            {
                string ssd = "";
                wf_setkfsend(roomno, ip);
                ssd = "开始:" + DateTime.Now.ToString();
                sendbyte[0] = 0x24;               //36 帧起始标志
                sendbyte[1] = (byte)(1 / 256);  //高位
                sendbyte[2] = (byte)(1 % 256);  //低位
                sendbyte[3] = 0x2d;

                // Seed: 0x24 + 0 + 1 + 0x2d = 82 = 0x52.
                sendnowpos = 0x52;

                // Worked example, a 1234-byte file: chunks of 500, 500 and 234 give lengths 510,
                // 510 and 244, stored as bytes 1,254 / 1,254 / 0,244. Each frame is chunk + 11
                // bytes, at most 511.
                if (wordslen - filepos >= sendlen)
                {
                    sendov = sendlen + 2 + 8;
                }
                else
                {
                    sendov = wordslen - filepos + 2 + 8;
                }
                sendbyte[4] = (byte)(sendov / 256);
                sendnowpos = sendnowpos + sendov / 256;
                sendbyte[5] = (byte)(sendov % 256);
                sendnowpos = sendnowpos + sendov % 256;

                sendbyte[6] = (byte)(sendcount / 256);
                sendnowpos = sendnowpos + sendcount / 256;
                sendbyte[7] = (byte)(sendcount % 256);
                sendnowpos = sendnowpos + sendcount % 256;


                // sendov - 10 is the chunk size, so the loop copies exactly one chunk.
                for (ki = 0; ki < sendov - 10; ki++)
                {
                    sendbyte[ki + 8] = words[filepos + ki];
                    sendnowpos = sendnowpos + words[filepos + ki];
                }

                //减掉AA和HIGHT WORD的长度
                ki = sendov - 10;
                sendbyte[ki + 8] = (byte)(sendnowpos % 256);
                sendbyte[ki + 9] = 0x2a;
                sendbyte[ki + 10] = 1;
                ssd = ssd + "开始发送：" + DateTime.Now.ToString();
                if (wf_net_senddata(ip, sendbyte, ki + 11, devno.ToString()) < 0)
                {
                    return -1;
                }
                else
                {
                    sendcount = sendcount + 1;
                    filepos = filepos + sendov - 10;
                }
                ssd = ssd + "发送完毕：" + DateTime.Now.ToString();
                // 60 ms pause between accepted chunks.
                System.Threading.Thread.Sleep(60);
            }

            return 1;
        }

        private int wf_sendfileover(string id, string roomno, string dotime, Int64 devno, string ip, string tofilename)
        {
            // Sends the end-of-file frame, command 0x2e, with no payload and counter 0. Length 10
            // and seed 0x53 (0x24 + 1 + 0x2e) give checksum 93, so the 11 bytes are 24 00 01 2E 00
            // 0A 00 00 5D 2A 01 in hex.
            Int64 sendnowpos;
            int ki;
            int sendov;
            int sendcount;

            byte[] sendbyte = new byte[1024];
            sendcount = 0;

            wf_setkfsend(roomno, ip);
            sendbyte[0] = 0x24;               //36 帧起始标志
            sendbyte[1] = (byte)(1 / 256);  //高位
            sendbyte[2] = (byte)(1 % 256);  //低位
            sendbyte[3] = 0x2e;
            sendnowpos = 0x53;

            ki = 0;
            //重新修改长度
            sendov = 2 + 8;
            sendbyte[4] = (byte)(sendov / 256);
            sendnowpos = sendnowpos + sendov / 256;
            sendbyte[5] = (byte)(sendov % 256);
            sendnowpos = sendnowpos + sendov % 256;

            sendbyte[6] = (byte)(sendcount / 256);
            sendnowpos = sendnowpos + sendcount / 256;
            sendbyte[7] = (byte)(sendcount % 256);
            sendnowpos = sendnowpos + sendcount % 256;

            sendbyte[8] = (byte)(sendnowpos % 256);
            sendbyte[9] = 0x2a;
            sendbyte[10] = 1;
            int iresend = wf_net_senddata(ip, sendbyte, ki + 11, devno.ToString());

            return iresend;

        }

        private void wf_sendfile(string id, string roomno, string dotime, Int64 devno, string ip, string commandselect)
        {

            // Expects commandselect as a three-character prefix, the local source path, one space,
            // then the device-side destination; a command with no space throws on the negative
            // index. It then runs the begin, data and end frames in that order with 300 ms pauses.
            // It stops at the first failed stage, writing that stage into senddesc with state
            // '失败'.
            string fromfilename = "";
            string tofilename = "";
            string sqlg;


            commandselect = commandselect.Substring(3);
            int filenamepos = commandselect.IndexOf(" ");

            fromfilename = commandselect.Substring(0, filenamepos);
            tofilename = commandselect.Substring(filenamepos + 1);

            // A missing source is closed as sent, not failed, with '文件不存在'.
            if (File.Exists(fromfilename) == false)
            {
                //获取数据失败
                sqlg = "update bzq_send set sendstate='已发',senddesc='文件不存在' where id=" + id;
                basetool.wf_sqldo(sqlg);
                return;
            }

            System.Threading.Thread.Sleep(300);
            //开始发送文件
            if (wf_sendfilebegin(id, roomno, dotime, devno, ip, tofilename) < 0)
            {
                //获取数据失败
                sqlg = "update bzq_send set sendstate='失败',senddesc='发送文件头失败',sendtime=" + getdate + " where id=" + id;
                basetool.wf_sqldo(sqlg);
                return;
            }
            else
            {
                textBox4.Text += "文件头OK" + "\r\n";
            }


            int iresend = wf_sendfiledata(id, roomno, dotime, devno, ip, fromfilename);

            if (iresend < 0)
            {
                //获取数据失败
                sqlg = "update bzq_send set sendstate='失败',senddesc='发送文件数据段失败',sendtime=" + getdate + " where id=" + id;
                basetool.wf_sqldo(sqlg);
                return;
            }

            System.Threading.Thread.Sleep(300);
            if (wf_sendfileover(id, roomno, dotime, devno, ip, tofilename) < 0)
            {
                //获取数据失败
                sqlg = "update bzq_send set sendstate='失败',senddesc='发送文件结尾失败',sendtime=" + getdate + " where id=" + id;
                basetool.wf_sqldo(sqlg);
                return;
            }

            // Reached only when all three stages succeed.
            sqlg = "update bzq_send set sendstate='已发',senddesc='成功',sendtime=" + getdate + " where id=" + id;
            basetool.wf_sqldo(sqlg);
        }
        //版本2
        private void wf_sendfile_MINI(string id, string roomno, string dotime, Int64 devno, string ip, string commandselect)
        {

            // Sends nothing itself. It queues the content as a bzq_send_data row that the
            // wf_senddata thread for the room picks up, linking it back through reid = id. The
            // source file must exist even when the content comes from detailmessage.
            string fromfilename = "";
            string tofilename = "";
            string sqlg;


            commandselect = commandselect.Substring(3);
            int filenamepos = commandselect.IndexOf(" ");

            //版本2 2:\\basedata\\置001.txt

            fromfilename = commandselect.Substring(0, filenamepos);
            tofilename = commandselect.Substring(filenamepos + 1);

            if (File.Exists(fromfilename) == false)
            {
                //获取数据失败
                sqlg = "update bzq_send set sendstate='已发',senddesc='文件不存在' where id=" + id;
                basetool.wf_sqldo(sqlg);
                return;
            }
            System.Threading.Thread.Sleep(300);

            //取明细数据
            sqlg = "select detailmessage from bzq_send  where id=" + id;
            string[,] dd;
            string mdata, ttd;
            dd = basetool.wf_sqldo_fh(sqlg, 1);
            mdata = dd[0, 0];
            // A detailmessage of fewer than 3 characters falls back to the file, read up to 1 MB
            // and decoded with Encoding.Default. A '%' followed by CRLF loses the line break, so
            // those lines join.
            if (mdata.Length < 3)
            {
                FileStream samplesFile = new FileStream(fromfilename, FileMode.Open, FileAccess.Read, FileShare.Read);      //FileStream 文件流
                byte[] words = new byte[1024 * 1024 * 1];
                int wordlen = samplesFile.Read(words, 0, 1024 * 1024 * 1);
                samplesFile.Close();
                ttd = Encoding.Default.GetString(words, 0, wordlen);
                ttd = ttd.Replace("%\r\n", "%");

            }
            else
            {
                ttd = mdata;
            }

            sqlg = "";
            // The lowercased destination picks the datatype name that wf_senddata maps to its
            // frame counter; both 免费商品数据.txt and 服务类型数据.txt map to 服务类型数据. Any other destination
            // queues nothing and is marked successful directly.
            switch (tofilename.ToLower())
            {
                case "2:\\basedata\\商品数据.txt":
                    sqlg = "商品数据";
                    break;
                case "2:\\basedata\\免费商品数据.txt":
                    sqlg = "服务类型数据";
                    break;
                case "2:\\basedata\\报钟器设置数据.txt":
                    sqlg = "报钟器流程数据";
                    break;
                case "2:\\basedata\\项目数据.txt":
                    sqlg = "服务项目数据";
                    break;
                case "2:\\basedata\\服务类型数据.txt":
                    sqlg = "服务类型数据";
                    break;
                case "2:\\basedata\\技师类型数据.txt":
                    sqlg = "技师类型数据";
                    break;
                case "2:\\basedata\\房间类型数据.txt":
                    sqlg = "房间类型数据";
                    break;
                case "2:\\basedata\\房间数据.txt":
                    sqlg = "房间数据";
                    break;
                case "2:\\basedata\\小项目数据.txt":
                    sqlg = "小项目数据";
                    break;
                case "2:\\basedata\\功能定制1.txt":
                    sqlg = "功能定制数据";
                    break;
                case "2:\\basedata\\术语定制1.txt":
                    sqlg = "术语定制数据";
                    break;
                case "2:\\basedata\\房控设置数据.txt":
                    sqlg = "房控设置数据";
                    break;
                default:
                    break;

            }

            if (sqlg != "")
            {
                // The new row is unsent with dotime set to now, so it falls inside wf_senddata's
                // five-minute window. The request shows '发送中...' until that thread writes the
                // final result through reid.
                sqlg = "insert into bzq_send_data (roomno,sbno,senddata,dotime,sendstate,senddesc,datatype,ip,reid) values ('" + wf_sqlstr(roomno) + "'," + devno.ToString() + ",'" + wf_sqlstr(ttd) + "'," + getdate + ",'未发','','" + sqlg + "','" + wf_sqlstr(ip) + "'," + id.ToString() +")";
                basetool.wf_sqldo(sqlg);
                sqlg = "update bzq_send set sendstate='已发',senddesc='发送中...',sendtime=" + getdate + " where id=" + id;
                basetool.wf_sqldo(sqlg);
            }
            else
            {
                sqlg = "update bzq_send set sendstate='已发',senddesc='成功',sendtime=" + getdate + " where id=" + id;
                basetool.wf_sqldo(sqlg);
            }

            // Removing the room's '重启' request here lets wf_senddata insert a fresh one when its
            // queue runs empty.
            sqlg = "delete from bzq_send where sendmessage='重启' and roomno='" + wf_sqlstr(roomno) + "'";
            basetool.wf_sqldo(sqlg);

        }

        /// <summary>
        ///  网络发送数据第二版
        /// </summary>
        private int wf_net_senddata(string toip, byte[] dz, int sendlen, string nowdevno)
        {
            // Sends one prepared frame and waits for an acknowledgement. Returns 1 once the frame
            // is accepted and -1 after three misses, on an outer socket error or a close error.
            int sentwc = 0;
            // sentwc counts misses across reconnects and restarts through run_wc1.
            int cw1 = 0;
            byte[] recdata = new byte[40];
            Socket server = null;
            IPEndPoint ie = null;               //声明 IPEndPoint 端点
            sentwc = 0;

            try
            {
            run_wc1:
                while (true)
                {
                    cw1++;

                    ie = new IPEndPoint(IPAddress.Parse(toip), 8000);   //创建网络连接
                    bool sendok = true;
                    // Each attempt reconnects from scratch. A zero-byte reply counts as a miss and
                    // waits 400 ms. A reply that arrives but doesn't match counts as a miss the
                    // same way.
                    while (sendok && sentwc < 3)
                    {
                        try
                        {
                            
                            // The previous attempt's socket, if any, is shut before a new one
                            // connects, so each try uses a fresh connection.
                            if (server != null)
                            {
                                server.Disconnect(true);
                                server.Close();
                            }
                            server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            server.ReceiveTimeout = 3000;
                            server.Connect(ie);
                            server.Send(dz, 0, sendlen, SocketFlags.None);

                            //等待通知
                            int response = server.Receive(recdata);
                            //收到AA

                           
                            if (response > 0)
                            {
                                // Accepted when the first reply byte is 0x30, or when byte 3 is
                                // 0x33, byte 4 is 4 and byte 8 is 0 or 1. Success resets sentwc so
                                // the final check passes.
                                if (recdata[0] == 0x30 || (recdata[3] == 0x33 && (recdata[8] == 0 || recdata[8] == 1) && recdata[4] == 4))  //AA为成功
                                {
                                    sentwc = 0;
                                    System.Threading.Thread.Sleep(20);
                                    server.Disconnect(false);
                                    sendok = false;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(400);
                                    sentwc++;
                                }
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(400);
                                sentwc++;
                            }

                        }
                        catch (SocketException recon_err)
                        {
                            // A socket error counts as a miss, drops the socket and restarts from
                            // run_wc1 while fewer than 4 misses have occurred. The inner loop's
                            // limit of 3 still ends the attempts.
                            writelog("设备" + nowdevno + "链接错误2：" + recon_err.Message);
                            server.Disconnect(false);
                            server.Close();
                            server = null;
                            sentwc++;
                            System.Threading.Thread.Sleep(200);
                            if (sentwc < 4)
                            {
                                goto run_wc1;
                            }
                        }
                    }
                    break;
                }
            }
            catch (SocketException recon_err)
            {
                writelog("设备" + nowdevno + "链接错误1：" + recon_err.Message);
                System.Threading.Thread.Sleep(2000);
                return -1;
            }

            // Final shutdown: three or more misses return -1, and so does an error while closing.
            try
            {
                server.Disconnect(false);
                server.Close();
                if (sentwc >= 3)
                {
                    writelog("超过10次重试");
                    return -1;
                }
            }
            catch (System.Exception ee)
            {
                writelog("设备" + nowdevno + "链接错误3：" + ee.Message);
                return -1;
            }


            return 1;
        }
        
        /// <summary>
        /// TTS语音合成32k采样率
        /// </summary>
        private int text_to_speech_32k(String src_text, String des_path,string doparams)
        {
            // The output is rebuilt from scratch: an existing file is deleted, and the new one is
            // created through Append mode.
            if (File.Exists(des_path))
            {
                File.Delete(des_path);
            }
            #region

            // 100 MB (104857600 bytes) holds the whole synthesized audio before trimming.
            byte[] buffer = new byte[104857600]; //tts全部语音缓存区

            IntPtr sessionID;
            int[] ret = new int[1];
            long[] audioLen = new long[1];
            int[] synthStatus = new int[1];

            // ret[0] carries each QTTS call's error code. A nonzero code at any step logs to
            // textBox4, ends the session once one exists, and returns 1.
            sessionID = QTTSSessionBegin(doparams, ret);
            if (ret[0] != 0)
            {
                textBox4.Text = ("TTS启动失败, 错误代码:" + ret[0].ToString() + "\r\n" + textBox4.Text);
                return 1;
            }
            String _sessionID = Marshal.PtrToStringAnsi(sessionID);

            // The text length is passed in Encoding.Default bytes, not characters.
            ret[0] = QTTSTextPut(_sessionID, src_text, Encoding.Default.GetBytes(src_text).Length, null);
            if (ret[0] != 0)
            {
                QTTSSessionEnd(_sessionID, "TextPutError");
                textBox4.Text = ("文本上传失败, 错误代码:" + ret[0].ToString() + "\r\n" + textBox4.Text);
                return 1;
            }

            int iAudioLen = 0;
            // Audio is polled every 150 ms and appended chunk by chunk into buffer. The loop ends
            // on status 2 or on an error code.
            while (true)
            {
                IntPtr pAudioData = QTTSAudioGet(_sessionID, audioLen, synthStatus, ret);
                if (ret[0] != 0) break;
                if (audioLen[0] > 0)
                {
                    Marshal.Copy(pAudioData, buffer, iAudioLen, (int)audioLen[0]);
                    iAudioLen += (int)audioLen[0];
                }
                if (2 == synthStatus[0]) break;
                System.Threading.Thread.Sleep(150);
            }

            if (ret[0] != 0)
            {
                textBox4.Text = ("音频数据获取错误, 错误代码:" + ret[0].ToString() + "\r\n" + textBox4.Text);
                QTTSSessionEnd(_sessionID, "AudioGetError");
                return 1;
            }

            //上面已经把数据从取出，给出代码运行结束标识
            QTTSSessionEnd(_sessionID, "Normal");

            #endregion

            //将数据进行处理

            int len = iAudioLen - (iAudioLen % 2);

            //1，获取pcm 静音区间
            Int32 start = 0;
            // len is the byte count rounded down to whole 16-bit samples, and end starts at the
            // last sample.
            Int32 end = len - 2;

#region getPcmdata
            int c;
            // Leading trim: start moves forward over samples with magnitude below 10 and stops at
            // the first louder one, so the last quiet sample stays. Samples 0, 3, -2, 500 give
            // start = 4.
            for (int i = 0; i < len; i += 2)
            {
                c = BitConverter.ToInt16(buffer, i);
                if ((Math.Abs(c) < 10)) start = i;
                else break;
            }
            // Trailing trim works the same way from the back, leaving end on the first quiet
            // sample after the last loud one.
            for (int i = len - 2; i > 0; i -= 2)
            {
                c = BitConverter.ToInt16(buffer, i);
                if ((Math.Abs(c) < 10)) end = i;
                else break;
            }
            // len becomes the byte length from start through end inclusive.
            len = end + 2 - start;
#endregion
            //2，写入文件
            //1， 构造文件头来开始装配wav文件
            FileStream f0 = new FileStream(des_path, FileMode.Append, FileAccess.Write);
            //"RIFF"
            //文件总的大小 = 音频字节长度 + 36个自己的wav文件头
            byte[] RIFF = Encoding.ASCII.GetBytes("RIFF");
            // The 44-byte header is written by hand, multi-byte fields low byte first. It holds
            // the RIFF size, 'WAVEfmt ', format chunk size 16, PCM, mono, 32000 Hz (0x7D00), 64000
            // bytes per second (0xFA00), block align 2 and 16 bits, then 'data' and its size.
            f0.Write(RIFF, 0, 4);
            // Sizes use len * 2 because every input sample is written as two output samples below.
            // 1000 input bytes give a data size of 2000 and a RIFF size of 2036.
            long file_size = len * 2 + 36;
            byte file_size_jia =((byte)((file_size) & 0xFF));
            f0.WriteByte(file_size_jia);
            file_size_jia = (byte)((file_size >> 8) & 0xFF);
            f0.WriteByte(file_size_jia);
            file_size_jia = (byte)((file_size >> 16) & 0xFF);
            f0.WriteByte(file_size_jia);
            file_size_jia = (byte)((file_size >> 32) & 0xFF);
            f0.WriteByte(file_size_jia);//文件长度。

            //“WAVEfmt “
            byte[] WAVEfmt = Encoding.ASCII.GetBytes("WAVEfmt ");
            f0.Write(WAVEfmt, 0, 8);
            //长度
            f0.WriteByte(0x10); //00恒为10
            f0.WriteByte(0x00);
            f0.WriteByte(0x00);
            f0.WriteByte(0x00);

            //编码
            f0.WriteByte(0x01);  //01ＰＣＭ编码
            f0.WriteByte(0x00);
            //声道数
            f0.WriteByte(0x01); //单声道
            f0.WriteByte(0x00);
            //文件采样频率(单位为Hz)
            f0.WriteByte(0x00);  //32K AUDIO 采样率
            f0.WriteByte(0x7D);
            f0.WriteByte(0x00);
            f0.WriteByte(0x00);
            //波形的传输速率
            f0.WriteByte(0x00); //32000*2
            f0.WriteByte(0xFA);
            f0.WriteByte(0x00);
            f0.WriteByte(0x00);
            //音频单帧采样数据的位元组数
            f0.WriteByte(0x02); //2
            f0.WriteByte(0x00);
            //采样 c 位数
            f0.WriteByte((byte)(16));//16位
            f0.WriteByte((byte)(0));//16位
            //包含"data"和数据的大小
            byte[] data = Encoding.ASCII.GetBytes("data");
            f0.Write(data, 0, 4);
            //长度为语音的字节长度。 len*2
            long audio_len = len * 2; ;
            byte audio_len_1 = (byte)(audio_len & 0xFF);
            f0.WriteByte(audio_len_1);
            audio_len_1 = (byte)((audio_len >> 8) & 0xFF);
            f0.WriteByte(audio_len_1);
            audio_len_1 = (byte)((audio_len >> 16) & 0xFF);
            f0.WriteByte(audio_len_1);
            audio_len_1 = (byte)((audio_len >> 32) & 0xFF);
            f0.WriteByte(audio_len_1);
            #region writePcmFile
            // s1 holds the previous input sample, 0 before the first. Each input sample writes the
            // average of it and s1, then itself, doubling the sample count: inputs 100, 200 write
            // 50, 100, 150, 200.
            int s1 = 0;
            for (int i = start; i < start + len; i += 2)
            {
                int vv = BitConverter.ToInt16(buffer,i);
                vv = (s1 + vv)/2;  //收尾相加除2
                // GetBytes on the int gives four bytes, low first. The low two are the 16-bit
                // average, which always fits because it lies between two 16-bit values.
                byte[] vl = BitConverter.GetBytes(vv);
                f0.WriteByte(vl[0]);
                f0.WriteByte(vl[1]);
                f0.WriteByte(buffer[i]);
                f0.WriteByte(buffer[i+1]);
                s1 = BitConverter.ToInt16(buffer, i);
            }

            f0.Close();//关闭写入文件
            #endregion

            return 0;
        }
    }

}
