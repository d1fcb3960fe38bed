/*
 * Holds the command bytes, device kinds, gender codes and port numbers shared by the shoe cabinet
 * lock SDK code.
 */
namespace VeltaVia.Modules.ShoeCabinetLock.FandunSDK
{
    public static class Constants
    {
        #region 刷卡盒

        public const byte CMD_OPEN_SINGLE = 0x06; //打开单个刷卡盒  
        public const byte CMD_OPEN_ALL = 0x07; //打开全部刷卡盒  

        public const byte CMD_EVENT_REPORT = 0x80; //事件上传回调函数  

        /// <summary>
        /// Device kinds start at 0 while gender codes start at 1, so the two sets overlap in value
        /// and can't be swapped for each other.
        /// </summary>
        public const byte DEVICE_READER = 0; //刷卡盒  
        public const byte DEVICE_SCANNER = 1; //扫描盒  

        #endregion

        #region 性别

        public const byte GENDER_MALE = 1; //男  
        public const byte GENDER_FEMALE = 2; //女  
        public const byte GENDER_ANAY = 3; //不限  

        #endregion

        public const int LOCAL_PORT = 18031;  
        public const int REMOTE_PORT = 8031;
    }
}
