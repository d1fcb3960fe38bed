/*
 * Holds the appid and appsecret pair, both starting empty.
 */
namespace BelleRa.Model.HaoMaQi
{
    /// <summary>
    /// 点付终端信息
    /// </summary>
    public class HaoMaQiPayTerminalInfo
    {
        public string appid = "";
        public string appsecret = "";

    }

}
