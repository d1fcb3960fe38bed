/*
 * Holds the sound reminder settings for one IP sound device as public fields. The constructor
 * empties the three content strings and creates a fresh device object, leaving the volume and tip
 * strings null.
 */
using GarviTro;

namespace ElmeVia.Models.Model
{
    public class IpSoundRemindModel
    {
        public string v_ip_sound_music_tips; //进出提示的音乐文件
        public string v_ip_sound_sjds_content; //时间到时播放的音乐内容
        public string v_ip_sound_yebz_content; //余额播放内容

        public string i_ip_sound_volume;   //音乐音量
        public bool isTimeTips;  //需要定时提醒
        public decimal surplusOffset;  //余额不足的分镜提示范围
        public string i_ip_sound_music_tips;   //播放音乐提示
        public base_ip_sound_device ipDeviceModel;

        public IpSoundRemindModel()
        {
            v_ip_sound_music_tips = "";
            v_ip_sound_sjds_content = "";
            v_ip_sound_yebz_content = "";
            ipDeviceModel = new base_ip_sound_device();
        }
    }
}
