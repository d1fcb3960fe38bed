using System;

namespace ObleTra.Common
{
    /// <summary>
    /// 值转换：空值或转换不了时取给出的默认值
    /// </summary>
    public static class ConvertExtensions
    {
        public static T ConvertTo<T>(this object value, T defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
