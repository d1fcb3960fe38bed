/*
 * Names ten kinds of bell device download data, each given a fixed value from 0 to 9.
 */
namespace GarviTro.BLL.JXDBellDeviceManagement
{
    public enum DownloadDateType
    {
        报钟器流程数据=0,
        服务项目数据=1,
        服务类型数据=2,
        技师类型数据=3,
        商品数据=4,
        房间类型数据=5,
        小项目数据=6,
        本机设置数据=7,
        功能定制数据=8,
        术语定制数据 = 9
    }

}
