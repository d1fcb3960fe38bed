namespace ObjectFactory
{
    /// <summary>
    /// Hidden-string decoder of the obfuscation runtime. It decodes nothing: every id gives an
    /// empty string.
    /// </summary>
    internal class StringTable
    {
        internal static string NjHTpf4qSg(int id)
        {
            return string.Empty;
        }
    }
}
