/*
 * A plain field bag for one member profile, with every value carried as a string.
 */
namespace JalvaRex.API.UploadMember
{
    public class MemberProfileParam
    {
        public string name = "";
        public string no = "";
        public string cardNo = "";
        public string lxNo = "";
        public string lxName = "";
        public string idCard = "";
        public string sex = "";
        public string birthday = "";
        public string telephone = "";
        public string status = "";
        public string mobile = "";
        public string cardStatus = "";
        public string address = "";
        public string cardType = "";
        public string password = "";
        public string createTime = "";
        public string fkTime = "";
        public string yxTime = "";
        public string qiankuan = "";
        /// <summary>
        /// Unlike the fields above, this field and the next four have no initializer, so they stay
        /// null rather than empty when unset.
        /// </summary>
        public string totalMoney;
        public string zsMoney;
        public string scMoney;
        public string jifen;
        public string maxQKMoney;
        /// <summary>
        /// Empty-string initializers resume here, so only the five fields above default to null.
        /// </summary>
        public string inlayNo = "";
        public string operatorName = "";
        public string operatorNo = "";
    }
}
