/*
 * Defines the one supported gate controller type, with a display description, and the gate's three
 * states; no logic.
 */
using System;
using System.ComponentModel;

namespace IxdaVio.Enum
{
    /// <summary>
    /// 支持设备类型枚举
    /// </summary>
    public enum SmartAccessGateType
    {
        [Description("微耕云控制器")]
        WieGand,
    }
    /// <summary>
    /// 智能门禁状态枚举
    /// </summary>
    public enum SmartAccessGateState
    {
        /// <summary>
        /// With no explicit values, these members are numbered 0, 1 and 2 in the order they are
        /// declared.
        /// </summary>
        AllaysOpen,
        AllaysClose,
        Normal,
    }
}
