namespace JalneLio
{
    /// <summary>
    /// Exchange and queue names of a merchant (ccode) and terminal (scode), as FWMQMsgManager
    /// builds them: the exchange routes by the queue's type name.
    /// </summary>
    public static class Config
    {
        public const string EXCHANGENAME_ = "zenraren.{0}.{1}";
        public const string QUEUENAME_ = "zenraren.{0}.{1}.{2}";
    }

    /// <summary>
    /// The same names as MQMsgManager builds them, with its queue type names.
    /// </summary>
    public static class ConstValues
    {
        public const string CREATE_QUEUEROUT_FORMAT = "zenraren.{0}.{1}";
        public const string CREATE_QUEUENAME_FORMAT = "zenraren.{0}.{1}.{2}";
        public const string TZXMQ_BAP = "BAP";
        public const string TZXMQ_MEM = "MEM";
        public const string TZXMQ_SCO = "SCO";
    }
}
