/*
 * Fixed values for the registration HTTP client: the user-agent entry built from this assembly,
 * plus the client id and scope sent in the token request.
 */
using Privifen.Identity.Communication.Headers.UserAgent;
using System.Reflection;

namespace Privifen.Identity.AppRegistration.Internal;

internal static class Constants
{
    public static class UserAgents
    {
        public static readonly UserAgentAssemblyInfo LibraryInfo = new(Assembly.GetExecutingAssembly(), "Obdenia.Ident.AppReg");
    }

    public const string AppRegistrationClientClientId = "obdenia-app-registration";

    public const string AppRegistrationFeatureScope = "app.internal.registration";
}
