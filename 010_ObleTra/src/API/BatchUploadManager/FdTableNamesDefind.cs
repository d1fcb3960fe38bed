// Names APIBatchUploadData.BasicInfoFiles.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.BatchUploadManager
{
    public static class FdTableNamesDefind
    {
        public const string ServiceStaffRelations = "ServiceStaffRelations";
        public const string controlConfigInformation = "controlConfigInformation";
        public const string coupons = "coupons";
        public const string departmentFiles = "departmentFiles";
        public const string discountPackage = "discountPackage";
        public const string goodsType = "goodsType";
        public const string hand = "hand";
        public const string handRule = "handRule";
        public const string keyProjectsPlanServer = "keyProjectsPlanServer";
        public const string markUpPackage = "markUpPackage";
        public const string memberMaoney = "memberMaoney";
        public const string packageSetting = "packageSetting";
        public const string payBasiSetting = "payBasiSetting";
        public const string paymentType = "paymentType";
        public const string performanceSetting = "performanceSetting";
        public const string posts = "posts";
        public const string projectServices = "projectServices";
        public const string projectTypeInf = "projectTypeInf";
        public const string projectUnit = "projectUnit";
        public const string raisesPlanServer = "raisesPlanServer";
        public const string roomArea = "roomArea";
        public const string roomConsumeRule = "roomConsumeRule";
        public const string serverRulesProject = "serverRulesProject";
        public const string serverRulesReservation = "serverRulesReservation";
        public const string setKeyInf = "setKeyInf";
        public const string valuablePlatform = "valuablePlatform";
    }
}
