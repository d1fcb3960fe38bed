/*
 * Carries five string properties with no logic; version values stay as text, and this class
 * neither parses nor compares them.
 */
namespace EvlaVan.Model
{
    /// <summary>
    /// 服务器端的版本model
    /// </summary>
    public class ServerVersionModel
    {
        public string update_info { get; set; }
        public string update_log_url { get; set; }
        public string download_url { get; set; }
        public string newest_version { get; set; }
        public string lowest_version { get; set; }


    }
}
