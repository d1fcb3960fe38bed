// Decoders of the hidden strings that single API and data-manager classes call by number:
// Env.Value (APIAddRoomInfo), Lan.Get (APIAppOpenHand), Local.Str (BaseDataManager.DutiesAndRoomAreas),
// LocalLanguageManager.sLanguage (APIAddHandInfo), LangMsg.getMsg (APIAddHandRule). The hidden
// text is not part of this program's sources: these bodies decode nothing and give the number
// itself as text, so keys built from different numbers stay distinct.
namespace ObleTra
{
    internal static class Env
    {
        internal static string Value(int id)
        {
            return id.ToString();
        }
    }

    internal static class Lan
    {
        internal static string Get(int id)
        {
            return id.ToString();
        }
    }

    internal static class Local
    {
        internal static string Str(int id, params object[] args)
        {
            return id.ToString();
        }
    }

    internal static class LocalLanguageManager
    {
        internal static string sLanguage(int id)
        {
            return id.ToString();
        }
    }

    internal static class LangMsg
    {
        internal static string getMsg(int id)
        {
            return id.ToString();
        }
    }
}
