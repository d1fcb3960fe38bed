/*
 * Reads which announcement device is configured and sends broadcast text and device-status queries
 * to it through the OerkSDK UDP client. InitAudioDeviceService must run first: it reads the
 * resource setting once into the shared static currentAudioDevice. For FoshanOerk, it also opens
 * the UDP client against a host taken from resources. The other three methods branch on that
 * static field. For any other device value, sending does nothing, GetDeviceState returns false and
 * GetAllDeviceState returns an empty dictionary.
 */
using System.Collections.Generic;
using System.Text;
using ElmeVia.Modules.AudioDevicesManager.SDK;

namespace ElmeVia.Modules.AudioDevicesManager
{
    /// <summary>
    /// 声音设备管理类
    /// </summary>
    public class AudioDevicesManagement
    {
        // 当前声音设备
        public static EAudioDevices currentAudioDevice = 0;
        /// <summary>
        /// 初始化语化服务器
        /// </summary>
        public static void InitAudioDeviceService()
        {
            // 音频设备配置
            string deviceConfig = McbResources.GetString(9648);
            // 音频设备状态
            int deviceState = (int)EAudioDevices.FoshanOerk;
            // If the setting is not a number, TryParse sets deviceState to 0, which is FoshanOerk
            // (UDP broadcast).
            int.TryParse(deviceConfig, out deviceState);
            // The cast does no range check, so any parsed integer is stored; a value matching no
            // handled member makes the later methods fall through with their defaults.
            currentAudioDevice = (EAudioDevices)deviceState;
            if (currentAudioDevice == EAudioDevices.FoshanOerk)
            {
                // 语音服务器地址
                string host = McbResources.GetString(78346);
                // The resource host is used only for this first open; later calls always send to
                // the serverHost their caller passes, with the same fixed value 16505.
                OerkSDK.InitServerUDP(host, 16505);
            }
        }
        /// <summary>
        /// 发送播报的文本
        /// </summary>
        /// <param name="sendContent"></param>
        public static void SendAudioDataDevices(string serverHost, string sendContent)
        {
            // UDP播报
            if (currentAudioDevice == EAudioDevices.FoshanOerk)
            {
                // The client is opened here, on first use, when no socket exists yet, using the
                // caller's host.
                if (OerkSDK.LocalSocket == null)
                {
                    OerkSDK.InitServerUDP(serverHost, 16505);
                }
                OerkSDK.SendTxtData(serverHost, sendContent);
            }
        }
        /// <summary>
        /// 获取设备状态
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="sendContent"></param>
        /// <returns></returns>
        public static bool GetDeviceState(string serverHost, string deviceName, string sendContent)
        {
            // Stays false unless the device is FoshanOerk and the SDK reports a state.
            bool getState = false;
            // 设备状态
            EAudioDevices audioDevice = currentAudioDevice;
            // Only FoshanOerk is handled; every other value skips the switch.
            switch (audioDevice)
            {
                case EAudioDevices.FoshanOerk:
                    {
                          if (OerkSDK.LocalSocket == null)
                          {
                              OerkSDK.InitServerUDP(serverHost, 16505);
                          }
                          getState = OerkSDK.GetDeviceState(serverHost, deviceName, sendContent);
                          break;
                    }
            }
            return getState;            
        }
        /// <summary>
        /// 获取所有的设备状态
        /// </summary>
        /// <param name="serverHost"></param>
        /// <param name="sendContents"></param>
        /// <returns></returns>
        public static Dictionary<string, bool> GetAllDeviceState(string serverHost, List<string> sendContents)
        {
            // Returned as is, empty, when the current device is not FoshanOerk.
            Dictionary<string, bool> deviceStates = new Dictionary<string, bool>();
            // 设备状态
            EAudioDevices audioDevice = currentAudioDevice;
            switch (audioDevice)
            {
                case EAudioDevices.FoshanOerk:
                    {
                        if (OerkSDK.LocalSocket == null)
                        {
                            OerkSDK.InitServerUDP(serverHost, 16505);
                        }
                        // The SDK's dictionary replaces the empty one, so callers receive whatever
                        // that call returns.
                        deviceStates = OerkSDK.GetAllDeviceState(serverHost, sendContents);
                        break;
                    }
            }
            return deviceStates;
        }
    }
}
