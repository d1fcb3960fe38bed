using System.Collections.Generic;
using BribeRo.DelegateModel;

namespace BribeRo.StaticVariables
{
    /// <summary>
    /// Process-wide settings held in static fields; every form and thread reads and writes the same
    /// values, so a change made in one place is seen everywhere.
    /// </summary>
    public class PublicVariables
    {
        #region 传呼机协议及Web相关变量
        /// <summary>
        /// 传呼机通讯端口
        /// </summary>
        public static uint BellPort = 6000;

        /// <summary>
        /// Wifi传呼机硬件版本号（<=0：盒机，只有铃声，无语音；1：绿色，优化铃声；2：蓝色，MP3）
        /// </summary>
        public static int BellVsrsion = -1;

        /// <summary>
        /// 传呼机厂商
        /// </summary>
        public static ZENRARENBellDeviceManufacturerEnum ZENRARENBellDeviceManufacturer = ZENRARENBellDeviceManufacturerEnum.ZENRARENBellDevice_MelbeTo;

        /// <summary>
        /// The two flags start in the idle state, not downloading and complete, so checks made
        /// before any sync has run do not block other operations.
        /// </summary>
        public static bool IsDownloadIngData = false;
        public static bool HasDownloadCompleted = true;

        /// <summary>
        /// 客人手牌
        /// </summary>
        public static bool HasGuestHandCard = false;

        /// <summary>
        /// 传呼机类型,Ture-盒机，False-腕表
        /// </summary>
        public static bool SelectBellType = false;

        /// <summary>
        /// 写卡器类型
        /// </summary>
        public static bool SelectServerItem = false;

        /// <summary>
        /// 传呼机是否具有灯带
        /// </summary>
        public static bool BellHasLightStrip = false;

        /// <summary>
        /// 传呼机灯带颜色设置
        /// </summary>
        public static string BellLightStripOnColor = "BellList_LightStrip_On";
        /// <summary>
        /// The on, off and clear settings hold resource key names rather than colour values;
        /// clearing after a call uses the same key as off.
        /// </summary>
        public static string BellLightStripOffColor = "BellList_LightStrip_Off";
        /// <summary>
        /// 传呼机灯带呼叫时的控制设置——亮、灭
        /// </summary>
        public static string BellLightStripClearColor = "BellList_LightStrip_Off";

        /// <summary>  
        /// 传呼机灯带 *控制器*   
        /// </summary> 
        public static string BellRoomController = "";

        /// <summary>
        /// Starts empty and shared by all callers; lookups for a key not yet added throw with the
        /// indexer.
        /// </summary>
        public static Dictionary<string, string> JXDBellDeviceSound_Dic = new Dictionary<string, string>();

        #endregion

        #region 同步数据判断

        /// <summary>
        /// 智控端具有更新操作时，在满足时间后，条件允许的情况下自动同步数据。
        /// </summary>
        public static bool SendMsgDBMode = true;

        /// <summary>
        /// DownloadDataDBMode： False:智盒终端下载数据时 允许进行其他智盒操作； True:智盒终端下载数据时 不允许进行其他智盒操作
        /// </summary>
        public static bool DownloadDataDBMode = false;
        #endregion

        #region 捷信达消息

        /// <summary>
        /// 场区提醒语：文本中含有此语时，只把此语发给捷信达设备
        /// </summary>
        public static string ChangQuRemindWord = "请到场区";

        /// <summary>
        /// 加客人卡提醒语：文本中含有此语时，只把此语发给捷信达设备
        /// </summary>
        public static string AddGuestCardRemindWord = "请加客人卡";

        /// <summary>
        /// 捷信达设备语音消息的类型码（帧头"&lt;$B端口.设备.6013.类型码&gt;"的最后一段）
        /// </summary>
        public static string SelvoDorVoiceCode = "6000";
        #endregion
    }
}
