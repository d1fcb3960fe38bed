using System;
using System.ComponentModel;
using System.Reflection;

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
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
