/*
 * Named integer constants for authority categories: NONE is zero, the rest are fixed action
 * values.
 */
namespace QuaviNex.Common
{
    public class AuthorityCategory
    {
        public const int NONE = 0;
        public const int DATA_ACTION_VALUE = 7;
        public const int REPORT_ACTION_VALUE = 96;
        public const int BUSINESS_ACTION_VALUE = 49279;
        public const int MASTER_ACTION = 103;
        public const int ALL_ACTION_VALUE = 49382;
    }
}
