/*
 * Single-letter user kinds, numbered 0, 1 and 2 in declaration order.
 */
using QuaviNex.Interfaces;

namespace QuaviNex.Interfaces
{
    /// <summary>
    /// 用户类型
    /// </summary>
    public enum LoginUserType
    {
        S,
        W,
        N
    }
}
