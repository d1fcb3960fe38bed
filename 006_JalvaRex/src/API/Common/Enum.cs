namespace JalvaRex.API.Common
{
    /// <summary>
    /// 枚举集合
    /// </summary>
    public class BossEnum
    {
        /// <summary>
        /// 数据上传类型
        /// </summary>
        public enum UploadDataTypeEnum
        {
            /// <summary>
            /// 基础数据下载
            /// </summary>
            UploadDataTypeEnum_JB = 0,

            /// <summary>
            /// 上传买单数据
            /// </summary>
            UploadDataTypeEnum_Checkout = 1,

            /// <summary>
            /// 会员充值
            /// </summary>
            UploadDataTypeEnum_MemberRecharge = 2,

            /// <summary>
            /// 新增会员数据
            /// </summary>
            UploadDataTypeEnum_AddMember = 3,

            /// <summary>
            /// 删除会员数据
            /// </summary>
            UploadDataTypeEnum_DelMember = 4,

            /// <summary>
            /// 更新会员数据
            /// </summary>
            UploadDataTypeEnum_UpdateMember = 5,

            /// <summary>
            /// 上传所有会员数据
            /// </summary>
            UploadDataTypeEnum_UploadAllMember = 6,

            /// <summary>
            /// 上传全部桌台
            /// </summary>
            UploadDataTypeEnum_UploadAllTable = 7,

            /// <summary>
            /// 增加桌台
            /// </summary>
            UploadDataTypeEnum_AddTable = 8,

            /// <summary>
            /// 删除桌台
            /// </summary>
            UploadDataTypeEnum_DelTable = 9,

            /// <summary>
            /// 更新桌台
            /// </summary>
            UploadDataTypeEnum_UpdateTable = 10,

            /// <summary>
            /// 增加点单数据
            /// </summary>
            UploadDataTypeEnum_UpdateOrderInfo = 11,

            /// <summary>
            /// 开台
            /// </summary>
            UploadDataTypeEnum_OpenTable = 12,

            /// <summary>
            /// 改变桌台状态
            /// </summary>
            UploadDataTypeEnum_UpdateTableStatus = 13

        }

        /// <summary>
        /// BOSS系统启用状态
        /// </summary>
        public enum BossStatusEnum
        {
            /// <summary>
            /// 未开通
            /// </summary>
            BossStatusEnum_NoOpen = 0,

            /// <summary>
            /// 已开通
            /// </summary>
            BossStatusEnum_Open = 1,

            /// <summary>
            /// 已过期
            /// </summary>
            BossStatusEnum_OutDate = 2
        }
    }

    /// <summary>
    /// 服务请求参数
    /// </summary>
    public class HttpRequestParam
    {
        /// <summary>
        /// 服务参数JSON
        /// </summary>
        public string jsonParam;

        /// <summary>
        /// 请求的消息ID(与 uploadDataType合在一起表示唯一的请求消息)
        /// </summary>
        public string msgId;

        /// <summary>
        /// 上传数据的类型(BossEnum.UploadDataTypeEnum)
        /// </summary>
        public int uploadDataType;

        /// <summary>
        /// 服务响应成功后，是否要删除本地记录(如果是，删除本地这条记录)
        /// </summary>
        public bool isDelete;

        /// <summary>
        /// BOSS系统记录模型
        /// </summary>
        public GarviTro.boss_data_update_records jlModel;
    }
}
