/// <summary>
/// 字符串表
/// </summary>
internal class StringTables
{
    /// <summary>
    /// Holds three entries, all set once by the static constructor below.
    /// </summary>
    public static string[] TripleKeys;

    /// <summary>
    /// Holds two entries.
    /// </summary>
    public static string[] PairKeys;

    /// <summary>
    /// Holds four entries.
    /// </summary>
    public static string[] QuadKeys;

    /// <summary>
    /// Runs once, before the class is first used, so all three arrays are filled together; each
    /// entry comes from the same lookup call, given a different number each time.
    /// </summary>
    static StringTables()
    {
        TripleKeys = new string[]
        {
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431766),
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431776),
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431786)
        };
        PairKeys = new string[]
        {
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431796),
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431808)
        };
        QuadKeys = new string[]
        {
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431820),
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431828),
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431836),
            rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431844)
        };
    }
}
