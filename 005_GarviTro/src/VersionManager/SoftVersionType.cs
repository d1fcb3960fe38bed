namespace GarviTro.VersionManager
{
    public enum SoftVersionType
    {
        /// <summary>
        /// Codes are sparse: 16 to 18 and 20 are unused. No member is 0, so the default value names
        /// no edition.
        /// </summary>
        SoftVersionTypeVipPro = 12,       //高端版
        SoftVersionTypeFootBath = 13,     //足疗软件版本
        SoftVersionTypeBeautySalons = 14, //美容软件版本
        SoftVersionTypeBathCenter = 15,   //洗浴软件版本

        SoftVersionGuestRoom = 19,        //客房版
        SoftVersionBilliards = 21         //棋牌软件版本
        
    }
}
