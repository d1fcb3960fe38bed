using System.Windows;
using System.Windows.Controls;


using System.Data.Entity;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// None is 0, so an unset value is None. The others take 1 to 4 by position, so reordering
    /// changes any saved numbers.
    /// </summary>
    public enum EditColorType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        None = 0,
        /// <summary>
        /// 标记为空台规则的房间或区域
        /// </summary>
        EmptyColor,
        /// <summary>
        /// 标记为在线规则的房间或区域
        /// </summary>
        UserColor,
        /// <summary>
        /// 标记为维护规则的房间或区域
        /// </summary>
        MaintainColor,
        /// <summary>
        /// 标记为锁定规则的房间或区域
        /// </summary>
        LockColor,
    }
}
