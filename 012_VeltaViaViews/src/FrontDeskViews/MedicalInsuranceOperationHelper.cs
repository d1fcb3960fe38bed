namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 医保功能逻辑：钟房登录后检查启动参数是否要求自动接入医保。
    /// 本程序的启动参数（App.ARGS_PC_*）里没有医保的参数，也没有医保接口的模块，
    /// 所以检查的结果总是“不需要”，不做任何连接。
    /// </summary>
    public class MedicalInsuranceOperationHelper
    {
        private static MedicalInsuranceOperationHelper _instance;

        public static MedicalInsuranceOperationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MedicalInsuranceOperationHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 检查启动参数（App.m_formArgs）是否要求自动初始化医保
        /// </summary>
        /// <returns>true 已初始化；false 参数没有要求</returns>
        public bool CheckArgsIsAutoInit()
        {
            return false;
        }
    }
}
