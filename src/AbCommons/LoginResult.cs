/*
 * Outcomes of a login. The tests map a wrong password to LoginWrong, a blocked account to
 * ContactSupport and an unreachable server to Later.
 */
namespace AbCommons
{
    public enum LoginResult
    {
        Success,
        LoginWrong,
        ContactSupport,
        Later,
        UnhandledError
    }
}
