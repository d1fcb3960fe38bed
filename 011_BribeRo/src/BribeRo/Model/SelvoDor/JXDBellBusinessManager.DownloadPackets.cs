/*
 * Builds text commands that start with "bzq:" plus the equipment's port and number, and sends each
 * one to a bell device under a numeric slot. SendBellCommand, ReceiveDeviceData and
 * SyncDownloadData choose their route by PublicVariables.DownloadDataDBMode. When it is set, they
 * pass the text to SendDataToJXDDevice and count the send as successful. Otherwise they upload the
 * text and its byte length through UpdateDeviceData on wifiControl, and only a return of 1 counts
 * as success. UploadGroupData always sends a group list directly through wifiControl. Every method
 * logs the outcome and returns true only on success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SharedState;
using BribeRo.Model;
using BribeRo.StaticVariables;
using QuaviNex.Log;


namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        /// <summary>
        /// 发送数据
        /// </summary>
        private bool SendBellCommand(string IpAddress, IF8Config config, Equipment equ)
        {
            // IsSuccess starts false, so if an exception is swallowed by the catch below, the
            // method returns false.
            bool IsSuccess = false;
            try
            {
                // Header "bzq:port,number"; for example, port 3 and number 12 give "bzq:3,12". It
                // is copied to strHead because TmpstrResult keeps growing and the room string
                // needs only the header.
                string TmpstrResult = "bzq:" + string.Format("{0},{1}", equ.m_nEquPort, equ.EquipmentNumber);
                string strHead = TmpstrResult;
                StringBuilder sBuilder = new StringBuilder();
                // The bell-type and server-item flags each append one of the same two table
                // entries, so both flags share one encoding.
                if (IsBellTypeSelected(config))
                {
                    sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(6780));
                }
                else
                {
                    sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(6662));
                }
                if (IsServerItemSelected(config))
                {
                    sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(6780));
                }
                else
                {
                    sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(6662));
                }
                // When the Krsp setting is on, the global SelectServerItem picks between two
                // entries; otherwise a third fixed entry is appended.
                if (IsKrspSet(config))
                {
                    if (PublicVariables.SelectServerItem)
                    {
                        sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(10758));
                    }
                    else
                    {
                        sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(10882));
                    }
                }
                else
                {
                    sBuilder.Append(ObjectFactory.StringTable.NjHTpf4qSg(11006));
                }
                TmpstrResult = TmpstrResult + sBuilder.ToString();
                // Proposal and welcome text come from the DeviceConfig member, not from the config
                // argument, while the contact comes from config.
                TmpstrResult = TmpstrResult + FormatString3(ObjectFactory.StringTable.NjHTpf4qSg(11130), GetProposal(DeviceConfig), IpAddress);
                TmpstrResult = TmpstrResult + GetWelcome(DeviceConfig) + ",";
                string strContact = (string)GetHardwareContact(config);
                TmpstrResult = TmpstrResult + FormatString2(ObjectFactory.StringTable.NjHTpf4qSg(11158), strContact);
                // These appends fix the order of the trailing fields in the command, so reordering
                // them changes what the device receives.
                TmpstrResult = TmpstrResult + FormatString2(ObjectFactory.StringTable.NjHTpf4qSg(11180), ObjectFactory.StringTable.NjHTpf4qSg(11192));
                TmpstrResult = TmpstrResult + FormatString2(ObjectFactory.StringTable.NjHTpf4qSg(11180), ObjectFactory.StringTable.NjHTpf4qSg(7178));
                TmpstrResult = TmpstrResult + FormatString2(ObjectFactory.StringTable.NjHTpf4qSg(11180), ObjectFactory.StringTable.NjHTpf4qSg(7178));
                TmpstrResult = TmpstrResult + FormatString2(ObjectFactory.StringTable.NjHTpf4qSg(11180), ObjectFactory.StringTable.NjHTpf4qSg(11212));
                TmpstrResult = TmpstrResult + FormatString2(ObjectFactory.StringTable.NjHTpf4qSg(11180), ObjectFactory.StringTable.NjHTpf4qSg(6662));
                int nResult = 0;
                LogHelper.WriteInfoLog(this.GetType(), "发送给JXD设备:" + TmpstrResult);
                // In DB mode nResult is set to 1 before sending, so success is reported whatever
                // SendDataToJXDDevice does.
                if (PublicVariables.DownloadDataDBMode)
                {
                    nResult = 1;
                    SendDataToJXDDevice(equ.EquipmentNumber.ToString(), 0, TmpstrResult);
                    if (PublicVariables.BellVsrsion == 1)
                    {
                        // The room string is just the header followed by the global
                        // BellRoomController text, sent on slot 10 after the main command on slot
                        // 0.
                        string strRoomData = strHead + PublicVariables.BellRoomController;
                        SendDataToJXDDevice(equ.EquipmentNumber.ToString(), 10, strRoomData);
                    }
                }
                else
                {
                    // The length counts bytes in Encoding.Default, not characters, so text with
                    // multibyte characters yields a larger value than TmpstrResult.Length.
                    int iLen = Encoding.Default.GetByteCount(TmpstrResult);
                    nResult = UpdateDeviceData(wifiControl, 0, TmpstrResult, iLen);
                    Console.WriteLine(ObjectFactory.StringTable.NjHTpf4qSg(11284) + TmpstrResult);
                    if (PublicVariables.BellVsrsion == 1)
                    {
                        string strRoomData = strHead + PublicVariables.BellRoomController;
                        iLen = Encoding.Default.GetByteCount(strRoomData);
                        int nRoomResult = UpdateDeviceData(wifiControl, 10, strRoomData, iLen);
                        Console.WriteLine(ObjectFactory.StringTable.NjHTpf4qSg(11328) + strRoomData);
                        // In WiFi mode with version 1, both uploads must report 1 for the send to
                        // count as successful.
                        if (nRoomResult != 1) nResult = nRoomResult;
                    }
                }
                // Only exactly 1 counts as success; 0 or any other value logs the failure entry.
                if (nResult == 1)
                {
                    IsSuccess = true;
                    LogHelper.WriteInfoLog(this.GetType(), "节目表发送成功::" + TmpstrResult);
                }
                else
                {
                    IsSuccess = false;
                    LogHelper.WriteInfoLog(this.GetType(), ObjectFactory.StringTable.NjHTpf4qSg(11456) + TmpstrResult);
                }
            }
            catch (Exception)
            {
            }
            return IsSuccess;
        }

        /// <summary>
        /// 发送专家节目表
        /// </summary>
        private bool UploadGroupData(Equipment equ, List<MainGroup> ls)
        {
            bool IsSuccess = false;
            // Only element 0 is used. It holds the 1-based position of the last group that
            // produced text, and acts as the marker that something is there to send.
            byte[] FirstNumber = new byte[1024];
            int RecordIndex = 0;//每套播音的第几个音乐？
            StringBuilder Builder = new StringBuilder();
            string strMusicFileName = "";
            int iResultValue = 0;
            foreach (MainGroup emu in ls)
            {
                // RecordIndex counts every group, including skipped ones. The byte cast keeps only
                // the low 8 bits, so if the last qualifying group is the 256th, the marker becomes
                // 0 and nothing is sent.
                RecordIndex=RecordIndex+1;
                strMusicFileName = emu.ID;

                // A group with an empty ID leaves strMusicFileName as "", so the length check
                // below does not update the marker for it.
                if (strMusicFileName != "")
                {
                    
                    strMusicFileName = emu.ID + "," + emu.Name + ",";
                    strMusicFileName.Trim();

                    // Each entry "ID,Name," goes through WrapTextToLength with a limit of 30
                    // before it is added to the list.
                    strMusicFileName = WrapTextToLength(equ, strMusicFileName, 30);
                    Builder.Append(strMusicFileName);
                }
                if (strMusicFileName.Length > 0)
                {
                    FirstNumber[0] = (byte)RecordIndex;
                }
            }

            string strFileName = "";
            // When no group produced text, the send is skipped, iResultValue stays 0, and the
            // failure is logged with an empty string.
            if (FirstNumber[0] > 0)
            {
                ((EventWaitHandle)SharedValueStore.MoShiMainReply).Reset();
                 // For port 3, number 12 and one entry "A1,Bell," the command is
                 // "bzq:3,12:A1,Bell,:1$".
                 strFileName = "bzq:"
                        + string.Format("{0},{1}", equ.m_nEquPort, equ.EquipmentNumber)
                        + ":" + Builder.ToString()
                        + ":1" + "$";
                int iLen = Encoding.Default.GetByteCount(strFileName);
                Console.WriteLine("发送节目表:" + strFileName);

                // Unlike the other senders, this ignores DownloadDataDBMode and always calls
                // updatedata on slot 2 directly.
                iResultValue = wifiControl.updatedata(2, strFileName, iLen);
            }
            if (iResultValue == 1)
            {
                IsSuccess = true;
                LogHelper.WriteInfoLog(this.GetType(), "节目表发送成功::" + strFileName);
            }
            else
            {
                IsSuccess = false;
                LogHelper.WriteInfoLog(this.GetType(), "节目表发送失败:" + strFileName);

            }
            return IsSuccess;
        }

        /// <summary>
        /// Sends caller-supplied text on slot 1 behind the header. Version 1 appends the text right
        /// after the header; other versions insert ":", for example "bzq:3,12:abc".
        /// </summary>
        private bool ReceiveDeviceData(Equipment equ, string SendData)
        {
            bool IsSuccess = false;
            int iLen = 0;
            int nSendReturnValue = 0;
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append(SendData);
            string strHead = "bzq:" + string.Format("{0},{1}", equ.m_nEquPort, equ.EquipmentNumber);
            string strFileName = "";
            if (PublicVariables.BellVsrsion == 1)
            {
                strFileName = strHead + sBuilder.ToString();
            }
            else
            {
                strFileName = strHead + ":" + sBuilder.ToString();
            }
            // As in SendBellCommand, DB mode counts as success without a device reply.
            if (PublicVariables.DownloadDataDBMode)
            {
                nSendReturnValue = 1;
                SendDataToJXDDevice(equ.EquipmentNumber.ToString(), 1, strFileName);
            }
            else
            {
                // The WiFi route passes the byte length in Encoding.Default along with the text.
                iLen = Encoding.Default.GetByteCount(strFileName);
                nSendReturnValue = UpdateDeviceData(wifiControl, 1, strFileName, iLen);
            }
            if (nSendReturnValue == 1)
            {
                IsSuccess = true;
                LogHelper.WriteInfoLog(this.GetType(), ObjectFactory.StringTable.NjHTpf4qSg(11564) + strFileName);
            }
            else
            {
                IsSuccess = false;
                LogHelper.WriteInfoLog(this.GetType(), ObjectFactory.StringTable.NjHTpf4qSg(11612) + strFileName);
            }
            return IsSuccess;
        }

        private bool CanProcessEquipment(Equipment equ)
        {
            return true;
        }

        /// <summary>
        /// Has the same structure as ReceiveDeviceData, but sends on slot 4 and writes its own
        /// success and failure log entries.
        /// </summary>
        private bool SyncDownloadData(Equipment equ, string SendData)
        {
            bool IsSuccess = false;
            int iLen = 0;
            int nSendReturnValue = 0;
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append(SendData);
            string strHead = "bzq:" + string.Format("{0},{1}", equ.m_nEquPort, equ.EquipmentNumber);
            string strFileName = "";
            if (PublicVariables.BellVsrsion == 1)
            {
                strFileName = strHead + sBuilder.ToString();
            }
            else
            {
                strFileName = strHead + ":" + sBuilder.ToString();
            }
            // A DB-mode send is reported as successful without a device reply, while a WiFi send
            // needs UpdateDeviceData to return exactly 1.
            if (PublicVariables.DownloadDataDBMode)
            {
                nSendReturnValue = 1;
                SendDataToJXDDevice(equ.EquipmentNumber.ToString(), 4, strFileName);
            }
            else
            {
                iLen = Encoding.Default.GetByteCount(strFileName);
                nSendReturnValue = UpdateDeviceData(wifiControl, 4, strFileName, iLen);
            }
            if (nSendReturnValue == 1)
            {
                IsSuccess = true;
                LogHelper.WriteInfoLog(this.GetType(), ObjectFactory.StringTable.NjHTpf4qSg(11660) + strFileName);
            }
            else
            {
                IsSuccess = false;
                LogHelper.WriteInfoLog(this.GetType(), ObjectFactory.StringTable.NjHTpf4qSg(11704) + strFileName);
            }
            return IsSuccess;
        }

    }
}
