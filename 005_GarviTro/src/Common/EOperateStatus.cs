/*
 * Three operation stages: Normal is 0, Starting 1 and Completed 2.
 */
namespace GarviTro.Common
{
    public enum EOperateStatus
    {
        Normal,
        Starting,
        Completed
    }
}
