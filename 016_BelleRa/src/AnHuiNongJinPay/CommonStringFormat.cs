namespace BelleRa.AnHuiNongJinPay
{
    /// <summary>
    /// 安徽农金返回码
    /// </summary>
    static class CommonStringFormat
    {
        public const string SUCCESS_STR = "SUCCESS";
        public const string FAIL_STR = "FAIL";
        public const string POSBUSY_STR = "POSBUSY";
    }
}
