/*
 * Declares an empty SkinHelper class with no members.
 */
namespace VeltaVia.Modules.Common
{
    public class SkinHelper
    {
    }
}
