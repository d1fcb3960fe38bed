namespace BelleRa.FuYouPayment
{
    partial class FuYouPayManager
    {
        //回调给收银端的支付结果码
        private const string Success_Result_CODE = "SUCCESS";
        private const string Fail_Result_CODE = "FAIL";
    }
}
