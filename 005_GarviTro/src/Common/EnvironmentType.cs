/*
 * Four environments with fixed values; LOCAL is 3, after PRO at 2.
 */
namespace GarviTro.Common
{
    /// <summary>
    /// 环境类型
    /// </summary>
    public enum EnvironmentType
    {
        DEV = 0,
        TEST = 1,
        PRO = 2,
        LOCAL = 3
    }
 }
