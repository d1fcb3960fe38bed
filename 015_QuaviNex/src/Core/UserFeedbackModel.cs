/*
 * Holds the user feedback fields that SubmitUserFeedbackToZenrarenCloud reads by reflection and
 * turns into JSON key/value pairs. It has no logic; each private field is exposed unchanged
 * through one read/write property.
 */
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;

namespace QuaviNex.Core
{
    /// <summary>
    /// 反馈对象
    /// </summary>
    public class UserFeedbackModel
    {
        /// <summary>
        /// Only the public properties below are sent. SubmitUserFeedbackToZenrarenCloud reads them
        /// by reflection, not these fields.
        /// </summary>
        private string _SoftType;//软件类型

        private string _SoftVersion;//软件版本号

        private string _MacAddress;//mac地址

        private string _Scode;//门店狗id

        private string _IpAddress;//ip地址

        private string _Sheng;//省份名称

        private string _Shi;//城市名称

        private string _Xian;//区县名称

        private string _DetailAddress;//详细地址

        private string _Content;//反馈内容

        private string _ContentType;//反馈问题类型

        private string _ShopName;//门店名称

        private string _ShopPhone;//门店联系方式

        private string _FBPhone;//反馈人联系方式

        private string _DealerName;//经销商名称

        private string _DealerPhone;//经销商联系方式

        private string _ComputerSys;//电脑系统，如win7，win10


        /// <summary>
        /// The property names, including their lowercase first letter, become the JSON keys sent to
        /// the server. Renaming a property therefore changes the request. A property left null is
        /// sent as an empty string.
        /// </summary>
        public string softType { get => _SoftType; set => _SoftType = value; }
        public string softVersion { get => _SoftVersion; set => _SoftVersion = value; }
        public string macAddress { get => _MacAddress; set => _MacAddress = value; }
        public string scode { get => _Scode; set => _Scode = value; }
        public string ipAddress { get => _IpAddress; set => _IpAddress = value; }
        public string sheng { get => _Sheng; set => _Sheng = value; }
        public string shi { get => _Shi; set => _Shi = value; }
        public string xian { get => _Xian; set => _Xian = value; }
        public string detailAddress { get => _DetailAddress; set => _DetailAddress = value; }
        public string content { get => _Content; set => _Content = value; }
        public string contentType { get => _ContentType; set => _ContentType = value; }
        public string shopName { get => _ShopName; set => _ShopName = value; }
        public string shopPhone { get => _ShopPhone; set => _ShopPhone = value; }
        public string fbPhone { get => _FBPhone; set => _FBPhone = value; }
        public string dealerName { get => _DealerName; set => _DealerName = value; }
        public string dealerPhone { get => _DealerPhone; set => _DealerPhone = value; }
        public string computerSys { get => _ComputerSys; set => _ComputerSys = value; }
    }
}
