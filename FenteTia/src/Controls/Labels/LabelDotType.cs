namespace FenteTia.Controls.Labels
{
    /// <summary>
    /// LabelDot 的显示方式。
    /// </summary>
    public enum LabelDotType
    {
        /// <summary>显示正文</summary>
        Content,
        /// <summary>显示问号标记</summary>
        QuestionMark
    }
}
