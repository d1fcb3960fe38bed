using System;
using System.ComponentModel;
using System.Linq;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 枚举说明文字
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 按枚举值的顺序取每项的说明文字（没有说明时取名称），供下拉框列出
        /// </summary>
        public static string[] GetRemarkArray<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<object>().Select(v =>
            {
                var field = typeof(T).GetField(v.ToString());
                var attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                return attr != null ? attr.Description : v.ToString();
            }).ToArray();
        }
    }

    /// <summary>
    /// 钱柜、客显端口
    /// </summary>
    public enum EnumCashboxPort
    {
        COM1, COM2, COM3, COM4, COM5, COM6, COM7, COM8, COM9, COM10
    }

    /// <summary>
    /// 称重小数位
    /// </summary>
    public enum EnumDecimalShiftType
    {
        [Description("0")] Zero,
        [Description("1")] One,
        [Description("2")] Two,
        [Description("3")] Three
    }

    /// <summary>
    /// 电子秤型号
    /// </summary>
    public enum EnumLocalWeighingMachineModelType
    {
        [Description("通用")] General
    }

    /// <summary>
    /// 电子秤端口
    /// </summary>
    public enum EnumWeighingPortType
    {
        COM1, COM2, COM3, COM4, COM5, COM6, COM7, COM8, COM9, COM10
    }

    /// <summary>
    /// 电子秤波特率
    /// </summary>
    public enum EnumWeighingMachineBaudRateType
    {
        [Description("1200")] B1200,
        [Description("2400")] B2400,
        [Description("4800")] B4800,
        [Description("9600")] B9600,
        [Description("19200")] B19200,
        [Description("38400")] B38400,
        [Description("57600")] B57600,
        [Description("115200")] B115200
    }

    /// <summary>
    /// 电子秤数据位
    /// </summary>
    public enum EnumWeighingMachineDataBitsType
    {
        [Description("5")] D5,
        [Description("6")] D6,
        [Description("7")] D7,
        [Description("8")] D8
    }

    /// <summary>
    /// 电子秤停止位
    /// </summary>
    public enum EnumWeighingMachineStopBitsType
    {
        One, OnePointFive, Two
    }

    /// <summary>
    /// 电子秤校验位
    /// </summary>
    public enum EnumWeighingMachineCheckBitsType
    {
        None, Odd, Even, Mark, Space
    }

    /// <summary>
    /// 电子秤缓存
    /// </summary>
    public enum EnumWeighingMachineCacheType
    {
        [Description("否")] No,
        [Description("是")] Yes
    }
}
