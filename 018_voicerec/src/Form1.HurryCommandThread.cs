/*
 * Builds and sends a command for one room's device, from a request string of the form
 * "applyId&roomNo&roomBzqNo&bzqNo&ip&command". A prefix on the command picks the handler. Some
 * prefixes go to other helpers: a speech-synthesis web service, a voice-library request, a file
 * send or an air-conditioner command. The remaining prefixes are packed into a binary frame in a
 * 4096-byte buffer and sent with wf_net_senddata. The outcome is written back to the bzq_send row
 * named by applyId. wf_setkfsend and wf_unsetkfsend add, refresh or remove the room in the
 * parallel hurryfh/hurryip/hurrytime/hurryqty tables, which nowroomqty bounds.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Web;//添加命名空间引用
using System.Web.Services.Protocols;
using Microsoft.Win32;
using MySql.Data;
using MySql.Data.MySqlClient;

namespace voice_rec
{
    public partial class Form1 : Form
    {
        //循环发送内部指令
        private void wf_sendcommand_hurry(object ss)
        {
            // Takes the "&"-separated request. Fields 0 to 5 must all be present, or the indexing
            // below throws. Any further "&" inside the command text splits it, so the command
            // keeps only the part before the first "&". Every path after the increment on
            // threadnum decrements it once before returning.
            int i = 0, j = 0, k;
            long bzqno;
            // iserr becomes "Y" when a frame can't be built or is too long. meg then holds the
            // text that goes into senddesc in place of the success text.
            string meg = "成功", iserr = "N";
            int mis = 0, totallen = 0;
            // Running checksum. It is a byte, so each addition wraps and the stored value is the
            // sum of the frame bytes modulo 256.
            byte tot = 0;
            Byte[] buff = new byte[4096];
            string[] ch = { "&", "&", "&", "&", "&", "&" };
            string[] strval = ss.ToString().Split(ch, StringSplitOptions.None);
            string sendapplyno = strval[0];
            string roomno = strval[1];
            string roombzqno = strval[2];
            string roomip = strval[4];
            string sendcmd = strval[5];
            // Frames that use nowtime carry this timestamp. On a successful send the same value is
            // inserted into bzq_hurrytimelabel, so the database row matches what the device
            // received.
            DateTime nowtime = wf_gettimelabel(roomip, roomno);
            // The speech-synthesis request is handled entirely here. It returns before threadnum
            // is incremented and before the room table is touched.
            if (sendcmd.IndexOf("机器人语音库:") == 0) //机器人 语音合成
            {
                // Substring(7) drops the seven-character prefix, so only the voice-library text
                // goes into the JSON "wavlib" field. The text is concatenated without JSON
                // escaping.
                string jsStr = "{ \"custno\":\"CUSTNO_PLACEHOLDER\",\"wavlib\": \"" + sendcmd.Substring(7) + "\" }";
                string url = "http://service.example/Robot_wavlib.aspx";
                WebRequest wReq = WebRequest.Create(url);
                //设置Web请求的方法为POST  
                wReq.Method = "POST";
                Byte[] postData = Encoding.UTF8.GetBytes(jsStr);
                //Post请求的类型为application/json  
                wReq.ContentType = "application/json";
                wReq.ContentLength = postData.Length;
                string readerString;
                try
                {
                    Stream reqStream = wReq.GetRequestStream();
                    reqStream.Write(postData, 0, postData.Length);
                    reqStream.Close();
                    WebResponse wResp = wReq.GetResponse();
                    Stream respStream = wResp.GetResponseStream();
                    StreamReader reader = new StreamReader(respStream, Encoding.GetEncoding("UTF-8"));
                    readerString = reader.ReadToEnd();
                }
                catch (System.Exception ee)
                {
                    // A failed POST or read still marks the row as sent, storing the exception
                    // message as the description. Then it returns without synthesizing anything.
                    basetool.wf_sqldo("update bzq_send set sendstate='已发',senddesc=@p0,sendtime=" + getdate + " where id=@p1", ee.Message, sendapplyno);
                    return;
                }

                // The row is marked successful as soon as the service answers, before any wave
                // files are made.
                basetool.wf_sqldo("update bzq_send set sendstate='已发',senddesc='成功',sendtime=" + getdate + " where id='" + MySqlHelper.EscapeString(sendapplyno) + "'");
                // The response body is read as a comma-separated list of names. Each name becomes
                // a wave file under c:\robot_wavlib and an upload of "name.wav".
                string[] testtt = readerString.Split(',');
                for (i = 0; i < testtt.Length; i++)
                {
                    string fpath = "c:\\robot_wavlib\\" + testtt[i] + ".wav";
                    // Only names shorter than 10 characters with no invalid file-name characters
                    // are synthesized. Others, including empty entries from trailing commas, are
                    // skipped.
                    if (testtt[i].Length < 10 && testtt[i].IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
                    {
                        text_to_speech_32k(testtt[i], fpath, tts_params);
                        wf_upload_file(testtt[i] + ".wav");
                    }
                }
                return;
            }
            // Counts this call as active. Each return below must be paired with a decrement.
            threadnum++;
            // The room is registered in the hurry table before sending, except for 信息:, 空调: and,
            // on BZQ_11 devices, 文件: commands.
            if (sendcmd.IndexOf("信息:") != 0 && sendcmd.IndexOf("空调:") != 0 && !(sendcmd.IndexOf("文件:") == 0 && BZQ_TYPE == "BZQ_11")) wf_setkfsend(roomno, roomip);

            // Field 3 is the numeric device number. Each frame header stores it big-endian in two
            // bytes, so 300 becomes 1 and 44.
            bzqno = long.Parse(strval[3]);
            // lasthurryxh is a shared sequence counter that most frames copy into byte 5. It is
            // advanced once per command, including commands that return early.
            lasthurryxh++;
            try
            {
                // Voice commands are handed to wf_getwavlib. The last argument is "Y" for the 语音库:
                // form and "N" for the plain 语音: form. Substring(4) and Substring(3) strip each
                // prefix.
                if (sendcmd.IndexOf("语音库:") == 0)
                {
                    wf_getwavlib(sendapplyno, roomno, roombzqno, bzqno, roomip, sendcmd.Substring(4), "Y");
                    threadnum--;
                    wf_setkfsend(roomno, roomip);
                    return;
                }
                if (sendcmd.IndexOf("语音:") == 0)
                {
                    wf_getwavlib(sendapplyno, roomno, roombzqno, bzqno, roomip, sendcmd.Substring(3), "N");
                    threadnum--;
                    wf_setkfsend(roomno, roomip);
                    return;
                }
                // BZQ_10 devices take the full file sender and stay in the hurry table. Other
                // types use the MINI sender and are removed from the table.
                if (sendcmd.IndexOf("文件:") == 0)
                {
                    if (BZQ_TYPE == "BZQ_10")
                    {
                        wf_sendfile(sendapplyno, roomno, roombzqno, bzqno, roomip, sendcmd);
                        wf_setkfsend(roomno, roomip);
                    }
                    else
                    {
                        wf_sendfile_MINI(sendapplyno, roomno, roombzqno, bzqno, roomip, sendcmd);
                        wf_unsetkfsend(roomno, roomip);
                    }
                    threadnum--;
                    return;
                }
                // These five prefixes fill buff through their helpers, and each returns the frame
                // length used by the send at the end.
                if (sendcmd.IndexOf("技师通知:") == 0) totallen = wf_js_tell(sendcmd.Substring(5), bzqno, buff);
                if (sendcmd.IndexOf("技师排钟:") == 0) totallen = wf_js_state(sendcmd.Substring(5), bzqno, buff);
                if (sendcmd.IndexOf("水吧通知:") == 0) totallen= wf_drink_tell(sendcmd.Substring(5), bzqno, buff);
                if (sendcmd.IndexOf("总台端口:") == 0) totallen = wf_send_voiceport(sendcmd.Substring(5), bzqno, buff);
                if (sendcmd.IndexOf("识别端口:") == 0) totallen = wf_send_distinguishport(sendcmd.Substring(5), bzqno, buff);
                // The air-conditioner command is sent by its own helper and returns here,
                // re-registering the room.
                if (sendcmd.IndexOf("空调:") == 0)
                {
                    wf_send_aircontrol(sendapplyno, roomno, roombzqno, bzqno, roomip,sendcmd.Substring(3));
                    threadnum--;
                    wf_setkfsend(roomno, roomip);
                    return;
                }
                // Frame layout shared by the builders below: byte 0 is 36, bytes 1 and 2 are the
                // device number, byte 3 is the command code, byte 4 is the length, byte 5 is the
                // sequence number, then the payload and hour/minute/second. Next come the
                // checksum, a 42 and a status byte.
                if (sendcmd.IndexOf("挂断对讲") == 0)
                {
                    buff[0] = 36;//发送指令挂断对讲
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 19;
                    buff[5] = lasthurryxh;
                    j = 6;
                    buff[j] = ((byte)DateTime.Now.Hour); j++;
                    buff[j] = ((byte)DateTime.Now.Minute); j++;
                    buff[j] = ((byte)DateTime.Now.Second); j++;
                    buff[j] = ((byte)DateTime.Now.Hour); j++;
                    buff[j] = ((byte)DateTime.Now.Minute); j++;
                    buff[j] = ((byte)DateTime.Now.Second); j++;
                    // The length counts bytes from index 5 up to the end of the time. Here j is
                    // 12, so byte 4 is 7.
                    buff[4] = ((byte)(j - 5));
                    // The checksum covers bytes 0 to j-1. It lands at index 12, 42 at 13 and
                    // m_nowiserror at 14; j then becomes 15 and totallen 16.
                    for (i = 0; i < j; i++) tot += buff[i];
                    buff[j] = ((byte)(tot % 256));
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    totallen = j + 1;
                }
                if (sendcmd.IndexOf("对讲:") == 0)
                {
                    buff[0] = 36;//发送对讲指令
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 18;
                    buff[4] = 0;
                    buff[5] = lasthurryxh;
                    buff[6] = 255; j = 7;
                    j = 6; i = 5;
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int ii = bytedata.Length;
                    // Index i starts at 5, just past the prefix bytes under Encoding.Default. Each
                    // digit byte minus 48 is folded into the current byte as value*10+digit. The
                    // separator is then skipped with i++.
                    for (int num = 0; num < 4; num++)
                    {
                        buff[j] = 0;
                        while ((bytedata[i] != 46) & (bytedata[i] != 58))
                        {
                            buff[j] = (byte)(buff[j] * 10 + bytedata[i] - 48);
                            i++;
                        }
                        j++;
                        i++;
                    }
                    // The fifth number is read up to byte 59 into an int, so it can exceed 255. It
                    // is stored as high and low bytes.
                    while (bytedata[i] != 59)
                    {
                        mis = mis * 10 + bytedata[i] - 48;
                        i++;
                    }
                    buff[j] = (byte)(mis / 256);
                    buff[j + 1] = (byte)(mis % 256);
                    j += 2;
                    i++;
                    // Everything after byte 59 is copied unchanged into the frame, followed by the
                    // current clock time.
                    while (i < ii)
                    {
                        buff[j] = bytedata[i];
                        i++;
                        j++;
                    }
                    buff[j] = ((byte)DateTime.Now.Hour); j++;
                    buff[j] = ((byte)DateTime.Now.Minute); j++;
                    buff[j] = ((byte)DateTime.Now.Second); j++;
                    buff[4] = (byte)(j - 5);
                    // This frame ends with a 0 status byte rather than m_nowiserror.
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = tot;
                    buff[j + 1] = 42;
                    buff[j + 2] = 0;
                    j = j + 3;
                    totallen = j + 1;
                }
                if (sendcmd.IndexOf("语音:") == 0)
                {
                    byte[] sucha = System.Text.ASCIIEncoding.Default.GetBytes(sendcmd.Substring(3));
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 17; buff[5] = lasthurryxh; j = 6;
                    buff[j] = 255; buff[j + 1] = 9; j = j + 2;
                    for (i = 0; i < sucha.Length; i++)
                    {
                        if (sucha[i] == 9)
                        {
                            buff[j] = (byte)(((int)sucha[i + 1] - 1)); i++; j++;
                        }
                    }
                    buff[j] = (byte)37; j++;
                    buff[j] = (byte)100; buff[j + 1] = (byte)100; buff[j + 2] = (byte)100; j = j + 3;
                    buff[j] = ((byte)DateTime.Now.Hour); j++;
                    buff[j] = ((byte)DateTime.Now.Minute); j++;
                    buff[j] = ((byte)DateTime.Now.Second); j++;
                    buff[4] = (byte)(j - 5);
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = (byte)(tot % 256);
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    totallen = j + 1;
                }
                // Command code 17 with payload 0,0,0. The only difference from the 重启 frame below
                // is the payload, which there is 70,70,70.
                if (sendcmd.IndexOf("点名") == 0)
                {
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 17; buff[5] = lasthurryxh; j = 6;
                    buff[j] = 0; buff[j + 1] = 0; buff[j + 2] = 0; j = j + 3;
                    buff[j] = ((byte)nowtime.Hour); j++;
                    buff[j] = ((byte)nowtime.Minute); j++;
                    buff[j] = ((byte)nowtime.Second); j++;
                    buff[4] = (byte)(j - 5);
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = (byte)(tot % 256);
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    totallen = j + 1;
                }
                if (sendcmd.IndexOf("重启") == 0)
                {
                    i = i + 5;
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 17; buff[5] = lasthurryxh; j = 6;
                    buff[j] = 70; buff[j + 1] = 70; buff[j + 2] = 70; j = j + 3;
                    buff[j] = ((byte)nowtime.Hour); j++;
                    buff[j] = ((byte)nowtime.Minute); j++;
                    buff[j] = ((byte)nowtime.Second); j++;
                    buff[4] = (byte)(j - 5);
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = (byte)(tot % 256);
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    totallen = j + 1;
                }
                // On BZQ_10 devices this is turned into a 语音: request for a fixed phrase and sent
                // through wf_getwavlib.
                if (sendcmd.IndexOf("紧急情况") == 0)
                {
                    if (BZQ_TYPE == "BZQ_10")
                    {
                        sendcmd = "语音:欢迎光临";
                        wf_getwavlib(sendapplyno, roomno, roombzqno, bzqno, roomip, sendcmd.Substring(3), "N");
                        threadnum--;
                        wf_setkfsend(roomno, roomip);
                        return;
                    }
                    else if (BZQ_TYPE == "BZQ_11")
                    {
                        buff[0] = 36;
                        buff[1] = (byte)(bzqno / 256);
                        buff[2] = (byte)(bzqno % 256);
                        buff[3] = 34;
                        buff[5] = lasthurryxh; j = 6;
                        // BZQ_11 frames use code 34 and repeat the triple 9, 32, errorsticknum
                        // errornum times. With errornum 0 the payload is just the time.
                        for (i = 0; i < errornum; i++)
                        {
                            buff[j] = 9; buff[j + 1] = 32; buff[j + 2] = (byte)errorsticknum; j = j + 3;
                        }
                        i = j;
                        buff[i] = ((byte)nowtime.Hour); i++;
                        buff[i] = ((byte)nowtime.Minute); i++;
                        buff[i] = ((byte)nowtime.Second); i++;
                        buff[4] = (byte)(i - 5);
                        for (j = 0; j < i; j++) tot = (byte)((int)tot + (int)buff[j]);
                        buff[i] = (byte)(tot % 256);
                        buff[i + 1] = 42;
                        buff[i + 2] = m_nowiserror;
                        i = i + 3;
                        totallen = i + 1;
                    }
                    else
                    {
                        buff[0] = 36;
                        buff[1] = (byte)(bzqno / 256);
                        buff[2] = (byte)(bzqno % 256);
                        buff[3] = 17; buff[5] = lasthurryxh; j = 6;
                        // Other device types use code 17 and repeat errorsticknum, 21, 22 errornum
                        // times. From here i, not j, is the write index.
                        for (i = 0; i < errornum; i++)
                        {
                            buff[j] = (byte)errorsticknum; buff[j + 1] = 21; buff[j + 2] = 22; j = j + 3;
                        }
                        i = j;
                        buff[i] = ((byte)nowtime.Hour); i++;
                        buff[i] = ((byte)nowtime.Minute); i++;
                        buff[i] = ((byte)nowtime.Second); i++;
                        buff[4] = (byte)(i - 5);
                        for (j = 0; j < i; j++) tot = (byte)((int)tot + (int)buff[j]);
                        buff[i] = (byte)(tot % 256);
                        buff[i + 1] = 42;
                        buff[i + 2] = m_nowiserror;
                        i = i + 3;
                        totallen = i + 1;
                    }
                }
                
                // Encodes the text after "催钟:" up to the first byte 32 or the end of the string. A
                // comma byte becomes 100, a digit becomes its value and any other byte becomes its
                // value plus 100.
                if (sendcmd.IndexOf("催钟:") == 0)
                {
                    i = 5;
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 17; buff[5] = lasthurryxh; 
                    
                    j = 6; 
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int inum = bytedata.Length;

                    // The same field is emitted hurrynum times. Each copy is hurrysticknum, 10,
                    // the encoded field, 100, 12, 13. For "催钟:12,3" one copy reads
                    // sticknum,10,1,2,100,3,100,12,13.
                    for (int num = 0; num < hurrynum; num++)
                    {
                        i = 5;

                        buff[j] = (byte)hurrysticknum; j++;
                        buff[j] = 10; j++;
                        while ((i < inum) && (bytedata[i] != 32))
                        {
                            
                            if ((bytedata[i] & 255) == 44)
                                buff[j] = 100;
                            else if (((bytedata[i] & 255) <= 57) && ((bytedata[i] & 255) >= 48))
                                buff[j] = (byte)((bytedata[i] & 255) - 48);
                            else
                                buff[j] = (byte)((bytedata[i] & 255) + 100);
                            i++; j++;
                        }
                        buff[j] = 100; j++;
                    
                        buff[j] = 12; buff[j + 1] = 13; j = j + 2;
                    }
                    // A digit just before "秒后返回" adds 60 and then that digit plus 48.
                    // Convert.ToByte parses the digit as a number, so "5秒后返回" appends 60,53. A
                    // non-digit there throws and is reported as an invalid string.
                    int ii = sendcmd.IndexOf("秒后返回");
                    if (ii > 0)
                    {
                        buff[j] = 60; j++;
                        buff[j] = (byte)(Convert.ToByte(sendcmd.Substring(ii - 1, 1)) + 48); j++;
                    }
                    i = j;
                    buff[i] = ((byte)nowtime.Hour); i++;
                    buff[i] = ((byte)nowtime.Minute); i++;
                    buff[i] = ((byte)nowtime.Second); i++;
                    buff[4] = (byte)(i - 5);
                    for (j = 0; j < i; j++) tot = (byte)((int)tot + (int)buff[j]);
                    buff[i] = (byte)(tot % 256);
                    buff[i + 1] = 42;
                    buff[i + 2] = m_nowiserror;
                    i = i + 3;
                    totallen = i + 1;
                }
                // Form "催钟[N]" plus one byte, then a field, or "催钟[-N]..." where the minus sets
                // gh. The bracketed number is spoken digit by digit, and a missing ']' marks the
                // command as badly formatted.
                if (sendcmd.IndexOf("催钟[") == 0)
                {
                    int gh = 0;
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int inum = bytedata.Length;
                    i = 5;
                    // Byte 45 directly after the prefix switches to the gh form, and i moves past
                    // it so s points at the first character inside the brackets.
                    if ((bytedata[i] & 255) == 45)
                    {
                        gh = 1;
                        i++;
                    }
                    int s = i;
                    // Scans to the closing byte 93. The loop evaluates the bounds check after the
                    // index, so a string without it ends by throwing rather than reaching the else
                    // branch.
                    for (; ((bytedata[i] & 255) != 93) & (i < inum); i++) ;
                    if ((bytedata[i] & 255) == 93)
                    {
                        int h = i - 1;
                        // h is the index of the last character inside the brackets. Adding 2 skips
                        // the closing byte and the one after it, where the encoded field starts.
                        i = i + 2;
                        int j1 = s;
                        buff[0] = 36;
                        buff[1] = (byte)(bzqno / 256);
                        buff[2] = (byte)(bzqno % 256);
                        buff[3] = 17; buff[5] = lasthurryxh; j = 6;
                        int h1 = i;
                        // Each of the hurrynum repetitions rewinds s and i to the saved bracket
                        // start and field start, so every copy encodes the same text.
                        for (int num = 0; num < hurrynum; num++)
                        {
                            s = j1;
                            i = h1;

                            buff[j] = (byte)hurrysticknum; j++;
                            buff[j] = 10; j++;
                            while (i < inum && (bytedata[i] & 255) != 32)
                            {
                                if ((bytedata[i] & 255) == 44)
                                    buff[j] = 100;
                                else if (((bytedata[i] & 255) <= 57) && ((bytedata[i] & 255) >= 48))
                                    buff[j] = (byte)((bytedata[i] & 255) - 48);
                                else
                                    buff[j] = (byte)((bytedata[i] & 255) + 100);
                                i++; j++;
                            }

                            buff[j] = 100; 
                            // The gh form writes 12,14, then the bracket digits, then 15. In the
                            // other form 78 in the first bracket position writes 97 and skips the
                            // digits and the 15,23,13 tail.
                            if (gh == 1)
                            {
                                buff[j + 1] = 12; buff[j + 2] = 14; j = j + 3;
                                for (; s <= h; s++)
                                {
                                    if ((bytedata[s] & 255) != 48)
                                    {
                                        buff[j] = (byte)((bytedata[s] & 255) - 48);
                                        // Nonzero digits get a place marker: 25 after a hundreds
                                        // digit and 24 after a tens digit. Zero digits are
                                        // dropped, so "120" yields 1,25,2,24.
                                        if ((h - s) == 1) { j++; buff[j] = 24; }
                                        if ((h - s) == 2) { j++; buff[j] = 25; }
                                        j++;
                                    }
                                }
                                buff[j] = 15; j++;
                            }
                            else
                            {
                                j++;
                                if ((bytedata[s] & 255) == 78)
                                {
                                    buff[j] = 97; j++; continue;
                                }
                                while (s <= h)
                                {
                                    if ((bytedata[s] & 255) != 48)
                                    {

                                        buff[j] = (byte)((bytedata[s] & 255) - 48);
                                        if ((h - s) == 1) { j++; buff[j] = 24; }
                                        if ((h - s) == 2) { j++; buff[j] = 25; }
                                        j++;
                                    }
                                    s++;
                                }
                                // The non-gh copy ends with 15,23,13 after the digits. The 100
                                // written before this branch is kept by the j++ at its start.
                                buff[j] = 15; buff[j + 1] = 23; buff[j + 2] = 13; j = j + 3;
                            }

                        }

                        int ii = sendcmd.IndexOf("秒后返回");
                        if (ii > 0)
                        {
                            buff[j] = 60; j++;
                            buff[j] = (byte)(Convert.ToByte(sendcmd.Substring(ii - 1, 1)) + 48); j++;
                        }
                        i = j;
                        buff[i] = ((byte)nowtime.Hour); i++;
                        buff[i] = ((byte)nowtime.Minute); i++;
                        buff[i] = ((byte)nowtime.Second); i++;
                        buff[4] = (byte)(i - 5);
                        for (j = 0; j < i; j++) tot = (byte)((int)tot + (int)buff[j]);
                        buff[i] = (byte)(tot % 256);
                        buff[i + 1] = 42;
                        buff[i + 2] = m_nowiserror;

                        i = i + 3;
                    }
                    else
                    {
                        // A missing closing byte leaves buff unsent and sends the row down the
                        // error path with a format message.
                        iserr = "Y"; meg = "格式不正确";
                    }
                    totallen = i + 1;
                }
                // The text frame has no sequence byte. Bytes 4 and 5 hold a two-byte length equal
                // to j+2, taken after the time bytes. Byte 6 is 0, byte 7 is 255, and the raw text
                // bytes follow.
                if (sendcmd.IndexOf("信息:") == 0)
                {
                    i = 5;
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 17; buff[6] = 0; buff[7] = 255; j = 8;
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int inum = bytedata.Length;
                    while (i < inum)
                    {
                        buff[j] = bytedata[i];
                        i++; j++;
                    }
                    buff[j] = ((byte)nowtime.Hour); j++;
                    buff[j] = ((byte)nowtime.Minute); j++;
                    buff[j] = ((byte)nowtime.Second); j++;
                    buff[4] = (byte)((j + 2) / 256);
                    buff[5] = (byte)((j + 2) % 256);
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = (byte)(tot % 256);
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    // Frames longer than 250 bytes are not sent. The row is marked with the
                    // over-length message.
                    if (j > 250) { iserr = "Y"; meg = "字串超过限制长度"; }
                    totallen = j + 1;
                }
                // Code 34 with a fixed 10 in byte 5 in place of the sequence number. The raw bytes
                // after the prefix follow, and over 250 bytes is treated as an error.
                if (sendcmd.IndexOf("门牌:") == 0)
                {
                    i = 5;
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 34;
                    buff[5] = 10;
                    j = 6;
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int inum = bytedata.Length;
                    while (i < inum)
                    {
                        buff[j] = bytedata[i];
                        i++; j++;
                    }
                    buff[j] = ((byte)nowtime.Hour); j++;
                    buff[j] = ((byte)nowtime.Minute); j++;
                    buff[j] = ((byte)nowtime.Second); j++;
                    buff[4] = (byte)(j - 5);
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = (byte)(tot % 256);
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    if (j > 250) { iserr = "Y"; meg = "字串超过限制长度"; }
                    totallen = j + 1;
                }
                // Same as the 门牌: frame, but with an extra 51 before the text. The time is taken
                // from the clock rather than nowtime.
                if (sendcmd.IndexOf("开关:") == 0)
                {
                    i = 5;
                    buff[0] = 36;
                    buff[1] = (byte)(bzqno / 256);
                    buff[2] = (byte)(bzqno % 256);
                    buff[3] = 34;
                    buff[5] = 10;
                    buff[6] = 51;
                    j = 7;
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int inum = bytedata.Length;
                    while (i < inum)
                    {
                        buff[j] = bytedata[i];
                        i++; j++;
                    }
                    buff[j] = ((byte)DateTime.Now.Hour); j++;
                    buff[j] = ((byte)DateTime.Now.Minute); j++;
                    buff[j] = ((byte)DateTime.Now.Second); j++;
                    buff[4] = (byte)(j - 5);
                    for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                    buff[j] = (byte)(tot % 256);
                    buff[j + 1] = 42;
                    buff[j + 2] = m_nowiserror;
                    j = j + 3;
                    if (j > 250) { iserr = "Y"; meg = "字串超过限制长度"; }
                    totallen = j + 1;
                }
                // BZQ_10 and BZQ_11 get a two-byte length of inum+8 and marker bytes 0,254, with
                // no length limit. Other types get a one-byte length, 0,254 in bytes 5 and 6, and
                // the 250-byte limit.
                if (sendcmd.IndexOf("主屏:") == 0)
                {
                    i = 5;
                    byte[] bytedata = Encoding.Default.GetBytes(sendcmd);
                    int inum = bytedata.Length;
                    if ((BZQ_TYPE == "BZQ_10") || (BZQ_TYPE == "BZQ_11"))
                    {
                        buff[0] = 36;
                        buff[1] = (byte)(bzqno / 256);
                        buff[2] = (byte)(bzqno % 256);
                        buff[3] = 17; buff[6] = 0; buff[7] = 254; j = 8;

                        while (i < inum)
                        {
                            buff[j] = bytedata[i];
                            i++; j++;
                        }
                        buff[j] = ((byte)nowtime.Hour); j++;
                        buff[j] = ((byte)nowtime.Minute); j++;
                        buff[j] = ((byte)nowtime.Second); j++;
                        buff[4] = (byte)((inum + 8) / 256);
                        buff[5] = (byte)((inum + 8) % 256);
                        for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                        buff[j] = (byte)(tot % 256);
                        buff[j + 1] = 42;
                        buff[j + 2] = m_nowiserror;

                        j = j + 3; totallen = j + 1;
                    }
                    else
                    {
                        buff[0] = 36;
                        buff[1] = (byte)(bzqno / 256);
                        buff[2] = (byte)(bzqno % 256);
                        buff[3] = 17;
                        buff[5] = 0; buff[6] = 254;
                        j = 7;

                        while (i < inum)
                        {
                            buff[j] = bytedata[i];
                            i++; j++;
                        }
                        buff[j] = ((byte)nowtime.Hour); j++;
                        buff[j] = ((byte)nowtime.Minute); j++;
                        buff[j] = ((byte)nowtime.Second); j++;
                        buff[4] = (byte)(j - 5);
                        for (i = 0; i < j; i++) tot = (byte)((int)tot + (int)buff[i]);
                        buff[j] = (byte)(tot % 256);
                        buff[j + 1] = 42;
                        buff[j + 2] = m_nowiserror;
                        j = j + 3;
                        if (j > 250) { iserr = "Y"; meg = "字串超过限制长度"; }
                        totallen = j + 1;
                    }
                }

            }
            catch (System.Exception ee)
            {
                // Any exception while building a frame, such as indexing past a short command, is
                // recorded as an invalid string with the exception text. The send is skipped.
                iserr = "Y"; meg = "无效字符串：" + ee.ToString();
            }
            // On error nothing is sent. A 门牌: row is set back to 未发 with a new dotime; every other
            // row is marked sent with the error text.
            if (iserr == "Y")
            {
                string sql;
                if (sendcmd.IndexOf("门牌:") == 0)
                {
                    sql = "update bzq_send set sendstate='未发',dotime=" + getdate + " where id='" + MySqlHelper.EscapeString(sendapplyno) + "'";
                }
                else
                {
                    sql = "update bzq_send set sendstate='已发',senddesc='" + MySqlHelper.EscapeString(meg) + "',sendtime=" + getdate + " where id='" + MySqlHelper.EscapeString(sendapplyno) + "'";
                }
                basetool.wf_sqldo(sql);
                wf_setkfsend(roomno, roomip);
                threadnum--;
                return;
            }
            // A result of 1 from wf_net_senddata counts as delivered. An unrecognised prefix
            // reaches this call with totallen still 0.
            if (wf_net_senddata(roomip, buff, totallen, bzqno.ToString()) == 1)//发送数据
            {
                string sql = "update bzq_send set sendstate='已发',senddesc='成功',sendtime=" + getdate + " where id='" + MySqlHelper.EscapeString(sendapplyno) + "'";
                basetool.wf_sqldo(sql);
                // The timestamp used in the frame is logged against the room IP and number.
                sql = "insert into bzq_hurrytimelabel(ip,kfname,timelabel) values ('" + MySqlHelper.EscapeString(roomip) + "','" + MySqlHelper.EscapeString(roomno) + "','" + nowtime.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                basetool.wf_sqldo(sql);
                // After a successful emergency, text, door-plate, main-screen or restart frame the
                // room is removed from the hurry table. Other commands refresh its entry.
                if (sendcmd.IndexOf("紧急情况") == 0 || sendcmd.IndexOf("信息:") == 0 || sendcmd.IndexOf("门牌:") == 0 || sendcmd.IndexOf("主屏:") == 0 || sendcmd.IndexOf("重启") == 0)
                    wf_unsetkfsend(roomno, roomip);
                else
                    wf_setkfsend(roomno, roomip);
            }
            else//返回数据
            {
                // No response leaves the row marked sent, but with a no-response description and
                // retrynum increased by one.
                string sql = "update bzq_send set sendstate='已发',senddesc='远程设备无响应',retrynum=retrynum+1,sendtime=" + getdate + " where id='" + MySqlHelper.EscapeString(sendapplyno) + "'";
                basetool.wf_sqldo(sql);
                wf_setkfsend(roomno, roomip);
            }

            threadnum--;
            return;
        }
        //设置最后发送kf
        private void wf_setkfsend(string roomno, string roomip)
        {
            // Registers a room in the hurry table or refreshes it. An existing entry matching by
            // number or by IP gets the current time and a zero count; otherwise a new entry is
            // appended at nowroomqty.
            string roomListed = "N";
            int i = 0;
            // The scan is repeated from the start whenever it throws. It leaves i at the matching
            // index, or at nowroomqty when nothing matches.
            while (true)
            {
                try
                {
                    i = 0;
                    for (; i < nowroomqty; i++)
                    {
                        if (hurryfh[i] == roomno || hurryip[i] == roomip)
                        {
                            roomListed = "Y";
                            break;
                        }
                    }
                    break;
                }
                catch { }
            }
            if (roomListed == "Y")
            {
                // The refresh and the append are each attempted up to three times. Exceptions are
                // swallowed, so a write that keeps failing is abandoned silently.
                for (int j = 0; j < 3; j++)
                {
                    try
                    {
                        hurrytime[i] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        hurryqty[i] = 0;
                        break;
                    }
                    catch { }
                }
            }
            else
            {
                for (int j = 0; j < 3; j++)
                {
                    try
                    {
                        // nowroomqty is incremented only after all four arrays are written, so a
                        // throw part way leaves the count unchanged.
                        hurryqty[nowroomqty] = 0;
                        hurryfh[nowroomqty] = roomno;
                        hurryip[nowroomqty] = roomip;
                        hurrytime[nowroomqty] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        nowroomqty++;
                        break;
                    }
                    catch { }
                }
            }

        }
        /// <summary>
        /// Removes a room from the hurry table, matching only when both room number and IP agree.
        /// It fills the gap by moving the last entry into it, so table order is not kept.
        /// </summary>
        private void wf_unsetkfsend(string roomno, string roomip)
        {
            int i = 0;
            // As in wf_setkfsend, a scan that throws is restarted from the beginning.
            while (true)
            {
                try
                {
                    i = 0;
                    for (; i < nowroomqty; i++)
                    {
                        if (hurryfh[i] == roomno && hurryip[i] == roomip)
                        {
                            // Removing the last entry clears its name, IP and count and shrinks
                            // the table. hurrytime at that slot keeps its old value.
                            if (i == nowroomqty - 1)
                            {
                                hurryfh[i] = "";
                                hurryip[i] = "";
                                hurryqty[i] = 0;
                                nowroomqty--;
                            }
                            else
                            {
                                // Any other match is overwritten by the last entry's four fields,
                                // and the count drops by one. The loop then moves on to the next
                                // index.
                                hurryfh[i] = hurryfh[nowroomqty - 1];
                                hurryip[i] = hurryip[nowroomqty - 1];
                                hurrytime[i] = hurrytime[nowroomqty - 1];
                                hurryqty[i] = hurryqty[nowroomqty - 1];
                                nowroomqty--;
                            }
                        }
                    }
                    break;
                }
                catch { }
            }
        }
    }
}
