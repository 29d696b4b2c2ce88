// Plain stand-in for the host's sign-in service: the signed-in user is the one the host sets.
namespace Framework.Web.Types.Authorization
{
    public interface IWebUser
    {
        string FullyQualifiedName { get; }
    }

    public class WebUser : IWebUser
    {
        public string FullyQualifiedName { get; set; }
    }

    public static class AuthorizationSupport
    {
        /// <summary>The signed-in user, as the host sets it.</summary>
        public static IWebUser CurrentUser { get; set; }

        public static bool IsAuthenticated(IWebUser user)
        {
            return !string.IsNullOrEmpty(user?.FullyQualifiedName);
        }

        public static bool IsCurrentUser(IWebUser user, string identityId)
        {
            return CurrentUser != null && identityId != null && identityId == IdentityId(CurrentUser);
        }

        public static string IdentityId(IWebUser user)
        {
            return user?.FullyQualifiedName;
        }

        public static IWebUser GetCurrentUserIdentity()
        {
            return CurrentUser;
        }

        public static string GetCurrentUserSessionInformation()
        {
            return IdentityId(CurrentUser);
        }
    }
}
