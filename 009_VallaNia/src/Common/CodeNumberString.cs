// Stands in for the table of hidden strings that the code reads by number (CodeNumberString._N).
// It decodes nothing: every entry is an empty string.
namespace VallaNia.Common
{
    public static class CodeNumberString
    {
        public static readonly string _1 = "";
        public static readonly string _14 = "";
        public static readonly string _212 = "";
        public static readonly string _460 = "";
        public static readonly string _705 = "";
        public static readonly string _730 = "";
        public static readonly string _738 = "";
    }
}
