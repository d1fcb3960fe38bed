namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 叫钟
    /// </summary>
    public partial class DispatchSequenceManager
    {
    }
}
