namespace QuaviNex.Interfaces
{
    /// <summary>
    /// The user an ILoginAuthorization logs in.
    /// </summary>
    public class LoginUser
    {
    }
}
