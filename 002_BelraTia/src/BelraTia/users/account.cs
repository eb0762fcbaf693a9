/*
 * Holds the login types an account can use: guest or Facebook.
 */
namespace BelraTia.users
{
    public class account
    {
        public enum LOGIN_TYPE
        {
            LOGIN_TYPE_GUEST,
            LOGIN_TYPE_FACEBOOK,
        }
    }
}
