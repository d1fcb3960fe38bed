/*
 * Controls sound output in two ways: per-application session volume and mute through NAudio's Core
 * Audio wrappers on the default playback device, and system volume through synthetic key presses
 * sent with keybd_event. The session methods enumerate sessions afresh on every call, and
 * SetSystemSoundMute is just SetApplicationsvolume aimed at one display name. The key methods hold
 * no state and depend only on how many presses are requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NAudio.CoreAudioApi;
using QuaviNex.Log;

namespace VeltaVia.Modules.SoundManager
{
    public class WindowsSoundAPI
    {
        [DllImport("user32.dll",CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]//引用api函数需要引用的命名空间(该api存在于windows user32.dll中)。NamespaceC#.Runtime.InteropServices;  
        private static extern void keybd_event(byte bvk,byte bScan,uint dwFlags,uint dwExtraInfo);
        //获取虚拟键的按键码api需要引用命名空间 NamespaceC#.Runtime.InteropServices  

        [DllImport("user32")]////存在于user32.dll中，需要用System.Runtime.InteropServices这个命名空间。
        private static extern byte MapVirtualKey(uint nVirtKey, uint nMapType);
        
        //遍历所有应用程序
         [MethodImpl(MethodImplOptions.NoInlining)]
        public  static List<AudioSessionControl> GetAudioApplications()
        {
            List<AudioSessionControl> audioSessionControls = new List<AudioSessionControl>();
            try
            {
                // Only sessions on the default render endpoint for the multimedia role are listed.
                // On any exception the list gathered so far, possibly empty, is returned.
                MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
                MMDevice device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                AudioSessionManager sessionManager = device.AudioSessionManager;
                int sessionCount = sessionManager.Sessions.Count;
                for (int i = 0; i < sessionCount; i++)
                {
                    var asc = sessionManager.Sessions[i];
                    audioSessionControls.Add(sessionManager.Sessions[i]);
                }
            }
            catch (Exception ex)
            {
            }
            return audioSessionControls;
        }
        //设置指定一个或多个程序的音量
         [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetApplicationsvolume(string[] ContainsName, float Volume = 1f, bool Mute = false)
        {
            try
            {
                // Each name triggers a full re-enumeration, and only the first session whose
                // display name contains that name is changed; further matches are left alone. An
                // exception stops the remaining names and is logged.
                foreach (var name in ContainsName)
                {
                    var app = GetAudioApplications().Where(u => u.DisplayName.Contains(name)).FirstOrDefault();
                    if (app != null)
                    {
                        app.SimpleAudioVolume.Volume = Volume;
                        app.SimpleAudioVolume.Mute = Mute;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(WindowsSoundAPI), "设置音量异常:" + ex.Message);
            }
            // The result is false on every path, so it cannot signal success.
            return false;
        }

        //设置WIN系统的声音(原理调节音量表合成器)
         [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSystemSoundMute(bool Mute)
        {
            try
            {
                // Muting or unmuting also sets that session's volume to 1, full scale.
                SetApplicationsvolume(new string[] { "合成器" }, 1f, Mute);
            }
            catch (Exception ex)
            {
            }
        }

         [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VolumeUp(int upTimes)
        {
            // Each iteration sends one press and one release (flag 2 is the key-up flag of
            // keybd_event), with the scan code taken from MapVirtualKey; a count of zero or less
            // sends nothing.
            for (int i = 0; i < upTimes; i++)
            {
                //模拟按下(up)抬起(down)音量 + 键
                keybd_event(175,
                     MapVirtualKey(175, 0),
                     1,
                     0);
                keybd_event(175,
                     MapVirtualKey(175, 0),
                     2 | 1,
                     0);
            }
        }

         [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VolumeDown(int downTimes)
        {
            for (int i = 0; i < downTimes; i++)
            {
                //模拟按下(dn)抬起(up)音量 - 键
                keybd_event(174,
                     MapVirtualKey(174, 0),
                     1,
                     0);
                keybd_event(174,
                     MapVirtualKey(174, 0),
                     2 | 1,
                     0);
            }
        }
         [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Mute()
        {
            // A single press and release of the mute key, built the same way as the volume keys.
            keybd_event(173,
                     MapVirtualKey(173, 0),
                     1,
                     0);
            keybd_event(173,
                     MapVirtualKey(173, 0),
                     2 | 1,
                     0);
        }
    }
}
