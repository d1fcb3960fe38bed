namespace JalvaRex
{
    /// <summary>
    /// Values of boss_data_update_records columns. The types follow BossEnum.UploadDataTypeEnum
    /// (6: all members, 7: all tables).
    /// </summary>
    public class DatabaseEntityEnumeration
    {
        public enum BossDataUpdateTypeList
        {
            同步店铺基本信息 = 6,
            同步桌台基本信息 = 7
        }
    }

    public class WebMessageModelCommon
    {
        /// <summary>
        /// i_status of a queued record.
        /// </summary>
        public enum DataUpdateStatus
        {
            未处理 = 0
        }

        /// <summary>
        /// i_op_type of a queued record; 1 uploads a whole batch.
        /// </summary>
        public enum ProtocolOptype
        {
            增加或更新 = 1
        }
    }
}
