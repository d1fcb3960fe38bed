using System.Linq;
using GarviTro;

namespace ObleTra.Common
{
    /// <summary>
    /// 参数键分类：每张参数表持有哪些参数键（由本地参数表读出）
    /// Which parameter table a key belongs to, read from the shop's own parameter tables when first
    /// used: a key the cloud names that no local table holds belongs to none of them.
    /// </summary>
    public static class ParameterSetting
    {
        /// <summary>系统基础参数 (sys_basic_parameter)</summary>
        public static readonly string[] m_strSysBasicParameter;
        /// <summary>前台参数 (business_parameter_setting)</summary>
        public static readonly string[] m_strSysFrontParameter;
        /// <summary>报钟器参数 (base_bzq_parameter_setting)</summary>
        public static readonly string[] m_strBzqParameter;
        /// <summary>设备基础参数，所有机器共用 (base_basic_device_parameter, v_mac ALL)</summary>
        public static readonly string[] m_strBaseBasicParameter;
        /// <summary>按机器的设备参数 (base_basic_device_parameter, 一台机器一行)</summary>
        public static readonly string[] m_strMacParameter;
        /// <summary>会员基础参数 (mem_basic_parameter)</summary>
        public static readonly string[] m_strMemBasicParameter;

        static ParameterSetting()
        {
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                m_strSysBasicParameter = ent.sys_basic_parameter.Select(c => c.v_key).Distinct().ToArray();
                m_strSysFrontParameter = ent.business_parameter_setting.Select(c => c.v_key).Distinct().ToArray();
                m_strBzqParameter = ent.base_bzq_parameter_setting.Select(c => c.v_key).Distinct().ToArray();
                m_strBaseBasicParameter = ent.base_basic_device_parameter.Where(c => c.v_mac == null || c.v_mac == "" || c.v_mac == "ALL").Select(c => c.v_key).Distinct().ToArray();
                m_strMacParameter = ent.base_basic_device_parameter.Where(c => c.v_mac != null && c.v_mac != "" && c.v_mac != "ALL").Select(c => c.v_key).Distinct().ToArray();
                m_strMemBasicParameter = ent.mem_basic_parameter.Select(c => c.v_key).Distinct().ToArray();
            }
        }
    }
}
