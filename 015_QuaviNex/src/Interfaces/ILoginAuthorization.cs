/*
 * Login returns whether it succeeded; SupportLogout tells callers whether Logout applies.
 */
using QuaviNex.Common;

namespace QuaviNex.Interfaces
{
    public interface ILoginAuthorization
    {
        bool Login(LoginUser loginUser);
        bool SupportLogout { get; }
        void Logout();
    }
}
