/*
 * Lists the active tables of one room type. When a client device is connected, it either announces
 * each table through its bound IP sound terminals or switches on each table's lamps.
 * SelectTableInfoList takes the type key from configuration and starts one background thread per
 * table, each running remindTableOfSDThread. That method starts a further thread per sound
 * terminal. Each terminal thread may play a music file, wait and stop it, then push a spoken text,
 * using settings read through SelectCloseIpSoundSet. GetTableInfoList instead looks the type up by
 * the 台球区 code and calls SwitchLight for each linked lamp on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Core;
using GarviTro.Enums;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Models.Model;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 台球灯
    /// 
    /// 台球灯是一组灯具
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        /// 查询台球灯的状态
        /// </summary>
        /// <param name="isConnDevice"></param>
        /// <returns></returns>
        public List<base_room_Info> SelectTableInfoList(bool isConnDevice)
        {
            //查询客户端的设备是否已经连接
            //获取所有的房台信息
            //先查询台球区域的类型编号

            //继续使用包房类型来处理，这样则不会影响相关的逻辑，所以先判断是否能获取到包房的类型，如果能则几继续使用，如果不能再查询台球的类型
            int loungesPk = ConfigTableInfoType().o_lamp_switch.IntOrDefault();

            // The query matches only the type key. Rows that are deleted, disabled or have
            // i_op_type 6 are dropped afterwards in memory.
            var ret = this.GetData<base_room_Info>(m => m.i_czlx_pk == loungesPk).Where(e =>
            {
                return e.i_delete == 0 && e.i_disable == 0 && e.i_op_type != 6;
            }).ToList();

            //如果连接了客户端
            if (isConnDevice)
            {
                foreach (base_room_Info item in ret)
                {
                    // Since C# 5 the loop variable is fresh on each iteration, so each thread gets
                    // its own table. The threads are not awaited, so the list is returned before
                    // any announcement is sent.
                    new Thread(new ThreadStart(() => remindTableOfSDThread(item))).Start();
                }
            }

            return ret;
        }

        /// <summary>
        /// 天翔音响
        /// </summary>
        /// <param name="e"></param>
        public static void remindTableOfSDThread(object e)
        {
            try
            {
                // An argument that is not a room makes the cast throw, and the outer catch
                // swallows it, so nothing is announced.
                base_room_Info item = (base_room_Info)e;

                //绑定在该房台的客户端
                List<base_ip_sound_device> ipSoundDevices = DataServerHelper.IServer.GetData<base_ip_sound_device>(d =>
                d.v_room_no == item.v_no || d.v_callout_no == item.v_no).ToList();

                // A terminal matches when either its room number or its call-out number equals the
                // table number. The settings are read again for every matched terminal, and no
                // match starts no threads.
                foreach (base_ip_sound_device sound in ipSoundDevices)
                {
                    //关台音乐
                    IpSoundRemindModel remindModel = new TableInfoManager().SelectCloseIpSoundSet();

                    // For terminal A1 at table 05, the spoken text is "A1。台号：05。".
                    string content = sound.v_terminal_name + "。台号：" + item.v_no + "。";

                    // Each terminal gets its own thread, so the sleep below does not delay the
                    // others. Exceptions thrown here are swallowed inside the thread and never
                    // reach the outer catch.
                    new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            AudioDeviceTask task = new AudioDeviceTask();
                            task.DeviceName = sound.v_terminal_name;
                            task.DevicePwd = sound.v_terminal_pwd;
                            task.DeviceCallNo = sound.v_callout_no;
                            // The text is spoken at volume 1 when no music file is played and the
                            // settings give no volume.
                            task.DeviceVolume = 1;

                            if (remindModel.i_ip_sound_music_tips != null)
                            {
                                // Tips values that match no case, such as 基础01 from
                                // SelectCloseIpSoundSet, keep the 6200 ms default.
                                int sleepTime = 6200;
                                switch (remindModel.i_ip_sound_music_tips)
                                {
                                    case "MUSIC_TIPS_PLACEHOLDER_1":
                                        sleepTime = 6200;
                                        break;
                                    case "MUSIC_TIPS_PLACEHOLDER_2":
                                        sleepTime = 1700;
                                        break;
                                    case "MUSIC_TIPS_PLACEHOLDER_3":
                                        sleepTime = 4200;
                                        break;
                                }

                                //推送数据.
                                task.PlayType = EPlayType.AuidoMp3File;
                                task.TaskState = ETaskState.Start;
                                task.PlayContent = remindModel.i_ip_sound_music_tips;
                                task.DeviceVolume = 10;
                                DataServerHelper.IServer.SendAudioDeviceData(task);
                                // The file plays for that long before the same task object is sent
                                // again with the Stop state.
                                Thread.Sleep(sleepTime);

                                task.TaskState = ETaskState.Stop;
                                DataServerHelper.IServer.SendAudioDeviceData(task);
                            }

                            if (!string.IsNullOrEmpty(remindModel.i_ip_sound_volume))
                            {
                                // A converted value of 0 becomes 1, so "0" gives 1 and "8" gives
                                // 8. When the setting is empty, the text keeps volume 10 after a
                                // music file was played, or 1 otherwise.
                                task.DeviceVolume = remindModel.i_ip_sound_volume.ConvertStringToInt() == 0 ? 1 : remindModel.i_ip_sound_volume.ConvertStringToInt();
                            }

                            task.PlayType = EPlayType.AuidoText;
                            task.TaskState = ETaskState.Start;
                            if (!string.IsNullOrEmpty(content))
                            {
                                task.PlayContent = content;
                            }
                            //推送数据.
                            DataServerHelper.IServer.SendAudioDeviceData(task);
                        }
                        catch (Exception)
                        {
                        }
                    })).Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取用户设置的關台提醒
        /// </summary>
        /// <returns></returns>
        public IpSoundRemindModel SelectCloseIpSoundSet()
        {
            // With no settings row, none of the model's fields are assigned here, and it is
            // returned as constructed.
            IpSoundRemindModel m = new IpSoundRemindModel();


            // Only the first settings row is used, and any further rows are ignored.
            base_ip_sound_set sd = this.GetData<base_ip_sound_set>().FirstOrDefault();
            if (sd != null)
            {
                m.i_ip_sound_music_set = sd.i_ip_sound_music_set.IntOrDefault();
                m.i_ip_sound_volume = Convert.ToString(sd.i_ip_sound_volume);

                // Set 0 picks the built-in 基础01 file and set 1 picks the user's own file. Any
                // other value leaves the tips unassigned.
                switch (m.i_ip_sound_music_set)
                {
                    case 0:
                        m.i_ip_sound_music_tips = "基础01";
                        break;
                    case 1:
                        m.i_ip_sound_music_tips = sd.v_ip_sound_music_tips;
                        break;
                }
            }

            return m;
        }

        /// <summary>
        /// 查询台球灯的状态
        /// </summary>
        /// <param name="isConnDevice"></param>
        /// <returns></returns>
        public List<base_room_Info> GetTableInfoList(bool isConnDevice)
        {
            //查询客户端的设备是否已经连接
            //获取所有的包房信息
            //先查询台球区域的类型编号
            var loungesPk = this.GetData<base_room_info_type>(e => e.v_no == RoomTypeEnum.台球区).Select(e => e.pk).FirstOrDefault();

            // If no room type has the 台球区 code, FirstOrDefault yields the key type's default, and
            // tables with that key are returned.
            var ret = this.GetData<base_room_Info>(m => m.i_czlx_pk == loungesPk).Where(e =>
            {
                return e.i_delete == 0 && e.i_disable == 0 && e.i_op_type != 6;
            }).ToList();

            //默认情况下，台球的灯都是处于关闭状态的

            if (isConnDevice)
            {
                //根据台球的编号查询台球的灯关联配置表
                foreach (var room in ret)
                {
                    // A lamp is linked when its device number equals the table's lamp facility
                    // number. A table with no matching device switches nothing.
                    var lights = DataServerHelper.IServer.GetData<base_device_info>(w => w.v_no == room.v_lamp_facility_no);
                    foreach (base_device_info base_device_info in lights)
                    {
                        //发送请求给收银机，收银机的开灯接口 处理。
                        SwitchLight(base_device_info.v_no, "开灯");
                    }
                }
            }

            // SwitchLight runs on this thread, so the list is returned only after every lamp
            // request has been made.
            return ret;
        }

    }
}
