/*
 * Sends a notification to the bell device linked to a room. Each read of Instance reloads settings
 * into static fields. SendMainScreenInfo acts only when those settings select the JXD type and a
 * nonzero count. It then finds the room's clock record, clears content fields on the clock and
 * room records, and sends a delayed fixed payload to the device's v_id.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using QuaviNex.Core;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.BellDeviceMsgManager
{
    /// <summary>
    /// 铃铛设备消息推送管理器
    /// </summary>
    public class BellMessageManager
    {
        //终端最大数
        private static int _MaxClockCount = 0;
        //铃铛设备类型
        private static BellDeviceType _BellDevceType = BellDeviceType.None_Device;
        //单实例管理器
        private static BellMessageManager _Instance = new BellMessageManager();

        /// <summary>
        /// 获取当前管理器的单实例对象
        /// </summary>
        public static BellMessageManager Instance
        {
            get
            {
                // Settings reload on every Instance read, so calls made through Instance see the
                // current configuration.
                LoadBellDeviceSetting();
                return BellMessageManager._Instance;
            }
        }//end Instance

        /// <summary>
        /// 读取铃铛设备配置
        /// </summary>
        private static void LoadBellDeviceSetting()
        {
            //获取设备类型
            string strType = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function);
            // Any value other than "1" returns early and leaves the previously loaded type and
            // count unchanged.
            if (strType != "1")
                return;
            string strDeviceType = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_clock_device_type");
            if (strDeviceType != "1")
                return;
            _BellDevceType = BellDeviceType.JXD_Device;
            string strMaxClock = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_max_clock_count");
            // If parsing fails, TryParse writes 0 into _MaxClockCount, which stops
            // SendMainScreenInfo from sending.
            if (strMaxClock != null)
                int.TryParse(strMaxClock, out _MaxClockCount);
        }//end LoadBellDeviceSetting

        /// <summary>
        /// 向铃铛设备-发送指定房间的信息
        /// </summary>
        /// <param name="room_pk"></param>
        public async void SendMainScreenInfo(int room_pk)
        {
            // Both conditions must hold; with the default count of 0 nothing is sent.
            if (_BellDevceType == BellDeviceType.JXD_Device && _MaxClockCount != 0)
            {
                ///读取设备消息配置
                var clockList = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetClockTreasureModelList();
                if (clockList != null)
                {
                    // Only the first clock record matching the room is used.
                    var itemClock = clockList.FirstOrDefault(p => p.i_room_pk == room_pk);
                    if (itemClock != null)
                    {
                        //是否已经记录了相应的信息
                        try
                        {
                            var roomInfo = (GarviTro.base_room_Info)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(room_pk);
                            if (roomInfo != null)
                            {
                                // The clock's content is cleared only for status 0, while the
                                // room's content is cleared whenever it is non-empty.
                                if (roomInfo.i_status == 0)
                                {
                                    itemClock.v_fast_server_content = null;
                                    GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.UpdateClockTreasure(itemClock);
                                }
                                if (!string.IsNullOrEmpty(roomInfo.v_fast_server_content))
                                {
                                    roomInfo.v_fast_server_content = "";
                                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
                                }
                            }//end if
                        }
                        catch { }
                        // This still runs if the room lookup or updates threw, because the empty
                        // catch swallows the error.
                        await SendTextToClockDevice(itemClock.v_id);
                    }//end if
                }//end if
            }//end if
        }//end SendMainScreenInfo

        /// <summary>
        /// 向延迟至指定终端发送消息
        /// </summary>
        /// <param name="devce_no"></param>
        private async Task SendTextToClockDevice(string devce_no)
        {
            try
            {
                if (DataServerHelper.IServer != null)
                {
                    // Sending waits one second and is skipped entirely when IServer is null;
                    // errors are swallowed.
                    await Task.Delay(1000);
                    // Both callbacks are null, so the outcome of the send is never observed.
                    DataServerHelper.IServer.BeginSendText(devce_no, Encoding.UTF8.GetString(new byte[] { 0, 0 }), null, null);
                }
            }
            catch { }
        }//end SendTextToClockeDevice
    }//end class
}//end namespace
