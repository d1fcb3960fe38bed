/*
 * Models a QR-code request reply: result, an error object, and a data object whose only field is
 * url; both object fields start null.
 */
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;



namespace BelleRa.Model.JingDong
{
    class JDUserScanQRCodeReturnInfo
    {
        public string result = "";
        public JDReturnInfoError error;
        public JDUserScanQRCodeReturnInfoData data;
    }


    class JDUserScanQRCodeReturnInfoData
    {
        public string url = "";
    }
}
