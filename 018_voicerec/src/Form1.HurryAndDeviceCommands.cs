/*
 * Turns queued rows of the bzq_send table into device commands and sends them. wf_hurry reads
 * pending rows through basetool and checks each row's room, device number, link and IP. It then
 * holds back repeat sends, using the shared hurryfh/hurryip/hurrytime/hurryqty arrays and any
 * recent '正发' rows for the same device. Rows that pass are marked '正发' and handed to
 * wf_sendcommand_hurry on a new thread. Five frame builders write a '$'-headed, checksummed packet
 * into a caller-supplied buffer, differing only in the command byte. Other helpers send stored
 * air-conditioner data from air_control_lib, pick a free one-second time label, and POST a WAV
 * file as a JSON body.
 */
namespace voice_rec
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Management;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Prepares a value for use inside single quotes in SQL text by doubling each quote.
        /// Backslashes are doubled too on any g_databasetype other than "SQL SERVER". Example:
        /// O'B\x becomes O''B\x on SQL Server and O''B\\x otherwise. A null input comes back as
        /// null.
        /// </summary>
        private string wf_sqltext(string value)
        {
            if (value == null)
            {
                return value;
            }
            value = value.Replace("'", "''");
            if (this.g_databasetype != "SQL SERVER")
            {
                value = value.Replace("\\", "\\\\");
            }
            return value;
        }

        /// <summary>
        /// The ssql query must return seven columns in this order: room number, device number, link
        /// number, mac, row id, IP, and a retry interval in seconds. The method returns 1 once at
        /// least one row has been reached, even if every row fails its checks or an error follows,
        /// and 0 for an empty result or an error before the first row. An isbj of "Y" empties the
        /// room-tracking table first.
        /// </summary>
        private int wf_hurry(string ssql, string isbj)
        {
            string[,] roomid;
            if (isbj == "Y")
            {
                this.nowroomqty = 0;
            }
            // Each failing check below overwrites sReturn, so the last failing check supplies the
            // reason. For example, a row with an empty room number and an empty link is recorded
            // as 无效信息发送.
            string sReturn = "成功";
            string sBjSbIP = "";
            string bReturn = "N";
            int j = 0;
            int k = 0;
            DateTime now = DateTime.Now;
            try
            {
                roomid = this.basetool.wf_sqldo_fh(ssql, 7);
                // wf_sqldo_fh returns a flat two-dimensional array, so Length / 7 is the row
                // count; 21 cells means 3 rows.
                for (int i = 0; i < (roomid.Length / 7); i++)
                {
                    string bl = "Y";
                    bReturn = "Y";
                    string sjlh = roomid[i, 4];
                    string sfh = roomid[i, 0];
                    string sbjno = roomid[i, 1];
                    string slinkno = roomid[i, 2];
                    string shmac = roomid[i, 3];
                    sBjSbIP = roomid[i, 5];
                    // The interval comes from column 6 of the first row. A non-numeric value
                    // throws into the outer catch, which stops processing of every remaining row.
                    int hurrycssj = int.Parse(roomid[0, 6]);
                    j++;
                    try
                    {
                        if (sBjSbIP == "")
                        {
                            bl = "N";
                            sReturn = "无效IP";
                        }
                        else
                        {
                            while (sBjSbIP.Substring(sBjSbIP.Length - 1, 1) == "\0")
                            {
                                sBjSbIP = sBjSbIP.Substring(0, sBjSbIP.Length - 1);
                            }
                            try
                            {
                                // The address must split on "." into exactly four parts that each
                                // parse as a non-negative integer. Fewer parts or a non-numeric
                                // part throws inside this try and is recorded as 无效IP.
                                string[] separators = new string[] { ".", ".", "." };
                                string[] iparr = sBjSbIP.Split(separators, StringSplitOptions.None);
                                if (iparr.Length != 4)
                                {
                                    bl = "N";
                                    sReturn = "无效IP";
                                }
                                for (int iptr = 0; iptr < 4; iptr++)
                                {
                                    if (int.Parse(iparr[iptr]) < 0)
                                    {
                                        bl = "N";
                                        sReturn = "无效IP";
                                    }
                                }
                            }
                            catch
                            {
                                bl = "N";
                                sReturn = "无效IP";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        bl = "N";
                        sReturn = "无效IP:" + e.ToString();
                    }
                    if (sfh == "")
                    {
                        bl = "N";
                        sReturn = "无效房号";
                    }
                    if (sbjno == "0")
                    {
                        bl = "N";
                        sReturn = "无效设备编号";
                    }
                    if (slinkno == "")
                    {
                        bl = "N";
                        sReturn = "无效信息发送";
                    }
                    // An invalid row is closed as '已发', with the reason in senddesc and the time
                    // from getdate in sendtime.
                    if (bl == "N")
                    {
                        string ssqlstate = "update bzq_send set sendstate='已发',senddesc='" + this.wf_sqltext(sReturn) + "',sendtime=" + this.getdate + " where id=" + sjlh;
                        this.basetool.wf_sqldo(ssqlstate);
                    }
                    else
                    {
                        int roomtr = 0;
                        int nowroomtr = 0;
                        string sBl = "Y";
                        // Scans the tracked slots for one that matches this room or IP. With isbj
                        // "Y", slots older than 2 seconds are ignored. A match on the first row
                        // waits 500 ms and moves on. A match on a later row sleeps 10 ms and
                        // rescans from the start, up to 100 times, after which matches are passed
                        // over. Otherwise a match ends the scan and holds the row back when that
                        // slot was touched within 4 seconds and its hurryqty is below 12.
                        while (true)
                        {
                            bool restart = false;
                            for (roomtr = 0; roomtr < this.nowroomqty; roomtr++)
                            {
                                if ((this.hurryfh[roomtr] == sfh) || (this.hurryip[roomtr] == sBjSbIP))
                                {
                                    if (isbj == "Y")
                                    {
                                        // The fixed-width "yyyy-MM-dd HH:mm:ss" text sorts in time
                                        // order, so a result of >= 0 means the slot time is at
                                        // least 2 seconds old.
                                        if (now.AddSeconds(-2.0).ToString("yyyy-MM-dd HH:mm:ss").CompareTo(this.hurrytime[roomtr]) >= 0)
                                        {
                                            continue;
                                        }
                                        if (i == 0)
                                        {
                                            System.Threading.Thread.Sleep(500);
                                            continue;
                                        }
                                        System.Threading.Thread.Sleep(10);
                                        nowroomtr++;
                                        if (nowroomtr >= 100)
                                        {
                                            continue;
                                        }
                                        restart = true;
                                        break;
                                    }
                                    if ((now.AddSeconds(-4.0).ToString("yyyy-MM-dd HH:mm:ss").CompareTo(this.hurrytime[roomtr]) >= 0) || (this.hurryqty[roomtr] >= 12))
                                    {
                                        // Setting roomtr to 1000 makes the for test fail next
                                        // time, ending the scan while nowroomqty is at most 1000.
                                        roomtr = 0x3e8;
                                    }
                                    else
                                    {
                                        sBl = "N";
                                        roomtr = 0x3e8;
                                    }
                                }
                            }
                            if (!restart)
                            {
                                break;
                            }
                        }
                        if (sBl == "Y")
                        {
                            try
                            {
                                // A second hold-back check counts rows for the same device still
                                // in '正发' whose dotime is under 2 minutes old. The two branches
                                // differ only in SQL dialect.
                                if (this.g_databasetype == "SQL SERVER")
                                {
                                    ssql = "select count(id) from bzq_send where sendstate='正发' and sbno=" + sbjno + " and datediff(mi,dotime,getdate())<2";
                                }
                                else
                                {
                                    ssql = "select count(id) from bzq_send where sendstate='正发' and sbno=" + sbjno + " and  TIMESTAMPDIFF(MINUTE,dotime,NOW())<2";
                                }
                                string[,] rt = this.basetool.wf_sqldo_fh(ssql, 1);
                                // An empty result counts the same as a zero count, so the row is
                                // sent.
                                if (rt.Length > 0)
                                {
                                    if (rt[0, 0] != "0")
                                    {
                                        // When the device is busy, this row's dotime is moved to
                                        // now (only if it is earlier than now) and the row is
                                        // skipped on this pass.
                                        ssql = "update bzq_send set dotime=" + this.getdate + " where dotime<" + this.getdate + " and id=" + sjlh;
                                        this.basetool.wf_sqldo(ssql);
                                        sBl = "N";
                                    }
                                    else
                                    {
                                        sBl = "Y";
                                    }
                                }
                                else
                                {
                                    sBl = "Y";
                                }
                                if (sBl == "Y")
                                {
                                    // Marking the row '正发' before starting the thread means the
                                    // count check above sees the device as busy for later rows
                                    // while its dotime is recent.
                                    string ssqlhurry = "update bzq_send set sendstate='正发' where id=" + sjlh;
                                    this.basetool.wf_sqldo(ssqlhurry);
                                    Thread thrsendhurry = new Thread(new ParameterizedThreadStart(this.wf_sendcommand_hurry));
                                    // The thread receives one string holding id, room, mac, device
                                    // number, IP and link, joined with '&' in that order.
                                    thrsendhurry.Start(string.Concat(new string[] { 
                                        sjlh, "&", sfh, "&", shmac, "&", sbjno, "&", sBjSbIP, "&", slinkno
                                     }));
                                    // Spaces out thread starts by 20 ms. k and hurrycs count the
                                    // sends that were started.
                                    Thread.Sleep(20);
                                    k++;
                                    this.hurrycs++;
                                }
                            }
                            catch (Exception e)
                            {
                                // A database error or a failed thread start is shown in textBox4
                                // and logged, and the loop goes on to the next row.
                                this.textBox4.Text = "启动线程失败..." + e.ToString();
                                this.writelog(this.textBox4.Text);
                            }
                        }
                        else
                        {
                            string ssqlupdate;
                            // A held-back row has its dotime moved forward by the interval, but
                            // only when dotime has already passed. For example, dotime 10:00:00
                            // with an interval of 30 becomes 10:00:30.
                            if (this.g_databasetype == "SQL SERVER")
                            {
                                ssqlupdate = "update bzq_send set dotime=dateadd(ss," + hurrycssj + ",dotime) where dotime<getdate() and id=" + sjlh;
                            }
                            else
                            {
                                ssqlupdate = "update bzq_send set dotime=DATE_ADD(dotime,INTERVAL " + hurrycssj + " SECOND) where dotime<NOW() and id=" + sjlh;
                            }
                            this.basetool.wf_sqldo(ssqlupdate);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An error outside the per-row handlers ends the whole pass; bReturn still
                // reflects whether any row was reached.
                this.textBox4.Text = e.ToString();
                this.writelog(this.textBox4.Text);
            }
            if (bReturn == "Y")
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Writes a frame into dz with command byte 20. Bytes 0–7 hold 0x24, the device number high
        /// then low byte, the command byte, a two-byte length, lasthurryxh and 0xFF. These are
        /// followed by the content bytes, the hour, minute and second, a checksum, 0x2A and a 0. dz
        /// must hold at least content length plus 14 bytes. Example: devno 300 gives bytes 1 and
        /// 44. Content "AB" fills indexes 0 to 15 and the method returns 17, one more than the 16
        /// bytes written.
        /// </summary>
        private int wf_js_tell(string commandselect, long devno, byte[] dz)
        {
            byte checksum = 0;
            int newlength = 0;
            int length = 0;
            int k = 0;
            dz[0] = 0x24;
            dz[1] = (byte) (devno / 0x100L);
            dz[2] = (byte) (devno % 0x100L);
            dz[3] = 20;
            dz[4] = 0;
            dz[5] = 0;
            dz[6] = this.lasthurryxh;
            dz[7] = 0xff;
            newlength = 8;
            // The platform default encoding decides the byte count, so the byte count, not the
            // character count, sets the frame size.
            byte[] m_content = Encoding.Default.GetBytes(commandselect);
            length = m_content.Length;
            for (int i = 0; i < length; i++)
            {
                dz[newlength] = m_content[i];
                newlength++;
            }
            dz[newlength] = (byte) DateTime.Now.Hour;
            dz[newlength + 1] = (byte) DateTime.Now.Minute;
            dz[newlength + 2] = (byte) DateTime.Now.Second;
            newlength += 3;
            // The length field is content bytes + 13 (8 header, 3 time, checksum and 0x2A),
            // leaving out the trailing 0. For "AB" that is 15, giving bytes 0 and 15.
            dz[4] = (byte) (((length + 8) + 5) / 0x100);
            dz[5] = (byte) (((length + 8) + 5) % 0x100);
            // The checksum is the byte sum, modulo 256, of everything before it, including the
            // length field. The length must therefore be filled in before this loop.
            for (k = 0; k < newlength; k++)
            {
                checksum = (byte) (checksum + dz[k]);
            }
            dz[newlength] = checksum;
            dz[newlength + 1] = 0x2a;
            dz[newlength + 2] = 0;
            newlength += 3;
            return (newlength + 1);
        }

        /// <summary>
        /// Same layout, length arithmetic and return value as wf_js_tell, with command byte 0x15.
        /// </summary>
        private int wf_js_state(string commandselect, long devno, byte[] dz)
        {
            byte checksum = 0;
            int newlength = 0;
            int length = 0;
            int k = 0;
            dz[0] = 0x24;
            dz[1] = (byte) (devno / 0x100L);
            dz[2] = (byte) (devno % 0x100L);
            dz[3] = 0x15;
            dz[4] = 0;
            dz[5] = 0;
            dz[6] = this.lasthurryxh;
            dz[7] = 0xff;
            newlength = 8;
            byte[] m_content = Encoding.Default.GetBytes(commandselect);
            length = m_content.Length;
            for (int i = 0; i < length; i++)
            {
                dz[newlength] = m_content[i];
                newlength++;
            }
            dz[newlength] = (byte) DateTime.Now.Hour;
            dz[newlength + 1] = (byte) DateTime.Now.Minute;
            dz[newlength + 2] = (byte) DateTime.Now.Second;
            newlength += 3;
            dz[4] = (byte) (((length + 8) + 5) / 0x100);
            dz[5] = (byte) (((length + 8) + 5) % 0x100);
            for (k = 0; k < newlength; k++)
            {
                checksum = (byte) (checksum + dz[k]);
            }
            dz[newlength] = checksum;
            dz[newlength + 1] = 0x2a;
            dz[newlength + 2] = 0;
            newlength += 3;
            return (newlength + 1);
        }

        /// <summary>
        /// Same layout, length arithmetic and return value as wf_js_tell, with command byte 0x16.
        /// </summary>
        private int wf_drink_tell(string commandselect, long devno, byte[] dz)
        {
            byte checksum = 0;
            int newlength = 0;
            int length = 0;
            int k = 0;
            dz[0] = 0x24;
            dz[1] = (byte) (devno / 0x100L);
            dz[2] = (byte) (devno % 0x100L);
            dz[3] = 0x16;
            dz[4] = 0;
            dz[5] = 0;
            dz[6] = this.lasthurryxh;
            dz[7] = 0xff;
            newlength = 8;
            byte[] m_content = Encoding.Default.GetBytes(commandselect);
            length = m_content.Length;
            for (int i = 0; i < length; i++)
            {
                dz[newlength] = m_content[i];
                newlength++;
            }
            dz[newlength] = (byte) DateTime.Now.Hour;
            dz[newlength + 1] = (byte) DateTime.Now.Minute;
            dz[newlength + 2] = (byte) DateTime.Now.Second;
            newlength += 3;
            dz[4] = (byte) (((length + 8) + 5) / 0x100);
            dz[5] = (byte) (((length + 8) + 5) % 0x100);
            for (k = 0; k < newlength; k++)
            {
                checksum = (byte) (checksum + dz[k]);
            }
            dz[newlength] = checksum;
            dz[newlength + 1] = 0x2a;
            dz[newlength + 2] = 0;
            newlength += 3;
            return (newlength + 1);
        }

        /// <summary>
        /// Same layout, length arithmetic and return value as wf_js_tell, with command byte 0x17.
        /// </summary>
        private int wf_send_voiceport(string commandselect, long devno, byte[] dz)
        {
            byte checksum = 0;
            int newlength = 0;
            int length = 0;
            int k = 0;
            dz[0] = 0x24;
            dz[1] = (byte) (devno / 0x100L);
            dz[2] = (byte) (devno % 0x100L);
            dz[3] = 0x17;
            dz[4] = 0;
            dz[5] = 0;
            dz[6] = this.lasthurryxh;
            dz[7] = 0xff;
            newlength = 8;
            byte[] m_content = Encoding.Default.GetBytes(commandselect);
            length = m_content.Length;
            for (int i = 0; i < length; i++)
            {
                dz[newlength] = m_content[i];
                newlength++;
            }
            dz[newlength] = (byte) DateTime.Now.Hour;
            dz[newlength + 1] = (byte) DateTime.Now.Minute;
            dz[newlength + 2] = (byte) DateTime.Now.Second;
            newlength += 3;
            dz[4] = (byte) (((length + 8) + 5) / 0x100);
            dz[5] = (byte) (((length + 8) + 5) % 0x100);
            for (k = 0; k < newlength; k++)
            {
                checksum = (byte) (checksum + dz[k]);
            }
            dz[newlength] = checksum;
            dz[newlength + 1] = 0x2a;
            dz[newlength + 2] = 0;
            newlength += 3;
            return (newlength + 1);
        }

        /// <summary>
        /// Same layout, length arithmetic and return value as wf_js_tell, with command byte 0x18.
        /// </summary>
        private int wf_send_distinguishport(string commandselect, long devno, byte[] dz)
        {
            byte checksum = 0;
            int newlength = 0;
            int length = 0;
            int k = 0;
            dz[0] = 0x24;
            dz[1] = (byte) (devno / 0x100L);
            dz[2] = (byte) (devno % 0x100L);
            dz[3] = 0x18;
            dz[4] = 0;
            dz[5] = 0;
            dz[6] = this.lasthurryxh;
            dz[7] = 0xff;
            newlength = 8;
            byte[] m_content = Encoding.Default.GetBytes(commandselect);
            length = m_content.Length;
            for (int i = 0; i < length; i++)
            {
                dz[newlength] = m_content[i];
                newlength++;
            }
            dz[newlength] = (byte) DateTime.Now.Hour;
            dz[newlength + 1] = (byte) DateTime.Now.Minute;
            dz[newlength + 2] = (byte) DateTime.Now.Second;
            newlength += 3;
            dz[4] = (byte) (((length + 8) + 5) / 0x100);
            dz[5] = (byte) (((length + 8) + 5) % 0x100);
            for (k = 0; k < newlength; k++)
            {
                checksum = (byte) (checksum + dz[k]);
            }
            dz[newlength] = checksum;
            dz[newlength + 1] = 0x2a;
            dz[newlength + 2] = 0;
            newlength += 3;
            return (newlength + 1);
        }

        /// <summary>
        /// commandselect is ';'-separated: type, work code, wind, temperature, run state. With
        /// fewer than five fields, result[4] throws, and nothing here catches it. The stored
        /// setdata bytes for the matching settings are sent to ip as they are, then the row is
        /// closed as sent. The method returns 0 on every path that reaches the end.
        /// </summary>
        private int wf_send_aircontrol(string id, string roomno, string dotime, long devno, string ip, string commandselect)
        {
            string str = commandselect;
            char[] separators = new char[] { ';' };
            string[] result = str.Split(separators);
            string wind = "0";
            // When the state is "运行", wind words map to 最小→0, 适中→1, 最大→2, and any other word stays
            // 0. Otherwise the lookup uses only the type and the closed setting isopen='N'.
            if (result[4] == "运行")
            {
                string windSetting = result[2];
                if (windSetting == "最小")
                {
                    wind = "0";
                }
                else if (windSetting == "适中")
                {
                    wind = "1";
                }
                else if (windSetting == "最大")
                {
                    wind = "2";
                }
                // The temperature is parsed and printed with the invariant culture, so the SQL
                // always uses '.' as the decimal point. For example, "2.6E1" becomes 26. A value
                // with a comma throws.
                string temperature = decimal.Parse(result[3], NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                str = "SELECT setdata from air_control_lib where airtype='" + this.wf_sqltext(result[0]) + "' and workcode='" + this.wf_sqltext(result[1]) + "' and wind=" + wind + " and temperature=" + temperature + " and isopen ='Y'";
            }
            else
            {
                str = "SELECT setdata from air_control_lib where airtype='" + this.wf_sqltext(result[0]) + "' and isopen ='N'";
            }
            // The length passed on is the full length of the byte array returned by the lookup.
            byte[] buffer = this.basetool.wf_sqldo_fhbyte(str);
            int bytelength = buffer.Length;
            this.wf_net_senddata(ip, buffer, bytelength, "100");
            string ssql = "update bzq_send set sendstate='已发',senddesc='成功',sendtime=" + this.getdate + " where id=" + id;
            this.basetool.wf_sqldo(ssql);
            return 0;
        }

        /// <summary>
        /// Starts at the current second and steps forward one second while bzq_hurrytimelabel
        /// already has a row with the same ip, kfname and label. Example: if 10:00:00 and 10:00:01
        /// are taken, it returns 10:00:02. The query compares only whole seconds, but the returned
        /// DateTime keeps the milliseconds of the starting DateTime.Now. This method only reads the
        /// table.
        /// </summary>
        private DateTime wf_gettimelabel(string ip, string kfname)
        {
            DateTime timelabel = DateTime.Now;
            string ssqltimelabel = timelabel.ToString("yyyy-MM-dd HH:mm:ss");
            string ssql;
            // The SQL Server form uses TOP 1; the other dialect uses LIMIT 1.
            if (this.g_databasetype == "SQL SERVER")
            {
                ssql = string.Concat(new object[] { "select top 1 ip from bzq_hurrytimelabel where ip='", this.wf_sqltext(ip), "' and kfname='", this.wf_sqltext(kfname), "' and timelabel='", ssqltimelabel, "'" });
            }
            else
            {
                ssql = string.Concat(new object[] { "select  ip from bzq_hurrytimelabel where ip='", this.wf_sqltext(ip), "' and kfname='", this.wf_sqltext(kfname), "' and timelabel='", ssqltimelabel, "' LIMIT 1" });
            }
            while (this.basetool.wf_sqldo_fh(ssql, 1).Length > 0)
            {
                timelabel = timelabel.AddSeconds(1.0);
                ssqltimelabel = timelabel.ToString("yyyy-MM-dd HH:mm:ss");
                if (this.g_databasetype == "SQL SERVER")
                {
                    ssql = string.Concat(new object[] { "select top 1 ip from bzq_hurrytimelabel where ip='", this.wf_sqltext(ip), "' and kfname='", this.wf_sqltext(kfname), "' and timelabel='", ssqltimelabel, "'" });
                }
                else
                {
                    ssql = string.Concat(new object[] { "select  ip from bzq_hurrytimelabel where ip='", this.wf_sqltext(ip), "' and kfname='", this.wf_sqltext(kfname), "' and timelabel='", ssqltimelabel, "' LIMIT 1" });
                }
            }
            return timelabel;
        }

        /// <summary>
        /// Reads c:\robot_wavlib\ plus filename and POSTs a JSON body of the form
        /// {"filename":…,"data":"…"}. The file's raw bytes go between the data quotes unchanged,
        /// and filename is inserted without escaping. The response text and any error are written
        /// to the console; nothing is thrown to the caller.
        /// </summary>
        private void wf_upload_file(string filename)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest) WebRequest.Create("http://wavlib.example/Robot_wavlib.aspx");
                req.Method = "POST";
                req.ContentType = "application/json;charset=utf-8";
                string hdr = "{ \"filename\":\"" + filename + "\",\"data\":\"";
                byte[] hdrbuff = Encoding.UTF8.GetBytes(hdr);
                FileStream fs = new FileStream(@"c:\robot_wavlib\" + filename, FileMode.Open);
                byte[] binBuff = new byte[fs.Length];
                int cnt = 0;
                int n;
                // Read may return fewer bytes than asked for, so the loop keeps reading until the
                // buffer is full or Read returns 0. bintmp then keeps only the bytes actually
                // read.
                while ((cnt < binBuff.Length) && ((n = fs.Read(binBuff, cnt, binBuff.Length - cnt)) > 0))
                {
                    cnt += n;
                }
                fs.Close();
                byte[] bintmp = new byte[cnt];
                Array.Copy(binBuff, bintmp, cnt);
                byte[] endbuff = Encoding.UTF8.GetBytes("\"}");
                // HttpWebRequest expects exactly ContentLength bytes on the request stream, so
                // this must equal the three writes that follow.
                req.ContentLength = (hdrbuff.Length + bintmp.Length) + endbuff.Length;
                Stream stream = req.GetRequestStream();
                stream.Write(hdrbuff, 0, hdrbuff.Length);
                stream.Flush();
                stream.Write(bintmp, 0, bintmp.Length);
                stream.Flush();
                stream.Write(endbuff, 0, endbuff.Length);
                stream.Flush();
                stream.Close();
                WebResponse response = req.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8"));
                Console.Write(sr.ReadToEnd());
                response.Close();
            }
            catch (Exception e)
            {
                Console.Write("Error: " + e.ToString() + "\r\n");
            }
        }
    }
}
