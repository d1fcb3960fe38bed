namespace JalvaRex.API.UpdateOrder
{
    /// <summary>
    /// 更新(新建)订单信息用API参数(上传域)类
    /// </summary>
    public class UpdateOrderInfoParam
    {

        /// <summary>
        /// 老板在线用的sessionID，也是域名后缀的6位数字
        /// </summary>
        public string sessionId = "";

        /// <summary>
        /// 充值赠送单号
        /// </summary>
        public string czzlNo = "";

        /// <summary>
        /// 开单单号
        /// </summary>
        public string ddNo = "";

        /// <summary>
        /// 开单人数
        /// </summary>
        public string people = "";

        /// <summary>
        /// 开台时间 yyyy-MM-dd HH:mm格式
        /// </summary>
        public string ktTime = "";

        /// <summary>
        /// 桌台编号(区域编号+桌台正式编号) 
        /// </summary>
        public string serverNo = "";

        /// <summary>
        /// 桌台昵称 无则传有已登记会员名称  
        /// </summary>
        public string serverName = "";

        /// <summary>
        /// 点单商品金额
        /// </summary>
        public string ddMoney = "";

        /// <summary>
        /// 酒水商品金额
        /// </summary>
        public string spMoney = "";

        /// <summary>
        /// 房桌金额
        /// </summary>
        public string roomMoney = "";

        /// <summary>
        /// 状态 1 开台 2下单 3会员信息变更
        /// </summary>
        public string status = "";

        /// <summary>
        /// 按正常逻辑上传，客户端本次更新的数据的时间戳(13位,精确到毫秒)
        /// </summary>
        public string sortNum;

        /// <summary>
        /// 基础信息类型:0无基础信息,1点单得基础信息
        /// </summary>
        public string baseType = "0";

        /// <summary>
        /// 消息id，该客户端收到上传的http响应后对应记得清除原requestId
        /// </summary>
        public string msgId = "";

    }
}
