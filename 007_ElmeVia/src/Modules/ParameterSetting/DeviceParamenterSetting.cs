using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 设备参数设置：灯控、声控电器、远程对讲、人脸设备、闸机、售货机、智能柜锁等参数的键，
    /// 值存放在设备参数表（DeviceParamenterSettingManager）中，读过的值缓存在内存里。
    /// </summary>
    public class DeviceParamenterSetting
    {
        #region 变量

        /// <summary>
        /// 设备参数缓存
        /// </summary>
        private static Dictionary<string, string> m_DeviceParameterDic = null;

        /// <summary>
        /// 对讲语音内容中的占位符：参数（超时、次数等数字）
        /// </summary>
        public static string v_ip_sound_csbz_replace_param = "{参数}";

        /// <summary>
        /// 对讲语音“时间到点”内容中的占位符：时间
        /// </summary>
        public static string v_ip_sound_sjds_replace_param = "{时间}";

        /// <summary>
        /// 对讲语音“余额不足”内容中的占位符：余额
        /// </summary>
        public static string v_ip_sound_yebz_replace_param = "{余额}";

        /// <summary>
        /// 灯控串口号
        /// </summary>
        public static string[] m_strLampPortArray = new string[] { "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9", "COM10" };

        /// <summary>
        /// 灯控波特率
        /// </summary>
        public static string[] m_strLampBaudRateArray = new string[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" };

        /// <summary>
        /// 灯控数据位
        /// </summary>
        public static string[] m_strLampDataBitsArray = new string[] { "5", "6", "7", "8" };

        /// <summary>
        /// 灯控停止位（System.IO.Ports.StopBits 的名称）
        /// </summary>
        public static string[] m_strLampStopBitsArray = new string[] { "One", "OnePointFive", "Two" };

        /// <summary>
        /// 灯控校验位（System.IO.Ports.Parity 的名称）
        /// </summary>
        public static string[] m_strLampCheckBitsArray = new string[] { "None", "Odd", "Even", "Mark", "Space" };

        #endregion

        #region 参数键（键名即字段名）

        public static string fourGControl = "fourGControl";
        public static string i_Close_Clear_Lock_View = "i_Close_Clear_Lock_View";
        public static string i_Enable_Lock_Cabinet = "i_Enable_Lock_Cabinet";
        public static string i_Enable_Online_Lock_Cabinet = "i_Enable_Online_Lock_Cabinet";
        public static string i_Lock_Batch_Send = "i_Lock_Batch_Send";
        public static string i_Lock_Cabinet_Enable_Time = "i_Lock_Cabinet_Enable_Time";
        public static string i_Lock_Cabinet_Manufacturer = "i_Lock_Cabinet_Manufacturer";
        public static string i_Lock_Cabinet_Name = "i_Lock_Cabinet_Name";
        public static string i_Online_Lock_Cabinet_Manufacturer = "i_Online_Lock_Cabinet_Manufacturer";
        public static string i_auto_check_mem_face = "i_auto_check_mem_face";
        public static string i_enable_electric_control = "i_enable_electric_control";
        public static string i_enable_face_device = "i_enable_face_device";
        public static string i_enable_ip_sound = "i_enable_ip_sound";
        public static string i_enable_lamp_control = "i_enable_lamp_control";
        public static string i_enable_passage_gate = "i_enable_passage_gate";
        public static string i_enable_qrcode_passage_gate = "i_enable_qrcode_passage_gate";
        public static string i_enable_vending_machine = "i_enable_vending_machine";
        public static string i_enable_voice_control = "i_enable_voice_control";
        public static string i_enable_voice_electric_control = "i_enable_voice_electric_control";
        public static string i_host_lamp_control = "i_host_lamp_control";
        public static string i_ip_sound_device = "i_ip_sound_device";
        public static string i_lamp_baud_rate = "i_lamp_baud_rate";
        public static string i_lamp_check_bits = "i_lamp_check_bits";
        public static string i_lamp_com_port = "i_lamp_com_port";
        public static string i_lamp_control_manufacturer = "i_lamp_control_manufacturer";
        public static string i_lamp_data_bits = "i_lamp_data_bits";
        public static string i_lamp_model = "i_lamp_model";
        public static string i_lamp_stop_bits = "i_lamp_stop_bits";
        public static string i_open_door_once = "i_open_door_once";
        public static string i_over_money_tips_index = "i_over_money_tips_index";
        public static string i_over_time_tips_index = "i_over_time_tips_index";
        public static string i_passage_gate_manufacturer = "i_passage_gate_manufacturer";
        public static string i_print_hand_order = "i_print_hand_order";
        public static string i_print_qrcode_merge = "i_print_qrcode_merge";
        public static string i_print_qrcode_passage_gate = "i_print_qrcode_passage_gate";
        public static string i_vending_face_device = "i_vending_face_device";
        public static string i_vending_machine_manufacturer = "i_vending_machine_manufacturer";
        public static string s_Lock_Print_PwdData = "s_Lock_Print_PwdData";
        public static string s_Lock_Print_QRData = "s_Lock_Print_QRData";
        public static string s_Lock_Reader_Port = "s_Lock_Reader_Port";
        public static string s_face_device_name = "s_face_device_name";
        public static string s_ip_sound_device_name = "s_ip_sound_device_name";
        public static string s_lamp_control_name = "s_lamp_control_name";
        public static string s_passage_gate_name = "s_passage_gate_name";
        public static string s_vending_machine_manufacturer_name = "s_vending_machine_manufacturer_name";
        public static string v_equipment_address = "v_equipment_address";
        public static string v_equipment_port = "v_equipment_port";
        public static string v_ip_sound_music_tips = "v_ip_sound_music_tips";
        public static string v_ip_sound_sjds_content = "v_ip_sound_sjds_content";
        public static string v_ip_sound_yebz_content = "v_ip_sound_yebz_content";

        /// <summary>
        /// 全部参数键
        /// </summary>
        private static string[] AllKeys
        {
            get
            {
                return new string[]
                {
            fourGControl,
            i_Close_Clear_Lock_View,
            i_Enable_Lock_Cabinet,
            i_Enable_Online_Lock_Cabinet,
            i_Lock_Batch_Send,
            i_Lock_Cabinet_Enable_Time,
            i_Lock_Cabinet_Manufacturer,
            i_Lock_Cabinet_Name,
            i_Online_Lock_Cabinet_Manufacturer,
            i_auto_check_mem_face,
            i_enable_electric_control,
            i_enable_face_device,
            i_enable_ip_sound,
            i_enable_lamp_control,
            i_enable_passage_gate,
            i_enable_qrcode_passage_gate,
            i_enable_vending_machine,
            i_enable_voice_control,
            i_enable_voice_electric_control,
            i_host_lamp_control,
            i_ip_sound_device,
            i_lamp_baud_rate,
            i_lamp_check_bits,
            i_lamp_com_port,
            i_lamp_control_manufacturer,
            i_lamp_data_bits,
            i_lamp_model,
            i_lamp_stop_bits,
            i_open_door_once,
            i_over_money_tips_index,
            i_over_time_tips_index,
            i_passage_gate_manufacturer,
            i_print_hand_order,
            i_print_qrcode_merge,
            i_print_qrcode_passage_gate,
            i_vending_face_device,
            i_vending_machine_manufacturer,
            s_Lock_Print_PwdData,
            s_Lock_Print_QRData,
            s_Lock_Reader_Port,
            s_face_device_name,
            s_ip_sound_device_name,
            s_lamp_control_name,
            s_passage_gate_name,
            s_vending_machine_manufacturer_name,
            v_equipment_address,
            v_equipment_port,
            v_ip_sound_music_tips,
            v_ip_sound_sjds_content,
            v_ip_sound_yebz_content
                };
            }
        }

        #endregion

        #region 读取与保存

        /// <summary>
        /// 获取某设备参数；缓存中没有时从数据库读取，不存在时返回null
        /// </summary>
        public static string GetSystemParameterSettingForKey(string strKey)
        {
            if (m_DeviceParameterDic == null)
            {
                ReadSetting();
            }
            string strValue;
            if (m_DeviceParameterDic.TryGetValue(strKey, out strValue))
            {
                return strValue;
            }
            strValue = DeviceParamenterSettingManager.Instance.GetJccsValueByKey(strKey);
            m_DeviceParameterDic[strKey] = strValue;
            return strValue;
        }

        /// <summary>
        /// 保存某设备参数，成功后更新缓存
        /// </summary>
        public static bool SetSystemParameterSettingForKey(string strKey, string strValue)
        {
            bool result = DeviceParamenterSettingManager.Instance.SetJccsValue(strKey, strValue);
            if (result)
            {
                if (m_DeviceParameterDic == null)
                {
                    m_DeviceParameterDic = new Dictionary<string, string>();
                }
                m_DeviceParameterDic[strKey] = strValue;
            }
            return result;
        }

        /// <summary>
        /// 从数据库重新读取全部设备参数到缓存
        /// </summary>
        public static void ReadSetting()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (GarviTro.base_basic_device_parameter model in DeviceParamenterSettingManager.Instance.jccsGetTotalModelList())
            {
                if (!string.IsNullOrEmpty(model.v_key) && !dic.ContainsKey(model.v_key))
                {
                    dic.Add(model.v_key, model.v_value);
                }
            }
            m_DeviceParameterDic = dic;
        }

        /// <summary>
        /// 将数据库中缺少的设备参数写入（开关类为0，其余为空），再刷新缓存
        /// </summary>
        public static void InitAllSystemParameterSettingToDatabase()
        {
            foreach (string strKey in AllKeys)
            {
                if (!DeviceParamenterSettingManager.Instance.jccsIsExistDataByKey(strKey))
                {
                    DeviceParamenterSettingManager.Instance.SetJccsValue(strKey, strKey.StartsWith("i_") ? "0" : "");
                }
            }
            ReadSetting();
        }

        #endregion
    }
}
