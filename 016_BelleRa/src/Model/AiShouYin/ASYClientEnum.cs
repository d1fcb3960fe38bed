namespace BelleRa.Model.AiShouYin
{
    /// <summary>
    /// 爱收银客户端类型
    /// </summary>
    static class ASYClientEnum
    {
        public const string ASYClientWechatH5 = "WECHAT_H5";
    }
}
