/*
 * Holds a QR-code request reply: result and error fields, orderNo and qrCode, each starting empty.
 */
namespace BelleRa.Model.HeZiHaoDa
{
    public class HDUserScanQRCodeReturnInfo
    {
        public string resultCode = "";
        public string errorCode = "";
        public string errorDesc = "";
        public string orderNo = "";
        public string qrCode = "";
    }
}
