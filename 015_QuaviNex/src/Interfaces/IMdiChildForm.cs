namespace QuaviNex.Interfaces
{
    /// <summary>
    /// An MDI child form that tells its observers whether it is already closing.
    /// </summary>
    public interface IMdiChildForm
    {
        bool IsClosing { get; }
    }
}
