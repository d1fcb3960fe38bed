namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 摄像头实体类
    /// </summary>
    public class CameraClass
    {
        /// <summary>
        /// 摄像头名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 摄像头类型
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 设备对象
        /// </summary>
        public GarviTro.base_face_device_info deviceModel { get; set; }
    }
}
