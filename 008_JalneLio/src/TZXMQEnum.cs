/*
 * Declares six members with explicit values one through six, so no member has the value zero.
 */
using System.Runtime.CompilerServices;

namespace JalneLio
{
    public enum TZXMQEnum
    {
        TZXMQ_BAP=1,
        TZXMQ_MEM=2,
        TZXMQ_SCO=3,
        TZXMQ_BASE=4,
        TZXMQ_APP=5,
        TZXMQ_ORDER=6
    }
}
