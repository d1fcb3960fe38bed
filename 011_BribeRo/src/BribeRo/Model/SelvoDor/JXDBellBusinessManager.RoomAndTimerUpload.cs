/*
 * Builds text payloads listing room groups, timer groups or nested main and sub groups, and sends
 * them to a device. PublicVariables.BellVsrsion picks the layout. Version 0 pads each "ID,Name"
 * line to a fixed byte width with WrapTextToLength. Version 1 puts a timestamp and a count header
 * first and shortens names to 15 bytes with FormatNameToLength. The upload methods add a header
 * built from GetEquipmentPort and EquipmentNumber and end the text with ">". They then pass it to
 * SendDataToJXDDevice in DownloadDataDBMode, or otherwise to UpdateDeviceData over wifiControl.
 * Each method returns true only when the send result is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharedState;
using BribeRo.StaticVariables;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        #region 定制版
        /// <summary>
        /// 上传报警器数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool UploadBellData(Equipment e)
        {
            bool reValue = false;
            int iresult = 0;

            StringBuilder sendInfo3 = new StringBuilder();

            // DataNum gates the send further down. In version 0 and any other version it stays the
            // number of room groups. In version 1 the loop sets it to 1 for each group, so it is 1
            // when there are groups and 0 when there are none. With no groups, nothing is sent and
            // the method returns false.
            int DataNum = ((Group[])GetRoomType(DeviceConfig)).Length;

            if (PublicVariables.BellVsrsion == 0)
            {
                Group[] groups = (Group[])GetRoomType(DeviceConfig);
                for (int i = 0; i < groups.Length; i++)
                {
                    Group dev = groups[i];

                    string devJsonStr = dev.ID + "," + dev.Name + "\r\n";
                    devJsonStr = WrapTextToLength(e, devJsonStr, 30);

                    sendInfo3.Append(devJsonStr);
                    ReadTimeout++;
                }
            }
            else if (PublicVariables.BellVsrsion == 1)
            {
                // The version 1 header is made after the loop but inserted at index 0. That way it
                // can carry the group count ahead of the group lines.
                string sHead = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";

                Group[] groups = (Group[])GetRoomType(DeviceConfig);
                foreach (Group dev in groups)
                {
                    DataNum = 1;

                    string sGroupName = FormatNameToLength(dev.Name, 15);
                    sendInfo3.Append(dev.ID + "," + sGroupName + "\r\n");
                }

                sHead = sHead + ObjectFactory.StringTable.NjHTpf4qSg(11780) + ((Group[])GetRoomType(DeviceConfig)).Count().ToString() + ObjectFactory.StringTable.NjHTpf4qSg(11788);
                sendInfo3.Insert(0, sHead);
            }

            string sendInfo5 = "";

            if (DataNum > 0)
            {
                // The RoomNameReply event is reset before sending, so a reply to an earlier upload
                // is not taken as the reply to this one.
                ResetEvent(SharedValueStore.RoomNameReply);

                string sSendHead = string.Format(ObjectFactory.StringTable.NjHTpf4qSg(10722), GetEquipmentPort(e), e.EquipmentNumber);

                if (BribeRo.StaticVariables.PublicVariables.BellVsrsion == 1)
                {
                    sendInfo5 = sSendHead + sendInfo3.ToString() + ">";
                }
                else
                {
                    // Only version 0 gets an extra string-table segment between the send header
                    // and the group lines. Version 1 already starts with its timestamp header.
                    sendInfo5 = sSendHead + ObjectFactory.StringTable.NjHTpf4qSg(11514) + sendInfo3.ToString() + ">";
                }

                Console.WriteLine(ObjectFactory.StringTable.NjHTpf4qSg(11810) + sendInfo5);

                if (BribeRo.StaticVariables.PublicVariables.DownloadDataDBMode)
                {
                    // In DB mode iresult is set to 1 before the send, so success here does not
                    // depend on what SendDataToJXDDevice does. Command code 5 is used for room
                    // data.
                    iresult = 1;
                    SendDataToJXDDevice(e.EquipmentNumber.ToString(), 5, sendInfo5);
                }
                else
                {
                    // The length passed is the byte count under Encoding.Default, not the
                    // character count. For non-ASCII names the two can differ.
                    iresult = UpdateDeviceData(wifiControl, 5, sendInfo5, Encoding.Default.GetByteCount(sendInfo5));
                }
            }

            if (iresult == 1)
            {
                reValue = true;
            }
            else
            {
                reValue = false;
            }

            // This log runs on every path. When DataNum was 0, the logged payload is an empty
            // string.
            LogInfo(typeof(JXDBellBusinessManager), ObjectFactory.StringTable.NjHTpf4qSg(11850) + sendInfo5);

            return reValue;
        }

        /// <summary>
        /// 上传分组信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool UploadGroupInfo(Equipment e)
        {
            bool reValue = false;
            StringBuilder sendInfo3Build = new StringBuilder();

            if (PublicVariables.BellVsrsion == 0)
            {
                // GetTimerType is called again on each loop test and each element read. The result
                // is cast to Group[] each time.
                for (int i = 0; i < ((Group[])GetTimerType(DeviceConfig)).Length; i++)
                {
                    Group dev = ((Group[])GetTimerType(DeviceConfig))[i];

                    string devJsonStr = dev.ID + "," + dev.Name + "\r\n";
                    devJsonStr = WrapTextToLength(e, devJsonStr, 30);

                    sendInfo3Build.Append(devJsonStr);
                }
            }
            else if (PublicVariables.BellVsrsion == 1)
            {
                string sHead = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";

                Group[] groups = (Group[])GetTimerType(DeviceConfig);
                foreach (Group dev in groups)
                {
                    string sGroupName = FormatNameToLength(dev.Name, 15);
                    sendInfo3Build.Append(dev.ID + "," + sGroupName + "\r\n");
                }

                sHead = sHead + ObjectFactory.StringTable.NjHTpf4qSg(11780) + ((Group[])GetTimerType(DeviceConfig)).Count().ToString() + ObjectFactory.StringTable.NjHTpf4qSg(11894);
                sendInfo3Build.Insert(0, sHead);
            }

            // Unlike UploadBellData, there is no check for an empty group list here. With no timer
            // groups, a payload holding only the header, the version text and ">" is still sent.
            string sSendHead = string.Format(ObjectFactory.StringTable.NjHTpf4qSg(10722), GetEquipmentPort(e), e.EquipmentNumber);

            string sendInfo3 = "";
            if (BribeRo.StaticVariables.PublicVariables.BellVsrsion == 1)
            {
                sendInfo3 = sSendHead + sendInfo3Build.ToString() + ">";
            }
            else
            {
                sendInfo3 = sSendHead + ObjectFactory.StringTable.NjHTpf4qSg(11514) + sendInfo3Build.ToString() + ">";
            }

            int iresult3 = 0;
            Console.WriteLine(ObjectFactory.StringTable.NjHTpf4qSg(11916) + sendInfo3);

            if (BribeRo.StaticVariables.PublicVariables.DownloadDataDBMode)
            {
                iresult3 = 1;
                // Command code 3 is used for group data. As with room data, DB mode counts as
                // success whatever the send call does.
                SendDataToJXDDevice(e.EquipmentNumber.ToString(), 3, sendInfo3);
            }
            else
            {
                iresult3 = UpdateDeviceData(wifiControl, 3, sendInfo3, Encoding.Default.GetByteCount(sendInfo3));
            }

            if (iresult3 == 1)
            {
                LogInfo(typeof(JXDBellBusinessManager), ObjectFactory.StringTable.NjHTpf4qSg(11958) + sendInfo3);
                reValue = true;
            }
            else
            {
                LogInfo(typeof(JXDBellBusinessManager), ObjectFactory.StringTable.NjHTpf4qSg(12002) + sendInfo3);
                reValue = false;
            }

            return reValue;
        }
        #endregion

        private void HandleEquipmentEvent(Equipment e)
        {
        }

        private void HandleEquipmentUpdate(Equipment e)
        {
        }

        /// <summary>
        /// 按字节长度补齐字符串
        /// </summary>
        /// <param name="e"></param>
        /// <param name="text"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string WrapTextToLength(Equipment e, string text, int length = 30)
        {
            string sResult = text;
            try
            {
                int iByteCount = Encoding.Default.GetByteCount(sResult);
                // The text is padded with iPadCount copies of the pad string until it reaches
                // length bytes under Encoding.Default. For example, "3,Hall\r\n" is 8 bytes, so 22
                // copies are added when length is 30. Text already at or over length is returned
                // as is, neither padded nor cut.
                int iPadCount = length - iByteCount;

                string sPad = "";
                for (int i = 0; i < iPadCount; i++)
                {
                    sPad = sPad + ObjectFactory.StringTable.NjHTpf4qSg(12046);
                }

                sResult = sResult + sPad;
            }
            catch
            {
            }

            return sResult;
        }

        /// <summary>
        /// 按字节长度截取名称
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        private string FormatNameToLength(string name, int maxLength = 20)
        {
            // The name is trimmed outside the try block, so a null name throws to the caller
            // instead of being caught.
            name = name.Trim();

            string sName = name.Replace(ObjectFactory.StringTable.NjHTpf4qSg(12046), ObjectFactory.StringTable.NjHTpf4qSg(12052));
            sName = sName.Replace(ObjectFactory.StringTable.NjHTpf4qSg(12058), ObjectFactory.StringTable.NjHTpf4qSg(12064));
            sName = sName.Replace(ObjectFactory.StringTable.NjHTpf4qSg(12070), ObjectFactory.StringTable.NjHTpf4qSg(12076));
            sName = sName.Replace(ObjectFactory.StringTable.NjHTpf4qSg(9386), "");
            sName = sName.Replace(ObjectFactory.StringTable.NjHTpf4qSg(9386), "");

            try
            {
                // The length check measures the trimmed name before the replacements, but the text
                // returned is the one with replacements applied.
                if (Encoding.Default.GetByteCount(name) <= maxLength)
                {
                    return sName;
                }

                string sResult = "";
                string sSource = sName;
                for (int i = 0; i < sSource.Length; i++)
                {
                    sResult = sResult + sSource[i].ToString();

                    // Characters are added until the byte count reaches maxLength or more, so the
                    // result can go past maxLength by part of one character. For example, with
                    // maxLength 15 and 2-byte characters, 7 characters give 14 bytes. The 8th
                    // gives 16, which stops the loop and keeps 16 bytes.
                    if (Encoding.Default.GetByteCount(sResult) >= maxLength)
                    {
                        break;
                    }
                }

                sName = sResult;
            }
            catch
            {
            }

            return sName;
        }

        /// <summary>
        /// 生成分组描述数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="groups"></param>
        /// <param name="bFlag"></param>
        /// <returns></returns>
        private string BuildGroupDescription(Equipment e, List<MainGroup> groups, bool bFlag = false)
        {
            string sResult = "";
            try
            {
                StringBuilder sendInfoBuild = new StringBuilder();

                // Version 0 lists every sub group of every main group as a padded "ID,Name" line.
                // The whole list ends with a single ">".
                if (BribeRo.StaticVariables.PublicVariables.BellVsrsion == 0)
                {
                    foreach (MainGroup mainGroup in groups)
                    {
                        foreach (SubGroup subGroup in mainGroup.SubGroups)
                        {
                            string devJsonStr = subGroup.ID + "," + subGroup.Name + "\r\n";
                            devJsonStr = WrapTextToLength(e, devJsonStr, 30);

                            sendInfoBuild.Append(devJsonStr);
                        }
                    }

                    sendInfoBuild.Append(">");
                    sResult += sendInfoBuild.ToString();
                }
                else if (BribeRo.StaticVariables.PublicVariables.BellVsrsion == 1)
                {
                    sResult = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";

                    // In version 1, iIndex holds the running number of sub groups listed before
                    // this main group. iDevCount holds the running total after it, so each main
                    // group line reads "first,last,name".
                    int iDevCount = 0;
                    int iIndex = 0;
                    foreach (MainGroup mainGroup in groups)
                    {
                        // Example: with 3 sub groups in the first main group and 2 in the second,
                        // the lines are "1,3,…" and "4,5,…". A main group with no sub groups gets
                        // a first number one higher than its last, as in "6,5".
                        iDevCount = mainGroup.SubGroups.Count + iIndex;
                        iIndex++;

                        string sGroupName = FormatNameToLength(mainGroup.Name, 15);
                        sendInfoBuild.Append(iIndex.ToString() + "," + iDevCount.ToString() + "," + sGroupName + "\r\n");

                        iIndex = iDevCount;
                    }

                    sendInfoBuild.Append(">");

                    // After the loop, iDevCount holds the total number of sub groups, or 0 when
                    // groups is empty. That total goes into the header, which sits before all the
                    // main group lines.
                    sResult = sResult + ObjectFactory.StringTable.NjHTpf4qSg(11780) + iDevCount.ToString() + ObjectFactory.StringTable.NjHTpf4qSg(12082);

                    // After the main group block and its ">", the sub groups follow as "ID,name"
                    // lines, with names shortened to 15 bytes.
                    foreach (MainGroup mainGroup in groups)
                    {
                        foreach (SubGroup subGroup in mainGroup.SubGroups)
                        {
                            string sSubGroupName = FormatNameToLength(subGroup.Name, 15);
                            sendInfoBuild.Append(subGroup.ID + "," + sSubGroupName + "\r\n");
                        }
                    }

                    sendInfoBuild.Append(">");
                    sResult += sendInfoBuild.ToString();
                }
            }
            catch
            {
            }

            return sResult;
        }
    }
}
