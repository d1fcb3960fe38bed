using JalneLio;

namespace ObleTra.ParamManager.MQParam
{
    /// <summary>
    /// MQ队列管理：创建、删除本店(ccode/scode)的队列
    /// </summary>
    public static class MQParamManager
    {
        public static bool MQCreateQueue(string ccode, string scode, TZXMQEnum zenrarenMQEnum)
        {
            return FWMQMsgManager.Instance.CreateQueue(ccode, scode, zenrarenMQEnum);
        }

        public static object getFmqManager()
        {
            return FWMQMsgManager.Instance;
        }

        public static void MQDeleteQueue(TZXMQEnum zenrarenMQEnum)
        {
            FWMQMsgManager.Instance.CloseMQDeleteQueue(FWMQMsgManager.Instance.m_ccode, FWMQMsgManager.Instance.m_scode, zenrarenMQEnum);
        }
    }
}
