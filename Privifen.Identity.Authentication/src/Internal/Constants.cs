/*
 * Holds the User-Agent product entry for the core authentication library, built from the executing
 * assembly.
 */
using System.Reflection;

using Privifen.Identity.Communication.Headers.UserAgent;

namespace Privifen.Identity.Authentication.Internal;

internal static class Constants
{
    public static class UserAgents
    {
        public static readonly UserAgentAssemblyInfo LibraryInfo = new(Assembly.GetExecutingAssembly(), "Obdenia.Ident.Auth", null);
    }
}
