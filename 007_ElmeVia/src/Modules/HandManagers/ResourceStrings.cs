// Hidden-string decoder that the hand-issue code calls (ResourceStrings.Get(int)). The strings
// it stands for are kept hidden in the shipped program; this body decodes nothing: each call
// gives back the key itself as text, so keys stay distinct and no text is revealed.
namespace ElmeVia.Modules.HandManagers
{
    internal static class ResourceStrings
    {
        internal static string Get(int id)
        {
            return id.ToString();
        }
    }
}
