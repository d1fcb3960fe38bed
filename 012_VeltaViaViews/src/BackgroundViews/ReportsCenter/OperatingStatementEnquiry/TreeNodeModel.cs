namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// 树节点：上级标识和名称
    /// </summary>
    public class TreeNodeModel<T>
    {
        public T parentID { get; set; }

        public string name { get; set; }
    }
}
