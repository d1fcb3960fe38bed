/*
 * Holds version and download information as five string properties with no change notification;
 * the empty constructor leaves all five null.
 */
namespace ElmeVia.Models.Model
{
    public class ServerVersionModel
    {
        public string update_info { get; set; }//更新内容链接
        public string update_log_url { get; set; }//更新日志
        public string download_url { get; set; }//下载连接
        public string newest_version { get; set; }//最高支持版本
        public string lowest_version { get; set; }//最低支持版本

        public ServerVersionModel()
        {
        }
    }
}
