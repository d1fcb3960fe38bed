namespace VeltaVia
{
    /// <summary>
    /// 收钱吧支付的默认参数。厂商内置的合作方密钥、商户号和应用号不在本程序的源码中：
    /// 默认值为空，由支付设置界面填写后保存。
    /// </summary>
    public static class PayParameter
    {
        public static string GenerateMergeInterKey()
        {
            return "";
        }

        public static string GenerateMergeInterNumber()
        {
            return "";
        }

        public static string GenerateShouQianBANumber()
        {
            return "";
        }
    }
}
