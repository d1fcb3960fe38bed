namespace QuaviNex.Interfaces
{
    /// <summary>
    /// Identifies the module an IModuleBase stands for.
    /// </summary>
    public enum ModuleID
    {
    }
}
