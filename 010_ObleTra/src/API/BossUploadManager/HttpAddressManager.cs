// Names APIReservationInfo.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.BossUploadManager
{
    public static class HttpAddressManager
    {
        public const string API_ADDRESS_ROOTURL_UPLOAD_RESERVATIONINFO = "API_ADDRESS_ROOTURL_UPLOAD_RESERVATIONINFO";
    }
}
