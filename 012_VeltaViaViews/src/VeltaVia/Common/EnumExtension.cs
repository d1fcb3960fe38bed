using System;

namespace VeltaVia
{
    /// <summary>
    /// 枚举扩展：取枚举值的描述
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// 枚举值的 Description 特性文字；没有特性时为枚举名
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            return Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr(value);
        }
    }
}
